using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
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
	}
}
