/*
 * Settings of one tileset, filled by ReadATilesetConfigFile from Tileset_Config.txt and
 * CellSizes.txt, plus the folder they came from.
 */
namespace KnotMaker
{
    public class TilesetData
    {
        /// <summary>
        /// Always five slots, one for each of Color1 to Color5; an empty entry leaves its slot
        /// null.
        /// </summary>
        public string[] ColorNames;
        public string Comments;
        public string CreatedBy;
        public string CreationDate;
        public string DisplayName;
        /// <summary>
        /// Tiles 1 to this number are always loaded; higher ones only while their files exist.
        /// </summary>
        public int HighestNonCustomTileNumber;
        public int LargeCellWidthAndHeight;
        public int LargeTileWidthAndHeight;
        public int LargeTransparentBorderSize;
        public int LargerCellWidthAndHeight;
        public int LargerTileWidthAndHeight;
        public int LargerTransparentBorderSize;
        public int LargestCellWidthAndHeight;
        public int LargestTileWidthAndHeight;
        public int LargestTransparentBorderSize;
        public int MediumCellWidthAndHeight;
        public int MediumTileWidthAndHeight;
        public int MediumTransparentBorderSize;
        public int NumberOfColors;
        /// <summary>
        /// Sort key for the tileset list; smaller numbers come first.
        /// </summary>
        public int OrderNumber;
        public int SmallCellWidthAndHeight;
        public int SmallTileWidthAndHeight;
        public int SmallTransparentBorderSize;
        public int SmallerCellWidthAndHeight;
        public int SmallerTileWidthAndHeight;
        public int SmallerTransparentBorderSize;
        public int SmallestCellWidthAndHeight;
        public int SmallestTileWidthAndHeight;
        public int SmallestTransparentBorderSize;
        public string TilesetFolder;
    }
}
