using App.Diagrams;
using SlabTools;
using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers AddSlabCircleByDiameterTool under.
    /// </summary>
    internal interface IToggleableTool : IEditorTool
    {
        ToolWrapper Wrapper { get; set; }

        ToolbarControl Toolbar { get; set; }
    }
}
