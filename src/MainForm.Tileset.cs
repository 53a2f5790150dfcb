using System.Collections.Generic;
using System.Windows.Forms;

namespace KnotMaker
{
    public partial class MainForm
    {
        /// <summary>
        /// Shows a tileset: loads its pictures and lookup tables, gives each toolbox icon the
        /// first tile of its kind, takes the tileset's cell sizes, and redraws the canvas, the
        /// toolbox and the layers with it. Returns the tileset's tiles.
        /// </summary>
        private List<TileData> DisplayATileset(int tilesetNumber)
        {
            List<TileData> tiles = LoadATileset(tilesetNumber);
            if (tiles == null)
            {
                return _currentTileset;
            }

            _currentSettings.TilesetNumber = tilesetNumber;
            TilesetData tileset = _infoForAllTilesets[tilesetNumber];
            Utility.LoadTheTilesetStaticLists(tileset.TilesetFolder);

            // Panels 1 to 8 in IconMapping.txt; the tags hold ints, and a custom tile of 0 means
            // the tileset has none.
            Panel[] toolboxPanels = { TailEndPanel, StandingPartPanel, StraightPanel, WideCurvePanel, RightAngleCurvePanel, SharpCurvePanel, PolePanel, CustomPanel };
            for (int panel = 0; panel <= toolboxPanels.Length - 1; panel++)
            {
                toolboxPanels[panel].Tag = Utility.FindTheFirstIconMapping(tileset.TilesetFolder, panel + 1);
            }
            CustomLabel.Enabled = (int)CustomPanel.Tag != 0;
            CustomPanel.Enabled = (int)CustomPanel.Tag != 0;

            _canvas.SmallestCellWidthAndHeight = tileset.SmallestCellWidthAndHeight;
            _canvas.SmallestTileWidthAndHeight = tileset.SmallestTileWidthAndHeight;
            _canvas.SmallestTransparentBorderSize = tileset.SmallestTransparentBorderSize;
            _canvas.SmallerCellWidthAndHeight = tileset.SmallerCellWidthAndHeight;
            _canvas.SmallerTileWidthAndHeight = tileset.SmallerTileWidthAndHeight;
            _canvas.SmallerTransparentBorderSize = tileset.SmallerTransparentBorderSize;
            _canvas.SmallCellWidthAndHeight = tileset.SmallCellWidthAndHeight;
            _canvas.SmallTileWidthAndHeight = tileset.SmallTileWidthAndHeight;
            _canvas.SmallTransparentBorderSize = tileset.SmallTransparentBorderSize;
            _canvas.MediumCellWidthAndHeight = tileset.MediumCellWidthAndHeight;
            _canvas.MediumTileWidthAndHeight = tileset.MediumTileWidthAndHeight;
            _canvas.MediumTransparentBorderSize = tileset.MediumTransparentBorderSize;
            _canvas.LargeCellWidthAndHeight = tileset.LargeCellWidthAndHeight;
            _canvas.LargeTileWidthAndHeight = tileset.LargeTileWidthAndHeight;
            _canvas.LargeTransparentBorderSize = tileset.LargeTransparentBorderSize;
            _canvas.LargerCellWidthAndHeight = tileset.LargerCellWidthAndHeight;
            _canvas.LargerTileWidthAndHeight = tileset.LargerTileWidthAndHeight;
            _canvas.LargerTransparentBorderSize = tileset.LargerTransparentBorderSize;
            _canvas.LargestCellWidthAndHeight = tileset.LargestCellWidthAndHeight;
            _canvas.LargestTileWidthAndHeight = tileset.LargestTileWidthAndHeight;
            _canvas.LargestTransparentBorderSize = tileset.LargestTransparentBorderSize;
            ChangeTheCellSize(_currentSettings.CellSize);

            // The redraw below reads the new tiles, so they are kept before it.
            _currentTileset = tiles;
            CreateANewCanvas(true);
            DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false, true);
            DrawTheToolboxIcons();
            DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);

            return tiles;
        }
    }
}
