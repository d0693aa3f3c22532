namespace EditorContracts
{
    /// <summary>
    /// The view model of a scope's panel; told when its scope becomes active or inactive.
    /// </summary>
    internal interface IPanelViewModel
    {
        void OnActivated();

        void OnDeactivated();
    }
}
