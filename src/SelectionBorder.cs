using System.Drawing;

namespace KnotMaker
{
    /// <summary>
    /// The selected area. CellRectangle is in visible, 1-based cell coordinates, and
    /// (-1,-1,-1,-1) means no selection.
    /// </summary>
    internal struct SelectionBorder
    {
        public Bitmap Bitmap;
        public Rectangle CellRectangle;
        public bool IsBeingDrawn;
        public bool IsVisible;
        public int StartingColumn;
        public int StartingRow;
        public bool WasJustNowRemoved;
    }
}
