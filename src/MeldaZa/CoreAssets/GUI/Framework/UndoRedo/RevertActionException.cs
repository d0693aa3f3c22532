using System;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo
{
    /// <summary>
    /// Undo manager revert action exception
    /// </summary>
    [Serializable]
    public sealed class RevertActionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RevertActionException"/> class.
        /// </summary>
        public RevertActionException()
        {
        }
    }
}
