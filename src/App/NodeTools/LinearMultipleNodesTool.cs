/*
 * Places a straight row of nodes in the wall model between a committed start point and end point.
 * The first commit stores the start; the second, from a mouse release or typed input, interpolates
 * the points and writes them inside an undoable action. Mode, count and spacing come from
 * MultipleNodesParametersChanged on the message bus. InterpolatePoints is shared by the overlay
 * preview and the commit, so both derive the row from the same start, end and parameters. Escape
 * while waiting for a start clears the selection.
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
using Helpers;
using EditorContracts;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Nodes;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using DynamicInputMode = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.DynamicInputMode;

namespace App.NodeTools
{
    /// <summary>
    /// Two-state node tool; state goes back to AwaitingStart after each finished or cancelled row.
    /// </summary>
    internal sealed class LinearMultipleNodesTool : EditorToolBase, IEditorTool, ILinearNodesTool
    {
        private enum LinearToolState
        {
            /// <summary>
            /// AwaitingStart waits for the first point; AwaitingEnd has a start and previews the
            /// row up to the cursor or the typed point.
            /// </summary>
            AwaitingStart,
            AwaitingEnd,
        }

        /// <summary>
        /// Latest typed coordinate; mouse moves, Cancel, deactivation and a finished row all null
        /// it.
        /// </summary>
        private Point3D dynamicInputPoint;
        private Point3D startPoint;

        private int nodesCount;
        private double nodesSpacing;
        private MultipleNodesType addType;

        /// <summary>
        /// Subscribes to parameter changes; until the first event, count and spacing are zero and
        /// clicks are ignored.
        /// </summary>
        public LinearMultipleNodesTool(ToolServices a, IWallLimits b, ILayerVisibility c)
            : base(a)
        {
            state = LinearToolState.AwaitingStart;
            wallLimits = b;
            layerVisibility = c;
            a.MessageBus.MultipleNodesParametersChanged +=
                new System.EventHandler<AddNodesEventArgs>(OnMultipleNodesParametersChanged);
        }

        /// <inheritdoc />
        public override void OnActivated()
        {
            base.OnActivated();
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
        }

        /// <inheritdoc />
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            state = LinearToolState.AwaitingStart;
            startPoint = null;
            dynamicInputPoint = null;
            // Stops dynamic input from tracking the insertion point once the tool is inactive.
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            HideDynamicInput();
            // Redraw
            Editor.Invalidate();
        }

        /// <inheritdoc />
        public override void Cancel()
        {
            // Cancel leaves startPoint set, but the return to AwaitingStart means it is
            // overwritten before it is read again.
            base.Cancel();
            state = LinearToolState.AwaitingStart;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            dynamicInputPoint = null;
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
            Editor.Invalidate();
        }

        /// <inheritdoc />
        public override bool CommitPoint(Point3D inputPoint, bool movePointer = false)
        {
            if (!HandledMouseEvent(true))
            {
                return false;
            }

            // The first commit records the start, then shows the end prompt with the current count
            // or spacing option.
            if (state == LinearToolState.AwaitingStart)
            {
                startPoint = inputPoint;
                state = LinearToolState.AwaitingEnd;
                ShowDynamicInput(Strings.StringSpecifyEndPoint.AppendTrailingSpace() +
                                  "(" + GetOptionAsString() + ")", true, false, true);
                Editor.DynamicInput.HandleEditorMousePositionChanged(inputPoint);
                base.CommitPoint(inputPoint, movePointer);
                return true;
            }

            // Any later commit interpolates from the stored start to this point and writes the
            // nodes.
            return FinalizeTool(inputPoint);
        }


        private bool FinalizeTool(Point3D inputPoint)
        {
            // Without a start point, nothing is done and false is returned.
            if (state != LinearToolState.AwaitingEnd)
            {
                return false;
            }

            var points = InterpolatePoints(startPoint, inputPoint);

            // The number of points actually generated, after the linear cap, is what the
            // layer-visibility check judges.
            if (!layerVisibility.IsLayerVisible(points.Count))
            {
                Cancel();
                return false;
            }

            // A rejected undoable action cancels the row but still returns true, so the input
            // counts as handled.
            if (!Services.Editor.RunUndoableAction(CommitChanges))
            {
                Cancel();
                return true;
            }

            // After success, snapping sees the new nodes and the tool waits for a new start point.
            EditorContext.Snapping.Cache.UpdateFromModelArgs(Project);
            Renderer.DrawAll();

            state = LinearToolState.AwaitingStart;
            dynamicInputPoint = null;
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
            WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);

            return true;

            bool CommitChanges()
            {
                // Notifications are held back for the whole batch and resumed in finally, even if
                // a node creation throws.
                Project.Model.Nodes.SuspendNotifications();

                try
                {
                    foreach (var node in points)
                    {
                        // An existing node at a point is reused, so rows that cross existing nodes
                        // create no duplicates.
                        var existingNode = WallModelHelper.FindNodeAt(Project.Model, node);

                        if (existingNode == null)
                        {
                            existingNode = Project.Model.CreateNode();
                            existingNode.Location = Converter.ConvertI2D(node);
                            ListExtensions.AddRange(Project.Model.Nodes, existingNode);
                        }
                    }
                }
                finally
                {
                    Project.Model.Nodes.ResumeNotifications();
                }

                // The batch succeeds only if the model extents validation passes after the nodes
                // are added.
                return Services.ExtentsValidation.Validate(true, true);
            }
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

            return nodesCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void RecalculateDynamicWindowPosition()
        {
            // Without dynamic input, the viewport is invalidated so that the overlay redraws.
            if (!EditorContext.Settings.DynamicInput.Enabled)
            {
                Viewports.InvalidateActiveViewport();
            }
        }

        protected override bool ConsumeMouseButton(MouseButtonEventArgs a)
        {
            // While an end point is awaited, the button event is marked handled before the base
            // class decides whether to consume it.
            a.Handled = state == LinearToolState.AwaitingEnd;
            return base.ConsumeMouseButton(a);
        }

        private void OnMultipleNodesParametersChanged(object a, AddNodesEventArgs b)
        {
            addType = b.AddType;
            nodesCount = b.NodesCount;
            nodesSpacing = b.NodesSpacing;
            Viewports.ActiveEditor?.Renderer.InvalidateEditor();

            // The prompt only carries the option while an end point is awaited, so it is updated
            // only in that state.
            if (state == LinearToolState.AwaitingEnd)
            {
                Editor.DynamicInput.SetPrompt(Strings.StringSpecifyEndPoint.AppendTrailingSpace() +
                                              "(" + GetOptionAsString() + ")");
            }
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            args.Handled = CommitPoint(args.Point, true);
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Typed input makes dynamic input follow the insertion point; a mouse move turns this
            // off again.
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            dynamicInputPoint = args.Point;
            // Redraw
            Editor.Invalidate();
            RecalculateDynamicWindowPosition();
        }

        public override void HandleMouseDown(System.Windows.Input.MouseButtonEventArgs args,
            System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            if (!ConsumeMouseButton(args) && args.ChangedButton == MouseButton.Left)
            {
                // With an unset count or spacing the click is ignored and no start point is taken.
                if ((addType == MultipleNodesType.NodesCount &&
                     nodesCount <= 0) ||
                    (addType == MultipleNodesType.NodesSpacing && nodesSpacing <= 0))
                {
                    return;
                }

                planePosition = SnapPoint(SnapMode.NodePlacement, planePosition);

                // A press within snap tolerance of the start is ignored, so a zero-length row is
                // never committed.
                if (state == LinearToolState.AwaitingEnd && !IsValidSegment(planePosition))
                {
                    return;
                }

                CommitPoint(planePosition);
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition,
            Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            // Unlike a press, the release is not filtered by ConsumeMouseButton. The release of
            // the click that set the start lands on the start, fails the segment check below and
            // keeps the tool waiting for an end.
            if (HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
            {
                planePosition = SnapPoint(SnapMode.NodePlacement, planePosition);

                if (state == LinearToolState.AwaitingEnd && !IsValidSegment(planePosition))
                {
                    return;
                }

                // In AwaitingStart, FinalizeTool returns false without touching the model.
                FinalizeTool(planePosition);
            }
        }

        public override void HandleMouseMove(System.Windows.Input.MouseEventArgs args,
            System.Drawing.Point screenPosition,
            Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            dynamicInputPoint = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            if (!HandledMouseEvent(false))
            {
                return;
            }

            // The result is discarded here; the overlay redraw snaps the cursor again.
            SnapPoint(SnapMode.NodePlacement, planePosition);
            RecalculateDynamicWindowPosition();
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            args.SnappedPoint = SnapPoint(SnapMode.NodePlacement, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition,
            Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            if (planePosition == null || !HandledMouseEvent(false) || Editor.IsCameraSetSideways())
            {
                return;
            }

            planePosition = SnapOverlayPoint(SnapMode.NodePlacement, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            // Unset parameters drop a pending start without calling Cancel, so the prompt is left
            // unchanged.
            if ((addType == MultipleNodesType.NodesCount &&
                 nodesCount <= 0) ||
                (addType == MultipleNodesType.NodesSpacing && nodesSpacing <= 0))
            {
                state = LinearToolState.AwaitingStart;
                Editor.DynamicInput.ShouldFollowInsertionPoint = false;
                dynamicInputPoint = null;
            }

            if (state == LinearToolState.AwaitingEnd)
            {
                // The preview runs to the typed point when there is one, otherwise to the snapped
                // cursor.
                DrawTwoPointsSegment(startPoint, dynamicInputPoint ?? planePosition);
            }

            if (dynamicInputPoint != null && state == LinearToolState.AwaitingStart)
            {
                // Before a start exists, a typed point is shown as a single marker.
                DrawPoint(dynamicInputPoint);
            }
        }

        /// <inheritdoc />
        public override void HandleKeyDown(KeyEventArgs args)
        {
            base.HandleKeyDown(args);

            // Captured at key-down so that key-up only clears the selection for an Escape pressed
            // while waiting for a start.
            restoreDefaultToolOnEscape = args.Key == Key.Escape && state == LinearToolState.AwaitingStart;
        }

        /// <inheritdoc />
        public override void HandleKeyUp(KeyEventArgs args)
        {
            base.HandleKeyUp(args);

            if (args.Key == Key.Escape && restoreDefaultToolOnEscape)
            {
                // Restore default tool
                Services.MessageBus.ClearSelection();
            }
        }

        /// <inheritdoc />
        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);
            // Only relative-rectangle input is checked: an X or Y component with a magnitude below
            // 1e-7 is rejected as too small.
            if (Editor.DynamicInput.Config.Mode == DynamicInputMode.RelativeRectangle)
            {
                if (args.CoordinateType == DynamicInputCoordinateType.CoordinateX &&
                    args.CoordinateX is > -0.0000001 and < 0.0000001)
                {
                    args.ErrorMessage = Strings.StringDimensionIsTooSmall;
                }

                if (args.CoordinateType == DynamicInputCoordinateType.CoordinateY &&
                    args.CoordinateY is > -0.0000001 and < 0.0000001)
                {
                    args.ErrorMessage = Strings.StringDimensionIsTooSmall;
                }
            }
        }

        private bool IsValidSegment(Point3D a)
        {
            // A segment counts as valid only when the end lies beyond the current snap tolerance
            // from the start.
            return IsBeyondTolerance(startPoint, a, EditorContext.Snapping.GetSnapTolerance());
        }

        private void DrawTwoPointsSegment(Point3D start, Point3D end)
        {
            // The move indicator is drawn in screen coordinates, while the node markers come from
            // the same interpolation that a commit would use.
            var screenStart = Editor.WorldToScreen(start);
            var screenEnd = Editor.WorldToScreen(end);
            ActiveViewport.DrawingHelper.DrawMoveIndicator(screenStart, screenEnd, EditorContext.Settings.ToolHelperColor,
                EditorContext.Settings.MoveIndicatorSize, 2f, 1f);
            var points = InterpolatePoints(start, end);
            CollectionExtensions2.ForEachIndexed(points, DrawPoint);
        }

        private List<Point3D> InterpolatePoints(Point3D start, Point3D end)
        {
            List<Point3D> linearStepPoints = new List<Point3D>();
            // Count mode spreads nodes evenly with both ends included. Example: 5 nodes on a 0 to
            // 8 line give t = 0, 0.25, 0.5, 0.75, 1, so nodes at 0, 2, 4, 6, 8. A count of 1
            // places its single node at the start.
            if (addType == MultipleNodesType.NodesCount)
            {
                var structuralMemberPoints = Enumerable.Range(0, nodesCount).Select(a => nodesCount == 1 ? 0.0 : a * (1.0 / (nodesCount - 1.0)))
                    .Select(a => Mix(start, end, a)).ToList();
                linearStepPoints.AddRange(structuralMemberPoints);
            }
            else
            {
                // Only non-zero-length lines are normalized. A zero-length line keeps a zero
                // direction vector and a quotient of 0, which gives one node at the start.
                var lineDirection = new Vector3D(start, end);
                if (start.DistanceTo(end) > 0)
                {
                    lineDirection.Normalize();
                }

                // The spacing is rounded by the structure dimension formatter before stepping, so
                // nodes sit at the displayed spacing value.
                var distance =
                    Project.Model.Units.Metadata.DimensionStructureFormatter.Round(
                        nodesSpacing
                    );
                var totalDistance = start.DistanceTo(end);
                var endSegments = NtsGeometryHelper.RoundCoordinate(totalDistance / distance);
                // Points are placed at whole multiples of the spacing from the start, and the end
                // is included only when the length divides evenly. Example: length 10 with spacing
                // 3 gives quotient 3 and nodes at 0, 3, 6 and 9. Length 9 gives 0, 3, 6 and 9,
                // ending on the end point.
                var quotient = (int)Math.Floor(endSegments);

                //Always want to add at least the first one
                for (var i = 0; i <= quotient; i++)
                {
                    linearStepPoints.Add(start + lineDirection * distance * i);
                }
            }

            // The linear limit keeps the points nearest the start and drops the rest. The circular
            // tool instead keeps the last point.
            return linearStepPoints.Take(wallLimits.LinearGeneratedNodes).ToList();
        }

        private Point3D Mix(Point3D start, Point3D end, double option)
        {
            // Linear blend of the two points: 0 gives start, 1 gives end, and 0.5 gives the
            // midpoint.
            return (1 - option) * start + option * end;
        }

        private LinearToolState state;
        private readonly IWallLimits wallLimits;
        private readonly ILayerVisibility layerVisibility;
        private bool restoreDefaultToolOnEscape;
    }
}
