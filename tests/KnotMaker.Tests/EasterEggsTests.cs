/*
 * Drives the easter egg through MainFormHarness by pressing buttons and calling the form's private
 * handlers. Screen captures are compared to show that frames were drawn and that the canvas came
 * back. Timer_Tick is called by hand, so each test decides how many frames are drawn. StartTheEgg
 * starts and stops earlier eggs to reach a later one. The spiral tests write Spirals.txt and
 * SavedSpirals.txt into the startup folder before the form starts and delete them in finally. The
 * culture test switches the thread to de-DE after the form starts and puts the previous culture
 * back afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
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
            // Pending paints are pumped first, so the capture shows what has just been drawn
            // rather than an older screen.
            Application.DoEvents();
            using (Bitmap bitmap = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // The area is in form coordinates, so it is turned into screen coordinates
                    // before copying.
                    graphics.CopyFromScreen(form.RectangleToScreen(area).Location, Point.Empty, area.Size);
                }

                BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, area.Size), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                // At 32 bits per pixel each row is 4 × width bytes; a 100 × 50 area gives 20000
                // bytes, stored blue, green, red, alpha per pixel.
                byte[] bytes = new byte[data.Stride * data.Height];
                Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                bitmap.UnlockBits(data);
                return bytes;
            }
        }

        /// <summary>
        /// Calling the handler directly draws exactly the asked number of frames, whatever the real
        /// timer does.
        /// </summary>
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
            // Each earlier click starts an egg and the panel click stops it. For click = 3 the
            // first two eggs start and stop, and the third click starts StainedGlass.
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
                // The drawing is captured before the egg starts, to be compared once it stops.
                byte[] drawing = ScreenPixels(form, drawingArea);

                StartTheEgg(form, click);
                // The running egg is identified by the runtime type of the private _easterEgg
                // field.
                Assert.Equal(egg, Get<object>(form, "_easterEgg").GetType().Name);
                Assert.True(panel.Visible && !canvas.Visible && Get<Timer>(form, "Timer").Enabled);
                Assert.Equal(canvas.Bounds, panel.Bounds);
                // The pause button shows only for the spirals egg.
                Assert.Equal(egg == "EasterEggSpirals", Get<Button>(form, "SpiralsPauseButton").Visible);

                byte[] firstFrame = ScreenPixels(form, panel.Bounds);
                Tick(form, 10);
                // Ten frames must change at least some pixel of the panel.
                Assert.False(firstFrame.SequenceEqual(ScreenPixels(form, panel.Bounds)), "no frames were drawn");

                // Escape and a panel click are both stop paths; each egg is tried with one of
                // them.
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
                // Disposing in finally closes the form even when an assertion fails.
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
            // Spirals.txt sets formula 5 for the first pattern; the saved file holds one named
            // pattern with formula 3 and the same values.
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
                // The combo box lists Random Patterns first, then the saved pattern names in file
                // order.
                Assert.Equal(new[] { "Random Patterns", "Unnamed Pattern #4" }, patterns.Items.Cast<string>());

                // Index 1 selects the saved pattern, so formula 3 is drawn next.
                patterns.SelectedIndex = 1;
                Tick(form, 3);
                Assert.Equal("Displaying formula #3: theta", formula.Text);

                Click(form, "SpiralsPauseButton");
                // SpiralsLabel3 is read as it stands when paused; it must not move on while paused
                // and must change after one tick once resumed.
                string paused = theta.Text;
                Tick(form, 2);
                Assert.Equal(paused, theta.Text);
                Click(form, "SpiralsPauseButton");
                Tick(form, 1);
                Assert.NotEqual(paused, theta.Text);

                Click(form, "SpiralsSaveButton");
                Tick(form, 1);
                // The new pattern is named with the number after the highest saved one, #4 + 1 =
                // 5, and keeps formula 3.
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

        /// <summary>
        /// Each formula draws the curve that its label shows: 10 with a = b = 1 is sin(theta), as
        /// formula 4 with a = 1 is, and 14 and 16 do not use c, so changing it changes nothing.
        /// </summary>
        [Fact]
        public void SpiralsDrawTheCurveTheirFormulaShows()
        {
            string saved = Path.Combine(Application.StartupPath, "SavedSpirals.txt");
            string[] patterns = { "4,1", "10,1", "14,1", "14,2", "16,1", "16,2" };
            // Each entry is "formula,c", so "14,2" writes a pattern named 14,2 with formula 14 and
            // C=2; A and B are 1 throughout.
            File.WriteAllLines(saved, new[] { ";saved" }.Concat(patterns.SelectMany(p => new[]
            {
                "Name=" + p, "Formula Number=" + p.Split(',')[0], "A=1", "B=1", "C=" + p.Split(',')[1], "Warp Factor=1",
                "Largest Theta Value=4000", "Number of Pixels Per Millisecond=20", "Color Counter=200",
            })));
            MainForm form = Start();
            try
            {
                Panel panel = Get<Panel>(form, "EasterEggPanel");
                ComboBox combo = Get<ComboBox>(form, "SpiralsComboBox");
                StartTheEgg(form, 2);
                // Only the ticks below draw, so each curve has the same number of points.
                Get<Timer>(form, "Timer").Stop();
                Tick(form, 2);
                // Below the labels and buttons, whose text and places change with the formula.
                int top = panel.Controls.Cast<Control>().Where(c => c.Visible).Max(c => c.Bottom);
                Rectangle curveArea = new Rectangle(panel.Left, panel.Top + top, panel.Width, panel.Height - top);
                bool[][] curves = new bool[patterns.Length][];

                for (int i = 0; i < patterns.Length; i++)
                {
                    // i + 1 skips Random Patterns at index 0.
                    combo.SelectedIndex = i + 1;
                    Tick(form, 11);
                    Assert.StartsWith("Displaying formula #" + patterns[i].Split(',')[0] + ":", Get<Label>(form, "EasterEggDescriptionLabel").Text);
                    // The color is random, so only where the curve lies is compared.
                    byte[] pixels = ScreenPixels(form, curveArea);
                    // A pixel counts as part of the curve when any of its blue, green or red bytes
                    // is not zero; alpha is ignored.
                    curves[i] = Enumerable.Range(0, pixels.Length / 4).Select(p => (pixels[4 * p] | pixels[4 * p + 1] | pixels[4 * p + 2]) != 0).ToArray();
                }

                Assert.True(curves[0].SequenceEqual(curves[1]), "formula 10 is not a * sin(b * theta)");
                Assert.True(curves[2].SequenceEqual(curves[3]), "formula 14 uses c");
                Assert.True(curves[4].SequenceEqual(curves[5]), "formula 16 uses c");
                // Formula 4 and formula 14 must differ, so blank captures, which would be equal
                // everywhere, cannot pass the three checks above.
                Assert.False(curves[0].SequenceEqual(curves[2]), "no curve was drawn");
            }
            finally
            {
                form.Dispose();
                File.Delete(saved);
            }
        }

        /// <summary>
        /// Under a culture with a decimal comma, a fractional value still reads, plays and saves
        /// as it is.
        /// </summary>
        [Fact]
        public void SpiralsKeepFractionalValuesUnderADecimalCommaCulture()
        {
            string saved = Path.Combine(Application.StartupPath, "SavedSpirals.txt");
            string[] values = { "Formula Number=3", "A=1", "B=1", "C=1", "Warp Factor=1.5", "Largest Theta Value=4000", "Number of Pixels Per Millisecond=20", "Color Counter=200" };
            File.WriteAllLines(saved, new[] { ";saved", "Name=Unnamed Pattern #4" }.Concat(values));
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            MainForm form = Start();
            try
            {
                // The culture is changed after the form starts but before the pattern with "1.5"
                // is read and shown.
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Label shown = Get<Label>(form, "SpiralsLabel2");
                StartTheEgg(form, 2);
                Tick(form, 2);

                Get<ComboBox>(form, "SpiralsComboBox").SelectedIndex = 1;
                Tick(form, 2);
                // The label formats 1.5 with the German comma, which shows that the file's "1.5"
                // was read as one and a half.
                Assert.Equal("warp=1,5", shown.Text);

                Click(form, "SpiralsSaveButton");
                Tick(form, 3);
                Assert.Equal("warp=1,5", shown.Text);
                // The saved block must match the written lines exactly, so Warp Factor is written
                // back as "1.5", with a point.
                Assert.Contains(string.Join(Environment.NewLine, new[] { "Name=Unnamed Pattern #5" }.Concat(values)), File.ReadAllText(saved));
            }
            finally
            {
                // The thread culture is put back first, so later tests on this thread are not
                // affected.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                form.Dispose();
                File.Delete(saved);
            }
        }
    }
}
