using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;
using static KnotMaker.Tests.MainFormHarness;

namespace KnotMaker.Tests
{
    /// <summary>
    /// The easter egg button plays the five eggs in turn on EasterEggPanel; Escape or a click on
    /// the panel gives the drawing back.
    /// </summary>
    public class EasterEggsTests
    {
        /// <summary>
        /// The pixels of part of the form as the screen shows them, since the eggs draw with
        /// CreateGraphics.
        /// </summary>
        private static byte[] ScreenPixels(MainForm form, Rectangle area)
        {
            Application.DoEvents();
            using (Bitmap bitmap = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(form.RectangleToScreen(area).Location, Point.Empty, area.Size);
                }

                BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, area.Size), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                byte[] bytes = new byte[data.Stride * data.Height];
                Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                bitmap.UnlockBits(data);
                return bytes;
            }
        }

        private static void Tick(MainForm form, int times)
        {
            for (int i = 0; i < times; i++)
            {
                Call(form, "Timer_Tick", null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Plays the egg that the given click of the button starts, as the program does.
        /// </summary>
        private static void StartTheEgg(MainForm form, int click)
        {
            for (int i = 1; i < click; i++)
            {
                Click(form, "EasterEggButton");
                Call(form, "EasterEggPanel_Click", null, EventArgs.Empty);
            }

            Click(form, "EasterEggButton");
        }

        [Theory]
        [InlineData(1, "EasterEggCat", false)]
        [InlineData(2, "EasterEggSpirals", true)]
        [InlineData(3, "EasterEggStainedGlass", false)]
        [InlineData(4, "EasterEggTrails", true)]
        [InlineData(5, "EasterEggWorms", false)]
        public void EachEggDrawsFromTheButtonAndStopsWithTheDrawingUnchanged(int click, string egg, bool stopWithEscape)
        {
            MainForm form = Start();
            try
            {
                Panel canvas = Get<Panel>(form, "CanvasPanel");
                Panel panel = Get<Panel>(form, "EasterEggPanel");
                // The part of the canvas that the menu and the floating panels leave in view.
                Rectangle drawingArea = Rectangle.FromLTRB(canvas.Left, Get<MenuStrip>(form, "menuStrip1").Bottom, Get<Panel>(form, "DrawingOptionsPanel").Left, canvas.Bottom);
                byte[] drawing = ScreenPixels(form, drawingArea);

                StartTheEgg(form, click);
                Assert.Equal(egg, Get<object>(form, "_easterEgg").GetType().Name);
                Assert.True(panel.Visible && !canvas.Visible && Get<Timer>(form, "Timer").Enabled);
                Assert.Equal(canvas.Bounds, panel.Bounds);
                Assert.Equal(egg == "EasterEggSpirals", Get<Button>(form, "SpiralsPauseButton").Visible);

                byte[] firstFrame = ScreenPixels(form, panel.Bounds);
                Tick(form, 10);
                Assert.False(firstFrame.SequenceEqual(ScreenPixels(form, panel.Bounds)), "no frames were drawn");

                if (stopWithEscape)
                {
                    Call(form, "TheEscapeFunction");
                }
                else
                {
                    Call(form, "EasterEggPanel_Click", null, EventArgs.Empty);
                }

                Assert.True(!panel.Visible && canvas.Visible && !Get<Timer>(form, "Timer").Enabled);
                Assert.True(drawing.SequenceEqual(ScreenPixels(form, drawingArea)), "the drawing came back changed");
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// Spirals.txt sets the first pattern, choosing a saved pattern plays it, Pause stops and
        /// resumes the drawing, and Save adds the pattern to SavedSpirals.txt and the combo box.
        /// </summary>
        [Fact]
        public void SpiralsControlsChooseSaveAndPauseThePattern()
        {
            string spirals = Path.Combine(Application.StartupPath, "Spirals.txt");
            string saved = Path.Combine(Application.StartupPath, "SavedSpirals.txt");
            string[] values = { "A=1", "B=1", "C=1", "Warp Factor=1", "Largest Theta Value=4000", "Number of Pixels Per Millisecond=20", "Color Counter=200" };
            File.WriteAllLines(spirals, new[] { "Formula Number=5" }.Concat(values));
            File.WriteAllLines(saved, new[] { ";saved", "Name=Unnamed Pattern #4", "Formula Number=3" }.Concat(values));
            MainForm form = Start();
            try
            {
                Label formula = Get<Label>(form, "EasterEggDescriptionLabel");
                Label theta = Get<Label>(form, "SpiralsLabel3");
                ComboBox patterns = Get<ComboBox>(form, "SpiralsComboBox");

                StartTheEgg(form, 2);
                Tick(form, 2);
                Assert.StartsWith("Displaying formula #5:", formula.Text);
                Assert.Equal(new[] { "Random Patterns", "Unnamed Pattern #4" }, patterns.Items.Cast<string>());

                patterns.SelectedIndex = 1;
                Tick(form, 3);
                Assert.Equal("Displaying formula #3: theta", formula.Text);

                Click(form, "SpiralsPauseButton");
                string paused = theta.Text;
                Tick(form, 2);
                Assert.Equal(paused, theta.Text);
                Click(form, "SpiralsPauseButton");
                Tick(form, 1);
                Assert.NotEqual(paused, theta.Text);

                Click(form, "SpiralsSaveButton");
                Tick(form, 1);
                Assert.Equal("Unnamed Pattern #5", patterns.Text);
                Assert.Contains("Name=Unnamed Pattern #5" + Environment.NewLine + "Formula Number=3", File.ReadAllText(saved));
            }
            finally
            {
                form.Dispose();
                File.Delete(spirals);
                File.Delete(saved);
            }
        }
    }
}
