using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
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
	}
}
