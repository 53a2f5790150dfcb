/*
 * Edits and loads the knot drawing held in the canvas array. The area fill, the 90-degree rotation
 * and the two flips each take a deep copy of _canvas.Array, read from the original, write into the
 * copy and return it, so the live array is left unchanged by them. Selection rectangles are in
 * visible-cell units and become array indices by adding the scroll bar values and subtracting 1.
 * LoadADrawing reads a .km or .kma text file, applies the optional settings it finds in a fixed
 * order of keys, and hands the remaining lines to DisplayTheCypherString as one cypher string;
 * inserting a file first pushes the current state onto the undo stacks. PinALayer and
 * PlaceATileOntoTheCanvas change _canvas.Array in place instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Fills every cell of the selection with one tile and colour, on one layer or, when layer
        /// is -1, on all layers, and returns the changed copy of the canvas array. In Insert mode
        /// an occupied layer is first pushed down by PushTheLayersDown, as PlaceATileOntoTheCanvas
        /// does for a single cell.
        /// </summary>
        private CellData[,] FillTheSelectedArea(Rectangle selectedCells, int tileNumber, int colorNumber, int layer)
        {
            int column;
            int row;
            // Work happens on a deep copy so _canvas.Array stays as it was; the caller receives
            // the result.
            CellData[,] result = Utility.DeepCopyAnArray(_canvas.Array, _canvas.NumberOfLayers);

            // selectedCells is in visible-cell coordinates; adding the scroll value and
            // subtracting 1 gives the array index. For example, Left 3 with
            // HorizontalScrollBar.Value 5 gives column 7, and a scroll value of 1 leaves the index
            // equal to Left.
            column = selectedCells.Left + HorizontalScrollBar.Value - 1;
            row = selectedCells.Top + VerticalScrollBar.Value - 1;

            int tempStartingLayer;
            int tempEndingLayer;

            // A layer of -1 means all layers, 0 to NumberOfLayers - 1; any other value limits the
            // loop to that single layer.
            if (layer == -1)
            {
                tempStartingLayer = 0;
                tempEndingLayer = _canvas.NumberOfLayers - 1;
            }
            else
            {
                tempStartingLayer = layer;
                tempEndingLayer = layer;
            }

            int tempLayer;

            for (int col = column; col <= column + selectedCells.Width - 1; col++)
            {
                for (int row2 = row; row2 <= row + selectedCells.Height - 1; row2++)
                {
                    // The cell is marked empty first, and only a visited layer that ends up
                    // holding a tile marks it not empty again.
                    result[col, row2].IsEmpty = true;

                    for (int lay = tempStartingLayer; lay <= tempEndingLayer; lay++)
                    {
                        // tempLayer is the layer that receives the tile; it starts at lay and is
                        // lowered when Insert mode pushes the existing tiles.
                        tempLayer = lay;

                        // In Insert mode an occupied layer is not overwritten: tempLayer is
                        // lowered by one and passed by ref to PushTheLayersDown with
                        // NumberOfLayers - 1 as the last layer index, and the array it returns
                        // replaces result.
                        if (LayersPanelInsertRadioButton.Checked && result[col, row2].TileNumber[lay] > 0)
                        {
                            tempLayer--;
                            result = PushTheLayersDown(result, col, row2, ref tempLayer, _canvas.NumberOfLayers - 1);
                        }

                        // When tempLayer ends at -1 or below no layer is left to hold the new
                        // tile, and the cell keeps whatever the push left in it.
                        if (tempLayer > -1)
                        {

                            result[col, row2].TileNumber[tempLayer] = tileNumber;
                            result[col, row2].ColorNumber[tempLayer] = colorNumber;
                        }

                        // This tests lay, not tempLayer, so the empty flag and the pin reset
                        // follow the layer being visited. A visited layer whose tile number is
                        // zero or less has its pin cleared.
                        if (result[col, row2].TileNumber[lay] > 0)
                        {
                            result[col, row2].IsEmpty = false;
                        }
                        else
                        {
                            result[col, row2].IsPinned[lay] = false;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Turns a drag from the selection's anchor cell to the cell under the mouse into a
        /// rectangle with the top-left corner first and an inclusive size, whichever way the mouse
        /// moved. For example, StartingColumn 5 and mouseColumn 2 give X 2 and width 4; mouseColumn
        /// 5 gives width 1.
        /// </summary>
        private Rectangle GetTheCellDimensionsOfTheSelectionBorder(SelectionBorder selectionBorder, int mouseColumn, int mouseRow)
        {
            int selectedCellX, selectedCellWidth, selectedCellY, selectedCellHeight;

            // Dragging left of the anchor makes the mouse column the left edge; the +1 counts both
            // end cells.
            if (mouseColumn < selectionBorder.StartingColumn)
            {
                selectedCellX = mouseColumn;
                selectedCellWidth = selectionBorder.StartingColumn - mouseColumn + 1;
            }
            else
            {
                selectedCellX = selectionBorder.StartingColumn;
                selectedCellWidth = mouseColumn - selectionBorder.StartingColumn + 1;
            }

            // Rows follow the same rule as columns: the smaller of the two is the top and the
            // height counts both ends.
            if (mouseRow < selectionBorder.StartingRow)
            {
                selectedCellY = mouseRow;
                selectedCellHeight = selectionBorder.StartingRow - mouseRow + 1;
            }
            else
            {
                selectedCellY = selectionBorder.StartingRow;
                selectedCellHeight = mouseRow - selectionBorder.StartingRow + 1;
            }

            return new Rectangle(selectedCellX, selectedCellY, selectedCellWidth, selectedCellHeight);
        }

        /// <summary>
        /// Works out where a dragged panel goes as the mouse moves, keeping it inside the drawing
        /// area. The code adds mouseX - mouseOffset.X to the panel's Left, so a mouse that is 4
        /// pixels right of its grab point moves the panel 4 pixels right. With stayOnTheCanvas the
        /// right and bottom limits are the board's pixel size; otherwise they are the vertical and
        /// horizontal scroll bars.
        /// </summary>
        private Point GetTheNewPanelLocation(int mouseX, int mouseY, Point mouseOffset, Panel currentPanel, bool stayOnTheCanvas)
        {
            Point tempLocation = new Point();

            // Example: Left 100, mouseX 30 and mouseOffset.X 20 give X 110.
            tempLocation.X = currentPanel.Left + mouseX - mouseOffset.X;

            // The left edge is clamped first; the right-edge check below runs after it, so when
            // the panel is wider than the space the right-edge value is the one kept.
            if (tempLocation.X < CanvasPanel.Left)
            {
                tempLocation.X = CanvasPanel.Left;
            }

            if (stayOnTheCanvas)
            {
                // Example: CanvasPanel.Left 10, board width 400 and panel width 50 give a largest
                // X of 360.
                if (tempLocation.X + currentPanel.Width >= CanvasPanel.Left + _canvas.GameBoardInstance.BoardWidthInPixels)
                {
                    tempLocation.X = CanvasPanel.Left + _canvas.GameBoardInstance.BoardWidthInPixels - currentPanel.Width;
                }
            }
            else
            {
                if (tempLocation.X + currentPanel.Width >= VerticalScrollBar.Left)
                {
                    tempLocation.X = VerticalScrollBar.Left - currentPanel.Width;
                }
            }

            // The vertical position is worked out the same way, top edge first, then the bottom
            // limit.
            tempLocation.Y = currentPanel.Top + mouseY - mouseOffset.Y;

            if (tempLocation.Y < CanvasPanel.Top)
            {
                tempLocation.Y = CanvasPanel.Top;
            }

            if (stayOnTheCanvas)
            {
                if (tempLocation.Y + currentPanel.Height >= CanvasPanel.Top + _canvas.GameBoardInstance.BoardHeightInPixels)
                {
                    tempLocation.Y = CanvasPanel.Top + _canvas.GameBoardInstance.BoardHeightInPixels - currentPanel.Height;
                }
            }
            else
            {
                if (tempLocation.Y + currentPanel.Height >= HorizontalScrollBar.Top)
                {
                    tempLocation.Y = HorizontalScrollBar.Top - currentPanel.Height;
                }
            }

            return tempLocation;
        }

        /// <summary>
        /// Loads a .km or .kma drawing, or with insertTheFile lays it over the current drawing, and
        /// applies the settings stored in the file. The filename is passed by ref to
        /// FileHandler.ReadATextFile along with a dialog filter, folder and title, and may come
        /// back changed. Lines are read in a fixed order of keys; each optional key is used only
        /// when the current line starts with it, and every line after the last recognised key
        /// becomes part of the cypher string.
        /// </summary>
        private void LoadADrawing(string filename, bool insertTheFile)
        {
            int currentLine;
            bool changeTheLayersScrollPanelHeight;
            bool initializeTheCanvasArray;
            bool checkForInvalidTiles;
            string fileDialogTitle;
            string resultingOptions, onOrOff;
            string tilesetNameFound;
            string ropeColorFound;
            var lines = new List<string>();
            bool changeTheSettings;
            string fileFilter;
            string initialDirectory;
            bool ignoreSemiColonsAndBlankLines;
            bool showTheToolboxIcons;
            StringBuilder cypherString = new StringBuilder();

            // Any selection is cleared before loading so it is not left over the new drawing.
            RemoveTheSelectionBorder();

            // Only a full load replaces the drawing, so only then is the user asked about unsaved
            // changes; Cancel leaves everything unchanged. An insert keeps the drawing and skips
            // the prompt.
            if ((_flags.DrawingWasModified) && (!insertTheFile))
            {
                if (Utility.PromptTheUser() == DialogResult.Cancel)
                {
                    return;
                }
            }

            // The line positions used below count only the lines the reader keeps, since it is
            // asked to leave out semicolon and blank lines.
            try
            {
                fileFilter = "KnotMaker files (*.km or *.kma)|*.km;*.kma";
                initialDirectory = IniData.KmFolder;
                fileDialogTitle = "Select a file (*.km or *.kma) to load:";
                ignoreSemiColonsAndBlankLines = true;
                lines = FileHandler.ReadATextFile(ref filename, fileFilter, initialDirectory, fileDialogTitle, ignoreSemiColonsAndBlankLines);
            }
            catch (Exception ex)
            {
                // A read error is shown and the load abandoned before any drawing state changes.
                MessageBox.Show("An error occurred while loading the drawing:\n\n" + ex.Message, "KnotMaker");
                return;
            }

            // An empty or null filename after the read means no file was chosen, and nothing is
            // changed.
            if ((filename == "") || (filename == null))
            {
                return;
            }

            // The first line must start with "KnotMaker v"; a null list or any other header stops
            // the load with a message naming the file.
            if ((lines == null) || !lines[0].StartsWith("KnotMaker v"))
            {
                MessageBox.Show("This file can't be opened because it wasn't created in KnotMaker (or else it was created in a very old version of KnotMaker):\n\n" + Path.GetFileName(filename), "KnotMaker");
                return;
            }

            try
            {
                // The wait cursor is reset in the finally block, whether the parse ends normally
                // or throws.
                Cursor.Current = Cursors.WaitCursor;

                // The cypher string is cleared and displayed, and the colours and options
                // restored, before parsing so that values from the previous drawing do not carry
                // over. An inserted file is laid over the drawing, which is kept.
                if (!insertTheFile)
                {
                    _cypherString = "";

                    initializeTheCanvasArray = true;
                    DisplayTheCypherString(initializeTheCanvasArray);
                }

                // Restored for both a load and an insert, so settings read from the file below are
                // applied on top of the restored values.
                changeTheSettings = true;
                RestoreTheColorsAndOptions(changeTheSettings);

                if (insertTheFile)
                {
                    // Four undo stacks are pushed together, the cypher string, pinned layers,
                    // tucked corners and the cell position as "column-row", so their entries line
                    // up by position; only the first push's result sets the Undo menu item.
                    EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
                    Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
                    Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
                    Utility.Push(_canvas.CurrentArrayColumn.ToString() + "-" + _canvas.CurrentArrayRow.ToString(), ref StaticLists.UndoCellBorder, false);
                    _flags.DrawingWasModified = true;
                }
                else
                {
                    // A full load starts from a freshly initialised array and new undo and redo
                    // lists, and the drawing counts as unmodified until it is edited.
                    _canvas.Array = Utility.InitializeAnArray(_canvas.Array, _canvas.NumberOfLayers, true);
                    InitializeTheUndoAndRedoLists(false);
                    _flags.DrawingWasModified = false;
                    _flags.PinMessageHasBeenDisplayed = false;
                }

                // currentLine is the index of the next unread line; it moves on only when a line
                // is used.
                currentLine = 0;

                // Only advance the counter if the values are present.
                // The order may vary, however, so each possibility and the number of
                //   possible entries needs to be checked.

                // Version number.
                // In case the word "v" or any other text is present in front of the number.
                lines[currentLine].Replace(@"KnotMaker v", "");
                // All lines are passed to UpgradeHandler together with the current tileset's
                // folder, and the list it returns replaces lines, so every later index refers to
                // the upgraded text.
                lines = UpgradeHandler.UpgradeADrawing(lines, _infoForAllTilesets[_currentSettings.TilesetNumber].TilesetFolder);
                currentLine++;

                // Knot names.
                _knotAttributes.KnotNames = lines[currentLine].Replace("Knot Names=", "");
                currentLine++;

                // Comments.
                _knotAttributes.Comments = lines[currentLine].Replace("Comments=", "");
                currentLine++;

                // Ignore these values that are no longer used.
                if (lines[currentLine].StartsWith("Binary Signature="))
                {
                    currentLine++;
                }

                if (lines[currentLine].StartsWith("Overs Index="))
                {
                    currentLine++;
                }

                // Tileset.
                tilesetNameFound = "";
                // The stored name is matched against each DisplayName and the first match wins. If
                // it is already the current tileset nothing is redisplayed; if no tileset matches,
                // the current one stays.
                if (lines[currentLine].StartsWith("Tileset Name="))
                {
                    tilesetNameFound = lines[currentLine].Replace("Tileset Name=", "");

                    for (int counter = 0; counter <= _infoForAllTilesets.Count - 1; counter++)
                    {
                        if (tilesetNameFound == _infoForAllTilesets[counter].DisplayName)
                        {
                            if (_currentSettings.TilesetNumber == counter)
                            {
                                break;
                            }

                            _currentTileset = DisplayATileset(counter);
                            break;
                        }
                    }

                    currentLine++;
                }

                // Rope color.
                ropeColorFound = "";
                // The rope colour is found by comparing the stored text with the captions of radio
                // buttons 2 to 5 in that order; any other text checks Color1RadioButton.
                if (lines[currentLine].StartsWith("Rope Color="))
                {
                    ropeColorFound = lines[currentLine].Replace("Rope Color=", "");

                    if (Color2RadioButton.Text == ropeColorFound)
                    {
                        Color2RadioButton.Checked = true;
                    }
                    else if (Color3RadioButton.Text == ropeColorFound)
                    {
                        Color3RadioButton.Checked = true;
                    }
                    else if (Color4RadioButton.Text == ropeColorFound)
                    {
                        Color4RadioButton.Checked = true;
                    }
                    else if (Color5RadioButton.Text == ropeColorFound)
                    {
                        Color5RadioButton.Checked = true;
                    }
                    else
                    {
                        Color1RadioButton.Checked = true;
                    }

                    currentLine++;
                }

                // The following options were not present in version 2.0.3 and below.
                if (lines[currentLine].StartsWith("Canvas Background Color="))
                {
                    _currentSettings.CanvasBackgroundColor = (System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(Utility.ParseAnInputString(lines[currentLine], "Canvas Background Color=", new ColorConverter().ConvertToString(IniData.CanvasBackgroundColor), false, false, true));
                    currentLine++;
                }

                if (lines[currentLine].StartsWith("Canvas Grid Line Color="))
                {
                    _currentSettings.CanvasGridLineColor = (System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(Utility.ParseAnInputString(lines[currentLine], "Canvas Grid Line Color=", new ColorConverter().ConvertToString(IniData.CanvasGridLineColor), false, false, true));
                    currentLine++;
                }

                if (lines[currentLine].StartsWith("Cell Border Color="))
                {
                    _currentSettings.CellBorderColor = (System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(Utility.ParseAnInputString(lines[currentLine], "Cell Border Color=", new ColorConverter().ConvertToString(IniData.CellBorderColor), false, false, true));
                    currentLine++;
                }

                if (lines[currentLine].StartsWith("Layer Inspector Cell Border Color="))
                {
                    _currentSettings.LayerInspectorCellBorderColor = (System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(Utility.ParseAnInputString(lines[currentLine], "Layer Inspector Cell Border Color=", new ColorConverter().ConvertToString(IniData.LayerInspectorCellBorderColor), false, false, true));
                    currentLine++;
                }

                if (lines[currentLine].StartsWith("Selection Border Color="))
                {
                    _currentSettings.SelectionBorderColor = (System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(Utility.ParseAnInputString(lines[currentLine], "Selection Border Color=", new ColorConverter().ConvertToString(IniData.SelectionBorderColor), false, false, true));
                    currentLine++;
                }

                // Show Grid Lines.
                if (lines[currentLine].StartsWith("Show Grid Lines="))
                {
                    // Only the exact text "True" turns the option on; anything else, including
                    // "true", turns it off. The menu item's state is then copied into the settings
                    // as a string.
                    ViewShowGridLinesMenuItem.Checked = lines[currentLine].Replace("Show Grid Lines=", "") == "True";
                    _currentSettings.ShowGridLines = ViewShowGridLinesMenuItem.Checked.ToString();
                    currentLine++;
                }

                // Show Shadowing.
                if (lines[currentLine].StartsWith("Show Shadowing="))
                {
                    ViewShowShadowingMenuItem.Checked = lines[currentLine].Replace("Show Shadowing=", "") == "True";
                    _currentSettings.ShowShadowing = ViewShowShadowingMenuItem.Checked.ToString();
                    currentLine++;
                }

                // Animation Speed.
                if (lines[currentLine].StartsWith("Animation Speed="))
                {
                    // Convert.ToInt32 throws on text that is not a number, and a scroll bar Value
                    // outside its Minimum and Maximum throws ArgumentOutOfRangeException; either
                    // ends the load.
                    AnimationSpeedScrollBar.Value = Convert.ToInt32(lines[currentLine].Replace("Animation Speed=", ""));
                    _currentSettings.AnimationSpeed = AnimationSpeedScrollBar.Value.ToString();
                    currentLine++;
                }

                // Canvas Size.
                if (lines[currentLine].StartsWith("Canvas Size="))
                {
                    // The canvas size is applied as soon as it is read, before the cell size.
                    _currentSettings.CanvasSize = lines[currentLine].Replace("Canvas Size=", "");
                    ChangeTheCanvasSize(_currentSettings.CanvasSize);
                    currentLine++;
                }

                // Cell Size.
                if (lines[currentLine].StartsWith("Cell Size="))
                {
                    _currentSettings.CellSize = lines[currentLine].Replace("Cell Size=", "");

                    // CreateANewCanvas is reached only when a Cell Size line is present; a Canvas
                    // Size line on its own does not call it here.
                    ChangeTheCellSize(_currentSettings.CellSize);

                    changeTheLayersScrollPanelHeight = false;
                    CreateANewCanvas(changeTheLayersScrollPanelHeight);
                    currentLine++;
                }

                // Tucked corners and pinned layers are cleared before their optional lines, so a
                // file without them, loaded or inserted, leaves both empty.
                _tuckedCorners = "";
                if (lines[currentLine].StartsWith("Tucked Corners="))
                {
                    _tuckedCorners = lines[currentLine].Replace("Tucked Corners=", "");
                    currentLine++;
                }

                _pinnedLayers = "";
                if (lines[currentLine].StartsWith("Pinned Layers="))
                {
                    _pinnedLayers = lines[currentLine].Replace("Pinned Layers=", "");
                    currentLine++;
                }

                // Ignore the Cypher String= line.
                if (lines[currentLine].StartsWith("Cypher String="))
                { 
                    currentLine++;
                }

                // Combine the remaining split strings into one.
                for (int counter = currentLine; counter <= lines.Count - 1; counter++)
                {
                    cypherString.Append(" " + lines[counter]);
                }

                _cypherString = cypherString.ToString();

                // The save menu items are enabled only when there is cypher text; they are not
                // disabled here when the string is empty.
                if (_cypherString != "")
                {
                    FileSaveMenuItem.Enabled = true;
                    FileSaveAsMenuItem.Enabled = true;
                    FileSaveAnimationAsMenuItem.Enabled = true;
                }

                initializeTheCanvasArray = false;
                checkForInvalidTiles = true;

                // Unlike the call at the start, this one leaves the canvas array uninitialised,
                // checks for invalid tiles, and passes on whether the file is being inserted.
                DisplayTheCypherString(initializeTheCanvasArray, checkForInvalidTiles, insertTheFile);
                
                // The layer inspector is switched on without the toolbox icons, and the cell
                // border is redrawn at the current visible cell in the border colour now in the
                // settings.
                onOrOff = "ON";
                showTheToolboxIcons = false;
                ToggleTheLayerInspector(onOrOff, showTheToolboxIcons);
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

                // The file becomes the current file and its folder the default for the next
                // dialog, and the recent-files menu is rebuilt. An inserted file leaves the
                // current file as it was.
                if (filename != "" && !insertTheFile)
                {
                    IniData.CurrentKmFilename = filename;
                    IniData.KmFolder = Path.GetDirectoryName(filename);
                    AddTheMruFilenamesToTheFileMenu();
                }

                UpdateTheTitleBar();

                Utility.ValidateTheMaxLayerNumber(_canvas.Array, _canvas.NumberOfLayers);

                // If some of the colors weren't found, use what's here (if anything).
                resultingOptions = ValidateTheColorsAndOptions();

                // A non-empty string lists the options the drawing changed, and it is shown once
                // per load.
                if (resultingOptions != "")
                {
                    MessageBox.Show("This drawing has changed the following options from your original settings:\n\n" + resultingOptions + "\n\nYour original settings will be restored when you load another drawing, or when you click File/New, or when you close KnotMaker.", "Load a Drawing");
                }

                // This tests IniData.CurrentKmFilename, which after an insert still names the file
                // loaded before, so the animation panel follows that file's extension. ToUpper
                // makes the extension test case-insensitive.
                if (IniData.CurrentKmFilename != "")
                {
                    if (Path.GetExtension(IniData.CurrentKmFilename).ToUpper() == ".KMA")
                    {
                        InitializeTheAnimationPanel();
                    }
                }
            }
            finally
            {
                // Necessary if it was temporarily changed above.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Loads every tileset's config through TilesetHandler, selects the one whose DisplayName
        /// equals tilesetName, and fills the nine View tileset menu items. An empty tilesetName
        /// keeps the current TilesetNumber, and a number past the end of the list falls back to 0.
        /// </summary>
        private List<TilesetData> LoadAllOfTheTilesetConfigFiles(string tilesetName)
        {
            List<TilesetData> infoForAllTilesets = TilesetHandler.LoadAllOfTheTilesetConfigFiles();

            if (tilesetName != "")
            {
                // The loop does not stop at a match, so when two tilesets share a name the last
                // one is chosen. No match leaves TilesetNumber unchanged.
                for (int counter = 0; counter <= infoForAllTilesets.Count - 1; counter++)
                {
                    if (infoForAllTilesets[counter].DisplayName == tilesetName)
                    {
                        _currentSettings.TilesetNumber = counter;
                    }
                }
            }

            // With an empty list Count - 1 is -1, so any stored number becomes 0.
            if (_currentSettings.TilesetNumber > infoForAllTilesets.Count - 1)
            {
                _currentSettings.TilesetNumber = 0;
            }

            // All nine items are hidden first so only those filled in the loop below are shown;
            // there is no item for a tenth or later tileset.
            ViewTileset1MenuItem.Visible = false;
            ViewTileset2MenuItem.Visible = false;
            ViewTileset3MenuItem.Visible = false;
            ViewTileset4MenuItem.Visible = false;
            ViewTileset5MenuItem.Visible = false;
            ViewTileset6MenuItem.Visible = false;
            ViewTileset7MenuItem.Visible = false;
            ViewTileset8MenuItem.Visible = false;
            ViewTileset9MenuItem.Visible = false;

            for (int counter = 0; counter <= infoForAllTilesets.Count - 1; counter++)
            {
                // The "&" before each digit makes that digit the item's keyboard access key in
                // Windows Forms.
                switch (counter)
                {
                    case 0:
                        {
                            ViewTileset1MenuItem.Text = "&1. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset1MenuItem.Visible = true;
                            break;
                        }

                    case 1:
                        {
                            ViewTileset2MenuItem.Text = "&2. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset2MenuItem.Visible = true;
                            break;
                        }

                    case 2:
                        {
                            ViewTileset3MenuItem.Text = "&3. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset3MenuItem.Visible = true;
                            break;
                        }

                    case 3:
                        {
                            ViewTileset4MenuItem.Text = "&4. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset4MenuItem.Visible = true;
                            break;
                        }

                    case 4:
                        {
                            ViewTileset5MenuItem.Text = "&5. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset5MenuItem.Visible = true;
                            break;
                        }
                    case 5:
                        {
                            ViewTileset6MenuItem.Text = "&6. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset6MenuItem.Visible = true;
                            break;
                        }
                    case 6:
                        {
                            ViewTileset7MenuItem.Text = "&7. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset7MenuItem.Visible = true;
                            break;
                        }

                    case 7:
                        {
                            ViewTileset8MenuItem.Text = "&8. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset8MenuItem.Visible = true;
                            break;
                        }

                    case 8:
                        {
                            ViewTileset9MenuItem.Text = "&9. " + infoForAllTilesets[counter].DisplayName;
                            ViewTileset9MenuItem.Visible = true;
                            break;
                        }
                }
            }

            // The check mark is set on the selected tileset's item after all texts are filled in.
            CheckTheTilesetsMenuItem(_currentSettings.TilesetNumber);

            return infoForAllTilesets;
        }

        /// <summary>
        /// Rotates the selected cells 90 degrees clockwise and returns the changed copy of the
        /// array. Reading from _canvas.Array and writing only into result means no cell is
        /// overwritten before another cell has read it.
        /// </summary>
        private CellData[,] PerformA90DegreeRotation(SelectionBorder selectionBorder)
        {
            int scrolledStartingSelectionColumn;
            int scrolledStartingSelectionRow;
            int sourceColumn;
            CellData[,] result = Utility.DeepCopyAnArray(_canvas.Array, _canvas.NumberOfLayers);

            scrolledStartingSelectionColumn = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
            scrolledStartingSelectionRow = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;
            // sourceColumn starts one before the selection because it is increased at the top of
            // each pass of the row loop.
            sourceColumn = scrolledStartingSelectionColumn - 1;

            // Destination row r reads source column start + r, and destination column c reads
            // source row start + Height - 1 - c. For a 2 by 2 selection with a b on top and c d
            // below, the top row becomes c a and the bottom row d b.
            for (int row = scrolledStartingSelectionRow; row <= scrolledStartingSelectionRow + selectionBorder.CellRectangle.Height - 1; row++)
            {
                int sourceRow;
                sourceColumn += 1;

                // sourceRow is set one past the last selection row and reduced before each use, so
                // the first destination column reads the bottom row.
                sourceRow = scrolledStartingSelectionRow + selectionBorder.CellRectangle.Height;

                for (int column = scrolledStartingSelectionColumn; column <= scrolledStartingSelectionColumn + selectionBorder.CellRectangle.Width - 1; column++)
                {
                    sourceRow -= 1;

                    result[column, row].IsEmpty = true;

                    for (int layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
                    {
                        // Tile numbers are replaced by the StaticLists.Rotate90Degrees entry
                        // indexed by the source tile number; colour and pin move with the tile
                        // unchanged.
                        result[column, row].TileNumber[layer] = StaticLists.Rotate90Degrees[_canvas.Array[sourceColumn, sourceRow].TileNumber[layer]];
                        result[column, row].ColorNumber[layer] = _canvas.Array[sourceColumn, sourceRow].ColorNumber[layer];
                        result[column, row].IsPinned[layer] = _canvas.Array[sourceColumn, sourceRow].IsPinned[layer];

                        if (result[column, row].TileNumber[layer] > 0)
                        {
                            result[column, row].IsEmpty = false;
                        }
                    }

                    // Tucked corners turn with the cell: the source NW corner becomes NE, SW
                    // becomes NW, NE becomes SE and SE becomes SW.
                    result[column, row].NECornerIsTucked = _canvas.Array[sourceColumn, sourceRow].NWCornerIsTucked;
                    result[column, row].NWCornerIsTucked = _canvas.Array[sourceColumn, sourceRow].SWCornerIsTucked;
                    result[column, row].SECornerIsTucked = _canvas.Array[sourceColumn, sourceRow].NECornerIsTucked;
                    result[column, row].SWCornerIsTucked = _canvas.Array[sourceColumn, sourceRow].SECornerIsTucked;
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors the selection left to right and returns the changed copy. Columns are swapped in
        /// pairs from the outside in, then the middle column of an odd width is mirrored in place.
        /// </summary>
        private CellData[,] PerformALeftAndRightFlip(SelectionBorder selectionBorder)
        {
            int scrolledStartingSelectionColumn;
            int scrolledStartingSelectionRow;
            int destinationColumn;
            int centerColumn;
            int startingSingleColumn;
            CellData[,] result = Utility.DeepCopyAnArray(_canvas.Array, _canvas.NumberOfLayers);

            scrolledStartingSelectionColumn = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
            scrolledStartingSelectionRow = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;
            // Width / 2 is the number of column pairs. Width 5 gives 2, pairing offsets 0 with 4
            // and 1 with 3 and leaving offset 2 as the centre; width 1 gives 0, so only the centre
            // step runs.
            startingSingleColumn = selectionBorder.CellRectangle.Width / 2;

            if (startingSingleColumn > 0)
            {
                // destinationColumn starts at the right edge and steps left once per outer column,
                // so it always mirrors column.
                destinationColumn = scrolledStartingSelectionColumn + selectionBorder.CellRectangle.Width - 1;

                for (int column = scrolledStartingSelectionColumn; column <= scrolledStartingSelectionColumn + startingSingleColumn - 1; column++)
                {
                    for (int row = scrolledStartingSelectionRow; row <= scrolledStartingSelectionRow + selectionBorder.CellRectangle.Height - 1; row++)
                    {
                        result[column, row].IsEmpty = true;
                        result[destinationColumn, row].IsEmpty = true;

                        for (int layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
                        {
                            // Both cells of a pair are written from _canvas.Array, so the swap
                            // needs no temporary; tile numbers go through
                            // StaticLists.FlipHorizontal while colour and pin move unchanged.
                            result[column, row].TileNumber[layer] = StaticLists.FlipHorizontal[_canvas.Array[destinationColumn, row].TileNumber[layer]];
                            result[column, row].ColorNumber[layer] = _canvas.Array[destinationColumn, row].ColorNumber[layer];
                            result[column, row].IsPinned[layer] = _canvas.Array[destinationColumn, row].IsPinned[layer];

                            result[destinationColumn, row].TileNumber[layer] = StaticLists.FlipHorizontal[_canvas.Array[column, row].TileNumber[layer]];
                            result[destinationColumn, row].ColorNumber[layer] = _canvas.Array[column, row].ColorNumber[layer];
                            result[destinationColumn, row].IsPinned[layer] = _canvas.Array[column, row].IsPinned[layer];

                            if (result[column, row].TileNumber[layer] > 0)
                            {
                                result[column, row].IsEmpty = false;
                            }

                            if (result[destinationColumn, row].TileNumber[layer] > 0)
                            {
                                result[destinationColumn, row].IsEmpty = false;
                            }
                        }

                        // Mirroring left to right swaps east and west corners: NE takes NW, SE
                        // takes SW, and the reverse.
                        result[column, row].NECornerIsTucked = _canvas.Array[destinationColumn, row].NWCornerIsTucked;
                        result[column, row].NWCornerIsTucked = _canvas.Array[destinationColumn, row].NECornerIsTucked;
                        result[column, row].SECornerIsTucked = _canvas.Array[destinationColumn, row].SWCornerIsTucked;
                        result[column, row].SWCornerIsTucked = _canvas.Array[destinationColumn, row].SECornerIsTucked;
                        result[destinationColumn, row].NECornerIsTucked = _canvas.Array[column, row].NWCornerIsTucked;
                        result[destinationColumn, row].NWCornerIsTucked = _canvas.Array[column, row].NECornerIsTucked;
                        result[destinationColumn, row].SECornerIsTucked = _canvas.Array[column, row].SWCornerIsTucked;
                        result[destinationColumn, row].SWCornerIsTucked = _canvas.Array[column, row].SECornerIsTucked;
                    }

                    destinationColumn -= 1;
                }
            }

            // Only the tile shapes and tucked corners of the centre column change; its colours and
            // pins stay as copied, since the cell does not move.
            if (_canvas.GameBoardInstance.IsThisAnOddNumber(selectionBorder.CellRectangle.Width))
            {
                centerColumn = scrolledStartingSelectionColumn + startingSingleColumn;

                for (int row = scrolledStartingSelectionRow; row <= scrolledStartingSelectionRow + selectionBorder.CellRectangle.Height - 1; row++)
                {
                    result[centerColumn, row].IsEmpty = true;

                    for (int layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
                    {
                        result[centerColumn, row].TileNumber[layer] = StaticLists.FlipHorizontal[_canvas.Array[centerColumn, row].TileNumber[layer]];

                        if (result[centerColumn, row].TileNumber[layer] > 0)
                        {
                            result[centerColumn, row].IsEmpty = false;
                        }
                    }

                    result[centerColumn, row].NECornerIsTucked = _canvas.Array[centerColumn, row].NWCornerIsTucked;
                    result[centerColumn, row].NWCornerIsTucked = _canvas.Array[centerColumn, row].NECornerIsTucked;
                    result[centerColumn, row].SECornerIsTucked = _canvas.Array[centerColumn, row].SWCornerIsTucked;
                    result[centerColumn, row].SWCornerIsTucked = _canvas.Array[centerColumn, row].SECornerIsTucked;
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors the selection top to bottom and returns the changed copy, pairing rows from the
        /// outside in and mirroring the middle row of an odd height in place.
        /// </summary>
        private CellData[,] PerformATopAndBottomFlip(SelectionBorder selectionBorder)
        {
            int scrolledStartingSelectionColumn;
            int scrolledStartingSelectionRow;
            int destinationRow;
            int centerRow;
            int startingSingleRow;
            CellData[,] result = Utility.DeepCopyAnArray(_canvas.Array, _canvas.NumberOfLayers);

            scrolledStartingSelectionColumn = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
            scrolledStartingSelectionRow = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;
            // Height / 2 is the number of row pairs; height 4 pairs offsets 0 with 3 and 1 with 2
            // and has no centre row.
            startingSingleRow = selectionBorder.CellRectangle.Height / 2;

            if (startingSingleRow > 0)
            {
                int column;
                for (column = scrolledStartingSelectionColumn; column <= scrolledStartingSelectionColumn + selectionBorder.CellRectangle.Width - 1; column++)
                {
                    // destinationRow is reset to the bottom edge for each column, then moves up as
                    // row moves down.
                    destinationRow = scrolledStartingSelectionRow + selectionBorder.CellRectangle.Height - 1;

                    for (int row = scrolledStartingSelectionRow; row <= scrolledStartingSelectionRow + startingSingleRow - 1; row++)
                    {
                        result[column, row].IsEmpty = true;
                        result[column, destinationRow].IsEmpty = true;

                        for (int layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
                        {
                            // Tile numbers go through StaticLists.FlipVertical; colour and pin
                            // move with the tile unchanged.
                            result[column, row].TileNumber[layer] = StaticLists.FlipVertical[_canvas.Array[column, destinationRow].TileNumber[layer]];
                            result[column, row].ColorNumber[layer] = _canvas.Array[column, destinationRow].ColorNumber[layer];
                            result[column, row].IsPinned[layer] = _canvas.Array[column, destinationRow].IsPinned[layer];

                            result[column, destinationRow].TileNumber[layer] = StaticLists.FlipVertical[_canvas.Array[column, row].TileNumber[layer]];
                            result[column, destinationRow].ColorNumber[layer] = _canvas.Array[column, row].ColorNumber[layer];
                            result[column, destinationRow].IsPinned[layer] = _canvas.Array[column, row].IsPinned[layer];

                            if (result[column, row].TileNumber[layer] > 0)
                            {
                                result[column, row].IsEmpty = false;
                            }

                            if (result[column, destinationRow].TileNumber[layer] > 0)
                            {
                                result[column, destinationRow].IsEmpty = false;
                            }
                        }

                        // Mirroring top to bottom swaps north and south corners: NE takes SE, NW
                        // takes SW, and the reverse.
                        result[column, row].NECornerIsTucked = _canvas.Array[column, destinationRow].SECornerIsTucked;
                        result[column, row].NWCornerIsTucked = _canvas.Array[column, destinationRow].SWCornerIsTucked;
                        result[column, row].SECornerIsTucked = _canvas.Array[column, destinationRow].NECornerIsTucked;
                        result[column, row].SWCornerIsTucked = _canvas.Array[column, destinationRow].NWCornerIsTucked;
                        result[column, destinationRow].NECornerIsTucked = _canvas.Array[column, row].SECornerIsTucked;
                        result[column, destinationRow].NWCornerIsTucked = _canvas.Array[column, row].SWCornerIsTucked;
                        result[column, destinationRow].SECornerIsTucked = _canvas.Array[column, row].NECornerIsTucked;
                        result[column, destinationRow].SWCornerIsTucked = _canvas.Array[column, row].NWCornerIsTucked;

                        destinationRow -= 1;
                    }
                }
            }

            // For an odd height the centre row keeps its colours and pins; only its tiles and
            // tucked corners are mirrored.
            if (_canvas.GameBoardInstance.IsThisAnOddNumber(selectionBorder.CellRectangle.Height))
            {
                centerRow = scrolledStartingSelectionRow + startingSingleRow;

                for (int column = scrolledStartingSelectionColumn; column <= scrolledStartingSelectionColumn + selectionBorder.CellRectangle.Width - 1; column++)
                {
                    result[column, centerRow].IsEmpty = true;

                    for (int layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
                    {
                        result[column, centerRow].TileNumber[layer] = StaticLists.FlipVertical[_canvas.Array[column, centerRow].TileNumber[layer]];

                        if (result[column, centerRow].TileNumber[layer] > 0)
                        {
                            result[column, centerRow].IsEmpty = false;
                        }
                    }

                    result[column, centerRow].NECornerIsTucked = _canvas.Array[column, centerRow].SECornerIsTucked;
                    result[column, centerRow].NWCornerIsTucked = _canvas.Array[column, centerRow].SWCornerIsTucked;
                    result[column, centerRow].SECornerIsTucked = _canvas.Array[column, centerRow].NECornerIsTucked;
                    result[column, centerRow].SWCornerIsTucked = _canvas.Array[column, centerRow].NWCornerIsTucked;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets or clears pins directly in _canvas.Array, with no undo entry. With a visible
        /// selection it covers every selected cell; otherwise, when the individual ropes panel is
        /// visible, the work goes to ChangeEntireRopes; otherwise only one cell changes.
        /// </summary>
        private void PinALayer(SelectionBorder selectionBorder, int column, int row, int layer, bool isChecked)
        {
            int scrolledColumn;
            int scrolledRow;
            bool changeColors;
            bool isPinned;

            if (selectionBorder.IsVisible)
            {
                // Selection coordinates are visible cells, so the scroll values are added and 1
                // subtracted to reach array indices.
                scrolledColumn = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
                scrolledRow = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;

                for (int col = scrolledColumn; col <= scrolledColumn + selectionBorder.CellRectangle.Width - 1; col++)
                {
                    for (int row2 = scrolledRow; row2 <= scrolledRow + selectionBorder.CellRectangle.Height - 1; row2++)
                    {
                        // Layer -1 means every layer. Only layers holding a tile, a tile number
                        // above zero, are pinned or unpinned, so empty layers are left as they
                        // are.
                        if (layer == -1)
                        {
                            for (int lay = 0; lay <= _canvas.NumberOfLayers - 1; lay++)
                            {
                                if (_canvas.Array[col, row2].TileNumber[lay] > 0)
                                {
                                    _canvas.Array[col, row2].IsPinned[lay] = isChecked;
                                }
                            }
                        }
                        else
                        {
                            if (_canvas.Array[col, row2].TileNumber[layer] > 0)
                            {
                                _canvas.Array[col, row2].IsPinned[layer] = isChecked;
                            }
                        }
                    }
                }

                // The selection case ends here, so the column and row arguments are not used in
                // it.
                return;
            }

            if (IndividualRopesPanel.Visible)
            {
                // changeColors is passed as false to ChangeEntireRopes.
                changeColors = false;
                // The checked state is passed on as the isPinned argument.
                isPinned = isChecked;
                ChangeEntireRopes(changeColors, isPinned);
            }
            else
            {
                // Here column and row are used directly as array indices with no scroll offset,
                // and the pin is set even when the layer holds no tile.
                _canvas.Array[column, row].IsPinned[layer] = isChecked;
            }
        }

        /// <summary>
        /// Places the active tile at one array cell and layer, saving the state for undo first and
        /// then redrawing the visible tiles. A tile number of zero or less does nothing.
        /// </summary>
        private void PlaceATileOntoTheCanvas(int tileNumber, int column, int row, int layer)
        {

            if (tileNumber <= 0)
            {
                return;
            }

            // The tile number is stored in _activeTile before the pin check; the colour used is
            // whatever _activeTile already holds.
            _activeTile.TileNumber = tileNumber;

            // Before taking the time to push everything, make sure pinning is activated.
            // Overwrite and Pin are the only two operations that can be aborted at the last moment.
            if (LayersPanelOverwriteRadioButton.Checked && _canvas.Array[column, row].IsPinned[layer])
            {
                // On a pinned layer in Overwrite mode the displayed bitmap is replaced by a clone
                // of the screenshot bitmap, so later drawing on it leaves the screenshot intact,
                // and the canvas, cell border and layers are redrawn; nothing is changed and no
                // undo entry is pushed.
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                CanvasPanel.Refresh();
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                return;
            }

            // The debug indentation grows by two spaces for the calls below and is cut back by two
            // at the end when at least two are there.
            if (_flags.ShowDebugMessages) _debugIndentation += "  ";

            // The undo stacks are pushed before any change, in the same order as when a file is
            // inserted, with the cell position as "column-row".
            EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
            Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
            Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
            Utility.Push(column.ToString() + "-" + row.ToString(), ref StaticLists.UndoCellBorder, false);

            // Insert mode keeps an occupied layer's tile: layer is lowered by one and given by ref
            // to PushTheLayersDown, which may change it, and the returned array replaces
            // _canvas.Array.
            if (LayersPanelInsertRadioButton.Checked && _canvas.Array[column, row].TileNumber[layer] > 0)
            {
                layer -= 1;
                _canvas.Array = PushTheLayersDown(_canvas.Array, column, row, ref layer, _canvas.NumberOfLayers - 1);
            }

            // A layer of -1 or below after the push leaves nowhere for the tile, yet the undo
            // entry above and the redraw below still happen.
            if (layer > -1)
            {
                _canvas.Array[column, row].TileNumber[layer] = _activeTile.TileNumber;
                _canvas.Array[column, row].ColorNumber[layer] = _activeTile.ColorNumber;
                _canvas.Array[column, row].IsEmpty = false;
            }

            // Only the visible range of columns and rows is redrawn after the change.
            DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);
            ChangeTheToolboxIcon();
            // The drawing is marked modified before the title bar is refreshed, so the title
            // reflects the change.
            _flags.DrawingWasModified = true;
            UpdateTheTitleBar();

            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2) _debugIndentation = new string(' ', _debugIndentation.Length - 2);
        }
    }
}
