using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Setting the other bar's Value may raise its own ValueChanged event.
		/// </summary>
		private void IndividualRopesAnimationSpeedScrollBar_ValueChanged(object sender, EventArgs e)
		{
			// Keep the two animation speed scroll bars in sync
			AnimationSpeedScrollBar.Value = IndividualRopesSpeedScrollBar.Value;
		}
	}
}
