/*
 * Folds a linearly varying area load into a uniform one for a single mesh element, so the element
 * carries one constant load. The linear load is sampled at the element's mid-height, and the
 * sampled Wx, Wy and Wz are added onto the uniform load, if one is given.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;


namespace MeshLoading {
    internal static class AreaLoadMerger {
        public static IUniformAreaLoadAssignment MergeAreaLoads(MeshElement element, IUniformAreaLoadAssignment uniformLoad, ILinearAreaLoadAssignment linearLoad) {
            if (element == null) throw new ArgumentNullException(nameof(element));
            // Null is returned only when both loads are absent; a null element is rejected before
            // this check.
            if (uniformLoad == null && linearLoad == null) return null;

            // With no uniform load, the linear part is added onto this default-constructed
            // assignment.
            IUniformAreaLoadAssignment result = new UniformAreaLoadAssignment();

            if (uniformLoad != null)
                result = new UniformAreaLoadAssignment(uniformLoad);

            if (linearLoad != null) {
                double bottomY = linearLoad.BottomY;
                double topY = linearLoad.TopY;
                double half = 0.5;

                double midY = half * (element.BottomLeftJoint.Location.Y +
                                      element.TopLeftJoint.Location.Y);

                double inverseHeight = 1.0 / (topY - bottomY);

                // Linear interpolation between the bottom and top values: with BottomY 0, TopY 4,
                // midY 1, BottomWx 10 and TopWx 2, wx = (3·10 + 1·2)/4 = 8.
                float wx = (float)(inverseHeight * ((topY - midY) * linearLoad.BottomWx +
                                                    (midY - bottomY) * linearLoad.TopWx));

                float wy = (float)(inverseHeight * ((topY - midY) * linearLoad.BottomWy +
                                                    (midY - bottomY) * linearLoad.TopWy));

                float wz = (float)(inverseHeight * ((topY - midY) * linearLoad.BottomWz +
                                                    (midY - bottomY) * linearLoad.TopWz));

                result.Wx += wx;
                result.Wy += wy;
                result.Wz += wz;
            }
            return result;
        }
    }
}
