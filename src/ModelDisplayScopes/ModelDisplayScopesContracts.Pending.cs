using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace ModelDisplayScopes
{
    /// <summary>
    /// The contract the program registers ModelDisplayScope under.
    /// </summary>
    internal interface IModelDisplayScope : IEditorScope
    {
    }
}
