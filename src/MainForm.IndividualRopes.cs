using System;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Enables and ticks one rope check box for each rope found (at most 10), unticks and
		/// disables the others, and then shows the ticked ropes whole. The program has no sound to
		/// play, so playTheSound changes nothing.
		/// </summary>
		private void SelectTheIndividualRopesCheckboxes(bool playTheSound)
		{
			CheckBox[] ropeCheckBoxes = { Rope1CheckBox, Rope2CheckBox, Rope3CheckBox, Rope4CheckBox, Rope5CheckBox, Rope6CheckBox, Rope7CheckBox, Rope8CheckBox, Rope9CheckBox, Rope10CheckBox };
			bool ropeWasFound;

			_flags.IgnoreCheckedChanged = true;
			for (int index = 0; index <= ropeCheckBoxes.Length - 1; index++)
			{
				ropeWasFound = index <= IndividualRopesHandler.AllOfTheIndividualRopes.Length - 1;
				ropeCheckBoxes[index].Enabled = ropeWasFound;
				ropeCheckBoxes[index].Checked = ropeWasFound;
			}
			_flags.IgnoreCheckedChanged = false;

			GetTheVisibleRopeIndexes();

			// Drawing up to the highest index, with no animation running, draws every rope whole.
			_individualRopes.AnimationIsRunning = false;
			_individualRopes.NextRopeIndex = _individualRopes.HighestRopeIndex;
			DisplayTheVisibleRopes();
		}

		/// <summary>
		/// One timer serves the easter eggs and the rope animation. While an easter egg is shown,
		/// each tick draws one of its frames. Otherwise each tick draws the next tile of every
		/// visible rope, and with "Animated GIF" ticked writes that frame to its own picture file.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			if (EasterEggPanel.Visible && _easterEgg != null)
			{
				_easterEgg.Draw();
				return;
			}

			_individualRopes.NextRopeIndex++;

			// Past the end of the longest rope the animation stops, ready to play again from the
			// beginning or to step back through it.
			if (_individualRopes.NextRopeIndex > _individualRopes.HighestRopeIndex)
			{
				Timer.Stop();
				_individualRopes.AnimationIsRunning = false;

				// The ropes panel's From the Beginning box follows this one through its handler.
				AnimationFromTheBeginningCheckBox.Checked = true;
				AnimationFromTheBeginningCheckBox.Enabled = true;
				IndividualRopesFromTheBeginningCheckBox.Enabled = true;
				AnimationBackwardButton.Enabled = true;
				AnimationForwardButton.Enabled = true;
				IndividualRopesBackwardButton.Enabled = true;
				IndividualRopesForwardButton.Enabled = true;
				return;
			}

			DisplayTheVisibleRopes();

			// The frames are numbered from 1 after the name the user gave, e.g. Knot0001.png,
			// Knot0002.png and so on.
			if (AnimationSaveAllPicturesCheckbox.Checked && _individualRopes.PictureFilename != "")
			{
				string frameFilename = Path.Combine(Path.GetDirectoryName(_individualRopes.PictureFilename),
					Path.GetFileNameWithoutExtension(_individualRopes.PictureFilename) + (_individualRopes.NextRopeIndex + 1).ToString("0000") + Path.GetExtension(_individualRopes.PictureFilename));

				SavePictureAs(frameFilename, _individualRopes.PictureWidth, _individualRopes.PictureHeight);
			}
		}

		/// <summary>
		/// Shared handler for the Individual Ropes panel's buttons. Play, Pause, Backward and
		/// Forward act as they do on the Animation panel.
		/// </summary>
		private void IndividualRopesButtons_Click(object sender, EventArgs e)
		{
			var name = ((Control)sender).Name;     // The name of the control

			switch (name)
			{
				case "IndividualRopesStopButton":
					// The visible ropes are drawn whole again, and the next Play starts from the
					// beginning.
					Timer.Stop();
					_individualRopes.AnimationIsRunning = false;
					_individualRopes.NextRopeIndex = _individualRopes.HighestRopeIndex;
					DisplayTheVisibleRopes();

					IndividualRopesFromTheBeginningCheckBox.Checked = true;
					IndividualRopesFromTheBeginningCheckBox.Enabled = true;
					IndividualRopesBackwardButton.Enabled = true;
					IndividualRopesForwardButton.Enabled = true;
					break;

				case "IndividualRopesPinButton":
					// With the ropes panel open this pins every visible rope.
					PinALayer(_selectionBorder, 0, 0, -1, true);
					break;

				case "IndividualRopesUnpinButton":
					PinALayer(_selectionBorder, 0, 0, -1, false);
					break;

				case "IndividualRopesHelpButton":
					Utility.DisplayAWebsite("Individual Ropes");
					break;

				case "IndividualRopesCancelButton":
					CloseTheIndividualRopesPanel(true);
					break;

				case "IndividualRopesOkButton":
					// The panel cleared the canvas and shows only the ticked ropes, so the drawing
					// is first put back as it was, and then every rope is laid over it with the
					// colours and pins given to it here.
					_cypherString = IndividualRopesHandler.OriginalCypherString;
					_pinnedLayers = IndividualRopesHandler.OriginalPinnedLayers;
					_tuckedCorners = IndividualRopesHandler.OriginalTuckedCorners;
					DisplayTheCypherString(true);

					for (int ropeNumber = 0; ropeNumber <= IndividualRopesHandler.AllOfTheIndividualRopes.Length - 1; ropeNumber++)
					{
						_canvas.Array = IndividualRopesHandler.AddARope(_canvas.Array, ropeNumber, true, -1);
					}

					foreach (IndividualRopeData pole in IndividualRopesHandler.AllOfThePoles)
					{
						_canvas.Array[pole.Column, pole.Row].IsPinned[pole.Layer] = pole.IsPinned;
					}

					// Closing without undoing rebuilds the strings from the canvas, so the changes
					// are kept. The undo step was pushed when the ropes were first changed.
					CloseTheIndividualRopesPanel(false);

					if (_individualRopes.CanvasWasModified)
					{
						_flags.DrawingWasModified = true;
						UpdateTheTitleBar();
					}
					break;

				default:
					AnimationButtons_Click(sender, e);
					break;
			}
		}

		/// <summary>
		/// Shared handler for the rope check boxes, Select All, Show All Poles and the panel's From
		/// the Beginning box.
		/// </summary>
		private void IndividualRopesControls_CheckedChanged(object sender, EventArgs e)
		{
			// Skipped while the code itself sets check states.
			if (_flags.IgnoreCheckedChanged) return;

			var name = ((Control)sender).Name;     // The name of the control

			// The animation reads the Animation panel's box, so the two are kept the same.
			if (name == "IndividualRopesFromTheBeginningCheckBox")
			{
				AnimationFromTheBeginningCheckBox.Checked = IndividualRopesFromTheBeginningCheckBox.Checked;
				return;
			}

			// The boxes are also reset while a panel is being opened, before the ropes match them.
			if (!IndividualRopesPanel.Visible) return;

			if (name == "ShowAllPolesCheckBox")
			{
				// This writes the pole tiles when the box is ticked and blanks them when it is not.
				AddThePoleTiles();
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
				return;
			}

			if (name == "SelectAllCheckBox")
			{
				CheckBox[] ropeCheckBoxes = { Rope1CheckBox, Rope2CheckBox, Rope3CheckBox, Rope4CheckBox, Rope5CheckBox, Rope6CheckBox, Rope7CheckBox, Rope8CheckBox, Rope9CheckBox, Rope10CheckBox };

				_flags.IgnoreCheckedChanged = true;
				foreach (CheckBox ropeCheckBox in ropeCheckBoxes)
				{
					// Boxes without a rope stay disabled and unticked.
					if (ropeCheckBox.Enabled)
					{
						ropeCheckBox.Checked = SelectAllCheckBox.Checked;
					}
				}
				_flags.IgnoreCheckedChanged = false;
			}

			// Only the ticked ropes (and the poles, when shown) are drawn, onto a cleared canvas.
			Timer.Stop();
			IndividualRopesFromTheBeginningCheckBox.Checked = true;

			GetTheVisibleRopeIndexes();
			_canvas.Array = Utility.InitializeAnArray(_canvas.Array, _canvas.NumberOfLayers, false);

			if (ShowAllPolesCheckBox.Checked)
			{
				AddThePoleTiles();
			}

			_individualRopes.AnimationIsRunning = false;
			_individualRopes.NextRopeIndex = _individualRopes.HighestRopeIndex;
			DisplayTheVisibleRopes();
		}

		/// <summary>
		/// Gives every visible rope the chosen colour. The blank first entry does nothing.
		/// </summary>
		private void IndividualRopesColorsComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_flags.IgnoreCheckedChanged || IndividualRopesColorsComboBox.SelectedIndex <= 0) return;

			ChangeEntireRopes(changeColors: true, isPinned: false);

			// The blank entry is shown again, so the same colour can be given to other ropes.
			_flags.IgnoreCheckedChanged = true;
			IndividualRopesColorsComboBox.SelectedIndex = 0;
			_flags.IgnoreCheckedChanged = false;
		}

		/// <summary>
		/// The panel's X cancels it, as the Cancel button and the Escape key do.
		/// </summary>
		private void IndividualRopesXLabel_Click(object sender, EventArgs e)
		{
			CloseTheIndividualRopesPanel(true);
		}

		/// <summary>
		/// Shared handler for the Animation panel's buttons, and for the Play, Pause, Backward and
		/// Forward buttons of the Individual Ropes panel.
		/// </summary>
		private void AnimationButtons_Click(object sender, EventArgs e)
		{
			var name = ((Control)sender).Name;     // The name of the control

			switch (name)
			{
				case "AnimationCloseButton":
					CloseTheAnimationPanel();
					return;

				case "AnimationPlayButton":
				case "IndividualRopesPlayButton":
					AnimateTheIndividualRopes((Button)sender);
					return;
			}

			// Pause, Backward and Forward stop the animation. Play then goes on from where it
			// stopped, unless From the Beginning is ticked again.
			Timer.Stop();
			_individualRopes.AnimationIsRunning = false;

			AnimationFromTheBeginningCheckBox.Checked = false;
			AnimationFromTheBeginningCheckBox.Enabled = true;
			IndividualRopesFromTheBeginningCheckBox.Enabled = true;
			AnimationBackwardButton.Enabled = true;
			AnimationForwardButton.Enabled = true;
			IndividualRopesBackwardButton.Enabled = true;
			IndividualRopesForwardButton.Enabled = true;

			if (name == "AnimationPauseButton" || name == "IndividualRopesPauseButton") return;

			// A step moves one tile along every visible rope, staying within 0 and the last tile of
			// the longest rope.
			if (name == "AnimationForwardButton" || name == "IndividualRopesForwardButton")
			{
				if (_individualRopes.NextRopeIndex < _individualRopes.HighestRopeIndex)
				{
					_individualRopes.NextRopeIndex++;
				}
			}
			else
			{
				_individualRopes.NextRopeIndex = Math.Min(_individualRopes.NextRopeIndex, _individualRopes.HighestRopeIndex);

				if (_individualRopes.NextRopeIndex > 0)
				{
					_individualRopes.NextRopeIndex--;
				}
			}

			// The ropes are drawn again from their first tile up to the new one.
			_canvas.Array = FillTheSelectedArea(_selectionBorder.CellRectangle, 0, 0, -1);

			if (ShowAllPolesCheckBox.Checked)
			{
				AddThePoleTiles();
			}

			DisplayTheVisibleRopes();
		}

		/// <summary>
		/// "Animated GIF" asks for a picture filename; each frame of the animation is then written
		/// after that name. From the Beginning is kept the same as the ropes panel's box.
		/// </summary>
		private void AnimationControls_CheckedChanged(object sender, EventArgs e)
		{
			// Skipped while the code itself sets check states.
			if (_flags.IgnoreCheckedChanged) return;

			var name = ((Control)sender).Name;     // The name of the control

			if (name == "AnimationFromTheBeginningCheckBox")
			{
				IndividualRopesFromTheBeginningCheckBox.Checked = AnimationFromTheBeginningCheckBox.Checked;
				return;
			}

			if (!AnimationSaveAllPicturesCheckbox.Checked)
			{
				_individualRopes.PictureFilename = "";
				return;
			}

			_individualRopes.PictureFilename = FileHandler.GetAPictureFilename(IniData.CurrentKmFilename);

			// A cancelled dialog leaves the box unticked.
			if (_individualRopes.PictureFilename == "")
			{
				_flags.IgnoreCheckedChanged = true;
				AnimationSaveAllPicturesCheckbox.Checked = false;
				_flags.IgnoreCheckedChanged = false;
				return;
			}

			// Each picture covers the animated area: every cell plus one grid line, and one more
			// line at the edge.
			_individualRopes.PictureWidth = _selectionBorder.CellRectangle.Width * _canvas.CellWidthAndHeight + (_selectionBorder.CellRectangle.Width + 1);
			_individualRopes.PictureHeight = _selectionBorder.CellRectangle.Height * _canvas.CellWidthAndHeight + (_selectionBorder.CellRectangle.Height + 1);
		}

		/// <summary>
		/// Changing the colour mode stops the animation and resets it to start from the beginning.
		/// </summary>
		private void AnimationColorComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored during form loading and programmatic updates, so initial values do not stop
			// the timer.
			if (_flags.StillLoadingTheForm || _flags.IgnoreCheckedChanged) return;

			Timer.Stop();

			// Stepping is disabled until the animation is restarted.
			AnimationFromTheBeginningCheckBox.Checked = true;
			AnimationFromTheBeginningCheckBox.Enabled = false;
			AnimationBackwardButton.Enabled = false;
			AnimationForwardButton.Enabled = false;

			// Keep the Individual Ropes panel's colour the same.
			IndividualRopesAnimationColorComboBox.SelectedIndex = AnimationColorComboBox.SelectedIndex;
		}

		/// <summary>
		/// A new speed takes effect at once while the ropes are being animated. The Individual
		/// Ropes panel's bar sets this one, so it works there too.
		/// </summary>
		private void AnimationSpeedScrollBar_ValueChanged(object sender, EventArgs e)
		{
			// The easter eggs use the same timer at their own speed.
			if (Timer.Enabled && !EasterEggPanel.Visible)
			{
				Timer.Interval = AnimationSpeedScrollBar.Value;
			}
		}

		/// <summary>
		/// The panel's X closes it, as the Close button does.
		/// </summary>
		private void AnimationXLabel_Click(object sender, EventArgs e)
		{
			CloseTheAnimationPanel();
		}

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
