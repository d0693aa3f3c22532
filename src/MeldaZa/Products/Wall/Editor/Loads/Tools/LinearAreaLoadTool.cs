/*
 * Applies linear area loads to plate shapes picked by a click or a rubber-band rectangle. Every
 * mouse and overlay handler returns early unless the selected load case has a non-blank name. A
 * left press in Idle records the start points, and moving past the drag threshold switches to
 * Dragging. The overlay then draws the rectangle and stores its screen bounds. On release, Idle
 * resolves the single solid plate at the press point, while Dragging takes every shape whose
 * bounding box corners lie in the rectangle. The loads are applied through the context in one
 * undoable action, followed by a re-render.
 */
namespace MeldaZa.Products.Wall.Editor.Loads.Tools;

using global::App.Diagrams;
using devDept.Geometry;
using EditorContracts;
using LinearAreaLoads;
using LoadEditorTools;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Localizer;
using Gui.Wall.Selection;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;

/// <summary>
/// Tool that picks plates by click or selection rectangle and assigns linear area loads to them.
/// </summary>
internal sealed class LinearAreaLoadTool : BaseToolWithCustomCursor, IEditorTool, ILinearAreaLoadTool, IPlacementTool
{
    #region Fields

    /// <summary>
    /// Target of ApplyLoadsToSelection in AssignLoads. It is supplied as an IAreaLoadEditor in the
    /// constructor.
    /// </summary>
    private readonly IValidatable linearAreaLoadContext;
    private readonly SelectStateInvalidator contextsSelectStateInvalidator;
    private Point3D startPlanePoint;
    private Point startScreenPoint;
    private RectangleF selectionRectangle;
    private LinearAreaLoadState state;
    private readonly ILinearAreaLoadPanel panel;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LinearAreaLoadTool" /> class.
    /// </summary>
    /// <param name="services">The <see cref="ToolServices" /> instance.</param>
    /// <param name="panel">The <see cref="ILinearAreaLoadPanel" /> instance.</param>
    /// <param name="linearAreaLoadContext">The <see cref="IAreaLoadEditor" /> instance.</param>
    /// <param name="contextsSelectStateInvalidator">The <see cref="SelectStateInvalidator" /> instance.</param>
    public LinearAreaLoadTool(ToolServices services, ILinearAreaLoadPanel panel, IAreaLoadEditor linearAreaLoadContext, SelectStateInvalidator contextsSelectStateInvalidator)
        : base(services)
    {
        // All three dependencies are required; a null argument throws ArgumentNullException during
        // construction.
        this.linearAreaLoadContext = linearAreaLoadContext ?? throw new ArgumentNullException(nameof(linearAreaLoadContext));
        this.contextsSelectStateInvalidator = contextsSelectStateInvalidator ?? throw new ArgumentNullException(nameof(contextsSelectStateInvalidator));
        this.panel = panel ?? throw new System.ArgumentNullException(nameof(panel));
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the floating panel.
    /// </summary>
    public ILinearAreaLoadPanel Panel
    {
        get { return this.panel; }
    }

    #endregion

    #region Other Methods

    /// <inheritdoc />
    public override void OnActivated()
    {
        base.OnActivated();

        this.SetCommandStatus(Strings.StringSpecifyPlate, true, true, false);
    }

    /// <inheritdoc />
    public override void Cancel()
    {
        base.Cancel();
        this.ResetState();
    }

    /// <inheritdoc />
    public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseDown(args, screenPosition, planePosition);

        // Without a named load case the press is ignored, so no start point is recorded and no
        // drag can begin.
        if (!this.HasSelectedLoadCase())
        {
            return;
        }

        if (!this.ShouldHandleMouseEvent(true))
        {
            return;
        }

        if (IsMouseEventHandled(args))
        {
            return;
        }

        if (args.ChangedButton != MouseButton.Left)
        {
            return;
        }

        // Emptying the rectangle stops a new gesture from reusing the bounds of an earlier drag.
        this.selectionRectangle = new RectangleF();
        if (this.state == LinearAreaLoadState.Dragging)
        {
            // A press that arrives while Dragging only resets the cursor; the start points are
            // recorded only from Idle.
            this.ResetCustomCursor();
        }
        else if (this.state == LinearAreaLoadState.Idle)
        {
            this.startPlanePoint = planePosition;
            this.startScreenPoint = screenPosition;
        }
    }

