/*
 * Builds a surface that floats above a plate mesh at the height of the Wz arrows of a linearly
 * varying area load. Update takes each triangle corner from OriginalMesh and raises its Z by an
 * arrow length scaled by the load at that corner's Y. It also adds the uniform load offset and the
 * layer offset, writes the point into this entity's own Vertices, then regenerates, recomputes
 * normals and recompiles. Heights are multiplied by the screen-to-world factor measured on
 * FullPlateMesh, so Update has to run again whenever that factor changes for the surface to stay
 * at the arrow tips.
 */
using System;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Serialization;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using Point3D = devDept.Geometry.Point3D;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class LinearAreaLoadWzPolygonEntity : CustomMeshEntity, IInvariantScreenSizeEntity, IUpdatableMeshEntity
    {
        public LinearAreaLoadWzPolygonEntity(
            EyeshotEditor editor,
            Mesh originalMesh,
            Mesh fullPlateMesh)
            : base(originalMesh)
        {
            Editor = editor;
            OriginalMesh = originalMesh;
            // The original mesh is regenerated and compiled once here because Update only reads
            // its vertices and never rebuilds it.
            OriginalMesh.Regen(0);
            OriginalMesh.Compile(new CompileParams(Editor));
            FullPlateMesh = fullPlateMesh;
        }

        public EyeshotEditor Editor { get; set; }
        public Mesh OriginalMesh { get; set; }
        public Mesh FullPlateMesh { get; set; }

        public double CustomScale { get; set; }

        public LinearAreaLoadData LinearAreaLoad { get; set; }

        public double UniformAreaLoadWzValue { get; set; }
        public double MaxAbsWzLoadValue { get; set; }
        public double UniformAreaLoadLayerOffset { get; set; }
        public double LinearAreaLoadLayerOffset { get; set; }

        private static readonly LoadsArrowGeometryFactory geometryFactory = new();
        private static readonly LinearAreaLoadCalculator linearAreaLoadCalculator = new();

        public void Update()
        {
            // Measured on the full plate rather than on this partial mesh, so every piece of the
            // load uses the same factor.
            var screenToWorld = Editor.ComputePreciseScreenToWorld(FullPlateMesh);
            var uniformAreaLoadOffset = CalculateUniformAreaLoadOffset(screenToWorld);
            // A vertex shared by several triangles is rewritten once per triangle with the same
            // value, since each result depends only on the untouched OriginalMesh point; writing
            // by the original indices requires this entity's Vertices to use the same indexing.
            foreach (var triangle in OriginalMesh.Triangles)
            {
                var point = (Point3D)OriginalMesh.Vertices[triangle.V1].Clone();
                point.Z += CalculateDistanceAtPoint(point, screenToWorld) + uniformAreaLoadOffset + LinearAreaLoadLayerOffset;
                Vertices[triangle.V1] = point;

                point = (Point3D)OriginalMesh.Vertices[triangle.V2].Clone();
                point.Z += CalculateDistanceAtPoint(point, screenToWorld) + uniformAreaLoadOffset + LinearAreaLoadLayerOffset;
                Vertices[triangle.V2] = point;

                point = (Point3D)OriginalMesh.Vertices[triangle.V3].Clone();
                point.Z += CalculateDistanceAtPoint(point, screenToWorld) + uniformAreaLoadOffset + LinearAreaLoadLayerOffset;
                Vertices[triangle.V3] = point;
            }

            Regen(0);
            UpdateNormals();
            Compile(new CompileParams(Editor));
        }

        private double CalculateDistanceAtPoint(Point3D point, double screenToWorld)
        {
            var linearAreaLoadValue = linearAreaLoadCalculator.Calculate(LinearAreaLoad, point.Y);
            // Scales the full arrow length by the load's share of the largest absolute Wz. For
            // example, Wz = -5 with a maximum of 10 gives 0.5. A zero maximum falls back to full
            // length, and the absolute value keeps the height above the plate for either sign.
            var coeff = MaxAbsWzLoadValue != 0.0 ? Math.Abs(linearAreaLoadValue.Wz) / MaxAbsWzLoadValue : 1;
            return screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) * coeff * CustomScale;
        }

        private double CalculateUniformAreaLoadOffset(double screenToWorld)
        {
            // A zero uniform load adds no height and also drops UniformAreaLoadLayerOffset, so the
            // linear surface then starts directly on the plate.
            if (UniformAreaLoadWzValue == 0.0) return 0;
            var coeff = MaxAbsWzLoadValue != 0.0 ? Math.Abs(UniformAreaLoadWzValue) / MaxAbsWzLoadValue : 1;
            return screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) * coeff * CustomScale + UniformAreaLoadLayerOffset;
        }
    }
}
