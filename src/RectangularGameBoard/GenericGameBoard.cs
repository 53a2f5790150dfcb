/*
 * Renders a rectangular grid of cells into a new bitmap whose size comes from cell counts, cell
 * sizes or pixel limits. Each public DrawAGameBoard overload first stores and clamps its inputs in
 * the instance fields and derives whatever it was not given. It then calls DrawAGrid and, when the
 * alternating color differs from the background, DrawTheAlternatingColors; both read only the
 * fields, so the fields must be set first. The properties expose the layout from the latest call.
 * Each cell is preceded by a one-pixel grid line, and one more line closes the last cell, so cell
 * n starts at pixel n*(size+1)+1.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace RectangularGameBoard
{
    public class GenericGameBoard
    {

        private Color _alternatingColor;
        private Color _backgroundColor;
        private Int32 _boardHeightInPixels;
        /// <summary>
        /// Set only by the two overloads that take maximum pixel sizes; the fixed-size overload
        /// leaves whatever the previous call stored.
        /// </summary>
        private bool _boardHeightWasChanged;
        private Int32 _boardLeftPixel;
        private Int32 _boardTopPixel;
        private Int32 _boardWidthInPixels;
        private bool _boardWidthWasChanged;
        private Int32 _cellHeight;
        private Int32 _cellWidth;
        private Color _gridLineColor;
        /// <summary>
        /// Includes the extra column added for partial cells, so it can exceed the count the caller
        /// asked for.
        /// </summary>
        private Int32 _numberOfColumns;
        /// <summary>
        /// One more than the row count: a line above each row plus one below the last.
        /// </summary>
        private Int32 _numberOfHorizontalGridLines;
        private Int32 _numberOfRows;
        private Int32 _numberOfVerticalGridLines;

        public Color AlternatingColor
        {
            get { return _alternatingColor; }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
        }

        public Int32 BoardHeightInPixels
        {
            get { return _boardHeightInPixels; }
        }

        public bool BoardHeightWasChanged
        {
            get { return _boardHeightWasChanged; }
        }

        public Int32 BoardLeftPixel
        {
            get { return _boardLeftPixel; }
        }

        public Int32 BoardTopPixel
        {
            get { return _boardTopPixel; }
        }

        public Int32 BoardWidthInPixels
        {
            get { return _boardWidthInPixels; }
        }

        public bool BoardWidthWasChanged
        {
            get { return _boardWidthWasChanged; }
        }

        public Int32 CellHeight
        {
            get { return _cellHeight; }
        }

        public Int32 CellWidth
        {
            get { return _cellWidth; }
        }

        public Color GridLineColor
        {
            get { return _gridLineColor; }
        }

        public Int32 NumberOfColumns
        {
            get { return _numberOfColumns; }
        }

        public Int32 NumberOfHorizontalGridLines
        {
            get { return _numberOfHorizontalGridLines; }
        }

        public Int32 NumberOfRows
        {
            get { return _numberOfRows; }
        }

        public Int32 NumberOfVerticalGridLines
        {
            get { return _numberOfVerticalGridLines; }
        }



        /// <summary>
        /// Uses the given counts and cell sizes as they are; nothing is fitted to a pixel limit.
        /// Example: 8 columns of 10 pixels give 9 vertical lines and a width of 8*10+9 = 89 pixels.
        /// </summary>
        public Bitmap DrawAGameBoard(Int32 boardLeftPixel, Int32 boardTopPixel, Int32 numberOfColumns, Int32 numberOfRows, Color backgroundColor, Color alternatingColor, Color gridLineColor, Int32 cellWidth, Int32 cellHeight, bool allowPartialCells)
        {

            _boardLeftPixel = boardLeftPixel;
            _boardTopPixel = boardTopPixel;
            _numberOfColumns = numberOfColumns;
            _numberOfRows = numberOfRows;
            _backgroundColor = backgroundColor;
            _alternatingColor = alternatingColor;
            _gridLineColor = gridLineColor;
            _cellWidth = cellWidth;
            _cellHeight = cellHeight;

            // Clamping keeps offsets non-negative and counts and sizes at least one, so the bitmap
            // dimensions stay positive.
            _boardLeftPixel = Math.Max(0, _boardLeftPixel);
            _boardTopPixel = Math.Max(0, _boardTopPixel);
            _numberOfColumns = Math.Max(1, _numberOfColumns);
            _numberOfRows = Math.Max(1, _numberOfRows);
            _cellWidth = Math.Max(1, _cellWidth);
            _cellHeight = Math.Max(1, _cellHeight);

            // Grows the board by one whole cell in each direction beyond the requested counts.
            if (allowPartialCells)
            {
                _numberOfColumns += 1;
                _numberOfRows += 1;
            }

            _numberOfVerticalGridLines = _numberOfColumns + 1;
            _numberOfHorizontalGridLines = _numberOfRows + 1;
            // Each cell contributes its size plus the line on its left; the closing line is the
            // extra one in the line count.
            _boardWidthInPixels = (_numberOfColumns * _cellWidth) + _numberOfVerticalGridLines;
            _boardHeightInPixels = (_numberOfRows * _cellHeight) + _numberOfHorizontalGridLines;

            Bitmap bitmap = DrawAGrid();


            // A fill in the background color would change no pixel, so it is skipped.
            if (_alternatingColor != _backgroundColor)
            {
                bitmap = DrawTheAlternatingColors(bitmap);
            }

            return bitmap;
        }

        /// <summary>
        /// Keeps the given counts and derives the cell size from the maximum. Example: a 100-pixel
        /// width with 8 columns has 9 lines, so cellWidth = (100-9)/8 = 11 by integer division, and
        /// the board is 8*11+9 = 97 wide, which sets BoardWidthWasChanged.
        /// </summary>
        public Bitmap DrawAGameBoard(Int32 boardLeftPixel, Int32 boardTopPixel, Color backgroundColor, Color alternatingColor, Color gridLineColor, Int32 numberOfColumns, Int32 numberOfRows, Int32 maxBoardWidthInPixels, Int32 maxBoardHeightInPixels, bool allowPartialCells)
        {

            _boardLeftPixel = boardLeftPixel;
            _boardTopPixel = boardTopPixel;
            _backgroundColor = backgroundColor;
            _alternatingColor = alternatingColor;
            _gridLineColor = gridLineColor;
            _numberOfColumns = numberOfColumns;
            _numberOfRows = numberOfRows;

            _boardLeftPixel = Math.Max(0, _boardLeftPixel);
            _boardTopPixel = Math.Max(0, _boardTopPixel);
            _numberOfColumns = Math.Max(1, _numberOfColumns);
            _numberOfRows = Math.Max(1, _numberOfRows);

            // Added before the cell size is derived, so the extra column and row share the maximum
            // instead of overflowing it.
            if (allowPartialCells)
            {
                _numberOfColumns += 1;
                _numberOfRows += 1;
            }

            _numberOfVerticalGridLines = _numberOfColumns + 1;
            _numberOfHorizontalGridLines = _numberOfRows + 1;

            _cellWidth = (maxBoardWidthInPixels - _numberOfVerticalGridLines) / _numberOfColumns;
            _cellHeight = (maxBoardHeightInPixels - _numberOfHorizontalGridLines) / _numberOfRows;

            // When the maximum is too small for the lines, the quotient is zero or negative;
            // clamping to one then makes the board larger than the maximum.
            _cellWidth = Math.Max(1, _cellWidth);
            _cellHeight = Math.Max(1, _cellHeight);

            _boardWidthInPixels = (_numberOfColumns * _cellWidth) + _numberOfVerticalGridLines;
            _boardHeightInPixels = (_numberOfRows * _cellHeight) + _numberOfHorizontalGridLines;

            // True whenever truncation or clamping left the board smaller or larger than the
            // requested maximum.
            _boardWidthWasChanged = false;
            if (_boardWidthInPixels != maxBoardWidthInPixels)
            {
                _boardWidthWasChanged = true;
            }

            _boardHeightWasChanged = false;
            if (_boardHeightInPixels != maxBoardHeightInPixels)
            {
                _boardHeightWasChanged = true;
            }

            Bitmap bitmap = DrawAGrid();

            if (_alternatingColor != _backgroundColor)
            {
                bitmap = DrawTheAlternatingColors(bitmap);
            }

            return bitmap;
        }

        /// <summary>
        /// Keeps the given cell size and derives how many whole cells fit in the maximum.
        /// </summary>
        public Bitmap DrawAGameBoard(Int32 boardLeftPixel, Int32 boardTopPixel, Int32 cellWidth, Int32 cellHeight, Int32 maxBoardWidthInPixels, Int32 maxBoardHeightInPixels, Color backgroundColor, Color alternatingColor, Color gridLineColor, bool allowPartialCells)
        {

            _boardLeftPixel = boardLeftPixel;
            _boardTopPixel = boardTopPixel;
            _cellWidth = cellWidth;
            _cellHeight = cellHeight;
            _backgroundColor = backgroundColor;
            _alternatingColor = alternatingColor;
            _gridLineColor = gridLineColor;

            _boardLeftPixel = Math.Max(0, _boardLeftPixel);
            _boardTopPixel = Math.Max(0, _boardTopPixel);
            _cellWidth = Math.Max(1, _cellWidth);
            _cellHeight = Math.Max(1, _cellHeight);

            // maxWidth / cellWidth ignores the grid lines and can overcount. Example: max 100 with
            // cellWidth 10 starts at 10 columns; 10*10+11 = 111 is too wide, and 9 columns give
            // 9*10+10 = 100, which fits.
            _numberOfColumns = maxBoardWidthInPixels / _cellWidth;

            // With a maximum below one pixel the loop can run the count to zero or below; the
            // clamp after it restores one.
            while (((_numberOfColumns * _cellWidth) + (_numberOfColumns + 1)) > maxBoardWidthInPixels)
            {
                _numberOfColumns -= 1;
            }

            _numberOfRows = maxBoardHeightInPixels / _cellHeight;

            while (((_numberOfRows * _cellHeight) + (_numberOfRows + 1)) > maxBoardHeightInPixels)
            {
                _numberOfRows -= 1;
            }

            _numberOfColumns = Math.Max(1, _numberOfColumns);
            _numberOfRows = Math.Max(1, _numberOfRows);

            // Added after fitting, so with partial cells the board is wider and taller than the
            // maximum and both changed flags are set.
            if (allowPartialCells)
            {
                _numberOfColumns += 1;
                _numberOfRows += 1;
            }

            _numberOfVerticalGridLines = _numberOfColumns + 1;
            _numberOfHorizontalGridLines = _numberOfRows + 1;

            _boardWidthInPixels = (_numberOfColumns * _cellWidth) + _numberOfVerticalGridLines;
            _boardHeightInPixels = (_numberOfRows * _cellHeight) + _numberOfHorizontalGridLines;

            _boardWidthWasChanged = false;
            if (_boardWidthInPixels != maxBoardWidthInPixels)
            {
                _boardWidthWasChanged = true;
            }

            _boardHeightWasChanged = false;
            if (_boardHeightInPixels != maxBoardHeightInPixels)
            {
                _boardHeightWasChanged = true;
            }

            Bitmap bitmap = DrawAGrid();

            if (_alternatingColor != _backgroundColor)
            {
                bitmap = DrawTheAlternatingColors(bitmap);
            }

            return bitmap;
        }


        /// <summary>
        /// Creates a bitmap of the computed size, clears it to the background and adds the lines.
        /// The Graphics is disposed here because DrawTheGridLines hands back the same object
        /// undisposed.
        /// </summary>
        private Bitmap DrawAGrid()
        {

            Bitmap bitmap = new Bitmap(_boardWidthInPixels, _boardHeightInPixels);

            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(_backgroundColor);

            // Lines in the background color would be invisible, so drawing them is skipped.
            if (_gridLineColor != _backgroundColor)
            {
                graphics = DrawTheGridLines(graphics, _gridLineColor);
            }

            graphics.Dispose();

            return bitmap;
        }


        /// <summary>
        /// Fills each cell whose column and row differ in parity, so (0,0) keeps the background and
        /// (1,0) and (0,1) are filled. The extra partial column and row are included, and the
        /// bitmap is filled in place.
        /// </summary>
        private Bitmap DrawTheAlternatingColors(Bitmap bitmap)
        {
            bool boolColumnIsOdd;
            bool boolColumnIsEven;
            bool boolRowIsOdd;
            bool boolRowIsEven;
            
            for (int intColumn = 0; intColumn <= (_numberOfColumns - 1); intColumn++)
            {
                boolColumnIsOdd = IsThisAnOddNumber(intColumn);
                boolColumnIsEven = !boolColumnIsOdd;
                
                for (int intRow = 0; intRow <= (_numberOfRows - 1); intRow++)
                {

                    boolRowIsOdd = IsThisAnOddNumber(intRow);
                    boolRowIsEven = !boolRowIsOdd;
                    
                    if (((boolColumnIsEven) && (boolRowIsOdd)) || ((boolColumnIsOdd) && (boolRowIsEven)))
                    {
                        bitmap = FillACell(bitmap, intColumn, intRow);
                    }
                }
            }

            return bitmap;
        }


        /// <summary>
        /// Lines are placed in the board's own pixels, as the cells are; the board offset only says
        /// where the caller puts the bitmap.
        /// </summary>
        public Graphics DrawTheGridLines(Graphics graphics, Color penColor)
        {
            // Draws on the caller's Graphics and returns it undisposed; only the pen is released
            // here.
            using (Pen pen = new Pen(penColor))
            {
                for (int intColumn = 0; intColumn <= (_numberOfVerticalGridLines - 1); intColumn++)
                {
                    // Line i sits at x = i*(cellWidth+1): with cellWidth 10 that is 0, 11, 22, and
                    // the last line lands on the final pixel column, width - 1.
                    graphics.DrawLine(pen, intColumn + (intColumn * _cellWidth), 0, intColumn + (intColumn * _cellWidth), _boardHeightInPixels);
                }

                for (int intRow = 0; intRow <= (_numberOfHorizontalGridLines - 1); intRow++)
                {
                    graphics.DrawLine(pen, 0, intRow + (intRow * _cellHeight), _boardWidthInPixels, intRow + (intRow * _cellHeight));
                }
            }

            return graphics;
        }


        /// <summary>
        /// Paints cellWidth by cellHeight pixels starting just past the grid lines, so the
        /// surrounding lines stay visible. A new Graphics and brush are made for each cell.
        /// </summary>
        private Bitmap FillACell(Bitmap bitmap, int column, int row)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                using (Brush brush = new SolidBrush(_alternatingColor))
                {
                    Point leftTopPixel = GetTheLeftTopPixelOfThisCell(column, row, _cellWidth, _cellHeight);
                    graphics.FillRectangle(brush, leftTopPixel.X, leftTopPixel.Y, _cellWidth, _cellHeight);
                }
            }

            return bitmap;
        }


        /// <summary>
        /// Returns the first pixel inside a cell, one past its grid line. Example: column 2 with
        /// cellWidth 10 gives 2*11+1 = 23, just after the line at 22. Takes sizes as arguments
        /// rather than reading the fields.
        /// </summary>
        public Point GetTheLeftTopPixelOfThisCell(int column, int row, int cellWidth, int cellHeight)
        {
            int left = column * (cellWidth + 1) + 1;
            int top = row * (cellHeight + 1) + 1;
            return new Point(left, top);
        }


        /// <summary>
        /// In C# a negative odd number leaves remainder -1, which is nonzero and so still counts as
        /// odd.
        /// </summary>
        public bool IsThisAnOddNumber(int number)
        {
            if ((number % 2) == 0)
            {
                return false;
            }

            return true;
        }

    }

}
