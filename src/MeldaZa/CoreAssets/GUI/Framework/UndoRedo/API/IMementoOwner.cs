namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API
{
    /// <summary>
    /// Object whose whole state the undo manager saves before an edit and restores on undo or redo.
    /// </summary>
    public interface IMementoOwner
    {
        /// <summary>
        /// Returns the current state.
        /// </summary>
        IMemento SaveState();

        /// <summary>
        /// Brings the object back to a state returned by <see cref="SaveState"/>.
        /// </summary>
        void RestoreState(IMemento memento, UndoManagerFlags flags);
    }
}
