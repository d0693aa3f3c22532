using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using System.Diagnostics;
using WallUnitsModel;

namespace MeldaZa.Products.Wall.Model.Entities
{
    /// <summary>
    /// Represents a node model.
    /// </summary>
    [DebuggerDisplay("{DisplayId}, {Location}")]
    internal sealed class NodeModel : UndoableBaseEx, INodeDefinition, INode
    {
        private Point location;

        private int id;

        /// <summary>
        /// The default assignments are replaced in the copy constructors, so every node has a
        /// non-null assignments object.
        /// </summary>
        private readonly NodeAssignmentsModel assignments = new NodeAssignmentsModel();
        /// <summary>
        /// Point is kept in step with Location only through the Location setter.
        /// </summary>
        private devDept.Geometry.Point3D point = new devDept.Geometry.Point3D();

        /// <summary>
        /// Constructirs a new <see cref="NodeModel"/> object.
        /// </summary>
        public NodeModel()
        { }

        /// <summary>
        /// Constructirs a new <see cref="NodeModel"/> object.
        /// </summary>
        /// <param name="node">Other <see cref="INode"/>.</param>
        public NodeModel(INode node)
        {
            // Going through the setter also rebuilds Point; the source node must not be null, or
            // this line throws.
            Location = node.Location;
            Id = node.Id;
            assignments = new NodeAssignmentsModel(node.NodeAssignments);
        }

        /// <summary>
        /// Constructirs a new <see cref="NodeModel"/> object.
        /// </summary>
        /// <param name="node">Other <see cref="INodeDefinition"/>.</param>
        public NodeModel(INodeDefinition node)
        {
            Location = node.Location;
            Id = node.Id;
            // This cast throws if the source's assignments are not an INodeAssignmentsModel.
            assignments = new NodeAssignmentsModel((INodeAssignmentsModel)node.Assignments);
        }

        /// <inheritdoc />
        INodeAssignments INode.NodeAssignments => Assignments;

        /// <summary>
        /// Gets the property bag for a node.
        /// </summary>
        public NodeAssignmentsModel Assignments => assignments;

        /// <summary>
        /// Gets or sets node location.
        /// </summary>
        public Point Location
        {
            get { return location; }
            set
            {
                // The change check keeps Point from being rebuilt when the value is unchanged;
                // this setter raises no change notification and records no undo step.
                if (location != value)
                {
                    location = value;
                    // Only X and Y are taken, so Point lies in the Z = 0 plane.
                    Point = new devDept.Geometry.Point3D(value.X, value.Y);
                }
            }
        }

        /// <summary>
        /// Point
        /// </summary>
        public devDept.Geometry.Point3D Point { get => point; private set => point = value; }

        /// <summary>
        /// Gets or sets the Data ID.
        /// </summary>
        public int Id { get { return id; } set => SetProperty(ref id, value, "Id"); }

        /// <summary>
        /// Gets the display ID.
        /// </summary>
        public string DisplayId => string.Format("N{0}", Id);

        /// <summary>
        /// Produces storage models out of this object.
        /// </summary>
        /// <returns>Converted memento.</returns>
        public MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Node ToNode()
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Node((INode)this);
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>Created copy.</returns>
        public NodeModel Clone()
        {
            // The clone shares spring and support definitions; DeepClone replaces them with
            // copies.
            return new NodeModel((INodeDefinition)this);
        }

        /// <summary>
        /// Creates a copy of this object including copies of its definitions.
        /// </summary>
        /// <returns>Created copy.</returns>
        public NodeModel DeepClone()
        {
            // Definitions that are present are copied so that the clone does not share them; null
            // ones stay null.
            NodeModel nodeModel = Clone();
            if (nodeModel.Assignments.SpringDefinition != null)
            {
                nodeModel.Assignments.SpringDefinition = new SpringDefinitionModel((ISpringDefinition)nodeModel.Assignments.SpringDefinition);
            }

            if (nodeModel.Assignments.SupportDefinition != null)
            {
                nodeModel.Assignments.SupportDefinition = new SupportDefinitionModel((ISupportDefinition)nodeModel.Assignments.SupportDefinition);
            }

            return nodeModel;
        }
    }
}
