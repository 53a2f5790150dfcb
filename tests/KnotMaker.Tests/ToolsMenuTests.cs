/*
 * Drives the Options, Knot Attributes, Build a Tileset and About dialogs of a live MainForm and
 * checks what they change in the form, the static lists, IniData and files on disk. Each test's
 * constructor makes a temporary folder, starts a guard timer that answers nested message boxes and
 * the shortcut picker, and opens the main window through MainFormHarness. WithDialog starts a
 * polling timer before the menu click, so its script runs inside the modal dialog's message loop,
 * and any failure in the script is rethrown after the dialog returns. The text of every message
 * box lands in _messages in the order it appeared, so the tests can assert the exact sequence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using KnotMaker;
using Xunit;
using static KnotMaker.Tests.MainFormHarness;

namespace KnotMaker.Tests
{
    /// <summary>
    /// The Tools and Help menu dialogs (issue 8): Options, Knot Attributes, Build a Tileset and About,
    /// each opened from its menu item and driven while it is open.
    /// </summary>
    public class ToolsMenuTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so files built or saved by one test never meet another's;
        /// Dispose removes it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ToolsMenuTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by the guard timer, one entry per message box, in the order they were shown.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Each shortcut picker that opens consumes one entry; when the queue is empty, pickers are
        /// left for the deadline to close.
        /// </summary>
        private readonly Queue<string> _shortcuts = new Queue<string>();
        private readonly Timer _guard = new Timer { Interval = 100 };
        /// <summary>
        /// Fixed when the test class is constructed, so a test that blocks longer than 30 seconds
        /// has all its dialogs closed.
        /// </summary>
        private readonly DateTime _deadline = DateTime.Now.AddSeconds(30);
        private readonly MainForm _form;

        public ToolsMenuTests()
        {
            Directory.CreateDirectory(_folder);
            // Answers the dialogs a dialog opens: message boxes are read and closed, the shortcut
            // picker gets the next of _shortcuts. Past the deadline every dialog is closed, so
            // nothing waits forever.
            _guard.Tick += (s, e) =>
            {
                // Snapshot with ToList because closing a form changes Application.OpenForms while
                // it is being enumerated.
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm)).ToList())
                {
                    // The message box is recognised by its type name rather than by a type, and
                    // its text is read through a private field.
                    if (open.GetType().Name == "MessageBoxForm")
                    {
                        _messages.Add(Get<string>(open, "msgbox_text"));
                        open.Close();
                    }
                    else if (open is ShortcutSelectionForm && _shortcuts.Count > 0)
                    {
                        // The last part is the key and the rest are modifiers, e.g. "Ctrl+J" ticks
                        // Ctrl, clears Alt and Shift and selects J, while "F9" ticks none and
                        // selects F9.
                        string[] keys = _shortcuts.Dequeue().Split('+');
                        foreach (string modifier in new[] { "Alt", "Ctrl", "Shift" })
                        {
                            ((CheckBox)open.Controls[modifier + "CheckBox"]).Checked = keys.Contains(modifier);
                        }
                        ((ComboBox)open.Controls["KeysComboBox"]).SelectedItem = keys.Last();
                        ((Button)open.Controls["OKButton"]).PerformClick();
                    }
                    else if (DateTime.Now > _deadline) open.Close();
                }
            };
            // Started before the main window opens, so any dialog shown while it starts is
            // answered too.
            _guard.Start();
            _form = Start();
        }

        public void Dispose()
        {
            _guard.Dispose();
            _form.Dispose();
            Directory.Delete(_folder, true);
            // Removes the KnotMaker.ini written during the test, so the next test starts from the
            // same state.
            File.Delete(Path.Combine(Application.StartupPath, "KnotMaker.ini"));
        }

        /// <summary>
        /// Runs open (a menu click) and, once the dialog of type T shows, the script on it; the dialog
        /// is closed afterwards if the script left it open.
        /// </summary>
        private static void WithDialog<T>(Action open, Action<T> script) where T : Form
        {
            Exception failure = null;
            using (Timer driver = new Timer { Interval = 100 })
            {
                // The tick fires while open() is blocked in the modal dialog, because that dialog
                // runs its own message loop.
                driver.Tick += (s, e) =>
                {
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                    if (dialog == null) return;
                    // Stopped first so the script runs only once, even if it pumps messages and
                    // further ticks become due.
                    driver.Stop();
                    // An exception thrown here would not reach xUnit, because it happens inside
                    // the dialog's message loop; it is kept and rethrown below.
                    try { script(dialog); }
                    catch (Exception ex) { failure = ex; }
                    // Closing ends the modal loop, so open() returns even when the script neither
                    // pressed OK nor Cancel.
                    if (!dialog.IsDisposed) dialog.Close();
                };
                driver.Start();
                open();
            }
            // Capture keeps the exception's original stack trace when it is rethrown.
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static void Press(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        [Fact]
        public void OptionsAppliesColoursAtOnceAndOkSavesShortcutsThatWorkAtOnce()
        {
            string[] files = { Path.Combine(Application.StartupPath, "KeyboardAndMouse.txt"), Path.Combine(Application.StartupPath, "MenuShortcuts.txt") };
            // OK writes both files in the shared program folder, so their contents are kept here
            // and restored in finally.
            string[] shipped = files.Select(File.ReadAllText).ToArray();
            Color applied = Color.Empty;
            try
            {
                // Ctrl+N belongs to File/New and Alt+F4 is reserved; F9 and Ctrl+J are free.
                foreach (string keys in new[] { "Ctrl+N", "Alt+F4", "F9", "Ctrl+J" }) _shortcuts.Enqueue(keys);
                WithDialog<OptionsForm>(() => Click(_form, "ToolsOptionsMenuItem"), options =>
                {
                    Get<TabControl>(options, "OptionsTabControl").SelectedIndex = 2;
                    Get<ComboBox>(options, "CurrentColorComboBox").SelectedItem = "Yellow";
                    Press(options, "CurrentColorApplyButton");
                    // Read while the dialog is still open, so the assertion shows that Apply
                    // changes the canvas colour before OK.
                    applied = Get<Color>(_form, "_currentSettings", "CanvasBackgroundColor");

                    Get<TabControl>(options, "OptionsTabControl").SelectedIndex = 0;
                    Get<ListBox>(options, "KeyboardFunctionsListBox").SelectedItem = "Delete the current layer";
                    // The guard answers the three pickers with Ctrl+N, Alt+F4 and F9; the first
                    // two are refused with a message each, and F9 is taken.
                    for (int i = 0; i < 3; i++) Press(options, "CurrentShortcutsReplaceButton");
                    Get<TabControl>(options, "OptionsTabControl").SelectedIndex = 1;
                    Get<ListBox>(options, "MenuItemsListBox").SelectedItem = "Tools/Options";
                    // Answered with Ctrl+J, the last queued shortcut.
                    Press(options, "CurrentMenuShortcutReplaceButton");
                    // The count is typed, as a user does.
                    Call(Get<ComboBox>(options, "NumberOfLayersCombobox"), "OnKeyPress", new KeyPressEventArgs('4'));
                    Press(options, "OKButton");
                });

                Assert.Equal(Color.Yellow.ToArgb(), applied.ToArgb());
                // These are the refusals for Ctrl+N and Alt+F4, in that order; F9 and Ctrl+J bring
                // no message.
                Assert.Equal(new[] { "'Ctrl+N' is assigned to the following menu item:\n\n'File/New'", "'Alt+F4' is assigned to\n\nthe system: it closes the program" }, _messages);
                Assert.Contains("F9=Delete the current layer", File.ReadAllLines(files[0]));
                Assert.Contains("Ctrl+J=Tools/Options", File.ReadAllLines(files[1]));
                Assert.Contains("F9=Delete the current layer", StaticLists.KnotMakerFunctions);
                Assert.Equal(Keys.Control | Keys.J, Get<ToolStripMenuItem>(_form, "ToolsOptionsMenuItem").ShortcutKeys);
                // The new count must reach both the canvas and IniData.
                Assert.Equal((4, 4), (Get<int>(_form, "_canvas", "NumberOfLayers"), IniData.NumberOfLayers));

                // Cancel leaves the files and the lists as OK left them.
                _shortcuts.Enqueue("F11");
                WithDialog<OptionsForm>(() => Click(_form, "ToolsOptionsMenuItem"), options =>
                {
                    Get<ListBox>(options, "KeyboardFunctionsListBox").SelectedItem = "Delete the current layer";
                    // The picker gets F11, but Cancel must discard it.
                    Press(options, "CurrentShortcutsReplaceButton");
                    Press(options, "CancelButton");
                });
                Assert.Contains("F9=Delete the current layer", File.ReadAllLines(files[0]));
                Assert.Contains("F9=Delete the current layer", StaticLists.KeyboardAndMouse);
            }
            finally
            {
                for (int i = 0; i < files.Length; i++) File.WriteAllText(files[i], shipped[i]);
                // Reloads the lists from the restored files, so the next test sees the shipped
                // shortcuts.
                Utility.LoadTheApplicationStaticLists();
            }
        }

        [Fact]
        public void KnotAttributesMarkTheDrawingModifiedAndAreSavedWithIt()
        {
            string saved = Path.Combine(_folder, "knot.km");
            // Places one tile at (10, 10), so the drawing has a tile before its attributes are
            // set.
            Input(_form, "Place a tile onto the canvas", 10, 10);
            WithDialog<KnotAttributesForm>(() => Click(_form, "ToolsKnotAttributesMenuItem"), attributes =>
            {
                Get<TextBox>(attributes, "KnotNamesTextBox").Lines = new[] { "Bowline", "Hitch" };
                Get<TextBox>(attributes, "CommentsTextBox").Text = "A test";
                Press(attributes, "OKButton");
            });
            // A leading '*' in the title marks the drawing as modified.
            Assert.StartsWith("*KnotMaker", _form.Text);

            // Points the save into the test's temporary folder.
            IniData.CurrentKmFilename = saved;
            Click(_form, "FileSaveMenuItem");

            // The first line of the saved file is skipped; the two knot names are joined with '~'.
            Assert.Equal(new[] { "Knot Names=Bowline~Hitch", "Comments=A test" }, File.ReadAllLines(saved).Skip(1).Take(2));
            // Setting the attributes and saving must not show any message box.
            Assert.Empty(_messages);
        }

        [Fact]
        public void BuildATilesetWritesTheTilesetImagesAndTheNewTilesetCanBeShown()
        {
            // A tilesets folder holding Plain and a source folder built from Plain's pictures, where
            // tile 2 is tile 1 turned by 90 degrees.
            string plain = Path.Combine(IniData.TilesetsFolder, "Plain");
            string tilesets = Path.Combine(_folder, "Tilesets");
            string built = Path.Combine(tilesets, "Built");
            foreach (string file in Directory.GetFiles(plain, "*", SearchOption.AllDirectories))
            {
                string name = file.Substring(plain.Length + 1);
                // Each Plain file is copied twice: as is under the test's Plain, and into Built
                // with "Tileset Images" renamed "Base Images" as the source pictures.
                foreach (string to in new[] { Path.Combine(tilesets, "Plain", name), Path.Combine(built, name.Replace("Tileset Images", "Base Images")) })
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(file, to);
                }
            }
            // Built's source pictures get a BlankTileWithGridLines made from BlankTile.
            File.Copy(Path.Combine(built, "Base Images", "BlankTile.png"), Path.Combine(built, "Base Images", "BlankTileWithGridLines.png"));
            string config = Path.Combine(built, "Tileset Config", "Tileset_Config.txt");
            File.WriteAllText(config, File.ReadAllText(config).Replace("Name=Plain", "Name=Built").Replace("Order Number=1", "Order Number=2"));
            File.WriteAllLines(Path.Combine(built, "Tileset Config", "BuildInstructions.txt"),
                Enumerable.Range(1, 49).Select(n => n == 2 ? "2=1,Rotate90FlipNone" : n + "=" + n + ",RotateNoneFlipNone"));
            string tilesetsFolder = IniData.TilesetsFolder;
            // Points the program at the test's tilesets folder; the old value is restored in
            // finally.
            IniData.TilesetsFolder = tilesets;
            bool refused = false;
            try
            {
                WithDialog<BuildATilesetForm>(() => Click(_form, "ToolsBuildATilesetMenuItem"), form =>
                {
                    // The temporary folder has no Tileset Config folder, so the Build button stays
                    // disabled.
                    Get<TextBox>(form, "InputFolderTextBox").Text = _folder;
                    refused = !Get<Button>(form, "BuildButton").Enabled;
                    // The handler is called directly because PerformClick does nothing on a
                    // disabled button; it shows the "valid tileset folder" message.
                    Call(form, "BuildButton_Click", form, EventArgs.Empty);
                });

                // Built has no pictures yet, so it is refused, and the tileset shown stays ticked and saved.
                Click(_form, "ViewTileset2MenuItem");
                Assert.True(Get<ToolStripMenuItem>(_form, "ViewTileset1MenuItem").Checked && !Get<ToolStripMenuItem>(_form, "ViewTileset2MenuItem").Checked);
                // TilesetNumber is zero-based, so 0 is the first tileset.
                Assert.Equal(0, IniData.TilesetNumber);

                WithDialog<BuildATilesetForm>(() => Click(_form, "ToolsBuildATilesetMenuItem"), form =>
                {
                    Get<TextBox>(form, "InputFolderTextBox").Text = built;
                    Press(form, "BuildButton");
                });
                Click(_form, "ViewTileset2MenuItem");
            }
            finally
            {
                IniData.TilesetsFolder = tilesetsFolder;
            }

            Assert.True(refused);
            // Only the text before the first comma is compared; the three messages come from the
            // refused build, the refused view of Built, and the successful build.
            Assert.Equal(new[] { "Please enter a valid tileset folder (i.e. a folder which contains the Tileset Config folder).",
                "The 1_Blue file is missing", "Your new tileset is now available under the 'View/Tilesets' menu." }, _messages.Select(m => m.Split(',')[0]));
            Assert.Equal(100, Directory.GetFiles(Path.Combine(built, "Tileset Images"), "*.png").Length);
            using (Bitmap source = new Bitmap(Path.Combine(built, "Base Images", "1_Blue.png")))
            using (Bitmap turned = new Bitmap(Path.Combine(built, "Tileset Images", "2_Blue.png")))
            {
                source.RotateFlip(RotateFlipType.Rotate90FlipNone);
                // Compares the turned source with the built tile along the line (i, i / 2), e.g. i
                // = 10 checks pixel (10, 5).
                Assert.All(Enumerable.Range(0, source.Width), i => Assert.Equal(source.GetPixel(i, i / 2), turned.GetPixel(i, i / 2)));
            }
            Assert.Equal("&2. Built", Get<ToolStripMenuItem>(_form, "ViewTileset2MenuItem").Text);
            // 1 is the second tileset, the one just built.
            Assert.Equal(1, Get<int>(_form, "_currentSettings", "TilesetNumber"));
            // Trailing slashes are trimmed because the stored folder may end with one.
            Assert.Equal(built, Get<List<TilesetData>>(_form, "_infoForAllTilesets")[1].TilesetFolder.TrimEnd('/'));
        }

        [Fact]
        public void HelpAboutShowsTheVersion()
        {
            string version = null;
            WithDialog<AboutForm>(() => Click(_form, "HelpAboutMenuItem"), about =>
            {
                version = Get<Label>(about, "VersionLabel").Text;
                Press(about, "OKButton");
            });
            // The label must show the program's version as IniData holds it, after "Version ".
            Assert.Equal("Version " + IniData.Version, version);
        }
    }
}
