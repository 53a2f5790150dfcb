using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Media;
using System.Text;
using System.Windows.Forms;

namespace KnotMaker
{
    partial class MainForm
    {

        //' This was "Scroll_DirectDraw" in the Visual Basic program.
        private void ScrollTheCanvas(string scrollDirection, bool moveTheCellBorder)
        {

            // This routine allows the user to scroll the canvas
            // using the scroll buttons or scroll bars.
            //
            // Canvas coordinates are from 1 to the number of rows
            // and from 1 to the number of columns.
            //
            // Array coordinates range from 1 to the maximum
            // number of rows and from 1 to the maximum number
            // of columns.
            //
            // Always remember that bitmap coordinates range
            // from 0 to some positive value.

            int numberOfCellsMoved;
            // Half of the visible columns, rounded down by integer division; 25 visible columns
            // give a 12-column half page.
            int pageColumns = this._canvas.GameBoardInstance.NumberOfColumns / 2;
            int newScrollValue;
            // Half of the visible rows, rounded down the same way; 25 visible rows give 12.
            int pageRows = this._canvas.GameBoardInstance.NumberOfRows / 2;
            

            //' Initialize the DirectDraw values, unless a direct draw is carrying on into the next cell.
            if (moveTheCellBorder) this.InitializeTheDirectDrawValues();

            // Scroll values are 1-based: a value of v shows array rows or columns v to v plus the
            // visible count minus 1. Only the exact strings below do anything; any other direction
            // still initialises the DirectDraw values but changes nothing else.
            switch (scrollDirection)
            {
                case "up":

                    if (this.VerticalScrollBar.Value > 1)
                    {
                        // The canvas moves up under a fixed view, so the visible row of the
                        // bordered cell goes up by one. It is capped at the last visible row, and
                        // only then does the border stay on the same array cell.
                        if ((this._canvas.CurrentVisibleRow < this._canvas.GameBoardInstance.NumberOfRows) && (moveTheCellBorder))
                        {
                            this._canvas.CurrentVisibleRow += 1;
                        }

                        this.VerticalScrollBar.Value -= 1;
                    }
                    break;


                case "down":

                    // The largest scroll value is 1 + maximum rows - visible rows. With 100 rows
                    // and 30 visible that is 71, which shows rows 71 to 100.
                    if (this.VerticalScrollBar.Value < 1 + this._canvas.MaximumNumberOfRows - this._canvas.GameBoardInstance.NumberOfRows)
                    {
                        // The canvas moves down, so the bordered cell's visible row goes down by
                        // one, but never below 1.
                        if ((this._canvas.CurrentVisibleRow > 1) && (moveTheCellBorder))
                        {
                            this._canvas.CurrentVisibleRow -= 1;
                        }

                        this.VerticalScrollBar.Value += 1;
                    }
                    break;
                

                case "left":

                    if (this.HorizontalScrollBar.Value > 1)
                    {
                        // Same rule as scrolling up: the bordered cell's visible column goes up by
                        // one, capped at the last visible column.
                        if ((this._canvas.CurrentVisibleColumn < this._canvas.GameBoardInstance.NumberOfColumns) && (moveTheCellBorder))
                        {
                            this._canvas.CurrentVisibleColumn += 1;
                        }

                        this.HorizontalScrollBar.Value -= 1;
                    }
                    break;
                
                
                case "right":

                    // The largest horizontal scroll value is 1 + maximum columns - visible
                    // columns.
                    if (this.HorizontalScrollBar.Value < 1 + this._canvas.MaximumNumberOfColumns - this._canvas.GameBoardInstance.NumberOfColumns)
                    {
                        // The bordered cell's visible column goes down by one, but never below 1.
                        if ((this._canvas.CurrentVisibleColumn > 1) && (moveTheCellBorder))
                        {
                            this._canvas.CurrentVisibleColumn -= 1;
                        }

                        this.HorizontalScrollBar.Value += 1;
                    }
                    break;


                case "up half a page":

                    // The target is clamped at 1, so near the top the view can move less than half
                    // a page.
                    newScrollValue = Math.Max(this.VerticalScrollBar.Value - pageRows, 1);

                    if (moveTheCellBorder)
                    {
                        // The border moves by the distance actually scrolled after clamping, not
                        // by pageRows. With value 5 and pageRows 12, newScrollValue is 1 and the
                        // border moves 4 rows.
                        numberOfCellsMoved = Math.Abs(this.VerticalScrollBar.Value - newScrollValue);
                        // The visible row is clamped to the last visible row. The border then
                        // stops following its cell if it would leave the view.
                        this._canvas.CurrentVisibleRow = Math.Min(this._canvas.CurrentVisibleRow + numberOfCellsMoved, this._canvas.GameBoardInstance.NumberOfRows);
                    }

                    this.VerticalScrollBar.Value = newScrollValue;
                    
                    break;


                case "down half a page":

                    // The target is clamped to the last valid scroll value, 1 + maximum rows -
                    // visible rows.
                    newScrollValue = Math.Min(this.VerticalScrollBar.Value + pageRows, 1 + this._canvas.MaximumNumberOfRows - this._canvas.GameBoardInstance.NumberOfRows);

                    if (moveTheCellBorder)
                    {
                        // The distance is measured after clamping, so the border shift matches the
                        // real scroll.
                        numberOfCellsMoved = Math.Abs(this.VerticalScrollBar.Value - newScrollValue);
                        // The visible row is kept at 1 or more.
                        this._canvas.CurrentVisibleRow = Math.Max(this._canvas.CurrentVisibleRow - numberOfCellsMoved, 1);
                    }

                    this.VerticalScrollBar.Value = newScrollValue;
                    
                    break;
                

                case "left half a page":

                    // The target is clamped at 1, so the first page may be shorter than half.
                    newScrollValue = Math.Max(this.HorizontalScrollBar.Value - pageColumns, 1);

                    if (moveTheCellBorder)
                    {
                        // The distance is measured after clamping; with value 3 and pageColumns 10
                        // the border moves 2 columns.
                        numberOfCellsMoved = Math.Abs(this.HorizontalScrollBar.Value - newScrollValue);
                        // The visible column is clamped to the last visible column.
                        this._canvas.CurrentVisibleColumn = Math.Min(this._canvas.CurrentVisibleColumn + numberOfCellsMoved, this._canvas.GameBoardInstance.NumberOfColumns);
                    }
                    
                    this.HorizontalScrollBar.Value = newScrollValue;
                    
                    break;
                

                case "right half a page":

                    // The target is clamped to 1 + maximum columns - visible columns.
                    newScrollValue = Math.Min(this.HorizontalScrollBar.Value + pageColumns, 1 + this._canvas.MaximumNumberOfColumns - this._canvas.GameBoardInstance.NumberOfColumns);

                    if (moveTheCellBorder)
                    {
                        // The distance is measured after clamping, so the border follows the real
                        // shift.
                        numberOfCellsMoved = Math.Abs(this.HorizontalScrollBar.Value - newScrollValue);
                        // The visible column is kept at 1 or more.
                        this._canvas.CurrentVisibleColumn = Math.Max(this._canvas.CurrentVisibleColumn - numberOfCellsMoved, 1);
                    }

                    this.HorizontalScrollBar.Value = newScrollValue;
                    
                    break;
                

                case "top left corner":

                    // Avoid scroll bar events until all the changes are made.
                    this._flags.IgnoreScrollBars = true;

                    // Begin with the normal values.
                    this.HorizontalScrollBar.Value = 1;

                    //' First attempt to force the scroll bar value to change.
                    if (this.HorizontalScrollBar.Value < this.HorizontalScrollBar.Maximum)
                    {
                        // The value is nudged off 1 while events are ignored, so the later
                        // assignment of 1 is a real change and the scroll handler runs. If Maximum
                        // is 1 and the value is already 1, no nudge happens.
                        this.HorizontalScrollBar.Value += 1;
                    }
                    else if (this.HorizontalScrollBar.Value > 1)
                    {
                        this.HorizontalScrollBar.Value -= 1;
                    }

                    //' Same for the vertical scroll bar.
                    this.VerticalScrollBar.Value = 1;

                    // The same nudge for the vertical bar, so its final assignment also counts as
                    // a change.
                    if (this.VerticalScrollBar.Value < this.VerticalScrollBar.Maximum)
                    {
                        this.VerticalScrollBar.Value += 1;
                    }
                    else if (this.VerticalScrollBar.Value > 1)
                    {
                        this.VerticalScrollBar.Value -= 1;
                    }

                    //' Let the scroll bar events occur again.
                    this._flags.IgnoreScrollBars = false;

                    //' Now set the array and visible coordinates.
                    this._canvas.CurrentVisibleColumn = 1;
                    // Visible and array coordinates are both set before the final assignments, so
                    // the scroll handlers see the new cell.
                    this._canvas.CurrentVisibleRow = 1;
                    this._canvas.CurrentArrayColumn = 1;
                    this._canvas.CurrentArrayRow = 1;

                    //' Force the scroll bar events to again fire.
                    this.HorizontalScrollBar.Value = 1;
                    // This assignment fires the handler, because the value was nudged away from 1
                    // above.
                    this.VerticalScrollBar.Value = 1;

                    //' Then redraw the cell border.
                    this.DrawTheCellBorder(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow, this._currentSettings.CellBorderColor);
                    
                    break;
                

                case "bottom right corner":

                    //' Avoid scroll bar events until all the changes are made.
                    this._flags.IgnoreScrollBars = true;

                    //' Begin with the normal values.
                    this.HorizontalScrollBar.Value = 1 + this._canvas.MaximumNumberOfColumns - this._canvas.GameBoardInstance.NumberOfColumns;

                    //' First attempt to force the scroll bar value to change.
                    if (this.HorizontalScrollBar.Value < this.HorizontalScrollBar.Maximum)
                    {
                        // The bar was set to its last valid value, so this usually takes the
                        // decrement branch unless Maximum lies beyond that value. Either way the
                        // final assignment differs from the current value.
                        this.HorizontalScrollBar.Value += 1;
                    }
                    else if (this.HorizontalScrollBar.Value > 1)
                    {
                        this.HorizontalScrollBar.Value -= 1;
                    }

                    //' Same for the vertical scroll bar.
                    this.VerticalScrollBar.Value = (1 + this._canvas.MaximumNumberOfRows - this._canvas.GameBoardInstance.NumberOfRows);

                    if (this.VerticalScrollBar.Value < this.VerticalScrollBar.Maximum)
                    {
                        this.VerticalScrollBar.Value += 1;
                    }
                    else if (this.VerticalScrollBar.Value > 1)
                    {
                        this.VerticalScrollBar.Value -= 1;
                    }

                    //' Let the scroll bar events occur again.
                    this._flags.IgnoreScrollBars = false;

                    //' Now set the array and visible coordinates.
                    this._canvas.CurrentVisibleColumn = this._canvas.GameBoardInstance.NumberOfColumns;
                    // The bordered cell becomes the bottom-right visible cell, which is the last
                    // array cell once scrolled to the end.
                    this._canvas.CurrentVisibleRow = this._canvas.GameBoardInstance.NumberOfRows;
                    this._canvas.CurrentArrayColumn = this._canvas.MaximumNumberOfColumns;
                    // The array coordinates use the full canvas size, not the visible size.
                    this._canvas.CurrentArrayRow = this._canvas.MaximumNumberOfRows;

                    //' Force the scroll bar events to again fire.
                    this.HorizontalScrollBar.Value = (1 + this._canvas.MaximumNumberOfColumns - this._canvas.GameBoardInstance.NumberOfColumns);
                    // Scroll values are restored to the last valid positions; this differs from
                    // the nudged value, so the handlers run.
                    this.VerticalScrollBar.Value = (1 + this._canvas.MaximumNumberOfRows - this._canvas.GameBoardInstance.NumberOfRows);

                    //' Then redraw the cell border.
                    this.DrawTheCellBorder(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow, this._currentSettings.CellBorderColor);
                    
                    break;
                
                
            }
        }


