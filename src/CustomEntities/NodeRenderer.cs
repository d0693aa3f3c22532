using App.Diagrams;
using CustomEntities;
using EditorSupport;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.Rendering;
using PointComparison;

namespace CustomEntities
{
    /// <inheritdoc cref="T:MeldaZa.Products.Wall.Viewports.Rendering.BaseRenderer" />
    internal sealed class NodeRenderer : BaseRenderer, INodesRenderer
    {
        /// <summary>
        ///     The nodes renderer helper.
        /// </summary>
        private readonly NodeRenderHelper _nodeRenderHelper;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NodeRenderer" /> class.
        /// </summary>
        /// <param name="projectContext">The model information.</param>
        /// <param name="editorContext"><see cref="EditorContext2" /> containing information about the model editor user interface.</param>
        /// <param name="renderContext"><see cref="RenderContext2" /> containing information about the model renderer.</param>
        public NodeRenderer(IWallProjectContext projectContext, EditorContext2 editorContext,
            RenderContext2 renderContext) : base(projectContext,
            editorContext, renderContext
        )
        {
            // The helper gets the same render context as the base class, so the nodes it draws and
            // clears belong to that context.
            _nodeRenderHelper = new NodeRenderHelper(renderContext);
        }

        /// <inheritdoc />
        public void Unrender()
        {
            // Clears only the node entities owned by this renderer's helper. The rest of the scene
            // is left as is.
            _nodeRenderHelper.ClearRenderEntities();
        }

        /// <inheritdoc />
        public void Render()
        {
            // The helper rebuilds the node entities from the current model state, so repeated
            // calls refresh the nodes rather than add more.
            _nodeRenderHelper.UpdateRendering();
        }
    }
}
