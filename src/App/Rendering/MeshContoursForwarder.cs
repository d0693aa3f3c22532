using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards mesh contour rendering to all editor viewports.
    /// </summary>
    internal sealed class MeshContoursForwarder : IDisposable, ContoursRendererBase
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     The 3D mesh.
        /// </summary>
        private readonly CustomMeshEntity _mesh3D;

        /// <summary>
        ///     The 2D mesh.
        /// </summary>
        private readonly CustomMeshEntity _mesh2D;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MeshContoursForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public MeshContoursForwarder(ViewportsManager viewports)
        {
            // The 2D and 3D mesh fields are never assigned in this class.
            this._viewports = viewports;
        }

        /// <summary>
        ///     Gets the 3D mesh.
        /// </summary>
        public CustomMeshEntity Mesh3D => _mesh3D;

        /// <summary>
        ///     Gets the 2D mesh.
        /// </summary>
        public CustomMeshEntity Mesh2D => _mesh2D;

        /// <inheritdoc />
        public void Render()
        {
            // Forwards rendering to each viewport's contours renderer.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.ContoursRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Clear()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Clears the contours in every open editor viewport.
                viewport.Renderer.ContoursRenderer.Clear();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
