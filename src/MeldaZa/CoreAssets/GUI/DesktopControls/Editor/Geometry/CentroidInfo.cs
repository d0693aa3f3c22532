/*
 * Holds an optional centroid point and a flag telling whether that point lies inside its shape.
 */
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    public sealed class CentroidInfo
    {
        public Point? Centroid { get; set; }

        public bool IsCentroidInsideShape { get; set; }

    }
}
