/*
 * Finds the snap candidate nearest to a fixed reference point and turns it into a
 * SnapToPointResult2. Callers pass points or edge results to the Consider methods, and then call
 * BuildResult. Those methods keep the closest candidate with its origin and info, and record the
 * origins of later candidates whose distance ties with it. Reset clears the best candidate but not
 * the tied-origin set. ShouldCollect tells callers whether more candidates are wanted.
 */
namespace GeometryCalculations
{
    using System.Collections.Generic;

    using MeldaZa.CoreAssets.Infrastructure.Data;

    public sealed class SnapResultCollector
    {
        private readonly Point3D referencePoint;

        private readonly CollectMode collectMode;

        private Point3D? bestPoint;

        private double bestDistance;

        private SnapToPointOrigin bestOrigin;

        private string bestOriginInfo;

        public SnapResultCollector(Point3D referencePoint, CollectMode collectMode)
        {
            this.referencePoint = referencePoint;
            this.collectMode = collectMode;
            this.Reset();
            this.SecondarySnapToPointOrigins = new HashSet<SnapToPointOrigin>();
        }

        public void Reset()
        {
            this.bestPoint = null;
            this.bestOriginInfo = null;
            this.bestDistance = double.MaxValue;
            this.bestOrigin = global::GeometryCalculations.SnapToPointOrigin.Invalid;
        }

        public void ConsiderCandidate(SnapToEdgeResult candidate, SnapToPointOrigin origin)
        {
            if (candidate == null)
            {
                return;
            }

            // The edge result's point is converted, and its edge origin info is carried along as
            // the candidate's origin info.
            Point3D point = global::MeldaZa.CoreAssets.Geometry.Helpers.PointsConverter.ToPoint3D(candidate.Point);
            this.ConsiderPointWithInfo(point, origin, candidate.SnapToEdgeOriginInfo);
        }

        public SnapToPointResult2 BuildResult()
        {
            if (!this.bestPoint.HasValue)
            {
                // With no candidate accepted, the result has an Invalid origin placed at the
                // reference point itself.
                return new SnapToPointResult2(global::GeometryCalculations.SnapToPointOrigin.Invalid, this.referencePoint);
            }

            return new SnapToPointResult2(this.bestOrigin, this.bestPoint.Value, this.bestOriginInfo, this.SecondarySnapToPointOrigins);
        }

        public void ConsiderPoint(Point3D? point, SnapToPointOrigin origin)
        {
            this.ConsiderPointWithInfo(point, origin, null);
        }

        public void ConsiderPointWithInfo(Point3D? point, SnapToPointOrigin origin, string originInfo)
        {
            if (!point.HasValue)
            {
                return;
            }

            // The first candidate is taken without comparison, so the starting MaxValue distance
            // is never compared against.
            if (!this.bestPoint.HasValue)
            {
                this.bestPoint = point;
                this.bestDistance = global::MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetDistance(point.Value, this.referencePoint);
                this.bestOrigin = origin;
                this.bestOriginInfo = originInfo;
                return;
            }

            double distance = global::MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetDistance(point.Value, this.referencePoint);
            // A replacement must be closer beyond the comparer's tolerance. For example, 2.0
            // against a best of 3.0 replaces it and clears tied origins, since they tied with the
            // old best.
            if (distance < this.bestDistance && !global::GeometryCalculations.CoordinateComparer.AreEqual(distance, this.bestDistance))
            {
                this.bestPoint = point;
                this.bestDistance = distance;
                this.bestOrigin = origin;
                this.bestOriginInfo = originInfo;
                this.SecondarySnapToPointOrigins.Clear();
                return;
            }

            // A tie within tolerance only adds the origin to the secondary set. The best
            // candidate's own origin is not in that set.
            if (global::GeometryCalculations.CoordinateComparer.AreEqual(distance, this.bestDistance))
            {
                this.SecondarySnapToPointOrigins.Add(origin);
            }
        }

        public HashSet<SnapToPointOrigin> SecondarySnapToPointOrigins { get; private set; }

        /// <summary>
        /// Since &amp;&amp; binds before ||, Strict wants candidates only until one is found,
        /// Populate always wants them, and any other mode never does.
        /// </summary>
        public bool ShouldCollect => this.collectMode == global::CollectMode.Strict && !this.bestPoint.HasValue || this.collectMode == global::CollectMode.Populate;

        public bool HasValidResult => this.bestPoint.HasValue;
    }
}
