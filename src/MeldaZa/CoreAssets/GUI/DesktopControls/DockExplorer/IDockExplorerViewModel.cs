namespace MeldaZa.CoreAssets.GUI.DesktopControls.DockExplorer
{
    /// <summary>
    /// IViewModel of explorer for displaying opened documents.
    /// </summary>
    public interface IDockExplorerViewModel
    {
        /// <summary>
        /// Shows IViewModel.
        /// </summary>
        void Show();

        /// <summary>
        /// Selects next IViewModel for displaying.
        /// </summary>
        void MoveToNext();

        /// <summary>
        /// Closes IViewModel.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets a value indicating whether the view was hidden.
        /// </summary>
        bool IsHidden { get; }
    }
}
