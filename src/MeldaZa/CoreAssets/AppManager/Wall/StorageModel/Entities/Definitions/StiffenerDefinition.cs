namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using AppManager.Wall.Core;
    using AppManager.Wall.Storage.Legacy.Entities;

    /// <summary>
    /// Implements <see cref="IStiffenerDefinition" /> at core level; this allows to serialize the definition
    /// in a revit-independent way, so that serialization API is invariable between the several host versions.
    /// </summary>
    [DataContract(Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class StiffenerDefinition : IDefinition, IStiffenerDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDefinition"/> class.
        /// </summary>
        /// <param name="other">The stiffener.</param>
        public StiffenerDefinition(IStiffenerDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // A copy takes every property, including the four assignment labels, and keeps the
            // source identity through GetOrCreateId.
            this.Label = other.Label;
            this.ConcreteLabel = other.ConcreteLabel;
            this.ReinforcementLabel = other.ReinforcementLabel;
            this.DesignCriteriaLabel = other.DesignCriteriaLabel;
            this.CrackingCoefficientsLabel = other.CrackingCoefficientsLabel;
            this.SectionType = other.SectionType;
            this.DimensionD = other.DimensionD;
            this.DimensionB = other.DimensionB;
            this.FlangeProjection = other.FlangeProjection;
            this.FlangeWidthLeft = other.FlangeWidthLeft;
            this.FlangeWidthRight = other.FlangeWidthRight;
            this.FlangeThicknessLeft = other.FlangeThicknessLeft;
            this.FlangeThicknessRight = other.FlangeThicknessRight;
            this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDefinition" /> class.
        /// </summary>
        /// <param name="stiffener">The stiffener.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Legacy Code")]
        internal StiffenerDefinition(StiffenerSection stiffener)
        {
            if (stiffener == null)
            {
                throw new ArgumentNullException(nameof(stiffener));
            }

            this.Label = stiffener.Label;
            // The legacy section holds no concrete, reinforcement, design criteria or cracking
            // labels. All four are set to null, not empty, so AssignmentsMatch sees them as
            // unassigned.
            this.ConcreteLabel = null;
            this.ReinforcementLabel = null;
            this.DesignCriteriaLabel = null;
            this.CrackingCoefficientsLabel = null;
            // The legacy Type value is mapped onto StiffenerSectionType by ConvertToEnum. Changing
            // either enum can break this mapping for old projects.
            this.SectionType = SchemaAndOptions.EnumHelpers.ConvertToEnum<StiffenerSectionType>(stiffener.Type);
            // In legacy records the web height is dimension D and the web width is dimension B.
            this.DimensionD = stiffener.WebHeight;
            this.DimensionB = stiffener.WebWidth;
            // The legacy Projection value is converted to StiffenerFlangeProjection in the same
            // way as the section type.
            this.FlangeProjection = SchemaAndOptions.EnumHelpers.ConvertToEnum<StiffenerFlangeProjection>(stiffener.Projection);
            // Left and right flange values are read from fields with matching side names, so no
            // mirroring takes place.
            this.FlangeWidthLeft = stiffener.LeftFlangeWidth;
            this.FlangeThicknessLeft = stiffener.LeftFlangeThickness;
            this.FlangeWidthRight = stiffener.RightFlangeWidth;
            this.FlangeThicknessRight = stiffener.RightFlangeThickness;
            // The legacy section carries no identifier, so every conversion yields a new Guid.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDefinition" /> class.
        /// </summary>
        /// <remarks>
        /// Provided for serialization purposes.
        /// </remarks>
        public StiffenerDefinition()
        {
            // Label starts as empty, but the assignment labels stay null and the dimensions stay
            // zero. The enum properties hold their zero values.
            this.Label = string.Empty;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDefinition"/> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="concreteLabel">The concrete label.</param>
        /// <param name="reinforcementLabel">The reinforcement label.</param>
        /// <param name="designCriteriaLabel">The design criteria label.</param>
        /// <param name="crackingCoefficientsLabel">The cracking coefficients label.</param>
        /// <param name="sectionType">Type of the section.</param>
        /// <param name="dimensionD">The dimension d.</param>
        /// <param name="dimensionB">The dimension b.</param>
        /// <param name="flangeProjection">The flange projection.</param>
        /// <param name="flangeWidthLeft">The flange width left.</param>
        /// <param name="flangeWidthRight">The flange width right.</param>
        /// <param name="flangeThicknessLeft">The flange thickness left.</param>
        /// <param name="flangeThicknessRight">The flange thickness right.</param>
        public StiffenerDefinition(
            string label,
            string concreteLabel,
            string reinforcementLabel,
            string designCriteriaLabel,
            string crackingCoefficientsLabel,
            StiffenerSectionType sectionType,
            double dimensionD,
            double dimensionB,
            StiffenerFlangeProjection flangeProjection,
            double flangeWidthLeft,
            double flangeWidthRight,
            double flangeThicknessLeft,
            double flangeThicknessRight)
        {
            // No validation happens here: nulls, negative dimensions or any enum value are stored
            // as given.
            this.Label = label;
            this.ConcreteLabel = concreteLabel;
            this.ReinforcementLabel = reinforcementLabel;
            this.DesignCriteriaLabel = designCriteriaLabel;
            this.CrackingCoefficientsLabel = crackingCoefficientsLabel;
            this.SectionType = sectionType;
            this.DimensionD = dimensionD;
            this.DimensionB = dimensionB;
            this.FlangeProjection = flangeProjection;
            this.FlangeWidthLeft = flangeWidthLeft;
            this.FlangeWidthRight = flangeWidthRight;
            this.FlangeThicknessLeft = flangeThicknessLeft;
            this.FlangeThicknessRight = flangeThicknessRight;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// The default label prefix for this kind of entity.
        /// </summary>
        public static string LabelPrefix { get; } = "Stif";

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [DataMember(Name = "Label", Order = 0)]
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the label of the concrete.
        /// </summary>
        [DataMember(Name = "ConcreteLabel", Order = 20)]
        public string ConcreteLabel { get; set; }

        /// <summary>
        /// Gets or sets the label of the reinforcement.
        /// </summary>
        [DataMember(Name = "ReinforcementLabel", Order = 30)]
        public string ReinforcementLabel { get; set; }

        /// <summary>
        /// Gets or sets the label of the design criteria.
        /// </summary>
        [DataMember(Name = "DesignCriteriaLabel", Order = 40)]
        public string DesignCriteriaLabel { get; set; }

        /// <summary>
        /// Gets or sets cracking coeffients label.
        /// </summary>
        [DataMember(Name = "CrackingCoefficientsLabel", Order = 50)]
        public string CrackingCoefficientsLabel { get; set; }

        /// <summary>
        /// Gets or sets Type of the section.
        /// </summary>
        [DataMember(Name = "SectionType", Order = 60)]
        public StiffenerSectionType SectionType { get; set; }

        /// <summary>
        /// Gets the dimension d (web height).
        /// </summary>
        [DataMember(Name = "DimensionD", Order = 70)]
        public double DimensionD { get; set; }

        /// <summary>
        /// Gets the dimension b (web width).
        /// </summary>
        [DataMember(Name = "DimensionB", Order = 80)]
        public double DimensionB { get; set; }

        /// <summary>
        /// Gets or sets the type of the flange projection.
        /// </summary>
        [DataMember(Name = "FlangeProjection", Order = 90)]
        public StiffenerFlangeProjection FlangeProjection { get; set; }

        /// <summary>
        /// Gets or sets the width of the flange left.
        /// </summary>
        [DataMember(Name = "FlangeWidthLeft", Order = 100)]
        public double FlangeWidthLeft { get; set; }

        /// <summary>
        /// Gets or sets the width of the flange right.
        /// </summary>
        [DataMember(Name = "FlangeWidthRight", Order = 110)]
        public double FlangeWidthRight { get; set; }

        /// <summary>
        /// Gets or sets the thickness of the flange left.
        /// </summary>
        [DataMember(Name = "FlangeThicknessLeft", Order = 120)]
        public double FlangeThicknessLeft { get; set; }

        /// <summary>
        /// Gets or sets the thickness of the flange right.
        /// </summary>
        [DataMember(Name = "FlangeThicknessRight", Order = 130)]
        public double FlangeThicknessRight { get; set; }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        [DataMember(Name = "Guid", Order = 140)]
        public string Guid { get; set; }

        /// <summary>
        /// Checks if assignments match with <paramref name="other" />.
        /// </summary>
        /// <param name="other">The other <see cref="StiffenerDefinition" />.</param>
        /// <returns>
        /// True/False.
        /// </returns>
        public bool AssignmentsMatch(StiffenerDefinition other)
        {
            // A null argument throws instead of returning false, so callers must check for null
            // first.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Only the four assignment labels are compared, each through
            // AssignmentsHelper.AreEqual. The label, Guid and geometry do not affect the result,
            // so two differently named stiffeners can still match.
            return AssignmentsHelper.AreEqual(this.ConcreteLabel, other.ConcreteLabel)
                && AssignmentsHelper.AreEqual(this.ReinforcementLabel, other.ReinforcementLabel)
                && AssignmentsHelper.AreEqual(this.DesignCriteriaLabel, other.DesignCriteriaLabel)
                && AssignmentsHelper.AreEqual(this.CrackingCoefficientsLabel, other.CrackingCoefficientsLabel);
        }

        /// <summary>
        /// Checks if basic properties match with <paramref name="other" />.
        /// </summary>
        /// <param name="other">The other <see cref="StiffenerDefinition" />.</param>
        /// <returns>
        /// True/False.
        /// </returns>
        public bool PropertiesMatch(StiffenerDefinition other)
        {
            // As in AssignmentsMatch, a null argument throws rather than comparing as unequal.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Geometry is compared with exact double equality, so values must be bit-for-bit the
            // same. For example, a width computed as 0.1 + 0.2 does not equal a stored 0.3. The
            // label, Guid and assignment labels are left out of this check.
            return this.SectionType == other.SectionType
                && this.DimensionD == other.DimensionD
                && this.DimensionB == other.DimensionB
                && this.FlangeProjection == other.FlangeProjection
                && this.FlangeWidthLeft == other.FlangeWidthLeft
                && this.FlangeWidthRight == other.FlangeWidthRight
                && this.FlangeThicknessLeft == other.FlangeThicknessLeft
                && this.FlangeThicknessRight == other.FlangeThicknessRight;
        }
    }
}
