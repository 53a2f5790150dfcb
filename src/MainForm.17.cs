using System;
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
	}
}
