using MeldaZa.CoreAssets.GUI.Framework;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.ViewModels.Settings
{
    /// <summary>
    /// The settings window, as its view model sees it.
    /// </summary>
    internal interface SettingsOperation : IWindow, IPanelView
    {
        /// <summary>
        /// Drops the edits made in the open panels.
        /// </summary>
        void CancelOperation();
    }
}
