using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Hides the drawing options panel and unticks its View menu item to match.
		/// </summary>
		private void DrawingOptionsPanelXLabel_Click(object sender, EventArgs e)
		{
			ViewShowDrawingOptionsPanelMenuItem.Checked = false;
			DrawingOptionsPanel.Visible = false;
		}
	}
}
