namespace KnotMaker
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        // The easter egg that the next click of EasterEggButton plays: 0 Cat, 1 Spirals,
        // 2 Stained Glass, 3 Trails, 4 Worms, and then back to 0.
        private int _nextEasterEggNumber;

        /// <summary>
        /// The reverse of StopTheEasterEggAnimation: hides the drawing and plays the next of the
        /// five easter eggs on EasterEggPanel, laid over the canvas. Each Timer tick draws one
        /// frame.
        /// </summary>
        private void EasterEggButton_Click(object sender, EventArgs e)
        {
            bool theSpiralsArePlaying = (_nextEasterEggNumber == 1);

            CanvasPanel.Visible = false;
            DrawingOptionsPanel.Visible = false;
            HorizontalScrollBar.Visible = false;
            LayersPanel.Visible = false;
            ToolboxPanel.Enabled = false;
            VerticalScrollBar.Enabled = false;
            EasterEggLabel.Visible = true;

            // The eggs erase and clear in black, so the panel is black, with white text for the
            // Spirals labels. Only the Spirals egg uses the controls inside the panel;
            // SpiralsLabel4 only marks where its Pause button goes, so it stays hidden.
            EasterEggPanel.Bounds = CanvasPanel.Bounds;
            EasterEggPanel.BackColor = Color.Black;
            EasterEggPanel.ForeColor = Color.White;
            EasterEggDescriptionLabel.Visible = theSpiralsArePlaying;
            SpiralsLabel2.Visible = theSpiralsArePlaying;
            SpiralsLabel3.Visible = theSpiralsArePlaying;
            SpiralsPauseButton.Visible = theSpiralsArePlaying;
            SpiralsSaveButton.Visible = theSpiralsArePlaying;
            SpiralsComboBox.Visible = theSpiralsArePlaying;
            EasterEggPanel.Visible = true;
            // The eggs draw with CreateGraphics, so the panel's own first paint is done now,
            // before the Cat and the Worms copy the drawing onto it.
            Application.DoEvents();

            switch (_nextEasterEggNumber)
            {
                case 0:
                    _easterEgg = new EasterEggCat(EasterEggPanel, _canvas.DisplayedBitmap);
                    _easterEgg.AnimationName = "Cat";
                    break;

                case 1:
                    _easterEgg = new EasterEggSpirals(EasterEggPanel, EasterEggDescriptionLabel, SpiralsLabel2, SpiralsLabel3, SpiralsLabel4, SpiralsPauseButton, SpiralsSaveButton, SpiralsComboBox);
                    _easterEgg.AnimationName = "Spirals";
                    break;

                case 2:
                    _easterEgg = new EasterEggStainedGlass(EasterEggPanel);
                    _easterEgg.AnimationName = "Stained Glass";
                    break;

                case 3:
                    _easterEgg = new EasterEggTrails(EasterEggPanel);
                    _easterEgg.AnimationName = "Trails";
                    break;

                default:
                    _easterEgg = new EasterEggWorms(EasterEggPanel, _canvas.DisplayedBitmap);
                    _easterEgg.AnimationName = "Worms";
                    break;
            }

            _nextEasterEggNumber = (_nextEasterEggNumber + 1) % 5;
            Timer.Start();
        }

        /// <summary>
        /// A click on the playing easter egg stops it, as Escape does.
        /// </summary>
        private void EasterEggPanel_Click(object sender, EventArgs e)
        {
            StopTheEasterEggAnimation();
            DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
        }

        /// <summary>
        /// EasterEggSpirals draws only while this button reads "Pause".
        /// </summary>
        private void SpiralsPauseButton_Click(object sender, EventArgs e)
        {
            SpiralsPauseButton.Text = (SpiralsPauseButton.Text == "Pause" ? "Resume" : "Pause");
        }

        /// <summary>
        /// EasterEggSpirals saves the current pattern on its next Draw.
        /// </summary>
        private void SpiralsSaveButton_Click(object sender, EventArgs e)
        {
            SpiralsSaveButton.Tag = "Clicked";
        }

        /// <summary>
        /// EasterEggSpirals plays the chosen pattern from its next Draw.
        /// </summary>
        private void SpiralsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SpiralsComboBox.Tag = "Clicked";
        }
    }
}
