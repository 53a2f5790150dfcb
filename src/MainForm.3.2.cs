using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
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
	}
}
