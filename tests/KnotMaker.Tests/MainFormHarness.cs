using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using KnotMaker;
using Xunit;

// The program's forms and its static lists are shared state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KnotMaker.Tests
{
    /// <summary>
    /// Starts the real MainForm as the program does and reaches its private members, so that
    /// the tests go through the program's own handlers.
    /// </summary>
    internal static class MainFormHarness
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Under Mono, Application.StartupPath is the folder of the test host, not of the tests,
        /// so the program's files that the build copies beside the tests are copied there.
        /// </summary>
        static MainFormHarness()
        {
            string from = AppDomain.CurrentDomain.BaseDirectory;
            if (Path.GetFullPath(from).TrimEnd('/') == Path.GetFullPath(Application.StartupPath).TrimEnd('/')) return;
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string name = file.Substring(from.Length).TrimStart('/');
                if (name.StartsWith("Help/") || name.StartsWith("Tilesets/") || (!name.Contains("/") && (name.EndsWith(".txt") || name.EndsWith(".png"))))
                {
                    string to = Path.Combine(Application.StartupPath, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(file, to, true);
                }
            }
        }

        /// <summary>
        /// Makes sure the program's files stand in Application.StartupPath.
        /// </summary>
        public static void CopyTheProgramFiles()
        {
        }

        /// <summary>
        /// Opens the main window from a fresh KnotMaker.ini, with an optional drawing as its
        /// command line argument.
        /// </summary>
        public static MainForm Start(params string[] args)
        {
            File.Delete(Path.Combine(Application.StartupPath, "KnotMaker.ini"));
            MainForm form = new MainForm(args);
            // Mono opens each new form further down and right; the screen-pixel tests need it on
            // the screen.
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new System.Drawing.Point(0, 0);
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            FieldInfo field = type.GetField(name, Flags);
            if (field != null) return (T)field.GetValue(instance);
            return (T)type.GetProperty(name, Flags).GetValue(instance);
        }

        /// <summary>
        /// Reads a member of a struct field, such as ("_canvas", "CurrentArrayColumn").
        /// </summary>
        public static T Get<T>(object target, string field, string member)
        {
            return Get<T>(Get<object>(target, field), member);
        }

        public static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            foreach (MethodInfo info in type.GetMethods(Flags))
            {
                if (info.Name == method && info.GetParameters().Length == args.Length)
                {
                    object result = info.Invoke(instance, args);
                    Application.DoEvents();
                    return result;
                }
            }
            throw new MissingMethodException(type.Name, method);
        }

        /// <summary>
        /// Clicks a menu item or button of the form by its designer name.
        /// </summary>
        public static void Click(MainForm form, string controlName)
        {
            object control = Get<object>(form, controlName);
            if (control is ToolStripItem item) item.PerformClick();
            else ((Button)control).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs a function of the keyboard and mouse list by its name, as a shortcut does.
        /// </summary>
        public static void Input(MainForm form, string function, int x = 0, int y = 0)
        {
            Call(form, "ProcessTheUsersInput", function, x, y, true);
        }
    }
}
