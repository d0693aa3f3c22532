namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using AppManager.Wall.Storage.Legacy.Entities;

    /// <summary>
    /// Implements <see cref="IStiffenerDesignCriteriaDefinition" /> at core level; this allows to serialize the definition
    /// in a revit-independent way, so that serialization API is invariable between the several host versions.
    /// </summary>
    [DataContract(Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class StiffenerDesignCriteriaDefinition : IDefinition, IStiffenerDesignCriteriaDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDesignCriteriaDefinition"/> class.
        /// </summary>
        /// <param name="other">The stiffener design criteria.</param>
        public StiffenerDesignCriteriaDefinition(IStiffenerDesignCriteriaDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // A copy takes every criterion unchanged and keeps the source identifier through
            // GetOrCreateId.
            this.Label = other.Label;
            this.Layout = other.Layout;
            this.CoverLongitudinalLeftRight = other.CoverLongitudinalLeftRight;
            this.CoverLongitudinalFrontBack = other.CoverLongitudinalFrontBack;
            this.CoverTransverseLeftRight = other.CoverTransverseLeftRight;
            this.CoverTransverseFrontBack = other.CoverTransverseFrontBack;
            this.MinReinforcementRatio = other.MinReinforcementRatio;
            this.MaxReinforcementRatio = other.MaxReinforcementRatio;
            this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDesignCriteriaDefinition"/> class.
        /// </summary>
        /// <param name="criteria">The stiffener design criteria.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Legacy Code")]
        internal StiffenerDesignCriteriaDefinition(StiffenerDesignCriteria criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException(nameof(criteria));
            }

            this.Label = criteria.Label;
            // The legacy RFT_Arrangement value is converted to StiffenerReinforcementLayout by
            // ConvertToEnum. The two enums have to stay compatible for old projects to load.
            this.Layout = SchemaAndOptions.EnumHelpers.ConvertToEnum<StiffenerReinforcementLayout>(criteria.RFT_Arrangement);
            this.CoverLongitudinalLeftRight = criteria.CoverLeftRight;
            // Legacy TopBot covers become the FrontBack covers here. Top/bottom in the old record
            // means front/back in the core model.
            this.CoverLongitudinalFrontBack = criteria.CoverTopBot;
            // Legacy fields with the _st suffix hold the transverse covers. Fields without the
            // suffix hold the longitudinal ones.
            this.CoverTransverseLeftRight = criteria.CoverLeftRight_st;
            this.CoverTransverseFrontBack = criteria.CoverTopBot_st;
            // The minimum and maximum ratios are copied as given. This code does not check that
            // the minimum is at most the maximum.
            this.MinReinforcementRatio = criteria.MinRatioOfRFT;
            this.MaxReinforcementRatio = criteria.MaxRatioOfRFT;
            // Legacy criteria carry no identifier, so each conversion gets a new Guid.
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDesignCriteriaDefinition"/> class.
        /// </summary>
        public StiffenerDesignCriteriaDefinition()
        {
            // Label starts as empty, not null. The covers and ratios start at zero, and Layout
            // holds its enum's zero value.
            this.Label = string.Empty;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerDesignCriteriaDefinition"/> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="layout">The layout.</param>
        /// <param name="coverLongitudinalLeftRight">The longitudinal cover left right.</param>
        /// <param name="coverLongitudinalFrontBack">The longitudinal cover front back.</param>
        /// <param name="coverTransverseLeftRight">The transverse cover left right.</param>
        /// <param name="coverTransverseFrontBack">The transverse cover front back.</param>
        /// <param name="minReinforcementRatio">The minimum reinforcement ratio.</param>
        /// <param name="maxReinforcementRatio">The maximum reinforcement ratio.</param>
        public StiffenerDesignCriteriaDefinition(
            string label,
            StiffenerReinforcementLayout layout,
            double coverLongitudinalLeftRight,
            double coverLongitudinalFrontBack,
            double coverTransverseLeftRight,
            double coverTransverseFrontBack,
            double minReinforcementRatio,
            double maxReinforcementRatio)
        {
            // The values are stored without checks on range or ordering.
            this.Label = label;
            this.Layout = layout;
            this.CoverLongitudinalLeftRight = coverLongitudinalLeftRight;
            this.CoverLongitudinalFrontBack = coverLongitudinalFrontBack;
            this.CoverTransverseLeftRight = coverTransverseLeftRight;
            this.CoverTransverseFrontBack = coverTransverseFrontBack;
            this.MinReinforcementRatio = minReinforcementRatio;
            this.MaxReinforcementRatio = maxReinforcementRatio;
            this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
        }

        /// <summary>
        /// The default label prefix for this kind of entity.
        /// </summary>
        public static string LabelPrefix
        {
            get
            {
                // This is a static constant and is not part of the data contract, so it is never
                // serialized.
                return "SDC";
            }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [DataMember(Order = 0, Name = "Label")]
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the layout.
        /// </summary>
        [DataMember(Order = 10, Name = "Layout")]
        public StiffenerReinforcementLayout Layout { get; set; }

        /// <summary>
        /// Gets or sets the longitudinal cover left right.
        /// </summary>
        [DataMember(Order = 20, Name = "CoverLongitudinalLeftRight")]
        public double CoverLongitudinalLeftRight { get; set; }

        /// <summary>
        /// Gets or sets the longitudinal cover front back.
        /// </summary>
        [DataMember(Order = 30, Name = "CoverLongitudinalFrontBack")]
        public double CoverLongitudinalFrontBack { get; set; }

        /// <summary>
        /// Gets or sets the transverse cover left right.
        /// </summary>
        [DataMember(Order = 40, Name = "CoverTransverseLeftRight")]
        public double CoverTransverseLeftRight { get; set; }

        /// <summary>
        /// Gets or sets the transverse cover front back.
        /// </summary>
        [DataMember(Order = 50, Name = "CoverTransverseFrontBack")]
        public double CoverTransverseFrontBack { get; set; }

        /// <summary>
        /// Gets or sets the minimum reinforcement ratio.
        /// </summary>
        [DataMember(Order = 60, Name = "MinReinforcementRatio")]
        public double MinReinforcementRatio { get; set; }

        /// <summary>
        /// Gets or sets the maximum reinforcement ratio.
        /// </summary>
        [DataMember(Order = 70, Name = "MaxReinforcementRatio")]
        public double MaxReinforcementRatio { get; set; }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        [DataMember(Order = 80, Name = "Guid")]
        public string Guid { get; set; }
    }
}
