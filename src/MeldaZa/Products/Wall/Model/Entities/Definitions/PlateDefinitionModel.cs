/*
 * Represents one editable plate definition: a label, a thickness, a Guid and four related
 * definitions (concrete, reinforcement, design criteria, cracking coefficients). Each related
 * definition is held both as an object reference and as a label string. Setting one of the object
 * properties also writes the matching label property, so the two stay in step. The Update methods
 * write both fields directly and raise notifications only on request. The copy constructors,
 * ModelCopy and DeepClone differ in whether the related definition objects are shared or replaced
 * by new instances.
 */
using System;
using Data.Validation;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions
{
    [Validator(typeof(IPlateValidator), false)]
    internal sealed class PlateDefinitionModel : ValidatedModel, IPlateDefinitionModel, IPlateDefinition
    {
        private string label;
        private double thickness;
        /// <summary>
        /// The label strings can be set on their own through the label properties, without a
        /// matching object reference, as the IPlateDefinition copy constructor leaves them.
        /// </summary>
        private string concreteLabel;
        private string designCriteriaLabel;
        private string reinforcementLabel;
        private string crackingCoefficientsLabel;
        private string guid;

        /// <summary>
        /// Related definition objects stay null until assigned, for example after the default or
        /// IPlateDefinition constructor.
        /// </summary>
        private ConcreteDefinitionModel concreteDefinition;
        private ReinforcementDefinitionModel reinforcementDefinition;
        private PlateDesignCriteriaDefinitionModel designCriteriaDefinition;
        private PlateCrackingCoefficientDefinitionModel crackingCoefficientDefinition;

        /// <summary>
        /// Copies only the scalar values and the Guid, writing fields directly so no setter logic
        /// runs. The four definition references stay null, so only the label strings tie this copy
        /// to its related definitions.
        /// </summary>
        public PlateDefinitionModel(IPlateDefinition other)
        {
            label = other.Label;
            thickness = other.Thickness;
            concreteLabel = other.ConcreteLabel;
            reinforcementLabel = other.ReinforcementLabel;
            designCriteriaLabel = other.DesignCriteriaLabel;
            crackingCoefficientsLabel = other.CrackingCoefficientsLabel;
            guid = other.Guid;
        }

        /// <summary>
        /// The cast routes to the IPlateDefinition overload, so labels, thickness and Guid are
        /// copied first. The four references are then copied as references, so both models point to
        /// the same related objects. The labels come from other's label fields, not from those
        /// objects.
        /// </summary>
        public PlateDefinitionModel(IPlateDefinitionModel other)
            : this((IPlateDefinition)other)
        {
            concreteDefinition = other.ConcreteDefinition;
            reinforcementDefinition = other.ReinforcementDefinition;
            designCriteriaDefinition = other.DesignCriteriaDefinition;
            crackingCoefficientDefinition = other.CrackingCoefficientDefinition;
        }

        /// <summary>
        /// A new definition gets a fresh id from IdHelpers; every other field keeps its default
        /// (null labels, zero thickness, no related definitions).
        /// </summary>
        public PlateDefinitionModel()
        {
            guid = IdHelpers.GenerateId();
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

        public double Thickness
        {
            get
            {
                return thickness;
            }

            set
            {
                SetPropertyValue(ref thickness, value, nameof(Thickness));
            }
        }

        public string ConcreteLabel
        {
            get
            {
                return concreteLabel;
            }

            set
            {
                SetPropertyValue(ref concreteLabel, value, nameof(ConcreteLabel));
            }
        }

        public string DesignCriteriaLabel
        {
            get
            {
                return designCriteriaLabel;
            }

            set
            {
                SetPropertyValue(ref designCriteriaLabel, value, nameof(DesignCriteriaLabel));
            }
        }

        public string ReinforcementLabel
        {
            get
            {
                return reinforcementLabel;
            }

            set
            {
                SetPropertyValue(ref reinforcementLabel, value, nameof(ReinforcementLabel));
            }
        }

        public string CrackingCoefficientsLabel
        {
            get
            {
                return crackingCoefficientsLabel;
            }

            set
            {
                SetPropertyValue(ref crackingCoefficientsLabel, value, nameof(CrackingCoefficientsLabel));
            }
        }

        public ConcreteDefinitionModel ConcreteDefinition
        {
            get
            {
                return concreteDefinition;
            }

            set
            {
                // Assigning the instance already held does nothing, so the label is not re-synced
                // then. Otherwise the label is written through the ConcreteLabel setter, and a
                // null definition clears the label to null. The other three definition setters
                // follow the same pattern.
                if (!ReferenceEquals(concreteDefinition, value))
                {
                    concreteDefinition = value;
                    ConcreteLabel = value?.Label;
                    RaisePropertyChanged(nameof(ConcreteDefinition));
                }
            }
        }

        public ReinforcementDefinitionModel ReinforcementDefinition
        {
            get
            {
                return reinforcementDefinition;
            }

            set
            {
                if (!ReferenceEquals(reinforcementDefinition, value))
                {
                    reinforcementDefinition = value;
                    ReinforcementLabel = value?.Label;
                    RaisePropertyChanged(nameof(ReinforcementDefinition));
                }
            }
        }

        public PlateDesignCriteriaDefinitionModel DesignCriteriaDefinition
        {
            get
            {
                return designCriteriaDefinition;
            }

            set
            {
                if (!ReferenceEquals(designCriteriaDefinition, value))
                {
                    designCriteriaDefinition = value;
                    DesignCriteriaLabel = value?.Label;
                    RaisePropertyChanged(nameof(DesignCriteriaDefinition));
                }
            }
        }

        public PlateCrackingCoefficientDefinitionModel CrackingCoefficientDefinition
        {
            get
            {
                return crackingCoefficientDefinition;
            }

            set
            {
                if (!ReferenceEquals(crackingCoefficientDefinition, value))
                {
                    crackingCoefficientDefinition = value;
                    CrackingCoefficientsLabel = value?.Label;
                    RaisePropertyChanged(nameof(CrackingCoefficientDefinition));
                }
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

        /// <summary>
        /// Writes both fields directly instead of going through the setters, so there is no
        /// same-instance check and SetPropertyValue is not called for the label. Notifications for
        /// both properties are raised only when raisePropertyChanged is true. The other three
        /// Update methods follow this pattern for their own pair.
        /// </summary>
        public void UpdateConcreteDefinition(ConcreteDefinitionModel definition, bool raisePropertyChanged)
        {
            concreteDefinition = definition;
            concreteLabel = definition?.Label;

            if (raisePropertyChanged)
            {
                RaisePropertyChanged(nameof(ConcreteDefinition));
                RaisePropertyChanged(nameof(ConcreteLabel));
            }
        }

        public void UpdateReinforcementDefinition(
            ReinforcementDefinitionModel definition,
            bool raisePropertyChanged)
        {
            reinforcementDefinition = definition;
            reinforcementLabel = definition?.Label;

            if (raisePropertyChanged)
            {
                RaisePropertyChanged(nameof(ReinforcementDefinition));
                RaisePropertyChanged(nameof(ReinforcementLabel));
            }
        }

        public void UpdateStiffenerDesignCriteriaDefinition(
            PlateDesignCriteriaDefinitionModel definition,
            bool raisePropertyChanged)
        {
            designCriteriaDefinition = definition;
            designCriteriaLabel = definition?.Label;

            if (raisePropertyChanged)
            {
                RaisePropertyChanged(nameof(DesignCriteriaDefinition));
                RaisePropertyChanged(nameof(DesignCriteriaLabel));
            }
        }

        public void UpdateStiffenerCrackingCoefficientDefinition(
            PlateCrackingCoefficientDefinitionModel definition,
            bool raisePropertyChanged)
        {
            crackingCoefficientDefinition = definition;
            crackingCoefficientsLabel = definition?.Label;

            if (raisePropertyChanged)
            {
                RaisePropertyChanged(nameof(CrackingCoefficientDefinition));
                RaisePropertyChanged(nameof(CrackingCoefficientsLabel));
            }
        }

        public PlateDefinition ToStorageModel()
        {
            return new PlateDefinition(this);
        }

        /// <summary>
        /// Built with the copy constructor; unlike DeepClone it creates no new related definition
        /// objects.
        /// </summary>
        public override object ModelCopy()
        {
            return new PlateDefinitionModel(this);
        }

        /// <summary>
        /// Copies this model, then replaces each non-null related definition with a new instance
        /// from that type's copy constructor, so the clone no longer holds this model's related
        /// objects. Each replacement goes through the property setter, so the clone's label fields
        /// are rewritten from the new instances' labels.
        /// </summary>
        public PlateDefinitionModel DeepClone()
        {
            var wallModel = new PlateDefinitionModel(this);

            wallModel.ConcreteDefinition = wallModel.ConcreteDefinition != null
                ? new ConcreteDefinitionModel(wallModel.ConcreteDefinition)
                : null;

            wallModel.ReinforcementDefinition = wallModel.ReinforcementDefinition != null
                ? new ReinforcementDefinitionModel(wallModel.ReinforcementDefinition)
                : null;

            wallModel.CrackingCoefficientDefinition = wallModel.CrackingCoefficientDefinition != null
                ? new PlateCrackingCoefficientDefinitionModel(wallModel.CrackingCoefficientDefinition)
                : null;

            wallModel.DesignCriteriaDefinition = wallModel.DesignCriteriaDefinition != null
                ? new PlateDesignCriteriaDefinitionModel(wallModel.DesignCriteriaDefinition)
                : null;

            return wallModel;
        }

        /// <summary>
        /// Compares thickness and the four related definitions with DefinitionsHelper.ValuesEqual.
        /// Label and Guid are not compared, so two differently named definitions can match. The
        /// non-short-circuit &amp; evaluates every comparison even after one fails, and a null
        /// other returns false.
        /// </summary>
        public bool CompareProperties(PlateDefinitionModel other)
        {
            if (other == null)
            {
                return false;
            }

            return (Thickness == other.Thickness)
                & DefinitionsHelper.ValuesEqual(ConcreteDefinition, other.ConcreteDefinition)
                & DefinitionsHelper.ValuesEqual(ReinforcementDefinition, other.ReinforcementDefinition)
                & DefinitionsHelper.ValuesEqual(CrackingCoefficientDefinition, other.CrackingCoefficientDefinition)
                & DefinitionsHelper.ValuesEqual(DesignCriteriaDefinition, other.DesignCriteriaDefinition);
        }
    }
}
