/*
 * Lays out the main window and keeps parts of its drawing state in step. It places panels, scroll
 * bars and layer rows from the client size and layer count, turns toolbox clicks and spins into a
 * new active tile, and rebuilds pinned and tucked flags from their space-separated text. Most
 * methods read and write the shared _canvas grid and _activeTile, then redraw through
 * DisplayTheTiles and DrawTheCellBorder, so the tile data changes before the redraw that shows it.
 * SpinATile records undo entries in four parallel lists before it changes a cell.
 * PositionTheFormControls and ChangeTheCellSize widen _debugIndentation by two spaces on entry and
 * trim it on exit when debug messages are on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm : Form
    {
        #region Private Methods

        /// <summary>
        /// Places the form controls from the current client size and layer count.
        /// resizeTheCanvasPanel lets a caller keep the canvas size and only re-anchor the controls
        /// around it. changeTheLayersScrollPanelHeight resets the layer list height to fit the
        /// layer count before the fitting loop below trims or grows it.
        /// </summary>
        private void PositionTheFormControls(bool resizeTheCanvasPanel, bool changeTheLayersScrollPanelHeight)
        {
            if (_flags.ShowDebugMessages) { _debugIndentation += "  "; }// Do this first.

            // The toolbox fills the height below the menu strip, and most other sizes are measured
            // from it.
            ToolboxPanel.Height = ClientSize.Height - menuStrip1.Height;

            // The individual-ropes and animation panels sit exactly over the toolbox, so either
            // can take its place.
            IndividualRopesPanel.Left = ToolboxPanel.Left;
            IndividualRopesPanel.Top = ToolboxPanel.Top;
            IndividualRopesPanel.Height = ToolboxPanel.Height;
            AnimationPanel.Left = ToolboxPanel.Left;
            AnimationPanel.Top = ToolboxPanel.Top;
            AnimationPanel.Height = ToolboxPanel.Height;

            // The canvas always starts at the toolbox's right edge, even when its size is kept.
            CanvasPanel.Left = ToolboxPanel.Left + ToolboxPanel.Width;
            if (resizeTheCanvasPanel)
            {
                CanvasPanel.Top = ToolboxPanel.Top;
                // Leaves room for the vertical scroll bar plus a 10 pixel margin; the height
                // likewise leaves room for the horizontal scroll bar.
                CanvasPanel.Width = ClientSize.Width - ToolboxPanel.Width - VerticalScrollBar.Width - 10;
                CanvasPanel.Height = ToolboxPanel.Height - HorizontalScrollBar.Height - 10;
            }

            // The scroll bars hug the canvas's bottom and right edges, so they follow whatever
            // size the canvas has after the step above.
            HorizontalScrollBar.Left = CanvasPanel.Left;
            HorizontalScrollBar.Top = CanvasPanel.Top + CanvasPanel.Height;
            HorizontalScrollBar.Width = CanvasPanel.Width;

            VerticalScrollBar.Left = CanvasPanel.Left + CanvasPanel.Width;
            VerticalScrollBar.Top = CanvasPanel.Top;
            VerticalScrollBar.Height = CanvasPanel.Height;

            // Fills the square corner where the two scroll bars meet.
            EasterEggButton.Left = VerticalScrollBar.Left;
            EasterEggButton.Top = HorizontalScrollBar.Top;
            EasterEggButton.Width = VerticalScrollBar.Width;
            EasterEggButton.Height = HorizontalScrollBar.Height;

            // The label lies over the horizontal scroll bar and spans its width.
            EasterEggLabel.Left = HorizontalScrollBar.Left;
            EasterEggLabel.Top = HorizontalScrollBar.Top;
            EasterEggLabel.Width = HorizontalScrollBar.Width;

            // Layer rows 3 to 15 are shown only when the drawing has at least that many layers;
            // rows 1 and 2 are not changed here. For example, with 5 layers rows 3 to 5 show and
            // rows 6 to 15 are hidden.
            Layer3Panel.Visible = _canvas.NumberOfLayers >= 3;
            Layer3Label.Visible = _canvas.NumberOfLayers >= 3;
            LayersPanelPin3CheckBox.Visible = _canvas.NumberOfLayers >= 3;

            Layer4Panel.Visible = _canvas.NumberOfLayers >= 4;
            Layer4Label.Visible = _canvas.NumberOfLayers >= 4;
            LayersPanelPin4CheckBox.Visible = _canvas.NumberOfLayers >= 4;

            Layer5Panel.Visible = _canvas.NumberOfLayers >= 5;
            Layer5Label.Visible = _canvas.NumberOfLayers >= 5;
            LayersPanelPin5CheckBox.Visible = _canvas.NumberOfLayers >= 5;

            Layer6Panel.Visible = _canvas.NumberOfLayers >= 6;
            Layer6Label.Visible = _canvas.NumberOfLayers >= 6;
            LayersPanelPin6CheckBox.Visible = _canvas.NumberOfLayers >= 6;

            Layer7Panel.Visible = _canvas.NumberOfLayers >= 7;
            Layer7Label.Visible = _canvas.NumberOfLayers >= 7;
            LayersPanelPin7CheckBox.Visible = _canvas.NumberOfLayers >= 7;

            Layer8Panel.Visible = _canvas.NumberOfLayers >= 8;
            Layer8Label.Visible = _canvas.NumberOfLayers >= 8;
            LayersPanelPin8CheckBox.Visible = _canvas.NumberOfLayers >= 8;

            Layer9Panel.Visible = _canvas.NumberOfLayers >= 9;
            Layer9Label.Visible = _canvas.NumberOfLayers >= 9;
            LayersPanelPin9CheckBox.Visible = _canvas.NumberOfLayers >= 9;

            Layer10Panel.Visible = _canvas.NumberOfLayers >= 10;
            Layer10Label.Visible = _canvas.NumberOfLayers >= 10;
            LayersPanelPin10CheckBox.Visible = _canvas.NumberOfLayers >= 10;

            Layer11Panel.Visible = _canvas.NumberOfLayers >= 11;
            Layer11Label.Visible = _canvas.NumberOfLayers >= 11;
            LayersPanelPin11CheckBox.Visible = _canvas.NumberOfLayers >= 11;

            Layer12Panel.Visible = _canvas.NumberOfLayers >= 12;
            Layer12Label.Visible = _canvas.NumberOfLayers >= 12;
            LayersPanelPin12CheckBox.Visible = _canvas.NumberOfLayers >= 12;

            Layer13Panel.Visible = _canvas.NumberOfLayers >= 13;
            Layer13Label.Visible = _canvas.NumberOfLayers >= 13;
            LayersPanelPin13CheckBox.Visible = _canvas.NumberOfLayers >= 13;

            Layer14Panel.Visible = _canvas.NumberOfLayers >= 14;
            Layer14Label.Visible = _canvas.NumberOfLayers >= 14;
            LayersPanelPin14CheckBox.Visible = _canvas.NumberOfLayers >= 14;

            Layer15Panel.Visible = _canvas.NumberOfLayers >= 15;
            Layer15Label.Visible = _canvas.NumberOfLayers >= 15;
            LayersPanelPin15CheckBox.Visible = _canvas.NumberOfLayers >= 15;

            if (changeTheLayersScrollPanelHeight)
            {
                // Fits the list so it ends 2 pixels below the last visible layer row. A count
                // outside 2 to 15 leaves the height unchanged.
                switch (_canvas.NumberOfLayers)
                {
                    case 2: { LayersScrollPanel.Height = Layer2Panel.Top + Layer2Panel.Height + 2; break; }
                    case 3: { LayersScrollPanel.Height = Layer3Panel.Top + Layer3Panel.Height + 2; break; }
                    case 4: { LayersScrollPanel.Height = Layer4Panel.Top + Layer4Panel.Height + 2; break; }
                    case 5: { LayersScrollPanel.Height = Layer5Panel.Top + Layer5Panel.Height + 2; break; }
                    case 6: { LayersScrollPanel.Height = Layer6Panel.Top + Layer6Panel.Height + 2; break; }
                    case 7: { LayersScrollPanel.Height = Layer7Panel.Top + Layer7Panel.Height + 2; break; }
                    case 8: { LayersScrollPanel.Height = Layer8Panel.Top + Layer8Panel.Height + 2; break; }
                    case 9: { LayersScrollPanel.Height = Layer9Panel.Top + Layer9Panel.Height + 2; break; }
                    case 10: { LayersScrollPanel.Height = Layer10Panel.Top + Layer10Panel.Height + 2; break; }
                    case 11: { LayersScrollPanel.Height = Layer11Panel.Top + Layer11Panel.Height + 2; break; }
                    case 12: { LayersScrollPanel.Height = Layer12Panel.Top + Layer12Panel.Height + 2; break; }
                    case 13: { LayersScrollPanel.Height = Layer13Panel.Top + Layer13Panel.Height + 2; break; }
                    case 14: { LayersScrollPanel.Height = Layer14Panel.Top + Layer14Panel.Height + 2; break; }
                    case 15: { LayersScrollPanel.Height = Layer15Panel.Top + Layer15Panel.Height + 2; break; }
                    default: { break; }
                }
            }

            // The row pitch of the layer list is the step used when shrinking or growing it. This
            // assumes the rows are evenly spaced.
            int gap = Layer2Panel.Top - Layer1Panel.Top;

            bool allDone = false;
            // Repeats until settled: restack the buttons under the list, then shrink or grow the
            // list by one row. It stops when the layers panel fits above the horizontal scroll bar
            // or a limit is reached.
            while (!allDone)
            {
                // Buttons are stacked in pairs with a 10 pixel gap between pairs. The panel ends
                // 15 pixels below the last radio button.
                LayersPanelUpButton.Top = LayersScrollPanel.Top + LayersScrollPanel.Height + 10;
                LayersPanelDownButton.Top = LayersPanelUpButton.Top + LayersPanelUpButton.Height;
                LayersPanelDeleteButton.Top = LayersPanelDownButton.Top + LayersPanelDownButton.Height + 10;
                LayersPanelUseButton.Top = LayersPanelDeleteButton.Top + LayersPanelDeleteButton.Height;
                LayersPanelSwapLayersButton.Top = LayersPanelUseButton.Top + LayersPanelUseButton.Height + 10;
                LayersPanelSwapColorsButton.Top = LayersPanelSwapLayersButton.Top + LayersPanelSwapLayersButton.Height;
                LayersPanelInsertRadioButton.Top = LayersPanelSwapColorsButton.Top + LayersPanelSwapColorsButton.Height + 10;
                LayersPanelOverwriteRadioButton.Top = LayersPanelInsertRadioButton.Top + LayersPanelInsertRadioButton.Height;
                LayersPanel.Height = LayersPanelOverwriteRadioButton.Top + LayersPanelOverwriteRadioButton.Height + 15;

                // If the panel is too tall for the window, drop one row. This happens only while
                // the list is taller than Layer7Panel's top less one pitch, which sets a floor on
                // how short the list can get.
                if (((LayersPanel.Top + LayersPanel.Height) > HorizontalScrollBar.Top) && (LayersScrollPanel.Height > Layer7Panel.Top - gap - 1))
                {
                    LayersScrollPanel.Height -= gap;
                }
                else if (((LayersPanel.Top + LayersPanel.Height + gap) <= HorizontalScrollBar.Top) && (LayersScrollPanel.Height <= _canvas.NumberOfLayers * gap))
                {
                    // If there is room for another row and the list is no taller than one pitch
                    // per layer, add a row. For example, with a gap of 30 and 4 layers, the list
                    // grows while its height is 120 or less.
                    LayersScrollPanel.Height += gap;
                }
                else
                {
                    // Neither change applies, so the layout is settled.
                    allDone = true;
                }
            }

            // A layers panel that pokes outside the canvas area, for example after the window
            // shrinks, snaps to the canvas's top-right corner. A panel that fits stays where it
            // is.
            if ((LayersPanel.Left < CanvasPanel.Left) || (LayersPanel.Left + LayersPanel.Width > VerticalScrollBar.Left)
                || (LayersPanel.Top < CanvasPanel.Top) || (LayersPanel.Top + LayersPanel.Height > HorizontalScrollBar.Top))
            {
                LayersPanel.Left = VerticalScrollBar.Left - LayersPanel.Width;
                LayersPanel.Top = CanvasPanel.Top;
            }

            // Applies the same check to the drawing options panel. It goes 20 pixels left of the
            // layers panel when that fits inside the canvas, and otherwise goes to the top-right
            // corner.
            if ((DrawingOptionsPanel.Left < CanvasPanel.Left) || (DrawingOptionsPanel.Left + DrawingOptionsPanel.Width > VerticalScrollBar.Left)
                || (DrawingOptionsPanel.Top < CanvasPanel.Top) || (DrawingOptionsPanel.Top + DrawingOptionsPanel.Height > HorizontalScrollBar.Top))
            {
                if (LayersPanel.Left - DrawingOptionsPanel.Width - 20 < CanvasPanel.Left)
                {
                    DrawingOptionsPanel.Left = VerticalScrollBar.Left - DrawingOptionsPanel.Width;
                    DrawingOptionsPanel.Top = CanvasPanel.Top;
                }
                else
                {
                    DrawingOptionsPanel.Left = LayersPanel.Left - DrawingOptionsPanel.Width - 20;
                    DrawingOptionsPanel.Top = CanvasPanel.Top;
                }
            }

            // The corner check boxes sit inside the four corners of the tuck picture. They are
            // inset 3 pixels from the left, top and bottom, and 1 pixel from the right.
            TuckedNWCheckBox.Left = TuckACornerUnderPictureBox.Left + 3;
            TuckedNWCheckBox.Top = TuckACornerUnderPictureBox.Top + 3;

            TuckedNECheckBox.Left = TuckACornerUnderPictureBox.Left + TuckACornerUnderPictureBox.Width - TuckedNECheckBox.Width - 1;
            TuckedNECheckBox.Top = TuckACornerUnderPictureBox.Top + 3;

            TuckedSWCheckBox.Left = TuckACornerUnderPictureBox.Left + 3;
            TuckedSWCheckBox.Top = TuckACornerUnderPictureBox.Top + TuckACornerUnderPictureBox.Height - TuckedSWCheckBox.Height - 3;

            TuckedSECheckBox.Left = TuckACornerUnderPictureBox.Left + TuckACornerUnderPictureBox.Width - TuckedSECheckBox.Width - 1;
            TuckedSECheckBox.Top = TuckACornerUnderPictureBox.Top + TuckACornerUnderPictureBox.Height - TuckedSECheckBox.Height - 3;

            // The group boxes stack downward 10 pixels apart, and the options panel height ends 10
            // pixels below the last one.
            ColorGroupBox.Top = DrawingMethodGroupBox.Top + DrawingMethodGroupBox.Height + 10;
            TuckedGroupBox.Top = ColorGroupBox.Top + ColorGroupBox.Height + 10;
            DrawingOptionsPanel.Height = TuckedGroupBox.Top + TuckedGroupBox.Height + 10;

            // Undoes the indentation added on entry.
            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2) { _debugIndentation = new string(' ', _debugIndentation.Length - 2); }
        }

        /// <summary>
        /// Handles a click on a toolbox icon panel. The layer inspector toggles on or off in any
        /// drawing mode. Any other icon becomes the active tool only when drawing with tiles, so in
        /// other modes the click changes nothing. Returns false on every path.
        /// </summary>
        private bool ProcessAnIconClick(Panel iconPanel)
        {
            if (iconPanel == LayerInspectorPanel)
            {
                // Toggle the Layer Inspector tool.

                InitializeTheDirectDrawValues();
                // Replaces the shown bitmap with a copy of the screenshot, so later drawing on the
                // displayed bitmap leaves the screenshot intact.
                _canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
                CanvasPanel.Refresh();

                string onOrOff;
                bool showTheToolboxIcons;

                // Clicking the inspector while it is the active tool turns it off and brings the
                // toolbox icons back; otherwise it turns on and hides them.
                if (_activeTile.PanelControl == LayerInspectorPanel)
                {
                    // The assignments inside the call pass the values and name what each argument
                    // means.
                    ToggleTheLayerInspector(onOrOff = "OFF", showTheToolboxIcons = true);
                }
                else
                {
                    ToggleTheLayerInspector(onOrOff = "ON", showTheToolboxIcons = false);
                }

                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
            }
            else
            {
                // Select a tool from the toolbox (tail end, standing part, straight, curve, middle knot, sharp curve, pole, or eraser).

                if (DrawWithTilesRadioButton.Checked)
                {
                    // Records which tool was picked as a code from 1 to 8 in
                    // _canvas.PreviousPanelControl; any panel not listed gets 8.
                    _activeTile.PanelControl = iconPanel;
                    if (_activeTile.PanelControl == TailEndPanel) { _canvas.PreviousPanelControl = 1; }
                    else if (_activeTile.PanelControl == StandingPartPanel) { _canvas.PreviousPanelControl = 2; }
                    else if (_activeTile.PanelControl == StraightPanel) { _canvas.PreviousPanelControl = 3; }
                    else if (_activeTile.PanelControl == WideCurvePanel) { _canvas.PreviousPanelControl = 4; }
                    else if (_activeTile.PanelControl == RightAngleCurvePanel) { _canvas.PreviousPanelControl = 5; }
                    else if (_activeTile.PanelControl == SharpCurvePanel) { _canvas.PreviousPanelControl = 6; }
                    else if (_activeTile.PanelControl == PolePanel) { _canvas.PreviousPanelControl = 7; }
                    else { _canvas.PreviousPanelControl = 8; }
                    // The panel's Tag holds its tile number, which must convert to an integer.
                    _activeTile.TileNumber = Convert.ToInt32(_activeTile.PanelControl.Tag);
                    // Redraws the icons so the new selection shows, then redraws the cell border
                    // over the current cell.
                    DrawTheToolboxIcons();
                    DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
                }
            }

            return false;

        }

        /// <summary>
        /// Converts the selection rectangle from visible cells to array cells by adding each scroll
        /// bar's value minus 1. It then passes the inclusive bounds to Utility.RemoveGapsInLayers.
        /// For example, Left 2 and width 3 with a scroll value of 10 give array columns 11 to 13.
        /// </summary>
        private CellData[,] RemoveGapsInLayers(SelectionBorder selectionBorder, CellData[,] array, bool moveEveryLayer)
        {
            int left, top;
            left = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
            top = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;
            return Utility.RemoveGapsInLayers(array, left, top, left + selectionBorder.CellRectangle.Width - 1,
                top + selectionBorder.CellRectangle.Height - 1, moveEveryLayer);
        }

        /// <summary>
        /// Rebuilds pin flags from _pinnedLayers, a space-separated list of column-row-layer
        /// entries. For example, "3-5-1" sets IsPinned[1] on cell [3,5]. Null or blank text changes
        /// nothing, and this method only sets flags, never clears them.
        /// </summary>
        private void SetThePinnedFlags()
        {
            if (_pinnedLayers != null && _pinnedLayers.Trim() != "")
            {
                // Splitting on single spaces requires exactly one space between entries in the
                // trimmed text. Each entry needs three dash-separated integers, or the conversion
                // or indexing throws.
                string[] entries = _pinnedLayers.Trim().Split(' ');
                for (int i = 0; i <= entries.GetLength(0) - 1; i++)
                {
                    string[] fields = entries[i].Split('-');
                    int arrayColumn = Convert.ToInt32(fields[0]);
                    int arrayRow = Convert.ToInt32(fields[1]);
                    int layer = Convert.ToInt32(fields[2]);
                    _canvas.Array[arrayColumn, arrayRow].IsPinned[layer] = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds corner tuck flags from _tuckedCorners, a space-separated list of entries whose
        /// third and fourth fields are tested for "ne" and "nw".
        /// </summary>
        private void SetTheTuckedFlags()
        {
            if (_tuckedCorners != null && _tuckedCorners.Trim() != "")
            {
                string[] entries = _tuckedCorners.Trim().Split(' ');
                for (int i = 0; i <= entries.GetLength(0) - 1; i++)
                {
                    // Each entry needs at least four dash-separated fields, and the first two must
                    // be integers.
                    string[] fields = entries[i].Split('-');
                    int arrayColumn = Convert.ToInt32(fields[0]);
                    int arrayRow = Convert.ToInt32(fields[1]);

                    // A tucked corner is shared by two diagonal cells, so both get the flag: the
                    // NE corner of [c,r] is the SW corner of [c+1,r-1]. For example, "4-6-ne-nw"
                    // marks NE of [4,6], SW of [5,5], NW of [4,6] and SE of [3,5].
                    if (fields[2] == "ne")
                    {
                        _canvas.Array[arrayColumn, arrayRow].NECornerIsTucked = true;
                        _canvas.Array[arrayColumn + 1, arrayRow - 1].SWCornerIsTucked = true;
                    }

                    if (fields[3] == "nw")
                    {
                        _canvas.Array[arrayColumn, arrayRow].NWCornerIsTucked = true;
                        _canvas.Array[arrayColumn - 1, arrayRow - 1].SECornerIsTucked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the tile at an array cell to its next orientation, or to the previous one when
        /// reverse is set. With toolboxIconOnly, only the selected toolbox icon turns. Spinning is
        /// refused while a selection, the ropes panel or the layer inspector is active. Otherwise
        /// the new tile comes from lookup lists, is written to the cell's active layer with an undo
        /// entry, and the canvas is redrawn.
        /// </summary>
        private void SpinATile(int arrayColumn, int arrayRow, int tileNumber, bool reverse, bool toolboxIconOnly)
        {
            // Rotate an already drawn tile to its next position.

            if (toolboxIconOnly)
            {
                // Spin the selected toolbox tile.
                tileNumber = Convert.ToInt32(_activeTile.PanelControl.Tag);
            }
            else if (_selectionBorder.IsVisible || IndividualRopesPanel.Visible || _activeTile.PanelControl == LayerInspectorPanel)
            {
                // Don't let me spin a tile while the selection border is visible.
                // (This means the user has to unselect (re-select) the selection border before
                // spinning any tiles that were selected...Still a nuisance, but a nuisance I can live with.)
                return;
            }

            // Nothing is spun when there is no tile, direct drawing is on, or the pointer has
            // moved off the cell last used. In those cases the canvas is redrawn from the grid and
            // the method returns.
            if (tileNumber == 0 || DirectDrawRadioButton.Checked || _canvas.CurrentVisibleColumn != _canvas.PreviousColumn || _canvas.CurrentVisibleRow != _canvas.PreviousRow)
            {
                // A tile was not spun.
                bool adjustForVisibleCells, buildTheCypherString;
                // Clears the direct-draw state, then redraws the visible cells without rebuilding
                // the cypher string.
                InitializeTheDirectDrawValues();
                DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                    adjustForVisibleCells = false, buildTheCypherString = false);

                return;
            }
            else
            {
                // In bending mode, only the cell just drawn can be spun, and only once a first
                // zone has been recorded (DirectDrawFirstZone above -1).
                if (DrawByBendingRadioButton.Checked)
                {
                    // Spin - Draw by Bending.
                    if (_canvas.DirectDrawCell.X == arrayColumn && _canvas.DirectDrawCell.Y == arrayRow && _canvas.DirectDrawFirstZone > -1)
                    {
                        // Spin the tile that was just drawn.
                        string[] bendFields;
                        // Each list entry is comma-separated. Fields 1 to 4 hold two zone-and-tile
                        // pairs; field 0 is not read here.
                        int firstZone, secondZone, firstZoneValue, secondZoneValue;

                        // Note: The DrawByBendingTheRope, SpinReverse, and DrawByBendingTheRopeReverse lists are all lists of tiles (not toolbox icons).

                        if (reverse)
                        {
                            // Spin counter-clockwise (select a new tile).
                            bendFields = StaticLists.DrawByBendingTheRopeReverse[tileNumber].Split(',');
                            firstZone = Convert.ToInt32(bendFields[1]);
                            firstZoneValue = Convert.ToInt32(bendFields[2]);
                            secondZone = Convert.ToInt32(bendFields[3]);
                            secondZoneValue = Convert.ToInt32(bendFields[4]);
                        }
                        else
                        {
                            // Spin clockwise (select a new tile).
                            bendFields = StaticLists.DrawByBendingTheRope[tileNumber].Split(',');
                            firstZone = Convert.ToInt32(bendFields[1]);
                            firstZoneValue = Convert.ToInt32(bendFields[2]);
                            secondZone = Convert.ToInt32(bendFields[3]);
                            secondZoneValue = Convert.ToInt32(bendFields[4]);
                        }

                        // Takes the tile paired with the zone the drawing started from. For
                        // example, if fields 1 to 4 are 2, 17, 5, 23 and the first zone is 5, the
                        // result is tile 23. If neither zone matches, the tile number is left as
                        // it was.
                        if (firstZone == _canvas.DirectDrawFirstZone)
                        {
                            _activeTile.TileNumber = firstZoneValue;
                        }
                        else if (secondZone == _canvas.DirectDrawFirstZone)
                        {
                            _activeTile.TileNumber = secondZoneValue;
                        }
                    }
                    else
                    {
                        // A tile was not spun.
                        bool adjustForVisibleCells, buildTheCypherString;
                        // Redraws and returns as in the case above, here because the cell is not
                        // the one just drawn.
                        InitializeTheDirectDrawValues();
                        DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                            adjustForVisibleCells = false, buildTheCypherString = false);

                        return;
                    }
                }
                else if (DrawWithTilesRadioButton.Checked)
                {
                    // Spin - Draw with Tiles.

                    if (reverse)
                    {
                        // Spin counter-clockwise (select a new tile).
                        _activeTile.TileNumber = StaticLists.SpinReverse[tileNumber];
                    }
                    else
                    {
                        // Spin clockwise (select a new tile).
                        _activeTile.TileNumber = StaticLists.Spin[tileNumber];
                    }
                }
            }

            // The toolbox icon is updated in every mode that reaches this point, whether or not
            // the canvas changes.
            ChangeTheToolboxIcon();

            if (!toolboxIconOnly)
            {
                // In tiles mode the spin always applies; in bending mode it applies only when the
                // cell is the one just drawn.
                if (!DrawByBendingRadioButton.Checked || (_canvas.DirectDrawCell.X == arrayColumn && _canvas.DirectDrawCell.Y == arrayRow))
                {
                    // Save an entry for undo.

                    EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
                    // The four undo lists are pushed together so the same index in each describes
                    // one step. Only the cypher-string push decides whether Undo is enabled.
                    Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
                    Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
                    // Records the cell as "column-row" text, for example "7-3".
                    Utility.Push(arrayColumn.ToString() + "-" + arrayRow.ToString(), ref StaticLists.UndoCellBorder, false);

                    // Writes the new tile into the active layer only; the cell's other layers keep
                    // their tiles.
                    _canvas.Array[arrayColumn, arrayRow].TileNumber[_activeTile.Layer] = _activeTile.TileNumber;

                    // Redraw the canvas.
                    bool adjustForVisibleCells, buildTheCypherString;
                    // Redraws with the cypher string rebuilt, so it reflects the changed cell.
                    DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                        adjustForVisibleCells = false, buildTheCypherString = true);

                    // Marks the drawing as changed and refreshes the title bar.
                    _flags.DrawingWasModified = true;
                    UpdateTheTitleBar();
                }
            }
        }

        /// <summary>
        /// Ends the easter egg display: stops the timer, hides its label and panel, and brings back
        /// the canvas, the scroll bars and the panels that the View menu has checked.
        /// </summary>
        private void StopTheEasterEggAnimation()
        {
            Timer.Stop();
            EasterEggLabel.Visible = false;
            EasterEggPanel.Visible = false;
            CanvasPanel.Visible = true;
            DrawingOptionsPanel.Visible = ViewShowDrawingOptionsPanelMenuItem.Checked;
            HorizontalScrollBar.Visible = true;
            LayersPanel.Visible = ViewShowLayersPanelMenuItem.Checked;
            ToolboxPanel.Enabled = true;
            VerticalScrollBar.Enabled = true;
            UpdateTheTitleBar();
            // Lets pending window messages, such as repaints from the visibility changes, run
            // before the toolbox icons and layers are drawn again.
            Application.DoEvents();
            DrawTheToolboxIcons();
            DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
            // Returns keyboard focus to the canvas.
            CanvasPanel.Focus();
        }

        /// <summary>
        /// Behaves like the two-argument form with the red selection border shown.
        /// </summary>
        private void TheSelectedAreaHasBeenModified(SelectionBorder selectionBorder)
        {
            TheSelectedAreaHasBeenModified(selectionBorder, false);
        }

        /// <summary>
        /// Redraws the visible cells, then the selection border unless hidden, then the cell
        /// border, and copies the result into the selection panel. This order puts the borders over
        /// the tiles. When the border is hidden, the drawing is not marked as changed.
        /// </summary>
        private void TheSelectedAreaHasBeenModified(SelectionBorder selectionBorder, bool hideTheRedBorder)
        {
            // Draw the whole playing board onto the canvas (one cell and tile at a time).

            bool adjustForVisibleCells;
            bool buildTheCypherString;
            DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                adjustForVisibleCells = false, buildTheCypherString = true);

            if (!hideTheRedBorder)
            {
                DrawTheSelectionBorder(selectionBorder, _currentSettings.SelectionBorderColor);
            }

            DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

            CopyABitmapToSelectionPanel(hideTheRedBorder);

            if (!hideTheRedBorder)
            {
                _flags.DrawingWasModified = true;
                // The title bar gets the selection's top-left in array coordinates, using the same
                // scroll-bar offset as RemoveGapsInLayers.
                UpdateTheTitleBar(selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1, selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1);
            }
        }

        /// <summary>
        /// Redraws the pieces of neighboring tiles that meet at a tucked corner of the cell at
        /// [column,row], shown at visibleColumn and visibleRow. An NE tuck draws the south-east
        /// part of the tile to the north and the north-west part of the tile to the east. An NW
        /// tuck draws the north-east part of the tile to the west and the south-west part of the
        /// tile to the north.
        /// </summary>
        private void TuckTheCorners(int column, int row, int destinationWidthAndHeight, int destinationHalfWidth, int visibleColumn, int visibleRow)
        {
            int tileNumber, colorNumber, destinationLeft, destinationTop, layer;
            int firstUsedLayerNorth, firstUsedLayerWest;
            Point leftTop;
            string directionToDraw;

            // Neighbor lookups use column plus or minus 1 and row minus 1. A tucked cell in row 0,
            // or at the matching edge column, would index outside the array.
            if (_canvas.Array[column, row].NECornerIsTucked)
            {
                // The first used layer of each neighbor is found once and passed with every
                // layer's draw.
                firstUsedLayerNorth = FindTheFirstUsedLayer(column, row - 1);
                firstUsedLayerWest = FindTheFirstUsedLayer(column + 1, row);

                // Layers are drawn from the highest index down to 0, so layer 0's pieces are drawn
                // last.
                for (int l = _canvas.NumberOfLayers - 1; l >= 0; l--)
                {
                    tileNumber = _canvas.Array[column, row - 1].TileNumber[l];
                    colorNumber = _canvas.Array[column, row - 1].ColorNumber[l];
                    // The destination is moved up and left by TransparentBorderSize from the
                    // neighbor cell's top-left pixel. For example, a cell at pixel (120, 80) with
                    // a border of 4 draws at (116, 76).
                    leftTop = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(visibleColumn, visibleRow - 1, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
                    destinationLeft = leftTop.X - _canvas.TransparentBorderSize;
                    destinationTop = leftTop.Y - _canvas.TransparentBorderSize;
                    DrawATileOntoTheHiddenBitmap(column, row - 1, tileNumber, colorNumber, l, directionToDraw = "se",
                        destinationLeft, destinationTop, destinationWidthAndHeight, destinationHalfWidth, firstUsedLayerNorth);

                    tileNumber = _canvas.Array[column + 1, row].TileNumber[l];
                    colorNumber = _canvas.Array[column + 1, row].ColorNumber[l];
                    leftTop = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(visibleColumn + 1, visibleRow, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
                    destinationLeft = leftTop.X - _canvas.TransparentBorderSize;
                    destinationTop = leftTop.Y - _canvas.TransparentBorderSize;
                    DrawATileOntoTheHiddenBitmap(column + 1, row, tileNumber, colorNumber, l, directionToDraw = "nw",
                        destinationLeft, destinationTop, destinationWidthAndHeight, destinationHalfWidth, firstUsedLayerWest);
                }
            }

            if (_canvas.Array[column, row].NWCornerIsTucked)
            {
                firstUsedLayerWest = FindTheFirstUsedLayer(column - 1, row);
                firstUsedLayerNorth = FindTheFirstUsedLayer(column, row - 1);

                for (int l = _canvas.NumberOfLayers - 1; l >= 0; l--)
                {
                    tileNumber = _canvas.Array[column - 1, row].TileNumber[l];
                    colorNumber = _canvas.Array[column - 1, row].ColorNumber[l];
                    leftTop = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(visibleColumn - 1, visibleRow, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
                    destinationLeft = leftTop.X - _canvas.TransparentBorderSize;
                    destinationTop = leftTop.Y - _canvas.TransparentBorderSize;
                    DrawATileOntoTheHiddenBitmap(column - 1, row, tileNumber, colorNumber, l, directionToDraw = "ne",
                        destinationLeft, destinationTop, destinationWidthAndHeight, destinationHalfWidth, firstUsedLayerWest);

                    tileNumber = _canvas.Array[column, row - 1].TileNumber[l];
                    colorNumber = _canvas.Array[column, row - 1].ColorNumber[l];
                    leftTop = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(visibleColumn, visibleRow - 1, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
                    destinationLeft = leftTop.X - _canvas.TransparentBorderSize;
                    destinationTop = leftTop.Y - _canvas.TransparentBorderSize;
                    DrawATileOntoTheHiddenBitmap(column, row - 1, tileNumber, colorNumber, l, directionToDraw = "sw",
                        destinationLeft, destinationTop, destinationWidthAndHeight, destinationHalfWidth, firstUsedLayerNorth);
                }
            }
        }

        /// <summary>
        /// Switches the canvas to a named cell size and sets the cell, tile and border sizes from
        /// that size's stored values. It also checks the matching View menu item and shows the
        /// values in the text boxes. Returns the name as stored.
        /// </summary>
        private string ChangeTheCellSize(string cellSize)
        {
            if (_flags.ShowDebugMessages) { _debugIndentation += "  "; }// Do this first.

            // The selection border is tied to cell pixel positions, so it is removed before the
            // size changes.
            RemoveTheSelectionBorder();

            // All seven size items are cleared so that only the chosen one ends up checked.
            ViewSmallestCellSizeMenuItem.Checked = false;
            ViewSmallerCellSizeMenuItem.Checked = false;
            ViewSmallCellSizeMenuItem.Checked = false;
            ViewMediumCellSizeMenuItem.Checked = false;
            ViewLargeCellSizeMenuItem.Checked = false;
            ViewLargerCellSizeMenuItem.Checked = false;
            ViewLargestCellSizeMenuItem.Checked = false;

            // Strips menu accelerator ampersands, so "&Medium" becomes "Medium" and menu captions
            // can be passed in directly.
            _currentSettings.CellSize = cellSize.Replace("&", "");
            switch (_currentSettings.CellSize)
            {
                case "Large":
                    {
                        _canvas.CellWidthAndHeight = _canvas.LargeCellWidthAndHeight;
                        _canvas.TileWidthAndHeight = _canvas.LargeTileWidthAndHeight;
                        _canvas.TransparentBorderSize = _canvas.LargeTransparentBorderSize;
                        ViewLargeCellSizeMenuItem.Checked = true;
                        break;
                    }
                case "Larger":
                    {
                        _canvas.CellWidthAndHeight = _canvas.LargerCellWidthAndHeight;
                        _canvas.TileWidthAndHeight = _canvas.LargerTileWidthAndHeight;
                        _canvas.TransparentBorderSize = _canvas.LargerTransparentBorderSize;
                        ViewLargerCellSizeMenuItem.Checked = true;
                        break;
                    }
                case "Largest":
                    {
                        _canvas.CellWidthAndHeight = _canvas.LargestCellWidthAndHeight;
                        _canvas.TileWidthAndHeight = _canvas.LargestTileWidthAndHeight;
                        _canvas.TransparentBorderSize = _canvas.LargestTransparentBorderSize;
                        ViewLargestCellSizeMenuItem.Checked = true;
                        break;
                    }
                case "Medium":
                    {
                        _canvas.CellWidthAndHeight = _canvas.MediumCellWidthAndHeight;
                        _canvas.TileWidthAndHeight = _canvas.MediumTileWidthAndHeight;
                        _canvas.TransparentBorderSize = _canvas.MediumTransparentBorderSize;
                        ViewMediumCellSizeMenuItem.Checked = true;
                        break;
                    }
                case "Smaller":
                    {
                        _canvas.CellWidthAndHeight = _canvas.SmallerCellWidthAndHeight;
                        _canvas.TileWidthAndHeight = _canvas.SmallerTileWidthAndHeight;
                        _canvas.TransparentBorderSize = _canvas.SmallerTransparentBorderSize;
                        ViewSmallerCellSizeMenuItem.Checked = true;
                        break;
                    }
                case "Smallest":
                    {
                        _canvas.CellWidthAndHeight = _canvas.SmallestCellWidthAndHeight;
                        _canvas.TileWidthAndHeight = _canvas.SmallestTileWidthAndHeight;
                        _canvas.TransparentBorderSize = _canvas.SmallestTransparentBorderSize;
                        ViewSmallestCellSizeMenuItem.Checked = true;
                        break;
                    }
                // Any name not matched, including "Small", uses the small sizes.
                default:
                    {
                        _canvas.CellWidthAndHeight = _canvas.SmallCellWidthAndHeight;
                        _canvas.TileWidthAndHeight = _canvas.SmallTileWidthAndHeight;
                        _canvas.TransparentBorderSize = _canvas.SmallTransparentBorderSize;
                        ViewSmallCellSizeMenuItem.Checked = true;
                        break;
                    }
            }
            CellSizeTextBox.Text = _canvas.CellWidthAndHeight.ToString();
            TileSizeTextBox.Text = _canvas.TileWidthAndHeight.ToString();
            // Shows the border size negated; for example, a border of 4 shows as "-4".
            TopLeftCornerTextBox.Text = (_canvas.TransparentBorderSize * -1).ToString();


            // Trims the two spaces added on entry. The length check keeps the string length from
            // going negative if the indentation is already shorter than two.
            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2) { _debugIndentation = new string(' ', _debugIndentation.Length - 2); }
            // Returns the stripped name, which is also kept in _currentSettings.CellSize.
            return _currentSettings.CellSize;
        }

        /// <summary>
        /// Checks the View menu item for a zero-based tileset number, so 0 checks Tileset1. A
        /// number outside 0 to 8 leaves every item unchecked.
        /// </summary>
        private void CheckTheTilesetsMenuItem(int tilesetNumber)
        {
            ViewTileset1MenuItem.Checked = false;
            ViewTileset2MenuItem.Checked = false;
            ViewTileset3MenuItem.Checked = false;
            ViewTileset4MenuItem.Checked = false;
            ViewTileset5MenuItem.Checked = false;
            ViewTileset6MenuItem.Checked = false;
            ViewTileset7MenuItem.Checked = false;
            ViewTileset8MenuItem.Checked = false;
            ViewTileset9MenuItem.Checked = false;

            switch (tilesetNumber)
            {
                case 0: { ViewTileset1MenuItem.Checked = true; break; }
                case 1: { ViewTileset2MenuItem.Checked = true; break; }
                case 2: { ViewTileset3MenuItem.Checked = true; break; }
                case 3: { ViewTileset4MenuItem.Checked = true; break; }
                case 4: { ViewTileset5MenuItem.Checked = true; break; }
                case 5: { ViewTileset6MenuItem.Checked = true; break; }
                case 6: { ViewTileset7MenuItem.Checked = true; break; }
                case 7: { ViewTileset8MenuItem.Checked = true; break; }
                case 8: { ViewTileset9MenuItem.Checked = true; break; }
                default: { break; }
            }
        }
        #endregion Private Methods
    }
}
