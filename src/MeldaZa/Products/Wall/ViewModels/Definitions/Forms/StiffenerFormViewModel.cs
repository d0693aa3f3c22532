/*
 * Form view model that edits a stiffener definition: section type and dimensions, flange
 * projection, widths and thicknesses, and the concrete, reinforcement, design criteria and
 * cracking coefficient definitions with their labels. LoadData copies the panel's selected item
 * into fields, and edits go back through SetValidatedProperty with that item and the property
 * name. Changing the section type runs three steps in order: UpdateLayout may swap the design
 * criteria for a circular one, the type is stored, and OnSectionTypeChanged sets the flange
 * projection and the visibility flags. The design criteria collection passed to the constructor is
 * the pool UpdateLayout searches, and setting a design criteria also syncs DesignCriteriaLabel.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;
using Forms;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;
using WallUnitsModel;

namespace MeldaZa.Products.Wall.ViewModels.Definitions.Forms
{
    [Validator(typeof(IStiffenerDefinitionValidator), false)]
    internal sealed class StiffenerFormViewModel : BindableFormBase<IPanelLifecycle>, INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, IStiffenerDefinitionItem, IStiffenerDefinition
    {
        #region Properties

        private string label;
        private string? guid;
        private string concreteLabel;
        private string reinforcementLabel;
        private string designCriteriaLabel;
        private string crackingCoefficientsLabel;
        private StiffenerSectionType sectionType;
        private double dimensionD;
        private double dimensionB;
        private StiffenerFlangeProjection flangeProjection;
        private double flangeWidthLeft;
        private double flangeWidthRight;
        private double flangeThicknessLeft;
        private double flangeThicknessRight;
        private ConcreteDefinitionModel concreteDefinition;
        private ReinforcementDefinitionModel reinforcementDefinition;
        private StiffenerDesignCriteriaDefinitionModel stiffenerDesignCriteriaDefinition;
        private StiffenerCrackingCoefficientDefinitionModel? stiffenerCrackingCoefficientDefinition;
        /// <summary>
        /// True for every section type except Round, and set only by OnSectionTypeChanged.
        /// </summary>
        private bool textValueTrigger;
        /// <summary>
        /// Hidden for Round sections and Visible otherwise; like TextValueTrigger, it is set only
        /// by OnSectionTypeChanged.
        /// </summary>
        private Visibility dimensionDControlVisibility;
        /// <summary>
        /// Holds the caller's collection instance rather than a copy, so criteria added to or
        /// removed from it are seen by later UpdateLayout lookups.
        /// </summary>
        readonly CustomObservableCollection<StiffenerDesignCriteriaDefinitionModel> stiffenerDesignCriteriaDefinitions;


        #endregion
        public StiffenerFormViewModel(CustomObservableCollection<StiffenerDesignCriteriaDefinitionModel> StiffenerDesignCriteriaDefinitions, IPanelLifecycle viewModel, StiffenerPanelView2 panelView) : base(viewModel, panelView)
        {
            stiffenerDesignCriteriaDefinitions = StiffenerDesignCriteriaDefinitions;
            EffectivePropertyMap.Add(nameof(StiffenerDesignCriteriaDefinition), nameof(DesignCriteriaLabel));
        }
        #region Properties

        public string Label
        {
            get => label;
            set => SetValidatedProperty(ref label, value, ViewModel.SelectedItem, nameof(Label));
        }

        public bool TextValueTrigger
        {
            get => textValueTrigger;
            set => SetProperty(ref textValueTrigger, value);
        }

        public Visibility DimensionDControlVisibility
        {
            get => dimensionDControlVisibility;
            set => SetProperty(ref dimensionDControlVisibility, value);
        }

        public string Guid
        {
            get => guid;
            // The Guid is nullable and uses plain SetProperty, so it is not validated.
            set => SetProperty(ref guid, value);
        }

        public StiffenerSectionType SectionType
        {
            get => sectionType;
            set
            {
                // UpdateLayout runs before the new type is stored, and it runs even when the value
                // is unchanged. So re-assigning Round still replaces a non-circular criteria.
                UpdateLayout(value);
                SetValidatedProperty(ref sectionType, value, ViewModel.SelectedItem, nameof(SectionType));
                // Runs on every assignment. For Round it forces FlangeProjection to AtTheMiddle
                // through the validated setter.
                OnSectionTypeChanged(value);
            }
        }

        public StiffenerFlangeProjection FlangeProjection
        {
            get => flangeProjection;
            set => SetValidatedProperty(ref flangeProjection, value, ViewModel.SelectedItem, nameof(FlangeProjection));
        }

        public string ConcreteLabel
        {
            get => concreteLabel;
            set => SetValidatedProperty(ref concreteLabel, value, ViewModel.SelectedItem, nameof(ConcreteLabel));
        }

        public string ReinforcementLabel
        {
            get => reinforcementLabel;
            set => SetValidatedProperty(ref reinforcementLabel, value, ViewModel.SelectedItem, nameof(ReinforcementLabel));
        }

        public string DesignCriteriaLabel
        {
            get => designCriteriaLabel;
            set => SetValidatedProperty(ref designCriteriaLabel, value, ViewModel.SelectedItem, nameof(DesignCriteriaLabel));
        }

        public string CrackingCoefficientsLabel
        {
            get => crackingCoefficientsLabel;
            set => SetValidatedProperty(ref crackingCoefficientsLabel, value, ViewModel.SelectedItem, nameof(CrackingCoefficientsLabel));
        }

        public double DimensionD
        {
            get => dimensionD;
            set => SetValidatedProperty(ref dimensionD, value, ViewModel.SelectedItem, nameof(DimensionD));
        }

        public double DimensionB
        {
            get => dimensionB;
            set => SetValidatedProperty(ref dimensionB, value, ViewModel.SelectedItem, nameof(DimensionB));
        }

        public double FlangeWidthLeft
        {
            get => flangeWidthLeft;
            set => SetValidatedProperty(ref flangeWidthLeft, value, ViewModel.SelectedItem, nameof(FlangeWidthLeft));
        }

        public double FlangeWidthRight
        {
            get => flangeWidthRight;
            set => SetValidatedProperty(ref flangeWidthRight, value, ViewModel.SelectedItem, nameof(FlangeWidthRight));
        }

        public double FlangeThicknessLeft
        {
            get => flangeThicknessLeft;
            set => SetValidatedProperty(ref flangeThicknessLeft, value, ViewModel.SelectedItem, nameof(FlangeThicknessLeft));
        }

        public double FlangeThicknessRight
        {
            get => flangeThicknessRight;
            set => SetValidatedProperty(ref flangeThicknessRight, value, ViewModel.SelectedItem, nameof(FlangeThicknessRight));
        }

        public ConcreteDefinitionModel ConcreteDefinition
        {
            get => concreteDefinition;
            set => SetValidatedProperty(ref concreteDefinition, value, ViewModel.SelectedItem, nameof(ConcreteDefinition));
        }

        public ReinforcementDefinitionModel ReinforcementDefinition
        {
            get => reinforcementDefinition;
            set => SetValidatedProperty(ref reinforcementDefinition, value, ViewModel.SelectedItem, nameof(ReinforcementDefinition));
        }

        public StiffenerDesignCriteriaDefinitionModel StiffenerDesignCriteriaDefinition
        {
            get => stiffenerDesignCriteriaDefinition;
            set
            {
                // The label is synced before the definition is stored, and only for a non-null
                // value whose label differs. Assigning null leaves DesignCriteriaLabel unchanged.
                if (value != null && DesignCriteriaLabel != value.Label)
                {
                    DesignCriteriaLabel = value.Label;
                }

                SetValidatedProperty(ref stiffenerDesignCriteriaDefinition, value, ViewModel.SelectedItem, nameof(StiffenerDesignCriteriaDefinition));
            }
        }

        public StiffenerCrackingCoefficientDefinitionModel? StiffenerCrackingCoefficientDefinition
        {
            get => stiffenerCrackingCoefficientDefinition;
            set => SetValidatedProperty(ref stiffenerCrackingCoefficientDefinition, value, ViewModel.SelectedItem, nameof(StiffenerCrackingCoefficientDefinition));
        }

        public override bool HasErrors
        {
            get { return base.HasErrors; }
        }

        public override void LoadData()
        {
            StiffenerDefinitionModel viewModelSelectedItem = ViewModel.SelectedItem;
            // With no selection, the fields stay as they were.
            if (viewModelSelectedItem == null) return;

            FillData(viewModelSelectedItem);
        }

        public override void SetFormExpanded(bool expanded)
        {
        }

        private void FillData(IStiffenerDefinitionItem definition)
        {
            // The lock is taken before any field is written.
            LockPropertiesForUpdate();

            // Fields are assigned directly, so the side effects of the SectionType and
            // StiffenerDesignCriteriaDefinition setters do not run. A Round stiffener therefore
            // loads with its stored criteria even when that criteria is not circular, and
            // DesignCriteriaLabel comes from the definition rather than from the criteria object.
            label = definition.Label;
            concreteLabel = definition.ConcreteLabel;
            reinforcementLabel = definition.ReinforcementLabel;
            designCriteriaLabel = definition.DesignCriteriaLabel;
            crackingCoefficientsLabel = definition.CrackingCoefficientsLabel;
            sectionType = definition.SectionType;
            dimensionD = definition.DimensionD;
            dimensionB = definition.DimensionB;
            flangeProjection = definition.FlangeProjection;
            flangeWidthLeft = definition.FlangeWidthLeft;
            flangeWidthRight = definition.FlangeWidthRight;
            flangeThicknessLeft = definition.FlangeThicknessLeft;
            flangeThicknessRight = definition.FlangeThicknessRight;
            concreteDefinition = definition.ConcreteDefinition;
            reinforcementDefinition = definition.ReinforcementDefinition;
            stiffenerDesignCriteriaDefinition = definition.StiffenerDesignCriteriaDefinition;
            stiffenerCrackingCoefficientDefinition = definition.StiffenerCrackingCoefficientDefinition;
            guid = definition.Guid;

            // A single refresh after all writes, because the direct assignments raise no
            // notifications.
            RefreshAllProperties();

            // Re-derives the dependent values that the field writes skipped. For a Round section
            // this also sets FlangeProjection to AtTheMiddle through the validated setter, which
            // can differ from the stored projection.
            OnSectionTypeChanged(SectionType);
        }

        private void OnSectionTypeChanged(StiffenerSectionType sectionType)
        {
            // Only Round forces the projection; switching to another type leaves the current
            // projection as it was.
            if (sectionType is StiffenerSectionType.Round)
            {
                FlangeProjection = StiffenerFlangeProjection.AtTheMiddle;
            }

            // Example: Round gives TextValueTrigger false and DimensionD Hidden, while any other
            // type gives true and Visible.
            TextValueTrigger = sectionType is not StiffenerSectionType.Round;
            DimensionDControlVisibility = sectionType != StiffenerSectionType.Round ? Visibility.Visible : Visibility.Hidden;
        }

        private void UpdateLayout(StiffenerSectionType sectionType)
        {
            // A round section needs a circular reinforcement layout. If the current criteria is
            // not circular, the first circular one in the collection is picked. When none exists,
            // the criteria becomes null and the label keeps its old text. The check reads the
            // current criteria, and a null criteria counts as not circular.
            if (sectionType is StiffenerSectionType.Round && StiffenerDesignCriteriaDefinition?.Layout != StiffenerReinforcementLayout.Circular)
            {
                // The assignment goes through the property setter, so a criteria that is found
                // also replaces DesignCriteriaLabel with its own label before being stored.
                StiffenerDesignCriteriaDefinition = stiffenerDesignCriteriaDefinitions.FirstOrDefault(a => a.Layout == StiffenerReinforcementLayout.Circular);
            }
        }

        #endregion
    }
}
