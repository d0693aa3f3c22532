using EditorServices;

namespace EditorContracts
{
    /// <summary>
    /// The services a tool works with: the editor's shared services (implemented by
    /// App.Diagrams.WallEditorContext).
    /// </summary>
    internal interface ToolServices : IServiceContainer
    {
    }
}
