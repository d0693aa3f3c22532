using App.Diagrams;
using CustomEntities;
using App.Rendering;
using EditorSupport;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.Rendering;
using PointComparison;

namespace CustomEntities
{
    /// <inheritdoc />
    /// <summary>
    ///     Restraints rendering helper class.
    /// </summary>
    internal sealed class RestraintsRenderer2 : BaseRenderer, IRestraintsRenderer
    {
        /// <summary>
        ///     The restraints rendering helper.
        /// </summary>
        private readonly RestraintsRenderHelper _restraintsRenderHelper;

        /// <inheritdoc />
        /// <summary>
        ///     Initializes a new instance of the <see cref="RestraintsRenderer2" /> class.
        /// </summary>
        /// <param name="projectContext"><see cref="IWallProjectContext" /> containing information about the model being viewed/edited.</param>
        /// <param name="editorContext"><see cref="EditorContext2" /> containing information about the model editor user interface.</param>
        /// <param name="renderContext"><see cref="RenderContext2" /> containing information about the model renderer.</param>
        public RestraintsRenderer2(IWallProjectContext projectContext, EditorContext2 editorContext,
            RenderContext2 renderContext) : base(
            projectContext, editorContext, null
        )
        {
            // The base class gets null as its render context. Only the helper receives
            // renderContext.
            _restraintsRenderHelper = new RestraintsRenderHelper(renderContext);
        }

        /// <inheritdoc />
        public void Render()
        {
            // Asks the helper to rebuild the support (restraint) entities for this viewport.
            _restraintsRenderHelper.UpdateRendering();
        }

        /// <inheritdoc />
        public void Unrender()
        {
            // Clears only the restraint entities that this renderer's helper created.
            _restraintsRenderHelper.ClearRenderEntities();
        }
    }
}
