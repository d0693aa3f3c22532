/*
 * Holds a triangle mesh as a vertex list plus index triangles that point into it. It can merge
 * other meshes into itself by appending their vertices and shifting their triangle indices, and
 * Clone copies each vertex through ConvertD3D and clones each triangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    public sealed class MeshData
    {
        public MeshData()
        {
            Vertices = new List<Point3D>();
            Triangles = new List<devDept.Geometry.IndexTriangle>();
        }

        /// <summary>
        /// Stores the given lists without copying them, so later changes made through either
        /// reference are seen by both.
        /// </summary>
        public MeshData(List<Point3D> vertices, List<devDept.Geometry.IndexTriangle> triangles)
        {
            Vertices = vertices;
            Triangles = triangles;
        }

        public List<Point3D> Vertices { get; }
        public List<devDept.Geometry.IndexTriangle> Triangles { get; }

        /// <summary>
        /// A mesh that has vertices but no triangles, or triangles but no vertices, counts as
        /// empty.
        /// </summary>
        public bool IsEmpty => Vertices.Count == 0 || Triangles.Count == 0;

        public void Append(MeshData other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            if (!other.IsEmpty)
            {
                Append(other.Vertices, other.Triangles);
            }
        }

        public void Append(IList<Point3D> vertices, IList<devDept.Geometry.IndexTriangle> triangles)
        {
            if (vertices == null)
            {
                throw new ArgumentNullException(nameof(vertices));
            }

            if (triangles == null)
            {
                throw new ArgumentNullException(nameof(triangles));
            }

            // Nothing is appended unless both lists have items, so vertices without triangles are
            // never added.
            if (vertices.Any() && triangles.Any())
            {
                // Incoming indices are relative to the incoming vertex list, so each one is
                // shifted by the current vertex count. Appending triangle (0,1,2) to a mesh with 4
                // vertices adds (4,5,6).
                int offset = Vertices.Count;
                ListHelper.EnsureTotalCapacity(Vertices, vertices.Count + offset);
                ListHelper.EnsureTotalCapacity(Triangles, triangles.Count + Triangles.Count);
                Vertices.AddRange(vertices.Select(v => v.ConvertD3D()));
                foreach (devDept.Geometry.IndexTriangle index in triangles)
                {
                    Triangles.Add(new devDept.Geometry.IndexTriangle(offset + index.V1, offset + index.V2, offset + index.V3));
                }
            }
        }

        public MeshData Clone()
        {
            return new MeshData(Vertices.Select(x => x.ConvertD3D()).ToList(), Triangles.Select(t => (devDept.Geometry.IndexTriangle)t.Clone()).ToList());
        }
    }
}
