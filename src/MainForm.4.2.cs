using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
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
	}
}
