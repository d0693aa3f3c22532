/*
 * Implements IDrawingTriangulator like the default triangulator, but routes to
 * VisualMeshTriangulator.TriangulateRectangularPolygons instead. Callers select the rectangular
 * path by choosing this class, and the triangle list is returned unchanged.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
           "Microsoft.Naming",
           "CA1704:IdentifiersShouldBeSpelledCorrectly",
           MessageId = "Triangulator")]
    public sealed class RectangularDrawingTriangulator : IDrawingTriangulator
    {
        public IReadOnlyList<SystemTriangleData> Triangulate(IReadOnlyList<PolygonDrawingData> polygonsDrawingData, double offset)
            => VisualMeshTriangulator.TriangulateRectangularPolygons(polygonsDrawingData, offset);
    }
}
