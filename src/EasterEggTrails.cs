/*
 * Animates a trail of outline shapes on a panel. Each call to Draw appends a shape whose four
 * edges are shifted from the previous shape's edges by separate step values, draws it, and once
 * the trail passes its limit erases the oldest shape by repainting it in black. The steps live in
 * one Rectangle field used as four independent numbers. Their signs turn inward whenever an edge
 * crosses the panel border, which keeps the trail bouncing inside it. Color and shape change on
 * call counters, and the constructor seeds the trail with one shape so the list is never empty.
 */
using System;
using System.Collections.Generic; // New List class is used for storing the shapes for the trail
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker  // 2012.07.12 - A New Easter Egg
{  
  // New class for drawing the comets-with-trails easter egg.

  public class EasterEggTrails : EasterEgg 
  {
    /// <summary>
    /// Keeps each drawn shape's rectangle and name so exactly the same lines can be repainted in
    /// black to erase it.
    /// </summary>
    private struct ShapeInfo
    {
      public Rectangle BoundingRectangle;
      public string ShapeName;  
    }
    
    private Panel _animationPanel;
    private int _colorCounter;
    private Color _currentColor;
    private string _currentShape;
    /// <summary>
    /// Not a real rectangle: X, Y, Width and Height hold the per-call steps for the left, top,
    /// right and bottom edges. Each step is 8 to 15 pixels in either direction.
    /// </summary>
    private Rectangle _distanceValues;
    private Random _random;
    private int _shapeCounter;
    private List<ShapeInfo> _trailsList;
    
    public EasterEggTrails(Panel animationPanel)
      : base()
    {
      _animationPanel = animationPanel;
      _colorCounter = 0;
      // The shape starts empty because GetARandomShape's retry loop rejects only the current
      // shape, so the first pick is always accepted. The color field starts as Color.Empty, which
      // matches none of the color choices.
      _currentShape = "";
      _distanceValues = new Rectangle();
      _random = new Random();
      _shapeCounter = 0;
      _trailsList = new List<ShapeInfo>();
      
      _currentColor = GetARandomColor();
      _currentShape = GetARandomShape();
      
      _distanceValues.X = GetARandomDistance();
      _distanceValues.Y = GetARandomDistance();
      _distanceValues.Width = GetARandomDistance();
      _distanceValues.Height = GetARandomDistance();
      
      // Add the first one to the trail list so we can keep referring to the last
      // item on the list without worrying about a zero count.
      
      int x = _random.Next(0, _animationPanel.ClientRectangle.Width);
      int y = _random.Next(0, _animationPanel.ClientRectangle.Height);
      int right = _random.Next(0, _animationPanel.ClientRectangle.Width);
      int bottom = _random.Next(0, _animationPanel.ClientRectangle.Height);
      
      // right may be less than x, giving a negative width or height. DrawAShape uses only edge
      // coordinates, so such a rectangle still draws, just mirrored.
      Rectangle rectangleValues = new Rectangle(x, y, right-x, bottom-y);
      
      ShapeInfo info = new ShapeInfo();
      info.BoundingRectangle = rectangleValues;
      info.ShapeName = _currentShape;
      
      _trailsList.Add(info);
    }
    public override void Draw()
    {
      // Change the current color every so often.
      
      _colorCounter ++;
      
      // Every 30th call picks a new color and every 100th a new shape. Shapes already in the trail
      // keep the name they were made with.
      if (_colorCounter >= 30)
      {
        _currentColor = GetARandomColor();
        _colorCounter = 0;
      }
      
      // Change the current shape every so often.
      
      _shapeCounter ++;
      
      if (_shapeCounter >= 100)
      {
        _currentShape = GetARandomShape();
        _shapeCounter = 0;
      }
      
      // Keep the trail list less than some count by deleting from the front of the list.
      
      if (_trailsList.Count > 25)
        EraseTheTail();

      // Set the new distance values
      
      Rectangle r = _trailsList[_trailsList.Count - 1].BoundingRectangle;

      // Erasing happens before appending, so the list holds at most 26 shapes: at 26 it drops to
      // 25 and the new shape brings it back. The edge test looks at the newest shape and adjusts
      // the steps before they are applied.
      TestTheEdgeOfThePanel(r);

      // Each edge moves on its own. For example, Left 100 with X = -12 gives 88, while Right 140
      // with Width = 9 gives 149, so shapes grow, shrink or flip as they travel.
      int left = r.Left + _distanceValues.X;
      int right = r.Right + _distanceValues.Width;
      int top = r.Top + _distanceValues.Y;
      int bottom = r.Bottom + _distanceValues.Height;
      
      Rectangle rectangleValues = new Rectangle(left, top, right-left, bottom-top);
      
      ShapeInfo info = new ShapeInfo();
      info.BoundingRectangle = rectangleValues;
      info.ShapeName = _currentShape;
      
      _trailsList.Add(info);
      
      // Draw the new shape.
      
      DrawAShape(_trailsList.Count - 1, _currentColor);
    }
    /// <summary>
    /// Draws straight onto the panel through CreateGraphics, so the panel does not keep these
    /// lines. The midpoint uses integer division.
    /// </summary>
    private void DrawAShape(int listIndex, Color color)
    {
      Rectangle r = _trailsList[listIndex].BoundingRectangle;

      Point midPoint = new Point();
      
      midPoint.X = (r.Left + r.Right)/2;
      midPoint.Y = (r.Top + r.Bottom)/ 2;
      
      using (Graphics g = _animationPanel.CreateGraphics())
      {
        using (Pen pen = new Pen(color))
        {
          switch (_trailsList[listIndex].ShapeName)
          {
            case "Check Mark":
            {
              g.DrawLine(pen, r.Left, midPoint.Y, r.Left, r.Bottom);
              g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
              break;
            }
            case "Right Angles":
            {
              g.DrawLine(pen, r.Left, r.Top, r.Left, r.Bottom);
              g.DrawLine(pen, r.Left, r.Bottom, midPoint.X, r.Bottom);
              g.DrawLine(pen, midPoint.X, r.Top, r.Right, r.Top);
              g.DrawLine(pen, r.Right, r.Top, r.Right, r.Bottom);
              break;
            }
            case "Triangle":
            {
              g.DrawLine(pen, r.Left, r.Bottom, midPoint.X, r.Top);
              g.DrawLine(pen, midPoint.X, r.Top, r.Right, r.Bottom);
              g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Bottom);
              break;
            }
            case "V":
            {
              g.DrawLine(pen, r.Left, r.Bottom, midPoint.X, r.Top);
              g.DrawLine(pen, midPoint.X, r.Top, r.Right, r.Bottom);
              break;
            }
            // Any name not matched above draws the W shape.
            default:  // "W"
            {
              g.DrawLine(pen, r.Left, r.Top, r.Left, r.Bottom);
              g.DrawLine(pen, r.Left, r.Bottom, midPoint.X, midPoint.Y);
              g.DrawLine(pen, midPoint.X, midPoint.Y, r.Right, r.Bottom);
              g.DrawLine(pen, r.Right, r.Top, r.Right, r.Bottom);
              break;
            }
          }
        }
      }
    }
    /// <summary>
    /// New shapes are appended, so index 0 is the oldest. Painting it black before removing it also
    /// blacks out any newer shapes it overlaps.
    /// </summary>
    private void EraseTheTail()
    {
      DrawAShape(0, System.Drawing.Color.Black);
      _trailsList.RemoveAt(0);
    }
    private Color GetARandomColor()
    {
      Color color;
      
      do
      {
        // Next(1, 9) returns 1 to 8, one value per color. The loop retries until the pick differs
        // from the current color, so two color periods in a row never share a color.
        switch (_random.Next(1, 9))
        {
          case 1: {color = Color.Aqua; break;}
          case 2: {color = Color.Blue; break;}
          case 3: {color = Color.Fuchsia; break;}
          case 4: {color = Color.Lime; break;}
          case 5: {color = Color.Purple; break;}
          case 6: {color = Color.Red; break;}
          case 7: {color = Color.White; break;}
          default: {color = Color.Yellow; break;}
        }
      }
      while (color == _currentColor);
      
      return color;
    }
    private int GetARandomDistance()
    {
      // Next's upper bound is exclusive, so the magnitude is 8 to 15. A second draw from 1 to 100
      // that lands above 50 makes the step negative about half the time.
      int value = _random.Next(8, 16);
      
      if (_random.Next(1, 101) > 50)
        value = 0 - value;
 
      return value;
    }
    private string GetARandomShape()
    {
      string shape;
      
      do
      {
        // Picks one of five shapes, retrying until it differs from the current one.
        switch (_random.Next(1, 6))
        {
          case 1: {shape = "Check Mark"; break;}
          case 2: {shape = "Right Angles"; break;}
          case 3: {shape = "Triangle"; break;}
          case 4: {shape = "V"; break;}
          default: {shape = "W"; break;}
        }
      }
      while (shape == _currentShape);
      
      return shape;
    }
    /// <summary>
    /// An edge below zero gets a positive step, and one beyond the panel size less 10 gets a
    /// negative step, each with a fresh random size. Edges in between keep their step. The test
    /// runs on the last shape, so a new shape can still land up to one step outside.
    /// </summary>
    private void TestTheEdgeOfThePanel(Rectangle currentRectangle)
    {
      if (currentRectangle.Left < 0)
        _distanceValues.X = Math.Abs(GetARandomDistance());
      else if (currentRectangle.Left > _animationPanel.Width - 10)
        _distanceValues.X = -1 * Math.Abs(GetARandomDistance());

      if (currentRectangle.Top < 0)
        _distanceValues.Y = Math.Abs(GetARandomDistance());
      else if (currentRectangle.Top > _animationPanel.Height - 10)
        _distanceValues.Y = -1 * Math.Abs(GetARandomDistance());
      
      if (currentRectangle.Right < 0)
        _distanceValues.Width = Math.Abs(GetARandomDistance());
      else if (currentRectangle.Right > _animationPanel.Width - 10)
        _distanceValues.Width = -1 * Math.Abs(GetARandomDistance());

      if (currentRectangle.Bottom < 0)
        _distanceValues.Height = Math.Abs(GetARandomDistance());
      else if (currentRectangle.Bottom > _animationPanel.Height - 10)
        _distanceValues.Height = -1 * Math.Abs(GetARandomDistance());
    }
  }
}
