using System.ComponentModel;

namespace MeldaZa.Products.Wall.ViewModels
{
    /// <summary>
    /// The left panel of the main window, which shows the panel of the active editor scope.
    /// </summary>
    internal interface IEditorLeftPanel : INotifyPropertyChanged
    {
        /// <summary>
        /// True while the active scope has a panel to show; the main window sizes its left column
        /// from it.
        /// </summary>
        bool IsContentVisible { get; }
    }
}
