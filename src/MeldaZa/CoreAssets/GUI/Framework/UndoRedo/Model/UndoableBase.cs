using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model
{
    /// <summary>
    /// Base for undoable objects.
    /// </summary>
    public abstract class UndoableBase : NotifyPropertyChangedObjectBase, IUndoable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoableBase"/> class.
        /// </summary>
        /// <param name="undoManager">undo manager</param>
        protected UndoableBase(IUndoManager undoManager)
        {
            // UndoEnabled starts false, so nothing is recorded until it is set to true.
            Guard.RequireNotNull(undoManager, nameof(undoManager), Component.GUIFramework, "{e28e54c8-1e38-4130-8f8a-3216babcfe5e}");
            UndoManager = undoManager;
        }

        /// <summary>
        /// Gets or sets a value indicating whether undo actions are enabled. When <c>false</c> none of the property change or
        /// collection chnage actions will be undone. Setting the flag to <c>true</c> does not cause any of the existing undo
        /// actions to become restored because there may be changes that occur while the flag is <c>false</c> which cannot be
        /// undone.
        /// </summary>
        /// <value><c>true</c> if undo enabled; otherwise, <c>false</c>.</value>
        public bool UndoEnabled { get; set; }

        /// <summary>
        /// Undo manager
        /// </summary>
        public IUndoManager UndoManager { get; }

        /// <summary>
        /// Raises the undoable property changing.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="propertyName">Name of the property.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected virtual void RaiseUndoablePropertyChanging(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // Only notifies here. The action is recorded after the change, once the new value is
            // known.
            RaisePropertyChanging(propertyName);
        }

        /// <summary>
        /// Raises the undoable property changed.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="propertyName">Name of the property.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected virtual void RaiseUndoablePropertyChanged(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            if (UndoEnabled)
            {
                // Pushed before PropertyChanged fires, so the action is already on the stack when
                // listeners react.
                UndoManager.PushAction(new PropertyChangedAction(this, propertyName, oldValue, newValue));
            }
            // Raised whether or not undo is enabled.
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Observes the collection.
        /// </summary>
        /// <typeparam name="T">Type of the collection items.</typeparam>
        /// <param name="collection">The collection.</param>
        protected virtual void ObserveCollection<T>(CustomObservableCollection<T> collection) where T : class
        {
            Guard.RequireNotNull(collection, nameof(collection), Component.GUIFramework, "{BF0E2B29-5318-40CE-96C8-77AA9D2B08E1}");
            //Removing the handler first will avoid registering twice, when called repeatedly
            collection.CollectionChanged -= Collection_CollectionChanged<T>;
            collection.CollectionChanged += Collection_CollectionChanged<T>;
        }

        protected virtual void ClearHandlers<T>(CustomObservableCollection<T> collection) where T : class
        {
            Guard.RequireNotNull(collection, nameof(collection), Component.GUIFramework, "{5CC26C52-B618-4E62-A487-6085E4560901}");
            // Detaches only CollectionChanged; a collection that was never observed is left as it
            // is.
            collection.CollectionChanged -= Collection_CollectionChanged<T>;
        }

        /// <summary>
        /// Handles the CollectionChanged event of the collection.
        /// </summary>
        /// <typeparam name="T">Type of the collection items.</typeparam>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event
        /// data.
        /// </param>
        private void Collection_CollectionChanged<T>(object sender, NotifyCollectionChangedEventArgs e) where T : class
        {
            // Read on every event, so changing UndoEnabled takes effect at once for observed
            // collections. Edits made while it is false are never recorded and cannot be undone
            // later.
            if (UndoEnabled)
            {
                // Each collection event becomes one action holding this object, the collection and
                // the event arguments as given.
                var collectionAction = new CollectionChangedAction<T>(this, sender as Collection<T>, e);
                UndoManager.PushAction(collectionAction);
            }
        }
    }
}
