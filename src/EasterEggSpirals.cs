/*
 * Animates a curve traced point by point. Each Draw call advances an angle theta and evaluates one
 * of 22 formulas to get a radius, then plots a dot that far from the panel's center: radius times
 * cos(theta) across and radius times sin(warp times theta) down. When theta reaches its limit,
 * CreateANewPattern picks the formula and its a, b, c and warp values, rescales the drawing and
 * clears the panel. The values come either from Spirals.txt, with any zeros filled at random, or
 * from a saved pattern chosen in the combobox. Saved patterns are nine-line records in
 * SavedSpirals.txt. The combobox lists them after a first "Random Patterns" item, and a parallel
 * list holds each one's values as a comma-joined string. Draw also checks the Tag of the save
 * button and the combobox and runs a save or a load when either is set.
 */
namespace KnotMaker
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    public class EasterEggSpirals : EasterEgg
    {
        private Panel _animationPanel;
        private Point _centerOfThePanel;
        /// <summary>
        /// Counts Draw calls since the last color change and is compared with _largestColorCounter.
        /// </summary>
        private int _colorCounter;
        private Color _currentColor;
        private Label _easterEggDescriptionLabel;
        /// <summary>
        /// Selects the case in EvaluateAFormula and DisplayTheFormula. A value of 0 means no
        /// formula is chosen yet, and ChooseRandomValues then picks one from 1 to 22.
        /// </summary>
        private int _formulaNumber;
        private int _largestColorCounter;
        /// <summary>
        /// Theta at which the current pattern ends. It also places the middle and end windows that
        /// CalculateTheScaleFactor samples.
        /// </summary>
        private double _largestThetaValue;
        /// <summary>
        /// Largest absolute x seen while sampling. CalculateTheScaleFactor resets it before each
        /// pass.
        /// </summary>
        private double _largestXValue;
        /// <summary>
        /// Largest absolute y seen while sampling. It is reset together with the x maximum.
        /// </summary>
        private double _largestYValue;
        private int _numberOfFormulas;
        /// <summary>
        /// Number of points Draw plots per call, each of which advances theta by 0.2.
        /// </summary>
        private int _numberOfPixelsPerMillisecond;
        private Random _random;
        /// <summary>
        /// True while patterns come from Spirals.txt plus random values. False while a pattern
        /// picked in the combobox is repeated.
        /// </summary>
        private Boolean _readTheSpiralsFile;
        /// <summary>
        /// Raw lines of SavedSpirals.txt, kept so that SaveTheCurrentPattern can write every
        /// existing record back out.
        /// </summary>
        private List<string> _savedSpiralsList;
        private double _scaleFactor;
        private ComboBox _spiralsCombobox;
        /// <summary>
        /// Comma-joined values for each saved pattern. Entry i belongs to combobox item i + 1,
        /// because item 0 is "Random Patterns" and has no entry here.
        /// </summary>
        private List<string> _spiralsComboboxList;
        private Label _spiralsLabel2;
        private Label _spiralsLabel3;
        private Label _spiralsLabel4;
        private Button _spiralsPauseButton;
        private Button _spiralsSaveButton;
        /// <summary>
        /// Current angle. A value at or above _largestThetaValue makes the next running Draw start
        /// a new pattern.
        /// </summary>
        private double _theta;
        /// <summary>
        /// Highest number found after # in an "Unnamed Pattern" name. The next save uses this
        /// number plus one.
        /// </summary>
        private int _unnamedPatternNumber;
        /// <summary>
        /// Formula parameters a, b and c. A value of 0 means not chosen, so ChooseRandomValues
        /// replaces it.
        /// </summary>
        private double _variableA;
        private double _variableB;
        private double _variableC;
        /// <summary>
        /// Multiplies theta inside the sine used for y only. A value of 1 gives an ordinary polar
        /// curve, while other values move the vertical motion out of step with the horizontal.
        /// </summary>
        private double _warpFactor;

        public EasterEggSpirals(Panel animationPanel, Label easterEggDescriptionLabel, Label spiralsLabel2, Label spiralsLabel3, Label spiralsLabel4, Button spiralsPauseButton, Button spiralsSaveButton, ComboBox spiralsCombobox)
        {
            _animationPanel = animationPanel;
            _easterEggDescriptionLabel = easterEggDescriptionLabel;
            _spiralsLabel2 = spiralsLabel2;
            _spiralsLabel3 = spiralsLabel3;
            _spiralsLabel4 = spiralsLabel4;
            _spiralsPauseButton = spiralsPauseButton;
            _spiralsSaveButton = spiralsSaveButton;
            _spiralsCombobox = spiralsCombobox;

            // Computed once, from the panel size at construction, and nothing in this class
            // recomputes it.
            _centerOfThePanel = new Point(_animationPanel.Width / 2, _animationPanel.Height / 2);
            // Starts above _largestColorCounter so that the first Draw picks a color at once.
            _colorCounter = 999999;
            _largestColorCounter = 200;
            _largestThetaValue = 4000;
            _numberOfFormulas = 22;
            _numberOfPixelsPerMillisecond = 20;
            _random = new Random();
            _readTheSpiralsFile = true;
            // Starts above _largestThetaValue so that the first Draw calls CreateANewPattern
            // before it plots anything.
            _theta = 999999;

            // LoadTheCombobox leaves the selection at -1, so item 0 is selected afterwards to
            // start on "Random Patterns".
            LoadTheCombobox();
            _spiralsCombobox.SelectedIndex = 0;
        }

        /// <summary>
        /// Finds a scale that fits the curve inside the panel. It must run after the formula and
        /// its variables are set, because it evaluates them.
        /// </summary>
        private void CalculateTheScaleFactor()
        {
            _largestXValue = 0;
            _largestYValue = 0;
            // Samples three windows of about 20 units of theta each, at the start, middle and end
            // of the range, using the same 0.2 step as Draw, rather than the whole range. Points
            // that go beyond these maxima land outside the panel, and Draw skips them.
            FindTheLargestXAndYValues(0, 20);
            FindTheLargestXAndYValues((_largestThetaValue / 2) - 10, (_largestThetaValue / 2) + 10);
            FindTheLargestXAndYValues(_largestThetaValue - 20, _largestThetaValue);

            // A maximum of zero, from a curve that stays at 0 or gives only NaN on every sample,
            // would divide by zero below, so it becomes 1.
            if(_largestXValue == 0)
            {
                _largestXValue = 1;
            }

            if(_largestYValue == 0)
            {
                _largestYValue = 1;
            }

            // Takes the smaller of the two ratios so the curve fits both ways. Example: an 800x600
            // panel has its center at (400, 300). With a largest x of 2 and a largest y of 3, x
            // allows a scale of 200 and y allows 100, so the scale is 100.
            _scaleFactor = _centerOfThePanel.X / _largestXValue;

            if(_scaleFactor > (_centerOfThePanel.Y / _largestYValue))
            {
                _scaleFactor = _centerOfThePanel.Y / _largestYValue;
            }
        }

        /// <summary>
        /// Fills only fields that are still 0. Values read from Spirals.txt or from a saved pattern
        /// are kept, and only the gaps are random.
        /// </summary>
        private void ChooseRandomValues()
        {
            int percentChance;


            #region The Formula Number
            if(_formulaNumber == 0)
            {
                // Random.Next excludes its upper bound, so this gives 1 to 22.
                _formulaNumber = _random.Next(1, 1 + _numberOfFormulas);
            }
            #endregion

            #region Variable A
            if(_variableA == 0)
            {
                // Half the time a is a whole number from 1 to 10, a quarter of the time 1.1 to 9.9
                // in tenths, and otherwise 1.01 to 9.99 in hundredths. Example: a roll of 60 takes
                // the middle branch, and Next(11, 100) returning 37 gives 3.7.
                percentChance = _random.Next(1, 101);

                if(percentChance <= 50)
                {
                    _variableA = _random.Next(1, 11);
                }
                else if(percentChance <= 75)
                {
                    _variableA = _random.Next(11, 100) / 10.0;
                }
                else
                {
                    _variableA = _random.Next(101, 1000) / 100.0;
                }
            }
            #endregion

            #region Variable B
            if(_variableB == 0)
            {
                // Uses the same distribution as a.
                percentChance = _random.Next(1, 101);

                if(percentChance <= 50)
                {
                    _variableB = _random.Next(1, 11);
                }
                else if(percentChance <= 75)
                {
                    _variableB = _random.Next(11, 100) / 10.0;
                }
                else
                {
                    _variableB = _random.Next(101, 1000) / 100.0;
                }
            }
            #endregion

            #region Variable C
            if(_variableC == 0)
            {
                // Uses the same distribution as a.
                percentChance = _random.Next(1, 101);

                if(percentChance <= 50)
                {
                    _variableC = _random.Next(1, 11);
                }
                else if(percentChance <= 75)
                {
                    _variableC = _random.Next(11, 100) / 10.0;
                }
                else
                {
                    _variableC = _random.Next(101, 1000) / 100.0;
                }
            }
            #endregion

            #region The Warp Factor
            if(_warpFactor == 0)
            {
                // Half the time warp is 1, a quarter of the time a whole number from 1 to 5, and
                // otherwise 1.1 to 4.9 in tenths.
                percentChance = _random.Next(1, 101);

                if(percentChance <= 50)
                {
                    _warpFactor = 1;
                }
                else if(percentChance <= 75)
                {
                    _warpFactor = _random.Next(1, 6);
                }
                else
                {
                    _warpFactor = _random.Next(11, 50) / 10.0;
                }
            }
            #endregion
        }

        /// <summary>
        /// Order matters here. The values must be set before DisplayTheFormula shows them and
        /// before CalculateTheScaleFactor evaluates the formula with them.
        /// </summary>
        private void CreateANewPattern()
        {
            _theta = 0;

            // In random mode, ReadTheSpiralsFile first zeroes the formula and variables, so each
            // new pattern gets fresh random values for whatever Spirals.txt leaves at 0. A pattern
            // chosen in the combobox skips this step and repeats with its stored values.
            if(_readTheSpiralsFile == true)
            {
                ReadTheSpiralsFile();
            }

            ChooseRandomValues();
            DisplayTheFormula();

            // Labels and buttons are placed relative to the description label, which
            // DisplayTheFormula has just refilled.
            _spiralsLabel2.Left = _easterEggDescriptionLabel.Left + _easterEggDescriptionLabel.Width - _spiralsLabel2.Width;
            _spiralsLabel3.Left = _spiralsLabel2.Left;
            _spiralsLabel4.Left = _easterEggDescriptionLabel.Left + _easterEggDescriptionLabel.Width + 20;
            _spiralsPauseButton.Left = _spiralsLabel4.Left;
            // Setting the text back to "Pause" also resumes drawing, because Draw plots only while
            // the button reads "Pause".
            _spiralsPauseButton.Text = "Pause";
            _spiralsSaveButton.Left = _spiralsPauseButton.Left + _spiralsPauseButton.Width + 2;
            _spiralsSaveButton.Enabled = true;
            // Clears any save request left over from the previous pattern.
            _spiralsSaveButton.Tag = "";
            _spiralsCombobox.Left = _spiralsSaveButton.Left + _spiralsSaveButton.Width + 2;

            // Rereads SavedSpirals.txt so that the combobox and _savedSpiralsList match the file
            // on disk.
            LoadTheCombobox();

            CalculateTheScaleFactor();
            // Wipes the previous curve. Draw paints straight onto the panel and keeps no image of
            // its own.
            using(Graphics graphics = _animationPanel.CreateGraphics())
            {
                graphics.Clear(Color.Black);
            }
        }

        /// <summary>
        /// The text for each case must match the expression that EvaluateAFormula uses for the same
        /// number. The second label lists only the variables that formula uses, plus the warp.
        /// </summary>
        private void DisplayTheFormula()
        {
            _easterEggDescriptionLabel.Text = "Displaying formula #" + _formulaNumber.ToString() + ": ";

            switch(_formulaNumber)
            {
                case 1:
                    _easterEggDescriptionLabel.Text += "sin(a * sin(b * theta)) + atn(c * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 2:
                    _easterEggDescriptionLabel.Text += "sin(theta * atn(theta * theta)) - sin(a * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 3:
                    _easterEggDescriptionLabel.Text += "theta";
                    _spiralsLabel2.Text = "warp=" + _warpFactor.ToString();
                    break;

                case 4:
                    _easterEggDescriptionLabel.Text += "sin(a * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 5:
                    _easterEggDescriptionLabel.Text += "sin(a * theta) * sin(b * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 6:
                    _easterEggDescriptionLabel.Text += "cos(e * theta) - cos(a * theta) - atn(pi * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 7:
                    _easterEggDescriptionLabel.Text += "cos(a) - cos(b * theta) ^ c * cos(a * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 8:
                    _easterEggDescriptionLabel.Text += "a * sin(theta) ^ b + cos(c * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 9:
                    _easterEggDescriptionLabel.Text += "a + sin(b * theta) ^ c + sin(a * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 10:
                    _easterEggDescriptionLabel.Text += "a * sin(b * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 11:
                    _easterEggDescriptionLabel.Text += "sin(a * theta) + b * cos(c * theta) ^ a";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 12:
                    _easterEggDescriptionLabel.Text += "a * a - cos(a * theta) * cos(b * theta) ^ a";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 13:
                    _easterEggDescriptionLabel.Text += "sin(a * c) + sin(b * theta) ^ b - sin(a * theta) ^ b";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 14:
                    _easterEggDescriptionLabel.Text += "sin(b) + sin(b * theta) ^ b - cos(a * theta) ^ b";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 15:
                    _easterEggDescriptionLabel.Text += "c * sin(c) - sin(b) ^ a * sin(c * theta) ^ c";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 16:
                    _easterEggDescriptionLabel.Text += "cos(pi * atn(b * theta)) - sin(a * theta)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 17:
                    _easterEggDescriptionLabel.Text += "sin(a * theta) - atn(pi * theta) ^ a";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 18:
                    _easterEggDescriptionLabel.Text += "sin(a * sin(a * theta)) * cos(a * cos(a * theta))";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 19:
                    _easterEggDescriptionLabel.Text += "sin(a * cos(b * theta) ^ a)";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 20:
                    _easterEggDescriptionLabel.Text += "cos(b) - sin(b * theta) ^ a";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                case 21:
                    _easterEggDescriptionLabel.Text += "cos(a * theta) + sin(b) + sin(c * theta) ^ c";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;

                // Formula 22, and any number without its own case, lands here, as it does in
                // EvaluateAFormula.
                default:
                    _easterEggDescriptionLabel.Text += "cos(a * theta) + sin(b * theta) ^ c";
                    _spiralsLabel2.Text = "a=" + _variableA.ToString() + ", b=" + _variableB.ToString() + ", c=" + _variableC.ToString() + ", warp=" + _warpFactor.ToString();
                    break;
            }
        }

        /// <summary>
        /// Each call plots one batch of points and then handles any save or load request.
        /// </summary>
        public override void Draw()
        {
            Brush brush = new SolidBrush(Color.White);
            Double x;
            Double y;

            // Any other button text means paused. Nothing is plotted, but the save and load checks
            // below still run.
            if(_spiralsPauseButton.Text == "Pause")
            {
                if(_theta >= _largestThetaValue)
                {
                    CreateANewPattern();
                }

                // The color changes when the counter passes the limit. With the default of 200,
                // each color lasts 201 calls, counting the call that resets it.
                if(++_colorCounter > _largestColorCounter)
                {
                    _colorCounter = 0;
                    _currentColor = GetARandomColor();
                }

                // Replaces the white brush made above. The Dispose after the if block releases
                // whichever brush is current.
                brush.Dispose();
                brush = new SolidBrush(_currentColor);

                // Each point adds 0.2 to theta. With the default of 20 points per call, theta
                // advances by 4 per call, so a pattern that ends at 4000 takes 1000 calls.
                for(int i = 1; i <= _numberOfPixelsPerMillisecond; i++)
                {
                    _theta = _theta + 0.2;
                    // Shows how much theta remains before the next pattern starts.
                    _spiralsLabel3.Text = "theta=" + Convert.ToInt32(_largestThetaValue - _theta);
                    Double formulaValue = EvaluateAFormula(_theta);

                    // Calculate the screen coordinates after applying a warp factor:
                    x = formulaValue * Math.Cos(_theta);
                    y = formulaValue * Math.Sin(_warpFactor * _theta);

                    // Translate the screen coordinates so that (0, 0) is the center of the panel:
                    x = _centerOfThePanel.X + (_scaleFactor * x);
                    // Screen y grows downward, so positive y values plot below the center.
                    y = _centerOfThePanel.Y + (_scaleFactor * y);

                    // Points scaled past the sampled maxima fail this test and are not drawn. NaN
                    // results fail it too, because every comparison with NaN is false.
                    if ((x >= 0) && (x < _animationPanel.Width) && (y >= 0) && (y < _animationPanel.Height))
                    {
                        using(Graphics graphics = _animationPanel.CreateGraphics())
                        {
                            // Draws a 3x3 ellipse whose top-left corner is at the point.
                            graphics.FillEllipse(brush, (float)x, (float)y, 3, 3);
                        }
                    }
                }
            }

            brush.Dispose();

            // A "Clicked" tag is a one-shot request. It is cleared before the work starts, so the
            // work runs once.
            if(_spiralsSaveButton.Tag == "Clicked")
            {
                _spiralsSaveButton.Tag = "";
                SaveTheCurrentPattern();
            }


            // Loading sets _theta to 999999, so the next Draw that isn't paused starts the chosen
            // pattern.
            if(_spiralsCombobox.Tag == "Clicked")
            {
                _spiralsCombobox.Tag = "";
                LoadTheSelectedPattern();
            }
        }

        /// <summary>
        /// Returns the radius for the given angle, using the formula selected by _formulaNumber.
        /// Math.Pow of a negative base with a non-whole exponent returns NaN, so formulas that
        /// raise a sine or cosine to a, b or c can give NaN at some angles. Draw then skips those
        /// points, and the scale search ignores them.
        /// </summary>
        private Double EvaluateAFormula(Double theta)
        {
            switch(_formulaNumber)
            {
                case 1:
                    return Math.Sin(_variableA * Math.Sin(_variableB * theta)) + Math.Atan(_variableC * theta);

                case 2:
                    return Math.Sin(theta * Math.Atan(theta * theta)) - Math.Sin(_variableA * theta);

                case 3:
                    // Because the radius equals theta here, the largest coordinates come from the
                    // end window of the scale sampling.
                    return theta;

                case 4:
                    return Math.Sin(_variableA * theta);

                case 5:
                    return Math.Sin(_variableA * theta) * Math.Sin(_variableB * theta);

                case 6:
                    return Math.Cos(2.71828 * theta) - Math.Cos(_variableA * theta) - Math.Atan(3.14159 * theta);

                case 7:
                    return Math.Cos(_variableA) - (Math.Pow(Math.Cos(_variableB * theta), _variableC) * Math.Cos(_variableA * theta));

                case 8:
                    return (_variableA * Math.Pow(Math.Sin(theta), _variableB)) + Math.Cos(_variableC * theta);

                case 9:
                    return _variableA + Math.Pow(Math.Sin(_variableB * theta), _variableC) + Math.Sin(_variableA * theta);

                case 10:
                    return _variableA * Math.Sin(_variableB * theta);

                case 11:
                    return Math.Sin(_variableA * theta) + (_variableB * Math.Pow(Math.Cos(_variableC * theta), _variableA));

                case 12:
                    return (_variableA * _variableA) - (Math.Cos(_variableA * theta) * Math.Pow(Math.Cos(_variableB * theta), _variableA));

                case 13:
                    return Math.Sin(_variableA * _variableC) + Math.Pow(Math.Sin(_variableB * theta), _variableB) - Math.Pow(Math.Sin(_variableA * theta), _variableB);

                case 14:
                    return Math.Sin(_variableB) + Math.Pow(Math.Sin(_variableB * theta), _variableB) - Math.Pow(Math.Cos(_variableA * theta), _variableB);

                case 15:
                    return _variableC * Math.Sin(_variableC) - (Math.Pow(Math.Sin(_variableB), _variableA) * Math.Pow(Math.Sin(_variableC * theta), _variableC));

                case 16:
                    return Math.Cos(3.14159 * Math.Atan(_variableB * theta)) - Math.Sin(_variableA * theta);

                case 17:
                    return Math.Sin(_variableA * theta) - Math.Pow(Math.Atan(3.14159 * theta), _variableA);

                case 18:
                    return Math.Sin(_variableA * Math.Sin(_variableA * theta)) * Math.Cos(_variableA * Math.Cos(_variableA * theta));

                case 19:
                    return Math.Sin(_variableA * Math.Pow(Math.Cos(_variableB * theta), _variableA));

                case 20:
                    return Math.Cos(_variableB) - Math.Pow(Math.Sin(_variableB * theta), _variableA);

                case 21:
                    return Math.Cos(_variableA * theta) + Math.Sin(_variableB) + Math.Pow(Math.Sin(_variableC * theta), _variableC);

                default:
                    return Math.Cos(_variableA * theta) + Math.Pow(Math.Sin(_variableB * theta), _variableC);

            }
        }

        /// <summary>
        /// Only raises _largestXValue and _largestYValue and never lowers them, so several windows
        /// can be combined in one pass. CalculateTheScaleFactor zeroes both fields first. The
        /// coordinate math must match Draw, or the scale won't fit the plotted curve.
        /// </summary>
        private void FindTheLargestXAndYValues(double loopStart, double loopEnd)
        {
            Double formulaValue;
            Double x;
            Double y;

            for(Double i = loopStart; i <= loopEnd; i = i + 0.2)
            {
                formulaValue = EvaluateAFormula(i);

                // Calculate the screen coordinates after applying a warp factor:
                x = formulaValue * Math.Cos(i);
                y = formulaValue * Math.Sin(_warpFactor * i);

                // Math.Abs of NaN compares false here, so NaN samples leave the maxima unchanged.
                if(Math.Abs(x) > _largestXValue)
                {
                    _largestXValue = Math.Abs(x);
                }

                if(Math.Abs(y) > _largestYValue)
                {
                    _largestYValue = Math.Abs(y);
                }
            }
        }

        /// <summary>
        /// Loops until the pick differs from _currentColor, so two consecutive colors always
        /// differ. Next(1, 11) gives 1 to 10, and 10 falls through to Yellow.
        /// </summary>
        private Color GetARandomColor()
        {
            Color color;

            do
            {
                switch(_random.Next(1, 11))
                {
                    case 1:
                        color = Color.Aqua;
                        break;

                    case 2:
                        color = Color.Blue;
                        break;

                    case 3:
                        color = Color.Orange;
                        break;

                    case 4:
                        color = Color.Lime;
                        break;

                    case 5:
                        color = Color.Purple;
                        break;

                    case 6:
                        color = Color.Red;
                        break;

                    case 7:
                        color = Color.Maroon;
                        break;

                    case 8:
                        color = Color.LightSalmon;
                        break;

                    case 9:
                        color = Color.Magenta;
                        break;

                    default:
                        color = Color.Yellow;
                        break;
                }

            } while(color == _currentColor);

            return color;
        }

        /// <summary>
        /// Rebuilds the combobox from SavedSpirals.txt. Item 0 is always "Random Patterns", and
        /// each saved pattern adds one item plus a matching entry in _spiralsComboboxList.
        /// </summary>
        private void LoadTheCombobox()
        {
            string fileFilter = "";
            string initialDirectory = "";
            string fileDialogTitle = "";

            _spiralsCombobox.Items.Clear();
            // Leaves nothing selected. Callers that need a selection set it afterwards, as the
            // constructor does.
            _spiralsCombobox.SelectedIndex = -1;
            _spiralsComboboxList = new List<string>();

            _spiralsCombobox.Items.Add("Random Patterns");
            string savedSpiralsFilename = Path.Combine(Application.StartupPath, "SavedSpirals.txt");

            // Any read or parse failure ends loading with no message. Patterns added before the
            // failing record stay in the combobox.
            try
            {
                if(File.Exists(savedSpiralsFilename))
                {
                    _savedSpiralsList = FileHandler.ReadATextFile(ref savedSpiralsFilename, fileFilter, initialDirectory, fileDialogTitle, true);
                    int colorCounter;
                    int hashIndex;
                    int formulaNumber;
                    int largestThetaValue;
                    int numberOfPixelsPerMillisecond;
                    String patternName;
                    Double variableA;
                    Double variableB;
                    Double variableC;
                    Double warpFactor;

                    // Reads each record as exactly nine consecutive lines in this order: name,
                    // formula number, A, B, C, warp factor, largest theta, points per call and
                    // color counter. A list whose length is not a multiple of nine throws on the
                    // last, partial record.
                    for(int i = 0; i <= _savedSpiralsList.Count - 1; i = i + 9)
                    {
                        patternName = _savedSpiralsList[i].Replace("Name=", "");
                        formulaNumber = Convert.ToInt32(_savedSpiralsList[i + 1].Replace("Formula Number=", ""));
                        variableA = Convert.ToDouble(_savedSpiralsList[i + 2].Replace("A=", ""), CultureInfo.InvariantCulture);
                        variableB = Convert.ToDouble(_savedSpiralsList[i + 3].Replace("B=", ""), CultureInfo.InvariantCulture);
                        variableC = Convert.ToDouble(_savedSpiralsList[i + 4].Replace("C=", ""), CultureInfo.InvariantCulture);
                        warpFactor = Convert.ToDouble(_savedSpiralsList[i + 5].Replace("Warp Factor=", ""), CultureInfo.InvariantCulture);
                        largestThetaValue = Convert.ToInt32(_savedSpiralsList[i + 6].Replace("Largest Theta Value=", ""));
                        numberOfPixelsPerMillisecond = Convert.ToInt32(_savedSpiralsList[i + 7].Replace("Number of Pixels Per Millisecond=", ""));
                        colorCounter = Convert.ToInt32(_savedSpiralsList[i + 8].Replace("Color Counter=", ""));

                        // Formula numbers above 22 are clamped to 22. A 0 passes through and is
                        // later replaced at random.
                        if(formulaNumber > _numberOfFormulas)
                        {
                            formulaNumber = _numberOfFormulas;
                        }

                        _spiralsCombobox.Items.Add(patternName);
                        // The values are kept as one comma-joined string, in the same order that
                        // LoadTheSelectedPattern splits them. The invariant culture keeps a decimal
                        // comma out of the values.
                        _spiralsComboboxList.Add(formulaNumber.ToString() + "," +
                                                 variableA.ToString(CultureInfo.InvariantCulture) + "," +
                                                 variableB.ToString(CultureInfo.InvariantCulture) + "," +
                                                 variableC.ToString(CultureInfo.InvariantCulture) + "," +
                                                 warpFactor.ToString(CultureInfo.InvariantCulture) + "," +
                                                 largestThetaValue.ToString() + "," +
                                                 numberOfPixelsPerMillisecond.ToString() + "," +
                                                 colorCounter.ToString());

                        // Tracks the highest number after # among names that start with "unnamed
                        // pattern", in any letter case. Example: "Unnamed Pattern #7" yields 7, so
                        // the next save is named #8 unless a higher number exists. A name with no
                        // number after # throws, which ends loading through the catch.
                        if(patternName.ToLower().StartsWith("unnamed pattern") == true)
                        {
                            hashIndex = patternName.IndexOf("#");
                            if(Convert.ToInt32(patternName.Substring(hashIndex + 1, patternName.Length - hashIndex - 1)) > _unnamedPatternNumber)
                            {
                                _unnamedPatternNumber = Convert.ToInt32(patternName.Substring(hashIndex + 1, patternName.Length - hashIndex - 1));
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the combobox choice into the fields. It draws nothing itself but makes the next
        /// running Draw start a new pattern.
        /// </summary>
        private void LoadTheSelectedPattern()
        {
            int selectedPattern = _spiralsCombobox.SelectedIndex;

            // Index 0 ("Random Patterns") or -1 (nothing selected) returns to random mode.
            if(selectedPattern <= 0)
            {
                _readTheSpiralsFile = true;
            }
            else
            {
                // List entries sit one below their items, because item 0 has no entry in the list.
                // The fields come in the order LoadTheCombobox joined them, and the last one
                // becomes the color limit.
                string[] splitValues = _spiralsComboboxList[selectedPattern - 1].Split(',');

                _formulaNumber = Convert.ToInt32(splitValues[0]);
                _variableA = Convert.ToDouble(splitValues[1], CultureInfo.InvariantCulture);
                _variableB = Convert.ToDouble(splitValues[2], CultureInfo.InvariantCulture);
                _variableC = Convert.ToDouble(splitValues[3], CultureInfo.InvariantCulture);
                _warpFactor = Convert.ToDouble(splitValues[4], CultureInfo.InvariantCulture);
                _largestThetaValue = Convert.ToInt32(splitValues[5]);
                _numberOfPixelsPerMillisecond = Convert.ToInt32(splitValues[6]);
                _largestColorCounter = Convert.ToInt32(splitValues[7]);
                // Stops CreateANewPattern from rereading Spirals.txt, which would zero these
                // values.
                _readTheSpiralsFile = false;
            }

            _theta = 999999;
        }

        /// <summary>
        /// Sets the next pattern's values from Spirals.txt, which has eight lines with the same
        /// keys as a saved record but no name line. Values left at 0 are filled in later by
        /// ChooseRandomValues.
        /// </summary>
        private void ReadTheSpiralsFile()
        {
            try
            {
                string fileFilter = "";
                string initialDirectory = "";
                string fileDialogTitle = "";

                // These are zeroed first so that a missing file gives a fully random pattern. The
                // theta limit, points per call and color limit keep whatever values they already
                // had.
                _formulaNumber = 0;
                _variableA = 0;
                _variableB = 0;
                _variableC = 0;
                _warpFactor = 0;
                string spiralsFilename = Path.Combine(Application.StartupPath, "Spirals.txt");

                if(File.Exists(spiralsFilename))
                {
                    List<string> spiralsFileLines = FileHandler.ReadATextFile(ref spiralsFilename, fileFilter, initialDirectory, fileDialogTitle, true);
                    _formulaNumber = Convert.ToInt32(spiralsFileLines[0].Replace("Formula Number=", ""));
                    _variableA = Convert.ToDouble(spiralsFileLines[1].Replace("A=", ""), CultureInfo.InvariantCulture);
                    _variableB = Convert.ToDouble(spiralsFileLines[2].Replace("B=", ""), CultureInfo.InvariantCulture);
                    _variableC = Convert.ToDouble(spiralsFileLines[3].Replace("C=", ""), CultureInfo.InvariantCulture);
                    _warpFactor = Convert.ToDouble(spiralsFileLines[4].Replace("Warp Factor=", ""), CultureInfo.InvariantCulture);
                    _largestThetaValue = Convert.ToInt32(spiralsFileLines[5].Replace("Largest Theta Value=", ""));
                    _numberOfPixelsPerMillisecond = Convert.ToInt32(spiralsFileLines[6].Replace("Number of Pixels Per Millisecond=", ""));
                    _largestColorCounter = Convert.ToInt32(spiralsFileLines[7].Replace("Color Counter=", ""));

                    // Clamped the same way as in LoadTheCombobox.
                    if(_formulaNumber > _numberOfFormulas)
                    {
                        _formulaNumber = _numberOfFormulas;
                    }
                }
            }
            catch
            {
                // On any failure, the limits return to the constructor defaults and the formula
                // and variables go back to 0, so the pattern is fully random.
                _formulaNumber = 0;
                _variableA = 0;
                _variableB = 0;
                _variableC = 0;
                _warpFactor = 0;
                _largestThetaValue = 4000;
                _numberOfPixelsPerMillisecond = 20;
                _largestColorCounter = 200;
            }
        }

        /// <summary>
        /// Rewrites the whole of SavedSpirals.txt. It writes two header lines starting with ';',
        /// then every record from _savedSpiralsList with a blank line before each, then the current
        /// pattern as a new record.
        /// </summary>
        private void SaveTheCurrentPattern()
        {
            String fileFilter = "";
            String initialDirectory = "";
            String fileDialogTitle = "";
            List<string> savedPatternList = new List<string>();

            try
            {
                savedPatternList.Add(";This file contains saved spiral patterns for the 'Spirals' Easter Egg.");
                savedPatternList.Add(";For more information, see Spirals.txt.");

                if(_savedSpiralsList != null)
                {
                    // Copies the nine lines of each record unchanged, in the order LoadTheCombobox
                    // expects.
                    for(int i = 0; i <= _savedSpiralsList.Count - 1; i = i + 9)
                    {
                        savedPatternList.Add("");
                        savedPatternList.Add(_savedSpiralsList[i]);
                        savedPatternList.Add(_savedSpiralsList[i + 1]);
                        savedPatternList.Add(_savedSpiralsList[i + 2]);
                        savedPatternList.Add(_savedSpiralsList[i + 3]);
                        savedPatternList.Add(_savedSpiralsList[i + 4]);
                        savedPatternList.Add(_savedSpiralsList[i + 5]);
                        savedPatternList.Add(_savedSpiralsList[i + 6]);
                        savedPatternList.Add(_savedSpiralsList[i + 7]);
                        savedPatternList.Add(_savedSpiralsList[i + 8]);
                    }
                }

                savedPatternList.Add("");
                // The name uses one more than the highest unnamed number found when the combobox
                // was last loaded.
                savedPatternList.Add("Name=Unnamed Pattern #" + (_unnamedPatternNumber + 1));
                savedPatternList.Add("Formula Number=" + _formulaNumber.ToString());
                savedPatternList.Add("A=" + _variableA.ToString(CultureInfo.InvariantCulture));
                savedPatternList.Add("B=" + _variableB.ToString(CultureInfo.InvariantCulture));
                savedPatternList.Add("C=" + _variableC.ToString(CultureInfo.InvariantCulture));
                savedPatternList.Add("Warp Factor=" + _warpFactor.ToString(CultureInfo.InvariantCulture));
                savedPatternList.Add("Largest Theta Value=" + _largestThetaValue.ToString());
                savedPatternList.Add("Number of Pixels Per Millisecond=" + _numberOfPixelsPerMillisecond.ToString());
                // Writes the color limit under this key, because LoadTheCombobox and
                // ReadTheSpiralsFile read the limit back from it.
                savedPatternList.Add("Color Counter=" + _largestColorCounter.ToString());

                FileHandler.WriteATextFile(Path.Combine(Application.StartupPath, "SavedSpirals.txt"), "save", savedPatternList, fileFilter, initialDirectory, fileDialogTitle);

                // The new pattern is added directly, so it can be chosen without rereading the
                // file. Its string uses the field order that LoadTheSelectedPattern splits.
                _spiralsCombobox.Items.Add("Unnamed Pattern #" + (_unnamedPatternNumber + 1));
                _spiralsComboboxList.Add(_formulaNumber.ToString() + "," +
                                         _variableA.ToString(CultureInfo.InvariantCulture) + "," +
                                         _variableB.ToString(CultureInfo.InvariantCulture) + "," +
                                         _variableC.ToString(CultureInfo.InvariantCulture) + "," +
                                         _warpFactor.ToString(CultureInfo.InvariantCulture) + "," +
                                         _largestThetaValue.ToString() + "," +
                                         _numberOfPixelsPerMillisecond.ToString() + "," +
                                         _largestColorCounter.ToString());

                _spiralsCombobox.SelectedIndex = _spiralsCombobox.Items.Count - 1;
            }
            catch(Exception exception)
            {
                MessageBox.Show("An error occurred while writing the SavedSpirals.txt file:\n\n" + exception.Message, "KnotMaker");
            }
        }
    }
}
