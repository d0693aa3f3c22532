using System;

using MeldaZa.Products.Wall.Core.Services;

using MeldaZa.CoreAssets.Wall.Core.Core;
using ViewportState;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.ViewModels;
using MeldaZa.Products.Wall.Services;

namespace MeldaZa.Products.Wall.Viewports.API
{
    /// <summary>
    /// The interface for the viewports.
    /// </summary>
    internal interface IViewport
    {
        /// <summary>
        /// Get the View (ViewModel) created this viewport.
        /// </summary>
        object View { get; }

        /// <summary>
        /// Sets to activate this viewport.
        /// </summary>
        bool IsActive
        { get; set; }

        /// <summary>
        /// The viewport's host.
        /// </summary>
        ViewportHost Host { get; set; }

        /// <summary>
        /// Gets the scope settings.
        /// </summary>
        ViewportState.ToolSelectionState ScopeSettings
        {
            // Tool and scope selection state of this viewport.
            get;
        }

        /// <summary>
        /// Gets the viewport ID.
        /// </summary>
        int AutoIdentifier
        {
            // Identifier assigned to this viewport.
            get;
        }

        /// <summary>
        /// Specifies a property indicating if this view will close after it finishes any pending operations.
        /// </summary>
        Boolean MarkedForClosing
        {
            // When set, the view closes after its pending operations finish, not at once.
            get;
            set;
        }

        /// <summary>
        /// To be called when the view is closing.
        /// </summary>
        void Close();
    }
}
