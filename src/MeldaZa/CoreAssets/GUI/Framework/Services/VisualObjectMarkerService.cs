/*
 * Draws one marker made of short corner ticks around a center point in the model editor, sized so
 * it never appears smaller than a minimum on-screen radius. Configure stores the editor control
 * and factory and subscribes to camera changes. Mark records a center and an optional radius, and
 * Clear forgets them. Both, like camera and color changes, lead into MyRedraw. MyRedraw removes
 * the marker when no center is set; otherwise it reuses a single multiline result and lets
 * MyGenerateMarkerLines rebuild the points only when the center, view scale or effective radius
 * has changed.
 */
using System;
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
    public sealed class VisualObjectMarkerService : IVisualObjectMarkerService
    {
        #region Constant Fields

        /// <summary>
        /// Smallest radius in view-scaled units. A model radius multiplied by the view scale is
        /// raised to at least this value.
        /// </summary>
        private const double CnstMinViewRadius = 8;

        #endregion

        #region Fields

        private IDrawingResultsFactory drawingResultsFactory;
        private IModelEditorControl modelEditorControl;

        /// <summary>
        /// Inputs of the last rebuild of the points, compared in MyGenerateMarkerLines to skip
        /// unchanged rebuilds. lastRadius holds the adjusted radius, not the requested one.
        /// </summary>
        private Point3D? lastPoint;
        private double? lastViewScale;
        private double? lastRadius;

        private bool isConfigured;

        private IMultilineDrawingResult multilineDrawingResult;
        /// <summary>
        /// Requested center and radius. A null center means no marker, and a null radius means the
        /// minimum size.
        /// </summary>
        private Point3D? currentCenterPoint;
        private double? currentRadius;
        private Color markerColor;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the marker's color.
        /// </summary>
        /// <value>
        /// The marker's color.
        /// </value>
        public Color MarkerColor
        {
            get
            {
                return this.markerColor;
            }
            set
            {
                // Once configured, a changed color triggers MyRedraw. The color itself is written
                // to the line result when MyRedraw first creates it.
                if (this.markerColor != value)
                {
                    this.markerColor = value;

                    if (this.isConfigured)
                    {
                        this.MyRedraw();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether marker is drawed on 3D-Model.
        /// </summary>
        /// <value>
        ///   <c>true</c> if marker is drawed; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualObjectMarkerService"/> class.
        /// </summary>
        public VisualObjectMarkerService()
        {
            this.markerColor = Colors.Navy;
            // Enabled by default. When disabled, Mark ignores calls and MyRedraw stops right after
            // its removal step.
            this.Enabled = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the marker service.
        /// </summary>
        /// <param name="newModelEditorControl">The model editor control.</param>
        /// <param name="newDrawingResultsFactory">The new drawing results factory.</param>
        public void Configure(IModelEditorControl newModelEditorControl, IDrawingResultsFactory newDrawingResultsFactory)
        {
            Guard.RequireNotNull(newModelEditorControl, "newModelEditorControl", Component.GUIFramework, "{6966985B-9FF6-433C-9557-9A4F03BED775}");
            Guard.RequireNotNull(newDrawingResultsFactory, "newDrawingResultsFactory", Component.GUIFramework, "{9C6AC0FE-B6BD-4271-847B-DAC3535B9A2B}");

            this.modelEditorControl = newModelEditorControl;
            this.drawingResultsFactory = newDrawingResultsFactory;
            this.isConfigured = true;

            // From now on every camera change redraws, which also shows a center recorded by Mark
            // before Configure.
            this.modelEditorControl.CameraChanged += this.ModelEditorControl_CameraChanged;
        }

        /// <summary>
        /// Creates a or shows existing marker for the specified point with with a given radius.
        /// </summary>
        /// <param name="point3D">Point on which the marker should be placed at.</param>
        /// <param name="radius">The radius of marker.</param>
        public void Mark(Point3D? point3D, double? radius)
        {
            // A disabled service does not store the new center and radius, so they are dropped
            // rather than drawn later.
            if (this.Enabled == false)
            {
                return;
            }

            // Stored before the configuration check, so the first redraw after Configure picks
            // them up. A null point makes the redraw remove the marker, the same as Clear.
            this.currentCenterPoint = point3D;
            this.currentRadius = radius;

            if (this.isConfigured == false)
            {
                return;
            }
            this.MyRedraw();
        }

        /// <summary>
        /// Creates a or shows existing marker for the specified point.
        /// </summary>
        /// <param name="point3D">Point on which the marker should be placed at.</param>
        public void Mark(Point3D point3D)
        {
            if (this.Enabled == false)
            {
                return;
            }

            // A null radius selects the minimum on-screen size in MyGenerateMarkerLines.
            this.Mark(point3D, null);
        }

        /// <summary>
        /// Removes the marker.
        /// </summary>
        public void Clear()
        {
            this.currentCenterPoint = null;
            this.currentRadius = null;

            // Works even before Configure: with no drawing result yet, MyRedraw has nothing to
            // remove and returns.
            this.MyRedraw();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles changes of the 3D-Model camera.
        /// </summary>
        private void ModelEditorControl_CameraChanged(object sender, EventArgs e)
        {
            if (this.isConfigured)
            {
                this.MyRedraw();
            }
        }

        /// <summary>
        /// Redraw
        /// </summary>
        private void MyRedraw()
        {
            Point3D? centerPoint = this.currentCenterPoint;
            double? radius = this.currentRadius;

            // Removal comes before the Enabled check, so Clear removes the marker even when the
            // service is disabled.
            if (centerPoint == null)
            {
                if (this.multilineDrawingResult != null)
                {
                    this.modelEditorControl.RemoveFromView(this.multilineDrawingResult);
                }

                return;
            }

            if (this.Enabled == false)
            {
                return;
            }

            // A single result is created on first need and reused for every later redraw.
            if (this.multilineDrawingResult == null)
            {
                this.multilineDrawingResult = this.drawingResultsFactory.CreateMultilineDrawingResult();
                this.multilineDrawingResult.LineColor = this.MarkerColor;
            }

            IMultilineDrawingResult drawingResult = this.multilineDrawingResult;

            // The view scale is read fresh on each redraw rather than cached.
            double viewScale = this.modelEditorControl.CalculateViewScale();
            Point3D centerPoint3D = centerPoint.Value;

            this.MyGenerateMarkerLines(drawingResult, centerPoint3D, viewScale, radius);
        }

        /// <summary>
        /// Generates the lines of marker.
        /// </summary>
        /// <param name="drawingResult">The drawing result.</param>
        /// <param name="centerPoint">The center point.</param>
        /// <param name="viewScale">The view scale.</param>
        /// <param name="radius">The radius.</param>
        private void MyGenerateMarkerLines(IMultilineDrawingResult drawingResult, Point3D centerPoint, double viewScale, double? radius)
        {
            // The result is added on every call, which is also what brings it back after a
            // removal.
            this.modelEditorControl.AddToView((IDrawingResult)drawingResult);

            double invertScale = 1/viewScale;

            // Example with viewScale 2: a null radius becomes 8 * 0.5 = 4. Radius 3 gives a view
            // radius of 6, raised to 8, so again 4. Radius 10 gives 20, which is kept, so 10.
            if (radius == null)
            {
                radius = CnstMinViewRadius*invertScale;
            }
            else
            {
                double viewRadius = viewScale*radius.Value;
                viewRadius = Math.Max(viewRadius, CnstMinViewRadius);
                radius = viewRadius*invertScale;
            }

            // The ticks sit on a square whose half-width is 1.3 times the radius, and each tick is
            // half that long. Radius 4 gives a half-width of 5.2 and ticks of 2.6.
            double view = radius.Value*1.3;
            double viewStep = view*0.5;

            // Nullable comparisons make the first call always differ, since the last values start
            // as null.
            if (this.lastPoint != centerPoint ||
	            this.lastViewScale != viewScale ||
	            this.lastRadius != radius)
            {
                this.lastPoint = centerPoint;
                this.lastViewScale = viewScale;
                this.lastRadius = radius;

                List<Point3D> positions = new List<Point3D>();

                // Z is fixed at 0.1; the center's own Z is not used.
                const double z = 0.1;
                // Sixteen points are taken as eight pairs. Each pair starts at a corner of the
                // square and runs viewStep along one of its edges, giving two ticks per corner.
                // The corners come in the order (-,-), (+,+), (-,+), (+,-).
                ListExtensions.AddPoint(positions, (centerPoint.X - view), (centerPoint.Y - view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X - view), (centerPoint.Y - view + viewStep), z);

                ListExtensions.AddPoint(positions, (centerPoint.X - view), (centerPoint.Y - view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X - view + viewStep), (centerPoint.Y - view), z);

                ListExtensions.AddPoint(positions, (centerPoint.X + view), (centerPoint.Y + view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X + view), (centerPoint.Y + view - viewStep), z);

                ListExtensions.AddPoint(positions, (centerPoint.X + view), (centerPoint.Y + view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X + view - viewStep), (centerPoint.Y + view), z);

                ListExtensions.AddPoint(positions, (centerPoint.X - view), (centerPoint.Y + view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X - view + viewStep), (centerPoint.Y + view), z);

                ListExtensions.AddPoint(positions, (centerPoint.X - view), (centerPoint.Y + view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X - view), (centerPoint.Y + view - viewStep), z);

                ListExtensions.AddPoint(positions, (centerPoint.X + view), (centerPoint.Y - view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X + view - viewStep), (centerPoint.Y - view), z);

                ListExtensions.AddPoint(positions, (centerPoint.X + view), (centerPoint.Y - view), z);
                ListExtensions.AddPoint(positions, (centerPoint.X + view), (centerPoint.Y - view + viewStep), z);

                // The points are replaced only inside this branch; unchanged inputs leave the
                // earlier points in place.
                drawingResult.Positions = positions;
            }
        }

        #endregion
    }
}
