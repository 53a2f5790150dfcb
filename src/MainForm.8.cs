using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Converts a drawing option button into an action name for the shared input processor.
		/// </summary>
		private void DrawingOptionsButtons_Click(object sender, EventArgs e)
		{
			// An unknown button leaves this empty, and the empty name is still sent on.
			string shortcutName = "";       // This will determine what action to perform
			string buttonName = ((Control)sender).Name;       // The name of the selected control

			switch (buttonName)
			{
			case "BendingRopesClockwiseButton":           shortcutName = "Spin the current layer"; break;
			case "BendingRopesCounterClockwiseButton":    shortcutName = "Spin the current layer in reverse"; break;
			case "BendingRopesNextButton":                shortcutName = "Finished bending a tile"; break;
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

			// The zero coordinates are unused by these keyboard-style actions.
			ProcessTheUsersInput(shortcutName, 0, 0, true);
			CanvasPanel.Focus();             // Keep the keyboard input focus on the drawing area
		}
	}
}
