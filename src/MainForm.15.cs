using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Changing the colour mode stops the animation and resets it to start from the beginning.
		/// </summary>
		private void IndividualRopesAnimationColorComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored during form loading and programmatic updates, so initial values do not stop
			// the timer.
			if (_flags.StillLoadingTheForm || _flags.IgnoreCheckedChanged) return;

			// Stop the animation if it is currently running
			Timer.Stop();

			// Since the animation has stopped, give it a start position
			IndividualRopesFromTheBeginningCheckBox.Checked = true;
			// Stepping is disabled until the animation is restarted.
			IndividualRopesFromTheBeginningCheckBox.Enabled = false;
			IndividualRopesBackwardButton.Enabled = false;
			IndividualRopesForwardButton.Enabled = false;

			// Even if the array colors animation panel is open, also change that one, so that they are synchronized
			AnimationColorComboBox.SelectedIndex = IndividualRopesAnimationColorComboBox.SelectedIndex;
		}
	}
}
