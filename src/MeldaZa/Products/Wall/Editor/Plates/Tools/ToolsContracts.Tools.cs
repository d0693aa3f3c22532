using jo;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    /// <summary>
    /// The contract the program registers AddSlabCircleByRadiusTool under.
    /// </summary>
    internal interface ICircleByRadiusSlabTool : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers AddSlabCircleByThreePointsTool under.
    /// </summary>
    internal interface ICircleByThreePointsSlabTool : IEditorTool
    {
    }
}
