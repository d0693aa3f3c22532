/*
 * Implements IDrawingTriangulator by passing the polygons and offset straight to
 * VisualMeshTriangulator.Triangulate and returning its triangle list unchanged. Any handling of
 * empty input or of the offset belongs to that method.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
           "Microsoft.Naming",
           "CA1704:IdentifiersShouldBeSpelledCorrectly",
           MessageId = "Triangulator")]
    public sealed class DefaultDrawingTriangulator : IDrawingTriangulator
    {
        public IReadOnlyList<SystemTriangleData> Triangulate(IReadOnlyList<PolygonDrawingData> polygonsDrawingData, double offset)
            => VisualMeshTriangulator.Triangulate(polygonsDrawingData, offset);
    }
}
