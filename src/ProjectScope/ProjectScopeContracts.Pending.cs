using EditorContracts;

namespace ProjectScope
{
    /// <summary>
    /// The contract the program registers ProjectEditorScope under.
    /// </summary>
    internal interface IProjectEditorScope : IEditorScope
    {
    }
}
