/*
 * Hosts the template's Eyeshot editor. The constructor fixes the 2D and 3D home views and the home
 * 3D rotation. Each overlay pass draws every registered label renderer, then the coordinate
 * origin, then the base overlay.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using static devDept.Eyeshot.Workspace;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Core
{
    public sealed class TemplateEyeshotEditor : EyeshotEditor
    {
        public const devDept.Eyeshot.viewType VIEW_TYPE_2D = devDept.Eyeshot.viewType.Top;
        public const devDept.Eyeshot.viewType VIEW_TYPE_3D = devDept.Eyeshot.viewType.Axonometric1;

        private readonly DrawingHelper _drawingHelper;
        /// <summary>
        /// Callers add renderers through LabelRenderers, and these render in list order on each
        /// overlay pass.
        /// </summary>
        private readonly List<WallLabelsRenderHelperBase> _labelRenderers = new List<WallLabelsRenderHelperBase>();

        public List<WallLabelsRenderHelperBase> LabelRenderers => _labelRenderers;

        public TemplateEyeshotEditor()
        {
            _drawingHelper = new DrawingHelper(this);

            FlipViewCubeOrientation();
            ViewHome3DView = VIEW_TYPE_3D;
            ViewHomeView = VIEW_TYPE_2D;
            // Rotation for the home 3D view, set together with ViewHome3DView above.
            ViewHome3DRotation = new Quaternion(0.3747372553552721, 0.6936707909727295, 0.5984996893845881,
                0.1420948451092533);
        }

        #region overrides

        protected override void DrawOverlay(DrawSceneParams data)
        {
            // Labels are drawn first and base.DrawOverlay runs last, so the base overlay is
            // painted after the labels and the origin.
            LabelRenderers.ForEach(labelRenderer => labelRenderer.Render());
            _drawingHelper.DrawCoordinateOrigin();
            base.DrawOverlay(data);
        }
        #endregion
    }
}