        /// <summary>
        /// Any value other than "on", in any letter case, turns the inspector off and restores the
        /// tool panel recorded in PreviousPanelControl.
        /// </summary>
        private void ToggleTheLayerInspector(string onOrOff, bool showTheToolboxIcons)
        {
            // ToUpper makes "on", "On" and "ON" behave the same. A null argument throws here.
            switch (onOrOff.ToUpper())
            {
                case "ON":
                    this._activeTile.PanelControl = this.LayerInspectorPanel;
                    break;

                default:

                    // Codes 2 to 8 pick specific panels; every other code, including 1 and unset
                    // values, falls back to the tail end panel.
                    switch (this._canvas.PreviousPanelControl)
                    {
                        case 2:
                            this._activeTile.PanelControl = this.StandingPartPanel;
                            break;

                        case 3:
                            this._activeTile.PanelControl = this.StraightPanel;
                            break;

                        case 4:
                            this._activeTile.PanelControl = this.WideCurvePanel;
                            break;

                        case 5:
                            this._activeTile.PanelControl = this.RightAngleCurvePanel;
                            break;

                        case 6:
                            this._activeTile.PanelControl = this.SharpCurvePanel;
                            break;

                        case 7:
                            this._activeTile.PanelControl = this.PolePanel;
                            break;

                        case 8:
                            this._activeTile.PanelControl = this.CustomPanel;
                            break;

                        default:
                            this._activeTile.PanelControl = this.TailEndPanel;
                            break;
                    }
                    break;

            }

            // The tile number comes from the chosen panel's Tag, so every panel reachable here
            // needs a Tag that converts to an integer.
            this._activeTile.TileNumber = Convert.ToInt32(this._activeTile.PanelControl.Tag);

            // The icons are drawn once before the visibility changes and again after them, so the
            // highlight matches the final panel state.
            this.DrawTheToolboxIcons();

            // Enable or disable the labels in the toolbox.
            this.TailEndLabel.Enabled = showTheToolboxIcons;
            this.StandingPartLabel.Enabled = showTheToolboxIcons;
            this.StandingPartLabel2.Enabled = showTheToolboxIcons;
            this.StraightLabel.Enabled = showTheToolboxIcons;
            this.WideCurveLabel.Enabled = showTheToolboxIcons;
            this.RightAngleCurveLabel2.Enabled = showTheToolboxIcons;
            this.RightAngleCurveLabel.Enabled = showTheToolboxIcons;
            this.WideCurveLabel2.Enabled = showTheToolboxIcons;
            this.SharpCurveLabel.Enabled = showTheToolboxIcons;
            this.SharpCurveLabel2.Enabled = showTheToolboxIcons;
            this.PoleLabel.Enabled = showTheToolboxIcons;
            this.CustomLabel.Enabled = showTheToolboxIcons;

            // Show or hide the panels in the toolbox.
            this.TailEndPanel.Visible = showTheToolboxIcons;
            this.StandingPartPanel.Visible = showTheToolboxIcons;
            this.StraightPanel.Visible = showTheToolboxIcons;
            this.WideCurvePanel.Visible = showTheToolboxIcons;
            this.RightAngleCurvePanel.Visible = showTheToolboxIcons;
            this.SharpCurvePanel.Visible = showTheToolboxIcons;
            this.PolePanel.Visible = showTheToolboxIcons;
            this.CustomPanel.Visible = showTheToolboxIcons;

            // Highlight the current tile.
            Application.DoEvents();
            this.DrawTheToolboxIcons();

            // Draw the "Read-only" indicator.
            this.LayerInspectorLabel3.Text = "Read-only: " + onOrOff;
        }

