namespace EditorSupport
{
    using System;

    /// <summary>
    /// Runs a model edit as one undoable step; false when the edit was reverted or failed.
    /// </summary>
    internal interface EditorService
    {
        bool RunUndoableAction(Action action);

        bool RunUndoableAction(Func<bool> action);
    }
}
