/*
 * Holds one set of plate design criteria, along with a label and a Guid. The criteria are the
 * courtain count, whether one courtain is allowed in thick walls, and the minimum and maximum
 * reinforcement ratios in each direction. They also cover whether the minimum may go below code,
 * and the back and front courtain locations in each direction. AreDefinitionPropertiesEnabled is
 * derived: true only when Courtains is Two, recomputed by the Courtains setter and the copy
 * constructor, and settable only inside the class. The copy constructor and ModelCopy keep the
 * source's Guid and label, while the default constructor issues a new Guid.
 */
using System;
using Data.Validation;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;
using MeldaZa.Products.Wall.Model.Validation.Core;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions
{
    [Validator(typeof(IPlateDesignCriteriaValidator), false)]
    internal sealed class PlateDesignCriteriaDefinitionModel : ValidatedModel, IPlateDesignCriteriaViewItem, IPlateDesignCriteriaDefinition
    {
        private string label;
        private Courtains courtains;
        private bool allowOneCourtainInThickWalls;
        private double reinforcementMinRatioHorizontal;
        private double reinforcementMinRatioVertical;
        private double reinforcementMaxRatioHorizontal;
        private double reinforcementMaxRatioVertical;
        private bool allowMinimumRatioBelowCode;
        private double backCourtainLocationHorizontal;
        private double backCourtainLocationVertical;
        private double frontCourtainLocationHorizontal;
        private double frontCourtainLocationVertical;
        private string guid;

        /// <summary>
        /// Derived from Courtains rather than read from a source definition.
        /// </summary>
        private bool areDefinitionPropertiesEnabled;

        /// <summary>
        /// Copies every value field and the Guid, so the copy keeps the source's identity. Fields
        /// are written directly, so none of the property setters run during construction.
        /// </summary>
        public PlateDesignCriteriaDefinitionModel(IPlateDesignCriteriaDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            label = other.Label;
            courtains = other.Courtains;
            allowOneCourtainInThickWalls = other.AllowOneCourtainInThickWalls;
            reinforcementMinRatioHorizontal = other.ReinforcementMinRatioHorizontal;
            reinforcementMinRatioVertical = other.ReinforcementMinRatioVertical;
            reinforcementMaxRatioHorizontal = other.ReinforcementMaxRatioHorizontal;
            reinforcementMaxRatioVertical = other.ReinforcementMaxRatioVertical;
            allowMinimumRatioBelowCode = other.AllowMinimumRatioBelowCode;
            backCourtainLocationHorizontal = other.BackCourtainLocationHorizontal;
            backCourtainLocationVertical = other.BackCourtainLocationVertical;
            frontCourtainLocationHorizontal = other.FrontCourtainLocationHorizontal;
            frontCourtainLocationVertical = other.FrontCourtainLocationVertical;
            guid = other.Guid;
            // Computed here because writing the courtains field directly bypasses the setter that
            // normally keeps the flag in step. For example, Courtains.Two gives true, and any
            // other value gives false.
            areDefinitionPropertiesEnabled = other.Courtains == Courtains.Two;
        }

        /// <summary>
        /// Fresh id. AreDefinitionPropertiesEnabled stays false until Courtains is assigned through
        /// its setter.
        /// </summary>
        public PlateDesignCriteriaDefinitionModel()
        {
            guid = IdHelpers.GenerateId();
        }

        public bool AreDefinitionPropertiesEnabled
        {
            get
            {
                return areDefinitionPropertiesEnabled;
            }

            // A private setter means the flag changes only through the Courtains setter or the
            // copy constructor.
            private set
            {
                SetProperty(ref areDefinitionPropertiesEnabled, value);
            }
        }

        public string Label
        {
            get
            {
                return label;
            }

            set
            {
                SetPropertyValue(ref label, value, nameof(Label));
            }
        }

        public Courtains Courtains
        {
            get
            {
                return courtains;
            }

            set
            {
                SetProperty(ref courtains, value);

                // Recomputed on every assignment, after the new value is stored, whether or not
                // SetProperty saw a change.
                AreDefinitionPropertiesEnabled = value == Courtains.Two;
            }
        }

        /// <summary>
        /// Like Courtains and Guid, this is stored through SetProperty. The ratio and location
        /// values instead go through SetPropertyValue with a property name.
        /// </summary>
        public bool AllowOneCourtainInThickWalls
        {
            get
            {
                return allowOneCourtainInThickWalls;
            }

            set
            {
                SetProperty(ref allowOneCourtainInThickWalls, value);
            }
        }

        /// <summary>
        /// Each ratio is stored as given; this class does not compare a minimum against its
        /// maximum.
        /// </summary>
        public double ReinforcementMinRatioHorizontal
        {
            get
            {
                return reinforcementMinRatioHorizontal;
            }

            set
            {
                SetPropertyValue(ref reinforcementMinRatioHorizontal, value, nameof(ReinforcementMinRatioHorizontal));
            }
        }

        public double ReinforcementMinRatioVertical
        {
            get
            {
                return reinforcementMinRatioVertical;
            }

            set
            {
                SetPropertyValue(ref reinforcementMinRatioVertical, value, nameof(ReinforcementMinRatioVertical));
            }
        }

        public double ReinforcementMaxRatioHorizontal
        {
            get
            {
                return reinforcementMaxRatioHorizontal;
            }

            set
            {
                SetPropertyValue(ref reinforcementMaxRatioHorizontal, value, nameof(ReinforcementMaxRatioHorizontal));
            }
        }

        public double ReinforcementMaxRatioVertical
        {
            get
            {
                return reinforcementMaxRatioVertical;
            }

            set
            {
                SetPropertyValue(ref reinforcementMaxRatioVertical, value, nameof(ReinforcementMaxRatioVertical));
            }
        }

        public bool AllowMinimumRatioBelowCode
        {
            get
            {
                return allowMinimumRatioBelowCode;
            }

            set
            {
                SetPropertyValue(ref allowMinimumRatioBelowCode, value, nameof(AllowMinimumRatioBelowCode));
            }
        }

        /// <summary>
        /// The four location values are kept whatever Courtains holds; only
        /// AreDefinitionPropertiesEnabled follows the courtain count.
        /// </summary>
        public double BackCourtainLocationHorizontal
        {
            get
            {
                return backCourtainLocationHorizontal;
            }

            set
            {
                SetPropertyValue(ref backCourtainLocationHorizontal, value, nameof(BackCourtainLocationHorizontal));
            }
        }

        public double BackCourtainLocationVertical
        {
            get
            {
                return backCourtainLocationVertical;
            }

            set
            {
                SetPropertyValue(ref backCourtainLocationVertical, value, nameof(BackCourtainLocationVertical));
            }
        }

        public double FrontCourtainLocationHorizontal
        {
            get
            {
                return frontCourtainLocationHorizontal;
            }

            set
            {
                SetPropertyValue(ref frontCourtainLocationHorizontal, value, nameof(FrontCourtainLocationHorizontal));
            }
        }

        public double FrontCourtainLocationVertical
        {
            get
            {
                return frontCourtainLocationVertical;
            }

            set
            {
                SetPropertyValue(ref frontCourtainLocationVertical, value, nameof(FrontCourtainLocationVertical));
            }
        }

        public string Guid
        {
            get
            {
                return guid;
            }

            set
            {
                SetProperty(ref guid, value);
            }
        }

        public PlateDesignCriteriaDefinition ToStorageModel()
        {
            return new PlateDesignCriteriaDefinition(this);
        }

        /// <summary>
        /// The copy carries the same Guid and label as this definition.
        /// </summary>
        public override object ModelCopy()
        {
            return new PlateDesignCriteriaDefinitionModel(this);
        }
    }
}
