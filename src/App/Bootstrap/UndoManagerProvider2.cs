using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace App.Bootstrap
{
    /// <summary>
    /// Holds one shared undo manager; Provide returns null until the field is assigned.
    /// </summary>
    internal static class UndoManagerProvider2
    {
        internal static IUndoManager UndoManager;

        /// <summary>
        /// Provides the undo manager for this application
        /// </summary>
        public static IUndoManager Provide() => UndoManager;
    }
}
