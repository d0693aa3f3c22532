/*
 * A memento owner with no state: saving returns a new EmptyMemento, and restoring, with or without
 * flags, does nothing.
 */
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Empty
{
    internal sealed class EmptyMementoOwner : IMementoOwner
    {
        public void RestoreState(IMemento memento)
        {
            RestoreState(memento, UndoManagerFlags.None);
        }

        public void RestoreState(IMemento memento, UndoManagerFlags flags)
        {
        }

        public IMemento SaveState()
        {
            return new EmptyMemento();
        }
    }
}
