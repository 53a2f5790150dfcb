/*
 * Tests for the drawing upgrade and for three dialogs, each driven directly in code with no user
 * input. Before calling the code under test, each test writes the shared static settings in
 * IniData and StaticLists that the code reads. The picture-dimensions test closes any message box
 * with a WinForms timer, so its OK click does not block. The KnotTyer3D test puts a small shell
 * script in place of the viewer and waits for the file the script writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using KnotMaker;
using Xunit;

namespace KnotMaker.Tests
{
    public class FormsTests
    {
        [Fact]
        public void UpgradeADrawingKeepsACurrentDrawingAndConvertsTheTilesOfAVersion1Drawing()
        {
            IniData.Version = "2.1";
            StaticLists.TileConversions_v1x = new List<string> { "", "", "", "", "", "", "", "12" };
            // The last tile field is 7, and the eighth entry of TileConversions_v1x is "12", so a
            // version 1 upgrade should rewrite 7 to 12. The zeros only pad the layer fields so
            // that the token has the full width for IniData.MaxNumberOfLayers.
            string token = "3-4-" + string.Join("-", Enumerable.Repeat("0", 2 * IniData.MaxNumberOfLayers - 2)) + "-7-0";

            List<string> current = new List<string> { "KnotMaker v2.0.3", "Knot Names=", "Comments=", "Cypher String=", token };
            // A drawing with a v2 header comes back unchanged, compared against a copy of its
            // lines.
            Assert.Equal(current.ToList(), UpgradeHandler.UpgradeADrawing(current, ""));

            // Both space-separated tokens on one line must be converted, not only the first.
            List<string> old = UpgradeHandler.UpgradeADrawing(new List<string> { "KnotMaker v1.5", "Tileset Name=Basic", "Cypher String=", token + " " + token }, "");
            // The upgrade inserts the Knot Names and Comments lines ahead of the old Tileset Name
            // and Cypher String lines, so the cypher data moves down to index 5.
            Assert.Equal(new[] { "Knot Names=", "Comments=", "Tileset Name=Basic", "Cypher String=" }, old.Skip(1).Take(4));
            Assert.Equal(token.Replace("-7-0", "-12-0") + " " + token.Replace("-7-0", "-12-0"), old[5]);
        }

        [Fact]
        public void ShortcutSelectionFormGivesBackThePickedCombination()
        {
            // With the constructor argument true, the key list must not offer mouse buttons.
            ShortcutSelectionForm form = new ShortcutSelectionForm(true);
            form.Show();
            ComboBox keys = (ComboBox)form.Controls["KeysComboBox"];
            // Menu shortcuts cannot be mouse buttons.
            Assert.DoesNotContain("LeftClick", keys.Items.Cast<string>());
            ((CheckBox)form.Controls["CtrlCheckBox"]).Checked = true;
            ((CheckBox)form.Controls["ShiftCheckBox"]).Checked = true;
            keys.SelectedItem = "F5";
            ((Button)form.Controls["OKButton"]).PerformClick();

            Assert.Equal(DialogResult.OK, form.DialogResult);
            // Alt was never ticked, so it must come back false beside the two ticked modifiers.
            Assert.Equal((false, true, true, "F5"), (form.AltSelected, form.CtrlSelected, form.ShiftSelected, form.SelectedKeys));
        }

        [Fact]
        public void PictureDimensionsFormTurnsBackTooLargeAPercentAndRefusesAClearedWidth()
        {
            // The dialog is opened for a 112 by 149 picture, so 100 percent equals those pixel
            // sizes.
            using (PromptForPictureDimensionsForm form = new PromptForPictureDimensionsForm(112, 149))
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                form.Show();
                TextBox[] boxes = new[] { "PercentWidthTextBox", "PixelWidthTextBox", "PercentHeightTextBox", "PixelHeightTextBox" }.Select(name => (TextBox)form.Controls[name]).ToArray();
                // A percent far too large is turned back to 100, and neither pixel box changes.
                boxes[0].Text = "99999999";
                Assert.Equal(new[] { "100", "112", "100", "149" }, boxes.Select(box => box.Text));
                boxes[2].Text = "99999999";
                Assert.Equal(new[] { "100", "112", "100", "149" }, boxes.Select(box => box.Text));

                // Editing the height enables OK again while the width box is empty.
                ((CheckBox)form.Controls["MaintainAspectRatioCheckBox"]).Checked = false;
                boxes[1].Text = "";
                boxes[3].Text = "50";
                // OK refuses the empty width with a message box. The timer ticks while that box is
                // up and closes any open form whose type name is MessageBoxForm, which lets
                // PerformClick return.
                closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(box => box.Close());
                closer.Start();
                ((Button)form.Controls["OKButton"]).PerformClick();
                // The cleared width must keep the dialog from ending with OK.
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void ViewInKnotTyer3DWritesTheKnotAndStartsTheProgramWithIt()
        {
            // A unique folder keeps parallel runs from sharing the fake program or its output.
            string folder = Path.Combine(Path.GetTempPath(), "KnotTyer3DTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string received = Path.Combine(folder, "received.txt");
            string program = Path.Combine(folder, "knottyer3d");
            // The script writes its first argument to a .tmp file and then renames it. The
            // received file therefore only appears once it is complete, and the wait loop cannot
            // read a partial path.
            File.WriteAllText(program, "#!/bin/sh\nprintf '%s' \"$1\" > '" + received + ".tmp' && mv '" + received + ".tmp' '" + received + "'\n");
            Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();

            IniData.KnotTyer3DFilename = program;
            IniData.KmFolder = Path.Combine(folder, "Drawings");
            IniData.CurrentKmFilename = "";
            IniData.CanvasSize = "5x5";
            // The tile tables are cut down to this test's tiles: tile 1 is the only tail end, and
            // there are no poles.
            StaticLists.TailEndTileNumbers = new List<int> { 1 };
            StaticLists.PoleTileNumbers = new List<int>();
            StaticLists.IndividualRopes = new List<string> { "0,0,0,0,0", "1,0,e,w,0", "2,e,e,w,w" };
            // A tail end at (2,2) and a straight tile east of it make one rope of two tiles.
            CellData[,] canvas = Utility.InitializeAnArray(new CellData[7, 7], 2, true);
            canvas[2, 2].TileNumber[0] = 1;
            canvas[2, 2].IsEmpty = false;
            canvas[3, 2].TileNumber[0] = 2;
            canvas[3, 2].IsEmpty = false;

            // The canvas is 7 by 7, so the cells at (2,2) and (3,2) lie inside it.
            ViewInKnotTyer3DForm form = new ViewInKnotTyer3DForm { CanvasArray = canvas, NumberOfLayers = 2 };
            form.Show();
            ((Button)form.Controls["ViewButton"]).PerformClick();

            // Starting the program does not wait for it, so the test polls for up to 100 times 100
            // ms, or 10 seconds.
            for (int wait = 0; wait < 100 && !File.Exists(received); wait++)
            {
                Thread.Sleep(100);
            }
            string kt3 = File.ReadAllText(received);
            // The program must be given the path of From_KnotMaker.kt3 inside KmFolder.
            Assert.Equal(Path.Combine(IniData.KmFolder, "From_KnotMaker.kt3"), kt3);
            // The written file must describe tile 2, the second tile of the rope.
            Assert.Contains("'KnotMaker tile #2:", File.ReadAllText(kt3));
            Directory.Delete(folder, true);
        }
    }
}
