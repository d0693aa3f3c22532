/*
 * Wraps a list as an observable collection that raises changing and changed notifications around
 * each insert, remove, replace, move and clear. It also relays property notifications from items
 * as ItemChanging and ItemChanged. The protected override hooks build their event args through the
 * RaiseCollection helpers. Those helpers pass through OnCollectionChanging and
 * OnCollectionChanged, which drop the event while IsNotificationSuspended is set;
 * OnCollectionChanged also re-subscribes to every item before notifying. Bulk operations such as
 * SetItems and DeleteFirst suspend, make their changes, then call ResumeNotifications, which
 * raises a single Reset. Several fast paths work directly on the backing List<T> and skip the
 * per-item hooks.
 */
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
    [Serializable]
    public class CustomObservableCollection<T> : Collection<T>, INotifyCollectionChanged, INotifyPropertyChanged, INotifyPropertyChanging, IObservableCollection<T>, IReadOnlyList<T>, ISuspendNotifications, IObservableCollection, INotifyCollectionChanging
    {
        /// <summary>
        /// The events are marked NonSerialized so that subscribers are not serialized together with
        /// the collection.
        /// </summary>
        [field: NonSerialized()]
        public event NotifyCollectionChangedEventHandler CollectionChanging;
        [field: NonSerialized()]
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        [field: NonSerialized()]
        public event EventHandler<CollectionItemChangedEventArgs> ItemChanged;
        [field: NonSerialized()]
        public event EventHandler<CollectionItemChangedEventArgs> ItemChanging;
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized()]
        public event PropertyChangingEventHandler PropertyChanging;
        
        /// <summary>
        /// Set by SuspendNotifications and MoveItem, and cleared by the resume methods. While it is
        /// true, OnCollectionChanging and OnCollectionChanged return without raising anything, but
        /// direct OnPropertyChanged calls still fire.
        /// </summary>
        public bool IsNotificationSuspended { get; private set; }
        /// <summary>
        /// When true, SetItem disposes a replaced item that implements IDisposable; removal and
        /// clearing do not go through TryDispose.
        /// </summary>
        public bool DisposeRemovedItems { get; set; }

        public CustomObservableCollection() => IsNotificationSuspended = false;

        public CustomObservableCollection(IEnumerable<T> items) : this()
        {
            foreach (var item in items)
                Add(item);
        }

        public CustomObservableCollection(bool disposeRemovedItems) => DisposeRemovedItems = disposeRemovedItems;

        /// <summary>
        /// Collection&lt;T&gt;(IList&lt;T&gt;) wraps the given list rather than copying it, so
        /// SetCapacity, ClearExt and AddRangeFast take their List&lt;T&gt; paths only if that list
        /// is a List&lt;T&gt;.
        /// </summary>
        public CustomObservableCollection(IList<T> list, bool disposeRemovedItems) : base(list) => DisposeRemovedItems = disposeRemovedItems;

        public CustomObservableCollection(IEnumerable<T> items, bool disposeRemovedItems)
        {
            DisposeRemovedItems = disposeRemovedItems;
            foreach (var item in items)
                Add(item);
        }

        int IObservableCollection<T>.Count => Count;

        /// <summary>
        /// A Reset with no item or index, used after edits made directly on Items, such as Sort.
        /// </summary>
        public void SendReset() => RaiseCollectionChanged((NotifyCollectionChangedAction.Reset), default, default(int?));

        /// <summary>
        /// Replaces all contents with one Reset instead of a Remove or Add per item. Clear and
        /// AddRange run while suspended, and ResumeNotifications in the finally raises Reset even
        /// if enumerating items throws.
        /// </summary>
        public void SetItems(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            try
            {
                SuspendNotifications();

                Clear();
                AddRange(items);
            }
            finally
            {
                ResumeNotifications();
            }
        }

        public void Sort(Comparison<T> comparison)
        {
            // Sorts the inner list in place and bypasses the item hooks, so no per-item events
            // fire; SendReset then tells listeners to reread everything.
            ListExtensions.Sort2(Items, comparison);
            SendReset();
        }

        /// <summary>
        /// Returns false when the backing store is not a List&lt;T&gt;; assigning a capacity below
        /// Count throws from List&lt;T&gt;.
        /// </summary>
        public bool SetCapacity(int totalCapacity)
        {
            if (Items is List<T> listItems)
            {
                listItems.Capacity = totalCapacity;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// On a List&lt;T&gt; store, this empties the list directly and shrinks its capacity to 1,
        /// skipping ClearItems, so no CollectionChanging is raised and item handlers stay attached.
        /// A Reset and a Count change follow only when raiseEvents is true and notifications are
        /// not suspended. Other stores fall back to Clear, which notifies through ClearItems.
        /// </summary>
        public void ClearExt(bool raiseEvents = false)
        {
            if (Items is List<T> listItems)
            {
                listItems.Clear();
                listItems.Capacity = 1;
                if (!IsNotificationSuspended && raiseEvents)
                {
                    RaiseCollectionChanged(NotifyCollectionChangedAction.Reset, default, default(int?));
                    OnPropertyChanged(nameof(Count));
                }
                return;
            }
            Clear();
        }

        /// <summary>
        /// Scans linearly from index 0 and returns the first match, or -1 when nothing matches,
        /// including on an empty collection.
        /// </summary>
        public int FindIndex(Func<T, bool> predicate)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
#pragma warning disable S3267
            for (var i = 0; i < Count; i++)
                if (predicate(Items[i]))
                    return i;
#pragma warning restore S3267
            return -1;
        }

        /// <summary>
        /// The cast throws if item is of another type, so callers passing arbitrary objects must
        /// check the type first.
        /// </summary>
        public int IndexOf(object item) => base.IndexOf((T)item);

        public void RemoveWhere(Func<T, bool> predicate, Action<T> onRemove = null)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));

            // The matches are materialized with ToList first, because removing items while
            // enumerating this collection would invalidate the enumerator.
            var listToRemove = this.Where(predicate).ToList();
            Remove(listToRemove, onRemove);
        }

        public void Remove(IEnumerable<T> items, Action<T> onRemove = null, bool suspendNotifications = false)
        {
            if (items == null) throw new ArgumentNullException(nameof(items));

            try
            {
                if (suspendNotifications) SuspendNotifications();

                foreach (var item in items)
                {
                    // onRemove runs before the removal attempt, so it is also called for items
                    // that are not present, for which Remove just returns false.
                    onRemove?.Invoke(item);
                    Remove(item);
                }
            }
            finally
            {
                if (suspendNotifications) ResumeNotifications();
            }
        }

        public void KeepFirst(int count)
        {
            // Removes from the end backward so the remaining indices stay valid. With 5 items and
            // count 2, indexes 4, 3 and 2 are removed, each raising its own Remove.
            if (Count > count)
                for (var i = Count - 1; i >= count; i--)
                    RemoveAt(i);
        }
        /// <summary>
        /// Keeps the last count items: with 5 items and count 2, DeleteFirst(3) leaves the final
        /// two. When Count equals count, DeleteFirst(0) still rebuilds the list and raises a Reset.
        /// </summary>
        public void KeepOnly(int count)
        {
            if (Count < count)
                return;
            DeleteFirst(Count - count);
        }
        public void DeleteFirst(int count)
        {
            // Dropping all the items, or more than there are, is a plain Clear with its usual
            // Reset.
            if (count >= Count)
            {
                Clear();
                return;
            }

            SuspendNotifications();

            // Copies the tail before Clear, which runs while suspended and so raises nothing. The
            // tail is then appended straight to the inner Items list, skipping InsertItem.
            // ResumeNotifications raises one Reset and re-subscribes to the items.
            var saved = Items.Skip(count).ToList();
            Clear();
            ListExtensions.AddRange(Items, new ICollection<T>[] { saved });

            ResumeNotifications();
        }

        public void AddRangeFast(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (Items is List<T> listItems)
            {
                // The index of the first added item: if the collection held 3 items, the single
                // Add event carries all the added items with starting index 3.
                var index = Count;
                // Materialized once so that the same items are both appended and reported, and a
                // lazy sequence is not enumerated twice.
                var addedItems = items.ToList();
                listItems.AddRange(addedItems);

                // These property notifications are not gated by IsNotificationSuspended, and this
                // path raises no CollectionChanging.
                OnPropertyChanged(nameof(Count));
                OnPropertyChanged("Item[]");

                OnCollectionChanged(
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedItems, index));
            }
            else
                AddRange(items);
        }

        /// <summary>
        /// Adds one item at a time through InsertItem, so each item raises its own Add
        /// notification.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// With suspendNotifications true, the per-item events are replaced by one Reset from
        /// ResumeNotifications, which is raised even when enumeration throws.
        /// </summary>
        public void AddRange(IEnumerable<T> items, bool suspendNotifications)
        {
            try
            {
                if (suspendNotifications) SuspendNotifications();

                foreach (var item in items)
                    Add(item);
            }
            finally
            {
                if (suspendNotifications) ResumeNotifications();

            }
        }

        public void InsertRange(int index, IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // The post-increment keeps the input order: inserting a and b at 1 puts a at 1 and b
            // at 2.
            foreach (var item in items)
                Insert(index++, item);
        }

        public virtual void MoveItem(int index, T item)
        {
            // If item is absent, oldIndex is -1 and this[-1] in MoveItem(int, int) throws.
            var oldIndex = IndexOf(item);
            if (oldIndex == index)
                return;

            MoveItem(oldIndex, index);
        }

        /// <summary>
        /// newIndex applies after the item has been removed: moving index 0 to 2 in [a,b,c,d] gives
        /// [b,c,a,d].
        /// </summary>
        public virtual void MoveItem(int oldIndex, int newIndex)
        {
            var item = this[oldIndex];
            OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
            // The previous flag is restored in finally, so a move inside an outer suspension
            // leaves the collection suspended. The base RemoveItem and InsertItem calls do not run
            // this class's overrides, so only the surrounding Move pair is reported.
            var ns = IsNotificationSuspended;
            try
            {
                IsNotificationSuspended = true;
                base.RemoveItem(oldIndex);
                base.InsertItem(newIndex, item);
                IsNotificationSuspended = false;
            }
            finally
            {
                IsNotificationSuspended = ns;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }

        /// <summary>
        /// Only PropertyChanged handlers are detached here; PropertyChanging handlers stay
        /// attached. RegisterEvents re-attaches both kinds on resume.
        /// </summary>
        public virtual void SuspendNotifications()
        {
            IsNotificationSuspended = true;
            foreach (var item in Items.OfType<INotifyPropertyChanged>())
                item.PropertyChanged -= Item_PropertyChanged;
        }

        /// <summary>
        /// Clears the flag without raising a Reset or re-subscribing to the items.
        /// </summary>
        public virtual void SilentlyResumeNotifications()
        {
            IsNotificationSuspended = false;
        }

        public virtual void ResumeNotifications()
        {
            IsNotificationSuspended = false;
            // Raised directly rather than through OnCollectionChanged; RegisterEvents runs
            // separately afterwards.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            OnPropertyChanged(nameof(Count));
            RegisterEvents();
        }
        protected void RaiseCollectionChanged(NotifyCollectionChangedAction action, T item, int? index)
        {
            // Without an index the args use the item-only constructor, so Add events from
            // InsertItem carry no position.
            NotifyCollectionChangedEventArgs eventArgs = index == null 
                ? new NotifyCollectionChangedEventArgs(action, item) 
                : new NotifyCollectionChangedEventArgs(action, item, index.Value);

            OnCollectionChanged(eventArgs);
        }

        protected void RaiseCollectionChanged(NotifyCollectionChangedAction action, T item, T oldItem, int? index)
        {
            NotifyCollectionChangedEventArgs eventArgs;
            // Only Replace reports both the new and the old item; any other action that has an
            // index reports just item.
            if(index != null) 
                eventArgs = action switch
                {
                    NotifyCollectionChangedAction.Replace => new NotifyCollectionChangedEventArgs(action, item, oldItem, index.Value),
                    _ => new NotifyCollectionChangedEventArgs(action, item, index.Value),
                };
            else 
                eventArgs = new NotifyCollectionChangedEventArgs(action, item);

            OnCollectionChanged(eventArgs);
        }

        protected void RaiseCollectionChanging(NotifyCollectionChangedAction action, T item, int? index)
        {
            NotifyCollectionChangedEventArgs eventArgs = index == null
                ? new NotifyCollectionChangedEventArgs(action, item)
                : new NotifyCollectionChangedEventArgs(action, item, index.Value);

            OnCollectionChanging(eventArgs);
        }

        protected void RaiseCollectionChanging(NotifyCollectionChangedAction action, T item, T oldItem, int? index)
        {
            NotifyCollectionChangedEventArgs eventArgs;
            if (index != null)
                eventArgs = action switch
                {
                    NotifyCollectionChangedAction.Replace => new NotifyCollectionChangedEventArgs(action, item, oldItem, index.Value),
                    _ => new NotifyCollectionChangedEventArgs(action, item, index.Value),
                };
            else
                eventArgs = new NotifyCollectionChangedEventArgs(action, item);

            OnCollectionChanging(eventArgs);
        }
        protected virtual void OnCollectionChanging(NotifyCollectionChangedEventArgs args)
        {
            if (IsNotificationSuspended) return;
            CollectionChanging?.Invoke(this, args);
            // A changing notification also announces a pending Count change to PropertyChanging
            // listeners.
            OnPropertyChanging(new PropertyChangingEventArgs(nameof(Count)));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (IsNotificationSuspended) return;
            // Re-subscribes to every item before listeners run, which attaches handlers to newly
            // added items.
            RegisterEvents();
            CollectionChanged?.Invoke(this, args);
            OnPropertyChanged(nameof(Count));
        }

        protected virtual void OnItemChanged(CollectionItemChangedEventArgs e)
        {
            ItemChanged?.Invoke(this, e);
        }


        protected override void ClearItems()
        {
            // An empty collection raises neither Changing nor Reset.
            if (Count <= 0) return; //nothing to remove
            RaiseCollectionChanging(NotifyCollectionChangedAction.Reset, default, default(int?));
            // Handlers are detached before the items leave the list, because RegisterEvents only
            // visits items that are still present.
            foreach (var item in Items)
                UnregisterEvents(item);
            base.ClearItems();
            RaiseCollectionChanged(NotifyCollectionChangedAction.Reset, default, default(int?));
        }

        protected override void InsertItem(int index, T item)
        {
            RaiseCollectionChanging(NotifyCollectionChangedAction.Add, item, default(int?));
            base.InsertItem(index, item);
            RaiseCollectionChanged(NotifyCollectionChangedAction.Add, item, default(int?));
        }

        protected override void SetItem(int index, T item)
        {
            var oldItem = Items[index];

            // The old item is disposed before the Replace notifications, so when
            // DisposeRemovedItems is set, Changing listeners receive an already disposed oldItem.
            TryDispose(oldItem);

            RaiseCollectionChanging(NotifyCollectionChangedAction.Replace, item, oldItem, index);
            base.SetItem(index, item);
            // The new item is subscribed later by RegisterEvents, inside OnCollectionChanged.
            UnregisterEvents(oldItem);
            RaiseCollectionChanged(NotifyCollectionChangedAction.Replace, item, oldItem, index);
        }

        protected override void RemoveItem(int index)
        {
            // Captured before removal so that the Remove events can carry the item and its former
            // index.
            var oldItem = this[index];

            RaiseCollectionChanging(NotifyCollectionChangedAction.Remove, oldItem, index);
            base.RemoveItem(index);
            UnregisterEvents(oldItem);
            RaiseCollectionChanged(NotifyCollectionChangedAction.Remove, oldItem, index);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e) => PropertyChanging?.Invoke(this, e);

        protected virtual void OnItemChanging(CollectionItemChangedEventArgs e)
        {
            ItemChanging?.Invoke(this, e);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards item property changes as ItemChanged with the item as sender. This is not
            // gated by the flag, but SuspendNotifications detaches this handler.
            OnItemChanged(new CollectionItemChangedEventArgs(sender, e.PropertyName));
        }

        private void Item_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            OnItemChanging(new CollectionItemChangedEventArgs(sender, e.PropertyName));
        }

        private void TryDispose(T item)
        {
            if (!DisposeRemovedItems) return;
            if (item is IDisposable disposable)
                disposable.Dispose();
        }

        private void UnregisterEvents(T item)
        {
            if (item is INotifyPropertyChanged changed)
                changed.PropertyChanged -= Item_PropertyChanged;
            if (item is INotifyPropertyChanging changing)
                changing.PropertyChanging -= Item_PropertyChanging;
        }

        private void RegisterEvents()
        {
            // In case we have subscribed to the items 
            foreach (var item in Items.OfType<INotifyPropertyChanged>())
            {
                // Removing the handler before adding it keeps each item subscribed once, since
                // RegisterEvents runs on every collection change.
                item.PropertyChanged -= Item_PropertyChanged;
                item.PropertyChanged += Item_PropertyChanged;
            }

            foreach (var item in Items.OfType<INotifyPropertyChanging>())
            {
                item.PropertyChanging -= Item_PropertyChanging;
                item.PropertyChanging += Item_PropertyChanging;
            }
        }
    }
}
