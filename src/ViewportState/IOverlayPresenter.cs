using System;
using System.Windows;
using MeldaZa.Products.Wall.Viewports.API;

namespace ViewportState
{
    /// <summary>
    /// A message with an optional button shown over a viewport (implemented by
    /// OverlayPresenter).
    /// </summary>
    internal interface IOverlayPresenter
    {
        /// <summary>
        /// Raised when the overlay's button is clicked.
        /// </summary>
        event EventHandler CommandExecuted;

        string Message { get; set; }

        string ButtonText { get; set; }

        Visibility Visibility { get; set; }

        Visibility ButtonVisibility { get; set; }

        /// <summary>
        /// Gets the overlay's view.
        /// </summary>
        IViewportOverlayView View { get; }
    }
}
