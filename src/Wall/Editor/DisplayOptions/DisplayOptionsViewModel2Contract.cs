namespace Wall.Editor.DisplayOptions
{
    /// <summary>
    /// The select scope's display options panel (implemented by
    /// SelectScopeViewModels.SelectScopeDisplayOptionsViewModel); the render options themselves are
    /// read and written by DisplayOptionsController.
    /// </summary>
    internal interface DisplayOptionsViewModel2
    {
        /// <summary>
        /// Called when the select scope is activated.
        /// </summary>
        void OnActivated();
    }
}