    /// <inheritdoc />
    public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseUp(args, screenPosition, planePosition);

        if (!this.HasSelectedLoadCase())
        {
            return;
        }

        if (!this.ShouldHandleMouseEvent(true))
        {
            return;
        }

        if (IsMouseEventHandled(args))
        {
            return;
        }

        if (args.ChangedButton != MouseButton.Left)
        {
            return;
        }

        List<ShapeModel> selectedShapes = new List<ShapeModel>();
        List<ShapeModel> allShapes = this.Project.Model.Shapes;

        if (this.state == LinearAreaLoadState.Idle)
        {
            // A click is resolved at the press point, not the release point. A null start point
            // makes FindShapeAt return null.
            ShapeModel foundShape = this.FindShapeAt(allShapes, this.startPlanePoint);
            if (foundShape != null)
            {
                selectedShapes.Add(foundShape);
            }
        }

        // Rectangle results are used only if the release lies beyond the threshold. A drag
        // released back near its start selects nothing.
        if (this.state == LinearAreaLoadState.Dragging &&
            ExceedsDragThreshold(this.startPlanePoint, planePosition))
        {
            //update the selection with the remaining shapes found within the selection rectangle
            List<ShapeModel> foundShapes = this.FindShapesInRectangle(allShapes, this.selectionRectangle);

            selectedShapes.AddRange(foundShapes);
        }

        // AssignLoads returns at once for an empty list, so a miss adds no undo entry.
        this.AssignLoads(selectedShapes);

