/*
 * Runs MainForm against drawings written into a fresh temporary folder. It checks canvas cells,
 * knot attributes, the recent-files menu, the modified flag and the files written, reading the
 * form's private fields through MainFormHarness and reflection. A WinForms timer started in the
 * constructor records the title of every other open form and closes it. When _saveDialogFilename
 * is set, it instead fills in a save dialog and presses Save, so most tests end by asserting that
 * _dialogs is empty. Dispose clears the modified flag before disposing the form, then removes the
 * temporary folder and the KnotMaker.ini in the startup folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using KnotMaker;
using Xunit;

namespace KnotMaker.Tests
{
    /// <summary>
    /// Drawings, pictures and settings on disk (issue 6): New, Open, Insert, recent files,
    /// Save, Save Animation As, Save Picture As, Copy Image, closing, and a refused file.
    /// </summary>
    public class FilesTests : IDisposable
    {
        /// <summary>
        /// Twenty-eight zeros joined by dashes, "0-0-...-0", placed between the cell position and
        /// the tile and colour in each cell line.
        /// </summary>
        private static readonly string Zeros = string.Join("-", Enumerable.Repeat("0", 28));

        /// <summary>
        /// A new GUID for each test instance gives each test its own empty folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "KnotMakerFilesTests_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _dialogs = new List<string>();
        /// <summary>
        /// A WinForms timer ticks on the UI thread while messages are pumped, which a modal
        /// dialog's own loop also does, so it can reach a dialog that blocks the test.
        /// </summary>
        private readonly Timer _guard = new Timer { Interval = 500 };
        private MainForm _form;
        private string _saveDialogFilename;

        public FilesTests()
        {
            Directory.CreateDirectory(_folder);
            // A message box or dialog would wait forever under Xvfb; this closes any that opens,
            // or types _saveDialogFilename into a save dialog, and the test then fails on it.
            _guard.Tick += (sender, e) =>
            {
                // The open forms are copied first, because closing one changes
                // Application.OpenForms during the loop.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open is MainForm) continue;
                    // The exact-type check and DropDown style pick out an editable combo box, the
                    // name box of a save dialog; its text is recorded after the title.
                    Control name = Find(open, c => c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown);
                    _dialogs.Add(open.Text + (name == null ? "" : " | " + name.Text));
                    if (name != null && _saveDialogFilename != null)
                    {
                        name.Text = _saveDialogFilename;
                        ((Button)Find(open, c => c is Button && c.Text == "Save")).PerformClick();
                    }
                    else open.Close();
                }
            };
            _guard.Start();
        }

        public void Dispose()
        {
            _guard.Dispose();
            // _form stays null in a test that never started the form.
            if (_form != null)
            {
                SetModified(false);
                _form.Dispose();
            }
            Directory.Delete(_folder, true);
            File.Delete(Path.Combine(Application.StartupPath, "KnotMaker.ini"));
        }

        /// <summary>
        /// Writes a drawing in the loader's layout: rope colour Red, cell (6,6) tile 30 colour 1
        /// pinned with its NE corner tucked, and cell (7,7) tile 1 colour 1.
        /// </summary>
        private string WriteADrawing(string name, string knotNames, int column = 6)
        {
            string path = Path.Combine(_folder, name);
            // The third argument column moves both cells: column 10 puts the cells at (10,6) and
            // (11,7), with the tuck and pin at column 10.
            File.WriteAllLines(path, new[]
            {
                "KnotMaker v" + IniData.Version, "Knot Names=" + knotNames, "Comments=First line~second line",
                "Tileset Name=Plain", "Rope Color=Red", "Canvas Background Color=White", "Canvas Grid Line Color=LightGray",
                "Cell Border Color=Black", "Layer Inspector Cell Border Color=DarkTurquoise", "Selection Border Color=Red",
                "Show Grid Lines=True", "Show Shadowing=True", "Animation Speed=1", "Canvas Size=50x50", "Cell Size=Medium",
                "Tucked Corners=" + column + "-6-ne-x", "Pinned Layers=" + column + "-6-0", "Cypher String=",
                column + "-6-" + Zeros + "-30-1", (column + 1) + "-7-" + Zeros + "-1-1",
            });
            return path;
        }

        private void Start(params string[] args)
        {
            _form = MainFormHarness.Start(args);
        }

        private CellData Cell(int column, int row)
        {
            // The path "_canvas", "Array" reads the Array member of the form's _canvas field.
            return MainFormHarness.Get<CellData[,]>(_form, "_canvas", "Array")[column, row];
        }

        private string KnotNames => MainFormHarness.Get<string>(_form, "_knotAttributes", "KnotNames");

        private bool Modified => MainFormHarness.Get<bool>(_form, "_flags", "DrawingWasModified");

        private void SetModified(bool value)
        {
            FieldInfo field = typeof(MainForm).GetField("_flags", BindingFlags.Instance | BindingFlags.NonPublic);
            object flags = field.GetValue(_form);
            flags.GetType().GetField("DrawingWasModified").SetValue(flags, value);
            // The flags are written back into the field. When _flags is a value type, GetValue
            // gives a boxed copy, and without this the change would be lost.
            field.SetValue(_form, flags);
        }

        private T Control<T>(string name)
        {
            return MainFormHarness.Get<T>(_form, name);
        }

        /// <summary>
        /// Searches depth first and returns the first match, or null when no descendant matches.
        /// </summary>
        private static Control Find(Control parent, Func<Control, bool> match)
        {
            foreach (Control child in parent.Controls)
            {
                if (match(child)) return child;
                Control found = Find(child, match);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void FileNewEmptiesTheCanvas()
        {
            Start(WriteADrawing("a.km", "A"));
            Assert.False(Cell(6, 6).IsEmpty);

            MainFormHarness.Click(_form, "FileNewMenuItem");

            Assert.True(Cell(6, 6).IsEmpty);
            Assert.Equal("", MainFormHarness.Get<string>(_form, "_cypherString"));
            Assert.Equal("", IniData.CurrentKmFilename);
            Assert.Equal("", KnotNames);
            Assert.Empty(_dialogs);
        }

        [Fact]
        public void OpenFromTheCommandLineByDroppingAndFromTheRecentFiles()
        {
            string a = WriteADrawing("a.km", "A");
            string b = WriteADrawing("b.km", "B", 10);
            // A name relative to the working folder is kept in full.
            Directory.SetCurrentDirectory(_folder);
            Start("a.km");
            Assert.Equal("A", KnotNames);
            Assert.Equal((a, _folder), (IniData.CurrentKmFilename, IniData.KmFolder));

            // The drop handler is called with a file-drop data object holding b, as a drag onto
            // the canvas would give.
            MainFormHarness.Call(_form, "CanvasPanel_DragDrop", _form, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { b }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.Equal("B", KnotNames);
            Assert.False(Cell(10, 6).IsEmpty);
            // The drop replaces drawing a, so a's cell at (6,6) is gone and b's cell at (10,6) is
            // there.
            Assert.True(Cell(6, 6).IsEmpty);
            // Opening b moves a to the second recent-files entry.
            Assert.Equal("&2. " + a, Control<ToolStripMenuItem>("FileMru2MenuItem").Text);

            MainFormHarness.Click(_form, "FileMru2MenuItem");

            Assert.Equal("A", KnotNames);
            Assert.Equal(a, IniData.CurrentKmFilename);
            // Reopening a from the recent files restores its pin, its tuck and the checked colour
            // radio button.
            Assert.True(Cell(6, 6).IsPinned[0]);
            Assert.True(Cell(6, 6).NECornerIsTucked);
            Assert.True(Control<RadioButton>("Color2RadioButton").Checked);
            Assert.Empty(_dialogs);
        }

        [Fact]
        public void InsertLaysTheFileOverTheDrawingAndUndoBringsTheDrawingBack()
        {
            string a = WriteADrawing("a.km", "A");
            Start(a);

            // True makes the load an insert, so b's cells are added, a's stay, and the current
            // file name stays a.
            MainFormHarness.Call(_form, "LoadADrawing", WriteADrawing("b.km", "B", 10), true);

            Assert.False(Cell(6, 6).IsEmpty);
            Assert.False(Cell(10, 6).IsEmpty);
            Assert.True(Modified);
            Assert.Equal(a, IniData.CurrentKmFilename);

            // A single undo takes the inserted cells away and also clears the modified flag.
            MainFormHarness.Click(_form, "EditUndoMenuItem");

            Assert.False(Cell(6, 6).IsEmpty);
            Assert.True(Cell(6, 6).IsPinned[0]);
            Assert.True(Cell(10, 6).IsEmpty);
            Assert.False(Modified);
            Assert.Empty(_dialogs);
        }

        [Fact]
        public void SaveWritesTheDrawingThatOpenGivesBack()
        {
            string a = WriteADrawing("a.km", "A");
            string saved = Path.Combine(_folder, "saved.km");
            Start(a);
            // The file name is set directly, so Save writes there without asking for a name, as
            // the empty dialog list confirms.
            IniData.CurrentKmFilename = saved;
            SetModified(true);

            MainFormHarness.Click(_form, "FileSaveMenuItem");

            // The first line, the version header, is skipped; every other line must come back as
            // written.
            Assert.Equal(File.ReadAllLines(a).Skip(1), File.ReadAllLines(saved).Skip(1));
            Assert.False(Modified);
            Assert.StartsWith("KnotMaker - saved.km", _form.Text);
            Assert.Equal("&1. " + saved, Control<ToolStripMenuItem>("FileMru1MenuItem").Text);

            MainFormHarness.Click(_form, "FileNewMenuItem");
            // New then the first recent entry reopens the saved file, so these checks read what
            // Save wrote.
            MainFormHarness.Click(_form, "FileMru1MenuItem");

            Assert.Equal("A", KnotNames);
            Assert.Equal("First line~second line", MainFormHarness.Get<string>(_form, "_knotAttributes", "Comments"));
            Assert.Equal(30, Cell(6, 6).TileNumber[0]);
            Assert.Equal(1, Cell(7, 7).ColorNumber[0]);
            Assert.True(Cell(6, 6).IsPinned[0]);
            Assert.True(Cell(6, 6).NECornerIsTucked);
            Assert.True(Control<RadioButton>("Color2RadioButton").Checked);
            Assert.Empty(_dialogs);
        }

        [Fact]
        public void SaveAnimationAsWritesTheDrawingAsAKma()
        {
            string animation = Path.Combine(_folder, "animation.kma");
            Start(WriteADrawing("a.km", "A"));
            // The guard types this path into the save dialog and presses Save.
            _saveDialogFilename = animation;

            MainFormHarness.Click(_form, "FileSaveAnimationAsMenuItem");

            // The dialog proposed the drawing's own name with a .kma extension.
            Assert.Equal(new[] { "Enter a filename to save the animation: | a.kma" }, _dialogs);
            Assert.Equal(File.ReadAllLines(Path.Combine(_folder, "a.km")).Skip(1), File.ReadAllLines(animation).Skip(1));
            Assert.Equal(animation, IniData.CurrentKmFilename);
        }

        [Fact]
        public void SavePictureAsWritesTheSelectionAtTheAskedSize()
        {
            string picture = Path.Combine(_folder, "picture.png");
            Start(WriteADrawing("a.km", "A"));
            MainFormHarness.Click(_form, "EditSelectAllMenuItem");

            // The picture is written straight to the given path at 150 × 80.
            MainFormHarness.Call(_form, "SavePictureAs", picture, 150, 80);

            using (Bitmap saved = new Bitmap(picture))
            {
                Assert.Equal(new Size(150, 80), saved.Size);
                Assert.Equal(ImageFormat.Png.Guid, saved.RawFormat.Guid);
                // The tiles are red (colour 1), so some pixels are far from white and grey.
                Assert.Contains(Enumerable.Range(0, 150 * 80).Select(i => saved.GetPixel(i % 150, i / 150)), p => p.R > 150 && p.G < 100);
            }
            Assert.Empty(_dialogs);
        }

        [Fact]
        public void SavePictureAsWithNoSelectionTakesTheWholeViewWhenNoTileIsShown()
        {
            // The only tile lies on layer 15, above the 10 layers shown.
            string path = Path.Combine(_folder, "hidden.km");
            // The 18 header lines are kept, and the two cell lines are replaced by one whose
            // fields come in a different order.
            File.WriteAllLines(path, File.ReadAllLines(WriteADrawing("a.km", "A")).Take(18).Concat(new[] { "6-6-30-1-" + Zeros }));
            Start(path);
            var board = MainFormHarness.Get<RectangularGameBoard.GenericGameBoard>(_form, "_canvas", "GameBoardInstance");
            int size = MainFormHarness.Get<int>(_form, "_canvas", "CellWidthAndHeight");

            MainFormHarness.Click(_form, "FileSavePictureAsMenuItem");

            object ropes = MainFormHarness.Get<object>(_form, "_individualRopes");
            // The picture covers the whole board with a one-pixel line around each cell: 50
            // columns of 20-pixel cells, for example, give 50 × 21 + 1 = 1051 pixels.
            Assert.Equal((board.NumberOfColumns * (size + 1) + 1, board.NumberOfRows * (size + 1) + 1), (MainFormHarness.Get<int>(ropes, "PictureWidth"), MainFormHarness.Get<int>(ropes, "PictureHeight")));
        }

        [Fact]
        public void CopyImagePutsThePictureOnTheClipboard()
        {
            Start(WriteADrawing("a.km", "A"));
            // Text is put on the clipboard first, so finding an image afterwards shows the copy
            // replaced it.
            Clipboard.SetText("text");

            MainFormHarness.Click(_form, "EditCopyImageMenuItem");

            Assert.True(Clipboard.ContainsImage());
        }

        [Fact]
        public void ClosingSavesTheIniFileAndTheNextStartRestoresIt()
        {
            string a = WriteADrawing("a.km", "A");
            Start(a);
            // The canvas size choice and the recent file are what the ini file must carry over to
            // the next start.
            MainFormHarness.Click(_form, "View75x75CanvasSizeMenuItem");

            _form.Close();
            _form.Dispose();
            // The second form is built directly with no arguments, so what it restores can come
            // only from the ini file.
            _form = new MainForm(new string[0]);
            _form.Show();
            Application.DoEvents();

            Assert.True(Control<ToolStripMenuItem>("View75x75CanvasSizeMenuItem").Checked);
            Assert.Equal("&1. " + a, Control<ToolStripMenuItem>("FileMru1MenuItem").Text);
            Assert.Empty(_dialogs);
        }

        [Fact]
        public void AFileThatIsNotADrawingIsRefusedAndTheDrawingStays()
        {
            string a = WriteADrawing("a.km", "A");
            string notes = Path.Combine(_folder, "notes.txt");
            File.WriteAllText(notes, "not a drawing");
            Start(a);

            // Dropping a file that is not a drawing must leave drawing a, its file name and its
            // cells untouched, without any message box.
            MainFormHarness.Call(_form, "CanvasPanel_DragDrop", _form, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { notes }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

            Assert.Equal("A", KnotNames);
            Assert.Equal(a, IniData.CurrentKmFilename);
            Assert.False(Cell(6, 6).IsEmpty);
            Assert.Empty(_dialogs);
        }
    }
}
