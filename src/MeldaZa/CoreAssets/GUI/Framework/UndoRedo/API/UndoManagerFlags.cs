using System;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API
{
    /// <summary>
    /// Options of an undo step.
    /// </summary>
    [Flags]
    public enum UndoManagerFlags
    {
        /// <summary>
        /// The undone step is dropped; it cannot be redone.
        /// </summary>
        None = 0,

        /// <summary>
        /// The undone step goes to the redo stack.
        /// </summary>
        EnableRedo = 1,

        /// <summary>
        /// The undo reverts an edit just made (report screenshots and the outdated state are kept).
        /// </summary>
        ImmediateUndo = 2,
    }
}
