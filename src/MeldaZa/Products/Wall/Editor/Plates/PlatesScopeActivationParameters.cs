/*
 * Parameters type for plate scope activation, with one shared Default instance.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Plates
{
    internal sealed class PlatesScopeActivationParameters : ScopeActivationParameters
    {
        public PlatesScopeActivationParameters() { }
        public static PlatesScopeActivationParameters Default { get; } = new PlatesScopeActivationParameters();
    }
}
