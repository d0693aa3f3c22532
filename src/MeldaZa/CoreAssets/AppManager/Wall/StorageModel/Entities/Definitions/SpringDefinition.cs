namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using AppManager.Wall.Storage.Legacy.Entities;

    /// <summary>
    /// Implements <see cref="ISpringDefinition" /> at core level; this allows to serialize the definition
    /// in a revit-independent way, so that serialization API is invariable between the several host versions.
    /// </summary>
    [DataContract(Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class SpringDefinition : IDefinition, ISpringDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpringDefinition"/> class.
        /// </summary>
        /// <param name="other">The spring.</param>
        public SpringDefinition(ISpringDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // The six spring values are copied unchanged from the source. Only the identifier goes
            // through GetOrCreateId, so the copy can keep the source's Guid instead of getting a
            // new one.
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
        /// Initializes a new instance of the <see cref="SpringDefinition"/> class.
        /// </summary>
        /// <param name="spring">The spring.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Legacy Code")]
        internal SpringDefinition(Spring spring)
        {
            if (spring == null)
            {
                throw new ArgumentNullException(nameof(spring));
            }

            // Legacy Spring fields have the same names and types as the core properties, so they
            // are copied directly with no conversion.
            this.Label = spring.Label;
            this.Dx = spring.Dx;
            this.Dy = spring.Dy;
            this.Dz = spring.Dz;
            this.Rx = spring.Rx;
            this.Ry = spring.Ry;
            this.Rz = spring.Rz;
            // The legacy Spring has no identifier, so every conversion creates a new one.
            // Converting the same record twice gives two distinct definitions.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpringDefinition"/> class.
        /// </summary>
        public SpringDefinition()
        {
            // Label starts as empty, not null, and all six spring values start at zero.
            // Deserialization does not run this constructor, so stored values are not overwritten
            // by these defaults.
            this.Label = string.Empty;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpringDefinition"/> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        /// <param name="dz">The dz.</param>
        /// <param name="rx">The rx.</param>
        /// <param name="ry">The ry.</param>
        /// <param name="rz">The rz.</param>
        public SpringDefinition(string label, double dx, double dy, double dz, double rx, double ry, double rz)
        {
            // The values are stored without validation. A null label or negative stiffness goes
            // through unchanged.
            this.Label = label;
            this.Dx = dx;
            this.Dy = dy;
            this.Dz = dz;
            this.Rx = rx;
            this.Ry = ry;
            this.Rz = rz;

            // Each definition built from explicit values gets a new identifier, even when the
            // values match an existing definition.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// The default label prefix for this kind of entity.
        /// </summary>
        public static string LabelPrefix { get; } = "Spr";

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [DataMember(Order = 0, Name = "Label")]
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the dx.
        /// </summary>
        [DataMember(Order = 10, Name = "Dx")]
        public double Dx { get; set; }

        /// <summary>
        /// Gets or sets the dy.
        /// </summary>
        [DataMember(Order = 20, Name = "Dy")]
        public double Dy { get; set; }

        /// <summary>
        /// Gets or sets the dz.
        /// </summary>
        [DataMember(Order = 30, Name = "Dz")]
        public double Dz { get; set; }

        /// <summary>
        /// Gets or sets the rx.
        /// </summary>
        [DataMember(Order = 40, Name = "Rx")]
        public double Rx { get; set; }

        /// <summary>
        /// Gets or sets the ry.
        /// </summary>
        [DataMember(Order = 50, Name = "Ry")]
        public double Ry { get; set; }

        /// <summary>
        /// Gets or sets the rz.
        /// </summary>
        [DataMember(Order = 60, Name = "Rz")]
        public double Rz { get; set; }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        [DataMember(Order = 70, Name = "Guid")]
        public string Guid { get; set; }
    }
}
