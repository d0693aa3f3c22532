using jo;

namespace App.GridLines
{
    /// <summary>
    /// The contract the program registers GridLineRibbonViewModel under.
    /// </summary>
    internal interface IGridLineRibbonViewModel
    {
    }

    /// <summary>
    /// The contract the program registers GridLinePlacementTool under.
    /// </summary>
    internal interface IGridLineTool : IEditorTool
    {
        bool Horizontal { get; set; }
    }
}
