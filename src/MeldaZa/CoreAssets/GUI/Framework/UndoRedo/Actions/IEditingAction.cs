using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions
{
    /// <summary>
    /// One step on the undo or redo stack.
    /// </summary>
    public interface IEditingAction
    {
        /// <summary>
        /// Gets the creation order of the action (rising for the life of the process).
        /// </summary>
        long Sequence { get; }

        /// <summary>
        /// Reverts the step.
        /// </summary>
        void Undo(UndoManagerFlags flags);

        /// <summary>
        /// Applies the step again after an undo.
        /// </summary>
        void Redo();
    }
}
