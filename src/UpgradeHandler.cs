using System.Collections.Generic;

namespace KnotMaker
{
    /// <summary>
    /// Brings the lines of a drawing written by an earlier version of KnotMaker into the layout
    /// that LoadADrawing reads.
    /// </summary>
    public static class UpgradeHandler
    {
        /// <summary>
        /// Returns the drawing's lines in the current layout: the version line, then "Knot Names="
        /// and "Comments=", then the optional keyed lines and the cypher tokens. A drawing already
        /// in that layout comes back as it is. In a version 1.x drawing the tile numbers of the
        /// cypher tokens are converted with StaticLists.TileConversions_v1x, which
        /// Utility.LoadTheTilesetStaticLists loads for the tileset in tilesetFolder; a tile with
        /// no entry keeps its number. Example: with "7,12" in the conversions, the token
        /// "3-4-0-0-...-7-0" becomes "3-4-0-0-...-12-0".
        /// </summary>
        public static List<string> UpgradeADrawing(List<string> drawingLines, string tilesetFolder)
        {
            string version;
            string[] tokens;
            string[] tokenParts;
            int tileNumber;

            version = drawingLines[0].Replace("KnotMaker v", "").Trim();

            // A drawing written by this version of KnotMaker is already in the current layout.
            if (version == IniData.Version)
            {
                return drawingLines;
            }

            // The loader reads the knot names and the comments by position, so they are added
            // (empty) when the drawing does not have them.
            if (drawingLines.Count < 2 || !drawingLines[1].StartsWith("Knot Names="))
            {
                drawingLines.Insert(1, "Knot Names=");
            }

            if (drawingLines.Count < 3 || !drawingLines[2].StartsWith("Comments="))
            {
                drawingLines.Insert(2, "Comments=");
            }

            //version 1.x tile conversions
            if (version.StartsWith("1."))
            {
                for (int line = 3; line <= drawingLines.Count - 1; line++)
                {
                    // Only the cypher lines hold no "=", and only they hold tile numbers.
                    if (drawingLines[line].Contains("="))
                    {
                        continue;
                    }

                    tokens = drawingLines[line].Split(' ');
                    for (int token = 0; token <= tokens.GetLength(0) - 1; token++)
                    {
                        // "col-row-tile-color-tile-color-...": the tiles are at 2, 4, 6 ...
                        tokenParts = tokens[token].Split('-');
                        for (int n = 2; n <= tokenParts.GetLength(0) - 1; n += 2)
                        {
                            if (int.TryParse(tokenParts[n], out tileNumber)
                                && tileNumber < StaticLists.TileConversions_v1x.Count
                                && StaticLists.TileConversions_v1x[tileNumber] != "")
                            {
                                tokenParts[n] = StaticLists.TileConversions_v1x[tileNumber];
                            }
                        }

                        tokens[token] = string.Join("-", tokenParts);
                    }

                    drawingLines[line] = string.Join(" ", tokens);
                }
            }

            return drawingLines;
        }
    }
}
