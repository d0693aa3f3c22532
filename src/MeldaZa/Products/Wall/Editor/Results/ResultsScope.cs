using EditorContracts;

namespace MeldaZa.Products.Wall.Editor.Results
{
    /// <summary>
    /// The contract the program registers ResultsEditorScope under.
    /// </summary>
    internal interface ResultsScope : IEditorScope
    {
    }
}
