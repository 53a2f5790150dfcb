/*
 * Builds and repaints the knot drawing on the main form. CreateANewCanvas sizes the game board,
 * its three bitmaps and the scrollbars for a fresh canvas. DisplayTheTiles then paints cell tiles
 * into the off-screen HiddenBitmap, clones it into DisplayedBitmap and ScreenshotBitmap, refreshes
 * the canvas panel and calls DrawTheLayers to fill the layer inspector for the current cell.
 * Scroll positions link array cells to screen cells throughout: an array column minus
 * HorizontalScrollBar.Value gives the zero-based screen cell. Four of the methods add two spaces
 * to _debugIndentation on entry when debug messages are on and remove them before leaving, so the
 * indent grows one level for each such call in progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm : Form
    {
        #region Private Methods

        /// <summary>
        /// Rebuilds the board for a new canvas. It draws the board bitmap, sizes CanvasPanel from
        /// it, copies it into the hidden and screenshot bitmaps, resets the visible range to the
        /// whole board, resets both scrollbars to 1, and then realigns the current array cell with
        /// the visible cell. The flag decides whether PositionTheFormControls also resizes the
        /// layers scroll panel.
        /// </summary>
        private void CreateANewCanvas(bool changeTheLayersScrollPanelHeight)
        {
            if (_flags.ShowDebugMessages)
            {
                _debugIndentation += "  ";
            }

            bool drawSelectionBorder;
            Color customGridLineColor;
            int maximumColumns, maximumRows;

            // it appears we need to do PositionTheFormControls before deciding which branch
            // should handle the grid lines.
            //
            // otherwise we get garbage on the canvas.

            // UPDATE 2014-06-06:  That was not the solution after all. Keep an eye on it.
            
            var isANewCanvas = true;
            // This runs before anything below reads CanvasPanel.Width and CanvasPanel.Height for
            // the first board drawing.
            PositionTheFormControls(isANewCanvas, changeTheLayersScrollPanelHeight);

            // When grid lines are hidden they are still drawn, but in the canvas background color,
            // so they blend in. DrawTheSelectionBorder makes the same swap for a pen in the grid
            // line color.
            if (ViewShowGridLinesMenuItem.Checked)
            {
                customGridLineColor = _currentSettings.CanvasGridLineColor;
            }
            else
            {
                customGridLineColor = _currentSettings.CanvasBackgroundColor;
            }

            drawSelectionBorder = false;

            // draw the game board onto the DisplayedBitmap

            _canvas.DisplayedBitmap = _canvas.GameBoardInstance.DrawAGameBoard(0, 0, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight, CanvasPanel.Width, CanvasPanel.Height, _currentSettings.CanvasBackgroundColor, _currentSettings.CanvasBackgroundColor, customGridLineColor, drawSelectionBorder);

            //  2010-08-28: refreshed the handling of bitmaps

            if (_canvas.GameBoardInstance.NumberOfColumns > _canvas.MaximumNumberOfColumns || _canvas.GameBoardInstance.NumberOfRows > _canvas.MaximumNumberOfRows)
            {
                // create a new game board at the max game board size setting

                maximumColumns = Math.Min(_canvas.GameBoardInstance.NumberOfColumns, _canvas.MaximumNumberOfColumns);
                // The board is clamped to the configured maximum in each direction. For example, a
                // 150 x 40 board with a 100 x 100 maximum is redrawn at 100 x 40. This overload
                // takes the column and row counts before the colors and the cell size after them,
                // instead of the panel's pixel size.
                maximumRows = Math.Min(_canvas.GameBoardInstance.NumberOfRows, _canvas.MaximumNumberOfRows);

                _canvas.DisplayedBitmap = _canvas.GameBoardInstance.DrawAGameBoard(
                    0, 0,
                    maximumColumns,
                    maximumRows,
                    _currentSettings.CanvasBackgroundColor,
                    _currentSettings.CanvasBackgroundColor,
                    customGridLineColor,
                    _canvas.CellWidthAndHeight,
                    _canvas.CellWidthAndHeight,
                    drawSelectionBorder);
            }

            // The panel is sized from the board after drawing, so it matches whichever board was
            // drawn last, clamped or not.
            CanvasPanel.Width = _canvas.GameBoardInstance.BoardWidthInPixels;
            CanvasPanel.Height = _canvas.GameBoardInstance.BoardHeightInPixels;

            // HiddenBitmap and ScreenshotBitmap are separate bitmap objects made from
            // DisplayedBitmap. Tiles painted later onto HiddenBitmap reach the screen only when
            // DisplayTheTiles clones it back into DisplayedBitmap.
            _canvas.HiddenBitmap = new Bitmap(_canvas.DisplayedBitmap);
            _canvas.ScreenshotBitmap = (Bitmap)_canvas.DisplayedBitmap.Clone();

            //  2015-05-20: DisplayTheCanvas is now partly included here.  This is what fixed
            //      the weirdness on a new canvas.

            _canvas.FirstVisibleColumn = 1;
            // The visible range now covers the whole board, from cell 1 up to the board's own
            // column and row counts.
            _canvas.FirstVisibleRow = 1;
            _canvas.LastVisibleColumn = _canvas.GameBoardInstance.NumberOfColumns;
            _canvas.LastVisibleRow = _canvas.GameBoardInstance.NumberOfRows;

            // if the cell is not visible after the shrink it wide move, 
            // move the cell back over onto the wider board.

            if (_canvas.CurrentVisibleColumn > _canvas.LastVisibleColumn || _canvas.CurrentVisibleRow > _canvas.LastVisibleRow)
            {
                // A current cell outside the new board moves to the top-left cell. Visible and
                // array positions are reset together so they keep pointing at the same cell.
                _canvas.CurrentVisibleColumn = 1;
                _canvas.CurrentVisibleRow = 1;
                _canvas.CurrentArrayColumn = 1;
                _canvas.CurrentArrayRow = 1;
            }

            // set the scrollbars

            _flags.IgnoreScrollBars = true;

            // These assignments happen while _flags.IgnoreScrollBars is true. It is set back to
            // false only after both bars are fully set up.
            HorizontalScrollBar.SmallChange = 1;
            HorizontalScrollBar.LargeChange = 10;
            // Value goes to 1 before Minimum and Maximum are set, so each bar starts collapsed to
            // the single position 1.
            HorizontalScrollBar.Value = 1;
            HorizontalScrollBar.Minimum = 1;
            HorizontalScrollBar.Maximum = 1;

            if (_canvas.GameBoardInstance.NumberOfColumns < _canvas.MaximumNumberOfColumns)
            {
                // A WinForms scrollbar can be dragged only as far as Maximum - LargeChange + 1.
                // With a maximum of 100 columns and a 40-column board, Maximum is 10 + 60 = 70, so
                // Value can reach 61, which shows columns 61 to 100. When the board is at the
                // maximum width, Maximum stays 1 and the bar cannot move.
                HorizontalScrollBar.Maximum = 10 + (_canvas.MaximumNumberOfColumns - _canvas.GameBoardInstance.NumberOfColumns);
            }

            VerticalScrollBar.SmallChange = 1;
            VerticalScrollBar.LargeChange = 10;
            VerticalScrollBar.Value = 1;
            VerticalScrollBar.Minimum = 1;
            VerticalScrollBar.Maximum = 1;

            if (_canvas.GameBoardInstance.NumberOfRows < _canvas.MaximumNumberOfRows)
            {
                // Same rule for rows: the largest reachable Value puts the board's last visible
                // row on MaximumNumberOfRows.
                VerticalScrollBar.Maximum = 10 + (_canvas.MaximumNumberOfRows - _canvas.GameBoardInstance.NumberOfRows);
            }

            _flags.IgnoreScrollBars = false;

            // With both bars back at 1, the array cell is the visible cell again.
            _canvas.CurrentArrayColumn = _canvas.CurrentVisibleColumn;
            _canvas.CurrentArrayRow = _canvas.CurrentVisibleRow;

            // The direct draw was showing a CurrentTileIndex of 0,
            // but not updating ActiveTileLabel, which was still showing the None tile.
            // 2010-09-23: added this above the _activeTile.Index = 0 line.

            InitializeTheDirectDrawValues();

            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2)
            {
                // The indent is shortened by two only when at least two long, so it never goes
                // negative.
                _debugIndentation = new string(' ', _debugIndentation.Length - 2);
            }
        }

        /// <summary>
        /// Convenience overload that passes false for checkForInvalidTiles, so the custom-tile
        /// message box is never shown from this path.
        /// </summary>
        private void DisplayTheTiles(int startingColumn, int endingColumn, int startingRow, int endingRow, bool adjustForVisibleCells, bool buildTheCypherString)
        {
            // added 2011-04-12
            var checkForInvalidTiles = false;

            DisplayTheTiles(startingColumn, endingColumn, startingRow, endingRow, adjustForVisibleCells, buildTheCypherString, checkForInvalidTiles);
        }

        /// <summary>
        /// Repaints the tiles of a cell range into HiddenBitmap in two passes. First it draws
        /// full-cell tiles, and in every cell it records those cells in a marker string. Then it
        /// draws the remaining layers of each non-empty cell from the bottom layer up, skipping
        /// layers hidden under a full-cell tile. Afterwards it numbers the visible ropes, publishes
        /// the bitmap, redraws the cell border and layer inspector, and can rebuild the cypher
        /// string.
        /// </summary>
        private void DisplayTheTiles(int startingColumn, int endingColumn, int startingRow, int endingRow, bool adjustForVisibleCells, bool buildTheCypherString, bool checkForInvalidTiles)
        {
            int bottomRow;
            int rightColumn;

            int column;
            int row;

            int layer;
            int startingLayer;
            int newX;
            int newY;

            int tileWidthAndHeight;
            int halfTileWidth;

            int myTileNumber;
            int colorNumber;

            Point topLeftPixel;

            bool usedACustomTile;

            string fullCell;
            string replacementTile;

            // just in case

            if (_canvas.Array == null || _canvas.Array[1, 1] == null)
            {
                // Both early returns happen before _debugIndentation grows, so the indent stays
                // balanced on these paths.
                return;
            }

            // defensive measure: if the range is invalid, exit the method.

            if (startingColumn > _canvas.MaximumNumberOfColumns ||
                startingRow > _canvas.MaximumNumberOfRows ||
                endingColumn < 1 ||
                endingRow < 1)
            {
                // The range is rejected only when it lies wholly past the maximum or before cell
                // 1. An endingColumn or endingRow beyond the maximum is not trimmed here.
                return;
            }

            if (_flags.ShowDebugMessages)
            {
                _debugIndentation += "  ";
            }

            // set the external loop boundaries so that it will work as intended for both 
            // new drawings and updates.

            if (adjustForVisibleCells)
            {
                // The arguments are screen-relative, so they are turned into array positions. For
                // example, startingColumn 1 with HorizontalScrollBar.Value 4 becomes array column
                // 4. With Value 1, the two kinds of position are equal.
                column = startingColumn + HorizontalScrollBar.Value - 1;
                row = startingRow + VerticalScrollBar.Value - 1;
                rightColumn = endingColumn + HorizontalScrollBar.Value - 1;
                bottomRow = endingRow + VerticalScrollBar.Value - 1;
            }
            else
            {
                column = startingColumn;
                row = startingRow;
                rightColumn = endingColumn;
                bottomRow = endingRow;
            }

            // 0.63: took out the adjustForVisibleCells on this DrawAnEmptyGrid call
            _canvas.HiddenBitmap = DrawAnEmptyGrid(1, _canvas.GameBoardInstance.NumberOfColumns, 1, _canvas.GameBoardInstance.NumberOfRows, _canvas.HiddenBitmap);

            // Draw the tiles
            // topLeftPixel = Starting Tile

            tileWidthAndHeight = _canvas.TileWidthAndHeight + 2 * _canvas.TransparentBorderSize;
            // A tile is drawn larger than its cell by a transparent border on each side. For
            // example, a 40-pixel tile with a 5-pixel border gives 50 here and 25 for the half
            // width.
            halfTileWidth = tileWidthAndHeight / 2;

            // Holds one "*row,column*" marker for each cell drawn in the first pass. The second
            // pass searches it to find cells that contain a full-cell tile.
            fullCell = "";

            // make a list of the full cell tiles first so 
            // that the other tiles get drawn around them.
            // UPDATE 2011-04-12: added usedACustomTile functionality

            usedACustomTile = false;

            // First pass: full-cell tiles go down first so that the other tiles of neighbouring
            // cells can be painted over their edges in the second pass.
            for (var currentRow = row; currentRow <= bottomRow; currentRow++)
            {
                for (var currentColumn = column; currentColumn <= rightColumn; currentColumn++)
                {
                    if (!_canvas.Array[currentColumn, currentRow].IsEmpty)
                    {
                        for (layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
                        {
                            myTileNumber = _canvas.Array[currentColumn, currentRow].TileNumber[layer];
                            // Tile numbers are compared as strings, because StaticLists.FullCell
                            // is searched with the number's ToString().
                            if (StaticLists.FullCell.Contains(myTileNumber.ToString()))
                            {
                                // Row 3, column 12 adds "*3,12*". The asterisks on both sides keep
                                // a lookup for "*3,1*" from matching "*3,12*".
                                fullCell = fullCell + "*" + currentRow + "," + currentColumn + "*";
                                // This converts the array position to a zero-based screen cell.
                                // Column 5 with scroll value 3 gives screen cell 2.
                                newX = currentColumn - HorizontalScrollBar.Value;
                                newY = currentRow - VerticalScrollBar.Value;
                                topLeftPixel = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(newX, newY, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
                                // Moving the corner up and left by the border width centres the
                                // enlarged tile on its cell.
                                int x = topLeftPixel.X - _canvas.TransparentBorderSize;
                                int y = topLeftPixel.Y - _canvas.TransparentBorderSize;

                                // UPDATE 2011-04-12: added replacementTile as last parameter

                                if (!DrawATileOntoTheHiddenBitmap(currentColumn, currentRow, myTileNumber, _canvas.Array[currentColumn, currentRow].ColorNumber[layer], layer, replacementTile = "", x, y, tileWidthAndHeight, halfTileWidth, FindTheFirstUsedLayer(currentColumn, currentRow)))
                                {
                                    // A false result leaves the layer loop for this cell without
                                    // setting usedACustomTile.
                                    break;
                                }

                                // only triggered by a tile that wasn't recognized
                                usedACustomTile = true;

                                // Both outcomes break out of the loop. So only one full-cell tile
                                // per cell is drawn in this pass: the one on the lowest-numbered
                                // layer that holds one.
                                break;
                            }
                        }
                    }
                }
            }

            // Now draw the rest of the tiles

            for (var currentRow = row; currentRow <= bottomRow; currentRow++)
            {
                // Second pass: the same range is walked again, and every layer that is not a
                // full-cell tile is drawn.
                for (var currentColumn = column; currentColumn <= rightColumn; currentColumn++)
                {
                    if (!_canvas.Array[currentColumn, currentRow].IsEmpty)
                    {
                        newX = currentColumn - HorizontalScrollBar.Value;
                        newY = currentRow - VerticalScrollBar.Value;

                        topLeftPixel = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(newX, newY, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);

                        int x = topLeftPixel.X - _canvas.TransparentBorderSize;
                        int y = topLeftPixel.Y - _canvas.TransparentBorderSize;

                        // layers beneath a full cell tile are not drawn
                        startingLayer = _canvas.NumberOfLayers - 1;
                        // This lookup matches only cells marked in the first pass. Other cells
                        // start from the highest layer index.
                        if (fullCell.Contains("*" + currentRow + "," + currentColumn + "*"))
                        {
                            for (var fullCellLayer = 0; fullCellLayer <= _canvas.NumberOfLayers - 1; fullCellLayer++)
                            {
                                if (StaticLists.FullCell.Contains(_canvas.Array[currentColumn, currentRow].TileNumber[fullCellLayer].ToString()))
                                {
                                    // The search stops at the lowest-numbered full-cell layer, the
                                    // same one the first pass drew. For example, with 15 layers
                                    // and a full-cell tile on layer 4, layers 5 to 14 are skipped
                                    // and layers 3 to 0 are drawn over it.
                                    startingLayer = fullCellLayer;
                                    break;
                                }
                            }
                        }

                        // start at the bottom tile
                        for (layer = startingLayer; layer >= 0; layer--)
                        {
                            // The loop counts down, so layer 0 is painted last and ends up on top.
                            myTileNumber = _canvas.Array[currentColumn, currentRow].TileNumber[layer];

                            // UPDATE 2011-04-12: added replacementTile as last parameter

                            if (!StaticLists.FullCell.Contains(myTileNumber.ToString()))
                            {
                                // Unlike the first pass, a false result does not stop the loop;
                                // every remaining layer of the cell is still attempted.
                                if (DrawATileOntoTheHiddenBitmap(currentColumn, currentRow, myTileNumber, _canvas.Array[currentColumn, currentRow].ColorNumber[layer], layer, replacementTile = "", x, y, tileWidthAndHeight, halfTileWidth, FindTheFirstUsedLayer(currentColumn, currentRow)))
                                {
                                    usedACustomTile = true;
                                }
                            }
                        }

                        // the corners need to be tucked after the cell is drawn so they overwrite
                        // possible full cell tiles.
                        // (i.e., couldn't use "if not a full cell" in the layers loop.

                        TuckTheCorners(currentColumn, currentRow, tileWidthAndHeight, halfTileWidth, newX, newY);
                    }
                }
            }

            // now draw the individual ropes and numbers (only seen in the animation panel)

            if (IndividualRopesPanel.Visible)
            {
                // Each visible rope gets a label on the cell of its first element, drawn after all
                // tiles so it sits above them.
                var ropeIndex = 0;
                for (var i = 0; i <= _individualRopes.VisibleRopes.Count - 1; i++)
                {
                    ropeIndex = _individualRopes.VisibleRopes[i];
                    // The cell comes from element 0 of the rope, and column and row are
                    // overwritten here. The range loops above have already finished, so this does
                    // not affect them.
                    column = IndividualRopesHandler.AllOfTheIndividualRopes[ropeIndex][0].Column;
                    row = IndividualRopesHandler.AllOfTheIndividualRopes[ropeIndex][0].Row;
                    newX = column - HorizontalScrollBar.Value;
                    newY = row - VerticalScrollBar.Value;
                    topLeftPixel = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(newX, newY, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);

                    // Unlike the tile passes, this position is not shifted by the transparent
                    // border.
                    int x = topLeftPixel.X;
                    int y = topLeftPixel.Y;

                    // The rope label passes ropeIndex + 1 where the tile loops pass the layer, and
                    // the text "show the number" where they pass an empty replacement. The
                    // assignments inside the argument list also overwrite the local variables
                    // myTileNumber, colorNumber and layer.
                    DrawATileOntoTheHiddenBitmap(column, row, myTileNumber = 1, colorNumber = 0, ropeIndex + 1, "show the number", x, y, tileWidthAndHeight, halfTileWidth, layer = 0);
                }
            }

            // Two separate clones are made, so drawing later onto DisplayedBitmap leaves
            // HiddenBitmap and ScreenshotBitmap unchanged.
            _canvas.ScreenshotBitmap = (Bitmap)_canvas.HiddenBitmap.Clone();
            _canvas.DisplayedBitmap = (Bitmap)_canvas.HiddenBitmap.Clone();

            // draw it on the canvasPanel

            CanvasPanel.Refresh();

            // draw the cell border

            // the selection border will hide the cell border so don't bother showing it.
            if (!SelectionPanel.Visible)
            {
                // The cell border is drawn after Refresh, at the current visible cell.
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
            }

            // draw the layers
            DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);

            // if there was a custom tile used, display a message to that effect.

            if (checkForInvalidTiles == true && usedACustomTile)
            {
                // The message appears only when the caller asked for the check and at least one
                // draw call in either pass returned true.
                MessageBox.Show("Note:  This drawing was made using a tileset which contains Custom tiles.\n\nThe Custom tiles won't be displayed using the current tileset.", "KnotMaker");
            }

            if (buildTheCypherString)
            {
                // The cypher string is built last, after all drawing and the inspector update are
                // done.
                BuildTheCypherString();
            }
            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2)
            {
                _debugIndentation = new string(' ', _debugIndentation.Length - 2);
            }
        }

        /// <summary>
        /// Fills the fifteen layer panels with the tiles of one cell. It then sets the layer
        /// buttons, pin checkboxes and tucked-corner checkboxes from that cell's data. The array
        /// indexes used here are taken as they are, so callers pass array positions, not screen
        /// positions.
        /// </summary>
        private void DrawTheLayers(int column, int row)
        {
            if (_flags.ShowDebugMessages)
            {
                _debugIndentation += "  ";
            }

            // 2011-01-02:  Tile image files
            //      the .Image = operation doesn't work for bitmaps stored in memory like these.
            // 
            // To get around this issue, we will draw the appropriate tile onto each layer 
            // each time the user choses a different cell.
            //

            try
            {
                // Panel n shows layer n - 1, so the fifteen panels cover layers 0 to 14.
                Bitmap layer1 = DrawALayerIcon(Layer1Panel, column, row, 0);
                Bitmap layer2 = DrawALayerIcon(Layer2Panel, column, row, 1);
                Bitmap layer3 = DrawALayerIcon(Layer3Panel, column, row, 2);
                Bitmap layer4 = DrawALayerIcon(Layer4Panel, column, row, 3);
                Bitmap layer5 = DrawALayerIcon(Layer5Panel, column, row, 4);
                Bitmap layer6 = DrawALayerIcon(Layer6Panel, column, row, 5);
                Bitmap layer7 = DrawALayerIcon(Layer7Panel, column, row, 6);
                Bitmap layer8 = DrawALayerIcon(Layer8Panel, column, row, 7);
                Bitmap layer9 = DrawALayerIcon(Layer9Panel, column, row, 8);
                Bitmap layer10 = DrawALayerIcon(Layer10Panel, column, row, 9);
                Bitmap layer11 = DrawALayerIcon(Layer11Panel, column, row, 10);
                Bitmap layer12 = DrawALayerIcon(Layer12Panel, column, row, 11);
                Bitmap layer13 = DrawALayerIcon(Layer13Panel, column, row, 12);
                Bitmap layer14 = DrawALayerIcon(Layer14Panel, column, row, 13);
                Bitmap layer15 = DrawALayerIcon(Layer15Panel, column, row, 14);

                // Drawing through CreateGraphics goes straight onto the panel surface and is not
                // kept by the panel. The panel's next repaint clears it.
                using (var gr = Layer1Panel.CreateGraphics())
                {
                    gr.DrawImage(layer1, 0, 0, layer1.Width, layer1.Height);
                }
                
                using (var gr = Layer2Panel.CreateGraphics())
                {
                    gr.DrawImage(layer2, 0, 0, layer2.Width, layer2.Height);
                }

                using (var gr = Layer3Panel.CreateGraphics())
                {
                    gr.DrawImage(layer3, 0, 0, layer3.Width, layer3.Height);
                }
                
                using (var gr = Layer4Panel.CreateGraphics())
                {
                    gr.DrawImage(layer4, 0, 0, layer4.Width, layer4.Height);
                }
                
                using (var gr = Layer5Panel.CreateGraphics())
                {
                    gr.DrawImage(layer5, 0, 0, layer5.Width, layer5.Height);
                }
                
                using (var gr = Layer6Panel.CreateGraphics())
                {
                    gr.DrawImage(layer6, 0, 0, layer6.Width, layer6.Height);
                }
                
                using (var gr = Layer7Panel.CreateGraphics())
                {
                    gr.DrawImage(layer7, 0, 0, layer7.Width, layer7.Height);
                }
                
                using (var gr = Layer8Panel.CreateGraphics())
                {
                    gr.DrawImage(layer8, 0, 0, layer8.Width, layer8.Height); 
                }
                
                using (var gr = Layer9Panel.CreateGraphics())
                {
                    gr.DrawImage(layer9, 0, 0, layer9.Width, layer9.Height);
                }
                
                using (var gr = Layer10Panel.CreateGraphics())
                {
                    gr.DrawImage(layer10, 0, 0, layer10.Width, layer10.Height); 
                }
                
                using (var gr = Layer11Panel.CreateGraphics())
                {
                    gr.DrawImage(layer11, 0, 0, layer11.Width, layer11.Height);
                }
                
                using (var gr = Layer12Panel.CreateGraphics())
                {
                    gr.DrawImage(layer12, 0, 0, layer12.Width, layer12.Height);
                }
                
                using (var gr = Layer13Panel.CreateGraphics())
                {
                    gr.DrawImage(layer13, 0, 0, layer13.Width, layer13.Height);
                }
                
                using (var gr = Layer14Panel.CreateGraphics())
                {
                    gr.DrawImage(layer14, 0, 0, layer14.Width, layer14.Height);
                }
                
                using (var gr = Layer15Panel.CreateGraphics())
                {
                    gr.DrawImage(layer15, 0, 0, layer15.Width, layer15.Height);
                }
                
                // DrawTheBlackAndGrayCircles is called only after all fifteen icons have been
                // painted.
                DrawTheBlackAndGrayCircles();

                // There was a bug where it was possible to remove the bottom layers tile
                // but still have the dark grey circle in that area.
                // To fix this, buttons which modify/remove layers are set to disabled if the selected layer is empty.
                if (_canvas.Array[column, row].TileNumber[_activeTile.Layer] == 0)
                {
                    // All four buttons are disabled when the active layer of this cell holds no
                    // tile (tile number 0).
                    LayersPanelUpButton.Enabled = false;
                    LayersPanelDownButton.Enabled = false;
                    LayersPanelDeleteButton.Enabled = false;
                    LayersPanelUseButton.Enabled = false;
                }
                else
                {
                    // Up and Down are always enabled for a non-empty layer. Delete and Use are
                    // enabled only when no selection border is shown, and Use also needs tile
                    // drawing mode. In the other cases those buttons keep whatever state they had
                    // before.
                    LayersPanelUpButton.Enabled = true;
                    LayersPanelDownButton.Enabled = true;
                    if (!_selectionBorder.IsVisible)
                    {
                        LayersPanelDeleteButton.Enabled = true;
                        if (DrawWithTilesRadioButton.Checked == true)
                        {
                            LayersPanelUseButton.Enabled = true;
                        }
                    }
                }

                // but the swap Layers and Colors...

                if (!_selectionBorder.IsVisible)
                {
                    // These buttons are only ever enabled here. While a selection border is
                    // visible, they keep their earlier state.
                    LayersPanelSwapLayersButton.Enabled = true;
                    LayersPanelSwapColorsButton.Enabled = true;
                }

                // Set the checked state without initiating an Index_Changed event.

                _flags.IgnoreCheckedChanged = true;

                // Pin boxes 1 to 15 copy IsPinned for layers 0 to 14. IgnoreCheckedChanged is true
                // while the checkboxes change.
                LayersPanelPin1CheckBox.Checked = _canvas.Array[column, row].IsPinned[0];
                LayersPanelPin2CheckBox.Checked = _canvas.Array[column, row].IsPinned[1];
                LayersPanelPin3CheckBox.Checked = _canvas.Array[column, row].IsPinned[2];
                LayersPanelPin4CheckBox.Checked = _canvas.Array[column, row].IsPinned[3];
                LayersPanelPin5CheckBox.Checked = _canvas.Array[column, row].IsPinned[4];

                LayersPanelPin6CheckBox.Checked = _canvas.Array[column, row].IsPinned[5];
                LayersPanelPin7CheckBox.Checked = _canvas.Array[column, row].IsPinned[6];
                LayersPanelPin8CheckBox.Checked = _canvas.Array[column, row].IsPinned[7];
                LayersPanelPin9CheckBox.Checked = _canvas.Array[column, row].IsPinned[8];
                LayersPanelPin10CheckBox.Checked = _canvas.Array[column, row].IsPinned[9];

                LayersPanelPin11CheckBox.Checked = _canvas.Array[column, row].IsPinned[10];
                LayersPanelPin12CheckBox.Checked = _canvas.Array[column, row].IsPinned[11];
                LayersPanelPin13CheckBox.Checked = _canvas.Array[column, row].IsPinned[12];
                LayersPanelPin14CheckBox.Checked = _canvas.Array[column, row].IsPinned[13];
                LayersPanelPin15CheckBox.Checked = _canvas.Array[column, row].IsPinned[14];

                // The corner boxes are copied without checking the layer's tile, so they stay
                // usable over empty layers.
                TuckedNECheckBox.Checked = _canvas.Array[column, row].NECornerIsTucked;
                TuckedNWCheckBox.Checked = _canvas.Array[column, row].NWCornerIsTucked;
                TuckedSECheckBox.Checked = _canvas.Array[column, row].SECornerIsTucked;
                TuckedSWCheckBox.Checked = _canvas.Array[column, row].SWCornerIsTucked;

                // Only layers with something in it can be pinned,
                //      except for the corners which can be tucked over a None layer to make the
                //      job of interlacing within a cell easier.

                LayersPanelPin1CheckBox.Enabled = true;
                // Enabled is reset to true first, so a box disabled for a previous cell becomes
                // usable again. Then an empty layer forces its box unchecked and disabled.
                if (_canvas.Array[column, row].TileNumber[0] == 0)
                {
                    LayersPanelPin1CheckBox.Checked = false;
                    LayersPanelPin1CheckBox.Enabled = false;
                }
                
                LayersPanelPin2CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[1] == 0)
                {
                    LayersPanelPin2CheckBox.Checked = false;
                    LayersPanelPin2CheckBox.Enabled = false;
                }
                
                LayersPanelPin3CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[2] == 0)
                {
                    LayersPanelPin3CheckBox.Checked = false;
                    LayersPanelPin3CheckBox.Enabled = false;
                }

                LayersPanelPin4CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[3] == 0)
                {
                    LayersPanelPin4CheckBox.Checked = false;
                    LayersPanelPin4CheckBox.Enabled = false;
                }
                
                LayersPanelPin5CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[4] == 0)
                {
                    LayersPanelPin5CheckBox.Checked = false;
                    LayersPanelPin5CheckBox.Enabled = false;
                }
                
                LayersPanelPin6CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[5] == 0)
                {
                    LayersPanelPin6CheckBox.Checked = false;
                    LayersPanelPin6CheckBox.Enabled = false;
                }
                
                LayersPanelPin7CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[6] == 0)
                {
                    LayersPanelPin7CheckBox.Checked = false;
                    LayersPanelPin7CheckBox.Enabled = false;
                }
                
                LayersPanelPin8CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[7] == 0)
                {
                    LayersPanelPin8CheckBox.Checked = false;
                    LayersPanelPin8CheckBox.Enabled = false;
                }
                
                LayersPanelPin9CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[8] == 0)
                {
                    LayersPanelPin9CheckBox.Checked = false;
                    LayersPanelPin9CheckBox.Enabled = false;
                }
                
                LayersPanelPin10CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[9] == 0)
                {
                    LayersPanelPin10CheckBox.Checked = false;
                    LayersPanelPin10CheckBox.Enabled = false;
                }
                
                LayersPanelPin11CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[10] == 0)
                {
                    LayersPanelPin11CheckBox.Checked = false;
                    LayersPanelPin11CheckBox.Enabled = false;
                }
                
                LayersPanelPin12CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[11] == 0)
                {
                    LayersPanelPin12CheckBox.Checked = false;
                    LayersPanelPin12CheckBox.Enabled = false;
                }
                
                LayersPanelPin13CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[12] == 0)
                {
                    LayersPanelPin13CheckBox.Checked = false;
                    LayersPanelPin13CheckBox.Enabled = false;
                }
                
                LayersPanelPin14CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[13] == 0)
                {
                    LayersPanelPin14CheckBox.Checked = false;
                    LayersPanelPin14CheckBox.Enabled = false;
                }
                
                LayersPanelPin15CheckBox.Enabled = true;
                if (_canvas.Array[column, row].TileNumber[14] == 0)
                {
                    LayersPanelPin15CheckBox.Checked = false;
                    LayersPanelPin15CheckBox.Enabled = false;
                }

                // Cleared only after all checkbox states are final.
                _flags.IgnoreCheckedChanged = false;
            }
            catch (Exception ex)
            {
                // A failure anywhere in the drawing or control updates is reported in a message
                // box, and the method then carries on.
                MessageBox.Show("An error occurred while drawing the layers:\n\n" + ex.Message, "Error");
            }

            // set these back to their default value
            _flags.SwapColorsWasClicked = false;
            // Both swap flags are cleared even if the try block failed.
            _flags.SwapLayersWasClicked = false;

            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2)
            {
                _debugIndentation = new string(' ', _debugIndentation.Length - 2);
            }
        }

        /// <summary>
        /// Draws a one-pixel rectangle around the pixel area of the given selection border.
        /// </summary>
        private void DrawTheSelectionBorder(SelectionBorder selectionBorder, Color penColor)
        {
            Color modifiedPenColor;
            int penWidth;

            Rectangle selectionRectangle = GetThePixelDimensionsOfTheSelectionBorder(selectionBorder);

            // This mirrors the grid color choice in CreateANewCanvas. When grid lines are hidden,
            // a border requested in the grid line color is drawn in the background color instead.
            if (!ViewShowGridLinesMenuItem.Checked && penColor == _currentSettings.CanvasGridLineColor)
            {
                modifiedPenColor = _currentSettings.CanvasBackgroundColor;
            }
            else
            {
                modifiedPenColor = penColor;
            }

            int defaultPenWidth = 1;
            penWidth = defaultPenWidth;

            // penWidth always equals defaultPenWidth, which is 1.
            DrawARectangle(modifiedPenColor, selectionRectangle, penWidth);
        }

        /// <summary>
        /// Paints the nine toolbox panels with icons from DrawAToolboxIcon. It does nothing while
        /// the form is still loading.
        /// </summary>
        private void DrawTheToolboxIcons()
        {
            // This return happens before _debugIndentation grows, so the indent stays balanced.
            if (_flags.StillLoadingTheForm)
            {
                // if the form has't been initialized, do nothing.
                return;
            }
            
            if (_flags.ShowDebugMessages)
            {
                _debugIndentation += "  ";
            }

            Bitmap tailEndIcon = DrawAToolboxIcon(TailEndPanel);
            Bitmap standingPartIcon = DrawAToolboxIcon(StandingPartPanel);
            Bitmap straightIcon = DrawAToolboxIcon(StraightPanel);
            Bitmap wideCurveIcon = DrawAToolboxIcon(WideCurvePanel);
            Bitmap rightAngleCurveIcon = DrawAToolboxIcon(RightAngleCurvePanel);
            Bitmap sharpCurveIcon = DrawAToolboxIcon(SharpCurvePanel);
            Bitmap poleIcon = DrawAToolboxIcon(PolePanel);
            Bitmap customIcon = DrawAToolboxIcon(CustomPanel);
            Bitmap layerInspectorIcon = DrawAToolboxIcon(LayerInspectorPanel);

            const int destX = 0;
            const int destY = 0;

            using (var gr = TailEndPanel.CreateGraphics())
            {
                // The tail end and standing part icons are drawn at the bitmap's own size.
                gr.DrawImage(tailEndIcon, destX, destY, tailEndIcon.Width, tailEndIcon.Height);
            }

            using (var gr = StandingPartPanel.CreateGraphics())
            {
                gr.DrawImage(standingPartIcon, destX, destY, standingPartIcon.Width, standingPartIcon.Height);
            }
            using (var gr = StraightPanel.CreateGraphics())
            {
                // From here on, each icon is stretched or shrunk to fill its whole panel.
                gr.DrawImage(straightIcon, destX, destY, StraightPanel.Width, StraightPanel.Height);
            }
            using (var gr = WideCurvePanel.CreateGraphics())
            {
                gr.DrawImage(wideCurveIcon, destX, destY, WideCurvePanel.Width, WideCurvePanel.Height);
            }
            using (var gr = RightAngleCurvePanel.CreateGraphics())
            {
                gr.DrawImage(rightAngleCurveIcon, destX, destY, RightAngleCurvePanel.Width, RightAngleCurvePanel.Height);
            }
            using (var gr = SharpCurvePanel.CreateGraphics())
            {
                gr.DrawImage(sharpCurveIcon, destX, destY, SharpCurvePanel.Width, SharpCurvePanel.Height);
            }
            using (var gr = PolePanel.CreateGraphics())
            {
                gr.DrawImage(poleIcon, destX, destY, PolePanel.Width, PolePanel.Height);
            }
            using (var gr = CustomPanel.CreateGraphics())
            {
                gr.DrawImage(customIcon, destX, destY, CustomPanel.Width, CustomPanel.Height);
            }
            using (var gr = LayerInspectorPanel.CreateGraphics())
            {
                gr.DrawImage(layerInspectorIcon, destX, destY, LayerInspectorPanel.Width, LayerInspectorPanel.Height);
            }
            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2)
            {
                _debugIndentation = new string(' ', _debugIndentation.Length - 2);
            }
        }

        /// <summary>
        /// Switches the form into animation mode. It builds the individual ropes from the canvas,
        /// swaps the toolbox for the animation panel, and disables editing menus and the canvas. It
        /// then selects the used area, marks all ropes visible and starts the animation from the
        /// beginning. If no tail end tiles exist, it stops early after a message.
        /// </summary>
        private void InitializeTheAnimationPanel()
        {
            // added 2016-03-05
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // The current cypher string, pinned layers and tucked corners are handed to the
            // handler before the ropes are built from the array.
            IndividualRopesHandler.OriginalCypherString = _cypherString;
            IndividualRopesHandler.OriginalPinnedLayers = _pinnedLayers;
            IndividualRopesHandler.OriginalTuckedCorners = _tuckedCorners;

            IndividualRopesHandler.BuildTheIndividualRopes(_canvas.Array, _canvas.NumberOfLayers);

            // leave if there are no tail ends 
            if (IndividualRopesHandler.AllOfTheIndividualRopes == null)
            {
                // A null rope list means no tail end was found. The wait cursor is reset here
                // because the normal reset further down is skipped.
                MessageBox.Show("Error:  No Tail End tiles were found.", "KnotMaker");
                Cursor.Current = Cursors.Default;
                return;
            }

            // prepare the drawing board for a direct draw
            DrawWithTilesRadioButton.Checked = true;

            // Visibility of the layers panel, the drawing options panel and the cell border is
            // recorded before they are hidden below.
            _flags.LayersPanelVisible = LayersPanel.Visible;
            _flags.DrawingOptionsPanelVisible = DrawingOptionsPanel.Visible;
            _flags.CellBorderVisible = ViewShowCellBorderMenuItem.Checked;

            // The animation panel takes the toolbox's place on screen.
            AnimationPanel.Left = ToolboxPanel.Left;
            AnimationPanel.Top = ToolboxPanel.Top;

            // make the animation panel visible and make some of the other panels invisible.

            ToolboxPanel.Visible = false;
            LayersPanel.Visible = false;
            DrawingOptionsPanel.Visible = false;
            ViewShowCellBorderMenuItem.Checked = false;
            AnimationPanel.Visible = true;
            // Disabling the canvas stops mouse editing of the drawing while the animation panel is
            // shown.
            CanvasPanel.Enabled = false;

            EditMenu.Enabled = false;
            ViewMenu.Enabled = false;
            ToolsMenu.Enabled = false;
            HelpMenu.Enabled = false;

            // File items that would replace or extend the drawing, including all nine recent-file
            // entries, are disabled.
            FileNewMenuItem.Enabled = false;
            FileOpenMenuItem.Enabled = false;
            FileInsertMenuItem.Enabled = false;
            FileMru1MenuItem.Enabled = false;
            FileMru2MenuItem.Enabled = false;
            FileMru3MenuItem.Enabled = false;
            FileMru4MenuItem.Enabled = false;
            FileMru5MenuItem.Enabled = false;
            FileMru6MenuItem.Enabled = false;
            FileMru7MenuItem.Enabled = false;
            FileMru8MenuItem.Enabled = false;
            FileMru9MenuItem.Enabled = false;

            AnimationSaveAllPicturesCheckbox.Checked = false;

            // set the first and last rope indexes
            _individualRopes.NextRopeIndex = _individualRopes.HighestRopeIndex;

            // 0.58: highlight the active cell border during animation
            Rectangle usedArea = Utility.FindTheVisibleUsedArea(_canvas.Array, _canvas.NumberOfLayers, _canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, HorizontalScrollBar.Value, VerticalScrollBar.Value);

            // The selection border is set to the used area inside the visible cells, found from
            // the current scroll values.
            _selectionBorder.CellRectangle = new Rectangle(usedArea.Left, usedArea.Top, usedArea.Width, usedArea.Height);

            //  Make all ropes visable by default
            //  The user can change them if the user so chooses
            EditMCDAllTilesMenuItem.Checked = true;

            // All rope checkboxes are selected, and GetTheVisibleRopeIndexes then turns that
            // selection into the visible rope list.
            SelectTheIndividualRopesCheckboxes(true);

            ShowAllPolesCheckBox.Checked = true;

            // show all the ropes by default
            GetTheVisibleRopeIndexes();

            AnimationFromTheBeginningCheckBox.Checked = true;

            // The cursor goes back to default before the animation starts.
            Cursor.Current = System.Windows.Forms.Cursors.Default;

            // 1/26/2006: added this in case the user was starting in Direct Draw mode.
            AnimateTheIndividualRopes(AnimationPlayButton);
        }

        /// <summary>
        /// Shifts the unpinned tiles below highestLayer down by one unpinned slot. It works in
        /// place on the given array and returns that same array. Pinned layers are passed over and
        /// keep their tile. On return, highestLayer holds the first unpinned layer found, or -1 if
        /// there was none. Example: highestLayer 2 and lowestLayer 6, with layer 4 pinned, layer 3
        /// = A, layer 5 = B and layer 6 empty. The scan collects [3, 5, 6]. Layer 6 takes B, layer
        /// 5 takes A, layer 3 still holds A, and highestLayer becomes 3.
        /// </summary>
        private CellData[,] PushTheLayersDown(CellData[,] array, int column, int row, ref int highestLayer, int lowestLayer)
        {
            // this method is called by DeleteTheSelection
            // it is needed because if the tile is pinned, it must remain in the old layer.

            List<int> list = new List<int>();

            // find the non-pinned layers to push down

            for (var layer = highestLayer + 1; layer <= lowestLayer; layer++)
            {
                // stop at the first empty unpinned layer
                if (!array[column, row].IsPinned[layer])
                {
                    // The empty unpinned layer is added before the break, so it becomes the last
                    // slot and receives the tile shifted into it.
                    list.Add(layer);
                    if (array[column, row].TileNumber[layer] == 0)
                    {
                        break;
                    }
                }
            }

            // for some reason, it didn't happen - i.e., the cell shouldn't have been updated.

            if (list.Count == 0)
            {
                // No unpinned layer lies in the range. This includes the case where highestLayer +
                // 1 is already past lowestLayer.
                highestLayer = -1;
            }

            else if (list.Count == 1)
            {
                // With a single slot there is nothing to shift. highestLayer simply moves to that
                // slot.
                highestLayer = list[0];
            }

            else
            {
                // push down elements of the list so that the last unpinned element
                // gets set to zero - i.e. we end up deleting a tile.

                for (var i = list.Count - 1; i >= 1; i--)
                {
                    // The copy runs from the bottom slot upward, so each value is read before it
                    // is overwritten. The first slot keeps its value, which now also appears in
                    // the second slot.
                    array[column, row].TileNumber[list[i]] = array[column, row].TileNumber[list[i - 1]];
                    array[column, row].ColorNumber[list[i]] = array[column, row].ColorNumber[list[i - 1]];
                    array[column, row].IsPinned[list[i]] = array[column, row].IsPinned[list[i - 1]];
                }

                // highestLayer now points at the first unpinned slot. Its tile is left as it was,
                // so the caller can overwrite it.
                highestLayer = list[0];
            }

            return array;
        }

        /// <summary>
        /// Sets all nine direct draw buttons back to the drawing options panel font color from
        /// IniData.
        /// </summary>
        private void ResetTheDirectDrawButtonColors()
        {
            DirectDrawNWButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawNButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawNEButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawWButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawCenterButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawEButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawSWButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawSButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
            DirectDrawSEButton.ForeColor = IniData.DrawingOptionsPanelFontColor;
        }

        #endregion
    }
}
