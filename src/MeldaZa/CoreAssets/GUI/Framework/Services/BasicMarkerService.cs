/*
 * Draws a marker at a 3D position as a multiline drawing result and plugs into MarkerServiceBase
 * through three overrides. One override creates the result in the current MarkerColor, one fills
 * in its points, and one re-applies the color. The marker is a square given as two diagonal pairs
 * of corner points. Its side length starts from a default of 7.5 and is rescaled by
 * VisualToScreenHelper for the position and the current view.
 */
using System.Collections.Generic;
using System.Windows.Media;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Service for creating visual markers in 3D-Model which indicate the location of something
    /// </summary>
    public sealed class BasicMarkerService : MarkerServiceBase<IMultilineDrawingResult>, IMarkerService, IBasicMarkerService
    {
        #region Constant Fields

        /// <summary>
        /// Default side length given to VisualToScreenHelper, which rescales it for the position
        /// and view before CreateMarker halves it.
        /// </summary>
        private const double ConstBasicMarkerDefaultSideLength = 7.5;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicMarkerService"/> class.
        /// </summary>
        public BasicMarkerService()
        {
            // MarkerColor belongs to the base class. Navy is the starting color that every new
            // result takes in CreateDrawingResult.
            MarkerColor = Colors.Navy;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the marker.
        /// </summary>
        /// <returns>
        /// Drawing result of marker.
        /// </returns>
        protected override IMultilineDrawingResult CreateDrawingResult()
        {
            IMultilineDrawingResult measureResult = DrawingResultsFactory.CreateMultilineDrawingResult();
            // The color is copied when the result is created. After that, only UpdateMarkerColor
            // changes it on an existing marker.
            measureResult.LineColor = MarkerColor;
            return measureResult;
        }

        /// <summary>
        /// Creates the marker.
        /// </summary>
        /// <param name="drawingResult">The drawing result.</param>
        /// <param name="position">The position.</param>
        protected override void CreateMarker(IMultilineDrawingResult drawingResult, Point3D position)
        {
            Guard.RequireNotNull(drawingResult, "drawingResult", Component.GUIFramework, "{63430BF5-6D59-46A8-A1E8-65271C59C641}");

            double? sideLength = VisualToScreenHelper.ScaleRadiusToRemainFixedSizeOnscreen(ModelEditorControl, drawingResult, position, ConstBasicMarkerDefaultSideLength);

            // When no side length can be worked out, drawingResult.Positions is left as it was, so
            // the marker keeps its previous points.
            if (sideLength == null)
            {
                return;
            }

            // Half the side: each corner lies adjustedLength away from position on both axes.
            // Example: side 10 at (100, 50) gives half 5 and points (95, 45), (105, 55), (105,
            // 45), (95, 55).
            double adjustedLength = sideLength.Value/2;

            List<Point3D> positions = new List<Point3D>();
            // The points are ordered as the two diagonals of the square. Z is fixed at 0.1 and
            // position.Z is ignored.
            ListExtensions.AddPoint(positions, position.X - adjustedLength, position.Y - adjustedLength, 0.1);
            ListExtensions.AddPoint(positions, position.X + adjustedLength, position.Y + adjustedLength, 0.1);
            ListExtensions.AddPoint(positions, position.X + adjustedLength, position.Y - adjustedLength, 0.1);
            ListExtensions.AddPoint(positions, position.X - adjustedLength, position.Y + adjustedLength, 0.1);

            drawingResult.Positions = positions;
        }

        /// <summary>
        /// Updates the marker color.
        /// </summary>
        /// <param name="marker">The marker.</param>
        protected override void UpdateMarkerColor(IMultilineDrawingResult marker)
        {
            Guard.RequireNotNull(marker, "marker", Component.GUIFramework, "{3123820A-C7ED-41D1-A74A-C8AB6EA5F832}");

            marker.LineColor = MarkerColor;
        }

        #endregion
    }
}
