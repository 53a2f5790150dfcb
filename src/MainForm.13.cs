using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Ends any panel drag.
		/// </summary>
		private void DrawingOptionsPanelTitleLabel_MouseUp(object sender, MouseEventArgs e)
		{
			// NOTE: The DrawingOptionsPanelTitleLabel_MouseDown and DrawingOptionsPanelTitleLabel_MouseUp methods go together

			_mouse.LeftButtonIsDown = false;   // Releasing the left mouse button stops the forms from being moved, no matter which one of them is active
			// The right-button flag is also cleared, so no drag survives the release.
			_mouse.RightButtonIsDown = false;  // Releasing the right mouse button stops the forms from being moved, no matter which one of them is active
		}
	}
}
