/*
 * Holds the uniform area load components Wx, Wy and Wz being edited for a selection of slabs in
 * the currently selected load case. UpdateSelection fills these values from the slabs'
 * assignments, showing a common value or null when the slabs differ. Each entered value is
 * validated on its own before it is stored. When auto-apply is enabled through SetAutoApply, a
 * change is written back to the selection as an undoable action. The _updatingDataEditors flag
 * stops values loaded by UpdateSelection from being written back. SetSlabLoadAssignments either
 * adds the entered loads to the existing ones or replaces them, and removes assignments that end
 * up as zero.
 */
using LoadCaseSelection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using App.Diagrams;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Viewports.API;
using ViewportState;
using IUndoManager = MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API.IUndoManager;

namespace MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad
{
    internal class UniformAreaLoadEditorContext : NotifyPropertyChangedObjectWithValidation, INotifyPropertyChanged, AreaLoadEditorContext
    {
        #region Private fields

        private readonly IUndoManager _undoManager;

        /// <summary>
        /// Mirrors the slabs passed to UpdateSelection; OnAssignmentChanged writes to exactly these
        /// slabs.
        /// </summary>
        private readonly List<ShapeModel> _currentSelection = new List<ShapeModel>();
        private int _numberOfSelectedSlabs;
        private bool _replaceExistingLoad = true;
        private bool _areLoadsApplicable;
        private bool _areAnyLoadsSelected;
        /// <summary>
        /// True only while UpdateSelection runs, so setter calls made there do not trigger
        /// OnAssignmentChanged.
        /// </summary>
        private bool _updatingDataEditors;
        private bool _disableKeyboardEvents;
        /// <summary>
        /// Load case the current values were read for; UpdateSelection compares it to skip
        /// redundant refreshes.
        /// </summary>
        private string _loadCaseConsidered;
        private double? _wx;
        private double? _wy;
        private double? _wz = 0.0;
        private string _selectedSlabLabel = "-";
        /// <summary>
        /// Tolerance for treating a load component as zero in IsEmptyLoad; for example 0.00005
        /// counts as zero, and 0.0002 does not.
        /// </summary>
        private const double Epsilon = 0.0001;
        private readonly IWallProjectContext _project;
        private readonly ViewportManager _viewports;
        private readonly LoadsContext2 _loadsContext;
        private bool _isLoadsSectionExpanded;

        #endregion

        #region Public constructors

