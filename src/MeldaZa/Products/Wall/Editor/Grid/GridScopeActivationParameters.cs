/*
 * Provides one shared, parameterless instance for activating the grid scope.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    internal sealed class GridScopeActivationParameters : ScopeActivationParameters
    {
        public static GridScopeActivationParameters Default { get; } = new GridScopeActivationParameters();
    }
}
