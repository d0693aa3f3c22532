/*
 * Pairs a contours drawing parameter key, which must not be null, with a drawing payload that can
 * be set later and has no fixed type.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;

namespace EditorSupport
{
    internal sealed class ContoursDrawingData2
    {
        public ContoursDrawingData2(ContoursDrawingParameters key)
        {
            Key = key ?? throw new ArgumentNullException(nameof(key));
        }

        public ContoursDrawingParameters Key { get; }

        public object DrawingData { get; set; }
    }
}
