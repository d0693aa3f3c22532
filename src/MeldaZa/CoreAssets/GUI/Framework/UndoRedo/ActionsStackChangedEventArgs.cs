using System;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo
{
    /// <summary>
    /// Action stack changes event arguments
    /// </summary>
    public sealed class ActionsStackChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Actions stack change event arguments
        /// </summary>
        /// <param name="action">changed action</param>
        /// <param name="type">action type</param>
        public ActionsStackChangedEventArgs(IEditingAction action, ActionType type)
        {
            // Action and Type are fixed here. Discard is the only member a handler can set
            // afterwards, which lets it ask for the affected stack to be discarded.
            Action = action;
            Type = type;
        }

        /// <summary>
        /// Changed action
        /// </summary>
        public IEditingAction Action { get; }

        /// <summary>
        /// Action type
        /// </summary>
        public ActionType Type { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the undo should discard the affected stack.
        /// </summary>
        /// <value><c>true</c> if the undo should discard the affected stack; otherwise, <c>false</c>.</value>
        public bool Discard { get; set; }

        /// <summary>
        /// Action type
        /// </summary>
        public enum ActionType
        {
            /// <summary>
            /// Reset Actions 
            /// </summary>
            Reset = 0,

            /// <summary>
            /// Add action
            /// </summary>
            Add = 1,

            /// <summary>
            /// Remove action
            /// </summary>
            Remove = 2,
        }
    }
}
