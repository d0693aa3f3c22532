using jo;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers GridEditorPanel under.
    /// </summary>
    internal interface GridScope : IEditorScope
    {
    }
}
