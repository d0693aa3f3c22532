using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace PlateEditing
{
    /// <summary>
    /// The contract the program registers PlatesScope2 under.
    /// </summary>
    internal interface PlatesScope : IEditorScope
    {
    }
}
