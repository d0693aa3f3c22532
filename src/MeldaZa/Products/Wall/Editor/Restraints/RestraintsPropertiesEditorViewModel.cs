/*
 * Backs the restraints properties panel, where the user picks a spring and a support definition
 * and, in select mode, applies them to the nodes and linear objects selected in the active editor.
 * Selection, model and definition events all lead into InitializeCommonData and
 * InitializeSelectMode. These copy the editor selection into private lists and derive the shown
 * definitions from the items' existing assignments. Setting SelectedSpringDefinition or
 * SelectedSupportDefinition passes the value to the restraint writer, reloads the matching form
 * and writes temporary assignments onto the stored items before re-rendering. A temporary
 * definition set through TempSpringDefinition or TempSupportDefinition is matched against the
 * model's definitions or given a fresh label and added to the bound list. The initializing,
 * clearing and internal-change flags guard the setters, so rebuilding the panel does not write
 * assignments back.
 */
#region Using Directives


using App.Diagrams;
using App.Restraints.Editors;

using EditorSupport;

using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Viewports.API;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Telerik.Windows.Controls;

using WallInfrastructure;

#endregion


namespace MeldaZa.Products.Wall.Editor.Restraints
{
    /// <summary>
    /// Activate must run before the panel is used, since it reads EditorContext and hooks the
    /// selection-cleared events that Deactivate removes.
    /// </summary>
    internal sealed class RestraintsPropertiesEditorViewModel
        : EditorViewModelBase
    {

        #region Constants
        /// <summary>
        /// Placeholder used when the selected items share exactly one definition value, which may
        /// be null, and after a reset.
        /// </summary>
        private const string EmptyText = "- none -";
        /// <summary>
        /// Placeholder used when the selected items disagree, and also when no items contribute any
        /// value at all.
        /// </summary>
        private const string EmptyTextMultiple = "- var -";
        #endregion


        #region Fields
        /// <summary>
        /// Backing flags for grid visibility; the public getters read true outside select mode
        /// whatever these hold.
        /// </summary>
        private bool _showGridIfSingleSpringSelected;
        private bool _showGridIfSingleSupportSelected;

        /// <summary>
        /// Whether the list should still show an entry while the selected definition is null; the
        /// setters recompute it and ResetShowDefinitionFlags resets it.
        /// </summary>
        private bool _showSelectedSpringDefinitionIfNull = true;
        private bool _showSelectedSupportDefinitionIfNull = true;
        /// <summary>
        /// Current placeholder texts, switched between the two constants by InitializeSelectMode
        /// and the reset methods.
        /// </summary>
        private string _selectedSpringEmptyText = EmptyText;
        private string _selectedSupportEmptyText = EmptyText;
        /// <summary>
        /// True when the stored selection carries more than one distinct definition, with null
        /// counted as a value; the setters read it to keep the null entry visible.
        /// </summary>
        private bool _isMuliSpringSelected;
        private bool _isMuliSupportSelected;
        /// <summary>
        /// Raised for the whole of InitializeSelectMode. It makes IsEditionDisabled true, so
        /// loading the selection's definitions writes no assignments, and it stops the setters from
        /// forcing the grid visible.
        /// </summary>
        private bool _isInInitializingInSelectMode;
        private SpringDefinitionModel _tempSpringDefinition;
        private SupportDefinitionModel _tempSupportDefinition;
        private SpringDefinitionModel _selectedSpringDefinition;
        private SupportDefinitionModel _selectedSupportDefinition;
        /// <summary>
        /// Copy of the editor selection, filled only by InitializeSelectMode; the definition
        /// setters write temporary assignments to these items.
        /// </summary>
        private readonly List<NodeModel> selectedNodes = [];
        private readonly List<LinearObjectModel> selectedLinearObjects = [];
        /// <summary>
        /// Last non-blank label given to a selected definition. It survives a null assignment, so
        /// the Sync methods can reselect by label after a list reload; clears and non-undo model
        /// changes drop it.
        /// </summary>
        private string _currentSpringTempName;
        private string _currentSupportTempName;
        /// <summary>
        /// When false, the definition setters leave the ShowSelected...IfNull flags untouched;
        /// InitializeCommonData lowers it only for its own duration and restores true in a finally
        /// block.
        /// </summary>
        private bool isInternalChangingSelection = true;

        /// <summary>
        /// Bound lists rebuilt from the project model by InitializeList; they may also hold one
        /// unsaved temporary definition.
        /// </summary>
        private readonly CustomObservableCollection<SpringDefinitionModel> springDefinitions = [];
        private readonly CustomObservableCollection<SupportDefinitionModel> supportDefinitions = [];

        private readonly DelegateCommand goToDefinitionsSpringCommand;
        private readonly DelegateCommand goToDefinitionsSupportCommand;
        private readonly SpringDefinitionEditor sringsFormViewModel;
        private readonly SupportDefinitionEditor supportsFormViewModel;
        private readonly DelegateCommand clearSpringsCommand;
        private readonly DelegateCommand clearSupportsCommand;
        /// <summary>
        /// Raised while a reset or clear runs so the setters keep the null entry visible.
        /// </summary>
        private bool isClearing;
        #endregion


        #region Construction
        /// <summary>
        /// Creates the commands and subscribes to writer, project and message bus events. The forms
        /// are created while both selected definitions are still null and later pick up the
        /// selection through LoadData.
        /// </summary>
        public RestraintsPropertiesEditorViewModel(EditorServices.IServiceContainer services, IRestraintModelWriter restraintsEditorContext, IPanelView view)
            : base(services, view)
        {
            RestraintsEditorContext = restraintsEditorContext;
            supportsFormViewModel = new SupportDefinitionEditor(this, view, SelectedSupportDefinition);
            sringsFormViewModel = new SpringDefinitionEditor(this, view, SelectedSpringDefinition);

            // Any property change re-evaluates the clear commands' CanExecute.
            PropertyChanged += (sender, args) =>
            {
                InvalidateCommands();
            };

            // Writer edits redraw the viewport only while the panel is active.
            restraintsEditorContext.EditionCompleted += (sender, args) =>
            {
                if (IsActive)
                {
                    UpdateView();
                }
            };

            goToDefinitionsSpringCommand = new DelegateCommand(OnGoToDefinitionsSpring);
            goToDefinitionsSupportCommand = new DelegateCommand(OnGoToDefinitionsSupport);
            // Only the clear commands have a CanExecute predicate; the navigation commands are
            // always enabled.
            clearSpringsCommand = new DelegateCommand(OnClearSprings, CanExecuteClearSprings);
            clearSupportsCommand = new DelegateCommand(OnClearSupports, CanExecuteClearSupports);

            Services.ProjectContext.ModelChanged += OnModelChanged;

            Services.MessageBus.EditorNodeMoved += OnMessageBusNodeMoved;
            Services.MessageBus.EditorNodesSelectionChanged += OnMessageBusEditorNodesSelectionChanged;
            Services.MessageBus.EditorStiffenersSelectionChanged += OnMessageBusEditorStiffenersSelectionChanged;
            Services.MessageBus.DefinitionsChanged += OnMessageBusDefinitionsChanged;
        }
        #endregion


        #region Properties

        public IRestraintModelWriter RestraintsEditorContext { get; }

        /// <summary>
        /// Null when no editor is active.
        /// </summary>
        public EditorContext2 EditorContext => Services.Viewports.ActiveEditor?.EditorContext;

        // The selection is stored and synced during the entire session (even if it is lazy accessed while in model mode).
        // The entire process must run only in select mode
        private IReadOnlyList<NodeModel> SelectedNodes => selectedNodes;
        private IReadOnlyList<LinearObjectModel> SelectedLinearObjects => selectedLinearObjects;

        /// <summary>
        /// The cast is direct, so the null check covers only a missing active viewport.
        /// </summary>
        public WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)Services.Viewports.ActiveViewport)?.EditorContext.RenderOptions;

        public DelegateCommand GoToSpringDefinitionCommand => goToDefinitionsSpringCommand;
        public DelegateCommand GoToSupportDefinitionCommand => goToDefinitionsSupportCommand;
        public DelegateCommand ClearSpringsCommand => clearSpringsCommand;
        public DelegateCommand ClearSupportsCommand => clearSupportsCommand;

        #region Data Sources

        public CustomObservableCollection<SpringDefinitionModel> SpringDefinitions => springDefinitions;
        public CustomObservableCollection<SupportDefinitionModel> SupportDefinitions => supportDefinitions;

        public SpringDefinitionModel SelectedSpringDefinition
        {
            get => _selectedSpringDefinition;

            set
            {
                // Worked case: not clearing, old value null, new value null and a single-valued
                // selection give false, which hides the null entry. Any non-null side, a running
                // clear or a multi-value selection keeps it shown.
                if (IsInSelectMode && isInternalChangingSelection)
                {
                    ShowSelectedSpringDefinitionIfNull = IsClearing || _selectedSpringDefinition != null || value != null || _isMuliSpringSelected;
                }

                // A blank or null label keeps the previously remembered name, so clearing the
                // selection does not lose it.
                _currentSpringTempName = !string.IsNullOrWhiteSpace(value?.Label) ? value.Label : _currentSpringTempName;

                // The follow-up work runs only on an actual change; assigning the same instance
                // again skips it.
                if (SetProperty(ref _selectedSpringDefinition, value))
                {
                    RestraintsEditorContext.SelectedSpringDefinition = value;

                    UpdateSelectedSpringGrid();

                    // Writes the new definition to every stored node as a temporary assignment,
                    // unless IsEditionDisabled blocks it, as it does during InitializeSelectMode.
                    SetNodeSpring(selectedNodes);

                    InvalidateCommands();
                }

                // Skipped during InitializeSelectMode so that a multi-value selection keeps the
                // grid hidden.
                if (!ShowGridIfSingleSpringSelected && !_isInInitializingInSelectMode)
                {
                    ShowGridIfSingleSpringSelected = true;
                }
            }
        }

        public SupportDefinitionModel SelectedSupportDefinition
        {
            get => _selectedSupportDefinition;
            set
            {
                if (IsInSelectMode && isInternalChangingSelection)
                {
                    // Same rule as for springs, using the multi-support flag.
                    ShowSelectedSupportDefinitionIfNull = IsClearing || _selectedSupportDefinition != null || value != null || _isMuliSupportSelected;
                }

                _currentSupportTempName = !string.IsNullOrWhiteSpace(value?.Label) ? value.Label : _currentSupportTempName;

                if (SetProperty(ref _selectedSupportDefinition, value))
                {
                    RestraintsEditorContext.SelectedSupportDefinition = value;

                    UpdateSelectedSupportGrid();

                    // Unlike the spring path, both the stored nodes and the stored linear objects
                    // receive the support.
                    SetGeometryDefinition(selectedNodes, selectedLinearObjects);

                    InvalidateCommands();
                }
                // Required for navigating between nodes/angles when value was already assigned
                if (!ShowGridIfSingleSupportSelected && !_isInInitializingInSelectMode)
                {
                    // Calling OnPropertyChanged even if the value hasn't changed
                    ShowGridIfSingleSupportSelected = true;
                }
            }
        }

        /// <summary>
        /// A different temporary definition is immediately matched against the model or added to
        /// the list; reassigning the same instance does nothing.
        /// </summary>
        public SpringDefinitionModel TempSpringDefinition
        {
            get => _tempSpringDefinition;
            set
            {
                if (SetProperty(ref _tempSpringDefinition, value))
                {
                    OnTempSpringDefinitionChanged();
                }
            }
        }

        public SupportDefinitionModel TempSupportDefinition
        {
            get => _tempSupportDefinition;
            set
            {
                if (SetProperty(ref _tempSupportDefinition, value))
                {
                    OnTempSupportDefinitionChanged();
                }
            }
        }
        #endregion

        #region Forms
        public SpringDefinitionEditor SpringsForm => sringsFormViewModel;

        public SupportDefinitionEditor SupportsForm => supportsFormViewModel;
        #endregion Forms
        #region Visibility Options

        public bool ShowGridIfSingleSpringSelected
        {
            // Outside select mode the grid always shows, whatever the stored flag.
            get => _showGridIfSingleSpringSelected || !IsSelectMode;
            set
            {
                // Raises the notification even when the value is unchanged, which the definition
                // setters rely on.
                _showGridIfSingleSpringSelected = value;
                RaisePropertyChanged(nameof(ShowGridIfSingleSpringSelected));
            }
        }

        public bool ShowGridIfSingleSupportSelected
        {
            get => _showGridIfSingleSupportSelected || !IsSelectMode;
            set
            {
                _showGridIfSingleSupportSelected = value;
                RaisePropertyChanged(nameof(ShowGridIfSingleSupportSelected));
            }
        }

        //
        // Select mode only
        public bool ShowSelectedSpringDefinitionIfNull
        {
            get => _showSelectedSpringDefinitionIfNull;
            set
            {
                _showSelectedSpringDefinitionIfNull = value;
                RaisePropertyChanged(nameof(ShowSelectedSpringDefinitionIfNull));
            }
        }

        public bool ShowSelectedSupportDefinitionIfNull
        {
            get => _showSelectedSupportDefinitionIfNull;
            set
            {
                _showSelectedSupportDefinitionIfNull = value;
                RaisePropertyChanged(nameof(ShowSelectedSupportDefinitionIfNull));
            }
        }
        #endregion Visibility Options

        #region Behaviour Options

        /// <summary>
        /// Capability and mode flags come straight from the writer and are read on each access.
        /// </summary>
        public bool SupportsNodes => RestraintsEditorContext.SupportsNodes;

        public bool SupportsLinearObjects => RestraintsEditorContext.SupportsLinearObjects;
        public bool IsSelectMode => RestraintsEditorContext.IsSelectMode;


        #endregion


        #region Temporary Models

        public string SelectedSpringEmptyText
        {
            get => _selectedSpringEmptyText;
            set => SetProperty(ref _selectedSpringEmptyText, value);
        }

        public string SelectedSupportEmptyText
        {
            get => _selectedSupportEmptyText;
            set => SetProperty(ref _selectedSupportEmptyText, value);
        }
        #endregion

        /// <summary>
        /// Plain flag; unlike the public properties it raises no change notification.
        /// </summary>
        private bool IsClearing
        {
            get => isClearing;
            set => isClearing = value;
        }

        /// <summary>
        /// Edits are blocked while initializing, outside select mode, with nothing selected, while
        /// validation errors exist, or when Project.HasAllDefinitionsBeenCreated() returns true.
        /// </summary>
        private bool IsEditionDisabled =>
            _isInInitializingInSelectMode ||
            !IsSelectMode ||
            !(selectedNodes.Any() || selectedLinearObjects.Any()) ||
            HasErrors || Project.HasAllDefinitionsBeenCreated();

        #endregion


        #region Behavior
        /// <summary>
        /// Order matters: lists and selected definitions are synced first, then the current editor
        /// selection is loaded in select mode, then the cleared handlers are hooked and both forms
        /// refresh. Each handler is removed before it is added, so repeated Activate calls do not
        /// subscribe it twice.
        /// </summary>
        public void Activate()
        {
            IsActive = true;

            // Updates the values from what is in the database
            InitializeCommonData(forceReload: false, isInternalChange: true);

            RaisePropertyChanged(nameof(ViewportRenderOptions));

            if (IsInSelectMode)
            {
                // The collection expressions copy the current editor selection into new lists.
                InitializeSelectMode([.. EditorContext.Selection.Nodes.SelectedObjects], [.. EditorContext.Selection.LinearObjects.SelectedObjects]);
            }
            EditorContext.Selection.LinearObjects.ObjectsSelectionCleared -= StiffenersSelectionCleared;
            EditorContext.Selection.LinearObjects.ObjectsSelectionCleared += StiffenersSelectionCleared;

            EditorContext.Selection.Nodes.ObjectsSelectionCleared -= NodesSelectionCleared;
            EditorContext.Selection.Nodes.ObjectsSelectionCleared += NodesSelectionCleared;

            SpringsForm.RefreshAllProperties();
            SupportsForm.RefreshAllProperties();
        }

        /// <summary>
        /// Clears the bound lists and detaches the handlers Activate attached. The constructor's
        /// message bus and model subscriptions stay in place, so their handlers keep running while
        /// the panel is inactive.
        /// </summary>
        public void Deactivate()
        {
            IsActive = false;

            SpringDefinitions.Clear();
            SupportDefinitions.Clear();
            EditorContext.Selection.LinearObjects.ObjectsSelectionCleared -= StiffenersSelectionCleared;
            EditorContext.Selection.Nodes.ObjectsSelectionCleared -= NodesSelectionCleared;
        }

        /// <summary>
        /// Support is cleared before spring; each setter still runs its own flag logic and
        /// temporary-assignment write.
        /// </summary>
        public void ClearDefinitionSelection()
        {
            SelectedSupportDefinition = null;
            SelectedSpringDefinition = null;
        }

        private void OnMessageBusEditorNodesSelectionChanged(object sender, EventArgs args)
        {
            RefreshNodeSelection();
        }

        private void OnMessageBusEditorStiffenersSelectionChanged(object sender, EventArgs args)
        {
            RefreshLinearObjectSelection();
        }


        /// <summary>
        /// Definition edits made elsewhere force a reload and pass isInternalChange false, so the
        /// null-entry visibility flags keep their values.
        /// </summary>
        private void OnMessageBusDefinitionsChanged(object sender, EventArgs args)
        {
            InitializeCommonData(true, false);
        }


        /// <summary>
        /// A cleared selection of either kind empties both stored lists.
        /// </summary>
        private void NodesSelectionCleared(object sender, EventArgs args)
        {
            if (IsSelectMode)
            {
                InitializeSelectMode([], []);
            }
        }

        private void StiffenersSelectionCleared(object sender, EventArgs args)
        {
            if (IsSelectMode)
            {
                InitializeSelectMode([], []);
            }
        }

        /// <summary>
        /// Non-undo changes forget the remembered labels, so syncing reselects only by the
        /// currently selected definition. Undo and redo keep those labels and force a full reload
        /// of both lists.
        /// </summary>
        private void OnModelChanged(object sender, ModelChangedEventArgs args)
        {
            if (!args.IsUndoRedo)
            {
                _currentSupportTempName = null;
                _currentSpringTempName = null;
            }
            InitializeCommonData(forceReload: args.IsUndoRedo, isInternalChange: true);
        }

        private void OnMessageBusNodeMoved(object sender, EventArgs args)
        {
            RefreshNodeSelection();
        }

        /// <summary>
        /// Re-evaluates the clear commands before the base commands.
        /// </summary>
        protected override void InvalidateCommands()
        {
            ClearSpringsCommand.InvalidateCanExecute();
            ClearSupportsCommand.InvalidateCanExecute();
            base.InvalidateCommands();
        }

        /// <summary>
        /// Zero stiffness clears springs from the selection. A stiffness that matches an existing
        /// model definition within tolerance selects that definition. Anything else becomes a new
        /// labelled list entry. The list is resynced first, so an earlier unsaved entry is dropped
        /// whenever the list differs from the model.
        /// </summary>
        private void OnTempSpringDefinitionChanged()
        {
            InitializeList(springDefinitions);
            var foundDefinition = Project.Model.SpringDefinitions.FirstOrDefault(definition => IsCreatedDefinition(definition, TempSpringDefinition));

            if (DefinitionsHelper.IsZeroStiffness(TempSpringDefinition))
            {
                SelectedSpringDefinition = null;
                ClearNodeSpring();
            }
            else if (foundDefinition != null)
            {
                // In select mode, this will trigger a SetNodeSpring
                SelectedSpringDefinition = foundDefinition;

                // Cuando se modifica valores de la definición temporal, se replica estos valores en la definición en
                // todos los nodos seleccionados.
                if (selectedNodes.Any(node => string.IsNullOrWhiteSpace(node.Assignments.SpringLabel)))
                {
                    RestraintsEditorContext.ApplyDefinitions(selectedNodes, new List<LinearObjectModel>(), true, false, null);
                }
            }
            else
            {
                // Execute a validation of label duplication to create a valid unique label.
                var baseName = CoreUtilities.LabelSequencer.GetNextPrefixedCode(Project.Model.SpringDefinitions.Select(definition => definition.Label).ToList(), SpringDefinition.LabelPrefix);

                TempSpringDefinition.Label = baseName;

                // The entry is added only if no entry already has its label, so repeated changes
                // do not stack duplicates, and the First below always finds a match.
                if (!springDefinitions.Any(IsValidSameTemp))
                {
                    springDefinitions.Add(TempSpringDefinition);
                }

                SelectedSpringDefinition = springDefinitions.First(IsValidSameTemp);
            }
        }

        /// <summary>
        /// Follows the spring decision, except that a no-restraint definition clears supports and
        /// the match against model definitions uses exact equality of the six components.
        /// </summary>
        private void OnTempSupportDefinitionChanged()
        {
            InitializeList(supportDefinitions);

            var foundDefinition = Project.Model.SupportDefinitions.FirstOrDefault(definition => IsCreatedDefinition(definition, TempSupportDefinition));
            if (DefinitionsHelper.HasNoRestraint(TempSupportDefinition))
            {
                SelectedSupportDefinition = null;
                ClearGeometrySupport();
            }
            else if (foundDefinition != null)
            {
                // In select mode, this will trigger a SetGeometryDefinition
                SelectedSupportDefinition = foundDefinition;

                // Cuando se modifica valores de la definición temporal, se replica estos valores en la definición en
                // todos los nodos seleccionados.
                if (selectedNodes.Any(node => string.IsNullOrWhiteSpace(node.Assignments.SupportLabel)) || SelectedLinearObjects.Any(linearObject => string.IsNullOrWhiteSpace(linearObject.LinearObjectAssignments.SupportLabel)))
                {
                    RestraintsEditorContext.ApplyDefinitions(selectedNodes, selectedLinearObjects, false, true, null);
                }
            }
            else
            {
                // Uses a literal prefix here, whereas the spring path takes its prefix from
                // SpringDefinition.LabelPrefix.
                string currentName = CoreUtilities.LabelSequencer.GetNextPrefixedCode(Project.Model.SupportDefinitions.Select(definition => definition.Label).ToList(), "Sup");
                TempSupportDefinition.Label = currentName;

                if (!supportDefinitions.Any(IsValidSameTemp))
                {
                    supportDefinitions.Add(TempSupportDefinition);
                }

                // Syncs the supports grid with the current temporal
                SelectedSupportDefinition = supportDefinitions.First(IsValidSameTemp);
            }
        }

        private void UpdateSelectedSupportGrid()
        {
            SupportsForm.LoadData();
        }

        private void UpdateSelectedSpringGrid()
        {
            SpringsForm.LoadData();
        }

        /// <summary>
        /// Refreshes both stored selections from the editor, then resyncs both definition lists and
        /// their selected entries; the internal-change flag applies only inside this call.
        /// </summary>
        private void InitializeCommonData(bool forceReload = false, bool isInternalChange = true)
        {
            try
            {
                isInternalChangingSelection = isInternalChange;
                // Selections are loaded before the lists, so the definitions derived from the
                // selection are set first and then re-resolved by label against the reloaded
                // lists.
                RefreshNodeSelection();
                RefreshLinearObjectSelection();
                SyncSpringDefinitions(forceReload);
                SyncSupportDefinitions(forceReload);
            }
            finally
            {
                isInternalChangingSelection = true;
            }
        }

        /// <summary>
        /// Example: if the selected definition has label L and the reload replaces the instances,
        /// the new entry labelled L becomes selected. With no selection the remembered name is
        /// used, and with no match the selection becomes null.
        /// </summary>
        private void SyncSpringDefinitions(bool forceReload = false)
        {
            var currentLabel = SelectedSpringDefinition?.Label ?? _currentSpringTempName;
            InitializeList(springDefinitions, forceReload);
            SelectedSpringDefinition = springDefinitions.FirstOrDefault(definition => ModelHelper.LabelEquals(definition.Label, currentLabel));
            UpdateSelectedSpringGrid();
        }

        private void SyncSupportDefinitions(bool forceReload = false)
        {
            var currentLabel = SelectedSupportDefinition?.Label ?? _currentSupportTempName;
            InitializeList(supportDefinitions, forceReload);
            SelectedSupportDefinition =
                supportDefinitions.FirstOrDefault(definition => ModelHelper.LabelEquals(definition.Label, currentLabel));
            UpdateSelectedSupportGrid();
        }

        /// <summary>
        /// Opens the definitions view on the selected support, which may be null.
        /// </summary>
        private void OnGoToDefinitionsSupport(object parameter)
        {
            ((ICommand)Services.Commands.OpenDefinitionsWithParameters).Execute(new DefinitionItem(DefinitionKind.Support, SelectedSupportDefinition));
        }

        /// <summary>
        /// Opens the definitions view on the selected spring, which may be null.
        /// </summary>
        private void OnGoToDefinitionsSpring(object parameter)
        {
            ((ICommand)Services.Commands.OpenDefinitionsWithParameters).Execute(new DefinitionItem(DefinitionKind.Spring, SelectedSpringDefinition));
        }

        /// <summary>
        /// Enabled outside select mode, or in select mode once a project model exists.
        /// </summary>
        private bool CanExecuteClearSprings(object parameter)
        {
            return !IsSelectMode || Project.Model != null;
        }

        private bool CanExecuteClearSupports(object parameter)
        {
            return !IsSelectMode || Project.Model != null;
        }

        /// <summary>
        /// In select mode the clear is an undoable model change; otherwise only the panel selection
        /// resets. The remembered name is dropped afterwards so a later sync does not reselect it.
        /// </summary>
        private void OnClearSprings(object parameter)
        {
            IsClearing = true;
            if (IsSelectMode)
            {
                ClearNodeSpring();
            }
            else
            {
                ResetSpringSelection();
            }

            IsClearing = false;
            _currentSpringTempName = null;
        }

        private void OnClearSupports(object parameter)
        {
            IsClearing = true;
            if (IsSelectMode)
            {
                ClearGeometrySupport();
            }
            else
            {
                ResetSupportSelection();
            }

            IsClearing = false;
            _currentSupportTempName = null;
        }

        /// <summary>
        /// Returns early when no nodes are stored. Otherwise it runs the clear as an undoable
        /// action, refreshes the snapping cache of a model editor viewport and redraws. Any
        /// exception goes to the errors handler and is not rethrown.
        /// </summary>
        private void ClearNodeSpring()
        {
            try
            {
                if (!SelectedNodes.Any())
                {
                    return;
                }

                Services.Editor.RunUndoableAction(ClearNodeSpringAssignments);

                (Services.Viewports.ActiveViewport as IModelEditorViewport)?.EditorContext.SnappingCache.UpdateFromModelArgs(
                    (Services.Viewports.ActiveViewport as IModelEditorViewport).EditorContext.ProjectContext);

                UpdateView();
            }
            catch (Exception exception)
            {
                Services.ErrorsHandler.HandleException(Strings.StringAnUnknownErrorOccrued.SanitizeResourceString(), exception);
            }
        }

        /// <summary>
        /// Same steps as ClearNodeSpring, but there is no empty-selection check, so it runs even
        /// when nothing is stored.
        /// </summary>
        private void ClearGeometrySupport()
        {
            try
            {
                Services.Editor.RunUndoableAction(ClearGeometrySupportAssignments);

                (Services.Viewports.ActiveViewport as IModelEditorViewport)?.EditorContext.SnappingCache.UpdateFromModelArgs(
                    (Services.Viewports.ActiveViewport as IModelEditorViewport).EditorContext.ProjectContext);

                UpdateView();
            }
            catch (Exception exception)
            {
                Services.ErrorsHandler.HandleException(Strings.StringAnUnknownErrorOccrued.SanitizeResourceString(), exception);
            }
        }

        /// <summary>
        /// Rebuilds only when forced or when the contents differ from the model, so an unchanged
        /// list keeps its items untouched.
        /// </summary>
        private void InitializeList(CustomObservableCollection<SpringDefinitionModel> definitions, bool forceReload = false)
        {
            if (forceReload || !CollectionsComparer.AreListsEqual(definitions, Project.Model.SpringDefinitions.ToList()))
            {
                definitions.Clear();
                definitions.AddRange(Project.Model.SpringDefinitions);
            }
        }

        private void InitializeList(CustomObservableCollection<SupportDefinitionModel> definitions, bool forceReload = false)
        {
            if (forceReload || !CollectionsComparer.AreListsEqual(definitions, Project.Model.SupportDefinitions.ToList()))
            {
                definitions.Clear();
                definitions.AddRange(Project.Model.SupportDefinitions);
            }
        }

        /// <summary>
        /// Rebuilds the panel state from a new selection. A kind that is supported but has no
        /// selected items is skipped, so the other kind still decides the shown definitions.
        /// </summary>
        private void InitializeSelectMode(IList<NodeModel> nodes, IList<LinearObjectModel> linearObjects)
        {
            // Raised first so the setter calls below neither write assignments nor force the grids
            // visible.
            _isInInitializingInSelectMode = true;
            selectedNodes.Clear();
            selectedLinearObjects.Clear();
            // These clears go through the setters while edits are disabled, so no assignments are
            // touched.
            ClearDefinitionSelection();
            SetEditorEmptyListMessages();

            var springs = new List<SpringDefinitionModel>();
            var supports = new List<SupportDefinitionModel>();

            if (SupportsNodes && nodes.Any())
            {
                selectedNodes.AddRange(nodes);

                // Distinct keeps null as a value of its own. Two nodes with spring A and one with
                // none give [A, null], a count of 2, so no spring is selected and the
                // multiple-value text shows.
                springs = nodes.Select(node => node.Assignments.SpringDefinition).Distinct().ToList();
                supports = nodes.Select(node => node.Assignments.SupportDefinition).Distinct().ToList();

                _isMuliSpringSelected = springs.Count > 1;
                _isMuliSupportSelected = supports.Count > 1;

                ShowGridIfSingleSpringSelected = !_isMuliSpringSelected;
                ShowGridIfSingleSupportSelected = !_isMuliSupportSelected;
            }

            if (SupportsLinearObjects && linearObjects.Any())
            {
                selectedLinearObjects.AddRange(linearObjects);

                // Linear objects replace the supports derived from nodes, so when both kinds are
                // selected only the linear objects decide the support shown.
                supports = linearObjects.Select(linearObject => linearObject.LinearObjectAssignments.SupportDefinition).Distinct().ToList();

                _isMuliSupportSelected = supports.Count > 1;

                ShowGridIfSingleSupportSelected = !_isMuliSupportSelected;
            }

            // With nothing selected both lists are empty, a count of 0, so the multiple-value text
            // shows; exactly one value, even null, shows the none text.
            SelectedSpringEmptyText = springs.Count == 1
                ? EmptyText
                : EmptyTextMultiple;

            SelectedSpringDefinition = springs.Count == 1
                ? springs[0]
                : null;

            SelectedSupportEmptyText = supports.Count == 1
                ? EmptyText
                : EmptyTextMultiple;

            SelectedSupportDefinition = supports.Count == 1
                ? supports[0]
                : null;

            _isInInitializingInSelectMode = false;
        }

        private void SetEditorEmptyListMessages()
        {
            SelectedSpringEmptyText = EmptyText;
            SelectedSupportEmptyText = EmptyText;
        }

        /// <summary>
        /// Serves as the undoable action. ResetSpringSelection sets the selection to null; the
        /// result is then true if any stored node still reports a spring definition.
        /// </summary>
        private bool ClearNodeSpringAssignments()
        {
            var hasAssignments = false;
            ResetSpringSelection();
            foreach (NodeModel item in SelectedNodes)
            {
                if (item.Assignments.HasSpringDefinition())
                {
                    hasAssignments = true;
                }
            }

            return hasAssignments;
        }

        /// <summary>
        /// Same pattern for supports, checking both the stored nodes and the stored linear objects
        /// after the reset.
        /// </summary>
        private bool ClearGeometrySupportAssignments()
        {
            var hasAssignments = false;
            ResetSupportSelection();
            foreach (NodeModel item in SelectedNodes)
            {
                if (item.Assignments.HasSupportDefinition())
                {
                    hasAssignments = true;
                }
            }

            foreach (LinearObjectModel lineItem in SelectedLinearObjects)
            {
                if (lineItem.LinearObjectAssignments.HasSupportDefinition())
                {
                    hasAssignments = true;
                }
            }

            return hasAssignments;
        }

        /// <summary>
        /// Two springs count as the same when all six components are near each other by
        /// PointsConverter.IsNear.
        /// </summary>
        private bool IsCreatedDefinition(SpringDefinitionModel definition, SpringDefinitionModel other)
        {
            return PointsConverter.IsNear(definition.Dx, other.Dx)
                && PointsConverter.IsNear(definition.Dy, other.Dy) && PointsConverter.IsNear(definition.Dz, other.Dz) && PointsConverter.IsNear(definition.Rx, other.Rx) && PointsConverter.IsNear(definition.Ry, other.Ry) && PointsConverter.IsNear(definition.Rz, other.Rz);
        }

        /// <summary>
        /// Supports use exact equality on all six components.
        /// </summary>
        private bool IsCreatedDefinition(SupportDefinitionModel definition, SupportDefinitionModel other)
        {
            return definition.Dx == other.Dx && definition.Dy == other.Dy
                                             && definition.Dz == other.Dz && definition.Rx == other.Rx && definition.Ry == other.Ry && definition.Rz == other.Rz;
        }

        /// <summary>
        /// Matches by label through ModelHelper.LabelEquals, the same comparison used when
        /// resyncing the lists.
        /// </summary>
        private bool IsValidSameTemp(SpringDefinitionModel definition)
        {
            return ModelHelper.LabelEquals(definition.Label, TempSpringDefinition.Label);
        }

        private bool IsValidSameTemp(SupportDefinitionModel definition)
        {
            return ModelHelper.LabelEquals(definition.Label, TempSupportDefinition.Label);
        }

        #region Overrides
        /// <summary>
        /// Redraws only while the panel is active.
        /// </summary>
        protected void OnLayoutUpdated()
        {
            if (IsActive)
            {
                UpdateView();
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so no change notification is raised here. Outside
        /// select mode null definitions stay shown; in select mode they are hidden until a setter
        /// recomputes them.
        /// </summary>
        protected override void ResetShowDefinitionFlags()
        {
            _showSelectedSpringDefinitionIfNull = !IsInSelectMode;
            _showSelectedSupportDefinitionIfNull = !IsInSelectMode;

            base.ResetShowDefinitionFlags();
        }
        #endregion


        #region Common

        /// <summary>
        /// Skips when there is nothing to assign or edits are disabled. Otherwise every stored node
        /// and linear object gets the selected support as a temporary assignment, then restraints
        /// re-render and the scene redraws in one render scope.
        /// </summary>
        private void SetGeometryDefinition(IList<NodeModel> nodes, IList<LinearObjectModel> linearObjects)
        {
            if (!nodes.Any() && !linearObjects.Any())
            {
                return;
            }

            if (IsEditionDisabled)
            {
                return;
            }

            foreach (var item in nodes)
            {
                Project.TemporaryAssignments.SetNodeSupport(item, SelectedSupportDefinition);
            }

            foreach (var lineItem in linearObjects)
            {
                Project.TemporaryAssignments.SetStiffenerSupport(lineItem, SelectedSupportDefinition);
            }

            using (Services.Renderer.BeginRenderScope())
            {
                Services.Renderer.RestraintsRenderer.Render();
                Services.Renderer.DrawAll();
            }
        }

        /// <summary>
        /// Same pattern for springs, applied to nodes only.
        /// </summary>
        private void SetNodeSpring(IList<NodeModel> nodes)
        {
            if (IsEditionDisabled)
            {
                return;
            }

            if (!nodes.Any())
            {
                return;
            }

            foreach (var item in nodes)
            {
                Project.TemporaryAssignments.SetNodeSpring(item, SelectedSpringDefinition);
            }

            using (Services.Renderer.BeginRenderScope())
            {
                Services.Renderer.RestraintsRenderer.Render();
                Services.Renderer.DrawAll();
            }
            return;
        }

        /// <summary>
        /// Keeps IsClearing raised across the null assignment so the null entry stays visible. Then
        /// it fully refreshes the spring form, restores the none text and clears panel errors.
        /// </summary>
        private void ResetSpringSelection()
        {
            IsClearing = true;
            SelectedSpringDefinition = null;

            SpringsForm.LoadData();
            SpringsForm.ClearErrors();

            SpringsForm.UpdateDisplayUnit();

            SpringsForm.RefreshAllProperties();

            SelectedSpringEmptyText = EmptyText;
            IsClearing = false;

            ClearErrors();
        }

        /// <summary>
        /// Lighter than the spring reset: the support form is reloaded only through the setter, and
        /// only when the value changes.
        /// </summary>
        private void ResetSupportSelection()
        {
            IsClearing = true;
            SelectedSupportDefinition = null;
            SelectedSupportEmptyText = EmptyText;

            IsClearing = false;
            ClearErrors();
        }

        /// <summary>
        /// Nodes render before restraints within one scope, then the commands are re-evaluated.
        /// </summary>
        private void UpdateView()
        {
            using (Services.Renderer.BeginRenderScope())
            {
                Services.Renderer.NodesRenderer.Render();
                Services.Renderer.RestraintsRenderer.Render();
                Services.Renderer.DrawAll();
            }

            InvalidateCommands();
        }

        /// <summary>
        /// Both branches pass an empty linear object list, so a node refresh also empties the
        /// stored linear objects. Nodes load only when the selection state reports that only nodes
        /// are selected.
        /// </summary>
        private void RefreshNodeSelection()
        {
            if (IsSelectMode && SupportsNodes)
            {
                var selection = EditorContext.Selection;

                if (selection.State.Nodes.OnlySelected)
                {
                    InitializeSelectMode([.. selection.Nodes.SelectedObjects], []);
                }
                else
                {
                    InitializeSelectMode([], []);
                }
            }
        }

        private void RefreshLinearObjectSelection()
        {
            if (IsSelectMode && SupportsLinearObjects)
            {
                var selection = EditorContext.Selection;

                // This always passes an empty node list, so the call ends with an empty node
                // selection.
                InitializeSelectMode([], selection.State.LinearObjects.OnlySelected ? [.. selection.LinearObjects.SelectedObjects] : []);
            }
        }
        #endregion
        #endregion Behavior
    }
}
