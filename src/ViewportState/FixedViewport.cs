/*
 * Viewport contract joining the editor viewport with a settable template engine and runtime view
 * model. It also gives get-only access to rendering geometry, the project, snapping intersections,
 * the undo manager and a drawing helper.
 */
namespace ViewportState
{
    using EditorSupport;

    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
    using MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates;
    using MeldaZa.Products.Wall.Viewports.API;

    internal interface FixedViewport : IViewport, EditorViewport2
    {
        /// <summary>
        /// Engine and RuntimeViewModel are the only members settable through this contract; the
        /// other five are get-only.
        /// </summary>
        MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.TemplateEngine Engine
        {
            get;
            set;
        }

        TemplateRuntimeViewModel RuntimeViewModel
        {
            get;
            set;
        }

        IGeometryHolder RenderingContext
        {
            get;
        }

        IWallProjectContext Project
        {
            get;
        }

        IIntersectionCollections SnappingCache
        {
            get;
        }

        IUndoManager UndoManager
        {
            get;
        }

        DrawingHelper DrawingHelper
        {
            get;
        }

        /// <summary>
        /// Repaints without taking any arguments.
        /// </summary>
        void Repaint();

        /// <summary>
        /// Zooms the view to show the whole model.
        /// </summary>
        void FitAll();
    }
}
