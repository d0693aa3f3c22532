namespace EditorSupport
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using EngineSupport;
    using MeshLoading;
    using ReportGeneration;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.Solver;
    using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

    /// <summary>
    /// Provides methods for handling change detection and contours caching.
    /// </summary>
    internal sealed class ContoursCache : ISolverController
    {
        #region Fields
        /// <summary>
        /// Each scope guard state is read on every undo event to decide whether a change is tracked
        /// at all.
        /// </summary>
        private readonly IUndoManager undoManager;
        private readonly IAnalyticalScopeGuard wallAppManagerDetectionContext;
        private readonly IWallProjectContext wallAppManager;
        private readonly ReporterSettings2 solverOptions;
        /// <summary>
        /// Undo action sequence numbers recorded while detection was disabled; an action found here
        /// is known not to invalidate the analytical model.
        /// </summary>
        private readonly HashSet<long> affectingActions = new HashSet<long>();
        /// <summary>
        /// Oldest entries sit at index 0, so trimming always drops the least recently added
        /// contours first.
        /// </summary>
        private readonly List<ContoursDrawingData2> contoursCache = new List<ContoursDrawingData2>();
        private SolverState state;
        private WallSolverState results;
        private AnalyticalModel analyticalModel;
        private WallStorageModel input;
        private bool disableIsOutdated;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes instance of change detection class.
        /// </summary>
        /// <param name="undoManager">Undo manager reference.</param>
        /// <param name="wallAppManagerDetectionContext">The detection scope state.</param>
        /// <param name="wallAppManager">The project context.</param>
        /// <param name="solverOptions">Settings holding the contours cache limit.</param>
        public ContoursCache(
            IUndoManager undoManager,
            IAnalyticalScopeGuard wallAppManagerDetectionContext,
            IWallProjectContext wallAppManager,
            ReporterSettings2 solverOptions)
        {
            this.undoManager = undoManager;
            this.wallAppManagerDetectionContext = wallAppManagerDetectionContext;
            this.wallAppManager = wallAppManager;
            this.solverOptions = solverOptions;

            // Register undo redo system events.
            undoManager.PropertyChanged += this.UndoManager_PropertyChanged;
            // Handlers are never unsubscribed, so the undo manager keeps this instance alive for
            // as long as it lives.
            undoManager.UndoStackChanged += this.UndoManager_UndoStackChanged;
            undoManager.CompositeActionCompleted += this.UndoManager_CompositeActionCompleted;
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs whenever state of detection manager changes.
        /// </summary>
        public event EventHandler StateChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Detection counts as disabled only inside a disabled scope that does not affect the
        /// solver; a scope opened with scopeAffectSolver true still runs full detection.
        /// </summary>
        private bool ChangesDetectionDisabled =>
            this.wallAppManagerDetectionContext.IsAnalyticalChangesDetectionDisabled &&
            !this.wallAppManagerDetectionContext.ScopeAffectSolver;

        #region Analysis

        /// <summary>
        /// Gets or sets analysis results.
        /// </summary>
        public WallSolverState Results
        {
            get => this.results;
            set => this.results = value;
        }

        /// <summary>
        /// Gets or sets the analytical model.
        /// </summary>
        public AnalyticalModel AnalyticalModel
        {
            get => this.analyticalModel;
            set => this.analyticalModel = value;
        }
        #endregion

        #region ISolverController
        /// <summary>
        /// Gets or sets the model which is/was visualized/analyzed.
        /// </summary>
        public WallStorageModel Input
        {
            get => this.input;
            set => this.input = value;
        }

        /// <summary>
        /// Gets or sets the state of detection.
        /// </summary>
        public SolverState State
        {
            get => this.state;
            set
            {
                // Setting the same state again does nothing, so neither the results are dropped
                // nor StateChanged raised twice.
                if (this.state != value)
                {
                    this.state = value;

                    // Drop outdated results once the analytical model is invalidated.
                    if (value == SolverState.Outdated)
                    {
                        // RunSolver runs before StateChanged fires, so listeners already see
                        // cleared results and an empty contours cache.
                        this.RunSolver();
                    }

                    this.OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Disables any automatic state detection made by the changes detection manager.
        /// </summary>
        public bool DisableIsOutdatedCompletely
        {
            get => this.disableIsOutdated;
            set => this.disableIsOutdated = value;
        }
        #endregion
        #endregion

        #region Methods
        #region Contours cache

        /// <summary>
        /// Stores contours to a cache.
        /// </summary>
        /// <param name="contours">Contours data container.</param>
        public void AssignContoursDrawing(
            ContoursDrawingData2 contours)
        {
            // Trim cache down to the configured size.
            while (this.TotalContoursCacheSize > this.solverOptions.MaxContoursCacheInMegaBytes)
            {
                // Trimming happens before the new item is added, so the cache can exceed the limit
                // by one item until the next call; with an empty cache the sum is 0 and the loop
                // never runs.
                this.contoursCache.RemoveAt(0);
            }

            // Find cached contours in cache.
            var cachedItem = this.CreateContoursDrawing(contours.Key);

            // Lookup uses CompareTo on the key, so an entry with equal parameters is replaced in
            // place rather than duplicated.
            if (cachedItem != null)
            {
                int existingIndex = this.contoursCache.IndexOf(cachedItem);

                // Replace item in cache with newer items.
                if (existingIndex >= 0)
                {
                    this.contoursCache[existingIndex] = contours;
                    return;
                }
            }

            // Cache contours data.
            this.contoursCache.Add(contours);
        }

        /// <summary>
        /// Returns cached contours by passed parameters.
        /// </summary>
        /// <param name="parameters">Parameters to find cached data by.</param>
        /// <returns>Returns cached contours data, if any, or null if not found.</returns>
        public ContoursDrawingData2 CreateContoursDrawing(ContoursDrawingParameters parameters)
        {
            // Returns the first match only; AssignContoursDrawing keeps keys unique, so at most
            // one entry can match.
            return this.contoursCache.FirstOrDefault(
                item => item.Key.CompareTo(parameters) == 0);
        }
        #endregion

        #region Contours

        /// <summary>
        /// Clears whole model.
        /// </summary>
        public void Reset()
        {
            // Clear everything that was predefined.
            this.AnalyticalModel = null;
            // Results, input and the contours cache are left untouched here, unlike StartSolver.
            this.affectingActions.Clear();
        }

        /// <summary>
        /// Handles analysis succeeded event.
        /// </summary>
        /// <param name="analysisResult">Analysis result.</param>
        public void SetResults(WallSolverState analysisResult)
        {
            // Save newly created analytical model and input.
            this.Input = analysisResult?.Input;
            // A null result clears both input and analytical model instead of throwing.
            this.AnalyticalModel = analysisResult?.OriginalAnalyticalModel;

            // Save whole result for later.
            this.Results = analysisResult;

            // Contours computed from the previous results no longer match, so the cache is emptied
            // with every new result.
            this.contoursCache.Clear();
        }

        /// <summary>
        /// Resets all cached analysis data and the detection state.
        /// </summary>
        public void StartSolver()
        {
            this.affectingActions.Clear();
            this.contoursCache.Clear();
            this.ClearResultsSafe();
            this.AnalyticalModel = null;
            this.Input = null;
            // Goes through the State setter, so StateChanged fires only when the state was not
            // already Normal.
            this.State = SolverState.Idle;
        }

        /// <summary>
        /// Raises the state changed event.
        /// </summary>
        private void OnStateChanged()
        {
            this.StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops current results and deletes temporary analysis files of the loaded project.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool? RunSolver()
        {
            // Remove all previously existing results.
            this.ClearResultsSafe();
            this.AnalyticalModel = null;
            this.contoursCache.Clear();

            // Without a loaded file there is no results directory, so only the in-memory data is
            // dropped.
            if (!string.IsNullOrWhiteSpace(this.wallAppManager.CurrentlyLoadedFilePath))
            {
                string resultsDirectory = SolverExecutor.GetResultsDirectory(this.wallAppManager.CurrentlyLoadedFilePath);
                WallAnalysisRunner.DeleteTemporaryFiles(resultsDirectory);
            }

            return true;
        }

        /// <summary>
        /// Re-evaluates the detection state.
        /// </summary>
        public void Refresh()
        {
            this.UpdateState(false);
        }
        #endregion

        #region Handling changes

        /// <summary>
        /// Handles any composite command being completed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void UndoManager_CompositeActionCompleted(object sender, EventArgs e)
        {
            // Both the scope guard and the manual switch suppress updates after a composite
            // command.
            if (this.ChangesDetectionDisabled ||
                this.disableIsOutdated)
            {
                return;
            }

            // True marks a completed command, which lets UpdateDetectionState clear the recorded
            // affecting actions.
            this.UpdateState(true);
        }

        /// <summary>
        /// Handles any property changed event of undo manager.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void UndoManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes of the enabled flag do not affect the detection state.
            if (this.ChangesDetectionDisabled == true ||
                string.Equals(e.PropertyName, "IsEnabled", StringComparison.Ordinal))
            {
                // Changes of the IsEnabled flag are skipped on purpose; any other property change
                // triggers a re-evaluation.
                return;
            }

            this.UpdateState(false);
        }

        /// <summary>
        /// Handles undo/redo stack changed event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void UndoManager_UndoStackChanged(object sender, ActionsStackChangedEventArgs e)
        {
            // Stack changes made while the undo manager is disabled are ignored entirely.
            if (this.undoManager.IsEnabled && !this.disableIsOutdated)
            {
                // Do not use change detection.
                if (this.ChangesDetectionDisabled == true)
                {
                    // Records the newest action as known-harmless so later undoing it does not
                    // invalidate the model.
                    this.AddActionToAffectingCache(false);
                }

                // Use precalculated model.
                else
                {
                    if (e.Type == ActionsStackChangedEventArgs.ActionType.Remove)
                    {
                        // An undone action that was not recorded as harmless, and was not
                        // discarded, may have changed geometry, so the model is dropped.
                        if (!this.affectingActions.Contains(e.Action.Sequence) && e.Discard == false)
                        {
                            // Invalidate since the removed action affected the geometry.
                            this.AnalyticalModel = null;
                        }
                    }
                    else if (e.Type == ActionsStackChangedEventArgs.ActionType.Reset)
                    {
                        // Clear any cached actions.
                        this.affectingActions.Clear();
                    }

                    // Adds are skipped here because a completed composite command already updates
                    // the state.
                    if (e.Type !=
                        ActionsStackChangedEventArgs.ActionType.Add)
                    {
                        this.UpdateDetectionState(false);
                    }
                }
            }
        }

        /// <summary>
        /// Resets current analysis state.
        /// </summary>
        private void ClearResultsSafe()
        {
            this.Results = null;
        }

        /// <summary>
        /// Determines weight of passed cache item in megabytes.
        /// </summary>
        /// <param name="item">Contours drawing data.</param>
        /// <returns>Weight of item in megabytes.</returns>
        private double ContoursCacheItemWeight(object item)
        {
            // Items that are not ContoursDrawingData, including null, count as 1 MB each.
            if (item is ContoursDrawingData drawingData)
            {
                // Each contour element has roughly allocation size
                // of 296 bytes. (Size is approximate).
                return (drawingData.Elements.Count * 296.0) / 1024.0 / 1024.0;
            }

            // Fixed weight so unknown items still count toward the limit and can be trimmed.
            return 1.0;
        }

        /// <summary>
        /// Calculates total size of contours cache.
        /// </summary>
        /// <returns>Size of whole contours cache.</returns>
        private double TotalContoursCacheSize
        {
            // Size equals to sum of each element weight.
            get { return this.contoursCache.Sum(this.CacheItemWeight); }
        }

        /// <summary>
        /// Determines weight of contour cache item.
        /// </summary>
        /// <param name="item">Contours cache item.</param>
        /// <returns>Weight of item in megabytes.</returns>
        private double CacheItemWeight(
            ContoursDrawingData2 item)
        {
            // Weight is taken from DrawingData only; other parts of the item are not counted.
            return this.ContoursCacheItemWeight(item.DrawingData);
        }

        /// <summary>
        /// Updates state of detection.
        /// </summary>
        /// <param name="commandCompleted">Whether the update follows a completed composite command.</param>
        private void UpdateState(
            bool commandCompleted)
        {
            if (this.disableIsOutdated)
            {
                return;
            }

            // If change detection is disabled, only remember the last action.
            if (this.ChangesDetectionDisabled == true)
            {
                // False means nothing is recorded when the undo stack is empty.
                this.AddActionToAffectingCache(false);
                return;
            }

            this.UpdateDetectionState(commandCompleted);
        }

        /// <summary>
        /// Compares the analytical model with the current model and updates the state.
        /// </summary>
        /// <param name="commandCompleted">Whether the update follows a completed composite command.</param>
        private void UpdateDetectionState(
            bool commandCompleted)
        {
            if (this.disableIsOutdated)
            {
                return;
            }

            // A null model and a model with zero elements both count as having no geometry.
            bool geometryCleared = this.AnalyticalModel == null ||
                !(this.AnalyticalModel.NumberOfElements > 0);
            bool modelCleared = this.wallAppManager.Model.Shapes.Any() == false;
            // UndoActions is read newest-first here; an empty stack gives sequence 0.
            var lastAction = this.undoManager.UndoActions.FirstOrDefault();

            // Nothing analysed and nothing drawn means there is nothing to become outdated.
            if (geometryCleared && modelCleared)
            {
                // Mark state as normal.
                this.State = SolverState.Idle;
            }
            else if (this.State != SolverState.Idle)
            {
                // Only states other than Normal are re-evaluated; a Normal state stays Normal
                // until set elsewhere.
                var actionSequence = lastAction?.Sequence ?? 0;
                // Invalidated when exactly one side is empty, or when the last action was not
                // recorded as harmless; otherwise the current state is kept.
                this.State = geometryCleared != modelCleared ||
                    this.affectingActions.Contains(actionSequence) == false ? SolverState.Outdated : this.state;
            }

            if (this.State != SolverState.Solved && commandCompleted == true)
            {
                // Recorded actions are kept only while results are up to date; otherwise they are
                // cleared after each completed command.
                this.affectingActions.Clear();
            }
        }

        /// <summary>
        /// Handles adding action to cache.
        /// </summary>
        /// <param name="addEmptySequence">Whether to record an empty sequence when there is no action.</param>
        private void AddActionToAffectingCache(bool addEmptySequence = false)
        {
            if (this.disableIsOutdated)
            {
                return;
            }

            var lastAction = this.undoManager.UndoActions.FirstOrDefault();

            if (lastAction != null)
            {
                this.affectingActions.Add(lastAction.Sequence);
                return;
            }

            if (addEmptySequence)
            {
                // Sequence 0 stands for an empty stack, which is the value UpdateDetectionState
                // looks up when no action exists.
                this.affectingActions.Add(0L);
            }
        }
        #endregion
        #endregion
    }
}
