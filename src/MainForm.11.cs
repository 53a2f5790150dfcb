using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Starts dragging the drawing options panel from its title label.
		/// </summary>
		private void DrawingOptionsPanelTitleLabel_MouseDown(object sender, MouseEventArgs e)
		{
			// NOTE: The DrawingOptionsPanelTitleLabel_MouseDown and DrawingOptionsPanelTitleLabel_MouseUp methods go together

			_mouse.Offset.X = e.X;
			// The grab point is stored so the panel moves relative to where it was grabbed.
			_mouse.Offset.Y = e.Y;

			if (e.Button == MouseButtons.Left) _mouse.LeftButtonIsDown = true;
		}
	}
}
