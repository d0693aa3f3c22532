/*
 * Draws black cross markers on top of MarkerServiceBase. The base class asks CreateDrawingResult
 * for a new cross and calls CreateMarker to place and scale it when a marker is added, moved or
 * the camera changes. It calls UpdateMarkerColor for every stored marker when MarkerColor changes.
 */
using System.Windows.Media;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Service for adding, updating and removing cross indicator markers from the viewport.
    /// </summary>
    public sealed class CrossSignMarkerService : MarkerServiceBase<ICrossIndicatorDrawingResult>, ICrossSignMarkerService
    {
        private const double ConstCrossSegmentDefaultLength = 2;
        private const double ConstCrossDefaultThickness = 1;

        /// <summary>
        /// Constructor that initializes instance of <see cref="CrossSignMarkerService"/>.
        /// </summary>
        public CrossSignMarkerService()
        {
            // This goes through the base setter; no markers exist yet, so only the stored colour
            // changes from the base default of Navy.
            MarkerColor = Colors.Black;
        }

        protected override ICrossIndicatorDrawingResult CreateDrawingResult()
        {
            var drawingResult = DrawingResultsFactory.CreateCrossIndicatorDrawingResult();
            drawingResult.LineColor = MarkerColor;
            // Draws a solid cross with no gap at its centre; segment length and thickness come
            // from the constants above.
            drawingResult.GapInCenter = false;
            drawingResult.CrossSegmentDefaultLength = ConstCrossSegmentDefaultLength;
            drawingResult.LineThickness = ConstCrossDefaultThickness;

            return drawingResult;
        }

        protected override void CreateMarker(ICrossIndicatorDrawingResult drawingResult, Point3D position)
        {
            Guard.RequireNotNull(drawingResult, nameof(drawingResult), Component.GUIFramework, "{07A1AAFA-10DD-4219-B448-70A8CB42CB35}");

            // The centre keeps the position's x and y but gets a fixed z from
            // PointsConverter.WithZ.
            drawingResult.CenterPoint = PointsConverter.WithZ(position, 0.020999999999999998);

            // The scale is computed at the given position, not at the shifted centre; when no
            // value comes back, the cross keeps its previous scale.
            var crossScale = VisualToScreenHelper.ScaleRadiusToRemainFixedSizeOnscreen(ModelEditorControl, drawingResult, position, ConstCrossSegmentDefaultLength);
            if (crossScale != null)
                drawingResult.Scale = crossScale.Value;
        }

        protected override void UpdateMarkerColor(ICrossIndicatorDrawingResult marker)
        {
            Guard.RequireNotNull(marker, nameof(marker), Component.GUIFramework, "{DF1A3E73-3947-4199-B174-D489191E1328}");

            marker.LineColor = MarkerColor;
        }
    }
}
