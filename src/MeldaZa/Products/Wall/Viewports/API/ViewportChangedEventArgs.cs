using System;

namespace MeldaZa.Products.Wall.Viewports.API
{
    /// <summary>
    /// The active viewport changes (or changed) from <see cref="OldViewport"/> to <see cref="NewViewport"/>.
    /// </summary>
    internal sealed class ViewportChangedEventArgs : EventArgs
    {
        public ViewportChangedEventArgs(IViewport oldViewport, IViewport newViewport)
        {
            OldViewport = oldViewport;
            NewViewport = newViewport;
        }

        public IViewport OldViewport { get; }

        public IViewport NewViewport { get; }
    }
}
