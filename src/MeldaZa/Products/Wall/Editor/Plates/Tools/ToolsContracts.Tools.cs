using EditorContracts;
using SlabTools;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    /// <summary>
    /// The contract the program registers AddSlabCircleByRadiusTool under.
    /// </summary>
    internal interface ICircleByRadiusSlabTool : IEditorTool, IToolbarHost
    {
    }

    /// <summary>
    /// The contract the program registers AddSlabCircleByThreePointsTool under.
    /// </summary>
    internal interface ICircleByThreePointsSlabTool : IEditorTool, IToolbarHost
    {
    }

    /// <summary>
    /// The contract the program registers AddPolygonSlabTool under.
    /// </summary>
    internal interface IPolygonSlabTool : IEditorTool
    {
    }
}
