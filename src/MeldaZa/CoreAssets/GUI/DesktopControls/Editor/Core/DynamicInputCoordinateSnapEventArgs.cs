using System;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Asks the active tool to snap a point of the dynamic input; the tool sets SnappedPoint.
    /// </summary>
    public sealed class DynamicInputCoordinateSnapEventArgs : EventArgs
    {
        public DynamicInputCoordinateSnapEventArgs(Point3D inputPoint)
        {
            InputPoint = inputPoint;
            SnappedPoint = inputPoint;
        }

        public Point3D InputPoint { get; }

        /// <summary>
        /// Gets or sets the point to use; the input point until a tool snaps it.
        /// </summary>
        public Point3D SnappedPoint { get; set; }
    }
}
