using System.Linq;
using App.Diagrams;
using CustomEntities;
using App.Rendering;
using EditorSupport;
using Palettes;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.Rendering;
using PointComparison;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;

namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    /// <inheritdoc />
    /// <summary>
    ///     Renderer for slabs.
    /// </summary>
    internal sealed class SlabsRenderer : BaseRenderer, ISlabsRenderer
    {
        /// <summary>
        ///     The slabs render helper.
        /// </summary>
        private readonly PlateRenderHelper _plateRenderHelper;

        /// <inheritdoc />
        /// <summary>
        ///     Creates a new instance of the <see cref="SlabsRenderer" /> class.
        /// </summary>
        /// <param name="projectContext">The model information.</param>
        /// <param name="editorContext"><see cref="EditorContext2" /> containing information about the model editor user interface.</param>
        /// <param name="renderContext"><see cref="RenderContext2" /> containing information about the model renderer.</param>
        public SlabsRenderer(IWallProjectContext projectContext, EditorContext2 editorContext, RenderContext2 renderContext) : base
            (projectContext, editorContext, renderContext)
        {
            // The helper draws slab entities into this viewport's render context.
            _plateRenderHelper = new PlateRenderHelper(renderContext);
        }

        /// <inheritdoc />
        public void Unrender()
        {
            // Entities are cleared first and then the cached plate list, so the cache never points
            // at entities that were removed.
            this._plateRenderHelper.ClearRenderEntities();
            this.Editor.RenderedPlates.Clear();
        }

        /// <inheritdoc />
        public void Render()
        {
            // The plates must be rendered before the cache is rebuilt, because the cache is read
            // from the workspace entities.
            this._plateRenderHelper.UpdateRendering();
            this.Editor.RenderedPlates.Clear();
            // Every entity on the slabs layer is cast to Region. Any other entity type on that
            // layer would make this cast throw.
            this.Editor.RenderedPlates.AddRange(((Workspace) this.Editor).Entities.Where(a =>
                string.Equals(a.LayerName, LayerNames.SlabsLayer)).Select(a => (Region) a));
        }

        /// <inheritdoc />
        public void Reset()
        {
            // Updates the slab entities already built, without rebuilding them.
            this._plateRenderHelper.OnRenderRefreshed();
        }
    }
}