        //' This was "Update_Title_DirectDraw" in the Visual Basic program.
        //'---------------------------------------------------------------------
        //' This routine updates the title bar of the main window.
        //' If an asterisk (*) appears before the title bar text,
        //' then the drawing has been modified.
        //' If dimensions to the right of the title bar text appear,
        //' then a rectangle has been drawn.
        //'---------------------------------------------------------------------
        private void UpdateTheTitleBar()
        {
            // This converts visible coordinates to array coordinates: visible column 3 with scroll
            // value 10 gives array column 12.
            this.UpdateTheTitleBar(
            (this._canvas.CurrentVisibleColumn + this.HorizontalScrollBar.Value - 1),
            (this._canvas.CurrentVisibleRow + this.VerticalScrollBar.Value - 1));
        }

        //' This was "Update_Title_DirectDraw" in the Visual Basic program.
        //'---------------------------------------------------------------------
        //' This routine updates the title bar of the main window.
        //' If an asterisk (*) appears before the title bar text,
        //' then the drawing has been modified.
        //' If dimensions to the right of the title bar text appear,
        //' then a rectangle has been drawn.
        //'---------------------------------------------------------------------
        private void UpdateTheTitleBar(int arrayColumn, int arrayRow)
        {
            // The title is rebuilt in full each time; nothing is kept from the previous text.
            var sb = new StringBuilder();

            // While the easter egg panel shows, the title is left untouched. This return comes
            // before the debug indentation grows, so indentation stays balanced.
            if (this.EasterEggPanel.Visible)
            {
                return;
            }

            //' Begin debug indentation, if debugging.
            if (this._flags.ShowDebugMessages)
            {
                // This is matched by the two-space reduction at the end of the method.
                this._debugIndentation += "  ";
            }

            //' See whether or not anything has changed,.
            if (this._flags.DrawingWasModified)
            {
                sb.Append("*");
            }




            //' Indicate program's name in the title bar.
            sb.Append("KnotMaker");



            //' Include the file name of the current Knot Maker file in the title bar.
            if (IniData.CurrentKmFilename != "")
            {
                sb.Append(" - ");
                // Only the file name is shown; the directory part is dropped.
                sb.Append(Path.GetFileName(IniData.CurrentKmFilename));
            }




            //' Include the rectangle coordinates.
            if (this._selectionBorder.IsBeingDrawn)
            {
                // While a selection is being drawn, its size in cells replaces the position, and
                // the coordinate arguments are ignored.
                sb.Append("          Rectangle: ");
                sb.Append(this._selectionBorder.CellRectangle.Width);
                sb.Append("x");
                sb.Append(this._selectionBorder.CellRectangle.Height);
            }
            else if ((arrayColumn > -1) && (arrayRow > -1))
            {
                sb.Append("          Column: ");
                sb.Append(arrayColumn);
                sb.Append("     Row: ");
                sb.Append(arrayRow);
            }

            this.Text = sb.ToString();

            //' Reduce indentation for debug messages.
            if (this._flags.ShowDebugMessages && this._debugIndentation.Length >= 2)
            {
                // The indentation shrinks by two spaces, never below none.
                this._debugIndentation = new string(' ', this._debugIndentation.Length - 2);
            }
        }


