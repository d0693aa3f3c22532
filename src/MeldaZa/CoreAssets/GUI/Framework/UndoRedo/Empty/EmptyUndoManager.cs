/*
 * Implements the undo manager interface without keeping any history. Pushes, undo, redo, clear and
 * discard do nothing, events drop their handlers, and both action lists are always empty. Only
 * composite-action nesting is tracked: Begin and Complete move a depth counter and clear
 * TransactionInfo when the outermost level opens or closes, so callers that pair these calls see
 * the same depth as with a recording manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Empty;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo
{
    /// <summary>
    /// Undo manager that records nothing (the command line and off-screen viewports). Composite
    /// actions are still counted, so UndoAction.Run works the same way over it.
    /// </summary>
    public sealed class EmptyUndoManager : IUndoManager
    {
        /// <summary>
        /// A single empty array is returned by both UndoActions and RedoActions, and nothing ever
        /// adds to it.
        /// </summary>
        private static readonly IEditingAction[] NoActions = new IEditingAction[0];
        /// <summary>
        /// Counts the open composite actions; the guard in CompleteCompositeMementoAction keeps it
        /// from going below zero.
        /// </summary>
        private int transactionDepth;

        /// <inheritdoc />
        public event EventHandler CompositeActionCompleted
        {
            // Handlers are discarded, so subscribers are never called and this manager keeps no
            // reference to them.
            add { }
            remove { }
        }

        /// <inheritdoc />
        public event EventHandler<ActionsStackChangedEventArgs> UndoStackChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc />
        public IMementoOwner Owner { get; set; } = new EmptyMementoOwner();

        /// <inheritdoc />
        public IReadOnlyCollection<IEditingAction> UndoActions => NoActions;

        /// <inheritdoc />
        public IReadOnlyCollection<IEditingAction> RedoActions => NoActions;

        /// <inheritdoc />
        public bool IsEnabled { get; set; }

        /// <inheritdoc />
        public bool CanUndo => false;

        /// <inheritdoc />
        public bool CanRedo => false;

        /// <inheritdoc />
        public bool CanPushMementoActions => false;

        /// <inheritdoc />
        public int TransactionDepth => transactionDepth;

        /// <inheritdoc />
        public UndoTransactionInfo TransactionInfo { get; } = new UndoTransactionInfo();

        /// <inheritdoc />
        public void PushAction(IEditingAction action)
        {
        }

        /// <inheritdoc />
        public IDisposable Disable()
        {
            // Each call returns a new scope whose Dispose does nothing; IsEnabled is left
            // unchanged.
            return new NoScope();
        }

        /// <inheritdoc />
        public void Clear()
        {
        }

        /// <inheritdoc />
        public void Undo(bool enableRedo)
        {
        }

        /// <inheritdoc />
        public void Undo(UndoManagerFlags flags)
        {
        }

        /// <inheritdoc />
        public void Redo()
        {
        }

        /// <inheritdoc />
        public void BeginCompositeMementoAction()
        {
            // Only the outermost begin (depth 0 to 1) clears TransactionInfo; nested begins (1 to
            // 2) leave it as it is.
            if (++transactionDepth == 1)
            {
                TransactionInfo.Clear();
            }
        }

        /// <inheritdoc />
        public void CompleteCompositeMementoAction()
        {
            // An unmatched Complete at depth 0 does nothing. For example, Begin, Begin, Complete,
            // Complete moves the depth 1, 2, 1, 0 and clears only at the last step.
            if (transactionDepth > 0 && --transactionDepth == 0)
            {
                TransactionInfo.Clear();
            }
        }

        /// <inheritdoc />
        public void DiscardLastCompositeUndoAction()
        {
        }

        private sealed class NoScope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
