/*
 * Holds a plate's type, id, order, label and its uniform and linear area loads, stored under a
 * data contract. The copying constructor and CopyFrom both rebuild the two load lists from new
 * instances, so they never share load objects with their source. CopyFrom leaves Order unchanged,
 * while the constructor copies it. SortAssignments puts both load lists in ordinal LoadCase order.
 * PlateAssignmentComparer checks the scalar fields and both lists, and hashes the same six values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    [DataContract(Name = "PlateAssignments", Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
    public sealed class PlateAssignments : IPlateAssignments
    {
        public PlateAssignments(IPlateAssignments other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            PlateType  = other.PlateType;
            PlateId    = other.PlateId;
            Order      = other.Order;
            PlateLabel = other.PlateLabel;

            // Each source load is copied into a new object, so editing this plate's loads leaves
            // the source's loads unchanged.
            UniformAreaLoadAssignments.AddRange(other.UniformAreaLoadAssignments.Select(item => new UniformAreaLoadAssignment(item)));
            LinearAreaLoadAssignments.AddRange(other.LinearAreaLoadAssignments.Select(item => new LinearAreaLoadAssignment(item)));
        }

        public PlateAssignments()
        {

        }

        [DataMember(Name = "PlateType", Order = 0)]
        public ShapeType PlateType
        {
            get;

            set;
        }

        [DataMember(Name = "PlateId", Order = 10)]
        public int PlateId
        {
            get;

            set;
        }

        [DataMember(Name = "Order", Order = 20)]
        public int Order
        {
            get;

            set;
        }

        [DataMember(Name = "PlateLabel", Order = 30)]
        public string PlateLabel
        {
            get;

            set;
        }

        [DataMember(Name = "UniformAreaLoadAssignments", Order = 40)]
        public List<UniformAreaLoadAssignment> UniformAreaLoadAssignments
        {
            get;

            set;
        } = new List<UniformAreaLoadAssignment>();

        [DataMember(Name = "LinearAreaLoadAssignments", Order = 50)]
        public List<LinearAreaLoadAssignment> LinearAreaLoadAssignments
        {
            get;

            set;
        } = new List<LinearAreaLoadAssignment>();

        /// <summary>
        /// This interface view and the one below are rebuilt as new lists on every read and are
        /// excluded from serialization, so only the concrete lists are written.
        /// </summary>
        [IgnoreDataMember]
        IReadOnlyList<ILinearAreaLoadAssignment> IPlateAssignments.LinearAreaLoadAssignments => LinearAreaLoadAssignments.OfType<ILinearAreaLoadAssignment>().ToList();

        [IgnoreDataMember]
        IReadOnlyList<IUniformAreaLoadAssignment> IPlateAssignments.UniformAreaLoadAssignments => UniformAreaLoadAssignments.OfType<IUniformAreaLoadAssignment>().ToList();

        public void SortAssignments()
        {
            // Ordinal comparison sorts by character code, so "LC10" comes before "LC2" and
            // uppercase comes before lowercase. List.Sort is not stable, so loads with the same
            // LoadCase may swap places.
            UniformAreaLoadAssignments.Sort((x, y) => String.Compare(x.LoadCase, y.LoadCase, StringComparison.Ordinal));
            LinearAreaLoadAssignments.Sort((x, y) => String.Compare(x.LoadCase, y.LoadCase, StringComparison.Ordinal));
        }

        /// <summary>
        /// Refills the existing list instances rather than replacing them, so code holding a
        /// reference to either list sees the new contents. Order is not copied here, so the plate
        /// keeps its current position.
        /// </summary>
        public void CopyFrom(IPlateAssignments other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            PlateType  = other.PlateType;
            PlateId    = other.PlateId;
            PlateLabel = other.PlateLabel;
            // The lists are cleared first so that loads from the previous state do not remain next
            // to the copied ones.
            UniformAreaLoadAssignments.Clear();
            LinearAreaLoadAssignments.Clear();

            UniformAreaLoadAssignments.AddRange(other.UniformAreaLoadAssignments.Select(item => new UniformAreaLoadAssignment(item)));
            LinearAreaLoadAssignments.AddRange(other.LinearAreaLoadAssignments.Select(item => new LinearAreaLoadAssignment(item)));
        }
    }
}

/// <summary>
/// Equality comparer for plate assignments, for use in hash-based collections or comparisons that
/// need a value check.
/// </summary>
internal sealed class PlateAssignmentComparer : IEqualityComparer<PlateAssignments>
{
    public bool Equals(PlateAssignments a, PlateAssignments b)
    {
        // Same reference, including both arguments being null, counts as equal; only one null
        // counts as unequal.
        if (ReferenceEquals(a, b))
        {
            return true;
        }

        if (a is null)
        {
            return false;
        }

        if (b is null)
        {
            return false;
        }

        if (a.GetType() != b.GetType())
        {
            return false;
        }

        return a.PlateType == b.PlateType && a.PlateId == b.PlateId && a.Order == b.Order && a.PlateLabel == b.PlateLabel && Equals(a.UniformAreaLoadAssignments, b.UniformAreaLoadAssignments) && Equals(a.LinearAreaLoadAssignments, b.LinearAreaLoadAssignments);
    }

    /// <summary>
    /// PlateType is cast to int before combining. HashCode.Combine is seeded per process, so these
    /// hashes must not be stored or compared across runs.
    /// </summary>
    public int GetHashCode(PlateAssignments a) => HashCode.Combine((int)a.PlateType, a.PlateId, a.Order, a.PlateLabel, a.UniformAreaLoadAssignments, a.LinearAreaLoadAssignments);
}
