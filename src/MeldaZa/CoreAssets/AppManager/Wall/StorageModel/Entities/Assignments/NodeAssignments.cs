/*
 * Holds the spring label, support label and point loads assigned to one node, stored under a data
 * contract. The copying constructor duplicates both labels and wraps each source point load in a
 * new PointLoadAssignment, so the copy never shares load objects with its source. Equality orders
 * the point loads by LoadCase on both sides before comparing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MeldaZa.CoreAssets.GUI.Framework.Core;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    [DataContract(Name = "NodeAssignments", Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
    public sealed class NodeAssignments : INodeAssignments
    {
        public NodeAssignments(INodeAssignments other)
        {
            SpringLabel  = other.SpringLabel;
            SupportLabel = other.SupportLabel;

            // Each point load is passed to the PointLoadAssignment copying constructor, so later
            // edits to either node's loads stay separate.
            PointLoads.AddRange(other.PointLoads.Select(item => new PointLoadAssignment(item)));
        }
        public NodeAssignments()
        {

        }
        [DataMember(Order = 0, Name = "SpringLabel")]
        public string SpringLabel
        {
            get;

            set;
        }

        [DataMember(Order = 10, Name = "SupportLabel")]
        public string SupportLabel
        {
            get;

            set;
        }

        [DataMember(Order = 20, Name = "PointLoads")]
        public List<PointLoadAssignment> PointLoads
        {
            get;

            set;
        } = new List<PointLoadAssignment>();

        /// <summary>
        /// A new list is built on every read, so adding to or removing from the result leaves
        /// PointLoads unchanged.
        /// </summary>
        [IgnoreDataMember]
        IList<IPointLoadAssignment> INodeAssignments.PointLoads => PointLoads.OfType<IPointLoadAssignment>().ToList();

        /// <summary>
        /// Returns true when either label has non-whitespace text or at least one point load
        /// exists; for example, a SpringLabel of "   " with no loads gives false.
        /// </summary>
        public bool HasAssignedProperties() => !String.IsNullOrWhiteSpace(SpringLabel)
                                               || !String.IsNullOrWhiteSpace(SupportLabel)
                                               || PointLoads.Any();

        public bool Equals(NodeAssignments other)
        {
            // Sorting both sides makes the result independent of list order: loads with cases [B,
            // A] and [A, B] compare pairwise as A–A, then B–B.
            var thisLoads  = PointLoads.OrderBy(x => x.LoadCase).ToList();
            var otherLoads = other.PointLoads.OrderBy(x => x.LoadCase).ToList();

            return String.Equals(SpringLabel, other.SpringLabel) &&
                   String.Equals(SupportLabel, other.SupportLabel) &&
                   CollectionsComparer.AreEqual(thisLoads, otherLoads, (p1, p2) => p1.AreEqual(p2));
        }
    }
}
