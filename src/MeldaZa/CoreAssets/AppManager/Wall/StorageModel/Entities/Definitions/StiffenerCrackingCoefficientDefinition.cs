namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using AppManager.Wall.Storage.Legacy.Entities;

    /// <summary>
    /// Implements <see cref="IStiffenerCrackingCoefficientDefinition" /> at core level; this allows to serialize the definition
    /// in a revit-independent way, so that serialization API is invariable between the several host versions.
    /// </summary>
    [DataContract(Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class StiffenerCrackingCoefficientDefinition : IDefinition, IStiffenerCrackingCoefficientDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerCrackingCoefficientDefinition"/> class.
        /// </summary>
        /// <param name="other">The cracking coefficient.</param>
        public StiffenerCrackingCoefficientDefinition(IStiffenerCrackingCoefficientDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // The copy keeps the four coefficients and the label. Only the Guid is routed through
            // GetOrCreateId, so the source identity can carry over.
            this.Label = other.Label;
            this.Area = other.Area;
            this.InertiaY = other.InertiaY;
            this.InertiaZ = other.InertiaZ;
            this.Torsion = other.Torsion;
            this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerCrackingCoefficientDefinition"/> class.
        /// </summary>
        /// <param name="coefficient">The cracking coefficient.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Legacy Code")]
        internal StiffenerCrackingCoefficientDefinition(StiffenerCrackingCoefficient coefficient)
        {
            if (coefficient == null)
            {
                throw new ArgumentNullException(nameof(coefficient));
            }

            this.Label = coefficient.Label;
            this.Area = coefficient.Area;
            // The assignment order differs from the declaration order on purpose only in
            // appearance: each legacy field maps to one property, so the order has no effect.
            this.Torsion = coefficient.Torsion;
            // The legacy record names the inertia coefficients Iy and Iz. They map to InertiaY and
            // InertiaZ, in that order, and must not be swapped.
            this.InertiaY = coefficient.Iy;
            this.InertiaZ = coefficient.Iz;
            // Legacy coefficients have no identifier, so a new one is generated on every
            // conversion.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerCrackingCoefficientDefinition"/> class.
        /// </summary>
        public StiffenerCrackingCoefficientDefinition()
        {
            // Label starts as empty, not null, and all coefficients start at zero. Deserialized
            // instances skip this constructor, so the defaults apply only to code-created objects.
            this.Label = string.Empty;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerCrackingCoefficientDefinition"/> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="area">The area.</param>
        /// <param name="inertiaY">The inertia Y.</param>
        /// <param name="inertiaZ">The inertia z.</param>
        /// <param name="torsion">The torsion.</param>
        public StiffenerCrackingCoefficientDefinition(string label, double area, double inertiaY, double inertiaZ, double torsion)
        {
            this.Label = label;
            this.Area = area;
            this.InertiaY = inertiaY;
            this.InertiaZ = inertiaZ;
            this.Torsion = torsion;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// The default label prefix for this kind of entity.
        /// </summary>
        public static string LabelPrefix { get; } = "SCC";

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [DataMember(Order = 0, Name = "Label")]
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        [DataMember(Order = 10, Name = "Area")]
        public double Area { get; set; }

        /// <summary>
        /// Gets or sets the inertia y.
        /// </summary>
        [DataMember(Order = 20, Name = "InertiaY")]
        public double InertiaY { get; set; }

        /// <summary>
        /// Gets or sets the inertia z.
        /// </summary>
        [DataMember(Order = 30, Name = "InertiaZ")]
        public double InertiaZ { get; set; }

        /// <summary>
        /// Gets or sets the torsion.
        /// </summary>
        [DataMember(Order = 40, Name = "Torsion")]
        public double Torsion { get; set; }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        [DataMember(Order = 50, Name = "Guid")]
        public string Guid { get; set; }
    }
}
