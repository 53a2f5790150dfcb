/*
 * Draws a fixed 8 by 8 board of white cells alternating with black ones, with gray grid lines, at
 * the given cell size.
 */
using System.Drawing;

namespace RectangularGameBoard
{
    public class ChessBoard : GenericGameBoard
    {

        public Bitmap DrawAGameBoard(int boardLeftPixel, int boardTopPixel, int cellWidth, int cellHeight)
        {
            return DrawAGameBoard(boardLeftPixel, boardTopPixel, 8, 8, Color.White, Color.Black, Color.Gray, cellWidth, cellHeight, allowPartialCells: false);
        }

    }

}
