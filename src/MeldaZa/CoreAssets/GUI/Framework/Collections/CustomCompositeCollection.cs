/*
 * Keeps one observable list holding the items of two observable sub-collections. On construction
 * it copies the first collection's items, then the second's, and only then subscribes to both
 * change events. Add events append the new items at the end of this list, whatever their position
 * in the source. Remove events remove the old items. Reset and Replace clear this list and rebuild
 * it from both sources. Other actions, such as Move, leave this list unchanged.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
    public sealed class CustomCompositeCollection<T> : CustomObservableCollection<T>
    {
        private readonly IObservableCollection<T> subCollection1;
        private readonly IObservableCollection<T> subCollection2;

        public CustomCompositeCollection(IObservableCollection<T> firstCollection,
                                         IObservableCollection<T> secondCollection)
        {
            subCollection1 = firstCollection;
            subCollection2 = secondCollection;

            // The copy runs before subscribing, so the initial fill cannot trigger the change
            // handler.
            MyAddSubCollections();
            MySubscribeToSubCollectionChanges();
        }

        private void OnSubCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Replace:
                    // A rebuild restores the first-then-second order that appends from Add events
                    // may have broken.
                    Clear();
                    MyAddSubCollections();
                    break;

                case NotifyCollectionChangedAction.Add:
                    AddRange(eventArgs.NewItems.Cast<T>());
                    break;

                case NotifyCollectionChangedAction.Remove:
                    Remove(eventArgs.OldItems.Cast<T>());
                    break;
            }
        }

        private void MyAddSubCollections()
        {
            // Both copies run inside one ObservableCollectionUpdateScope over this collection.
            using (new ObservableCollectionUpdateScope(this))
            {
                AddRange(subCollection1);
                AddRange(subCollection2);
            }
        }

        private void MySubscribeToSubCollectionChanges()
        {
            subCollection1.CollectionChanged += OnSubCollectionChanged;
            subCollection2.CollectionChanged += OnSubCollectionChanged;
        }
    }
}
