/*
 * Represents a point in the model with an integer Id, a location and node assignments, stored
 * under the data contract name NodeAssignments rather than Node. Besides copying from any INode,
 * it offers a value comparison through IsEqual, which checks the Id, the location and the
 * assignments.
 */
using System;
using System.Runtime.Serialization;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Data;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities
{
#pragma warning disable 1591

    /// <summary>
    ///     Node
    /// </summary>
    [DataContract(Name = "NodeAssignments", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class Node : INode
    {
        public Node()
        {
        }

        public Node(Point location)
        {
            Location = location;
        }

        public Node(INode other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // The Id is kept, so the copy and the source share an identity while their assignments
            // are separate objects.
            Id = other.Id;
            Location = other.Location;
            Assignments = new NodeAssignments(other.NodeAssignments);
        }

        [DataMember(Name = "Id", Order = 0)]
        public int Id { get; set; }

        [DataMember(Name = "Location", Order = 10)]
        public Point Location { get; set; }
        [DataMember(Name = "Assignments", Order = 20)]
        public NodeAssignments Assignments { get; set; } = new NodeAssignments();

        INodeAssignments INode.NodeAssignments
        {
            get { return Assignments; }
        }

        public bool HasAssignedProperties()
        {
            return Assignments.HasAssignedProperties();
        }

        /// <summary>
        /// IsEqual does not override object.Equals, and GetHashCode is not overridden either, so
        /// ==, Dictionary and HashSet still compare Node instances by reference.
        /// </summary>
        public bool IsEqual(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Since Node is sealed, this test passes only for another Node.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((Node) obj);
        }

        protected bool Equals(Node other)
        {
            return Id == other.Id && Location.Equals(other.Location) && Assignments.Equals(other.Assignments);
        }
    }

#pragma warning restore 1591
}
