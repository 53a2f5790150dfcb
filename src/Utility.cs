/*
 * Static helpers for a tile-based drawing grid. They copy, clear and compact grids of CellData,
 * and measure the part of the grid that is in use. They also load and save the settings held in
 * IniData, and load the comma-separated tables kept in StaticLists. Grid helpers size every
 * per-layer array by IniData.MaxNumberOfLayers, which LoadTheIniFile sets, so settings must be
 * loaded before any grid is built. SaveTheIniFile writes settings in the same fixed line order
 * that LoadTheIniFile reads them back, with ParseAnInputString supplying a default for any line
 * that fails. The remaining members open help or web pages, show dialogs, rotate bitmaps and use a
 * string list as a stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
    /// <summary>
    /// Has no fields of its own. All shared state is read from or written to IniData and
    /// StaticLists, so calling these methods changes program-wide data.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Builds a grid of the same dimensions in which every cell, and each cell's four per-layer
        /// arrays, is newly allocated and filled value by value. Later edits to the copy therefore
        /// never reach the original's cells. Layer arrays are sized and copied up to
        /// IniData.MaxNumberOfLayers, so every source cell must hold at least that many entries per
        /// array.
        /// </summary>
        public static CellData[,] DeepCopyAnArray(CellData[,] originalArray, int numberOfLayers)
        {
            // Cell [1,1] is the test for a filled grid: a null grid, or one whose [1,1] cell was
            // never created, yields null instead of a copy. Reading that index needs a grid of at
            // least two by two.
            if (originalArray == null || originalArray[1, 1] == null)
            {
                return null;
            }

            //new array
            CellData[,] newArray = new CellData[originalArray.GetLength(0), originalArray.GetLength(1)];

            //copy the cells
            for (int x = 0; x <= originalArray.GetLength(0) - 1; x++)
            {
                // Both loops run from index 0 through the last index, so row 0 and column 0 are
                // copied along with every other cell.
                for (int y = 0; y <= originalArray.GetLength(1) - 1; y++)
                {
                    //create a new cell
                    newArray[x, y] = new CellData();

                    //create the cell's tile array
                    newArray[x, y].TileNumber = new int[IniData.MaxNumberOfLayers];

                    //create the cell's color array
                    newArray[x, y].ColorNumber = new int[IniData.MaxNumberOfLayers];

                    //create the cell's InARope array
                    newArray[x, y].InARope = new bool[IniData.MaxNumberOfLayers];

                    //create the cell's IsPinned array
                    newArray[x, y].IsPinned = new bool[IniData.MaxNumberOfLayers];

                    //set the cell's tile numbers
                    for (int layer = 0; layer <= IniData.MaxNumberOfLayers - 1; layer++)
                    {
                        // Copies tile, color, pin and rope state for every layer up to the
                        // maximum, not only the visible layers.
                        newArray[x, y].TileNumber[layer] = originalArray[x, y].TileNumber[layer];
                        newArray[x, y].ColorNumber[layer] = originalArray[x, y].ColorNumber[layer];
                        newArray[x, y].IsPinned[layer] = originalArray[x, y].IsPinned[layer];
                        newArray[x, y].InARope[layer] = originalArray[x, y].InARope[layer];
                    }

                    //set the final cell properties
                    newArray[x, y].NECornerIsTucked = originalArray[x, y].NECornerIsTucked;
                    // The four corner tuck flags and IsEmpty are per cell rather than per layer,
                    // so they are copied once outside the layer loop.
                    newArray[x, y].NWCornerIsTucked = originalArray[x, y].NWCornerIsTucked;
                    newArray[x, y].SECornerIsTucked = originalArray[x, y].SECornerIsTucked;
                    newArray[x, y].SWCornerIsTucked = originalArray[x, y].SWCornerIsTucked;
                    newArray[x, y].IsEmpty = originalArray[x, y].IsEmpty;
                }
            }

            // The caller owns the new grid; the original is left unchanged.
            return newArray;
        }

        /// <summary>
        /// Maps a fixed description to either an HTML page in the Help folder beside the executable
        /// or a web address, then opens it with the system's default handler. Matching is exact and
        /// case-sensitive. Any description not listed leaves strWebsite empty and the method does
        /// nothing.
        /// </summary>
        public static void DisplayAWebsite(string websiteDescription)
        {
            //get the website filename
            string strWebsite = "";
            // Only the non-Unix branch uses this Process object, through its StartInfo.
            System.Diagnostics.Process process = new System.Diagnostics.Process();

            // The local help entries are built with Path.Combine but never checked for existence;
            // a launch failure is caught below.
            switch (websiteDescription)
            {
                case "Custom Tiles and Tilesets":
                    strWebsite = Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help_CustomTilesAndTilesets.html");
                    break;

                case "Help":
                    strWebsite = Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help.html");
                    break;

                case "Individual Ropes":
                    strWebsite = Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help_IndividualRopes.html");
                    break;

                case "Keyboard and Mouse Shortcuts":
                    strWebsite = Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help_KeyboardAndMouse.html");
                    break;

                case "Knot Attributes":
                    strWebsite = Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help_KnotAttributes.html");
                    break;

                // These entries are remote addresses rather than local files; they go through the
                // same launch code as the help pages.
                case "KnotMaker Downloads":
                    strWebsite = @"http://www.knot-site.example/knotmaker/DownloadByName.html";
                    break;

                case "KnotMaker Test Downloads":
                    strWebsite = @"http://www.knot-site.example/knotmaker/test.html";
                    break;

                case "KnotMaker Website":
                    strWebsite = @"http://www.knot-site.example/knotmaker";
                    break;

                case "KnotTyer3D Website":
                    strWebsite = @"http://www.knot-viewer.example/Knots/knottyer3d.html";
                    break;

                case "Options":
                    strWebsite = Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help_Options.html");
                    break;

                case "View in KnotTyer3D":
                    strWebsite = Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help_ViewInKnotTyer3D.html");
                    break;
            }

            //does the website exist?
            if (strWebsite != "")
            {
                try
                {
                    //show it (off Windows, through the desktop's opener)
                    process.StartInfo.FileName = strWebsite;
                    // On Unix the target goes to xdg-open as one quoted argument, so spaces in the
                    // startup folder do not split it. Only the start of xdg-open is checked here;
                    // its exit code is not read.
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        System.Diagnostics.Process.Start("xdg-open", "\"" + strWebsite + "\"");
                    }
                    else
                    {
                        // On other platforms the page or address itself is the FileName, so the
                        // handler registered for it is used.
                        process.Start();
                    }
                }
                catch (Exception ex)
                {
                    // Any launch exception ends the method after showing its message; nothing is
                    // rethrown.
                    MessageBox.Show("Unable to display the web page:" + "\n\n" + ex.Message, "KnotMaker");
                    return;
                }
            }
        }

        /// <summary>
        /// Reads IconMapping.txt as raw lines and scans them in file order. It returns the whole
        /// number before the first comma of the first line whose text ends with panelNumber. For
        /// example, panelNumber 7 and the line "42,7" give 42. If no line matches, the result is 0.
        /// A file that cannot be found or read makes LoadAStaticList throw an Exception whose
        /// message is the path it last tried.
        /// </summary>
        public static int FindTheFirstIconMapping(string tilesetFolder, int panelNumber)
        {
            //define and load the list of IconMapping lines
            var iconMappingLines = LoadAStaticList(tilesetFolder, "IconMapping.txt", true);

            // Only the first match counts; later lines ending the same way are never reached.
            for (int i = 0; i <= iconMappingLines.Count - 1; i++)
            {
                // The comparison is on the text of the line's ending, not on a parsed second
                // field.
                if (iconMappingLines[i].EndsWith(panelNumber.ToString()))
                {
                    // The text before the comma must parse as an integer, or Convert.ToInt32
                    // throws to the caller.
                    return Convert.ToInt32(iconMappingLines[i].Substring(0, iconMappingLines[i].IndexOf(",")));
                }
            }

            // 0 is the result when no line matches.
            return 0;
        }

        /// <summary>
        /// Returns the bounding box of cells holding a tile on any of the first numberOfLayers
        /// layers, within the given column and row range. The box is shifted by the scroll values
        /// into view coordinates. With no used cell it returns the whole range, shifted the same
        /// way, and with a null grid it returns (-1,-1,-1,-1).
        /// </summary>
        public static Rectangle FindTheVisibleUsedArea(CellData[,] canvasArray, int numberOfLayers, int startingColumn, int endingColumn, int startingRow, int endingRow, int horizontalScrollBarValue, int verticalScrollBarValue)
        {
            //this procedure searches the visible area for the limits of the used area

            if (canvasArray == null)
            {
                // A null grid yields this all -1 rectangle before any cell is read.
                return new Rectangle(-1, -1, -1, -1);
            }

            // right and bottom start at -1, so the first used cell always raises them, just as the
            // 999 starts are lowered by the first hit.
            int right = -1;
            int bottom = -1;
            int left;
            // 999 is the "none found yet" start for firstColumn and firstRow.
            int firstColumn = 999;
            int width;
            int top;
            int firstRow = 999;
            int height;
            // The 999 and -1 starts are only used when this flag has been cleared, so they never
            // reach the result for an area with no tiles.
            bool isEmpty = true;

            //find the used cells
            for (int x = startingColumn; x <= endingColumn; x++)
            {
                // Both ranges are inclusive and index canvasArray directly, so the ending column
                // and row must be valid indices.
                for (int y = startingRow; y <= endingRow; y++)
                {
                    // Cells marked IsEmpty are skipped whole, whatever their tile arrays hold.
                    if (!canvasArray[x, y].IsEmpty)
                    {
                        //step through the layers
                        for (int layer = 0; layer <= numberOfLayers - 1; layer++)
                        {
                            // A cell counts if any of its first numberOfLayers layers holds a
                            // positive tile number; higher layers are not looked at. Several
                            // layers of one cell can match, but Min and Max give the same limits
                            // each time.
                            if (canvasArray[x, y].TileNumber[layer] > 0)
                            {
                                //set the flag
                                isEmpty = false;

                                //find the limits
                                firstColumn = Math.Min(x, firstColumn);
                                // firstColumn and right are the smallest and largest used columns,
                                // and firstRow and bottom do the same for rows, so together they
                                // give an inclusive bounding box.
                                right = Math.Max(x, right);

                                firstRow = Math.Min(y, firstRow);
                                bottom = Math.Max(y, bottom);
                            }
                        }
                    }
                }
            }

            //find the used area
            if (isEmpty)
            {
                // With no tiles, the whole range is returned. For example, startingColumn 5,
                // endingColumn 20 and scroll value 4 give left 5 - 4 + 1 = 2 and width 20 - 5 + 1
                // = 16.
                left = startingColumn - horizontalScrollBarValue + 1;
                top = startingRow - verticalScrollBarValue + 1;
                width = endingColumn - startingColumn + 1;
                height = endingRow - startingRow + 1;
            }
            else
            {
                // For example, used columns 7 to 9 with scroll value 4 give left 7 - 4 + 1 = 4 and
                // width 9 - 7 + 1 = 3; rows are worked out the same way.
                left = firstColumn - horizontalScrollBarValue + 1;
                top = firstRow - verticalScrollBarValue + 1;
                width = right - firstColumn + 1;
                height = bottom - firstRow + 1;
            }

            //return the usedArea
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Returns a grid of the same dimensions in which every cell is new and empty. Tiles and
        /// colors are 0, rope and pin flags are false, and IsEmpty is true. Corner tuck flags are
        /// carried over from originalArray unless untuckTheCorners is true, in which case they keep
        /// whatever a new CellData starts with. Any exception is shown in a message box and null is
        /// returned.
        /// </summary>
        public static CellData[,] InitializeAnArray(CellData[,] originalArray, int numberOfLayers, bool untuckTheCorners)
        {
            try
            {
                //deep copy the originalArray
                CellData[,] newArray;
                // A null grid, or one whose [1,1] cell is null, is worked on in place. Its cells
                // are created directly in the caller's array. For a null grid, GetLength throws in
                // the loop below, so the catch returns null.
                if (originalArray == null || originalArray[1, 1] == null)
                {
                    newArray = originalArray;
                }
                else
                {
                    // A filled grid is deep-copied first, so the caller's grid is left untouched.
                    newArray = DeepCopyAnArray(originalArray, numberOfLayers);
                }

                //remove the cells
                for (int x = 0; x <= newArray.GetLength(0) - 1; x++)
                {
                    // Every index, including row and column 0, gets a replacement cell.
                    for (int y = 0; y <= newArray.GetLength(1) - 1; y++)
                    {
                        //create a new cell
                        newArray[x, y] = new CellData();

                        //create the cell's tile array
                        newArray[x, y].TileNumber = new int[IniData.MaxNumberOfLayers];

                        //create the cell's color array
                        newArray[x, y].ColorNumber = new int[IniData.MaxNumberOfLayers];

                        //create the cell's InARope array
                        newArray[x, y].InARope = new bool[IniData.MaxNumberOfLayers];

                        //create the cell's IsPinned array
                        newArray[x, y].IsPinned = new bool[IniData.MaxNumberOfLayers];

                        //set the cell's tile numbers to zero
                        for (int layer = 0; layer <= IniData.MaxNumberOfLayers - 1; layer++)
                        {
                            // All layers up to IniData.MaxNumberOfLayers are reset, not only the
                            // first numberOfLayers.
                            newArray[x, y].TileNumber[layer] = 0;
                            newArray[x, y].ColorNumber[layer] = 0;
                            newArray[x, y].InARope[layer] = false;
                            newArray[x, y].IsPinned[layer] = false;
                        }

                        //replace the remaining cell properties
                        newArray[x, y].IsEmpty = true;

                        // The tuck flags are read from originalArray at the same index. On the
                        // in-place path, newArray and originalArray are the same grid, so the new
                        // cell's own flags are copied onto itself.
                        if (!untuckTheCorners)
                        {
                            //the tuck array doesn't increment
                            newArray[x, y].NECornerIsTucked = originalArray[x, y].NECornerIsTucked;
                            newArray[x, y].NWCornerIsTucked = originalArray[x, y].NWCornerIsTucked;
                            newArray[x, y].SECornerIsTucked = originalArray[x, y].SECornerIsTucked;
                            newArray[x, y].SWCornerIsTucked = originalArray[x, y].SWCornerIsTucked;
                        }
                    }
                }

                //return the new array
                return newArray;
            }
            catch (Exception ex)
            {
                // The message is the exception text; callers must handle a null result.
                MessageBox.Show(ex.Message, "KnotMaker");
                return null;
            }
        }

        /// <summary>
        /// Reads a file of "index,value" lines into a list of integers indexed by the first number.
        /// Indices missing from the file hold 0, and for a repeated index the last line wins. For
        /// example, the lines "3,12" and "1,5" give [0, 5, 0, 12]. Any failure, including a missing
        /// file or a non-numeric field, is rethrown as a plain Exception whose message is the path
        /// last tried. LoadTheTilesetStaticLists relies on that message.
        /// </summary>
        public static List<int> LoadAStaticList(string tilesetFolder, string filename)
        {
            string[] tokens;

            List<string> contents = new List<string>();
            int maxIndex;
            List<int> staticList = new List<int>();
            // Declared outside the try so the catch can put the path into the exception it throws.
            string fullPath = "";

            try
            {
                // A copy of the file in the program's own folder takes precedence over the
                // tileset's copy.
                fullPath = Path.Combine(Application.StartupPath, filename);
                if (!File.Exists(fullPath))
                {
                    // With an empty tilesetFolder this becomes the relative path "Tileset Config"
                    // plus the file name, resolved against the current directory.
                    fullPath = Path.Combine(tilesetFolder, "Tileset Config", filename);
                    if (!File.Exists(fullPath))
                    {
                        //file not found
                        throw new Exception(fullPath);
                    }
                }

                //load the file
                contents = FileHandler.ReadATextFile(ref fullPath, "", "", "", true);

                //load the list into memory
                if (contents != null)
                {
                    //find the maxIndex
                    maxIndex = 0;
                    // The first pass finds the largest index. Every line needs a numeric first
                    // field, so a blank line throws. maxIndex starts at 0, so the list always has
                    // at least one slot when contents is not null.
                    for (int index = 0; index <= contents.Count - 1; index++)
                    {
                        tokens = contents[index].Split(new char[] { ',' });
                        maxIndex = Math.Max(Convert.ToInt32(tokens[0].Trim()), maxIndex);
                    }

                    //create the list and initialize it
                    for (int index = 0; index <= maxIndex; index++)
                    {
                        // The list holds maxIndex + 1 zeros, so every index from the file is a
                        // valid position.
                        staticList.Add(0);
                    }

                    //create the list contents
                    for (int index = 0; index <= contents.Count - 1; index++)
                    {
                        tokens = contents[index].Split(new char[] { ',' });
                        // Each line needs a second field that parses as an integer; fields after
                        // the second are ignored.
                        staticList[Convert.ToInt32(tokens[0].Trim())] = Convert.ToInt32(tokens[1].Trim());
                    }
                }

                // If the reader returned null, the list comes back empty instead of null.
                return staticList;
            }
            catch
            {
                //file not found
                throw new Exception(fullPath);
            }
        }

        /// <summary>
        /// Works like the integer overload, but values stay as trimmed strings and gaps hold "".
        /// With dontSplit true, the file's lines are returned exactly as read, with no parsing. The
        /// same startup-folder-then-tileset lookup and the same path-message exception apply.
        /// </summary>
        public static List<string> LoadAStaticList(string tilesetFolder, string filename, bool dontSplit)
        {
            string[] tokens;

            List<string> contents = new List<string>();
            int maxIndex;
            List<string> staticList = new List<string>();
            string fullPath = "";

            try
            {
                fullPath = Path.Combine(Application.StartupPath, filename);
                if (!File.Exists(fullPath))
                {
                    fullPath = Path.Combine(tilesetFolder, "Tileset Config", filename);
                    if (!File.Exists(fullPath))
                    {
                        //file not found
                        throw new Exception(fullPath);
                    }
                }

                //load the file
                contents = FileHandler.ReadATextFile(ref fullPath, "", "", "", true);

                //are we returning the contents of the file?
                if (dontSplit)
                {
                    // The raw lines are returned as read, so a null from the reader passes through
                    // unchanged.
                    return contents;
                }

                //load the list into memory
                if (contents != null)
                {
                    //find the maxIndex
                    maxIndex = 0;
                    for (int index = 0; index <= contents.Count - 1; index++)
                    {
                        tokens = contents[index].Split(new char[] { ',' });
                        maxIndex = Math.Max(Convert.ToInt32(tokens[0].Trim()), maxIndex);
                    }

                    //create the list and initialize it
                    for (int index = 0; index <= maxIndex; index++)
                    {
                        // Indices missing from the file end up as empty strings.
                        staticList.Add("");
                    }

                    //create the list contents
                    for (int index = 0; index <= contents.Count - 1; index++)
                    {
                        tokens = contents[index].Split(new char[] { ',' });
                        // Only the text between the first and second commas is kept, so a value
                        // cannot itself contain a comma.
                        staticList[Convert.ToInt32(tokens[0].Trim())] = tokens[1].Trim();
                    }
                }

                // If the reader returned null and dontSplit is false, the list comes back empty.
                return staticList;
            }
            catch
            {
                //file not found
                throw new Exception(fullPath);
            }
        }

        /// <summary>
        /// First resets every IniData setting to a default. Then, if the ini file exists and its
        /// first line is the expected header, reads the settings by fixed line position. Each line
        /// passes through ParseAnInputString with its expected key, so a line with the wrong key,
        /// an empty value, a missing folder or file, or an invalid color keeps its default. Any
        /// exception, such as a short file or a non-numeric value, stops loading silently. Values
        /// already read stay, and the rest keep their defaults.
        /// </summary>
        public static void LoadTheIniFile()
        {
            int n;
            List<string> iniFile = new List<string>();
            string[] tokens;

            bool testForADirectory;
            bool testForAFile;
            bool testForAColor;

            //set the defaults
            IniData.IniFilename = Path.Combine(Application.StartupPath, "KnotMaker.ini");
            // The drawing folders and the tilesets folder default to folders beside the
            // executable, where the ini file itself is also kept.
            IniData.KmFolder = Path.Combine(Application.StartupPath, "Drawings");
            IniData.KnotTyer3DFilename = "";
            IniData.KnotTyer3DDepth = -0.5;
            IniData.BmpFolder = Path.Combine(Application.StartupPath, "Drawings");
            IniData.TilesetsFolder = Path.Combine(Application.StartupPath, "Tilesets");
            IniData.TilesetNumber = 0;
            // The all -1 default is written back by SaveTheIniFile as "-1,-1,-1,-1" when no other
            // value has been set.
            IniData.MainFormDimensions = new Rectangle(-1, -1, -1, -1);
            IniData.CanvasSize = "50x50";
            IniData.CellSize = "Medium";
            IniData.LayersPanelLeft = -1;
            IniData.LayersPanelTop = -1;
            IniData.DrawingOptionsPanelLeft = -1;
            IniData.DrawingOptionsPanelTop = -1;
            IniData.NumberOfLayers = 10;
            // MaxNumberOfLayers is set only here and is never read from the file. It sizes every
            // per-layer array built by the grid helpers, while NumberOfLayers can be changed by
            // the file.
            IniData.MaxNumberOfLayers = 15;

            IniData.CanvasBackgroundColor = Color.White;
            IniData.CanvasGridLineColor = Color.LightGray;
            IniData.CellBorderColor = Color.Black;
            IniData.DirectDrawFirstClickColor = Color.Black;
            IniData.DirectDrawZonesColor = Color.Gray;
            IniData.DirectDrawZonesTransparency = 75;
            IniData.DrawingOptionsPanelBackgroundColor = Color.LightSteelBlue;
            IniData.DrawingOptionsPanelFontColor = Color.Black;
            IniData.IndividualRopesBackgroundColor = Color.BurlyWood;
            IniData.IndividualRopesFontColor = Color.Black;
            IniData.LayerInspectorCellBorderColor = Color.DarkTurquoise;
            IniData.LayersPanelBackgroundColor = Color.LightSteelBlue;
            IniData.LayersPanelFontColor = Color.Black;
            IniData.LayersPanelIconBorderColor = Color.Black;
            IniData.SelectionBorderColor = Color.Red;
            IniData.ToolboxBackgroundColor = Color.BurlyWood;
            IniData.ToolboxFontColor = Color.Black;
            IniData.ToolboxIconBorderColor = Color.Black;

            // Nine recent-file slots, 0 to 8, matching the File1 to File9 lines that
            // SaveTheIniFile writes.
            IniData.MruFilenames = new string[9];
            for (n = 0; n <= 8; n++)
            {
                IniData.MruFilenames[n] = "";
            }

            //check for an ini file
            if (!File.Exists(IniData.IniFilename))
            {
                // With no ini file, the defaults above are the whole result.
                return;
            }

            try
            {
                // IniFilename is passed by ref because that is the reader's signature.
                iniFile = FileHandler.ReadATextFile(ref IniData.IniFilename, "", "", "", true);

                //check the ini file header
                n = 0;
                // The header must match exactly. A mismatch returns with the defaults, and an
                // empty list throws into the silent catch.
                if (iniFile[n] != "Application Name=KnotMaker")
                {
                    return;
                }

                //skip the version line
                n++;

                //load the data
                n++;
                // Arguments such as testForADirectory = true are assignments to the locals
                // declared above; each passes its value by position, so the names serve only as
                // labels. The folder must exist, or the default is kept.
                IniData.KmFolder = ParseAnInputString(iniFile[n], "KM Folder=", IniData.KmFolder, testForADirectory = true, testForAFile = false, testForAColor = false);

                n++;
                // The named file must exist, or the default, an empty string, is kept.
                IniData.KnotTyer3DFilename = ParseAnInputString(iniFile[n], "KnotTyer3D Filename=", IniData.KnotTyer3DFilename, testForADirectory = false, testForAFile = true, testForAColor = false);

                n++;
                IniData.KnotTyer3DDepth = Convert.ToDouble(ParseAnInputString(iniFile[n], "KnotTyer3D Depth=", IniData.KnotTyer3DDepth.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                IniData.BmpFolder = ParseAnInputString(iniFile[n], "BMP Folder=", IniData.BmpFolder, testForADirectory = true, testForAFile = false, testForAColor = false);

                n++;
                IniData.TilesetsFolder = ParseAnInputString(iniFile[n], "Tilesets Folder=", IniData.TilesetsFolder, testForADirectory = true, testForAFile = false, testForAColor = false);

                n++;
                IniData.TilesetNumber = Convert.ToInt32(ParseAnInputString(iniFile[n], "Tileset Number=", IniData.TilesetNumber.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                // The fallback is built from the current rectangle, so a failed line still splits
                // into the same four integers. A saved line needs four comma-separated integers.
                tokens = ParseAnInputString(iniFile[n], "MainForm Dimensions=", IniData.MainFormDimensions.Left + "," + IniData.MainFormDimensions.Top + "," + IniData.MainFormDimensions.Width + "," + IniData.MainFormDimensions.Height, testForADirectory = false, testForAFile = false, testForAColor = false).Split(new char[] { ',' });
                IniData.MainFormDimensions = new Rectangle(Convert.ToInt32(tokens[0].Trim()), Convert.ToInt32(tokens[1].Trim()), Convert.ToInt32(tokens[2].Trim()), Convert.ToInt32(tokens[3].Trim()));

                n++;
                IniData.CanvasSize = ParseAnInputString(iniFile[n], "Canvas Size=", IniData.CanvasSize, testForADirectory = false, testForAFile = false, testForAColor = false);

                n++;
                IniData.CellSize = ParseAnInputString(iniFile[n], "Cell Size=", IniData.CellSize, testForADirectory = false, testForAFile = false, testForAColor = false);

                n++;
                IniData.LayersPanelLeft = Convert.ToInt32(ParseAnInputString(iniFile[n], "Layers Panel Left=", IniData.LayersPanelLeft.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                IniData.LayersPanelTop = Convert.ToInt32(ParseAnInputString(iniFile[n], "Layers Panel Top=", IniData.LayersPanelTop.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                IniData.DrawingOptionsPanelLeft = Convert.ToInt32(ParseAnInputString(iniFile[n], "Drawing Options Panel Left=", IniData.DrawingOptionsPanelLeft.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                IniData.DrawingOptionsPanelTop = Convert.ToInt32(ParseAnInputString(iniFile[n], "Drawing Options Panel Top=", IniData.DrawingOptionsPanelTop.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                // The loaded NumberOfLayers is not compared with MaxNumberOfLayers here.
                IniData.NumberOfLayers = Convert.ToInt32(ParseAnInputString(iniFile[n], "Number of Layers=", IniData.NumberOfLayers.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                // Each color default is turned into text and back, so the fallback gives the same
                // color. ParseAnInputString has already checked that any loaded text converts.
                IniData.CanvasBackgroundColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Canvas Background Color=", new ColorConverter().ConvertToString(IniData.CanvasBackgroundColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.CanvasGridLineColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Canvas Grid Line Color=", new ColorConverter().ConvertToString(IniData.CanvasGridLineColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.CellBorderColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Cell Border Color=", new ColorConverter().ConvertToString(IniData.CellBorderColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.DirectDrawFirstClickColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Drawing Methods First Click Color=", new ColorConverter().ConvertToString(IniData.DirectDrawFirstClickColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.DirectDrawZonesColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Drawing Methods Zones Color=", new ColorConverter().ConvertToString(IniData.DirectDrawZonesColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                // Transparency is read as a plain integer, with no range check.
                IniData.DirectDrawZonesTransparency = Convert.ToInt32(ParseAnInputString(iniFile[n], "Drawing Methods Zones Transparency=", IniData.DirectDrawZonesTransparency.ToString(), testForADirectory = false, testForAFile = false, testForAColor = false));

                n++;
                IniData.DrawingOptionsPanelBackgroundColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Drawing Options Panel Background Color=", new ColorConverter().ConvertToString(IniData.DrawingOptionsPanelBackgroundColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.DrawingOptionsPanelFontColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Drawing Options Panel Font Color=", new ColorConverter().ConvertToString(IniData.DrawingOptionsPanelFontColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.IndividualRopesBackgroundColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Individual Ropes Background Color=", new ColorConverter().ConvertToString(IniData.IndividualRopesBackgroundColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.IndividualRopesFontColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Individual Ropes Font Color=", new ColorConverter().ConvertToString(IniData.IndividualRopesFontColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.LayerInspectorCellBorderColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Layer Inspector Cell Border Color=", new ColorConverter().ConvertToString(IniData.LayerInspectorCellBorderColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.LayersPanelBackgroundColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Layers Panel Background Color=", new ColorConverter().ConvertToString(IniData.LayersPanelBackgroundColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.LayersPanelFontColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Layers Panel Font Color=", new ColorConverter().ConvertToString(IniData.LayersPanelFontColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.LayersPanelIconBorderColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Layers Panel Icon Border Color=", new ColorConverter().ConvertToString(IniData.LayersPanelIconBorderColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.SelectionBorderColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Selection Border Color=", new ColorConverter().ConvertToString(IniData.SelectionBorderColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.ToolboxBackgroundColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Toolbox Background Color=", new ColorConverter().ConvertToString(IniData.ToolboxBackgroundColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.ToolboxFontColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Toolbox Font Color=", new ColorConverter().ConvertToString(IniData.ToolboxFontColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                n++;
                IniData.ToolboxIconBorderColor = (Color)new ColorConverter().ConvertFromString(ParseAnInputString(iniFile[n], "Toolbox Icon Border Color=", new ColorConverter().ConvertToString(IniData.ToolboxIconBorderColor), testForADirectory = false, testForAFile = false, testForAColor = true));

                //MRU
                for (int i = 0; i <= 8; i++)
                {
                    n++;
                    // n keeps counting from the last color line, so File1 is read from the line
                    // after the toolbox icon border color. Each entry must name an existing file,
                    // or the slot is left empty.
                    IniData.MruFilenames[i] = ParseAnInputString(iniFile[n], "File" + (i + 1).ToString() + "=", "", testForADirectory = false, testForAFile = true, testForAColor = false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads three raw-line lists from the program folder, then derives SpinShortcuts from the
        /// keyboard and mouse list, then joins all three into KnotMakerFunctions. There is no
        /// catch, so a missing or unreadable file throws LoadAStaticList's path-message exception
        /// to the caller.
        /// </summary>
        public static void LoadTheApplicationStaticLists()
        {
            //load the files into memory
            string line;
            string tileFunction;
            int index;
            string shortcut;
            string direction;
            bool dontSplit;

            //keyboard and mouse functions
            StaticLists.KeyboardAndMouse = LoadAStaticList("", "KeyboardAndMouse.txt", dontSplit = true);

            //menu functions
            StaticLists.MenuShortcuts = LoadAStaticList("", "MenuShortcuts.txt", dontSplit = true);

            //reserved shortcuts
            StaticLists.ReservedShortcuts = LoadAStaticList("", "ReservedShortcuts.txt", dontSplit = true);

            //consolidate the spin tuples
            StaticLists.SpinShortcuts = new List<string>();
            // Each line is split at its first '='. For example, "Ctrl+S OR Ctrl+T=Spin the current
            // layer" gives the entries "Ctrl+S-normal" and "Ctrl+T-normal".
            for (int i = 0; i <= StaticLists.KeyboardAndMouse.Count - 1; i++)
            {
                line = StaticLists.KeyboardAndMouse[i];
                // A line without '=' gives index -1, so the whole line is read as the function
                // text and matches neither spin function.
                index = line.IndexOf("=");
                tileFunction = line.Substring(index + 1, line.Length - index - 1);
                // Only these two function texts, matched exactly, produce spin entries.
                if (tileFunction == "Spin the current layer" || tileFunction == "Spin the current layer in reverse")
                {
                    if (tileFunction == "Spin the current layer")
                    {
                        direction = "normal";
                    }
                    else
                    {
                        direction = "reverse";
                    }

                    // The shortcut is everything before the first '='.
                    shortcut = line.Substring(0, index);
                    if (shortcut.Contains(" OR "))
                    {
                        // Only the first " OR " splits the shortcut. index + 4 skips its four
                        // characters, so "A OR B OR C" gives "A" and "B OR C".
                        index = shortcut.IndexOf(" OR ");

                        //first shortcut
                        StaticLists.SpinShortcuts.Add(shortcut.Substring(0, index) + "-" + direction);

                        //second shortcut
                        StaticLists.SpinShortcuts.Add(shortcut.Substring(index + 4, shortcut.Length - index - 4) + "-" + direction);
                    }
                    else
                    {
                        // A shortcut without " OR " gives exactly one entry.
                        StaticLists.SpinShortcuts.Add(shortcut + "-" + direction);
                    }
                }
            }

            //consolidate the contents of the above lists
            StaticLists.KnotMakerFunctions = new List<string>();
            // The result is the three lists in load order, with duplicates kept.
            StaticLists.KnotMakerFunctions.AddRange(StaticLists.KeyboardAndMouse);
            StaticLists.KnotMakerFunctions.AddRange(StaticLists.MenuShortcuts);
            StaticLists.KnotMakerFunctions.AddRange(StaticLists.ReservedShortcuts);
        }

        /// <summary>
        /// Loads the current tileset's tables into StaticLists, builds reverse lookups for spinning
        /// and for rope routing, and lists the tile numbers that have two particular icon mapping
        /// values. Any exception shows a message naming either the failing file or the tileset's
        /// config folder, then calls Application.Exit.
        /// </summary>
        public static void LoadTheTilesetStaticLists(string tilesetFolder)
        {
            //load the tileset lists into memory
            try
            {
                //tileset functions
                StaticLists.DirectDraw = LoadAStaticList(tilesetFolder, "DrawBySelectingEndpoints.txt");
                StaticLists.FlipHorizontal = LoadAStaticList(tilesetFolder, "FlipHorizontal.txt");
                StaticLists.FlipVertical = LoadAStaticList(tilesetFolder, "FlipVertical.txt");

                bool dontSplit;
                // FullCell and IndividualRopes are kept as raw lines; the other tables in this
                // group are parsed into integer lists.
                StaticLists.FullCell = LoadAStaticList(tilesetFolder, "FullCell.txt", dontSplit = true);
                StaticLists.IconMapping = LoadAStaticList(tilesetFolder, "IconMapping.txt");
                StaticLists.IndividualRopes = LoadAStaticList(tilesetFolder, "IndividualRopes.txt", dontSplit = true);
                StaticLists.Rotate90Degrees = LoadAStaticList(tilesetFolder, "Rotate90Degrees.txt");

                //version 1.x tile conversions
                if (File.Exists(Path.Combine(tilesetFolder, "Tileset Config", "Conversions.txt")))
                {
                    // Conversions.txt is used only if it is in the tileset's config folder;
                    // otherwise the other file name is loaded. Either way, LoadAStaticList still
                    // checks the program folder first.
                    StaticLists.TileConversions_v1x = LoadAStaticList(tilesetFolder, "Conversions.txt", dontSplit = false);
                }
                else
                {
                    StaticLists.TileConversions_v1x = LoadAStaticList(tilesetFolder, "TileConversions_v1.x.txt", dontSplit = false);
                }

                // Spin.txt is loaded twice, so SpinReverse starts as a separate list of the same
                // length rather than a shared reference.
                StaticLists.Spin = LoadAStaticList(tilesetFolder, "Spin.txt");
                StaticLists.SpinReverse = LoadAStaticList(tilesetFolder, "Spin.txt");

                //assign the reverse values
                if (StaticLists.SpinReverse != null)
                {
                    // Inverts the spin table. If Spin[2] is 5, then SpinReverse[5] becomes 2. Each
                    // Spin value must be below the list's count, or the index throws and the catch
                    // shuts down. Entries that no value points to keep their forward values.
                    for (int i = 0; i <= StaticLists.Spin.Count - 1; i++)
                    {
                        StaticLists.SpinReverse[StaticLists.Spin[i]] = i;
                    }
                }

                //load the routing tables
                StaticLists.DrawByBendingTheRope = LoadAStaticList(tilesetFolder, "DrawByBendingRopes.txt", dontSplit = true);
                // The reverse routing table starts as a second copy of the raw lines.
                StaticLists.DrawByBendingTheRopeReverse = LoadAStaticList(tilesetFolder, "DrawByBendingRopes.txt", dontSplit = true);

                //add the reverse lines
                if (StaticLists.DrawByBendingTheRopeReverse != null)
                {
                    //make every line its own reverse in case some of the lines don't have a reverse value
                    for (int i = 0; i <= StaticLists.DrawByBendingTheRopeReverse.Count - 1; i++)
                    {
                        // Lines containing ",0,0,0" are left as they are. Every other line is
                        // replaced by its own index as text, which then heads the pairs appended
                        // below.
                        if (!StaticLists.DrawByBendingTheRopeReverse[i].Contains(",0,0,0"))
                        {
                            //set it's reverse value to itself
                            StaticLists.DrawByBendingTheRopeReverse[i] = i.ToString();
                        }
                    }

                    int firstZone;
                    int firstZoneValue;
                    int secondZone;
                    int secondZoneValue;
                    // Only forward lines without ",0,0,0" add reverse pairs, and the index i of
                    // each such line is recorded in them.
                    for (int i = 0; i <= StaticLists.DrawByBendingTheRope.Count - 1; i++)
                    {
                        if (!StaticLists.DrawByBendingTheRope[i].Contains(",0,0,0"))
                        {
                            //we have valid data
                            string[] tokens = StaticLists.DrawByBendingTheRope[i].Split(new char[] { ',' });
                            // Fields 1 to 4 are read as two zone and value pairs; field 0 is not
                            // used here. Each value must be a valid index into the reverse table.
                            firstZone = Convert.ToInt32(tokens[1]);
                            firstZoneValue = Convert.ToInt32(tokens[2]);
                            secondZone = Convert.ToInt32(tokens[3]);
                            secondZoneValue = Convert.ToInt32(tokens[4]);

                            //if there's a segment, then it needs a reverse segment
                            StaticLists.DrawByBendingTheRopeReverse[firstZoneValue] = StaticLists.DrawByBendingTheRopeReverse[firstZoneValue] + "," + firstZone.ToString() + "," + i.ToString();
                            StaticLists.DrawByBendingTheRopeReverse[secondZoneValue] = StaticLists.DrawByBendingTheRopeReverse[secondZoneValue] + "," + secondZone.ToString() + "," + i.ToString();
                        }
                    }
                }

                //add the tail end tiles to a list
                StaticLists.TailEndTileNumbers = new List<int>();
                // Collects every tile number whose icon mapping value is 1, in ascending order.
                for (int i = 0; i <= StaticLists.IconMapping.Count - 1; i++)
                {
                    if (StaticLists.IconMapping[i] == 1)
                    {
                        StaticLists.TailEndTileNumbers.Add(i);
                    }
                }

                //add the pole tile numbers to a list
                StaticLists.PoleTileNumbers = new List<int>();
                // Collects every tile number whose icon mapping value is 7, in ascending order.
                for (int i = 0; i <= StaticLists.IconMapping.Count - 1; i++)
                {
                    if (StaticLists.IconMapping[i] == 7)
                    {
                        StaticLists.PoleTileNumbers.Add(i);
                    }
                }
            }
            catch (Exception ex)
            {
                //display the error message
                if (ex.Message == "" || !File.Exists(ex.Message))
                {
                    // LoadAStaticList puts the path it last tried into the message. If that path
                    // does not exist, the file was not found and the folder is named; if it
                    // exists, the file was found but could not be parsed, so that file is named.
                    MessageBox.Show("Unable to load one or more of the files in the" + "\n\n" + Path.Combine(tilesetFolder, "Tileset Config") + "\n\n" + "folder." + "\n\n" + "Shutting down.", "KnotMaker");
                }
                else
                {
                    MessageBox.Show("Unable to load the" + "\n\n" + ex.Message + "\n\n" + "file." + "\n\n" + "Shutting down.", "KnotMaker");
                }

                // The shutdown is requested after the message; the method then returns.
                Application.Exit();
            }
        }

        /// <summary>
        /// Returns the text after textToRemove when inputString starts with it, otherwise
        /// defaultValue. For example, "Cell Size=Large" with the key "Cell Size=" gives "Large".
        /// The result is also the default when the value is blank, when a required folder or file
        /// does not exist, or when a required color will not convert. The three test flags are
        /// independent and are applied in that order. Any exception, such as a null input, also
        /// gives the default.
        /// </summary>
        public static string ParseAnInputString(string inputString, string textToRemove, string defaultValue, bool testTheDirectory, bool testTheFile, bool testTheColor)
        {
            //this procedure validates the user input

            try
            {
                string newString;

                // The key must be at the very start of the line. A line from another position in
                // the ini file therefore falls back to the default instead of being misread.
                if (inputString.StartsWith(textToRemove))
                {
                    //remove the string tag
                    newString = inputString.Replace(textToRemove, "");

                    //trap empty strings
                    if (newString.Trim() == "")
                    {
                        // Whitespace-only values count as empty.
                        return defaultValue;
                    }
                }
                else
                {
                    // A line with the wrong key or no key keeps the default.
                    return defaultValue;
                }

                //test the folder
                if (testTheDirectory && !Directory.Exists(newString))
                {
                    // A relative folder path is checked against the current directory.
                    return defaultValue;
                }

                //test the file
                if (testTheFile && !File.Exists(newString))
                {
                    // A file path that does not exist, including one for a file deleted since it
                    // was saved, falls back to the default.
                    return defaultValue;
                }

                //test the color
                if (testTheColor)
                {
                    try
                    {
                        // The converted color is discarded; only whether conversion succeeds
                        // matters.
                        var ColorToTest = (Color)new ColorConverter().ConvertFromString(newString);
                    }
                    catch
                    {
                        return defaultValue;
                    }
                }

                //no filters
                return newString;
            }
            catch
            {
                //trap all errors
                return defaultValue;
            }
        }

        /// <summary>
        /// Treats the list as a stack: returns the last item and removes it. An empty or null list
        /// throws inside the try, so "" comes back and the list is unchanged. A stored empty string
        /// looks the same as an empty stack.
        /// </summary>
        public static string Pop(ref List<string> list)
        {
            //pops a last-in-first-out list
            try
            {
                // The count is read once, so the same last index is both returned and removed.
                int listCount = list.Count;
                string value = list[listCount - 1];
                list.RemoveAt(listCount - 1);
                return value;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Shows an OK/Cancel warning with Cancel as the default button, so pressing Enter does not
        /// accept the loss. Callers compare the result with DialogResult.OK.
        /// </summary>
        public static DialogResult PromptTheUser()
        {
            return MessageBox.Show("Warning: Your changes will be lost.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
        }

        /// <summary>
        /// Appends value as the new top of the stack and returns true. If the add throws, for
        /// example on a null list, the result is isMenuItemEnabled, which defaults to false.
        /// </summary>
        public static bool Push(string value, ref List<string> list, bool isMenuItemEnabled = false)
        {
            //pushes a last-in-first-out list
            try
            {
                list.Add(value);
                return true;
            }
            catch
            {
                return isMenuItemEnabled;
            }
        }

        /// <summary>
        /// Works on a deep copy and, for each non-empty cell in the inclusive rectangle, slides
        /// tiles down into empty lower layers while keeping their order. Unless moveEveryLayer is
        /// true, a pinned tile is a barrier: nothing moves past it, but gaps above it still close.
        /// For example, layers [3, 0, pinned 7, 0, 9] become [3, 0, pinned 7, 9, 0].
        /// </summary>
        public static CellData[,] RemoveGapsInLayers(CellData[,] array, int startingColumn, int startingRow, int endingColumn, int endingRow, bool moveEveryLayer)
        {
            //removes gaps between layers
            //if the gap contains a pinned tile, then the layers above the pinned tile are ignored

            int firstEmptyLayer;
            // The caller's grid is unchanged; only the returned copy is compacted.
            CellData[,] newArray = DeepCopyAnArray(array, IniData.MaxNumberOfLayers);

            for (int x = startingColumn; x <= endingColumn; x++)
            {
                for (int y = startingRow; y <= endingRow; y++)
                {
                    //is this a work cell?
                    if (!newArray[x, y].IsEmpty)
                    {
                        // -1 means there is no open layer to move a tile into.
                        firstEmptyLayer = -1;

                        //step through the layers
                        for (int layer = 0; layer <= IniData.MaxNumberOfLayers - 1; layer++)
                        {
                            // Only the lowest empty layer is recorded; later empty layers do not
                            // replace it.
                            if (newArray[x, y].TileNumber[layer] == 0 && firstEmptyLayer == -1)
                            {
                                //find the firstEmptyLayer
                                firstEmptyLayer = layer;
                            }
                            else if (newArray[x, y].IsPinned[layer] && !moveEveryLayer)
                            {
                                //ignore layers above the pinned tile
                                firstEmptyLayer = -1;
                            }
                            else if (newArray[x, y].TileNumber[layer] > 0 && firstEmptyLayer > -1)
                            {
                                //move the tile
                                newArray[x, y].TileNumber[firstEmptyLayer] = newArray[x, y].TileNumber[layer];
                                // The tile's color and pin flag move with it. The tile number and
                                // pin at the source are then cleared, so the source layer reads as
                                // empty.
                                newArray[x, y].ColorNumber[firstEmptyLayer] = newArray[x, y].ColorNumber[layer];
                                newArray[x, y].IsPinned[firstEmptyLayer] = newArray[x, y].IsPinned[layer];
                                newArray[x, y].TileNumber[layer] = 0;
                                newArray[x, y].IsPinned[layer] = false;

                                //find another layer without anything in it
                                int nextLayer = firstEmptyLayer + 1;
                                // The target is searched for again, starting just above the layer
                                // that was filled.
                                firstEmptyLayer = -1;
                                // The upward scan stops at the next tile that may move, leaving
                                // firstEmptyLayer at the lowest empty layer found after the last
                                // pin. The outer loop then reaches that tile and moves it there.
                                for (int higherLayer = nextLayer; higherLayer <= IniData.MaxNumberOfLayers - 1; higherLayer++)
                                {
                                    // '|' binds tighter than '&&', so the test reads: a tile is
                                    // present && (not pinned | moveEveryLayer), meaning stop at
                                    // the first tile that may move.
                                    if (newArray[x, y].TileNumber[higherLayer] > 0 && !newArray[x, y].IsPinned[higherLayer] | moveEveryLayer)
                                    {
                                        break;
                                    }

                                    // A pin found during the scan clears the target, so no later
                                    // tile is moved below the pin.
                                    if (newArray[x, y].IsPinned[higherLayer] && !moveEveryLayer)
                                    {
                                        //skip this cell
                                        firstEmptyLayer = -1;
                                    }
                                    else if (newArray[x, y].TileNumber[higherLayer] == 0 && firstEmptyLayer == -1)
                                    {
                                        // The first empty layer after the last pin becomes the
                                        // target.
                                        firstEmptyLayer = higherLayer;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //return the array
            return newArray;
        }

        /// <summary>
        /// Applies the named rotation or flip to the given bitmap in place and returns the same
        /// instance. Names are matched exactly, and any other name leaves the bitmap unchanged.
        /// Each FlipY name is sent to the RotateFlipType member with the same enum value, since a Y
        /// flip equals an X flip plus a 180-degree turn.
        /// </summary>
        public static Bitmap RotateOrFlipABitmap(Bitmap bitmap, string rotateOrFlipInstructions)
        {
            //rotates or flips the bitmap

            switch (rotateOrFlipInstructions)
            {
                case "RotateNoneFlipNone":
                    bitmap.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                    break;

                case "Rotate90FlipNone":
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;

                case "Rotate90FlipX":
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipX);
                    break;

                case "Rotate90FlipY":
                    // Rotate90FlipY has the same enum value as Rotate270FlipX.
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipX);
                    break;

                case "Rotate180FlipNone":
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;

                case "Rotate180FlipX":
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                    break;

                case "Rotate180FlipY":
                    // Rotate180FlipY has the same enum value as RotateNoneFlipX.
                    bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    break;

                case "Rotate270FlipNone":
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;

                case "Rotate270FlipX":
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipX);
                    break;

                case "Rotate270FlipY":
                    // Rotate270FlipY has the same enum value as Rotate90FlipX.
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipX);
                    break;

                case "RotateNoneFlipX":
                    bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    break;

                case "RotateNoneFlipY":
                    // RotateNoneFlipY has the same enum value as Rotate180FlipX.
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                    break;
            }

            // The returned bitmap is the argument itself, already changed.
            return bitmap;
        }

        /// <summary>
        /// Writes every setting as "Key=value" lines in the exact order LoadTheIniFile reads them,
        /// so adding or moving a line means changing both methods. The panel positions come from
        /// the arguments rather than from IniData.
        /// </summary>
        public static void SaveTheIniFile(int layersPanelLeft, int layersPanelTop, int drawingOptionsPanelLeft, int drawingOptionsPanelTop)
        {
            List<string> saveItems = new List<string>();
            string[] versionTokens = IniData.Version.Split(new char[] { '.' });
            string versionNumber = versionTokens[0] + "." + versionTokens[1];

            //build the output string
            saveItems.Add("Application Name=KnotMaker");
            saveItems.Add("Version=" + versionNumber);
            saveItems.Add("KM Folder=" + IniData.KmFolder);
            saveItems.Add("KnotTyer3D Filename=" + IniData.KnotTyer3DFilename);
            saveItems.Add("KnotTyer3D Depth=" + IniData.KnotTyer3DDepth.ToString());
            saveItems.Add("BMP Folder=" + IniData.BmpFolder);
            saveItems.Add("Tilesets Folder=" + IniData.TilesetsFolder);
            saveItems.Add("Tileset Number=" + IniData.TilesetNumber.ToString());
            saveItems.Add("MainForm Dimensions=" + IniData.MainFormDimensions.Left.ToString() + "," + IniData.MainFormDimensions.Top.ToString() + "," + IniData.MainFormDimensions.Width.ToString() + "," + IniData.MainFormDimensions.Height.ToString());
            saveItems.Add("Canvas Size=" + IniData.CanvasSize);
            saveItems.Add("Cell Size=" + IniData.CellSize);
            saveItems.Add("Layers Panel Left=" + layersPanelLeft.ToString());
            saveItems.Add("Layers Panel Top=" + layersPanelTop.ToString());
            saveItems.Add("Drawing Options Panel Left=" + drawingOptionsPanelLeft.ToString());
            saveItems.Add("Drawing Options Panel Top=" + drawingOptionsPanelTop.ToString());
            saveItems.Add("Number of Layers=" + IniData.NumberOfLayers.ToString());
            // Colors are written with ColorConverter, the same converter LoadTheIniFile uses to
            // read them back.
            saveItems.Add("Canvas Background Color=" + new ColorConverter().ConvertToString(IniData.CanvasBackgroundColor));
            saveItems.Add("Canvas Grid Line Color=" + new ColorConverter().ConvertToString(IniData.CanvasGridLineColor));
            saveItems.Add("Cell Border Color=" + new ColorConverter().ConvertToString(IniData.CellBorderColor));
            saveItems.Add("Drawing Methods First Click Color=" + new ColorConverter().ConvertToString(IniData.DirectDrawFirstClickColor));
            saveItems.Add("Drawing Methods Zones Color=" + new ColorConverter().ConvertToString(IniData.DirectDrawZonesColor));
            saveItems.Add("Drawing Methods Zones Transparency=" + IniData.DirectDrawZonesTransparency.ToString());
            saveItems.Add("Drawing Options Panel Background Color=" + new ColorConverter().ConvertToString(IniData.DrawingOptionsPanelBackgroundColor));
            saveItems.Add("Drawing Options Panel Font Color=" + new ColorConverter().ConvertToString(IniData.DrawingOptionsPanelFontColor));
            saveItems.Add("Individual Ropes Background Color=" + new ColorConverter().ConvertToString(IniData.IndividualRopesBackgroundColor));
            saveItems.Add("Individual Ropes Font Color=" + new ColorConverter().ConvertToString(IniData.IndividualRopesFontColor));
            saveItems.Add("Layer Inspector Cell Border Color=" + new ColorConverter().ConvertToString(IniData.LayerInspectorCellBorderColor));
            saveItems.Add("Layers Panel Background Color=" + new ColorConverter().ConvertToString(IniData.LayersPanelBackgroundColor));
            saveItems.Add("Layers Panel Font Color=" + new ColorConverter().ConvertToString(IniData.LayersPanelFontColor));
            saveItems.Add("Layers Panel Icon Border Color=" + new ColorConverter().ConvertToString(IniData.LayersPanelIconBorderColor));
            saveItems.Add("Selection Border Color=" + new ColorConverter().ConvertToString(IniData.SelectionBorderColor));
            saveItems.Add("Toolbox Background Color=" + new ColorConverter().ConvertToString(IniData.ToolboxBackgroundColor));
            saveItems.Add("Toolbox Font Color=" + new ColorConverter().ConvertToString(IniData.ToolboxFontColor));
            saveItems.Add("Toolbox Icon Border Color=" + new ColorConverter().ConvertToString(IniData.ToolboxIconBorderColor));
            // All nine slots are written. An empty slot becomes a bare "FileN=" line, which
            // LoadTheIniFile turns back into "".
            for (int i = 0; i <= 8; i++)
            {
                saveItems.Add("File" + (i + 1).ToString() + "=" + IniData.MruFilenames[i]);
            }

            // The file is written to IniData.IniFilename, the same path LoadTheIniFile reads.
            FileHandler.WriteATextFile(IniData.IniFilename, "save", saveItems, "", "", "");
        }

        /// <summary>
        /// Finds the highest layer index holding a tile in any non-empty cell. If that many layers
        /// is more than newNumberOfLayers, shows a warning. Nothing is changed or returned, and a
        /// null or unfilled grid returns at once.
        /// </summary>
        public static void ValidateTheMaxLayerNumber(CellData[,] canvasArray, int newNumberOfLayers)
        {
            if (canvasArray == null || canvasArray[1, 1] == null)
            {
                return;
            }

            int maxUsedLayer = -1;
            // The scan covers indices 1 to 100 on both axes. The grid must therefore be at least
            // 101 by 101, and row and column 0 are not checked.
            for (int x = 1; x <= 100; x++)
            {
                for (int y = 1; y <= 100; y++)
                {
                    //is this a work cell?
                    if (!canvasArray[x, y].IsEmpty)
                    {
                        // Every layer is visited from the top down, and the maximum is kept across
                        // all cells.
                        for (int layer = IniData.MaxNumberOfLayers - 1; layer >= 0; layer--)
                        {
                            if (canvasArray[x, y].TileNumber[layer] > 0)
                            {
                                //found a tile
                                maxUsedLayer = Math.Max(layer, maxUsedLayer);
                            }
                        }
                    }
                }
            }

            // Layer indices start at 0, so a highest tile on layer 11 needs 12 layers. With
            // newNumberOfLayers at 10, the warning is shown.
            if (maxUsedLayer + 1 > newNumberOfLayers)
            {
                MessageBox.Show("This drawing needs " + (maxUsedLayer + 1).ToString() + " layers." + "\n\n" + "The number of visible layers can be changed in the 'Tools/Options' window.", "Warning");
            }
        }
    }
}
