/*
 * Handles clicks from the Edit, File, Help and Tools menus of the main form, and each handler
 * picks its action by switching on the clicked item's Name. Edit commands that change the drawing
 * first record the cypher string, pinned layers, tucked corners and current cell position on four
 * parallel undo lists. They then replace or alter the canvas array and call
 * TheSelectedAreaHasBeenModified. Undo and Redo move those same four values between the undo and
 * redo lists in one fixed order, then redisplay the drawing from the restored cypher string and
 * move the current cell back. File commands reset, load or save drawings, while Help and Tools
 * open dialogs or help pages.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Pushes four values in the same order that Undo and Redo pop them, so the lists stay
		/// aligned entry for entry. The cell position is stored as "column-row" text: column 5, row
		/// 12 gives "5-12", which Undo and Redo later split on '-'.
		/// </summary>
		private void PushTheCurrentStateOntoTheUndoLists()
		{
			// Only this push's result is kept, and it becomes the Undo item's enabled state; the
			// other three pushes pass false and ignore their results.
			EditUndoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.UndoCypherStrings, EditUndoMenuItem.Enabled);
			Utility.Push(_pinnedLayers, ref StaticLists.UndoPinned, false);
			Utility.Push(_tuckedCorners, ref StaticLists.UndoTucked, false);
			Utility.Push(_canvas.CurrentArrayColumn.ToString() + "-" + _canvas.CurrentArrayRow.ToString(), ref StaticLists.UndoCellBorder, false);
		}


		private void EditMenuItems_Click(object sender, EventArgs e)
		{
			// The cast assumes every handler sender is a ToolStripMenuItem, and a name that
			// matches no case does nothing here.
			string activatedMenuItem = ((ToolStripMenuItem)sender).Name;

			switch (activatedMenuItem)
			{
				case "EditCopyImageMenuItem":
					// With a visible selection, only the selection bitmap goes to the clipboard;
					// otherwise the whole canvas panel is rendered into a bitmap of the panel's
					// size.
					if (_selectionBorder.IsVisible)
					{
						Clipboard.SetImage(_selectionBorder.Bitmap);
						break;
					}
					Bitmap canvasImage = new Bitmap(CanvasPanel.Width, CanvasPanel.Height);
					CanvasPanel.DrawToBitmap(canvasImage, CanvasPanel.ClientRectangle);
					Clipboard.SetImage(canvasImage);
					break;

				case "EditDeleteMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					// Delete uses the same fill routine as the active-tile fill, passing tile 0,
					// colour 0 and layer -1 in place of the active tile's values.
					_canvas.Array = FillTheSelectedArea(_selectionBorder.CellRectangle, 0, 0, -1);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditFillWithTheActiveTileMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					_canvas.Array = FillTheSelectedArea(_selectionBorder.CellRectangle, _activeTile.TileNumber, _activeTile.ColorNumber, _activeTile.Layer);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditFlipLeftAndRightMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					_canvas.Array = PerformALeftAndRightFlip(_selectionBorder);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditFlipTopAndBottomMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					_canvas.Array = PerformATopAndBottomFlip(_selectionBorder);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditMCDAllTilesMenuItem":
					// In both branches the clicked item keeps its Checked value and the other item
					// gets the opposite, so exactly one of the pair ends up checked.
					if (EditMCDAllTilesMenuItem.Checked)
					{
						EditMCDAllTilesMenuItem.Checked = true;
						EditMCDSelectedColorMenuItem.Checked = false;
					}
					else
					{
						EditMCDAllTilesMenuItem.Checked = false;
						EditMCDSelectedColorMenuItem.Checked = true;
					}
					break;

				case "EditMCDSelectedColorMenuItem":
					if (EditMCDSelectedColorMenuItem.Checked)
					{
						EditMCDAllTilesMenuItem.Checked = false;
						EditMCDSelectedColorMenuItem.Checked = true;
					}
					else
					{
						EditMCDAllTilesMenuItem.Checked = true;
						EditMCDSelectedColorMenuItem.Checked = false;
					}
					break;

				case "EditPinAllMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					// Unlike most edit commands, the pin and unpin commands do not assign a new
					// canvas array; PinALayer is called with true here and with false for Unpin
					// All.
					PinALayer(_selectionBorder, 0, 0, -1, true);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditRedoMenuItem":
					// Redo first saves the current state through the undo helper, which also
					// enables Undo, and then pops the four redo lists in the order they were
					// pushed.
					PushTheCurrentStateOntoTheUndoLists();
					_cypherString = Utility.Pop(ref StaticLists.RedoCypherStrings);
					_pinnedLayers = Utility.Pop(ref StaticLists.RedoPinned);
					_tuckedCorners = Utility.Pop(ref StaticLists.RedoTucked);
					// The save items are enabled when the restored cypher string is non-empty, but
					// they are not disabled when it is empty.
					if (_cypherString != "")
					{
						FileSaveMenuItem.Enabled = true;
						FileSaveAsMenuItem.Enabled = true;
						FileSaveAnimationAsMenuItem.Enabled = true;
					}
					string redoCellBorder = Utility.Pop(ref StaticLists.RedoCellBorder);
					// If the popped cell text is empty, the current cell stays where it is.
					if (redoCellBorder != "")
					{
						string[] redoCell = redoCellBorder.Trim().Split('-');
						_canvas.CurrentArrayColumn = Convert.ToInt32(redoCell[0]);
						_canvas.CurrentArrayRow = Convert.ToInt32(redoCell[1]);
						// The visible position is the array position minus the scroll offset, plus
						// one: array column 20 with the horizontal scroll bar at 15 gives visible
						// column 6.
						_canvas.CurrentVisibleColumn = _canvas.CurrentArrayColumn - HorizontalScrollBar.Value + 1;
						_canvas.CurrentVisibleRow = _canvas.CurrentArrayRow - VerticalScrollBar.Value + 1;
						InitializeTheDirectDrawValues();
					}
					DisplayTheCypherString(true);
					if (_selectionBorder.IsVisible)
					{
						DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
						CopyABitmapToSelectionPanel();
					}
					// Redo is disabled once its cypher list is empty, and after any redo the
					// drawing always counts as modified.
					if (StaticLists.RedoCypherStrings.Count <= 0)
					{
						EditRedoMenuItem.Enabled = false;
					}
					_flags.DrawingWasModified = true;
					UpdateTheTitleBar();
					break;

				case "EditRemoveDuplicateTilesMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					_canvas.Array = RemoveDuplicateTiles(_selectionBorder);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditRemoveGapsInLayersMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					_canvas.Array = RemoveGapsInLayers(_selectionBorder, _canvas.Array, false);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditReverseTheLayersMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					_canvas.Array = ReverseTheLayers(_selectionBorder);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditRotate90DegreesMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					_canvas.Array = PerformA90DegreeRotation(_selectionBorder);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;

				case "EditSelectAllMenuItem":
					// The cell border is erased here by redrawing it in the grid line colour, and
					// it is drawn again in the border colour once the new selection is set.
					DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CanvasGridLineColor);
					RemoveTheSelectionBorder();
					Rectangle usedArea = Utility.FindTheVisibleUsedArea(_canvas.Array, _canvas.NumberOfLayers, _canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, HorizontalScrollBar.Value, VerticalScrollBar.Value);
					// A Left of -1 is treated as meaning no used area was found, so the whole
					// board is selected, starting at cell (1,1).
					if (usedArea.Left == -1)
					{
						_selectionBorder.CellRectangle = new Rectangle(1, 1, _canvas.GameBoardInstance.NumberOfColumns, _canvas.GameBoardInstance.NumberOfRows);
					}
					else
					{
						_selectionBorder.CellRectangle = new Rectangle(usedArea.Left, usedArea.Top, usedArea.Width, usedArea.Height);
					}
					DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CellBorderColor);
					DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
					CopyABitmapToSelectionPanel();
					// Selection cells are 1-based, so one is subtracted before asking for the
					// cell's pixel position. Adding the canvas panel's offset places the selection
					// panel in form coordinates.
					_selectionBorder.StartingColumn = _selectionBorder.CellRectangle.Left;
					_selectionBorder.StartingRow = _selectionBorder.CellRectangle.Top;
					Point leftTopPixel = _canvas.GameBoardInstance.GetTheLeftTopPixelOfThisCell(_selectionBorder.StartingColumn - 1, _selectionBorder.StartingRow - 1, _canvas.CellWidthAndHeight, _canvas.CellWidthAndHeight);
					SelectionPanel.Left = leftTopPixel.X + CanvasPanel.Left;
					SelectionPanel.Top = leftTopPixel.Y + CanvasPanel.Top;
					SelectionPanel.Visible = true;
					_selectionBorder.IsBeingDrawn = false;
					_selectionBorder.IsVisible = true;
					ChangeTheEnabledState();
					break;

				case "EditUndoMenuItem":
					// Undo mirrors Redo, but it pushes straight onto the redo lists because the
					// helper writes to the undo lists. The Redo item's enabled state comes from
					// this push.
					EditRedoMenuItem.Enabled = Utility.Push(_cypherString, ref StaticLists.RedoCypherStrings, EditRedoMenuItem.Enabled);
					Utility.Push(_pinnedLayers, ref StaticLists.RedoPinned, false);
					Utility.Push(_tuckedCorners, ref StaticLists.RedoTucked, false);
					Utility.Push(_canvas.CurrentArrayColumn.ToString() + "-" + _canvas.CurrentArrayRow.ToString(), ref StaticLists.RedoCellBorder, false);
					_cypherString = Utility.Pop(ref StaticLists.UndoCypherStrings);
					_pinnedLayers = Utility.Pop(ref StaticLists.UndoPinned);
					_tuckedCorners = Utility.Pop(ref StaticLists.UndoTucked);
					if (_cypherString != "")
					{
						FileSaveMenuItem.Enabled = true;
						FileSaveAsMenuItem.Enabled = true;
						FileSaveAnimationAsMenuItem.Enabled = true;
					}
					string undoCellBorder = Utility.Pop(ref StaticLists.UndoCellBorder);
					if (undoCellBorder != "")
					{
						string[] undoCell = undoCellBorder.Trim().Split('-');
						_canvas.CurrentArrayColumn = Convert.ToInt32(undoCell[0]);
						_canvas.CurrentArrayRow = Convert.ToInt32(undoCell[1]);
						_canvas.CurrentVisibleColumn = _canvas.CurrentArrayColumn - HorizontalScrollBar.Value + 1;
						_canvas.CurrentVisibleRow = _canvas.CurrentArrayRow - VerticalScrollBar.Value + 1;
						InitializeTheDirectDrawValues();
					}
					DisplayTheCypherString(true);
					if (_selectionBorder.IsVisible)
					{
						DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
						CopyABitmapToSelectionPanel();
					}
					// When the undo list is empty, the drawing is treated as unmodified and Undo
					// is disabled; otherwise it stays marked as modified.
					if (StaticLists.UndoCypherStrings.Count <= 0)
					{
						EditUndoMenuItem.Enabled = false;
						_flags.DrawingWasModified = false;
					}
					else
					{
						_flags.DrawingWasModified = true;
					}
					UpdateTheTitleBar();
					break;

				case "EditUnpinAllMenuItem":
					PushTheCurrentStateOntoTheUndoLists();
					PinALayer(_selectionBorder, 0, 0, -1, false);
					TheSelectedAreaHasBeenModified(_selectionBorder);
					break;
			}
		}


		private void FileMenuItems_Click(object sender, EventArgs e)
		{
			String activatedMenuItem = ((ToolStripMenuItem)sender).Name;

			switch (activatedMenuItem)
			{
				case "FileExitMenuItem":
					Application.Exit();
					return;

				case "FileInsertMenuItem":
					LoadADrawing("", true);
					return;

				case "FileNewMenuItem":
					try
					{
						this.Cursor = Cursors.WaitCursor;
						RemoveTheSelectionBorder();
						// Cancelling the prompt leaves the switch, and the finally block still
						// restores the cursor; the selection border has already been removed by
						// then.
						if (_flags.DrawingWasModified && Utility.PromptTheUser() == DialogResult.Cancel)
						{
							break;
						}
						IniData.CurrentKmFilename = "";
						// Ropes and poles are cleared for New, Open and most-recently-used loads,
						// but not for Insert.
						IndividualRopesHandler.AllOfTheIndividualRopes = null;
						IndividualRopesHandler.AllOfThePoles = null;
						_knotAttributes.Comments = "";
						_knotAttributes.KnotNames = "";
						ToggleTheLayerInspector("OFF", true);
						DrawTheCellBorder(_canvas.CurrentVisibleColumn, _canvas.CurrentVisibleRow, _currentSettings.CanvasGridLineColor);
						InitializeTheDirectDrawValues();
						InitializeTheUndoAndRedoLists(false);
						_cypherString = "";
						DisplayTheCypherString(true);
						ScrollTheCanvas("top left corner", true);
						RestoreTheColorsAndOptions(true);
						DisplayTheCypherString(true);
						_flags.PinMessageHasBeenDisplayed = false;
						_flags.DrawingWasModified = false;
						UpdateTheTitleBar();
					}
					finally
					{
						this.Cursor = Cursors.Default;
					}
					break;

				case "FileOpenMenuItem":
					IndividualRopesHandler.AllOfTheIndividualRopes = null;
					IndividualRopesHandler.AllOfThePoles = null;
					LoadADrawing("", false);
					return;

				case "FileSaveMenuItem":
					SaveADrawing(IniData.CurrentKmFilename, "save");
					break;

				case "FileSaveAsMenuItem":
					SaveADrawing(IniData.CurrentKmFilename, "saveas");
					break;

				case "FileSaveAnimationAsMenuItem":
					// GetFileNameWithoutExtension also drops the folder, so "knots\square.km"
					// gives "square.kma".
					SaveADrawing(System.IO.Path.GetFileNameWithoutExtension(IniData.CurrentKmFilename) + ".kma", "saveas");
					break;

				case "FileSavePictureAsMenuItem":
				{
					Rectangle usedArea = Utility.FindTheVisibleUsedArea(_canvas.Array, _canvas.NumberOfLayers, _canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, HorizontalScrollBar.Value, VerticalScrollBar.Value);
					// This flag records whether a temporary selection was made over the used area,
					// so the finally block removes it on every exit, including both cancel paths.
					bool selectionBorderWasAdded = false;
					try
					{
						if (!_selectionBorder.IsVisible)
						{
							selectionBorderWasAdded = true;
							_selectionBorder.CellRectangle = new Rectangle(usedArea.Left, usedArea.Top, usedArea.Width, usedArea.Height);
							_selectionBorder.IsVisible = true;
							DrawTheSelectionBorder(_selectionBorder, _currentSettings.SelectionBorderColor);
						}
						// The width is the cells times the cell size, plus one pixel for each grid
						// line, and there is one more line than there are cells. For example, 10
						// columns of 24-pixel cells gives 240 + 11 = 251.
						_individualRopes.PictureWidth = _selectionBorder.CellRectangle.Width * _canvas.CellWidthAndHeight + (_selectionBorder.CellRectangle.Width + 1);
						_individualRopes.PictureHeight = _selectionBorder.CellRectangle.Height * _canvas.CellWidthAndHeight + (_selectionBorder.CellRectangle.Height + 1);
						using (PromptForPictureDimensionsForm dimensionsForm = new PromptForPictureDimensionsForm(_individualRopes.PictureWidth, _individualRopes.PictureHeight))
						{
							if (dimensionsForm.ShowDialog() != DialogResult.OK)
							{
								MessageBox.Show("Canceled.", "Save Picture As");
								break;
							}
							_individualRopes.PictureWidth = Convert.ToInt32(dimensionsForm.Width);
							_individualRopes.PictureHeight = Convert.ToInt32(dimensionsForm.Height);
						}
						string pictureFilename = FileHandler.GetAPictureFilename(IniData.CurrentKmFilename);
						// An empty filename from the picture dialog counts as a cancel, so nothing
						// is saved.
						if (pictureFilename == "")
						{
							MessageBox.Show("Canceled.", "Save Picture As");
							break;
						}
						SavePictureAs(pictureFilename, _individualRopes.PictureWidth, _individualRopes.PictureHeight);
					}
					finally
					{
						if (selectionBorderWasAdded)
						{
							RemoveTheSelectionBorder();
						}
					}
					break;
				}

				default:
					// clicked via most-recently-used list
					IndividualRopesHandler.AllOfTheIndividualRopes = null;
					IndividualRopesHandler.AllOfThePoles = null;
					string menuText = sender.ToString();
					// The first four characters of the item's text are removed, and the rest is
					// passed to LoadADrawing as the file to open.
					LoadADrawing(menuText.Substring(4, menuText.Length - 4), false);
					break;
			}
		}


		private void HelpMenuItems_Click(object sender, EventArgs e)
		{
			String activatedMenuItem = ((ToolStripMenuItem)sender).Name;

			switch (activatedMenuItem)
			{
				case "HelpAboutMenuItem":
					using (AboutForm aboutForm = new AboutForm())
					{
						aboutForm.ShowDialog();
					}
					return;

				case "HelpCheckForUpdatesMenuItem":
					using (CheckForUpdatesForm checkForUpdatesForm = new CheckForUpdatesForm())
					{
						checkForUpdatesForm.ShowDialog();
					}
					return;

				case "HelpHelpMenuItem":
					// While the Individual Ropes panel is showing, Help opens that panel's topic
					// instead of the general help.
					if (IndividualRopesPanel.Visible)
					{
						Utility.DisplayAWebsite("Individual Ropes");
						return;
					}
					Utility.DisplayAWebsite("Help");
					return;

				case "HelpKeyboardAndMouseMenuItem":
					Utility.DisplayAWebsite("Keyboard and Mouse Shortcuts");
					return;

				case "HelpKnotMakerWebsiteMenuItem":
					Utility.DisplayAWebsite("KnotMaker Website");
					return;
			}
		}


		private void ToolsMenuItems_Click(object sender, EventArgs e)
		{
			String activatedMenuItem = ((ToolStripMenuItem)sender).Name;

			switch (activatedMenuItem)
			{
				case "ToolsBuildATilesetMenuItem":
					using (BuildATilesetForm buildATilesetForm = new BuildATilesetForm())
					{
						buildATilesetForm.ShowDialog();
					}
					// After the tileset builder closes, all tileset config files are reloaded. The
					// current tileset's display name is read before the reload and passed to it.
					_infoForAllTilesets = LoadAllOfTheTilesetConfigFiles(_infoForAllTilesets[_currentSettings.TilesetNumber].DisplayName);
					break;

				case "ToolsIndividualRopesMenuItem":
					InitializeTheIndividualRopesPanel();
					return;

				case "ToolsKnotAttributesMenuItem":
					using (KnotAttributesForm knotAttributesForm = new KnotAttributesForm(_knotAttributes.KnotNames, _knotAttributes.Comments))
					{
						// The attributes are copied, and the drawing marked as modified, only when
						// the dialog returns OK and at least one of the two texts changed.
						if (knotAttributesForm.ShowDialog() == DialogResult.OK
							&& (_knotAttributes.KnotNames != knotAttributesForm.KnotNames || _knotAttributes.Comments != knotAttributesForm.Comments))
						{
							_knotAttributes.KnotNames = knotAttributesForm.KnotNames;
							_knotAttributes.Comments = knotAttributesForm.Comments;
							_flags.DrawingWasModified = true;
							UpdateTheTitleBar();
						}
					}
					return;

				case "ToolsOptionsMenuItem":
					using (OptionsForm optionsForm = new OptionsForm(_infoForAllTilesets[_currentSettings.TilesetNumber].TilesetFolder))
					{
						// ReceiveMessagesFromForms gets the options dialog's notifications while
						// the dialog is open, and the shortcuts are applied again only when it
						// returns OK.
						optionsForm.NotificationEventHandler += new EventHandler(ReceiveMessagesFromForms);
						if (optionsForm.ShowDialog() == DialogResult.OK)
						{
							ApplyTheShortcuts();
						}
					}
					break;

				case "ToolsViewInKnotTyer3DMenuItem":
					// The dialog rebuilds the ropes from the canvas, so the Individual Ropes panel's
					// ropes and poles are put back after it.
					var ropes = IndividualRopesHandler.AllOfTheIndividualRopes;
					var poles = IndividualRopesHandler.AllOfThePoles;
					// The dialog gets the live canvas array and the layer count from IniData
					// rather than from the canvas object.
					using (ViewInKnotTyer3DForm viewInKnotTyer3DForm = new ViewInKnotTyer3DForm { CanvasArray = _canvas.Array, NumberOfLayers = IniData.NumberOfLayers })
					{
						viewInKnotTyer3DForm.ShowDialog();
					}
					IndividualRopesHandler.AllOfTheIndividualRopes = ropes;
					IndividualRopesHandler.AllOfThePoles = poles;
					return;
			}
		}
	}
}
