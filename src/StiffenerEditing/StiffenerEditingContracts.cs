namespace StiffenerEditing
{
    /// <summary>
    /// The contract the program registers StiffenerEditorViewModel under.
    /// </summary>
    internal interface IStiffenerEditorViewModel
    {
    }

    /// <summary>
    /// The contract the program registers StiffenersEditorScope under.
    /// </summary>
    internal interface StiffenersScope
    {
    }
}
