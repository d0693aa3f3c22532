/*
 * Adds wall model nodes in two ways. A single node is placed by clicking or by typing a
 * coordinate. Several nodes are placed by dragging a rectangle over structural grid intersections
 * while the grid is shown. An Idle/Placing state drives the mouse handlers: mouse down records the
 * drag start, mouse move switches to Placing once the drag passes a threshold, the overlay draws
 * either a point preview or the selection rectangle, and mouse up adds one node or fills the
 * rectangle's intersections that have no node yet. Both kinds of addition run inside an undoable
 * action that reports false when extents validation fails. RestoreState then returns the tool to
 * Idle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;

using App.Diagrams;

using CursorTools;

using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;

using devDept.Eyeshot;
using devDept.Geometry;

using EditorSupport;


using EditorContracts;

// ! ReSharper disable ForeachCanBePartlyConvertedToQueryUsingAnotherGetEnumerator

namespace App.NodeTools;



  internal sealed class NodePlacementScope : EditorToolBase, IEditorTool, INodeTool
  {
    #region Private Fields

    /// <summary>
    /// Holds the point typed through dynamic input, which the overlay draws as a preview. It is
    /// cleared on every mouse move, on cancel and on deactivation.
    /// </summary>
    private Point3D startPoint3D;
    /// <summary>
    /// Holds the plane position of the last left mouse down made in Idle. Null means no drag is
    /// pending, and RestoreState clears it.
    /// </summary>
    private Point3D dragStartPoint3D;
    /// <summary>
    /// Holds the screen corner where the selection rectangle starts, recorded at the same mouse
    /// down as dragStartPoint3D.
    /// </summary>
    private Point startPoint2D;
    /// <summary>
    /// Holds the rectangle last drawn while Placing. Mouse up queries grid intersections inside it,
    /// and each left mouse down resets it to default.
    /// </summary>
    private RectangleF selectionRect;
    private enum PlacementState { Idle, Placing }
    private PlacementState state;
    /// <summary>
    /// Asked with the number of nodes about to be created: 1 for a single node, or the intersection
    /// count for a drag. A false answer stops the addition before the model changes.
    /// </summary>
    private readonly ILayerVisibility modelFactory;
    #endregion Private Fields

    #region Construction

    public NodePlacementScope(ToolServices services, ILayerVisibility modelFactory) : base(services) => this.modelFactory = modelFactory;

    #endregion Construction

    #region Override Methods

    public override void OnActivated()
    {
      base.OnActivated();
      // The insertion point prompt is shown only when dynamic input is enabled in the editor
      // settings.
      if (EditorContext.Settings.DynamicInput.Enabled)
        ShowDynamicInput(Strings.StringSpecifyInsertionPoint, true, false, true);
    }
    public override void OnDeactivated()
    {
      base.OnDeactivated();
      // The typed preview point is dropped and following is turned off before hiding, so the
      // closing invalidate draws no leftover preview.
      startPoint3D = null;
      Editor.DynamicInput.ShouldFollowInsertionPoint = false;
      HideDynamicInput();
      Cancel();
      Editor.Invalidate();
    }
    public override void Cancel()
    {
      // After the base cancel, the tool returns to Idle with no drag pending, and the typed
      // preview point is cleared.
      base.Cancel();
      RestoreState();
      startPoint3D = null;
    }

    public override void HandleKeyUp(KeyEventArgs args)
    {
      base.HandleKeyUp(args);
      // Escape clears the selection through the message bus after the base handler has run.
      if (args.Key == Key.Escape)
        Services.MessageBus.ClearSelection();
    }
    public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseMove(args, screenPosition, planePosition);
      // Any mouse movement discards the typed preview point, so the overlay stops showing it until
      // dynamic input changes again.
      startPoint3D = null;
      Editor.DynamicInput.ShouldFollowInsertionPoint = false;
      if (!HandledMouseEvent(false))
        return;
      // The dynamic input window is hidden during a rectangle drag and shown again in Idle when it
      // is enabled but not active.
      if (state == PlacementState.Placing)
        HideDynamicInput();
      if (EditorContext.Settings.DynamicInput.Enabled && Editor.DynamicInput.Config.Enabled && !Editor.DynamicInput.Config.Active && state == PlacementState.Idle)
        ShowDynamicInput(Strings.StringSpecifyInsertionPoint, true, false, true);
      // Idle switches to Placing only while the grid is visible and a drag start exists. With the
      // grid hidden, a drag stays Idle and mouse up adds a single node.
      if(IsStructuralGridVisible && state == PlacementState.Idle && dragStartPoint3D != null && ExceedsDragThreshold(dragStartPoint3D, planePosition))
        state = PlacementState.Placing;
      Viewports.HandleBreak();
    }
    public override void HandleDrawOverlay(Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
    {
      base.HandleDrawOverlay(data, screenPosition, planePosition);
      // The overlay point is snapped before it is used for the status bar coordinates, so the
      // displayed coordinates match the snapped position.
      if (planePosition is not null && HandledMouseEvent(false))
      {
        planePosition = SnapOverlayPoint(SnapMode.NodePlacement, planePosition);
        Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
        if (state == PlacementState.Idle)
        {
          this.DrawNodesPreview(startPoint3D);
          if (startPoint3D != null)
            DrawPoint(startPoint3D);
        }
        else if (state == PlacementState.Placing)
        {
          // The returned rectangle is stored so that mouse up can collect the grid intersections
          // inside it.
          selectionRect = RectangleSelectionHelper.DrawSelectionRectangle(startPoint2D, screenPosition, Editor, Editor.renderContext, Renderer);
        }
      }
    }

    public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseDown(args, screenPosition, planePosition);
      // Only unpanned left-button presses count. The drag start is recorded only in Idle, so a
      // press during Placing keeps the original corner.
      if (HandledMouseEvent(true) && !IsPanning(args) && args.ChangedButton == MouseButton.Left)
      {
        selectionRect = default;
        if (state == PlacementState.Idle)
        {
          dragStartPoint3D = planePosition;
          startPoint2D = screenPosition;
        }
      }
    }

    public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseUp(args, screenPosition, planePosition);
      // The same filter as mouse down applies: only an unpanned left-button release is handled.
      if (HandledMouseEvent(true) && !IsPanning(args) && args.ChangedButton == MouseButton.Left)
      {
        planePosition = SnapPoint(SnapMode.NodePlacement, planePosition);
        if (state == PlacementState.Idle)
        {
          planePosition = SnapPoint(SnapMode.NodePlacement, planePosition);
          TryAddNodeAt(planePosition, false);
        }
        else if (state == PlacementState.Placing && ExceedsDragThreshold(dragStartPoint3D, planePosition))
        {
          IList<Point3D> structuralNodesCoordinates = EditorContext.Snapping.GetGridPointsInRect(SnapMode.StructuralGridIntersections, selectionRect);
          if (structuralNodesCoordinates.Any() && modelFactory.IsLayerVisible(structuralNodesCoordinates.Count))
          {
            // Ids are handed out from this counter and incremented only for newly created nodes.
            // For example, if the next id is 12 and one of three intersections already has a node,
            // the new nodes get 12 and 13.
            int nodeIdCounter = Project.Model.GetNextNodeId();
            if (!Services.Editor.RunUndoableAction(() =>
            {
              bool changed = false;
              foreach (var nodeCoordinates in structuralNodesCoordinates)
              {
                // An intersection that snaps to an existing node is skipped, so dragging over
                // placed nodes never duplicates them.
                var node = EditorContext.Snapping.SnapToNodeModel(nodeCoordinates);
                if (node == null) //if node doesn't exist already:
                {
                  var location = new MeldaZa.CoreAssets.Infrastructure.Data.Point(nodeCoordinates.X, nodeCoordinates.Y);
                  node = Project.Model.CreateNode();
                  node.Id = nodeIdCounter++;
                  node.Location = location;
                  node.UndoEnabled = true;
                  Project.Model.Nodes.Add(node);
                  changed = true;
                }
              }
              // Validation runs once after all the additions, and a failure makes the action
              // report false.
              if (!Services.ExtentsValidation.Validate(false))
                return false;
              // When every intersection already had a node, the action reports false and takes the
              // early return.
              return changed;
            })) {
                // A false result restores Idle and returns directly, skipping both Render and the
                // final Cancel.
                RestoreState();
                return;
            }
              Render();
          }
        }
        // Every other handled left release ends in Idle with the typed preview point cleared.
        Cancel();
      }
    }
    #region IModelEditorViewport
    public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
    {
      // The typed coordinate gets the same node placement snap as a mouse click before the base
      // class handles it.
      args.SnappedPoint = SnapPoint(SnapMode.NodePlacement, args.InputPoint);
      base.HandleDynamicInputCoordinateSnapRequested(args);
    }
    public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
    {
      base.HandleDynamicInputCoordinateCommited(args);
      // The event counts as handled whenever TryAddNodeAt returns true.
      args.Handled = TryAddNodeAt(args.Point, true);
    }
    public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
    {
      Editor.DynamicInput.ShouldFollowInsertionPoint = true;
      base.HandleDynamicInputCoordinateChange(args);
      // The typed point becomes the preview that the Idle overlay draws, and the invalidate that
      // follows repaints it.
      startPoint3D = args.Point;
      Editor.Invalidate();
    }
    #endregion IModelEditorViewport

    #endregion Override Methods

    #region Pulblic Methods
    public bool TryAddNodeAt(Point3D p, bool fromDynamicInput = false)
    {
      // Snapping to nodes is used only to find an existing node. The new node's location takes X
      // and Y from the unsnapped p.
      var snappedPoint = EditorContext.Snapping.SnapToNodes(p);
      var existingNode = WallModelHelper.FindNodeAt(Project.Model, snappedPoint);
      if (existingNode == null && modelFactory.IsLayerVisible(1)) //if no node exists on this loction
      {
        var location = new MeldaZa.CoreAssets.Infrastructure.Data.Point(p.X, p.Y);
        // The node is created outside the undoable action but added to the model inside it, so
        // undo covers only the addition.
        var node = Project.Model.CreateNode();
        node.Location = location;
        node.UndoEnabled = true;
        if (!Services.Editor.RunUndoableAction(() =>
        {
          Project.Model.Nodes.Add(node);
          return Services.ExtentsValidation.Validate(false);
        }))
        {
          // This path also returns true, after RestoreState, when the undoable action reports
          // false. Only an existing node or a refused layer check yields false.
          RestoreState();
          return true;
        }
        // Refreshing the snapping cache lets later clicks snap to the new node, and the geometry
        // state is reset after the redraw.
        EditorContext.Snapping.Cache.UpdateFromModelArgs(Project);
        Renderer.DrawAll();
        WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);
        return true;
      }
      return false;
    }
    #endregion Pulblic Methods

    #region Private Methods

    /// <summary>
    /// Redraws nodes and refreshes everything inside one render scope. It then returns to Idle and
    /// updates the snapping cache and geometry state so they include the nodes just added.
    /// </summary>
    private void Render()
    {
      using (Renderer.BeginRenderScope())
      {
        Renderer.NodesRenderer.Render();
        Renderer.RefreshAll();
      }
      RestoreState();
      EditorContext.Snapping.Cache.UpdateFromModelArgs(Project);
      WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);
    }
    private void RestoreState()
    {
      dragStartPoint3D = null;
      state = PlacementState.Idle;
    }

    /// <summary>
    /// True while the structural grid lines are shown, so their intersections can be picked.
    /// </summary>
    private bool IsStructuralGridVisible => EditorContext.RenderOptions.ShowGrid;

    /// <summary>
    /// Keeps the dynamic input window at a typed point; nothing happens without one.
    /// </summary>
    private void DrawNodesPreview(Point3D point) => DrawDynamicInputCrosshair(point);
    #endregion Private Methods
  }
