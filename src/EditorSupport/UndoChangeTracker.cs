/*
 * Tracks whether there are unsaved edits by comparing the undo manager's count of undo actions
 * with a count recorded at the last accept. Every property change on the undo manager recomputes
 * HasChanges. HasChanges raises its changing and changed notifications only when the value
 * actually flips. AcceptChanges records the current count as the saved point, while DiscardChanges
 * resets that point to zero.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using System;
using System.ComponentModel;
using System.Windows;

namespace EditorSupport
{
    internal sealed class UndoChangeTracker : NotifyPropertyChangedObjectBase, INotifyPropertyChanged, IChangeTracker
    {
        private readonly IUndoManager undoManager;
        private bool hasChanges;
        /// <summary>
        /// Undo-action count at the last AcceptChanges, or zero after DiscardChanges or
        /// construction.
        /// </summary>
        private int savedUndoCount;

        public UndoChangeTracker(IUndoManager undoManager)
        {
            this.undoManager = undoManager ?? throw new ArgumentNullException("undoManager");
            undoManager.PropertyChanged += OnUndoManagerPropertyChanged;
        }

        public bool HasChanges
        {
            get
            {
                return hasChanges;
            }
            private set
            {
                if (hasChanges != value)
                {
                    RaisePropertyChanging("HasChanges");
                    hasChanges = value;
                    RaisePropertyChanged("HasChanges");
                }
            }
        }

        public void AcceptChanges()
        {
            savedUndoCount = undoManager.UndoActions.Count;
            HasChanges = false;
        }

        public void DiscardChanges()
        {
            savedUndoCount = 0;
            HasChanges = false;
        }

        private void OnUndoManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IUndoManager manager = (IUndoManager)sender;
            // Only the counts are compared: after an accept at 3 actions, undoing one and then
            // doing a new action brings the count back to 3, which reads as unchanged.
            HasChanges = !(manager.UndoActions.Count == savedUndoCount);
        }
    }
}
