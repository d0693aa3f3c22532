using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.StatusBar
{
    /// <summary>
    /// The status bar view of the main window.
    /// </summary>
    internal interface IStatusBarView : IPanelView
    {
    }
}