        public UniformAreaLoadEditorContext(IUndoManager undoManager, IWallProjectContext project, ViewportManager viewports, LoadsContext2 loadsContext)
        {
            _undoManager = undoManager;
            _project = project;
            _viewports = viewports;
            _loadsContext = loadsContext;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised inside the undo action after an auto-apply write, whether or not any assignment
        /// actually changed.
        /// </summary>
        public event EventHandler EditionCompleted;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the collection of currently selected slab entities.
        /// </summary>
        public IReadOnlyList<ShapeModel> CurrentSelection => _currentSelection;

        public List<ShapeModel> PreviousSelectedSlabs { get; } = new List<ShapeModel>();

        /// <summary>
        /// Gets or sets a label for the currently selected slabs.
        /// Set to label of slab if only one is selected, "- var -" if multiple slabs are selected but do not have identical labels, or
        /// with label if multiple slabs are selected and all have identical labels.
        /// </summary>
        public string SelectedSlabLabel
        {
            get { return _selectedSlabLabel; }
            set
            {
                if (_selectedSlabLabel != value)
                {
                    _selectedSlabLabel = value;
                    RaisePropertyChanged(nameof(SelectedSlabLabel));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of selected slabs.
        /// </summary>
        public int NumberOfSelectedSlabs
        {
            get { return _numberOfSelectedSlabs; }
            set
            {
                if (_numberOfSelectedSlabs != value)
                {
                    _numberOfSelectedSlabs = value;
                    RaisePropertyChanged(nameof(NumberOfSelectedSlabs));
                }
            }
        }

        /// <summary>
        /// Gets or sets the load in global X direction or null if more than one slab is selected and the slabs have different load assignments.
        /// </summary>
        public double? Wx
        {
            get { return _wx; }
            set
            {
                // A null value, meaning mixed values, skips validation; a rejected value leaves
                // the field unchanged, and the error stays recorded under "Wx" through
                // CallerMemberName.
                if (value != null && !IsSlabLoadAssignmentValid(value.Value))
                {
                    return;
                }

                if (_wx != value)
                {
                    _wx = value;
                    // The model is updated before the change is reported, so bindings observe the
                    // value after it has been applied.
                    OnAssignmentChanged();
                    RaisePropertyChanged(nameof(Wx));
                }
            }
        }

        /// <summary>
        /// Gets or sets the load in global Y direction or null if more than one slab is selected and the slabs have different load assignments.
        /// </summary>
        public double? Wy
        {
            get { return _wy; }
            set
            {
                // Same rule as Wx; the error is recorded under "Wy".
                if (value != null && !IsSlabLoadAssignmentValid(value.Value))
                {
                    return;
                }

                if (_wy != value)
                {
                    _wy = value;
                    OnAssignmentChanged();
                    RaisePropertyChanged(nameof(Wy));
                }
            }
        }

        /// <summary>
        /// Gets or sets the load in global Z direction or null if more than one slab is selected and the slabs have different load assignments.
        /// </summary>
        public double? Wz
        {
            get { return _wz; }
            set
            {
                // Same rule as Wx; the error is recorded under "Wz".
                if (value != null && !IsSlabLoadAssignmentValid(value.Value))
                {
                    return;
                }

                if (_wz != value)
                {
                    _wz = value;
                    OnAssignmentChanged();
                    RaisePropertyChanged(nameof(Wz));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether entered loads replace the existing loads of the selected slabs.
        /// </summary>
        public bool ReplaceExistingLoad
        {
            // Read by ApplyLoadsToSelection to choose between replacing and adding; auto-apply
            // always replaces.
            get
            {
                return _replaceExistingLoad;
            }
            set
            {
                if (_replaceExistingLoad != value)
                {
                    _replaceExistingLoad = value;
                    RaisePropertyChanged(nameof(ReplaceExistingLoad));
                }
            }
        }

        #endregion

        #region View Binding Properties

        public bool AreAnyLoadsSelected
        {
            get { return _areAnyLoadsSelected; }
            set { SetProperty(ref _areAnyLoadsSelected, value, nameof(AreAnyLoadsSelected)); }
        }

        public bool IsLoadsSectionExpanded
        {
            get => _isLoadsSectionExpanded;
            set
            {
                // Notifies even when the value is unchanged.
                _isLoadsSectionExpanded = value;
                RaisePropertyChanged(nameof(IsLoadsSectionExpanded));
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether keyboard events should be disabled.
        /// </summary>
        public bool DisableKeyboardEvents
        {
            get { return _disableKeyboardEvents; }
            set { SetProperty(ref _disableKeyboardEvents, value, nameof(DisableKeyboardEvents)); }
        }
        #endregion
        #region Public methods
        public override void HandleBindingValidationError(System.Windows.Controls.ValidationErrorEventArgs e)
        {
            base.HandleBindingValidationError(e);
        }
        public bool HasNonZeroLoad()
        {
            // Uses lifted nullable comparison, so a null (mixed) component counts as non-zero; the
            // check is exact, not tolerance-based.
            return Wx != 0 || Wy != 0 || Wz != 0;
        }

        /// <summary>
        /// Returns the single value shared by all entries, otherwise null; for example [2, 2, 2]
        /// gives 2, [2, 3] gives null, and an empty list also gives null.
        /// </summary>
        internal static double? GetCommonValue(IList<double> values)
        {
            var distinctValues = values.Distinct().ToList();

            if (distinctValues.Count == 1)
            {
                return distinctValues[0];
            }

            return null;
        }

        public void UpdateSelection(IList<ShapeModel> slabs, bool forceUpdate = false, bool runAssociatedCommands = true)
        {
            // The refresh is skipped only when not forced, the slab set is unchanged, and the load
            // case matches the one last read; the first call always proceeds because
            // _loadCaseConsidered starts null.
            if (!forceUpdate && ListExtensions.SetEquals(_currentSelection, slabs) && _loadCaseConsidered != null)
            {
                if (_loadCaseConsidered == _loadsContext.SelectedLoadCase?.Case)
                    return;
            }

            _loadCaseConsidered = _loadsContext.SelectedLoadCase?.Case;

            // Setting the flag before the setters run keeps the loaded values from being applied
            // back to the slabs; the finally block always clears it.
            _updatingDataEditors = true;

            // The selection is cleared before the try block, so a null slabs argument leaves an
            // empty selection and a count of 0.
            _currentSelection.Clear();
            try
            {
                if (slabs != null)
                {
                    _currentSelection.AddRange(slabs);
                }

                NumberOfSelectedSlabs = _currentSelection.Count;

                if (slabs != null && slabs.Any())
                {
                    AreAnyLoadsSelected = true;

                    // Uses ordinal comparison against the first slab's label; any mismatch shows
                    // "- var -".
                    SelectedSlabLabel = slabs.All(point => string.Equals(point.Assignments.PlateLabel, slabs[0].Assignments.PlateLabel, StringComparison.Ordinal)) ? slabs[0].Assignments.PlateLabel : "- var -";

                    if (slabs.Count == 1)
                    {
                        var slabAssignment = slabs[0].Assignments.GetUniformAreaLoad(_loadsContext.SelectedLoadCase?.Case);

                        // A slab with no assignment in this load case shows zeros.
                        Wx = slabAssignment?.Wx ?? 0;
                        Wy = slabAssignment?.Wy ?? 0;
                        Wz = slabAssignment?.Wz ?? 0;
                    }
                    else
                    {
                        var assignmentsOfSelectedSlabs = slabs
                            .Select(slab => slab.Assignments.GetUniformAreaLoad(_loadsContext.SelectedLoadCase?.Case)).ToList();

                        // A missing assignment counts as 0, so one slab with Wx 5 and another
                        // without any assignment give [5, 0], and Wx becomes null.
                        Wx = GetCommonValue(assignmentsOfSelectedSlabs.Select(assignment => assignment?.Wx ?? 0).ToList());
                        Wy = GetCommonValue(assignmentsOfSelectedSlabs.Select(assignment => assignment?.Wy ?? 0).ToList());
                        Wz = GetCommonValue(assignmentsOfSelectedSlabs.Select(assignment => assignment?.Wz ?? 0).ToList());
                    }
                    // Callers can pass false to refresh the values without changing whether the
                    // loads section is expanded.
                    if (runAssociatedCommands)
                    {
                        SetEditorToLoadsSection();
                    }
                }
                else
                {
                    AreAnyLoadsSelected = false;
                    SelectedSlabLabel = "-";
                    // Runs while _updatingDataEditors is true, so the zeros go through validation
                    // but are not written to any slab.
                    ResetConfiguration();
                }
            }
            finally
            {
                _updatingDataEditors = false;
            }
        }

        public void SetAutoApply(bool applicable)
        {
            _areLoadsApplicable = applicable;

            // Resets only the shown values, so the zeros are never written to the current
            // selection.
            ResetConfiguration(true);
        }

        /// <summary>
        /// Returns true only if at least one slab's assignment was added, changed or removed.
        /// </summary>
        public bool ApplyLoadsToSelection(IList<ShapeModel> slabs)
        {
            return SetSlabLoadAssignments(slabs, ReplaceExistingLoad);
        }

        public void RefreshOnUiThread()
        {
            // Posts the re-notification to the application thread, so it runs later rather than
            // inside this call.
            LayoutHelper.BeginInvokeOnApplicationThread(RefreshLoadValues);
        }

        public void ResetConfiguration(bool beginningOfDialogExecution = false)
        {
            // The true branch writes the fields directly, bypassing both validation and
            // OnAssignmentChanged.
            if (beginningOfDialogExecution)
            {
                _wx = 0;
                _wy = 0;
                _wz = 0;

                RaisePropertyChanged(nameof(Wx));
                RaisePropertyChanged(nameof(Wy));
                RaisePropertyChanged(nameof(Wz));
            }
            else
            {
                // The setters run here, so with auto-apply on and a non-empty selection the zeros
                // are applied to the slabs, outside UpdateSelection.
                Wx = 0;
                Wy = 0;
                Wz = 0;
            }

            // Errors are cleared last, which discards errors that the setters may have added for
            // the old values.
            ClearErrors();
        }

        protected virtual void OnEditionCompleted()
        {
            EditionCompleted?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        #region Private Methods

        private void SetEditorToLoadsSection()
        {
            string consideredLoadCase = _loadsContext.SelectedLoadCase?.Case;

            // The section expands only if some selected slab has a non-empty assignment in the
            // current load case.
            bool hasAnyLoad = CurrentSelection.Any(slab =>
            {
                IUniformAreaLoadAssignment uniformLoadAssignment =
                    slab.Assignments.GetUniformAreaLoad(consideredLoadCase);

                return uniformLoadAssignment != null &&
                    !DefinitionsHelper.IsEmpty(uniformLoadAssignment);
            });

            IsLoadsSectionExpanded = hasAnyLoad;
        }

        /// <summary>
        /// Applies the current load values to the selected slabs as an undoable action.
        /// </summary>
        private void OnAssignmentChanged()
        {
            // Writing requires all four conditions: not loading, auto-apply on, a non-empty
            // selection, and no recorded validation errors.
            if (!_updatingDataEditors && _areLoadsApplicable && _currentSelection.Any() && !HasErrors)
            {
                // Pending definition changes are applied to the project before the undoable write.
                WallModelHelper.ApplyDefinitionChanges(_project);

                // Setting load on current selection
                UndoAction.Run(_undoManager, () =>
                {
                    // Auto-apply always uses replace mode, so the entered values overwrite the
                    // existing ones instead of adding to them.
                    var loadsApplied = SetSlabLoadAssignments(_currentSelection, true);

                    OnEditionCompleted();

                    return loadsApplied;
                });
            }
        }

        /// <summary>
        /// Sets the slab load assignments based on user input.
        /// </summary>
        /// <param name="currentSelection">The list of current slabs to be assigned the loads.</param>
        /// <param name="isForceUpdate">if set to true the entered values replace the existing loads,
        /// otherwise they are added to them</param>
        /// <returns></returns>
        private bool SetSlabLoadAssignments(IList<ShapeModel> currentSelection, bool isForceUpdate = false)
        {
            // Without a selection or a selected load case, nothing is written and the method
            // returns false.
            if (currentSelection != null && currentSelection.Any() && _loadsContext.SelectedLoadCase != null)
            {
                var viewport = _viewports.ActiveEditor;

                // Loads are written only while the active editor is displaying uniform area loads;
                // otherwise the method returns false.
                if (viewport != null && viewport.EditorContext.RenderOptions.ShowUniformAreaLoads)
                {
                    var editedAssignments = false;

                    // Only slabs of type Solid are processed; all others are skipped silently.
                    foreach (ShapeModel slab in currentSelection.Where(p => p.Assignments.PlateType == ShapeType.Solid))
                    {
                        var modelAssignment = slab.Assignments.GetUniformAreaLoad(_loadsContext.SelectedLoadCase.Case);

                        if (modelAssignment == null)
                        {
                            // Slabs without an assignment are skipped when no load is entered
                            if (!HasNonZeroLoad())
                            {
                                // With an all-zero entry there is nothing to add, so no empty
                                // assignment is created.
                                continue;
                            }

                            // Create empty uniform area load assignment for current load case in this case
                            modelAssignment = new UniformAreaLoadAssignmentModel();
                            // The new assignment is bound to the selected load case before it is
                            // attached to the slab.
                            modelAssignment.SetLoadCaseDefinition(_loadsContext.SelectedLoadCase, true);

                            // Add the load assignment to the shape;
                            slab.Assignments.AddUniformAreaLoad(modelAssignment);
                            editedAssignments = true;
                        }

                        // Entered values replace the existing load when isForceUpdate is set, otherwise they are added to it.
                        var newWx = !isForceUpdate ? modelAssignment.Wx + (Wx ?? 0) : (Wx ?? modelAssignment.Wx);
                        var newWy = !isForceUpdate ? modelAssignment.Wy + (Wy ?? 0) : (Wy ?? modelAssignment.Wy);
                        var newWz = !isForceUpdate ? modelAssignment.Wz + (Wz ?? 0) : (Wz ?? modelAssignment.Wz);


                        UniformAreaLoadAssignmentModel tempAssignment = new UniformAreaLoadAssignmentModel()
                        {
                            Wx = newWx,
                            Wy = newWy,
                            Wz = newWz,
                        };

                        // Every slab in the current selection needs to be checked if all pass the load assignment validation
                        bool isTempAssignmentValid = IsSlabLoadAssignmentValid(tempAssignment);

                        // The first invalid slab stops the loop and raises AssignedInvalidLoad;
                        // slabs handled earlier in the loop keep their new values.
                        if (isTempAssignmentValid == false)
                        {
                            AssignedInvalidLoad?.Invoke(this, EventArgs.Empty);
                            return false;
                        }

                        // Records whether any component differs from the stored value; the
                        // comparison is exact.
                        editedAssignments = editedAssignments || (modelAssignment.Wx != newWx) || (modelAssignment.Wy != newWy) ||
                                                  (modelAssignment.Wz != newWz);

                        modelAssignment.Wz = newWz;
                        modelAssignment.Wx = newWx;
                        modelAssignment.Wy = newWy;

                        // Emptiness uses the Epsilon tolerance, so components within 0.0001 of
                        // zero lead to removal.
                        if (IsEmptyLoad(tempAssignment))
                        {
                            // The assignment is removed when all load components are zero
                            editedAssignments = slab.Assignments.RemoveUniformAreaLoad(_loadsContext.SelectedLoadCase.Case) || editedAssignments;
                        }
                    }

                    return editedAssignments;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Validates a single number by placing it in Wx of a temporary model, so Wy and Wz are
        /// checked against the Wx rule. The result is recorded under the calling property's name.
        /// </summary>
        private bool IsSlabLoadAssignmentValid(double value, [CallerMemberName] string nameOfProperty = null)
        {
            var validator =
                new UniformAreaLoadAssignmentValidator(_project.Model.CreateReportContext(), plate: null);

            var uniformAreaLoadAssignmentModelToValidate = new UniformAreaLoadAssignmentModel
            {
                Wx = value
            };

            var validationResult = validator.Validate(uniformAreaLoadAssignmentModelToValidate);

            // Only an error on Wx counts; errors on other properties of the temporary model are
            // ignored.
            var uniformAreaLoadError = validationResult.Errors.FirstOrDefault(e =>
                e.PropertyName == nameof(uniformAreaLoadAssignmentModelToValidate.Wx));

            if (uniformAreaLoadError == null)
            {
                RemoveError(nameOfProperty);
                return true;
            }

            AddError(nameOfProperty, uniformAreaLoadError.ErrorMessage);
            return false;
        }
        /// <summary>
        /// Determines whether the model instance ([targetModel]) is valid as per validation rules set on the [UniformAreaLoadAssignmentValidator].
        /// </summary>
        /// <param name="targetModel"></param>
        /// <returns></returns>
        private bool IsSlabLoadAssignmentValid(IUniformAreaLoadAssignment targetModel)
        {
            // Checks the whole model and returns only the result, without adding or removing
            // recorded errors.
            var validator =
                new UniformAreaLoadAssignmentValidator(_project.Model.CreateReportContext(), plate: null);

            var validationResult = validator.Validate(targetModel);

            return validationResult.IsValid;
        }

        private bool IsEmptyLoad(IUniformAreaLoadAssignment assignmentModel)
        {
            // All three components must be near zero for the load to count as empty.
            double[] loadInGlobalAxis = { assignmentModel.Wx, assignmentModel.Wy, assignmentModel.Wz };

            return loadInGlobalAxis.All(item => IsZeroValue(item));
        }

        private bool IsZeroValue(double value)
        {
            return IsEqual(value, 0);
        }

        private bool IsEqual(double firstQuantity, double secondQuantity)
        {
            return Math.Abs(firstQuantity - secondQuantity) < Epsilon;
        }

        /// <summary>
        /// Re-reads the current values into bindings and drops any recorded errors.
        /// </summary>
        private void RefreshLoadValues()
        {
            RaisePropertyChanged(nameof(Wx));
            RaisePropertyChanged(nameof(Wy));
            RaisePropertyChanged(nameof(Wz));
            ClearErrors();
        }

        #endregion

        #region Fields and methods from interface AreaLoadEditorContext

        /// <summary>
        /// The explicit interface member forwards to the base class's IsValid.
        /// </summary>
        bool AreaLoadEditorContext.IsValid => IsValid;

        public bool IsInSlabSelectMode { get; set; }

        /// <summary>
        /// Raised by SetSlabLoadAssignments when a combined load fails validation, just before it
        /// returns false.
        /// </summary>
        public event EventHandler AssignedInvalidLoad;

        #endregion
    }
}
