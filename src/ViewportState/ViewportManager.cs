using System;
using System.Collections.Generic;
using CustomEntities;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.Products.Wall.Viewports.API;
using Telerik.Windows.Controls;

namespace ViewportState
{
    /// <summary>
    /// The viewports of the main window and the active one (implemented by
    /// MeldaZa.Products.Wall.Viewports.ViewportsManager).
    /// </summary>
    internal interface ViewportManager
    {
        event EventHandler<ViewportChangedEventArgs> ActiveViewportChanged;

        event EventHandler<ViewportChangedEventArgs> ActiveViewportChanging;

        event EventHandler<ViewportOverlayCommandEventArgs> ViewportOverlayCommandExecuted;

        event EventHandler<ToolbarButtonClickEventArgs> ExtrudeButtonClicked;

        /// <summary>
        /// Gets or sets the scope a new viewport starts in.
        /// </summary>
        IEditorScope DefaultScope { get; set; }

        IOverlayFactory OverlayFactory { get; set; }

        /// <summary>
        /// Gets all viewports.
        /// </summary>
        IReadOnlyList<IViewport> Viewports { get; }

        /// <summary>
        /// Gets the viewports that show the model editor.
        /// </summary>
        IEnumerable<IModelEditorViewport> EditorViewports { get; }

        IRenderTarget Renderer { get; }

        RadDocking Docking { get; set; }

        IViewport ActiveViewport { get; }

        /// <summary>
        /// Gets the active viewport if it shows the model editor, else null.
        /// </summary>
        IModelEditorViewport ActiveEditor { get; }

        /// <summary>
        /// Gets the active viewport if it shows the model editor, else null.
        /// </summary>
        IModelEditorViewport ActiveEditorViewport { get; }

        void AddViewport();

        void ArrangeTwoViewports(System.Windows.Controls.Orientation orientation);

        void ArrangeFourViewports();

        void ActivatePane(RadPane pane);

        /// <summary>
        /// Closes the viewport shown in the pane the docking closes.
        /// </summary>
        void OnViewportDocking(RadPane pane);

        void RefreshActiveViewports();

        /// <summary>
        /// Hides every viewport and opens one editor viewport.
        /// </summary>
        void ResetViewports();

        /// <summary>
        /// Hides every viewport and opens the fixed (template preview) viewport.
        /// </summary>
        FixedViewport GetOrCreateDefaultViewport();

        /// <summary>
        /// Re-applies the view controls settings (view cube, coordinate sign) to every editor.
        /// </summary>
        void SetupAppearance();

        /// <summary>
        /// Repaints every editor viewport.
        /// </summary>
        void InvalidateAll();

        /// <summary>
        /// Repaints the active editor viewport; the other names below do the same for their tools.
        /// </summary>
        void InvalidateActiveViewport();

        void Invalidate();

        void InvalidateDrawing();

        void Redraw();

        void RefreshAll();

        void TryRepaintLastViewport();

        void HandleBreak();

        /// <summary>
        /// Shows the wait cursor until the application thread is idle again.
        /// </summary>
        void DisplayWaitCursor();

        /// <summary>
        /// Zooms every editor viewport to the whole model.
        /// </summary>
        void ZoomAll();

        /// <summary>
        /// Rebuilds the shared model geometry the editors draw from.
        /// </summary>
        void RefreshActiveMeldaZaGeometryCache();
    }
}
