/*
 * Animates a trail of coloured cat paw prints walking across a Windows Forms panel that first
 * shows a copy of a bitmap. Each call to Draw moves the walker one step, pulls it back inside the
 * panel if the step crossed an edge, then paints one five-ellipse print shaped for the current
 * compass heading. Position, step, heading, foot and colour are fields shared by the private
 * helpers, so each call continues the walk from where the last one stopped. On an edge hit a new
 * colour and a new heading are chosen, and every eleventh edge hit repaints the bitmap to wipe the
 * accumulated prints. Prints go straight onto the panel through CreateGraphics, so the only way
 * they are cleared here is by that repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
    /// <summary>
    /// Holds the state of one walking trail; after construction, Draw is the only public member and
    /// each call adds exactly one print at most.
    /// </summary>
    public class EasterEggCat : EasterEgg
    {
        /// <summary>
        /// Surface every print and bitmap copy is painted on; its Width and Height are also the
        /// bounds the walk is kept inside.
        /// </summary>
        private Panel _animationPanel;

        /// <summary>
        /// Colour of every print; it changes only when an edge is hit, so all prints between two
        /// edge hits share one colour.
        /// </summary>
        private Color _currentColor;

        /// <summary>
        /// One of the strings "n", "s", "e", "w", "ne", "nw", "se", "sw"; it picks the print shape
        /// in Draw, the stepping rule in GetTheNextLocation and the turns allowed in
        /// GetARandomDirection.
        /// </summary>
        private string _currentDirection;

        /// <summary>
        /// Either "Left" or "Right"; it is read only for the diagonal headings, where it decides
        /// whether the next step moves along X or along Y.
        /// </summary>
        private string _currentFoot;

        /// <summary>
        /// Anchor point of the current print in panel pixels, with Y growing downward; the ellipse
        /// offsets in Draw are measured from it.
        /// </summary>
        private Point _currentLocation;

        /// <summary>
        /// Image painted over the whole panel to erase old prints; it is only read, never drawn on.
        /// </summary>
        private Bitmap _canvasBitmap;

        /// <summary>
        /// Offset added on each step; for the cardinal headings one component flips sign every
        /// step, which makes the prints zigzag.
        /// </summary>
        private Point _footstepDistance;

        /// <summary>
        /// Counts edge hits since the last bitmap repaint.
        /// </summary>
        private int _offScreenCounter;

        /// <summary>
        /// One generator reused for every colour and turn choice, so successive picks come from the
        /// same sequence.
        /// </summary>
        private Random _random;

        /// <summary>
        /// Starts at the panel's top-left corner, heading south-east with a step of 75 pixels on
        /// both axes and the left foot first.
        /// </summary>
        public EasterEggCat(Panel animationPanel, Bitmap canvasBitmap)
        {
            _animationPanel = animationPanel;
            _canvasBitmap = canvasBitmap;
            _currentDirection = "se"; // The four "cardinal" directions, plus the four diagonals n, ne, e, se, s, etc.
            _currentFoot = "Left";
            _currentLocation = new Point(0, 0);
            _footstepDistance = new Point(75, 75);
            _random = new Random();
            // Paints the bitmap at once so the panel shows the canvas before the first print lands
            // on it.
            CopyABitmapOntoTheAnimationPanel();
        }

        /// <summary>
        /// Draws the full bitmap at the panel origin at its own pixel size; any part larger than
        /// the panel is simply clipped, and painting it covers every print drawn so far.
        /// </summary>
        private void CopyABitmapOntoTheAnimationPanel()
        {
            Rectangle bitmapRectangle = new Rectangle(0, 0, _canvasBitmap.Width, _canvasBitmap.Height);
            // The Graphics object is disposed as soon as the copy is done; a fresh one is made for
            // every drawing call in this class.
            using (Graphics g = _animationPanel.CreateGraphics())
            {
                g.DrawImage(_canvasBitmap, 0, 0, bitmapRectangle, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Order matters: the step is taken first, then the edge test may clamp the position and
        /// change colour and heading, and only then is the print drawn, so a print never lands
        /// outside the panel and a new heading only affects the next call.
        /// </summary>
        public override void Draw()
        {
            GetTheNextLocation();
            // On the very first call the step from (0,0) with the left foot gives (75,0); Y is 0,
            // so this counts as a top-edge hit, Y is clamped to 20 and a colour is picked before
            // the brush below is made, while "se" has no top case and keeps its heading.
            TestTheEdgeOfThePanel();
            // One brush serves all five ellipses of the print and is disposed after the switch.
            Brush brush = new SolidBrush(_currentColor);

            // A heading string that matches no case draws nothing, though the location has still
            // been moved and clamped.
            switch (_currentDirection)
            {
                case "n":   // North
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        // FillEllipse takes the top-left corner and size, so this 20 by 20 pad is
                        // centred at (X+5, Y+7) and the four toes sit above it at Y-15 and Y-20,
                        // pointing up the screen.
                        g.FillEllipse(brush, _currentLocation.X - 5, _currentLocation.Y - 3, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X - 15, _currentLocation.Y - 15, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X + 15, _currentLocation.Y - 15, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X - 5, _currentLocation.Y - 20, 10, 10);       // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X + 5, _currentLocation.Y - 20, 10, 10);       // ring toe claw
                    }
                    break;

                // Mirror of the north print: the pad is raised slightly and the toes move below
                // it, to Y+15 and Y+20, because larger Y is lower on the screen.
                case "s":   // South (y axis is reversed!)
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        g.FillEllipse(brush, _currentLocation.X - 5, _currentLocation.Y - 7, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X - 15, _currentLocation.Y + 15, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X + 15, _currentLocation.Y + 15, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X - 5, _currentLocation.Y + 20, 10, 10);       // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X + 5, _currentLocation.Y + 20, 10, 10);       // ring toe claw
                    }
                    break;

                // The north layout turned sideways: the toes sit at X+15 and X+20, to the right of
                // the pad.
                case "e":   // East
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        g.FillEllipse(brush, _currentLocation.X - 6, _currentLocation.Y - 5, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X + 15, _currentLocation.Y + 15, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X + 15, _currentLocation.Y - 15, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X + 20, _currentLocation.Y - 5, 10, 10);       // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X + 20, _currentLocation.Y + 5, 10, 10);       // ring toe claw
                    }
                    break;

                // Mirror of east, with the toes at X-15 and X-20.
                case "w":  // West
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        g.FillEllipse(brush, _currentLocation.X - 3, _currentLocation.Y - 5, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X - 15, _currentLocation.Y + 15, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X - 15, _currentLocation.Y - 15, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X - 20, _currentLocation.Y - 5, 10, 10);       // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X - 20, _currentLocation.Y + 5, 10, 10);       // ring toe claw
                    }
                    break;

                // For the diagonals the four toes lie on a quarter arc between the two axes, for
                // example (X+0, Y-20) through (X+20, Y+0) for north-east, so the print points
                // along the diagonal.
                case "ne":  // North East
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        g.FillEllipse(brush, _currentLocation.X - 7, _currentLocation.Y - 2, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X + 0, _currentLocation.Y - 20, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X + 20, _currentLocation.Y + 0, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X + 17, _currentLocation.Y - 10, 10, 10);     // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X + 10, _currentLocation.Y - 17, 10, 10);     // ring toe claw
                    }
                    break;

                case "nw":  // North west (i.e., to the left of north w.r.t. on the screen)
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        g.FillEllipse(brush, _currentLocation.X - 3, _currentLocation.Y - 3, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X + 0, _currentLocation.Y - 20, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X - 20, _currentLocation.Y + 0, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X - 17, _currentLocation.Y - 10, 10, 10);     // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X - 10, _currentLocation.Y - 17, 10, 10);     // ring toe claw
                    }
                    break;

                case "se":  // South east
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        g.FillEllipse(brush, _currentLocation.X - 7, _currentLocation.Y - 8, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X + 0, _currentLocation.Y + 20, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X + 20, _currentLocation.Y + 0, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X + 17, _currentLocation.Y + 10, 10, 10);     // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X + 10, _currentLocation.Y + 17, 10, 10);     // ring toe claw
                    }
                    break;

                case "sw":  // South west
                    using (Graphics g = _animationPanel.CreateGraphics())
                    {
                        g.FillEllipse(brush, _currentLocation.X - 3, _currentLocation.Y - 7, 20, 20);       // center pad
                        g.FillEllipse(brush, _currentLocation.X + 0, _currentLocation.Y + 20, 10, 10);      // left front pad
                        g.FillEllipse(brush, _currentLocation.X - 20, _currentLocation.Y + 0, 10, 10);      // right front pad
                        g.FillEllipse(brush, _currentLocation.X - 17, _currentLocation.Y + 10, 10, 10);     // pinkie toe claw
                        g.FillEllipse(brush, _currentLocation.X - 10, _currentLocation.Y + 17, 10, 10);     // ring toe claw
                    }
                    break;
            }

            // Disposed once here, after whichever case ran; no case returns early.
            brush.Dispose();
        }

        /// <summary>
        /// Chooses a new named colour at random and loops until it differs from the one in use, so
        /// every edge hit visibly changes the colour of the trail.
        /// </summary>
        private void GetARandomColor()
        {
            // Starting from the current colour means the loop repeats whenever the random pick
            // equals it.
            Color newColor = _currentColor;
            do
            {
                // The upper bound of Random.Next is exclusive, so this yields 1 to 107 and every
                // case below can be reached.
                switch (_random.Next(1, 108)) // There are 107 named colors
                {
                    case 1: newColor = Color.Aqua; break;
                    case 2: newColor = Color.Aquamarine; break;
                    case 3: newColor = Color.Black; break;
                    case 4: newColor = Color.Blue; break;
                    case 5: newColor = Color.BlueViolet; break;
                    case 6: newColor = Color.Brown; break;
                    case 7: newColor = Color.BurlyWood; break;
                    case 8: newColor = Color.CadetBlue; break;
                    case 9: newColor = Color.Chartreuse; break;
                    case 10: newColor = Color.Chocolate; break;
                    case 11: newColor = Color.Coral; break;
                    case 12: newColor = Color.CornflowerBlue; break;
                    case 13: newColor = Color.Crimson; break;
                    case 14: newColor = Color.Cyan; break;
                    case 15: newColor = Color.DarkBlue; break;
                    case 16: newColor = Color.DarkCyan; break;
                    case 17: newColor = Color.DarkGoldenrod; break;
                    case 18: newColor = Color.DarkGray; break;
                    case 19: newColor = Color.DarkGreen; break;
                    case 20: newColor = Color.DarkKhaki; break;
                    case 21: newColor = Color.DarkMagenta; break;
                    case 22: newColor = Color.DarkOliveGreen; break;
                    case 23: newColor = Color.DarkOrange; break;
                    case 24: newColor = Color.DarkOrchid; break;
                    case 25: newColor = Color.DarkRed; break;
                    case 26: newColor = Color.DarkSalmon; break;
                    case 27: newColor = Color.DarkSeaGreen; break;
                    case 28: newColor = Color.DarkSlateBlue; break;
                    case 29: newColor = Color.DarkSlateGray; break;
                    case 30: newColor = Color.DarkTurquoise; break;
                    case 31: newColor = Color.DarkViolet; break;
                    case 32: newColor = Color.DeepSkyBlue; break;
                    case 33: newColor = Color.DimGray; break;
                    case 34: newColor = Color.DodgerBlue; break;
                    case 35: newColor = Color.Firebrick; break;
                    case 36: newColor = Color.ForestGreen; break;
                    case 37: newColor = Color.Fuchsia; break;
                    case 38: newColor = Color.Gold; break;
                    case 39: newColor = Color.Goldenrod; break;
                    case 40: newColor = Color.Gray; break;
                    case 41: newColor = Color.Green; break;
                    case 42: newColor = Color.GreenYellow; break;
                    case 43: newColor = Color.HotPink; break;
                    case 44: newColor = Color.IndianRed; break;
                    case 45: newColor = Color.Indigo; break;
                    case 46: newColor = Color.Khaki; break;
                    case 47: newColor = Color.LawnGreen; break;
                    case 48: newColor = Color.LightBlue; break;
                    case 49: newColor = Color.LightCoral; break;
                    case 50: newColor = Color.LightGray; break;
                    case 51: newColor = Color.LightGreen; break;
                    case 52: newColor = Color.LightPink; break;
                    case 53: newColor = Color.LightSalmon; break;
                    case 54: newColor = Color.LightSeaGreen; break;
                    case 55: newColor = Color.LightSkyBlue; break;
                    case 56: newColor = Color.LightSlateGray; break;
                    case 57: newColor = Color.LightSteelBlue; break;
                    case 58: newColor = Color.Lime; break;
                    case 59: newColor = Color.LimeGreen; break;
                    case 60: newColor = Color.Magenta; break;
                    case 61: newColor = Color.Maroon; break;
                    case 62: newColor = Color.MediumAquamarine; break;
                    case 63: newColor = Color.MediumBlue; break;
                    case 64: newColor = Color.MediumOrchid; break;
                    case 65: newColor = Color.MediumPurple; break;
                    case 66: newColor = Color.MediumSeaGreen; break;
                    case 67: newColor = Color.MediumSlateBlue; break;
                    case 68: newColor = Color.MediumSpringGreen; break;
                    case 69: newColor = Color.MediumTurquoise; break;
                    case 70: newColor = Color.MediumVioletRed; break;
                    case 71: newColor = Color.MidnightBlue; break;
                    case 72: newColor = Color.Navy; break;
                    case 73: newColor = Color.Olive; break;
                    case 74: newColor = Color.OliveDrab; break;
                    case 75: newColor = Color.Orange; break;
                    case 76: newColor = Color.OrangeRed; break;
                    case 77: newColor = Color.Orchid; break;
                    case 78: newColor = Color.PaleGreen; break;
                    case 79: newColor = Color.PaleTurquoise; break;
                    case 80: newColor = Color.PaleVioletRed; break;
                    case 81: newColor = Color.Peru; break;
                    case 82: newColor = Color.Pink; break;
                    case 83: newColor = Color.Plum; break;
                    case 84: newColor = Color.PowderBlue; break;
                    case 85: newColor = Color.Purple; break;
                    case 86: newColor = Color.Red; break;
                    case 87: newColor = Color.RosyBrown; break;
                    case 88: newColor = Color.RoyalBlue; break;
                    case 89: newColor = Color.SaddleBrown; break;
                    case 90: newColor = Color.Salmon; break;
                    case 91: newColor = Color.SandyBrown; break;
                    case 92: newColor = Color.SeaGreen; break;
                    case 93: newColor = Color.Sienna; break;
                    case 94: newColor = Color.Silver; break;
                    case 95: newColor = Color.SkyBlue; break;
                    case 96: newColor = Color.SlateBlue; break;
                    case 97: newColor = Color.SlateGray; break;
                    case 98: newColor = Color.SpringGreen; break;
                    case 99: newColor = Color.SteelBlue; break;
                    case 100: newColor = Color.Tan; break;
                    case 101: newColor = Color.Teal; break;
                    case 102: newColor = Color.Thistle; break;
                    case 103: newColor = Color.Tomato; break;
                    case 104: newColor = Color.Turquoise; break;
                    case 105: newColor = Color.Violet; break;
                    case 106: newColor = Color.Yellow; break;
                    case 107: newColor = Color.YellowGreen; break;
                }
            } while (newColor == _currentColor);

            // Only the colour that passed the inequality test is stored.
            _currentColor = newColor;
        }

        /// <summary>
        /// Turns the walker away from the edge it just hit; the new heading depends on the old
        /// heading and, for diagonal headings, on which edge was hit, and the step offset is reset
        /// to match it.
        /// </summary>
        private void GetARandomDirection(string whichEdge)
        {
            // Random.Next(1, 3) returns 1 or 2, a coin toss between the two allowed turns.
            int randomResult1or2 = _random.Next(1, 3);

            // The cardinal headings ignore whichEdge and always switch to one of the two diagonals
            // that point back away from the side they were walking toward, for example "n" becomes
            // "sw" or "se".
            switch (_currentDirection)
            {
                case "n":
                    if (randomResult1or2 == 1)
                    {
                        _currentDirection = "sw";
                        // Diagonal steps are 75 pixels on both axes, with signs that match the
                        // heading: negative X is left and negative Y is up.
                        _footstepDistance.X = -75;
                        _footstepDistance.Y = 75;
                    }
                    else
                    {
                        _currentDirection = "se";
                        _footstepDistance.X = 75;
                        _footstepDistance.Y = 75;
                    }
                    break;

                case "s":
                    if (randomResult1or2 == 1)
                    {
                        _currentDirection = "nw";
                        _footstepDistance.X = -75;
                        _footstepDistance.Y = -75;
                    }
                    else
                    {
                        _currentDirection = "ne";
                        _footstepDistance.X = 75;
                        _footstepDistance.Y = -75;
                    }
                    break;

                case "e":
                    if (randomResult1or2 == 1)
                    {
                        _currentDirection = "nw";
                        _footstepDistance.X = -75;
                        _footstepDistance.Y = -75;
                    }
                    else
                    {
                        _currentDirection = "sw";
                        _footstepDistance.X = -75;
                        _footstepDistance.Y = 75;
                    }
                    break;

                case "w":
                    if (randomResult1or2 == 1)
                    {
                        _currentDirection = "se";
                        _footstepDistance.X = 75;
                        _footstepDistance.Y = 75;
                    }
                    else
                    {
                        _currentDirection = "ne";
                        _footstepDistance.X = 75;
                        _footstepDistance.Y = -75;
                    }
                    break;

                // A diagonal can hit either of two edges, so the edge decides which component of
                // the motion is reversed; any other edge value leaves the heading and step as they
                // were.
                case "ne":
                    switch (whichEdge)
                    {
                        case "right":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "nw";
                                _footstepDistance.X = -75;
                                _footstepDistance.Y = -75;
                            }
                            else
                            {
                                // For a cardinal heading both components are set because
                                // GetTheNextLocation adds both; here X stays -50 each step while Y
                                // alternates, so from (700,300) the prints go to (650,350), then
                                // (600,300), a zigzag heading left.
                                _currentDirection = "w";
                                _footstepDistance.X = -50;
                                _footstepDistance.Y = 50;
                            }
                            break;

                        case "top":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "se";
                                _footstepDistance.X = 75;
                                _footstepDistance.Y = 75;
                            }
                            else
                            {
                                // For "s" it is X that alternates and Y that stays +50, so the
                                // prints fall down the screen while swinging left and right by 50
                                // pixels.
                                _currentDirection = "s";
                                _footstepDistance.X = -50;
                                _footstepDistance.Y = 50;
                            }
                            break;
                    }
                    break;

                case "nw":
                    switch (whichEdge)
                    {
                        case "left":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "ne";
                                _footstepDistance.X = 75;
                                _footstepDistance.Y = -75;
                            }
                            else
                            {
                                _currentDirection = "e";
                                _footstepDistance.X = 50;
                                _footstepDistance.Y = 50;
                            }
                            break;

                        case "top":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "sw";
                                _footstepDistance.X = -75;
                                _footstepDistance.Y = 75;
                            }
                            else
                            {
                                _currentDirection = "s";
                                _footstepDistance.X = -50;
                                _footstepDistance.Y = 50;
                            }
                            break;
                    }
                    break;

                case "se":
                    switch (whichEdge)
                    {
                        case "bottom":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "ne";
                                _footstepDistance.X = 75;
                                _footstepDistance.Y = -75;
                            }
                            else
                            {
                                // Heading north needs a negative Y step; X starts at +50 and flips
                                // on every step.
                                _currentDirection = "n";
                                _footstepDistance.X = 50;
                                _footstepDistance.Y = -50;
                            }
                            break;

                        case "right":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "sw";
                                _footstepDistance.X = -75;
                                _footstepDistance.Y = 75;
                            }
                            else
                            {
                                _currentDirection = "w";
                                _footstepDistance.X = -50;
                                _footstepDistance.Y = 50;
                            }
                            break;
                    }
                    break;

                case "sw":
                    switch (whichEdge)
                    {
                        case "bottom":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "nw";
                                _footstepDistance.X = -75;
                                _footstepDistance.Y = -75;
                            }
                            else
                            {
                                // Same "n" step as the south-east case, so both bottom-edge turns
                                // to north start their zigzag toward the right.
                                _currentDirection = "n";
                                _footstepDistance.X = 50;
                                _footstepDistance.Y = -50;
                            }
                            break;

                        case "left":
                            if (randomResult1or2 == 1)
                            {
                                _currentDirection = "se";
                                _footstepDistance.X = 75;
                                _footstepDistance.Y = 75;
                            }
                            else
                            {
                                _currentDirection = "e";
                                _footstepDistance.X = 50;
                                _footstepDistance.Y = 50;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves the anchor by one footstep using a different rule for cardinal and diagonal
        /// headings; it only reads the heading and never changes it.
        /// </summary>
        private void GetTheNextLocation()
        {
            switch (_currentDirection)  // _currentDirection can be 'n,s,e,w,ne,se,nw,sw'
            {
                case "n":
                case "s":
                    // Example: at (300,500) with step (50,-50) heading "n", the first step lands
                    // on (350,450) and X becomes -50, the next lands on (300,400) and X becomes 50
                    // again, giving alternating left and right prints that rise 50 pixels each.
                    _currentLocation.X += _footstepDistance.X;  // left to right  OR  right to left
                    _currentLocation.Y += _footstepDistance.Y;
                    _footstepDistance.X *= -1;                  // Alternate the sign of the step in the X direction
                    break;

                case "e":
                case "w":
                    // East and west keep X fixed and flip Y instead, so the zigzag runs sideways.
                    _currentLocation.X += _footstepDistance.X;
                    _currentLocation.Y += _footstepDistance.Y;
                    _footstepDistance.Y *= -1;                  // Alternate the sign of the step in the Y direction
                    break;

                case "ne":
                case "nw":
                case "se":
                case "sw":
                    // Diagonal steps move along one axis at a time: with step (75,75) from (0,0)
                    // the prints go to (75,0), (75,75), (150,75), (150,150), a staircase that
                    // averages out to the diagonal.
                    if (_currentFoot == "Left")
                    {
                        _currentLocation.X += _footstepDistance.X;
                        _currentFoot = "Right";
                    }
                    else
                    {
                        _currentLocation.Y += _footstepDistance.Y;
                        _currentFoot = "Left";
                    }
                    break;
            }
        }

        /// <summary>
        /// Clamps the anchor back inside the panel and, if it was outside, records the edge, picks
        /// a new colour and heading, and now and then repaints the bitmap.
        /// </summary>
        private void TestTheEdgeOfThePanel()
        {
            bool theCatIsOutOfBounds = false;
            // Stays empty when nothing was crossed; it is read only when an edge was hit, so at
            // least one branch below has set it by then.
            string whichEdge = "";

            // Zero counts as outside, so a print is never anchored on the left edge itself; the
            // anchor is set 20 pixels inside, for example X becomes 780 on an 800-pixel-wide panel
            // at the right edge.
            if (_currentLocation.X <= 0)
            {
                _currentLocation.X = 20;
                whichEdge = "left";
                theCatIsOutOfBounds = true;
            }
            else if (_currentLocation.X >= _animationPanel.Width)
            {
                _currentLocation.X = _animationPanel.Width - 20;
                whichEdge = "right";
                theCatIsOutOfBounds = true;
            }

            // Y is checked after X, so when a corner is crossed on both axes the recorded edge is
            // "top" or "bottom" while both coordinates are still clamped.
            if (_currentLocation.Y <= 0)
            {
                _currentLocation.Y = 20;
                whichEdge = "top";
                theCatIsOutOfBounds = true;
            }
            else if (_currentLocation.Y >= _animationPanel.Height)
            {
                _currentLocation.Y = _animationPanel.Height - 20;
                whichEdge = "bottom";
                theCatIsOutOfBounds = true;
            }

            // Reloading the original canvas bitmap into the animationPanel is slow, so it is done only now and then.
            if (theCatIsOutOfBounds)
            {
                // The counter goes up on every edge hit and the repaint fires only when it reaches
                // 11, then it starts again from 0, so the bitmap is redrawn on every eleventh hit.
                if (++_offScreenCounter > 10)
                {
                    _offScreenCounter = 0;
                    CopyABitmapOntoTheAnimationPanel();
                }

                // Colour is changed before the turn; neither call depends on the other, and both
                // only affect prints drawn from this call onward.
                GetARandomColor();
                // whichEdge tells the diagonal headings which way to turn; the cardinal headings
                // ignore it.
                GetARandomDirection(whichEdge);
            }
        }
    }
}
