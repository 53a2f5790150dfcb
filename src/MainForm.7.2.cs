using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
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
