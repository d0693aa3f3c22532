/*
 * Relays editor notifications from callers to subscribers through one hub object. Each public
 * method wraps its arguments in an event-args object, or uses EventArgs.Empty, and invokes one
 * private delegate field. The matching public event exposes add and remove for that field.
 * Handlers run synchronously on the caller's thread in subscription order, and a raise with no
 * subscribers does nothing. Subscription changes use a compare-exchange retry loop, so concurrent
 * add and remove calls keep every change. Which event a method raises is set only by the field it
 * invokes, so trace that field rather than the method name.
 */
namespace EditorSupport
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using SelectScopeViewModels;
    using App.Diagrams;
    using EditorEvents;
    using WallDefinitions;
    using EditorContracts;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.Products.Wall.Editor.Nodes;
    using MeldaZa.Products.Wall.Editor.Stiffeners;
    using MeldaZa.Products.Wall.Model.Entities;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;

    /// <summary>
    /// Sealed implementation of IWallEditorEvents with no explicit constructor, so every delegate
    /// field starts null and every event starts with no subscribers; its only other state is the
    /// IsSelectToolEnabled flag.
    /// </summary>
    internal sealed class WallEditorEventHub : IWallEditorEvents
    {
        /// <summary>
        /// Raises EditorStiffenersSelectionChanged with the caller's own args object, passed
        /// through as is, so every handler sees, and can change, the very instance the caller still
        /// holds.
        /// </summary>
        public void InvalidateLoads(ViewEvents.InvalidateLoadsEventArgs parameters)
        {
            // The null-conditional reads the field once into a temporary. If another thread
            // removes the last handler between the check and the call, the snapshot still runs and
            // no NullReferenceException is thrown; with no subscribers the call does nothing.
            this.editorStiffenersSelectionChanged?.Invoke(this, parameters);
        }

        /// <summary>
        /// Raises EditorSelectionChanged with EventArgs.Empty; no data travels with it, so handlers
        /// must read any state they need from elsewhere.
        /// </summary>
        public void OnEditorSelectionChanged()
        {
            this.editorSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps the ProjectSettings value in a new ToolEventArgs and raises
        /// SelectToolActivationRequested. ToolEventArgs is written here without the ViewEvents
        /// qualifier, so it resolves through the using directives, unlike the args ShowContextMenu
        /// builds.
        /// </summary>
        public void ApplyProjectSettings(ProjectSettings toolType)
        {
            this.selectToolActivationRequested?.Invoke(this, new ToolEventArgs(toolType));
        }

        /// <summary>
        /// Raises LoadProjectRequested with both arguments packed into a FilePathEventArgs in the
        /// order given; path is passed on without any check for null or empty.
        /// </summary>
        public void NotifyStatus(bool isNewProject, string path)
        {
            this.loadProjectRequested?.Invoke(this, new ViewEvents.FilePathEventArgs(isNewProject, path));
        }

        /// <summary>
        /// Raises StiffenerSelectionChanged with the stiffener definition and its section type
        /// carried together in one StiffenerDefinitionEventArgs.
        /// </summary>
        public void AssignMaterialToStiffeners(StiffenerDefinitionModel stiffener, StiffenerSectionTypeExt stiffenerSectionType)
        {
            this.stiffenerSelectionChanged?.Invoke(this, new StiffenerDefinitionEventArgs(stiffener, stiffenerSectionType));
        }

        /// <summary>
        /// Raises SolverProcessingCompleted with no data. Its handlers run on whichever thread
        /// calls this method, before it returns.
        /// </summary>
        public void OnSolverProcessingCompleted()
        {
            this.solverProcessingCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes the caller's ValidationEventArgs2 straight through to
        /// TemplateParametersValidationRequested, so anything a handler writes into it is visible
        /// to the caller once this returns.
        /// </summary>
        public void ValidateTemplateParameters(ValidationEventArgs2 completedParameters)
        {
            this.templateParametersValidationRequested?.Invoke(this, completedParameters);
        }

        /// <summary>
        /// The only method that reads an answer back from handlers. It hands one fresh
        /// ResultEventArgs to every AskForSaveIfChangesArePresentRequested handler and returns its
        /// Result. With no subscribers the result is whatever ResultEventArgs starts with. With
        /// several subscribers they run in turn on the same object, so the last one to set Result
        /// decides.
        /// </summary>
        public bool? IsSaveConfirmed()
        {
            // A new instance on each call, so a Result set during an earlier query cannot carry
            // over into this one.
            var args = new ViewEvents.ResultEventArgs();
            this.askForSaveIfChangesArePresentRequested?.Invoke(this, args);
            // Read only after Invoke returns; handlers run synchronously, so any value they
            // assigned during the call is already stored here.
            return args.Result;
        }

        /// <summary>
        /// Raises ProjectLoaded with the storage model and both flags in one ModelChangedEventArgs.
        /// shouldOpenAnalytical defaults to false, so callers that omit it send false.
        /// </summary>
        public void RefreshFromStorage(WallStorageModel storageModel, bool isNewProject, bool shouldOpenAnalytical = false)
        {
            this.projectLoaded?.Invoke(this, new ViewEvents.ModelChangedEventArgs(storageModel, isNewProject, shouldOpenAnalytical));
        }

        /// <summary>
        /// Raises two events in a fixed order: every GridSelectionChanging handler finishes before
        /// any GridSelectionChanged handler runs. Each event gets its own args object, but both
        /// wrap the same list reference.
        /// </summary>
        public void SelectGridLines(IReadOnlyList<GridLineModel> selectedItems)
        {
            // If a handler here throws, the exception leaves this method and GridSelectionChanged
            // is not raised for this selection.
            this.gridSelectionChanging?.Invoke(this, new GridLinesChangedEventArgs(selectedItems));
            // A second args instance, so a change a Changing handler makes to its own args object
            // does not reach Changed handlers; changes to the shared list would.
            this.gridSelectionChanged?.Invoke(this, new GridLinesChangedEventArgs(selectedItems));
        }

        /// <summary>
        /// Raises EnableSelectionModeRequested with no data. This method does not touch any
        /// selection itself; any effect comes from subscribers.
        /// </summary>
        public void ClearSelection()
        {
            this.enableSelectionModeRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps the IEditorTool in ViewEvents.ToolEventArgs and raises ToggleToolRequested.
        /// </summary>
        public void ShowContextMenu(IEditorTool toolType)
        {
            this.toggleToolRequested?.Invoke(this, new ViewEvents.ToolEventArgs(toolType));
        }

        /// <summary>
        /// Raises SelectGridLineToolEnabled, whose field is typed EventHandler&lt;EventArgs&gt;
        /// rather than plain EventHandler; handlers still receive EventArgs.Empty.
        /// </summary>
        public void UpdateDefinitionsView()
        {
            this.selectGridLineToolEnabled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises SlabSelectionChanged with the plate definition and the shape type together in one
        /// SlabTypeChangedEventArgs.
        /// </summary>
        public void ApplyPlateDefinition(PlateDefinitionModel slab, ShapeType shapeType)
        {
            this.slabSelectionChanged?.Invoke(this, new SlabTypeChangedEventArgs(slab, shapeType));
        }

        /// <summary>
        /// Raises EditorSlabsSelectionChanged with no data; the method does not touch the toolbar
        /// itself.
        /// </summary>
        public void RefreshToolbar()
        {
            this.editorSlabsSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises EditorNodesSelectionChanged with EventArgs.Empty.
        /// </summary>
        public void OnEditorNodesSelectionChanged()
        {
            this.editorNodesSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises MultipleNodesParametersChanged. The three values go into AddNodesEventArgs
        /// unchecked, so locationAlgorithm and deviation arrive exactly as given, including
        /// negative values or NaN.
        /// </summary>
        public void ChangeMultipleNodes(MultipleNodesType multipleNodesType, int locationAlgorithm, double deviation)
        {
            this.multipleNodesParametersChanged?.Invoke(this, new AddNodesEventArgs(multipleNodesType, locationAlgorithm, deviation));
        }

        /// <summary>
        /// Raises DefinitionsChanged, the same field NotifyDefinitionsChanged raises, so
        /// subscribers cannot tell which of the two methods fired.
        /// </summary>
        public void RefreshSlabs()
        {
            this.definitionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises SettingsChanged with no data; this class keeps no selection-mode state of its
        /// own.
        /// </summary>
        public void ExitSelectionMode()
        {
            this.settingsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises ActivateScopeRequested with the scope parameters wrapped in
        /// ViewEvents.ScopeEventArgs.
        /// </summary>
        public void HandleSlabSelection(ScopeActivationParameters scope)
        {
            this.activateScopeRequested?.Invoke(this, new ViewEvents.ScopeEventArgs(scope));
        }

        /// <summary>
        /// Raises AnalyticalModelRefreshRequested with no data. Whatever the subscribers do runs
        /// synchronously, before this method returns.
        /// </summary>
        public void RebuildAnalyticalModel()
        {
            this.analyticalModelRefreshRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises DeleteSelectedObjectsRequested with EventArgs.Empty. This class holds no objects
        /// or definitions, so any removal happens in subscribers.
        /// </summary>
        public void ClearDefinitions()
        {
            this.deleteSelectedObjectsRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises EditorNodeMoved with no data; handlers do not learn which node moved or where it
        /// went.
        /// </summary>
        public void OnEditorNodeMoved()
        {
            this.editorNodeMoved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises DefinitionsChanged; identical in effect to RefreshSlabs.
        /// </summary>
        public void NotifyDefinitionsChanged()
        {
            this.definitionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Backing delegate for EditorStiffenersSelectionChanged. Null means no subscribers. Only
        /// the accessor loops replace it, always as a whole new delegate, since delegates are
        /// immutable.
        /// </summary>
        private EventHandler<ViewEvents.InvalidateLoadsEventArgs> editorStiffenersSelectionChanged;

        private EventHandler editorSelectionChanged;

        private EventHandler<ViewEvents.ScopeEventArgs> activateScopeRequested;

        private EventHandler<ViewEvents.FilePathEventArgs> loadProjectRequested;

        /// <summary>
        /// Raised by RefreshFromStorage.
        /// </summary>
        private EventHandler<ViewEvents.ModelChangedEventArgs> projectLoaded;

        /// <summary>
        /// Raised by SelectGridLines after gridSelectionChanging.
        /// </summary>
        private EventHandler<GridLinesChangedEventArgs> gridSelectionChanged;

        /// <summary>
        /// Raised by SelectGridLines before gridSelectionChanged, with a separate args object.
        /// </summary>
        private EventHandler<GridLinesChangedEventArgs> gridSelectionChanging;

        private EventHandler<SlabTypeChangedEventArgs> slabSelectionChanged;

        private EventHandler<AddNodesEventArgs> multipleNodesParametersChanged;

        private EventHandler enableSelectionModeRequested;

        private EventHandler<ViewEvents.ToolEventArgs> toggleToolRequested;

        /// <summary>
        /// Typed EventHandler&lt;EventArgs&gt;, so the event's declared handler type differs from
        /// the plain EventHandler fields around it.
        /// </summary>
        private EventHandler<EventArgs> selectGridLineToolEnabled;

        private EventHandler editorSlabsSelectionChanged;

        private EventHandler editorNodesSelectionChanged;

        /// <summary>
        /// Shared by RefreshSlabs and NotifyDefinitionsChanged; both methods invoke this one field.
        /// </summary>
        private EventHandler definitionsChanged;

        private EventHandler settingsChanged;

        private EventHandler analyticalModelRefreshRequested;

        private EventHandler<EventArgs> deleteSelectedObjectsRequested;
        
        private EventHandler editorLinearObjectMoved;

        private EventHandler editorNodeMoved;

        public event EventHandler<ViewEvents.InvalidateLoadsEventArgs> EditorStiffenersSelectionChanged
        {
            // Lock-free add: combine the handler onto a snapshot of the field, then publish the
            // result only if the field still holds that snapshot.
            add
            {
                // The field is read plainly just once, here. Later passes take their snapshot from
                // the value CompareExchange returns.
                EventHandler<ViewEvents.InvalidateLoadsEventArgs> current = this.editorStiffenersSelectionChanged;

                EventHandler<ViewEvents.InvalidateLoadsEventArgs> newValue;
                do
                {
                    // newValue records the delegate this pass expects to replace; CompareExchange
                    // compares the field against it.
                    newValue = current;
                    // Combine builds a new delegate and leaves the snapshot untouched. A null
                    // snapshot yields just value, and a null value yields the snapshot. Adding the
                    // same handler twice lists it twice, so it then runs twice per raise.
                    var updatedDelegate = (EventHandler<ViewEvents.InvalidateLoadsEventArgs>)Delegate.Combine(newValue, value);
                    // Writes updatedDelegate only if the field still equals newValue, and returns
                    // whatever the field held. Example: two threads both read null and each builds
                    // a one-handler delegate. The first exchange succeeds; the second gets back
                    // the first handler, loops, and combines onto it, so the field ends up with
                    // both.
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorStiffenersSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            // Same retry loop as add, with Delegate.Remove in place of Combine.
            remove
            {
                EventHandler<ViewEvents.InvalidateLoadsEventArgs> current = this.editorStiffenersSelectionChanged;

                EventHandler<ViewEvents.InvalidateLoadsEventArgs> newValue;
                do
                {
                    newValue = current;
                    // Remove drops the last matching occurrence in the invocation list. Removing a
                    // handler that is not subscribed returns the snapshot unchanged. Removing the
                    // only handler yields null, so the raising method then skips the call.
                    var updatedDelegate = (EventHandler<ViewEvents.InvalidateLoadsEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorStiffenersSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Same compare-exchange accessors as EditorStiffenersSelectionChanged, on
        /// editorSelectionChanged; OnEditorSelectionChanged raises it.
        /// </summary>
        public event EventHandler EditorSelectionChanged
        {
            add
            {
                EventHandler current = this.editorSelectionChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.editorSelectionChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by HandleSlabSelection; accessors follow the same retry loop.
        /// </summary>
        public event EventHandler<ViewEvents.ScopeEventArgs> ActivateScopeRequested
        {
            add
            {
                EventHandler<ViewEvents.ScopeEventArgs> current = this.activateScopeRequested;

                EventHandler<ViewEvents.ScopeEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ScopeEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.activateScopeRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<ViewEvents.ScopeEventArgs> current = this.activateScopeRequested;

                EventHandler<ViewEvents.ScopeEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ScopeEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.activateScopeRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by NotifyStatus with the new-project flag and path.
        /// </summary>
        public event EventHandler<ViewEvents.FilePathEventArgs> LoadProjectRequested
        {
            add
            {
                EventHandler<ViewEvents.FilePathEventArgs> current = this.loadProjectRequested;

                EventHandler<ViewEvents.FilePathEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.FilePathEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.loadProjectRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<ViewEvents.FilePathEventArgs> current = this.loadProjectRequested;

                EventHandler<ViewEvents.FilePathEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.FilePathEventArgs>)Delegate.Remove(newValue, value);
                    // Retries if another thread replaced loadProjectRequested after the snapshot
                    // was taken; a handler that was never added leaves the field as it was.
                    current = System.Threading.Interlocked.CompareExchange(ref this.loadProjectRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by RefreshFromStorage; its handlers receive the storage model that was passed in.
        /// </summary>
        public event EventHandler<ViewEvents.ModelChangedEventArgs> ProjectLoaded
        {
            add
            {
                EventHandler<ViewEvents.ModelChangedEventArgs> current = this.projectLoaded;

                EventHandler<ViewEvents.ModelChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ModelChangedEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.projectLoaded, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<ViewEvents.ModelChangedEventArgs> current = this.projectLoaded;

                EventHandler<ViewEvents.ModelChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ModelChangedEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.projectLoaded, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised second by SelectGridLines, after every GridSelectionChanging handler has
        /// returned.
        /// </summary>
        public event EventHandler<GridLinesChangedEventArgs> GridSelectionChanged
        {
            add
            {
                EventHandler<GridLinesChangedEventArgs> current = this.gridSelectionChanged;

                EventHandler<GridLinesChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<GridLinesChangedEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.gridSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<GridLinesChangedEventArgs> current = this.gridSelectionChanged;

                EventHandler<GridLinesChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<GridLinesChangedEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.gridSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised first by SelectGridLines, with the same list its GridSelectionChanged call
        /// receives.
        /// </summary>
        public event EventHandler<GridLinesChangedEventArgs> GridSelectionChanging
        {
            add
            {
                EventHandler<GridLinesChangedEventArgs> current = this.gridSelectionChanging;

                EventHandler<GridLinesChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<GridLinesChangedEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.gridSelectionChanging, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<GridLinesChangedEventArgs> current = this.gridSelectionChanging;

                EventHandler<GridLinesChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<GridLinesChangedEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.gridSelectionChanging, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by ApplyPlateDefinition.
        /// </summary>
        public event EventHandler<SlabTypeChangedEventArgs> SlabSelectionChanged
        {
            add
            {
                EventHandler<SlabTypeChangedEventArgs> current = this.slabSelectionChanged;

                EventHandler<SlabTypeChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<SlabTypeChangedEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.slabSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<SlabTypeChangedEventArgs> current = this.slabSelectionChanged;

                EventHandler<SlabTypeChangedEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<SlabTypeChangedEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.slabSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by ChangeMultipleNodes with the unvalidated node parameters.
        /// </summary>
        public event EventHandler<AddNodesEventArgs> MultipleNodesParametersChanged
        {
            add
            {
                EventHandler<AddNodesEventArgs> current = this.multipleNodesParametersChanged;

                EventHandler<AddNodesEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<AddNodesEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.multipleNodesParametersChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<AddNodesEventArgs> current = this.multipleNodesParametersChanged;

                EventHandler<AddNodesEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<AddNodesEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.multipleNodesParametersChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by ClearSelection with EventArgs.Empty.
        /// </summary>
        public event EventHandler EnableSelectionModeRequested
        {
            add
            {
                EventHandler current = this.enableSelectionModeRequested;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.enableSelectionModeRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.enableSelectionModeRequested;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.enableSelectionModeRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by ShowContextMenu with ViewEvents.ToolEventArgs; SelectToolActivationRequested
        /// uses the unqualified ToolEventArgs instead.
        /// </summary>
        public event EventHandler<ViewEvents.ToolEventArgs> ToggleToolRequested
        {
            add
            {
                EventHandler<ViewEvents.ToolEventArgs> current = this.toggleToolRequested;

                EventHandler<ViewEvents.ToolEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ToolEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.toggleToolRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<ViewEvents.ToolEventArgs> current = this.toggleToolRequested;

                EventHandler<ViewEvents.ToolEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ToolEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.toggleToolRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by UpdateDefinitionsView; its handlers take EventHandler&lt;EventArgs&gt;, so a
        /// plain EventHandler cannot be attached without wrapping it.
        /// </summary>
        public event EventHandler<EventArgs> SelectGridLineToolEnabled
        {
            add
            {
                EventHandler<EventArgs> current = this.selectGridLineToolEnabled;

                EventHandler<EventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<EventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.selectGridLineToolEnabled, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<EventArgs> current = this.selectGridLineToolEnabled;

                EventHandler<EventArgs> newValue;

                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<EventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.selectGridLineToolEnabled, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by RefreshToolbar.
        /// </summary>
        public event EventHandler EditorSlabsSelectionChanged
        {
            add
            {
                EventHandler current = this.editorSlabsSelectionChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorSlabsSelectionChanged, updatedDelegate, newValue);
                }

                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.editorSlabsSelectionChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorSlabsSelectionChanged, updatedDelegate, newValue);
                }

                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by OnEditorNodesSelectionChanged.
        /// </summary>
        public event EventHandler EditorNodesSelectionChanged
        {
            add
            {
                EventHandler current = this.editorNodesSelectionChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorNodesSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.editorNodesSelectionChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorNodesSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by both RefreshSlabs and NotifyDefinitionsChanged, so a handler runs once for
        /// each call to either.
        /// </summary>
        public event EventHandler DefinitionsChanged
        {
            add
            {
                EventHandler current = this.definitionsChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.definitionsChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.definitionsChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.definitionsChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by ExitSelectionMode with no data.
        /// </summary>
        public event EventHandler SettingsChanged
        {
            add
            {
                EventHandler current = this.settingsChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.settingsChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.settingsChanged;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.settingsChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by RebuildAnalyticalModel.
        /// </summary>
        public event EventHandler AnalyticalModelRefreshRequested
        {
            add
            {
                EventHandler current = this.analyticalModelRefreshRequested;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticalModelRefreshRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.analyticalModelRefreshRequested;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticalModelRefreshRequested, updatedDelegate, newValue);
                }

                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by ClearDefinitions; declared with EventHandler&lt;EventArgs&gt; like
        /// SelectGridLineToolEnabled.
        /// </summary>
        public event EventHandler<EventArgs> DeleteSelectedObjectsRequested
        {
            add
            {
                EventHandler<EventArgs> current = this.deleteSelectedObjectsRequested;

                EventHandler<EventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<EventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.deleteSelectedObjectsRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<EventArgs> current = this.deleteSelectedObjectsRequested;

                EventHandler<EventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<EventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.deleteSelectedObjectsRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }
        
        public event EventHandler EditorLinearObjectMoved
        {
            add
            {
                EventHandler current = this.editorLinearObjectMoved;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorLinearObjectMoved, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.editorLinearObjectMoved;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorLinearObjectMoved, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by OnEditorNodeMoved with EventArgs.Empty.
        /// </summary>
        public event EventHandler EditorNodeMoved
        {
            add
            {
                EventHandler current = this.editorNodeMoved;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorNodeMoved, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.editorNodeMoved;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.editorNodeMoved, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by AssignMaterialToStiffeners.
        /// </summary>
        private EventHandler<StiffenerDefinitionEventArgs> stiffenerSelectionChanged;

        /// <summary>
        /// Raised by OnSolverProcessingCompleted.
        /// </summary>
        private EventHandler solverProcessingCompleted;

        /// <summary>
        /// Raised by ValidateTemplateParameters with the caller's own args instance.
        /// </summary>
        private EventHandler<ValidationEventArgs2> templateParametersValidationRequested;

        /// <summary>
        /// Holds the handlers IsSaveConfirmed consults; their writes to Result become that method's
        /// return value.
        /// </summary>
        private EventHandler<ViewEvents.ResultEventArgs> askForSaveIfChangesArePresentRequested;

        /// <summary>
        /// Raised by ApplyProjectSettings.
        /// </summary>
        private EventHandler<ToolEventArgs> selectToolActivationRequested;

        /// <summary>
        /// Accessors repeat the compare-exchange loop over stiffenerSelectionChanged.
        /// </summary>
        public event EventHandler<StiffenerDefinitionEventArgs> StiffenerSelectionChanged
        {
            add
            {
                EventHandler<StiffenerDefinitionEventArgs> current = this.stiffenerSelectionChanged;

                EventHandler<StiffenerDefinitionEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<StiffenerDefinitionEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.stiffenerSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<StiffenerDefinitionEventArgs> current = this.stiffenerSelectionChanged;

                EventHandler<StiffenerDefinitionEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<StiffenerDefinitionEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.stiffenerSelectionChanged, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Handlers run on the thread that calls OnSolverProcessingCompleted, before that call
        /// returns.
        /// </summary>
        public event EventHandler SolverProcessingCompleted
        {
            add
            {
                EventHandler current = this.solverProcessingCompleted;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.solverProcessingCompleted, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler current = this.solverProcessingCompleted;

                EventHandler newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.solverProcessingCompleted, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Handlers receive the exact ValidationEventArgs2 the caller passed in, not a copy made by
        /// this class.
        /// </summary>
        public event EventHandler<ValidationEventArgs2> TemplateParametersValidationRequested
        {
            add
            {
                EventHandler<ValidationEventArgs2> current = this.templateParametersValidationRequested;

                EventHandler<ValidationEventArgs2> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ValidationEventArgs2>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.templateParametersValidationRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<ValidationEventArgs2> current = this.templateParametersValidationRequested;

                EventHandler<ValidationEventArgs2> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ValidationEventArgs2>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.templateParametersValidationRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// IsSaveConfirmed returns whatever Result its handlers leave on the shared args. An
        /// exception in one handler stops the rest and leaves that method without a return value.
        /// </summary>
        public event EventHandler<ViewEvents.ResultEventArgs> AskForSaveIfChangesArePresentRequested
        {
            add
            {
                EventHandler<ViewEvents.ResultEventArgs> current = this.askForSaveIfChangesArePresentRequested;

                EventHandler<ViewEvents.ResultEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ResultEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.askForSaveIfChangesArePresentRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<ViewEvents.ResultEventArgs> current = this.askForSaveIfChangesArePresentRequested;

                EventHandler<ViewEvents.ResultEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ViewEvents.ResultEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.askForSaveIfChangesArePresentRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// Raised by ApplyProjectSettings with the settings wrapped in ToolEventArgs.
        /// </summary>
        public event EventHandler<ToolEventArgs> SelectToolActivationRequested
        {
            add
            {
                EventHandler<ToolEventArgs> current = this.selectToolActivationRequested;

                EventHandler<ToolEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ToolEventArgs>)Delegate.Combine(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.selectToolActivationRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }

            remove
            {
                EventHandler<ToolEventArgs> current = this.selectToolActivationRequested;

                EventHandler<ToolEventArgs> newValue;
                do
                {
                    newValue = current;
                    var updatedDelegate = (EventHandler<ToolEventArgs>)Delegate.Remove(newValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.selectToolActivationRequested, updatedDelegate, newValue);
                }
                while (!ReferenceEquals(current, newValue));
            }
        }

        /// <summary>
        /// A plain auto-property: setting it raises no event, so code that depends on its value
        /// must read it directly.
        /// </summary>
        public bool IsSelectToolEnabled { get; set; }
    }
}
