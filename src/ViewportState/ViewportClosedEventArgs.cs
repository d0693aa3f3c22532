/*
 * Distinguished from other viewport event arguments by type alone; it carries only the base's
 * viewport reference.
 */
using MeldaZa.Products.Wall.Viewports.API;

namespace ViewportState
{
    internal sealed class ViewportClosedEventArgs : ViewportEventArgs
    {
        #region Constructors
        public ViewportClosedEventArgs(IViewport viewport) : base(viewport) { }
        #endregion //Constructors
    }
}
