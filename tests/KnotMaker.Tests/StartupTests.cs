using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace KnotMaker.Tests
{
    public class StartupTests
    {
        [Fact]
        public void TheMainWindowOpensWithTheShippedTilesetItsToolboxAndAnEmptyCanvas()
        {
            MainForm form = MainFormHarness.Start();
            try
            {
                // The toolbox icons hold the tileset's first tile of each kind, and the tail end is active.
                List<TileData> tiles = MainFormHarness.Get<List<TileData>>(form, "_currentTileset");
                Assert.True(tiles.Count > 1);
                Assert.NotEqual(0, MainFormHarness.Get<Panel>(form, "TailEndPanel").Tag);
                Assert.Equal(MainFormHarness.Get<Panel>(form, "TailEndPanel").Tag, MainFormHarness.Get<int>(form, "_activeTile", "TileNumber"));

                // The empty canvas is drawn with its grid, at the cell size the tileset gives.
                Bitmap canvas = MainFormHarness.Get<Bitmap>(form, "_canvas", "DisplayedBitmap");
                Assert.NotNull(canvas);
                Assert.True(MainFormHarness.Get<int>(form, "_canvas", "CellWidthAndHeight") > 0);
                Assert.Equal("", MainFormHarness.Get<string>(form, "_cypherString").Trim());

                Assert.True(MainFormHarness.Get<Panel>(form, "LayersPanel").Visible);
                Assert.True(MainFormHarness.Get<Panel>(form, "DrawingOptionsPanel").Visible);
                Assert.StartsWith("KnotMaker ", form.Text);
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
