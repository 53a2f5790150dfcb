/*
 * Reads tilesets from disk and generates new ones. ReadATilesetConfigFile parses one tileset's
 * config files into a TilesetData. LoadAllOfTheTilesetConfigFiles runs it over every tileset
 * folder and sorts the results by OrderNumber. LoadATileset takes one entry of that list and loads
 * its pictures into a list of TileData indexed by tile number, using ReadATile for each tile.
 * BuildATileset fills a tileset's Tileset Images folder by rotating or flipping base pictures as
 * listed in BuildInstructions.txt, which it stores in StaticLists.BuildInstructions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
    public class TilesetHandler
    {
        #region Methods
        
        /// <summary>
        /// Fills the Tileset Images folder under baseFolder and returns true on success;
        /// pictureFileFormat is an extension with its dot, such as ".png". Each failure shows a
        /// message box and returns false, possibly after some files were already written.
        /// </summary>
        public static bool BuildATileset(string baseFolder, string pictureFileFormat)
        {
            #region Variable declarations
            
            TilesetData tilesetInfo;
            string[] info;
            string currentFilePath = "";
            string fileDialogTitle = "";
            string initialDirectory = "";
            string fileFilter = "";
            string fileString = "";
            string destinationString;
            string sourceString;
            string angleString;
            string baseImagesFolder;
            string tilesetImagesFolder;

            #endregion //Variable declarations

            #region Remove trailing \ from the path, if there is one

            // Only one trailing backslash is removed.
            if (baseFolder.EndsWith("\\"))
            {
                baseFolder = baseFolder.Substring(0, baseFolder.Length - 1);
            }

            #endregion //Remove trailing \ from the path, if there is one

            #region Read the Tileset_Config.txt file, setting at least 4 parameters

            try
            {
                // Supplies the color names used below; a missing or malformed config stops the
                // build before any file is touched.
                tilesetInfo = ReadATilesetConfigFile(baseFolder);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred while reading the Tileset_Config.txt file:\n\n" + ex.Message, "KnotMaker");

                return false;
            }

            #endregion //Read the Tileset_Config.txt file, setting at least 4 parameters

            #region Read the BuildInstructions.txt file

            try
            {
                currentFilePath = Path.Combine(baseFolder, "Tileset Config", "BuildInstructions.txt");
                // The list read here replaces StaticLists.BuildInstructions, state shared with the
                // rest of the program, and the loop below treats each entry as one instruction.
                // currentFilePath is passed by ref, so the call may change it.
                StaticLists.BuildInstructions = FileHandler.ReadATextFile(ref currentFilePath, fileFilter, initialDirectory, fileDialogTitle, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred while reading the BuildInstructions.txt file:\n\n" + ex.Message, "KnotMaker");

                return false;
            }

            #endregion //Read the BuildInstructions.txt file

            #region Rotate/flip each picture and copy it into the new tileset folder

            try
            {
                // Both paths end with a separator because file names are appended to them with +
                // rather than Path.Combine.
                baseImagesFolder = Path.Combine(baseFolder, "Base Images") + Path.DirectorySeparatorChar;
                tilesetImagesFolder = Path.Combine(baseFolder, "Tileset Images") + Path.DirectorySeparatorChar;
                
                if (Directory.Exists(tilesetImagesFolder) == false)
                {
                    Directory.CreateDirectory(tilesetImagesFolder);
                }
                
                // The two blank tiles have no color or shadow variants and are copied as they are,
                // overwriting earlier copies.
                File.Copy(baseImagesFolder + "BlankTile" + pictureFileFormat, tilesetImagesFolder + "BlankTile" + pictureFileFormat, true);
                File.Copy(baseImagesFolder + "BlankTileWithGridLines" + pictureFileFormat, tilesetImagesFolder + "BlankTileWithGridLines" + pictureFileFormat, true);
                
                // Colors form the outer loop and instructions the inner one; a null color slot,
                // from an empty ColorN entry, is skipped.
                for (int c = 0; c < tilesetInfo.ColorNames.Length; c++)
                {
                    if (tilesetInfo.ColorNames[c] != null)
                    {
                        for (int i = 0; i < StaticLists.BuildInstructions.Count; i++)
                        {
                            // Each instruction reads destination=source,angle. For example,
                            // "12=3,90" with the color Blue loads 3_Blue from Base Images and
                            // saves the result as 12_Blue in Tileset Images, passing "90" to
                            // Utility.RotateOrFlipABitmap unchanged. A line lacking "=" or ","
                            // throws here and ends in the catch below.
                            info = StaticLists.BuildInstructions[i].Split(new char[] { '=' });
                            destinationString = info[0];
                            sourceString = info[1].Split(new char[] { ',' })[0];
                            angleString = info[1].Split(new char[] { ',' })[1];

                            fileString = sourceString + "_" + tilesetInfo.ColorNames[c] + pictureFileFormat;

                            // A missing source picture is passed over without a message, so that
                            // destination file is simply not written.
                            if (File.Exists(baseImagesFolder + fileString))
                            {
                                // Both the loaded image and the transformed bitmap are disposed
                                // when the block ends, which releases the source file.
                                using (System.Drawing.Image image = System.Drawing.Image.FromFile(baseImagesFolder + fileString))
                                using (Bitmap pic = Utility.RotateOrFlipABitmap(new Bitmap(image), angleString))
                                {
                                    fileString = destinationString + "_" + tilesetInfo.ColorNames[c] + pictureFileFormat;
                                    pic.Save(tilesetImagesFolder + fileString);
                                }
                            }
                            
                            // Shadows have one picture per source rather than per color, so the
                            // same shadow file is written again for each non-null color.
                            fileString = sourceString + "_Shadows" + pictureFileFormat;
                            
                            if (File.Exists(baseImagesFolder + fileString))
                            {
                                using (System.Drawing.Image image = System.Drawing.Image.FromFile(baseImagesFolder + fileString))
                                using (Bitmap pic = Utility.RotateOrFlipABitmap(new Bitmap(image), angleString))
                                {
                                    fileString = destinationString + "_Shadows" + pictureFileFormat;
                                    pic.Save(tilesetImagesFolder + fileString);
                                }
                            }
                        }
                    }
                }

                // Reached only after every color and instruction has been processed.
                return true;
            }
            catch(Exception)
            {
                // Every exception in this block shows this message, whatever its cause, such as
                // a picture that cannot be read or a folder that cannot be written.
                MessageBox.Show("Please open a different tileset under the View/Tilesets menu (in order to release the picture files which are loaded into memory), then build your tileset.", "KnotMaker");

                return false;
            }

            #endregion //Rotate/flip each picture and copy it into the new tileset folder
        }



        /// <summary>
        /// Reads the config of each subfolder of IniData.TilesetsFolder and returns the entries in
        /// ascending OrderNumber. Insertion puts each new entry before the first one with a larger
        /// number, so equal numbers keep folder order. For example, folders read with order numbers
        /// 2, 1, 2 give 1, 2, 2, with the two 2s in the order read. A folder whose config fails is
        /// reported and left out.
        /// </summary>
        public static List<TilesetData> LoadAllOfTheTilesetConfigFiles()
        {
            #region Variable declarations

            List<TilesetData> tilesetData = new List<TilesetData>();
            string[] tilesetFolders;
            TilesetData tilesetConfigInfo;
            bool problem;
            bool savedIt;

            #endregion //Variable declarations
            
            #region Read the info from every tileset's config file

            // A missing tilesets folder makes this throw, and it is not caught in this method.
            tilesetFolders = Directory.GetDirectories(IniData.TilesetsFolder);

            // problem starts true and is cleared by the first folder that loads. The program
            // therefore shuts down only when no folder succeeds, which includes the case of no
            // subfolders at all.
            problem = true;
            
            foreach (string tilesetFolder in tilesetFolders)
            {
                try
                {
                    tilesetConfigInfo = ReadATilesetConfigFile(tilesetFolder);

                    if (tilesetData.Count == 0)
                    {
                        tilesetData.Add(tilesetConfigInfo);
                    }
                    else
                    {
                        savedIt = false;

                        for (int i = 0; i < tilesetData.Count; i++)
                        {
                            // Strict less-than places an equal OrderNumber after the entries
                            // already in the list.
                            if (tilesetConfigInfo.OrderNumber < tilesetData[i].OrderNumber)
                            {
                                tilesetData.Insert(i, tilesetConfigInfo);
                                savedIt = true;

                                break;
                            }
                        }

                        if (savedIt == false)
                        {
                            tilesetData.Add(tilesetConfigInfo);
                        }
                    }

                    problem = false;
                }
                catch
                {
                    MessageBox.Show("The Tileset_Config.txt file in the\n\n" + Path.Combine(tilesetFolder, "Tileset Config") + "\n\nfolder is not formatted properly and can't be read.", "KnotMaker");
                }
            }
            
            if (problem == true)
            {
                MessageBox.Show("The tilesets could not be loaded.\n\nShutting down.", "KnotMaker");
                // Application.Exit returns to this method, so the list, possibly empty, is still
                // returned to the caller.
                Application.Exit();
            }
            
            #endregion //Read the info from every tileset's config file

            return tilesetData;
        }



        /// <summary>
        /// Loads the pictures of the tileset at index tilesetNumber in infoForAllTilesets, a list
        /// shaped like the one LoadAllOfTheTilesetConfigFiles returns. Index 0 of the result holds
        /// the blank tile, so tile n sits at index n. Returns null if no picture format is found,
        /// BlankTile is missing, or any exception occurs. The wait cursor shows meanwhile, and
        /// finally always restores the default.
        /// </summary>
        public static List<TileData> LoadATileset(int tilesetNumber, List<TilesetData> infoForAllTilesets)
        {
            #region Variable declarations
            
            Bitmap blankImage;
            string[] colorNames;
            TileData tileInfo;
            List<TileData> data;
            string filePath;
            string picFileFormat;
            int highestNumber;
            int numberOfColors;
            string tilesetFolder;

            #endregion //Variable declarations

            #region Read the tileset

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                colorNames = infoForAllTilesets[tilesetNumber].ColorNames;
                numberOfColors = infoForAllTilesets[tilesetNumber].NumberOfColors;
                highestNumber = infoForAllTilesets[tilesetNumber].HighestNonCustomTileNumber;
                tilesetFolder = infoForAllTilesets[tilesetNumber].TilesetFolder;
                data = new List<TileData>();

                #region Determine the picFileFormat for this tileset's picture files

                // The format comes from tile 1's file for the color named Blue, tried in the order
                // bmp, png, gif, tif, tiff. The first match is used for every other file, so a
                // tileset without a 1_Blue picture is rejected here.
                filePath = Path.Combine(tilesetFolder, "Tileset Images", "1_Blue.");

                if (File.Exists(filePath + "bmp"))
                {
                    picFileFormat = ".bmp";
                }
                else if (File.Exists(filePath + "png"))
                {
                    picFileFormat = ".png";
                }
                else if (File.Exists(filePath + "gif"))
                {
                    picFileFormat = ".gif";
                }
                else if (File.Exists(filePath + "tif"))
                {
                    picFileFormat = ".tif";
                }
                else if (File.Exists(filePath + "tiff"))
                {
                    picFileFormat = ".tiff";
                }
                else
                {
                    MessageBox.Show("The 1_Blue file is missing, or else the picture files don't all have the same extension (either .BMP or .GIF or .PNG or .TIF or .TIFF) in this folder:\n\n" + Path.Combine(tilesetFolder, "Tileset Images"), "Error");

                    return null;
                }

                #endregion //Determine the picFileFormat for this tileset's picture files

                filePath = Path.Combine(tilesetFolder, "Tileset Images", "BlankTile" + picFileFormat);

                if (File.Exists(filePath))
                {
                    tileInfo = new TileData();
                    // The loop below fills slots 0 to 4, so IniData.MaxNumberOfLayers must be at
                    // least 5; otherwise the index throws and the method returns null.
                    tileInfo.UnshadowedBitmaps = new Bitmap[IniData.MaxNumberOfLayers];
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(filePath))
                    {
                        // Copying into a new Bitmap inside the using lets the file be released
                        // once the loaded image is disposed.
                        blankImage = new Bitmap(image);
                    }
                    // The top-left pixel's color is treated as background and made transparent
                    // throughout the picture; each tile picture is treated the same way.
                    blankImage.MakeTransparent(blankImage.GetPixel(0, 0));

                    for (int i = 0; i <= 4; i++)
                    {
                        // Every slot and the shadow share this single Bitmap object. ReadATile
                        // also uses it to fill missing color files, so disposing or changing it
                        // affects all of them.
                        tileInfo.UnshadowedBitmaps[i] = blankImage;
                        tileInfo.ShadowedBitmap = blankImage;
                    }

                    data.Add(tileInfo);
                }
                else
                {
                    return null;
                }

                // Tiles 1 to highestNumber are always given an entry, even when their files are
                // missing, in which case they take the blank tile and a null shadow.
                for (int i = 1; i <= highestNumber; i++)
                {
                    tileInfo = ReadATile(i, tilesetFolder, colorNames, numberOfColors, blankImage, picFileFormat);
                    data.Add(tileInfo);
                }

                // Custom tiles past highestNumber are read while a file for the first color
                // exists, up to tile 1000. For example, with highestNumber 40 and files for 41 and
                // 42 but not 43, tiles 41 and 42 are added and the search stops. A gap in the
                // numbering ends the search.
                for (int i = highestNumber + 1; i <= 1000; i++)
                {
                    if (File.Exists(Path.Combine(tilesetFolder, "Tileset Images", i + "_" + colorNames[0] + picFileFormat)) == false)
                    {
                        break;
                    }

                    tileInfo = ReadATile(i, tilesetFolder, colorNames, numberOfColors, blankImage, picFileFormat);
                    data.Add(tileInfo);
                }

                return data;
            }
            catch (Exception)
            {
                // Any error, such as an unreadable picture, yields null without a message, unlike
                // the missing-format case above.
                return null;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            #endregion //Read the tileset
        }



        /// <summary>
        /// Reads numberOfColors colored pictures and one shadow for a tile. A picture found on disk
        /// has its top-left pixel color made transparent. A missing one takes blankTile, or makes
        /// the method return null if blankTile is null. The shadow is null when its file is absent.
        /// </summary>
        public static TileData ReadATile(int tileNumber, string tilesetFolder, string[] colorNames, int numberOfColors, Bitmap blankTile, string pictureFileFormat)
        {
            TileData tileInfo;
            string fileName;

            tileInfo = new TileData();
            // Five slots match the at most five colors that ReadATilesetConfigFile counts.
            tileInfo.UnshadowedBitmaps = new Bitmap[5];

            #region Read the unshadowed pictures

            // Colors are read by position, so colorNames needs a name in each of its first
            // numberOfColors slots.
            for (int color = 0; color < numberOfColors; color++)
            {
                fileName = Path.Combine(tilesetFolder, "Tileset Images", tileNumber + "_" + colorNames[color] + pictureFileFormat);
                
                if (File.Exists(fileName))
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
                    {
                        tileInfo.UnshadowedBitmaps[color] = new Bitmap(image);
                    }
                    tileInfo.UnshadowedBitmaps[color].MakeTransparent(tileInfo.UnshadowedBitmaps[color].GetPixel(0, 0));
                }
                else
                {
                    if (blankTile == null)
                    {
                        return null;
                    }
                    
                    tileInfo.UnshadowedBitmaps[color] = blankTile;
                }
            }

            #endregion //Read the unshadowed pictures

            #region Read the shadows

            fileName = Path.Combine(tilesetFolder, "Tileset Images", tileNumber + "_Shadows" + pictureFileFormat);

            if (File.Exists(fileName))
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
                {
                    tileInfo.ShadowedBitmap = new Bitmap(image);
                }
                tileInfo.ShadowedBitmap.MakeTransparent(tileInfo.ShadowedBitmap.GetPixel(0, 0));
            }
            else
            {
                tileInfo.ShadowedBitmap = null;
            }

            #endregion //Read the shadows

            return tileInfo;
        }



        /// <summary>
        /// Parses Tileset_Config.txt line by line in a fixed order, then CellSizes.txt, and returns
        /// the filled TilesetData. A missing file, too few lines, a non-numeric value or a missing
        /// required item throws, and the outer catch only rethrows, so callers receive the
        /// exception.
        /// </summary>
        public static TilesetData ReadATilesetConfigFile(string tilesetFolder)
        {
            string file;
            string fileFilter = "";
            string initialDirectory = "";
            string fileDialogTitle = "";
            TilesetData data = new TilesetData();
            int index;
            List<string> sizesFileInfo = new List<string>();
            List<string> tilesetConfigFileInfo = new List<string>();
            string value;
            bool readOnlyIfFileOpens;
            bool makeAnErrorIfSpecificationIsMissing;
            bool addDefaultValueIfSourceIsEmpty;

            try
            {
                data.TilesetFolder = tilesetFolder;
                file = Path.Combine(tilesetFolder, "Tileset Config", "Tileset_Config.txt");
                
                if (File.Exists(file) == false)
                {
                    // Checked first so that a missing config throws before any read is attempted.
                    throw new Exception();
                }

                #region First attempt to read the file
                
                // This call's result is discarded; only the list from the second call, made with
                // true as its last argument, is used.
                FileHandler.ReadATextFile(ref file, fileFilter, initialDirectory, fileDialogTitle, false);

              
                #endregion //First attempt to read the file
                
                #region Second attempt to read the file

                tilesetConfigFileInfo = FileHandler.ReadATextFile(ref file, fileFilter, initialDirectory, fileDialogTitle, true);

                #endregion //Second attempt to read the file

                index = 0;
                
                if (tilesetConfigFileInfo[index].StartsWith("Menu Display Name="))
                {
                    // Each "name = false" argument assigns false to that local and passes the
                    // value; these are not named arguments. Both "Menu Display Name=" and "Display
                    // Name=" are accepted on the first line.
                    data.DisplayName = Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Menu Display Name=", "", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false);
                }
                else
                {
                    data.DisplayName = Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Display Name=", "", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false);
                }

                index++;

                if (tilesetConfigFileInfo[index].StartsWith("Menu Order Number="))
                {
                    // Convert.ToInt32 throws on text that is not a whole number, which rejects the
                    // whole file.
                    data.OrderNumber = Convert.ToInt32(Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Menu Order Number=", "0", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false));
                }
                else
                {
                    data.OrderNumber = Convert.ToInt32(Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Order Number=", "0", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false));
                }

                index++;
                data.HighestNonCustomTileNumber = Convert.ToInt32(Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Highest Non-Custom Tile Number=", "0", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false));

                if (tilesetConfigFileInfo[index + 1].StartsWith("Width of the Original Image="))
                {
                    index += 16;
                }

                #region Check whether the tileset also has a CellSizes.txt file in the Tileset Config folder, and extract the info from it, if so

                // Each of the 21 lines must hold, in this fixed order, its key followed by a
                // number. Replace strips the key wherever it occurs, so a line with a different
                // key fails in Convert.ToInt32. Any exception here is rethrown with a
                // CellSizes.txt heading, which rejects the tileset.
                file = Path.Combine(tilesetFolder, "Tileset Config", "CellSizes.txt");

                try
                {
                    sizesFileInfo = FileHandler.ReadATextFile(ref file, fileFilter, initialDirectory, fileDialogTitle, true);
                    
                    data.LargestCellWidthAndHeight = Convert.ToInt32(sizesFileInfo[0].Replace("LargestCellWidthAndHeight=", ""));
                    data.LargestTileWidthAndHeight = Convert.ToInt32(sizesFileInfo[1].Replace("LargestTileWidthAndHeight=", ""));
                    data.LargestTransparentBorderSize = Convert.ToInt32(sizesFileInfo[2].Replace("LargestTransparentBorderSize=", ""));
                    data.LargerCellWidthAndHeight = Convert.ToInt32(sizesFileInfo[3].Replace("LargerCellWidthAndHeight=", ""));
                    data.LargerTileWidthAndHeight = Convert.ToInt32(sizesFileInfo[4].Replace("LargerTileWidthAndHeight=", ""));
                    data.LargerTransparentBorderSize = Convert.ToInt32(sizesFileInfo[5].Replace("LargerTransparentBorderSize=", ""));
                    data.LargeCellWidthAndHeight = Convert.ToInt32(sizesFileInfo[6].Replace("LargeCellWidthAndHeight=", ""));
                    data.LargeTileWidthAndHeight = Convert.ToInt32(sizesFileInfo[7].Replace("LargeTileWidthAndHeight=", ""));
                    data.LargeTransparentBorderSize = Convert.ToInt32(sizesFileInfo[8].Replace("LargeTransparentBorderSize=", ""));
                    data.MediumCellWidthAndHeight = Convert.ToInt32(sizesFileInfo[9].Replace("MediumCellWidthAndHeight=", ""));
                    data.MediumTileWidthAndHeight = Convert.ToInt32(sizesFileInfo[10].Replace("MediumTileWidthAndHeight=", ""));
                    data.MediumTransparentBorderSize = Convert.ToInt32(sizesFileInfo[11].Replace("MediumTransparentBorderSize=", ""));
                    data.SmallCellWidthAndHeight = Convert.ToInt32(sizesFileInfo[12].Replace("SmallCellWidthAndHeight=", ""));
                    data.SmallTileWidthAndHeight = Convert.ToInt32(sizesFileInfo[13].Replace("SmallTileWidthAndHeight=", ""));
                    data.SmallTransparentBorderSize = Convert.ToInt32(sizesFileInfo[14].Replace("SmallTransparentBorderSize=", ""));
                    data.SmallerCellWidthAndHeight = Convert.ToInt32(sizesFileInfo[15].Replace("SmallerCellWidthAndHeight=", ""));
                    data.SmallerTileWidthAndHeight = Convert.ToInt32(sizesFileInfo[16].Replace("SmallerTileWidthAndHeight=", ""));
                    data.SmallerTransparentBorderSize = Convert.ToInt32(sizesFileInfo[17].Replace("SmallerTransparentBorderSize=", ""));
                    data.SmallestCellWidthAndHeight = Convert.ToInt32(sizesFileInfo[18].Replace("SmallestCellWidthAndHeight=", ""));
                    data.SmallestTileWidthAndHeight = Convert.ToInt32(sizesFileInfo[19].Replace("SmallestTileWidthAndHeight=", ""));
                    data.SmallestTransparentBorderSize = Convert.ToInt32(sizesFileInfo[20].Replace("SmallestTransparentBorderSize=", ""));
                }
                catch (Exception ex)
                {
                    throw new Exception("An error occurred while reading the CellSizes.txt file:\n\n" + ex.Message);
                }
                
                #endregion //Check whether the tileset also has a CellSizes.txt file in the Tileset Config folder, and extract the info from it, if so
                
                #region Get the names of the colors in this tileset, and the count of how many colors there are, in this tileset
                
                // A color whose parsed value is empty leaves its slot null and is not counted. For
                // example, Color1=Blue, Color2 empty and Color3=Red give {Blue, null, Red, null,
                // null} and NumberOfColors 2.
                data.ColorNames = new string[5];

                for (int i = 0; i < 5; i++)
                {
                    index++;
                    value = Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Color" + (i + 1) + "=", "", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false);
                    
                    if (value != "")
                    {
                        data.ColorNames[i] = value;
                        data.NumberOfColors++;
                    }
                }
                
                #endregion //Get the names of the colors in this tileset, and the count of how many colors there are, in this tileset
                
                index++;
                // These three lines follow the five color lines, so the file must have at least
                // that many lines or the index throws.
                data.CreatedBy = Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Created By=", "", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false);
                index++;
                data.CreationDate = Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Creation Date=", "", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false);
                index++;
                data.Comments = Utility.ParseAnInputString(tilesetConfigFileInfo[index], "Comments=", "", addDefaultValueIfSourceIsEmpty = false, makeAnErrorIfSpecificationIsMissing = false, readOnlyIfFileOpens = false);

                #region Handle missing items in the Tileset_Config.txt file

                // An empty display name, a highest tile number of 0 or an empty Color1 rejects the
                // file.
                if (data.DisplayName == "" || data.HighestNonCustomTileNumber == 0 || data.ColorNames[0] == null)
                {
                    throw new Exception();
                }

                #endregion //Handle missing items in the Tileset_Config.txt file

                return data;
            }
            catch
            {
                // Rethrows with the original stack trace; no handling is added.
                throw;
            }
        }
        #endregion //Methods



        /// <summary>
        /// Every method here is static, and this constructor does nothing.
        /// </summary>
        public TilesetHandler()
        {
        }
    }
}
