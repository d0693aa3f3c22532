/*
 * Decides whether the analytical model built from the wall project still matches the project's
 * edit history, and raises IsOutdatedChanged whenever it re-evaluates. It listens to the undo
 * manager, and stack changes, completed composite actions and property changes all lead to
 * LastCheckInternal. The shared state is a set of undo-action sequence numbers recorded when a
 * model was set. A model counts as current only while the top undo action's sequence is in that
 * set, and while the model having elements agrees with the project having shapes or linear
 * objects.
 */
namespace EditorSupport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MeshGeneration;
    using Runtime.Utilities;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.GUI.DesktopControls;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;

    internal sealed class OutdatedTracker : IOutdatableAnalysis
    {
        private readonly IWallProjectContext _project;
        private readonly IUndoManager _undoManager;
        private readonly IAnalyticalScopeGuard _scopeGuard;
        /// <summary>
        /// Sequence numbers of undo-stack tops at which the current model was regarded as valid; 0
        /// stands for an empty undo stack.
        /// </summary>
        private readonly HashSet<long> _actionSequences = new HashSet<long>();
        private bool _isOutdated;
        private EventHandler<SelectedItemChangedEventArgs<bool>> _isOutdatedChanged;
        /// <summary>
        /// When true, ApplyModelParameters stores the model silently and raises the change event
        /// later on the application thread.
        /// </summary>
        private bool _informAsync = true;
        private AnalyticalModel _analyticalModel;
        /// <summary>
        /// When set, the undo handlers, LastCheckInternal and SetActionsRegisteredState return at
        /// once, so edits no longer recompute IsOutdated.
        /// </summary>
        private bool _disableIsOutdatedCompletely;

        /// <summary>
        /// The scope guard is read on every undo-stack change and every action-state check.
        /// </summary>
        public OutdatedTracker(IWallProjectContext project, IUndoManager undoManager, IAnalyticalScopeGuard scopeGuard)
        {
            this._project = project ?? throw new ArgumentNullException(nameof(project));
            this._undoManager = undoManager ?? throw new ArgumentNullException(nameof(undoManager));
            this._scopeGuard = scopeGuard;

            this._undoManager.PropertyChanged += this.UndoManagerPropertyChanged;
            this._undoManager.UndoStackChanged += this.UndoStackChanged;
            this._undoManager.CompositeActionCompleted += this.CompositeActionCompleted;
        }

        public event EventHandler<SelectedItemChangedEventArgs<bool>> IsOutdatedChanged
        {
            add => this._isOutdatedChanged = (EventHandler<SelectedItemChangedEventArgs<bool>>)
                Delegate.Combine(this._isOutdatedChanged, value);
            remove => this._isOutdatedChanged = (EventHandler<SelectedItemChangedEventArgs<bool>>)
                Delegate.Remove(this._isOutdatedChanged, value);
        }

        public bool InformAsync
        {
            get => this._informAsync;
            set => this._informAsync = value;
        }

        public bool IsOutdated
        {
            get => this._isOutdated;
            // Raises the event on every assignment, even when the value does not change; listeners
            // receive the old and new values.
            private set
            {
                var oldValue = this._isOutdated;
                this._isOutdated = value;
                this.OnIsOutdatedChanged(new SelectedItemChangedEventArgs<bool>(oldValue, value));
            }
        }

        public AnalyticalModel AnalyticalModel
        {
            get => this._analyticalModel;
            set => this._analyticalModel = value;
        }

        public bool DisableIsOutdatedCompletely
        {
            get => this._disableIsOutdatedCompletely;
            set => this._disableIsOutdatedCompletely = value;
        }

        /// <summary>
        /// Drops the model and all recorded sequences but raises no event; the next check reports
        /// outdated only if the project has geometry.
        /// </summary>
        public void MarkOutdated()
        {
            this.AnalyticalModel = null;
            this._actionSequences.Clear();
        }

        public void ApplyModelParameters(CancellationChecker cancellationChecker)
        {
            // Clearing first means the model is null while the build runs, and it stays null if
            // the factory throws.
            this.AnalyticalModel = null;

            WallStorageModel storageModel = this._project.Model.ToStorageModel();
            AnalyticalModel analyticalModel = AnalyticalModelFactory.Create(storageModel, cancellationChecker, null);

            if (this.InformAsync)
            {
                // Marks the model current without notifying here; the notification is posted to
                // the application thread and always reports a change from true to false.
                this.SetModelInternalWithoutEvent(analyticalModel);

                LayoutHelper.BeginInvokeOnApplicationThread(this.RaiseModelRegenerated);
            }
            else
            {
                this.SetModel(analyticalModel);
            }
        }

        /// <summary>
        /// Records the model, registers the current top sequence (0 if the undo stack is empty) as
        /// valid, then re-evaluates, which normally raises IsOutdatedChanged.
        /// </summary>
        public void SetModel(AnalyticalModel analyticalModel)
        {
            this.AnalyticalModel = analyticalModel;
            this._actionSequences.Clear();
            this.SetActionsRegisteredState(true);
            this.SetActionState(false);
        }

        /// <summary>
        /// Recomputes IsOutdated from the current state without clearing recorded sequences; it
        /// does not force the value to false.
        /// </summary>
        public void MarkUpToDate() => this.LastCheckInternal();

        /// <summary>
        /// Only drops the model; IsOutdated changes at the next check.
        /// </summary>
        public void RefreshOutdatedState() => this.AnalyticalModel = null;

        protected void OnIsOutdatedChanged(SelectedItemChangedEventArgs<bool> args) =>
            this._isOutdatedChanged?.Invoke(this, args);

        private void UndoManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
            this.SetActionState(false);

        private void UndoStackChanged(object sender, ActionsStackChangedEventArgs e)
        {
            if (this.DisableIsOutdatedCompletely) { return; }

            // While detection is disabled, the new stack top is recorded as valid, so edits made
            // under the guard do not make the model outdated.
            if (this._scopeGuard.IsAnalyticalChangesDetectionDisabled)
            {
                this.SetActionsRegisteredState(false);
            }
            else if (e.Type == ActionsStackChangedEventArgs.ActionType.Remove)
            {
                // An action leaving the stack that was never recorded and is not being discarded
                // invalidates the model.
                if (!this._actionSequences.Contains(e.Action.Sequence) && !e.Discard)
                {
                    this.AnalyticalModel = null;
                }
            }
            else if (e.Type == ActionsStackChangedEventArgs.ActionType.Reset)
            {
                this._actionSequences.Clear();
            }

            // Add events are not checked here; the composite-action and property-change handlers
            // re-evaluate for them.
            if (e.Type != ActionsStackChangedEventArgs.ActionType.Add)
            {
                this.LastCheckInternal(reset: false);
            }
        }

        /// <summary>
        /// Passing reset true means a completed composite action that leaves the model outdated
        /// also clears the recorded sequences.
        /// </summary>
        private void CompositeActionCompleted(object sender, EventArgs e) => this.SetActionState(true);

        private void SetModelInternalWithoutEvent(AnalyticalModel analyticalModel)
        {
            this.AnalyticalModel = analyticalModel;
            this._actionSequences.Clear();
            this.SetActionsRegisteredState(true);
            // The backing field is set directly so the setter raises no event.
            this._isOutdated = false;
        }

        private void SetActionState(bool reset)
        {
            if (this.DisableIsOutdatedCompletely) { return; }

            if (this._scopeGuard.IsAnalyticalChangesDetectionDisabled)
            {
                this.SetActionsRegisteredState(false);
                return;
            }

            this.LastCheckInternal(reset);
        }

        /// <summary>
        /// For example, with a model that has elements, shapes present and recorded sequences {5},
        /// a top action with sequence 5 gives false and 6 gives true; if all shapes are removed
        /// while the model exists, the mismatch alone gives true.
        /// </summary>
        private void LastCheckInternal(bool reset = false)
        {
            if (this.DisableIsOutdatedCompletely) { return; }

            bool modelExists = this.AnalyticalModel != null &&
                (this.AnalyticalModel.NumberOfElements > 0 ||
                this.AnalyticalModel.LinearElements.Count > 0 ||
                this.AnalyticalModel.StiffenerElements.Count > 0);

            bool thereIsGeometricalEntity = this._project.Model.Shapes.Any() || this._project.Model.LinearObjects.Any();

            IEditingAction lastAction = this._undoManager.UndoActions.FirstOrDefault();

            // With neither a model nor geometry there is nothing to analyse, so the state counts
            // as current.
            if (!modelExists && !thereIsGeometricalEntity)
            {
                this.IsOutdated = false;
            }
            else
            {
                // An empty undo stack maps to sequence 0, matching the 0 recorded by
                // SetActionsRegisteredState.
                long actionSequence = lastAction != null ? lastAction.Sequence : 0;
                this.IsOutdated = modelExists != thereIsGeometricalEntity || !this._actionSequences.Contains(actionSequence);
            }

            // After this clear, returning to a formerly recorded sequence no longer counts as
            // current.
            if (this.IsOutdated && reset)
            {
                this._actionSequences.Clear();
            }
        }

        private void SetActionsRegisteredState(bool stateObtained = false)
        {
            if (this.DisableIsOutdatedCompletely) { return; }

            IEditingAction lastAction = this._undoManager.UndoActions.FirstOrDefault();

            if (lastAction != null)
            {
                this._actionSequences.Add(lastAction.Sequence);
            } else if (stateObtained)
            {
                // The empty stack is recorded as 0 only when a model has just been obtained.
                this._actionSequences.Add(0);
            }
        }

        /// <summary>
        /// Reports the asynchronous model assignment as a change from outdated to current.
        /// </summary>
        private void RaiseModelRegenerated() =>
            this.OnIsOutdatedChanged(new SelectedItemChangedEventArgs<bool>(true, false));
    }
}