        /// <summary>
        /// Each call advances the layer's colour to the next one in the tileset and wraps around.
        /// Tilesets with one colour or fewer leave the drawing and the undo stacks unchanged.
        /// </summary>
        private void ChangeTheColorOfTheCurrentLayer(int column, int row, int layer, int colorNumber)
        {
            if (this._infoForAllTilesets[this._currentSettings.TilesetNumber].NumberOfColors > 1)
            {
                // All four undo stacks are pushed before the cell changes, so undo restores the
                // state from before this edit. Only the first push decides whether Undo is
                // enabled.
                this.EditUndoMenuItem.Enabled = Utility.Push(this._cypherString, ref StaticLists.UndoCypherStrings, this.EditUndoMenuItem.Enabled);

                // *** 06/15/19
                // Added this.PinnedLayers to stack for Undo purposes.
                // This only affects Tapestries, but it costs me nothing to update it
                // for Basket Weaves, too.
                Utility.Push(this._pinnedLayers, ref StaticLists.UndoPinned, false);

                // *** 07/06/19
                // Added this.TuckedCorners to stack for Undo purposes.
                // This only affects Tapestries, but it costs me nothing to update it
                // for Basket Weaves, too.
                Utility.Push(this._tuckedCorners, ref StaticLists.UndoTucked, false);

                // *** 12/07/19
                // Addded the cell border to the Undo stack.
                Utility.Push(this._canvas.CurrentArrayColumn.ToString() + "-" + this._canvas.CurrentArrayRow.ToString(), ref StaticLists.UndoCellBorder, false);

                // The passed-in colour is the current one; the new one is the next index.
                colorNumber += 1;

                // The colour wraps to 0 after the last index: with 4 colours, colour 3 becomes 0.
                if (colorNumber > (this._infoForAllTilesets[this._currentSettings.TilesetNumber].NumberOfColors - 1))
                {
                    colorNumber = 0;
                }

                this._canvas.Array[column, row].ColorNumber[layer] = colorNumber;

                // The whole visible area is redrawn, not just the changed cell.
                this.DisplayTheTiles(this._canvas.FirstVisibleColumn, this._canvas.LastVisibleColumn, this._canvas.FirstVisibleRow, this._canvas.LastVisibleRow, false, true);

                this._flags.DrawingWasModified = true;
                // This runs after the modified flag is set, so the title gains its asterisk.
                this.UpdateTheTitleBar();
            }
        }


