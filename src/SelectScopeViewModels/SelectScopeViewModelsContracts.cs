namespace SelectScopeViewModels
{
    /// <summary>
    /// The contract the program registers SelectToolViewModel under.
    /// </summary>
    internal interface ISelectToolViewModel
    {
    }

    /// <summary>
    /// The contract the program registers SelectToolScope under.
    /// </summary>
    internal interface ISelectToolScope : jo.IEditorScope
    {
        void ActivateTool(ProjectSettings tool);

        bool IsToolEnabled(ProjectSettings tool);
    }
}
