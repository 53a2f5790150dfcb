using System;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Shared handler for the fifteen layer pin check boxes; the control name decides which
		/// layer index (0 to 14) is pinned or unpinned for the current cell.
		/// </summary>
		private void LayerControls_CheckedChanged(object sender, EventArgs e)
		{
			// Skipped while the code itself sets check states, so programmatic updates do not
			// record undo steps or mark the drawing modified.
			if (_flags.IgnoreCheckedChanged) return;

			var name = ((Control)sender).Name;     // The name of the control

			// Undo snapshots are pushed before the pin changes, so the saved state is the one from
			// before this click. The return value decides whether Undo is enabled.
			EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
			Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned);
			Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked);
			Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder);

			// A name not listed here still pushes undo entries and marks the drawing modified,
			// with no change to the layers.
			switch (name)
			{
			case "LayersPanelPin1CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 0, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin2CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 1, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin3CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 2, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin4CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 3, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin5CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 4, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin6CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 5, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin7CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 6, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin8CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 7, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin9CheckBox":  PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 8, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin10CheckBox": PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 9, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin11CheckBox": PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 10, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin12CheckBox": PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 11, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin13CheckBox": PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 12, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin14CheckBox": PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 13, ((CheckBox)sender).Checked); break;
			case "LayersPanelPin15CheckBox": PinALayer(_selectionBorder, _canvas.CurrentArrayColumn, _canvas.CurrentArrayRow, 14, ((CheckBox)sender).Checked); break;
			}
			DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, true);

			// The title bar is refreshed after the flag is set so it can show the modified state.
			_flags.DrawingWasModified = true;
			UpdateTheTitleBar();
			CanvasPanel.Focus();          // Keep the keyboard input focus on the drawing area
		}

		/// <summary>
		/// Selects the clicked layer by panel name, then, if a swap mode is armed, swaps the old
		/// and new layers or their colours.
		/// </summary>
		private void LayerIcons_Click(object sender, EventArgs e)
		{
			// NOTE: The LayerIcons_Click and LayerIcons_MouseUp methods go together, but only one of them will ever perform an action.

			int oldLayerNumber = _activeTile.Layer;
			// The old layer is read first because the swap actions need both the previous and the
			// newly chosen layer numbers.
			string layerName = ((Control)sender).Name;

			// An unlisted name leaves the layer unchanged, so any swap below would act on the same
			// layer twice.
			switch (layerName)
			{
			case "Layer1Panel":  _activeTile.Layer = 0;  break;
			case "Layer2Panel":  _activeTile.Layer = 1;  break;
			case "Layer3Panel":  _activeTile.Layer = 2;  break;
			case "Layer4Panel":  _activeTile.Layer = 3;  break;
			case "Layer5Panel":  _activeTile.Layer = 4;  break;
			case "Layer6Panel":  _activeTile.Layer = 5;  break;
			case "Layer7Panel":  _activeTile.Layer = 6;  break;
			case "Layer8Panel":  _activeTile.Layer = 7;  break;
			case "Layer9Panel":  _activeTile.Layer = 8;  break;
			case "Layer10Panel": _activeTile.Layer = 9;  break;
			case "Layer11Panel": _activeTile.Layer = 10; break;
			case "Layer12Panel": _activeTile.Layer = 11; break;
			case "Layer13Panel": _activeTile.Layer = 12; break;
			case "Layer14Panel": _activeTile.Layer = 13; break;
			case "Layer15Panel": _activeTile.Layer = 14; break;
			}

			// SPECIAL CASE
			if (_flags.SwapColorsWasClicked)
				ProcessTheUsersInput("Swap the colors", oldLayerNumber, _activeTile.Layer, true);
			else if (_flags.SwapLayersWasClicked)
				ProcessTheUsersInput("Swap the layers", oldLayerNumber, _activeTile.Layer, true);

			DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
		}

		/// <summary>
		/// Runs the spin shortcuts that are mapped to a modifier and mouse button combination on
		/// the layer icons.
		/// </summary>
		private void LayerIcons_MouseUp(object sender, MouseEventArgs e)
		{
			// Handle mouse actions that modify layers

			string modifierKeysList = "";                 // This is the "shortcut name", to be used to determine what should happen
			// Spinning is disabled while a selection is shown.
			if (_selectionBorder.IsVisible) return;       // The LayerIcons_MouseUp -- can only be used when there is no selection active

			// Build the shortcut name from the combination of modifier keys that are currently pressed
			if ((Control.ModifierKeys & Keys.Alt)   == Keys.Alt)   modifierKeysList += "Alt+";
			// The modifiers are always added in Alt, Ctrl, Shift order, so the shortcut lists must
			// spell combinations the same way, for example "Ctrl+Shift+LeftClick-normal".
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control) modifierKeysList += "Ctrl+";
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) modifierKeysList += "Shift+";

			// Other buttons, such as the middle button, do nothing here.
			if (e.Button == MouseButtons.Left)
			{
				// LayerIcons_MouseUp is used for the "..." variety of clicks (see naming convention described in "class StaticLists")
				if (StaticLists.SpinShortcuts.Contains(modifierKeysList + "LeftClick-normal") || StaticLists.SpinShortcuts.Contains(modifierKeysList + "LeftClick-reverse"))
				{
					// The suffix is dropped; the input processor is passed the bare click name
					// along with the click coordinates.
					ProcessTheUsersInput(modifierKeysList + "LeftClick", e.X, e.Y, false);
					return;
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				// LayerIcons_MouseUp is used for the "..." variety of clicks (see naming convention described in "class StaticLists")
				if (StaticLists.SpinShortcuts.Contains(modifierKeysList + "RightClick-normal") || StaticLists.SpinShortcuts.Contains(modifierKeysList + "RightClick-reverse"))
				{
					ProcessTheUsersInput(modifierKeysList + "RightClick", e.X, e.Y, false);
				}
			}
		}

		/// <summary>
		/// Starts dragging the layers panel from its title label.
		/// </summary>
		private void LayersPanelTitleLabel_MouseDown(object sender, MouseEventArgs e)
		{
			// NOTE: The LayersPanelTitleLabel_MouseDown and LayersPanelTitleLabel_MouseUp methods go together

			_mouse.Offset.X = e.X;
			// The grab point inside the label is kept so the panel does not jump under the cursor
			// while it moves.
			_mouse.Offset.Y = e.Y;

			if (e.Button == MouseButtons.Left) _mouse.LeftButtonIsDown = true;
		}

		/// <summary>
		/// Moves the layers panel only while a drag started on its title label.
		/// </summary>
		private void LayersPanelTitleLabel_MouseMove(object sender, MouseEventArgs e)
		{
			if ( _mouse.LeftButtonIsDown )
			{
				// The coordinates are relative to the label, and the stored offset turns them into
				// a panel position.
				Point newPanelLocation = GetTheNewPanelLocation(e.X, e.Y, _mouse.Offset, LayersPanel, false);

				LayersPanel.Left = newPanelLocation.X;
				LayersPanel.Top = newPanelLocation.Y;
			}
		}

		/// <summary>
		/// Ends any panel drag.
		/// </summary>
		private void LayersPanelTitleLabel_MouseUp(object sender, MouseEventArgs e)
		{
			// NOTE: The LayersPanelTitleLabel_MouseDown and LayersPanelTitleLabel_MouseUp methods go together

			_mouse.LeftButtonIsDown = false;   // Releasing the left mouse button stops the forms from being moved, no matter which one of them is active
			// Both flags are cleared, so a drag begun on either panel stops here too.
			_mouse.RightButtonIsDown = false;  // Releasing the right mouse button stops the forms from being moved, no matter which one of them is active
		}

		/// <summary>
		/// Hides the layers panel and keeps the View menu tick in step with it.
		/// </summary>
		private void LayersPanelXLabel_Click(object sender, EventArgs e)
		{
			ViewShowLayersPanelMenuItem.Checked = false;
			LayersPanel.Visible = false;
		}
	}
}
