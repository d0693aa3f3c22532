namespace App.LoadsEditor
{
    /// <summary>
    /// The contract the program registers LoadsPanelViewModel under.
    /// </summary>
    internal interface ILoadsPanelViewModel
    {
    }

    /// <summary>
    /// The contract the program registers LoadsEditorScope under.
    /// </summary>
    internal interface ILoadsEditorScope
    {
    }
}