        /// <summary>
        /// Deletion happens only when no selection border is showing and the layer holds a tile;
        /// tile number 0 means an empty layer.
        /// </summary>
        private void DeleteTheCurrentLayer(int column, int row, int layer, int tileNumber)
        {
            if (!this._selectionBorder.IsVisible && (tileNumber > 0))
            {
                // The undo state is pushed in the same order as for a colour change, before the
                // cell is modified.
                this.EditUndoMenuItem.Enabled = Utility.Push(this._cypherString, ref StaticLists.UndoCypherStrings, this.EditUndoMenuItem.Enabled);

                // *** 06/15/19
                // Added this.PinnedLayers to stack for Undo purposes.
                // This only affects Tapestries, but it costs me nothing to update it
                // for Basket Weaves, too.
                Utility.Push(this._pinnedLayers, ref StaticLists.UndoPinned, false);

                // *** 07/06/19
                // Added this.TuckedCorners to stack for Undo purposes.
                // This only affects Tapestries, but it costs me nothing to update it
                // for Basket Weaves, too.
                Utility.Push(this._tuckedCorners, ref StaticLists.UndoTucked, false);

                // *** 12/07/19
                // Addded the cell border to the Undo stack.
                Utility.Push(this._canvas.CurrentArrayColumn.ToString() + "-" + this._canvas.CurrentArrayRow.ToString(), ref StaticLists.UndoCellBorder, false);

                // Clearing the tile also unpins the layer, so an empty layer is never left pinned.
                this._canvas.Array[column, row].TileNumber[layer] = 0;
                this._canvas.Array[column, row].IsPinned[layer] = false;

                // The cell is first assumed empty, then marked occupied if any layer still holds a
                // tile.
                this._canvas.Array[column, row].IsEmpty = true;

                // Every layer is checked, including the one just cleared, which now reads 0.
                for (int layer2 = 0; layer2 <= (this._canvas.NumberOfLayers - 1); layer2++)
                {
                    if (this._canvas.Array[column, row].TileNumber[layer2] > 0)
                    {
                        this._canvas.Array[column, row].IsEmpty = false;
                        break;
                    }
                }

                this.DisplayTheTiles(this._canvas.FirstVisibleColumn, this._canvas.LastVisibleColumn, this._canvas.FirstVisibleRow, this._canvas.LastVisibleRow, false, true);

                this._flags.DrawingWasModified = true;
                this.UpdateTheTitleBar();
            }
        }


        /// <summary>
        /// Each call grows the selection one row downward, or shrinks it from the top if it was
        /// first grown upward from the starting cell.
        /// </summary>
        private void ExtendTheSelectionBorderDown()
        {
            Point startingPoint;
            int y, x;

            // Don't extend past the bottom row of the canvas.
            if ((this._selectionBorder.CellRectangle.Y + this._selectionBorder.CellRectangle.Height - 1) < this._canvas.GameBoardInstance.NumberOfRows)
            {
                // Remove the visible border and start over from the
                // initial single cell.
                if (this._selectionBorder.IsVisible)
                {
                    // Redrawing the border in the grid line colour erases it before it is drawn at
                    // its new size.
                    this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.CanvasGridLineColor);
                }
                else
                {
                    // Need to set the destination cell coordinates and destination rectangle
                    // every time the user selects the selection border tool, because the scrollbar
                    // status may have changed since the last time this tool was used.
                    this._selectionBorder.StartingColumn = this._canvas.CurrentVisibleColumn;
                    this._selectionBorder.StartingRow = this._canvas.CurrentVisibleRow;
                    // A new selection starts as the single bordered cell, in 1-based visible
                    // coordinates.
                    this._selectionBorder.CellRectangle = new Rectangle(this._selectionBorder.StartingColumn, this._selectionBorder.StartingRow, 1, 1);

                    this._selectionBorder.IsVisible = true;

                    // A negative left value means there is no DirectDraw cell to restore, so this
                    // step is skipped.
                    if (this._canvas.DirectDrawCell.Left > -1)
                    {
                        // Need to initialize the direct draw values so they match
                        // the current visible bitmap in order to restore
                        // the cell border to a clean spot in the current visible bitmap.
                        this.InitializeTheDirectDrawValues();

                        // Restore the cell border clean spot by making the
                        // current visible bitmap dirty.
                        this._canvas.DisplayedBitmap = (Bitmap)this._canvas.ScreenshotBitmap.Clone();

                        // Force it to display.
                        this.CanvasPanel.Refresh();

                        // Finally draw the cell border.
                        this.DrawTheCellBorder(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow, this._currentSettings.CellBorderColor);
                    }
                }

                // Get the coordinates of the upper left pixel of the selection panel.
                if (this._selectionBorder.CellRectangle.Y < this._selectionBorder.StartingRow)
                {
                    // The rectangle lies above the starting row, so its top edge moves down one
                    // row and the selection shrinks.
                    y = this._selectionBorder.CellRectangle.Y + 1;
                }
                else if ((this._selectionBorder.CellRectangle.Y == this._selectionBorder.StartingRow) && (this._selectionBorder.CellRectangle.Height == 1))
                {
                    // For a single starting cell, the target is the row below it.
                    y = this._selectionBorder.CellRectangle.Y + 1;
                }
                else
                {
                    // Otherwise the target is the row just past the bottom edge: Y 4 with height 3
                    // gives row 7.
                    y = this._selectionBorder.CellRectangle.Y + this._selectionBorder.CellRectangle.Height;
                }

                // The left and right borders do not expand/contract to fit.
                if (this._selectionBorder.CellRectangle.X < this._selectionBorder.StartingColumn)
                {
                    // The opposite corner's column is the edge away from the starting column, so
                    // the width is kept.
                    x = this._selectionBorder.CellRectangle.X;
                }
                else if ((this._selectionBorder.CellRectangle.X == this._selectionBorder.StartingColumn) && (this._selectionBorder.CellRectangle.Width == 1))
                {
                    x = this._selectionBorder.CellRectangle.X;
                }
                else
                {
                    x = this._selectionBorder.CellRectangle.X + this._selectionBorder.CellRectangle.Width - 1;
                }

                // Get the coordinates after the border has expanded/contracted to fit.
                this._selectionBorder.CellRectangle = this.GetTheCellDimensionsOfTheSelectionBorder(this._selectionBorder, x, y);

                this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.SelectionBorderColor);

