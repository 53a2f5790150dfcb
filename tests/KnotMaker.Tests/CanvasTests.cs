using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using KnotMaker;
using Xunit;
using static KnotMaker.Tests.MainFormHarness;

namespace KnotMaker.Tests
{
    /// <summary>
    /// Drawing and editing on the canvas through the real MainForm: tiles, drawing methods,
    /// layers, the cursor, scrolling, selections, undo and redo, and the View menu.
    /// </summary>
    public class CanvasTests
    {
        private static CellData Cell(MainForm form, int column, int row)
        {
            return Get<CellData[,]>(form, "_canvas", "Array")[column, row];
        }

        private static int Canvas(MainForm form, string member)
        {
            return Get<int>(form, "_canvas", member);
        }

        private static RectangularGameBoard.GenericGameBoard Board(MainForm form)
        {
            return Get<RectangularGameBoard.GenericGameBoard>(form, "_canvas", "GameBoardInstance");
        }

        private static T Control<T>(MainForm form, string name)
        {
            return Get<T>(form, name);
        }

        /// <summary>
        /// Presses and releases a mouse button over a visible cell, at the given offset inside it
        /// (the middle when -1), as the canvas panel's own mouse events do.
        /// </summary>
        private static void ClickTheCanvas(MainForm form, int column, int row, int dx = -1, int dy = -1, MouseButtons button = MouseButtons.Left)
        {
            int size = Canvas(form, "CellWidthAndHeight");
            MouseEventArgs e = new MouseEventArgs(button, 1, (column - 1) * (size + 1) + 1 + (dx < 0 ? size / 2 : dx), (row - 1) * (size + 1) + 1 + (dy < 0 ? size / 2 : dy), 0);
            Call(form, "CanvasPanel_MouseDown", Control<Panel>(form, "CanvasPanel"), e);
            Call(form, "CanvasPanel_MouseUp", Control<Panel>(form, "CanvasPanel"), e);
        }

        /// <summary>
        /// Drags the mouse over the canvas from one visible cell to another.
        /// </summary>
        private static void DragOverTheCanvas(MainForm form, int fromColumn, int fromRow, int toColumn, int toRow)
        {
            int size = Canvas(form, "CellWidthAndHeight") + 1;
            Panel canvas = Control<Panel>(form, "CanvasPanel");
            Call(form, "CanvasPanel_MouseDown", canvas, new MouseEventArgs(MouseButtons.Left, 1, fromColumn * size - size / 2, fromRow * size - size / 2, 0));
            Call(form, "CanvasPanel_MouseMove", canvas, new MouseEventArgs(MouseButtons.Left, 0, toColumn * size - size / 2, toRow * size - size / 2, 0));
            Call(form, "CanvasPanel_MouseUp", canvas, new MouseEventArgs(MouseButtons.Left, 1, toColumn * size - size / 2, toRow * size - size / 2, 0));
        }

        /// <summary>
        /// One cypher string token: "column-row" and a tile/color pair per layer, highest first.
        /// </summary>
        private static string Token(int column, int row, params int[] tilesAndColorsFromLayer0)
        {
            StringBuilder token = new StringBuilder(column + "-" + row);
            for (int layer = IniData.MaxNumberOfLayers - 1; layer >= 0; layer--)
            {
                bool given = 2 * layer + 1 < tilesAndColorsFromLayer0.Length;
                token.Append("-" + (given ? tilesAndColorsFromLayer0[2 * layer] : 0) + "-" + (given ? tilesAndColorsFromLayer0[2 * layer + 1] : 0));
            }
            return token.ToString();
        }

        [Fact]
        public void ATilePlacedByAClickIsSpunRecoloredAndTheStepsUndoneAndRedone()
        {
            MainForm form = Start();
            int tailEnd = Convert.ToInt32(Control<Panel>(form, "TailEndPanel").Tag);

            ClickTheCanvas(form, 3, 2);
            Assert.Equal(tailEnd, Cell(form, 3, 2).TileNumber[0]);
            Assert.Equal(Token(3, 2, tailEnd, 0), Get<string>(form, "_cypherString"));

            Input(form, "Spin the current layer");
            int spun = StaticLists.Spin[tailEnd];
            Assert.Equal(spun, Cell(form, 3, 2).TileNumber[0]);
            Assert.Equal(spun, Convert.ToInt32(Control<Panel>(form, "TailEndPanel").Tag));
            Input(form, "Spin the current layer in reverse");
            Assert.Equal(tailEnd, Cell(form, 3, 2).TileNumber[0]);

            Control<RadioButton>(form, "Color2RadioButton").Checked = true;
            Assert.Equal(1, Get<int>(form, "_activeTile", "ColorNumber"));
            Input(form, "Change the color of the current layer");
            Assert.Equal(Token(3, 2, tailEnd, 1), Get<string>(form, "_cypherString"));

            Click(form, "EditUndoMenuItem");
            Assert.Equal(0, Cell(form, 3, 2).ColorNumber[0]);
            Click(form, "EditRedoMenuItem");
            Assert.Equal(1, Cell(form, 3, 2).ColorNumber[0]);
            for (int step = 0; step < 4; step++) Click(form, "EditUndoMenuItem");
            Assert.True(Cell(form, 3, 2).IsEmpty);
            Assert.Equal("", Get<string>(form, "_cypherString"));
            form.Close();
        }

