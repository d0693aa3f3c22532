using System;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// A point typed in the dynamic input (changed or committed); a tool that uses it sets Handled.
    /// </summary>
    public sealed class DynamicInputCoordinateEventArgs : EventArgs
    {
        public DynamicInputCoordinateEventArgs(Point3D point, double offset)
        {
            Point = point;
            Offset = offset;
        }

        /// <summary>
        /// Gets the point the typed values give.
        /// </summary>
        public Point3D Point { get; }

        /// <summary>
        /// Gets the typed distance in offset mode.
        /// </summary>
        public double Offset { get; }

        public bool Handled { get; set; }
    }
}
