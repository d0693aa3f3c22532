/*
 * Holds a shared mutable static ActiveIndex and a label helper that returns an empty string for
 * any viewport.
 */
using MeldaZa.Products.Wall.Viewports.API;

namespace ViewportState
{
    internal static class ViewportExtensions
    {
        public static int ActiveIndex;

        public static string GetViewportLabel(this IViewport viewport)
        {
            return string.Empty;
        }
    }
}
