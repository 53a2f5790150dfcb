/*
 * Handles the keyboard and mouse actions on a layered tile grid: continuing a rope into the next
 * cell while drawing by bending, moving the highlighted cell, reordering, swapping and recoloring
 * the layers of a cell, cycling the toolbox and color choices, and backing out of a mode with
 * Escape. The methods share the `_canvas` grid, where each cell holds per-layer `TileNumber`,
 * `ColorNumber` and `IsPinned` arrays, along with `_activeTile`, `_flags` and `_selectionBorder`.
 * The layer moves and swaps push the cypher string, pinned list, tucked corners and cell position
 * onto the undo stacks before touching any cell, then redraw and mark the drawing modified. Cursor
 * moves repaint from a copy of `ScreenshotBitmap` and scroll the canvas when the cursor would
 * leave the visible area.
 */
namespace KnotMaker
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Works out where a bent rope leaves the active tile's cell and places the follow-on tile
        /// in the neighbouring cell. Zones 1 to 9 are laid out like a keypad around the cell (1
        /// top-left, 2 top, 3 top-right, 4 left, 6 right, 7 bottom-left, 8 bottom, 9 bottom-right).
        /// The neighbour's entry zone is always 10 minus the exit zone, which is the facing side of
        /// the new cell.
        /// </summary>
        private void FinishedBendingATile()
        {
            // A first zone of -1 means no bending stroke is in progress, so there is nothing to
            // continue.
            if (_canvas.DirectDrawFirstZone == -1)
            {
                return;
            }

            _flags.AllowABlackCircle = false;

            // The active tile's entry holds two zones, at fields 1 and 3. Whichever one the rope
            // did not enter by is the zone it leaves by.
            string[] bendingEntry = StaticLists.DrawByBendingTheRope[_activeTile.TileNumber].Split(',');
            int directDrawSecondZone;

            if (_canvas.DirectDrawFirstZone == Convert.ToInt32(bendingEntry[1]))
            {
                directDrawSecondZone = Convert.ToInt32(bendingEntry[3]);
            }
            else
            {
                directDrawSecondZone = Convert.ToInt32(bendingEntry[1]);
            }

            // Example: the current cell is (5,5) and the exit zone is 3. The next cell is (6,4),
            // and its entry zone becomes 7. A zone of 5 or any value outside the cases matches
            // nothing, so DirectDrawCell and DirectDrawFirstZone keep their old values.
            switch (directDrawSecondZone)
            {
                case 1:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn - 1, _canvas.CurrentArrayRow - 1, 1, 1);
                    _canvas.DirectDrawFirstZone = 9;
                    break;

                case 2:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow - 1, 1, 1);
                    _canvas.DirectDrawFirstZone = 8;
                    break;

                case 3:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn + 1, _canvas.CurrentArrayRow - 1, 1, 1);
                    _canvas.DirectDrawFirstZone = 7;
                    break;

                case 4:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn - 1, _canvas.CurrentArrayRow, 1, 1);
                    _canvas.DirectDrawFirstZone = 6;
                    break;

                case 6:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn + 1, _canvas.CurrentArrayRow, 1, 1);
                    _canvas.DirectDrawFirstZone = 4;
                    break;

                case 7:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn - 1, _canvas.CurrentArrayRow + 1, 1, 1);
                    _canvas.DirectDrawFirstZone = 3;
                    break;

                case 8:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow + 1, 1, 1);
                    _canvas.DirectDrawFirstZone = 2;
                    break;

                case 9:
                    _canvas.DirectDrawCell = new Rectangle(_canvas.CurrentArrayColumn + 1, _canvas.CurrentArrayRow + 1, 1, 1);
                    _canvas.DirectDrawFirstZone = 1;
                    break;
            }

            // This lookup uses the newly assigned entry zone as the index, so it must come after
            // the switch. Field 1 of that entry gives the tile number to place.
            bendingEntry = StaticLists.DrawByBendingTheRope[_canvas.DirectDrawFirstZone].Split(',');
            int tileNumber = Convert.ToInt32(bendingEntry[1]);

            // Array columns and rows are 1-based. The neighbour is used only if it lies within
            // 1..MaximumNumberOfColumns and 1..MaximumNumberOfRows. Off the grid, nothing is
            // placed, but the zone and cell set above stay changed.
            if (_canvas.DirectDrawCell.Left > 0 && _canvas.DirectDrawCell.Left < _canvas.MaximumNumberOfColumns + 1 && _canvas.DirectDrawCell.Top > 0 && _canvas.DirectDrawCell.Top < _canvas.MaximumNumberOfRows + 1)
            {
                _canvas.CurrentArrayColumn = _canvas.DirectDrawCell.Left;
                _canvas.CurrentArrayRow = _canvas.DirectDrawCell.Top;
                // The visible position is the array position minus the scrollbar offset, plus one.
                // Example: array column 12 with a HorizontalScrollBar value of 5 gives visible
                // column 8.
                _canvas.CurrentVisibleColumn = _canvas.DirectDrawCell.Left - this.HorizontalScrollBar.Value + 1;
                _canvas.CurrentVisibleRow = _canvas.DirectDrawCell.Top - this.VerticalScrollBar.Value + 1;

                // If the neighbour lies outside the visible window, the cursor is clamped to the
                // window edge and the canvas scrolls one step in that direction. The checks are
                // independent, so a diagonal move can scroll both horizontally and vertically.
                if (_canvas.CurrentVisibleColumn < 1)
                {
                    _canvas.CurrentVisibleColumn = 1;
                    ScrollTheCanvas("left", false);
                }

                if (_canvas.CurrentVisibleColumn > _canvas.GameBoardInstance.NumberOfColumns)
                {
                    _canvas.CurrentVisibleColumn = _canvas.GameBoardInstance.NumberOfColumns;
                    ScrollTheCanvas("right", false);
                }

                if (_canvas.CurrentVisibleRow < 1)
                {
                    _canvas.CurrentVisibleRow = 1;
                    ScrollTheCanvas("up", false);
                }

                if (_canvas.CurrentVisibleRow > _canvas.GameBoardInstance.NumberOfRows)
                {
                    _canvas.CurrentVisibleRow = _canvas.GameBoardInstance.NumberOfRows;
                    ScrollTheCanvas("down", false);
                }

                // This is the four-argument overload (tile, column, row, layer). It places the
                // tile on the same layer as the active tile.
                PlaceATileOntoTheCanvas(tileNumber, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, _activeTile.Layer);
            }
        }

        /// <summary>
        /// Looks for the first two occupied layers (tile number above 0) in the current cell. If
        /// the cell holds exactly two, they are swapped at once. Otherwise a flag is set so the
        /// user's next layer click supplies the second layer. Any whatToSwap other than "Layers" is
        /// treated as a color swap.
        /// </summary>
        private void InitializeSwapping(string whatToSwap)
        {
            int swapLayerFrom;
            int numberOfLayersFound = 0;
            swapLayerFrom = -1;
            int swapLayerTo = -1;

            // With three or more occupied layers, only the first two are recorded. The count still
            // rules out the immediate swap, so those two indices are not used.
            for (int loopTop = 0; loopTop <= _canvas.NumberOfLayers - 1; loopTop++)
            {
                if (_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber[loopTop] > 0)
                {
                    numberOfLayersFound++;
                    if (swapLayerFrom == -1)
                    {
                        swapLayerFrom = loopTop;
                    }
                    else if (swapLayerTo == -1)
                    {
                        swapLayerTo = loopTop;
                    }
                }
            }

            if (numberOfLayersFound == 2)
            {
                // There are 2 layers in the selected cell, so swap those 2 layers.

                if (whatToSwap == "Layers")
                {
                    ProcessTheUsersInput("Swap the layers", swapLayerFrom, swapLayerTo, true);
                }
                else
                {
                    ProcessTheUsersInput("Swap the colors", swapLayerFrom, swapLayerTo, true);
                }

                // Redraws the layer view for the cell, so the swapped order or colors show
                // straight away.
                DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
            }
            else
            {
                // The message boxes below instruct the user to click another layer to be swapped with the highlighted layer.

                if (whatToSwap == "Layers")
                {
                    // The flag keeps the request pending until the user clicks a second layer. A
                    // cell with zero or one occupied layer also lands here.
                    _flags.SwapLayersWasClicked = true;
                    MessageBox.Show("Click another layer to be swapped with the highlighted layer.", "Swap Layers");
                }
                else
                {
                    _flags.SwapColorsWasClicked = true;
                    MessageBox.Show("Click another layer to be swapped with the highlighted layer.", "Swap Colors");
                }
            }
        }

        /// <summary>
        /// Moves the highlighted cell one row down. The visible and array rows change together, so
        /// their difference always stays equal to the scroll offset. On the bottom visible row, the
        /// canvas scrolls down instead of the cursor moving. The Left, Right and Up variants below
        /// follow the same steps along their own axis and edge.
        /// </summary>
        private void MoveTheCellBorderDown()
        {
            // Clears the direct-draw state, so a cursor move does not continue a pending rope
            // stroke.
            InitializeTheDirectDrawValues();
            _flags.HighlightTheTopLayer = true;

            if (_canvas.CurrentVisibleRow < _canvas.GameBoardInstance.NumberOfRows)
            {
                _canvas.CurrentVisibleRow++;
                _canvas.CurrentArrayRow++;
                // Restoring the displayed image from a clone of the screenshot wipes the old cell
                // border. The screenshot itself stays unchanged as the base for the next move.
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                this.CanvasPanel.Refresh();
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);

                // The restored image also lacks the selection outline, so it is redrawn whenever a
                // selection is active.
                if (_selectionBorder.IsVisible)
                {
                    CopyABitmapToSelectionPanel();
                    DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
                }
            }
            else
            {
                ScrollTheCanvas("down", false);
            }
        }

        /// <summary>
        /// Same steps as moving down, but along the columns. The left edge is visible column 1.
        /// </summary>
        private void MoveTheCellBorderLeft()
        {
            InitializeTheDirectDrawValues();
            _flags.HighlightTheTopLayer = true;

            if (_canvas.CurrentVisibleColumn > 1)
            {
                _canvas.CurrentVisibleColumn--;
                _canvas.CurrentArrayColumn--;
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                this.CanvasPanel.Refresh();
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);

                if (_selectionBorder.IsVisible)
                {
                    CopyABitmapToSelectionPanel();
                    DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
                }
            }
            else
            {
                ScrollTheCanvas("left", false);
            }
        }

        /// <summary>
        /// Same steps again. The right edge is the board's NumberOfColumns visible columns.
        /// </summary>
        private void MoveTheCellBorderRight()
        {
            InitializeTheDirectDrawValues();
            _flags.HighlightTheTopLayer = true;

            if (_canvas.CurrentVisibleColumn < _canvas.GameBoardInstance.NumberOfColumns)
            {
                _canvas.CurrentVisibleColumn++;
                _canvas.CurrentArrayColumn++;
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                this.CanvasPanel.Refresh();
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);

                if (_selectionBorder.IsVisible)
                {
                    CopyABitmapToSelectionPanel();
                    DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
                }
            }
            else
            {
                ScrollTheCanvas("right", false);
            }
        }

        /// <summary>
        /// Same steps again. The top edge is visible row 1.
        /// </summary>
        private void MoveTheCellBorderUp()
        {
            InitializeTheDirectDrawValues();
            _flags.HighlightTheTopLayer = true;

            if (_canvas.CurrentVisibleRow > 1)
            {
                _canvas.CurrentVisibleRow--;
                _canvas.CurrentArrayRow--;
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                this.CanvasPanel.Refresh();
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);

                if (_selectionBorder.IsVisible)
                {
                    CopyABitmapToSelectionPanel();
                    DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
                }
            }
            else
            {
                ScrollTheCanvas("up", false);
            }
        }

        /// <summary>
        /// Moves a layer one step toward a higher layer index. The caller must pass the cell's
        /// current tile, color and pinned values for that layer, since these are written to the
        /// destination slot. If the layer is pinned, every pinned layer in the drawing moves down
        /// together, or only those inside the selection when one is shown. An unpinned layer
        /// instead jumps past pinned layers to the next unpinned one.
        /// </summary>
        private void MoveTheCurrentLayerDown(int column, int row, int layer, int tileNumber, int colorNumber, bool isPinned)
        {
            int swapLayer;
            int swapTileNumber;
            int swapColorNumber;
            bool swapIsPinned;
            string[] listOfPinned;
            string[] individualPinnedStrings;
            int pinnedColumn;
            int pinnedRow;
            int pinnedLayer;
            System.Collections.Generic.List<int> pinnedColumnList = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> pinnedLayerList = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> pinnedRowList = new System.Collections.Generic.List<int>();

            // The last layer has nowhere lower to go, so the call then does nothing at all, not
            // even an undo push.
            if (layer < _canvas.NumberOfLayers - 1)
            {
                if (_pinnedLayers != null && _pinnedLayers.Trim() != "")
                {
                    // _pinnedLayers is a space-separated list of "column-row-layer" entries. Each
                    // entry is split and parsed into three integers.
                    listOfPinned = _pinnedLayers.Trim().Split(' ');

                    for (int loopTop = 0; loopTop <= listOfPinned.GetLength(0) - 1; loopTop++)
                    {
                        individualPinnedStrings = listOfPinned[loopTop].Split('-');
                        pinnedColumn = Convert.ToInt32(individualPinnedStrings[0]);
                        pinnedRow = Convert.ToInt32(individualPinnedStrings[1]);
                        pinnedLayer = Convert.ToInt32(individualPinnedStrings[2]);

                        // With a selection shown, only entries inside its cell rectangle count.
                        // Example: a rectangle with Left 3 and Width 4 covers columns 3 to 6
                        // inclusive.
                        if (!_selectionBorder.IsVisible || (_selectionBorder.IsVisible && pinnedColumn >= _selectionBorder.CellRectangle.Left && pinnedColumn <= _selectionBorder.CellRectangle.Left + _selectionBorder.CellRectangle.Width - 1 && pinnedRow >= _selectionBorder.CellRectangle.Top && pinnedRow <= _selectionBorder.CellRectangle.Top + _selectionBorder.CellRectangle.Height - 1))
                        {
                            // If any pinned entry already sits on the last layer while the moved
                            // layer is pinned, the whole group cannot move. The method then
                            // returns before the undo push, leaving everything unchanged.
                            if (pinnedLayer == _canvas.NumberOfLayers - 1 && _canvas.Array[column, row].IsPinned[layer])
                            {
                                return;
                            }

                            pinnedColumnList.Add(pinnedColumn);
                            pinnedRowList.Add(pinnedRow);
                            pinnedLayerList.Add(pinnedLayer);
                        }
                    }
                }
                else if (_canvas.Array[column, row].IsPinned[layer])
                {
                    pinnedColumnList.Add(column);
                    pinnedRowList.Add(row);
                    pinnedLayerList.Add(layer);
                }

                // The undo snapshots are taken before any cell changes, so one undo restores the
                // whole move. Only the first push updates the Undo menu's enabled state.
                this.EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, this.EditUndoMenuItem.Enabled);
                Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
                Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
                string cellBorderUndoString = _canvas.CurrentArrayColumn.ToString() + "-" + _canvas.CurrentArrayRow.ToString();
                Utility.Push(cellBorderUndoString, ref StaticLists.UndoCellBorder, false);

                #region Processing pinned layers

                if (_canvas.Array[column, row].IsPinned[layer])
                {
                    // The layers are walked from the second-to-last down to 0, each swapped with
                    // the one above it. Going highest-first keeps a stack of pinned layers in
                    // order. Example: A on 1 and B on 2, both pinned, with C on 3. Swapping 2↔3
                    // and then 1↔2 gives C, A, B. Going lowest-first would give B, C, A instead.
                    for (int layersLoop = _canvas.NumberOfLayers - 2; layersLoop >= 0; layersLoop--)
                    {
                        for (int boardLoop = 0; boardLoop <= pinnedColumnList.Count - 1; boardLoop++)
                        {
                            if (layersLoop == pinnedLayerList[boardLoop])
                            {
                                pinnedColumn = pinnedColumnList[boardLoop];
                                pinnedRow = pinnedRowList[boardLoop];
                                pinnedLayer = pinnedLayerList[boardLoop];
                                swapTileNumber = _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer];
                                swapColorNumber = _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer];
                                swapIsPinned = _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer];
                                _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer] = _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer + 1];
                                _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer] = _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer + 1];
                                _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer] = _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer + 1];
                                _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer + 1] = swapTileNumber;
                                _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer + 1] = swapColorNumber;
                                _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer + 1] = swapIsPinned;
                            }
                        }
                    }

                    // The active layer follows the pinned layer it was on, one step down.
                    _activeTile.Layer++;
                    // The warning is shown only once per drawing. The flag records that it has
                    // already appeared.
                    if (!_flags.PinMessageHasBeenDisplayed)
                    {
                        if (_selectionBorder.IsVisible)
                        {
                            MessageBox.Show("ALL of the pinned tiles within the selection border will move down to a lower layer.  This might affect some rope crossings.\n\nCheck your drawing carefully.\n\n\nThis message will only appear once per drawing.", "Warning");
                        }
                        else
                        {
                            MessageBox.Show("ALL of the pinned tiles in the drawing will move down to a lower layer.  This might affect some rope crossings.\n\nCheck your drawing carefully.\n\n\nThis message will only appear once per drawing.", "Warning");
                        }

                        _flags.PinMessageHasBeenDisplayed = true;
                    }
                }
                else
                {
                    // If every layer below is pinned, swapLayer stays equal to layer. The exchange
                    // then changes nothing, but the undo entry and redraw still happen.
                    swapLayer = layer;

                    // Example: layer 0 moves, layer 1 is pinned and layer 2 is not. Layers 0 and 2
                    // exchange contents, and the pinned layer 1 stays in place.
                    for (int loopTop = layer + 1; loopTop <= _canvas.NumberOfLayers - 1; loopTop++)
                    {
                        if (!_canvas.Array[column, row].IsPinned[loopTop])
                        {
                            swapLayer = loopTop;
                            break;
                        }
                    }

                    _canvas.Array[column, row].TileNumber[layer] = _canvas.Array[column, row].TileNumber[swapLayer];
                    _canvas.Array[column, row].ColorNumber[layer] = _canvas.Array[column, row].ColorNumber[swapLayer];
                    _canvas.Array[column, row].IsPinned[layer] = _canvas.Array[column, row].IsPinned[swapLayer];
                    _canvas.Array[column, row].TileNumber[swapLayer] = tileNumber;
                    _canvas.Array[column, row].ColorNumber[swapLayer] = colorNumber;
                    _canvas.Array[column, row].IsPinned[swapLayer] = isPinned;
                    // The highlight follows the moved layer to its new index.
                    _activeTile.Layer = swapLayer;
                }

                #endregion Processing pinned layers

                // With a selection, the selected-area handler does the redraw. Otherwise all
                // visible tiles are redrawn and the title bar is updated to show the drawing as
                // modified.
                if (_selectionBorder.IsVisible)
                {
                    TheSelectedAreaHasBeenModified(_selectionBorder);
                }
                else
                {
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);
                    _flags.DrawingWasModified = true;
                    UpdateTheTitleBar();
                }
            }
        }

        /// <summary>
        /// Mirror of MoveTheCurrentLayerDown toward index 0. Pinned groups move to a lower index
        /// together, and an unpinned layer jumps past pinned ones to the nearest unpinned layer
        /// below its index.
        /// </summary>
        private void MoveTheCurrentLayerUp(int column, int row, int layer, int tileNumber, int colorNumber, bool isPinned)
        {
            int swapLayer;
            int swapTileNumber;
            int swapColorNumber;
            bool swapIsPinned;
            string[] listOfPinned;
            string[] individualPinnedStrings;
            int pinnedColumn;
            int pinnedRow;
            int pinnedLayer;

            System.Collections.Generic.List<int> pinnedColumnList = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> pinnedLayerList = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> pinnedRowList = new System.Collections.Generic.List<int>();

            // Layer 0 cannot move further up, so the call does nothing.
            if (layer > 0)
            {
                if (_pinnedLayers != null && _pinnedLayers.Trim() != "")
                {
                    listOfPinned = _pinnedLayers.Trim().Split(' ');

                    for (int loopTop = 0; loopTop <= listOfPinned.GetLength(0) - 1; loopTop++)
                    {
                        individualPinnedStrings = listOfPinned[loopTop].Split('-');
                        pinnedColumn = Convert.ToInt32(individualPinnedStrings[0]);
                        pinnedRow = Convert.ToInt32(individualPinnedStrings[1]);
                        pinnedLayer = Convert.ToInt32(individualPinnedStrings[2]);

                        if (!_selectionBorder.IsVisible || (_selectionBorder.IsVisible && pinnedColumn >= _selectionBorder.CellRectangle.Left && pinnedColumn <= _selectionBorder.CellRectangle.Left + _selectionBorder.CellRectangle.Width - 1 && pinnedRow >= _selectionBorder.CellRectangle.Top && pinnedRow <= _selectionBorder.CellRectangle.Top + _selectionBorder.CellRectangle.Height - 1))
                        {
                            // A pinned entry already at layer 0 blocks the group move when the
                            // moved layer is pinned. The method returns before any undo push or
                            // change.
                            if (pinnedLayer == 0 && _canvas.Array[column, row].IsPinned[layer])
                            {
                                return;
                            }

                            pinnedColumnList.Add(pinnedColumn);
                            pinnedRowList.Add(pinnedRow);
                            pinnedLayerList.Add(pinnedLayer);
                        }
                    }
                }
                else if (_canvas.Array[column, row].IsPinned[layer])
                {
                    pinnedColumnList.Add(column);
                    pinnedRowList.Add(row);
                    pinnedLayerList.Add(layer);
                }

                this.EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, this.EditUndoMenuItem.Enabled);
                Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
                Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
                string cellBorderUndoString = _canvas.CurrentArrayColumn.ToString() + "-" + _canvas.CurrentArrayRow.ToString();
                Utility.Push(cellBorderUndoString, ref StaticLists.UndoCellBorder, false);

                #region Processing pinned layers

                if (_canvas.Array[column, row].IsPinned[layer])
                {
                    // The layers are walked from 1 upward, each swapped with the one below. Going
                    // lowest-first here keeps stacked pinned layers in their order, just as the
                    // highest-first walk does when moving down.
                    for (int layersLoop = 1; layersLoop <= _canvas.NumberOfLayers - 1; layersLoop++)
                    {
                        for (int boardLoop = 0; boardLoop <= pinnedColumnList.Count - 1; boardLoop++)
                        {
                            if (layersLoop == pinnedLayerList[boardLoop])
                            {
                                pinnedColumn = pinnedColumnList[boardLoop];
                                pinnedRow = pinnedRowList[boardLoop];
                                pinnedLayer = pinnedLayerList[boardLoop];
                                swapTileNumber = _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer];
                                swapColorNumber = _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer];
                                swapIsPinned = _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer];
                                _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer] = _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer - 1];
                                _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer] = _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer - 1];
                                _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer] = _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer - 1];
                                _canvas.Array[pinnedColumn, pinnedRow].TileNumber[pinnedLayer - 1] = swapTileNumber;
                                _canvas.Array[pinnedColumn, pinnedRow].ColorNumber[pinnedLayer - 1] = swapColorNumber;
                                _canvas.Array[pinnedColumn, pinnedRow].IsPinned[pinnedLayer - 1] = swapIsPinned;
                            }
                        }
                    }

                    // The active layer index drops by one, following the pinned layer.
                    _activeTile.Layer--;
                    if (!_flags.PinMessageHasBeenDisplayed)
                    {
                        if (_selectionBorder.IsVisible)
                        {
                            MessageBox.Show("ALL of the pinned tiles within the selection border will move up to a higher layer.  This might affect some rope crossings.\n\nCheck your drawing carefully.\n\n\nThis message will only appear once per drawing.", "Warning");
                        }
                        else
                        {
                            MessageBox.Show("ALL of the pinned tiles in the drawing will move up to a higher layer.  This might affect some rope crossings.\n\nCheck your drawing carefully.\n\n\nThis message will only appear once per drawing.", "Warning");
                        }

                        _flags.PinMessageHasBeenDisplayed = true;
                    }
                }
                else
                {
                    // If no unpinned layer exists at a lower index, swapLayer stays equal to
                    // layer. The swap then leaves the cell unchanged.
                    swapLayer = layer;

                    for (int loopTop = layer - 1; loopTop >= 0; loopTop--)
                    {
                        if (!_canvas.Array[column, row].IsPinned[loopTop])
                        {
                            swapLayer = loopTop;
                            break;
                        }
                    }

                    _canvas.Array[column, row].TileNumber[layer] = _canvas.Array[column, row].TileNumber[swapLayer];
                    _canvas.Array[column, row].ColorNumber[layer] = _canvas.Array[column, row].ColorNumber[swapLayer];
                    _canvas.Array[column, row].IsPinned[layer] = _canvas.Array[column, row].IsPinned[swapLayer];
                    _canvas.Array[column, row].TileNumber[swapLayer] = tileNumber;
                    _canvas.Array[column, row].ColorNumber[swapLayer] = colorNumber;
                    _canvas.Array[column, row].IsPinned[swapLayer] = isPinned;
                    _activeTile.Layer = swapLayer;
                }

                #endregion Processing pinned layers

                if (_selectionBorder.IsVisible)
                {
                    TheSelectedAreaHasBeenModified(_selectionBorder);
                }
                else
                {
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);
                    _flags.DrawingWasModified = true;
                    UpdateTheTitleBar();
                }
            }
        }

        /// <summary>
        /// The five-argument overload handles a click on a canvas cell and does nothing while a
        /// selection is shown. With the layer inspector as the active panel, or the individual
        /// ropes panel open, a click only moves the highlight. Otherwise the checked drawing mode
        /// decides how the tile is placed.
        /// </summary>
        private void PlaceATileOntoTheCanvas(int column, int row, int layer, int mouseX, int mouseY)
        {
            if (!_selectionBorder.IsVisible)
            {
                if (_activeTile.PanelControl == LayerInspectorPanel || IndividualRopesPanel.Visible)
                {
                    _flags.HighlightTheTopLayer = true;
                    // This path uses the form's current cell, not the column and row arguments. It
                    // only refreshes the border and the layer view.
                    _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                    CanvasPanel.Refresh();
                    DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                    DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                }
                else
                {
                    if (DirectDrawRadioButton.Checked)
                    {
                        // Direct draw and bending both receive the mouse position, which they need
                        // to find the zone of the cell that was clicked.
                        DirectDraw(column, row, mouseX, mouseY, 0);
                    }
                    else if (DrawByBendingRadioButton.Checked)
                    {
                        DrawByBendingTheRope(column, row, mouseX, mouseY, true);
                    }
                    else
                    {
                        // Plain placement puts the active tile on the given layer through the
                        // four-argument overload.
                        PlaceATileOntoTheCanvas(_activeTile.TileNumber, column, row, layer);
                    }
                }
            }
        }

        /// <summary>
        /// Steps the toolbox forward in a fixed ring: tail end, standing part, straight, wide
        /// curve, right-angle curve, sharp curve, pole, custom, and back to tail end. The custom
        /// slot is skipped while its panel is disabled. A panel name not in the ring leaves the
        /// selection as it is, but still passes it to ProcessAnIconClick.
        /// </summary>
        private void SelectTheNextToolboxIcon()
        {
            switch (_activeTile.PanelControl.Name)
            {
                case "TailEndPanel":
                    _activeTile.PanelControl = StandingPartPanel;
                    break;

                case "StandingPartPanel":
                    _activeTile.PanelControl = StraightPanel;
                    break;

                case "StraightPanel":
                    _activeTile.PanelControl = WideCurvePanel;
                    break;

                case "WideCurvePanel":
                    _activeTile.PanelControl = RightAngleCurvePanel;
                    break;

                case "RightAngleCurvePanel":
                    _activeTile.PanelControl = SharpCurvePanel;
                    break;

                case "SharpCurvePanel":
                    _activeTile.PanelControl = PolePanel;
                    break;

                case "PolePanel":
                    if (CustomPanel.Enabled)
                    {
                        _activeTile.PanelControl = CustomPanel;
                    }
                    else
                    {
                        _activeTile.PanelControl = TailEndPanel;
                    }
                    break;

                case "CustomPanel":
                    _activeTile.PanelControl = TailEndPanel;
                    break;
            }

            ProcessAnIconClick(_activeTile.PanelControl);
        }

        /// <summary>
        /// Steps the toolbox backward through the same ring. From tail end it goes to custom if
        /// that panel is enabled, or else to pole.
        /// </summary>
        private void SelectThePreviousToolboxIcon()
        {
            switch (_activeTile.PanelControl.Name)
            {
                case "TailEndPanel":
                    if (CustomPanel.Enabled)
                    {
                        _activeTile.PanelControl = CustomPanel;
                    }
                    else
                    {
                        _activeTile.PanelControl = PolePanel;
                    }
                    break;

                case "StandingPartPanel":
                    _activeTile.PanelControl = TailEndPanel;
                    break;

                case "StraightPanel":
                    _activeTile.PanelControl = StandingPartPanel;
                    break;

                case "WideCurvePanel":
                    _activeTile.PanelControl = StraightPanel;
                    break;

                case "RightAngleCurvePanel":
                    _activeTile.PanelControl = WideCurvePanel;
                    break;

                case "SharpCurvePanel":
                    _activeTile.PanelControl = RightAngleCurvePanel;
                    break;

                case "PolePanel":
                    _activeTile.PanelControl = SharpCurvePanel;
                    break;

                case "CustomPanel":
                    _activeTile.PanelControl = PolePanel;
                    break;
            }

            ProcessAnIconClick(_activeTile.PanelControl);
        }

        /// <summary>
        /// mouseX and mouseY carry two layer indices here, not screen coordinates. Only the
        /// ColorNumber values are exchanged, so the tiles and their pinned state stay on their
        /// layers. Nothing happens while the swap-colors button is disabled.
        /// </summary>
        private void SwapTheColors(int column, int row, int mouseX, int mouseY)
        {
            if (this.LayersPanelSwapColorsButton.Enabled)
            {
                int swapLayerFrom = mouseX;
                int swapLayerTo = mouseY;

                // A value of -1 means a layer has not been chosen yet. Both layers must be set
                // before anything changes.
                if (swapLayerFrom > -1 && swapLayerTo > -1)
                {
                    this.EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, this.EditUndoMenuItem.Enabled);
                    Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
                    Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
                    string cellBorderUndoString = _canvas.CurrentArrayColumn.ToString() + "-" + _canvas.CurrentArrayRow.ToString();
                    Utility.Push(cellBorderUndoString, ref StaticLists.UndoCellBorder, false);
                    int colorSwap = _canvas.Array[column, row].ColorNumber[swapLayerFrom];
                    _canvas.Array[column, row].ColorNumber[swapLayerFrom] = _canvas.Array[column, row].ColorNumber[swapLayerTo];
                    _canvas.Array[column, row].ColorNumber[swapLayerTo] = colorSwap;
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);
                    _flags.DrawingWasModified = true;
                    UpdateTheTitleBar();
                }
            }
        }

        /// <summary>
        /// Like SwapTheColors, the two integers are layer indices. Here the tile, color and pinned
        /// state of both layers are exchanged as a whole, and there is no check of a button's
        /// enabled state.
        /// </summary>
        private void SwapTheLayers(int column, int row, int mouseX, int mouseY)
        {
            int swapLayerFrom = mouseX;
            int swapLayerTo = mouseY;

            if (swapLayerFrom > -1 && swapLayerTo > -1)
            {
                this.EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, this.EditUndoMenuItem.Enabled);
                Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
                Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
                string cellBorderUndoString = _canvas.CurrentArrayColumn.ToString() + "-" + _canvas.CurrentArrayRow.ToString();
                Utility.Push(cellBorderUndoString, ref StaticLists.UndoCellBorder, false);
                int tileSwap = _canvas.Array[column, row].TileNumber[swapLayerFrom];
                int colorSwap = _canvas.Array[column, row].ColorNumber[swapLayerFrom];
                bool isPinnedSwap = _canvas.Array[column, row].IsPinned[swapLayerFrom];
                _canvas.Array[column, row].TileNumber[swapLayerFrom] = _canvas.Array[column, row].TileNumber[swapLayerTo];
                _canvas.Array[column, row].ColorNumber[swapLayerFrom] = _canvas.Array[column, row].ColorNumber[swapLayerTo];
                _canvas.Array[column, row].IsPinned[swapLayerFrom] = _canvas.Array[column, row].IsPinned[swapLayerTo];
                _canvas.Array[column, row].TileNumber[swapLayerTo] = tileSwap;
                _canvas.Array[column, row].ColorNumber[swapLayerTo] = colorSwap;
                _canvas.Array[column, row].IsPinned[swapLayerTo] = isPinnedSwap;
                DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);
                _flags.DrawingWasModified = true;
                UpdateTheTitleBar();
            }
        }

        /// <summary>
        /// Advances the color choice to the next radio button, wrapping to Color1.
        /// </summary>
        private void TheColorRadioButtons()
        {
            int buttonNumber;

            // Convert the RadioButtons to Case numbers with the following.

            if (this.Color1RadioButton.Checked == true)
            {
                // buttonNumber is the 1-based position of the button after the checked one.
                // Example: with Color2 checked, buttonNumber is 3.
                buttonNumber = 2;
            }
            else if (this.Color2RadioButton.Checked == true)
            {
                buttonNumber = 3;
            }
            else if (this.Color3RadioButton.Checked == true)
            {
                buttonNumber = 4;
            }
            else if (this.Color4RadioButton.Checked == true)
            {
                buttonNumber = 5;
            }
            else
            {
                // This branch is reached when Color5 is checked or no button is checked. Both
                // cases wrap to Color1.
                buttonNumber = 6;
            }

            switch (buttonNumber)
            {
                case 2:
                    // A hidden next button ends the cycle early. Example: with Color3 checked and
                    // Color4 hidden, the choice goes back to Color1 and Color5 is never reached.
                    if (this.Color2RadioButton.Visible == true)
                    {
                        this.Color2RadioButton.Checked = true;
                    }
                    else
                    {
                        this.Color1RadioButton.Checked = true;
                    }
                    break;

                case 3:
                    if (this.Color3RadioButton.Visible == true)
                    {
                        this.Color3RadioButton.Checked = true;
                    }
                    else
                    {
                        this.Color1RadioButton.Checked = true;
                    }
                    break;

                case 4:
                    if (this.Color4RadioButton.Visible == true)
                    {
                        this.Color4RadioButton.Checked = true;
                    }
                    else
                    {
                        this.Color1RadioButton.Checked = true;
                    }
                    break;

                case 5:
                    if (this.Color5RadioButton.Visible == true)
                    {
                        this.Color5RadioButton.Checked = true;
                    }
                    else
                    {
                        this.Color1RadioButton.Checked = true;
                    }
                    break;

                case 6:
                    this.Color1RadioButton.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Escape backs out of one mode per press, in a fixed order: the selection, then the
        /// running animation, then a pending direct-draw stroke, then the individual ropes panel.
        /// Only the first matching case runs.
        /// </summary>
        private void TheEscapeFunction()
        {
            if (_selectionBorder.IsVisible)
            {
                RemoveTheSelectionBorder();
                // Removing the selection border leaves the cell border to be redrawn by hand.
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
            }
            else if (this.EasterEggPanel.Visible)
            {
                StopTheEasterEggAnimation();
                UpdateTheTitleBar();
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
            }
            else if (_canvas.DirectDrawFirstZone > -1)
            {
                // A first zone above -1 marks a stroke in progress. Resetting it and restoring the
                // screenshot copy erases any partial drawing.
                InitializeTheDirectDrawValues();
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                CanvasPanel.Refresh();
                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
            }
            else if (IndividualRopesPanel.Visible)
            {
                // IgnoreEscape swallows exactly one press. That press clears the flag, and the
                // next Escape closes the panel.
                if (_flags.IgnoreEscape)
                {
                    _flags.IgnoreEscape = false;
                }
                else
                {
                    CloseTheIndividualRopesPanel(true);
                }
            }
        }
    }
}
