namespace Wall.Editor.DisplayOptions
{
    /// <summary>
    /// The display options popup of a scope panel (implemented by
    /// MeldaZa.Products.Wall.ViewModels.DisplayOptions.DisplayOptionsViewModel).
    /// </summary>
    internal interface DisplayOptionsPopupViewModel
    {
        /// <summary>
        /// Gets the option showing the nodes.
        /// </summary>
        DisplayOption NodesOption { get; }

        /// <summary>
        /// Gets the popup's view: its toggle button and the options it opens.
        /// </summary>
        MeldaZa.Products.Wall.Views.DisplayOptions.IDisplayOptionsView View { get; }

        /// <summary>
        /// Raised when the popup opens.
        /// </summary>
        event System.EventHandler PopupOpened;
    }
}
