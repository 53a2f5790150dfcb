/*
 * Draws a 3 by 3 board with black lines, then paints over the outer border in the background
 * color, so only the two inner lines remain on each axis.
 */
using System.Drawing;

namespace RectangularGameBoard
{
    public class TicTacToeBoard : GenericGameBoard
    {

        public Bitmap DrawAGameBoard(int boardLeftPixel, int boardTopPixel, int cellWidth, int cellHeight, Color backgroundColor)
        {
            Bitmap bitmap = DrawAGameBoard(boardLeftPixel, boardTopPixel, 3, 3, backgroundColor, backgroundColor, Color.Black, cellWidth, cellHeight, allowPartialCells: false);

            Rectangle borderCellRectangle;

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                using (Pen pen = new Pen(backgroundColor))
                {
                    // For cells (0,0,3,3) the rectangle runs from 0 to 3*(cellWidth+1), the
                    // positions of the first and last grid lines. Example: cellWidth 30 gives a
                    // 94-pixel board and a rectangle reaching x = 93, its last column.
                    borderCellRectangle = this.GetThePixelDimensionsOfTheBorder(new Rectangle(0, 0, 3, 3), cellWidth, cellHeight);

                    g.DrawRectangle(pen, borderCellRectangle);
                    
                }
            }

            return bitmap;

        }


        private Rectangle GetThePixelDimensionsOfTheBorder(Rectangle cellRectangle, int cellWidth, int cellHeight)
        {
            int left = cellRectangle.Left * (cellWidth + 1);
            int top = cellRectangle.Top * (cellHeight + 1);
            int width = cellRectangle.Width * (cellWidth + 1);
            int height = cellRectangle.Height * (cellHeight + 1);

            return new Rectangle(left, top, width, height);
        }

    }

}
