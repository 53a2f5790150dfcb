/*
 * Holds application-wide settings as public static fields, so every part of the program reads and
 * writes one shared copy. Colour fields start with opaque ARGB defaults (alpha 255). Most string
 * fields start null until something assigns them. Several values are kept as text and parsed by
 * whoever reads them: the rope tracer reads CanvasSize as the number before its 'x'.
 */
using System.Drawing;

namespace KnotMaker
{

    public class IniData
    {
        
        public static string AnimationSpeed;
        public static string BmpFolder;
        public static Color CanvasBackgroundColor = Color.FromArgb(255, 255, 255, 255);
        public static Color CanvasGridLineColor = Color.FromArgb(255, 204, 204, 204);
        public static string CanvasSize;
        public static Color CellBorderColor = Color.FromArgb(255, 0, 0, 0);
        public static string CellSize;
        /// <summary>
        /// When this is not empty, the rope export writes its file name part into the file header.
        /// </summary>
        public static string CurrentKmFilename;
        public static Color DirectDrawFirstClickColor = Color.FromArgb(255, 255, 192, 152);
        public static Color DirectDrawZonesColor = Color.FromArgb(255, 255, 192, 152);
        public static int DirectDrawZonesTransparency = 64;
        public static Color DrawingOptionsPanelBackgroundColor = Color.FromArgb(255, 191, 196, 212);
        public static Color DrawingOptionsPanelFontColor = Color.FromArgb(255, 0, 0, 0);
        public static int DrawingOptionsPanelLeft = 680;
        public static int DrawingOptionsPanelTop = 30;
        public static Color IndividualRopesBackgroundColor = Color.FromArgb(255, 191, 196, 212);
        public static Color IndividualRopesFontColor = Color.FromArgb(255, 0, 0, 0);
        public static string IniFilename;
        /// <summary>
        /// The rope export writes From_KnotMaker.kt3 into this folder.
        /// </summary>
        public static string KmFolder;
        public static double KnotTyer3DDepth = 10;      // This is a scaling factor, not a z depth
        public static string KnotTyer3DFilename;
        public static Color LayerInspectorCellBorderColor = Color.FromArgb(255, 0, 0, 0);
        public static Color LayersPanelBackgroundColor = Color.FromArgb(255, 191, 196, 212);
        public static Color LayersPanelFontColor = Color.FromArgb(255, 0, 0, 0);
        public static Color LayersPanelIconBorderColor = Color.FromArgb(255, 0, 0, 255);
        public static int LayersPanelLeft = 10;
        public static int LayersPanelTop = 330;
        public static Rectangle MainFormDimensions;
        /// <summary>
        /// Rope tracing sizes each cell's InARope array with this value, so every layer index used
        /// there must stay below it. The NumberOfLayers default of 8 fits.
        /// </summary>
        public static int MaxNumberOfLayers = 16;
        public static string[] MruFilenames;
        public static int NumberOfLayers = 8;
        public static Color SelectionBorderColor = Color.FromArgb(255, 255, 000, 000);
        public static string ShowGridLines;
        public static string ShowShadowing;
        public static int TilesetNumber = 21205;
        public static string TilesetsFolder;
        public static Color ToolboxBackgroundColor = Color.FromArgb(255, 191, 196, 212);
        public static Color ToolboxFontColor = Color.FromArgb(255, 0, 0, 0);
        public static Color ToolboxIconBorderColor = Color.FromArgb(255, 0, 0, 255);
        public static string Version;
    }
}
