/*
 * Turns the canvas grid into ordered per-rope tile lists, then writes those lists out as a
 * plain-text coordinate file. BuildTheIndividualRopes scans every non-empty cell for tail-end and
 * pole tiles. It then walks outward from each tail end, for at most ten ropes, through
 * neighbouring cells and through layers of the same cell. The next tile is chosen by matching
 * direction codes read from StaticLists.IndividualRopes. The results live in static fields shared
 * by every caller, so AddARope draws from whatever the last build produced. BuildTheKnotTyer3DFile
 * starts by running a fresh build itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
    public class IndividualRopesHandler
    {
        #region Members and Properties

        /// <summary>
        /// One list per traced rope, indexed by rope number, with at most ten lists. After a build
        /// each list runs from the standing-part end to the tail end. The array is null when the
        /// canvas had no tail-end tile, so callers must test for null before indexing.
        /// </summary>
        private static List<IndividualRopeData>[] _allOfTheIndividualRopes;
        public static List<IndividualRopeData>[] AllOfTheIndividualRopes
        {
            get => _allOfTheIndividualRopes;
            set => _allOfTheIndividualRopes = value;
        }

        /// <summary>
        /// Pole tiles found by the last scan. BuildTheIndividualRopes replaces this with a new list
        /// before it can return, so it is non-null after any build.
        /// </summary>
        private static List<IndividualRopeData> _allOfThePoles;
        public static List<IndividualRopeData> AllOfThePoles
        {
            get => _allOfThePoles;
            set => _allOfThePoles = value;
        }

        private static string _originalCypherString;
        public static string OriginalCypherString
        {
            get => _originalCypherString;
            set => _originalCypherString = value;
        }

        private static string _originalPinnedLayers;
        public static string OriginalPinnedLayers
        {
            get => _originalPinnedLayers;
            set => _originalPinnedLayers = value;
        }

        private static string _originalTuckedCorners;
        public static string OriginalTuckedCorners
        {
            get => _originalTuckedCorners;
            set => _originalTuckedCorners = value;
        }

        #endregion

        #region AddARope
        /// <summary>
        /// Overload for non-animated drawing. It passes its own parameter by ref with
        /// animationIsRunning false, so the caller's variable is never changed.
        /// </summary>
        public static CellData[,] AddARope(CellData[,] canvasArray, int ropeNumber, bool showTheRope, int nextArrayIndex)
        {
            return AddARope(canvasArray, ropeNumber, showTheRope, ref nextArrayIndex, false);
        }
        /// <summary>
        /// Writes tiles of rope ropeNumber into canvasArray in place and returns that same array.
        /// The range depends on nextArrayIndex. Take a rope of 6 tiles, whose last index is 5.
        /// While animating, index 3 writes only tile 3. Without animation, index 3 writes tiles 0
        /// to 3. Index 5, 7 or -1 writes all of 0 to 5.
        /// </summary>
        public static CellData[,] AddARope(CellData[,] canvasArray, int ropeNumber, bool showTheRope, ref int nextArrayIndex, bool animationIsRunning)
        {
            List<IndividualRopeData> individualRopeData = _allOfTheIndividualRopes[ropeNumber];
            IndividualRopeData individualRope;

            // This is the last valid index, not the count, which is why the loop below uses <=.
            int numberOfTiles = individualRopeData.Count - 1;
            int lastIndex; int firstIndex;
            if (animationIsRunning && nextArrayIndex < numberOfTiles)
            {
                firstIndex = nextArrayIndex;
                lastIndex = nextArrayIndex;
            }
            else if (nextArrayIndex > -1 && nextArrayIndex < numberOfTiles)
            {
                firstIndex = 0;
                lastIndex = nextArrayIndex;
            }
            else
            {
                // KnotMakerAnimation always draws up to the "tail end" tile before this,
                // so we have to make sure that we draw in the last 1 or 2 tiles.
                firstIndex = 0;
                lastIndex = numberOfTiles;
            }

            for (int individualRopeDataIndex = firstIndex; individualRopeDataIndex <= lastIndex; individualRopeDataIndex++)
            {
                individualRope = individualRopeData[individualRopeDataIndex];

                // Showing a tile overwrites tile, colour and pin state only on that tile's own
                // layer and marks the cell non-empty. Other layers of the cell are kept.
                if (showTheRope)
                {
                    canvasArray[individualRope.Column, individualRope.Row].TileNumber[individualRope.Layer] = individualRope.TileNumber;
                    canvasArray[individualRope.Column, individualRope.Row].ColorNumber[individualRope.Layer] = individualRope.ColorNumber;
                    canvasArray[individualRope.Column, individualRope.Row].IsPinned[individualRope.Layer] = individualRope.IsPinned;
                    canvasArray[individualRope.Column, individualRope.Row].IsEmpty = false;
                }
                else
                {
                    // Use 0 instead of -1 so that the tile can be re-colored using the palette.
                    canvasArray[individualRope.Column, individualRope.Row].TileNumber[individualRope.Layer] = 0;
                }
            }

            return canvasArray;
        }
        #endregion

        #region BuildTheIndividualRopes

        /// <summary>
        /// Rebuilds _allOfTheIndividualRopes and _allOfThePoles from canvasArray. Cells are
        /// addressed with 1-based column and row, and only layers 0 to numberOfLayers-1 are read.
        /// InARope flags on each cell record which layers a walk has already claimed, so a simple
        /// tile is not taken twice.
        /// </summary>
        public static void BuildTheIndividualRopes(CellData[,] canvasArray, int numberOfLayers)
        {
            List<IndividualRopeData> allTheTailEnds = new List<IndividualRopeData>();
            List<int> candidateRopesInAnUpDownRope = new List<int>();
            List<int> candidateColorsInAnUpDownRope = new List<int>();
            List<int> candidateLayersInAnUpDownRope = new List<int>();
            // The backup values hold the fallback candidate whose colour differs from the rope's.
            // They are also reused as scratch values for the hop between layers in the up/down
            // loop.
            int backupTileNumber, backupColorNumber, backupLayerNumber;
            backupColorNumber = 0; backupLayerNumber = 0; 
            backupTileNumber = 0;

            int tileNumber, colorNumber, layerNumber;

            int canvasSize;
            IndividualRopeData individualRopeDataItem;

            string[] ropeFields;
            string direction;
            string directionIn;
            string ropeEnd0Direction, ropeEnd1Direction, ropeEnd2Direction, ropeEnd3Direction;
            string nextRopeEnd0Direction, nextRopeEnd1Direction, nextRopeEnd2Direction, nextRopeEnd3Direction;

            int j;
            int column, row;

            _allOfThePoles = new List<IndividualRopeData>();

            // SET UP A LIST OF ALL THE ROPE TAILENDS (AND POLES)

            canvasSize = Convert.ToInt32(IniData.CanvasSize.Substring(0, IniData.CanvasSize.IndexOf("x")));
            // canvasSize is the number before the 'x' in IniData.CanvasSize, e.g. "40x40" gives
            // 40. Rows form the outer loop, so tail ends are numbered from the top row down and
            // left to right within a row.
            for (row = 1; row <= canvasSize; row++)
            {
                for (column = 1; column <= canvasSize; column++)
                {
                    if (!canvasArray[column, row].IsEmpty)
                    {
                        // A fresh InARope array clears the claims left by any earlier build. Empty
                        // cells get no array, but the walk stops at an empty cell before it would
                        // read one.
                        canvasArray[column, row].InARope = new bool[IniData.MaxNumberOfLayers];
                        for (layerNumber = 0; layerNumber <= numberOfLayers - 1; layerNumber++)
                        {
                            tileNumber = canvasArray[column, row].TileNumber[layerNumber];
                            
                            // A tile number found in both lists counts only as a tail end, because
                            // the pole test sits in the else branch.
                            if (StaticLists.TailEndTileNumbers.Contains(tileNumber))
                            {
                                individualRopeDataItem = new IndividualRopeData
                                {
                                    Column = column,
                                    Row = row,
                                    Layer = layerNumber,
                                    TileNumber = tileNumber,
                                    ColorNumber = canvasArray[column, row].ColorNumber[layerNumber],
                                    IsPinned = canvasArray[column, row].IsPinned[layerNumber]
                                };

                                allTheTailEnds.Add(individualRopeDataItem);
                            }
                            else if (StaticLists.PoleTileNumbers.Contains(tileNumber))
                            {
                                individualRopeDataItem = new IndividualRopeData
                                {
                                    Column = column,
                                    Row = row,
                                    Layer = layerNumber,
                                    TileNumber = tileNumber,
                                    ColorNumber = canvasArray[column, row].ColorNumber[layerNumber],
                                    IsPinned = canvasArray[column, row].IsPinned[layerNumber]
                                };

                                _allOfThePoles.Add(individualRopeDataItem);
                            }

                            canvasArray[column, row].InARope[layerNumber] = false;
                        }
                    }
                }
            }

            int ropeCount = allTheTailEnds.Count;

            // With no tail end there is nothing to trace, so the array is set to null rather than
            // left empty. BuildTheKnotTyer3DFile tests for that null.
            if (ropeCount == 0)
            {
                _allOfTheIndividualRopes = null;
                return;
            }
            else if (ropeCount > 10)
            {
                // Tail ends beyond the tenth in the row-major scan order are dropped, and the
                // loops below build only the first ten.
                ropeCount = 10;
                MessageBox.Show("Warning: Only the first 10 ropes will be displayed.", "KnotMaker");
            }

            _allOfTheIndividualRopes = new List<IndividualRopeData>[ropeCount];

            for (int index = 0; index <= ropeCount - 1; index++)
            { 
                _allOfTheIndividualRopes[index] = new List<IndividualRopeData>();
            }

            for (int i = 0; i <= ropeCount - 1; i++)
            {
                // Each rope starts from its tail-end tile. tileNumber, colorNumber, layerNumber,
                // column and row then act as the walk's cursor, and every step updates them.
                _allOfTheIndividualRopes[i].Add(allTheTailEnds[i]);
                tileNumber = _allOfTheIndividualRopes[i][0].TileNumber;
                colorNumber = _allOfTheIndividualRopes[i][0].ColorNumber;
                layerNumber = _allOfTheIndividualRopes[i][0].Layer;
                column = _allOfTheIndividualRopes[i][0].Column;
                row = _allOfTheIndividualRopes[i][0].Row;

                ropeFields = StaticLists.IndividualRopes[tileNumber].Split(',');
                nextRopeEnd1Direction = ropeFields[1];
                nextRopeEnd0Direction = ropeFields[2];
                nextRopeEnd3Direction = ropeFields[3];
                nextRopeEnd2Direction = ropeFields[4];
                // Field 2 of the tail end's rope string gives its one exit direction. It is stored
                // as both DirectionIn and DirectionOut until the reversal pass further down
                // rewrites them.
                directionIn = nextRopeEnd0Direction;
                _allOfTheIndividualRopes[i][0].DirectionIn = directionIn;
                _allOfTheIndividualRopes[i][0].DirectionOut = directionIn;


                // Each pass moves the cursor one cell in directionIn, picks the matching tile
                // there, appends it and works out the next directionIn. The rope ends once
                // tileNumber is 0.
                do
                {
                    // Row numbers grow downward, so "ne" from column 10, row 10 moves to column
                    // 11, row 9. Any other code, such as "0" or "ud", sets tileNumber to 0 and
                    // ends the rope.
                    switch (directionIn)
                    {
                        case "n":
                            row = row - 1;
                            break;
                        case "s":
                            row = row + 1;
                            break;
                        case "e":
                            column = column + 1;
                            break;
                        case "w":
                            column = column - 1;
                            break;
                        case "ne":
                            column = column + 1;
                            row = row - 1;
                            break;
                        case "nw":
                            column = column - 1;
                            row = row - 1;
                            break;
                        case "se":
                            column = column + 1;
                            row = row + 1;
                            break;
                        case "sw":
                            column = column - 1;
                            row = row + 1;
                            break;
                        default:
                            tileNumber = 0;
                            break;
                    }

                    if (tileNumber > 0)
                    {
                        // The bounds are fixed at 1 to 99, whatever canvasSize is. Short-circuit
                        // evaluation means IsEmpty is read only for cells inside those bounds.
                        if (column <= 0 || column >= 100 || row <= 0 || row >= 100 || canvasArray[column, row].IsEmpty)
                        {
                            // canvasArray is empty, so end the loop
                            tileNumber = 0;
                        }
                        else
                        {
                            candidateColorsInAnUpDownRope.Clear();
                            candidateRopesInAnUpDownRope.Clear();
                            candidateLayersInAnUpDownRope.Clear();

                            // Start at the top layer and work down so that we'll draw over the lower tiles.
                            for (int candidateLayerNumber = numberOfLayers - 1; candidateLayerNumber >= 0; candidateLayerNumber--)
                            {
                                // Layers already claimed by this or an earlier rope are skipped.
                                if (canvasArray[column, row].InARope[candidateLayerNumber] == false)
                                {
                                    tileNumber = canvasArray[column, row].TileNumber[candidateLayerNumber];

                                    if (tileNumber > 0)
                                    {
                                        ropeFields = StaticLists.IndividualRopes[tileNumber].Split(',');
                                        ropeEnd1Direction = ropeFields[1];
                                        ropeEnd3Direction = ropeFields[3];

                                        // A tile is a candidate when one of its entry fields
                                        // equals directionIn. The entry fields are 1 and 3, plus 5
                                        // and 7 when the string has more than five fields. Shorter
                                        // strings get "0" placeholders, which cannot equal the
                                        // compass code that got the walk here.
                                        if (ropeFields.GetLength(0) > 5)
                                        {
                                            ropeEnd0Direction = ropeFields[5];
                                            ropeEnd2Direction = ropeFields[7];
                                        }
                                        else
                                        {
                                            ropeEnd0Direction = "0";
                                            ropeEnd2Direction = "0";
                                        }

                                        if (ropeEnd1Direction == directionIn
                                            || ropeEnd3Direction == directionIn
                                            || ropeEnd0Direction == directionIn
                                            || ropeEnd2Direction == directionIn)
                                        {
                                            // This tile is a candidate for being the next tile in
                                            //     this rope.
                                            candidateRopesInAnUpDownRope.Add(tileNumber);
                                            candidateColorsInAnUpDownRope.Add(canvasArray[column, row].ColorNumber[candidateLayerNumber]);
                                            candidateLayersInAnUpDownRope.Add(candidateLayerNumber);
                                        }
                                    }
                                }
                            }

                            tileNumber = 0;
                            backupTileNumber = 0;

                            if (candidateRopesInAnUpDownRope.Count > 0)
                            {
                                // We have to go through all of the candidates in this loop to
                                //     make sure we select the correct ROPE COLOR as well as
                                //     the correct ROPE DIRECTION.
                                for (j = 0; j <= candidateRopesInAnUpDownRope.Count - 1; j++)
                                {
                                    // Candidates were collected top layer first and are checked in
                                    // that order. A match on both layer and colour stops the
                                    // search at once. A same-colour tile on another layer is kept,
                                    // but checking continues. A tile of another colour becomes the
                                    // backup, and later ones replace earlier ones.
                                    if (candidateLayersInAnUpDownRope[j] == layerNumber && candidateColorsInAnUpDownRope[j] == colorNumber)
                                    {
                                        // This rope is on the same layer and is the same color,
                                        //     so this is definitely the next tile in the rope, so let's go!
                                        tileNumber = candidateRopesInAnUpDownRope[j];
                                        colorNumber = candidateColorsInAnUpDownRope[j];
                                        layerNumber = candidateLayersInAnUpDownRope[j];
                                        break;
                                    }
                                    else if (candidateColorsInAnUpDownRope[j] == colorNumber)
                                    {
                                        // This rope is the same color (but on a different layer)
                                        //    so we'll use it if another rope ends up being the backup
                                        tileNumber = candidateRopesInAnUpDownRope[j];
                                        colorNumber = candidateColorsInAnUpDownRope[j];
                                        layerNumber = candidateLayersInAnUpDownRope[j];
                                    }
                                    else
                                    {
                                        // This rope is on the proper layer, but is not the correct color,
                                        // so we'll use it if we don't find anything else.
                                        backupTileNumber = candidateRopesInAnUpDownRope[j];
                                        backupColorNumber = candidateColorsInAnUpDownRope[j];
                                        backupLayerNumber = candidateLayersInAnUpDownRope[j];
                                    }
                                }

                                // The backup is used only when no same-colour candidate was found,
                                // so a rope can change colour along its length.
                                if (tileNumber == 0 && backupTileNumber > 0)
                                {
                                    tileNumber = backupTileNumber;
                                    colorNumber = backupColorNumber;
                                    layerNumber = backupLayerNumber;
                                }
                            }

                            if (tileNumber > 0)
                            {
                                individualRopeDataItem = new IndividualRopeData
                                {
                                    Column = column,
                                    Row = row,
                                    Layer = layerNumber,
                                    TileNumber = tileNumber,
                                    ColorNumber = colorNumber,
                                    IsPinned = canvasArray[column, row].IsPinned[layerNumber],
                                    DirectionIn = directionIn
                                };

                                // Fields 1, 3, 5 and 7 are entry codes, and each pairs with the
                                // exit code that follows it in fields 2, 4, 6 and 8. They are held
                                // in ropeEnd0, 2, 1 and 3 Direction and nextRopeEnd1, 3, 0 and 2
                                // Direction respectively. The last four are "0" when the string
                                // has five or fewer fields.
                                ropeFields = StaticLists.IndividualRopes[tileNumber].Split(',');
                                ropeEnd0Direction = ropeFields[1];
                                nextRopeEnd1Direction = ropeFields[2];
                                ropeEnd2Direction = ropeFields[3];
                                nextRopeEnd3Direction = ropeFields[4];

                                if (ropeFields.GetLength(0) > 5)
                                {
                                    ropeEnd1Direction = ropeFields[5];
                                    nextRopeEnd0Direction = ropeFields[6];
                                    ropeEnd3Direction = ropeFields[7];
                                    nextRopeEnd2Direction = ropeFields[8];
                                }
                                else
                                {
                                    ropeEnd1Direction = "0";
                                    nextRopeEnd0Direction = "0";
                                    ropeEnd3Direction = "0";
                                    nextRopeEnd2Direction = "0";
                                }

                                //
                                // --------------------------------------
                                //
                                //  MOVE UP AND DOWN IN A ROPE UNTIL WE FIND SOMETHING
                                //
                                // --------------------------------------
                                //

                                while (nextRopeEnd1Direction == "ud"
                                    || nextRopeEnd3Direction == "ud")
                                {
                                    // Loops while exit field 2 or 4 of the current tile is "ud",
                                    // which means the rope carries on in another layer of the same
                                    // cell. Each hop appends the current tile, claims its layer
                                    // and moves the cursor to the neighbouring layer.
                                    int candidateTileNumber = 0;

                                    // The tiles just below and just above this one are checked.
                                    // If neither is a free up/down tile, the loop stops and this
                                    // tile's own exits are used below.
                                    if (layerNumber > 0 && !canvasArray[column, row].InARope[layerNumber - 1])
                                    {
                                        candidateTileNumber = canvasArray[column, row].TileNumber[layerNumber - 1];
                                    }

                                    // The layer below is preferred. The layer above is tried only
                                    // when the one below is absent, already claimed, or has no
                                    // "ud" in its string.
                                    if (candidateTileNumber > 0 && StaticLists.IndividualRopes[candidateTileNumber].Contains("ud"))
                                    {
                                        // Candidate rope is below
                                        backupLayerNumber = layerNumber - 1;
                                        backupColorNumber = canvasArray[column, row].ColorNumber[backupLayerNumber];
                                    }
                                    else
                                    {
                                        candidateTileNumber = 0;
                                        if (layerNumber < numberOfLayers - 1 && !canvasArray[column, row].InARope[layerNumber + 1])
                                        {
                                            candidateTileNumber = canvasArray[column, row].TileNumber[layerNumber + 1];

                                            // Unlike the test on the layer below, this one also
                                            // rejects strings containing "ud,ud,ud,ud".
                                            if (candidateTileNumber > 0 
                                                && StaticLists.IndividualRopes[candidateTileNumber].Contains("ud")
                                                && !StaticLists.IndividualRopes[candidateTileNumber].Contains("ud,ud,ud,ud"))

                                            {
                                                // Candidate rope is above.  We also have to make sure
                                                //    the rope used in the animation doesn't have
                                                //     "ud,ud,ud,ud" in its code, because that style of
                                                //     rope is used solely by the 'Line' function.

                                                backupLayerNumber = layerNumber + 1;
                                                backupColorNumber = canvasArray[column, row].ColorNumber[backupLayerNumber];

                                                ropeFields = StaticLists.IndividualRopes[candidateTileNumber].Split(',');
                                                ropeEnd0Direction = ropeFields[1];
                                                nextRopeEnd1Direction = ropeFields[2];
                                                ropeEnd2Direction = ropeFields[3];
                                                nextRopeEnd3Direction = ropeFields[4];
                                            }
                                            else
                                            {
                                                candidateTileNumber = 0;
                                            }
                                        }
                                    }

                                    if (candidateTileNumber > 0)
                                    {
                                        // Swap the values for the 2 ropes (the 2 ropes are actually the same
                                        //    rope, we're just going around the corner 1 layer above or below)
                                        _allOfTheIndividualRopes[i].Add(individualRopeDataItem);
                                        canvasArray[column, row].InARope[layerNumber] = true;
                                        tileNumber = candidateTileNumber;
                                        colorNumber = backupColorNumber;
                                        layerNumber = backupLayerNumber;

                                        // With directionIn set to "ud", the exit choice further
                                        // down picks the exit paired with whichever entry field of
                                        // the new tile reads "ud".
                                        directionIn = "ud";

                                        individualRopeDataItem = new IndividualRopeData
                                        {
                                            Column = column,
                                            Row = row,
                                            Layer = layerNumber,
                                            TileNumber = tileNumber,
                                            ColorNumber = colorNumber,
                                            IsPinned = canvasArray[column, row].IsPinned[layerNumber],
                                            DirectionIn = directionIn
                                        };

                                        ropeFields = StaticLists.IndividualRopes[tileNumber].Split(',');
                                        ropeEnd0Direction = ropeFields[1];
                                        nextRopeEnd1Direction = ropeFields[2];
                                        ropeEnd2Direction = ropeFields[3];
                                        nextRopeEnd3Direction = ropeFields[4];
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // Example: if fields 1 to 4 read a, b, c, d and directionIn equals
                                // c, the next move is d. When fields 1, 3 and 5 all fail to match,
                                // field 8 is taken without field 7 being compared.
                                if (ropeEnd0Direction == directionIn)
                                {
                                    directionIn = nextRopeEnd1Direction;
                                }
                                else if (ropeEnd2Direction == directionIn)
                                {
                                    directionIn = nextRopeEnd3Direction;
                                }
                                else if (ropeEnd1Direction == directionIn)
                                {
                                    directionIn = nextRopeEnd0Direction;
                                }
                                else
                                {
                                    directionIn = nextRopeEnd2Direction;
                                }

                                // This holds the exit taken on the forward walk. For compass
                                // entries the reversal pass below overwrites it.
                                individualRopeDataItem.DirectionOut = directionIn;

                                _allOfTheIndividualRopes[i].Add(individualRopeDataItem);

                                // Tiles whose strings have more than five fields hold two
                                // entry/exit pairs and are not claimed here. A later pass, by this
                                // rope or another, can then use the second pair. Simpler tiles are
                                // claimed.
                                if (ropeFields.GetLength(0) <= 5)
                                {
                                    canvasArray[column, row].InARope[layerNumber] = true;
                                }

                                // The colour is read again from the layer actually chosen, so the
                                // next step prefers tiles of that colour.
                                colorNumber = canvasArray[column, row].ColorNumber[layerNumber];
                           }
                        }
                    }

                } while (!(tileNumber == 0));

                // The walk ran from the tail end outward. Reversing puts the standing part first
                // and the tail end last, which is the order the export labels rely on.
                _allOfTheIndividualRopes[i].Reverse();

                direction = "";
                // Each compass DirectionIn recorded on the forward walk points from the old
                // predecessor. After reversal that predecessor is the next tile, so the opposite
                // code becomes DirectionOut. DirectionIn then takes the previous entry's
                // DirectionOut. Example: a forward step "e" from (5,5) to (6,5) gives (6,5)
                // DirectionOut "w" and gives (5,5) DirectionIn "w".
                for (int ropeRowIndex = 0; ropeRowIndex <= _allOfTheIndividualRopes[i].Count - 1; ropeRowIndex++)
                {
                    // Entries reached by "ud" match no case and keep the DirectionOut they already
                    // had.
                    switch (_allOfTheIndividualRopes[i][ropeRowIndex].DirectionIn)
                    {
                        case "n":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "s";
                            break;
                        case "s":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "n";
                            break;
                        case "e":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "w";
                            break;
                        case "w":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "e";
                            break;
                        case "ne":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "sw";
                            break;
                        case "nw":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "se";
                            break;
                        case "se":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "nw";
                            break;
                        case "sw":
                            _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut = "ne";
                            break;
                    }
                    _allOfTheIndividualRopes[i][ropeRowIndex].DirectionIn = direction;
                    direction = _allOfTheIndividualRopes[i][ropeRowIndex].DirectionOut;
                }

                // The first tile has no predecessor, so its DirectionIn, still "" from the loop,
                // is set to its own DirectionOut.
                _allOfTheIndividualRopes[i][0].DirectionIn = _allOfTheIndividualRopes[i][0].DirectionOut;
            }
        }
        #endregion

        #region BuildTheKnotTyer3DFile
        /// <summary>
        /// Traces the ropes again, then emits one coordinate line per tile, with ropes separated by
        /// "C" lines. A corner-crossing line is added where a tucked corner lies in the tile's exit
        /// direction. Returns null when no tail end exists. Otherwise it returns what
        /// FileHandler.WriteATextFile gives for From_KnotMaker.kt3 in IniData.KmFolder.
        /// </summary>
        public static string BuildTheKnotTyer3DFile(CellData[,] canvasArray, int numberOfLayers, double crossingDepth)
        {
            string crossingPoints;
            List<IndividualRopeData> ropeList;
            IndividualRopeData individualRopeData;
            List<string> fileText = new List<string>();
            string messageToUser = "";

            // These three stay empty and are passed unchanged to FileHandler.WriteATextFile.
            string fileFilter = "";
            string initialDirectory = "";
            string fileDialogTitle = "";

            BuildTheIndividualRopes(canvasArray, numberOfLayers);

            if (_allOfTheIndividualRopes == null)
            {
                MessageBox.Show("Error:  No Tail End tiles were found.", "KnotMaker");
                return null;
            }
            else if (_allOfTheIndividualRopes.Length > 3)
            {
                messageToUser = "KnotTyer3D can only display 3 ropes, so some of your ropes will not be displayed.";
            }

            // This cannot be null here, because BuildTheIndividualRopes assigns _allOfThePoles
            // before its early return.
            if (_allOfThePoles.Count > 0)
            {
                if (messageToUser != "")
                {
                    messageToUser = messageToUser + "\n\nAlso, ";
                }
                messageToUser = messageToUser + "KnotTyer3D will ignore the Pole tiles.  Try tying your knot around another rope rather than using Pole tiles.";
            }

            // Both notices are joined into a single message box, and the export continues after it
            // is closed.
            if (messageToUser != "")
            {
                MessageBox.Show(messageToUser, "KnotMaker");
            }

            fileText.Add("'This file was exported from KnotMaker:");
            fileText.Add("'https://knotmaker.example/");

            if (IniData.CurrentKmFilename != "")
            {
                fileText.Add("");
                fileText.Add("'KnotMaker filename: " + Path.GetFileName(IniData.CurrentKmFilename));
            }

            fileText.Add("");
            fileText.Add("'Viewing suggestions:");
            fileText.Add("'   -- Turn on the Rainbow option.");
            fileText.Add("'   -- Set all of the Zoom values to 1.");
            fileText.Add("");
            fileText.Add("");
			fileText.Add("'How to fix display issues:");
			fileText.Add("'Click on the coordinates below (not on the picture).");
			fileText.Add("'The coordinate point will be displayed on the picture");
			fileText.Add("'to help you find the spot which needs to be tweaked.");
			fileText.Add("'The first 2 numbers are the KnotMaker column and row.");
			fileText.Add("'The third number determines how far the rope bends");
			fileText.Add("'away from the front of the knot. -1 will make the");
			fileText.Add("'rope bend farther away than -0.5 will, for example.");
			fileText.Add("'Find the coordinate that needs to be tweaked, then");
			fileText.Add("'change the third number.");
			fileText.Add("'A 'C' indicates the start of a new rope.");
			fileText.Add("'Click 'File/Save KT3' to save the file, then close");
			fileText.Add("'this editor window to re-display the knot.");

            fileText.Add("");

            for (int j = 0; j <= _allOfTheIndividualRopes.Length - 1; j++)
            {
                ropeList = _allOfTheIndividualRopes[j];
                for (int i = 0; i <= ropeList.Count - 1; i++)
                {
                    individualRopeData = ropeList[i];

                    crossingPoints = "";

                    // Only the first tucked corner found, checked in the order NE, NW, SE, SW, is
                    // written, and only when the tile exits through it. Depth is crossingDepth ×
                    // (2 + Layer). Example: crossingDepth 0.5 and a tile at column 4, row 7, layer
                    // 1 exiting "ne" gives "4.5, 6.5, 1.5".
                    if (canvasArray[individualRopeData.Column, individualRopeData.Row].NECornerIsTucked
                        && individualRopeData.DirectionOut == "ne")
                    {
                        // InvariantCulture keeps the decimal separator a period whatever the
                        // current culture is.
                        crossingPoints = (individualRopeData.Column + 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (individualRopeData.Row - 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (crossingDepth + crossingDepth + crossingDepth * individualRopeData.Layer).ToString(CultureInfo.InvariantCulture);
                    }
                    else if (canvasArray[individualRopeData.Column, individualRopeData.Row].NWCornerIsTucked
                        && individualRopeData.DirectionOut == "nw")
                    {
                        crossingPoints = (individualRopeData.Column - 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (individualRopeData.Row - 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (crossingDepth + crossingDepth + crossingDepth * individualRopeData.Layer).ToString(CultureInfo.InvariantCulture);
                    }
                    else if (canvasArray[individualRopeData.Column, individualRopeData.Row].SECornerIsTucked
                        && individualRopeData.DirectionOut == "se")
                    {
                        crossingPoints = (individualRopeData.Column + 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (individualRopeData.Row + 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (crossingDepth + crossingDepth + crossingDepth * individualRopeData.Layer).ToString(CultureInfo.InvariantCulture);
                    }
                    else if (canvasArray[individualRopeData.Column, individualRopeData.Row].SWCornerIsTucked
                        && individualRopeData.DirectionOut == "sw")
                    {
                        crossingPoints = (individualRopeData.Column - 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (individualRopeData.Row + 0.5).ToString(CultureInfo.InvariantCulture) + ", " + (crossingDepth + crossingDepth + crossingDepth * individualRopeData.Layer).ToString(CultureInfo.InvariantCulture);
                    }

                    fileText.Add("");

                    // In a one-tile rope the i == 0 branch wins, so no "Tail End:" label is
                    // written.
                    if (i == 0)
                    {
                        fileText.Add("'Standing Part:");
                    }
                    else if (i == ropeList.Count - 1)
                    {
                        fileText.Add("'Tail End:");
                    }

                    fileText.Add("'KnotMaker tile #" + individualRopeData.TileNumber.ToString() + ":");
                    // Depth is Layer × crossingDepth, so layer 0 sits at 0 and layer 3 with 0.5
                    // gives 1.5.
                    fileText.Add(FormattableString.Invariant($"{individualRopeData.Column}, {individualRopeData.Row}, {individualRopeData.Layer*crossingDepth}"));

                    if (crossingPoints != "")
                    {
                        fileText.Add("");
                        fileText.Add("'Corner crossing:");
                        fileText.Add(crossingPoints);
                    }
                }
                fileText.Add("");
                fileText.Add("C");
            }

            // The last rope adds "" and then "C". This loop removes that final "C" and stops at
            // the blank line, so no separator follows the last rope.
            for (int index = fileText.Count-1; index >= 0; index--)
            {
                if (fileText[index] != "C")
                {
                    break;
                }
                // If there is more than 1 "C" in a row, remove the extras
                fileText.RemoveAt(index);
            }

            return FileHandler.WriteATextFile(Path.Combine(IniData.KmFolder, "From_KnotMaker.kt3"), "save", fileText, fileFilter, initialDirectory, fileDialogTitle);
        }
        #endregion
    }
}