        [Fact]
        public void TheToolboxIconsChooseAndSpinTheActiveTile()
        {
            MainForm form = Start();
            Panel straight = Control<Panel>(form, "StraightPanel");

            Call(form, "ToolboxIcons_Click", straight, EventArgs.Empty);
            Assert.Equal(Convert.ToInt32(straight.Tag), Get<int>(form, "_activeTile", "TileNumber"));
            int first = Convert.ToInt32(straight.Tag);
            Call(form, "ToolboxIcons_MouseUp", straight, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Assert.Equal(StaticLists.Spin[first], Convert.ToInt32(straight.Tag));
            Assert.Equal(StaticLists.Spin[first], Get<int>(form, "_activeTile", "TileNumber"));

            Input(form, "Select the next Toolbox icon");
            Assert.Same(Control<Panel>(form, "WideCurvePanel"), Get<Panel>(form, "_activeTile", "PanelControl"));
            Input(form, "Select the previous Toolbox icon");
            Input(form, "Place a tile onto the canvas");
            Input(form, "Select the next Toolbox icon");
            Input(form, "Use the tile in the current layer");
            Assert.Equal(StaticLists.Spin[first], Get<int>(form, "_activeTile", "TileNumber"));
            Assert.Same(straight, Get<Panel>(form, "_activeTile", "PanelControl"));
            form.Close();
        }

        [Fact]
        public void EndpointsAndBendingDrawRopesAcrossCells()
        {
            MainForm form = Start();
            Input(form, "the 'Drawing Method' radio buttons");
            Assert.True(Control<RadioButton>(form, "DrawByBendingRadioButton").Checked);
            Input(form, "the 'Drawing Method' radio buttons");
            Assert.True(Control<RadioButton>(form, "DirectDrawRadioButton").Checked);

            // West to east through (1,1) gives the straight tile, and the rope goes on into (2,1).
            int westEast = StaticLists.DirectDraw.IndexOf(46);
            Input(form, "Draw By Selecting endpoints W");
            Click(form, "DirectDrawEButton");
            Input(form, "Draw By Selecting endpoints E");
            Assert.Equal(westEast, Cell(form, 1, 1).TileNumber[0]);
            Assert.Equal(westEast, Cell(form, 2, 1).TileNumber[0]);
            Assert.Equal(3, Canvas(form, "CurrentArrayColumn"));

            // Endpoints drawn past the right edge scroll the canvas and keep drawing.
            for (int step = 0; step < Board(form).NumberOfColumns; step++)
            {
                Input(form, "Draw By Selecting endpoints E");
            }
            Assert.True(Control<HScrollBar>(form, "HorizontalScrollBar").Value > 1);
            Assert.Equal(westEast, Cell(form, Canvas(form, "CurrentArrayColumn") - 1, 1).TileNumber[0]);

            // Bending: a click in the west zone of an empty cell starts a rope, Clockwise bends it.
            Control<RadioButton>(form, "DrawByBendingRadioButton").Checked = true;
            Input(form, "Scroll to the top left corner of the canvas");
            ClickTheCanvas(form, 5, 5);
            ClickTheCanvas(form, 5, 5, 1);
            Assert.Equal(4, Cell(form, 5, 5).TileNumber[0]);
            Click(form, "BendingRopesClockwiseButton");
            int bent = Convert.ToInt32(StaticLists.DrawByBendingTheRope[4].Split(',')[2]);
            Assert.Equal(bent, Cell(form, 5, 5).TileNumber[0]);
            Click(form, "BendingRopesNextButton");
            Assert.NotEqual(0, Cell(form, Canvas(form, "CurrentArrayColumn"), Canvas(form, "CurrentArrayRow")).TileNumber[0]);
            form.Close();
        }
    }
}
