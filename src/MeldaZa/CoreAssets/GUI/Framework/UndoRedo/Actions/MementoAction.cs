using System;
using System.Globalization;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions
{
    /// <summary>
    /// Undo step holding a whole saved state of its owner. Undo and redo each swap the owner's
    /// current state with the held one, so the same action serves both directions.
    /// </summary>
    public sealed class MementoAction : IEditingAction
    {
        private IMemento memento;

        /// <summary>
        /// Initializes a new instance of the <see cref="MementoAction"/> class.
        /// </summary>
        /// <param name="undoable">The owner whose state is held.</param>
        /// <param name="memento">The owner's state before the edit.</param>
        public MementoAction(IMementoOwner undoable, IMemento memento)
        {
            Undoable = undoable ?? throw new ArgumentNullException(nameof(undoable));
            this.memento = memento ?? throw new ArgumentNullException(nameof(memento));
            Sequence = UndoActionCounter.NextSequence();
        }

        /// <summary>
        /// Gets the owner whose state is held.
        /// </summary>
        public IMementoOwner Undoable { get; }

        /// <inheritdoc />
        public long Sequence { get; }

        /// <inheritdoc />
        public void Undo(UndoManagerFlags flags)
        {
            Swap(flags);
        }

        /// <inheritdoc />
        public void Redo()
        {
            Swap(UndoManagerFlags.None);
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Memento: {0}", Sequence);
        }

        private void Swap(UndoManagerFlags flags)
        {
            // The state being left is saved first, so the opposite step can come back to it.
            var current = Undoable.SaveState();
            Undoable.RestoreState(memento, flags);
            memento = current;
        }
    }
}
