using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers UniformAreaLoadTool under.
    /// </summary>
    internal interface IUniformAreaLoadTool : IEditorTool
    {
    }
}
