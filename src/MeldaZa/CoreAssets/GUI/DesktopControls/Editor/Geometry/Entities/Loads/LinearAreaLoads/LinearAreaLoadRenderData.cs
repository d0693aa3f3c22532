/*
 * Holds the per-load inputs the factory reads to build one load's entities: the load mesh, the
 * load values, the bounding box and arrow options.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads
{
    public sealed class LinearAreaLoadRenderData
    {
        public Mesh OriginalMesh { get; set; }

        public LinearAreaLoadData LinearAreaLoad { get; set; }

        public BoundingBoxData BoundingBoxData { get; set; }

        public bool ShouldShiftArrows { get; set; }

        public double UniformAreaLoadWzValue { get; set; }

        /// <summary>
        /// Passed to the Wx/Wy grid entity to test whether a point lies inside the load's shape.
        /// </summary>
        public Predicate<Point3D> IsInsideShape { get; set; }
    }
}
