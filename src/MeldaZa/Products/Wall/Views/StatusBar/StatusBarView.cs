using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Views.StatusBar
{
    /// <summary>
    /// The status bar view of the main window (its layout comes from the main window's styles).
    /// </summary>
    internal sealed class StatusBarView : BaseView, IStatusBarView
    {
    }
}
