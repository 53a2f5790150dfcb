using System.Drawing;
using RectangularGameBoard;
using Xunit;

namespace KnotMaker.Tests
{
    /// <summary>
    /// The game boards are library classes: each draws its board, and GenericGameBoard also
    /// gives the canvas its grid and cell geometry.
    /// </summary>
    public class GameBoardTests
    {
        /// <summary>
        /// Checks the colour of each (x, y) pixel pair in turn.
        /// </summary>
        private static void AssertPixels(Bitmap bitmap, Color color, params int[] xy)
        {
            for (int i = 0; i < xy.Length; i += 2)
            {
                Assert.True(color.ToArgb() == bitmap.GetPixel(xy[i], xy[i + 1]).ToArgb(), $"pixel ({xy[i]},{xy[i + 1]}) is not {color.Name}");
            }
        }

        private static void AssertBoard(GenericGameBoard board, Bitmap bitmap, int columns, int rows, int width, int height)
        {
            Assert.Equal(new Size(width, height), bitmap.Size);
            Assert.Equal(new Size(width, height), new Size(board.BoardWidthInPixels, board.BoardHeightInPixels));
            Assert.Equal(new Size(columns, rows), new Size(board.NumberOfColumns, board.NumberOfRows));
        }

        [Fact]
        public void TicTacToeBoardShowsOnlyItsFourInnerLines()
        {
            TicTacToeBoard board = new TicTacToeBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, 20, 20, Color.White);

            AssertBoard(board, bitmap, 3, 3, 64, 64);
            AssertPixels(bitmap, Color.White, 0, 30, 63, 30, 30, 0, 30, 63, 10, 10);
            AssertPixels(bitmap, Color.Black, 21, 30, 42, 30, 30, 21, 30, 42);

            // The offset says where the board goes, so the bitmap is the same.
            bitmap = board.DrawAGameBoard(1, 1, 20, 20, Color.White);
            AssertPixels(bitmap, Color.White, 0, 30, 63, 30, 30, 0, 30, 63, 10, 10);
            AssertPixels(bitmap, Color.Black, 21, 30, 42, 30, 30, 21, 30, 42);
        }

        [Fact]
        public void GoBoardIsOrangeWithBlackLinesAndStarPoints()
        {
            GoBoard board = new GoBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, 20, 20);

