/*
 * Draws linear load labels through a helper rebuilt on each SetEditorContext call. A null context
 * clears the helper, so RenderOverlay needs a non-null context to have been set before it runs.
 */
using App.Diagrams;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Labels;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace App.Contours
{
    internal sealed class LinearLoadRenderer : BaseCoreRenderer
    {
        private LinearLoadLabelsRenderHelper _labelsRenderHelper;
        public override void SetEditorContext(EditorContext2 aRenderContext)
        {
            base.SetEditorContext(aRenderContext);
            _labelsRenderHelper = aRenderContext != null ? new LinearLoadLabelsRenderHelper(aRenderContext.RenderContext) : null;
        }

        public override void RenderOverlay()
        {
            _labelsRenderHelper.Render();
        }
    }
}
