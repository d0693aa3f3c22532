/*
 * Places a ring of nodes in the wall model: the first committed point becomes the circle's center,
 * and the second commit, from a mouse release or typed input, fixes the radius and creates the
 * nodes. Mode, count and spacing come from MultipleNodesParametersChanged on the message bus and
 * are kept in fields. HandleDrawOverlay recomputes the radius and fills the shared nodes list on
 * every redraw. FinalizeTool later writes that same list into the model inside an undoable action,
 * so what is created is the last preview drawn. Escape while idle clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using CursorTools;
using devDept.Eyeshot;
using devDept.Geometry;
using EditorEvents;
using EditorSupport;
using EditorContracts;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Nodes;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;

namespace App.NodeTools
{
    /// <summary>
    /// Node tool driven by a two-state machine; state is Idle until a center is committed, and it
    /// returns to Idle after each finished or cancelled circle.
    /// </summary>
    internal sealed class CircularMultipleNodesTool : EditorToolBase, IEditorTool, ICircularNodesTool
    {
        /// <summary>
        /// Idle waits for the center point; AwaitingRadius has a center and previews the ring until
        /// the radius is committed.
        /// </summary>
        private enum CircularToolState
        {
            Idle,
            AwaitingRadius,
        }
        /// <summary>
        /// Set when the center is committed and nulled on Cancel and deactivation; it is read only
        /// in AwaitingRadius.
        /// </summary>
        private Point3D centerPoint;
        /// <summary>
        /// Latest typed coordinate from dynamic input; any mouse move nulls it, so the cursor takes
        /// over again.
        /// </summary>
        private Point3D dynamicInputPoint;
        private int nodesCount;

        private double nodesSpacing;

        /// <summary>
        /// Recomputed on every overlay draw from the center to the typed point or the cursor, and
        /// read by CalculateNodesCount.
        /// </summary>
        private double radius;
        /// <summary>
        /// Captured at key-down so that key-up only clears the selection for an Escape pressed
        /// while the tool was idle.
        /// </summary>
        private bool restoreDefaultToolOnEscape;
        private MultipleNodesType addType;

        /// <summary>
        /// Subscribes to parameter changes for the tool's lifetime; until the first event, count
        /// and spacing are zero, which the invalid-parameter checks treat as unset.
        /// </summary>
        public CircularMultipleNodesTool(ToolServices a, IWallLimits b, ILayerVisibility c)
            : base(a)
        {
            state = CircularToolState.Idle;
            nodes = new List<Point3D>();
            wallLimits = b;
            layerVisibility = c;
            a.MessageBus.MultipleNodesParametersChanged +=
                new System.EventHandler<AddNodesEventArgs>(OnMultipleNodesParametersChanged);
        }

        /// <inheritdoc />
        public override void OnActivated()
        {
            base.OnActivated();

            // The center prompt appears on activation only when dynamic input is enabled in the
            // settings.
            if (EditorContext.Settings.DynamicInput.Enabled)
            {
                ShowDynamicInput(Strings.StringSpecifyCenterPoint, true, false, true);
            }
        }

        /// <inheritdoc />
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            centerPoint = null;
            state = CircularToolState.Idle;
            // Cancel shows the center prompt again, so HideDynamicInput must come after it or the
            // prompt would stay visible on an inactive tool.
            Cancel();
            HideDynamicInput();
            // Redraw
            Editor.Invalidate();
        }

        /// <inheritdoc />
        public override void Cancel()
        {
            base.Cancel();
            ShowDynamicInput(Strings.StringSpecifyCenterPoint, true, false, true);
            state = CircularToolState.Idle;
            centerPoint = null;
            // Redraw
            Editor.Invalidate();
        }

        protected override bool ConsumeMouseButton(MouseButtonEventArgs a)
        {
            // While a center is set, the button event is marked handled before the base class
            // decides whether to consume it.
            a.Handled = state == CircularToolState.AwaitingRadius;
            return base.ConsumeMouseButton(a);
        }

        public override void HandleKeyDown(KeyEventArgs args)
        {
            base.HandleKeyDown(args);
            restoreDefaultToolOnEscape = args.Key == Key.Escape && state == CircularToolState.Idle;
        }

        public override void HandleKeyUp(KeyEventArgs args)
        {
            base.HandleKeyUp(args);
            if (args.Key == Key.Escape && restoreDefaultToolOnEscape)
            {
                // Restore default tool
                Services.MessageBus.ClearSelection();
            }
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition,
            Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            // No preview is drawn without a plane position or while the camera looks sideways.
            if (planePosition == null || !HandledMouseEvent(false) || Editor.IsCameraSetSideways())
            {
                return;
            }

            planePosition = SnapOverlayPoint(SnapMode.NodePlacement, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            // An unset count or spacing cancels any pending circle. Because Cancel returns the
            // state to Idle, the AwaitingRadius block below is skipped, and CalculateNodesCount
            // never divides by a zero spacing.
            if ((addType == MultipleNodesType.NodesCount &&
                 nodesCount <= 0) ||
                (addType == MultipleNodesType.NodesSpacing && nodesSpacing <= 0))
            {
                Cancel();
            }

            if (state == CircularToolState.AwaitingRadius)
            {
                // A typed point wins over the cursor. Example: center (0,0) and cursor (3,4) give
                // a radius of 5.
                radius = Math.Abs(centerPoint.DistanceTo(dynamicInputPoint ?? planePosition));

                // The guide circle is drawn with the settings' rendering resolution, independent
                // of how many nodes are placed.
                var series =
                    EyeshotHelper.ConstructRegularPolygon(centerPoint, radius, EditorContext.Settings.NumberOfPointInCircleRendering, 0d, true)
                        .ToArray();
                WallPlatesHelper.RenderPlateOutlines(series, EditorContext, HighlightMode.None,
                    MeldaZa.CoreAssets.AppManager.Wall.StorageModel.ShapeType.Solid);
                // In spacing mode the count follows the current radius, so it grows as the circle
                // is dragged larger.
                var totalNodes = addType == MultipleNodesType.NodesCount
                    ? nodesCount
                    : CalculateNodesCount(nodesSpacing);

                // The first node sits on the ray from the center toward the cursor, even when the
                // radius comes from typed input.
                var startAngle = GeometryHelper.GetAngleRadians(
                    centerPoint.X, centerPoint.Y, planePosition.X, planePosition.Y);

                // Overwrites the shared list that FinalizeTool and NodesCountIsValid read, so
                // commits use the last drawn preview.
                nodes = CreateListOfNodes(totalNodes, startAngle);

                DrawCircleNodesPreview(nodes);

                if (nodes is { Count: > 0 })
                {
                    // With typed input the window is anchored to the second-to-last node, or to
                    // the only node of a one-node list.
                    var referencePoint = dynamicInputPoint != null ? nodes[Math.Max(nodes.Count - 2, 0)] : planePosition;
                    DrawRadius(centerPoint, referencePoint);
                    if (dynamicInputPoint != null)
                    {
                        Editor.DynamicInput.SetWindowPosition(referencePoint);
                    }
                }
            }
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateChange(args);
            // Stores the typed point for the next overlay draw, which the invalidation below
            // triggers.
            dynamicInputPoint = args.Point;
            // Redraw
            Editor.Invalidate();
            RecalculateDynamicWindowPosition();
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            // Typed points snap with the same node-placement mode as mouse input.
            args.SnappedPoint = SnapPoint(SnapMode.NodePlacement, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // A typed coordinate goes through the same CommitPoint path as a click; the result
            // tells dynamic input whether it was used.
            args.Handled = CommitPoint(args.Point, true);
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);
            if (state == CircularToolState.AwaitingRadius && args.FinalPoint != null)
            {
                // FinalPoint is an offset from the center; a zero offset would give a zero radius
                // and is rejected.
                var finalPoint = centerPoint + args.FinalPoint;
                if (finalPoint == centerPoint)
                {
                    args.ErrorMessage = Strings.StringInvalidGeometry;
                }
            }
        }

        public override void HandleMouseMove(System.Windows.Input.MouseEventArgs args,
            System.Drawing.Point screenPosition,
            Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            // Mouse movement drops the typed point, so the overlay follows the cursor again.
            dynamicInputPoint = null;

            if (!HandledMouseEvent(false))
            {
                return;
            }

            SnapPoint(SnapMode.NodePlacement, planePosition);

            RecalculateDynamicWindowPosition();
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition,
            Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            // The release finishes the circle. The release of the click that set the center lands
            // on the center itself, fails the radius check below and leaves the tool waiting for a
            // radius.
            if (HandledMouseEvent(true) && !ConsumeMouseButton(args) && args.ChangedButton == MouseButton.Left)
            {
                planePosition = SnapPoint(SnapMode.NodePlacement, planePosition);

                using (Renderer.BeginRenderScope())
                {
                    Renderer.NodesRenderer.Render();
                    Renderer.RefreshAll();
                }

                // Points within snap tolerance of the center are ignored, not committed.
                if (state == CircularToolState.AwaitingRadius && !CircleRadiusIsValid(planePosition))
                {
                    return;
                }

                // In Idle this reaches FinalizeTool's guard, which cancels and returns false.
                FinalizeTool();
            }
        }

        public override void HandleMouseDown(System.Windows.Input.MouseButtonEventArgs args,
            System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            if (!ConsumeMouseButton(args) && args.ChangedButton == MouseButton.Left)
            {
                // Cancel returns the tool to Idle, so with an unset count or spacing the click
                // below starts over by taking a new center.
                if ((addType == MultipleNodesType.NodesCount &&
                     nodesCount <= 0) ||
                    (addType == MultipleNodesType.NodesSpacing && nodesSpacing <= 0))
                {
                    Cancel();
                }

                planePosition = SnapPoint(SnapMode.NodePlacement, planePosition);

                // A press too close to the center is ignored, which keeps a zero-radius circle
                // from being committed.
                if (state == CircularToolState.AwaitingRadius && !CircleRadiusIsValid(planePosition))
                {
                    return;
                }

                CommitPoint(planePosition);
            }
        }

        /// <inheritdoc />
        public override bool CommitPoint(Point3D inputPoint, bool movePointer = false)
        {
            if (!HandledMouseEvent(true))
            {
                return false;
            }

            // The first commit only records the center and switches the prompt to the radius
            // request; nothing is written to the model yet.
            if (state == CircularToolState.Idle)
            {
                centerPoint = inputPoint;
                state = CircularToolState.AwaitingRadius;
                base.CommitPoint(inputPoint, movePointer);
                SetPrompt();
                Editor.DynamicInput.HandleEditorMousePositionChanged(inputPoint);
                return true;
            }

            // Any later commit tries to build the ring from the nodes list filled by the overlay.
            return FinalizeTool();
        }

        /// <summary>
        /// The prompt is only updated while a radius is awaited, because the idle prompt carries no
        /// count or spacing option.
        /// </summary>
        private void SetPrompt()
        {
            if (state == CircularToolState.AwaitingRadius)
            {
                ShowDynamicInput(Strings.StringSpecifyRadius.AppendTrailingSpace() +
                                  GetOptionForPrompt(), true, false, true);
            }
        }

        /// <summary>
        /// Count is circumference divided by spacing plus two, truncated, and one less when the
        /// quotient is whole. Example: radius 1, spacing 2 gives 6.283/2 + 2 = 5.14, so 5 nodes. A
        /// spacing of 1.5708 gives exactly 4 + 2 = 6, reduced to 5.
        /// </summary>
        private int CalculateNodesCount(double nodesSpacing)
        {
            var circumferenceOfCircle = 2 * Math.PI * radius;
            var rawValue = circumferenceOfCircle / nodesSpacing + 2;
            var final = (int)rawValue;
            // Whole-number detection uses a tolerance of 0.0001, so quotients within that of an
            // integer also take the decrement.
            if (Math.Abs(final - rawValue) < 0.0001)
            {
                final -= 1;
            }

            return final;
        }

        private void DrawCircleNodesPreview(IEnumerable<Point3D> nodes)
        {
            foreach (var node in nodes)
            {
                DrawPoint(node);
            }
        }

        private bool FinalizeTool()
        {
            // Without a center, or when the layer-visibility check rejects the count, the pending
            // circle is cancelled and false is returned.
            if (state != CircularToolState.AwaitingRadius || !NodesCountIsValid())
            {
                Cancel();
                return false;
            }

            // A failed or rejected undoable action still cancels the circle, but true is returned,
            // so the input is reported as handled.
            if (!Services.Editor.RunUndoableAction(CommitChanges))
            {
                Cancel();
                return true;
            }

            // After a successful commit, the snapping cache is rebuilt from the project so new
            // nodes become snap targets, and the tool goes back to Idle for the next circle.
            EditorContext.Snapping.Cache.UpdateFromModelArgs(Project);
            Renderer.DrawAll();
            state = CircularToolState.Idle;
            ShowDynamicInput(Strings.StringSpecifyCenterPoint, true, false, true);
            WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);

            return true;

            // Runs inside the undoable action; its return value decides whether the action is
            // accepted.
            bool CommitChanges()
            {
                // Notifications are held back for the whole batch and resumed in finally, even if
                // a node creation throws.
                Project.Model.Nodes.SuspendNotifications();

                try
                {
                    foreach (var node in nodes)
                    {
                        // A location that already holds a node is skipped, so overlapping rings do
                        // not create duplicate nodes.
                        var nodeModel = WallModelHelper.FindNodeAt(Project.Model, node);
                        if (nodeModel == null)
                        {
                            nodeModel = Project.Model.CreateNode();
                            nodeModel.Location = Converter.ConvertI2D(node);
                            ListExtensions.AddRange(Project.Model.Nodes, nodeModel);
                        }
                    }
                }
                finally
                {
                    Project.Model.Nodes.ResumeNotifications();
                }

                // The batch succeeds only if the model extents validation passes after all nodes
                // are added.
                return Services.ExtentsValidation.Validate(true, true);
            }
        }

        private bool CircleRadiusIsValid(Point3D a)
        {
            // A radius counts as valid only when the point lies beyond the current snap tolerance
            // from the center.
            return IsBeyondTolerance(centerPoint, a, EditorContext.Snapping.GetSnapTolerance());
        }

        private void RecalculateDynamicWindowPosition()
        {
            // Without dynamic input, the viewport is invalidated so that the overlay redraws after
            // the move.
            if (!EditorContext.Settings.DynamicInput.Enabled)
            {
                Viewports.InvalidateActiveViewport();
            }
        }

        /// <summary>
        /// Stores the new parameters, requests a redraw so the preview picks them up, and refreshes
        /// the radius prompt with the new option.
        /// </summary>
        private void OnMultipleNodesParametersChanged(object a, AddNodesEventArgs b)
        {
            addType = b.AddType;
            nodesCount = b.NodesCount;
            nodesSpacing = b.NodesSpacing;
            Viewports.ActiveEditor?.Renderer.InvalidateEditor();

            SetPrompt();
        }

        private string GetOptionForPrompt()
        {
            return "(" + GetOptionAsString() + ")";
        }

        private string GetOptionAsString()
        {
            // Any mode other than count shows the spacing formatted in the model's structure
            // dimension units, followed by the unit symbol.
            if (addType != MultipleNodesType.NodesCount)
            {
                return Project.Model.Units.Metadata.DimensionStructureFormatter.CreateDisplayValue(nodesSpacing).AppendTrailingSpace() +
                       Project.Model.Units.Metadata.DimensionStructureSymbol.Symbol;
            }

            // The count is formatted in the invariant culture.
            return nodesCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private bool NodesCountIsValid()
        {
            // In count mode the requested count is checked; in spacing mode, the number of nodes
            // actually previewed.
            var count = addType == MultipleNodesType.NodesCount ? nodesCount : nodes.Count;
            return layerVisibility.IsLayerVisible(count);
        }

        /// <summary>
        /// Builds totalNodes points evenly around the circle starting at startAngle, then caps them
        /// at the circular limit from IWallLimits.
        /// </summary>
        private List<Point3D> CreateListOfNodes(int totalNodes, double startAngle)
        {
            var launchPayloadRingLayoutPoints =
                EyeshotHelper.ConstructRegularPolygon(centerPoint, radius, totalNodes, startAngle, false);

            var maximumNumberOfNodeElements = wallLimits.CircularGeneratedNodes;

            if (launchPayloadRingLayoutPoints.Count <= maximumNumberOfNodeElements)
            {
                return launchPayloadRingLayoutPoints;
            }

            // Over the limit, the first limit-minus-one points are kept plus the last point.
            // Example: 10 points with a limit of 4 keep points 0, 1, 2 and 9.
            var final = new List<Point3D>();
            final.AddRange(launchPayloadRingLayoutPoints.Take(maximumNumberOfNodeElements - 1));
            final.Add(launchPayloadRingLayoutPoints.Last());
            return final;
        }

        /// <summary>
        /// Preview and commit list; empty from construction until the first preview, then replaced
        /// on each overlay draw.
        /// </summary>
        private List<Point3D> nodes;

        private CircularToolState state;
        private readonly IWallLimits wallLimits;
        private readonly ILayerVisibility layerVisibility;
    }
}
