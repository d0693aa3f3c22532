using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;

namespace MeldaZa.Products.Wall.Viewports.API
{
    /// <summary>
    /// Viewport used for model editing, with a drawing helper.
    /// </summary>
    interface IModelEditorViewport : IViewport, ViewportState.EditorViewport2
    {
        DrawingHelper DrawingHelper { get; }
    }
}
