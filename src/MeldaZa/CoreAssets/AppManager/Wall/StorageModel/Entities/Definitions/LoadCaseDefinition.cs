namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using AppManager.Wall.IO.Loads.Model;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;

    /// <summary>
    /// Implements <see cref="ILoadCaseDefinition" /> at core level; this allows to serialize the definition
    /// in a revit-independent way, so that serialization API is invariable between the several host versions.
    /// </summary>
    [DataContract(Name = "LoadCaseDefinition", Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class LoadCaseDefinition : IDefinition, ILoadCaseDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCaseDefinition"/> class.
        /// </summary>
        /// <remarks>
        /// Provided for serializer purposes.
        /// </remarks>
        internal LoadCaseDefinition()
        {
            // This constructor is internal, so outside code cannot create a load case that has no
            // Case. Deserialization does not call it.
            this.Label = string.Empty;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCaseDefinition"/> class.
        /// </summary>
        /// <param name="loadCase">The load case.</param>
        /// <param name="label">The label.</param>
        /// <param name="isSelfWeightIncluded">if set to <c>true</c> [is self weight included].</param>
        /// <param name="loadCaseType">Type of the load case.</param>
        public LoadCaseDefinition(string loadCase, string label, bool isSelfWeightIncluded, LoadCaseType loadCaseType)
        {
            // No null checks are made: Case and Label may be null, and DisplayValue has to cope
            // with that.
            this.Case = loadCase;
            this.Label = label;
            this.IsSelfWeightIncluded = isSelfWeightIncluded;
            this.LoadCaseType = loadCaseType;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCaseDefinition"/> class.
        /// </summary>
        /// <param name="other">The other <see cref="ILoadCaseDefinition"/>.</param>
        public LoadCaseDefinition(ILoadCaseDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // A copy takes the case text, label, self-weight flag and type, and keeps the source
            // identity through GetOrCreateId.
            this.Case = other.Case;
            this.Label = other.Label;
            this.IsSelfWeightIncluded = other.IsSelfWeightIncluded;
            this.LoadCaseType = other.LoadCaseType;
            this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCaseDefinition" /> class.
        /// </summary>
        /// <param name="importedDefinition">The imported definition from an external source (i.e., IFC).</param>
        /// <param name="isSelfWeightIncluded">if set to <c>true</c> [is self weight included].</param>
        /// <param name="textCase">The text case - text displayed as the user requested.</param>
        public LoadCaseDefinition(IO.Loads.Model.LoadCaseDefinition importedDefinition, bool isSelfWeightIncluded, string textCase)
        {
            if (importedDefinition == null)
            {
                throw new ArgumentNullException(nameof(importedDefinition));
            }

            // Case comes from textCase, the text the user asked to show, and not from the imported
            // record. Only Label and LoadCaseType are taken from the import.
            this.Case = textCase;
            this.Label = importedDefinition.Label;
            this.IsSelfWeightIncluded = isSelfWeightIncluded;
            this.LoadCaseType = importedDefinition.LoadCaseType;
            // Imported definitions always get a new identifier.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Gets or sets the case.
        /// </summary>
        /// <value>
        /// The case.
        /// </value>
        [DataMember(Name = "Case", Order = 0)]
        public string Case { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        [DataMember(Name = "Label", Order = 10)]
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets type of load case.
        /// </summary>
        /// <value>The type of load case.</value>
        [DataMember(Name = "LoadCaseType", Order = 20)]
        public LoadCaseType LoadCaseType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is self weight included.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is self weight included; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "IsSelfWeightIncluded", Order = 30)]
        public bool IsSelfWeightIncluded { get; set; }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        /// <value>
        /// The guid.
        /// </value>
        [DataMember(Name = "Guid", Order = 40)]
        public string Guid { get; set; }

        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <value>
        /// The display value.
        /// </value>
        [SuppressMessage("DesignRules", "SP0009:Replace getter by body variant", Justification = "Readability")]
        [IgnoreDataMember]
        public string DisplayValue
        {
            get
            {
                // When both Case and Label are blank, the result is empty.
                if (String.IsNullOrWhiteSpace(this.Case) && String.IsNullOrWhiteSpace(this.Label))
                {
                    return string.Empty;
                }

                // When only Label is blank, Case is returned exactly as stored.
                if (String.IsNullOrWhiteSpace(this.Label))
                {
                    return this.Case;
                }

                // Otherwise Case goes through SpaceBeforeIfNonEmpty and is followed by Label. This
                // is the only branch that shows Label.
                return this.Case.SpaceBeforeIfNonEmpty() + this.Label;
            }
        }
    }
}
