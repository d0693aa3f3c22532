/*
 * Wraps a sequence of Clipper integer points as a list, copying them in their original order after
 * the guard rejects a null source.
 */
using System.Collections.Generic;
using ClipperLib;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace GeometryCalculations
{
    internal sealed class ClipperPath : List<IntPoint>
    {
        public ClipperPath(IEnumerable<IntPoint> intPoints)
        {
            Guard.RequireNotNull(intPoints, nameof(intPoints), Component.Geometry, "{7B821BA3-CE7E-4F93-A14F-807A798741B0}");
            AddRange(intPoints);
        }
    }
}
