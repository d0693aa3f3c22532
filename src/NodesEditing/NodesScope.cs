using App.Diagrams;
using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers NodesEditorScope under.
    /// </summary>
    internal interface NodesScope : IEditorScope
    {
    }
}