        this.ResetState();
    }

    /// <inheritdoc />
    public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseMove(args, screenPosition, planePosition);

        if (!this.HasSelectedLoadCase())
        {
            return;
        }

        if (!this.ShouldHandleMouseEvent(false))
        {
            return;
        }

        if (this.state == LinearAreaLoadState.Idle)
        {
            if (this.startPlanePoint != null && ExceedsDragThreshold(this.startPlanePoint, planePosition))
            {
                //Start rubber band selection
                this.state = LinearAreaLoadState.Dragging;
            }

            // In Idle every handled move invalidates the drawing, even when no drag starts.
            this.Viewports.InvalidateDrawing();
        }
        else if (this.state == LinearAreaLoadState.Dragging &&
            ExceedsDragThreshold(this.startPlanePoint, planePosition))
        {
            this.Viewports.InvalidateDrawing();
        }
    }

    /// <inheritdoc />
    public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
    {
        base.HandleDrawOverlay(data, screenPosition, planePosition);

        if (!this.HasSelectedLoadCase())
        {
            return;
        }

        if (!this.ShouldHandleMouseEvent(false))
        {
            return;
        }

        // The ortho-locked point is used only for the status bar coordinates.
        planePosition = this.ApplyOrthoLock(SnapMode.Default, planePosition);

        //Show hit position in status bar
        this.Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
        if (this.state == LinearAreaLoadState.Dragging)
        {
            //Update rubber band rectangle
            this.selectionRectangle = RectangleSelectionHelper.DrawSelectionRectangle(this.startScreenPoint, screenPosition, this.Editor, ((devDept.Eyeshot.WorkspaceBase)this.Editor).renderContext, this.Renderer);
        }
    }

    /// <inheritdoc />
    public override void HandleKeyDown(KeyEventArgs args)
    {
        base.HandleKeyDown(args);

        // Escape clears the selection only in Idle, and it is handled on key down.
        if (args.Key == Key.Escape && this.state == LinearAreaLoadState.Idle)
        {
            this.Services.MessageBus.ClearSelection();
        }
    }

    /// <inheritdoc />
    protected override void UpdateCursor()
    {
        this.SetCustomCursorData(WallResources.Black_Arrow_Add_CursorData);
    }

    /// <inheritdoc />
    public override void OnDeactivated()
    {
        base.OnDeactivated();

        this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
        this.ResetCustomCursor();

        this.Cancel();
    }

    private void ResetState()
    {
        this.startPlanePoint = null;
        this.state = LinearAreaLoadState.Idle;
    }

    private bool HasSelectedLoadCase()
    {
        string selectedLoadCaseName = this.Services.LoadsContext.SelectedLoadCase?.Case;
        // A null, empty or whitespace-only case name counts as no selected load case and disables
        // the tool's input.
        return !string.IsNullOrWhiteSpace(selectedLoadCaseName);
    }

    private ShapeModel FindShapeAt(List<ShapeModel> shapeModels, Point3D point3D)
    {
        if (point3D == null)
        {
            return null;
        }

        var point2D = new MeldaZa.CoreAssets.Infrastructure.Data.Point(point3D.X, point3D.Y);

        // A point inside an opening selects nothing
        // Otherwise, of the plates containing the point, choose the one with the highest Shape.Order
        if (shapeModels.Any(shapeModel => shapeModel.Assignments.PlateType == ShapeType.Opening && shapeModel.ContainsPoint(point2D)))
        {
            return null;
        }

        ShapeModel firstOrDefault = shapeModels.Where(shapeModel => shapeModel.Assignments.PlateType == ShapeType.Solid && shapeModel.ContainsPoint(point2D)).OrderByDescending(shape => shape.Assignments.Order).FirstOrDefault();
        return firstOrDefault;
    }

    private List<ShapeModel> FindShapesInRectangle(List<ShapeModel> shapeModels, RectangleF rectangleF)
    {
        // Each shape's axis-aligned bounding box corners are projected to the screen and truncated
        // to whole pixels before the containment test.
        var shapesInSelectionRectangle = shapeModels.Where(
            shapeModel =>
            {
                BoundingBoxData bounds = this.GetBounds(shapeModel);
                Point3D topLeft = ((devDept.Eyeshot.Workspace)this.Editor).WorldToScreen(Converter.ConvertD3D(bounds.TopLeft, 0));
                Point3D bottomRight = ((devDept.Eyeshot.Workspace)this.Editor).WorldToScreen(Converter.ConvertD3D(bounds.BottomRight, 0));
                var topLeftPt = new Point((int)topLeft.X, (int)topLeft.Y);
                var bottomRightPt = new Point((int)bottomRight.X, (int)bottomRight.Y);

                // A shape counts only if its whole box fits, so a box that extends past the
                // rectangle excludes the shape.
                return rectangleF.Contains(topLeftPt) && rectangleF.Contains(bottomRightPt);
            });

        return shapesInSelectionRectangle.ToList();
    }

    private BoundingBoxData GetBounds(ShapeModel shapeModel)
    {
        List<MeldaZa.CoreAssets.Infrastructure.Data.Point> pointListFromShape = shapeModel.GetPoints();

        // The box spans all points returned by GetPoints for the shape.
        BoundingBoxData bounds = new BoundingBoxData(pointListFromShape);
        return bounds;
    }

    private void AssignLoads(List<ShapeModel> selectedShapeModels)
    {
        if (!selectedShapeModels.Any())
        {
            return;
        }

        // Loads are applied to all collected shapes as one undo step, and the redraw follows
        // outside that action.
        this.Services.Editor.RunUndoableAction(() => this.linearAreaLoadContext.ApplyLoadsToSelection(selectedShapeModels));
        this.RefreshRendering();
    }

    private void RefreshRendering()
    {
        // Re-renders the linear area loads and draws everything within a single render scope.
        using (this.Services.Renderer.BeginRenderScope())
        {
            this.Renderer.LinearAreaLoadsRenderer.Render();

            this.Renderer.DrawAll();
        }
    }

    #endregion

    /// <summary>
    /// The selection state of the tool.
    /// </summary>
    private enum LinearAreaLoadState
    {
        Idle = 0,
        Dragging,
    }
}
