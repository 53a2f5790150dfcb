/*
 * Draws a repeating, mirrored dot pattern. Each Draw call picks one random color and one random
 * offset, then plots four dots around the middle of every cell in a square grid, reflected across
 * both axes. Every cell therefore builds up the same symmetric design. Every 1000 calls,
 * InitializeThePanel clears the panel and switches the grid between 3x3 and 4x4.
 */
namespace KnotMaker
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class EasterEggStainedGlass : EasterEgg
    {
        private Panel _animationPanel;
        private int _cellHeight;
        private int _cellWidth;
        private Point _midPoint;
        private int _numberOfCells;
        private Random _random;
        private int _tickCounter;

        public EasterEggStainedGlass(Panel animationPanel)
        {
            _animationPanel = animationPanel;
            // Starts above the limit so that the first Draw sets up the grid.
            _tickCounter = 9999;
            _random = new Random();
        }

        public override void Draw()
        {
            Brush brush;
            Int32 cellBaseX;
            Int32 cellBaseY;
            Point offsetFromBase = new Point();

            if(++_tickCounter >= 1000)
            {
                InitializeThePanel();
                _tickCounter = 0;
            }

            brush = new SolidBrush(GetARandomColor());
            // Offsets run from 0 to just under half a cell, so the dots start inside their cell.
            // Example: a 600-pixel-wide panel with 3 cells has 200-pixel cells and a midpoint of
            // 100, so x falls between 1 and 199 within each cell.
            offsetFromBase.X = _random.Next(0, _midPoint.X);
            offsetFromBase.Y = _random.Next(0, _midPoint.Y);

            using(Graphics graphics = _animationPanel.CreateGraphics())
            {
                for(int column = 0; column <= _numberOfCells - 1; column++)
                {
                    cellBaseX = column * _cellWidth;

                    for(int row = 0; row <= _numberOfCells - 1; row++)
                    {
                        cellBaseY = row * _cellHeight;

                        graphics.FillEllipse(brush, cellBaseX + _midPoint.X + offsetFromBase.X, cellBaseY + _midPoint.Y + offsetFromBase.Y, 3, 3);
                        graphics.FillEllipse(brush, cellBaseX + _midPoint.X - offsetFromBase.X, cellBaseY + _midPoint.Y + offsetFromBase.Y, 3, 3);
                        graphics.FillEllipse(brush, cellBaseX + _midPoint.X + offsetFromBase.X, cellBaseY + _midPoint.Y - offsetFromBase.Y, 3, 3);
                        graphics.FillEllipse(brush, cellBaseX + _midPoint.X - offsetFromBase.X, cellBaseY + _midPoint.Y - offsetFromBase.Y, 3, 3);
                    }
                }
            }

            brush.Dispose();
        }

        private Color GetARandomColor()
        {
            Color color;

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

            return color;
        }

        private void InitializeThePanel()
        {
            // Alternates the grid size. The first call finds 0 and picks 3.
            if(_numberOfCells == 3)
            {
                _numberOfCells = 4;
            }
            else
            {
                _numberOfCells = 3;
            }

            // Integer division leaves any remaining pixels at the right and bottom edges undrawn.
            _cellWidth = _animationPanel.Width / _numberOfCells;
            _cellHeight = _animationPanel.Height / _numberOfCells;

            _midPoint.X = _cellWidth / 2;
            _midPoint.Y = _cellHeight / 2;

            using(Graphics graphics = _animationPanel.CreateGraphics())
            {
                graphics.Clear(Color.Black);
            }
        }
    }
}
