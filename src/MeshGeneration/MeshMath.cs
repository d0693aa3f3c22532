using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;

namespace MeshGeneration
{
    /// <summary>
    /// Rounding and lookup helpers for grid coordinates, using 10 decimal places.
    /// </summary>
    internal static class MeshMath
    {
        private const int RoundPrecision = 10;
        private static readonly NetTopologySuite.Geometries.PrecisionModel _precisionModel;

        static MeshMath()
        {
            // A scale of 10^10 keeps ten decimal places, matching RoundToPrecision.
            _precisionModel = new NetTopologySuite.Geometries.PrecisionModel(Math.Pow(10, RoundPrecision));
            NetTopologySuiteInitializer.Initialize();
        }

        internal static NetTopologySuite.Geometries.PrecisionModel PrecisionModel => _precisionModel;

        public static double RoundToPrecision(double value)
        {
            return Math.Round(value, RoundPrecision);
        }

        /// <returns>Index of the element in given list nearest to the value</returns>
        public static int FindNearestIndex(IList<double> coordinates, double value, out double diff)
        {
            // Returns -1 with diff at double.MaxValue for an empty list; on ties the first index
            // wins.
            int index = -1;
            diff = double.MaxValue;
            for (int i = 0; i < coordinates.Count; i++)
            {
                double d = Math.Abs(value - coordinates[i]);
                if (index < 0 || d < diff)
                {
                    index = i;
                    diff = d;
                }
            }

            return index;
        }

        /// <summary>
        /// Gets the index of the first coordinate in coordinates which is bigger than the given value beyond the tolerance.
        /// </summary>
        /// <returns>
        /// Max(index - 1,0) of the first coordinate in coordinates which is bigger than the given value.
        /// Or –1 if such value is not found.
        /// </returns>
        public static int FindSegmentIndex(IList<double> coordinates, double value)
        {
            int index = 0;
            for (; index < coordinates.Count; index++)
            {
                // A coordinate within the dimension threshold above the value is not counted as
                // bigger.
                bool check = coordinates[index] - value > WallGeometryHelper.DimensionThreshold;

                if (check)
                    break;
            }

            if (index == coordinates.Count)
                return -1;

            // Returns the index of the segment that starts at or below the value; a value before
            // the first coordinate still gives 0.
            return Math.Max(index - 1, 0);
        }

        /// <summary>
        /// Gets the index of first coordinate in coordinates which is bigger or equal than the given value.
        /// </summary>
        /// <returns>
        /// The index of first coordinate in coordinates which is bigger or equal than the given value,
        /// the last index if the last coordinate is within the tolerance of the value,
        /// or –1 if such value is not found.
        /// </returns>
        public static int FindLowerBoundIndex(IList<double> coordinates, double value)
        {
            int index = 0;
            for (; index < coordinates.Count; index++)
            {
                if (coordinates[index] >= value)
                    break;
            }

            // A value a little past the last coordinate, within the threshold, maps to the last
            // index instead of -1.
            if (index == coordinates.Count)
            {
                if (coordinates.Count > 0 &&
                    Math.Abs(coordinates[coordinates.Count - 1] - value) <= WallGeometryHelper.DimensionThreshold)
                {
                    return coordinates.Count - 1;
                }

                return -1;
            }

            return index;
        }
    }
}
