using MeldaZa.Products.Wall.Views.StatusBar;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.ViewModels
{
    /// <summary>
    /// The status bar of the main window: its view and the view model it shows.
    /// </summary>
    internal interface IStatusBarViewModel : IViewHost<IStatusBarView>
    {
    }
}