                this._selectionBorder.WasJustNowRemoved = false;
                // IsBeingDrawn is true only during this title update, so the title shows the
                // selection's size instead of the position.
                this._selectionBorder.IsBeingDrawn = true;

                this.UpdateTheTitleBar(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow);

                this._selectionBorder.IsBeingDrawn = false;

                this.CopyABitmapToSelectionPanel();

                // Cell coordinates are 1-based and pixel cells 0-based, hence the subtraction of
                // 1.
                startingPoint = this._canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(this._selectionBorder.CellRectangle.X - 1, this._selectionBorder.CellRectangle.Y - 1, this._canvas.CellWidthAndHeight, this._canvas.CellWidthAndHeight);

                // The selection panel shares the canvas panel's parent, so the canvas offset is
                // added.
                this.SelectionPanel.Left = startingPoint.X + this.CanvasPanel.Left;
                this.SelectionPanel.Top = startingPoint.Y + this.CanvasPanel.Top;
                this.SelectionPanel.Visible = true;

                this.ChangeTheEnabledState();
            }
        }

        /// <summary>
        /// Each call grows the selection one column left, or shrinks it from the right if it was
        /// first grown right of the starting cell.
        /// </summary>
        private void ExtendTheSelectionBorderLeft()
        {
            Point startingPoint;
            int y, x;

            // Don't extend past the left column of the canvas.
            if ((this._selectionBorder.CellRectangle.X > 1) || (this._selectionBorder.CellRectangle.X == -1))
            {
                // Remove the visible border and start over from the
                // initial single cell.
                if (this._selectionBorder.IsVisible)
                {
                    this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.CanvasGridLineColor);
                }
                else
                {
                    // Need to set the destination cell coordinates and destination rectangle
                    // every time the user selects the selection border tool, because the scrollbar
                    // status may have changed since the last time this tool was used.
                    this._selectionBorder.StartingColumn = this._canvas.CurrentVisibleColumn;
                    this._selectionBorder.StartingRow = this._canvas.CurrentVisibleRow;
                    this._selectionBorder.CellRectangle = new Rectangle(this._selectionBorder.StartingColumn, this._selectionBorder.StartingRow, 1, 1);

                    this._selectionBorder.IsVisible = true;

                    if (this._canvas.DirectDrawCell.Left > -1)
                    {
                        // Need to initialize the direct draw values so they match
                        // the current visible bitmap in order to restore
                        // the cell border to a clean spot in the current visible bitmap.
                        this.InitializeTheDirectDrawValues();

                        // Restore the cell border clean spot by making the
                        // current visible bitmap dirty.
                        this._canvas.DisplayedBitmap = (Bitmap)this._canvas.ScreenshotBitmap.Clone();

                        // Force it to display.
                        this.CanvasPanel.Refresh();

                        // Finally draw the cell border.
                        this.DrawTheCellBorder(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow, this._currentSettings.CellBorderColor);
                    }
                }

                // Get the coordinates of the upper left pixel of the selection panel.
                if (this._selectionBorder.CellRectangle.X < this._selectionBorder.StartingColumn)
                {
                    // The rectangle already extends left of the start, so its left edge moves one
                    // more column left.
                    x = this._selectionBorder.CellRectangle.X - 1;
                }
                else if ((this._selectionBorder.CellRectangle.X == this._selectionBorder.StartingColumn) && (this._selectionBorder.CellRectangle.Width == 1))
                {
                    x = this._selectionBorder.CellRectangle.X - 1;
                }
                else
                {
                    // The rectangle lies right of the start, so the target is its right edge minus
                    // one column and the selection shrinks.
                    x = this._selectionBorder.CellRectangle.X + this._selectionBorder.CellRectangle.Width - 2;
                }

                // The top and bottom borders do not expand/contract to fit.
                if (this._selectionBorder.CellRectangle.Y < this._selectionBorder.StartingRow)
                {
                    // The row of the opposite corner keeps the current height.
                    y = this._selectionBorder.CellRectangle.Y;
                }
                else if ((this._selectionBorder.CellRectangle.Y == this._selectionBorder.StartingRow) && (this._selectionBorder.CellRectangle.Height == 1))
                {
                    y = this._selectionBorder.CellRectangle.Y;
                }
                else
                {
                    y = this._selectionBorder.CellRectangle.Y + this._selectionBorder.CellRectangle.Height - 1;
                }

                // Get the coordinates after the border has expanded/contracted to fit.
                this._selectionBorder.CellRectangle = this.GetTheCellDimensionsOfTheSelectionBorder(this._selectionBorder, x, y);

                this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.SelectionBorderColor);

                this._selectionBorder.WasJustNowRemoved = false;
                this._selectionBorder.IsBeingDrawn = true;

                this.UpdateTheTitleBar(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow);

                this._selectionBorder.IsBeingDrawn = false;

                this.CopyABitmapToSelectionPanel();

                startingPoint = this._canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(this._selectionBorder.CellRectangle.X - 1, this._selectionBorder.CellRectangle.Y - 1, this._canvas.CellWidthAndHeight, this._canvas.CellWidthAndHeight);

                this.SelectionPanel.Left = startingPoint.X + this.CanvasPanel.Left;
                this.SelectionPanel.Top = startingPoint.Y + this.CanvasPanel.Top;
                this.SelectionPanel.Visible = true;

                this.ChangeTheEnabledState();
            }
        }

        /// <summary>
        /// Each call grows the selection one column right, or shrinks it from the left if it was
        /// first grown left of the starting cell.
        /// </summary>
        private void ExtendTheSelectionBorderRight()
        {
            Point startingPoint;
            int y, x;

            // Don't extend past the right column of the canvas.
            if ((this._selectionBorder.CellRectangle.X + this._selectionBorder.CellRectangle.Width - 1) < this._canvas.GameBoardInstance.NumberOfColumns)
            {
                // Remove the visible border and start over from the
                // initial single cell.
                if (this._selectionBorder.IsVisible)
                {
                    this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.CanvasGridLineColor);
                }
                else
                {
                    // Need to set the destination cell coordinates and destination rectangle
                    // every time the user selects the selection border tool, because the scrollbar
                    // status may have changed since the last time this tool was used.
                    this._selectionBorder.StartingColumn = this._canvas.CurrentVisibleColumn;
                    this._selectionBorder.StartingRow = this._canvas.CurrentVisibleRow;
                    this._selectionBorder.CellRectangle = new Rectangle(this._selectionBorder.StartingColumn, this._selectionBorder.StartingRow, 1, 1);

                    this._selectionBorder.IsVisible = true;

                    if (this._canvas.DirectDrawCell.Left > -1)
                    {
                        // Need to initialize the direct draw values so they match
                        // the current visible bitmap in order to restore
                        // the cell border to a clean spot in the current visible bitmap.
                        this.InitializeTheDirectDrawValues();

                        // Restore the cell border clean spot by making the
                        // current visible bitmap dirty.
                        this._canvas.DisplayedBitmap = (Bitmap)this._canvas.ScreenshotBitmap.Clone();

                        // Force it to display.
                        this.CanvasPanel.Refresh();

                        // Finally draw the cell border.
                        this.DrawTheCellBorder(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow, this._currentSettings.CellBorderColor);
                    }
                }

                // Get the coordinates of the upper left pixel of the selection panel.
                if (this._selectionBorder.CellRectangle.X < this._selectionBorder.StartingColumn)
                {
                    // The left edge moves right by one, so the selection narrows toward the start.
                    x = this._selectionBorder.CellRectangle.X + 1;
                }
                else if ((this._selectionBorder.CellRectangle.X == this._selectionBorder.StartingColumn) && (this._selectionBorder.CellRectangle.Width == 1))
                {
                    x = this._selectionBorder.CellRectangle.X + 1;
                }
                else
                {
                    // Otherwise the target is the column just past the right edge: X 2 with width
                    // 3 gives column 5.
                    x = this._selectionBorder.CellRectangle.X + this._selectionBorder.CellRectangle.Width;
                }

                // The top and bottom borders do not expand/contract to fit.
                if (this._selectionBorder.CellRectangle.Y < this._selectionBorder.StartingRow)
                {
                    // The row of the opposite corner keeps the current height.
                    y = this._selectionBorder.CellRectangle.Y;
                }
                else if ((this._selectionBorder.CellRectangle.Y == this._selectionBorder.StartingRow) && (this._selectionBorder.CellRectangle.Height == 1))
                {
                    y = this._selectionBorder.CellRectangle.Y;
                }
                else
                {
                    y = this._selectionBorder.CellRectangle.Y + this._selectionBorder.CellRectangle.Height - 1;
                }

                // Get the coordinates after the border has expanded/contracted to fit.
                this._selectionBorder.CellRectangle = this.GetTheCellDimensionsOfTheSelectionBorder(this._selectionBorder, x, y);

                this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.SelectionBorderColor);

                this._selectionBorder.WasJustNowRemoved = false;
                this._selectionBorder.IsBeingDrawn = true;

                this.UpdateTheTitleBar(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow);

                this._selectionBorder.IsBeingDrawn = false;

                this.CopyABitmapToSelectionPanel();

                startingPoint = this._canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(this._selectionBorder.CellRectangle.X - 1, this._selectionBorder.CellRectangle.Y - 1, this._canvas.CellWidthAndHeight, this._canvas.CellWidthAndHeight);

                this.SelectionPanel.Left = startingPoint.X + this.CanvasPanel.Left;
                this.SelectionPanel.Top = startingPoint.Y + this.CanvasPanel.Top;
                this.SelectionPanel.Visible = true;

                this.ChangeTheEnabledState();
            }
        }

        /// <summary>
        /// Each call grows the selection one row up, or shrinks it from the bottom if it was first
        /// grown downward from the starting cell.
        /// </summary>
        private void ExtendTheSelectionBorderUp()
        {
            Point startingPoint;
            int y, x;

            // Don't extend past the top row of the canvas.
            if ((this._selectionBorder.CellRectangle.Y > 1) || (this._selectionBorder.CellRectangle.Y == -1))
            {
                // Remove the visible border and start over from the
                // initial single cell.
                if (this._selectionBorder.IsVisible)
                {
                    this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.CanvasGridLineColor);
                }
                else
                {
                    // Need to set the destination cell coordinates and destination rectangle
                    // every time the user selects the selection border tool, because the scrollbar
                    // status may have changed since the last time this tool was used.
                    this._selectionBorder.StartingColumn = this._canvas.CurrentVisibleColumn;
                    this._selectionBorder.StartingRow = this._canvas.CurrentVisibleRow;
                    this._selectionBorder.CellRectangle = new Rectangle(this._selectionBorder.StartingColumn, this._selectionBorder.StartingRow, 1, 1);

                    this._selectionBorder.IsVisible = true;

                    if (this._canvas.DirectDrawCell.Left > -1)
                    {
                        // Need to initialize the direct draw values so they match
                        // the current visible bitmap in order to restore
                        // the cell border to a clean spot in the current visible bitmap.
                        this.InitializeTheDirectDrawValues();

                        // Restore the cell border clean spot by making the
                        // current visible bitmap dirty.
                        this._canvas.DisplayedBitmap = (Bitmap)this._canvas.ScreenshotBitmap.Clone();

                        // Force it to display.
                        this.CanvasPanel.Refresh();

                        // Finally draw the cell border.
                        this.DrawTheCellBorder(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow, this._currentSettings.CellBorderColor);
                    }
                }

                // Get the coordinates of the upper left pixel of the selection panel.
                if (this._selectionBorder.CellRectangle.Y < this._selectionBorder.StartingRow)
                {
                    // The rectangle already extends above the start, so its top edge moves one
                    // more row up.
                    y = this._selectionBorder.CellRectangle.Y - 1;
                }
                else if ((this._selectionBorder.CellRectangle.Y == this._selectionBorder.StartingRow) && (this._selectionBorder.CellRectangle.Height == 1))
                {
                    y = this._selectionBorder.CellRectangle.Y - 1;
                }
                else
                {
                    // The rectangle lies below the start, so the target is its bottom edge minus
                    // one row: Y 4 with height 3 gives row 5.
                    y = this._selectionBorder.CellRectangle.Y + this._selectionBorder.CellRectangle.Height - 2;
                }

                // The left and right borders do not expand/contract to fit.
                if (this._selectionBorder.CellRectangle.X < this._selectionBorder.StartingColumn)
                {
                    // The column of the opposite corner keeps the current width.
                    x = this._selectionBorder.CellRectangle.X;
                }
                else if ((this._selectionBorder.CellRectangle.X == this._selectionBorder.StartingColumn) && (this._selectionBorder.CellRectangle.Width == 1))
                {
                    x = this._selectionBorder.CellRectangle.X;
                }
                else
                {
                    x = this._selectionBorder.CellRectangle.X + this._selectionBorder.CellRectangle.Width - 1;
                }

                // Get the coordinates after the border has expanded/contracted to fit.
                this._selectionBorder.CellRectangle = this.GetTheCellDimensionsOfTheSelectionBorder(this._selectionBorder, x, y);

                this.DrawTheSelectionBorder(this._selectionBorder, this._currentSettings.SelectionBorderColor);

                this._selectionBorder.WasJustNowRemoved = false;
                this._selectionBorder.IsBeingDrawn = true;

                this.UpdateTheTitleBar(this._canvas.CurrentVisibleColumn, this._canvas.CurrentVisibleRow);

                this._selectionBorder.IsBeingDrawn = false;

                this.CopyABitmapToSelectionPanel();

                startingPoint = this._canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(this._selectionBorder.CellRectangle.X - 1, this._selectionBorder.CellRectangle.Y - 1, this._canvas.CellWidthAndHeight, this._canvas.CellWidthAndHeight);

                this.SelectionPanel.Left = startingPoint.X + this.CanvasPanel.Left;
                this.SelectionPanel.Top = startingPoint.Y + this.CanvasPanel.Top;
                this.SelectionPanel.Visible = true;

                this.ChangeTheEnabledState();
            }
        }
    }
}
