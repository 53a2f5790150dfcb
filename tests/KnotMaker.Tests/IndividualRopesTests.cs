/*
 * Tests for the Individual Ropes and Animate panels. They run a real MainForm and reach its
 * private fields and handlers through the statically imported Start, Call, Get and Click helpers.
 * Most tests draw the same two-rope knot, open a panel by clicking its menu item or button, change
 * controls, and then read canvas cells to see which tiles are shown. The animation tests call
 * Timer_Tick themselves instead of waiting for the timer, so each step comes at a known point.
 * Several tests check that leaving a panel without OK returns the cypher string to its value from
 * before the panel opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static KnotMaker.Tests.MainFormHarness;

namespace KnotMaker.Tests
{
    /// <summary>
    /// Tools/Individual Ropes and the Animate panel on a knot of two ropes crossing at (4,5):
    /// rope 1 runs down column 4 from its tail end at (4,3), rope 2 along row 5 from (2,5). A
    /// pole stands at (7,3).
    /// </summary>
    public class IndividualRopesTests
    {
        /// <summary>
        /// Each row of tiles is (column, row, tile number), and every tile goes on layer 0. The
        /// arguments are passed to Start, so a filename can be opened at startup.
        /// </summary>
        private static MainForm DrawTheKnot(params string[] args)
        {
            MainForm form = Start(args);
            int[,] tiles = { { 4, 3, 32 }, { 4, 4, 2 }, { 4, 5, 48 }, { 4, 6, 2 }, { 4, 7, 44 }, { 2, 5, 30 }, { 3, 5, 4 }, { 5, 5, 4 }, { 6, 5, 42 }, { 7, 3, 5 } };
            for (int i = 0; i < tiles.GetLength(0); i++)
            {
                Call(form, "PlaceATileOntoTheCanvas", tiles[i, 2], tiles[i, 0], tiles[i, 1], 0);
            }
            return form;
        }

        private static CellData Cell(MainForm form, int column, int row)
        {
            // Reads the form's live cell array, so each call sees the canvas as it is at that
            // moment.
            return Get<CellData[,]>(form, "_canvas", "Array")[column, row];
        }

        /// <summary>
        /// Sets a member of a struct field, such as ("_flags", "IgnoreCheckedChanged").
        /// </summary>
        private static void Set(MainForm form, string field, string member, object value)
        {
            FieldInfo structField = typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            // If the field is a struct, GetValue returns a boxed copy. Setting the member changes
            // only that box, so the box must be written back into the form, or the change is lost.
            object boxed = structField.GetValue(form);
            boxed.GetType().GetField(member).SetValue(boxed, value);
            structField.SetValue(form, boxed);
        }

        /// <summary>
        /// Runs one animation step on the spot; the form's Timer is only checked for Enabled.
        /// </summary>
        private static void Tick(MainForm form) => Call(form, "Timer_Tick", null, EventArgs.Empty);

        private static int NextRopeIndex(MainForm form) => Get<int>(form, "_individualRopes", "NextRopeIndex");

        [Fact]
        public void TheRopesPanelShowsOneBoxPerRopeAndOnlyTheTickedRopes()
        {
            using (MainForm form = DrawTheKnot())
            {
                // Opening the panel must tick both ropes and the poles box. Rope3CheckBox stays
                // disabled because the knot has only two ropes.
                Click(form, "ToolsIndividualRopesMenuItem");

                Assert.True(Get<Panel>(form, "IndividualRopesPanel").Visible);
                Assert.True(Get<CheckBox>(form, "Rope1CheckBox").Checked && Get<CheckBox>(form, "Rope2CheckBox").Checked);
                Assert.False(Get<CheckBox>(form, "Rope3CheckBox").Enabled);
                Assert.True(Get<CheckBox>(form, "ShowAllPolesCheckBox").Checked);

                Get<CheckBox>(form, "Rope1CheckBox").Checked = false;
                // VisibleRopes holds zero-based indexes, so hiding rope 1 leaves only index 1,
                // which is rope 2.
                Assert.Equal(new List<int> { 1 }, Get<List<int>>(form, "_individualRopes", "VisibleRopes"));
                // The hidden rope's cell at (4,4) shows tile 0. The other rope at (3,5) stays
                // shown, and so does the pole at (7,3) while ShowAllPolesCheckBox is ticked.
                Assert.Equal(0, Cell(form, 4, 4).TileNumber[0]);
                Assert.Equal(4, Cell(form, 3, 5).TileNumber[0]);
                Assert.Equal(5, Cell(form, 7, 3).TileNumber[0]);

                Get<CheckBox>(form, "ShowAllPolesCheckBox").Checked = false;
                Assert.Equal(0, Cell(form, 7, 3).TileNumber[0]);

                Get<CheckBox>(form, "SelectAllCheckBox").Checked = false;
                Assert.Empty(Get<List<int>>(form, "_individualRopes", "VisibleRopes"));
                // Select All ticks only the enabled boxes: rope 1 returns, but the disabled
                // Rope3CheckBox stays unticked.
                Get<CheckBox>(form, "SelectAllCheckBox").Checked = true;
                Assert.Equal(2, Cell(form, 4, 4).TileNumber[0]);
                Assert.False(Get<CheckBox>(form, "Rope3CheckBox").Checked);
            }
        }

        [Fact]
        public void ARopeThatGoesUpALayerIsFollowedIntoTheNextCell()
        {
            using (MainForm form = Start())
            {
                // In (2,3) the rope comes down on layer 0 and goes up to layer 1, leaving east.
                StaticLists.IndividualRopes[44] = "44,s,ud,ud,n";
                // These two entries overwrite the shared rope table so that cell (2,3) links layer
                // 0 to layer 1.
                StaticLists.IndividualRopes[38] = "38,ud,e,w,ud";
                int[,] tiles = { { 2, 2, 32, 0 }, { 2, 3, 44, 0 }, { 2, 3, 38, 1 }, { 3, 3, 42, 0 } };
                for (int i = 0; i < tiles.GetLength(0); i++)
                {
                    Call(form, "PlaceATileOntoTheCanvas", tiles[i, 2], tiles[i, 0], tiles[i, 1], tiles[i, 3]);
                }

                CellData[,] canvas = Get<CellData[,]>(form, "_canvas", "Array");
                int layers = Get<int>(form, "_canvas", "NumberOfLayers");
                // The build runs on another task with a 5 second limit, so a tracing loop that
                // never ends fails the test instead of hanging it.
                Assert.True(System.Threading.Tasks.Task.Run(() => IndividualRopesHandler.BuildTheIndividualRopes(canvas, layers)).Wait(5000));
                List<IndividualRopeData> rope = IndividualRopesHandler.AllOfTheIndividualRopes[0];
                // The rope is listed from the (3,3) end, and both layers of (2,3) appear in turn
                // before it reaches (2,2).
                Assert.Equal(new[] { "42-0", "38-1", "44-0", "32-0" }, rope.ConvertAll(t => t.TileNumber + "-" + t.Layer));
            }
        }

        [Fact]
        public void ViewInKnotTyer3DLeavesThePanelsRopesAndPolesAsTheyWere()
        {
            using (MainForm form = DrawTheKnot())
            using (Timer driver = new Timer { Interval = 100 })
            {
                Click(form, "ToolsIndividualRopesMenuItem");
                Get<CheckBox>(form, "Rope1CheckBox").Checked = false;
                Get<CheckBox>(form, "ShowAllPolesCheckBox").Checked = false;
                IniData.KmFolder = Path.GetTempPath();
                // A program that exits at once stands in for the viewer.
                IniData.KnotTyer3DFilename = "/bin/true";
                driver.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (!(open is ViewInKnotTyer3DForm)) continue;
                        driver.Stop();
                        // The timer is stopped before the click, so a later tick cannot click View
                        // a second time.
                        Get<Button>(open, "ViewButton").PerformClick();
                        if (!open.IsDisposed) open.Close();
                        return;
                    }
                };
                driver.Start();
                Click(form, "ToolsViewInKnotTyer3DMenuItem");

                // The dialog wrote only the shown rope; ticking the others brings them back.
                Get<CheckBox>(form, "Rope1CheckBox").Checked = true;
                Get<CheckBox>(form, "ShowAllPolesCheckBox").Checked = true;
                Assert.Equal(2, Cell(form, 4, 4).TileNumber[0]);
                Assert.Equal(5, Cell(form, 7, 3).TileNumber[0]);
            }
        }

        [Fact]
        public void TheShownRopesAreRecolouredPinnedAndUnpinned()
        {
            using (MainForm form = DrawTheKnot())
            {
                Click(form, "ToolsIndividualRopesMenuItem");
                Get<CheckBox>(form, "Rope1CheckBox").Checked = false;

                // Picking index 2 gives the shown rope 2 colour 1, and the list then goes back to
                // index 0.
                Get<ComboBox>(form, "IndividualRopesColorsComboBox").SelectedIndex = 2;
                Assert.Equal(1, Cell(form, 3, 5).ColorNumber[0]);
                // Rope 1 is hidden, so its tiles keep colour 0.
                Assert.Equal(0, IndividualRopesHandler.AllOfTheIndividualRopes[0][1].ColorNumber);
                Assert.Equal(0, Get<ComboBox>(form, "IndividualRopesColorsComboBox").SelectedIndex);

                Click(form, "IndividualRopesPinButton");
                // Pin and Unpin act on the shown rope, here at cell (3,5).
                Assert.True(Cell(form, 3, 5).IsPinned[0]);
                Click(form, "IndividualRopesUnpinButton");
                Assert.False(Cell(form, 3, 5).IsPinned[0]);
            }
        }

        [Fact]
        public void PlayPauseStepAndStopDrawTheRopesTileByTile()
        {
            using (MainForm form = DrawTheKnot())
            {
                Click(form, "ToolsIndividualRopesMenuItem");
                Timer timer = Get<Timer>(form, "Timer");
                Get<HScrollBar>(form, "IndividualRopesSpeedScrollBar").Value = 2000;

                Click(form, "IndividualRopesPlayButton");
                Assert.True(timer.Enabled);
                // Play takes the timer interval from the speed scroll bar, in milliseconds.
                Assert.Equal(2000, timer.Interval);
                Tick(form);
                Assert.Equal(0, NextRopeIndex(form));
                // After one step, only the tile at (4,7) has been drawn, and (4,6) is still blank.
                Assert.Equal(44, Cell(form, 4, 7).TileNumber[0]);
                Assert.Equal(0, Cell(form, 4, 6).TileNumber[0]);

                Click(form, "IndividualRopesPauseButton");
                Assert.False(timer.Enabled);
                Click(form, "IndividualRopesForwardButton");
                Click(form, "IndividualRopesForwardButton");
                Click(form, "IndividualRopesBackwardButton");
                // Two steps forward and one back leave the index at 1, with (4,6) drawn and (4,5)
                // not yet drawn.
                Assert.Equal(1, NextRopeIndex(form));
                Assert.Equal(2, Cell(form, 4, 6).TileNumber[0]);
                Assert.Equal(0, Cell(form, 4, 5).TileNumber[0]);

                Click(form, "IndividualRopesPlayButton");
                // At most five ticks are allowed. The timer must switch itself off when the
                // animation ends, and the drawing is then whole again.
                for (int i = 0; i < 5 && timer.Enabled; i++)
                {
                    Tick(form);
                }
                Assert.False(timer.Enabled);
                Assert.False(Get<bool>(form, "_individualRopes", "AnimationIsRunning"));
                // At the end the panel ticks From the Beginning, so the next Play restarts the
                // animation.
                Assert.True(Get<CheckBox>(form, "IndividualRopesFromTheBeginningCheckBox").Checked);
                Assert.Equal(32, Cell(form, 4, 3).TileNumber[0]);

                Click(form, "IndividualRopesPlayButton");
                Tick(form);
                Click(form, "IndividualRopesStopButton");
                Assert.False(timer.Enabled);
                // Stopping in mid-animation draws both ropes again in full.
                Assert.Equal(32, Cell(form, 4, 3).TileNumber[0]);
                Assert.Equal(30, Cell(form, 2, 5).TileNumber[0]);

                Click(form, "IndividualRopesPlayButton");
                Get<ComboBox>(form, "IndividualRopesAnimationColorComboBox").SelectedIndex = 2;
                // Changing the animation colour during play stops the timer, and the Animate
                // panel's colour list takes the same index.
                Assert.False(timer.Enabled);
                Assert.Equal(2, Get<ComboBox>(form, "AnimationColorComboBox").SelectedIndex);
            }
        }

        [Fact]
        public void OkKeepsTheNewColourAsOneUndoableChange()
        {
            using (MainForm form = DrawTheKnot())
            {
                string original = Get<string>(form, "_cypherString");
                // Clearing the modified flag first means a true value afterwards can only come
                // from OK.
                Set(form, "_flags", "DrawingWasModified", false);
                Click(form, "ToolsIndividualRopesMenuItem");
                Get<CheckBox>(form, "Rope1CheckBox").Checked = false;
                Get<ComboBox>(form, "IndividualRopesColorsComboBox").SelectedIndex = 2;
                Get<CheckBox>(form, "ShowAllPolesCheckBox").Checked = false;

                Click(form, "IndividualRopesOkButton");

                Assert.False(Get<Panel>(form, "IndividualRopesPanel").Visible);
                Assert.Equal(1, Cell(form, 3, 5).ColorNumber[0]);
                Assert.Equal(2, Cell(form, 4, 4).TileNumber[0]);
                Assert.Equal(5, Cell(form, 7, 3).TileNumber[0]);
                // After OK, cell 3-5 keeps tile 4 with colour 1. The 28 zeros are the empty layer
                // fields between the coordinates and that tile. The hidden rope and the pole are
                // drawn again.
                Assert.Contains("3-5-" + string.Join("-", new string('0', 28).ToCharArray()) + "-4-1", Get<string>(form, "_cypherString"));
                Assert.True(Get<bool>(form, "_flags", "DrawingWasModified"));

                Click(form, "EditUndoMenuItem");
                // A single Undo must restore the whole cypher string, so OK stored all its changes
                // as one step.
                Assert.Equal(original, Get<string>(form, "_cypherString"));
            }
        }

        [Fact]
        public void CancelTheXAndEscapePutTheDrawingBack()
        {
            using (MainForm form = DrawTheKnot())
            {
                string original = Get<string>(form, "_cypherString");
                // Each way reopens the panel and makes the same changes. Each pass therefore
                // starts from the drawing the previous way restored.
                foreach (string way in new[] { "Cancel", "X", "Escape" })
                {
                    Click(form, "ToolsIndividualRopesMenuItem");
                    Get<CheckBox>(form, "Rope1CheckBox").Checked = false;
                    Get<ComboBox>(form, "IndividualRopesColorsComboBox").SelectedIndex = 2;

                    if (way == "Cancel") Click(form, "IndividualRopesCancelButton");
                    else if (way == "X") Call(form, "IndividualRopesXLabel_Click", null, EventArgs.Empty);
                    else Call(form, "ProcessTheUsersInput", "Escape", 0, 0, false);

                    Assert.False(Get<Panel>(form, "IndividualRopesPanel").Visible);
                    Assert.Equal(original, Get<string>(form, "_cypherString"));
                    // Cancel, the X label and Escape all drop the colour change and show rope 1
                    // again.
                    Assert.Equal(0, Cell(form, 3, 5).ColorNumber[0]);
                    Assert.Equal(2, Cell(form, 4, 4).TileNumber[0]);
                }
            }
        }

        [Fact]
        public void TheAnimatePanelPlaysStepsSavesEachFrameAndCloses()
        {
            using (MainForm form = DrawTheKnot())
            {
                string original = Get<string>(form, "_cypherString");
                Timer timer = Get<Timer>(form, "Timer");
                Get<HScrollBar>(form, "AnimationSpeedScrollBar").Value = 2000;
                // The Animate button opens the panel and starts playing at once.
                Click(form, "ToolboxAnimateButton");
                Assert.True(Get<Panel>(form, "AnimationPanel").Visible);
                Assert.True(timer.Enabled);

                Tick(form);
                Click(form, "AnimationPauseButton");
                Click(form, "AnimationForwardButton");
                Assert.Equal(1, NextRopeIndex(form));
                Click(form, "AnimationBackwardButton");
                // Stepping back from index 1 blanks (4,6) again.
                Assert.Equal(0, Cell(form, 4, 6).TileNumber[0]);

                // "Animated GIF" with the name the file dialog would give.
                string folder = Path.Combine(Path.GetTempPath(), "KnotMakerFrames");
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                Directory.CreateDirectory(folder);
                Set(form, "_individualRopes", "PictureFilename", Path.Combine(folder, "Knot.png"));
                Set(form, "_individualRopes", "PictureWidth", 60);
                Set(form, "_individualRopes", "PictureHeight", 60);
                // IgnoreCheckedChanged is raised while the box is ticked, so the box's handler
                // skips this change; the filename and size were set directly just above.
                Set(form, "_flags", "IgnoreCheckedChanged", true);
                Get<CheckBox>(form, "AnimationSaveAllPicturesCheckbox").Checked = true;
                Set(form, "_flags", "IgnoreCheckedChanged", false);

                Get<CheckBox>(form, "AnimationFromTheBeginningCheckBox").Checked = true;
                Click(form, "AnimationPlayButton");
                while (timer.Enabled)
                {
                    Tick(form);
                }
                string[] frames = Array.ConvertAll(Directory.GetFiles(folder), f => Path.GetFileName(f));
                Array.Sort(frames);
                // Each frame is saved under the chosen name plus a four-digit counter, starting at
                // 0001; the whole animation gives five frames.
                Assert.Equal(new[] { "Knot0001.png", "Knot0002.png", "Knot0003.png", "Knot0004.png", "Knot0005.png" }, frames);

                Click(form, "AnimationCloseButton");
                Assert.False(Get<Panel>(form, "AnimationPanel").Visible);
                Assert.True(Get<Panel>(form, "ToolboxPanel").Visible);
                // Closing the panel shows the toolbox again and leaves the drawing as it was
                // before the panel opened.
                Assert.Equal(original, Get<string>(form, "_cypherString"));
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AKmaDrawingOpensTheAnimationAndPlaysIt()
        {
            string filename = Path.Combine(Path.GetTempPath(), "KnotMakerRopes.kma");
            using (MainForm form = DrawTheKnot())
            {
                // The first form is disposed before the saved .kma file is opened by a second
                // form.
                Call(form, "SaveADrawing", filename, "save");
            }

            using (MainForm form = Start(filename))
            {
                Timer timer = Get<Timer>(form, "Timer");
                // Opening a .kma file shows the Animate panel and starts playing it.
                Assert.True(Get<Panel>(form, "AnimationPanel").Visible);
                while (timer.Enabled)
                {
                    Tick(form);
                }
                // Playing to the end leaves the index at 5.
                Assert.Equal(5, NextRopeIndex(form));
                Call(form, "AnimationXLabel_Click", null, EventArgs.Empty);
                Assert.False(Get<Panel>(form, "AnimationPanel").Visible);
            }
            File.Delete(filename);
        }
    }
}
