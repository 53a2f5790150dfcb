/*
 * Animates ten coloured worms crawling across a panel, drawing straight onto the panel's surface.
 * The constructor places a one-segment worm for each colour at a random spot and paints the
 * supplied canvas bitmap as the backdrop; after that, each Draw call advances every worm by one
 * square. Each worm is a list of value-type segments whose last element is the head and whose
 * first is the tail. Draw copies the head, sometimes turns it, moves and wraps it, then appends
 * the copy and paints it. Once a list is longer than 25, the tail is trimmed by painting it black.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
    public class EasterEggWorms : EasterEgg
    {
        #region Private member variables

        /// <summary>
        /// Its size is read when placing, wrapping and drawing worms, and every square is drawn
        /// through a fresh Graphics from this panel.
        /// </summary>
        private Panel _animationPanel;
        private int _numberOfWorms;
        private Random _random;
        private int _segmentSize;
        /// <summary>
        /// One list per worm, with index 0 the tail and the last element the head; the lists hold
        /// struct copies, so changing a segment taken out of a list never alters the stored one.
        /// </summary>
        private List<WormSegment>[] _wormsArray;

        #endregion

        #region Constructor

        public EasterEggWorms(Panel animationPanel, Bitmap canvasBitmap)
        {
            _animationPanel = animationPanel;
            _numberOfWorms = 10;
            _random = new Random();
            _segmentSize = 10;
            _wormsArray = new List<WormSegment>[_numberOfWorms];

            for (int index = 0; index <= _numberOfWorms - 1; index++)
            {
                _wormsArray[index] = new List<WormSegment>();
            }

            for (int wormIndex = 0; wormIndex <= _numberOfWorms - 1; wormIndex++)
            {
                WormSegment wormSegment = new WormSegment();
                // Worm 0 gets yellow through the default case, so the ten worms get ten different
                // colours.
                wormSegment.Color = GetAColor(wormIndex);
                // The new segment's Direction is still '\0', which GetARandomDirection treats like
                // West, so a worm never starts out heading East.
                wormSegment.Direction = GetARandomDirection(wormSegment);
                // Start points are any pixel in the panel, not multiples of _segmentSize.
                wormSegment.Location = new Point(_random.Next(0, _animationPanel.Width), _random.Next(0, _animationPanel.Height));
                _wormsArray[wormIndex].Add(wormSegment);
            }

            // The backdrop is painted once here; Draw only paints squares over it.
            CopyABitmapOntoTheAnimationPanel(canvasBitmap);
        }

        #endregion

        #region Public methods

        public override void Draw()
        {
            for (int wormIndex = 0; wormIndex <= _numberOfWorms - 1; wormIndex++)
            {
                List<WormSegment> wormSegmentList = _wormsArray[wormIndex];

                // Trimming before appending caps a worm at 26 segments: a list of 26 drops to 25
                // here and is back at 26 after the Add below, while a younger worm just grows by
                // one each call.
                if (wormSegmentList.Count > 25)
                {
                    EraseTheTail(wormSegmentList);
                }

                // This is a copy of the head, so the stored head keeps its old location and
                // direction, and the moved copy becomes the new head.
                WormSegment wormSegment = wormSegmentList[wormSegmentList.Count - 1];

                if (_random.Next(1, 101) <= 20)  // 20% chance of a change in direction
                {
                    // The new pick only excludes a reversal, so it may repeat the current
                    // direction and the real turn rate is lower than the stated chance.
                    wormSegment.Direction = GetARandomDirection(wormSegment);
                }

                wormSegment = GetTheNextLocation(wormSegment);
                // Wrapping follows the move so that the appended head is put back on the panel
                // before it is stored and painted.
                wormSegment = TestTheEdgeOfThePanel(wormSegment);
                wormSegmentList.Add(wormSegment);
                DrawAWormSegment(wormSegmentList, wormSegmentList.Count - 1, wormSegment.Color);
            }
        }
        #endregion

        #region Private methods

        private void CopyABitmapOntoTheAnimationPanel(Bitmap canvasBitmap)
        {
            Rectangle rectangle = new Rectangle(0, 0, canvasBitmap.Width, canvasBitmap.Height);

            using (Graphics graphicsObject = _animationPanel.CreateGraphics())
            {
                // Draws the whole bitmap at its pixel size at the panel's top-left corner, with no
                // scaling to the panel.
                graphicsObject.DrawImage(canvasBitmap, 0, 0, rectangle, GraphicsUnit.Pixel);
            }
        }

        private void DrawAWormSegment(List<WormSegment> segmentList, int listIndex, Color color)
        {
            Point location = segmentList[listIndex].Location;

            using (Graphics graphics = _animationPanel.CreateGraphics())
            {
                using (Brush brush = new SolidBrush(color))
                {
                    graphics.FillRectangle(brush, location.X, location.Y, _segmentSize, _segmentSize);
                }
            }
        }

        /// <summary>
        /// Paints the oldest square black and then drops it; the order matters because
        /// DrawAWormSegment reads the location from the list by index.
        /// </summary>
        private void EraseTheTail(List<WormSegment> segmentList)
        {
            DrawAWormSegment(segmentList, 0, Color.Black);
            segmentList.RemoveAt(0);
        }

        private Color GetAColor(int wormNumber)
        {
            Color color;

            switch (wormNumber)
            {
                case 1: color = Color.Aqua; break;
                case 2: color = Color.Blue; break;
                case 3: color = Color.Orange; break;
                case 4: color = Color.Lime; break;
                case 5: color = Color.Purple; break;
                case 6: color = Color.Red; break;
                case 7: color = Color.Maroon; break;
                case 8: color = Color.LightSalmon; break;
                case 9: color = Color.Magenta; break;
                default: color = Color.Yellow; break;
            }

            return color;
        }

        private char GetARandomDirection(WormSegment wormSegment)
        {
            char newDirection = '\0';
            char oldDirection = wormSegment.Direction;
            char badDirection;

            // Maps the current heading to its opposite; '\0' and 'W' both fall to the default, so
            // either one rules out East.
            switch (oldDirection)
            {
                case 'N': badDirection = 'S'; break;
                case 'S': badDirection = 'N'; break;
                case 'E': badDirection = 'W'; break;
                default:  badDirection = 'E'; break;
            }

            // Random.Next(1, 5) yields 1 to 4, one per compass letter, and the loop draws again
            // whenever it hits the banned opposite, leaving three equally likely outcomes.
            do
            {
                switch (_random.Next(1, 5))
                {
                    case 1: newDirection = 'N'; break;
                    case 2: newDirection = 'S'; break;
                    case 3: newDirection = 'E'; break;
                    default: newDirection = 'W'; break;
                }

            } while (newDirection == badDirection);

            return newDirection;
        }

        private WormSegment GetTheNextLocation(WormSegment wormSegment)
        {
            switch (wormSegment.Direction)
            {
                // Location is a field of this parameter copy, so it can be changed in place and
                // the caller gets the moved copy back; North is up, so Y shrinks.
                case 'N': wormSegment.Location.Y -= _segmentSize; break;
                case 'S': wormSegment.Location.Y += _segmentSize; break;
                case 'E': wormSegment.Location.X += _segmentSize; break;
                default: wormSegment.Location.X -= _segmentSize; break;
            }

            return wormSegment;
        }

        private WormSegment TestTheEdgeOfThePanel(WormSegment wormSegment)
        {
            // Wraps to the opposite side: on a 200-wide panel, an X of -10 becomes 190 and an X of
            // 200 or more becomes 0, and Y wraps the same way against the height.
            if (wormSegment.Location.X < 0)
            {
                wormSegment.Location.X = _animationPanel.Width - _segmentSize;
            }
            else if (wormSegment.Location.X >= _animationPanel.Width)
            {
                wormSegment.Location.X = 0;
            }

            if (wormSegment.Location.Y < 0)
            {
                wormSegment.Location.Y = _animationPanel.Height - _segmentSize;
            }
            else if (wormSegment.Location.Y >= _animationPanel.Height)
            {
                wormSegment.Location.Y = 0;
            }

            return wormSegment;
        }

        #endregion

        #region Private types

        /// <summary>
        /// A value type, so every assignment or list read makes a copy; Draw relies on this to keep
        /// old body segments fixed while the head moves on.
        /// </summary>
        private struct WormSegment
        {
            public Color Color;
            /// <summary>
            /// One of 'N', 'S', 'E' or 'W', or '\0' before the first pick.
            /// </summary>
            public char Direction;
            public Point Location;
        }

        #endregion
    }
}
