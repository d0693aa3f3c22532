using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace App.LoadsEditor
{
    /// <summary>
    /// The contract the program registers LoadsEditorScope under.
    /// </summary>
    internal interface ILoadsEditorScope : IEditorScope
    {
    }
}
