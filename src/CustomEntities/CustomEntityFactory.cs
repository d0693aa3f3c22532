/*
 * Builds the Eyeshot entities the editor draws for model elements. CreateCustomMesh preallocates a
 * mesh's vertex and triangle arrays, and AppendFanTriangles then fills them one polygon at a time,
 * returning the next free triangle slot for the following call. CreateCustomLinearPath makes a
 * coloured polyline lifted above the mesh faces.
 */
namespace CustomEntities;

using global::devDept.Graphics;
using global::devDept.Eyeshot.Entities;
using System;
using System.Collections.Generic;
using System.Drawing;
using global::devDept.Geometry;
using global::Codes;
using global::Palettes;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

internal static class CustomEntityFactory
{
    public static int AppendFanTriangles(Point3D[] verticesToAdd, CustomMeshEntity mesh, int vertexIndexOffset,
        DrawingElementBase tri, int triIndex, Dictionary<int, int> indexByModelIdMap, Color? colorToApply = null)
    {
        // The mesh arrays must already have room for these vertices at vertexIndexOffset and for
        // the new triangles from triIndex on.
        verticesToAdd.CopyTo(mesh.Vertices, vertexIndexOffset);
        // A polygon of n points gives n - 2 triangles; with fewer than three points the loop does
        // nothing, but the vertices are still copied.
        var triCount = tri.Points.Length - 2;
        int colorValue = colorToApply?.ToArgb() ?? tri.Color.ToArgb();

        for (int i = 0; i < triCount; i++)
        {
            // Every triangle shares the first vertex (a fan). For five points at offset o this
            // gives (o, o+1, o+2), (o, o+2, o+3) and (o, o+3, o+4).
            mesh.Triangles[triIndex] = new ColorTriangle(vertexIndexOffset, vertexIndexOffset + i + 1, vertexIndexOffset + i + 2, colorValue);
            // Records which model element each triangle came from, keyed by triangle index.
            indexByModelIdMap[triIndex] = tri.Id;
            triIndex++;
        }

        return triIndex;
    }

    public static CustomMeshEntity CreateCustomMesh(int triangleCount, int vertexCount)
    {
        var shapeMesh = new CustomMeshEntity
        {
            ColorMethod = colorMethodType.byLayer,
            Triangles = new IndexTriangle[triangleCount],
            VisualOrder = DrawingConstants.Epsilon,
            Vertices = new Point3D[vertexCount],
            EdgeStyle = global::devDept.Geometry.Entities.GMesh.edgeStyleType.EdgesOnTop,
            ShaderType = shaderType.PhongBlinn,
            EntityData = new Dictionary<int, int>()
        };

        return shapeMesh;
    }

    public static CustomLinearPath CreateCustomLinearPath(IList<Point3D> points, Color color, int triangleDepth = 1)
    {
        var polyline = new CustomLinearPath(points);
        // Lifting the path by the small line offset times the depth keeps it drawn above mesh faces at
        // lower depths.
        polyline.Translate(0, 0, DrawingConstants.LineOffsetSmall * triangleDepth);
        polyline.Color = color;
        polyline.ColorMethod = colorMethodType.byLayer;
        polyline.VisualOrder = DrawingConstants.LineOffsetSmall;
        return polyline;
    }
}
