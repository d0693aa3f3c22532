using App.Diagrams;
using WallInfrastructure;
using jo;

namespace StiffenerEditing
{
    /// <summary>
    /// The contract the program registers StiffenersEditorScope under.
    /// </summary>
    internal interface StiffenersScope : IEditorScope
    {
    }
}
