using System;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Turns a click on one of the drawing-option buttons into a shortcut command string chosen
		/// by the control's Name, so every case label must match a designer control name exactly.
		/// The string is then handed to ProcessTheUsersInput, which carries out the action.
		/// </summary>
		private void DrawingOptionsButtons_Click(object sender, EventArgs e)
		{
			string shortcutName = "";       // This will determine what action to perform
			string buttonName = ((Control)sender).Name;       // The name of the selected control

			switch (buttonName)
			{
			case "BendingRopesClockwiseButton":           shortcutName = "Spin the current layer"; break;
			case "BendingRopesCounterClockwiseButton":    shortcutName = "Spin the current layer in reverse"; break;
			case "BendingRopesNextButton":                shortcutName = "Finished bending a tile"; break;
			// The nine direct-draw buttons cover the centre of the cell and its eight compass
			// points, one command string for each.
			case "DirectDrawCenterButton":                shortcutName = "Draw By Selecting endpoints Center"; break;
			case "DirectDrawEButton":                     shortcutName = "Draw By Selecting endpoints E"; break;
			case "DirectDrawNButton":                     shortcutName = "Draw By Selecting endpoints N"; break;
			case "DirectDrawNEButton":                    shortcutName = "Draw By Selecting endpoints NE"; break;
			case "DirectDrawNWButton":                    shortcutName = "Draw By Selecting endpoints NW"; break;
			case "DirectDrawSButton":                     shortcutName = "Draw By Selecting endpoints S"; break;
			case "DirectDrawSEButton":                    shortcutName = "Draw By Selecting endpoints SE"; break;
			case "DirectDrawSWButton":                    shortcutName = "Draw By Selecting endpoints SW"; break;
			case "DirectDrawWButton":                     shortcutName = "Draw By Selecting endpoints W"; break;
			}

			// The command string goes to ProcessTheUsersInput, which picks the action; the two
			// numbers and the flag are passed as fixed values from here.
			ProcessTheUsersInput(shortcutName, 0, 0, true);
			CanvasPanel.Focus();             // Keep the keyboard input focus on the drawing area
		}

		/// <summary>
		/// Handles CheckedChanged for the five colour radio buttons, the three drawing-method radio
		/// buttons and the four tucked-corner check boxes. A radio group raises this event for the
		/// button being unchecked as well as the one being checked, so each radio case tests
		/// Checked and acts only for the newly selected button. Check boxes act in both directions,
		/// because the corner is set to whatever Checked now says.
		/// </summary>
		private void DrawingOptionsControls_CheckedChanged(object sender, EventArgs e)
		{
			// While this flag is set, every change is ignored, including the undo pushes and
			// corner edits below, and focus is not moved back to the canvas.
			if (_flags.IgnoreCheckedChanged) return;

			switch (((Control)sender).Name)
			{
			// NOTE: These Checked events also occur when you call event.PerformClick()

			case "Color1RadioButton":
				// The colour index passed on is zero-based: Color1 gives 0 and Color5 gives 4.
				if (Color1RadioButton.Checked) ChangeTheRopeColor(0);
				break;
			case "Color2RadioButton":
				if (Color2RadioButton.Checked) ChangeTheRopeColor(1);
				break;
			case "Color3RadioButton":
				if (Color3RadioButton.Checked) ChangeTheRopeColor(2);
				break;
			case "Color4RadioButton":
				if (Color4RadioButton.Checked) ChangeTheRopeColor(3);
				break;
			case "Color5RadioButton":
				if (Color5RadioButton.Checked) ChangeTheRopeColor(4);
				break;
			// Selecting-endpoints mode turns off the tile labels and panels and the bending
			// controls, and turns on the nine zone buttons.
			case "DirectDrawRadioButton":
				if (DirectDrawRadioButton.Checked)
				{
					// The hand cursor is shown only in this mode; the other two modes put back the
					// default cursor.
					Cursor = Cursors.Hand;

					TailEndLabel.Enabled = false;
					StandingPartLabel.Enabled = false;
					StandingPartLabel2.Enabled = false;
					StraightLabel.Enabled = false;
					WideCurveLabel.Enabled = false;
					RightAngleCurveLabel2.Enabled = false;
					RightAngleCurveLabel.Enabled = false;
					WideCurveLabel2.Enabled = false;
					SharpCurveLabel.Enabled = false;
					SharpCurveLabel2.Enabled = false;
					PoleLabel.Enabled = false;
					CustomLabel.Enabled = false;

					TailEndPanel.Visible = false;
					StandingPartPanel.Visible = false;
					StraightPanel.Visible = false;
					WideCurvePanel.Visible = false;
					RightAngleCurvePanel.Visible = false;
					SharpCurvePanel.Visible = false;
					PolePanel.Visible = false;
					CustomPanel.Visible = false;

					BendingRopesClockwiseButton.Enabled = false;
					BendingRopesCounterClockwiseButton.Enabled = false;
					// The old image is disposed before a new one is assigned, so its GDI handle is
					// released. The button gets its own Bitmap copy, so a later dispose here never
					// touches the bitmap that _canvas holds.
					BendingRopesClockwiseButton.Image?.Dispose();
					BendingRopesClockwiseButton.Image = new Bitmap(_canvas.ClockwiseDisabledBitmap);
					BendingRopesCounterClockwiseButton.Image?.Dispose();
					BendingRopesCounterClockwiseButton.Image = new Bitmap(_canvas.CounterClockwiseDisabledBitmap);
					BendingRopesNextButton.Enabled = false;
					// The layers-panel Use button is off here; only tile mode can turn it on.
					LayersPanelUseButton.Enabled = false;

					DirectDrawNWButton.Enabled = true;
					DirectDrawNButton.Enabled = true;
					DirectDrawNEButton.Enabled = true;
					DirectDrawWButton.Enabled = true;
					DirectDrawCenterButton.Enabled = true;
					DirectDrawEButton.Enabled = true;
					DirectDrawSWButton.Enabled = true;
					DirectDrawSButton.Enabled = true;
					DirectDrawSEButton.Enabled = true;

					// After the controls are set, the direct-draw button colours are reset, the
					// layer inspector is turned off and the toolbox icons are redrawn for the new
					// state.
					ResetTheDirectDrawButtonColors();
					ToggleTheLayerInspector("OFF", false);
					DrawTheToolboxIcons();
					_canvas.DirectDrawFirstZone = -1;       // Use a value outside the expected range
					// The displayed bitmap is replaced with a clone of the screenshot, so later
					// drawing on it leaves the screenshot unchanged. The canvas is refreshed first
					// and the layers and cell border are drawn on top afterwards, so the overlays
					// are not painted over.
					_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
					CanvasPanel.Refresh();
					DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
					DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

					// The stored drawing method is one of three strings: "Selecting Endpoints",
					// "Bending Ropes" or "Placing Tiles".
					_currentSettings.DrawingMethod = "Selecting Endpoints";
				}
				break;
			// Bending mode is the mirror of the endpoint mode: it enables the spin and next
			// buttons with the enabled-state bitmaps and disables all nine zone buttons.
			case "DrawByBendingRadioButton":
				if (DrawByBendingRadioButton.Checked)
				{
					Cursor = Cursors.Default;

					TailEndLabel.Enabled = false;
					StandingPartLabel.Enabled = false;
					StandingPartLabel2.Enabled = false;
					StraightLabel.Enabled = false;
					WideCurveLabel.Enabled = false;
					RightAngleCurveLabel2.Enabled = false;
					RightAngleCurveLabel.Enabled = false;
					WideCurveLabel2.Enabled = false;
					SharpCurveLabel.Enabled = false;
					SharpCurveLabel2.Enabled = false;
					PoleLabel.Enabled = false;
					CustomLabel.Enabled = false;

					// This prevents the mouse events from being activated
					TailEndPanel.Visible = false;
					StandingPartPanel.Visible = false;
					StraightPanel.Visible = false;
					WideCurvePanel.Visible = false;
					RightAngleCurvePanel.Visible = false;
					SharpCurvePanel.Visible = false;
					PolePanel.Visible = false;
					CustomPanel.Visible = false;

					BendingRopesClockwiseButton.Enabled = true;
					BendingRopesCounterClockwiseButton.Enabled = true;
					BendingRopesClockwiseButton.Image?.Dispose();
					BendingRopesClockwiseButton.Image = new Bitmap(_canvas.ClockwiseBitmap);
					BendingRopesCounterClockwiseButton.Image?.Dispose();
					BendingRopesCounterClockwiseButton.Image = new Bitmap(_canvas.CounterClockwiseBitmap);
					BendingRopesNextButton.Enabled = true;
					LayersPanelUseButton.Enabled = false;

					DirectDrawNWButton.Enabled = false;
					DirectDrawNButton.Enabled = false;
					DirectDrawNEButton.Enabled = false;
					DirectDrawWButton.Enabled = false;
					DirectDrawCenterButton.Enabled = false;
					DirectDrawEButton.Enabled = false;
					DirectDrawSWButton.Enabled = false;
					DirectDrawSButton.Enabled = false;
					DirectDrawSEButton.Enabled = false;

					ResetTheDirectDrawButtonColors();
					ToggleTheLayerInspector("OFF", false);
					DrawTheToolboxIcons();
					_canvas.DirectDrawFirstZone = -1;       // Use a value outside the expected range
					_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
					CanvasPanel.Refresh();
					DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
					DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

					_currentSettings.DrawingMethod = "Bending Ropes";
				}
				break;
			case "DrawWithTilesRadioButton":
				// Tile mode shows the tile panels and labels and turns off the bending and zone
				// controls. CustomPanel.Tag must hold a boxed int here, because the cast would
				// throw on anything else.
				if (DrawWithTilesRadioButton.Checked)
				{
					Cursor = Cursors.Default;

					// Don't enable this group if there are no custom tiles (since after placing a custom tile, you can never turn this group back off, even if you click the new button to return to the default set of tiles)
					if ((int)(CustomPanel.Tag) == 0)
					{
						// CustomLabel is left out of the label list further down, so this test
						// alone decides whether it is enabled.
						CustomLabel.Enabled = false;
						CustomPanel.Enabled = false;
					}
					else
					{
						CustomLabel.Enabled = true;
						CustomPanel.Enabled = true;
					}
					BendingRopesClockwiseButton.Enabled = false;
					BendingRopesCounterClockwiseButton.Enabled = false;
					BendingRopesClockwiseButton.Image?.Dispose();
					BendingRopesClockwiseButton.Image = new Bitmap(_canvas.ClockwiseDisabledBitmap);
					BendingRopesCounterClockwiseButton.Image?.Dispose();
					BendingRopesCounterClockwiseButton.Image = new Bitmap(_canvas.CounterClockwiseDisabledBitmap);
					BendingRopesNextButton.Enabled = false;
					LayersPanelUseButton.Enabled = LayersPanelDeleteButton.Enabled;         // Only enable this button if there is a change to make (the Delete button will be enabled, but this..
					                                                                        // ..button might not be, which is possible if this radio button was just selected and was showing a tucked corner or a different tile)

					DirectDrawNWButton.Enabled = false;
					DirectDrawNButton.Enabled = false;
					DirectDrawNEButton.Enabled = false;
					DirectDrawWButton.Enabled = false;
					DirectDrawCenterButton.Enabled = false;
					DirectDrawEButton.Enabled = false;
					DirectDrawSWButton.Enabled = false;
					DirectDrawSButton.Enabled = false;
					DirectDrawSEButton.Enabled = false;

					TailEndLabel.Enabled = true;
					StandingPartLabel.Enabled = true;
					StandingPartLabel2.Enabled = true;
					StraightLabel.Enabled = true;
					WideCurveLabel.Enabled = true;
					RightAngleCurveLabel2.Enabled = true;
					RightAngleCurveLabel.Enabled = true;
					WideCurveLabel2.Enabled = true;
					SharpCurveLabel.Enabled = true;
					SharpCurveLabel2.Enabled = true;
					PoleLabel.Enabled = true;

					TailEndPanel.Visible = true;
					StandingPartPanel.Visible = true;
					StraightPanel.Visible = true;
					WideCurvePanel.Visible = true;
					RightAngleCurvePanel.Visible = true;
					SharpCurvePanel.Visible = true;
					PolePanel.Visible = true;
					CustomPanel.Visible = true;

					// Unlike the other two modes, tile mode calls InitializeTheDirectDrawValues
					// instead of only resetting the first zone. It passes true to the layer
					// inspector toggle, and it does not redraw the layers after the refresh.
					DrawTheToolboxIcons();
					ResetTheDirectDrawButtonColors();
					ToggleTheLayerInspector("OFF", true);
					InitializeTheDirectDrawValues();
					_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
					CanvasPanel.Refresh();
					DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

					_currentSettings.DrawingMethod = "Placing Tiles";
				}
				break;
			// Each tucked-corner case first pushes four undo snapshots (cypher string, pinned
			// layers, tucked corners, current cell) in the same order as the colour handler, so
			// the undo lists stay aligned. Only the result of the first push decides whether Undo
			// is enabled.
			case "TuckedNECheckBox":
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked);
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder);

				// A corner point is shared by four cells, and a tuck is stored on the two cells
				// that meet diagonally across it. Example: with the current cell at (5,5), its NE
				// corner pairs with the SW corner of (6,4).
				_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].NECornerIsTucked = TuckedNECheckBox.Checked;
				_canvas.Array[_canvas.CurrentArrayColumn + 1, _canvas.CurrentArrayRow - 1].SWCornerIsTucked = TuckedNECheckBox.Checked;

				// Tucking clears the other diagonal at the same point, the SE corner of (c,r-1)
				// and the NW corner of (c+1,r), so only one diagonal pair is tucked at any point.
				// Unchecking leaves that other pair as it was.
				if (TuckedNECheckBox.Checked)
				{
					_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow - 1].SECornerIsTucked = false;
					_canvas.Array[_canvas.CurrentArrayColumn + 1, _canvas.CurrentArrayRow].NWCornerIsTucked = false;
				}

				// All visible tiles are redrawn, because one corner change can alter up to four
				// cells.
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);

				// Track changes to the file
				_flags.DrawingWasModified = true;
				// The title bar is updated after the modified flag is set, so it shows the unsaved
				// state.
				UpdateTheTitleBar();
				break;
			// The NW corner of (c,r) pairs with the SE corner of (c-1,r-1). Tucking it clears the
			// SW corner of (c,r-1) and the NE corner of (c-1,r). Example: from (5,5) the pair is
			// (4,4), and the cleared corners are on (5,4) and (4,5).
			case "TuckedNWCheckBox":
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked);
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder);

				_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].NWCornerIsTucked = TuckedNWCheckBox.Checked;
				_canvas.Array[_canvas.CurrentArrayColumn - 1, _canvas.CurrentArrayRow - 1].SECornerIsTucked = TuckedNWCheckBox.Checked;

				if (TuckedNWCheckBox.Checked)
				{
					_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow - 1].SWCornerIsTucked = false;
					_canvas.Array[_canvas.CurrentArrayColumn - 1, _canvas.CurrentArrayRow].NECornerIsTucked = false;
				}

				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);

				// Track changes to the file
				_flags.DrawingWasModified = true;
				UpdateTheTitleBar();
				break;
			// The SE corner of (c,r) pairs with the NW corner of (c+1,r+1). Tucking it clears the
			// NE corner of (c,r+1) and the SW corner of (c+1,r).
			case "TuckedSECheckBox":
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked);
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder);

				_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].SECornerIsTucked = TuckedSECheckBox.Checked;
				_canvas.Array[_canvas.CurrentArrayColumn + 1, _canvas.CurrentArrayRow + 1].NWCornerIsTucked = TuckedSECheckBox.Checked;

				if (TuckedSECheckBox.Checked)
				{
					_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow + 1].NECornerIsTucked = false;
					_canvas.Array[_canvas.CurrentArrayColumn + 1, _canvas.CurrentArrayRow].SWCornerIsTucked = false;
				}

				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);

				// Track changes to the file
				_flags.DrawingWasModified = true;
				UpdateTheTitleBar();
				break;
			// The SW corner of (c,r) pairs with the NE corner of (c-1,r+1). Tucking it clears the
			// SE corner of (c-1,r) and the NW corner of (c,r+1).
			case "TuckedSWCheckBox":
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked);
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder);

				_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].SWCornerIsTucked = TuckedSWCheckBox.Checked;
				_canvas.Array[_canvas.CurrentArrayColumn - 1, _canvas.CurrentArrayRow + 1].NECornerIsTucked = TuckedSWCheckBox.Checked;

				if (TuckedSWCheckBox.Checked)
				{
					_canvas.Array[_canvas.CurrentArrayColumn - 1, _canvas.CurrentArrayRow].SECornerIsTucked = false;
					_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow + 1].NWCornerIsTucked = false;
				}

				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);

				// Track changes to the file
				_flags.DrawingWasModified = true;
				UpdateTheTitleBar();
				break;
			}

			CanvasPanel.Focus();       // Keep the keyboard input focus on the drawing area
		}

		/// <summary>
		/// Recolours the selected area when a colour button is clicked while a selection border is
		/// visible. Click fires even when the button is already checked, unlike CheckedChanged, so
		/// the same colour can be applied to one selection after another. Without a visible
		/// selection, only the keyboard focus changes.
		/// </summary>
		private void DrawingOptionsControls_Click(object sender, EventArgs e)
		{
			// This value is read only when changesHaveBeenMade is true, so its default of 0 never
			// applies colour by itself.
			int buttonNumber = 0;           // 0-4, one for each color button
			string buttonName = ((Control)sender).Name;       // The name of the selected control
			bool changesHaveBeenMade = false;

			switch (buttonName)
			{
			// NOTE: These Click events also occur when you press the keyboard shortcut, or if you call event.PerformClick()
			case "Color1RadioButton":
				if (Color1RadioButton.Checked && _selectionBorder.IsVisible) { buttonNumber = 0; changesHaveBeenMade = true; }
				break;
			case "Color2RadioButton":
				if (Color2RadioButton.Checked && _selectionBorder.IsVisible) { buttonNumber = 1; changesHaveBeenMade = true; }
				break;
			case "Color3RadioButton":
				if (Color3RadioButton.Checked && _selectionBorder.IsVisible) { buttonNumber = 2; changesHaveBeenMade = true; }
				break;
			case "Color4RadioButton":
				if (Color4RadioButton.Checked && _selectionBorder.IsVisible) { buttonNumber = 3; changesHaveBeenMade = true; }
				break;
			case "Color5RadioButton":
				if (Color5RadioButton.Checked && _selectionBorder.IsVisible) { buttonNumber = 4; changesHaveBeenMade = true; }
				break;
			}

			if (changesHaveBeenMade)
			{
				// Track changes to the file
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked);
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder);

				// ColorTheSelectedArea returns the array, which is assigned back to _canvas.Array.
				// TheSelectedAreaHasBeenModified is then given the same selection border to handle
				// what follows the change.
				_canvas.Array = ColorTheSelectedArea(_selectionBorder.CellRectangle, buttonNumber);
				TheSelectedAreaHasBeenModified(_selectionBorder);
			}

			CanvasPanel.Focus();       // Keep the keyboard input focus on the drawing area
		}

		/// <summary>
		/// Dragging the title label moves the whole panel. MouseDown stores where the pointer sits
		/// inside the label, MouseMove uses that offset to place the panel while the left button is
		/// held, and MouseUp ends the drag.
		/// </summary>
		private void DrawingOptionsPanelTitleLabel_MouseDown(object sender, MouseEventArgs e)
		{
			// NOTE: The DrawingOptionsPanelTitleLabel_MouseDown and DrawingOptionsPanelTitleLabel_MouseUp methods go together

			_mouse.Offset.X = e.X;
			_mouse.Offset.Y = e.Y;

			// The offset is stored for any button, but only the left button starts a drag.
			if (e.Button == MouseButtons.Left) _mouse.LeftButtonIsDown = true;
		}

		private void DrawingOptionsPanelTitleLabel_MouseMove(object sender, MouseEventArgs e)
		{
			if ( _mouse.LeftButtonIsDown )
			{
				// The pointer position is in label coordinates; GetTheNewPanelLocation combines it
				// with the stored offset and returns the panel's new top-left corner.
				Point newPanelLocation = GetTheNewPanelLocation(e.X, e.Y, _mouse.Offset, DrawingOptionsPanel, false);

				DrawingOptionsPanel.Left = newPanelLocation.X;
				DrawingOptionsPanel.Top = newPanelLocation.Y;
			}
		}

		private void DrawingOptionsPanelTitleLabel_MouseUp(object sender, MouseEventArgs e)
		{
			// NOTE: The DrawingOptionsPanelTitleLabel_MouseDown and DrawingOptionsPanelTitleLabel_MouseUp methods go together

			_mouse.LeftButtonIsDown = false;   // Releasing the left mouse button stops the forms from being moved, no matter which one of them is active
			_mouse.RightButtonIsDown = false;  // Releasing the right mouse button stops the forms from being moved, no matter which one of them is active
		}

		/// <summary>
		/// Closing the panel also unchecks its View menu item, so the menu check mark stays in step
		/// with whether the panel is visible.
		/// </summary>
		private void DrawingOptionsPanelXLabel_Click(object sender, EventArgs e)
		{
			ViewShowDrawingOptionsPanelMenuItem.Checked = false;
			DrawingOptionsPanel.Visible = false;
		}
	}
}
