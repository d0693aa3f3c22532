/*
 * Drives the definitions window, which edits a working copy of the wall model
 * (definitionsContext.Model) through a tree of panels grouped as objects, properties, restraints
 * and load cases. At initialization it serializes the project model as a baseline, and it finds
 * pending changes by comparing that string with a fresh serialization of the working model. Accept
 * and Apply share one validation chain: commit or cancel grid edits, check view errors, check
 * panel custom errors, then check panel error flags. They commit only when every check passes;
 * otherwise they select the first failing panel. Committing copies the panel data and the working
 * model's collections into the project model, optionally as one undoable action, then rebuilds
 * geometry, snapping and selection and re-renders.
 */
using LoadCaseSelection;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using CustomEntities;
using EditorSupport;
using Fclp.Internals.Extensions;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.AppFramework.Mvvm;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.ViewModels.Core;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Dto;
using Telerik.Windows.Controls;
using MeldaZa.Products.Wall.Views.Definitions;

namespace MeldaZa.Products.Wall.ViewModels.Definitions {
    internal sealed class DefinitionsWindowViewModel : TreeWindowViewModelBase<IDefinitionsView>, DefinitionsViewModel {
        private readonly EditorService editorService;
        private readonly IDefinitionsContext definitionsContext;
        private readonly LoadsContext2 loadCasesContext;
        private readonly IPanelCommands2 platePanel;
        private readonly IPanelLifecycle stiffenerPanel;
        private readonly IStiffenerCrackingCoefficientPanel stiffenerCrackingCoefficientPanel;
        private readonly IPanelValidation plateDesignCriteriaPanel;
        private readonly ISupportsPanel supportsPanel;
        private readonly ISpringDefinitionPanel springPanel;
        private readonly IConcretePanel concretePanel;
        private readonly IReinforcementDefinitionPanel reinforcementPanel;
        private readonly IPanelCommands plateCrackingCoefficientPanel;
        private readonly IDefinitionViewModel loadCasePanel;
        private readonly ICommitableData serviceLoadCombinationPanel;
        private readonly IUltimateLoadCombinationPanel ultimateLoadCombinationPanel;
        private readonly IStiffenerDesignCriteriaPanel stiffenerDesignCriteriaPanel;
        /// <summary>
        /// Used after a commit to resynchronize the active editor's selection state with the
        /// rebuilt model.
        /// </summary>
        private readonly SelectStateInvalidator contextsSelectStateInvalidator;
        /// <summary>
        /// Re-activated in RestoreState at the end of every accept or apply attempt, whether or not
        /// it committed.
        /// </summary>
        private readonly IEditorLifecycle loadsService;

        /// <summary>
        /// Baseline serialization of Project.Model, taken in InitializeViewModel and refreshed
        /// after a successful Apply. HasPendingChanges and OnViewClosing compare it ordinally
        /// against the working model's serialization.
        /// </summary>
        private string serializedModel;
        /// <summary>
        /// Set by any model change that is not an undo or redo, and consumed once by
        /// ClearSortingIfNeeded on the next ShowPanel.
        /// </summary>
        private bool sortingMustBeRestored;
        /// <summary>
        /// Makes the next ShowPanel call without an explicit kind open the Plate item instead of
        /// the last active item. It is reset after one use.
        /// </summary>
        private bool fitDefinitionsOnOpen;

        /// <summary>
        /// When true, CommitData wraps CommitChangesCommand in a single undoable action. When
        /// false, only each panel's CommitChanges runs, and the project model collections are not
        /// replaced.
        /// </summary>
        protected bool UseUndoManager {
            get { return useUndoManager; }
            set { useUndoManager = value; }
        }

        private bool useUndoManager = true;

        /// <summary>
        /// When true, the message bus is told that definitions changed after each CommitData that
        /// found pending changes.
        /// </summary>
        protected bool NotifyDefinitionsChangedOnModelSave {
            get { return notifyDefinitionsChangedOnModelSave; }
            set { notifyDefinitionsChangedOnModelSave = value; }
        }

        private bool notifyDefinitionsChangedOnModelSave = true;

        private readonly DelegateCommand exportCommand;
        public DelegateCommand ExportCommand {
            get { return exportCommand; }
        }

