/*
 * Groups ClipperPath instances into a list of IntPoint lists. Each path object itself is stored,
 * not a copy, and the guard first rejects a null source.
 */
using System.Collections.Generic;
using ClipperLib;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace GeometryCalculations
{
    internal sealed class ClipperPathCollection : List<List<IntPoint>>
    {
        public ClipperPathCollection(IEnumerable<ClipperPath> clipperPolygons)
        {
            Guard.RequireNotNull(clipperPolygons, nameof(clipperPolygons),
                Component.Geometry, "{439609D4-AB75-4225-8BA9-F5BF5D9763B6}");

            AddRange(clipperPolygons);
        }
    }
}
