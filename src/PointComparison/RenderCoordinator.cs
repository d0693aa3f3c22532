/*
 * Owns one fixed list of render helpers and one of label helpers, all built on the same render
 * context. Render clears and rebuilds each render helper in the order they were added. It then
 * replaces the editor's label renderer list with this coordinator's label helpers and can zoom to
 * the workspace. Dispose goes through the render helpers only.
 */
namespace PointComparison
{
    using System;
    using System.Collections.Generic;
    using Logging2;
    using NodeLabelsRendering;
    using Runtime.Utilities;
    using MeldaZa.CoreAssets.Wall.Core.Rendering;
    using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
    using MeldaZa.CoreAssets.Wall.Core.Rendering.Labels;

    internal sealed class RenderCoordinator : IDisposable
    {
        private readonly TemplateEyeshotEditor templateEyeshotEditor;

        private readonly RenderContext2 context;

        private readonly List<RenderHelperBase> renderers = new List<RenderHelperBase>();

        private readonly List<WallLabelsRenderHelperBase> labelRenderers = new List<WallLabelsRenderHelperBase>();

        public RenderCoordinator(TemplateEyeshotEditor templateEyeshotEditor, RenderContext2 context)
        {
            this.templateEyeshotEditor = templateEyeshotEditor;
            this.context = context;

            // Helpers are rendered in this insertion order, grid first and linear loads last.
            this.renderers.Add(new GridRenderHelper(context));
            this.renderers.Add(new PlateRenderHelper(context));
            this.renderers.Add(new NodeRenderHelper(context));
            this.renderers.Add(new StiffenerRenderHelper(context));
            this.renderers.Add(new RestraintsRenderHelper(context));
            this.renderers.Add(new LinearAreaLoadRenderHelper(context));
            this.renderers.Add(new UniformAreaLoadRenderHelper(context));
            this.renderers.Add(new PointLoadRenderHelper(context));
            this.renderers.Add(new LinearLoadRenderHelper(context));

            this.labelRenderers.Add(new PlateLabelsRenderHelper(context));
            this.labelRenderers.Add(new NodeLabelsRenderHelper(context));
            this.labelRenderers.Add(new StiffenerLabelsRenderHelper(context));
            this.labelRenderers.Add(new RestraintsLabelsRenderHelper(context));
            this.labelRenderers.Add(new LinearAreaLoadLabelsRenderHelper(context));
            this.labelRenderers.Add(new UniformAreaLoadLabelsRenderHelper(context));
            this.labelRenderers.Add(new PointLoadLabelsRenderHelper(context));
            this.labelRenderers.Add(new LinearLoadLabelsRenderHelper(context));
        }

        public void Render(bool zoomToWorkspace)
        {
            foreach (var renderer in renderers)
            {
                // Clearing before updating keeps each helper's layer from keeping entities from an
                // earlier pass.
                renderer.ClearRenderEntities();
                renderer.UpdateRendering();
            }

            // Clear and then AddRange, so repeated Render calls do not stack duplicate label
            // renderers.
            templateEyeshotEditor.LabelRenderers.Clear();
            templateEyeshotEditor.LabelRenderers.AddRange(labelRenderers);
            
            if (zoomToWorkspace)
            {
                context.Editor.ZoomToWorkspace();
            }
        }

        public void Dispose()
        {
            foreach (RenderHelperBase renderer in this.renderers)
            {
                // Each helper is disposed through DisposeSafely, with LogService.LogWarning passed
                // as the callback.
                renderer.DisposeSafely(LogService.LogWarning);
            }
        }
    }
}
