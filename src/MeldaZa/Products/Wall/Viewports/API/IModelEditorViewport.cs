using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;

namespace MeldaZa.Products.Wall.Viewports.API
{
    /// <summary>
    /// Viewport used for model editing, with a drawing helper.
    /// </summary>
    interface IModelEditorViewport : IViewport, ViewportState.EditorViewport2
    {
        DrawingHelper DrawingHelper { get; }

        /// <summary>
        /// Sets the pane header to the active scope's title for this viewport.
        /// </summary>
        void UpdateHeader();

        /// <summary>
        /// Redraws the viewport after the shown model or results changed.
        /// </summary>
        void OnViewPortModelChanged();

        /// <summary>
        /// Redraws the viewport after what is shown (labels, contours) changed.
        /// </summary>
        void OnViewportVisibilityChanged();

        /// <summary>
        /// Ends the busy indication of the editor.
        /// </summary>
        void StopWorkingAnimation();
    }
}
