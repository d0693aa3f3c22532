/*
 * Declares the editing state that a model viewport exposes: editor, selection, snapping and its
 * cache, undo manager, render options, contour and diagram sets, and the render context. Only
 * RenderOptions and IsGeneratingScreenshot can be set through this interface; every other member
 * is get-only.
 */
using System.Collections.Generic;
using EditorSupport;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Services;
using PointComparison;

namespace App.Diagrams
{
    /// <summary>
    /// The editing state of one model viewport: its editor, selection, snapping, render options and
    /// results selections (implemented by MeldaZa.Products.Wall.Editor.Core.EditorContext).
    /// </summary>
    internal interface EditorContext2
    {
        IIntersectionCollections SnappingCache { get; }

        IGeometryHolder ModelContext { get; }

        IWallProjectContext ProjectContext { get; }

        IUndoManager UndoManager { get; }

        WallSnappingProvider Snapping { get; }

        WallEditor Editor { get; }

        /// <summary>
        /// Being a dictionary, GridSegments holds at most one segment for each grid line model.
        /// </summary>
        IDictionary<GridLineModel, GridLineSegment> GridSegments { get; }

        /// <summary>
        /// AuxiliaryGrid checks ShowDiagrams and ShowContours on each render, so changing these
        /// options decides whether that grid draws on the next frame.
        /// </summary>
        WallRenderOptions RenderOptions { get; set; }

        ViewportSettings ViewportOptions { get; }

        ISettingsManager Settings { get; }

        SelectionManager Selection { get; }

        IContourSet Contours { get; }

        IDiagramSet Diagrams { get; }

        bool IsGeneratingScreenshot { get; set; }

        RenderContext2 RenderContext { get; }
    }
}
