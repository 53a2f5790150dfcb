/*
 * Handles keyboard and menu input for the main form, applies settings posted by other forms, and
 * builds edited copies of the canvas cell array. ProcessTheUsersInput maps an input name to a
 * function name through StaticLists.KnotMakerFunctions. While the Individual Ropes panel is open,
 * it blocks every function outside a fixed list, then dispatches through one switch to the handler
 * for that function. ReceiveMessagesFromForms reads NotifyMainForm and re-applies colors or a new
 * layer count. RemoveDuplicateTiles and ReverseTheLayers work on a deep copy of _canvas.Array over
 * the selection rectangle and return it, leaving _canvas.Array itself untouched. All of them read
 * the current cell from _canvas.CurrentArrayColumn/CurrentArrayRow and the active layer from
 * _activeTile.Layer.
 */
using System;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm
    {
        /// <summary>
        /// Runs one user action against the current cell and active layer. When
        /// dontLookForTheFunction is true, theUsersInput must already be a function name exactly as
        /// the switch spells it. Otherwise it is looked up as an input name. mouseX and mouseY are
        /// forwarded only to the tile-placing and swapping handlers. Input that is blank, matches
        /// no entry, or names a function with no case below returns without doing anything.
        /// </summary>
        void ProcessTheUsersInput (string theUsersInput, int mouseX, int mouseY, bool dontLookForTheFunction)
        {
            // zone and moveTheCellBorder are assigned only inside call arguments below. This lets
            // each call site show which value it passes.
            int color, zone;
            // Always set to true right before it is passed to ScrollTheCanvas; nothing else reads
            // it.
            bool moveTheCellBorder;
            // Stays "" when no list entry matches, and the check after the lookup then ends the
            // method.
            string theFunction = "";


            // Return if an entry wasn't actually made.
            if (theUsersInput.Trim () == "") return;

            // The color of the active layer in the current cell is read once, before any handler
            // runs. Every case that passes color sees the value as it was before that action. This
            // index is evaluated even for input that turns out to match nothing.
            color = _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].ColorNumber [_activeTile.Layer];



            // Get the function that corresponds to the user's input.
            #region
            if (dontLookForTheFunction)
                theFunction = theUsersInput;
            else
            {
                // Go through each function until a match is found.
                foreach (string function in StaticLists.KnotMakerFunctions)
                {
                    // Entries have the form "input=Function" or "inputA OR inputB=Function". An
                    // input matches if it is the whole left side, the first of an OR pair, or the
                    // name just before the "=". For example, with the entry "A OR B=Scroll up",
                    // both "A" and "B" match. The "=" must follow the input with no space between
                    // them.
                    if (function.StartsWith (theUsersInput + "=") ||
                        function.StartsWith (theUsersInput + " OR ") ||
                        function.Contains (" OR " + theUsersInput + "="))
                    {
                        // The first "=" splits the entry; everything after it is the function
                        // name.
                        int equalSignIndex = function.IndexOf ("=");
                        // The length passed is the number of characters after the "=". For
                        // "B=Scroll up", "=" is at index 1 and the length is 11 - 1 - 1 = 9, which
                        // yields "Scroll up". Trim removes spaces written around the "=" so the
                        // name matches a switch case exactly.
                        theFunction = function.Substring (equalSignIndex + 1, function.Length - equalSignIndex - 1).Trim ();
                        // The first matching entry wins, so when two entries share an input, their
                        // order in the list decides the function.
                        break;
                    }
                }
            }


            // Nothing matched.
            if (theFunction == "") return;
            #endregion



            // Individual Ropes panel is visible, so nothing can be modified until the user clicks OK or Cancel.
            #region
            if (IndividualRopesPanel.Visible &&
                theUsersInput != "Escape" &&
                theFunction != "Place a tile onto the canvas" &&
                theFunction != "Move the cell border left" &&
                theFunction != "Move the cell border right" &&
                theFunction != "Move the cell border up" &&
                theFunction != "Move the cell border down" &&
                theFunction != "Scroll left" &&
                theFunction != "Scroll right" &&
                theFunction != "Scroll left half a page" &&
                theFunction != "Scroll right half a page" &&
                theFunction != "Scroll up" &&
                theFunction != "Scroll down" &&
                theFunction != "Scroll up half a page" &&
                theFunction != "Scroll down half a page" &&
                theFunction != "Scroll to the top left corner of the canvas" &&
                theFunction != "Scroll to the bottom right corner of the canvas" &&
                theFunction != "Edit/Undo" &&
                theFunction != "Edit/Redo" &&
                theFunction != "Help/Help" &&
                theFunction != "Tools/Individual Ropes")
            {
                // IgnoreEscape is a shared flag set before the message box appears; it is not read
                // in this method.
                _flags.IgnoreEscape = true;
                // Scrolling, moving the cell border, placing a tile, undo/redo, help, Escape and
                // the Individual Ropes tool are still let through. Undo/redo, help and the
                // Individual Ropes tool have no case in the switch below, so here they pass the
                // guard and then do nothing.
                MessageBox.Show ("Please click OK or Cancel on the 'Individual Ropes' panel before " +
                                 "modifying the drawing.", "KnotMaker");
                // Returning here keeps the switch from touching the drawing while the panel is
                // open.
                return;
            }
            #endregion



            //--------------------------------
            // Finally, setup to process the request.
            //--------------------------------
            #region
            switch (theFunction)
            {
                // Each case reads the current cell and active layer at the moment it runs. The
                // only exception is color, which was captured above.
                case "Change the color of the current layer":
                    {
                        // Receives the cell, the active layer and that layer's current color
                        // number.
                        ChangeTheColorOfTheCurrentLayer (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow,
                            _activeTile.Layer, color);
                        break;
                    }
                case "Delete the current layer":
                    {
                        // Passes the tile number currently stored in the active layer, so the
                        // handler knows which tile it is deleting.
                        DeleteTheCurrentLayer (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, _activeTile.Layer,
                                                 _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber [_activeTile.Layer]);
                        break;
                    }
                case "Draw By Selecting endpoints N":
                    {
                        // The endpoint keys act only in Direct Draw mode; in the other drawing
                        // modes they are ignored.
                        if (!DirectDrawRadioButton.Checked) break;
                        // The assignments inside the call overwrite mouseX and mouseY with 0 and
                        // pass 0 for both. Zones follow a 3×3 grid read left to right, top to
                        // bottom: NW=1, N=2, NE=3, W=4, Center=5, E=6, SW=7, S=8, SE=9.
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 2);
                        break;
                    }
                case "Draw By Selecting endpoints NE":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 3);
                        break;
                    }
                case "Draw By Selecting endpoints NW":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 1);
                        break;
                    }
                case "Draw By Selecting endpoints S":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 8);
                        break;
                    }
                case "Draw By Selecting endpoints SE":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 9);
                        break;
                    }
                case "Draw By Selecting endpoints SW":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 7);
                        break;
                    }
                case "Draw By Selecting endpoints W":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 4);
                        break;
                    }
                case "Draw By Selecting endpoints Center":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 5);
                        break;
                    }
                case "Draw By Selecting endpoints E":
                    {
                        if (!DirectDrawRadioButton.Checked) break;
                        DirectDraw (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX = 0, mouseY = 0, zone = 6);
                        break;
                    }
                // The four selection-border cases below pass no arguments from here.
                case "Extend the selection border down":
                    {
                        ExtendTheSelectionBorderDown ();
                        break;
                    }
                case "Extend the selection border to the left":
                    {
                        ExtendTheSelectionBorderLeft ();
                        break;
                    }
                case "Extend the selection border to the right":
                    {
                        ExtendTheSelectionBorderRight ();
                        break;
                    }
                case "Extend the selection border up":
                    {
                        ExtendTheSelectionBorderUp ();
                        break;
                    }
                case "Finished bending a tile":
                    {
                        FinishedBendingATile ();
                        break;
                    }
                // The four cell-border moves are among the functions allowed while the Individual
                // Ropes panel is visible.
                case "Move the cell border down":
                    {
                        MoveTheCellBorderDown ();
                        break;
                    }
                case "Move the cell border left":
                    {
                        MoveTheCellBorderLeft ();
                        break;
                    }
                case "Move the cell border right":
                    {
                        MoveTheCellBorderRight ();
                        break;
                    }
                case "Move the cell border up":
                    {
                        MoveTheCellBorderUp ();
                        break;
                    }
                case "Move the current layer down":
                    {
                        // Passes the active layer's tile number, the color captured above, and its
                        // pinned flag, so the handler receives the layer's full state.
                        MoveTheCurrentLayerDown (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, _activeTile.Layer,
                                                   _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber [_activeTile.Layer],
                                                   color, _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].IsPinned [_activeTile.Layer]);
                        break;
                    }
                case "Move the current layer up":
                    {
                        // Takes the same arguments as moving the layer down; only the direction
                        // differs.
                        MoveTheCurrentLayerUp (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, _activeTile.Layer,
                                                 _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber [_activeTile.Layer],
                                                 color, _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].IsPinned [_activeTile.Layer]);
                        break;
                    }
                case "Place a tile onto the canvas":
                    {
                        // One of the few handlers that receives the caller's mouse position
                        // unchanged.
                        PlaceATileOntoTheCanvas (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow,
                                                   _activeTile.Layer, mouseX, mouseY);
                        break;
                    }
                case "Scroll down":
                    {
                        // The direction text passed here is what ScrollTheCanvas receives. Every
                        // scroll case passes true for moveTheCellBorder.
                        ScrollTheCanvas ("down", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll down half a page":
                    {
                        ScrollTheCanvas ("down half a page", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll left":
                    {
                        ScrollTheCanvas ("left", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll left half a page":
                    {
                        ScrollTheCanvas ("left half a page", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll right":
                    {
                        ScrollTheCanvas ("right", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll right half a page":
                    {
                        ScrollTheCanvas ("right half a page", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll to the bottom right corner of the canvas":
                    {
                        // The corner jumps pass their own direction strings, and like the other
                        // scrolls they are allowed while the Individual Ropes panel is open.
                        ScrollTheCanvas ("bottom right corner", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll to the top left corner of the canvas":
                    {
                        ScrollTheCanvas ("top left corner", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll up":
                    {
                        ScrollTheCanvas ("up", moveTheCellBorder = true);
                        break;
                    }
                case "Scroll up half a page":
                    {
                        ScrollTheCanvas ("up half a page", moveTheCellBorder = true);
                        break;
                    }
                case "Select Insert mode":
                    {
                        // Only the Insert button is set here. Overwrite is unchecked by the usual
                        // radio-button behaviour if both buttons share a container.
                        LayersPanelInsertRadioButton.Checked = true;
                        break;
                    }
                case "Select layer 1":
                    {
                        // Layer names are 1-based and indexes are 0-based. Setting
                        // DirectDrawFirstZone to -1 drops any half-started direct-draw stroke so
                        // it can't carry over to the new layer. A layer above the canvas's number of
                        // layers is hidden, so its key leaves the active layer as it is.
                        _activeTile.Layer = 0;
                        _canvas.DirectDrawFirstZone = -1;
                        // The layer display is redrawn for the current cell so it shows the newly
                        // active layer.
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 2":
                    {
                        // Layers 1 and 2 are selected without checking the layer count.
                        _activeTile.Layer = 1;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 3":
                    {
                        // Example: with NumberOfLayers = 2, "Select layer 3" breaks here and layer
                        // index 2 is never made active.
                        if (_canvas.NumberOfLayers < 3) break;
                        _activeTile.Layer = 2;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 4":
                    {
                        if (_canvas.NumberOfLayers < 4) break;
                        _activeTile.Layer = 3;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 5":
                    {
                        if (_canvas.NumberOfLayers < 5) break;
                        _activeTile.Layer = 4;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 6":
                    {
                        if (_canvas.NumberOfLayers < 6) break;
                        _activeTile.Layer = 5;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 7":
                    {
                        if (_canvas.NumberOfLayers < 7) break;
                        _activeTile.Layer = 6;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 8":
                    {
                        if (_canvas.NumberOfLayers < 8) break;
                        _activeTile.Layer = 7;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 9":
                    {
                        if (_canvas.NumberOfLayers < 9) break;
                        _activeTile.Layer = 8;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 10":
                    {
                        // Cases 4 through 15 repeat the same pattern. Case N checks that at least
                        // N layers exist, then sets index N - 1.
                        if (_canvas.NumberOfLayers < 10) break;
                        _activeTile.Layer = 9;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 11":
                    {
                        if (_canvas.NumberOfLayers < 11) break;
                        _activeTile.Layer = 10;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 12":
                    {
                        if (_canvas.NumberOfLayers < 12) break;
                        _activeTile.Layer = 11;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 13":
                    {
                        if (_canvas.NumberOfLayers < 13) break;
                        _activeTile.Layer = 12;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 14":
                    {
                        if (_canvas.NumberOfLayers < 14) break;
                        _activeTile.Layer = 13;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select layer 15":
                    {
                        if (_canvas.NumberOfLayers < 15) break;
                        _activeTile.Layer = 14;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select Overwrite mode":
                    {
                        // Mirrors "Select Insert mode" for the Overwrite button.
                        LayersPanelOverwriteRadioButton.Checked = true;
                        break;
                    }
                case "Select the Layer Inspector icon":
                    {
                        // Behaves as if the Layer Inspector icon had been clicked.
                        ProcessAnIconClick (LayerInspectorPanel);
                        break;
                    }
                case "Select the next layer":
                    {
                        // The highest valid index is NumberOfLayers - 1. With 4 layers and layer
                        // index 3 active, this breaks and the index does not move past 3.
                        if (_activeTile.Layer >= _canvas.NumberOfLayers - 1) break;
                        _activeTile.Layer++;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select the next Toolbox icon":
                    {
                        SelectTheNextToolboxIcon ();
                        break;
                    }
                case "Select the previous layer":
                    {
                        // Index 0 is the lowest layer, so "previous" stops there.
                        if (_activeTile.Layer <= 0) break;
                        _activeTile.Layer--;
                        _canvas.DirectDrawFirstZone = -1;
                        DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
                        break;
                    }
                case "Select the previous Toolbox icon":
                    {
                        SelectThePreviousToolboxIcon ();
                        break;
                    }
                case "Spin the current layer":
                    {
                        // reverse selects the spin direction. toolboxIconOnly false means the
                        // handler is called for the current cell's tile rather than only the
                        // toolbox icon.
                        SpinATile (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow,
                                     _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber [_activeTile.Layer],
                                     reverse: false, toolboxIconOnly: false);
                        break;
                    }
                case "Spin the current layer in reverse":
                    {
                        SpinATile (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow,
                                     _canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber [_activeTile.Layer],
                                     reverse: true, toolboxIconOnly: false);
                        break;
                    }
                case "Swap the colors":
                    {
                        // The mouse position is forwarded, as it is for "Swap the layers".
                        SwapTheColors (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX, mouseY);
                        break;
                    }
                case "Swap the layers":
                    {
                        SwapTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, mouseX, mouseY);
                        break;
                    }
                case "the 'Color' radio buttons":
                    {
                        TheColorRadioButtons ();
                        break;
                    }
                case "the 'Drawing Method' radio buttons":
                    {
                        // Each press cycles the three drawing methods: Tiles, then Bending, then
                        // Direct Draw, then back to Tiles. If none is checked, Tiles is chosen.
                        if (DrawWithTilesRadioButton.Checked)
                            DrawByBendingRadioButton.Checked = true;
                        else if (DrawByBendingRadioButton.Checked)
                            DirectDrawRadioButton.Checked = true;
                        else
                            DrawWithTilesRadioButton.Checked = true;
                        break;
                    }
                case "the 'Escape' function":
                    {
                        TheEscapeFunction ();
                        break;
                    }
                case "Toggle between Insert and Overwrite modes":
                    {
                        // Flips between the two layer-panel modes. If neither is checked, Insert
                        // is chosen.
                        if (LayersPanelInsertRadioButton.Checked)
                            LayersPanelOverwriteRadioButton.Checked = true;
                        else
                            LayersPanelInsertRadioButton.Checked = true;
                        break;
                    }
                case "Use the tile in the current layer":
                    {
                        // Passes the active layer's tile number and the color captured before the
                        // switch.
                        UseTheTileInTheCurrentLayer (_canvas.Array [_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber [_activeTile.Layer],
                                                       color);
                        break;
                    }
            }
            #endregion
        }




        /// <summary>
        /// Event handler that other forms trigger after setting fields on NotifyMainForm. The two
        /// checks are independent, so one call can apply new colors and a new layer count together.
        /// </summary>
        void ReceiveMessagesFromForms (object sender, EventArgs e)
        {
            bool adjustForVisibleCells;
            bool buildTheCypherString;


            // Apply the colors?
            if (NotifyMainForm.ApplyTheColors)
            {
                // Panel colors take effect immediately on the controls. Canvas colors are stored
                // in _currentSettings before DisplayTheTiles runs below.
                DrawingOptionsPanel.BackColor = IniData.DrawingOptionsPanelBackgroundColor;
                DrawingOptionsPanel.ForeColor = IniData.DrawingOptionsPanelFontColor;
                EasterEggButton.BackColor = IniData.ToolboxBackgroundColor;
                IndividualRopesPanel.BackColor = IniData.IndividualRopesBackgroundColor;
                IndividualRopesPanel.ForeColor = IniData.IndividualRopesFontColor;
                LayersPanel.BackColor = IniData.LayersPanelBackgroundColor;
                LayersPanel.ForeColor = IniData.LayersPanelFontColor;
                ToolboxPanel.BackColor = IniData.ToolboxBackgroundColor;
                ToolboxPanel.ForeColor = IniData.ToolboxFontColor;
                // The canvas, grid, cell-border, inspector-border and selection colors are copied
                // from IniData into the settings that the drawing code reads.
                _currentSettings.CanvasBackgroundColor = IniData.CanvasBackgroundColor;
                _currentSettings.CanvasGridLineColor = IniData.CanvasGridLineColor;
                _currentSettings.CellBorderColor = IniData.CellBorderColor;
                _currentSettings.LayerInspectorCellBorderColor = IniData.LayerInspectorCellBorderColor;
                _currentSettings.SelectionBorderColor = IniData.SelectionBorderColor;
                // Redraws only the visible cell range. The inline assignments pass false for
                // adjustForVisibleCells and for buildTheCypherString.
                DisplayTheTiles (_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                    adjustForVisibleCells = false, buildTheCypherString = false);
                // DoEvents lets pending window messages, such as repaints, run before the toolbox
                // icons are drawn.
                Application.DoEvents ();
                DrawTheToolboxIcons ();
            }


            // Has the number of layers changed?
            if (NotifyMainForm.NumberOfLayers > -1 && NotifyMainForm.NumberOfLayers != _canvas.NumberOfLayers)
            {
                // A value of -1 means no new count was posted. The array is validated against the
                // new count before any stored count changes.
                Utility.ValidateTheMaxLayerNumber (_canvas.Array, NotifyMainForm.NumberOfLayers);
                // The canvas and IniData are both updated to the new count, so later layer loops
                // and saved settings agree.
                _canvas.NumberOfLayers = NotifyMainForm.NumberOfLayers;
                IniData.NumberOfLayers = NotifyMainForm.NumberOfLayers;
                // Control positions are recalculated with changeTheLayersScrollPanelHeight set, so
                // the layers panel can fit the new number of rows.
                PositionTheFormControls (false, changeTheLayersScrollPanelHeight: true);
                DisplayTheTiles (_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                    adjustForVisibleCells = false, buildTheCypherString = false);
                // Redraws the layer list for the current cell after the tiles are redrawn.
                DrawTheLayers (_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
            }
        }




        /// <summary>
        /// Returns a copy of the canvas array in which, within the selection, repeated tiles of the
        /// same tile number and color inside one cell are cleared. Pinned copies are never cleared.
        /// Example, with layers [A, B, A pinned, A]: the upward pass clears layer 3 and gives [A,
        /// B, A pinned, 0]. The downward pass then clears layer 0 because of the pinned A above it,
        /// giving [0, B, A pinned, 0].
        /// </summary>
        CellData[,] RemoveDuplicateTiles (SelectionBorder selectionBorder)
        {
            int arrayX, arrayY;
            // All changes go into this deep copy; _canvas.Array is left as it was, and the caller
            // receives the copy.
            CellData[,] array = Utility.DeepCopyAnArray (_canvas.Array, _canvas.NumberOfLayers);

            // Converts the selection's visible cell position to an array index using the scroll
            // offset. Example: Left = 2 and a scroll value of 10 give arrayX = 11.
            arrayX = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
            arrayY = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;
            for (int i = arrayX; i <= arrayX + selectionBorder.CellRectangle.Width - 1; i++)
            {
                for (int j = arrayY; j <= arrayY + selectionBorder.CellRectangle.Height - 1; j++)
                {
                    // First pass, bottom layer upward. A tile number of 0 is skipped by the > 0
                    // test, which treats it as an empty layer.
                    for (int k = 0; k <= _canvas.NumberOfLayers - 2; k++)
                    {
                        if (array [i, j].TileNumber [k] > 0)
                        {
                            for (int m = k + 1; m <= _canvas.NumberOfLayers - 1; m++)
                            {
                                // A layer counts as a duplicate only if both the tile number and
                                // the color number match, and it is not pinned.
                                if (array [i, j].TileNumber [k] == array [i, j].TileNumber [m] &&
                                    array [i, j].ColorNumber [k] == array [i, j].ColorNumber [m] &&
                                    !array [i, j].IsPinned [m])
                                {
                                    // Only the tile number and pin flag are reset; the layer's
                                    // color number stays in place.
                                    array [i, j].TileNumber [m] = 0;
                                    array [i, j].IsPinned [m] = false;
                                }
                            }
                        }
                    }

                    // Second pass, top layer downward. This pass lets a pinned or surviving upper
                    // copy clear unpinned matches below it, which the first pass cannot do.
                    for (int k = _canvas.NumberOfLayers - 1; k >= 1; k--)
                    {
                        if (array [i, j].TileNumber [k] > 0)
                        {
                            for (int m = k - 1; m >= 0; m--)
                            {
                                if (array [i, j].TileNumber [k] == array [i, j].TileNumber [m] &&
                                    array [i, j].ColorNumber [k] == array [i, j].ColorNumber [m] &&
                                    !array [i, j].IsPinned [m])
                                {
                                    array [i, j].TileNumber [m] = 0;
                                    array [i, j].IsPinned [m] = false;
                                }
                            }
                        }
                    }
                }
            }
            // The caller gets a new array and decides whether to apply it.
            return array;
        }

        /// <summary>
        /// Returns a copy of the canvas array in which each selected cell's layer stack is turned
        /// upside down, along with moved tucked-corner flags. Shows one warning after the loop if
        /// any swapped layer was pinned.
        /// </summary>
        CellData[,] ReverseTheLayers (SelectionBorder selectionBorder)
        {
            #region
            // If any of the tiles in the array have tucked corners, then those corners may need to be moved to different cells.
            // This sub only expects to find a top corner or a bottom corner in any array element, but not both.
            //
            //       ↓
            //      ╲╱
            //      ╱╲       NE tucked corner is jumped over,
            // ΞXΞ  ╳╳ ΞXΞ   then it's still a NE tucked corner.
            //
            //       ↓
            //      ╲╱
            // ΞXΞ  ╲╱XΞΞ   Same here, jumped over and still a NE
            //           ╱
            #endregion

            int arrayX, arrayY, tempTile, reverseI;
            int tempColor;
            bool tempPinned;
            // The swaps and corner changes are made in this deep copy, not in _canvas.Array.
            CellData[,] array = Utility.DeepCopyAnArray (_canvas.Array, _canvas.NumberOfLayers);
            // The selection's visible position is turned into array indexes with the scroll
            // offsets, as in RemoveDuplicateTiles.
            arrayX = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
            arrayY = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;
            // Integer division sets how many swaps are made. With 5 layers this is 2, so layers
            // 0↔4 and 1↔3 swap and layer 2 stays in place.
            int middleOfTheArray = _canvas.NumberOfLayers / 2;
            // Collected across all cells so that the warning appears once, not once per cell.
            bool pinnedTilesAreInTheSelection = false;


            // Work along the top half of the array.
            for (int i = arrayX; i <= arrayX + selectionBorder.CellRectangle.Width - 1; i++)
            {
                for (int j = arrayY; j <= arrayY + selectionBorder.CellRectangle.Height - 1; j++)
                {
                    // reverseI walks down from the top layer while k walks up, pairing each layer
                    // with its mirror.
                    reverseI = _canvas.NumberOfLayers - 1;
                    for (int k = 0; k <= middleOfTheArray - 1; k++)
                    {
                        #region
                        // Warn the user to check the result.
                        if (array [i, j].IsPinned [k] || array [i, j].IsPinned [reverseI]) pinnedTilesAreInTheSelection = true;


                        // Reverse the tiles.
                        tempTile = array [i, j].TileNumber [k];
                        tempColor = array [i, j].ColorNumber [k];
                        tempPinned = array [i, j].IsPinned [k];
                        // Tile number, color number and pin flag move together, so each layer
                        // keeps its full state at its new position.
                        array [i, j].TileNumber [k] = array [i, j].TileNumber [reverseI];
                        array [i, j].ColorNumber [k] = array [i, j].ColorNumber [reverseI];
                        array [i, j].IsPinned [k] = array [i, j].IsPinned [reverseI];
                        array [i, j].TileNumber [reverseI] = tempTile;
                        array [i, j].ColorNumber [reverseI] = tempColor;
                        array [i, j].IsPinned [reverseI] = tempPinned;
                        // After this step reverseI stays equal to NumberOfLayers - 1 - k for the
                        // next pair.
                        reverseI--;
                        #endregion
                    }

                    // Check these corners.
                    if (_canvas.Array [i, j].SWCornerIsTucked)
                    {
                        // Corner flags are read from the unchanged _canvas.Array, so flags set on
                        // neighbours earlier in this loop do not trigger a second move. A tucked
                        // SW corner is cleared along with the NE flag of the cell diagonally
                        // below-left. NW is then set on the cell below, and SE on the cell to the
                        // left.
                        array [i, j].SWCornerIsTucked = false;
                        array [i - 1, j + 1].NECornerIsTucked = false;
                        array [i, j + 1].NWCornerIsTucked = true;
                        array [i - 1, j].SECornerIsTucked = true;
                    }
                    if (_canvas.Array [i, j].NWCornerIsTucked)
                    {
                        // A tucked NW corner is cleared together with the SE flag of the cell
                        // diagonally above-left. NE is then set on the cell to the left, and SW on
                        // the cell above.
                        array [i, j].NWCornerIsTucked = false;
                        array [i - 1, j - 1].SECornerIsTucked = false;
                        array [i - 1, j].NECornerIsTucked = true;
                        array [i, j - 1].SWCornerIsTucked = true;
                    }
                }
            }
            // Shown only once, after every cell in the selection has been reversed.
            if (pinnedTilesAreInTheSelection) MessageBox.Show ("The pinned tiles in the selected area will move to a different layer, " +
                                                               "which can affect the rope crossings.\n\nCheck your drawing carefully.", "Warning");
            // The reversed copy is returned; applying it is left to the caller.
            return array;
        }
    }
}
