using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace StiffenerEditing
{
    /// <summary>
    /// The contract the program registers StiffenersEditorScope under.
    /// </summary>
    internal interface StiffenersScope : IEditorScope
    {
    }
}