            AssertBoard(board, bitmap, 18, 18, 379, 379);
            AssertPixels(bitmap, Color.Orange, 10, 10, 40, 40, 376, 376);
            // Grid lines, then points beside the crossings of lines 3, 9 and 15 inside their stars.
            AssertPixels(bitmap, Color.Black, 0, 10, 378, 10, 10, 378, 61, 61, 187, 187, 313, 313, 313, 61);
        }

        [Fact]
        public void ChessBoardAlternatesWhiteAndBlackCells()
        {
            ChessBoard board = new ChessBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, 20, 20);

            AssertBoard(board, bitmap, 8, 8, 169, 169);
            AssertPixels(bitmap, Color.White, 10, 10, 31, 31, 157, 157);
            AssertPixels(bitmap, Color.Black, 31, 10, 10, 31, 157, 136);
            AssertPixels(bitmap, Color.Gray, 0, 10, 168, 10, 21, 21, 10, 168);
        }

        [Fact]
        public void CheckerBoardAlternatesRedAndBlackCells()
        {
            CheckerBoard board = new CheckerBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, 20, 20);

            AssertBoard(board, bitmap, 8, 8, 169, 169);
            AssertPixels(bitmap, Color.Red, 10, 10, 31, 31, 157, 157);
            AssertPixels(bitmap, Color.Black, 31, 10, 10, 31, 157, 136);
            AssertPixels(bitmap, Color.Gray, 0, 10, 168, 10, 21, 21, 10, 168);
        }

        /// <summary>
        /// The count-and-size overload: one pixel line on each side of every cell, and the
        /// partial cells option adds a column and a row.
        /// </summary>
        [Fact]
        public void FixedCountAndSizeBoardHasALineOnEverySideOfEveryCell()
        {
            GenericGameBoard board = new GenericGameBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, 8, 5, Color.White, Color.White, Color.Black, 20, 10, false);

            AssertBoard(board, bitmap, 8, 5, 169, 56);
            AssertPixels(bitmap, Color.Black, 0, 5, 168, 5, 10, 0, 10, 55);
            AssertPixels(bitmap, Color.White, 1, 1, 167, 54);

            // An offset moves no line: every line stays whole.
            bitmap = board.DrawAGameBoard(2, 3, 8, 5, Color.White, Color.White, Color.Black, 20, 10, false);
            AssertPixels(bitmap, Color.Black, 0, 1, 168, 5, 10, 0, 10, 55, 1, 0, 167, 55);

            bitmap = board.DrawAGameBoard(0, 0, 8, 5, Color.White, Color.White, Color.Black, 20, 10, true);
            AssertBoard(board, bitmap, 9, 6, 190, 67);
        }

        /// <summary>
        /// The best-fit overload rounds the cell size down and says which side missed the maximum.
        /// </summary>
        [Fact]
        public void BestFitBoardUsesTheLargestCellsThatFit()
        {
            GenericGameBoard board = new GenericGameBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, Color.White, Color.White, Color.Black, 8, 8, 200, 169, false);

            AssertBoard(board, bitmap, 8, 8, 193, 169);
            Assert.Equal(new Size(23, 20), new Size(board.CellWidth, board.CellHeight));
            Assert.True(board.BoardWidthWasChanged);
            Assert.False(board.BoardHeightWasChanged);
            AssertPixels(bitmap, Color.Black, 192, 10, 10, 168);
        }

        /// <summary>
        /// The canvas's overload (CreateANewCanvas): as many whole cells as fit, lines included,
        /// and at least one cell when the maximum is smaller than a cell.
        /// </summary>
        [Fact]
        public void FixedCellSizeBoardFitsAsManyCellsAsTheMaximumHolds()
        {
            GenericGameBoard board = new GenericGameBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, 20, 20, 200, 211, Color.White, Color.White, Color.Black, false);

            AssertBoard(board, bitmap, 9, 10, 190, 211);
            Assert.True(board.BoardWidthWasChanged);
            Assert.False(board.BoardHeightWasChanged);
            AssertPixels(bitmap, Color.Black, 189, 5, 5, 210);

            bitmap = board.DrawAGameBoard(0, 0, 20, 20, 15, 15, Color.White, Color.White, Color.Black, false);
            AssertBoard(board, bitmap, 1, 1, 22, 22);
        }

        /// <summary>
        /// A cell's left-top pixel is the first inside its grid lines: the alternating fill starts
        /// there and stops one pixel before the next line.
        /// </summary>
        [Fact]
        public void TheLeftTopPixelOfACellIsJustInsideItsGridLines()
        {
            GenericGameBoard board = new GenericGameBoard();
            Bitmap bitmap = board.DrawAGameBoard(0, 0, 4, 4, Color.White, Color.Red, Color.Black, 20, 10, false);
            Point cell = board.GetTheLeftTopPixelOfThisCell(2, 3, 20, 10);

            Assert.Equal(new Point(43, 34), cell);
            AssertPixels(bitmap, Color.Red, cell.X, cell.Y, cell.X + 19, cell.Y + 9);
            AssertPixels(bitmap, Color.Black, cell.X - 1, cell.Y, cell.X, cell.Y - 1, cell.X + 20, cell.Y, cell.X, cell.Y + 10);
        }

        [Fact]
        public void IsThisAnOddNumberCountsNegativeOddNumbersAsOdd()
        {
            GenericGameBoard board = new GenericGameBoard();

            Assert.True(board.IsThisAnOddNumber(7));
            Assert.True(board.IsThisAnOddNumber(-3));
            Assert.False(board.IsThisAnOddNumber(0));
            Assert.False(board.IsThisAnOddNumber(-4));
        }
    }
}
