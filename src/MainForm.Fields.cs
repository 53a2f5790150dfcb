/*
 * Holds the form's private state, grouped into structs and kept in fields that the other MainForm
 * files read and write. The structs are value types, so members are changed through the field
 * itself (_canvas.Array = ...); a struct copied into a local would change only that copy. Canvas,
 * flags and rope state move together: a rope step changes _individualRopes, rebuilds _canvas.Array
 * and redraws, and a save writes _cypherString, _pinnedLayers and _tuckedCorners as lines of the
 * file.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm
    {
        #region Private Structures

        /// <summary>
        /// The canvas: its cells, sizes, visible range, cursor and bitmaps. The Array is 1-based
        /// with a border ring, and the size members are copied from the tileset by
        /// DisplayATileset.
        /// </summary>
        private struct CanvasData
        {
            /// <summary>
            /// Indexed as [column, row], and each cell's IsPinned as [layer]. InitializeAnArray,
            /// AddARope and FillTheSelectedArea return arrays that replace this one whole.
            /// </summary>
            public CellData[,] Array;
            public Bitmap ClockwiseBitmap;
            public Bitmap ClockwiseDisabledBitmap;
            public Bitmap CounterClockwiseBitmap;
            public Bitmap CounterClockwiseDisabledBitmap;
            /// <summary>
            /// Sets the size of saved animation frames: each cell plus one grid line per cell and
            /// one more, so 10 cells of 20 pixels give 10 * 20 + 11 = 211 pixels.
            /// </summary>
            public int CellWidthAndHeight;
            public int CurrentArrayColumn;
            public int CurrentArrayRow;
            /// <summary>
            /// With CurrentVisibleRow, where the cell border is drawn again after an easter egg
            /// stops.
            /// </summary>
            public int CurrentVisibleColumn;
            public int CurrentVisibleRow;
            public Rectangle DirectDrawCell;
            public int DirectDrawFirstZone;
            /// <summary>
            /// The Cat and Worms easter eggs take this bitmap and copy the drawing onto their
            /// panel.
            /// </summary>
            public Bitmap DisplayedBitmap;
            /// <summary>
            /// The first and last visible columns and rows bound the area that DisplayTheTiles
            /// redraws.
            /// </summary>
            public int FirstVisibleColumn;
            public int FirstVisibleRow;
            public RectangularGameBoard.GenericGameBoard GameBoardInstance;
            public Bitmap HiddenBitmap;
            public int LargeCellWidthAndHeight;
            public int LargeTileWidthAndHeight;
            public int LargeTransparentBorderSize;
            public int LargerCellWidthAndHeight;
            public int LargerTileWidthAndHeight;
            public int LargerTransparentBorderSize;
            public int LargestCellWidthAndHeight;
            public int LargestTileWidthAndHeight;
            public int LargestTransparentBorderSize;
            public int LastVisibleColumn;
            public int LastVisibleRow;
            public int MaximumNumberOfColumns;
            public int MaximumNumberOfRows;
            public int MediumCellWidthAndHeight;
            public int MediumTileWidthAndHeight;
            public int MediumTransparentBorderSize;
            /// <summary>
            /// Passed to InitializeAnArray when the ropes panel clears the canvas.
            /// </summary>
            public int NumberOfLayers;
            public int PreviousColumn;
            public int PreviousPanelControl;
            public int PreviousRow;
            /// <summary>
            /// SavePictureAs crops this bitmap to the selection border and scales it to the
            /// requested size.
            /// </summary>
            public Bitmap ScreenshotBitmap;
            public int SmallCellWidthAndHeight;
            public int SmallTileWidthAndHeight;
            public int SmallTransparentBorderSize;
            public int SmallerCellWidthAndHeight;
            public int SmallerTileWidthAndHeight;
            public int SmallerTransparentBorderSize;
            public int SmallestCellWidthAndHeight;
            public int SmallestTileWidthAndHeight;
            public int SmallestTransparentBorderSize;
            public int TileWidthAndHeight;
            public int TransparentBorderSize;
        }

        /// <summary>
        /// The tile, colour and layer that the next placement uses, and the toolbox or layer
        /// inspector panel it came from.
        /// </summary>
        private struct ActiveTileData
        {
            public int ColorNumber;
            public int Layer;
            public Panel PanelControl;
            public int TileNumber;
        }

        private struct FlagsData
        {
            public bool AllowABlackCircle;
            public bool CellBorderVisible;
            public bool DrawingOptionsPanelVisible;
            /// <summary>
            /// Set when the ropes panel's OK keeps changes; cleared only after a save that was not
            /// cancelled.
            /// </summary>
            public bool DrawingWasModified;
            public bool HighlightTheTopLayer;
            /// <summary>
            /// Set around check and selection changes made by the code so their handlers return at
            /// once; each setter clears it again afterwards.
            /// </summary>
            public bool IgnoreCheckedChanged;
            public bool IgnoreEscape;
            public bool IgnoreScrollBars;
            public bool LayersPanelVisible;
            public bool PinMessageHasBeenDisplayed;
            public bool ShowDebugMessages;
            /// <summary>
            /// While set, the animation colour boxes ignore changes of selection.
            /// </summary>
            public bool StillLoadingTheForm;
            public bool SwapColorsWasClicked;
            public bool SwapLayersWasClicked;
        }

        private struct MouseData
        {
            public int CurrentVisibleColumn;
            public int CurrentVisibleRow;
            public bool LeftButtonIsDown;
            public Point Offset;
            public int PreviousColumn;
            public int PreviousRow;
            public bool RightButtonIsDown;
        }

        /// <summary>
        /// The settings of the drawing on screen; they mirror the IniData statics.
        /// </summary>
        private struct CurrentSettingsData
        {
            public string AnimationSpeed;
            public Color CanvasBackgroundColor;
            public Color CanvasGridLineColor;
            public string CanvasSize;
            public Color CellBorderColor;
            public string CellSize;
            public string DrawingMethod;
            public Color LayerInspectorCellBorderColor;
            public Color SelectionBorderColor;
            public string ShowGridLines;
            public string ShowShadowing;
            public int TilesetNumber;
        }

        private struct IndividualRopesData
        {
            public bool AnimationIsRunning;
            /// <summary>
            /// The ropes panel's OK marks the drawing modified only when this is set.
            /// </summary>
            public bool CanvasWasModified;
            /// <summary>
            /// The last tile index of the longest rope; drawing up to it shows every rope whole.
            /// </summary>
            public int HighestRopeIndex;
            /// <summary>
            /// The tile reached along each rope. Each tick adds 1 and the animation stops once it
            /// passes HighestRopeIndex; Backward first lowers it to HighestRopeIndex and never
            /// takes it below 0. Frame files are numbered NextRopeIndex + 1.
            /// </summary>
            public int NextRopeIndex;
            /// <summary>
            /// Empty unless Animated GIF is ticked and a filename was chosen.
            /// </summary>
            public string PictureFilename;
            public int PictureHeight;
            public int PictureWidth;
            public List<int> VisibleRopes;
        }

        /// <summary>
        /// Knot names and comments, with "~" as the line separator.
        /// </summary>
        private struct KnotAttributesData
        {
            public string Comments;
            public string KnotNames;
        }

        #endregion

        #region Private Fields

        private ActiveTileData _activeTile;
        private CanvasData _canvas;
        private CurrentSettingsData _currentSettings;
        private List<TileData> _currentTileset;
        /// <summary>
        /// Cells separated by spaces; a save writes one cell per line and skips empty entries.
        /// </summary>
        private string _cypherString = "";
        private string _debugIndentation = "";
        /// <summary>
        /// Timer_Tick draws a frame of this egg only while EasterEggPanel is visible and this is
        /// not null.
        /// </summary>
        private IEasterEgg _easterEgg;
        private FlagsData _flags;
        private IndividualRopesData _individualRopes;
        private List<TilesetData> _infoForAllTilesets;
        private KnotAttributesData _knotAttributes;
        private MouseData _mouse;
        /// <summary>
        /// Saved as it stands; the ropes panel's OK first restores it, and _tuckedCorners, from the
        /// handler's originals.
        /// </summary>
        private string _pinnedLayers = "";
        /// <summary>
        /// Its CellRectangle sets the animated area, the size of saved frames and the cells that a
        /// step refills.
        /// </summary>
        private SelectionBorder _selectionBorder;
        private string _tuckedCorners = "";

        #endregion
    }
}
