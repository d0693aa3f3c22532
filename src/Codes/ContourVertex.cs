/*
 * Holds one contour-tracing vertex: a point, its scalar value and a status that places the value
 * against a lower and an upper contour bound. Set overwrites the point and value, and UpdateStatus
 * classifies the value again.
 */
using System;
using System.Diagnostics;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace Codes
{
    /// <summary>
    /// This is a mutable struct, so Set and UpdateStatus change only the instance they are called
    /// on. Call them on a local or an array element, not on a copy returned by a property or a List
    /// indexer.
    /// </summary>
    [DebuggerDisplay("L: {Location}, V: {Value}, S: {Status}")]
    internal struct ContourVertex
    {
        public Point Location;
        public double Value;
        public VertexStatus Status;
        public bool KeepLocation;

        public ContourVertex(Point location, double value)
        {
            Location = location;
            Value = value;
            Status = VertexStatus.Above;
            KeepLocation = false;
        }

        public override string ToString()
        {
            return string.Format("L: {0}, V: {1}, S: {2}", Location, Value, Status);
        }

        public void Set(Point newLocation, double newValue, bool keepLocation)
        {
            Location = newLocation;
            Value = newValue;
            KeepLocation = keepLocation;
        }

        /// <summary>
        /// The checks run in order, and the first match wins. When drawing a kept location, a value
        /// within 0.0001 of the upper bound is Within. Otherwise, with L=0 and R=10, a value of 12
        /// is Above, or Within if isAtMaxXY is set. A value of -1 is Below, or Within when drawing.
        /// </summary>
        public void UpdateStatus(double contourBoundL, double contourBoundR, bool isAtMaxXY, bool contourDraw)
        {
            if (contourDraw && KeepLocation)
            {
                if (Math.Abs(Value - contourBoundR) <= 1.0*10e-5)
                {
                    Status = VertexStatus.Within;
                    return;
                }
            }

            if (Value >= contourBoundR && contourBoundR > contourBoundL && !isAtMaxXY)
            {
                Status = VertexStatus.Above;
                return;
            }

            if (Value < contourBoundL)
            {
                if (contourDraw)
                {
                    Status = VertexStatus.Within;
                    return;
                }

                Status = VertexStatus.Below;
                return;
            }

            Status = VertexStatus.Within;
        }
    }
}
