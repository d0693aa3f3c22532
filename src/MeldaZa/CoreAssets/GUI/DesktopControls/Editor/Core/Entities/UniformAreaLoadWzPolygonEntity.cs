/*
 * Keeps a mesh raised above a plate, using the same height formula as the arrows entity's lines.
 * Update copies each triangle vertex of OriginalMesh and raises it along Z by the scaled arrow
 * height plus LayerOffset. It writes each copy into this entity's Vertices at the same index, then
 * regenerates and recompiles against the editor. The height depends on the screen-to-world factor
 * at call time, so Update has to run again after that factor changes.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using System;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class UniformAreaLoadWzPolygonEntity : CustomMeshEntity, IInvariantScreenSizeEntity, IUpdatableMeshEntity
    {
        private static readonly LoadsArrowGeometryFactory geometryFactory = new LoadsArrowGeometryFactory();
        
        public UniformAreaLoadWzPolygonEntity(EyeshotEditor editor, Mesh originalMesh)
            : base(originalMesh)
        {
            Editor = editor;
            OriginalMesh = originalMesh;
        }

        public EyeshotEditor Editor { get; set; }
        public Mesh OriginalMesh { get; set; }
        public double CustomScale { get; set; }
        public double WzLoadValue { get; set; }
        public double MaxAbsWzLoadValue { get; set; }
        public double LayerOffset { get; set; }

        public void Update()
        {
            var distance = CalculateDistance();

            // A vertex shared by several triangles is written once per triangle, each time with
            // the same value. Vertices no triangle uses keep their old position, and cloning
            // leaves OriginalMesh unchanged.
            foreach (var triangle in OriginalMesh.Triangles)
            {
                var top1 = (Point3D)OriginalMesh.Vertices[triangle.V1].Clone();
                top1.Z += distance + LayerOffset;
                Vertices[triangle.V1] = top1;

                var top2 = (Point3D)OriginalMesh.Vertices[triangle.V2].Clone();
                top2.Z += distance + LayerOffset;
                Vertices[triangle.V2] = top2;

                var top3 = (Point3D)OriginalMesh.Vertices[triangle.V3].Clone();
                top3.Z += distance + LayerOffset;
                Vertices[triangle.V3] = top3;
            }

            // Regenerating before compiling is needed so the new vertex positions reach the
            // graphics data.
            Regen(0);
            Compile(new CompileParams(Editor));
        }

        /// <summary>
        /// Uses the same formula as the arrows entity, except that screenToWorld is taken from
        /// OriginalMesh.
        /// </summary>
        private double CalculateDistance()
        {
            var screenToWorld = Editor.ComputePreciseScreenToWorld(OriginalMesh);
            double factorTopValue = MaxAbsWzLoadValue != 0 ? Math.Abs(WzLoadValue) / MaxAbsWzLoadValue : 1.0;
            
            return screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) *
                   factorTopValue * CustomScale;
        }
    }
}