        /// <summary>
        /// True when load cases were modified and at least one of the two combination panels was
        /// not visited. For example, modified, ultimate visited and service not visited gives true.
        /// </summary>
        private bool ShouldShowLoadCasesWarning =>
            this.loadCasesContext.LoadCasesModified && (!this.loadCasesContext.UltimateLoadCombinationsVisited || !this.loadCasesContext.ServiceLoadCombinationsVisited);

        public DefinitionsWindowViewModel(Lazy<IDefinitionsView> view, EditorServices.IServiceContainer services, EditorService editorService, IDefinitionsContext definitionsContext, LoadsContext2 loadCasesContext,
                                          IPanelCommands2 platePanel, IPanelLifecycle stiffenerPanel, IReinforcementDefinitionPanel reinforcementPanel,
                                          IStiffenerCrackingCoefficientPanel stiffenerCrackingCoefficientPanel, IPanelValidation plateDesignCriteriaPanel,ISupportsPanel supportsPanel,
                                          ISpringDefinitionPanel springPanel, IConcretePanel concretePanel, IPanelCommands plateCrackingCoefficientPanel, IDefinitionViewModel loadCasePanel, ICommitableData serviceLoadCombinationPanel,
                                          IUltimateLoadCombinationPanel ultimateLoadCombinationPanel,IStiffenerDesignCriteriaPanel stiffenerDesignCriteriaPanel,
                                          SelectStateInvalidator contextsSelectStateInvalidator,IEditorLifecycle loadsService)
            : base(view, services) {
            this.editorService = editorService;
            this.definitionsContext = definitionsContext;
            this.loadCasesContext = loadCasesContext;
            this.platePanel = platePanel;
            this.stiffenerPanel = stiffenerPanel;
            this.plateDesignCriteriaPanel = plateDesignCriteriaPanel;
            this.supportsPanel = supportsPanel;
            this.springPanel = springPanel;
            this.concretePanel = concretePanel;
            this.reinforcementPanel = reinforcementPanel;
            this.plateCrackingCoefficientPanel = plateCrackingCoefficientPanel;
            this.stiffenerCrackingCoefficientPanel = stiffenerCrackingCoefficientPanel;
            this.loadCasePanel = loadCasePanel;
            this.stiffenerDesignCriteriaPanel = stiffenerDesignCriteriaPanel;
            this.contextsSelectStateInvalidator = contextsSelectStateInvalidator;
            this.loadsService = loadsService;
            
            this.serviceLoadCombinationPanel = serviceLoadCombinationPanel;
            this.ultimateLoadCombinationPanel = ultimateLoadCombinationPanel;
            
            // The order of this list sets the commit order and which panel counts as "first" when
            // reporting errors. Panels that fail validation earlier in the list win over later
            // ones.
            this.Panels.AddRange(platePanel, stiffenerPanel, concretePanel, reinforcementPanel, plateCrackingCoefficientPanel, stiffenerCrackingCoefficientPanel, plateDesignCriteriaPanel, stiffenerDesignCriteriaPanel,supportsPanel, springPanel, loadCasePanel, serviceLoadCombinationPanel, ultimateLoadCombinationPanel);
            // Only panels that implement IDefinitionPanel can request a refresh. Each request
            // re-raises HasErrors so bindings re-query the window's error state.
            this.Panels.OfType<IDefinitionPanel>().ForEach(p => p.RequestRefreshValidState += this.OnPanelValidationRequest);

            exportCommand = new DelegateCommand(OnExport);
            // Model changes made outside this window set the sorting and plate-focus flags
            // consumed by the next ShowPanel.
            this.Services.ProjectContext.ModelChanged += this.OnModelChanged;
        }

        private void OnModelChanged(object sender, ModelChangedEventArgs e) {
            // Undo and redo are excluded, so stepping through history keeps the current sorting
            // and tree position.
            if (!e.IsUndoRedo) {
                this.sortingMustBeRestored = true;
                this.fitDefinitionsOnOpen = true;
            }
        }

        private void OnPanelValidationRequest(object sender, EventArgs e) {
            this.RaisePropertyChanged(nameof(this.HasErrors));
        }

        /// <summary>
        /// Pushes pending definition changes into the project, then resets the working definitions,
        /// then snapshots the project model. This order makes the baseline match the state the
        /// working copy was reset from.
        /// </summary>
        protected override void InitializeViewModel() {
            WallModelHelper.ApplyDefinitionChanges(this.Project);
            definitionsContext.ResetDefinitions();
            this.serializedModel = this.SerializedModel();
            base.InitializeViewModel();
        }

