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
		/// Rebuilds the nine most-recent-file slots. The current file always comes first, followed
		/// by the other stored names that still exist on disk, without duplicates and capped at
		/// nine. Unused slots are left as "".
		/// </summary>
		private void AddTheMruFilenamesToTheFileMenu()
		{
			int num1 = -1;
			string[] strArray1 = new string[9];
			string[] text1 = strArray1;
			for (int num2 = 0; num2 <= 8; num2 = checked(num2 + 1))
			{
				text1[num2] = "";
			}
			
			if (IniData.CurrentKmFilename != "")
			{
				num1 = checked(num1 + 1);
				text1[num1] = IniData.CurrentKmFilename;
			}
			
			for (int num3 = 0; num3 <= 8; num3 = checked(num3 + 1))
			{
				// A file that has been deleted or moved since it was stored is dropped here, and
				// the entries after it move up.
				if (File.Exists(IniData.MruFilenames[num3]) && IniData.MruFilenames[num3] != "" && IniData.MruFilenames[num3] != IniData.CurrentKmFilename)
				{
					num1 = checked(num1 + 1);
					// num1 can go past 8 when there are more candidates than slots. The extra
					// names are simply discarded.
					if (num1 <= 8)
					{
						text1[num1] = IniData.MruFilenames[num3];
					}
				}
			}
			
			IniData.MruFilenames = text1;
			
			// The separator is only ever shown here, never hidden. An empty list leaves it as it
			// was.
			if (IniData.MruFilenames[0] != "")
			{
				FileSeparator1MenuItem.Visible = true;
			}
			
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
		/// Starts or resumes the rope animation timer. When the animation starts from the
		/// beginning, the selected area is cleared first. NextRopeIndex is set to -1 so that the
		/// first tick moves to rope 0.
		/// </summary>
		private void AnimateTheIndividualRopes(Button startButton)
		{
			int num1;
			int num2;
			int num3;

			if (AnimationFromTheBeginningCheckBox.Checked)
			{
				_canvas.Array = FillTheSelectedArea(_selectionBorder.CellRectangle, (num3 = 0), (num2 = 0), (num1 = -1));
				
				if (ShowAllPolesCheckBox.Checked)
				{
					AddThePoleTiles();
				}
				
				_individualRopes.NextRopeIndex = -1;
				_individualRopes.AnimationIsRunning = true;
				
				// Each panel has its own speed bar, and the button's name decides which one sets
				// the interval. A resume keeps the interval that was set before.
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
		/// Applies either the selected colour or the given pinned state to every visible rope, then
		/// redraws those ropes. Nothing happens, including no undo step, when there are no ropes
		/// and no poles.
		/// </summary>
		private void ChangeEntireRopes(bool changeColors, bool isPinned)
		{
			if (_individualRopes.VisibleRopes.Count > 0 || IndividualRopesHandler.AllOfThePoles.Count > 0)
			{
				// The undo state is pushed before anything is modified, so a single Undo restores
				// all the ropes together.
				EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
				
				Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
				Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
				Utility.Push(_canvas.CurrentArrayColumn + "-" + _canvas.CurrentArrayRow, ref StaticLists.UndoCellBorder, false);
				
				bool flag2;
				List<IndividualRopeData> list1;
				int num5;
				int num6;
				int num7;
				int num8;
				bool flag1;

				int loopUpperBound1 = checked(_individualRopes.VisibleRopes.Count - 1);
				int num1 = 0;
				while (num1 <= loopUpperBound1)
				{
					list1 = IndividualRopesHandler.AllOfTheIndividualRopes[_individualRopes.VisibleRopes[num1]];
					int loopUpperBound2 = checked(list1.Count - 1);
					for (int num9 = 0; num9 <= loopUpperBound2; num9 = checked(num9 + 1))
					{
						if (changeColors)
						{
							 // The colour number is the combo index minus one, so index 0 gives
							 // -1.
							 list1[num9].ColorNumber = checked(IndividualRopesColorsComboBox.SelectedIndex - 1);
						}
						else
						{
							 list1[num9].IsPinned = isPinned;
						}
					}

					_canvas.Array = IndividualRopesHandler.AddARope(_canvas.Array, _individualRopes.VisibleRopes[num1], flag1 = true, (num6 = -1));
					num1 = checked(num1 + 1);
				}

				// Poles only carry a pinned state, so they are updated only when pinning changes
				// and only while they are shown.
				if (!changeColors && ShowAllPolesCheckBox.Checked && IndividualRopesHandler.AllOfThePoles.Count > 0)
				{
					int loopUpperBound3 = checked(IndividualRopesHandler.AllOfThePoles.Count - 1);
					for (int num10 = 0; num10 <= loopUpperBound3; num10 = checked(num10 + 1))
					{
						num5 = IndividualRopesHandler.AllOfThePoles[num10].Column;
						num8 = IndividualRopesHandler.AllOfThePoles[num10].Row;
						num7 = IndividualRopesHandler.AllOfThePoles[num10].Layer;
						
						IndividualRopesHandler.AllOfThePoles[num10].IsPinned = isPinned;
						_canvas.Array[num5, num8].IsPinned[num7] = isPinned;
					}
				}
				
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, flag1 = false, (flag2 = false));
				_individualRopes.CanvasWasModified = true;
			}
		}
		/// <summary>
		/// Sets the canvas limits and the menu tick for a known size and returns the stored size.
		/// An unrecognised string unchecks every size and leaves the limits unchanged, but is still
		/// stored.
		/// </summary>
		private string ChangeTheCanvasSize(string canvasSize)
		{
			if (_flags.ShowDebugMessages)
			{
				// The debug indentation grows by two spaces here and shrinks by two on exit, so
				// nested calls line up in the debug output.
				_debugIndentation += "  ";
			}
			
			RemoveTheSelectionBorder();
			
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
			
			// While the form is still loading, no canvas exists yet, so only the title bar is
			// updated.
			if (_flags.StillLoadingTheForm)
			{
				UpdateTheTitleBar();
			}
			else
			{
				bool flag1;
				CreateANewCanvas(flag1 = false);
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
			}
			
			if (_flags.ShowDebugMessages && _debugIndentation.Length >= 2)
			{
				_debugIndentation = new string(' ', checked(_debugIndentation.Length - 2));
			}
			
			return _currentSettings.CanvasSize;
		}
		/// <summary>
		/// Restores the panels and menus that were hidden for the animation. It also puts back the
		/// cypher, pinned and tucked strings that were saved before the animation changed the
		/// canvas.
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
			_cypherString = IndividualRopesHandler.OriginalCypherString;
			_pinnedLayers = IndividualRopesHandler.OriginalPinnedLayers;
			_tuckedCorners = IndividualRopesHandler.OriginalTuckedCorners;
			_individualRopes.PictureFilename = "";
			
			bool flag1;
			DisplayTheCypherString(flag1 = true);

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
			Application.DoEvents();
			DrawTheToolboxIcons();
		}
		/// <summary>
		/// A new canvas is built before the originals are put back. With undoChanges false, the
		/// edits made in the panel are kept in the current strings.
		/// </summary>
		private void CloseTheIndividualRopesPanel(bool undoChanges)
		{
			Timer.Stop();

			ToolboxPanel.Visible = true;
			IndividualRopesPanel.Visible = false;
			
			bool flag1;
			CreateANewCanvas(flag1 = false);
			
			bool flag2;
			DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, flag1 = false, flag2 = true);

			if (undoChanges)
			{
				_cypherString = IndividualRopesHandler.OriginalCypherString;
				_pinnedLayers = IndividualRopesHandler.OriginalPinnedLayers;
				_tuckedCorners = IndividualRopesHandler.OriginalTuckedCorners;
				
				// The save items are enabled only when there is something to save.
				if (_cypherString != "")
				{
					FileSaveMenuItem.Enabled = true;
					FileSaveAsMenuItem.Enabled = true;
					FileSaveAnimationAsMenuItem.Enabled = true;
				}
				
				bool flag3;
				DisplayTheCypherString(flag3 = true);
			}

			ChangeTheEnabledState();
			Application.DoEvents();
			DrawTheToolboxIcons();
		}
		/// <summary>
		/// Places a tile by dragging across a cell. Each cell is split into a 3x3 grid of zones
		/// numbered 1 to 9, row by row from the top left. The zone where the drag enters and the
		/// zone where it leaves together pick the tile.
		/// </summary>
		private void DirectDraw(int arrayColumn, int arrayRow, int mouseX, int mouseY, int zone)
		{
			// The column limit is read from the number before the "x" in a size such as "50x50".
			// The same value is used for the row check, which assumes the canvas is square.
			int num1 = System.Convert.ToInt32(_currentSettings.CanvasSize.Substring(0, _currentSettings.CanvasSize.IndexOf("x")));
			if (arrayColumn > num1 || arrayRow > num1)
			{
				return;
			}

			if (LayersPanelOverwriteRadioButton.Checked && _canvas.Array[arrayColumn, arrayRow].IsPinned[_activeTile.Layer])
			{
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
				DrawTheLayers(arrayColumn, arrayRow);
				return;
			}

			if (_canvas.CurrentVisibleColumn != _canvas.PreviousColumn || _canvas.CurrentVisibleRow != _canvas.PreviousRow || _activeTile.PanelControl == LayerInspectorPanel)
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
				return;
			}
			
			System.Drawing.Point point1 = checked(_canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(arrayColumn - _canvas.FirstVisibleColumn, arrayRow - _canvas.FirstVisibleRow, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight));
			
			// The zone size is rounded up by one pixel. For a 30 pixel cell, num2 is 11 and num4
			// is 22, so zones span 0-10, 11-21 and 22 onward.
			int num2 = checked(_canvas.CellWidthAndHeight / 3 + 1);
			int num4 = checked(num2 * 2);

			Point point2 = new Point(0, 0);
			point2.X = checked(mouseX - point1.X);
			point2.Y = checked(mouseY - point1.Y);

			int num3;
			// A positive zone from the caller overrides the one worked out from the mouse
			// position.
			if (zone > 0)
			{
				num3 = zone;
			}
			else
			{
				if (point2.Y < num2)
				{
					if (point2.X < num2)
					{
						num3 = 1;
					}
					else if (point2.X < num4)
					{
						num3 = 2;
					}
					else
					{
						num3 = 3;
					}
				}
				else if (point2.Y < num4)
				{
					if (point2.X < num2)
					{
						num3 = 4;
					}
					else if (point2.X < num4)
					{
						num3 = 5;
					}
					else
					{
						num3 = 6;
					}
				}
				else
				{
					if (point2.X < num2)
					{
						num3 = 7;
					}
					else if (point2.X < num4)
					{
						num3 = 8;
					}
					else
					{
						num3 = 9;
					}
				}
			}
			
			// Moving into a different cell throws away the remembered entry zone, so the pair
			// always comes from a single cell.
			if (_canvas.DirectDrawFirstZone > 0)
			{
				if (_canvas.DirectDrawCell.X != arrayColumn || _canvas.DirectDrawCell.Y != arrayRow)
				{
					_canvas.DirectDrawFirstZone = -1;
				}
			}
			
			// This is the first zone touched in this cell. It is only remembered, and nothing is
			// placed until a second zone is reached.
			if (_canvas.DirectDrawFirstZone == -1)
			{
				_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow, 1, 1);
				_canvas.DirectDrawFirstZone = num3;

				bool flag;
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, flag = false, (flag = false));
				return;
			}
			
			int num6 = num3;

			string text1;
			// The pair is written with the smaller zone first, so a drag in either direction gives
			// the same key. For example, zones 8 and 2 both give "28".
			if (_canvas.DirectDrawFirstZone < num6)
			{
				text1 = _canvas.DirectDrawFirstZone.ToString() + num6.ToString();
			}
			else
			{
				text1 = num6.ToString() + _canvas.DirectDrawFirstZone.ToString();
			}

			int num5;
			// The key's position in StaticLists.DirectDraw is the tile number. A parse failure, a
			// missing key (-1) or index 0 all mean there is no tile for this pair.
			try
			{
				num5 = StaticLists.DirectDraw.IndexOf(System.Convert.ToInt32(text1));
			}
			catch
			{
				num5 = 0;
			}
			
			if (num5 <= 0)
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
				return;
			}
			
			// The zone where the drag left decides the next cell, which is the neighbour in that
			// direction. The next cell's entry zone is the mirror of the exit zone (10 minus
			// zone), so leaving through zone 3 enters the next cell at zone 7. The centre zone 5
			// has no neighbour and resets the drag.
			switch (num6)
			{
				case 1:
					_canvas.DirectDrawCell = checked(new Rectangle(arrayColumn - 1, arrayRow - 1, 1, 1));
					_canvas.DirectDrawFirstZone = 9;
					break;
				case 2:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow - 1, 1, 1);
					_canvas.DirectDrawFirstZone = 8;
					break;
				case 3:
					_canvas.DirectDrawCell = checked(new Rectangle(arrayColumn + 1, arrayRow - 1, 1, 1));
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
					_canvas.DirectDrawCell = checked(new Rectangle(arrayColumn - 1, arrayRow + 1, 1, 1));
					_canvas.DirectDrawFirstZone = 3;
					break;
				case 8:
					_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow + 1, 1, 1);
					_canvas.DirectDrawFirstZone = 2;
					break;
				case 9:
					_canvas.DirectDrawCell = checked(new Rectangle(arrayColumn + 1, arrayRow + 1, 1, 1));
					_canvas.DirectDrawFirstZone = 1;
					break;
				default:
					InitializeTheDirectDrawValues();
					break;
			}

			bool flag2;
			// The next cell must lie within 1..Maximum on both axes. If it does not, the tile is
			// still placed, but the drag state is reset afterwards.
			if (_canvas.DirectDrawCell.Left > 0 && _canvas.DirectDrawCell.Left < _canvas.MaximumNumberOfColumns + 1 && _canvas.DirectDrawCell.Top > 0 && _canvas.DirectDrawCell.Top < _canvas.MaximumNumberOfRows + 1)
			{
				_canvas.CurrentArrayColumn = _canvas.DirectDrawCell.Left;
				_canvas.CurrentArrayRow = _canvas.DirectDrawCell.Top;
				
				_canvas.CurrentVisibleColumn = checked(_canvas.DirectDrawCell.Left - HorizontalScrollBar.Value + 1);
				_canvas.CurrentVisibleRow = checked(_canvas.DirectDrawCell.Top - VerticalScrollBar.Value + 1);
				
				// If the next cell falls outside the visible area, the canvas is scrolled one step
				// toward it and the cursor is clamped to the edge.
				if (_canvas.CurrentVisibleColumn < 1)
				{
					_canvas.CurrentVisibleColumn = 1;
					ScrollTheCanvas("left", flag2 = false);
				}
				
				if (_canvas.CurrentVisibleColumn > _canvas.GameBoardInstance.NumberOfColumns)
				{
					_canvas.CurrentVisibleColumn = _canvas.GameBoardInstance.NumberOfColumns;
					ScrollTheCanvas("right", flag2 = false);
				}
				if (_canvas.CurrentVisibleRow < 1)
				{
					_canvas.CurrentVisibleRow = 1;
					ScrollTheCanvas("up", flag2 = false);
				}
				
				if (_canvas.CurrentVisibleRow > _canvas.GameBoardInstance.NumberOfRows)
				{
					_canvas.CurrentVisibleRow = _canvas.GameBoardInstance.NumberOfRows;
					ScrollTheCanvas("down", flag2 = false);
				}

				flag2 = false;
			}
			else
			{
				flag2 = true;
			}

			PlaceATileOntoTheCanvas(num5, arrayColumn, arrayRow, _activeTile.Layer);
			
			if (flag2)
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
			}
		}
		/// <summary>
		/// Draws the rectangle both on the screen and into the displayed bitmap, so it survives the
		/// next repaint from that bitmap.
		/// </summary>
		private void DrawARectangle(Color penColor, Rectangle rectangle, int numberOfPixels)
		{
			using (Pen pen1 = new Pen(penColor, (float)numberOfPixels))
			{
				using (Graphics graphics1 = CanvasPanel.CreateGraphics())
				{
					graphics1.DrawRectangle(pen1, rectangle);
				}

				using (Graphics graphics2 = System.Drawing.Graphics.FromImage(_canvas.DisplayedBitmap))
				{
					graphics2.DrawRectangle(pen1, rectangle);
				}
			}
		}
		/// <summary>
		/// Bends a rope that is already in a cell, or starts one in an empty cell, using the same
		/// 3x3 zone grid as DirectDraw.
		/// </summary>
		private void DrawByBendingTheRope(int arrayColumn, int arrayRow, int mouseX, int mouseY, bool displayAStraightRope)
		{
			_flags.AllowABlackCircle = true;

			System.Drawing.Point point1 = checked(_canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(arrayColumn - _canvas.FirstVisibleColumn, arrayRow - _canvas.FirstVisibleRow, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight));

			int num1 = checked(_canvas.CellWidthAndHeight / 3 + 1);
			int num2 = checked(num1 * 2);

			Point point2 = new Point(0, 0);
			point2.X = checked(mouseX - point1.X);
			point2.Y = checked(mouseY - point1.Y);

			int num3;
			if (point2.Y < num1)
			{
				if (point2.X < num1)
				{
					num3 = 1;
				}
				else if (point2.X < num2)
				{
					num3 = 2;
				}
				else
				{
					num3 = 3;
				}
			}
			else if (point2.Y < num2)
			{
				if (point2.X < num1)
				{
					num3 = 4;
				}
				else if (point2.X < num2)
				{
					num3 = 5;
				}
				else
				{
					num3 = 6;
				}
			}
			else
			{
				if (point2.X < num1)
				{
					num3 = 7;
				}
				else if (point2.X < num2)
				{
					num3 = 8;
				}
				else
				{
					num3 = 9;
				}
			}
			
			int num4 = _canvas.Array[arrayColumn, arrayRow].TileNumber[_activeTile.Layer];
			
			// An empty cell accepts any zone except the centre. A tile that is already there
			// accepts only fields 1 and 3 of its DrawByBendingTheRope entry.
			string text1;
			if (num4 == 0)
			{
				text1 = ",1,2,3,4,6,7,8,9,";
			}
			else
			{
				string[] strArray1 = StaticLists.DrawByBendingTheRope[num4].Split(new char[]{','});
				text1 = "," + strArray1[1] + "," + strArray1[3] + ",";
			}
			
			// If a direct draw is in progress, the cell has changed, or the layer inspector is
			// active, zone 999 is used. No entry list contains it, so the bend is rejected and the
			// view is redrawn.
			if (_canvas.DirectDrawFirstZone > -1 || _canvas.CurrentVisibleColumn != _canvas.PreviousColumn || _canvas.CurrentVisibleRow != _canvas.PreviousRow || _activeTile.PanelControl == LayerInspectorPanel)
			{
				num3 = 999;
			}
			
			if (!text1.Contains("," + num3.ToString() + ","))
			{
				InitializeTheDirectDrawValues();
			
				_canvas.DisplayedBitmap = (Bitmap)_canvas.ScreenshotBitmap.Clone();
				CanvasPanel.Refresh();
				DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

				DrawTheLayers(arrayColumn, arrayRow);
			}
			else
			{
				_canvas.DirectDrawCell = new Rectangle(arrayColumn, arrayRow, 1, 1);
				_canvas.DirectDrawFirstZone = num3;
				
				// In an empty cell the zone alone picks the starting tile. A parse failure or a
				// non-positive value places nothing.
				if (text1 == ",1,2,3,4,6,7,8,9,")
				{
					int num5;
					try
					{
						num5 = System.Convert.ToInt32(StaticLists.DrawByBendingTheRope[num3].Split(new char[]{','})[1]);
					}
					catch
					{
						num5 = 0;
					}
					
					if (num5 <= 0)
					{
						DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);

						DrawTheLayers(arrayColumn, arrayRow);
						return;
					}
				
					PlaceATileOntoTheCanvas(num5, arrayColumn, arrayRow, _activeTile.Layer);
					
					return;
				}

				bool flag2;
				bool flag3;
				DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, flag2 = false, flag3 = false);
			}
		}
		/// <summary>
		/// Empties all the undo and redo stacks. keepTheCypherString keeps the current design but
		/// discards its history, while false also clears the design and disables saving.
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
		/// Loads a tileset and shapes the colour controls to fit it. Colour name 0 is always used,
		/// and names 1 to 4 are shown only when they are not null.
		/// </summary>
		private List<TileData> LoadATileset(int tilesetNumber)
		{
			{
				string text1;

				// All the config files are reloaded each time a tileset is chosen.
				_infoForAllTilesets = LoadAllOfTheTilesetConfigFiles(text1 = "");

				List<TileData> list1 = TilesetHandler.LoadATileset(tilesetNumber, _infoForAllTilesets);
				
				string[] strArray2 = _infoForAllTilesets[tilesetNumber].ColorNames;
				
				int num1 = _infoForAllTilesets[tilesetNumber].NumberOfColors;

				AnimationColorComboBox.Items.Clear();
				AnimationColorComboBox.Items.Add("All");
				AnimationColorComboBox.Items.Add(strArray2[0]);
				
				if (strArray2[1] != null)
				{
					AnimationColorComboBox.Items.Add(strArray2[1]);
				}
					
				if (strArray2[2] != null)
				{
					AnimationColorComboBox.Items.Add(strArray2[2]);
				}
					
				if (strArray2[3] != null)
				{
					AnimationColorComboBox.Items.Add(strArray2[3]);
				}
					
				if (strArray2[4] != null)
				{
					AnimationColorComboBox.Items.Add(strArray2[4]);
				}
					
				AnimationColorComboBox.SelectedIndex = 0;
				
				IndividualRopesAnimationColorComboBox.Items.Clear();
				IndividualRopesAnimationColorComboBox.Items.Add("All");
				IndividualRopesAnimationColorComboBox.Items.Add(strArray2[0]);
				
				if (strArray2[1] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(strArray2[1]);
				}
					
				if (strArray2[2] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(strArray2[2]);
				}
					
				if (strArray2[3] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(strArray2[3]);
				}
					
				if (strArray2[4] != null)
				{
					IndividualRopesAnimationColorComboBox.Items.Add(strArray2[4]);
				}
					
				IndividualRopesAnimationColorComboBox.SelectedIndex = 0;
				
				Color1RadioButton.Text = strArray2[0];
				Color2RadioButton.Text = strArray2[1];
				Color3RadioButton.Text = strArray2[2];
				Color4RadioButton.Text = strArray2[3];
				Color5RadioButton.Text = strArray2[4];
				
				Color1RadioButton.Visible = strArray2[0] != null;
				Color2RadioButton.Visible = strArray2[1] != null;
				Color3RadioButton.Visible = strArray2[2] != null;
				Color4RadioButton.Visible = strArray2[3] != null;
				Color5RadioButton.Visible = strArray2[4] != null;
				
				// The group box ends 11 pixels below the last colour button in use. A colour count
				// outside 1 to 5 leaves the height unchanged.
				switch (num1)
				{
					case 1:
						ColorGroupBox.Height = checked(Color1RadioButton.Top + Color1RadioButton.Height + 11);
						break;
					case 2:
						ColorGroupBox.Height = checked(Color2RadioButton.Top + Color2RadioButton.Height + 11);
						break;
					case 3:
						ColorGroupBox.Height = checked(Color3RadioButton.Top + Color3RadioButton.Height + 11);
						break;
					case 4:
						ColorGroupBox.Height = checked(Color4RadioButton.Top + Color4RadioButton.Height + 11);
						break;
					case 5:
						ColorGroupBox.Height = checked(Color5RadioButton.Top + Color5RadioButton.Height + 11);
						break;
				}
				
				CheckTheTilesetsMenuItem(tilesetNumber);

				return list1;
			}
		}
	}
}
