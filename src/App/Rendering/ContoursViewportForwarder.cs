using System;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards contour rendering to all editor viewports.
    /// </summary>
    /// <inheritdoc cref="T:System.IDisposable" />
    internal sealed class ContoursViewportForwarder : IDisposable, CombinedDisplacementContoursRendererBase
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     The mesh.
        /// </summary>
        private readonly CustomMeshEntity _mesh;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ContoursViewportForwarder" /> class.
        /// </summary>
        /// <param name="viewports">
        ///     <see cref="ViewportsManager" /> object containing geometric
        ///     model viewports.
        /// </param>
        public ContoursViewportForwarder(ViewportsManager viewports)
        {
            // The mesh field is never assigned here, so Mesh returns null unless it is set
            // somewhere else.
            _viewports = viewports;
        }

        /// <summary>
        ///     Gets the mesh.
        /// </summary>
        public CustomMeshEntity Mesh => _mesh;

        /// <inheritdoc />
        /// <summary>
        ///     Clears the contours in all viewports.
        /// </summary>
        public void Unrender()
        {
            // Same effect as Clear. Both clear the contours in every viewport.
            foreach (IModelEditorViewport viewport in _viewports.EditorViewports)
            {
                viewport.Renderer.ContoursRenderer.Clear();
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///     Renders the contours in all viewports.
        /// </summary>
        public void RenderContours()
        {
            // Each viewport's contours renderer draws its own contours. This class holds no
            // contour data.
            foreach (IModelEditorViewport viewport in _viewports.EditorViewports)
            {
                viewport.Renderer.ContoursRenderer.Render();
            }
        }

        /// <summary>
        ///     Clears the contours in all viewports.
        /// </summary>
        public void ClearContours()
        {
            // The same loop as Unrender. It is kept so both interface names can be called.
            foreach (IModelEditorViewport viewport in _viewports.EditorViewports)
            {
                viewport.Renderer.ContoursRenderer.Clear();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
