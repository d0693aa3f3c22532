using CoreUtilities;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model
{
    /// <summary>
    /// Base class for memento undo and redo actions with common property change implementation
    /// </summary>
    public abstract class MementoUndoableBase : UndoableBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MementoUndoableBase"/> class.
        /// </summary>
        protected MementoUndoableBase(IUndoManager undoManager)
            : base(undoManager)
        {
        }

        /// <summary>
        /// Raises the property changing.
        /// </summary>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        /// <param name="propertyName">Property name</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        protected override void RaiseUndoablePropertyChanging(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // Snapshots the whole owner state, not just this object, before the change, so undo
            // restores the owner as it was. Both flags must be true.
            if (UndoManager.CanPushMementoActions && UndoEnabled)
            {
                var state = UndoManager.Owner.SaveState();
                var mementoAction = new MementoAction(UndoManager.Owner, state);
                UndoManager.PushAction(mementoAction);
            }
            // Raised even when no snapshot is pushed.
            RaisePropertyChanging(propertyName);
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        /// <param name="propertyName">Property name</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        protected override void RaiseUndoablePropertyChanged(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // Unlike the base, this pushes no PropertyChangedAction. The snapshot taken on
            // changing stands in for it, so the old and new values go unused.
            RaisePropertyChanged(propertyName);
        }
        /// <summary>
        /// Observes the collection.
        /// </summary>
        /// <typeparam name="T">Type of the collection items.</typeparam>
        /// <param name="collection">The collection.</param>
        protected override void ObserveCollection<T>(CustomObservableCollection<T> collection)
        {
            Guard.RequireNotNull(collection, nameof(collection), Component.GUIFramework, "{A56AEAC0-C147-43C2-9BF9-54029916AA2A}");
            //Removing the handler first will avoid registering twice, when called repeatedly
            collection.CollectionChanging -= Collection_CollectionChanging;
            // Uses CollectionChanging so the snapshot holds the state before the collection edit.
            // The base CollectionChanged handler is not attached.
            collection.CollectionChanging += Collection_CollectionChanging;
        }

        private void Collection_CollectionChanging(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The same conditions as for property snapshots.
            if (UndoManager.CanPushMementoActions && UndoEnabled)
            {
                var state = UndoManager.Owner.SaveState();
                var mementoAction = new MementoAction(UndoManager.Owner, state);
                UndoManager.PushAction(mementoAction);
            }

        }
}
}
