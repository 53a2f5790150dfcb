/*
 * Turns the saved cypher, pinned and tucked strings into the canvas array, and draws that array's
 * visible cells onto a hidden bitmap, whole or by quadrant, with optional shadows. DrawAnEmptyGrid
 * paints a background and optional grid lines, and the toolbox and layer icons are scaled copies
 * of unshadowed tile bitmaps, framed when they match the active tile or layer. Direct drawing
 * paints a 3×3 pattern of zone ellipses over one cell. DrawTheCellBorder records the previous cell
 * and the direct-draw cell that those ellipses read. The rest sets up the individual ropes panel,
 * removes the selection border, and compares or restores the current settings against IniData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;

namespace KnotMaker
{
    public partial class MainForm : Form
    {

        /// ############################################################################## DISPLAY THE CYPHER STRING ################

        private void DisplayTheCypherString(bool initializeTheCanvasArray, bool checkForInvalidTiles = false, bool buildTheCypherString = false)
        {
            bool untuckTheCorners, adjustForVisibleCells;
            int i, j, n;
            string[] cypherArray;
            string[] cypherLine;
            int tokenIndex;

            // With true, the whole array is cleared with its corners untucked, so cells missing
            // from the string end up empty. With false, the parsed cells overwrite the existing
            // array and every other cell keeps its contents.
            if (initializeTheCanvasArray)
            {
                untuckTheCorners = true;
                _canvas.Array = Utility.InitializeAnArray(_canvas.Array, _canvas.NumberOfLayers, untuckTheCorners);
            }

            // A null or blank string parses nothing, but the pinned and tucked flags are still
            // applied and the visible tiles are still redrawn below.
            if (_cypherString != null && _cypherString.Trim() != "")
            {
                // Tokens are split on single spaces, as BuildTheCypherString joins them. Trim
                // removes only the outer spaces, so a doubled space inside gives an empty token,
                // and Convert.ToInt32 throws a FormatException on it.
                cypherArray = _cypherString.Trim().Split(' ');
                for (tokenIndex = 0; tokenIndex <= cypherArray.GetLength(0) - 1; tokenIndex++)
                {
                    // Each token is "column-row" followed by one tile-color pair per layer,
                    // highest layer first. With three layers, "4-7-12-0-0-0-5-2" gives cell (4,7)
                    // tile 12 color 0 on layer 2, tile 0 on layer 1, and tile 5 color 2 on layer
                    // 0.
                    cypherLine = cypherArray[tokenIndex].Split('-');
                    i = Convert.ToInt32(cypherLine[0]);
                    j = Convert.ToInt32(cypherLine[1]);
                    // n starts at 1 and is raised before each read, so the pairs come from indexes
                    // 2 and 3, then 4 and 5, and so on. A token with fewer than 2 + 2 ×
                    // MaxNumberOfLayers fields throws when a read goes past its end.
                    n = 1;
                    for (int layer = IniData.MaxNumberOfLayers - 1; layer >= 0; layer--)
                    {
                        n = n + 1;
                        _canvas.Array[i, j].TileNumber[layer] = Convert.ToInt32(cypherLine[n]);
                        n = n + 1;
                        _canvas.Array[i, j].ColorNumber[layer] = Convert.ToInt32(cypherLine[n]);
                    }
                    // Marking the cell as used is what makes BuildTheCypherString write it back
                    // out.
                    _canvas.Array[i, j].IsEmpty = false;

                    //  The color number from the KM file might be higher than the
                    //  number of colors in the tileset if in this session
                    //  the user selected a tileset with fewer colors
                    //  than the one used when the knot was created.
                    //  If that happens, default to color #0.

                    for (int k = 0; k <= _canvas.NumberOfLayers - 1; k++)
                    {
                        // This check runs over _canvas.NumberOfLayers layers, not the
                        // MaxNumberOfLayers used by the parse, and it tests only the upper bound.
                        // A color 3 under a two-color tileset becomes 0, while a negative color is
                        // left as it is.
                        if (_canvas.Array[i, j].ColorNumber[k] >
                            _infoForAllTilesets[_currentSettings.TilesetNumber].NumberOfColors - 1)
                        {
                            _canvas.Array[i, j].ColorNumber[k] = 0;
                        }
                    }
                }
            }

            // The pinned and tucked flags must be set before the redraw, because
            // DrawATileOntoTheHiddenBitmap filters layers by IsPinned.
            SetThePinnedFlags();
            // Both setters read back the pinned and tucked strings, so _pinnedLayers and
            // _tuckedCorners must describe the same drawing as the cypher string being shown.
            SetTheTuckedFlags();
            adjustForVisibleCells = false;
            // Only the visible range is redrawn. The cypher string is rebuilt only when the caller
            // asks, and invalid tiles are checked only when asked.
            DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn,
                              _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                              adjustForVisibleCells, buildTheCypherString, checkForInvalidTiles);
        }

        /// ############################################################################## DRAW A LAYER ICON ################

        private Bitmap DrawALayerIcon(Panel currentPanel, int canvasArrayColumn, int canvasArrayRow, int layer)
        {
            int colorNumber;
            Bitmap bitmap;
            Bitmap bitmapToDrawOnTheLayerIcon = null;

            try
            {
                // The cell is addressed by array column and row, and layer indexes that cell's
                // per-layer arrays.
                int tileNumber = _canvas.Array[canvasArrayColumn, canvasArrayRow].TileNumber[layer];
                colorNumber = _canvas.Array[canvasArrayColumn, canvasArrayRow].ColorNumber[layer];

                // A tile number beyond the current tileset falls back to tile 0's bitmap in the
                // same color. A negative tile or an out-of-range color throws, and the catch below
                // rewraps it.
                if (tileNumber >= _currentTileset.Count)
                {
                    bitmap = _currentTileset[0].UnshadowedBitmaps[colorNumber];
                }
                else
                {
                    bitmap = _currentTileset[tileNumber].UnshadowedBitmaps[colorNumber];
                }

                // A new bitmap the size of the panel is made on each call, and the caller owns it.
                bitmapToDrawOnTheLayerIcon = new Bitmap(currentPanel.Width, currentPanel.Height);
                using (Graphics graphicsObj = Graphics.FromImage(bitmapToDrawOnTheLayerIcon))
                {
                    graphicsObj.Clear(IniData.LayersPanelBackgroundColor);
                    using (Brush brush = new System.Drawing.SolidBrush(Color.White))
                    {
                        // The white fill stops one pixel short of the width and height, so the
                        // last column and row keep the panel background color as a thin edge on
                        // the right and bottom.
                        graphicsObj.FillRectangle(brush, 0, 0, currentPanel.Width - 1, currentPanel.Height - 1);
                    }
                    graphicsObj.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The tile bitmap is stretched over the full panel with bicubic filtering, on
                    // top of the white fill.
                    graphicsObj.DrawImage(bitmap, 0, 0, currentPanel.Width, currentPanel.Height);

                    // surround the layer icon with a rectangle if the layer is selected
                    if (layer == _activeTile.Layer)
                    {
                        using (Pen pen = new Pen(IniData.LayersPanelIconBorderColor, 4))
                        {
                            // The 4-pixel pen is centred on the bitmap's outer edge, so only about
                            // 2 pixels of it fall inside on each side.
                            graphicsObj.DrawRectangle(pen, 0, 0, currentPanel.Width, currentPanel.Height);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message carries over into the new exception. The original is not
                // attached as its inner exception, so callers see this text and a new stack trace.
                throw new Exception("An error occurred in DrawALayerIcon:\n\n" + ex.Message);
            }

            return bitmapToDrawOnTheLayerIcon;
        }

        /// ############################################################################## DRAW AN EMPTY GRID ################

        private Bitmap DrawAnEmptyGrid(int startingColumn, int endingColumn,
                                      int startingRow, int endingRow, Bitmap bitmap)
        {
            // The counts are inclusive, and there is one more grid line than cells so both outer
            // edges are drawn: columns 1 through 10 give 10 columns and 11 vertical lines.
            int numberOfColumns = endingColumn - startingColumn + 1;
            int numberOfRows = endingRow - startingRow + 1;
            int gridLineColumns = numberOfColumns + 1;
            int gridLineRows = numberOfRows + 1;

            using (Graphics graphicsObject = Graphics.FromImage(bitmap))
            {
                using (Brush brush = new SolidBrush(_currentSettings.CanvasBackgroundColor))
                {
                    // The fill uses the panel's size from (1,1), not the column and row range
                    // passed in.
                    graphicsObject.FillRectangle(brush, 1, 1, CanvasPanel.Width - 1, CanvasPanel.Height - 1);
                }

                // With grid lines hidden, only the background is painted. DrawTheCellBorder then
                // turns a grid-colored border into the background color, which has the same
                // effect.
                if (ViewShowGridLinesMenuItem.Checked)
                {
                    using (Pen pen = new Pen(_currentSettings.CanvasGridLineColor, 1))
                    {
                        // Row Gridlines
                        for (int i = 0; i <= gridLineColumns - 1; i++)
                        {
                            // Line i sits at i × (CellWidthAndHeight + 1). With 30-pixel cells the
                            // lines fall at x = 0, 31, 62 and so on, matching the cell origins
                            // used by DrawTheCellBorder.
                            graphicsObject.DrawLine(pen, i + (i * _canvas.CellWidthAndHeight), 0, i + (i * _canvas.CellWidthAndHeight), CanvasPanel.Height - 1);
                        }

                        // Column Gridlines
                        for (int i = 0; i <= gridLineRows - 1; i++)
                        {
                            // The horizontal lines use the same spacing as the vertical ones: 3
                            // rows of 30-pixel cells give 4 lines at y = 0, 31, 62 and 93.
                            graphicsObject.DrawLine(pen, 0, i + (i * _canvas.CellWidthAndHeight), CanvasPanel.Width - 1, i + (i * _canvas.CellWidthAndHeight));
                        }
                    }
                }
            }

            // The bitmap passed in is drawn on in place and handed back, not copied.
            return bitmap;
        }

        /// ############################################################################## DRAW A TILE ONTO THE HIDDEN BITMAP ################

        private bool DrawATileOntoTheHiddenBitmap(int canvasArrayColumn, int canvasArrayRow,
            int tileNumber, int colorNumber, int layer, string quadrant,
            int destinationLeft, int destinationTop, int destinationWidthAndHeight,
            int destinationHalfWidth, int firstUsedLayer)
        {
            Bitmap bitmap;
            Bitmap shadowedBitmap = null;
            Rectangle sourceRectangle, destinationRectangle;
            int sourceWidthAndHeight;

            //  Ignore the pinned layers or the unpinned layers, depending on the view settings.

            if (!ViewShowPinnedLayersMenuItem.Checked
                && _canvas.Array[canvasArrayColumn, canvasArrayRow].IsPinned[layer])
            {
                return false;
            }
            // The two view filters work together. With both items unchecked, no layer is drawn at
            // all.
            if (!ViewShowUnpinnedLayersMenuItem.Checked
                && !_canvas.Array[canvasArrayColumn, canvasArrayRow].IsPinned[layer])
            {
                return false;
            }

            // A tile number of 0 or below is an empty layer, so nothing is drawn and the result is
            // false.
            if (tileNumber <= 0)            // if it's an empty cell
            {
                return false;
            }
            // This is the only path that returns true, so the result tells the caller that a cell
            // holds a tile the current tileset lacks. The check runs before the visibility test,
            // so such tiles are reported even when they are off screen.
            if (tileNumber >= _currentTileset.Count)     // if the tile number is too high
            {
                return true;
            }

            // The visibility bounds are array coordinates, the same kind as canvasArrayColumn and
            // canvasArrayRow.
            if (canvasArrayColumn < _canvas.FirstVisibleColumn ||
                canvasArrayColumn > _canvas.LastVisibleColumn ||
                canvasArrayRow < _canvas.FirstVisibleRow ||
                canvasArrayRow > _canvas.LastVisibleRow)
            {
                return false;
            }

            // combine the source bitmap with the shadow bitmap (if any)

            if (layer <= firstUsedLayer || !ViewShowShadowingMenuItem.Checked)
            {
                // The lowest used layer, and every layer when shadowing is off, is drawn without a
                // shadow. Layers above it get the tileset's shadow bitmap drawn over the tile.
                // Both branches take the same colored bitmap.
                bitmap = _currentTileset[tileNumber].UnshadowedBitmaps[colorNumber];
                shadowedBitmap = null;
            }
            else
            {
                bitmap = _currentTileset[tileNumber].UnshadowedBitmaps[colorNumber];
                shadowedBitmap = _currentTileset[tileNumber].ShadowedBitmap;
            }

            // The whole source is used unless the quadrant is one of the four corners. Any other
            // quadrant value, such as "show the number", fills the full destination cell.
            sourceRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            // The source is treated as square: the half width also serves as the half height, and
            // the south offsets are taken from bitmap.Width.
            sourceWidthAndHeight = bitmap.Width / 2;
            switch (quadrant)
            {
                case "ne":
                    // Example: a 100-pixel tile drawn into a 50-pixel cell at (10,10) with a half
                    // width of 25 gives "ne" a destination of (35,10,25,25), taken from source
                    // (50,0,50,50).
                    destinationLeft = destinationLeft + destinationWidthAndHeight - destinationHalfWidth;
                    destinationWidthAndHeight = destinationHalfWidth;
                    sourceRectangle = new Rectangle(bitmap.Width - sourceWidthAndHeight, 0, sourceWidthAndHeight, sourceWidthAndHeight);
                    break;
                case "nw":
                    destinationWidthAndHeight = destinationHalfWidth;
                    sourceRectangle = new Rectangle(0, 0, sourceWidthAndHeight, sourceWidthAndHeight);
                    break;
                case "se":
                    destinationLeft = destinationLeft + destinationWidthAndHeight - destinationHalfWidth;
                    destinationTop = destinationTop + destinationWidthAndHeight - destinationHalfWidth;
                    destinationWidthAndHeight = destinationHalfWidth;
                    // The south quadrants move the destination top down by the same amount. "se"
                    // moves both left and top, so with the numbers above it lands at
                    // (35,35,25,25).
                    sourceRectangle = new Rectangle(bitmap.Width - sourceWidthAndHeight, bitmap.Width - sourceWidthAndHeight,
                        sourceWidthAndHeight, sourceWidthAndHeight);
                    break;
                case "sw":
                    destinationTop = destinationTop + destinationWidthAndHeight - destinationHalfWidth;
                    destinationWidthAndHeight = destinationHalfWidth;
                    sourceRectangle = new Rectangle(0, bitmap.Width - sourceWidthAndHeight,
                        sourceWidthAndHeight, sourceWidthAndHeight);
                    break;
            }

            //  Draw the bitmap onto the _canvas.HiddenBitMap

            destinationRectangle = new Rectangle(destinationLeft, destinationTop,
                destinationWidthAndHeight, destinationWidthAndHeight);

            // Drawing goes to the hidden bitmap, not to the panel.
            using (Graphics graphics = Graphics.FromImage(_canvas.HiddenBitmap))
            {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.None;
                // In the individual ropes view, the "show the number" quadrant draws an image of
                // the layer's number instead of the tile; layer 2, for example, loads 2.bmp from
                // the Help images folder under the startup path. The file is read on every call,
                // and Image.FromFile throws if it is missing.
                if (IndividualRopesPanel.Visible && quadrant == "show the number")
                {
                    // The source is fixed at the top-left 100 by 100 pixels of the number image.
                    sourceRectangle = new Rectangle(0, 0, 100, 100);
                    using (Image numberImage = Image.FromFile(Path.Combine(Application.StartupPath, "Help", "images", layer.ToString() + ".bmp")))
                    using (bitmap = new Bitmap(numberImage))
                    {
                        // The color of the image's top-left pixel is made transparent, so only the
                        // number shows over the cell.
                        bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
                        graphics.DrawImage(bitmap, destinationRectangle, sourceRectangle, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    graphics.DrawImage(bitmap, destinationRectangle, sourceRectangle, GraphicsUnit.Pixel);
                    if (shadowedBitmap != null)
                    {
                        // The shadow goes through the same source and destination rectangles, so
                        // it lines up with the tile quadrant beneath it.
                        graphics.DrawImage(shadowedBitmap, destinationRectangle, sourceRectangle, GraphicsUnit.Pixel);
                    }
                }
            }

            return false;
        }

        /// ############################################################################## CREATE THE TOOLBOX ICONS ################

        private Bitmap DrawAToolboxIcon(Panel currentPanel)
        {
            int tileNumberFromTag;
            Bitmap bitmap;
            Bitmap bitmapToDrawOnTheToolboxIcon = null;

            try
            {
                // The panel's Tag holds its tile number, and Convert.ToInt32 gives 0 for a null
                // Tag.
                tileNumberFromTag = Convert.ToInt32(currentPanel.Tag);
                // The layer inspector panel shows a fixed image from the Help images folder, but
                // only while it is the active panel. Otherwise it is drawn from its Tag like any
                // other icon.
                if (_activeTile.PanelControl == LayerInspectorPanel &&
                    currentPanel == LayerInspectorPanel)
                {
                    bitmap = new Bitmap(Image.FromFile(Path.Combine(Application.StartupPath, "Help", "images", "LayerInspector.bmp")));
                }
                else
                {
                    // Every toolbox icon uses the active tile's color, so a color change recolors
                    // the whole toolbox the next time the icons are drawn.
                    bitmap = _currentTileset[tileNumberFromTag].UnshadowedBitmaps[_activeTile.ColorNumber];
                }

                // Make a new bitmap, and then draw the filled rectangle onto it.

                bitmapToDrawOnTheToolboxIcon = new Bitmap(currentPanel.Width, currentPanel.Height);
                using (Graphics graphicsObj = Graphics.FromImage(bitmapToDrawOnTheToolboxIcon))
                {
                    graphicsObj.Clear(IniData.ToolboxBackgroundColor);
                    using (Brush brush = new System.Drawing.SolidBrush(Color.White))
                    {
                        // As in DrawALayerIcon, the white fill stops one pixel short and leaves a
                        // background-colored edge on the right and bottom.
                        graphicsObj.FillRectangle(brush, 0, 0, currentPanel.Width - 1, currentPanel.Height - 1);
                    }
                    graphicsObj.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphicsObj.DrawImage(bitmap, 0, 0, currentPanel.Width, currentPanel.Height);

                    // surround the toolbox icon with a rectangle if the tile is selected

                    if (_activeTile.PanelControl == LayerInspectorPanel &&
                        currentPanel == LayerInspectorPanel)
                    {
                        // The inspector's frame uses the inspector border color from the current
                        // settings, while tile frames use a fixed IniData color.
                        using (Pen pen = new Pen(_currentSettings.LayerInspectorCellBorderColor, 4))
                        {
                            graphicsObj.DrawRectangle(pen, 0, 0, currentPanel.Width, currentPanel.Height);
                        }
                    }
                    else if (tileNumberFromTag > 0 && tileNumberFromTag == _activeTile.TileNumber && TailEndLabel.Enabled)
                    {
                        // A tile icon is framed only when its tile number is above 0, equals the
                        // active tile number, and TailEndLabel is enabled.
                        using (Pen pen = new Pen(IniData.ToolboxIconBorderColor, 4))
                        {
                            graphicsObj.DrawRectangle(pen, 0, 0, currentPanel.Width, currentPanel.Height);
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                // Failures are shown to the user instead of thrown. The result is null if the
                // failure came before the bitmap was made, and a partly drawn bitmap otherwise.
                MessageBox.Show("An error occurred in DrawAToolboxIcon:\n\n" + ex.Message, "KnotMaker");
            }

            return bitmapToDrawOnTheToolboxIcon;
        }


        /// ############################################################################## DRAW THE BLACK AND GRAY CIRCLES ################

        private void DrawTheBlackAndGrayCircles()
        {
            int diameter, leftOffset, rightColumnLeft,
                middleColumnLeft, middleRowTop, topOffset, bottomRowTop;
            bool adjustForVisibleCells, buildTheCypherString;
            int savedZone, middleSize;
            bool highlightTheFirstCircle, highlightAGrayCircle;
            Button directDrawButton;
            System.Drawing.Point pixelZero;
            string zonesToHighlight;
            Rectangle ellipse;

            int tileNumber;
            string[] bendFields;

            // Nothing is drawn in the individual ropes view, while the layer inspector is active,
            // when drawing with tiles, or when bending with the first zone parked at 999.
            if (IndividualRopesPanel.Visible || _activeTile.PanelControl == LayerInspectorPanel
                || DrawWithTilesRadioButton.Checked || (DrawByBendingRadioButton.Checked &&
                _canvas.DirectDrawFirstZone == 999))
            {
                return;
            }

            if (_flags.ShowDebugMessages)
            {
                _debugIndentation = _debugIndentation + "  ";
            }

            // The tile on the active layer of the current array cell decides which zones bending
            // offers.
            tileNumber = _canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber[_activeTile.Layer];
            if (DrawByBendingRadioButton.Checked && tileNumber == 0)
            {
                // Bending from an empty cell offers the eight outer zones and leaves out zone 5,
                // the centre.
                zonesToHighlight = ",1,2,3,4,6,7,8,9,";
            }
            else if (DrawByBendingRadioButton.Checked && tileNumber > 0)
            {
                // For a placed tile, the zones come from fields 1 and 3 of its
                // StaticLists.DrawByBendingTheRope entry; if those were 2 and 8, the list would be
                // ",2,8,". The outer commas let the Contains test below match whole zone numbers
                // only.
                bendFields = StaticLists.DrawByBendingTheRope[tileNumber].Split(',');
                zonesToHighlight = "," + bendFields[1] + "," + bendFields[3] + ",";
                savedZone = _canvas.DirectDrawFirstZone;
                // The first zone is parked at 999 for the redraw and then restored. The check at
                // the top therefore returns at once if that redraw leads back into this method.
                _canvas.DirectDrawFirstZone = 999;
                adjustForVisibleCells = false; buildTheCypherString = false;
                // The visible tiles are redrawn before the ellipses are painted over them.
                DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn,
                                  _canvas.FirstVisibleRow, _canvas.LastVisibleRow, adjustForVisibleCells, buildTheCypherString);
                _canvas.DirectDrawFirstZone = savedZone;
            }
            else
            {
                // Outside bending, all nine zones are candidates, the centre included.
                zonesToHighlight = ",1,2,3,4,5,6,7,8,9,";
            }

            //  _canvasPanel's addresses are (1,1),(2,1),(3,1),(1,2),(2,2),(3,2),(1,3),(2,3),(3,3).
            //  The Black and Gray Circles's addresses are the same.

            pixelZero = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(
                _canvas.DirectDrawCell.Left - _canvas.FirstVisibleColumn, _canvas.DirectDrawCell.Top - _canvas.FirstVisibleRow,
                _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
            // The cell is split into a 3×3 pattern with 2-pixel margins. For a 50-pixel cell:
            // diameter = 14, the outer columns start at 2 and 34, the middle column starts at 18,
            // and the middle size = 34 − 2 − 18 = 14.
            diameter = (_canvas.CellWidthAndHeight - 8) / 3;
            // DirectDrawCell holds array coordinates. Subtracting the first visible column and row
            // gives the visible offset passed to GetTheLeftTopPixelOfThisCell: array column 12
            // with the view starting at 10 gives 2.
            leftOffset = pixelZero.X + 2;
            topOffset = pixelZero.Y + 2;
            // The right column and bottom row are measured back from the cell's far edge, so any
            // remainder of the division by 3 goes to the middle zones. A 51-pixel cell gives a
            // diameter of 14 and a middle size of 15.
            rightColumnLeft = pixelZero.X + _canvas.CellWidthAndHeight - diameter - 2;
            bottomRowTop = pixelZero.Y + _canvas.CellWidthAndHeight - diameter - 2;

            middleColumnLeft = leftOffset + diameter + 2;
            middleRowTop = topOffset + diameter + 2;
            middleSize = rightColumnLeft - 2 - middleColumnLeft;
            highlightTheFirstCircle = false; highlightAGrayCircle = false;

            // Each ellipse is drawn twice: into the displayed bitmap, which keeps it, and straight
            // onto the panel, so it shows without waiting for a repaint.
            using (Graphics bitmapGraphics = Graphics.FromImage(_canvas.DisplayedBitmap))
            {
                using (Graphics panelGraphics = this.CanvasPanel.CreateGraphics())
                {
                    // Zones run row by row from 1 at the top left to 9 at the bottom right, and
                    // zone 9 is the default branch.
                    for (int ii = 1; ii <= 9; ii++)
                    {
                        switch (ii)
                        {
                            case 1:
                                ellipse = new Rectangle(leftOffset, topOffset, diameter, diameter);
                                directDrawButton = DirectDrawNWButton;
                                break;
                            case 2:
                                ellipse = new Rectangle(middleColumnLeft, topOffset, middleSize, diameter);
                                directDrawButton = DirectDrawNButton;
                                break;
                            case 3:
                                ellipse = new Rectangle(rightColumnLeft, topOffset, diameter, diameter);
                                directDrawButton = DirectDrawNEButton;
                                break;
                            case 4:
                                ellipse = new Rectangle(leftOffset, middleRowTop, diameter, middleSize);
                                directDrawButton = DirectDrawWButton;
                                break;
                            case 5:
                                ellipse = new Rectangle(middleColumnLeft, middleRowTop, middleSize, middleSize);
                                directDrawButton = DirectDrawCenterButton;
                                break;
                            case 6:
                                ellipse = new Rectangle(rightColumnLeft, middleRowTop, diameter, middleSize);
                                directDrawButton = DirectDrawEButton;
                                break;
                            case 7:
                                ellipse = new Rectangle(leftOffset, bottomRowTop, diameter, diameter);
                                directDrawButton = DirectDrawSWButton;
                                break;
                            case 8:
                                ellipse = new Rectangle(middleColumnLeft, bottomRowTop, middleSize, diameter);
                                directDrawButton = DirectDrawSButton;
                                break;
                            default:
                                ellipse = new Rectangle(rightColumnLeft, bottomRowTop, diameter, diameter);
                                directDrawButton = DirectDrawSEButton;
                                break;
                        }

                        // highlight the circle if drawing with a black circle.
                        // if ii is in the list of circles to draw,
                        // draw it as a light gray ellipse and set highlightAGrayCircle to true

                        if (DrawByBendingRadioButton.Checked)
                        {
                            // Once a first zone is chosen while bending, only that zone is drawn,
                            // in the first-click color. It is drawn only if the current visible
                            // cell still equals the one DrawTheCellBorder last recorded and a
                            // black circle is allowed; no other zone is drawn.
                            if (_canvas.DirectDrawFirstZone > -1)
                            {
                                if (_canvas.CurrentVisibleColumn == _canvas.PreviousColumn && _canvas.CurrentVisibleRow == _canvas.PreviousRow)
                                {
                                    if (ii == _canvas.DirectDrawFirstZone && _flags.AllowABlackCircle)
                                    {
                                        highlightTheFirstCircle = true; highlightAGrayCircle = false;
                                    }
                                    else
                                    {
                                        highlightTheFirstCircle = false; highlightAGrayCircle = false;
                                    }
                                }
                                else
                                {
                                    highlightTheFirstCircle = false; highlightAGrayCircle = false;
                                }
                            }
                            else if (zonesToHighlight.Contains("," + ii.ToString() + ","))
                            {
                                // Before a first zone is chosen, the zones in the list are drawn
                                // in the translucent zone color.
                                highlightTheFirstCircle = false; highlightAGrayCircle = true;
                            }
                            else
                            {
                                highlightTheFirstCircle = false; highlightAGrayCircle = false;
                            }
                        }
                        else if (ii == _canvas.DirectDrawFirstZone)
                        {
                            // In direct draw mode, the chosen zone gets the first-click color and
                            // every other zone is gray. With the zone at −1, all nine are gray.
                            highlightTheFirstCircle = true; highlightAGrayCircle = false;
                        }
                        else
                        {
                            highlightTheFirstCircle = false; highlightAGrayCircle = true;
                        }

                        if (highlightTheFirstCircle)
                        {
                            using (Brush brush = new System.Drawing.SolidBrush(IniData.DirectDrawFirstClickColor))
                            {
                                bitmapGraphics.FillEllipse(brush, ellipse);
                                panelGraphics.FillEllipse(brush, ellipse);
                            }
                            // All the direct draw buttons are reset before the matching one turns
                            // red, so at most one button shows red.
                            ResetTheDirectDrawButtonColors();
                            directDrawButton.ForeColor = Color.Red;
                        }
                        else if (highlightAGrayCircle)
                        {
                            // The alpha is the opacity left after the transparency percentage: 30
                            // percent transparency gives 0.7 × 255 = 178.5, which the cast
                            // truncates to 178.
                            using (Brush brush = new System.Drawing.SolidBrush(Color.FromArgb(
                                (int)((100 - IniData.DirectDrawZonesTransparency) / 100f * 255f),
                                IniData.DirectDrawZonesColor)))
                            {
                                bitmapGraphics.FillEllipse(brush, ellipse);
                                panelGraphics.FillEllipse(brush, ellipse);
                            }
                        }
                    }
                }
            }

            if (_flags.ShowDebugMessages)
            {
                // This undoes the two-space indent added on entry.
                if (_debugIndentation.Length >= 2)
                {
                    _debugIndentation = new string(' ', _debugIndentation.Length - 2);
                }
            }
        }

        /// ############################################################################## DRAW THE CELL BORDER ################

        private void DrawTheCellBorder(int visibleColumn, int visibleRow, Color penColor)
        {
            if (_flags.ShowDebugMessages)
            {
                _debugIndentation = _debugIndentation + "  ";
            }

            // The previous cell is recorded before any early return, and
            // DrawTheBlackAndGrayCircles compares it with the current visible cell.
            _canvas.PreviousColumn = visibleColumn;
            _canvas.PreviousRow = visibleRow;

            // don't update the title bar if the selection border is showing it, because then
            // the "CurrentFilenameAndCursorIndicator" would get updated when the selection border
            // is drawn onto the canvas

            if (!_selectionBorder.IsVisible)
            {
                // Visible positions are 1-based, so adding the scroll value minus one gives the
                // array cell: visible column 3 with the scroll bar at 10 is array column 12.
                UpdateTheTitleBar(visibleColumn + HorizontalScrollBar.Value - 1, visibleRow + VerticalScrollBar.Value - 1);
            }

            // don't draw the border if the preferences say not to

            if (!ViewShowCellBorderMenuItem.Checked && penColor == _currentSettings.CellBorderColor)
            {
                // Only drawing in the cell border color is skipped. Erasing in the grid line color
                // still goes ahead.
                return;
            }

            // if the preferences say to not show the gridlines, then instead
            // of drawing the border node of the cell at highlighted node of the cell,
            // replace it with the color of the background color.  That has the same effect
            // as "erasing" the cell gridline.

            Color color;
            if (!ViewShowGridLinesMenuItem.Checked && penColor == _currentSettings.CanvasGridLineColor)
            {
                color = _currentSettings.CanvasBackgroundColor;
            }
            else if (_activeTile.PanelControl == LayerInspectorPanel && penColor == _currentSettings.CellBorderColor)
            {
                // While the layer inspector is active, the cell border is drawn in the inspector's
                // own border color instead.
                color = _currentSettings.LayerInspectorCellBorderColor;
            }
            else
            {
                color = penColor;
            }

            // Each cell steps by its size plus one grid pixel. With 30-pixel cells, visible column
            // 1 starts at x = 1 and column 2 at x = 32, and the rectangle is 31 pixels square.
            int left = 1 + (visibleColumn - 1) * (_canvas.CellWidthAndHeight + 1);
            int top = 1 + (visibleRow - 1) * (_canvas.CellWidthAndHeight + 1);
            Rectangle rectangle = new Rectangle(left, top, _canvas.CellWidthAndHeight + 1, _canvas.CellWidthAndHeight + 1);
            int lineWidth = 2;
            DrawARectangle(color, rectangle, lineWidth);

            if (DirectDrawRadioButton.Checked || _canvas.DirectDrawFirstZone == -1)
            {
                // The direct-draw cell follows the border in direct draw mode, or whenever no
                // first zone has been chosen. It is kept in array coordinates as a 1 by 1
                // rectangle.
                _canvas.DirectDrawCell = new Rectangle(visibleColumn + _canvas.FirstVisibleColumn - 1, visibleRow + _canvas.FirstVisibleRow - 1,
                    1, 1);     // current cell just clicked on or moused onto
            }

            // When the inspector asks for it, the first layer from index 0 upward that holds a
            // tile becomes the active layer, and the layer icons are redrawn. The flag is cleared
            // even when no layer holds a tile, in which case the active layer stays as it was.
            if (_activeTile.PanelControl == LayerInspectorPanel && _flags.HighlightTheTopLayer)
            {
                // select the top used layer, and draw the toolbox icons and layers panel icons
                for (int ii = 0; ii <= _canvas.NumberOfLayers - 1; ii++)
                {
                    if (_canvas.Array[visibleColumn + HorizontalScrollBar.Value - 1, visibleRow + VerticalScrollBar.Value - 1].TileNumber[ii] > 0)
                    {
                        _activeTile.Layer = ii;
                        DrawTheLayers(visibleColumn + HorizontalScrollBar.Value - 1, visibleRow + VerticalScrollBar.Value - 1);
                        break;
                    }
                }
                _flags.HighlightTheTopLayer = false;
            }

            if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2)
            {
                _debugIndentation = new string(' ', _debugIndentation.Length - 2);
            }
        }

        /// ############################################################################## FIND THE FIRST USED LAYER ################

        private int FindTheFirstUsedLayer(int column, int row)
        {
            // An empty cell returns NumberOfLayers, one past the last layer index.
            int firstUsedLayer = _canvas.NumberOfLayers;

            for (int ii = 0; ii <= _canvas.NumberOfLayers - 1; ii++)
            {
                // Tile numbers beyond the current tileset count as empty, as they do when drawing.
                // With layer 0 empty, layer 1 holding tile 5 and layer 2 holding tile 8, the
                // result is 1.
                if (_canvas.Array[column, row].TileNumber[ii] > 0
                    && _canvas.Array[column, row].TileNumber[ii] < _currentTileset.Count)
                {
                    firstUsedLayer = ii;
                    break;
                }
            }

            return firstUsedLayer;
        }

        /// ############################################################################## GET THE PIXEL DIMENSIONS OF THE SELECTION BORDER ################

        private Rectangle GetThePixelDimensionsOfTheSelectionBorder(SelectionBorder selectionBorder)
        {
            int top;
            // Cell coordinates are 1-based, and each cell steps by its size plus one grid pixel.
            // With 30-pixel cells, a rectangle at column 3, row 2, 4 cells wide and 2 high gives
            // (62, 31, 124, 62).
            int left = (selectionBorder.CellRectangle.Left - 1) * (_canvas.CellWidthAndHeight + 1);

            top = (selectionBorder.CellRectangle.Top - 1) * (_canvas.CellWidthAndHeight + 1);

            int width = selectionBorder.CellRectangle.Width * (_canvas.CellWidthAndHeight + 1);
            int height = selectionBorder.CellRectangle.Height * (_canvas.CellWidthAndHeight + 1);
            Rectangle rectangleOfTheSelectionBorder = new Rectangle(left, top, width, height);

            return rectangleOfTheSelectionBorder;
        }

        /// ############################################################################## GET THE VISIBLE ROPE INDEXES ################

        public void GetTheVisibleRopeIndexes()
        {
            // A new list is built on each call, and check boxes 1 to 10 add rope indexes 0 to 9 in
            // that order.
            _individualRopes.VisibleRopes = new List<int>();

            if (Rope1CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(0);
            }
            if (Rope2CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(1);
            }
            if (Rope3CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(2);
            }
            if (Rope4CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(3);
            }
            if (Rope5CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(4);
            }
            if (Rope6CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(5);
            }
            if (Rope7CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(6);
            }
            if (Rope8CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(7);
            }
            if (Rope9CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(8);
            }
            if (Rope10CheckBox.Checked)
            {
                _individualRopes.VisibleRopes.Add(9);
            }

            // HighestRopeIndex becomes the last entry index of the longest visible rope: visible
            // ropes with 12 and 20 entries give 19. With nothing checked, it stays 0.
            _individualRopes.HighestRopeIndex = 0;

            for (int i = 0; i <= _individualRopes.VisibleRopes.Count - 1; i++)
            {
                int ii = _individualRopes.VisibleRopes[i];

                // A checked box past the ropes that BuildTheIndividualRopes found is skipped and
                // adds nothing.
                if (ii <= IndividualRopesHandler.AllOfTheIndividualRopes.Length - 1)
                {
                    // An empty rope gives −1 here, which never beats the starting 0.
                    int numberOfCells = IndividualRopesHandler.AllOfTheIndividualRopes[ii].Count - 1;
                    _individualRopes.HighestRopeIndex = Math.Max(_individualRopes.HighestRopeIndex, numberOfCells);
                }
            }
        }

        /// ############################################################################## INITIALIZE THE DIRECT DRAW VALUES ################

        private void InitializeTheDirectDrawValues()
        {
            // −1 throughout means no cell or zone has been chosen yet. DrawTheCellBorder relies
            // on a zone of −1 to let the direct-draw cell follow the pointer.
            _canvas.DirectDrawCell = new Rectangle(-1, -1, -1, -1);     // cell being drawn upon with directdraw
            _canvas.DirectDrawFirstZone = -1;                       // 1 thru 9, the number buttons sent by the buttondown events, and
            // tells MouseDown to not allow any more processing for the mousedown event
            _flags.AllowABlackCircle = false;     // only allow a black circle if you stay within the changed cell

            // The buttons are reset so that none stays red from an earlier zone.
            ResetTheDirectDrawButtonColors();
        }

        /// ############################################################################## INITIALIZE THE INDIVIDUAL ROPES PANEL ################

        private void InitializeTheIndividualRopesPanel()
        {
            int i;

            bool untuckTheCorners, playTheSound;
            Rectangle selectedAreaInCells;

            // The wait cursor is set back to the default both on the early return and at the
            // normal end.
            Cursor.Current = Cursors.WaitCursor;

            // Automatically switch off the cell-drawing modes (textbrush and directdraw.
            // This is so, should the user click on the "Exit" button, the exit-from-individual-ropes code
            // will keep the cell-drawing modes void.

            DrawWithTilesRadioButton.Checked = true;

            // build a list of ropes and poles, based upon the assets on the canvas

            IndividualRopesHandler.OriginalCypherString = _cypherString;
            // The three strings are kept before the canvas array is cleared below, and after that
            // they are the only record of the drawing. BuildTheIndividualRopes reads the array as
            // well, so it must run before that clear.
            IndividualRopesHandler.OriginalPinnedLayers = _pinnedLayers;
            IndividualRopesHandler.OriginalTuckedCorners = _tuckedCorners;
            IndividualRopesHandler.BuildTheIndividualRopes(_canvas.Array, _canvas.NumberOfLayers);

            // A null result returns before the check boxes, panels or canvas array are changed.
            if (IndividualRopesHandler.AllOfTheIndividualRopes == null)
            {
                MessageBox.Show("Error:  No Tail End tiles were found.", "KnotMaker");
                Cursor.Current = Cursors.Default;
                return;
            }

            // Turn off all the checkboxes and set them to disabled.
            // Doing this also ensures that when enabling the checkboxes,
            // "Select All" will be the state of the checkboxes.

            Rope1CheckBox.Checked = false;
            Rope2CheckBox.Checked = false;
            Rope3CheckBox.Checked = false;
            Rope4CheckBox.Checked = false;
            Rope5CheckBox.Checked = false;
            Rope6CheckBox.Checked = false;
            Rope7CheckBox.Checked = false;
            Rope8CheckBox.Checked = false;
            Rope9CheckBox.Checked = false;
            Rope10CheckBox.Checked = false;
            Rope1CheckBox.Enabled = false;
            Rope2CheckBox.Enabled = false;
            Rope3CheckBox.Enabled = false;
            Rope4CheckBox.Enabled = false;
            Rope5CheckBox.Enabled = false;
            Rope6CheckBox.Enabled = false;
            Rope7CheckBox.Enabled = false;
            Rope8CheckBox.Enabled = false;
            Rope9CheckBox.Enabled = false;
            Rope10CheckBox.Enabled = false;

            ShowAllPolesCheckBox.Checked = false;

            // The modified flag starts false for each new ropes session.
            _individualRopes.CanvasWasModified = false;

            // set up the Speed slider

            IndividualRopesSpeedScrollBar.SmallChange = 20;
            // The speed slider runs from 1 to 2000 and starts at 1. It moves 20 per small step and
            // 200 per large step.
            IndividualRopesSpeedScrollBar.LargeChange = 200;
            IndividualRopesSpeedScrollBar.Minimum = 1;
            IndividualRopesSpeedScrollBar.Maximum = 2000;
            IndividualRopesSpeedScrollBar.Value = 1;

            // build a list of all possible colors for this tileset,
            // by pulling the list of colors from the colorstrings array.
            // The first item is always empty.

            IndividualRopesColorsComboBox.Items.Clear();
            // Because of the blank first entry, tileset color i sits at index i + 1 only while no
            // earlier color name is null, since null names are skipped.
            IndividualRopesColorsComboBox.Items.Add("");

            string[] colorStrings = _infoForAllTilesets[_currentSettings.TilesetNumber].ColorNames;

            for (i = 0; i <= colorStrings.Length - 1; i++)
            {
                if (colorStrings[i] != null)
                {
                    IndividualRopesColorsComboBox.Items.Add(colorStrings[i]);
                }
            }

            // select the first item in the color pick list

            AnimationColorComboBox.SelectedIndex = 0;
            IndividualRopesAnimationColorComboBox.SelectedIndex = 0;
            // The flag is raised while these selections change in code, so handlers that test it
            // ignore the changes.
            _flags.IgnoreCheckedChanged = true;
            IndividualRopesColorsComboBox.SelectedIndex = 0;
            SelectAllCheckBox.Checked = true;
            _flags.IgnoreCheckedChanged = false;

            // Clear the canvas array.

            _canvas.Array = Utility.InitializeAnArray(_canvas.Array, _canvas.NumberOfLayers, untuckTheCorners = false);

            // Turn off the ToolboxPanel and turn on the IndividualRopesPanel

            IndividualRopesPanel.Visible = true;
            ToolboxPanel.Visible = false;

            // Select the rope checkboxes and redraw the canvas

            SelectTheIndividualRopesCheckboxes(playTheSound = true);

            // if poles were found, default the "Show All Poles" option to checked and enabled.
            // Otherwise, default it to unchecked and disabled.

            if (IndividualRopesHandler.AllOfThePoles.Count > 0)
            {
                ShowAllPolesCheckBox.Checked = true;
                ShowAllPolesCheckBox.Enabled = true;
            }
            else
            {
                ShowAllPolesCheckBox.Checked = false;
                ShowAllPolesCheckBox.Enabled = false;
            }

            // initialize whether pressing the Play button should play all the ropes or only
            // one rope.  Initially, show all the ropes.

            _individualRopes.NextRopeIndex = _individualRopes.HighestRopeIndex;

            // Find the visible used area of the canvas and make it the selection border.

            selectedAreaInCells = Utility.FindTheVisibleUsedArea(_canvas.Array, _canvas.NumberOfLayers,
                _canvas.FirstVisibleColumn, _canvas.LastVisibleColumn,
                _canvas.FirstVisibleRow, _canvas.LastVisibleRow,
                HorizontalScrollBar.Value, VerticalScrollBar.Value);
            // The selection border is set to the used part of the visible area, but it is neither
            // drawn nor marked visible here.
            _selectionBorder.CellRectangle = new Rectangle(selectedAreaInCells.Left, selectedAreaInCells.Top,
                selectedAreaInCells.Width, selectedAreaInCells.Height);

            EditMCDAllTilesMenuItem.Checked = true;

            // Menu states and the layer icons are refreshed after the panel switch, so they match
            // the individual ropes view.
            ChangeTheEnabledState();
            DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);

            Cursor.Current = Cursors.Default;

            // A file whose extension is .KMA, in any letter case, starts the rope animation at
            // once through the play button.
            if (IniData.CurrentKmFilename != ""
                && Path.GetExtension(IniData.CurrentKmFilename).ToUpper() == ".KMA")
            {
                AnimateTheIndividualRopes(IndividualRopesPlayButton);
            }
        }

        /// ############################################################################## REMOVE THE SELECTION BORDER ################

        private void RemoveTheSelectionBorder()
        {
            // Only a visible border is removed, so a second call does nothing.
            if (_selectionBorder.IsVisible)
            {
                // Drawing the border again in the grid line color erases it from the canvas.
                DrawTheSelectionBorder(_selectionBorder, _currentSettings.CanvasGridLineColor);
                // The −1 rectangle marks that no cells are selected.
                _selectionBorder.CellRectangle = new Rectangle(-1, -1, -1, -1);
                _selectionBorder.IsVisible = false;
                _selectionBorder.WasJustNowRemoved = false;
                SelectionPanel.Visible = false;
                // The title bar is updated with no cell once the border is gone.
                UpdateTheTitleBar();
                ChangeTheEnabledState();
            }
        }

        /// ############################################################################## RESTORE THE COLORS AND OPTIONS ################

        private void RestoreTheColorsAndOptions(bool changeTheSettings)
        {
            // Only with changeTheSettings are the sizes, the view items and the speed slider
            // reapplied. The setting values below are copied back from IniData in either case.
            if (changeTheSettings)
            {
                // The display isn't redrawn, so the cell's border close to the options panel isn't erased.
                // So do it manually here.

                DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CanvasGridLineColor);

                // If the cell size is different, change the sizes in all the settings variables
                // and then redraw the display.

                if (_currentSettings.CellSize != IniData.CellSize)
                {
                    // The size changes run while _currentSettings still holds the old values,
                    // which are overwritten only further down.
                    ChangeTheCellSize(IniData.CellSize);
                }

                // If the canvas size is different, change the sizes in all the settings variables
                // and then redraw the display.

                if (_currentSettings.CanvasSize != IniData.CanvasSize)
                {
                    ChangeTheCanvasSize(IniData.CanvasSize);
                }

                // change the initial views to the user's preferences

                ViewShowGridLinesMenuItem.Checked = Convert.ToBoolean(IniData.ShowGridLines);
                ViewShowShadowingMenuItem.Checked = Convert.ToBoolean(IniData.ShowShadowing);
                // Setting Value outside the scroll bar's Minimum to Maximum range throws
                // ArgumentOutOfRangeException.
                AnimationSpeedScrollBar.Value = Convert.ToInt32(IniData.AnimationSpeed);
            }

            // Put all the original values back into all the color and options variables
            // that are in effect.

            _currentSettings.TilesetNumber = IniData.TilesetNumber;
            // Every live setting is reset to the value held in IniData, which drops any change
            // made since it was saved there.
            _currentSettings.CanvasBackgroundColor = IniData.CanvasBackgroundColor;
            _currentSettings.CanvasGridLineColor = IniData.CanvasGridLineColor;
            _currentSettings.CellBorderColor = IniData.CellBorderColor;
            _currentSettings.LayerInspectorCellBorderColor = IniData.LayerInspectorCellBorderColor;
            _currentSettings.SelectionBorderColor = IniData.SelectionBorderColor;
            _currentSettings.CanvasSize = IniData.CanvasSize;
            _currentSettings.CellSize = IniData.CellSize;
            _currentSettings.ShowGridLines = IniData.ShowGridLines;
            _currentSettings.ShowShadowing = IniData.ShowShadowing;
            _currentSettings.AnimationSpeed = IniData.AnimationSpeed;
        }

        /// ############################################################################## VALIDATE THE COLORS ################

        private string ValidateTheColorsAndOptions()
        {
            // Each setting that differs from IniData adds its name on its own line, indented by
            // five spaces, and an empty string means nothing differs. A changed grid line color
            // and cell size give "     Canvas Grid Line Color\n     Cell Size\n".
            string stringToReturn = "";

            if (_currentSettings.CanvasBackgroundColor != IniData.CanvasBackgroundColor)
            {
                stringToReturn = stringToReturn + "     Canvas Background Color\n";
            }

            if (_currentSettings.CanvasGridLineColor != IniData.CanvasGridLineColor)
            {
                stringToReturn = stringToReturn + "     Canvas Grid Line Color\n";
            }

            if (_currentSettings.CellBorderColor != IniData.CellBorderColor)
            {
                stringToReturn = stringToReturn + "     Cell Border Color\n";
            }

            if (_currentSettings.LayerInspectorCellBorderColor != IniData.LayerInspectorCellBorderColor)
            {
                stringToReturn = stringToReturn + "     Layer Inspector Cell Border Color\n";
            }

            if (_currentSettings.SelectionBorderColor != IniData.SelectionBorderColor)
            {
                stringToReturn = stringToReturn + "     Selection Border Color\n";
            }

            // Sizes are compared as text here but directly in RestoreTheColorsAndOptions, so
            // both forms must stay compatible.
            if (_currentSettings.CanvasSize != IniData.CanvasSize.ToString())
            {
                stringToReturn = stringToReturn + "     Canvas Size\n";
            }

            if (_currentSettings.CellSize != IniData.CellSize.ToString())
            {
                stringToReturn = stringToReturn + "     Cell Size\n";
            }

            if (_currentSettings.ShowGridLines != IniData.ShowGridLines)
            {
                stringToReturn = stringToReturn + "     View/Show Grid Lines\n";
            }

            if (_currentSettings.ShowShadowing != IniData.ShowShadowing)
            {
                stringToReturn = stringToReturn + "     View/Show Shadowing\n";
            }

            if (_currentSettings.AnimationSpeed != IniData.AnimationSpeed)
            {
                stringToReturn = stringToReturn + "     Animation Speed\n";
            }

            return stringToReturn;
        }

    }
}
