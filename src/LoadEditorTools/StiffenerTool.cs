/*
 * Assigns linear loads to linear objects picked either by a click or by a rubber-band rectangle. A
 * two-state machine drives it. A left press in Idle records the start points. Moving past the drag
 * threshold switches to Dragging, and the overlay then draws the rectangle and keeps its screen
 * bounds. On release, Idle looks up the single object under the cursor, while Dragging collects
 * every object with both ends inside the last drawn rectangle. The loads are created in one
 * undoable action and the stiffener and linear-load renderers are refreshed. Release, Cancel and
 * an editor state change all return the tool to Idle.
 */
namespace LoadEditorTools;

using App.Diagrams;
using WallInfrastructure;
using LinearLoadEditing;
using StiffenerEditing;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using devDept.Geometry;
using EditorContracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using MeldaZa.Products.Wall.Resources;
using MeldaZa.CoreAssets.Localizer;

/// <summary>
/// Tool that picks stiffeners by click or selection rectangle and assigns linear loads to them.
/// </summary>
internal sealed class StiffenerTool : BaseToolWithCustomCursor, IEditorTool, IPlacementTool, ILineLoadTool
{
    #region Fields

    /// <summary>
    /// Creates the loads for the picked objects; its result is returned from AssignLoads.
    /// </summary>
    private readonly ILinearLoadEditor linearLoadEditor;
    /// <summary>
    /// Plane point of the last left press in Idle. Null means no press is pending, which stops
    /// mouse moves from starting a drag.
    /// </summary>
    private Point3D startPlanePoint;
    /// <summary>
    /// Screen corner that anchors the rubber-band rectangle while dragging.
    /// </summary>
    private Point startScreenPoint;
    private Point3D inputPoint;
    /// <summary>
    /// Hover highlight list. UpdateNearbyObjects refills it with at most one object, and every
    /// mouse move clears it.
    /// </summary>
    private readonly List<LinearObjectModel> nearbyObjects = new List<LinearObjectModel>();
    /// <summary>
    /// Updated only by HandleDrawOverlay while Dragging and emptied on each left press. A release
    /// before any overlay draw therefore tests an empty rectangle and finds nothing.
    /// </summary>
    private System.Drawing.RectangleF selectionRectangle;
    private StiffenerToolState state;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="StiffenerTool" /> class.
    /// </summary>
    /// <param name="services">The <see cref="ToolServices" /> instance.</param>
    /// <param name="linearLoadEditor">The <see cref="ILinearLoadEditor" /> instance.</param>
    public StiffenerTool(ToolServices services, ILinearLoadEditor linearLoadEditor)
        : base(services)
    {
        this.linearLoadEditor = linearLoadEditor;
    }

    #endregion

    #region Other Methods

    /// <inheritdoc />
    protected override void UpdateCursor()
    {
        this.SetCustomCursorData(WallResources.Black_Arrow_Add_CursorData);
    }

    /// <inheritdoc />
    public override void Cancel()
    {
        base.Cancel();

        this.ResetState();

        this.inputPoint = null;
    }

    /// <inheritdoc />
    public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseDown(args, screenPosition, planePosition);

        if (!this.ShouldHandleMouseEvent(true))
        {
            return;
        }

        if (this.ConsumeMouseButton(args))
        {
            return;
        }

        if (args.ChangedButton != MouseButton.Left)
        {
            return;
        }

        // Dropping the previous drag's rectangle keeps a new gesture from reusing stale bounds.
        this.selectionRectangle = new RectangleF();

