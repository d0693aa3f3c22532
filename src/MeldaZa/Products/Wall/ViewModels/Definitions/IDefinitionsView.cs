using MeldaZa.CoreAssets.GUI.Framework;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// The definitions window, as its view model sees it.
    /// </summary>
    internal interface IDefinitionsView : IWindow, IPanelView
    {
    }
}
