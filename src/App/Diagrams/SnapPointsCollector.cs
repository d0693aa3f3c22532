using devDept.Geometry;

namespace App.Diagrams
{
    /// <summary>
    /// Gathers snap candidates for one cursor position and keeps the best of them.
    /// </summary>
    internal sealed class SnapPointsCollector
    {
        private readonly Point3D referencePoint;
        private readonly SnapPointsCollectorMode mode;
        private Point3D bestPoint;
        private SnapMode bestMode;
        private double bestDistance;

        public SnapPointsCollector(Point3D referencePoint, SnapPointsCollectorMode mode)
        {
            this.referencePoint = referencePoint;
            this.mode = mode;
        }

        public bool HasValidResult => bestPoint != null;

        /// <summary>
        /// Whether the next snap category should still be tried.
        /// </summary>
        public bool ShouldCollect => mode == SnapPointsCollectorMode.ClosestMatch && !HasValidResult;

        /// <summary>
        /// Considers a candidate; a null candidate (nothing in reach) is ignored.
        /// </summary>
        public void Collect(Point3D point, SnapMode snapMode)
        {
            if (point == null)
            {
                return;
            }

            double distance = Point2D.Distance(point, referencePoint);
            if (bestPoint == null || distance < bestDistance)
            {
                bestPoint = point;
                bestMode = snapMode;
                bestDistance = distance;
            }
        }

        public void ResetResults()
        {
            bestPoint = null;
            bestMode = SnapMode.None;
        }

        public SnapToPointResult RetrieveResult()
        {
            return new SnapToPointResult(bestPoint, bestMode);
        }
    }
}
