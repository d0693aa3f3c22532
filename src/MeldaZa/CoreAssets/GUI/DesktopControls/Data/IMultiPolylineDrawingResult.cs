/*
 * Describes several polylines drawn with one color and thickness, each given as its own list of 3D
 * points, sharing one closed flag and nullable translate and scale vectors.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "PolyLine")]
    public interface IMultiPolyLineDrawingResult : IDrawingResult
    {
        /// <summary>
        /// Each inner list is one separate polyline, so points never join across lists.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        IEnumerable<List<Point3D>> Positions { get; set; }

        Color LineColor { get; set; }

        bool IsClosed { get; set; }

        double LineThickness { get; set; }

        void SetTransforms(Vector3D2? translateVector, Vector3D2? scaleVector);

        void RecreateVisual(); // force the drawing to be recreated 
    }
}
