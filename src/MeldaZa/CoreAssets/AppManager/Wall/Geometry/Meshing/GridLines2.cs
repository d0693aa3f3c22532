using System.Collections.Generic;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// The sorted X and Y coordinates of the mesh lines; each line starts a column or row of cells.
    /// </summary>
    public sealed class GridLines2
    {
        public GridLines2(int capacity)
        {
            LinesX = new List<double>(capacity);
            LinesY = new List<double>(capacity);
        }

        public List<double> LinesX { get; }

        public List<double> LinesY { get; }

        public int CountX => LinesX.Count;

        public int CountY => LinesY.Count;
    }
}
