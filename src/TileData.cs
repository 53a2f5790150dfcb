/*
 * One tile's pictures: a shadow bitmap and one bitmap per color.
 */
using System.Drawing;

namespace KnotMaker
{
    public class TileData
    {
        public Bitmap ShadowedBitmap;
        public Bitmap[] UnshadowedBitmaps;
    }
}
