using System.Collections.Generic;
using ContourEngine;
using devDept.Geometry;
using Microsoft.SqlServer.Types;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// One rectangular cell of the wall mesh, placed by Row and Column and bounded by four corner
    /// joints.
    /// </summary>
    public sealed class MeshElement
    {
        public MeshElement()
        {
        }

        public int Id { get; set; }

        /// <summary>
        /// Zero-based position derived from the one-based Id, so Id 1 gives index 0.
        /// </summary>
        public int Index => Id - 1;

        public ShapeData Shape { get; set; }

        public Plate ModelShape { get; set; }

        internal NetTopologySuite.Geometries.Geometry ElementGeometry { get; set; }

        internal SqlGeometry SqlGeometry { get; set; }

        public ShapeGeometry ShapeGeometry { get; set; }
        public BoundingBoxDataLight BoundingBox { get; set; }

        public double Width { get; set; }

        public double MaxAspectRatio { get; set; }
        public double Height { get; set; }
        public double Area { get; set; }
        public int Column { get; set; }
        public Point3D Center { get; set; }

        public int Row { get; set; }

        public bool IsSmallElement { get; set; }

        public MeshJoint BottomLeftJoint { get; set; }

        public MeshJoint BottomRightJoint { get; set; }
        public MeshJoint TopLeftJoint { get; set; }

        public MeshJoint TopRightJoint { get; set; }

        /// <summary>
        /// A new list is built on every read, so adding to it does not change the joints; the order
        /// here is left column first, unlike JointsInContourOrder.
        /// </summary>
        public List<MeshJoint> Joints =>
            new List<MeshJoint> {BottomLeftJoint, TopLeftJoint, BottomRightJoint, TopRightJoint};

        private int[] Nodes;

        internal CornerValues NodalValues { get; set; }
        internal CornerValues DisplacementValues { get; set; }

        /// <summary>
        /// Determines whether this MeshElement is related to any vertical stiffener.
        /// </summary>
        public bool IsVerticalStiffenerElement => VerticalStiffener != null;

        /// <summary>
        /// Determines whether this MeshElement is related to any horizontal stiffener.
        /// </summary>
        public bool IsHorizontalStiffenerElement => HorizontalStiffener != null;

        public bool IsAssigned => Shape != null && ModelShape != null;

        public ILinearObject VerticalStiffener { get; set; }

        public ILinearObject HorizontalStiffener { get; set; }

        public ILinearObject RightVerticalStiffener { get; set; }

        public ILinearObject TopHorizontalStiffener { get; set; }

        /// <summary>
        /// With vertical true the pair is VerticalStiffener and HorizontalStiffener; with vertical
        /// false it is RightVerticalStiffener and TopHorizontalStiffener, so the flag picks the
        /// pair, not the direction.
        /// </summary>
        public ILinearObject GetStiffener(bool vertical, bool first)
        {
            if (vertical)
            {
                return first ? VerticalStiffener : HorizontalStiffener;
            }

            return first ? RightVerticalStiffener : TopHorizontalStiffener;
        }

        /// <summary>
        /// Uses the same flag mapping as GetStiffener, so a value set here is read back by
        /// GetStiffener with the same arguments.
        /// </summary>
        public void SetStiffener(bool vertical, bool first, ILinearObject linearObject)
        {
            if (vertical)
            {
                if (first)
                    VerticalStiffener = linearObject;
                else
                    HorizontalStiffener = linearObject;
            }
            else
            {
                if (first)
                    RightVerticalStiffener = linearObject;
                else
                    TopHorizontalStiffener = linearObject;
            }
        }

        /// <summary>
        /// Gets the joints of the mesh element in contours order.
        /// </summary>
        public IEnumerable<MeshJoint> JointsInContourOrder
        {
            // Counter-clockwise from the bottom left, matching the order of GetJointIds.
            get
            {
                yield return BottomLeftJoint;
                yield return BottomRightJoint;
                yield return TopRightJoint;
                yield return TopLeftJoint;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the element belongs to a stiffened side of the wall in the vertical direction.
        /// </summary>
        internal bool IsVerticalStiffenerRelated { get; set; }

        /// <summary>
        /// Gets a value indicating whether the element belongs to a stiffened side of the wall in the horizontal direction.
        /// </summary>
        internal bool IsHorizontalStiffenerRelated { get; set; }

        /// <summary>
        /// Returns the Element Joint Ids in the order used for a mesh.
        /// </summary>
        /// <returns>The Element Joint Ids in the order used for a mesh.</returns>
        public int[] GetJointIds()
        {
            // The ids are cached on first success; joints changed later are not reflected in the
            // returned array.
            if (Nodes != null) return Nodes;

            // The last test uses the non-short-circuit operator, which gives the same result here
            // because both sides are plain bool checks.
            if (BottomLeftJoint != null && BottomRightJoint != null && TopRightJoint != null & TopLeftJoint != null)
            {
                Nodes = new[]
                {
                    BottomLeftJoint.JointId,
                    BottomRightJoint.JointId,
                    TopRightJoint.JointId,
                    TopLeftJoint.JointId
                };
                return Nodes;
            }

            // Returns null and caches nothing while any corner is unset, so a later call can still
            // succeed.
            return null;
        }

        internal void SetBottomLeftJoint(MeshJoint joint) => BottomLeftJoint = joint;

        internal void SetTopLeftJoint(MeshJoint joint) => TopLeftJoint = joint;

        internal void SetBottomRightJoint(MeshJoint joint) => BottomRightJoint = joint;

        internal void SetTopRightJoint(MeshJoint joint) => TopRightJoint = joint;
    }
}
