/*
 * Edits the model's grid-label settings: the label order and type and the label location for each
 * axis, plus vertical and horizontal edge extensions. Values are read from the project's ModelInfo
 * on InitializeData and again on every ModelChanged event, and each read also rebuilds the
 * validator from the model's report context. Edge-extension setters validate through that
 * validator, and binding errors reported by the view are tracked by property name. Both sources
 * feed CheckHasErrors. When HasChanges finds a difference, CommitChanges writes the values into
 * ModelInfo inside an undoable action, relabels the grid lines of any axis whose label order
 * changed and re-renders the viewport.
 */
using Wall.Project;
using Data.Validation;
using EditorSupport;
using GridLinesEditorViewModels;
using Panels;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.ViewModels.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Telerik.Windows.Data;
using WallInfrastructure;

namespace Wall.SettingsPanels
{
    internal sealed class GridsSettingsPanel : SettingsPanelBase<GridsSettingsData>,
        INotifyPropertyChanged,
        IPanelViewHost<GridsSettingsData>,
        IViewHost<GridsSettingsData>,
        IProjectDataPanel,
        IChangesInfo,
        IGridsSettingsPanel
    {
        public GridsSettingsPanel(Lazy<GridsSettingsData> data, EditorServices.IServiceContainer services)
            : base(MeldaZa.CoreAssets.Localizer.Strings.StringGrids, data, services)
        {
            // Each axis gets its own collection from a separate run of the iterator, so the two
            // combo boxes hold distinct item objects.
            VerticalLabelOrderAndTypes = new RadObservableCollection<ComboItem<LabelOrderAndType>>(CreateLabelOrderAndTypes());
            HorizontalLabelOrderAndTypes = new RadObservableCollection<ComboItem<LabelOrderAndType>>(CreateLabelOrderAndTypes());
            // Vertical labels can sit at the top or bottom, and horizontal labels on the left or
            // right.
            AllVerticalLocations = new RadObservableCollection<ComboItem<VerticalLocation>>
            {
                new ComboItem<VerticalLocation>(VerticalLocation.Top, MeldaZa.CoreAssets.Localizer.Strings.StringTop),
                new ComboItem<VerticalLocation>(VerticalLocation.Bottom, MeldaZa.CoreAssets.Localizer.Strings.StringBottom)
            };
            AllHorizontalLocations = new RadObservableCollection<ComboItem<HorizontalLocation>>
            {
                new ComboItem<HorizontalLocation>(HorizontalLocation.Left, MeldaZa.CoreAssets.Localizer.Strings.StringLeft),
                new ComboItem<HorizontalLocation>(HorizontalLocation.Right, MeldaZa.CoreAssets.Localizer.Strings.StringRight)
            };
            // Names of source properties whose view bindings currently report a validation error.
            _bindingErrors = new HashSet<string>();
            _lengthConverter = new LengthConverter();
            // The panel follows the project: a new or reloaded model is read into it again.
            Services.ProjectContext.ModelChanged += OnModelChanged;
        }

        public RadObservableCollection<ComboItem<LabelOrderAndType>> VerticalLabelOrderAndTypes { get; }
        public RadObservableCollection<ComboItem<LabelOrderAndType>> HorizontalLabelOrderAndTypes { get; }
        public RadObservableCollection<ComboItem<VerticalLocation>> AllVerticalLocations { get; }
        public RadObservableCollection<ComboItem<HorizontalLocation>> AllHorizontalLocations { get; }
        /// <summary>
        /// Plain selection properties with no validation; only the edge extensions are checked.
        /// </summary>
        public LabelOrderAndType VerticalLabelOrderAndTypeSelected
        {
            get => _verticalLabelOrderAndTypeSelected;
            set => SetProperty(ref _verticalLabelOrderAndTypeSelected, value);
        }
        public LabelOrderAndType HorizontalLabelOrderAndTypeSelected
        {
            get => _horizontalLabelOrderAndTypeSelected;
            set => SetProperty(ref _horizontalLabelOrderAndTypeSelected, value);
        }
        public VerticalLocation VerticalLocationSelected
        {
            get => _verticalLocationSelected;
            set => SetProperty(ref _verticalLocationSelected, value);
        }
        public HorizontalLocation HorizontalLocationSelected
        {
            get => _horizontalLocationSelected;
            set => SetProperty(ref _horizontalLocationSelected, value);
        }
        /// <summary>
        /// An equal value returns at once. A different value is stored even if validation fails,
        /// and only a passing validation raises PropertyChanged.
        /// </summary>
        public double EdgeExtensionVertical
        {
            get => _edgeExtensionVertical;
            set
            {
                if (_edgeExtensionVertical == value)
                {
                    return;
                }

                _edgeExtensionVertical = value;
                // CallerMemberName passes "EdgeExtensionVertical" to Validate.
                if (Validate())
                {
                    RaisePropertyChanged();
                }
            }
        }
        public double EdgeExtensionHorizontal
        {
            get => _edgeExtensionHorizontal;
            set
            {
                if (_edgeExtensionHorizontal == value)
                {
                    return;
                }

                _edgeExtensionHorizontal = value;
                // Same pattern as the vertical extension, with "EdgeExtensionHorizontal" as the
                // validated name.
                if (Validate())
                {
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Default edge extensions: 3.5 inches for US customary projects, otherwise 1.0 meter.
        /// GetDefaultValue converts them to the model's dimension unit.
        /// </summary>
        private const double InchedDefaultValue = 3.5;
        private const double MetricDefaultValue = 1.0;
        private LabelOrderAndType _verticalLabelOrderAndTypeSelected;
        private LabelOrderAndType _horizontalLabelOrderAndTypeSelected;
        private VerticalLocation _verticalLocationSelected;
        private HorizontalLocation _horizontalLocationSelected;
        private double _edgeExtensionVertical;
        private double _edgeExtensionHorizontal;
        private readonly HashSet<string> _bindingErrors;
        private readonly LengthConverter _lengthConverter;
        /// <summary>
        /// Built in InitializeViewModel from the current model. CheckHasErrors and the
        /// edge-extension setters use it, so InitializeData or a ModelChanged event must run before
        /// them.
        /// </summary>
        private GeneralGridsSettingsPanelViewModelValidator _validator;

        /// <summary>
        /// The panel has errors if the validator rejects the whole panel or if any binding error
        /// recorded by TextBox_OnValidationError is still present.
        /// </summary>
        public override bool CheckHasErrors()
        {
            return !_validator.Validate(this).IsValid || _bindingErrors.Any();
        }

        public override void RefreshView()
        {
        }

        /// <summary>
        /// When nothing differs, the model is left untouched and nothing is re-rendered.
        /// base.CommitChanges runs in both cases.
        /// </summary>
        public override void CommitChanges()
        {
            if (HasChanges())
            {
                // The write-back is one undoable action. DoCommitChanges may start further
                // undoable relabel actions from inside it.
                Services.Editor.RunUndoableAction(CommitChangesToModel);
                RefreshGridsWithModelAndSelectionQueries();
            }
            base.CommitChanges();
        }

        /// <summary>
        /// Loading happens after the base initialization and also builds the validator that later
        /// checks need.
        /// </summary>
        public override void InitializeData()
        {
            base.InitializeData();
            InitializeViewModel();
        }

        /// <summary>
        /// Resets to fixed defaults: letters ascending at the top for vertical labels, numbers from
        /// zero on the left for horizontal labels, and unit-dependent edge extensions. If HasErrors
        /// is then set, the current edit on the view object is cancelled.
        /// </summary>
        public override void OnPanelActivated()
        {
            base.OnPanelActivated();
            VerticalLabelOrderAndTypeSelected = LabelOrderAndType.LetterAscending;
            VerticalLocationSelected = VerticalLocation.Top;
            // Goes through the setter, so the default is validated like a user-entered value.
            EdgeExtensionVertical = GetDefaultValue();
            HorizontalLabelOrderAndTypeSelected = LabelOrderAndType.NumericalAscendingFromZero;
            HorizontalLocationSelected = HorizontalLocation.Left;
            EdgeExtensionHorizontal = GetDefaultValue();

            if (HasErrors)
            {
                Services.MouseAndKeyboard.CancelEdition(ViewObject, false);
            }
        }

        /// <summary>
        /// Compares against Project.Model.ModelInfo. Edge extensions are compared exactly, with no
        /// tolerance.
        /// </summary>
        public bool HasChanges()
        {
            var modelInfo = Project.Model.ModelInfo;
            return modelInfo.VerticalLabelOrderAndType != VerticalLabelOrderAndTypeSelected
                || modelInfo.HorizontalLabelOrderAndType != HorizontalLabelOrderAndTypeSelected
                || modelInfo.VerticalLabelsLocation != VerticalLocationSelected
                || modelInfo.HorizontalLabelsLocation != HorizontalLocationSelected
                || modelInfo.EdgeExtensionVertical != EdgeExtensionVertical
                || modelInfo.EdgeExtensionHorizontal != EdgeExtensionHorizontal;
        }

        /// <summary>
        /// Keeps _bindingErrors in step with the view: Added inserts the source property name and
        /// Removed deletes it. Because it is a set, repeated Added events for one property leave a
        /// single entry, which one Removed clears. Events without a resolvable source property name
        /// are ignored, and any other action throws.
        /// </summary>
        private void TextBox_OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            var bindingExpression = e.Error.BindingInError as System.Windows.Data.BindingExpression;
            var propertyName = bindingExpression?.ResolvedSourcePropertyName;
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            switch (e.Action)
            {
                case ValidationErrorEventAction.Removed:
                    _bindingErrors.Remove(propertyName);
                    break;
                case ValidationErrorEventAction.Added:
                    _bindingErrors.Add(propertyName);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reloads the panel from the new model and rebuilds the validator for it.
        /// </summary>
        private void OnModelChanged(object sender, ModelChangedEventArgs e)
        {
            InitializeViewModel();
        }

        /// <summary>
        /// Label orders are written only when they differ, and each change relabels that axis. Edge
        /// extensions and label locations are assigned every time.
        /// </summary>
        private void DoCommitChanges(IModelInfo modelInfo)
        {
            if (modelInfo.VerticalLabelOrderAndType != this.VerticalLabelOrderAndTypeSelected)
            {
                modelInfo.VerticalLabelOrderAndType = this.VerticalLabelOrderAndTypeSelected;
                UpdateGridLinesLabels(LabelAxis.Row);
            }

            if (modelInfo.HorizontalLabelOrderAndType != this.HorizontalLabelOrderAndTypeSelected)
            {
                modelInfo.HorizontalLabelOrderAndType = this.HorizontalLabelOrderAndTypeSelected;
                UpdateGridLinesLabels(LabelAxis.Column);
            }

            modelInfo.EdgeExtensionVertical = this.EdgeExtensionVertical;
            modelInfo.EdgeExtensionHorizontal = this.EdgeExtensionHorizontal;
            modelInfo.VerticalLabelsLocation = this.VerticalLocationSelected;
            modelInfo.HorizontalLabelsLocation = this.HorizontalLocationSelected;
        }

        /// <summary>
        /// Column selects grid lines with IsHorizontal true, and Row selects the others.
        /// Relabelling and the full re-render happen only if at least one such line exists. For
        /// example, a changed horizontal order in a model with only vertical lines stores the order
        /// but relabels nothing.
        /// </summary>
        private void UpdateGridLinesLabels(LabelAxis gridRowOrColumn)
        {
            bool horizontalGridsExist = Project.Model.GridLines.Any(gridLine => gridLine.IsHorizontal == (gridRowOrColumn == LabelAxis.Column));

            if (horizontalGridsExist)
            {
                Services.Editor.RunUndoableAction(() =>
                {
                    // Relabelling runs as its own undoable action, nested inside the commit's
                    // action when called from DoCommitChanges.
                    WallGridHelper.RelabelGridLines(Project.Model, gridRowOrColumn == LabelAxis.Column);
                });
                ((CustomEntities.ViewportRenderer)Services.Renderer).RenderView(true, true, true);
            }
        }

        /// <summary>
        /// Re-renders the view with all three flags set, after the undoable commit has finished.
        /// </summary>
        private void RefreshGridsWithModelAndSelectionQueries()
        {
            ((CustomEntities.ViewportRenderer)Services.Renderer).RenderView(true, true, true);
        }

        /// <summary>
        /// The validator is rebuilt first, because the edge-extension setters below validate
        /// against it.
        /// </summary>
        private void InitializeViewModel()
        {
            var properties = Project.Model.CreateReportContext();
            _validator = new GeneralGridsSettingsPanelViewModelValidator(properties);

            // Values come from the project context's model; the six assignments go through the
            // setters, so bindings are notified.
            WallSettingsModel displaySettings = Services.ProjectContext.Model.ModelInfo;
            VerticalLabelOrderAndTypeSelected = displaySettings.VerticalLabelOrderAndType;
            VerticalLocationSelected = displaySettings.VerticalLabelsLocation;
            EdgeExtensionVertical = displaySettings.EdgeExtensionVertical;

            HorizontalLabelOrderAndTypeSelected = displaySettings.HorizontalLabelOrderAndType;
            HorizontalLocationSelected = displaySettings.HorizontalLabelsLocation;
            EdgeExtensionHorizontal = displaySettings.EdgeExtensionHorizontal;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, and the result decides whether
        /// that setter raises PropertyChanged.
        /// </summary>
        private bool Validate([CallerMemberName] string propertyName = null)
        {
            return this.ValidateProperty<IGridsSettingsPanel>(_validator, propertyName);
        }

        /// <summary>
        /// The unit system picks the source value: 3.5 inches for US customary, otherwise 1.0
        /// meter. That value is then converted into the model's dimension unit, for example 1000
        /// when that unit is millimetres.
        /// </summary>
        private double GetDefaultValue()
        {
            bool inch = Services.ProjectContext.Model.ModelInfo.UnitSystem == UnitSystem.USCustomary;
            LengthUnit fromUnit = inch ? LengthUnit.Inch : LengthUnit.Meter;
            double fromValue = inch ? InchedDefaultValue : MetricDefaultValue;
            LengthUnit toUnit = Services.ProjectContext.Model.Units.DimensionStructure;
            return _lengthConverter.Convert(fromUnit, toUnit, fromValue);
        }

        /// <summary>
        /// Subscribes once the view exists, so binding errors from its text boxes reach
        /// _bindingErrors.
        /// </summary>
        protected override void OnViewInitialized(GridsSettingsData view)
        {
            base.OnViewInitialized(view);
            view.BindingValidationOccurred += TextBox_OnValidationError;
        }

        /// <summary>
        /// Captions show sample sequences; both axes offer the same five options in this order.
        /// </summary>
        private static IEnumerable<ComboItem<LabelOrderAndType>> CreateLabelOrderAndTypes()
        {
            yield return new ComboItem<LabelOrderAndType>(LabelOrderAndType.LetterAscending, "A, B, C...");
            yield return new ComboItem<LabelOrderAndType>(LabelOrderAndType.LetterDescending, "C, B, A...");
            yield return new ComboItem<LabelOrderAndType>(LabelOrderAndType.NumericalAscending, "1, 2, 3...");
            yield return new ComboItem<LabelOrderAndType>(LabelOrderAndType.NumericalDescending, "3, 2, 1...");
            yield return new ComboItem<LabelOrderAndType>(LabelOrderAndType.NumericalAscendingFromZero, "0, 1, 2...");
        }

        /// <summary>
        /// Passed to RunUndoableAction so all ModelInfo changes of one commit can be undone
        /// together.
        /// </summary>
        private void CommitChangesToModel()
        {
            DoCommitChanges(Project.Model.ModelInfo);
        }
    }
}
