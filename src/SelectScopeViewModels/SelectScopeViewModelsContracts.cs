namespace SelectScopeViewModels
{
    /// <summary>
    /// The contract the program registers SelectToolViewModel under.
    /// </summary>
    internal interface ISelectToolViewModel
    {
        SelectToolView View { get; }

        bool IsViewCreated { get; }

        void OnActivated();

        void OnDeactivated();

        void ActivateTool(ProjectSettings tool);

        bool IsToolEnabled(ProjectSettings tool);

        void SwitchToScope(ProjectSettings scope);

        bool CanSwitchToScope(ProjectSettings scope);
    }

    /// <summary>
    /// The contract the program registers SelectToolScope under.
    /// </summary>
    internal interface ISelectToolScope : EditorContracts.IEditorScope
    {
        void SwitchToScope(ProjectSettings scope);

        bool CanSwitchToScope(ProjectSettings scope);
    }

    /// <summary>
    /// The contract the program registers SelectScopeDisplayOptionsViewModel under: the display
    /// options of the select scope.
    /// </summary>
    internal interface ISelectScopeDisplayOptions
    {
        void OnActivated();
    }
}
