/*
 * Chooses whether a viewport is shown regularly or as an overlay.
 */
namespace MeldaZa.Products.Wall.Viewports
{
    public enum ViewportDisplayMode
    {
        Regular,
        Overlay
    }
}
