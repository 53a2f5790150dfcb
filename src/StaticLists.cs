using System.Collections.Generic;

namespace KnotMaker
{
    /// <summary>
    /// Lookup tables filled at startup and indexed by tile number, plus undo and redo stacks.
    /// </summary>
    public class StaticLists
    {
        #region Static lists created at program startup

        public static List<string> BuildInstructions = new List<string>();      // Used for building tilesets
        public static List<int> DirectDraw = new List<int>();                   // A list of the common ("primary") tiles
        public static List<string> DrawByBendingTheRope = new List<string>();
        public static List<string> DrawByBendingTheRopeReverse = new List<string>();
        public static List<int> FlipHorizontal = new List<int>();               // Used for flipping the tile horizontal
        public static List<int> FlipVertical = new List<int>();                 // Used for flipping the tile vertically
        public static List<string> FullCell = new List<string>();               // A list of the tiles which fill the entire cell
        public static List<int> IconMapping = new List<int>();                  // A list of icon positions for the ToolStrip
        /// <summary>
        /// Indexed by tile number. Each entry is comma-separated, with direction pairs at fields
        /// 1-4 and, for two-strand tiles, also at 5-8. "ud" marks a change of layer.
        /// </summary>
        public static List<string> IndividualRopes = new List<string>();        // This tells us how to make a rope animation
        public static List<string> KeyboardAndMouse = new List<string>();       // 'Quick Reference' keystroke/mouse combinations
        public static List<string> KnotMakerFunctions = new List<string>();     // 'Quick Reference' button names and descriptions
        public static List<string> KnotTyer3D = new List<string>();             // This tells us what point in 3D space a tile represents
        public static List<string> MenuShortcuts = new List<string>();          // Shortcuts for the ToolStripMenuItems
        public static List<int> PoleTileNumbers = new List<int>();
        public static List<string> ReservedShortcuts = new List<string>();     // Checked to make sure there are no conflicts between shortcuts
        public static List<int> Rotate90Degrees = new List<int>();              // Used for rotating the tile 90 degrees
        public static List<int> Spin = new List<int>();                         // Used for 'spinning' the tile
        public static List<int> SpinReverse = new List<int>();                  // Used for 'reverse spinning' the tile
        public static List<string> SpinShortcuts = new List<string>();          // Used to provide shortcuts to the SpinMenuItems
        /// <summary>
        /// A tile in this list starts a rope trace. Pole tiles are gathered separately and never
        /// traced.
        /// </summary>
        public static List<int> TailEndTileNumbers = new List<int>();           
        public static List<string> TileConversions_v1x = new List<string>();
        public static List<string> TileConversions_v21 = new List<string>();

        #endregion

        #region Static lists which are changed during the application run
        
        // RedoUndo data is a list of all non-empty cells -- this is smaller than listing every cell.

        public static List<string> RedoCellBorder = new List<string>();
        public static List<string> RedoCypherStrings = new List<string>();
        public static List<string> RedoPinned = new List<string>();
        public static List<string> RedoTucked = new List<string>();
        public static List<string> UndoCellBorder = new List<string>();
        public static List<string> UndoCypherStrings = new List<string>();
        public static List<string> UndoPinned = new List<string>();
        public static List<string> UndoTucked = new List<string>();
        

        #endregion
    }
}
