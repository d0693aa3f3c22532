/*
 * Groups, under an integer Id, the support label, the stiffener label and a list of uniform line
 * loads for one linear object. The copy constructor rebuilds each load as a new concrete
 * assignment. Interface callers see the same list through a read-only view that is kept out of
 * serialization, so the loads are written once.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.Serialization;

    // Note: SP0009 ignored for auto-deserialization support
    [DataContract(Name = "LinearObjectAssignments", Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class LinearObjectAssignments : ILinearObjectAssignments
    {
        /// <summary>
        /// The initializer gives every constructed instance an empty list, so the copy
        /// constructor's AddRange has a target.
        /// </summary>
        [DataMember(Name = "UniformLineLoads", Order = 20)]
        public List<UniformLineLoadAssignment> UniformLineLoads { get; set; } = new List<UniformLineLoadAssignment>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearObjectAssignments"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public LinearObjectAssignments(ILinearObjectAssignments other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            this.Id = other.Id;
            this.SupportLabel = other.SupportLabel;
            this.StiffenerLabel = other.StiffenerLabel;
            // Each source load is wrapped in a new UniformLineLoadAssignment, so this object never
            // holds the source's list. A null source list makes Select throw
            // ArgumentNullException.
            this.UniformLineLoads.AddRange(other.UniformLineLoads.Select(item => new UniformLineLoadAssignment(item)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearObjectAssignments" /> class.
        /// </summary>
        public LinearObjectAssignments()
        {
        }

        [DataMember(Name = "SupportLabel", Order = 0)]
        public string SupportLabel { get; set; }

        [DataMember(Name = "StiffenerLabel", Order = 10)]
        public string StiffenerLabel { get; set; }

        /// <summary>
        /// Returns the same list instance, not a snapshot, so interface readers see later
        /// additions. IgnoreDataMember stops it from duplicating the serialized UniformLineLoads
        /// element.
        /// </summary>
        [IgnoreDataMember]
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Public method takes care of this. It was done to avoid redefining every public property in this class.")]
        [SuppressMessage("DesignRules", "SP0026:Member must have a macro-level summary", Justification = "Has <inheritdoc/>.")]
        IReadOnlyList<IUniformLineLoadAssignment> ILinearObjectAssignments.UniformLineLoads => this.UniformLineLoads;

        /// <summary>
        /// Order 30 places Id after the labels and loads in the output, even though it is declared
        /// last.
        /// </summary>
        [DataMember(Name = "Id", Order = 30)]
        public int Id { get; set; }
    }
}
