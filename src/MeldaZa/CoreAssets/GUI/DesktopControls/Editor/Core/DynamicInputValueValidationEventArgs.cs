using System;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Asks the active tool whether a typed value is acceptable; the tool sets ErrorMessage to
    /// reject it.
    /// </summary>
    public sealed class DynamicInputValueValidationEventArgs : EventArgs
    {
        public DynamicInputValueValidationEventArgs(DynamicInputCoordinateType coordinateType, double? coordinateX, double? coordinateY, Point3D finalPoint)
        {
            CoordinateType = coordinateType;
            CoordinateX = coordinateX;
            CoordinateY = coordinateY;
            FinalPoint = finalPoint;
        }

        /// <summary>
        /// Gets the coordinate being edited.
        /// </summary>
        public DynamicInputCoordinateType CoordinateType { get; }

        public double? CoordinateX { get; }

        public double? CoordinateY { get; }

        /// <summary>
        /// Gets the point (relative to the last input point) the typed values give, or null when
        /// they do not give one yet.
        /// </summary>
        public Point3D FinalPoint { get; }

        /// <summary>
        /// Gets or sets the reason the value is rejected; null accepts it.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
