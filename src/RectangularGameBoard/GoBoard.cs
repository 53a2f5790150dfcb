/*
 * Draws an 18 by 18 grid of orange cells with black lines, giving 19 lines each way, then nine
 * black dots on line intersections. Because the background and alternating colors are equal, the
 * checker fill is skipped.
 */
using System.Drawing;

namespace RectangularGameBoard
{
    public class GoBoard : GenericGameBoard
    {

        public Bitmap DrawAGameBoard(int boardLeftPixel, int boardTopPixel, int cellWidth, int cellHeight)
        {
            Bitmap bitmap = DrawAGameBoard(boardLeftPixel, boardTopPixel, 18, 18, Color.Orange, Color.Orange, Color.Black, cellWidth, cellHeight, allowPartialCells: false);

            bitmap = DrawTheStarPoints(bitmap, cellWidth, cellHeight);

            return bitmap;
        }


        /// <summary>
        /// The cell's top-left pixel is one past the intersection of lines column and row. Moving
        /// back 2*3 = 6 pixels and drawing a fixed 10-pixel circle puts its center on that
        /// intersection.
        /// </summary>
        private Bitmap DrawAStarPoint(Bitmap bitmap, int column, int row, int cellWidth, int cellHeight)
        {
            int starPointStandOff = 3;
            Point leftTopPixel = GetTheLeftTopPixelOfThisCell(column, row, cellWidth, cellHeight);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                using (Brush brush = new SolidBrush(Color.Black))
                {
                    graphics.FillEllipse(brush, leftTopPixel.X - starPointStandOff * 2, leftTopPixel.Y - starPointStandOff * 2, 10, 10);
                } 
            }

            return bitmap;

        }

        /// <summary>
        /// Marks intersections at line indices 3, 9 and 15 on each axis, all nine combinations.
        /// </summary>
        private Bitmap DrawTheStarPoints(Bitmap bitmap, int cellWidth, int cellHeight)
        {
            bitmap = DrawAStarPoint(bitmap, 3, 3, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 15, 3, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 3, 15, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 15, 15, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 9, 15, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 15, 9, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 9, 3, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 3, 9, cellWidth, cellHeight);
            bitmap = DrawAStarPoint(bitmap, 9, 9, cellWidth, cellHeight);
            return bitmap;
        }

    }

}