        protected override void OnViewInitialized(IDefinitionsView view) {
            // Hooked so a user-initiated close can prompt about unsaved or invalid definitions.
            View.Closing += this.OnViewClosing;
            base.OnViewInitialized(view);
        }

        public void ShowPanel(DefinitionKind panelType) {
            this.ShowPanel(panelType, null);
        }

        /// <summary>
        /// A concurrent or reentrant call returns immediately without opening anything. The lock is
        /// always released in finally, including on the early return.
        /// </summary>
        public void ShowPanel(DefinitionKind? panelType, object inputParameter) {
            if (!this.ShowLock.TryAcquire()) {
                return;
            }
            try {
                this.EnableAllTabs();
                this.ClearSortingIfNeeded();
               
                // Example: with panelType null and fitDefinitionsOnOpen true, Plate opens. With
                // the flag false and Support active, Support opens. With no active item, or one
                // whose PanelType is not a DefinitionKind, Plate opens.
                var onlyIfItemIsVisible = panelType ?? (this.fitDefinitionsOnOpen ? DefinitionKind.Plate : (this.ActiveTreeItem?.PanelType as DefinitionKind?) ?? DefinitionKind.Plate);
                this.fitDefinitionsOnOpen = false;
                var presetItem = this.FindTabToOpen(onlyIfItemIsVisible);
                // With no matching tab, the window still opens with a null input parameter, but
                // the owner window is not set and there is no zoom.
                if (presetItem == null) {
                    this.DoOpenOperations(null);
                    return;
                }

                this.TabToOpen = presetItem;
                this.View.SetOwner(this.Services.DialogService.ActiveWindow);

                this.DoOpenOperations(inputParameter);

                // Zooms the viewports to fit everything after the window has been opened.
                this.Services.Viewports.ZoomAll();
            }
            finally {
                ShowLock.Release();
            }
        }

