/*
 * Form view model that edits a plate design criteria definition. The panel view model's selected
 * item is copied into local fields, and each edited value is written back through
 * SetValidatedProperty together with that item and the property name. The form holds the curtain
 * count, the one-curtain-in-thick-walls option, horizontal and vertical minimum and maximum
 * reinforcement ratios, the below-code minimum flag, and front and back curtain locations, plus a
 * Guid and a localized caption. LoadData must run to fill the form: it picks the caption for the
 * project's unit system first, then copies the model. Choosing two curtains clears the thick-wall
 * option, and loading keeps that option only for one-curtain models.
 */
using System.ComponentModel;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;
using Forms;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;
using WallUnitsModel;

namespace MeldaZa.Products.Wall.ViewModels.Definitions.Forms
{
    [Validator(typeof(IPlateDesignCriteriaValidator), false)]
    internal sealed class PlateDesignCriteriaFormViewModel : BindableFormBase<IPanelValidation>, INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, IPlateDesignCriteriaViewItem, IPlateDesignCriteriaDefinition
    {
        #region Properties

        /// <summary>
        /// Backing fields mirror the model's members. FillData assigns them directly, so loading
        /// bypasses the setters' validation calls and the Courtains side effect.
        /// </summary>
        private string label;

        private Courtains courtains;

        private bool allowOneCourtainInThickWalls;

        private double reinforcementMinRatioHorizontal;

        private double reinforcementMaxRatioHorizontal;

        private double reinforcementMinRatioVertical;

        private double reinforcementMaxRatioVertical;

        private bool allowMinimumRatioBelowCode;

        private double backCourtainLocationHorizontal;

        private double backCourtainLocationVertical;

        private double frontCourtainLocationHorizontal;

        private double frontCourtainLocationVertical;

        private string guid;

        /// <summary>
        /// Caption for the thick-wall option. It is not part of the model and is set in LoadData
        /// from the unit system.
        /// </summary>
        private string allowOneCurtainText;
        #endregion

        public PlateDesignCriteriaFormViewModel(IPanelValidation panelViewModel, PlateDesignCriteriaPanelView2 panelView) : base(panelViewModel, panelView)
        {
        }

        #region Properties

        public string Label
        {
            get => label;
            // Like the other validated setters below, this hands the value, the panel's selected
            // item and the property name to SetValidatedProperty.
            set => SetValidatedProperty(ref label, value, ViewModel.SelectedItem, nameof(Label));
        }

        public Courtains Courtains
        {
            get => courtains;
            set
            {
                // The new count is stored first. Choosing Two then clears the thick-wall option
                // through that option's own validated setter, so both changes are reported;
                // choosing One leaves the option as it was.
                SetValidatedProperty(ref courtains, value, ViewModel.SelectedItem, nameof(Courtains));

                if (value == Courtains.Two)
                {
                    AllowOneCourtainInThickWalls = false;
                }
            }
        }

        public bool AllowOneCourtainInThickWalls
        {
            get => allowOneCourtainInThickWalls;
            set => SetValidatedProperty(ref allowOneCourtainInThickWalls, value, ViewModel.SelectedItem, nameof(AllowOneCourtainInThickWalls));
        }

        public double ReinforcementMinRatioHorizontal
        {
            get => reinforcementMinRatioHorizontal;
            set => SetValidatedProperty(ref reinforcementMinRatioHorizontal, value, ViewModel.SelectedItem, nameof(ReinforcementMinRatioHorizontal));
        }

        public double ReinforcementMaxRatioHorizontal
        {
            get => reinforcementMaxRatioHorizontal;
            set => SetValidatedProperty(ref reinforcementMaxRatioHorizontal, value, ViewModel.SelectedItem, nameof(ReinforcementMaxRatioHorizontal));
        }

        public double ReinforcementMinRatioVertical
        {
            get => reinforcementMinRatioVertical;
            set => SetValidatedProperty(ref reinforcementMinRatioVertical, value, ViewModel.SelectedItem, nameof(ReinforcementMinRatioVertical));
        }

