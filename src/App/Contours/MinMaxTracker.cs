/*
 * Tracks the smallest and largest end force of one diagram type and combination for each stiffener
 * assignment id, so stiffener labels can be limited to extreme values. CollectMinMax must run
 * before the instance IsNearExtremum; it first clears earlier data, and any id it never saw
 * reports false. Both ends are rounded to three decimals, the same way the renderer rounds them,
 * so a label value can match its stored extreme.
 */
using CustomEntities;
using DiagramKinds;
using MeshLoading;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using System;
using System.Collections.Generic;

namespace App.Contours
{
    internal sealed class MinMaxTracker
    {
        #region Public Methods



        public void CollectMinMax(WallSolverState anEngineData,
            DiagramType aForceType, int aCombinationIndex)
        {
            _dataPerReinfCountId.Clear();
            foreach (var internalForces in anEngineData.EngineResultsCacheInUserUnits.StiffenerInternalForces)
            {
                if (internalForces.CombinationIndex == aCombinationIndex)
                {
                    var meshElement = anEngineData.OriginalAnalyticalModel.GetStiffenerElement(internalForces.StiffenerElementId);
                    double left;
                    double right;
                    DiagramHelpers.GetStiffenerEndForces(internalForces, aForceType, out left, out right);
                    left = DiagramHelpers.RoundToThreeDecimals(left);
                    right = DiagramHelpers.RoundToThreeDecimals(right);
                    MinMax cur;
                    // The first result seen for an assignment id creates its entry, and later
                    // results widen it.
                    if (!_dataPerReinfCountId.TryGetValue(meshElement.LinearObject.Assignments.Id, out cur))
                    {
                        cur = new MinMax();
                        _dataPerReinfCountId[meshElement.LinearObject.Assignments.Id] = cur;
                    }
                    cur.Min = Math.Min(cur.Min, left);
                    cur.Min = Math.Min(cur.Min, right);
                    cur.Max = Math.Max(cur.Max, left);
                    cur.Max = Math.Max(cur.Max, right);
                }
            }
        }

        /// <summary>
        /// An absolute check against both bounds using Tolerance, with a strict less-than. With a
        /// min of -2.5, -2.4995 counts as near and -2.498 does not.
        /// </summary>
        public static bool IsNearExtremum(double aMin, double aMax, double aV)
        {

            return Math.Abs(aV - aMin) < Tolerance || Math.Abs(aV - aMax) < Tolerance;
        }

        public bool IsNearExtremum(int aReinforceId, double aVal)
        {
            MinMax current;
            return _dataPerReinfCountId.TryGetValue(aReinforceId, out current) && IsNearExtremum(current.Min, current.Max, aVal);
        }

        #endregion

        #region Private fields

        private readonly Dictionary<int, MinMax> _dataPerReinfCountId = new Dictionary<int, MinMax>();
        public static double Tolerance = 0.001;

        #endregion
    }
}
