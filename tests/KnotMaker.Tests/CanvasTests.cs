/*
 * Drives the real MainForm through its own mouse handlers, menu items and named keyboard
 * functions, then checks the results by reading the canvas array, the cypher string and other form
 * members by name. xUnit builds a new instance of the class for each Fact, so every test starts
 * from a fresh form and disposes it afterwards. The helpers turn visible cell positions into panel
 * mouse coordinates and build expected cypher tokens, so the assertions compare against the text
 * the form keeps itself. Within a test, later steps depend on what earlier steps left behind, such
 * as the active tile, colour, layer, scroll position and the undo history.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using KnotMaker;
using Xunit;
using static KnotMaker.Tests.MainFormHarness;

namespace KnotMaker.Tests
{
    /// <summary>
    /// Drawing and editing on the canvas through the real MainForm: tiles, drawing methods,
    /// layers, the cursor, scrolling, selections, undo and redo, the View menu and Escape.
    /// </summary>
    public class CanvasTests : IDisposable
    {
        /// <summary>
        /// This runs once per test, because xUnit creates a new CanvasTests object for every Fact,
        /// so no drawing or undo history carries over between tests.
        /// </summary>
        private readonly MainForm form = Start();

        public void Dispose()
        {
            // xUnit calls Dispose after each test because the class implements IDisposable.
            form.Dispose();
        }

        /// <summary>
        /// Indexes the canvas array in array coordinates, not visible ones; with the view
        /// unscrolled, visible cell (3,2) and array cell (3,2) are the same, because the first
        /// visible column and row are 1.
        /// </summary>
        private CellData Cell(int column, int row)
        {
            return Get<CellData[,]>(form, "_canvas", "Array")[column, row];
        }

        /// <summary>
        /// Reads an int member of the canvas object by name, such as the cell size, the current
        /// array cell or the first and last visible column and row.
        /// </summary>
        private int Canvas(string member)
        {
            return Get<int>(form, "_canvas", member);
        }

        private T Control<T>(string name)
        {
            return Get<T>(form, name);
        }

        private RectangularGameBoard.GenericGameBoard Board()
        {
            return Get<RectangularGameBoard.GenericGameBoard>(form, "_canvas", "GameBoardInstance");
        }

        /// <summary>
        /// The cypher string holds one space-separated token per occupied cell, in the format Token
        /// builds, and is "" once every tile is gone.
        /// </summary>
        private string Cypher()
        {
            return Get<string>(form, "_cypherString");
        }

        /// <summary>
        /// The mouse event at a visible cell, at the given offset inside it (the middle when -1).
        /// </summary>
        private MouseEventArgs At(int column, int row, int dx = -1)
        {
            // The size is read on every call, so the coordinates follow a cell size changed
            // through the View menu.
            int size = Canvas("CellWidthAndHeight");
            // Each cell is size pixels wide, with a one-pixel line before it, so column c starts
            // at (c - 1) * (size + 1) + 1; with size 45, column 3 starts at x 93 and its middle is
            // 93 + 22 = 115, while dx 1 lands on the cell's second pixel; y is always the middle
            // of the row.
            return new MouseEventArgs(MouseButtons.Left, 1, (column - 1) * (size + 1) + 1 + (dx < 0 ? size / 2 : dx), (row - 1) * (size + 1) + 1 + size / 2, 0);
        }

        /// <summary>
        /// Presses the left button over one visible cell and releases it over another (or the
        /// same), as the canvas panel's own mouse events do.
        /// </summary>
        private void ClickTheCanvas(int column, int row, int dx = -1, int toColumn = 0, int toRow = 0)
        {
            Panel canvas = Control<Panel>("CanvasPanel");
            // The press and release go straight to the form's handlers with the panel as sender,
            // so no real mouse input is needed.
            Call(form, "CanvasPanel_MouseDown", canvas, At(column, row, dx));
            // MouseMove is sent only for a drag to another cell; a plain click goes from press to
            // release.
            if (toColumn > 0) Call(form, "CanvasPanel_MouseMove", canvas, At(toColumn, toRow));
            // A plain click is released at the same point it was pressed, dx included, so the
            // handlers see the press and the release in one cell.
            Call(form, "CanvasPanel_MouseUp", canvas, toColumn > 0 ? At(toColumn, toRow) : At(column, row, dx));
        }

        /// <summary>
        /// One cypher string token: "column-row" and a tile/color pair per layer, highest first.
        /// </summary>
        private static string Token(int column, int row, params int[] tilesAndColorsFromLayer0)
        {
            StringBuilder token = new StringBuilder(column + "-" + row);
            // Layers are written from the highest down to 0; with three layers, Token(3, 2, 7, 1)
            // gives "3-2-0-0-0-0-7-1".
            for (int layer = IniData.MaxNumberOfLayers - 1; layer >= 0; layer--)
            {
                // A layer counts as given only when both its tile and its colour are in the array;
                // a trailing odd value is ignored and that layer is written as 0-0.
                bool given = 2 * layer + 1 < tilesAndColorsFromLayer0.Length;
                token.Append("-" + (given ? tilesAndColorsFromLayer0[2 * layer] : 0) + "-" + (given ? tilesAndColorsFromLayer0[2 * layer + 1] : 0));
            }
            return token.ToString();
        }

        [Fact]
        public void ATilePlacedByAClickIsSpunRecoloredAndTheStepsUndoneAndRedone()
        {
            // The panel's Tag holds the tile number it places; the first click places this
            // tail-end tile on layer 0 in colour 0, as the expected token shows.
            int tailEnd = Convert.ToInt32(Control<Panel>("TailEndPanel").Tag);
            ClickTheCanvas(3, 2);
            Assert.Equal(Token(3, 2, tailEnd, 0), Cypher());

            // Spinning changes both the tile in the cell and the toolbox icon's Tag to the Spin
            // entry; the reverse spin then brings back the first tile number.
            Input(form, "Spin the current layer");
            Assert.Equal(StaticLists.Spin[tailEnd], Cell(3, 2).TileNumber[0]);
            Assert.Equal(StaticLists.Spin[tailEnd], Convert.ToInt32(Control<Panel>("TailEndPanel").Tag));
            Input(form, "Spin the current layer in reverse");
            Assert.Equal(tailEnd, Cell(3, 2).TileNumber[0]);

            // Colours are counted from 0 here, so the second colour button sets the active colour
            // number to 1, and the recolour writes that number into the token.
            Control<RadioButton>("Color2RadioButton").Checked = true;
            Assert.Equal(1, Get<int>(form, "_activeTile", "ColorNumber"));
            Input(form, "Change the color of the current layer");
            Assert.Equal(Token(3, 2, tailEnd, 1), Cypher());

            // Four steps are on the undo list at this point: the placement, the spin, the reverse
            // spin and the recolour.
            Click(form, "EditUndoMenuItem");
            Assert.Equal(0, Cell(3, 2).ColorNumber[0]);
            Click(form, "EditRedoMenuItem");
            Assert.Equal(1, Cell(3, 2).ColorNumber[0]);
            // The redo above put the recolour back, so four undos take the cell back through all
            // four steps, to empty.
            for (int step = 0; step < 4; step++) Click(form, "EditUndoMenuItem");
            Assert.True(Cell(3, 2).IsEmpty);
            Assert.Equal("", Cypher());
        }

        [Fact]
        public void TheToolboxIconsChooseAndSpinTheActiveTile()
        {
            Panel straight = Control<Panel>("StraightPanel");
            int first = Convert.ToInt32(straight.Tag);
            // A left click makes this icon the active tile without changing its Tag.
            Call(form, "ToolboxIcons_Click", straight, EventArgs.Empty);
            Assert.Equal(first, Get<int>(form, "_activeTile", "TileNumber"));
            // A right-button release spins the icon itself, so both its Tag and the active tile
            // move to the spun number.
            Call(form, "ToolboxIcons_MouseUp", straight, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Assert.Equal(StaticLists.Spin[first], Convert.ToInt32(straight.Tag));
            Assert.Equal(StaticLists.Spin[first], Get<int>(form, "_activeTile", "TileNumber"));

            // The icon after Straight is WideCurve, so this key steps through the toolbox icons in
            // a fixed order.
            Input(form, "Select the next Toolbox icon");
            Assert.Same(Control<Panel>("WideCurvePanel"), Get<Panel>(form, "_activeTile", "PanelControl"));
            Input(form, "Select the previous Toolbox icon");
            // This places the spun straight tile at the current cell, so that the Use step below
            // has a tile to take back.
            Input(form, "Place a tile onto the canvas");
            Input(form, "Select the next Toolbox icon");
            // Use reads the tile in the current layer of the cell and makes it active again,
            // reselecting the Straight panel with its spun tile number, even though WideCurve was
            // selected.
            Input(form, "Use the tile in the current layer");
            Assert.Equal(StaticLists.Spin[first], Get<int>(form, "_activeTile", "TileNumber"));
            Assert.Same(straight, Get<Panel>(form, "_activeTile", "PanelControl"));

            // A custom tile taken with "Use" keeps the drawing methods working.
            Call(form, "ToolboxIcons_Click", Control<Panel>("CustomPanel"), EventArgs.Empty);
            Input(form, "Place a tile onto the canvas");
            Input(form, "Select the previous Toolbox icon");
            Input(form, "Use the tile in the current layer");
            for (int method = 0; method < 3; method++) Input(form, "the 'Drawing Method' radio buttons");
            Assert.Same(Control<Panel>("CustomPanel"), Get<Panel>(form, "_activeTile", "PanelControl"));
        }

        [Fact]
        public void EndpointsAndBendingDrawRopesAcrossCellsAndPastTheEdge()
        {
            // Each press moves to the next drawing method: the first goes to bending and the
            // second to direct draw.
            Input(form, "the 'Drawing Method' radio buttons");
            Assert.True(Control<RadioButton>("DrawByBendingRadioButton").Checked);
            Input(form, "the 'Drawing Method' radio buttons");
            Assert.True(Control<RadioButton>("DirectDrawRadioButton").Checked);

            // West to east through (1,1) gives the straight tile, and the rope goes on east.
            int westEast = StaticLists.DirectDraw.IndexOf(46);
            // The W endpoint starts the rope at the current cell, (1,1), and the E endpoint
            // finishes the cell and moves the rope on to (2,1), where the straight tile is
            // checked.
            Input(form, "Draw By Selecting endpoints W");
            Click(form, "DirectDrawEButton");
            Input(form, "Draw By Selecting endpoints E");
            Assert.Equal(westEast, Cell(2, 1).TileNumber[0]);
            // One E per visible column takes the rope past the right edge, so the view must scroll
            // to keep following it; the scroll bar ends at 4.
            for (int step = 0; step < Board().NumberOfColumns; step++) Input(form, "Draw By Selecting endpoints E");
            Assert.Equal(westEast, Cell(2 + Board().NumberOfColumns, 1).TileNumber[0]);
            Assert.Equal(4, Control<HScrollBar>("HorizontalScrollBar").Value);

            // Bending: the first click picks the cell, a click in its west zone starts a rope.
            Control<RadioButton>("DrawByBendingRadioButton").Checked = true;
            Input(form, "Scroll to the top left corner of the canvas");
            // In bending mode the first click only chooses the cell, and the second click, 1 pixel
            // into the cell's west side, starts the rope there with tile 4.
            ClickTheCanvas(5, 5);
            ClickTheCanvas(5, 5, 1);
            Assert.Equal(4, Cell(5, 5).TileNumber[0]);
            Click(form, "BendingRopesClockwiseButton");
            // Turning clockwise replaces the tile with the third comma-separated field of its
            // DrawByBendingTheRope line.
            Assert.Equal(Convert.ToInt32(StaticLists.DrawByBendingTheRope[4].Split(',')[2]), Cell(5, 5).TileNumber[0]);
            Click(form, "BendingRopesNextButton");
            // Next moves the current cell on, and the rope is carried on with a tile placed there.
            Assert.NotEqual(0, Cell(Canvas("CurrentArrayColumn"), Canvas("CurrentArrayRow")).TileNumber[0]);
        }

        [Fact]
        public void ATuckedCornerIsSavedInTheUndoSteps()
        {
            ClickTheCanvas(3, 3);
            // Tucking the north-east corner of (3,3) also marks the south-west corner of its
            // diagonal neighbour (4,2), and it is recorded in _tuckedCorners as "3-3-ne-x".
            Control<CheckBox>("TuckedNECheckBox").Checked = true;
            Assert.Equal("3-3-ne-x", Get<string>(form, "_tuckedCorners"));
            Assert.True(Cell(4, 2).SWCornerIsTucked);

            ClickTheCanvas(5, 5);
            // The tuck was made before the placement at (5,5), so the first undo removes only that
            // tile and must restore both tucked flags from the undo step.
            Click(form, "EditUndoMenuItem");
            Assert.True(Cell(5, 5).IsEmpty);
            Assert.True(Cell(3, 3).NECornerIsTucked && Cell(4, 2).SWCornerIsTucked);
            // The tuck is an undo step of its own, so the second undo clears it.
            Click(form, "EditUndoMenuItem");
            Assert.False(Cell(3, 3).NECornerIsTucked);
        }

        [Fact]
        public void TheLayersPanelSelectsMovesSwapsPinsAndDeletesLayers()
        {
            int tailEnd = Convert.ToInt32(Control<Panel>("TailEndPanel").Tag);
            int straight = Convert.ToInt32(Control<Panel>("StraightPanel").Tag);
            ClickTheCanvas(2, 2);
            // Layer keys count from 1 while the arrays count from 0, so "Select layer 2" makes
            // layer index 1 active and the straight tile is placed there, above the tail end.
            Input(form, "Select layer 2");
            Call(form, "ToolboxIcons_Click", Control<Panel>("StraightPanel"), EventArgs.Empty);
            Input(form, "Place a tile onto the canvas");
            // The Up button exchanges the active layer's tile with the one in layer 0 and the
            // active layer goes with it, to 0.
            Click(form, "LayersPanelUpButton");
            Assert.Equal(new[] { straight, tailEnd }, new[] { Cell(2, 2).TileNumber[0], Cell(2, 2).TileNumber[1] });
            Assert.Equal(0, Get<int>(form, "_activeTile", "Layer"));
            // Swapping the layers puts the tiles back as they were: the tail end on layer 0 and
            // the straight tile on layer 1.
            Click(form, "LayersPanelSwapLayersButton");
            Assert.Equal(Token(2, 2, tailEnd, 0, straight, 0), Cypher());
            Input(form, "Change the color of the current layer");
            Click(form, "LayersPanelSwapColorsButton");
            Assert.Equal(Token(2, 2, tailEnd, 0, straight, 1), Cypher());

            // Clicking the Layer2 icon selects layer index 1; the next and previous keys after it
            // come back to that same layer.
            Call(form, "LayerIcons_Click", Control<Panel>("Layer2Panel"), EventArgs.Empty);
            Assert.Equal(1, Get<int>(form, "_activeTile", "Layer"));
            Input(form, "Select the next layer");
            Input(form, "Select the previous layer");
            // Layer 15 is above the canvas's number of layers, so its key selects nothing.
            Input(form, "Select layer 15");
            Assert.Equal(1, Get<int>(form, "_activeTile", "Layer"));
            // Checking a pin box records the cell and the layer index as "column-row-layer".
            Control<CheckBox>("LayersPanelPin2CheckBox").Checked = true;
            Assert.Equal("2-2-1", Get<string>(form, "_pinnedLayers"));
            // Undo followed by redo must bring back the pin, so pinning is kept in the undo
            // history.
            Click(form, "EditUndoMenuItem");
            Click(form, "EditRedoMenuItem");
            Assert.True(Cell(2, 2).IsPinned[1]);

            // The key toggles the mode, and here it turns Overwrite on, so the delete below
            // empties layer 0 of (2,2).
            Input(form, "Toggle between Insert and Overwrite modes");
            Assert.True(Control<RadioButton>("LayersPanelOverwriteRadioButton").Checked);
            Input(form, "Select layer 1");
            Click(form, "LayersPanelDeleteButton");
            Assert.Equal(0, Cell(2, 2).TileNumber[0]);

            Panel layers = Control<Panel>("LayersPanel");
            // The menu item toggles the panel, so two clicks hide it and show it again, ready for
            // the drag.
            Click(form, "ViewShowLayersPanelMenuItem");
            Assert.False(layers.Visible);
            Click(form, "ViewShowLayersPanelMenuItem");
            int left = layers.Left;
            // The drag is sent as title-label events: pressed at x 50 and released at x 10, so the
            // panel must move 40 pixels left.
            Call(form, "LayersPanelTitleLabel_MouseDown", layers, new MouseEventArgs(MouseButtons.Left, 1, 50, 5, 0));
            Call(form, "LayersPanelTitleLabel_MouseMove", layers, new MouseEventArgs(MouseButtons.Left, 0, 10, 5, 0));
            Call(form, "LayersPanelTitleLabel_MouseUp", layers, new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0));
            Assert.Equal(left - 40, layers.Left);
            // The X label closes the drawing options panel; the layers panel is only the sender
            // here.
            Call(form, "DrawingOptionsPanelXLabel_Click", layers, EventArgs.Empty);
            Assert.False(Control<Panel>("DrawingOptionsPanel").Visible);
        }

        [Fact]
        public void TheCursorKeysMoveTheCellBorderAndTheLayerInspectorReadsTheCellUnderIt()
        {
            // The click makes (1,2) the current cell; two moves right make it (3,2), where the
            // tile is placed on layer index 1, and one move down makes the current cell (3,3).
            ClickTheCanvas(1, 2);
            Input(form, "Select layer 2");
            Input(form, "Move the cell border right");
            Input(form, "Move the cell border right");
            Input(form, "Place a tile onto the canvas");
            Input(form, "Move the cell border down");
            Assert.Equal(new[] { 3, 3 }, new[] { Canvas("CurrentArrayColumn"), Canvas("CurrentArrayRow") });

            Input(form, "Select the Layer Inspector icon");
            Assert.Same(Control<Panel>("LayerInspectorPanel"), Get<Panel>(form, "_activeTile", "PanelControl"));
            // With the inspector active, a click reads a cell and places nothing, so (4,4) stays
            // empty.
            ClickTheCanvas(4, 4);
            Assert.True(Cell(4, 4).IsEmpty);

            // With the canvas scrolled, the inspector picks the top layer of the array cell (3,2).
            Control<HScrollBar>("HorizontalScrollBar").Value = 3;
            ClickTheCanvas(1, 2);
            Assert.Equal(3, Canvas("CurrentArrayColumn"));
            Assert.Equal(1, Get<int>(form, "_activeTile", "Layer"));
        }

        [Fact]
        public void TheScrollBarsAndScrollKeysMoveTheVisibleCells()
        {
            HScrollBar horizontal = Control<HScrollBar>("HorizontalScrollBar");
            // Scrolling one column moves the first and last visible columns by one, and the
            // current column follows the first visible column, to 2.
            Input(form, "Scroll right");
            Assert.Equal(new[] { 2, 1 + Board().NumberOfColumns, 2 }, new[] { Canvas("FirstVisibleColumn"), Canvas("LastVisibleColumn"), Canvas("CurrentArrayColumn") });
            Input(form, "Scroll down half a page");
            Assert.Equal(1 + Board().NumberOfRows / 2, Canvas("FirstVisibleRow"));
            // On this canvas the last column and row are 50, and the current cell moves to that
            // corner.
            Input(form, "Scroll to the bottom right corner of the canvas");
            Assert.Equal(new[] { 50, 50, 50, 50 }, new[] { Canvas("LastVisibleColumn"), Canvas("LastVisibleRow"), Canvas("CurrentArrayColumn"), Canvas("CurrentArrayRow") });
            Input(form, "Scroll to the top left corner of the canvas");
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Canvas("FirstVisibleRow"), Canvas("CurrentArrayColumn"), Canvas("CurrentArrayRow") });

            // Setting the value directly shows column 5 first, so a click on visible cell (1,1)
            // places its tile at array cell (5,1).
            horizontal.Value = 5;
            Assert.Equal(5, Canvas("FirstVisibleColumn"));
            ClickTheCanvas(1, 1);
            Assert.False(Cell(5, 1).IsEmpty);
            // Moving left from the first visible column scrolls the view one column back, so the
            // scroll bar and the current column both become 4.
            Input(form, "Move the cell border left");
            Assert.Equal(new[] { 4, 4 }, new[] { horizontal.Value, Canvas("CurrentArrayColumn") });
            // Changing the cell size sends the view and the current column back to column 1.
            Click(form, "ViewSmallCellSizeMenuItem");
            Assert.Equal(new[] { 1, 1 }, new[] { horizontal.Value, Canvas("CurrentArrayColumn") });
        }

        [Fact]
        public void SelectedCellsAreEditedAndEachEditIsUndoneAndRedone()
        {
            // Two clicks on (3,3) fill its layers 0 and 1, and (2,2) gets a tail end on layer 0
            // and then a straight tile on layer index 2; the pin list below shows these four
            // layers.
            ClickTheCanvas(3, 3);
            ClickTheCanvas(3, 3);
            ClickTheCanvas(2, 2);
            Input(form, "Select layer 3");
            Call(form, "ToolboxIcons_Click", Control<Panel>("StraightPanel"), EventArgs.Empty);
            Input(form, "Place a tile onto the canvas");
            // Dragging from (2,2) to (3,3) selects a rectangle given by its first cell and by its
            // size in cells.
            ClickTheCanvas(2, 2, -1, 3, 3);
            Assert.Equal(new Rectangle(2, 2, 2, 2), Get<Rectangle>(form, "_selectionBorder", "CellRectangle"));
            Assert.True(Control<Panel>("SelectionPanel").Visible);

            foreach (string edit in new[] { "EditFlipLeftAndRightMenuItem", "EditFlipTopAndBottomMenuItem", "EditRotate90DegreesMenuItem",
                "EditFillWithTheActiveTileMenuItem", "EditReverseTheLayersMenuItem", "EditRemoveGapsInLayersMenuItem",
                "EditRemoveDuplicateTilesMenuItem", "EditDeleteMenuItem" })
            {
                string before = Cypher();
                Click(form, edit);
                string after = Cypher();
                // Every edit must change the drawing; its undo must bring back the exact cypher,
                // and its redo the edited one.
                Assert.NotEqual(before, after);
                Click(form, "EditUndoMenuItem");
                Assert.Equal(before, Cypher());
                Click(form, "EditRedoMenuItem");
                Assert.Equal(after, Cypher());
                // A last undo leaves the drawing as it was, so each edit in the list starts from
                // the same tiles.
                Click(form, "EditUndoMenuItem");
            }

            Click(form, "EditPinAllMenuItem");
            // Pin All lists each occupied layer of the selected cells as column-row-layer.
            Assert.Equal("2-2-0 2-2-2 3-3-0 3-3-1", Get<string>(form, "_pinnedLayers"));
            Click(form, "EditUnpinAllMenuItem");
            Assert.False(Cell(3, 3).IsPinned[1]);

            // With a selection shown, choosing the second colour recolours the active layer, index
            // 2, of the selected cells to colour 1.
            Control<RadioButton>("Color2RadioButton").PerformClick();
            Assert.Equal(1, Cell(3, 3).ColorNumber[2]);
            Input(form, "Extend the selection border to the right");
            // Extending right makes the selection three cells wide.
            Assert.Equal(3, Get<Rectangle>(form, "_selectionBorder", "CellRectangle").Width);
            // Only a square selection can be rotated.
            Assert.False(Control<ToolStripMenuItem>("EditRotate90DegreesMenuItem").Enabled);
            // Extending left brings the width back to two, so the selection is square again and
            // can be rotated.
            Input(form, "Extend the selection border to the left");
            Assert.True(Control<ToolStripMenuItem>("EditRotate90DegreesMenuItem").Enabled);
            // Select All fits the border around the occupied cells, (2,2) to (3,3).
            Click(form, "EditSelectAllMenuItem");
            Assert.Equal(new Rectangle(2, 2, 2, 2), Get<Rectangle>(form, "_selectionBorder", "CellRectangle"));
            // Scrolled past every tile, the whole view is selected.
            Control<HScrollBar>("HorizontalScrollBar").Value = 5;
            Click(form, "EditSelectAllMenuItem");
            Assert.Equal(new Rectangle(1, 1, Board().NumberOfColumns, Board().NumberOfRows), Get<Rectangle>(form, "_selectionBorder", "CellRectangle"));
        }

        [Fact]
        public void DraggingTheSelectionMovesItsTilesOrOnlyThoseOfTheSelectedColor()
        {
            int tailEnd = Convert.ToInt32(Control<Panel>("TailEndPanel").Tag);
            // A tail end in colour 0 goes at (2,2), and a second tail end, in colour 1, at (3,2);
            // the drag then selects both cells.
            ClickTheCanvas(2, 2);
            Control<RadioButton>("Color2RadioButton").Checked = true;
            ClickTheCanvas(3, 2);
            ClickTheCanvas(2, 2, -1, 3, 2);
            Panel selection = Control<Panel>("SelectionPanel");
            // One cell step in panel pixels, the cell plus its dividing line.
            int size = Canvas("CellWidthAndHeight") + 1;

            Call(form, "SelectionPanel_MouseDown", selection, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // The move is two cells right and one down, and the release is sent back at the press
            // point, so the offset comes from the last MouseMove.
            Call(form, "SelectionPanel_MouseMove", selection, new MouseEventArgs(MouseButtons.Left, 0, 5 + 2 * size, 5 + size, 0));
            Call(form, "SelectionPanel_MouseUp", selection, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // Both tiles land two columns right and one row down, and the selection border follows
            // them.
            Assert.Equal(Token(4, 3, tailEnd, 0) + " " + Token(5, 3, tailEnd, 1), Cypher());
            Assert.Equal(new Rectangle(4, 3, 2, 1), Get<Rectangle>(form, "_selectionBorder", "CellRectangle"));

            Click(form, "EditUndoMenuItem");
            // After the undo, the menu item switches dragging to move only the tiles of the active
            // colour, which is still colour 1.
            Click(form, "EditMCDSelectedColorMenuItem");
            ClickTheCanvas(2, 2, -1, 3, 2);
            Call(form, "SelectionPanel_MouseDown", selection, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Call(form, "SelectionPanel_MouseMove", selection, new MouseEventArgs(MouseButtons.Left, 0, 5, 5 + 2 * size, 0));
            Call(form, "SelectionPanel_MouseUp", selection, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // Only the colour-1 tile from (3,2) moved, two rows down to (3,4); the colour-0 tile
            // stays at (2,2).
            Assert.Equal(new[] { tailEnd, 0, tailEnd }, new[] { Cell(2, 2).TileNumber[0], Cell(3, 2).TileNumber[0], Cell(3, 4).TileNumber[0] });

            // Moved one cell onto itself, only the tile of the selected colour moves: the other
            // colour's tile stays in its cell, under the moved one.
            Click(form, "EditUndoMenuItem");
            // Colour 0 is made active, so only the tail end at (2,2) is moved, one cell right onto
            // the selected (3,2).
            Control<RadioButton>("Color1RadioButton").Checked = true;
            ClickTheCanvas(2, 2, -1, 3, 2);
            Call(form, "SelectionPanel_MouseDown", selection, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Call(form, "SelectionPanel_MouseMove", selection, new MouseEventArgs(MouseButtons.Left, 0, 5 + size, 5, 0));
            Call(form, "SelectionPanel_MouseUp", selection, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(new[] { 0, tailEnd, tailEnd, 0 }, new[] { Cell(2, 2).TileNumber[0], Cell(3, 2).TileNumber[0], Cell(3, 2).TileNumber[1], Cell(4, 2).TileNumber[0] });
        }

        [Fact]
        public void TheViewMenuShowsOptionsAndSizesTheCanvas()
        {
            ClickTheCanvas(2, 2);
            string drawing = Cypher();
            // Shadowing is saved first, so the test can show that hiding the grid lines leaves it
            // unchanged.
            string shadowing = IniData.ShowShadowing;
            Click(form, "ViewShowGridLinesMenuItem");
            Assert.Equal(new[] { "False", shadowing }, new[] { IniData.ShowGridLines, IniData.ShowShadowing });
            Click(form, "ViewShowShadowingMenuItem");
            Assert.Equal("False", IniData.ShowShadowing);
            Click(form, "ViewShowCellBorderMenuItem");

            int size = Canvas("CellWidthAndHeight") + 1;
            Bitmap canvas = Get<Bitmap>(form, "_canvas", "DisplayedBitmap");
            // The pixel is the middle of visible cell (2,2): that cell starts at x size + 1, so
            // size + size / 2 falls inside it, and the tile placed there is drawn.
            Assert.NotEqual(Color.White.ToArgb(), canvas.GetPixel(size + size / 2, size + size / 2).ToArgb());
            // The tile at (2,2) is not pinned, so hiding unpinned layers leaves that pixel white.
            Click(form, "ViewShowUnpinnedLayersMenuItem");
            canvas = Get<Bitmap>(form, "_canvas", "DisplayedBitmap");
            Assert.Equal(Color.White.ToArgb(), canvas.GetPixel(size + size / 2, size + size / 2).ToArgb());

            foreach (string cellSize in new[] { "Smallest", "Smaller", "Small", "Medium", "Large", "Larger", "Largest" })
            {
                Click(form, "View" + cellSize + "CellSizeMenuItem");
                // Each cell size item makes the matching named size of the canvas the current one.
                Assert.Equal(Canvas(cellSize + "CellWidthAndHeight"), Canvas("CellWidthAndHeight"));
            }
            // The list ends on 50, so the canvas is back to 50 by 50 for the steps below.
            foreach (int canvasSize in new[] { 100, 75, 25, 50 })
            {
                Click(form, "View" + canvasSize + "x" + canvasSize + "CanvasSizeMenuItem");
                Assert.Equal(canvasSize, Canvas("MaximumNumberOfColumns"));
            }

            int columns = Board().NumberOfColumns;
            // Narrowing the form by five cells leaves room for fewer columns, and the last visible
            // column follows the new column count.
            form.Width -= 5 * size;
            Assert.True(Board().NumberOfColumns < columns);
            Assert.Equal(Board().NumberOfColumns, Canvas("LastVisibleColumn"));
            // Changing the tileset to the first one selects tileset index 0 and must leave the
            // cypher string as it was.
            Click(form, "ViewTileset1MenuItem");
            Assert.Equal(0, Get<int>(form, "_currentSettings", "TilesetNumber"));
            Assert.Equal(drawing, Cypher());
        }

        [Fact]
        public void EscapeRemovesTheSelectionAndCancelsADirectDraw()
        {
            ClickTheCanvas(2, 2, -1, 3, 3);
            // Escape must hide the selection border and the selection panel.
            Input(form, "the 'Escape' function");
            Assert.False(Get<bool>(form, "_selectionBorder", "IsVisible") || Control<Panel>("SelectionPanel").Visible);

            Control<RadioButton>("DirectDrawRadioButton").Checked = true;
            // The N endpoint stores its zone, 2, as the first zone of a direct draw.
            Input(form, "Draw By Selecting endpoints N");
            Assert.Equal(2, Get<int>(form, "_canvas", "DirectDrawFirstZone"));
            // Escape cancels the direct draw by setting the first zone back to -1.
            Input(form, "the 'Escape' function");
            Assert.Equal(-1, Get<int>(form, "_canvas", "DirectDrawFirstZone"));
        }
    }
}
