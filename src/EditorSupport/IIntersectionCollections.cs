/*
 * Holds the point and line collections used with extended snap lines. These cover intersections
 * among shapes, stiffeners, plates, the drawing grid and the structural grid, plus centroids,
 * nodes, midpoints, edges and temporary or permanent points. Its methods refresh the collections
 * from a project context, sort or clear temporary points, clear disabled intersections, and
 * rebuild temporary extended lines from given points.
 */
using System.Collections.Generic;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping;

namespace EditorSupport
{
    internal interface IIntersectionCollections
    {
        List<Point3D> ShapeToDrawingGridIntersections { get; }

        List<Point3D> StructuralGridToDrawingGridIntersections { get; }

        List<Point3D> ShapeToShapeIntersections { get; }

        List<Point3D> ShapeToStructuralGridIntersections { get; }

        List<Point3D> TemporaryPoints { get; }

        List<Point3D> PermanentPoints { get; }

        List<Point3D> Centroids { get; }

        List<Point3D> Nodes { get; }

        List<Point3D> Midpoints { get; }

        List<Point3D> Shapes { get; }

        List<Point3D> LinearObjects { get; }

        List<Point3D> StructuralGrid { get; }

        /// <summary>
        /// This is the only settable list, so callers may replace it outright. Every other list is
        /// get-only and can only be changed in place.
        /// </summary>
        List<MeldaZa.Products.Wall.Editor.Core.NodePoint> NodePoints { get; set; }

        List<Point3D> StiffenersDrawingGridIntersections { get; }

        List<Point3D> StiffenersToStiffenersIntersections { get; }

        List<Point3D> StiffenersToPlatesIntersections { get; }

        List<Point3D> StiffenersStructuralGridIntersections { get; }

        /// <summary>
        /// Nested lists: each inner list is its own sequence of points, unlike the flat point lists
        /// above.
        /// </summary>
        List<List<Point3D>> ShapeEdges { get; }

        List<List<Point3D>> StiffenerEdges { get; }

        List<Point3D> LinearObjectCentroids { get; }

        List<ExtendedSnapLineData> ShapesExtendedLines { get; }

        List<ExtendedSnapLineData> NodesExtendedLines { get; }

        List<ExtendedSnapLineData> StiffenerExtendedLines { get; }

        List<ExtendedSnapLineData> TemporaryExtendedLines { get; }

        ExtendedSnapLinesIntersections AllExtendedIntersections { get; }

        List<ExtendedSnapLinesIntersections> ExtendedIntersectionSubsets { get; }

        void UpdateFromModelArgs(IWallProjectContext context);

        void SortTemporaryPoints();

        void ClearTemporaryPoints();

        void ClearDisabledIntersections();

        void UpdateTemporaryExtendedLines(IList<Point3D> points);
    }
}
