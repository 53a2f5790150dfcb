using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Recolours the selected area when a colour is clicked while a selection is visible.
		/// </summary>
		private void DrawingOptionsControls_Click(object sender, EventArgs e)
		{
			// Stays 0 when nothing applies, but it is only used after changesHaveBeenMade is set.
			int buttonNumber = 0;           // 0-4, one for each color button
			string buttonName = ((Control)sender).Name;       // The name of the selected control
			bool changesHaveBeenMade = false;

			switch (buttonName)
			{
			// NOTE: These Click events also occur when you press the keyboard shortcut, or if you call event.PerformClick()
			case "Color1RadioButton":
				// Click fires even when the radio button was already checked, which lets the same
				// colour be applied again to a new selection.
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

			// Undo snapshots are taken only when a recolour actually happens, before the array is
			// replaced.
			if (changesHaveBeenMade)
			{
				// Track changes to the file
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked);
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder);

				_canvas.Array = ColorTheSelectedArea(_selectionBorder.CellRectangle, buttonNumber);
				TheSelectedAreaHasBeenModified(_selectionBorder);
			}

			CanvasPanel.Focus();       // Keep the keyboard input focus on the drawing area
		}
	}
}
