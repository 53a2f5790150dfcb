using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Writes the drawing in the order LoadADrawing reads it back. "saveas", or a drawing
		/// with no filename yet, asks for the filename first; a .KMA filename is offered as an
		/// animation. When the user cancels, nothing changes.
		/// </summary>
		private void SaveADrawing(string filename, string saveOrSaveAs)
		{
			string fileFilter;
			string fileDialogTitle;
			string savedFilename;
			string ropeColor;
			List<string> saveItems = new List<string>();

			// The rope colour is saved by its name, which the loader compares with the texts of
			// the colour radio buttons.
			ropeColor = Color1RadioButton.Text;
			foreach (RadioButton colorRadioButton in new RadioButton[] { Color2RadioButton, Color3RadioButton, Color4RadioButton, Color5RadioButton })
			{
				if (colorRadioButton.Checked)
				{
					ropeColor = colorRadioButton.Text;
				}
			}

			saveItems.Add("KnotMaker v" + IniData.Version);
			saveItems.Add("Knot Names=" + _knotAttributes.KnotNames);
			saveItems.Add("Comments=" + _knotAttributes.Comments);
			saveItems.Add("Tileset Name=" + _infoForAllTilesets[_currentSettings.TilesetNumber].DisplayName);
			saveItems.Add("Rope Color=" + ropeColor);
			saveItems.Add("Canvas Background Color=" + new ColorConverter().ConvertToString(_currentSettings.CanvasBackgroundColor));
			saveItems.Add("Canvas Grid Line Color=" + new ColorConverter().ConvertToString(_currentSettings.CanvasGridLineColor));
			saveItems.Add("Cell Border Color=" + new ColorConverter().ConvertToString(_currentSettings.CellBorderColor));
			saveItems.Add("Layer Inspector Cell Border Color=" + new ColorConverter().ConvertToString(_currentSettings.LayerInspectorCellBorderColor));
			saveItems.Add("Selection Border Color=" + new ColorConverter().ConvertToString(_currentSettings.SelectionBorderColor));
			saveItems.Add("Show Grid Lines=" + ViewShowGridLinesMenuItem.Checked.ToString());
			saveItems.Add("Show Shadowing=" + ViewShowShadowingMenuItem.Checked.ToString());
			saveItems.Add("Animation Speed=" + AnimationSpeedScrollBar.Value.ToString());
			saveItems.Add("Canvas Size=" + _currentSettings.CanvasSize);
			saveItems.Add("Cell Size=" + _currentSettings.CellSize);
			saveItems.Add("Tucked Corners=" + _tuckedCorners);
			saveItems.Add("Pinned Layers=" + _pinnedLayers);
			saveItems.Add("Cypher String=");

			// One cell per line. The loader joins the lines with single spaces, so no line may
			// carry a space of its own.
			foreach (string cell in _cypherString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				saveItems.Add(cell);
			}

			if (Path.GetExtension(filename).ToUpper() == ".KMA")
			{
				fileFilter = "KnotMaker animation files (*.kma)|*.kma";
				fileDialogTitle = "Enter a filename to save the animation:";
			}
			else
			{
				fileFilter = "KnotMaker files (*.km)|*.km";
				fileDialogTitle = "Enter a filename to save the drawing:";
			}

			savedFilename = FileHandler.WriteATextFile(filename, saveOrSaveAs, saveItems, fileFilter, IniData.KmFolder, fileDialogTitle);
			if (savedFilename == null || savedFilename == "")
			{
				return;
			}

			IniData.CurrentKmFilename = savedFilename;
			IniData.KmFolder = Path.GetDirectoryName(savedFilename);
			AddTheMruFilenamesToTheFileMenu();
			_flags.DrawingWasModified = false;
			UpdateTheTitleBar();
		}

		/// <summary>
		/// Writes the area inside the selection border as a picture of width x height pixels, in
		/// the format its extension names. The grid lines around the area are included, and the
		/// cell and selection borders are not.
		/// </summary>
		private void SavePictureAs(string filename, int width, int height)
		{
			Rectangle selectionBorderPixelRectangle = GetThePixelDimensionsOfTheSelectionBorder(_selectionBorder);

			// The border's rectangle starts on the grid line before the first cell, and one more
			// pixel takes in the grid line after the last, which is the size the user was shown.
			Rectangle sourceRectangle = new Rectangle(selectionBorderPixelRectangle.Left, selectionBorderPixelRectangle.Top, selectionBorderPixelRectangle.Width + 1, selectionBorderPixelRectangle.Height + 1);

			using (Bitmap picture = new Bitmap(width, height))
			{
				// The screenshot bitmap holds the tiles and grid without the borders drawn over them.
				using (Graphics g = Graphics.FromImage(picture))
				{
					g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					g.DrawImage(_canvas.ScreenshotBitmap, new Rectangle(0, 0, width, height), sourceRectangle, GraphicsUnit.Pixel);
				}

				FileHandler.WriteAnImageFile(filename, picture);
			}
		}
	}
}
