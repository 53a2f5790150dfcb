namespace KnotMaker
{
    /// <summary>
    /// One tile of a traced rope. DirectionIn and DirectionOut are "n", "s", "e", "w", "ne",
    /// "nw", "se", "sw", "ud" or "".
    /// </summary>
    public class IndividualRopeData
    {
        public int ColorNumber;
        public int Column;
        public string DirectionIn;
        public string DirectionOut;
        public bool IsPinned;
        public int Layer;
        public int Row;
        public int TileNumber;
    }
}
