using MeldaZa.Products.Wall.Viewports.API;
using WallInfrastructure;

namespace ResultsPanels
{
    /// <summary>The length unit of the model shown in a viewport, for viewport titles.</summary>
    internal static class UnitSystemHelper
    {
        /// <summary>The unit symbol in brackets, e.g. "[m]"; empty when the viewport shows no model.</summary>
        public static string GetCurrentLengthUnit(IViewport viewport)
        {
            var symbol = (viewport as IModelEditorViewport)?.EditorContext?.ProjectContext?.Model?.Units?.Metadata?.DimensionStructureSymbol?.Symbol;
            return string.IsNullOrEmpty(symbol) ? string.Empty : "[" + symbol + "]";
        }
    }
}
