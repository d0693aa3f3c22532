using System;
using System.Windows.Input;
using CustomEntities;
using devDept.Geometry;
using EditorSupport;
using jo;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Viewports.API;
using PointComparison;
using ViewportState;
using static devDept.Eyeshot.Workspace;
using Point = System.Drawing.Point;

namespace App.Diagrams;

/// <summary>
/// Base of the model editor's tools: holds the tool services and gives every editor event an
/// overridable handler that does nothing by default.
/// </summary>
internal abstract class EditorToolBase : IEditorTool
{
    protected EditorToolBase(ToolServices services)
    {
        Services = services ?? throw new ArgumentNullException(nameof(services));
    }

    /// <summary>
    /// Gets the services the tool works with.
    /// </summary>
    public ToolServices Services { get; }

    /// <summary>
    /// Gets the viewports of the main window.
    /// </summary>
    protected ViewportManager Viewports => Services.Viewports;

    /// <summary>
    /// Gets the active viewport.
    /// </summary>
    protected IModelEditorViewport ActiveViewport => Services.Viewports.ActiveEditor;

    /// <summary>
    /// Gets the editing context of the active model viewport, or null when none is active.
    /// </summary>
    protected EditorContext2 EditorContext => Services.Viewports.ActiveEditor?.EditorContext;

    /// <summary>
    /// Gets the editor control of the active model viewport, or null when none is active.
    /// </summary>
    protected WallEditor Editor => EditorContext?.Editor;

    /// <summary>
    /// Gets the selection of the active model viewport.
    /// </summary>
    protected SelectionManager Selection => EditorContext?.Selection;

    /// <summary>
    /// Gets the snapping of the active model viewport.
    /// </summary>
    protected WallSnappingProvider Snapping => EditorContext?.Snapping;

    /// <summary>
    /// Gets the render context of the active model viewport.
    /// </summary>
    protected RenderContext2 RenderContext => EditorContext?.RenderContext;

    /// <summary>
    /// Gets the renderers of the viewports.
    /// </summary>
    protected IRenderTarget Renderer => Services.Renderer;

    /// <summary>
    /// Gets the edited project.
    /// </summary>
    protected IWallProjectContext Project => Services.ProjectContext;

    public virtual void OnActivated()
    {
    }

    public virtual void OnDeactivated()
    {
    }

    public virtual void HandleChangedState()
    {
    }

    public virtual void Cancel()
    {
    }

    public virtual void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
    }

    public virtual void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
    }

    public virtual void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
    {
    }

    public virtual void HandleDrawOverlay(DrawSceneParams data, Point screenPosition, Point3D planePosition)
    {
    }

    public virtual void HandleKeyDown(KeyEventArgs args)
    {
    }

    public virtual void HandleKeyUp(KeyEventArgs args)
    {
    }

    public virtual void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
    {
    }

    public virtual void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
    {
    }

    public virtual void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
    {
    }

    public virtual void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
    {
    }
}
