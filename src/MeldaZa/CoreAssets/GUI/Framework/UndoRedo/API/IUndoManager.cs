using System;
using System.Collections.Generic;
using System.ComponentModel;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API
{
    /// <summary>
    /// Keeps the undo and redo stacks of the edited model. Edits are grouped in composite memento
    /// actions: the first Begin saves the owner's whole state, the matching Complete closes the group.
    /// </summary>
    public interface IUndoManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when the outermost composite action completes.
        /// </summary>
        event EventHandler CompositeActionCompleted;

        /// <summary>
        /// Raised when an action is added to or removed from the undo stack, or the stacks are cleared.
        /// </summary>
        event EventHandler<ActionsStackChangedEventArgs> UndoStackChanged;

        /// <summary>
        /// Gets or sets the object whose state memento actions save and restore.
        /// </summary>
        IMementoOwner Owner { get; set; }

        /// <summary>
        /// Gets the undo stack, the most recent action first.
        /// </summary>
        IReadOnlyCollection<IEditingAction> UndoActions { get; }

        /// <summary>
        /// Gets the redo stack, the most recently undone action first.
        /// </summary>
        IReadOnlyCollection<IEditingAction> RedoActions { get; }

        /// <summary>
        /// Gets or sets whether single actions are recorded and undo and redo are offered.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets whether there is an action to undo.
        /// </summary>
        bool CanUndo { get; }

        /// <summary>
        /// Gets whether there is an action to redo.
        /// </summary>
        bool CanRedo { get; }

        /// <summary>
        /// Gets whether a single change may push a memento action now (false inside a composite
        /// action, while disabled, and while an undo or redo restores a state).
        /// </summary>
        bool CanPushMementoActions { get; }

        /// <summary>
        /// Gets the number of open composite actions.
        /// </summary>
        int TransactionDepth { get; }

        /// <summary>
        /// Gets the change flags of the open composite action.
        /// </summary>
        UndoTransactionInfo TransactionInfo { get; }

        /// <summary>
        /// Records an action; a new action empties the redo stack.
        /// </summary>
        void PushAction(IEditingAction action);

        /// <summary>
        /// Stops recording until the returned object is disposed.
        /// </summary>
        IDisposable Disable();

        /// <summary>
        /// Empties both stacks.
        /// </summary>
        void Clear();

        /// <summary>
        /// Undoes the most recent action; with <paramref name="enableRedo"/> it can be redone.
        /// </summary>
        void Undo(bool enableRedo);

        /// <summary>
        /// Undoes the most recent action.
        /// </summary>
        void Undo(UndoManagerFlags flags);

        /// <summary>
        /// Redoes the most recently undone action.
        /// </summary>
        void Redo();

        /// <summary>
        /// Opens a composite action (nested calls join the outermost one).
        /// </summary>
        void BeginCompositeMementoAction();

        /// <summary>
        /// Closes the innermost open composite action.
        /// </summary>
        void CompleteCompositeMementoAction();

        /// <summary>
        /// Drops the open composite action's step from the undo stack without restoring anything.
        /// </summary>
        void DiscardLastCompositeUndoAction();
    }
}
