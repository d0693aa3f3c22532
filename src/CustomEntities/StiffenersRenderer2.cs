/*
 * Draws stiffeners in one viewport by choosing, on each Render, between assignment lines over
 * diagrams, the full stiffener rendering, or nothing, according to the current display options.
 * All drawing is delegated to a StiffenerRenderHelper built from the editor context's render
 * context. Clear and Unrender both only remove the helper's entities, and Prepare and Refresh pass
 * straight through to it.
 */
using System.Windows;
using App.Diagrams;
using App.Rendering;
using EditorSupport;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Viewports.Rendering;
using PointComparison;

namespace CustomEntities
{
    /// <inheritdoc />
    internal sealed class StiffenersRenderer2 : BaseRenderer, IStiffenersRenderer
    {
        /// <summary>
        ///     The stiffener renderer helper.
        /// </summary>
        private readonly StiffenerRenderHelper _stiffenerRenderHelper;

        /// <summary>
        ///     Initializes a new instance of the <see cref="StiffenersRenderer2" /> class.
        /// </summary>
        /// <param name="projectContext">The model information.</param>
        /// <param name="editorContext"><see cref="EditorContext2" /> containing information about the model editor user interface.</param>
        public StiffenersRenderer2(IWallProjectContext projectContext, EditorContext2 editorContext) : base(
            projectContext, editorContext, null
        )
        {
            // The base receives a null render context, so the helper takes its context from
            // editorContext instead.
            _stiffenerRenderHelper = new StiffenerRenderHelper(editorContext.RenderContext);
        }

        /// <summary>
        ///     Clears the rendered stiffeners.
        /// </summary>
        public void Clear()
        {
            _stiffenerRenderHelper.ClearRenderEntities();
        }

        /// <inheritdoc />
        public void Prepare()
        {
            _stiffenerRenderHelper.PrepareColorsAndMaterials();
        }

        /// <inheritdoc />
        public void Render()
        {
            _stiffenerRenderHelper.PrepareColorsAndMaterials();
            // Clearing first makes every Render start empty, so when neither branch matches, the
            // view shows no stiffeners rather than those from the previous pass.
            _stiffenerRenderHelper.ClearRenderEntities();

            // Example: with ShowDiagrams set but diagrams invalid, this branch is skipped, and the
            // next branch needs ShowDiagrams off, so nothing is drawn.
            if (Options.ShowDiagrams && EditorContext.Diagrams.IsDiagramsValid() &&
                ProjectContext.Model.HasLinearObjectStiffeners())
            {
                _stiffenerRenderHelper.BuildAssignmentLines();
            }
            else if (!IsDeformedContourShown &&
                     Options.ShowStiffeners && !Options.ShowDiagrams && !Options.ShowContours && !Options.Extrude)
            {
                _stiffenerRenderHelper.UpdateRendering();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            _stiffenerRenderHelper.ClearRenderEntities();
        }

        /// <inheritdoc />
        public void Refresh()
        {
            _stiffenerRenderHelper.OnRenderRefreshed();
        }
    }
}
