/*
 * A labelled grid line with its location and the Position where it appeared in the file.
 */
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Grid.Model
{
    public sealed class GridLine
    {
        public string Label { get; set; }
        public double Location { get; set; }
        public Position FilePosition { get; set; }
    }
}
