/*
 * Backs an editor for linear area loads on wall plates. It holds a top and a bottom position, plus
 * three force components at each, mirrors the current plate selection, and writes those values
 * into each selected plate's load assignment for the selected load case. UpdateSelection fills the
 * values from the selected plates, using null where plates disagree, while a mode flag keeps those
 * writes from flowing back. Each property setter validates, stores, notifies and calls
 * ApplyChanges. When auto-apply is on, the selection is non-empty and no errors exist,
 * ApplyChanges runs ApplyLoadsToSelection inside an undo action. Any model change clears the
 * selection and the form.
 */
using LoadCaseSelection;
using EditorSupport;
using ViewportState;
using LinearAreaLoads;
using Gui.Wall.Selection;
using Conversions;
using PlateDesign;
using UnitFormatting;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.Products.Wall.Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using MeldaZa.CoreAssets.AppManager.Wall.Services.LinearAreaLoads;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using UndoAction = MeldaZa.CoreAssets.GUI.Framework.UndoRedo.UndoAction;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad
{
    /// <summary>
    /// Validation errors are tracked per property name through the base class. A setter that fails
    /// validation returns before storing, so the old value stays in place while an error is
    /// recorded against that property.
    /// </summary>
    internal class LinearAreaLoadEditorContext : NotifyPropertyChangedObjectWithValidation, IValidatable
    {
        #region Constants

        /// <summary>
        /// Absolute difference below which AreEqual treats two values as equal. For example,
        /// 1.000004 and 1.0 differ by 0.000004, so setting one over the other is ignored.
        /// </summary>
        private const double Tolerance = 0.00001;

        #endregion

        #region Fields

        /// <summary>
        /// The undo manager wraps applied edits. The project context supplies the model and its
        /// change event. The viewport manager supplies the active editor, whose render options gate
        /// applying. The loads context supplies the selected load case.
        /// </summary>
        private readonly IUndoManager _undoManager;
        private readonly IWallProjectContext _projectContext;
        private readonly ViewportManager _viewportsContext;
        private readonly LoadsContext2 _loadsContext;

        /// <summary>
        /// The top and bottom positions start at 0 and the force components start null. Null in any
        /// of these fields means the selected plates disagree on that value, and that component is
        /// left as it is on each plate when loads are applied.
        /// </summary>
        private double? _topY = 0;
        private double? _topWx;
        private double? _topWy;
        private double? _topWz;
        private double? _bottomY = 0;
        private double? _bottomWx;
        private double? _bottomWy;
        private double? _bottomWz;
        private bool _replaceExistingLoad = true;

        private int _numberOfSelectedPlates;
        private bool _areAnyLoadsSelected;
        /// <summary>
        /// Auto-apply switch set by SetCanAutoApply; while it is false, ApplyChanges does nothing.
        /// </summary>
        private bool _isEditionEnabled;

        /// <summary>
        /// Load case that was selected when UpdateSelection last refreshed the form.
        /// UpdateSelection skips a refresh only when both the plate set and this load case are
        /// unchanged.
        /// </summary>
        private string _lastEditedLoadCaseLabel;

        private string _selectedPlateLabel = "-";
        /// <summary>
        /// True while UpdateSelection repopulates the form, so setter calls made during that time
        /// do not write loads back to the plates.
        /// </summary>
        private bool _isModeChanging;
        private bool _isLoadsSectionExpanded;

        /// <summary>
        /// Plates the form currently edits. UpdateSelection replaces the whole list, and
        /// ApplyChanges reads it.
        /// </summary>
        private readonly List<ShapeModel> _currentSelection = new List<ShapeModel>();
        private readonly List<ShapeModel> _previousSelectedPlates = new List<ShapeModel>();

        #endregion

        #region Constructors

        public LinearAreaLoadEditorContext(
            IUndoManager undoManager,
            IWallProjectContext projectContext,
            ViewportManager viewports,
            LoadsContext2 loadsContext)
        {
            _undoManager = undoManager;
            _projectContext = projectContext;
            _viewportsContext = viewports;
            _loadsContext = loadsContext;
            _projectContext.ModelChanged += ProjectContextOnModelChanged;
        }

        #endregion

        #region Events

        public event EventHandler EditionCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// The steps run in order. The range and top/bottom checks come first, and a rejected value
        /// is not stored. Next, the tolerance comparison means near-identical values cause no
        /// notification or write. Last come the notifications and ApplyChanges. Null skips
        /// validation, which is how a mixed multi-selection value is accepted.
        /// </summary>
        public double? TopY
        {
            get => _topY;
            set
            {
                if (value.HasValue && !TryValidate(value.Value))
                {
                    return;
                }

                if (AreEqual(_topY, value))
                {
                    return;
                }

                RaisePropertyChanging(nameof(TopY));

                _topY = value;

                RaisePropertyChanged(nameof(TopY));
                ApplyChanges();
            }
        }


        /// <summary>
        /// Same pattern as TopY, but checked against the load force range instead of the position
        /// range. The other five force properties follow this pattern too.
        /// </summary>
        public double? TopWx
        {
            get => _topWx;
            set
            {
                if (value.HasValue && !TryValidateLoad(value.Value))
                {
                    return;
                }

                if (AreEqual(_topWx, value))
                {
                    return;
                }

                RaisePropertyChanging(nameof(TopWx));

                _topWx = value;

                RaisePropertyChanged(nameof(TopWx));
                ApplyChanges();
            }
        }

        public double? TopWy
        {
            get => _topWy;
            set
            {
                if (value.HasValue && !TryValidateLoad(value.Value))
                {
                    return;
                }

                if (AreEqual(_topWy, value))
                {
                    return;
                }


                RaisePropertyChanging(nameof(TopWy));

                _topWy = value;

                RaisePropertyChanged(nameof(TopWy));
                ApplyChanges();
            }
        }

        public double? TopWz
        {
            get => _topWz;
            set
            {
                if (value.HasValue && !TryValidateLoad(value.Value))
                {
                    return;
                }

                if (AreEqual(_topWz, value))
                {
                    return;
                }


                RaisePropertyChanging(nameof(TopWz));

                _topWz = value;

                RaisePropertyChanged(nameof(TopWz));
                ApplyChanges();
            }
        }

        public double? BottomY
        {
            get => _bottomY;
            set
            {
                if (value.HasValue && !TryValidate(value.Value))
                {
                    return;
                }

                if (AreEqual(_bottomY, value))
                {
                    return;
                }

                RaisePropertyChanging(nameof(BottomY));

                _bottomY = value;

                RaisePropertyChanged(nameof(BottomY));
                ApplyChanges();
            }
        }

        public double? BottomWx
        {
            get => _bottomWx;
            set
            {
                if (value.HasValue && !TryValidateLoad(value.Value))
                {
                    return;
                }

                if (AreEqual(_bottomWx, value))
                {
                    return;
                }

                RaisePropertyChanging(nameof(BottomWx));

                _bottomWx = value;

                RaisePropertyChanged(nameof(BottomWx));
                ApplyChanges();
            }
        }

        public double? BottomWy
        {
            get => _bottomWy;
            set
            {
                if (value.HasValue && !TryValidateLoad(value.Value))
                {
                    return;
                }

                if (AreEqual(_bottomWy, value))
                {
                    return;
                }

                RaisePropertyChanging(nameof(BottomWy));

                _bottomWy = value;

                RaisePropertyChanged(nameof(BottomWy));
                ApplyChanges();
            }
        }

        public double? BottomWz
        {
            get => _bottomWz;
            set
            {
                if (value.HasValue && !TryValidateLoad(value.Value))
                {
                    return;
                }

                if (AreEqual(_bottomWz, value))
                {
                    return;
                }

                RaisePropertyChanging(nameof(BottomWz));

                _bottomWz = value;

                RaisePropertyChanged(nameof(BottomWz));
                ApplyChanges();
            }
        }

        public bool ReplaceExistingLoad
        {
            get => _replaceExistingLoad;
            set
            {
                if (_replaceExistingLoad == value) return;
                _replaceExistingLoad = value;
                RaisePropertyChanged(nameof(ReplaceExistingLoad));
            }
        }

        /// <summary>
        /// Read-only view of the live selection list, so it reflects later UpdateSelection calls.
        /// </summary>
        public IReadOnlyList<ShapeModel> CurrentSelection => _currentSelection;

        public List<ShapeModel> PreviousSelectedPlates => _previousSelectedPlates;

        public string SelectedPlateLabel
        {
            get => _selectedPlateLabel;
            private set => SetProperty(ref _selectedPlateLabel, value, nameof(SelectedPlateLabel));
        }

        public int NumberOfSelectedPlates
        {
            get => _numberOfSelectedPlates;
            private set => SetProperty(ref _numberOfSelectedPlates, value, nameof(NumberOfSelectedPlates));
        }

        public bool AreAnyLoadsSelected
        {
            get => _areAnyLoadsSelected;
            private set => SetProperty(ref _areAnyLoadsSelected, value, nameof(AreAnyLoadsSelected));
        }

        /// <summary>
        /// The setter notifies every time, even when the value is unchanged.
        /// </summary>
        public bool IsLoadsSectionExpanded
        {
            get => _isLoadsSectionExpanded;
            set
            {
                _isLoadsSectionExpanded = value;
                RaisePropertyChanged(nameof(IsLoadsSectionExpanded));
            }
        }

        #endregion

        #region Methods

        public override void HandleBindingValidationError(ValidationErrorEventArgs e)
        {
            base.HandleBindingValidationError(e);
        }

        /// <summary>
        /// Rebuilds the form from the given plates. skipComparison forces a refresh even when the
        /// plate set and load case match the last refresh. updateUi only controls whether the loads
        /// section is auto-expanded. A null or empty list resets the form to defaults.
        /// </summary>
        public void UpdateSelection(IList<ShapeModel> selectedModels, bool skipComparison = false, bool updateUi = true)
        {
            // The early return needs three things: the same plate set in any order, a previous
            // refresh, and the same load case label as then. Switching the load case with the same
            // plates therefore still reloads the values.
            if (!skipComparison &&
                ListExtensions.SetEquals(_currentSelection, selectedModels) &&
                _lastEditedLoadCaseLabel != null)
            {
                bool action1 = _lastEditedLoadCaseLabel == _loadsContext.SelectedLoadCase?.Case;

                if (action1)
                    return;
            }

            _lastEditedLoadCaseLabel = _loadsContext.SelectedLoadCase?.Case;
            // Blocks ApplyChanges while the form is loaded. The finally block resets it, so an
            // exception cannot leave writes suppressed.
            _isModeChanging = true;


            _currentSelection.Clear();

            try
            {
                if (selectedModels != null)
                {
                    _currentSelection.AddRange(selectedModels);
                }

                NumberOfSelectedPlates = _currentSelection.Count;
                if (selectedModels != null && selectedModels.Any())
                {
                    AreAnyLoadsSelected = true;
                    // Shows the shared plate label when every selected plate has the same one
                    // under ordinal comparison, otherwise the marker "- var -".
                    SelectedPlateLabel = selectedModels.All(a =>
                        string.Equals(
                            a.Assignments.PlateLabel,
                            selectedModels[0].Assignments.PlateLabel,
                            StringComparison.Ordinal))
                        ? selectedModels[0].Assignments.PlateLabel
                        : "- var -";

                    // Default top position used for plates with no load in this load case. The
                    // bottom position and the forces default to 0.
                    var height = LengthConversion.ConvertLength(
                        _projectContext.Model.ModelInfo.UnitSystem, 
                        _projectContext.Model.Units.DimensionStructure);

                    if (selectedModels.Count == 1)
                    {
                        // A missing load yields defaults rather than nulls, so a single selected
                        // plate fills every field.
                        var load = selectedModels[0].Assignments.GetLinearAreaLoad(_loadsContext.SelectedLoadCase?.Case);

                        SetMainProperties(
                            true,
                            load?.TopY ?? height,
                            load?.TopWx ?? 0d,
                            load?.TopWy ?? 0d,
                            load?.TopWz ?? 0d,
                            load?.BottomY ?? 0d,
                            load?.BottomWx ?? 0d,
                            load?.BottomWy ?? 0d,
                            load?.BottomWz ?? 0d);
                    }
                    else
                    {
                        // One entry per plate, null where the plate has no load for this case.
                        // Each field then collapses to the shared value or null. For example,
                        // TopWx values of 2 and 3 on two plates give null, and a later apply keeps
                        // each plate's own TopWx.
                        var loads = selectedModels.Select(a => a.Assignments.GetLinearAreaLoad(_loadsContext.SelectedLoadCase?.Case)).ToList();

                        SetMainProperties(
                            true,
                            GetCommonValue(loads.Select(a => a?.TopY ?? height).ToList()),
                            GetCommonValue(loads.Select(a => a?.TopWx ?? 0).ToList()),
                            GetCommonValue(loads.Select(a => a?.TopWy ?? 0).ToList()),
                            GetCommonValue(loads.Select(a => a?.TopWz ?? 0).ToList()),
                            GetCommonValue(loads.Select(a => a?.BottomY ?? 0).ToList()),
                            GetCommonValue(loads.Select(a => a?.BottomWx ?? 0).ToList()),
                            GetCommonValue(loads.Select(a => a?.BottomWy ?? 0).ToList()),
                            GetCommonValue(loads.Select(a => a?.BottomWz ?? 0).ToList()));
                    }

                    if (updateUi)
                    {
                        ExpandLoadsSectionIfNeeded();
                    }
                }
                else
                {
                    AreAnyLoadsSelected = false;
                    SelectedPlateLabel = "-";

                    ClearFormValues(false);
                }

                // Errors from earlier edits are dropped, then recomputed against the freshly
                // loaded values.
                ClearErrors();

                InitValidations();
            }
            finally
            {
                _isModeChanging = false;
            }
        }

        /// <summary>
        /// The flag is stored before the form is reset. The reset runs through the setters, so
        /// whether it reaches ApplyChanges depends on the new flag value.
        /// </summary>
        public void SetCanAutoApply(bool isEnabled)
        {
            _isEditionEnabled = isEnabled;
            ClearFormValues(false);
        }

        /// <summary>
        /// Writes the form into the load assignment of the selected load case on each solid plate.
        /// Returns true when a load was added or an existing load's values changed. It returns
        /// false without touching anything in these cases: the list is empty, no load case is
        /// selected, there is no active editor, that editor hides linear area loads, or CanSetItems
        /// fails.
        /// </summary>
        public bool ApplyLoadsToSelection(IList<ShapeModel> selectedModels)
        {
            if (selectedModels != null &&
                selectedModels.Any() &&
                _loadsContext.SelectedLoadCase != null)
            {
                IModelEditorViewport activeEditor = _viewportsContext.ActiveEditor;
                if (activeEditor != null && activeEditor.EditorContext.RenderOptions.ShowLinearAreaLoads)
                {
                    if (!CanSetItems())
                    {
                        return false;
                    }

                    bool result = false;
                    // Plates of any other type are skipped without notice.
                    var filteredModels = selectedModels
                        .Where(a => a.Assignments.PlateType == ShapeType.Solid);

                    foreach (var shapeModel in filteredModels)
                    {
                        var assignment = shapeModel.Assignments.GetLinearAreaLoad(_loadsContext.SelectedLoadCase.Case);
                        // A new load is built from the form but only added if some component is
                        // non-zero, so applying an all-zero form does not create an empty load.
                        if (assignment == null)
                        {
                            assignment = GetLinearLoad();

                            if (!LinearAreaLoadHelper.HasOnlyZeroComponents(assignment))
                            {
                                shapeModel.Assignments.AddLinearAreaLoad(assignment);
                                result = true;
                            }
                        }
                        else
                        {
                            // Null form fields leave the plate's existing component as it is. If
                            // every component is then zero, the load is removed for this load
                            // case.
                            result |= RefreshServiceFromEditorContext(assignment);

                            if (LinearAreaLoadHelper.HasOnlyZeroComponents(assignment))
                            {
                                shapeModel.Assignments.RemoveLinearAreaLoad(_loadsContext.SelectedLoadCase.Case);
                            }
                        }
                    }

                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the form to the default top position, a bottom position of 0 and zero forces.
        /// With forceDefaultValue, the fields are written directly and notifications raised,
        /// bypassing validation and ApplyChanges. Otherwise, the values go through the setters.
        /// </summary>
        public void ClearFormValues(bool forceDefaultValue = false)
        {
            if (forceDefaultValue)
            {

                _topY = LengthConversion.ConvertLength(
                    _projectContext.Model.ModelInfo.UnitSystem,
                    _projectContext.Model.Units.DimensionStructure);
                _topWx = 0;
                _topWy = 0;
                _topWz = 0;

                _bottomY = 0;
                _bottomWx = 0;
                _bottomWy = 0;
                _bottomWz = 0;

                RaisePropertyChanged(nameof(TopY));
                RaisePropertyChanged(nameof(TopWx));
                RaisePropertyChanged(nameof(TopWy));
                RaisePropertyChanged(nameof(TopWz));

                RaisePropertyChanged(nameof(BottomY));
                RaisePropertyChanged(nameof(BottomWx));
                RaisePropertyChanged(nameof(BottomWy));
                RaisePropertyChanged(nameof(BottomWz));
            }
            else
            {
                var value = LengthConversion.ConvertLength(
                    _projectContext.Model.ModelInfo.UnitSystem,
                    _projectContext.Model.Units.DimensionStructure);

                // TopY is set while BottomY still holds its old value, so the setter can reject
                // it. For example, a BottomY equal to the default top fails the equality check,
                // and TopY keeps its old value.
                TopY = value;
                TopWx = 0;
                TopWy = 0;
                TopWz = 0;

                BottomY = 0;
                BottomWx = 0;
                BottomWy = 0;
                BottomWz = 0;

                // Handles a rejected setter value by writing the default straight into the field
                // and notifying, so the form still ends at its defaults.
                if (TopY != value)
                {
                    _topY = value;
                    RaisePropertyChanged(nameof(TopY));
                }

                if (BottomY != 0)
                {
                    _bottomY = 0;
                    RaisePropertyChanged(nameof(BottomY));
                }
            }

            // Discards errors raised by the setters above, including one left by a rejected TopY.
            ClearErrors();
        }

        /// <summary>
        /// Re-raises notifications for every value field and clears errors, all scheduled
        /// asynchronously on the application thread; only the scheduling happens on the caller's
        /// thread.
        /// </summary>
        public void RefreshOnUiThread()
        {
            LayoutHelper.BeginInvokeOnApplicationThread(
         () =>
         {
             RaisePropertyChanged(nameof(TopY));
             RaisePropertyChanged(nameof(BottomY));

             RaisePropertyChanged(nameof(TopWx));
             RaisePropertyChanged(nameof(TopWy));
             RaisePropertyChanged(nameof(TopWz));

             RaisePropertyChanged(nameof(BottomWx));
             RaisePropertyChanged(nameof(BottomWy));
             RaisePropertyChanged(nameof(BottomWz));

             ClearErrors();
         });
        }

        protected virtual void OnEditionCompleted()
        {
            EditionCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Any model change drops the selection. The explicit reset afterwards covers the case
        /// where UpdateSelection returns early because the selection was already empty under the
        /// same load case.
        /// </summary>
        private void ProjectContextOnModelChanged(object sender, ModelChangedEventArgs e)
        {
            UpdateSelection(new List<ShapeModel>(), skipComparison: false, updateUi: true);
            ClearFormValues(false);
        }

        /// <summary>
        /// Uses exact equality, not the tolerance, so 1.0 and 1.000001 count as different and give
        /// null. An empty list also gives null.
        /// </summary>
        private static double? GetCommonValue(IList<double> values)
        {
            values = values.Distinct().ToList();

            if (values.Count == 1)
            {
                return values[0];
            }

            return null;
        }

        #region Compare

        /// <summary>
        /// Two values are compared with the tolerance. Otherwise Nullable equality applies, so two
        /// nulls are equal and a null is never equal to a value.
        /// </summary>
        private static bool AreEqual(double? a, double? b)
        {
            if (a.HasValue && b.HasValue)
            {
                return AreEqual(a.Value, b.Value);
            }

            return a.Equals(b);
        }

        private static bool AreEqual(double a, double b)
        {
            return Math.Abs(a - b) <= Tolerance;
        }


        #endregion

        /// <summary>
        /// Expands the section when at least one selected plate has a non-empty load for the
        /// selected load case, and collapses it otherwise. An empty selection collapses it.
        /// </summary>
        private void ExpandLoadsSectionIfNeeded()
        {
            IsLoadsSectionExpanded = CurrentSelection.Any(a =>
            {
                var wall = a.Assignments.GetLinearAreaLoad(_loadsContext.SelectedLoadCase?.Case);
                return (wall != null && !DefinitionsHelper.IsEmpty((ILinearAreaLoadAssignment)wall));
            });
        }

        /// <summary>
        /// Runs for its side effects. CanSetItems records the top/bottom position errors, and each
        /// non-null force gets any range error recorded under its property name. The boolean from
        /// CanSetItems is not used here.
        /// </summary>
        private void InitValidations()
        {
            CanSetItems();

            ValidateLoadIfSet(TopWx, nameof(TopWx));
            ValidateLoadIfSet(TopWy, nameof(TopWy));
            ValidateLoadIfSet(TopWz, nameof(TopWz));
            ValidateLoadIfSet(BottomWx, nameof(BottomWx));
            ValidateLoadIfSet(BottomWy, nameof(BottomWy));
            ValidateLoadIfSet(BottomWz, nameof(BottomWz));
        }

        private void ValidateLoadIfSet(double? value, string propertyName)
        {
            if (value.HasValue)
            {
                TryValidateLoad(value.Value, propertyName);
            }
        }

        /// <summary>
        /// With update true, the fields are written directly, so no range check, tolerance
        /// comparison or ApplyChanges happens; validation and notifications follow. With update
        /// false, each value goes through its setter. Callers here always pass true.
        /// </summary>
        private void SetMainProperties(
            bool update,
            double? topY,
            double? topWx,
            double? topWy,
            double? topWz,
            double? bottomY,
            double? bottomWx,
            double? bottomWy,
            double? bottomWz)
        {
            ClearErrorsIfAny();
            if (update)
            {
                _topY = topY;
                _topWx = topWx;
                _topWy = topWy;
                _topWz = topWz;

                _bottomY = bottomY;
                _bottomWx = bottomWx;
                _bottomWy = bottomWy;
                _bottomWz = bottomWz;

                InitValidations();

                RaisePropertyChanged(nameof(TopY));
                RaisePropertyChanged(nameof(TopWx));
                RaisePropertyChanged(nameof(TopWy));
                RaisePropertyChanged(nameof(TopWz));

                RaisePropertyChanged(nameof(BottomY));
                RaisePropertyChanged(nameof(BottomWx));
                RaisePropertyChanged(nameof(BottomWy));
                RaisePropertyChanged(nameof(BottomWz));
            }
            else
            {
                TopY = topY;
                TopWx = topWx;
                TopWy = topWy;
                TopWz = topWz;

                BottomY = bottomY;
                BottomWx = bottomWx;
                BottomWy = bottomWy;
                BottomWz = bottomWz;
            }
        }

        /// <summary>
        /// Checks a position for TopY or BottomY, chosen by the caller's member name. It fails if
        /// the value is outside the plate position range or exactly equals the other position. On
        /// success, it removes the mirror equality error from the other property when that is its
        /// only error. For example, with BottomY at 3, entering 3 for TopY is rejected with an
        /// error on TopY. A later BottomY of 0 passes and clears that error.
        /// </summary>
        private bool TryValidate(double value, [CallerMemberName] string propertyName = null)
        {
            if (CheckIfPropertyHasErrors(propertyName))
            {
                RemoveError(propertyName);
            }

            var wallModel = _projectContext.Model.CreateReportContext();
            var heightRange = DesignDefaults.CreateBoundaries(wallModel).Plates.Position;

            RangeCheckResult heightValidationResult = ValidationExtensions.ValidateRangeValue(heightRange, value);

            if (!heightValidationResult.IsValid)
            {
                AddError(propertyName, heightValidationResult.ErrorMessage);
                return false;
            }

            // Any property name other than TopY is treated as BottomY.
            var isTop = propertyName == nameof(TopY);
            var currentValue = isTop ? BottomY : TopY;

            // The comparison is exact and uses the stored value of the other position; a null
            // other value never matches.
            if (value == currentValue)
            {
                var errorMessage = isTop ?
                    Strings.StringTopYShouldNotBeEqualToBottomY.RemoveAccelerators() :
                    Strings.StringBottomYShouldNotBeEqualToTopY.RemoveAccelerators();

                AddError(propertyName, errorMessage);
                return false;
            }

            if (value != currentValue)
            {
                var dependencyProperty = isTop ? nameof(BottomY) : nameof(TopY);

                var dependencyError = isTop ?
                    Strings.StringBottomYShouldNotBeEqualToTopY.RemoveAccelerators() :
                    Strings.StringTopYShouldNotBeEqualToBottomY.RemoveAccelerators();

                var errors = GetErrors(dependencyProperty)?.OfType<string>().ToList();
                if (errors?.Count == 1 && string.Equals(errors[0], dependencyError))
                {
                    RemoveError(dependencyProperty);
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the property's previous error before checking, so only the result for the latest
        /// value remains. The force range comes from the model's design boundaries.
        /// </summary>
        private bool TryValidateLoad(double value, [CallerMemberName] string propertyName = null)
        {
            var wallModel = _projectContext.Model.CreateReportContext();
            var loadsRange = DesignDefaults.CreateBoundaries(wallModel).Loads.UniformAreaLoadForce;

            RangeCheckResult loadValidationResult = ValidationExtensions.ValidateRangeValue(loadsRange, value);

            RemoveError(propertyName);
            if (!loadValidationResult.IsValid)
            {
                AddError(propertyName, loadValidationResult.ErrorMessage);
            }

            return loadValidationResult.IsValid;
        }

        /// <summary>
        /// Builds a fresh assignment from the form for the selected load case. Null form fields
        /// keep the new object's own values.
        /// </summary>
        private LinearAreaLoadAssignmentModel GetLinearLoad()
        {
            LinearAreaLoadAssignmentModel service = new LinearAreaLoadAssignmentModel();
            RefreshServiceFromEditorContext(service);
            return service;
        }

        /// <summary>
        /// Copies each non-null form value onto the assignment. It then reports whether any value
        /// differs, comparing exactly against a snapshot taken first. The load case is set only
        /// when one is selected and is not part of that change check.
        /// </summary>
        private bool RefreshServiceFromEditorContext(ILinearAreaLoadAssignmentModel service)
        {
            if (_loadsContext.SelectedLoadCase != null)
            {
                service.LoadCase = _loadsContext.SelectedLoadCase.Case;
            }

            var topY = service.TopY;
            var topWx = service.TopWx;
            var topWy = service.TopWy;
            var topWz = service.TopWz;

            var bottomY = service.BottomY;
            var bottomWx = service.BottomWx;
            var bottomWy = service.BottomWy;
            var bottomWz = service.BottomWz;

            if (TopY.HasValue)
            {
                service.TopY = TopY.Value;
            }

            if (TopWx.HasValue)
            {
                service.TopWx = TopWx.Value;
            }

            if (TopWy.HasValue)
            {
                service.TopWy = TopWy.Value;
            }

            if (TopWz.HasValue)
            {
                service.TopWz = TopWz.Value;
            }
            if (BottomY.HasValue)
            {
                service.BottomY = BottomY.Value;
            }

            if (BottomWx.HasValue)
            {
                service.BottomWx = BottomWx.Value;
            }

            if (BottomWy.HasValue)
            {
                service.BottomWy = BottomWy.Value;
            }

            if (BottomWz.HasValue)
            {
                service.BottomWz = BottomWz.Value;
            }

            return service.TopY != topY ||
                   service.TopWx != topWx ||
                   service.TopWy != topWy ||
                   service.TopWz != topWz ||
                   service.BottomY != bottomY ||
                   service.BottomWx != bottomWx ||
                   service.BottomWy != bottomWy ||
                   service.BottomWz != bottomWz;
        }

        /// <summary>
        /// Every value setter calls this. It does nothing while UpdateSelection is loading, when
        /// auto-apply is off, when the selection is empty, or when any error is recorded.
        /// Definition changes are applied before the undo action starts; the load writes and the
        /// EditionCompleted event run inside it.
        /// </summary>
        private void ApplyChanges()
        {
            if (_isModeChanging || !_isEditionEnabled) return;

            if (!_currentSelection.Any() || HasErrors)
            {
                return;
            }

            WallModelHelper.ApplyDefinitionChanges(_projectContext);

            UndoAction.Run(_undoManager, () =>
            {
                var result = ApplyLoadsToSelection(_currentSelection);
                OnEditionCompleted();
                return result;
            });
        }

        /// <summary>
        /// An all-zero form passes without model validation, which lets ApplyLoadsToSelection
        /// remove loads. Otherwise the assignment validator runs, then both positions are
        /// re-checked, which can record errors. The result requires no recorded errors and a valid
        /// assignment.
        /// </summary>
        private bool CanSetItems()
        {
            if (!IsValid)
            {
                return false;
            }

            var linearLoadAssignment = GetLinearLoad();

            if (LinearAreaLoadHelper.HasOnlyZeroComponents(linearLoadAssignment))
            {
                return true;
            }

            var wallValidator = new LinearAreaLoadAssignmentValidator(_projectContext.Model.CreateReportContext(), null);
            var validationResult = wallValidator.Validate(linearLoadAssignment);

            if (BottomY != null)
            {
                if (!TryValidate(BottomY.Value, nameof(BottomY)))
                {
                    return false;
                }
            }

            if (TopY != null)
            {
                if (!TryValidate(TopY.Value, nameof(TopY)))
                {
                    return false;
                }
            }

            return !HasErrors && validationResult.IsValid;
        }

        #region Overrides

        bool IValidatable.IsValid => IsValid;

        public bool IsInSlabSelectMode { get; set; }

        /// <summary>
        /// Appending joins the current and new plates and removes duplicates. raiseEvents only
        /// decides whether the loads section is auto-expanded.
        /// </summary>
        void IValidatable.SelectPlates(IList<ShapeModel> plates, bool append, bool raiseEvents) =>
            UpdateSelection(append ? _currentSelection.Concat(plates).Distinct().ToList() : plates, false, raiseEvents);

        void IValidatable.SetLoadsExpanded(bool expanded) => IsLoadsSectionExpanded = expanded;

        bool IValidatable.IsSelectionChanged(IList<ShapeModel> plates) => !ListExtensions.SetEquals(_currentSelection, plates);

        /// <summary>
        /// force skips the IsValid check, but ApplyChanges still stops on recorded errors or when
        /// auto-apply is off.
        /// </summary>
        void IValidatable.CompleteEdition(bool force)
        {
            if (force || IsValid)
            {
                ApplyChanges();
            }
        }

        /// <summary>
        /// Clears through UpdateSelection, whose empty-list branch resets the form.
        /// </summary>
        void IValidatable.ClearSelection() => UpdateSelection(new List<ShapeModel>(), false, true);

        #endregion

        #endregion
    }
}
