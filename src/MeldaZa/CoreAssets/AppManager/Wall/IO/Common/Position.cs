namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Common
{
    /// <summary>
    /// A one-based line and column in an input file.
    /// </summary>
    public sealed class Position
    {
        // 1 by default as the left most position is not zero..
        public static Position Origin = new Position() { Line = 1, Column = 1 };

        public int Line { get; set; }
        public int Column { get; set; }

        public override string ToString()
        {
            return $"(line {Line}, column {Column})";
        }
    }
}
