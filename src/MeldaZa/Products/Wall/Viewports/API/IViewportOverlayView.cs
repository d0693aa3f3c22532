using WallInfrastructure;

namespace MeldaZa.Products.Wall.Viewports.API
{
    /// <summary>
    /// The view of a viewport's message overlay.
    /// </summary>
    internal interface IViewportOverlayView : IPanelView
    {
    }
}
