/*
 * Handles the main form's View menu, the canvas mouse and drag-and-drop events, the toolbox and
 * the layer buttons, turning each into changes to the form's shared state (_canvas, _mouse,
 * _selectionBorder, _currentSettings and IniData) followed by a redraw. The canvas mouse handlers
 * work as one sequence: MouseDown records the pressed cell as the anchor, MouseMove draws a
 * rubber-band selection each time the pointer enters a new cell, and MouseUp either turns that
 * selection into the floating SelectionPanel or sends a modifier-prefixed click name such as
 * "Ctrl+LeftClick" to ProcessTheUsersInput. Menu choices are saved into IniData before the visible
 * tiles are redrawn, so later reads see the new setting. A Ctrl+double-click on the toolbox shows
 * hidden size controls whose values are written to the tileset's CellSizes.txt and then reloaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Shared Click handler for the View menu and the tileset menu items; the sender must be a
        /// ToolStripMenuItem, and its Name picks the case, with every unlisted name treated as a
        /// tileset choice.
        /// </summary>
        private void ViewMenuItems_Click(object sender, EventArgs e)
        {
            switch (((ToolStripMenuItem)sender).Name)
            {
                case "View25x25CanvasSizeMenuItem":
                    // The canvas-size cases only save the new size and redraw; they don't rebuild
                    // the canvas as the cell-size cases do.
                    IniData.CanvasSize = ChangeTheCanvasSize("25x25");
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "View50x50CanvasSizeMenuItem":
                    IniData.CanvasSize = ChangeTheCanvasSize("50x50");
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "View75x75CanvasSizeMenuItem":
                    IniData.CanvasSize = ChangeTheCanvasSize("75x75");
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "View100x100CanvasSizeMenuItem":
                    IniData.CanvasSize = ChangeTheCanvasSize("100x100");
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                // Each cell-size case saves the size chosen from the item's text, then rebuilds
                // the canvas before redrawing, so the visible column and row range passed to
                // DisplayTheTiles is read from the rebuilt canvas rather than the old one.
                case "ViewLargeCellSizeMenuItem":
                    IniData.CellSize = ChangeTheCellSize(ViewLargeCellSizeMenuItem.Text);
                    CreateANewCanvas(false);
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewLargerCellSizeMenuItem":
                    IniData.CellSize = ChangeTheCellSize(ViewLargerCellSizeMenuItem.Text);
                    CreateANewCanvas(false);
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewLargestCellSizeMenuItem":
                    IniData.CellSize = ChangeTheCellSize(ViewLargestCellSizeMenuItem.Text);
                    CreateANewCanvas(false);
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewMediumCellSizeMenuItem":
                    IniData.CellSize = ChangeTheCellSize(ViewMediumCellSizeMenuItem.Text);
                    CreateANewCanvas(false);
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewShowCellBorderMenuItem":
                    // Checked draws the border around the current cell; unchecked erases it by
                    // putting back a copy of the screenshot bitmap, which holds the canvas without
                    // the border.
                    if (ViewShowCellBorderMenuItem.Checked)
                    {
                        DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                    }
                    else
                    {
                        // A clone is shown so later drawing on DisplayedBitmap leaves
                        // ScreenshotBitmap as it was for the next restore.
                        _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                        CanvasPanel.Refresh();
                    }
                    break;

                case "ViewShowDrawingOptionsPanelMenuItem":
                    DrawingOptionsPanel.Visible = ViewShowDrawingOptionsPanelMenuItem.Checked;
                    break;

                case "ViewShowGridLinesMenuItem":
                    // Stored as the text "True" or "False", the form Boolean.ToString gives.
                    IniData.ShowGridLines = ViewShowGridLinesMenuItem.Checked.ToString();
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewShowLayersPanelMenuItem":
                    LayersPanel.Visible = ViewShowLayersPanelMenuItem.Checked;

                    // Only drawn when the panel becomes visible; hiding it needs no redraw.
                    if (LayersPanel.Visible)
                    {
                        // Lets pending window messages run first, so the panel's showing and
                        // layout are handled before the layers are drawn into it.
                        Application.DoEvents();
                        DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                    }
                    break;

                case "ViewShowPinnedLayersMenuItem":
                    // The pinned and unpinned choices are not written to IniData; they only
                    // trigger a redraw of the visible range.
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewShowShadowingMenuItem":
                    IniData.ShowShadowing = ViewShowShadowingMenuItem.Checked.ToString();
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewShowUnpinnedLayersMenuItem":
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewSmallCellSizeMenuItem":
                    IniData.CellSize = ChangeTheCellSize(ViewSmallCellSizeMenuItem.Text);
                    CreateANewCanvas(false);
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewSmallerCellSizeMenuItem":
                    IniData.CellSize = ChangeTheCellSize(ViewSmallerCellSizeMenuItem.Text);
                    CreateANewCanvas(false);
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                case "ViewSmallestCellSizeMenuItem":
                    IniData.CellSize = ChangeTheCellSize(ViewSmallestCellSizeMenuItem.Text);
                    CreateANewCanvas(false);
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
                    break;

                default:
                    // ToString gives the item's text, and its second character is taken as a
                    // one-based tileset number and made zero-based: a second character of "3"
                    // gives index 2. Only one digit is read, and a non-digit there makes
                    // Convert.ToInt32 throw a FormatException.
                    int tilesetNumber = Convert.ToInt32(sender.ToString().Substring(1, 1)) - 1;
                    _currentTileset = DisplayATileset(tilesetNumber);
                    // A tileset that can't be shown leaves the one shown before ticked and saved.
                    CheckTheTilesetsMenuItem(_currentSettings.TilesetNumber);
                    // The setting saved comes from _currentSettings rather than from
                    // tilesetNumber, so IniData matches whichever tileset actually ended up shown.
                    IniData.TilesetNumber = _currentSettings.TilesetNumber;
                    break;
            }
        }

        /// <summary>
        /// Loads a drawing dropped onto the canvas; only the first of several dropped files is
        /// used, and files whose extension is not .KM or .KMA (in any letter case) are ignored
        /// without a message.
        /// </summary>
        private void CanvasPanel_DragDrop(object sender, DragEventArgs e)
        {
            // CanvasPanel_DragEnter allows the drop only for file-drop data, which is what this
            // cast to a string array expects.
            string filePath = ((string[])e.Data.GetData(DataFormats.FileDrop, false))[0];

            if (filePath == "" || filePath == null)
            {
                return;
            }
            else if (Path.GetExtension(filePath).ToUpper() == ".KM" || Path.GetExtension(filePath).ToUpper() == ".KMA")
            {
                // A path that no longer exists by the time of the drop is skipped silently.
                if (File.Exists(filePath))
                {
                    LoadADrawing(filePath, false);
                }
            }
        }

        /// <summary>
        /// Accepts any file drop as a copy at this stage; the extension is checked only when the
        /// drop happens.
        /// </summary>
        private void CanvasPanel_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Starts a click or a drag; the flags set here are read by CanvasPanel_MouseMove and
        /// CanvasPanel_MouseUp.
        /// </summary>
        private void CanvasPanel_MouseDown(object sender, MouseEventArgs e)
        {
            int[] intXY;

            if (e.Button == MouseButtons.Left) // Select individual tiles or enter drawing mode...
            {
                // A press while a selection is showing only dismisses it; WasJustNowRemoved makes
                // the matching MouseUp return early instead of acting on the click.
                if (_selectionBorder.IsVisible)
                {
                    RemoveTheSelectionBorder();

                    _selectionBorder.WasJustNowRemoved = true;
                }

                intXY = DetermineWhichCellTheMouseIsPointingTo(e.X, e.Y);
                _mouse.CurrentVisibleColumn = intXY[0];
                _mouse.CurrentVisibleRow = intXY[1];

                // Seeding the previous cell with the pressed cell means MouseMove ignores movement
                // inside that cell, so a drag selection starts only once the pointer enters
                // another cell.
                _mouse.PreviousColumn = _mouse.CurrentVisibleColumn;
                _mouse.PreviousRow = _mouse.CurrentVisibleRow;

                // The pressed cell becomes the fixed corner of any selection dragged from here.
                _selectionBorder.StartingColumn = _mouse.CurrentVisibleColumn;
                _selectionBorder.StartingRow = _mouse.CurrentVisibleRow;

                _mouse.LeftButtonIsDown = true;
                _selectionBorder.IsVisible = false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                _mouse.RightButtonIsDown = true;
            }
        }

        /// <summary>
        /// Tracks the cell under the pointer on every move, and while the left button is held it
        /// grows or shrinks the selection border from the anchor cell to the current cell.
        /// </summary>
        private void CanvasPanel_MouseMove(object sender, MouseEventArgs e)
        {
            var intXY = DetermineWhichCellTheMouseIsPointingTo(e.X, e.Y);
            _mouse.CurrentVisibleColumn = intXY[0];
            _mouse.CurrentVisibleRow = intXY[1];

            if (_selectionBorder.IsBeingDrawn)
            {
                checked
                {
                    // Visible coordinates are one-based and offset by the scroll bars: visible
                    // column 3 with a horizontal scroll value of 10 shows 3 + 10 - 1 = 12. The
                    // checked block throws OverflowException instead of wrapping.
                    UpdateTheTitleBar(_mouse.CurrentVisibleColumn + HorizontalScrollBar.Value - 1, (_mouse.CurrentVisibleRow + VerticalScrollBar.Value) - 1);
                }
            }

            // Each check below ends the move without drawing: no left button held, the individual
            // ropes panel open, the pointer outside the board, or the pointer still in the same
            // cell as last time.
            if (_mouse.LeftButtonIsDown == false)
            {
                return;
            }

            if (IndividualRopesPanel.Visible)
            {
                return;
            }

            // The last pixel column and row of the board count as outside, because the test is
            // against the width and height minus one.
            if (((e.X < 0) || (e.X >= (_canvas.GameBoardInstance.BoardWidthInPixels - 1))) || ((e.Y < 0) || (e.Y >= (_canvas.GameBoardInstance.BoardHeightInPixels - 1))))
            {
                return;
            }

            if (_mouse.CurrentVisibleColumn == _mouse.PreviousColumn && _mouse.CurrentVisibleRow == _mouse.PreviousRow)
            {
                return;
            }

            // Recording the new cell here is what makes the same-cell check above skip the
            // following moves within this cell.
            _mouse.PreviousColumn = _mouse.CurrentVisibleColumn;
            _mouse.PreviousRow = _mouse.CurrentVisibleRow;

            // A DirectDrawCell.Left of -1 means no direct-draw cell is set; otherwise the
            // direct-draw values are reset and the clean screenshot restored before the cell
            // border is drawn again.
            if (_canvas.DirectDrawCell.Left > -1)
            {
                InitializeTheDirectDrawValues();
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                CanvasPanel.Refresh();

                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
            }

            // The previous selection border is painted over in the grid line colour to erase it
            // before the new one is drawn.
            if (_selectionBorder.IsVisible)
            {
                DrawTheSelectionBorder(_selectionBorder, _currentSettings.CanvasGridLineColor);
            }

            // The new rectangle runs from the anchor cell set in MouseDown to the current cell, in
            // whichever direction the pointer has moved.
            _selectionBorder.CellRectangle = GetTheCellDimensionsOfTheSelectionBorder(_selectionBorder, _mouse.CurrentVisibleColumn, _mouse.CurrentVisibleRow);

            DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);

            _selectionBorder.IsBeingDrawn = true;
            _selectionBorder.IsVisible = true;
            _selectionBorder.WasJustNowRemoved = false;
        }

        /// <summary>
        /// Finishes a press begun on the canvas: either it places the dragged selection, or it
        /// sends the click to ProcessTheUsersInput.
        /// </summary>
        private void CanvasPanel_MouseUp(object sender, MouseEventArgs e)
        {
            Point leftTopPixel = new Point();
            string modifierKeysList = "";

            // A release with no press recorded on the canvas is ignored.
            if (_mouse.LeftButtonIsDown == false && _mouse.RightButtonIsDown == false)
            {
                return;
            }

            _mouse.LeftButtonIsDown = false;
            _mouse.RightButtonIsDown = false;

            // The press only dismissed a selection, so its release is used up here and not taken
            // as a click.
            if (_selectionBorder.WasJustNowRemoved)
            {
                _selectionBorder.WasJustNowRemoved = false;
                return;
            }

            // Find the shortcut key, if any...
            if ((ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                // The modifiers are added in a fixed order, Alt, Ctrl, then Shift, so Ctrl and
                // Shift with the left button give "Ctrl+Shift+LeftClick".
                modifierKeysList += "Alt+";
            }

            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                modifierKeysList += "Ctrl+";
            }

            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                modifierKeysList += "Shift+";
            }

            // The current cell is saved before it moves, so its border can be redrawn after a
            // selection ends.
            int oldColumn = _canvas.CurrentVisibleColumn;
            int oldRow = _canvas.CurrentVisibleRow;

            // Without a selection the released cell becomes the current cell, and its array
            // position adds the scroll values minus one: visible row 4 with a vertical scroll
            // value of 1 gives array row 4.
            if (_selectionBorder.IsVisible == false)
            {
                _canvas.CurrentVisibleColumn = _mouse.CurrentVisibleColumn;
                _canvas.CurrentVisibleRow = _mouse.CurrentVisibleRow;

                _canvas.CurrentArrayColumn = _canvas.CurrentVisibleColumn + HorizontalScrollBar.Value - 1;
                _canvas.CurrentArrayRow = _canvas.CurrentVisibleRow + VerticalScrollBar.Value - 1;
            }

            if (e.Button == MouseButtons.Left) // Select individual tiles or enter drawing mode...
            {
                // Ending a drag: the selection stops growing, is drawn once more, is copied into
                // SelectionPanel, and the panel is moved over it.
                if (_selectionBorder.IsVisible)
                {
                    _selectionBorder.IsBeingDrawn = false;

                    DrawTheCellBorder(oldColumn, oldRow, _currentSettings.CellBorderColor);

                    DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);

                    CopyABitmapToSelectionPanel();

                    // When the drag went left or up, the anchor is moved to the smaller column or
                    // row so that it is the top-left cell: starting at column 5 and releasing at
                    // column 2 makes the starting column 2.
                    if (_mouse.CurrentVisibleColumn < _selectionBorder.StartingColumn)
                    {
                        _selectionBorder.StartingColumn = _mouse.CurrentVisibleColumn;
                    }

                    if (_mouse.CurrentVisibleRow < _selectionBorder.StartingRow)
                    {
                        _selectionBorder.StartingRow = _mouse.CurrentVisibleRow;
                    }

                    checked
                    {
                        // GetTheLeftTopPixelOfThisCell is passed zero-based indices, hence the
                        // minus one on the one-based starting cell.
                        leftTopPixel = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(_selectionBorder.StartingColumn - 1, _selectionBorder.StartingRow - 1, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
                    }

                    checked
                    {
                        // The cell's pixel position is relative to the canvas, so adding
                        // CanvasPanel's offsets places the panel in the form's coordinates.
                        SelectionPanel.Left = leftTopPixel.X + CanvasPanel.Left;
                        SelectionPanel.Top = leftTopPixel.Y + CanvasPanel.Top;
                    }

                    SelectionPanel.Visible = true;

                    // Run after the panel is shown, so the enabled state is worked out with the
                    // selection in place.
                    ChangeTheEnabledState();
                }
                else
                {
                    ProcessTheUsersInput(modifierKeysList + "LeftClick", e.X, e.Y, false);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click is always sent as input, even while a selection is showing.
                ProcessTheUsersInput(modifierKeysList + "RightClick", e.X, e.Y, false);
            }
        }

        /// <summary>
        /// Paints the prepared DisplayedBitmap at the panel's origin at its own size; nothing is
        /// drawn while the form is still loading.
        /// </summary>
        private void CanvasPanel_Paint(object sender, PaintEventArgs e)
        {
            if (_flags.StillLoadingTheForm)
            {
                return;
            }

            e.Graphics.DrawImage(_canvas.DisplayedBitmap, 0, 0, _canvas.DisplayedBitmap.Width, _canvas.DisplayedBitmap.Height);

            #region " Redraw all of the toolbox icons"

            // The toolbox icons are redrawn on every canvas paint as well as on the toolbox's own
            // paint.
            DrawTheToolboxIcons();

            #endregion " Redraw all of the toolbox icons"
        }

        /// <summary>
        /// Hides the size controls that ToolboxPanel_DoubleClick shows when Ctrl is held.
        /// </summary>
        private void HideButton_Click(object sender, EventArgs e)
        {
            CellSizeLabel.Visible = false;
            CellSizeTextBox.Visible = false;
            PixelsLabel1.Visible = false;
            TileSizeLabel.Visible = false;
            TileSizeTextBox.Visible = false;
            PixelsLabel2.Visible = false;
            TopLeftCornerLabel.Visible = false;
            TopLeftCornerTextBox.Visible = false;
            PixelsLabel3.Visible = false;
            ReloadTheTilesetButton.Visible = false;
            HideButton.Visible = false;
        }

        /// <summary>
        /// Applies the cell size, tile size and border size typed into the hidden controls to the
        /// current tileset, saves them, and shows the tileset again with them.
        /// </summary>
        private void ReloadTheTilesetButton_Click(object sender, EventArgs e)
        {
            var tempData = new List<string>();

            // Each text box must hold a whole number, or Convert.ToInt32 throws a FormatException
            // before anything is stored.
            _canvas.CellWidthAndHeight = Convert.ToInt32(CellSizeTextBox.Text);
            _canvas.TileWidthAndHeight = Convert.ToInt32(TileSizeTextBox.Text);
            // The border size is stored as a positive number whatever sign is typed, so "-3"
            // becomes 3.
            _canvas.TransparentBorderSize = Math.Abs(Convert.ToInt32(TopLeftCornerTextBox.Text));

            // The values go only into the slot for the current cell size; "Small" and any name not
            // listed fall to the default case and fill the Small slot.
            switch (_currentSettings.CellSize)
            {
                case "Large":
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargeCellWidthAndHeight = _canvas.CellWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargeTileWidthAndHeight = _canvas.TileWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargeTransparentBorderSize = _canvas.TransparentBorderSize;
                    break;

                case "Larger":
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargerCellWidthAndHeight = _canvas.CellWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargerTileWidthAndHeight = _canvas.TileWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargerTransparentBorderSize = _canvas.TransparentBorderSize;
                    break;

                case "Largest":
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargestCellWidthAndHeight = _canvas.CellWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargestTileWidthAndHeight = _canvas.TileWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].LargestTransparentBorderSize = _canvas.TransparentBorderSize;
                    break;

                case "Medium":
                    _infoForAllTilesets[_currentSettings.TilesetNumber].MediumCellWidthAndHeight = _canvas.CellWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].MediumTileWidthAndHeight = _canvas.TileWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].MediumTransparentBorderSize = _canvas.TransparentBorderSize;
                    break;

                case "Smaller":
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallerCellWidthAndHeight = _canvas.CellWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallerTileWidthAndHeight = _canvas.TileWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallerTransparentBorderSize = _canvas.TransparentBorderSize;
                    break;

                case "Smallest":
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallestCellWidthAndHeight = _canvas.CellWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallestTileWidthAndHeight = _canvas.TileWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallestTransparentBorderSize = _canvas.TransparentBorderSize;
                    break;

                default:
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallCellWidthAndHeight = _canvas.CellWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallTileWidthAndHeight = _canvas.TileWidthAndHeight;
                    _infoForAllTilesets[_currentSettings.TilesetNumber].SmallTransparentBorderSize = _canvas.TransparentBorderSize;
                    break;
            }

            // The header lines are written with a leading semicolon, matching the comment format
            // the header itself describes.
            tempData.Add(";KnotMaker uses this file for determining the appropriate ");
            tempData.Add(";size and position when drawing tiles onto the canvas.");
            tempData.Add("");
            tempData.Add(";The \"CellWidthAndHeight\" values are the grid cell width and height ");
            tempData.Add(";to use for drawing the grid lines on the canvas.");
            tempData.Add("");
            tempData.Add(";The \"TileWidthAndHeight\" values are the tile width and height ");
            tempData.Add(";to use for fitting each tile within the grid lines.  This doesn't ");
            tempData.Add(";include the size of the transparent border around the cell.");
            tempData.Add("");
            tempData.Add(";The \"TransparentBorderSize\" values are the width of ");
            tempData.Add(";the transparent border around each tile.");
            tempData.Add("");
            tempData.Add(";The best results are achieved when the rope covers up the grid");
            tempData.Add(";lines at the top and left sides, but is just inside the grid");
            tempData.Add(";lines at the bottom and right sides.");
            tempData.Add("");
            tempData.Add(";Change the numbers (below) to adjust how the tiles look on the canvas,");
            tempData.Add(";but don't change anything else in this file.");
            tempData.Add("");
            tempData.Add(";Blank lines and lines beginning with a semi-colon (;) will be ignored by KnotMaker.");
            tempData.Add("");
            tempData.Add("");
            // All seven sizes are written from the in-memory values, from largest to smallest, so
            // the file always holds a full set and not only the size just changed.
            tempData.Add("LargestCellWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargestCellWidthAndHeight);
            tempData.Add("LargestTileWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargestTileWidthAndHeight);
            tempData.Add("LargestTransparentBorderSize=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargestTransparentBorderSize);
            tempData.Add("");
            tempData.Add("LargerCellWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargerCellWidthAndHeight);
            tempData.Add("LargerTileWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargerTileWidthAndHeight);
            tempData.Add("LargerTransparentBorderSize=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargerTransparentBorderSize);
            tempData.Add("");
            tempData.Add("LargeCellWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargeCellWidthAndHeight);
            tempData.Add("LargeTileWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargeTileWidthAndHeight);
            tempData.Add("LargeTransparentBorderSize=" + _infoForAllTilesets[_currentSettings.TilesetNumber].LargeTransparentBorderSize);
            tempData.Add("");
            tempData.Add("MediumCellWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].MediumCellWidthAndHeight);
            tempData.Add("MediumTileWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].MediumTileWidthAndHeight);
            tempData.Add("MediumTransparentBorderSize=" + _infoForAllTilesets[_currentSettings.TilesetNumber].MediumTransparentBorderSize);
            tempData.Add("");
            tempData.Add("SmallCellWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallCellWidthAndHeight);
            tempData.Add("SmallTileWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallTileWidthAndHeight);
            tempData.Add("SmallTransparentBorderSize=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallTransparentBorderSize);
            tempData.Add("");
            tempData.Add("SmallerCellWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallerCellWidthAndHeight);
            tempData.Add("SmallerTileWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallerTileWidthAndHeight);
            tempData.Add("SmallerTransparentBorderSize=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallerTransparentBorderSize);
            tempData.Add("");
            tempData.Add("SmallestCellWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallestCellWidthAndHeight);
            tempData.Add("SmallestTileWidthAndHeight=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallestTileWidthAndHeight);
            tempData.Add("SmallestTransparentBorderSize=" + _infoForAllTilesets[_currentSettings.TilesetNumber].SmallestTransparentBorderSize);

            // The file is written into the "Tileset Config" folder under the current tileset's
            // folder.
            FileHandler.WriteATextFile(Path.Combine(_infoForAllTilesets[_currentSettings.TilesetNumber].TilesetFolder, "Tileset Config", "CellSizes.txt"), "", tempData, "", "", "");

            // Showing the tileset again after the save is what makes the new values take effect on
            // the canvas.
            _currentTileset = DisplayATileset(_currentSettings.TilesetNumber);
        }

        /// <summary>
        /// Shared handler for the toolbox buttons; only the animate button does more than move the
        /// focus.
        /// </summary>
        private void ToolboxButtons_Click(object sender, EventArgs e)
        {
            if (((Control)sender).Name == "ToolboxAnimateButton")
            {
                InitializeTheAnimationPanel();
            }

            // The focus goes back to the canvas after every toolbox button, so the keys pressed
            // next reach the canvas and not the button.
            CanvasPanel.Focus();
        }

        private void ToolboxIcons_Click(object sender, EventArgs e)
        {
            bool anythingChanged;

            // ProcessAnIconClick reports whether the click changed anything; the canvas, cell
            // border and layers are redrawn only when it did.
            anythingChanged = ProcessAnIconClick((Panel)sender);

            if (anythingChanged)
            {
                InitializeTheDirectDrawValues();
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                CanvasPanel.Refresh();

                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

                DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
            }
        }

        /// <summary>
        /// Turns a click on a toolbox icon into spins of a tile, using the spin shortcuts that
        /// match the button and modifiers held.
        /// </summary>
        private void ToolboxIcons_MouseUp(object sender, MouseEventArgs e)
        {
            bool secondSpin;
            string modifierKeysList = "";

            // Find the shortcut key, if any...
            if ((ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                modifierKeysList += "Alt+";
            }

            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                modifierKeysList += "Ctrl+";
            }

            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                modifierKeysList += "Shift+";
            }

            string mouseClick;

            if (e.Button == MouseButtons.Left)
            {
                // Built the same way as in CanvasPanel_MouseUp, so a shortcut named
                // "Ctrl+LeftClick" matches in both places.
                mouseClick = modifierKeysList + "LeftClick";
            }
            else if (e.Button == MouseButtons.Right)
            {
                mouseClick = modifierKeysList + "RightClick";
            }
            else
            {
                // Only the left and right buttons form a click name; other buttons give "unknown".
                mouseClick = "unknown";
            }

            // Every shortcut whose name starts with the click name triggers a spin, so two
            // matching entries spin twice; names ending in "normal" give the first kind of spin
            // and all others the second.
            for (int x = 0; x <= StaticLists.SpinShortcuts.Count - 1; x++)
            {
                // The match is on the prefix, so a plain "LeftClick" does not match an entry such
                // as "Ctrl+LeftClick", because that entry starts with "Ctrl+".
                if (StaticLists.SpinShortcuts[x].StartsWith(mouseClick))
                {
                    if (StaticLists.SpinShortcuts[x].EndsWith("normal"))
                    {
                        secondSpin = false;
                    }
                    else
                    {
                        secondSpin = true;
                    }

                    SpinATile(-1, -1, -1, secondSpin, true);
                }
            }
        }

        /// <summary>
        /// A click on the empty toolbox area redraws the icons and the layers of the current cell.
        /// </summary>
        private void ToolboxPanel_Click(object sender, EventArgs e)
        {
            DrawTheToolboxIcons();

            DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
        }

        /// <summary>
        /// A double-click with Ctrl held reveals the size controls used by
        /// ReloadTheTilesetButton_Click; without Ctrl it does nothing.
        /// </summary>
        private void ToolboxPanel_DoubleClick(object sender, EventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                CellSizeLabel.Visible = true;
                CellSizeTextBox.Visible = true;
                PixelsLabel1.Visible = true;
                TileSizeLabel.Visible = true;
                TileSizeTextBox.Visible = true;
                PixelsLabel2.Visible = true;
                TopLeftCornerLabel.Visible = true;
                TopLeftCornerTextBox.Visible = true;
                PixelsLabel3.Visible = true;
                ReloadTheTilesetButton.Visible = true;
                HideButton.Visible = true;
            }
        }

        /// <summary>
        /// Skips drawing while the form is still loading, as CanvasPanel_Paint does.
        /// </summary>
        private void ToolboxPanel_Paint(object sender, PaintEventArgs e)
        {
            if (_flags.StillLoadingTheForm)
            {
                return;
            }

            DrawTheToolboxIcons();
        }

        /// <summary>
        /// Maps each layer button to the name of a user action passed to ProcessTheUsersInput; the
        /// two swap buttons start swapping directly and leave the name empty, so no action is sent
        /// for them.
        /// </summary>
        private void LayerButtons_Click(object sender, EventArgs e)
        {
            string passedButtonName = ((Control)sender).Name;
            string shortcutName = "";

            switch (passedButtonName)
            {
                case "LayersPanelDeleteButton":
                    shortcutName = "Delete the current layer";
                    break;

                case "LayersPanelDownButton":
                    shortcutName = "Move the current layer down";
                    break;

                case "LayersPanelSwapColorsButton":
                    InitializeSwapping("Colors");
                    break;

                case "LayersPanelSwapLayersButton":
                    InitializeSwapping("Layers");
                    break;

                case "LayersPanelUpButton":
                    shortcutName = "Move the current layer up";
                    break;

                case "LayersPanelUseButton":
                    shortcutName = "Use the tile in the current layer";
                    break;
            }

            // Names not listed above also leave shortcutName empty, so such buttons only move the
            // focus back to the canvas.
            if (shortcutName != "")
            {
                ProcessTheUsersInput(shortcutName, 0, 0, true);
            }

            CanvasPanel.Focus();
        }
    }
}
