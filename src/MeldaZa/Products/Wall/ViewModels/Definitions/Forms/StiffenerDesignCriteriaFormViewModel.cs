/*
 * Form view model for a stiffener design criteria definition. LoadData copies the panel's selected
 * item into local fields, and each edited value goes back through SetValidatedProperty with that
 * item and the property name. Besides the label and Guid, it holds the reinforcement layout, four
 * cover values, and minimum and maximum reinforcement ratios. ControlVisibility is derived from
 * the layout: it is shown for every layout except Circular. It is recomputed both when Layout is
 * set and after loading, because loading writes the layout field directly.
 */
using System.ComponentModel;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;
using Forms;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;
using WallUnitsModel;

namespace MeldaZa.Products.Wall.ViewModels.Definitions.Forms
{
    [Validator(typeof(IStiffenerDesignCriteriaValidator), false)]
    internal sealed class StiffenerDesignCriteriaFormViewModel : BindableFormBase<IStiffenerDesignCriteriaPanel>, INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, IStiffenerDesignCriteriaItem, IStiffenerDesignCriteriaDefinition
    {
        #region Properties

        private string label;
        private StiffenerReinforcementLayout layout;
        private double coverLongitudinalLeftRight;
        private double coverLongitudinalFrontBack;
        private double coverTransverseLeftRight;
        private double coverTransverseFrontBack;
        private double minReinforcementRatio;
        private double maxReinforcementRatio;
        private string guid;
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, until a layout is loaded or set.
        /// </summary>
        private Visibility controlVisibility;

        #endregion
        public StiffenerDesignCriteriaFormViewModel(IStiffenerDesignCriteriaPanel panelViewModel, StiffenerDesignCriteriaPanelView2 panelView) : base(panelViewModel, panelView) { }
        #region Properties

        public string Label
        {
            get => label;
            set => SetValidatedProperty(ref label, value, ViewModel.SelectedItem, nameof(Label));
        }

        public Visibility ControlVisibility
        {
            get => controlVisibility;
            set => SetProperty(ref controlVisibility, value);
        }

        public StiffenerReinforcementLayout Layout
        {
            get => layout;
            set
            {
                // Visibility is recomputed after the set and reads the Layout getter, so it
                // follows whatever value the field holds once SetValidatedProperty returns.
                SetValidatedProperty(ref layout, value, ViewModel.SelectedItem, nameof(Layout));
                SetControlVisibility();
            }
        }

        public double CoverLongitudinalLeftRight
        {
            get => coverLongitudinalLeftRight;
            set => SetValidatedProperty(ref coverLongitudinalLeftRight, value, ViewModel.SelectedItem, nameof(CoverLongitudinalLeftRight));
        }

        public double CoverLongitudinalFrontBack
        {
            get => coverLongitudinalFrontBack;
            set => SetValidatedProperty(ref coverLongitudinalFrontBack, value, ViewModel.SelectedItem, nameof(CoverLongitudinalFrontBack));
        }

        public double CoverTransverseLeftRight
        {
            get => coverTransverseLeftRight;
            set => SetValidatedProperty(ref coverTransverseLeftRight, value, ViewModel.SelectedItem, nameof(CoverTransverseLeftRight));
        }

        public double CoverTransverseFrontBack
        {
            get => coverTransverseFrontBack;
            set => SetValidatedProperty(ref coverTransverseFrontBack, value, ViewModel.SelectedItem, nameof(CoverTransverseFrontBack));
        }

        public double MinReinforcementRatio
        {
            get => minReinforcementRatio;
            set => SetValidatedProperty(ref minReinforcementRatio, value, ViewModel.SelectedItem, nameof(MinReinforcementRatio));
        }

        public double MaxReinforcementRatio
        {
            get => maxReinforcementRatio;
            set => SetValidatedProperty(ref maxReinforcementRatio, value, ViewModel.SelectedItem, nameof(MaxReinforcementRatio));
        }

        public string Guid
        {
            get => guid;
            // Plain SetProperty, so the Guid is not validated.
            set => SetProperty(ref guid, value);
        }



        public override bool HasErrors
        {
            get { return base.HasErrors; }
        }

        public override void LoadData()
        {
            StiffenerDesignCriteriaDefinitionModel viewModelSelectedItem = ViewModel.SelectedItem;
            // Returns without touching the fields when nothing is selected, so the form keeps its
            // previous values.
            if (viewModelSelectedItem == null) return;

            FillData(viewModelSelectedItem);
        }

        public override void SetFormExpanded(bool expanded)
        {
        }

        private void FillData(IStiffenerDesignCriteriaDefinition definition)
        {
            // Fields are written directly, so no validation runs per value while loading.
            label = definition.Label;
            layout = definition.Layout;
            coverLongitudinalLeftRight = definition.CoverLongitudinalLeftRight;
            coverLongitudinalFrontBack = definition.CoverLongitudinalFrontBack;
            coverTransverseLeftRight = definition.CoverTransverseLeftRight;
            coverTransverseFrontBack = definition.CoverTransverseFrontBack;
            minReinforcementRatio = definition.MinReinforcementRatio;
            maxReinforcementRatio = definition.MaxReinforcementRatio;
            guid = definition.Guid;

            // A single refresh after all fields are written, because the direct writes raise no
            // notifications.
            RefreshAllProperties();

            // Needed because the layout was assigned to its field, which bypasses the Layout
            // setter that would otherwise update ControlVisibility.
            SetControlVisibility();
        }

        private void SetControlVisibility()
        {
            // Hidden rather than Collapsed keeps the controls' space in the WPF layout. For
            // example, Circular gives Hidden, and any other layout gives Visible.
            ControlVisibility = Layout != StiffenerReinforcementLayout.Circular
                ? Visibility.Visible
                : Visibility.Hidden;
        }
        #endregion
    }
}
