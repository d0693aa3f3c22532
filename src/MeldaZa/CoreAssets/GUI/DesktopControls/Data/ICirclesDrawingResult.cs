/*
 * Describes a drawing of equal circles at a list of 3D points sharing one color, radius and side
 * count; GeneratePolylines switches whether polylines are produced, exposed read-only through
 * Polylines.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface ICirclesDrawingResult : IDrawingResult
    {
        // ReSharper disable once CoVariantArrayConversion
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        IList<Point3D> Points { get; set; }

        Color Color { get; set; }

        double Radius { get; set; }

        int Sides { get; set; }

        IEnumerable<PolyLine3D> Polylines { get; }

        bool GeneratePolylines { get; set; }
    }
}
