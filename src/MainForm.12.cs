using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Moves the drawing options panel only while a left-button drag is active.
		/// </summary>
		private void DrawingOptionsPanelTitleLabel_MouseMove(object sender, MouseEventArgs e)
		{
			if ( _mouse.LeftButtonIsDown )
			{
				// The offset keeps the grabbed point fixed under the cursor while the panel moves.
				Point newPanelLocation = GetTheNewPanelLocation(e.X, e.Y, _mouse.Offset, DrawingOptionsPanel, false);

				DrawingOptionsPanel.Left = newPanelLocation.X;
				DrawingOptionsPanel.Top = newPanelLocation.Y;
			}
		}
	}
}
