/*
 * Converts planar shapes into triangle meshes with the Eyeshot Utility.Triangulate routines.
 * Triangulate cleans an NTS polygon and produces a GMesh, reporting success through its return
 * value. TriangulateEyeshot handles each ShapeData: single convex outlines get a direct fan, and
 * other shapes use the outer polygon with the rest as holes. Each mesh is collected on its own and
 * also appended into one combined mesh. Zero-area triangles are removed from the combined mesh and
 * from every per-shape mesh at the end.
 */
using devDept.Geometry;
using devDept.Geometry.Entities;
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using Logging2;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;

public static class TriangulationHelper
{
    public static bool Triangulate(Polygon polygon, out GMesh mesh)
    {
        if (polygon == null)
        {
            throw new ArgumentNullException(nameof(polygon));
        }

        mesh = null;

        if (polygon.IsEmpty || !polygon.IsValid)
        {
            return false;
        }

        var inputPolygon = polygon;

        // Small polygons (area below 1) and near-circular ones use threshold 0, so only truly
        // collinear points are removed. Their short edges form tiny triangles that a positive
        // threshold would wrongly treat as collinear.
        var threshold = polygon.Area < 1 || NtsGeometryHelper.IsCircle(polygon, 0.003) ? 0 : 0.00001;
        polygon = GeometrySimplifier.RemoveCollinearVertices(polygon, threshold);

        // If simplification leaves nothing usable, the original valid polygon is triangulated
        // instead.
        if (polygon == null || polygon.IsEmpty || !polygon.IsValid)
        {
            polygon = inputPolygon;
        }

        // Coordinates flattens the shell and any holes into one list, including their closing
        // points.
        var vertices = polygon.Coordinates.Select(p => new Point3D(p.X, p.Y)).ToList();

        var triangles = new List<IList<Point3D>>();

        var segments = new List<Segment3D>();

        mesh = Utility.Triangulate(vertices, triangles, new List<Point3D>(), segments);

        // The out mesh may be non-null even when false is returned, if Eyeshot built a mesh that
        // fails validation.
        if (mesh == null || !mesh.IsValid(null)) return false;
        return true;
    }

    public static List<MeshData> TriangulateEyeshot(List<ShapeData> effectiveShapes, out MeshData complexMesh)
    {
        var shapeTriangles = new List<MeshData>();
        complexMesh = new MeshData();
        if (!effectiveShapes.Any())
        {
            return shapeTriangles;
        }

        foreach (var effectiveShape in effectiveShapes)
        {
            // Single convex outlines skip the general triangulator.
            if (TryTriangulateSimpleFigure(effectiveShape, out var simpleConvex))
            {
                shapeTriangles.Add(simpleConvex);
                complexMesh.Append(simpleConvex.Clone());
                continue;
            }

            // The first polygon is taken as the outer boundary and every following polygon as a
            // hole.
            var outer = effectiveShape.Polygons.First().Points2D.Select(p => Converter.ConvertD2D(p)).ToList();
            var inner = effectiveShape.Polygons.Skip(1)
                                      .Select(p => p.Points2D.Select(pt => Converter.ConvertD2D(pt)).ToList()).ToList<IList<Point2D>>();

            // A shape that fails here is logged and skipped, so the returned list can hold fewer
            // meshes than there were input shapes.
            if (!Utility.Triangulate(outer, inner, true, out var vertices, out var triangles))
            {
                LogService.LogWarning(() => "Triangulation failed");
                continue;
            }

            var eyeMesh = new MeshData(vertices.Transform(x => Converter.ConvertD3D(x)), triangles.ToList());
            shapeTriangles.Add(eyeMesh);
            complexMesh.Append(eyeMesh.Clone());
        }

        // This final filter also covers the fans built for 3- and 4-point shapes, which return
        // before their own filtering.
        FilterZeroAreaTriangles(complexMesh);
        foreach (var mesh in shapeTriangles)
        {
            FilterZeroAreaTriangles(mesh);
        }

        return shapeTriangles;
    }

    private static void FilterZeroAreaTriangles(MeshData mesh)
    {
        // The loop walks backwards so that RemoveAt does not shift triangles that have not been
        // checked yet. Vertices are kept even if no triangle uses them.
        for (var i = mesh.Triangles.Count - 1; i >= 0; i--)
        {
            var triangle = mesh.Triangles[i];
            var area = EyeshotGeometry.Area(mesh.Vertices[triangle.V1], mesh.Vertices[triangle.V2], mesh.Vertices[triangle.V3]);
            if (area <= 1e-06)
            {
                mesh.Triangles.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Succeeds only for exactly one convex polygon. A closing point equal to the first one is
    /// dropped, and the remaining count points are fanned from vertex 0.
    /// </summary>
    private static bool TryTriangulateSimpleFigure(ShapeData effectiveShapes, out MeshData mesh)
    {
        mesh = null;
        if (effectiveShapes.PolygonsCount != 1)
        {
            return false;
        }

        var polygon = effectiveShapes.Polygons[0];
        if (!polygon.IsConvex)
        {
            return false;
        }

        var count = polygon.Points2DCount;
        if (polygon.Points2D.First() == polygon.Points2D.Last())
        {
            count = polygon.Points2DCount - 1;
        }

        mesh = new MeshData();

        var points = polygon.Points2D;
        mesh.Vertices.EnsureTotalCapacity(count);
        mesh.Triangles.EnsureTotalCapacity(count);
        for (var i = 0; i < count; i++)
        {
            var p = points[i];
            mesh.Vertices.Add(new Point3D(p.X, p.Y));
        }

        if (count == 3)
        {
            mesh.Triangles.Add(new IndexTriangle(0, 1, 2));
            return true;
        }
        else if (count == 4)
        {
            mesh.Triangles.Add(new IndexTriangle(0, 1, 2));
            mesh.Triangles.Add(new IndexTriangle(0, 2, 3));
            return true;
        }
        else
        {
            // Builds the fan triangles (0,i+1,i+2), giving count-2 triangles. A pentagon gives
            // (0,1,2), (0,2,3) and (0,3,4). With fewer than three points no triangle is added, yet
            // true is still returned.
            for (var i = 0; i < count - 2; i++)
            {
                mesh.Triangles.Add(new IndexTriangle(0, i + 1, i + 2));
            }
        }

        FilterZeroAreaTriangles(mesh);
        return true;
    }
}
