/*
 * Keeps one billboard text label in the model editor and places it either at a given 3D point or
 * offset from the end of a line. For a line, the label's alignment is chosen from the line's
 * direction. Configure must run first: it stores the editor control and factory, subscribes to
 * camera changes and creates the label once. The Mark overloads record the position, line end
 * points and text in fields, then redraw inside BeginUpdate/EndUpdate. A camera change refreshes
 * the cached view scale, recomputes a line-based position with it and redraws. Clear forgets the
 * position and removes the label from the view.
 */
using System;
using System.Windows;
using System.Windows.Media;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using Point3D = MeldaZa.CoreAssets.Infrastructure.Data.Point3D;
using Vector = MeldaZa.CoreAssets.Infrastructure.Data.Vector;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Service for labelling a particular point position or line in 3D model view 
    /// </summary>
    public sealed class LabelMarkerService : ILabelMarkerService
    {
        #region Constant Fields

        /// <summary>
        /// Tolerance in the direction tests of the line Mark overload that decide which quadrant
        /// the line points into.
        /// </summary>
        private const double Epsilon = 0.0001;
        /// <summary>
        /// Distance of the label from a line's end point before it is divided by the view scale. At
        /// scale 2 it becomes 5 model units.
        /// </summary>
        private const double ConstMarkerPositionOffset = 10;

        #endregion

        #region Fields

        private IDrawingResultsFactory drawingResultsFactory;
        private IModelEditorControl modelEditorControl;

        private bool isConfigured;
        private IBillboardTextDrawingResult distanceAndAngleLabel;

        /// <summary>
        /// Where the label is drawn. Null means there is nothing to draw. For line marks it is
        /// derived from currentStartPoint and currentEndPoint.
        /// </summary>
        private Point3D? currentPosition;
        /// <summary>
        /// Set only by the line overload. The point overload clears both, so camera changes do not
        /// move a point label.
        /// </summary>
        private Point? currentStartPoint;
        private Point? currentEndPoint;

        private Color foregroundColor;
        private string currentText;
        /// <summary>
        /// Cached view scale. MyGetCurrentViewScale fills it on first use and every camera change
        /// refreshes it, so all offsets between camera changes use one value.
        /// </summary>
        private double? lastViewScale;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        /// <value>
        /// The foreground color.
        /// </value>
        public Color ForegroundColor
        {
            get
            {
                return this.foregroundColor;
            }
            set
            {
                // The brush is replaced only when the value really changes and only once the label
                // exists. Before Configure, the color is just stored and picked up when
                // MyCreateDrawingResult builds the label.
                if (this.foregroundColor != value)
                {
                    this.foregroundColor = value;
                    if (this.distanceAndAngleLabel != null)
                    {
                        this.distanceAndAngleLabel.Foreground = new SolidColorBrush(value);
                    }
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Configures the marker service.
        /// </summary>
        /// <param name="newModelEditorControl">3D-Model the marker should be put onto</param>
        /// <param name="newDrawingResultsFactory">Data-factory for colored drawing results</param>
        public void Configure(IModelEditorControl newModelEditorControl, IDrawingResultsFactory newDrawingResultsFactory)
        {
            Guard.RequireNotNull(newModelEditorControl, "newModelEditorControl", Component.GUIFramework, "{1AD606BC-54BB-4B59-856F-8D7C4A29BF53}");
            Guard.RequireNotNull(newDrawingResultsFactory, "newDrawingResultsFactory", Component.GUIFramework, "{5D488216-DA4B-4D71-86A8-B8EEC9D097F6}");

            this.modelEditorControl = newModelEditorControl;
            this.drawingResultsFactory = newDrawingResultsFactory;
            this.isConfigured = true;

            // From here on, every camera change recomputes and redraws the label. This also brings
            // up a point recorded by Mark before Configure.
            this.modelEditorControl.CameraChanged += this.ModelEditorControl_CameraChanged;

            // Creates the label only if none exists, so a second Configure keeps the existing
            // label.
            this.MyCreateDrawingResult();
        }

        /// <summary>
        /// Creates/updates a label for the specified position.
        /// </summary>
        /// <param name="position">Point on which the label should be placed at</param>
        /// <param name="text">Label description </param>
        public void Mark(Point3D position, string text)
        {
            // State is stored even before Configure. It is not drawn now, but the first camera
            // change after Configure shows it.
            this.currentPosition = position;
            // Clearing the line end points stops MyUpdateCurrentPosition from replacing this point
            // on later camera changes.
            this.currentStartPoint = null;
            this.currentEndPoint = null;
            this.currentText = text;

            if (this.isConfigured == false)
            {
                return;
            }

            try
            {
                // BeginUpdate and EndUpdate bracket the alignment, position and text changes. The
                // finally block makes EndUpdate run even if redrawing throws.
                this.distanceAndAngleLabel.BeginUpdate();
                this.distanceAndAngleLabel.HorizontalAlignment = HorizontalAlignment.Center;
                this.distanceAndAngleLabel.VerticalAlignment = VerticalAlignment.Center;

                this.MyRedrawLabel();
            }
            finally
            {
                this.distanceAndAngleLabel.EndUpdate();
            }
        }

        /// <summary>
        ///  Creates/updates a label for the specified positions.
        /// </summary>
        /// <param name="startPoint">Starting point</param>
        /// <param name="endPoint">Ending point</param>
        /// <param name="text">Label description </param>
        public void Mark(Point startPoint, Point endPoint, string text)
        {
            // Unlike the point overload, nothing is stored when unconfigured, so an earlier mark
            // stays in effect.
            if (this.isConfigured == false)
            {
                return;
            }

            this.currentStartPoint = startPoint;
            this.currentEndPoint = endPoint;
            // Must come after the two assignments above, since it reads both end points and
            // overwrites currentPosition.
            this.MyUpdateCurrentPosition();

            this.currentText = text;
            try
            {
                this.distanceAndAngleLabel.BeginUpdate();

                Vector lineDirection = endPoint - startPoint;

                // Every direction reaches exactly one branch: X counts as positive from Epsilon up
                // (strictly above it in the second branch), and Y counts as positive from Epsilon
                // up. Example: start (0, 0) to end (10, 5) gives Left/Bottom. A zero-length line
                // falls to the last branch, Right/Top.
                if (lineDirection.X >= Epsilon && lineDirection.Y >= Epsilon)
                {
                    this.distanceAndAngleLabel.HorizontalAlignment = HorizontalAlignment.Left;
                    this.distanceAndAngleLabel.VerticalAlignment = VerticalAlignment.Bottom;
                }
                else if (lineDirection.X > Epsilon && lineDirection.Y < Epsilon)
                {
                    this.distanceAndAngleLabel.HorizontalAlignment = HorizontalAlignment.Left;
                    this.distanceAndAngleLabel.VerticalAlignment = VerticalAlignment.Top;
                }
                else if (lineDirection.X <= Epsilon && lineDirection.Y >= Epsilon)
                {
                    this.distanceAndAngleLabel.HorizontalAlignment = HorizontalAlignment.Right;
                    this.distanceAndAngleLabel.VerticalAlignment = VerticalAlignment.Bottom;
                }
                else if (lineDirection.X <= Epsilon && lineDirection.Y < Epsilon)
                {
                    this.distanceAndAngleLabel.HorizontalAlignment = HorizontalAlignment.Right;
                    this.distanceAndAngleLabel.VerticalAlignment = VerticalAlignment.Top;
                }

                this.MyRedrawLabel();
            }
            finally
            {
                this.distanceAndAngleLabel.EndUpdate();
            }
        }

        /// <summary>
        ///  Creates/updates a label for the specified positions.
        /// </summary>
        /// <param name="startPoint">Starting point</param>
        /// <param name="endPoint">Ending point</param>
        /// <param name="text">Label description </param>
        public void Mark(Point3D startPoint, Point3D endPoint, string text)
        {
            // The Z values of both points are dropped, so the label position is computed in the XY
            // plane.
            this.Mark(PointsConverter.ToPoint2D(startPoint), PointsConverter.ToPoint2D(endPoint), text);
        }

        /// <summary>
        /// Removes the marker.
        /// </summary>
        public void Clear()
        {
            // Only the position is cleared; the line points and text remain. With currentPosition
            // null, later camera changes neither recompute nor redraw until the next Mark.
            this.currentPosition = null;

            // The label exists only after Configure, so this check also keeps Clear away from an
            // unset control.
            if (this.distanceAndAngleLabel != null)
            {
                this.modelEditorControl.RemoveFromView(this.distanceAndAngleLabel);    
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prepares the static graphical items.
        /// </summary>
        private void MyCreateDrawingResult()
        {
            if (this.distanceAndAngleLabel == null)
            {
                // Fixed styling: white background, black border, font size 12 and a horizontal
                // padding of 7.5.
                this.distanceAndAngleLabel = this.drawingResultsFactory.CreateBillboardTextDrawingResult();
                this.distanceAndAngleLabel.Foreground = new SolidColorBrush(this.ForegroundColor);
                this.distanceAndAngleLabel.Background = new SolidColorBrush(Colors.White);
                this.distanceAndAngleLabel.BorderBrush = new SolidColorBrush(Colors.Black);

                this.distanceAndAngleLabel.Padding = new Thickness(7.5, 1, 7.5, 1);
                this.distanceAndAngleLabel.FontSize = 12;
                this.distanceAndAngleLabel.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// Method for calculation current position of label
        /// </summary>
        private void MyUpdateCurrentPosition()
        {
            if (this.currentStartPoint.HasValue && this.currentEndPoint.HasValue)
            {
                // Uses the cached scale, so the offset is only as current as the last camera
                // change.
                double scale = this.MyGetCurrentViewScale();

                double pointOffset = ConstMarkerPositionOffset / scale;
                double lineAngle = GeometryHelper.GetAngleDegrees(this.currentStartPoint.Value.X, this.currentStartPoint.Value.Y, this.currentEndPoint.Value.X, this.currentEndPoint.Value.Y);

                // The end point is moved by pointOffset at the angle of the line measured from
                // start to end. The result is then lifted to 3D by PointsConverter.
                Point newPoint = GeometryHelper.OffsetPointPolar(this.currentEndPoint.Value, lineAngle, pointOffset);
                this.currentPosition = PointsConverter.ToPoint3D(newPoint);
            }
        }

        /// <summary>
        /// Handles changes of the 3D-Model camera.
        /// </summary>
        private void ModelEditorControl_CameraChanged(object sender, EventArgs e)
        {
            if (this.isConfigured)
            {
                // Refreshed before MyUpdateCurrentPosition so that the offset uses the new scale.
                this.lastViewScale = this.modelEditorControl.CalculateViewScale();

                if (this.currentPosition != null)
                {
                    this.MyUpdateCurrentPosition();
                }

                this.MyRedrawLabel();
            }
        }

        /// <summary>
        /// Actualizes the position and content of the label
        /// </summary>
        private void MyRedrawLabel()
        {
            if (this.currentPosition == null)
            {
                return;
            }

            // currentPosition.Value is a copy of the struct, so the Z change in MyGenerateLabel
            // does not alter the stored position.
            this.MyGenerateLabel(distanceAndAngleLabel, this.currentPosition.Value);
        }

        /// <summary>
        /// Generates the visual label in 3D model.
        /// </summary>
        /// <param name="drawingResult">The drawing result.</param>
        /// <param name="startPosition">The start position.</param>
        private void MyGenerateLabel(IBillboardTextDrawingResult drawingResult, Point3D startPosition)
        {
            // The label is added to the view on every redraw, which is also what brings it back
            // after Clear removed it.
            this.modelEditorControl.AddToView((IDrawingResult)drawingResult);

            double scale = this.MyGetCurrentViewScale();

            double viewOffset = 2 / scale;

            // Z is a fixed base height plus 2 / scale; at scale 4 that adds 0.5. The incoming Z is
            // always discarded.
            startPosition.Z = 0.44999999999999996 + viewOffset; 

            drawingResult.Position = startPosition;
            drawingResult.Text = this.currentText;
        }

        /// <summary>
        /// Gets the current view scale, calculates it from ModelEditorControl data if no cached value is available.
        /// </summary>
        private double MyGetCurrentViewScale()
        {
            if (this.lastViewScale.HasValue == false)
            {
                // Lazy fill for redraws that happen before any camera change.
                this.lastViewScale = this.modelEditorControl.CalculateViewScale();
            }

            return this.lastViewScale.Value;
        }

        #endregion
    }
}
