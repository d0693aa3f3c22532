/*
 * Distinguished from the other viewport event arguments by type alone; it carries just the
 * viewport reference.
 */
using MeldaZa.Products.Wall.Viewports.API;

namespace ViewportState
{
    internal sealed class ViewportCreatedEventArgs : ViewportEventArgs
    {
        #region Constructors
        public ViewportCreatedEventArgs(IViewport viewport) : base(viewport) { }

        #endregion //Constructors
    }
}
