/*
 * Keeps the form's canvas, menus and panels in step with the drawing state. Pole tiles and visible
 * ropes are written into `_canvas.Array`. Shortcut strings from `StaticLists` are parsed into
 * button captions and menu `ShortcutKeys`. Enabled flags are switched for three modes: selection
 * shown, Individual Ropes panel shown, or plain drawing. The cell-editing methods read from
 * `_canvas.Array` and return a deep copy, leaving assignment to the caller. Screen cell positions
 * are 1-based and become array indices by adding the scroll bar value and subtracting one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Writes every pole in `IndividualRopesHandler.AllOfThePoles` into `_canvas.Array` at its
		/// column, row and layer. The write is either the pole's tile and pin flag or, when the
		/// show-poles box is unchecked, zeros that clear that layer.
		/// </summary>
		public void AddThePoleTiles()
		{
			int column;
			int row;
			int layer;
			int tile;
			bool isPinned;

			if (IndividualRopesHandler.AllOfThePoles.Count > 0)
			{
				for (int index = 0; index <= IndividualRopesHandler.AllOfThePoles.Count - 1; index++)
				{
					tile = IndividualRopesHandler.AllOfThePoles[index].TileNumber;
					column = IndividualRopesHandler.AllOfThePoles[index].Column;
					row = IndividualRopesHandler.AllOfThePoles[index].Row;
					layer = IndividualRopesHandler.AllOfThePoles[index].Layer;
					isPinned = IndividualRopesHandler.AllOfThePoles[index].IsPinned;

					// When poles are hidden, tile 0 and unpinned are written to the pole's layer,
					// which erases whatever was in that layer of the cell.
					if (!ShowAllPolesCheckBox.Checked)
					{
						// Make them invisible.
						tile = 0;
						isPinned = false;
					}
					else // Pole animation is visible.
					{
						// Only the visible case touches IsEmpty; the hidden case leaves the cell's
						// IsEmpty flag as it was.
						_canvas.Array[column, row].IsEmpty = false;
					}

					_canvas.Array[column, row].TileNumber[layer] = tile;
					_canvas.Array[column, row].IsPinned[layer] = isPinned;
				}
			}
		}

		/// <summary>
		/// Each list entry has the form "keys=destination", split at the first '='. The first loop
		/// updates the captions of the Direct Draw buttons. The second loop builds a Keys value for
		/// each menu item. Any exception while handling one entry is caught, that entry is reported
		/// in a message box, and the loop goes on with the next entry.
		/// </summary>
		private void ApplyTheShortcuts()
		{
			// Apply the drawing shortcut keys that are shown on the Direct Draw drawing tool buttons.
			int indexOfEqualSign;
			string shortcutDestination;
			string letterAsString;

			// The converter turns key names such as "S", "Up", "Space" or "D5" into Keys values.
			// Only the menu loop uses it.
			KeysConverter keysConverter = new KeysConverter();

			for (int shortcutLine = 0; shortcutLine <= StaticLists.KeyboardAndMouse.Count - 1; shortcutLine++)
			{
				try
				{
					// With no '=' in the entry, IndexOf gives -1. The destination then becomes the
					// whole entry, and Substring(0, -1) on the next line throws, so the catch
					// reports the entry.
					indexOfEqualSign = StaticLists.KeyboardAndMouse[shortcutLine].IndexOf("=");
					shortcutDestination = StaticLists.KeyboardAndMouse[shortcutLine].Substring(indexOfEqualSign + 1, StaticLists.KeyboardAndMouse[shortcutLine].Length - indexOfEqualSign - 1);
					letterAsString = StaticLists.KeyboardAndMouse[shortcutLine].Substring(0, indexOfEqualSign);

					// Entries for other destinations are skipped here; only the nine Direct Draw
					// directions are matched exactly below, and an unmatched direction name is
					// ignored.
					if (shortcutDestination.StartsWith("Draw By Selecting endpoints"))
					{
						switch (shortcutDestination)
						{
							case "Draw By Selecting endpoints Center":
								// The caption is the last character of the key text, so "Ctrl+Q"
								// shows "Q". An empty key text (an entry starting with '=') makes
								// Substring(-1) throw, and the catch reports it.
								DirectDrawCenterButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints E":
								DirectDrawEButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints N":
								DirectDrawNButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints NE":
								DirectDrawNEButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints NW":
								DirectDrawNWButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints S":
								DirectDrawSButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints SE":
								DirectDrawSEButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints SW":
								DirectDrawSWButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
							case "Draw By Selecting endpoints W":
								DirectDrawWButton.Text = letterAsString.Substring(letterAsString.Length - 1);
								break;
						}
					}
				}
				catch
				{
					MessageBox.Show("This shortcut is invalid:\n\n" + StaticLists.KeyboardAndMouse[shortcutLine], "KnotMaker");
				}
			}

			// Each menu entry is parsed into modifier flags plus one key name. Example:
			// "Ctrl+Shift+S=File/Save As" strips to "S" with control and shift set, and yields
			// Keys.S | Keys.Control | Keys.Shift for the Save As item.
			for (int line = 0; line <= StaticLists.MenuShortcuts.Count - 1; line++)
			{
				try
				{
					// The flags are declared inside the loop so each entry starts with no
					// modifiers; one entry's Ctrl cannot carry over to the next.
					bool altIsPressed = false;
					bool controlIsPressed = false;
					bool shiftIsPressed = false;

					indexOfEqualSign = StaticLists.MenuShortcuts[line].IndexOf("=");
					shortcutDestination = StaticLists.MenuShortcuts[line].Substring(indexOfEqualSign + 1, StaticLists.MenuShortcuts[line].Length - indexOfEqualSign - 1);
					letterAsString = StaticLists.MenuShortcuts[line].Substring(0, indexOfEqualSign);

					// Replace removes every occurrence of the prefix, and the checks run in a
					// fixed order. "Shift+Ctrl+X" and "Ctrl+Shift+X" therefore both end as "X"
					// with both flags set.
					if (letterAsString.Contains("Alt+"))
					{
						letterAsString = letterAsString.Replace("Alt+", "");
						altIsPressed = true;
					}

					if (letterAsString.Contains("Ctrl+"))
					{
						letterAsString = letterAsString.Replace("Ctrl+", "");
						controlIsPressed = true;
					}

					if (letterAsString.Contains("Shift+"))
					{
						letterAsString = letterAsString.Replace("Shift+", "");
						shiftIsPressed = true;
					}

					// An empty key after stripping becomes "None". An entry such as "=File/Exit"
					// then converts to Keys.None and clears that item's shortcut.
					if (letterAsString == "")
					{
						// No modifier keys and no letter key, so set this variable
						// to None, which is acceptable.
						letterAsString = "None";
					}
					else if (letterAsString.Contains("Arrow"))
					{
						// Arrow keys are written like "UpArrow" in the list but named "Up",
						// "Down", "Left" and "Right" in the Keys enumeration, so the suffix is
						// dropped.
						letterAsString = letterAsString.Replace("Arrow", "");
					}
					else if (letterAsString == "Spacebar")
					{
						// The Keys enumeration names the space bar "Space", not "Spacebar".
						letterAsString = "Space";
					}
					else if (letterAsString == "0" || letterAsString == "1" || letterAsString == "2" || letterAsString == "3" || letterAsString == "4" || letterAsString == "5" || letterAsString == "6" || letterAsString == "7" || letterAsString == "8" || letterAsString == "9")
					{
						// Top-row digit keys are named D0 to D9 in the Keys enumeration. "7"
						// becomes "D7" before conversion.
						letterAsString = "D" + letterAsString;
					}

					// This is a method of converting from text into Keys, an enumeration: "var keysConverter = new KeysConverter();".

					Keys shortcut = (Keys)keysConverter.ConvertFromString(letterAsString);

					// Keys is a flags enumeration, so each modifier is ORed onto the key; the
					// order of these three steps does not matter.
					if (altIsPressed)
					{
						shortcut = shortcut | Keys.Alt;
					}

					if (controlIsPressed)
					{
						shortcut = shortcut | Keys.Control;
					}

					if (shiftIsPressed)
					{
						shortcut = shortcut | Keys.Shift;
					}

					// The key text is converted before the destination is matched. A bad key name
					// therefore throws and is reported even when the destination matches no case.
					// A valid key with an unknown destination is silently ignored.
					switch (shortcutDestination)
					{
						case "Edit/Copy Image":
							EditCopyImageMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Redo":
							EditRedoMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Select All":
							EditSelectAllMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Delete":
							EditDeleteMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Fill with the Active Tile":
							EditFillWithTheActiveTileMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Flip Left and Right":
							EditFlipLeftAndRightMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Flip Top and Bottom":
							EditFlipTopAndBottomMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Pin All Tiles":
							EditPinAllMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Remove Duplicate Tiles":
							EditRemoveDuplicateTilesMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Remove Gaps in Layers":
							EditRemoveGapsInLayersMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Reverse the Layers":
							EditReverseTheLayersMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Rotate 90 Degrees":
							EditRotate90DegreesMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Selected Cells/Unpin All Tiles":
							EditUnpinAllMenuItem.ShortcutKeys = shortcut;
							break;
						case "Edit/Undo":
							EditUndoMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/Exit":
							FileExitMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/Insert":
							FileInsertMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/New":
							FileNewMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/Open":
							FileOpenMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/Save":
							FileSaveMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/Save As":
							FileSaveAsMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/Save Picture As":
							FileSavePictureAsMenuItem.ShortcutKeys = shortcut;
							break;
						case "File/Save Animation As":
							FileSaveAnimationAsMenuItem.ShortcutKeys = shortcut;
							break;
						case "Help/About":
							HelpAboutMenuItem.ShortcutKeys = shortcut;
							break;
						case "Help/Check for Updates":
							HelpCheckForUpdatesMenuItem.ShortcutKeys = shortcut;
							break;
						case "Help/Help":
							HelpHelpMenuItem.ShortcutKeys = shortcut;
							break;
						case "Help/Keyboard and Mouse Shortcuts":
							HelpKeyboardAndMouseMenuItem.ShortcutKeys = shortcut;
							break;
						case "Help/KnotMaker Website":
							HelpKnotMakerWebsiteMenuItem.ShortcutKeys = shortcut;
							break;
						case "Tools/Build a Tileset":
							ToolsBuildATilesetMenuItem.ShortcutKeys = shortcut;
							break;
						case "Tools/Individual Ropes":
							ToolsIndividualRopesMenuItem.ShortcutKeys = shortcut;
							break;
						case "Tools/Knot Attributes":
							ToolsKnotAttributesMenuItem.ShortcutKeys = shortcut;
							break;
						case "Tools/Options":
							ToolsOptionsMenuItem.ShortcutKeys = shortcut;
							break;
						case "Tools/View in KnotTyer3D":
							ToolsViewInKnotTyer3DMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Cell Size/Large":
							ViewLargeCellSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Cell Size/Larger":
							ViewLargerCellSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Cell Size/Largest":
							ViewLargestCellSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Cell Size/Medium":
							ViewMediumCellSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Cell Size/Small":
							ViewSmallCellSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Cell Size/Smaller":
							ViewSmallerCellSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Cell Size/Smallest":
							ViewSmallestCellSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Canvas Size/25x25":
							View25x25CanvasSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Canvas Size/50x50":
							View50x50CanvasSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Canvas Size/75x75":
							View75x75CanvasSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Canvas Size/100x100":
							View100x100CanvasSizeMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Show the Cell Border":
							ViewShowCellBorderMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Show the Drawing Options Panel":
							ViewShowDrawingOptionsPanelMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Show the Grid Lines":
							ViewShowGridLinesMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Show the Layers Panel":
							ViewShowLayersPanelMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Show the Pinned Layers":
							ViewShowPinnedLayersMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Show the Shadowing":
							ViewShowShadowingMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Show the Unpinned Layers":
							ViewShowUnpinnedLayersMenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #1":
							ViewTileset1MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #2":
							ViewTileset2MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #3":
							ViewTileset3MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #4":
							ViewTileset4MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #5":
							ViewTileset5MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #6":
							ViewTileset6MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #7":
							ViewTileset7MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #8":
							ViewTileset8MenuItem.ShortcutKeys = shortcut;
							break;
						case "View/Tileset #9":
							ViewTileset9MenuItem.ShortcutKeys = shortcut;
							break;
					}
				}
				catch
				{
					// The whole original entry is shown, not the stripped key text.
					MessageBox.Show("This menu shortcut is invalid:\n\n" + StaticLists.MenuShortcuts[line], "KnotMaker");
				}
			}
		}

		/// <summary>
		/// Sets the enabled state of toolbox, panel and menu controls for one of three modes. The
		/// modes are: selection border visible, Individual Ropes panel visible, or normal drawing.
		/// Not every control is assigned in every branch, so such a control keeps the value from an
		/// earlier call. For example, LayersPanelUpButton and LayersPanelDownButton are only ever
		/// disabled here. ToolboxAnimateButton is not touched in the ropes branch.
		/// EditSelectAllMenuItem is not touched in the selection branch.
		/// </summary>
		private void ChangeTheEnabledState()
		{
			// Selection mode: the selected-cells Edit commands are on, and File, View and Tools
			// commands are off.
			if (_selectionBorder.IsVisible)
			{
				// Turn off everything related to animation.
				ToolboxAnimateButton.Enabled = false;

				// Turn on things that relate to editing the drawing detail, except some things
				// that don't make sense when a selection rectangle is visible.
				ColorGroupBox.Enabled = true;
				// The drawing method and tuck options are off during a selection. The layers list
				// stays usable, but its per-layer action buttons are off.
				DrawingMethodGroupBox.Enabled = false;
				TuckedGroupBox.Enabled = false;
				LayersScrollPanel.Enabled = true;
				LayersPanelDeleteButton.Enabled = false;
				LayersPanelUseButton.Enabled = false;
				LayersPanelSwapLayersButton.Enabled = false;
				LayersPanelSwapColorsButton.Enabled = false;

				// Every File command listed here, including all nine recent-file entries, is off
				// while a selection is shown.
				FileNewMenuItem.Enabled = false;
				FileOpenMenuItem.Enabled = false;
				FileInsertMenuItem.Enabled = false;
				FileSaveMenuItem.Enabled = false;
				FileSaveAsMenuItem.Enabled = false;
				FileSaveAnimationAsMenuItem.Enabled = false;
				FileMru1MenuItem.Enabled = false;
				FileMru2MenuItem.Enabled = false;
				FileMru3MenuItem.Enabled = false;
				FileMru4MenuItem.Enabled = false;
				FileMru5MenuItem.Enabled = false;
				FileMru6MenuItem.Enabled = false;
				FileMru7MenuItem.Enabled = false;
				FileMru8MenuItem.Enabled = false;
				FileMru9MenuItem.Enabled = false;

				EditSelectedCellsMenuItem.Enabled = true;
				EditDeleteMenuItem.Enabled = true;
				EditFlipTopAndBottomMenuItem.Enabled = true;
				EditFlipLeftAndRightMenuItem.Enabled = true;
				EditFillWithTheActiveTileMenuItem.Enabled = true;
				EditReverseTheLayersMenuItem.Enabled = true;
				EditRemoveGapsInLayersMenuItem.Enabled = true;
				EditRemoveDuplicateTilesMenuItem.Enabled = true;
				EditPinAllMenuItem.Enabled = true;
				EditUnpinAllMenuItem.Enabled = true;
				EditMCDAllTilesMenuItem.Enabled = true;
				EditMCDSelectedColorMenuItem.Enabled = true;

				ViewTilesetsMenuItem.Enabled = false;
				ViewCellSizeMenuItem.Enabled = false;
				ViewCanvasSizeMenuItem.Enabled = false;
				ViewShowCellBorderMenuItem.Enabled = false;
				ViewShowDrawingOptionsPanelMenuItem.Enabled = false;
				ViewShowGridLinesMenuItem.Enabled = false;
				ViewShowLayersPanelMenuItem.Enabled = false;
				ViewShowShadowingMenuItem.Enabled = false;
				ViewShowPinnedLayersMenuItem.Enabled = false;
				ViewShowUnpinnedLayersMenuItem.Enabled = false;

				ToolsIndividualRopesMenuItem.Enabled = false;
				ToolsKnotAttributesMenuItem.Enabled = false;
				ToolsBuildATilesetMenuItem.Enabled = false;
				ToolsViewInKnotTyer3DMenuItem.Enabled = false;
				ToolsOptionsMenuItem.Enabled = false;

				// Only a square block of cells can be rotated. It is disabled again in normal
				// drawing mode.
				EditRotate90DegreesMenuItem.Enabled = _selectionBorder.CellRectangle.Width == _selectionBorder.CellRectangle.Height;
			}
			else // !SelectionBorder.IsVisible
			{
				// Ropes panel mode: drawing and layer editing are off, and mostly viewing commands
				// remain.
				if (IndividualRopesPanel.Visible)
				{
					// Turn off things that relate to editing the drawing detail, except for some viewing-related things.
					ColorGroupBox.Enabled = false;
					DrawingMethodGroupBox.Enabled = false;
					TuckedGroupBox.Enabled = false;
					LayersScrollPanel.Enabled = false;
					LayersPanelUpButton.Enabled = false;
					LayersPanelDownButton.Enabled = false;
					LayersPanelDeleteButton.Enabled = false;
					LayersPanelUseButton.Enabled = false;
					LayersPanelSwapLayersButton.Enabled = false;
					LayersPanelSwapColorsButton.Enabled = false;
					LayersPanelInsertRadioButton.Enabled = false;
					LayersPanelOverwriteRadioButton.Enabled = false;

					FileNewMenuItem.Enabled = false;
					FileOpenMenuItem.Enabled = false;
					FileInsertMenuItem.Enabled = false;
					FileSaveMenuItem.Enabled = false;
					FileSaveAsMenuItem.Enabled = false;
					FileSaveAnimationAsMenuItem.Enabled = false;
					FileMru1MenuItem.Enabled = false;
					FileMru2MenuItem.Enabled = false;
					FileMru3MenuItem.Enabled = false;
					FileMru4MenuItem.Enabled = false;
					FileMru5MenuItem.Enabled = false;
					FileMru6MenuItem.Enabled = false;
					FileMru7MenuItem.Enabled = false;
					FileMru8MenuItem.Enabled = false;
					FileMru9MenuItem.Enabled = false;

					EditSelectAllMenuItem.Enabled = false;
					EditSelectedCellsMenuItem.Enabled = false;

					ViewTilesetsMenuItem.Enabled = true;
					ViewCellSizeMenuItem.Enabled = true;
					ViewCanvasSizeMenuItem.Enabled = true;
					ViewShowCellBorderMenuItem.Enabled = true;
					ViewShowDrawingOptionsPanelMenuItem.Enabled = true;
					ViewShowGridLinesMenuItem.Enabled = true;
					ViewShowLayersPanelMenuItem.Enabled = true;
					ViewShowShadowingMenuItem.Enabled = true;
					ViewShowPinnedLayersMenuItem.Enabled = true;
					ViewShowUnpinnedLayersMenuItem.Enabled = true;

					// The Individual Ropes item is off while its panel is already open. Knot
					// Attributes, View in KnotTyer3D and Options stay available.
					ToolsIndividualRopesMenuItem.Enabled = false;
					ToolsKnotAttributesMenuItem.Enabled = true;
					ToolsBuildATilesetMenuItem.Enabled = false;
					ToolsViewInKnotTyer3DMenuItem.Enabled = true;
					ToolsOptionsMenuItem.Enabled = true;
				}
				else
				{
					// Normal drawing mode: most controls return to enabled, and the selected-cells
					// commands are turned off because nothing is selected.
					ToolboxAnimateButton.Enabled = true;

					ColorGroupBox.Enabled = true;
					DrawingMethodGroupBox.Enabled = true;
					TuckedGroupBox.Enabled = true;
					LayersScrollPanel.Enabled = true;

					// Tile number 0 means the active layer of the current cell is empty. Delete
					// and Use are only offered when that layer holds a tile.
					if (_canvas.Array[_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow].TileNumber[_activeTile.Layer] == 0)
					{
						LayersPanelDeleteButton.Enabled = false;
						LayersPanelUseButton.Enabled = false;
					}
					else
					{
						LayersPanelDeleteButton.Enabled = true;

						// Use is only switched on when drawing with tiles. If that radio button is
						// not checked, Use is not assigned and keeps its previous state.
						if (DrawWithTilesRadioButton.Checked)
						{
							LayersPanelUseButton.Enabled = true;
						}
					}

					LayersPanelSwapLayersButton.Enabled = true;
					LayersPanelSwapColorsButton.Enabled = true;
					LayersPanelInsertRadioButton.Enabled = true;
					LayersPanelOverwriteRadioButton.Enabled = true;

					FileNewMenuItem.Enabled = true;
					FileOpenMenuItem.Enabled = true;
					FileInsertMenuItem.Enabled = true;

					// With an empty cypher string, the three save items are not assigned at all,
					// so they keep whatever state they had, such as off from the selection branch.
					if (_cypherString != "")
					{
						// The SaveAs procedures don't work if the cypher string is empty (meaning the user
						// has opened a file and deleted its entire cypher string).
						FileSaveMenuItem.Enabled = true;
						FileSaveAsMenuItem.Enabled = true;
						FileSaveAnimationAsMenuItem.Enabled = true;
					}

					FileMru1MenuItem.Enabled = true;
					FileMru2MenuItem.Enabled = true;
					FileMru3MenuItem.Enabled = true;
					FileMru4MenuItem.Enabled = true;
					FileMru5MenuItem.Enabled = true;
					FileMru6MenuItem.Enabled = true;
					FileMru7MenuItem.Enabled = true;
					FileMru8MenuItem.Enabled = true;
					FileMru9MenuItem.Enabled = true;

					EditSelectAllMenuItem.Enabled = true;
					EditSelectedCellsMenuItem.Enabled = true;
					// These commands act on a selection, so they are off until the selection
					// branch turns them back on.
					EditDeleteMenuItem.Enabled = false;
					EditFlipTopAndBottomMenuItem.Enabled = false;
					EditFlipLeftAndRightMenuItem.Enabled = false;
					EditRotate90DegreesMenuItem.Enabled = false;
					EditFillWithTheActiveTileMenuItem.Enabled = false;
					EditReverseTheLayersMenuItem.Enabled = false;
					EditRemoveGapsInLayersMenuItem.Enabled = false;
					EditRemoveDuplicateTilesMenuItem.Enabled = false;
					EditPinAllMenuItem.Enabled = false;
					EditUnpinAllMenuItem.Enabled = false;
					EditMCDAllTilesMenuItem.Enabled = false;
					EditMCDSelectedColorMenuItem.Enabled = false;

					ViewTilesetsMenuItem.Enabled = true;
					ViewCellSizeMenuItem.Enabled = true;
					ViewCanvasSizeMenuItem.Enabled = true;
					ViewShowCellBorderMenuItem.Enabled = true;
					ViewShowDrawingOptionsPanelMenuItem.Enabled = true;
					ViewShowGridLinesMenuItem.Enabled = true;
					ViewShowLayersPanelMenuItem.Enabled = true;
					ViewShowShadowingMenuItem.Enabled = true;
					ViewShowPinnedLayersMenuItem.Enabled = true;
					ViewShowUnpinnedLayersMenuItem.Enabled = true;

					ToolsIndividualRopesMenuItem.Enabled = true;
					ToolsKnotAttributesMenuItem.Enabled = true;
					ToolsBuildATilesetMenuItem.Enabled = true;
					ToolsViewInKnotTyer3DMenuItem.Enabled = true;
					ToolsOptionsMenuItem.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Stores the new color on the active tile, then redraws the toolbox icons so they show
		/// that color.
		/// </summary>
		private void ChangeTheRopeColor(int colorNumber)
		{
			_activeTile.ColorNumber = colorNumber;

			DrawTheToolboxIcons();
		}

		/// <summary>
		/// Sets the color of the active layer in every cell of the on-screen rectangle, working on
		/// a deep copy of the canvas array. Tile numbers are untouched, and cells whose layer holds
		/// tile 0 get the color too. Example: Left 3, Top 2, a 2x2 rectangle, horizontal scroll 10,
		/// vertical scroll 1. That gives columns 12 to 13 and rows 2 to 3 (3 + 10 - 1 = 12, 2 + 1 -
		/// 1 = 2).
		/// </summary>
		private CellData[,] ColorTheSelectedArea(Rectangle selectedCells, int colorNumber)
		{
			int selectedCellLeft;
			int selectedCellTop;

			// The copy is returned and `_canvas.Array` is left as it is; the caller decides
			// whether to assign the result.
			CellData[,] arrayWithUpdatedSelectedCells = Utility.DeepCopyAnArray(_canvas.Array, _canvas.NumberOfLayers);

			selectedCellLeft = selectedCells.Left + HorizontalScrollBar.Value - 1;
			selectedCellTop = selectedCells.Top + VerticalScrollBar.Value - 1;

			for (int column = selectedCellLeft; column <= selectedCellLeft + selectedCells.Width - 1; column++)
			{
				for (int row = selectedCellTop; row <= selectedCellTop + selectedCells.Height - 1; row++)
				{
					arrayWithUpdatedSelectedCells[column, row].ColorNumber[_activeTile.Layer] = colorNumber;
				}
			}

			return arrayWithUpdatedSelectedCells;
		}

		/// <summary>
		/// Shorthand for the overload below with the red border drawn.
		/// </summary>
		private void CopyABitmapToSelectionPanel()
		{
			bool hideTheRedBorder = false;

			CopyABitmapToSelectionPanel(hideTheRedBorder);
		}

		/// <summary>
		/// Copies the part of the displayed canvas bitmap inside the selection border into a new
		/// bitmap sized to that area. It shows the bitmap on SelectionPanel, optionally framed with
		/// the selection border color. The panel is resized to match before the bitmap is created.
		/// </summary>
		private void CopyABitmapToSelectionPanel(bool hideTheRedBorder)
		{
			Rectangle sourceRectangle;

			Rectangle selectionBorderPixelRectangle = GetThePixelDimensionsOfTheSelectionBorder(_selectionBorder);

			// Shifts right and down by one and shrinks by one to leave out the border's top and
			// left line. A border of (40, 20, 30, 30) gives a source of (41, 21, 29, 29).
			sourceRectangle = new Rectangle(selectionBorderPixelRectangle.Left + 1, selectionBorderPixelRectangle.Top + 1, selectionBorderPixelRectangle.Width - 1, selectionBorderPixelRectangle.Height - 1);

			// The width and height of the SelectionPanel are set to the sourceRectangle dimensions.

			SelectionPanel.Width = sourceRectangle.Width;
			SelectionPanel.Height = sourceRectangle.Height;

			// A new bitmap is created on every call and replaces the one held by the selection
			// border.
			_selectionBorder.Bitmap = new Bitmap(SelectionPanel.Width, SelectionPanel.Height);

			// "SelectionBorder.Bitmap" is the bitmap that the SelectionPanel controls picture box displays.

			using (Graphics g = Graphics.FromImage(_selectionBorder.Bitmap))
			{
				// Draws only the sourceRectangle part of the displayed bitmap, placed at the new
				// bitmap's top-left corner.
				g.DrawImage(_canvas.DisplayedBitmap, 0, 0, sourceRectangle, GraphicsUnit.Pixel);

				if (!hideTheRedBorder)
				{
					// Draw the red line around the outside of the picture box.
					using (Pen pen = new Pen(_currentSettings.SelectionBorderColor))
					{
						// GDI+ DrawRectangle covers width + 1 pixels, so Width - 1 and Height - 1
						// keep the right and bottom edges inside the bitmap.
						g.DrawRectangle(pen, 0, 0, SelectionPanel.Width - 1, SelectionPanel.Height - 1);
					}
				}
			}

			// Refresh repaints the panel at once, so the new bitmap is visible before the method
			// returns.
			SelectionPanel.Refresh();
		}

		/// <summary>
		/// Builds a deep copy of the canvas with the selected block written at the selection
		/// border's current position. The original block position is given by the starting column
		/// and row arguments. In order, the method optionally compacts layers (insert mode),
		/// optionally clears the original cells, and in insert mode lifts the destination layers.
		/// It then merges the source tiles in. Every read of source data uses `_canvas.Array`,
		/// which is never changed here. A move whose destination overlaps its source still copies
		/// the pre-move contents.
		/// </summary>
		private CellData[,] CopyTheSelectedCells(SelectionBorder selectionBorder, int originalStartingColumn, int originalStartingRow, bool deleteTheOriginalCells)
		{
			// Copy the selected cells to a new location (and possibly change the color too).

			// "Original", in this procedure's title, refers to the location of the cells that were copied to the
			// Selection Panel -- i.e., the cells that were selected by the selection border.

			// The cells had to be copied to the Selection Panel before they could be safely deleted from their original location. The calling procedure
			// usually does that copying - e.g., a call to "CreateDataFromSelectedCells()".

			int newColumn;
			int newRow;
			int originalColumn;
			int originalRow;

			bool moveContainsAnyPinnedTiles = false;

			// Screen cell positions are 1-based, so adding the scroll offset and subtracting one
			// gives the array index.
			int originalFirstColumn = originalStartingColumn + HorizontalScrollBar.Value - 1;
			int originalFirstRow = originalStartingRow + VerticalScrollBar.Value - 1;

			// The destination comes from the border's current rectangle and the source from the
			// arguments. Example: start column 2, border left 5, scroll 1. That gives source
			// column 2 and destination column 5, a shift of three columns.
			int newFirstColumn = selectionBorder.CellRectangle.Left + HorizontalScrollBar.Value - 1;
			int newFirstRow = selectionBorder.CellRectangle.Top + VerticalScrollBar.Value - 1;

			CellData[,] arrayWithUpdatedSelectedCells = Utility.DeepCopyAnArray(_canvas.Array, _canvas.NumberOfLayers);

			if (LayersPanelInsertRadioButton.Checked)
			{
				// In insert mode, RemoveGapsInLayers runs on the copy before any clearing or
				// shifting.
				arrayWithUpdatedSelectedCells = RemoveGapsInLayers(selectionBorder, arrayWithUpdatedSelectedCells, true);
			}

			// Clearing writes only to the copy, so the copy loop below still finds the source
			// tiles in `_canvas.Array`.
			if (deleteTheOriginalCells)
			{
				// First, delete all of the selected cells. They'll get copied back in a few milliseconds. Doing the deletion
				// first prevents the situation in which an attempted "rainbow move" of the selected cells gets hopelessly
				// messed up because some of the new pole tiles might accidentally overlap with the old ones that haven't been
				// deleted yet.

				for (int horizontalCell = 0; horizontalCell <= selectionBorder.CellRectangle.Width - 1; horizontalCell++)
				{
					for (int verticalCell = 0; verticalCell <= selectionBorder.CellRectangle.Height - 1; verticalCell++)
					{
						originalColumn = originalFirstColumn + horizontalCell;
						originalRow = originalFirstRow + verticalCell;

						for (int layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
						{
							// A layer is cleared only when "all tiles" mode is on or its color
							// matches the active color. The copy loop below tests the colors in
							// _canvas.Array, which this leaves unchanged.
							if (EditMCDAllTilesMenuItem.Checked || (arrayWithUpdatedSelectedCells[originalColumn, originalRow].ColorNumber[layer] == _activeTile.ColorNumber))
							{
								arrayWithUpdatedSelectedCells[originalColumn, originalRow].TileNumber[layer] = 0;
								arrayWithUpdatedSelectedCells[originalColumn, originalRow].IsPinned[layer] = false;
							}
						}

						// Only in all-tiles mode are the tucked corners and the empty flag reset.
						// In color-matching mode, a cell keeps them even if its matching layers
						// were cleared.
						if (EditMCDAllTilesMenuItem.Checked)
						{
							arrayWithUpdatedSelectedCells[originalColumn, originalRow].NECornerIsTucked = false;
							arrayWithUpdatedSelectedCells[originalColumn, originalRow].NWCornerIsTucked = false;
							arrayWithUpdatedSelectedCells[originalColumn, originalRow].SECornerIsTucked = false;
							arrayWithUpdatedSelectedCells[originalColumn, originalRow].SWCornerIsTucked = false;
							arrayWithUpdatedSelectedCells[originalColumn, originalRow].IsEmpty = true;
						}
					}
				}
			}

			// Insert mode lifts a non-empty destination cell's layers before the merge, so the
			// copied tiles do not land on existing ones.
			if (LayersPanelInsertRadioButton.Checked)
			{
				// First, move the destination cells and anything above those cells so that the copied cells can be inserted and neighboring layers don't get overwritten.

				int numberOfLayersToMove;

				for (int horizontalCell = 0; horizontalCell <= selectionBorder.CellRectangle.Width - 1; horizontalCell++)
				{
					for (int verticalCell = 0; verticalCell <= selectionBorder.CellRectangle.Height - 1; verticalCell++)
					{
						originalColumn = originalFirstColumn + horizontalCell;
						originalRow = originalFirstRow + verticalCell;
						
						newColumn = newFirstColumn + horizontalCell;
						newRow = newFirstRow + verticalCell;

						numberOfLayersToMove = 99999;

						if (!_canvas.Array[newColumn, newRow].IsEmpty)
						{
							// The lift count is one more than the highest source layer holding a
							// tile, or 1 if the source has none. Example: source tiles in layers 0
							// and 2 give a count of 3.
							numberOfLayersToMove = 1;

							if (!_canvas.Array[originalColumn, originalRow].IsEmpty)
							{
								for (int layer = _canvas.NumberOfLayers - 1; layer >= 0; layer--)
								{
									if (_canvas.Array[originalColumn, originalRow].TileNumber[layer] > 0)
									{
										numberOfLayersToMove = layer + 1;

										break;
									}
								}
							}

							// If the count reaches IniData.MaxNumberOfLayers, the destination is
							// not lifted at all and the merge below overwrites matching layers.
							if (numberOfLayersToMove < IniData.MaxNumberOfLayers)
							{
								for (int shift = 1; shift <= numberOfLayersToMove; shift++)
								{
									// Each pass moves every layer up by one, working from the top
									// down, and leaves layer 0 empty. With four layers [A, B, C,
									// D], one pass gives [0, A, B, C], and D is dropped. Colors
									// move up too but are not reset below.
									for (int layer = _canvas.NumberOfLayers - 1; layer >= 1; layer--)
									{
										arrayWithUpdatedSelectedCells[newColumn, newRow].TileNumber[layer] = arrayWithUpdatedSelectedCells[newColumn, newRow].TileNumber[layer - 1];
										arrayWithUpdatedSelectedCells[newColumn, newRow].ColorNumber[layer] = arrayWithUpdatedSelectedCells[newColumn, newRow].ColorNumber[layer - 1];
										arrayWithUpdatedSelectedCells[newColumn, newRow].IsPinned[layer] = arrayWithUpdatedSelectedCells[newColumn, newRow].IsPinned[layer - 1];

										arrayWithUpdatedSelectedCells[newColumn, newRow].TileNumber[layer - 1] = 0;
										arrayWithUpdatedSelectedCells[newColumn, newRow].IsPinned[layer - 1] = false;

										// A pinned tile that ends up on a shifted layer sets the
										// flag for the warning shown after the copy.
										if (arrayWithUpdatedSelectedCells[newColumn, newRow].IsPinned[layer])
										{
											moveContainsAnyPinnedTiles = true;
										}
									}
								}
							}
						}
					}
				}
			}

			// Copy all of the selected cells to their new location.

			for (int horizontalCell = 0; horizontalCell <= selectionBorder.CellRectangle.Width - 1; horizontalCell++)
			{
				for (int verticalCell = 0; verticalCell <= selectionBorder.CellRectangle.Height - 1; verticalCell++)
				{
					originalColumn = originalFirstColumn + horizontalCell;
					originalRow = originalFirstRow + verticalCell;

					newColumn = newFirstColumn + horizontalCell;
					newRow = newFirstRow + verticalCell;

					for (var layer = 0; layer <= _canvas.NumberOfLayers - 1; layer++)
					{
						// Only non-zero tiles are copied, onto the same layer index, and only when
						// all-tiles mode is on or the color matches. Layers where the source holds
						// 0 keep the destination's tile.
						if (_canvas.Array[originalColumn, originalRow].TileNumber[layer] > 0)
						{
							if (EditMCDAllTilesMenuItem.Checked || (_canvas.Array[originalColumn, originalRow].ColorNumber[layer] == _activeTile.ColorNumber))
							{
								arrayWithUpdatedSelectedCells[newColumn, newRow].TileNumber[layer] = _canvas.Array[originalColumn, originalRow].TileNumber[layer];
								arrayWithUpdatedSelectedCells[newColumn, newRow].ColorNumber[layer] = _canvas.Array[originalColumn, originalRow].ColorNumber[layer];
								arrayWithUpdatedSelectedCells[newColumn, newRow].IsPinned[layer] = _canvas.Array[originalColumn, originalRow].IsPinned[layer];
							}
						}
					}

					// Tucked corners are ORed, so a corner tucked in either the source or the
					// destination stays tucked.
					arrayWithUpdatedSelectedCells[newColumn, newRow].NECornerIsTucked = arrayWithUpdatedSelectedCells[newColumn, newRow].NECornerIsTucked || _canvas.Array[originalColumn, originalRow].NECornerIsTucked;
					arrayWithUpdatedSelectedCells[newColumn, newRow].NWCornerIsTucked = arrayWithUpdatedSelectedCells[newColumn, newRow].NWCornerIsTucked || _canvas.Array[originalColumn, originalRow].NWCornerIsTucked;
					arrayWithUpdatedSelectedCells[newColumn, newRow].SECornerIsTucked = arrayWithUpdatedSelectedCells[newColumn, newRow].SECornerIsTucked || _canvas.Array[originalColumn, originalRow].SECornerIsTucked;
					arrayWithUpdatedSelectedCells[newColumn, newRow].SWCornerIsTucked = arrayWithUpdatedSelectedCells[newColumn, newRow].SWCornerIsTucked || _canvas.Array[originalColumn, originalRow].SWCornerIsTucked;

					// The destination counts as empty only when both it and the source are empty.
					arrayWithUpdatedSelectedCells[newColumn, newRow].IsEmpty = arrayWithUpdatedSelectedCells[newColumn, newRow].IsEmpty && _canvas.Array[originalColumn, originalRow].IsEmpty;
				}
			}

			if (moveContainsAnyPinnedTiles)
			{
				// Shown once after the whole block is processed, however many pinned tiles moved.
				MessageBox.Show("The pinned tiles in the selected area will move to a different layer.\n\nCheck your drawing carefully.", "Warning");
			}

			return arrayWithUpdatedSelectedCells;
		}

		/// <summary>
		/// Returns the 1-based screen column and row under a mouse position relative to the visible
		/// grid, with no scroll offset applied. Each cell takes CellWidthAndHeight pixels plus one
		/// grid-line pixel. With a cell size of 3, x = 0 to 3 gives column 1, and x = 5 gives 1 + 5
		/// / 4 = 2. Integer division truncates toward zero, so x from -3 to -1 also gives column 1.
		/// </summary>
		private int[] DetermineWhichCellTheMouseIsPointingTo(int mouseX, int mouseY)
		{
			int column;
			int row;

			// cell  -1      0     1     2
			//       _.____._.____._.____._.____._.
			//        |    | |    | |    | |    | |
			// pixel -1 0   3 4    7 8    11 12   15

			// Calculate which cell is under the mouse cursor.

			checked
			{
				// The checked block makes an arithmetic overflow throw OverflowException instead
				// of wrapping.
				column = 1 + mouseX / (_canvas.CellWidthAndHeight + 1);
				row = 1 + mouseY / (_canvas.CellWidthAndHeight + 1);
			}

			// Element 0 is the column and element 1 is the row.
			return new[] { column, row };
		}

		/// <summary>
		/// Writes each rope listed in `_individualRopes.VisibleRopes` into `_canvas.Array` through
		/// IndividualRopesHandler.AddARope, then redraws the visible part of the canvas. Ropes that
		/// pass the animation color filter use the shared animation index and running flag; the
		/// others use the -1 overload. Returns true only if at least one rope passed the filter.
		/// </summary>
		public bool DisplayTheVisibleRopes()
		{
			bool imageDataWasChanged = false;
			bool showTheRope = true;
			int ropeColor;

			for (int visibleRopeIndexListing = 0; visibleRopeIndexListing <= _individualRopes.VisibleRopes.Count - 1; visibleRopeIndexListing++)
			{
				List<IndividualRopeData> oneOfTheVisibleRopes = IndividualRopesHandler.AllOfTheIndividualRopes[_individualRopes.VisibleRopes[visibleRopeIndexListing]];

				// The rope's color is taken from its last entry; a rope with no entries would make
				// the index -1 and throw.
				ropeColor = oneOfTheVisibleRopes[oneOfTheVisibleRopes.Count - 1].ColorNumber;

				// Combo index 0 accepts every color, and index n accepts color n - 1. With index 3
				// selected, only ropes whose last entry has color 2 take this branch.
				if (AnimationColorComboBox.SelectedIndex == 0 || AnimationColorComboBox.SelectedIndex == ropeColor + 1)
				{
					// NextRopeIndex is passed by ref, so every rope in this branch shares one
					// field that each call can change. Later ropes see the value left by earlier
					// ones.
					_canvas.Array = IndividualRopesHandler.AddARope(_canvas.Array, _individualRopes.VisibleRopes[visibleRopeIndexListing], showTheRope, ref _individualRopes.NextRopeIndex, _individualRopes.AnimationIsRunning);

					imageDataWasChanged = true;
				}
				else
				{
					// Ropes filtered out by color are still added, through the overload that takes
					// -1 in place of the shared index and the animation flag.
					_canvas.Array = IndividualRopesHandler.AddARope(_canvas.Array, _individualRopes.VisibleRopes[visibleRopeIndexListing], showTheRope, -1);
				}
			}

			const bool showMessageIfTileIsOutOfBounds = false;
			const bool retainPictureBoxLocation = false;

			// Only the visible column and row range is redrawn, with no out-of-bounds message and
			// without keeping the picture box location.
			DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, showMessageIfTileIsOutOfBounds, retainPictureBoxLocation);

			return imageDataWasChanged;
		}
	}
}
