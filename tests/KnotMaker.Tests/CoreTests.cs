/*
 * Tests the classes outside the main form by building their inputs on disk or in static data,
 * calling them directly and checking what they write or load. Each test that writes files makes
 * its own temporary folder and deletes it afterwards. Tests that change shared things, such as
 * files beside the application, the PATH variable or the default web proxy, save the old value and
 * restore it in finally. The static settings in IniData and StaticLists are shared by every test,
 * so each test sets the values it needs before it reads them. MessagesShownBy wraps calls that
 * might open a message box, closes any box it finds and returns the box texts for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using KnotMaker;
using Xunit;
using static KnotMaker.Tests.MainFormHarness;

namespace KnotMaker.Tests
{
    /// <summary>
    /// The classes outside MainForm: tilesets, static lists, the ini file, text files, ropes,
    /// the KnotTyer3D file, web pages and Check for Updates.
    /// </summary>
    public class CoreTests
    {
        private static string NewFolder()
        {
            // The GUID in the folder name makes it unique for each call, so tests running at the
            // same time never share files.
            string folder = Path.Combine(Path.GetTempPath(), "CoreTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs the action, closing any message box it shows (one would wait forever under Xvfb),
        /// and returns the texts of those boxes.
        /// </summary>
        private static List<string> MessagesShownBy(Action action)
        {
            List<string> shown = new List<string>();
            // A Windows Forms timer ticks on the message loop, so it can run while a modal box is
            // pumping messages and close that box; the using block stops it once the action
            // returns.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += (s, e) =>
                {
                    // The list is copied with ToList before the loop, because closing a box
                    // changes Application.OpenForms.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        shown.Add(Get<string>(box, "msgbox_text"));
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        /// <summary>
        /// Writes a tileset folder with its config files, the lookup tables and three tile pictures.
        /// </summary>
        private static string MakeATileset(string tilesetsFolder, string folderName, string displayName, int orderNumber)
        {
            string tileset = Path.Combine(tilesetsFolder, folderName);
            string config = Path.Combine(tileset, "Tileset Config");
            string images = Path.Combine(tileset, "Tileset Images");
            Directory.CreateDirectory(config);
            Directory.CreateDirectory(images);
            // Highest Non-Custom Tile Number is 2, so tile 3 is loaded as a custom tile.
            File.WriteAllText(Path.Combine(config, "Tileset_Config.txt"), "; test tileset\nMenu Display Name=" + displayName + "\nMenu Order Number=" + orderNumber
                + "\nHighest Non-Custom Tile Number=2\nColor1=Blue\nColor2=\nColor3=\nColor4=\nColor5=\nCreated By=test\nCreation Date=\nComments=\n");
            // The sizes step down by 5 from 60 for Largest, so Medium, the fourth, is 60 - 3 * 5 =
            // 45, the value the loader test expects.
            File.WriteAllLines(Path.Combine(config, "CellSizes.txt"), "Largest,Larger,Large,Medium,Small,Smaller,Smallest".Split(',')
                .SelectMany((size, i) => new[] { size + "CellWidthAndHeight=" + (60 - i * 5), size + "TileWidthAndHeight=" + (60 - i * 5), size + "TransparentBorderSize=0" }));
            foreach (string table in new[] { "IconMapping:0,0 1,1 2,3 3,7", "Spin:0,0 1,2 2,3 3,1", "DrawBySelectingEndpoints:0,0 2,46", "FlipHorizontal:0,0",
                "FlipVertical:0,0", "Rotate90Degrees:0,0", "FullCell:;", "Conversions:;", "IndividualRopes:0,0,0,0,0 1,0,e,w,0 2,e,e,w,w 3,0,0,0,0",
                "DrawByBendingRopes:0,0,0,0,0 1,4,2,6,3 2,4,3,6,1 3,4,1,6,2" })
            {
                // Each entry becomes a file named before the colon, with one line per
                // space-separated item; an entry of ";" writes a single ";" line.
                File.WriteAllLines(Path.Combine(config, table.Split(':')[0] + ".txt"), table.Split(':')[1].Split(' '));
            }
            // The widths 5, 7 and 9 tell the pictures apart after loading: the blank tile, tile 1
            // and tile 3, while tile 2 has no picture.
            new Bitmap(5, 5).Save(Path.Combine(images, "BlankTile.png"), ImageFormat.Png);
            new Bitmap(7, 7).Save(Path.Combine(images, "1_Blue.png"), ImageFormat.Png);
            new Bitmap(9, 9).Save(Path.Combine(images, "3_Blue.png"), ImageFormat.Png);
            return tileset;
        }

        [Fact]
        public void TilesetHandlerLoadsTheTilesetsInOrderAndTheirPictures()
        {
            string folder = NewFolder();
            IniData.TilesetsFolder = Path.Combine(folder, "Tilesets");
            // Folder "a" has order number 2 and folder "b" has 1, so the expected order shows that
            // the tilesets are sorted by order number, not by folder name.
            MakeATileset(IniData.TilesetsFolder, "a", "Second", 2);
            MakeATileset(IniData.TilesetsFolder, "b", "First", 1);
            List<TilesetData> tilesets = null;
            List<TileData> tiles = null;

            Assert.Empty(MessagesShownBy(() =>
            {
                tilesets = TilesetHandler.LoadAllOfTheTilesetConfigFiles();
                // Index 0 is the first tileset after sorting, the one in folder "b".
                tiles = TilesetHandler.LoadATileset(0, tilesets);
            }));
            Assert.Equal(new[] { "First", "Second" }, tilesets.Select(t => t.DisplayName));
            Assert.Equal((45, 1), (tilesets[0].MediumCellWidthAndHeight, tilesets[0].NumberOfColors));
            // Blank tile, tiles 1-2 (2 has no picture and gets the blank one) and custom tile 3.
            Assert.Equal(new[] { 5, 7, 5, 9 }, tiles.Select(t => t.UnshadowedBitmaps[0].Width));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UtilityLoadsTheTilesetStaticLists()
        {
            string folder = NewFolder();
            string tileset = MakeATileset(folder, "t", "T", 1);

            Assert.Empty(MessagesShownBy(() => Utility.LoadTheTilesetStaticLists(tileset)));
            Assert.Equal(new[] { 1 }, StaticLists.TailEndTileNumbers);
            Assert.Equal(new[] { 3 }, StaticLists.PoleTileNumbers);
            // SpinReverse inverts Spin: Spin sends 1 to 2, 2 to 3 and 3 to 1, so the reverse sends
            // 2 to 1, 3 to 2 and 1 to 3, giving 0, 3, 1, 2.
            Assert.Equal(new[] { 0, 3, 1, 2 }, StaticLists.SpinReverse);
            Assert.Equal(new[] { "0,0,0,0,0", "1,6,2,4,3", "2,4,1,6,3", "3,6,1,4,2" }, StaticLists.DrawByBendingTheRopeReverse);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UtilityLoadsTheApplicationShortcutListsAndSplitsTheSpinShortcuts()
        {
            string[] paths = new[] { "KeyboardAndMouse", "MenuShortcuts", "ReservedShortcuts" }.Select(n => Path.Combine(Application.StartupPath, n + ".txt")).ToArray();
            // The shipped files are read first, so the finally block can put them back, or delete
            // the test copies where none were shipped.
            string[] shipped = paths.Select(p => File.Exists(p) ? File.ReadAllText(p) : null).ToArray();
            try
            {
                // The file has a comment line and a blank line; "A OR B" must become two normal
                // spin shortcuts, and the Shift+ entry a reverse one.
                File.WriteAllText(paths[0], "; keys\nLeftClick=Place a tile onto the canvas\nA OR B=Spin the current layer\n\nShift+A=Spin the current layer in reverse\n");
                File.WriteAllText(paths[1], "Ctrl+O=File/Open\n");
                File.WriteAllText(paths[2], "Alt+F4=Exit\n");

                Utility.LoadTheApplicationStaticLists();

                Assert.Equal(new[] { "A-normal", "B-normal", "Shift+A-reverse" }, StaticLists.SpinShortcuts);
                // KnotMakerFunctions keeps each key as written, "A OR B" included, and takes the
                // three files in this order.
                Assert.Equal(new[] { "LeftClick", "A OR B", "Shift+A", "Ctrl+O", "Alt+F4" }, StaticLists.KnotMakerFunctions.Select(f => f.Split('=')[0]));
            }
            finally
            {
                for (int i = 0; i < paths.Length; i++)
                {
                    if (shipped[i] == null) File.Delete(paths[i]); else File.WriteAllText(paths[i], shipped[i]);
                }
            }
        }

        [Fact]
        public void TheIniFileKeepsTheSettingsAndDropsMissingFoldersAndFiles()
        {
            string folder = NewFolder();
            string drawing = Path.Combine(folder, "Knot.km");
            File.WriteAllText(drawing, "");
            string ini = Path.Combine(Application.StartupPath, "KnotMaker.ini");
            // Deleting the ini file first means the load starts with no settings file.
            File.Delete(ini);
            try
            {
                Utility.LoadTheIniFile();
                IniData.Version = "2.1";
                IniData.TilesetsFolder = folder;
                IniData.KmFolder = Path.Combine(folder, "gone");
                IniData.CanvasSize = "30x30";
                IniData.SelectionBorderColor = Color.Green;
                IniData.MruFilenames[0] = drawing;
                IniData.MruFilenames[1] = Path.Combine(folder, "gone.km");
                Utility.SaveTheIniFile(11, 22, 33, 44);
                Assert.True(File.Exists(ini));

                Utility.LoadTheIniFile();
                // A KmFolder that does not exist comes back as the Drawings folder under the
                // application folder.
                Assert.Equal((folder, Path.Combine(Application.StartupPath, "Drawings"), "30x30"), (IniData.TilesetsFolder, IniData.KmFolder, IniData.CanvasSize));
                Assert.Equal((11, 22, 33, 44), (IniData.LayersPanelLeft, IniData.LayersPanelTop, IniData.DrawingOptionsPanelLeft, IniData.DrawingOptionsPanelTop));
                Assert.Equal(Color.Green.ToArgb(), IniData.SelectionBorderColor.ToArgb());
                // A recent-file entry whose file no longer exists comes back as "".
                Assert.Equal(new[] { drawing, "" }, IniData.MruFilenames.Take(2));
            }
            finally
            {
                File.Delete(ini);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FileHandlerWritesATextFileAndReadsItBackWithOrWithoutComments()
        {
            string folder = NewFolder();
            string file = Path.Combine(folder, "list.txt");
            List<string> lines = new List<string> { "; comment", "first", "", "  ;indented comment", "second" };

            // The three "" arguments are passed the same way in every call here.
            Assert.Equal(file, FileHandler.WriteATextFile(file, "save", lines, "", "", ""));
            string read = file;
            // With true, the comment lines, the indented one too, and the blank line are left out;
            // with false, every line comes back as written.
            Assert.Equal(new[] { "first", "second" }, FileHandler.ReadATextFile(ref read, "", "", "", true));
            Assert.Equal(lines, FileHandler.ReadATextFile(ref read, "", "", "", false));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A rope on layer 1, colour 2: a tail end at (2,2) going east, a straight tile, a curve
        /// turning south-east and an end at (5,3). (3,2) also holds a tile of another colour on
        /// layer 0 that the rope must not take.
        /// </summary>
        private static CellData[,] MakeARope()
        {
            // The rope cells sit inside this small grid, and IndividualRopes gives one line for
            // each tile from 0 to 4.
            IniData.CanvasSize = "8x8";
            StaticLists.TailEndTileNumbers = new List<int> { 1 };
            StaticLists.PoleTileNumbers = new List<int>();
            StaticLists.IndividualRopes = new List<string> { "0,0,0,0,0", "1,0,e,w,0", "2,e,e,w,w", "3,e,se,nw,w", "4,se,0,0,0" };
            CellData[,] canvas = Utility.InitializeAnArray(new CellData[10, 10], 2, true);
            // Each tuple is column, row, layer, tile and colour; the extra tile at (3,2) is on
            // layer 0 in colour 0, unlike the rope's layer 1 and colour 2.
            foreach ((int column, int row, int layer, int tile, int color) in new[] { (2, 2, 1, 1, 2), (3, 2, 1, 2, 2), (3, 2, 0, 2, 0), (4, 2, 1, 3, 2), (5, 3, 1, 4, 2) })
            {
                canvas[column, row].TileNumber[layer] = tile;
                canvas[column, row].ColorNumber[layer] = color;
                canvas[column, row].IsEmpty = false;
            }
            return canvas;
        }

        [Fact]
        public void BuildTheIndividualRopesTracesTheRopeFromItsStandingPartOnItsOwnLayer()
        {
            IndividualRopesHandler.BuildTheIndividualRopes(MakeARope(), 2);

            List<IndividualRopeData> rope = Assert.Single(IndividualRopesHandler.AllOfTheIndividualRopes);
            // The rope is traced from (5,3), the end away from the tail end, back to the tail end
            // at (2,2), and leaves out the layer-0 tile at (3,2).
            Assert.Equal(new[] { (5, 3), (4, 2), (3, 2), (2, 2) }, rope.Select(r => (r.Column, r.Row)));
            Assert.Equal(new[] { "nw", "w", "w", "w" }, rope.Select(r => r.DirectionOut));
            // Every piece keeps the layer and the colour of the rope it was traced from.
            Assert.All(rope, r => Assert.Equal((1, 2), (r.Layer, r.ColorNumber)));
        }

        [Fact]
        public void TheKnotTyer3DFileHoldsEachPointAndTheTuckedCornerCrossing()
        {
            string folder = NewFolder();
            IniData.KmFolder = folder;
            IniData.CurrentKmFilename = Path.Combine(folder, "Knot.km");
            CellData[,] canvas = MakeARope();
            // Tucking the north-west corner of (5,3) adds a crossing point on the diagonal towards
            // (4,2).
            canvas[5, 3].NWCornerIsTucked = true;
            string written = null;

            // The last argument, 10, shows up as the third value of every ordinary point.
            Assert.Empty(MessagesShownBy(() => written = IndividualRopesHandler.BuildTheKnotTyer3DFile(canvas, 2, 10)));
            Assert.Equal(Path.Combine(folder, "From_KnotMaker.kt3"), written);
            // Lines starting with a quote are comments in the written file, so only the point
            // lines are compared.
            string[] points = File.ReadAllLines(written).Where(l => l != "" && !l.StartsWith("'")).ToArray();
            // The crossing lies halfway between (5,3) and (4,2), at 4.5, 2.5, and has the third
            // value 30 instead of 10.
            Assert.Equal(new[] { "5, 3, 10", "4.5, 2.5, 30", "4, 2, 10", "3, 2, 10", "2, 2, 10" }, points);
            Assert.Contains("'KnotMaker filename: Knot.km", File.ReadAllLines(written));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DisplayAWebsiteHandsTheHelpPageToXdgOpen()
        {
            string folder = NewFolder();
            string received = Path.Combine(folder, "received.txt");
            // The fake xdg-open writes its first argument to a temporary file and then renames it,
            // so the test never reads a half-written file.
            File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + received + ".tmp' && mv '" + received + ".tmp' '" + received + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(folder, "xdg-open") + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting the folder first in PATH makes the fake xdg-open the one that is found.
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            try
            {
                Assert.Empty(MessagesShownBy(() => Utility.DisplayAWebsite("Help")));
                // The page is opened by another process, so the test waits up to 100 times 100 ms,
                // 10 seconds, for the file to appear.
                for (int wait = 0; wait < 100 && !File.Exists(received); wait++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(Path.Combine(Application.StartupPath, "Help", "KnotMaker_Help.html"), File.ReadAllText(received));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CheckForUpdatesReadsUpdatesXmlThroughTheProxyAndShowsTheNewBuilds()
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint for the proxy address.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            string request = null;
            // Mono may ask more than once, so every connection gets the file until the test ends.
            Task.Run(() =>
            {
                while (true)
                {
                    using (TcpClient client = proxy.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        byte[] buffer = new byte[4096];
                        // The last request is saved, so the test can check the request line the
                        // form sent.
                        request = Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                        string body = "<?xml version=\"1.0\"?><KnotMaker><Release_Version>2.2</Release_Version><Test_Version>2.3.1</Test_Version></KnotMaker>";
                        // Content-Length and Connection: close let the client read the whole body
                        // and then end the exchange.
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            });
            IWebProxy systemProxy = WebRequest.DefaultWebProxy;
            // Setting the process-wide default proxy sends the form's request to the local
            // listener; the saved proxy is restored in finally.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
            // Version 2.1.3 is older than both the release, 2.2, and the test build, 2.3.1, in the
            // answer, so both are shown.
            IniData.Version = "2.1.3";
            CheckForUpdatesForm form = new CheckForUpdatesForm();
            try
            {
                Assert.Empty(MessagesShownBy(() => Call(form, "CheckForUpdatesForm_Load", form, EventArgs.Empty)));
                // Through a proxy, the request line holds the full address of Updates.xml.
                Assert.StartsWith("GET http://knotmaker.example/knotmaker/Updates.xml ", request);
                Assert.Equal("Version 2.2 is now available at:", Get<Label>(form, "UpperLabel").Text);
                // Test_Version 2.3.1 is shown as test build 1 for release 2.3.
                Assert.Equal("Test build #1 for the upcoming 2.3 release", Get<Label>(form, "LowerLabel").Text);
                Assert.True(Get<LinkLabel>(form, "LowerLinkLabel").Visible);
            }
            finally
            {
                WebRequest.DefaultWebProxy = systemProxy;
                proxy.Stop();
                form.Close();
            }
        }
    }
}
