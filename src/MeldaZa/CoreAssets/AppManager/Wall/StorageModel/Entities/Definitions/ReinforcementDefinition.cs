namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using AppManager.Wall.Storage.Legacy.Entities;

    /// <summary>
    /// Implements <see cref="IReinforcementDefinition" /> at core level; this allows to serialize the definition
    /// in a revit-independent way, so that serialization API is invariable between the several host versions.
    /// </summary>
    [DataContract(Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class ReinforcementDefinition : IDefinition, IReinforcementDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReinforcementDefinition"/> class.
        /// </summary>
        /// <param name="other">The steel.</param>
        public ReinforcementDefinition(IReinforcementDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // A copy takes the source's label and material values. The source Guid goes through
            // GetOrCreateId instead of a fresh GenerateId, so the copy can keep the identity of
            // the definition it came from.
            this.Label = other.Label;
            this.YieldStrength = other.YieldStrength;
            this.YoungModulus = other.YoungModulus;
            this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReinforcementDefinition"/> class.
        /// </summary>
        /// <param name="steel">The steel.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Legacy Code")]
        internal ReinforcementDefinition(Steel steel)
        {
            if (steel == null)
            {
                throw new ArgumentNullException(nameof(steel));
            }

            this.Label = steel.Label;
            // The legacy Steel record stores Young's modulus under the name Es.
            this.YoungModulus = steel.Es;
            this.YieldStrength = steel.YieldStrength;
            // Legacy records carry no identifier, so every import gets a new one. Importing the
            // same Steel twice gives two definitions with different Guids.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReinforcementDefinition"/> class.
        /// </summary>
        public ReinforcementDefinition()
        {
            // Label starts as empty, not null, and both numeric values start at zero.
            // DataContractSerializer does not run constructors when it deserializes, so these
            // defaults only apply to objects built in code.
            this.Label = string.Empty;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReinforcementDefinition"/> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="yieldStrength">The yield strength.</param>
        /// <param name="youngModulus">The Young's modulus.</param>
        public ReinforcementDefinition(string label, double yieldStrength, double youngModulus)
        {
            // No argument checks are made here: a null label and any numeric values are stored as
            // given.
            this.Label = label;
            this.YieldStrength = yieldStrength;
            this.YoungModulus = youngModulus;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// The default label prefix for this kind of entity.
        /// </summary>
        public static string LabelPrefix { get; } = "Reinf";

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [DataMember(Name = "Label", Order = 0)]
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the yield strength.
        /// </summary>
        [DataMember(Name = "YieldStrength", Order = 10)]
        public double YieldStrength { get; set; }

        /// <summary>
        /// Gets or sets the young's modulus.
        /// </summary>
        [DataMember(Name = "YoungModulus", Order = 20)]
        public double YoungModulus { get; set; }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        [DataMember(Name = "Guid", Order = 30)]
        public string Guid { get; set; }
    }
}
