/*
 * Keeps undo and redo as two stacks of IEditingAction. Edits are recorded as pushed single
 * actions, or as one MementoAction opened by the outermost BeginCompositeMementoAction.
 * transactionDepth counts open composites, so Begin and Complete must pair up, and only the 0→1
 * and 1→0 transitions save state or close the step. Undo and Redo run each action inside Restore,
 * which blocks recording while the owner changes itself. Stack changes raise UndoStackChanged and
 * property changes for both stacks, CanUndo and CanRedo.
 */
using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo
{
    /// <summary>
    /// The application's undo manager. A composite memento action saves the owner's whole state when
    /// the outermost composite opens and pushes it as one step; changes inside the composite are
    /// covered by that state, so single actions pushed meanwhile are not recorded.
    /// </summary>
    public sealed class DefaultUndoManager : NotifyPropertyChangedObjectBase, IUndoManager
    {
        /// <summary>
        /// The top of each stack is its most recent step. UndoActions and RedoActions expose these
        /// stacks directly and enumerate from the top.
        /// </summary>
        private readonly Stack<IEditingAction> undoActions = new Stack<IEditingAction>();
        private readonly Stack<IEditingAction> redoActions = new Stack<IEditingAction>();
        private bool isEnabled = true;
        /// <summary>
        /// Counts the Disable tokens not yet disposed. Recording is blocked while it is above zero.
        /// </summary>
        private int disabledCount;
        private int transactionDepth;
        private bool isRestoring;
        /// <summary>
        /// The action pushed by the outermost Begin while its composite is open. It is null when no
        /// composite is open or nothing was recorded for it.
        /// </summary>
        private IEditingAction openComposite;

        /// <inheritdoc />
        public event EventHandler CompositeActionCompleted;

        /// <inheritdoc />
        public event EventHandler<ActionsStackChangedEventArgs> UndoStackChanged;

        /// <inheritdoc />
        public IMementoOwner Owner { get; set; }

        /// <inheritdoc />
        public IReadOnlyCollection<IEditingAction> UndoActions => undoActions;

        /// <inheritdoc />
        public IReadOnlyCollection<IEditingAction> RedoActions => redoActions;

        /// <inheritdoc />
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        /// <inheritdoc />
        public bool CanUndo => undoActions.Count > 0;

        /// <inheritdoc />
        public bool CanRedo => redoActions.Count > 0;

        /// <inheritdoc />
        public bool CanPushMementoActions => isEnabled && transactionDepth == 0 && !IsRecordingBlocked;

        /// <inheritdoc />
        public int TransactionDepth => transactionDepth;

        /// <inheritdoc />
        public UndoTransactionInfo TransactionInfo { get; } = new UndoTransactionInfo();

        /// <summary>
        /// Disable tokens and restores block composites as well as single actions. IsEnabled alone
        /// blocks only single actions, because Begin does not check it.
        /// </summary>
        private bool IsRecordingBlocked => disabledCount > 0 || isRestoring;

        /// <inheritdoc />
        public void PushAction(IEditingAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // Inside a composite the saved owner state already covers the change.
            if (!isEnabled || IsRecordingBlocked || transactionDepth > 0)
            {
                return;
            }

            // A new edit makes the undone steps unreachable, so the redo stack is emptied.
            undoActions.Push(action);
            redoActions.Clear();
            OnUndoStackChanged(new ActionsStackChangedEventArgs(action, ActionsStackChangedEventArgs.ActionType.Add));
            RaiseStacksChanged();
        }

        /// <inheritdoc />
        public IDisposable Disable()
        {
            // Tokens nest, so recording resumes only after every outstanding token is disposed.
            disabledCount++;
            return new DisableToken(this);
        }

        /// <inheritdoc />
        public void Clear()
        {
            undoActions.Clear();
            redoActions.Clear();
            // transactionDepth stays unchanged, so an open composite still needs its Complete
            // calls. With openComposite cleared, that Complete no longer empties the redo stack.
            openComposite = null;
            OnUndoStackChanged(new ActionsStackChangedEventArgs(null, ActionsStackChangedEventArgs.ActionType.Reset));
            RaiseStacksChanged();
        }

        /// <inheritdoc />
        public void Undo(bool enableRedo)
        {
            Undo(enableRedo ? UndoManagerFlags.EnableRedo : UndoManagerFlags.None);
        }

        /// <inheritdoc />
        public void Undo(UndoManagerFlags flags)
        {
            // Inside a composite only the composite's own step can be undone (a rollback); with
            // nothing recorded for it, nothing is undone.
            if (undoActions.Count == 0 || (transactionDepth > 0 && !ReferenceEquals(undoActions.Peek(), openComposite)))
            {
                return;
            }

            // Example: Begin saved state S0 and the edits led to S1. Undo pops the composite, and
            // Swap restores S0 while keeping S1 in the action, so a later Redo brings S1 back.
            // Popping the open composite is a rollback.
            var action = undoActions.Pop();
            if (ReferenceEquals(action, openComposite))
            {
                openComposite = null;
            }

            Restore(() => action.Undo(flags));
            // Without EnableRedo the action is dropped, and the redo stack keeps what it held.
            if (flags.HasFlag(UndoManagerFlags.EnableRedo))
            {
                redoActions.Push(action);
            }

            OnUndoStackChanged(new ActionsStackChangedEventArgs(action, ActionsStackChangedEventArgs.ActionType.Remove));
            RaiseStacksChanged();
        }

        /// <inheritdoc />
        public void Redo()
        {
            if (redoActions.Count == 0)
            {
                return;
            }

            var action = redoActions.Pop();
            // Redo does not check transactionDepth or IsEnabled, and it leaves the rest of the
            // redo stack for later redos.
            Restore(action.Redo);
            undoActions.Push(action);
            OnUndoStackChanged(new ActionsStackChangedEventArgs(action, ActionsStackChangedEventArgs.ActionType.Add));
            RaiseStacksChanged();
        }

        /// <inheritdoc />
        public void BeginCompositeMementoAction()
        {
            // Every Begin counts, even one that records nothing. For example, Begin, Begin,
            // Complete leaves the depth at 1 and the step still open.
            transactionDepth++;
            if (transactionDepth != 1)
            {
                return;
            }

            TransactionInfo.Clear();
            if (IsRecordingBlocked || Owner == null)
            {
                return;
            }

            // The redo stack is kept until the composite completes, so a discarded empty
            // composite leaves it as it was.
            openComposite = new MementoAction(Owner, Owner.SaveState());
            undoActions.Push(openComposite);
            OnUndoStackChanged(new ActionsStackChangedEventArgs(openComposite, ActionsStackChangedEventArgs.ActionType.Add));
            RaiseStacksChanged();
        }

        /// <inheritdoc />
        public void CompleteCompositeMementoAction()
        {
            // A Complete without a matching Begin is ignored, so the depth never goes negative.
            if (transactionDepth == 0)
            {
                return;
            }

            transactionDepth--;
            if (transactionDepth != 0)
            {
                return;
            }

            TransactionInfo.Clear();
            if (openComposite != null)
            {
                openComposite = null;
                // Only a composite that was actually recorded clears the redo stack, as PushAction
                // does.
                if (redoActions.Count > 0)
                {
                    redoActions.Clear();
                    RaiseStacksChanged();
                }
            }

            // Raised on every outermost Complete, whether or not a step was recorded.
            CompositeActionCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public void DiscardLastCompositeUndoAction()
        {
            // Only the open composite can be discarded, and only while it is on top. The owner's
            // state is not restored, so the edits made since Begin stay applied. Discard lets
            // listeners tell this apart from an undo.
            if (openComposite == null || undoActions.Count == 0 || !ReferenceEquals(undoActions.Peek(), openComposite))
            {
                return;
            }

            var action = undoActions.Pop();
            openComposite = null;
            OnUndoStackChanged(new ActionsStackChangedEventArgs(action, ActionsStackChangedEventArgs.ActionType.Remove) { Discard = true });
            RaiseStacksChanged();
        }

        private void Restore(Action restore)
        {
            // Changes made while a state is restored are not recorded.
            var wasRestoring = isRestoring;
            // The previous value is put back in finally instead of false. A nested Restore then
            // keeps the outer block, and an exception from the action still lifts the block.
            isRestoring = true;
            try
            {
                restore();
            }
            finally
            {
                isRestoring = wasRestoring;
            }
        }

        private void OnUndoStackChanged(ActionsStackChangedEventArgs args)
        {
            UndoStackChanged?.Invoke(this, args);
        }

        /// <summary>
        /// The stack properties return the same objects every time, so these notifications are what
        /// tell bindings to read them again.
        /// </summary>
        private void RaiseStacksChanged()
        {
            RaisePropertyChanged(nameof(UndoActions));
            RaisePropertyChanged(nameof(RedoActions));
            RaisePropertyChanged(nameof(CanUndo));
            RaisePropertyChanged(nameof(CanRedo));
        }

        private sealed class DisableToken : IDisposable
        {
            private DefaultUndoManager owner;

            public DisableToken(DefaultUndoManager owner)
            {
                this.owner = owner;
            }

            public void Dispose()
            {
                // A second Dispose does nothing.
                if (owner != null)
                {
                    owner.disabledCount--;
                    owner = null;
                }
            }
        }
    }
}
