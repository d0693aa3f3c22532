/*
 * Base class for services that keep markers in the editor view. It stores each marker as a pair of
 * position and drawing result. Derived classes build the drawing result, place and scale it in
 * CreateMarker, and recolour it in UpdateMarkerColor. Configure stores the control and the factory
 * and subscribes to camera changes; each change reruns CreateMarker for every stored marker at its
 * stored position. AddMarker, UpdateMarker and RemoveMarker do nothing before Configure. Markers
 * are found by exact position equality, and the first match wins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Generic implementation of marker service.
    /// </summary>
    /// <typeparam name="T">Should implement IDrawingResult interface.</typeparam>
    /// <remarks>Default color of marker is <see cref="Colors.Navy"/> but can be changed.</remarks>
    /// <remarks>Implement logic of adding/updating/removing markers to the given view. Also resixe markers accoriding to the Model Editor camera.</remarks>
    public abstract class MarkerServiceBase<T> where T : IDrawingResult
    {
        private IDrawingResultsFactory drawingResultsFactory;

        private bool isConfigured;

        private Color markerColor;
        private double? lastViewScale;

        protected abstract T CreateDrawingResult();

        protected abstract void CreateMarker(T drawingResult, Point3D position);

        protected abstract void UpdateMarkerColor(T marker);

        /// <summary>
        /// List of markers present on view.
        /// </summary>
        private IList<KeyValuePair<Point3D, T>> currentMarkers = new List<KeyValuePair<Point3D, T>>();

        protected MarkerServiceBase()
        {
            // Sets the field directly, so no marker update runs while constructing.
            this.markerColor = Colors.Navy;
        }

        protected IModelEditorControl ModelEditorControl { get; private set; }

        protected IDrawingResultsFactory DrawingResultsFactory => drawingResultsFactory;

        public Color MarkerColor
        {
            get => this.markerColor;
            set
            {
                // Existing markers are recoloured only when the value really changes.
                if (this.markerColor != value)
                {
                    this.markerColor = value;
                    MyUpdateExistingMarkersColors();
                }
            }
        }

        public void Configure(IModelEditorControl newModelEditorControl, IDrawingResultsFactory newDrawingResultsFactory)
        {
            Guard.RequireNotNull(newModelEditorControl, nameof(newModelEditorControl), Component.GUIFramework, "{3D6C6060-1D3A-497E-BC28-A6529B6D8706}");
            Guard.RequireNotNull(newDrawingResultsFactory, nameof(newDrawingResultsFactory), Component.GUIFramework, "{6DF50CF7-9B9C-44BE-8FC4-EFE4271249D1}");

            ModelEditorControl = newModelEditorControl;
            this.drawingResultsFactory = newDrawingResultsFactory;

            this.isConfigured = true;
            this.ModelEditorControl.CameraChanged += ModelEditorControl_CameraChanged;
        }

        public void AddMarker(Point3D position)
        {
            if (!this.isConfigured)
            {
                return;
            }

            // Order: create, add to the view, place and scale, then record. Adding at an existing
            // position keeps both entries, and later lookups find the older one first.
            var drawingResult = CreateDrawingResult();
            this.ModelEditorControl.AddToView(drawingResult);
            CreateMarker(drawingResult, position);
            this.currentMarkers.Add(new KeyValuePair<Point3D, T>(position, drawingResult));
        }

        public void UpdateMarker(Point3D newPosition, Point3D oldPosition)
        {
            if (!this.isConfigured)
            {
                return;
            }

            // If no marker matches, FirstOrDefault returns a default pair whose Value is null for
            // reference types, so the method returns. Point3D equality is exact, so a tiny
            // rounding difference means no match.
            var itemToUpdate = this.currentMarkers.FirstOrDefault(item => item.Key == oldPosition);
            if (itemToUpdate.Value == null)
            {
                return;
            }

            // The entry is removed and added again, so a moved marker goes to the end of the list;
            // the same drawing result stays in the view.
            this.currentMarkers.Remove(itemToUpdate);

            CreateMarker(itemToUpdate.Value, newPosition);

            this.currentMarkers.Add(new KeyValuePair<Point3D, T>(newPosition, itemToUpdate.Value));
        }

        public void RemoveMarker(Point3D position)
        {
            if (!this.isConfigured)
            {
                return;
            }

            // When nothing matches, the default pair is passed to Remove and the view is left
            // untouched.
            var itemToRemove = this.currentMarkers.FirstOrDefault(item => item.Key == position);
            this.currentMarkers.Remove(itemToRemove);

            if (itemToRemove.Value != null)
                this.ModelEditorControl.RemoveFromView(itemToRemove.Value);
        }

        public void Clear()
        {
            // Select is deferred, so the markers go to RemoveFromView before the list is cleared;
            // a query enumerated after the clear would be empty.
            var markers = currentMarkers.Select(item => item.Value);
            this.ModelEditorControl.RemoveFromView((IEnumerable<IDrawingResult>)markers);
            this.currentMarkers.Clear();
        }

        private void ModelEditorControl_CameraChanged(object sender, System.EventArgs e)
        {
            if (this.isConfigured)
            {
                MyRedrawMarkers();
            }
        }

        private double MyGetCurrentViewScale()
        {
            if (this.lastViewScale == null)
            {
                this.lastViewScale = ModelEditorControl.CalculateViewScale();
            }

            return this.lastViewScale.Value;
        }

        /// <summary>
        /// Re-places every marker at its stored position, so CreateMarker can recompute the scale
        /// for the new camera.
        /// </summary>
        private void MyRedrawMarkers()
        {
            foreach (var item in currentMarkers)
            {
                CreateMarker(item.Value, item.Key);
            }
        }

        private void MyUpdateExistingMarkersColors()
        {
            foreach (var item in currentMarkers)
            {
                if (item.Value != null)
                {
                    UpdateMarkerColor(item.Value);
                }
            }
        }
    }
}
