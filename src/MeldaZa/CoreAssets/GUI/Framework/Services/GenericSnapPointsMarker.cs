using System.Diagnostics.CodeAnalysis;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Utils;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// The implementation of snap points marking.
    /// </summary>
    public sealed class GenericSnapPointsMarker : SnapPointsMarker
    {
        /// <summary>
        /// Receives the snapped position and object info on every Mark call, before the base class
        /// draws the marker.
        /// </summary>
        private readonly IStatusBarController statusBarController;

        /// <summary>
        /// The simple constructor.
        /// </summary>
        /// <param name="modelEditorView">
        /// Must not be NULL.
        /// </param>
        /// <param name="drawingResultsFactory">
        /// Must not be NULL for the class to be initiated correctly.
        /// </param>
        /// <param name="statusBarController">
        /// The controller of the application status bar. Must not be NULL.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Not possible for a parameter used in a initialization list.")]
        public GenericSnapPointsMarker(Framework.ModelEditor.Infrastructure.IModelEditorView modelEditorView, 
            IDrawingResultsFactory drawingResultsFactory, IStatusBarController statusBarController)
            :base(modelEditorView.ModelVisualizationControl, drawingResultsFactory)
        {
            // modelEditorView is already dereferenced in the base initialiser, so a null view
            // fails there before this guard runs.
            CoreUtilities.Guard.RequireNotNull(statusBarController, "statusBarController", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUI, "{C2C3FFD3-68F2-450D-A679-B32001D752DC}");
            CoreUtilities.Guard.RequireNotNull(modelEditorView, "modelEditorView", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUI, "{9AA3BFA3-23F5-4644-8431-C9C8F29153E0}");
            this.statusBarController = statusBarController;

            // The snap marker is lifted slightly along Z, in model units, so it is drawn above the
            // geometry it sits on.
            SnapPointZOffset = 0.035;
        }

        /// <summary>
        /// Sets the status bar with data about the snapped point.
        /// </summary>
        /// <param name="point">A point which determines a snapping place.</param>
        public override void Mark(Point3D? point)
        {
            // The status bar is updated before the base marking, and a null point is passed on as
            // well, so the position display is reset when nothing is snapped.
            statusBarController.SnappedMousePosition.Update(point);

            base.Mark(point);
        }

        /// <summary>
        /// Sets the status bar with data about the snapping point result.
        /// </summary>
        /// <param name="snapToPointResult">Contains information about the detected snapping point and how it was detected.</param>
        public override void Mark(GeometryCalculations.SnapToPointResult2 snapToPointResult)
        {
            // A null result maps to a null position, so the status bar shows no snapped
            // coordinates.
            statusBarController.SnappedMousePosition.Update(snapToPointResult != null ? (Point3D?)snapToPointResult.Point : null);

            // Object info is shown only when a snap actually happened on a shape vertex or an
            // additional point. Other origins hide it.
            bool showObjectInfo = snapToPointResult != null && snapToPointResult.SnappingPerformed &&
                                  (snapToPointResult.SnapToPointOrigin == GeometryCalculations.SnapToPointOrigin.ShapesVertices ||
                                   snapToPointResult.SnapToPointOrigin == GeometryCalculations.SnapToPointOrigin.AdditionalPoint);

            if (showObjectInfo && snapToPointResult != null)
            {
                // When the info is hidden, the previous SnappedObjectInfo is left in place and
                // only its visibility flag changes.
                statusBarController.SnappedObjectInfo = snapToPointResult.SnapPointOriginInfo;
            }

            // The flag is always written, so each point mark either shows fresh info or hides
            // stale info.
            statusBarController.ShowSnappedObjectInfo = showObjectInfo;

            base.Mark(snapToPointResult);
        }

        /// <summary>
        /// Sets the status bar with data about the snapping edge result.
        /// </summary>
        /// <param name="snapToEdgeResult">Contains information about the detected snapping edge point and how it was detected.</param>
        public override void Mark(GeometryCalculations.SnapToEdgeResult snapToEdgeResult)
        {
            statusBarController.SnappedMousePosition.Update(snapToEdgeResult != null
                    ? (MeldaZa.CoreAssets.Infrastructure.Data.Point?)snapToEdgeResult.Point
                    : null);

            // Unlike the point overload, ShowSnappedObjectInfo is not changed here. Only
            // SnappedObjectInfo is replaced, and only for snaps on a shape edge.
            if (snapToEdgeResult != null && snapToEdgeResult.SnapToEdgeOrigin == GeometryCalculations.SnapToEdgeOrigin.ShapesEdge && snapToEdgeResult != null)
            {
                statusBarController.SnappedObjectInfo = snapToEdgeResult.SnapToEdgeOriginInfo;
            }

            base.Mark(snapToEdgeResult);
        }
    }
}
