/*
 * Measures the straight-line distance between two picked points and shows the result in the
 * application title. The only state is startPoint: while it is null the tool waits for a first
 * point, and once it is set it waits for a second. Mouse clicks (snapped) and typed dynamic-input
 * coordinates both end in CommitPoint, which moves between the two steps. While a start point
 * exists, the overlay draws a rubber-band line to the snapped pointer position, labelled with the
 * distance.
 */
using System.Windows.Input;
using App.Diagrams;
using CustomEntities;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using Point = System.Drawing.Point;

namespace Wall.Editor.MoveTool
{
    /// <summary>
    /// Measures the distance between two picked points: the first click sets the start point, the
    /// line to the pointer shows the distance, and the second click writes it to the status bar.
    /// </summary>
    internal sealed class MeasureDistanceTool : SelectionEditToolBase, IEditorTool, MeasureTool
    {
        /// <summary>
        /// Null means no measurement is pending; it is set by the first committed point and cleared
        /// after the second, so measurements repeat without reactivating the tool.
        /// </summary>
        private Point3D startPoint;

        public MeasureDistanceTool(ToolServices services)
            : base(services)
        {
        }

        public override void OnActivated()
        {
            base.OnActivated();
            Services.GuiController.SetApplicationTitle(Strings.StringMeasureDistanceBetweenTwoPoints);
            StartDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
        }

        public override void OnDeactivated()
        {
            // Cancel can restart the start-point prompt, so HideDynamicInput has to follow it or
            // the prompt would stay visible after deactivation.
            Cancel();
            HideDynamicInput();
            base.OnDeactivated();
        }

        public override void Cancel()
        {
            base.Cancel();
            // Clearing the start point also stops the overlay line, which is drawn only while
            // startPoint is set.
            startPoint = null;
            if (HandledMouseEvent(false))
            {
                StartDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
                Editor.Invalidate();
            }
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            // A click commits a point only when TryHandleMouseButton returns false and
            // HandledMouseEvent(true) returns true.
            if (TryHandleMouseButton(args) || !HandledMouseEvent(true))
            {
                return;
            }

            // This uses the same snap mode and reference point as the overlay, so the committed
            // point is the one drawn under the pointer.
            CommitPoint(GetPointUsedForMotion(SnapMode.AllWithObjectSnap, planePosition, startPoint));
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            Editor?.Invalidate();
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // Typed coordinates take the same path as clicks; Handled tells the dynamic input
            // whether the point was accepted.
            args.Handled = CommitPoint(args.Point, true);
        }

        public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            if (!HandledMouseEvent(false))
            {
                return;
            }

            Point3D position = GetPointUsedForMotion(SnapMode.AllWithObjectSnap, planePosition, startPoint);
            Services.GuiController.StatusBar.UpdateCoordinates(position);
            DrawSnapPoint(position);
            // The snapped position can be null, so the line is drawn only when both ends exist.
            if (startPoint != null && position != null)
            {
                DrawBaseAndTranslationLine(startPoint, position, startPoint.DistanceTo(position));
            }
        }

        public override bool CommitPoint(Point3D point, bool fromCoordinateInput = false)
        {
            if (!base.CommitPoint(point, fromCoordinateInput))
            {
                return false;
            }

            if (startPoint == null)
            {
                startPoint = point;
                // The second prompt is relative, so typed coordinates for the second point are
                // entered relative to the start point.
                StartRelativeDynamicInput(Strings.StringSpecifySecondPoint, true, false, true);
                return true;
            }

            // For example, from (0,0,0) to (3,4,0) the distance is 5, formatted with the project's
            // structure-dimension formatter and followed by its rounded unit symbol.
            string distance = Project.Model.Units.Metadata.DimensionStructureFormatter.CreateDisplayValue(startPoint.DistanceTo(point));
            Services.GuiController.SetApplicationTitle(distance + " " + Project.Model.Units.Metadata.DimensionStructureSymbol.RoundFormattedSymbol);
            // The reset returns the tool to the first step for the next measurement.
            startPoint = null;
            StartDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
            return true;
        }
    }
}
