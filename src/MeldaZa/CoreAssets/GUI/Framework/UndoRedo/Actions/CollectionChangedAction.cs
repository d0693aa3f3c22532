/*
 * Records one Add or Remove change to a list, together with the model that owns it and the event
 * arguments describing the change, so the change can be replayed forwards or backwards later. Redo
 * reapplies the change from the stored arguments, and Undo reverses it. Both methods switch the
 * model's UndoEnabled off before touching the list and back on afterwards. Only Add and Remove are
 * handled; any other action leaves the list unchanged.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using API;
    using CoreUtilities;
    using Infrastructure.Exceptions;

    /// <summary>
    /// UndoRedo data for a collection change.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class CollectionChangedAction<T> : IEditingAction where T : class
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionChangedAction{T}"/> class.
        /// </summary>
        /// <param name="undoableModel">The undoable model.</param>
        /// <param name="collection">The collection.</param>
        /// <param name="args">The arguments.</param>
        public CollectionChangedAction(
            IUndoable undoableModel,
            IList<T> collection,
            NotifyCollectionChangedEventArgs args)
        {
            Guard.RequireNotNull(undoableModel, "undoableModel", Component.GUIFramework, "{0467E585-1A92-4972-8765-A393F8ED6487}");
            Guard.RequireNotNull(collection, "collection", Component.GUIFramework, "{07EA9EB0-1564-42AF-B169-E54127AB9AD9}");
            Guard.RequireNotNull(args, "args", Component.GUIFramework, "{45BF2194-8B3A-40A4-8F65-D0A1C89FBB81}");

            this.Undoable = undoableModel;
            this.Collection = collection;
            this.Args = args;
            // Each action takes its sequence number once, when it is built, from the shared
            // counter; replaying it later does not change the number.
            this.Sequence = UndoActionCounter.NextSequence();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the undoable.
        /// </summary>
        public IUndoable Undoable { get; private set; }

        /// <summary>
        /// Gets the collection.
        /// </summary>
        public IList<T> Collection { get; private set; }

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        public NotifyCollectionChangedEventArgs Args { get; private set; }

        /// <summary>
        /// Gets the sequence.
        /// </summary>
        public long Sequence { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Redoes this instance.
        /// </summary>
        public void Redo()
        {
            // Undo recording on the model stays off while the list is edited, and is switched back
            // on only after the switch finishes.
            this.Undoable.UndoEnabled = false;
            switch (this.Args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Items go back in consecutive slots from the recorded start index, keeping
                    // their order: with NewStartingIndex 2 and items a, b, this calls Insert(2, a)
                    // and then Insert(3, b).
                    int newIndex = this.Args.NewStartingIndex;
                    foreach (T item in this.Args.NewItems)
                    {
                        this.Collection.Insert(newIndex++, item);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removal goes by item rather than by OldStartingIndex, so it depends on the
                    // list still containing those items.
                    foreach (T item in this.Args.OldItems)
                    {
                        this.Collection.Remove(item);
                    }

                    break;
            }

            this.Undoable.UndoEnabled = true;
        }

        /// <summary>
        /// Undoes the specified flags.
        /// </summary>
        /// <param name="flags">The flags.</param>
        public void Undo(UndoManagerFlags flags)
        {
            this.Undoable.UndoEnabled = false;
            switch (this.Args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (T item in this.Args.NewItems)
                    {
                        // Undoing an Add removes the added items by value, not by the index where
                        // they were inserted.
                        this.Collection.Remove(item);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removed items are put back in consecutive slots from their old start index:
                    // with OldStartingIndex 4 and items x, y, this calls Insert(4, x) and then
                    // Insert(5, y).
                    int index = this.Args.OldStartingIndex;
                    foreach (T item in this.Args.OldItems)
                    {
                        this.Collection.Insert(index++, item);
                    }

                    break;
            }

            this.Undoable.UndoEnabled = true;
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            // Shows only the kind of change, for example "Collection Changed: Remove", and not the
            // items involved.
            return string.Format(CultureInfo.InvariantCulture, "Collection Changed: {0}", this.Args.Action);
        }

        #endregion
    }
}
