namespace KnotMaker
{
    /// <summary>
    /// One cell of the canvas. The per-layer arrays are indexed by layer and are allocated by the
    /// callers with IniData.MaxNumberOfLayers entries.
    /// </summary>
    public class CellData
    {
        public int[] ColorNumber;
        public bool[] InARope;
        public bool IsEmpty;
        public bool[] IsPinned;
        public bool NECornerIsTucked;
        public bool NWCornerIsTucked;
        public bool SECornerIsTucked;
        public bool SWCornerIsTucked;
        public int[] TileNumber;
    }
}
