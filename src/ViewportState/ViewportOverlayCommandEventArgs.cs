/*
 * Distinguished only by type; it holds the viewport handed to its constructor and nothing else.
 */
using MeldaZa.Products.Wall.Viewports.API;

namespace ViewportState
{
    internal sealed class ViewportOverlayCommandEventArgs : ViewportEventArgs
    {
        #region Constructors
        public ViewportOverlayCommandEventArgs(IViewport viewport) : base(viewport) { }

        #endregion //Constructors
    }
}
