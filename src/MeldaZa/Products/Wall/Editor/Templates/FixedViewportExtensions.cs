using System.Windows.Input;
using ViewportState;

namespace MeldaZa.Products.Wall.Editor.Templates
{
    /// <summary>
    /// Template-panel calls on the template viewport.
    /// </summary>
    internal static class FixedViewportExtensions
    {
        /// <summary>
        /// Has the undo and redo commands re-query their state before the template replaces the
        /// viewport's model.
        /// </summary>
        public static void RegisterModelContextItemsToUpdateUndoCommands(this FixedViewport viewport)
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
