using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm
    {
        #region Private Methods

        /// <summary>
        /// Rebuilds _cypherString, _pinnedLayers and _tuckedCorners from the canvas array, in the
        /// forms that DisplayTheCypherString, SetThePinnedFlags and SetTheTuckedFlags read
        /// back: "column-row" plus a tile/color pair per layer from the highest layer down for each
        /// non-empty cell, "column-row-layer" for each pinned layer, and "column-row-ne|x-nw|x" for
        /// each cell with a tucked NE or NW corner (SE and SW are the neighbours' NW and NE).
        /// </summary>
        private void BuildTheCypherString()
        {
            StringBuilder cypherString = new StringBuilder();
            StringBuilder pinnedLayers = new StringBuilder();
            StringBuilder tuckedCorners = new StringBuilder();

            for (int column = 1; column <= _canvas.Array.GetLength(0) - 1; column++)
            {
                for (int row = 1; row <= _canvas.Array.GetLength(1) - 1; row++)
                {
                    CellData cell = _canvas.Array[column, row];

                    if (!cell.IsEmpty)
                    {
                        cypherString.Append(" " + column + "-" + row);
                        for (int layer = IniData.MaxNumberOfLayers - 1; layer >= 0; layer--)
                        {
                            cypherString.Append("-" + cell.TileNumber[layer] + "-" + cell.ColorNumber[layer]);
                        }
                    }

                    for (int layer = 0; layer <= IniData.MaxNumberOfLayers - 1; layer++)
                    {
                        if (cell.IsPinned[layer])
                        {
                            pinnedLayers.Append(" " + column + "-" + row + "-" + layer);
                        }
                    }

                    if (cell.NECornerIsTucked || cell.NWCornerIsTucked)
                    {
                        tuckedCorners.Append(" " + column + "-" + row + (cell.NECornerIsTucked ? "-ne" : "-x") + (cell.NWCornerIsTucked ? "-nw" : "-x"));
                    }
                }
            }

            _cypherString = cypherString.ToString().Trim();
            _pinnedLayers = pinnedLayers.ToString().Trim();
            _tuckedCorners = tuckedCorners.ToString().Trim();

            if (_cypherString != "")
            {
                FileSaveMenuItem.Enabled = true;
                FileSaveAsMenuItem.Enabled = true;
                FileSaveAnimationAsMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Puts the active tile into the toolbox icon of its kind, as "Use the tile in the current
        /// layer" does, so that the toolbox shows the tile just placed or spun, and redraws the
        /// icons.
        /// </summary>
        private void ChangeTheToolboxIcon()
        {
            UseTheTileInTheCurrentLayer(_activeTile.TileNumber, _activeTile.ColorNumber);
            DrawTheToolboxIcons();
        }

        /// <summary>
        /// The scroll bar's value is the first visible array column. The current visible column
        /// stays put, so the current array column follows the scroll (ScrollTheCanvas moves the
        /// visible column first when the border should stay on its cell). The focus goes back to
        /// the canvas, so that the keys are not taken by the bar as well.
        /// </summary>
        private void HorizontalScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (_flags.IgnoreScrollBars)
            {
                return;
            }

            RemoveTheSelectionBorder();

            _canvas.FirstVisibleColumn = HorizontalScrollBar.Value;
            _canvas.LastVisibleColumn = HorizontalScrollBar.Value + _canvas.GameBoardInstance.NumberOfColumns - 1;
            _canvas.CurrentArrayColumn = _canvas.CurrentVisibleColumn + HorizontalScrollBar.Value - 1;

            DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
            CanvasPanel.Focus();       // Keep the keyboard input focus on the drawing area
        }

        /// <summary>
        /// The keys reach the form through KeyPreview and are acted on in MainForm_KeyUp, so the
        /// focused scroll bar must not scroll by them a second time.
        /// </summary>
        private void Scrollbars_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
            CanvasPanel.Focus();       // Keep the keyboard input focus on the drawing area
        }

        /// <summary>
        /// Starts dragging the selection panel; the grab point is kept so the panel does not jump
        /// under the cursor.
        /// </summary>
        private void SelectionPanel_MouseDown(object sender, MouseEventArgs e)
        {
            _mouse.Offset.X = e.X;
            _mouse.Offset.Y = e.Y;

            if (e.Button == MouseButtons.Left) _mouse.LeftButtonIsDown = true;
        }

        /// <summary>
        /// Moves the selection panel with the mouse, kept on the drawn board.
        /// </summary>
        private void SelectionPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouse.LeftButtonIsDown)
            {
                SelectionPanel.Location = GetTheNewPanelLocation(e.X, e.Y, _mouse.Offset, SelectionPanel, true);
            }
        }

        /// <summary>
        /// Ends a drag of the selection: the panel snaps to the cell under its top left corner, and
        /// the selected tiles move there, or are copied when Ctrl is held (all tiles, or only the
        /// selected color, as the Edit menu says).
        /// </summary>
        private void SelectionPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_mouse.LeftButtonIsDown)
            {
                return;
            }

            _mouse.LeftButtonIsDown = false;

            int[] newCell = DetermineWhichCellTheMouseIsPointingTo(SelectionPanel.Left - CanvasPanel.Left, SelectionPanel.Top - CanvasPanel.Top);
            int originalStartingColumn = _selectionBorder.CellRectangle.Left;
            int originalStartingRow = _selectionBorder.CellRectangle.Top;

            if (newCell[0] != originalStartingColumn || newCell[1] != originalStartingRow)
            {
                bool deleteTheOriginalCells = (ModifierKeys & Keys.Control) != Keys.Control;

                PushTheCurrentStateOntoTheUndoLists();
                _selectionBorder.CellRectangle = new Rectangle(newCell[0], newCell[1], _selectionBorder.CellRectangle.Width, _selectionBorder.CellRectangle.Height);
                _selectionBorder.StartingColumn += newCell[0] - originalStartingColumn;
                _selectionBorder.StartingRow += newCell[1] - originalStartingRow;
                _canvas.Array = CopyTheSelectedCells(_selectionBorder, originalStartingColumn, originalStartingRow, deleteTheOriginalCells);
                TheSelectedAreaHasBeenModified(_selectionBorder);
            }

            // The cell lookup takes 0-based indexes, hence the minus one on the 1-based cell.
            Point leftTopPixel = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(newCell[0] - 1, newCell[1] - 1, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
            SelectionPanel.Left = leftTopPixel.X + CanvasPanel.Left;
            SelectionPanel.Top = leftTopPixel.Y + CanvasPanel.Top;

            CanvasPanel.Focus();       // Keep the keyboard input focus on the drawing area
        }

        /// <summary>
        /// Shows the picture of the selected cells that CopyABitmapToSelectionPanel made.
        /// </summary>
        private void SelectionPanel_Paint(object sender, PaintEventArgs e)
        {
            if (_selectionBorder.Bitmap != null)
            {
                e.Graphics.DrawImage(_selectionBorder.Bitmap, 0, 0, _selectionBorder.Bitmap.Width, _selectionBorder.Bitmap.Height);
            }
        }

        /// <summary>
        /// The scroll bar's value is the first visible array row; see HorizontalScrollBar_ValueChanged.
        /// </summary>
        private void VerticalScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (_flags.IgnoreScrollBars)
            {
                return;
            }

            RemoveTheSelectionBorder();

            _canvas.FirstVisibleRow = VerticalScrollBar.Value;
            _canvas.LastVisibleRow = VerticalScrollBar.Value + _canvas.GameBoardInstance.NumberOfRows - 1;
            _canvas.CurrentArrayRow = _canvas.CurrentVisibleRow + VerticalScrollBar.Value - 1;

            DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
            CanvasPanel.Focus();       // Keep the keyboard input focus on the drawing area
        }

        #endregion
    }
}