        /// <summary>
        /// Group nodes carry no panel; each leaf pairs a DefinitionKind with its panel, and
        /// ShowPanel resolves kinds through these leaves. The base call runs only after all four
        /// groups are added.
        /// </summary>
        protected override void BuildTreeItems() {
            var modelDefinitions = new ProjectDataTreeItem(Strings.StringObjects);
            modelDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringPlates, DefinitionKind.Plate, platePanel));
            modelDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringStiffeners, DefinitionKind.Stiffener, stiffenerPanel));
            Items.Add(modelDefinitions);

            var generalDefinitions = new ProjectDataTreeItem(Strings.StringProperties);
            generalDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringConcrete, DefinitionKind.Concrete, concretePanel));
            generalDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringReinforcement, DefinitionKind.Rebar, reinforcementPanel));
            generalDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringPlateCrackingCoefficient_CAMEL, DefinitionKind.PlateCrackingCoefficient, plateCrackingCoefficientPanel));
            generalDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringPlateDesignCriteria_CAMEL, DefinitionKind.PlateDesignCriteria, plateDesignCriteriaPanel));
            generalDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringStiffenerCrackingCoefficient, DefinitionKind.StiffenerCrackingCoefficient, stiffenerCrackingCoefficientPanel));
            generalDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringStiffenerDesignCriteria_CAMEL, DefinitionKind.StiffenerDesignCriteria, stiffenerDesignCriteriaPanel));
            Items.Add(generalDefinitions);

            var restraintsDefinitions = new ProjectDataTreeItem(Strings.StringRestraints);
            restraintsDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringSupports, DefinitionKind.Support, supportsPanel));
            restraintsDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringSprings, DefinitionKind.Spring, springPanel));
            Items.Add(restraintsDefinitions);

            var loadCaseDefinitions = new ProjectDataTreeItem(Strings.StringLoadCaseCombo);
            loadCaseDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringLoadCases_CAMEL, DefinitionKind.LoadCase, loadCasePanel));
            loadCaseDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringServiceLoadComb, DefinitionKind.ServiceLoadCombination, serviceLoadCombinationPanel));
            loadCaseDefinitions.Children.Add(new ProjectDataTreeItem(Strings.StringUltimateLoadComb, DefinitionKind.UltimateLoadCombination, ultimateLoadCombinationPanel));
            Items.Add(loadCaseDefinitions);

            base.BuildTreeItems();
        }

        /// <summary>
        /// Unlike ApplyChanges, the load-case warning here blocks the accept before any validation,
        /// and the window stays open. On success the data is committed and the view closes.
        /// </summary>
        protected override void AcceptChanges(CancelEventArgs e = null) {
            // Stays true on every failure path, so RestoreState skips the re-render. It is cleared
            // just before a successful commit, so the view re-renders.
            var useGridSortingCleanByClickingOnGridCell = true;
            try {
                // Raised for the whole attempt and always lowered in RestoreState through finally,
                // even after an early return.
                this.Project.IsUpdatingDefinitions = true;
                if (this.loadCasesContext.LoadCasesModified && (!this.loadCasesContext.UltimateLoadCombinationsVisited || !this.loadCasesContext.ServiceLoadCombinationsVisited)) {
                    DialogService.Warning(DialogService.ActiveWindow, Strings.StringLoadCasesHasChangedVerifyLoadCombinations.AddDot());
                    this.loadCasesContext.SetParsedFalse();
                    return;
                }
                if (!this.AreDefinitionsValid()) return;
                // Any stops at the first panel that fails, so later panels are not validated in
                // that pass.
                if (Panels.Any(p => !p.ValidateCustomErrors(true))) return;

                var customErrorsPanels = Panels.Where(panel => panel.CheckHasErrors()).ToList();
                if (!customErrorsPanels.Any()) {
                    useGridSortingCleanByClickingOnGridCell = false;
                    this.CommitData();
                    this.View.Close();
                    return;
                }

                // The window stays open, and the tree jumps to the first panel in Panels order
                // that still reports errors.
                var firstPanelWithCustomErrors = customErrorsPanels.First().Name;
                this.ChangeSelectedTreeItem(firstPanelWithCustomErrors);
            }
            finally {
                this.RestoreState(useGridSortingCleanByClickingOnGridCell);
            }
        }

        /// <summary>
        /// Commits without closing the window. It then converts the working model's units if
        /// needed, cleans its state and takes a new baseline, so later change checks compare
        /// against what was just applied.
        /// </summary>
        protected override void ApplyChanges() {
            var useGridSortingCleanByClicking = true;
            try {
                this.Project.IsUpdatingDefinitions = true;
                if (!this.AreDefinitionsValid()) return;
                if (Panels.Any(p => !p.ValidateCustomErrors(true))) return;

                var customErrorsPanels = Panels.Where(panel => panel.CheckHasErrors()).ToList();
                if (!customErrorsPanels.Any()) {
                    useGridSortingCleanByClicking = false;

                    this.CommitData();
                    this.definitionsContext.Model.Definitions.TransformFromMetricToImperialIfNeeded();
                    this.definitionsContext.Model.PerformStateCleanUp();
                    this.serializedModel = this.SerializedModel();

                    // The warning comes after the commit, so the data stays applied, unlike
                    // AcceptChanges, which blocks instead.
                    if (this.ShouldShowLoadCasesWarning) {
                        DialogService.Warning(DialogService.ActiveWindow, Strings.StringLoadCasesHasChangedVerifyLoadCombinations.AddDot());
                        this.loadCasesContext.SetParsedFalse();
                    }
                    return;
                }

                var firstPanelWithCustomErrors = customErrorsPanels.First().Name;
                this.ChangeSelectedTreeItem(firstPanelWithCustomErrors);
            }
            finally {
                this.RestoreState(useGridSortingCleanByClicking);
            }
        }

        protected override void ValidateActivePanel(RoutedEventArgs e) {
            // Releases the active panel's resources before its custom validation. A failure marks
            // the routed event handled, and the base validation still runs afterwards.
            this.ActiveTreeItem.Panel.ReleaseResources();
            if (!ActiveTreeItem.Panel.ValidateCustomErrors(true)) { e.Handled = true; }
            base.ValidateActivePanel(e);
        }

        protected override bool HasPendingChanges() {
            // Any panel with errors makes this return false. Invalid data is therefore never
            // reported as a pending change, and CommitData skips committing it.
            if (Panels.Any(p => p.CheckHasErrors() || !p.ValidateCustomErrors(false))) { return false; }

            foreach (var panel in this.Panels) {
                panel.ReleaseResources();
            }
            var newSerialized = WallModelHelper.SerializeModel(this.definitionsContext.Model, true);
            // An ordinal comparison of the two serializations, so any difference in the serialized
            // text counts as a change.
            return !string.Equals(this.serializedModel, newSerialized, StringComparison.Ordinal);
        }

        private void OnViewClosing(object sender, CancelEventArgs e) {
            // Closes triggered by cancel, accept or apply go through without the prompt.
            if (this.IsCanceling || this.IsAcceptingChanges || this.IsApplyingChanges) {
                return;
            }

            // Commits the active panel's in-progress edit first, so its value is included in the
            // error and change checks.
            this.Services.MouseAndKeyboard.CommitEdition(this.ActiveTreeItem.Panel.ViewObject, false);
            var hasErrors = this.Services.MouseAndKeyboard.HasErrors(this.View as DependencyObject, true, false, false, true)
                            || this.Panels.Any(p => p.CheckHasErrors())
                            || (this.ActiveTreeItem?.Panel.CheckHasErrors() ?? false);
            var hasCustomErrors = this.Panels.Any(p => !p.ValidateCustomErrors(false));
            var hasChanges = false;
            if (!hasErrors) {
                this.AreDefinitionsValid();
                // AreDefinitionsValid commits or cancels edits and releases panel resources, which
                // can clear custom errors. They are therefore checked again after it runs.
                if (hasCustomErrors) {
                    hasCustomErrors = this.Panels.Any(p => !p.ValidateCustomErrors(false));
                }
                // Changes are only computed when there are no errors. With errors, hasChanges
                // stays false, but the prompt still appears through hasAnyErrors.
                var newSerialized = WallModelHelper.SerializeModel(this.definitionsContext.Model, true);
                hasChanges = !string.Equals(this.serializedModel, newSerialized, StringComparison.Ordinal);
            }

            var hasAnyErrors = hasErrors || hasCustomErrors;
            // Nothing invalid and nothing changed lets the window close without a prompt.
            if (!hasAnyErrors && !hasChanges) {
                return;
            }

            // Yes is the default button. Choosing No matches no case in the switch, so the close
            // proceeds and the edits are dropped.
            var result = this.Services.DialogService.Show(DialogService.ActiveWindow,
                                                          Strings.StringModifiedDefinitionsNotSaved.AddDot().AddLineBreak() + Strings.StringWouldYouLikeToSaveThem.AddQuestionMark(),
                                                          this.Services.ApplicationInfo.ApplicationName, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation,
                                                          MessageBoxResult.Yes, MessageBoxOptions.None);
            switch (result) {
                case MessageBoxResult.Yes:
                    // Saving is refused while anything is invalid. The close is cancelled after
                    // showing either the first failing custom validation or the first panel with
                    // errors.
                    if (hasAnyErrors) {
                        if (hasCustomErrors) {
                            this.Panels.Any(p => !p.ValidateCustomErrors(true));
                        }
                        else {
                            var errorPanels = this.Panels.Where(p => p.CheckHasErrors()).ToList();
                            if (errorPanels.Any()) {
                                this.ChangeSelectedTreeItem(errorPanels.First().Name);
                            }
                        }
                        e.Cancel = true;
                        return;
                    }

                    // Read before ApplyChanges runs. If the load-case warning applies, the close
                    // is cancelled so the user can review the combinations after the warning.
                    var showsLoadCasesWarning = this.ShouldShowLoadCasesWarning;
                    this.ApplyChanges();
                    e.Cancel = showsLoadCasesWarning;
                    return;
                case MessageBoxResult.Cancel:
                    // Cancel keeps the window open with the edits intact.
                    e.Cancel = true;
                    return;
            }
        }

        private void ClearSortingIfNeeded() {
            // Clears the grid sorting of every panel view once after an external model change,
            // then drops the flag.
            if (this.sortingMustBeRestored) {
                foreach (var panel in this.Panels) {
                    UiHelper.ClearGridSorting(panel.ViewObject as DependencyObject);
                }
                this.sortingMustBeRestored = false;
            }
        }

        /// <summary>
        /// Lowers the updating flag and re-activates the loads service on every path. The full
        /// re-render happens only when a commit took place.
        /// </summary>
        private void RestoreState(bool useGridSortingCleanByClicking) {
            Project.IsUpdatingDefinitions = false;
            this.loadsService.Activate();
            if (!useGridSortingCleanByClicking) {
                ((ViewportRenderer)this.Services.Renderer).RenderView(true, true, true);
            }
        }

        private void OnExport(object _) {
        }

        private string SerializedModel() {
            // Serializes the project model, not the working copy. This makes the value the
            // committed baseline.
            return WallModelHelper.SerializeModel(this.Project.Model, true);
        }

        private bool AreDefinitionsValid()
        {
            // Commits or cancels the edit in the selected panel's view before checking the view
            // for errors. Returns false only for view errors; otherwise every panel releases its
            // resources and true is returned.
            this.Services.MouseAndKeyboard.CommitOrCancelEdition(this.SelectedTreeItem?.Panel?.ViewObject, true);
            if (Services.MouseAndKeyboard.HasErrors(View as DependencyObject, true, false, false, true)) { return false; }

            foreach (var panel in Panels) {
                panel.ReleaseResources();
            }

            return true;
        }

        private void CommitData() {
            // Returns without committing, undo entry or notification when nothing changed or any
            // panel has errors.
            if (!this.HasPendingChanges()) { return; }

            if (this.UseUndoManager) {
                this.editorService.RunUndoableAction(this.CommitChangesCommand);
            }
            else {
                foreach (var panel in this.Panels) {
                    panel.CommitChanges();
                }
            }

            if (this.NotifyDefinitionsChangedOnModelSave) {
                this.Services.MessageBus.NotifyDefinitionsChanged();
            }
        }

        /// <summary>
        /// Runs as the undoable action. Panels commit first, then the project model's collections
        /// are replaced from the working model and every dependent cache is rebuilt. It always
        /// returns true.
        /// </summary>
        private bool CommitChangesCommand() {
            foreach (var panel in this.Panels) {
                panel.ReleaseResources();
                panel.CommitChanges();
            }

            this.Project.Model.Definitions.TransformFromMetricToImperialIfNeeded();

            // The selection is captured as indices before the collections are replaced and
            // reapplied afterwards, so it maps by position onto the new objects.
            var controller = Services.Viewports.ActiveEditor?.EditorContext.Selection;
            var selectedModels = controller?.GetSelectionIndices();

            // Nodes, linear objects and shapes are added from the working model as they are. Each
            // load combination instead goes through the LoadCombinationDefinitionModel
            // constructor.
            this.Project.Model.Nodes.Clear();
            this.Project.Model.LinearObjects.Clear();
            this.Project.Model.Shapes.Clear();
            this.Project.Model.UltimateLoadCombinations.Clear();
            this.Project.Model.ServiceLoadCombinations.Clear();
            this.Project.Model.Nodes.AddRange(this.definitionsContext.Model.Nodes);
            this.Project.Model.LinearObjects.AddRange(this.definitionsContext.Model.LinearObjects);
            this.Project.Model.Shapes.AddRange(this.definitionsContext.Model.Shapes);
            this.Project.Model.UltimateLoadCombinations.AddRange(this.definitionsContext.Model.UltimateLoadCombinations.Select(l=> new LoadCombinationDefinitionModel(l)));
            this.Project.Model.ServiceLoadCombinations.AddRange(this.definitionsContext.Model.ServiceLoadCombinations.Select(l => new LoadCombinationDefinitionModel(l)));
            
            // Rendering geometry is rebuilt from the newly assigned shapes before the model
            // cleanup and snapping update.
            this.Services.RenderingContext.Geometry.ClearGeometries();
            this.Services.RenderingContext.Geometry.AddShape(this.Project.Model.Shapes, null);
            this.Project.Model.PerformStateCleanUp();
            this.Project.TemporaryAssignments.ClearAll();
            this.Services.SnappingCache.UpdateFromModelArgs(this.Project);

            // Selection is restored and synchronized only when an editor with a selection
            // controller was active.
            if (controller != null) {
                controller.ClearExcludedTypes();
                controller.ApplySelectionIndices(selectedModels);
                this.contextsSelectStateInvalidator.SynchronizeSelection(this.Services.Viewports.ActiveEditor.EditorContext, false, false);
            }

            // The snapping cache is refreshed again after this step, so it reflects whatever the
            // post-update processing changes.
            this.Project.Model.ExecuteAfterUpdateFromDefinitions(true);
            this.Services.SnappingCache.UpdateFromModelArgs(this.Project);
            ((ViewportRenderer)this.Services.Renderer).RenderView(true, true, true);
            return true;
        }
    }
}
