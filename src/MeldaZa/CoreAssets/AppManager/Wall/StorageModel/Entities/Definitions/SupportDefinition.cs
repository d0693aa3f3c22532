namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using AppManager.Wall.Storage.Legacy.Entities;

    /// <summary>
    /// Implements <see cref="ISupportDefinition" /> at core level; this allows to serialize the definition
    /// in a revit-independent way, so that serialization API is invariable between the several host versions.
    /// </summary>
    [DataContract(Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class SupportDefinition : IDefinition, ISupportDefinition
    {
        /// <summary>
        /// The restriction default label prefix for this kind of entity.
        /// </summary>
        public const string LabelPrefix = "Sup";

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportDefinition"/> class.
        /// </summary>
        /// <param name="other">The restraint.</param>
        public SupportDefinition(ISupportDefinition other)
        {
            // A copy keeps all six restraint flags and the source identity through GetOrCreateId.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            this.Label = other.Label;
            this.Dx = other.Dx;
            this.Dy = other.Dy;
            this.Dz = other.Dz;
            this.Rx = other.Rx;
            this.Ry = other.Ry;
            this.Rz = other.Rz;
            this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportDefinition"/> class.
        /// </summary>
        /// <param name="restraint">The restraint.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Legacy Code")]
        internal SupportDefinition(Restraint restraint)
        {
            if (restraint == null)
            {
                throw new ArgumentNullException(nameof(restraint));
            }

            // The legacy record holds restraints as numbers. Only a strictly positive value counts
            // as restrained: 1 gives true, while 0 and -1 both give false.
            this.Label = restraint.Label;
            this.Dx = restraint.Dx > 0;
            this.Dy = restraint.Dy > 0;
            this.Dz = restraint.Dz > 0;
            this.Rx = restraint.Rx > 0;
            this.Ry = restraint.Ry > 0;
            this.Rz = restraint.Rz > 0;
            // The legacy Restraint has no identifier, so each conversion generates a new Guid.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportDefinition"/> class.
        /// </summary>
        public SupportDefinition()
        {
            // Label starts as empty, and all six flags start as false, meaning fully unrestrained.
            // Deserialization does not run this constructor.
            this.Label = string.Empty;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportDefinition"/> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        /// <param name="dz">The dz.</param>
        /// <param name="rx">The rx.</param>
        /// <param name="ry">The ry.</param>
        /// <param name="rz">The rz.</param>
        public SupportDefinition(string label, bool dx, bool dy, bool dz, bool rx, bool ry, bool rz)
        {
            // The flags are stored as given, with no check on the label.
            this.Label = label;
            this.Dx = dx;
            this.Dy = dy;
            this.Dz = dz;
            this.Rx = rx;
            this.Ry = ry;
            this.Rz = rz;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [DataMember(Order = 0, Name = "Label")]
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the dx.
        /// </summary>
        [DataMember(Order = 10, Name = "Dx")]
        public bool Dx { get; set; }

        /// <summary>
        /// Gets or sets the dy.
        /// </summary>
        [DataMember(Order = 20, Name = "Dy")]
        public bool Dy { get; set; }

        /// <summary>
        /// Gets or sets the dz.
        /// </summary>
        [DataMember(Order = 30, Name = "Dz")]
        public bool Dz { get; set; }

        /// <summary>
        /// Gets or sets the rx.
        /// </summary>
        [DataMember(Order = 40, Name = "Rx")]
        public bool Rx { get; set; }

        /// <summary>
        /// Gets or sets the ry.
        /// </summary>
        [DataMember(Order = 50, Name = "Ry")]
        public bool Ry { get; set; }

        /// <summary>
        /// Gets or sets the rz.
        /// </summary>
        [DataMember(Order = 60, Name = "Rz")]
        public bool Rz { get; set; }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        [DataMember(Order = 70, Name = "Guid")]
        public string Guid { get; set; }
    }
}