        public double ReinforcementMaxRatioVertical
        {
            get => reinforcementMaxRatioVertical;
            set => SetValidatedProperty(ref reinforcementMaxRatioVertical, value, ViewModel.SelectedItem, nameof(ReinforcementMaxRatioVertical));
        }

        public bool AllowMinimumRatioBelowCode
        {
            get => allowMinimumRatioBelowCode;
            set => SetValidatedProperty(ref allowMinimumRatioBelowCode, value, ViewModel.SelectedItem, nameof(AllowMinimumRatioBelowCode));
        }

        public double BackCourtainLocationHorizontal
        {
            get => backCourtainLocationHorizontal;
            set => SetValidatedProperty(ref backCourtainLocationHorizontal, value, ViewModel.SelectedItem, nameof(BackCourtainLocationHorizontal));
        }

        public double BackCourtainLocationVertical
        {
            get => backCourtainLocationVertical;
            set => SetValidatedProperty(ref backCourtainLocationVertical, value, ViewModel.SelectedItem, nameof(BackCourtainLocationVertical));
        }

        public double FrontCourtainLocationHorizontal
        {
            get => frontCourtainLocationHorizontal;
            set => SetValidatedProperty(ref frontCourtainLocationHorizontal, value, ViewModel.SelectedItem, nameof(FrontCourtainLocationHorizontal));
        }

        public double FrontCourtainLocationVertical
        {
            get => frontCourtainLocationVertical;
            set => SetValidatedProperty(ref frontCourtainLocationVertical, value, ViewModel.SelectedItem, nameof(FrontCourtainLocationVertical));
        }

        public string Guid
        {
            get => guid;
            // Guid and the caption use plain SetProperty, so neither goes through validation.
            set => SetProperty(ref guid, value);
        }

        public string AllowOneCurtainText
        {
            get => allowOneCurtainText;
            set => SetProperty(ref allowOneCurtainText, value);
        }

        public override void LoadData()
        {
            PlateDesignCriteriaDefinitionModel model = ViewModel.SelectedItem;

            // The caption is set before the null check, so it matches the unit system even when no
            // item is selected. SI metric picks the metric string, and any other unit system picks
            // the other one.
            AllowOneCurtainText = (ViewModel.Project.Model.ModelInfo.UnitSystem == MeldaZa.CoreAssets.Units.UnitSystem.SIMetric) ? StringExtensions.Localize(CoreAssets.Localizer.Strings.StringAllowOneCurtainInWallsThickerThan250Mm) : StringExtensions.Localize(CoreAssets.Localizer.Strings.StringAllowOneCurtainInWallsThickerThan10In);

            // With no selected item the fields keep their previous values.
            if (model == null) return;

            FillData(model);
        }

        public override void SetFormExpanded(bool expanded)
        {
        }

        private void FillData(IPlateDesignCriteriaDefinition model)
        {
            label = model.Label;
            courtains = model.Courtains;
            // The option loads as true only when the model has one curtain and its flag is set.
            // For example, a model with Two and the flag true shows false here, matching what the
            // Courtains setter enforces on edit.
            allowOneCourtainInThickWalls = model.Courtains == Courtains.One && model.AllowOneCourtainInThickWalls;
            reinforcementMinRatioHorizontal = model.ReinforcementMinRatioHorizontal;
            reinforcementMinRatioVertical = model.ReinforcementMinRatioVertical;
            reinforcementMaxRatioHorizontal = model.ReinforcementMaxRatioHorizontal;
            reinforcementMaxRatioVertical = model.ReinforcementMaxRatioVertical;
            allowMinimumRatioBelowCode = model.AllowMinimumRatioBelowCode;
            backCourtainLocationHorizontal = model.BackCourtainLocationHorizontal;
            backCourtainLocationVertical = model.BackCourtainLocationVertical;
            frontCourtainLocationHorizontal = model.FrontCourtainLocationHorizontal;
            frontCourtainLocationVertical = model.FrontCourtainLocationVertical;
            guid = model.Guid;

            // Called once after all fields are written, since the direct assignments raise no
            // change notifications of their own.
            RefreshAllProperties();
        }
        #endregion
    }
}
