namespace SelectScopeViewModels
{
    /// <summary>
    /// The contract the program registers SelectEditorScopePanelView under.
    /// </summary>
    internal interface SelectToolView
    {
    }

    /// <summary>
    /// The contract the program registers SelectScopeDisplayOptionsView under.
    /// </summary>
    internal interface ISelectScopeDisplayOptionsViewHost
    {
    }
}
