using System;
using EditorServices;
using ViewportState;
using MeldaZa.Products.Wall.Viewports.API;

namespace MeldaZa.Products.Wall.Viewports.API
{
    internal sealed class ViewportOverlayFactory : IOverlayFactory
    {
        private readonly IServiceContainer _services;
        public ViewportOverlayFactory(IServiceContainer services)
        {
            _services = services;
        }

        /// <summary>
        /// The view is created only on first access through the Lazy, so building a presenter does
        /// not construct the WPF overlay view.
        /// </summary>
        public IOverlayPresenter CreatePresenter()
        {
            // Use Lazy loading because this view will not be shown until the first time it is actually used
            var viewportOverlayView = new Lazy<IViewportOverlayView>(() => new ViewportOverlayView());
            return new OverlayPresenter(viewportOverlayView, _services);
        }
    }
}
