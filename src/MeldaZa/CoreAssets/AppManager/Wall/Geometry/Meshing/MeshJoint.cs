using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// Represents a point in the mesh of the wall geometry.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ID: {JointId}, Location: {Location}")]
    public sealed class MeshJoint
    {
        private Point _Location;
        private devDept.Geometry.Point3D _Location3D = new devDept.Geometry.Point3D();
        private List<IPointLoadAssignment> _PointLoads = new List<IPointLoadAssignment>(0);

        /// <summary>
        /// Row and Column are fixed at construction; JointId stays settable.
        /// </summary>
        public MeshJoint(Point location, int jointId, int row, int column)
        {
            Location = location;
            JointId = jointId;
            Row = row;
            Column = column;
        }

        /// <summary>
        /// Copies another joint to a new location; the support definition and point loads are
        /// copied into new instances so edits do not reach the source joint.
        /// </summary>
        public MeshJoint(Point location, MeshJoint other)
        {
            Location = location;
            JointId = other.JointId;
            Column = other.Column;
            Row = other.Row;
            NodeId = other.NodeId;
            StiffenerId = other.StiffenerId;
            SupportDefinition = other.SupportDefinition != null
                ? new SupportDefinition(other.SupportDefinition)
                : null;
            SpringLabel = other.SpringLabel;
            // Adds to the list the field initialiser already created, so the joint starts with no
            // loads of its own.
            PointLoads.AddRange(other.PointLoads.Select(p => new PointLoadAssignment(p)));
        }

        /// <summary>
        /// Call before changing support settings so that SupportDefinition is not null.
        /// </summary>
        public void EnsureSupportDefinition()
        {
            if (SupportDefinition == null)
                SupportDefinition = new SupportDefinition();
        }


        /// <summary>
        /// The ID of the node in the geometry.
        /// </summary>
        public int JointId { get; set; }

        /// <summary>
        /// Gets the index the joint has in wall.MeshData.MeshJoints .
        /// </summary>
        public int Index => JointId - 1;

        /// <summary>
        /// Gets the row this joint hast in the wall mesh.
        /// </summary>
        public int Row { get; }

        /// <summary>
        /// Gets the column this joint has in the wall mesh.
        /// </summary>
        public int Column { get; }

        /// <summary>
        /// Gets or sets the location we is relative to the bottom left corner of the contours.
        /// </summary>
        public Point Location
        {
            get => _Location;
            set
            {
                // An equal location is skipped, so the derived 3D points are only rebuilt on a
                // real change.
                if (_Location == value) return;
                _Location = value;
                // Keeps Location3D and LocationInternal in step with Location; neither is set on
                // its own from outside.
                Location3D = new devDept.Geometry.Point3D(value.X, value.Y);
                LocationInternal = new Point3D(value.X, value.Y);
            }
        }

        /// <summary>
        /// Gets the 3D location we is relative to the bottom left corner of the contours.
        /// </summary>
        public devDept.Geometry.Point3D Location3D
        {
            get => _Location3D;
            private set => _Location3D = value;
        }

        internal Point3D LocationInternal { get; set; }

        /// <summary>
        /// Gets or sets the id of the linear object, which is responsible for the existence of this joint.
        /// </summary>
        public int StiffenerId { get; set; }

        /// <summary>
        /// Gets or sets the id of the model node which is assigned to this joint.
        /// </summary>
        public int NodeId { get; set; }

        /// <summary>
        /// Gets or sets the support definition which is assigned to this joint.
        /// </summary>
        public ISupportDefinition SupportDefinition { get; set; }

        /// <summary>
        /// Gets or sets the list of point loads which are assigned to this joint.
        /// </summary>
        public List<IPointLoadAssignment> PointLoads
        {
            // The setter replaces the list, so a caller can set it to null; the constructors never
            // do.
            get => _PointLoads;
            set => _PointLoads = value;
        }

        /// <summary>
        /// Get or sets the label of the spring which is assigned to this joint.
        /// </summary>
        public string SpringLabel { get; set; }
    }
}
