/*
 * Supports the rope-drawing canvas of the main form. It rebuilds the recent-files menu and starts
 * the rope animation timer. It recolours or pins whole ropes after saving an undo snapshot,
 * switches the canvas size, and closes the animation and individual-ropes panels by restoring the
 * cypher, pinned and tucked strings saved in IndividualRopesHandler. It draws tiles by dragging
 * the mouse across a 3x3 grid of zones inside a cell. Between mouse calls the drag state lives in
 * _canvas.DirectDrawFirstZone and _canvas.DirectDrawCell, and the undo state lives in the parallel
 * StaticLists lists, which are reset together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Builds up to nine names: the current file first, then each stored name that exists on
		/// disk, is non-empty and is not the current file, in stored order. Example: current "a.km"
		/// and stored ["b.km","a.km","",...] with b.km on disk gives ["a.km","b.km","",...], so
		/// only items 1 and 2 are shown.
		/// </summary>
		private void AddTheMruFilenamesToTheFileMenu()
		{
			// Index of the last filled slot; -1 means none yet, so the first increment lands on
			// slot 0.
			int lastSlot = -1;
			// Every slot starts as "", so any slot left unfilled hides its menu item below.
			string[] mruFilenames = new string[9];
			for (int slot = 0; slot <= 8; slot++)
			{
				mruFilenames[slot] = "";
			}
			
			if (IniData.CurrentKmFilename != "")
			{
				lastSlot++;
				mruFilenames[lastSlot] = IniData.CurrentKmFilename;
			}
			
			for (int i = 0; i <= 8; i++)
			{
				// The current file is skipped here because it already holds slot 0, so it never
				// appears twice.
				if (File.Exists(IniData.MruFilenames[i]) && IniData.MruFilenames[i] != "" && IniData.MruFilenames[i] != IniData.CurrentKmFilename)
				{
					lastSlot++;
					// lastSlot can go past 8 when there are more candidates than slots. The extra
					// names are simply discarded.
					if (lastSlot <= 8)
					{
						mruFilenames[lastSlot] = IniData.MruFilenames[i];
					}
				}
			}
			
			// The filtered list replaces the stored one, so names of missing files are dropped
			// from IniData as well as from the menu.
			IniData.MruFilenames = mruFilenames;
			
			// The separator is only ever shown here, never hidden; an empty list leaves it as it
			// was.
			if (IniData.MruFilenames[0] != "")
			{
				FileSeparator1MenuItem.Visible = true;
			}
			
			// The "&" makes the digit the menu item's keyboard access key. Empty slots still get a
			// caption such as "&9. " but are hidden below.
			FileMru1MenuItem.Text = "&1. " + IniData.MruFilenames[0];
			FileMru2MenuItem.Text = "&2. " + IniData.MruFilenames[1];
			FileMru3MenuItem.Text = "&3. " + IniData.MruFilenames[2];
			FileMru4MenuItem.Text = "&4. " + IniData.MruFilenames[3];
			FileMru5MenuItem.Text = "&5. " + IniData.MruFilenames[4];
			FileMru6MenuItem.Text = "&6. " + IniData.MruFilenames[5];
			FileMru7MenuItem.Text = "&7. " + IniData.MruFilenames[6];
			FileMru8MenuItem.Text = "&8. " + IniData.MruFilenames[7];
			FileMru9MenuItem.Text = "&9. " + IniData.MruFilenames[8];
			
			FileMru1MenuItem.Visible = IniData.MruFilenames[0] != "";
			FileMru2MenuItem.Visible = IniData.MruFilenames[1] != "";
			FileMru3MenuItem.Visible = IniData.MruFilenames[2] != "";
			FileMru4MenuItem.Visible = IniData.MruFilenames[3] != "";
			FileMru5MenuItem.Visible = IniData.MruFilenames[4] != "";
			FileMru6MenuItem.Visible = IniData.MruFilenames[5] != "";
			FileMru7MenuItem.Visible = IniData.MruFilenames[6] != "";
			FileMru8MenuItem.Visible = IniData.MruFilenames[7] != "";
			FileMru9MenuItem.Visible = IniData.MruFilenames[8] != "";
		}
		/// <summary>
		/// With "from the beginning" checked, the selection area is cleared and, if chosen, the
		/// poles are re-added. The rope state is then reset before the timer starts. Unchecked, the
		/// timer simply resumes with its existing interval and rope state.
		/// </summary>
		private void AnimateTheIndividualRopes(Button startButton)
		{
			int layer;
			int colorNumber;
			int tileNumber;

			if (AnimationFromTheBeginningCheckBox.Checked)
			{
				// The assignments inside the argument list only label the values passed: tile 0,
				// colour 0, layer -1.
				_canvas.Array = FillTheSelectedArea(_selectionBorder.CellRectangle, (tileNumber = 0), (colorNumber = 0), (layer = -1));
				
				if (ShowAllPolesCheckBox.Checked)
				{
					AddThePoleTiles();
				}
				
				// Both fields are set before Timer.Start so they are in place when the first tick
				// fires.
				_individualRopes.NextRopeIndex = -1;
				_individualRopes.AnimationIsRunning = true;
				
				// One method serves two panels, so the starting button's Name decides which speed
				// scroll bar supplies the interval.
				if (startButton.Name == "AnimationPlayButton")
				{
					Timer.Interval = AnimationSpeedScrollBar.Value;
				}
				else
				{
					Timer.Interval = IndividualRopesSpeedScrollBar.Value;
				}

				Timer.Start();
				return;
			}
			Timer.Start();
		}
		/// <summary>
		/// Does nothing unless there are visible ropes or poles. Every segment of each visible rope
		/// gets the new colour or pin flag, and the rope is re-added to the canvas array. Poles
		/// change only when pinning and the pole checkbox is checked.
		/// </summary>
		private void ChangeEntireRopes(bool changeColors, bool isPinned)
		{
			if (_individualRopes.VisibleRopes.Count > 0 || IndividualRopesHandler.AllOfThePoles.Count > 0)
			{
				// Undo snapshot taken before anything changes. Each of the four undo lists gets
				// one entry, matching how they are all cleared together in
				// InitializeTheUndoAndRedoLists. Only the cypher push drives the Undo item's
				// Enabled state.
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
				// The cell border position is stored as "column-row", e.g. "12-7".
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder, false);
				
				bool buildTheCypherString;
				List<IndividualRopeData> rope;
				int column;
				int nextArrayIndex;
				int layer;
				int row;
				bool showTheRope, adjustForVisibleCells;

				// VisibleRopes holds indexes into AllOfTheIndividualRopes, not the ropes
				// themselves.
				int loopUpperBound1 = _individualRopes.VisibleRopes.Count - 1;
				int i = 0;
				while (i <= loopUpperBound1)
				{
					rope = IndividualRopesHandler.AllOfTheIndividualRopes[_individualRopes.VisibleRopes[i]];
					int loopUpperBound2 = rope.Count - 1;
					for (int j = 0; j <= loopUpperBound2; j++)
					{
						if (changeColors)
						{
							 // The first entry of the combo box yields colour -1.
							 rope[j].ColorNumber = IndividualRopesColorsComboBox.SelectedIndex - 1;
						}
						else
						{
							 rope[j].IsPinned = isPinned;
						}
					}

					// The rope is written back into the canvas array after its segments change, so
					// the array reflects the new colour or pin.
					_canvas.Array = IndividualRopesHandler.AddARope(_canvas.Array, _individualRopes.VisibleRopes[i], showTheRope = true, (nextArrayIndex = -1));
					i++;
				}

				if (!changeColors && ShowAllPolesCheckBox.Checked && IndividualRopesHandler.AllOfThePoles.Count > 0)
				{
					int loopUpperBound3 = IndividualRopesHandler.AllOfThePoles.Count - 1;
					for (int poleIndex = 0; poleIndex <= loopUpperBound3; poleIndex++)
					{
						column = IndividualRopesHandler.AllOfThePoles[poleIndex].Column;
						row = IndividualRopesHandler.AllOfThePoles[poleIndex].Row;
						layer = IndividualRopesHandler.AllOfThePoles[poleIndex].Layer;
						
						IndividualRopesHandler.AllOfThePoles[poleIndex].IsPinned = isPinned;
						// The pin flag is set on both the pole record and that layer of the canvas
						// cell, keeping the two in step.
						_canvas.Array[column, row].IsPinned[layer] = isPinned;
					}
				}
				
				// Redraws only the visible range, without rebuilding the cypher string.
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, adjustForVisibleCells = false, (buildTheCypherString = false));
				_individualRopes.CanvasWasModified = true;
			}
		}
		/// <summary>
		/// Handles "25x25", "50x50", "75x75" and "100x100". Any other string leaves the maxima
		/// unchanged and all four items unchecked, yet it is still stored and returned. During form
		/// load only the title bar is updated; afterwards a new canvas is built and the cell border
		/// redrawn.
		/// </summary>
		private string ChangeTheCanvasSize(string canvasSize)
		{
			if (_flags.ShowDebugMessages)
			{
				// Debug output is indented two more spaces for the duration of this call.
				_debugIndentation += "  ";
			}
			
			RemoveTheSelectionBorder();
			
			// All four items are cleared first, so at most the matched one ends up checked.
			View25x25CanvasSizeMenuItem.Checked = false;
			View50x50CanvasSizeMenuItem.Checked = false;
			View75x75CanvasSizeMenuItem.Checked = false;
			View100x100CanvasSizeMenuItem.Checked = false;
			
			switch (canvasSize)
			{
				case "25x25":
					_canvas.MaximumNumberOfColumns = 25;
					_canvas.MaximumNumberOfRows = 25;
					View25x25CanvasSizeMenuItem.Checked = true;
					break;
				case "50x50":
					_canvas.MaximumNumberOfColumns = 50;
					_canvas.MaximumNumberOfRows = 50;
					View50x50CanvasSizeMenuItem.Checked = true;
					break;
				case "75x75":
					_canvas.MaximumNumberOfColumns = 75;
					_canvas.MaximumNumberOfRows = 75;
					View75x75CanvasSizeMenuItem.Checked = true;
					break;
				case "100x100":
					_canvas.MaximumNumberOfColumns = 100;
					_canvas.MaximumNumberOfRows = 100;
					View100x100CanvasSizeMenuItem.Checked = true;
					break;
			}
			
			_currentSettings.CanvasSize = canvasSize;
			
			if (_flags.StillLoadingTheForm)
			{
				UpdateTheTitleBar();
			}
			else
			{
				bool changeTheLayersScrollPanelHeight;
				CreateANewCanvas(changeTheLayersScrollPanelHeight = false);
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
			}
			
			if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2)
			{
				// Removes the two spaces added on entry; the length check keeps the count from
				// going negative.
				_debugIndentation = new string(' ', _debugIndentation.Length - 2);
			}
			
			return _currentSettings.CanvasSize;
		}
		/// <summary>
		/// Stops the timer and brings back only the panels the flags recorded as visible. It then
		/// discards edits made during the animation by restoring the saved strings and redrawing
		/// from them, and re-enables the menus.
		/// </summary>
		private void CloseTheAnimationPanel()
		{
			Timer.Stop();
			
			if (_flags.LayersPanelVisible)
			{
				LayersPanel.Visible = true;
			}
			
			if (_flags.DrawingOptionsPanelVisible)
			{
				DrawingOptionsPanel.Visible = true;
			}
			
			if (_flags.CellBorderVisible)
			{
				ViewShowCellBorderMenuItem.Checked = true;
			}
			
			AnimationPanel.Visible = false;
			// Restores the strings captured in IndividualRopesHandler, so anything done while the
			// panel was open is lost.
			_cypherString = IndividualRopesHandler.OriginalCypherString;
			_pinnedLayers = IndividualRopesHandler.OriginalPinnedLayers;
			_tuckedCorners = IndividualRopesHandler.OriginalTuckedCorners;
			_individualRopes.PictureFilename = "";
			
			bool initializeTheCanvasArray;
			// true reinitialises the canvas array before the restored cypher string is displayed.
			DisplayTheCypherString(initializeTheCanvasArray = true);

			RemoveTheSelectionBorder();
			
			ToolboxPanel.Visible = true;
			
			CanvasPanel.Enabled = true;
			EditMenu.Enabled = true;
			ViewMenu.Enabled = true;
			ToolsMenu.Enabled = true;
			HelpMenu.Enabled = true;
			
			FileNewMenuItem.Enabled = true;
			FileOpenMenuItem.Enabled = true;
			FileInsertMenuItem.Enabled = true;
			FileMru1MenuItem.Enabled = true;
			FileMru2MenuItem.Enabled = true;
			FileMru3MenuItem.Enabled = true;
			FileMru4MenuItem.Enabled = true;
			FileMru5MenuItem.Enabled = true;
			FileMru6MenuItem.Enabled = true;
			FileMru7MenuItem.Enabled = true;
			FileMru8MenuItem.Enabled = true;
			FileMru9MenuItem.Enabled = true;
			// Lets pending window messages, such as repaints of the panels just shown, run before
			// the toolbox icons are drawn.
			Application.DoEvents();
			DrawTheToolboxIcons();
		}
		/// <summary>
		/// Always rebuilds the canvas and redraws it, building the cypher string from the current
		/// tiles. With undoChanges, the saved originals then overwrite that result and are
		/// displayed instead, so this order must stay: rebuild first, restore second.
		/// </summary>
		private void CloseTheIndividualRopesPanel(bool undoChanges)
		{
			Timer.Stop();

			ToolboxPanel.Visible = true;
			IndividualRopesPanel.Visible = false;
			
			bool changeTheLayersScrollPanelHeight;
			CreateANewCanvas(changeTheLayersScrollPanelHeight = false);
			
			bool adjustForVisibleCells, buildTheCypherString;
			DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, adjustForVisibleCells = false, buildTheCypherString = true);

			if (undoChanges)
			{
				_cypherString = IndividualRopesHandler.OriginalCypherString;
				_pinnedLayers = IndividualRopesHandler.OriginalPinnedLayers;
				_tuckedCorners = IndividualRopesHandler.OriginalTuckedCorners;
				
				// Save items are enabled only for a non-empty restored string; an empty one leaves
				// them as they were.
				if (_cypherString != "")
				{
					FileSaveMenuItem.Enabled = true;
					FileSaveAsMenuItem.Enabled = true;
					FileSaveAnimationAsMenuItem.Enabled = true;
				}
				
				bool initializeTheCanvasArray;
				DisplayTheCypherString(initializeTheCanvasArray = true);
			}

			ChangeTheEnabledState();
			Application.DoEvents();
			DrawTheToolboxIcons();
		}
		/// <summary>
		/// A cell is split into zones 1-9, read row by row: 1 is top-left, 5 the centre, 9
		/// bottom-right. The first touch in a cell records its zone, and the second touch pairs
		/// with it to choose a tile. The drag then continues into the neighbouring cell. A zone
		/// above 0 from the caller replaces the one computed from the mouse.
		/// </summary>
		private void DirectDraw(int arrayColumn, int arrayRow, int mouseX, int mouseY, int zone)
		{
			// The number before "x" in the canvas size, e.g. 50 from "50x50", limits both column
			// and row.
			int columnLimit = Convert.ToInt32(_currentSettings.CanvasSize.Substring(0, _currentSettings.CanvasSize.IndexOf("x")));
			if (arrayColumn > columnLimit || arrayRow > columnLimit)
			{
				return;
			}

			// In overwrite mode a pinned layer cannot be drawn on: the screenshot is restored and
			// nothing is placed.
			if (LayersPanelOverwriteRadioButton.Checked && _canvas.Array[arrayColumn, arrayRow].IsPinned[_activeTile.Layer])
			{
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
				DrawTheLayers(arrayColumn, arrayRow);
				return;
			}

			// Moving to a different visible cell, or drawing while the layer inspector is active,
			// resets the drag and redraws instead of placing a tile.
			if (_canvas.CurrentVisibleColumn != _canvas.PreviousColumn || _canvas.CurrentVisibleRow != _canvas.PreviousRow || _activeTile.PanelControl == LayerInspectorPanel)
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
				return;
			}
			
			// Array indexes are made relative to the first visible column and row before the pixel
			// position is looked up.
			Point cellLeftTop = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(arrayColumn - _canvas.FirstVisibleColumn, arrayRow - _canvas.FirstVisibleRow, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
			
			// The zone size is rounded up by one pixel. For a 30 pixel cell, firstBoundary is 11
			// and secondBoundary is 22, so zones span 0-10, 11-21 and 22 onward.
			int firstBoundary = _canvas.CellWidthAndHeight / 3 + 1;
			int secondBoundary = firstBoundary * 2;

			Point mouseInCell = new Point(0, 0);
			mouseInCell.X = mouseX - cellLeftTop.X;
			mouseInCell.Y = mouseY - cellLeftTop.Y;

			int touchedZone;
			if (zone > 0)
			{
				touchedZone = zone;
			}
			else
			{
				// Example for a 30 pixel cell (boundaries 11 and 22): mouse offset (15, 25) has Y
				// ≥ 22, which is the bottom row, and X between 11 and 21, which is the middle
				// column, so zone 8.
				if (mouseInCell.Y < firstBoundary)
				{
					if (mouseInCell.X < firstBoundary)
					{
						touchedZone = 1;
					}
					else if (mouseInCell.X < secondBoundary)
					{
						touchedZone = 2;
					}
					else
					{
						touchedZone = 3;
					}
				}
				else if (mouseInCell.Y < secondBoundary)
				{
					if (mouseInCell.X < firstBoundary)
					{
						touchedZone = 4;
					}
					else if (mouseInCell.X < secondBoundary)
					{
						touchedZone = 5;
					}
					else
					{
						touchedZone = 6;
					}
				}
				else
				{
					if (mouseInCell.X < firstBoundary)
					{
						touchedZone = 7;
					}
					else if (mouseInCell.X < secondBoundary)
					{
						touchedZone = 8;
					}
					else
					{
						touchedZone = 9;
					}
				}
			}
			
			// A recorded first zone from another cell is stale and is dropped.
			if (_canvas.DirectDrawFirstZone > 0)
			{
				if (_canvas.DirectDrawCell.X != arrayColumn || _canvas.DirectDrawCell.Y != arrayRow)
				{
					_canvas.DirectDrawFirstZone = -1;
				}
			}
			
			// First touch: remember the cell and zone, redraw, and wait for the next call to
			// supply the second zone.
			if (_canvas.DirectDrawFirstZone == -1)
			{
				_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow, 1, 1);
				_canvas.DirectDrawFirstZone = touchedZone;

				bool adjustForVisibleCells, buildTheCypherString;
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, adjustForVisibleCells = false, (buildTheCypherString = false));
				return;
			}
			
			int secondZone = touchedZone;

			string zonePair;
			// Sorting makes direction irrelevant: 8 then 2 and 2 then 8 both give "28".
			if (_canvas.DirectDrawFirstZone < secondZone)
			{
				zonePair = _canvas.DirectDrawFirstZone.ToString() + secondZone.ToString();
			}
			else
			{
				zonePair = secondZone.ToString() + _canvas.DirectDrawFirstZone.ToString();
			}

			int tileNumber;
			try
			{
				// The index in StaticLists.DirectDraw is the tile number. A pair not in the list
				// gives -1.
				tileNumber = StaticLists.DirectDraw.IndexOf(Convert.ToInt32(zonePair));
			}
			catch
			{
				tileNumber = 0;
			}
			
			// Both -1 and index 0 mean no tile, so the drag is reset.
			if (tileNumber <= 0)
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
				return;
			}
			
			// The drag moves into the neighbour on the side of the second zone, and the opposite
			// zone becomes that cell's first zone. Leaving through the right edge (6) enters the
			// next cell at its left edge (4). The centre, 5, ends the drag.
			switch (secondZone)
			{
				case 1:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn - 1, arrayRow - 1, 1, 1);
					_canvas.DirectDrawFirstZone = 9;
					break;
				case 2:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow - 1, 1, 1);
					_canvas.DirectDrawFirstZone = 8;
					break;
				case 3:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn + 1, arrayRow - 1, 1, 1);
					_canvas.DirectDrawFirstZone = 7;
					break;
				case 4:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn - 1, arrayRow, 1, 1);
					_canvas.DirectDrawFirstZone = 6;
					break;
				case 5:
					InitializeTheDirectDrawValues();
					break;
				case 6:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn + 1, arrayRow, 1, 1);
					_canvas.DirectDrawFirstZone = 4;
					break;
				case 7:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn - 1, arrayRow + 1, 1, 1);
					_canvas.DirectDrawFirstZone = 3;
					break;
				case 8:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow + 1, 1, 1);
					_canvas.DirectDrawFirstZone = 2;
					break;
				case 9:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn + 1, arrayRow + 1, 1, 1);
					_canvas.DirectDrawFirstZone = 1;
					break;
				default:
					InitializeTheDirectDrawValues();
					break;
			}

			bool moveTheCellBorder, resetTheDrag;
			// Valid cells run from 1 to the maximum. An in-range neighbour becomes the current
			// cell, and its visible position comes from the scroll bar values plus 1. If that
			// position falls off the board, it is clamped and the canvas scrolls one step that
			// way.
			if (_canvas.DirectDrawCell.Left > 0 && _canvas.DirectDrawCell.Left < _canvas.MaximumNumberOfColumns + 1 && _canvas.DirectDrawCell.Top > 0 && _canvas.DirectDrawCell.Top < _canvas.MaximumNumberOfRows + 1)
			{
				_canvas.CurrentArrayColumn = _canvas.DirectDrawCell.Left;
				_canvas.CurrentArrayRow = _canvas.DirectDrawCell.Top;
				
				_canvas.CurrentVisibleColumn = _canvas.DirectDrawCell.Left - HorizontalScrollBar.Value + 1;
				_canvas.CurrentVisibleRow = _canvas.DirectDrawCell.Top - VerticalScrollBar.Value + 1;
				
				if (_canvas.CurrentVisibleColumn < 1)
				{
					_canvas.CurrentVisibleColumn = 1;
					ScrollTheCanvas("left", moveTheCellBorder = false);
				}
				
				if (_canvas.CurrentVisibleColumn > _canvas.GameBoardInstance.NumberOfColumns)
				{
					_canvas.CurrentVisibleColumn = _canvas.GameBoardInstance.NumberOfColumns;
					ScrollTheCanvas("right", moveTheCellBorder = false);
				}
				if (_canvas.CurrentVisibleRow < 1)
				{
					_canvas.CurrentVisibleRow = 1;
					ScrollTheCanvas("up", moveTheCellBorder = false);
				}
				
				if (_canvas.CurrentVisibleRow > _canvas.GameBoardInstance.NumberOfRows)
				{
					_canvas.CurrentVisibleRow = _canvas.GameBoardInstance.NumberOfRows;
					ScrollTheCanvas("down", moveTheCellBorder = false);
				}

				resetTheDrag = false;
			}
			else
			{
				resetTheDrag = true;
			}

			// The tile goes into the cell just left, not the neighbour, whether or not the
			// neighbour was in range.
			PlaceATileOntoTheCanvas(tileNumber, arrayColumn, arrayRow, _activeTile.Layer);
			
			if (resetTheDrag)
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
			}
		}
		/// <summary>
		/// The same rectangle, with a pen numberOfPixels wide, is drawn on the panel right away and
		/// also into DisplayedBitmap, so the bitmap holds it too.
		/// </summary>
		private void DrawARectangle(Color penColor, Rectangle rectangle, int numberOfPixels)
		{
			using (Pen pen = new Pen(penColor, numberOfPixels))
			{
				using (Graphics panelGraphics = CanvasPanel.CreateGraphics())
				{
					panelGraphics.DrawRectangle(pen, rectangle);
				}

				using (Graphics bitmapGraphics = Graphics.FromImage(_canvas.DisplayedBitmap))
				{
					bitmapGraphics.DrawRectangle(pen, rectangle);
				}
			}
		}
		/// <summary>
		/// Bends a rope that is already in a cell, or starts one in an empty cell, using the same
		/// 3x3 zone grid as DirectDraw.
		/// </summary>
		private void DrawByBendingTheRope(int arrayColumn, int arrayRow, int mouseX, int mouseY, bool displayAStraightRope)
		{
			// Set on every call, before any of the early exits below.
			_flags.AllowABlackCircle = true;

			Point cellLeftTop = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(arrayColumn - _canvas.FirstVisibleColumn, arrayRow - _canvas.FirstVisibleRow, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);

			int firstBoundary = _canvas.CellWidthAndHeight / 3 + 1;
			int secondBoundary = firstBoundary * 2;

			Point mouseInCell = new Point(0, 0);
			mouseInCell.X = mouseX - cellLeftTop.X;
			mouseInCell.Y = mouseY - cellLeftTop.Y;

			int touchedZone;
			if (mouseInCell.Y < firstBoundary)
			{
				if (mouseInCell.X < firstBoundary)
				{
					touchedZone = 1;
				}
				else if (mouseInCell.X < secondBoundary)
				{
					touchedZone = 2;
				}
				else
				{
					touchedZone = 3;
				}
			}
			else if (mouseInCell.Y < secondBoundary)
			{
				if (mouseInCell.X < firstBoundary)
				{
					touchedZone = 4;
				}
				else if (mouseInCell.X < secondBoundary)
				{
					touchedZone = 5;
				}
				else
				{
					touchedZone = 6;
				}
			}
			else
			{
				if (mouseInCell.X < firstBoundary)
				{
					touchedZone = 7;
				}
				else if (mouseInCell.X < secondBoundary)
				{
					touchedZone = 8;
				}
				else
				{
					touchedZone = 9;
				}
			}
			
			// The tile already in this cell on the active layer decides which zones may start a
			// bend.
			int tileNumber = _canvas.Array[arrayColumn, arrayRow].TileNumber[_activeTile.Layer];
			
			string allowedZones;
			// An empty cell may start from any zone except the centre. Otherwise fields 1 and 3 of
			// the tile's entry give the allowed zones. If they were 2 and 8, the string becomes
			// ",2,8,", and the wrapping commas stop "2" from matching inside "12".
			if (tileNumber == 0)
			{
				allowedZones = ",1,2,3,4,6,7,8,9,";
			}
			else
			{
				string[] bendFields = StaticLists.DrawByBendingTheRope[tileNumber].Split(new char[]{','});
				allowedZones = "," + bendFields[1] + "," + bendFields[3] + ",";
			}
			
			// If a drag is already under way, the cell has changed, or the inspector is active,
			// zone 999 matches no allowed zone and forces the reset branch.
			if (_canvas.DirectDrawFirstZone > -1 || _canvas.CurrentVisibleColumn != _canvas.PreviousColumn || _canvas.CurrentVisibleRow != _canvas.PreviousRow || _activeTile.PanelControl == LayerInspectorPanel)
			{
				touchedZone = 999;
			}
			
			if (!allowedZones.Contains("," + touchedZone.ToString() + ","))
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
			}
			else
			{
				// Records this cell and zone as the start of the drag.
				_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow, 1, 1);
				_canvas.DirectDrawFirstZone = touchedZone;
				
				// For an empty cell, the starting tile is field 1 of the entry indexed by the
				// touched zone. A missing or non-numeric field gives 0, and then only the border
				// and layers are redrawn.
				if (allowedZones == ",1,2,3,4,6,7,8,9,")
				{
					int startingTileNumber;
					try
					{
						startingTileNumber = Convert.ToInt32(StaticLists.DrawByBendingTheRope[touchedZone].Split(new char[]{','})[1]);
					}
					catch
					{
						startingTileNumber = 0;
					}
					
					if (startingTileNumber <= 0)
					{
						DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

						DrawTheLayers(arrayColumn, arrayRow);
						return;
					}
				
					PlaceATileOntoTheCanvas(startingTileNumber, arrayColumn, arrayRow, _activeTile.Layer);
					
					return;
				}

				bool adjustForVisibleCells;
				bool buildTheCypherString;
				// For an occupied cell, no tile is placed on this call; the zone just recorded is
				// kept and the view is redrawn.
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, adjustForVisibleCells = false, buildTheCypherString = false);
			}
		}
		/// <summary>
		/// All eight undo and redo lists are replaced together, so their entries stay aligned.
		/// Unless keepTheCypherString is set, the canvas strings are also emptied and saving is
		/// disabled.
		/// </summary>
		private void InitializeTheUndoAndRedoLists(bool keepTheCypherString)
		{
			StaticLists.UndoCypherStrings = new List<string>();
			StaticLists.UndoPinned = new List<string>();
			StaticLists.UndoTucked = new List<string>();

			StaticLists.RedoCypherStrings = new List<string>();
			StaticLists.RedoPinned = new List<string>();
			StaticLists.RedoTucked = new List<string>();

			StaticLists.UndoCellBorder = new List<string>();
			StaticLists.RedoCellBorder = new List<string>();

			EditUndoMenuItem.Enabled = false;
			EditRedoMenuItem.Enabled = false;

			if (!keepTheCypherString)
			{
				_cypherString = "";
				_tuckedCorners = "";
				_pinnedLayers = "";

				FileSaveMenuItem.Enabled = false;
				FileSaveAsMenuItem.Enabled = false;
				FileSaveAnimationAsMenuItem.Enabled = false;
			}
		}
		/// <summary>
		/// Reloads every tileset config, loads the requested tileset, and refits the colour
		/// controls to its colour names. Both animation combos get "All" plus each non-null name
		/// among the first five, and their selection returns to "All".
		/// </summary>
		private List<TileData> LoadATileset(int tilesetNumber)
		{
			{
				string tilesetName;

				// Configs are reloaded on each call, so _infoForAllTilesets is fresh before it is
				// indexed by tilesetNumber.
				_infoForAllTilesets = LoadAllOfTheTilesetConfigFiles(tilesetName = "");

				List<TileData> tileset = TilesetHandler.LoadATileset(tilesetNumber, _infoForAllTilesets);
				
				string[] colorNames = _infoForAllTilesets[tilesetNumber].ColorNames;
				
				int numberOfColors = _infoForAllTilesets[tilesetNumber].NumberOfColors;

				AnimationColorComboBox.Items.Clear();
				AnimationColorComboBox.Items.Add("All");
				// The first name is added without a null check; the other four only when present.
				AnimationColorComboBox.Items.Add(colorNames[0]);
				
				if (colorNames[1] != null)
				{
					AnimationColorComboBox.Items.Add(colorNames[1]);
				}
					
				if (colorNames[2] != null)
				{
					AnimationColorComboBox.Items.Add(colorNames[2]);
				}
					
				if (colorNames[3] != null)
				{
					AnimationColorComboBox.Items.Add(colorNames[3]);
				}
					
				if (colorNames[4] != null)
				{
					AnimationColorComboBox.Items.Add(colorNames[4]);
				}
					
				AnimationColorComboBox.SelectedIndex = 0;
				
				IndividualRopesAnimationColorComboBox.Items.Clear();
				IndividualRopesAnimationColorComboBox.Items.Add("All");
				IndividualRopesAnimationColorComboBox.Items.Add(colorNames[0]);
				
				if (colorNames[1] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(colorNames[1]);
				}
					
				if (colorNames[2] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(colorNames[2]);
				}
					
				if (colorNames[3] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(colorNames[3]);
				}
					
				if (colorNames[4] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(colorNames[4]);
				}
					
				IndividualRopesAnimationColorComboBox.SelectedIndex = 0;
				
				// Captions are set even when null; the visibility lines below hide those buttons.
				Color1RadioButton.Text = colorNames[0];
				Color2RadioButton.Text = colorNames[1];
				Color3RadioButton.Text = colorNames[2];
				Color4RadioButton.Text = colorNames[3];
				Color5RadioButton.Text = colorNames[4];
				
				Color1RadioButton.Visible = colorNames[0] != null;
				Color2RadioButton.Visible = colorNames[1] != null;
				Color3RadioButton.Visible = colorNames[2] != null;
				Color4RadioButton.Visible = colorNames[3] != null;
				Color5RadioButton.Visible = colorNames[4] != null;
				
				// The group box is fitted to the last shown button plus 11 pixels. With three
				// colours its height is Color3RadioButton.Top + Color3RadioButton.Height + 11. A
				// count outside 1 to 5 leaves the height unchanged.
				switch (numberOfColors)
				{
					case 1:
						ColorGroupBox.Height = Color1RadioButton.Top + Color1RadioButton.Height + 11;
						break;
					case 2:
						ColorGroupBox.Height = Color2RadioButton.Top + Color2RadioButton.Height + 11;
						break;
					case 3:
						ColorGroupBox.Height = Color3RadioButton.Top + Color3RadioButton.Height + 11;
						break;
					case 4:
						ColorGroupBox.Height = Color4RadioButton.Top + Color4RadioButton.Height + 11;
						break;
					case 5:
						ColorGroupBox.Height = Color5RadioButton.Top + Color5RadioButton.Height + 11;
						break;
				}
				
				// The menu check mark is moved to the tileset just loaded.
				CheckTheTilesetsMenuItem(tilesetNumber);

				return tileset;
			}
		}
	}
}
