using System;
using System.Windows.Input;
using CustomEntities;
using devDept.Geometry;
using EditorSupport;
using EditorContracts;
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
internal abstract partial class EditorToolBase : IEditorTool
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
        IsActive = true;
    }

    public virtual void OnDeactivated()
    {
        IsActive = false;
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

    /// <summary>
    /// Gets or sets the last point the tool committed; relative dynamic input starts from it.
    /// </summary>
    protected Point3D LastInputPoint
    {
        get => Editor?.DynamicInput.Config.LastInputPoint;
        set
        {
            if (Editor != null)
            {
                Editor.DynamicInput.Config.LastInputPoint = value;
            }
        }
    }

    /// <summary>
    /// True when the button belongs to view navigation, so the tool leaves it alone.
    /// </summary>
    protected virtual bool ConsumeMouseButton(MouseButtonEventArgs args) => IsPanning(args);

    /// <summary>
    /// True for a right-button event.
    /// </summary>
    protected virtual bool IsMouseRightButton(MouseButtonEventArgs args) => args.ChangedButton == MouseButton.Right;

    /// <summary>
    /// True when a mouse press is not for the tool: not the left button, or over an on-screen
    /// visual object of the editor.
    /// </summary>
    protected virtual bool IsMouseDownSkipped(MouseButtonEventArgs args) =>
        args.ChangedButton != MouseButton.Left || Editor == null || Editor.IsMouseWithinVisualObjects();

    /// <summary>
    /// True for the middle button, which pans the view.
    /// </summary>
    protected static bool IsPanning(MouseButtonEventArgs args) => args.ChangedButton == MouseButton.Middle;

    /// <summary>
    /// True when the tool can act on the event: an editor viewport is active.
    /// </summary>
    protected bool HandledMouseEvent(bool showMessage = true) => EditorContext != null && Editor != null;

    /// <summary>
    /// Shows the dynamic input with a prompt; absolute or relative coordinates are typed.
    /// </summary>
    protected void ShowDynamicInput(string prompt, bool absolute, bool relative, bool enable)
    {
        if (Editor == null)
        {
            return;
        }

        Editor.DynamicInput.SetPrompt(prompt);
        Editor.DynamicInput.Config.Mode = relative && !absolute ? DynamicInputMode.Relative : DynamicInputMode.Regular;
        Editor.DynamicInput.Config.Enabled = enable && EditorContext.Settings.DynamicInput.Enabled;
    }

    /// <summary>
    /// Hides the dynamic input and clears its prompt.
    /// </summary>
    protected void HideDynamicInput()
    {
        if (Editor == null)
        {
            return;
        }

        Editor.DynamicInput.SetPrompt(string.Empty);
        Editor.DynamicInput.Config.Active = false;
        Editor.DynamicInput.Config.Enabled = false;
    }

    /// <summary>
    /// Snaps a point with the given snap modes; the point itself when nothing snaps.
    /// </summary>
    protected Point3D SnapPoint(SnapMode mode, Point3D point)
    {
        if (point == null || Snapping == null)
        {
            return point;
        }

        return Snapping.SnapPoint2D(EditorContext.RenderOptions, mode, point)?.SnappedPoint ?? point;
    }

    /// <summary>
    /// Snaps a point while the overlay is drawn and marks a snapped point.
    /// </summary>
    protected Point3D SnapOverlayPoint(SnapMode mode, Point3D point)
    {
        var snapped = SnapPoint(mode, point);
        if (snapped != null && !ReferenceEquals(snapped, point))
        {
            DrawPoint(snapped);
        }

        return snapped;
    }

    /// <summary>
    /// Draws a small cross at a world point.
    /// </summary>
    protected void DrawPoint(Point3D point)
    {
        if (point == null || Editor == null)
        {
            return;
        }

        const int size = 4;
        var screen = Editor.WorldToScreen(point);
        Editor.renderContext.SetLineSizeExt(1f);
        Editor.renderContext.DrawLine(new Point3D(screen.X - size, screen.Y), new Point3D(screen.X + size, screen.Y));
        Editor.renderContext.DrawLine(new Point3D(screen.X, screen.Y - size), new Point3D(screen.X, screen.Y + size));
    }

    /// <summary>
    /// Draws a helper line between two world points, as the radius of a circle being placed.
    /// </summary>
    protected void DrawRadius(Point3D start, Point3D end)
    {
        if (start == null || end == null || Editor == null)
        {
            return;
        }

        Editor.renderContext.SetColorWireframe(EditorContext.Settings.ToolHelperColor, false);
        Editor.renderContext.SetLineSizeExt(1f);
        Editor.renderContext.DrawLine(Editor.WorldToScreen(start), Editor.WorldToScreen(end));
    }

    /// <summary>
    /// Draws the line of a translation from its base point, labelled with the moved distance.
    /// </summary>
    protected void DrawBaseAndTranslationLine(Point3D basePoint, Point3D point, double distance)
    {
        if (basePoint == null || point == null || Editor == null)
        {
            return;
        }

        DrawRadius(basePoint, point);
        var screen = Editor.WorldToScreen(point);
        var text = Project.Model.Units.Metadata.DimensionStructureFormatter.CreateDisplayValue(distance);
        Editor.DrawTextExt((int)screen.X, (int)screen.Y, text, Editor.BusyMessageFont, EditorContext.Settings.ToolHelperColor,
            System.Drawing.Color.Transparent, System.Drawing.ContentAlignment.BottomLeft);
    }

    /// <summary>
    /// True when two points lie farther apart than the tolerance.
    /// </summary>
    protected static bool IsBeyondTolerance(Point3D first, Point3D second, double tolerance) =>
        first != null && second != null && first.DistanceTo(second) > tolerance;

    /// <summary>
    /// True when two coordinates differ by more than the tolerance.
    /// </summary>
    protected static bool IsBeyondTolerance(double first, double second, double tolerance) =>
        Math.Abs(first - second) > tolerance;

    /// <summary>
    /// Set by tools that apply their own constraint (Ctrl) while active, so ortho is not applied.
    /// </summary>
    protected bool ForceOrthoDisabled { get; set; }
}
