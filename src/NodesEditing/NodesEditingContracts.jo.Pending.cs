using App.Diagrams;
using WallInfrastructure;

namespace jo
{
    /// <summary>
    /// The contract the program registers NodesEditorScope under.
    /// </summary>
    internal interface NodesScope : IEditorScope
    {
    }
}
