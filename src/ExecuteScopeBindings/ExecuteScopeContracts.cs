using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers ExecuteScope2 under.
    /// </summary>
    internal interface ExecuteScope : IEditorScope
    {
    }
}
