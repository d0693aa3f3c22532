namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model
{
    using CoreUtilities;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
    using MeldaZa.CoreAssets.GUI.Framework.Collections;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using Newtonsoft.Json;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// This is the base of undoable model objects, notofying changes and reacting to sub objects changes.
    /// </summary>
    public class UndoableBaseEx : NotifyPropertyChangedObjectBase, IUndoable
    {

        /// <summary>
        /// Gets or sets value indicating whether <see cref="GUI_Framework.UndoRedo"/> actions have been enabled.
        /// </summary>
        public bool UndoEnabled { get; set; }

        /// <summary>
        /// Gets the <see cref="IUndoManager"/> assoicated with the <see cref="UndoableBaseEx"/>.
        /// </summary>
        [JsonIgnore]
        public IUndoManager UndoManager => UndoManagerProvider.Provide(GetType());

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="propertyName"></param>
        protected virtual void RaiseUndoablePropertyChanging(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // The old and new values are not used here; only the changing notification is raised.
            RaisePropertyChanging(propertyName);
        }

        /// <summary>
        /// Raises the associated <see cref="IUndoManager"/> to observe specific <see cref="UndoableBaseEx"/> related property.
        /// </summary>
        /// <param name="oldValue">Value before change.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="propertyName">Name of the raising property.</param>
        protected virtual void RaiseUndoablePropertyChanged(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // The undo action is pushed before the changed notification, so listeners run after
            // the change has been recorded.
            if (UndoEnabled)
            {
                IEditingAction action = new PropertyChangedAction(this, propertyName, oldValue, newValue);
                UndoManager.PushAction(action);
            }

            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Registers for collection changed event handler.
        /// </summary>
        /// <typeparam name="T"><see cref="UndoableBaseEx"/> type derived object.</typeparam>
        /// <param name="collection">Observable collection of <see cref="UndoableBaseEx"/> derived objects.</param>
        protected virtual void ObserveCollection<T>(CustomObservableCollection<T> collection)
            where T : class
        {
            // A null collection is rejected before any handler is attached.
            Guard.RequireNotNull(collection, nameof(collection), Component.GUIFramework, "{BF0E2B29-5318-40CE-96C8-77AA9D2B08E1}");

            // Detaching first keeps a repeat call from attaching the same handler twice, which
            // would record every change twice.
            collection.CollectionChanged -= Collection_CollectionChanged<T>;
            collection.CollectionChanged += Collection_CollectionChanged<T>;
        }

        /// <summary>
        /// Clears the collection of handlers used to track changes produced by the collection items.
        /// </summary>
        /// <typeparam name="T"><see cref="UndoableBaseEx"/> type derived object.</typeparam>
        /// <param name="collection">Observable collection holding <see cref="UndoableBaseEx"/> derived objects.</param>
        protected virtual void ClearHandlers<T>(CustomObservableCollection<T> collection)
            where T : class
        {
            Guard.RequireNotNull(collection, nameof(collection), Component.GUIFramework, "{5CC26C52-B618-4E62-A487-6085E4560901}");

            collection.CollectionChanged -= Collection_CollectionChanged<T>;
        }

        private void Collection_CollectionChanged<T>(object sender, NotifyCollectionChangedEventArgs e)
            where T : class
        {
            // Items added to the collection are not observed one by one; only the collection
            // change itself is recorded.
            if (UndoEnabled)
            {
                // If the sender is not a Collection<T>, the action is given null.
                CollectionChangedAction<T> action = new CollectionChangedAction<T>(this, sender as Collection<T>, e);
                UndoManager.PushAction(action);
            }
        }
    }
}
