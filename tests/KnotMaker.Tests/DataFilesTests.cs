/*
 * Checks that the lists, pictures and tileset tables shipped with the program exist and agree in
 * size and range, by loading them through the program's own loaders. The first test checks that
 * each file exists before loading the application lists. It then compares two loaded key lists
 * with their Defaults files, read directly. The second test reads each tileset config on its own,
 * then loads all tilesets together. For each one it checks every tile-number table against that
 * tileset's tile count and loads the tileset lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using KnotMaker;
using Xunit;

namespace KnotMaker.Tests
{
    /// <summary>
    /// Reads the data files that app/ ships next to the program through the program's own readers.
    /// Several readers answer a bad file with a message box, which would never close here, so each
    /// file is first checked in a way that fails the test instead.
    /// </summary>
    public class DataFilesTests
    {
        /// <summary>
        /// Every path in both tests is built from the startup folder of the test process.
        /// </summary>
        private static readonly string Folder = Application.StartupPath;

        /// <summary>
        /// xUnit makes a new instance for each test, so the program files are copied again before
        /// every test.
        /// </summary>
        public DataFilesTests()
        {
            MainFormHarness.CopyTheProgramFiles();
        }

        [Fact]
        public void TheAppFolderListsAndPicturesLoad()
        {
            string[] names = { "KeyboardAndMouse.txt", "KeyboardAndMouse - Defaults.txt", "MenuShortcuts.txt", "MenuShortcuts - Defaults.txt",
                "ReservedShortcuts.txt", "Clockwise.png", "Clockwise_Disabled.png", "CounterClockwise.png", "CounterClockwise_Disabled.png",
                Path.Combine("Help", "images", "LayerInspector.bmp") };
            // The ten numbered help pictures are added to the fixed names, so n = 3 gives
            // Help/images/3.bmp.
            foreach (string name in names.Concat(Enumerable.Range(1, 10).Select(n => Path.Combine("Help", "images", n + ".bmp"))))
            {
                Assert.True(File.Exists(Path.Combine(Folder, name)), name + " is missing");
            }

            Utility.LoadTheApplicationStaticLists();

            Assert.Contains("LeftClick=Place a tile onto the canvas", StaticLists.KnotMakerFunctions);
            Assert.Contains("RightClick-normal", StaticLists.SpinShortcuts);
            // The loaded list must equal the Defaults file read directly; the empty folder
            // argument and true are passed as the loader takes them.
            Assert.Equal(StaticLists.KeyboardAndMouse, Utility.LoadAStaticList("", "KeyboardAndMouse - Defaults.txt", true));
            Assert.Equal(StaticLists.MenuShortcuts, Utility.LoadAStaticList("", "MenuShortcuts - Defaults.txt", true));
        }

        [Fact]
        public void EveryTilesetLoadsAndItsTablesNameOnlyItsOwnTiles()
        {
            // LoadAllOfTheTilesetConfigFiles takes no folder argument, so the tilesets folder is
            // set before any tileset is read.
            IniData.TilesetsFolder = Path.Combine(Folder, "Tilesets");
            foreach (string tilesetFolder in Directory.GetDirectories(IniData.TilesetsFolder))
            {
                // Each config is read once on its own, before all of them are loaded together
                // below.
                TilesetHandler.ReadATilesetConfigFile(tilesetFolder);
            }

            List<TilesetData> tilesets = TilesetHandler.LoadAllOfTheTilesetConfigFiles();
            Assert.NotEmpty(tilesets);

            for (int t = 0; t < tilesets.Count; t++)
            {
                TilesetData tileset = tilesets[t];
                string images = Path.Combine(tileset.TilesetFolder, "Tileset Images");
                // The loader takes the extension of 1_Blue for every picture.
                string extension = new[] { ".bmp", ".png", ".gif", ".tif", ".tiff" }.First(e => File.Exists(Path.Combine(images, "1_Blue" + e)));
                List<TileData> tiles = TilesetHandler.LoadATileset(t, tilesets);
                Assert.NotNull(tiles);
                int count = tiles.Count;
                // Tile 0 has no picture checked. For example, 40 tiles in 3 colours means 39 × 3 =
                // 117 files must exist.
                for (int n = 1; n < count; n++)
                {
                    for (int c = 0; c < tileset.NumberOfColors; c++)
                    {
                        Assert.True(File.Exists(Path.Combine(images, n + "_" + tileset.ColorNames[c] + extension)), n + "_" + tileset.ColorNames[c]);
                    }
                }

                // Every table covers tiles 0 to count-1 and names no other tile.
                foreach (string file in new[] { "Spin.txt", "FlipHorizontal.txt", "FlipVertical.txt", "Rotate90Degrees.txt", "IconMapping.txt" })
                {
                    List<int> table = Utility.LoadAStaticList(tileset.TilesetFolder, file);
                    Assert.Equal(count, table.Count);
                    // IconMapping values are panel numbers from 0 to 8; the other four tables hold
                    // tile numbers from 0 to count-1.
                    Assert.All(table, tile => Assert.InRange(tile, 0, file == "IconMapping.txt" ? 8 : count - 1));
                }
                // The endpoint list may hold fewer lines than the tile count, but at least one and
                // never more.
                Assert.InRange(Utility.LoadAStaticList(tileset.TilesetFolder, "DrawBySelectingEndpoints.txt").Count, 1, count);
                Assert.All(Utility.LoadAStaticList(tileset.TilesetFolder, "FullCell.txt", true), tile => Assert.InRange(int.Parse(tile), 1, count - 1));
                foreach (string file in new[] { "IndividualRopes.txt", "DrawByBendingRopes.txt" })
                {
                    List<string> lines = Utility.LoadAStaticList(tileset.TilesetFolder, file, true);
                    Assert.Equal(count, lines.Count);
                    for (int n = 0; n < count; n++)
                    {
                        string[] fields = lines[n].Split(',');
                        Assert.Equal(n.ToString(), fields[0]);
                        if (file == "DrawByBendingRopes.txt")
                        {
                            // The four fields after the index are parsed, and the second and
                            // fourth are checked as tile numbers: "5,2,17,3,9" gives {2,17,3,9},
                            // so 17 and 9 are checked.
                            int[] zonesAndTiles = fields.Skip(1).Take(4).Select(int.Parse).ToArray();
                            Assert.InRange(zonesAndTiles[1], 0, count - 1);
                            Assert.InRange(zonesAndTiles[3], 0, count - 1);
                        }
                    }
                }

                bool conversions = File.Exists(Path.Combine(tileset.TilesetFolder, "Tileset Config", "Conversions.txt"));
                // Only that the conversion table reads without error is checked; which file is
                // read depends on whether Conversions.txt exists.
                Utility.LoadAStaticList(tileset.TilesetFolder, conversions ? "Conversions.txt" : "TileConversions_v1.x.txt", false);

                Utility.LoadTheTilesetStaticLists(tileset.TilesetFolder);

                Assert.NotEmpty(StaticLists.TailEndTileNumbers);
                // Panels 1 to 7 must each have a first icon mapping that names a real tile other
                // than 0.
                for (int panel = 1; panel <= 7; panel++)
                {
                    Assert.InRange(Utility.FindTheFirstIconMapping(tileset.TilesetFolder, panel), 1, count - 1);
                }
            }
        }
    }
}