        if (this.state == StiffenerToolState.Dragging)
        {
            this.HideDynamicInput();
        }
        else if (this.state == StiffenerToolState.Idle)
        {
            // Only an Idle press records a start. A press that arrives while Dragging just hides
            // the dynamic input.
            this.startPlanePoint = planePosition;
            this.startScreenPoint = screenPosition;
        }
    }

    /// <inheritdoc />
    public override void OnActivated()
    {
        base.OnActivated();

        this.ShowDynamicInput(Strings.StringSpecifyStiffener, true, true, true);
    }

    /// <inheritdoc />
    public override void OnDeactivated()
    {
        base.OnDeactivated();

        this.inputPoint = null;
        this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
        this.HideDynamicInput();

        this.Cancel();
    }

    /// <inheritdoc />
    public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseUp(args, screenPosition, planePosition);

        if (!this.ShouldHandleMouseEvent(true))
        {
            return;
        }

        if (this.ConsumeMouseButton(args))
        {
            return;
        }

        if (args.ChangedButton != MouseButton.Left)
        {
            return;
        }

        List<LinearObjectModel> selectedLinearObjects = new List<LinearObjectModel>();
        if (this.state == StiffenerToolState.Idle)
        {
            // A click picks the object under the release position, not the press position.
            LinearObjectModel inputLinearObject = this.FindLinearObjectAt(planePosition);
            if (inputLinearObject != null)
            {
                selectedLinearObjects.Add(inputLinearObject);
            }
        }
        else
        {
            // Dragging uses the rectangle from the last overlay draw, which may lag behind the
            // final pointer position.
            selectedLinearObjects.AddRange(this.FindLinearObjectsInRectangle());
        }

        // A click in Idle that hits nothing commits the point. A drag that encloses nothing still
        // runs AssignLoads, with an empty list.
        if (!selectedLinearObjects.Any() &&
            this.state == StiffenerToolState.Idle)
        {
            this.CommitPoint(planePosition, false);
        }
        else
        {
            // Load creation and the rendering refresh run as one undoable action over the
            // collected list.
            this.Services.Editor.RunUndoableAction(() => this.AssignLoads(selectedLinearObjects));
        }

        this.startPlanePoint = null;
        // Every left release ends the gesture, so the next press starts a new click or drag.
        this.ResetState();
    }

    /// <inheritdoc />
    public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseMove(args, screenPosition, planePosition);

        // Cleared before the early return so a move that is not handled leaves no stale hover or
        // point to draw.
        this.inputPoint = null;
        this.nearbyObjects.Clear();

        if (!this.ShouldHandleMouseEvent(false))
        {
            return;
        }

        if (this.state == StiffenerToolState.Idle)
        {
            // A drag begins only once a press has been recorded and the pointer has moved beyond
            // the threshold. The hover highlight is still updated on that move.
            if (this.startPlanePoint != null && ExceedsDragThreshold(this.startPlanePoint, planePosition))
            {
                //Start rubber band selection
                this.state = StiffenerToolState.Dragging;
            }

            this.UpdateNearbyObjects(planePosition);
            this.Viewports.InvalidateDrawing();
        }
        else if (this.state == StiffenerToolState.Dragging && ExceedsDragThreshold(this.startPlanePoint, planePosition))
        {
            this.Viewports.InvalidateDrawing();
        }
    }

    /// <inheritdoc />
    public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
    {
        base.HandleDrawOverlay(data, screenPosition, planePosition);

        if (planePosition == null || !this.ShouldHandleMouseEvent(false))
        {
            return;
        }

        if (this.state == StiffenerToolState.Idle)
        {
            // Snapping here affects only the coordinates shown in the status bar, not the picking
            // on release.
            planePosition = this.SnapPoint(SnapMode.None, planePosition);

            //Show hit position in status bar
            this.Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            this.DrawPoint(this.inputPoint);
            this.DrawNearbyStiffeners();
            if (this.inputPoint != null)
            {
                this.DrawDynamicInputCrosshair(this.inputPoint);
            }
        }
        else if (this.state == StiffenerToolState.Dragging)
        {
            //Show hit position in status bar
            this.Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            //Update rubber band rectangle
            this.selectionRectangle = RectangleSelectionHelper.DrawSelectionRectangle(this.startScreenPoint, screenPosition, this.Editor, ((devDept.Eyeshot.WorkspaceBase)this.Editor).renderContext, this.Renderer);
        }
    }

    /// <inheritdoc />
    public override void HandleKeyUp(KeyEventArgs args)
    {
        base.HandleKeyUp(args);

        // Escape clears the selection only in Idle; during a drag it leaves the selection alone.
        if (args.Key == Key.Escape && this.state == StiffenerToolState.Idle)
        {
            this.Services.MessageBus.ClearSelection();
        }
    }

    /// <inheritdoc />
    public override void HandleChangedState()
    {
        base.HandleChangedState();

        // Any change of editor state aborts a pending press or drag, and everything is redrawn.
        this.startPlanePoint = null;
        this.state = StiffenerToolState.Idle;

        this.Renderer.DrawAll();
    }

    private void DrawNearbyStiffeners()
    {
        if (!this.nearbyObjects.Any())
        {
            return;
        }
        StiffenerGeometryHelper.DrawStiffeners(this.EditorContext, this.nearbyObjects, HighlightMode.Hover, null);
    }

    /// <summary>
    /// Resets the selection state.
    /// </summary>
    private void ResetState()
    {
        this.startPlanePoint = null;
        this.state = StiffenerToolState.Idle;
    }

    /// <summary>
    /// Finds the linear object under the given plane point.
    /// </summary>
    private LinearObjectModel FindLinearObjectAt(Point3D pt)
    {
        // The point is snapped with ExtendedLines and projected to the screen, so the hit test
        // runs in screen pixels.
        pt = this.SnapPoint(SnapMode.ExtendedLines, pt);
        var screenPosition = ((devDept.Eyeshot.Workspace)this.Editor).WorldToScreen(pt);

        // Pick the first linear object whose stiffener geometry contains the screen point
        var linearObj = this.Project.Model.LinearObjects.FirstOrDefault(x => StiffenerGeometryHelper.IsPointInStiffener(this.EditorContext, x, screenPosition));

        return linearObj;
    }

    /// <summary>
    /// Updates the linear objects near the given plane point.
    /// </summary>
    private void UpdateNearbyObjects(Point3D pt)
    {
        this.nearbyObjects.Clear();

        var linearObj = this.FindLinearObjectAt(pt);
        if (linearObj != null)
            this.nearbyObjects.Add(linearObj);
    }

    /// <summary>
    /// Returns the linear objects lying inside the selection rectangle.
    /// </summary>
    private IList<LinearObjectModel> FindLinearObjectsInRectangle()
    {
        // The filter is lazy. ToList evaluates it against the rectangle as it stands when this
        // method is called.
        var linearElements = this.Project.Model.LinearObjects.Where(o => this.IsInSelectionRectangle(o));

        return linearElements.ToList();
    }

    /// <summary>
    /// Refreshes the stiffener and linear load rendering.
    /// </summary>
    private void RefreshRendering()
    {
        using (this.Renderer.BeginRenderScope())
        {
            this.Renderer.StiffenersRenderer.Refresh();

            this.Renderer.LinearLoadsRenderer.Refresh();

            this.Renderer.DrawAll();
        }
    }

    /// <summary>
    /// Converts a model point to its screen position.
    /// </summary>
    private PointF ToScreen(MeldaZa.CoreAssets.Infrastructure.Data.Point point)
    {
        Point3D screenPoint = ((devDept.Eyeshot.Workspace)this.Editor).WorldToScreen(new Point3D(point.X, point.Y));
        return new PointF((float)screenPoint.X, (float)screenPoint.Y);
    }

    /// <summary>
    /// Assigns linear loads to the given linear objects and refreshes the rendering.
    /// </summary>
    private bool AssignLoads(IList<LinearObjectModel> linearAreas)
    {
        // The CreateLoads result is returned unchanged after the rendering is refreshed.
        bool areObjectsCreated = this.linearLoadEditor.CreateLoads(linearAreas);
        this.RefreshRendering();

        return areObjectsCreated;
    }

    /// <summary>
    /// Determines whether both ends of the linear object lie inside the selection rectangle.
    /// </summary>
    private bool IsInSelectionRectangle(LinearObjectModel linearObject)
    {
        // Both endpoints must fall inside. With a rectangle of (0,0) size 100×100, an object from
        // (10,10) to (150,20) on screen is not selected.
        return this.selectionRectangle.Contains(this.ToScreen(linearObject.StartPoint)) && this.selectionRectangle.Contains(this.ToScreen(linearObject.EndPoint));
    }

    #endregion

    /// <summary>
    /// The selection state of the tool.
    /// </summary>
    private enum StiffenerToolState
    {
        Idle = 0,
        Dragging = 1,
    }
}
