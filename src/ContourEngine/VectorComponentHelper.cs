/*
 * Maps a DxyzBaseContour choice to the matching vector component or localized label, and formats a
 * number with a legend's precision. None, and any value other than Dx, Dy or Dz, throws
 * ArgumentOutOfRangeException.
 */
using System;
using devDept.Geometry;

using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;

namespace ContourEngine
{
    internal static class VectorComponentHelper
    {
        public static double GetComponentValue(Vector3D a, DxyzBaseContour b)
        {
            switch (b)
            {
                case DxyzBaseContour.Dx:
                    return a.X;
                case DxyzBaseContour.Dy:
                    return a.Y;
                case DxyzBaseContour.Dz:
                    return a.Z;
                default:
                    throw new ArgumentOutOfRangeException("type", b, null);
            }
        }
        public static string GetComponentName(Vector3D a, DxyzBaseContour b)
        {
            switch (b)
            {
                case DxyzBaseContour.Dx:
                    return MeldaZa.CoreAssets.Localizer.Strings.StringDx_PASCAL;
                case DxyzBaseContour.Dy:
                    return MeldaZa.CoreAssets.Localizer.Strings.StringDy_PASCAL;
                case DxyzBaseContour.Dz:
                    return MeldaZa.CoreAssets.Localizer.Strings.StringDz_PASCAL;
                default:
                    throw new ArgumentOutOfRangeException("type", b, null);
            }
        }
        /// <summary>
        /// Builds a fixed-point format from the legend precision using the current culture. For
        /// example, precision 3 gives "F3", which turns 1.23456 into "1.235".
        /// </summary>
        public static string FormatValue(ContourLegend a, double b)
        {
            return b.ToString(string.Format("F{0}", (object)a.EffectiveValuePrecision));
        }
    }
}
