using devDept.Eyeshot;
using devDept.Graphics;
using EditorSupport;
using MeldaZa.Products.Wall.Services;

namespace App.Diagrams
{
    /// <summary>
    /// The second grid of each viewport: the viewport's own automatic grid, drawn behind the model
    /// only while the drawing grid is switched off and no diagrams or contours are shown.
    /// </summary>
    internal sealed class AuxiliaryGrid : Grid
    {
        private readonly ISettingsManager _settingsManager;
        private readonly EditorContext2 _editorContext;

        public AuxiliaryGrid(ISettingsManager settingsManager, IWallProjectContext projectContext, EditorContext2 editorContext)
        {
            _settingsManager = settingsManager;
            _editorContext = editorContext;
            AlwaysBehind = true;
        }

        protected override void OnRender(RenderContextBase rc, Viewport vp)
        {
            if (_settingsManager.DrawingGridParams.Enabled || _editorContext.RenderOptions.ShowDiagrams || _editorContext.RenderOptions.ShowContours)
            {
                return;
            }

            base.OnRender(rc, vp);
        }
    }
}
