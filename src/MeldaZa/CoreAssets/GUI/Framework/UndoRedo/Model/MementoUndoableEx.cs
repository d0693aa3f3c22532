using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model {

    /// <summary>
    /// Provides a undoable base implementation that relies on the
    /// Memento pattern to record the undoable actions.
    /// </summary>
    public class MementoUndoableEx : UndoableBaseEx {

        #region Undoable Methods Overrides

        /// <summary>
        /// Notifies that an undoable property will change and its state is about to be recorded.
        /// </summary>
        /// <param name="oldValue">The actual value of property that will be changed.</param>
        /// <param name="newValue">The new value of property that will be changed.</param>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected override void RaiseUndoablePropertyChanging(object oldValue, object newValue, [CallerMemberName]string propertyName = null) {
            // The snapshot is of UndoManager.Owner, not of this object, so one change records the
            // whole owner's state. Nothing is recorded with no manager, when memento actions are
            // blocked, or when undo is disabled.
            if (this.UndoManager != null && this.UndoManager.CanPushMementoActions) {   //  The object's state should be saved.
                if (this.UndoEnabled) { //  Save state only if undo is enabled.
                    var memento = this.UndoManager.Owner.SaveState();
                    var action = new MementoAction(undoable: this.UndoManager.Owner, memento: memento);
                    this.UndoManager.PushAction(action: action);
                }
            }
            // PropertyChanging is raised whether or not a snapshot was taken.
            this.RaisePropertyChanging(propertyName: propertyName);
        }

        /// <summary>
        /// Notifies that an undoable property has been properly updated.
        /// </summary>
        /// <param name="oldValue">The actual value of property that has been changed.</param>
        /// <param name="newValue">The new value of property that has been changed.</param>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected override void RaiseUndoablePropertyChanged(object oldValue, object newValue, [CallerMemberName]string propertyName = null) {
            // The snapshot is taken only in the changing step. This step just notifies.
            this.RaisePropertyChanged(propertyName: propertyName);
        }

        #endregion

        #region Observable Collection Methods Overrides

        /// <summary>
        /// Subscribes to the changing event of the collection so that the owner's state
        /// is recorded before the collection changes.
        /// </summary>
        /// <param name="collection">The collection to observe.</param>
        protected override void ObserveCollection<T>(CustomObservableCollection<T> collection) {
            if (collection == null) {
                throw new ArgumentNullException(nameof(collection));
            }

            // Unsubscribing first keeps the handler single, so a collection observed twice pushes
            // only one snapshot per change.
            collection.CollectionChanging -= Collection_CollectionChanging;
            collection.CollectionChanging += Collection_CollectionChanging;
        }

        /// <summary>
        /// Pushes an <seealso cref="MementoAction"/> instance to the
        /// <seealso cref="IUndoManager"/> if the instance is not null.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void Collection_CollectionChanging(object sender, NotifyCollectionChangedEventArgs e) {
            // This runs before the collection changes, so the memento holds the contents as they
            // were before. Unlike property changes, no PropertyChanging is raised here.
            if (this.UndoManager != null && this.UndoManager.CanPushMementoActions) { // The object state should be saved.
                if (this.UndoEnabled) { //  Save state only if undo is enabled.
                    var memento = this.UndoManager.Owner.SaveState();
                    var action = new MementoAction(undoable: this.UndoManager.Owner, memento: memento);
                    this.UndoManager.PushAction(action: action);
                }
            }
        }

        #endregion

    }

}
