namespace MeldaZa.Products.Wall.Editor.Loads
{
    /// <summary>
    /// The contract the program registers LoadsEditorScopePanelView under.
    /// </summary>
    internal interface ILoadsEditorScopePanelView
    {
    }
}
