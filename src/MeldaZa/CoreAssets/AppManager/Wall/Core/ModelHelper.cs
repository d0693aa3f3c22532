using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.Core
{
    /// <summary>
    /// Helpers on the storage model: label comparison, combination coefficients, coordinates.
    /// </summary>
    public static class ModelHelper
    {
        /// <summary>
        /// Digits kept by <see cref="CleanupCoordinates"/>: far below any modelling tolerance, but
        /// enough to drop binary noise such as 0.30000000000000004.
        /// </summary>
        private const int CoordinateDigits = 10;

        /// <summary>
        /// Whether two labels name the same item. Labels are unique regardless of case, so the
        /// comparison ignores case.
        /// </summary>
        public static bool LabelEquals(this string label, string otherLabel)
        {
            return string.Equals(label, otherLabel, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gives every service and ultimate load combination one coefficient per load case, in the
        /// order of the load cases: coefficients of cases that no longer exist are dropped and
        /// missing cases get a coefficient of 0.
        /// </summary>
        public static void AdjustNumberOfLoadCombinationCoefficients(WallStorageModel model)
        {
            foreach (LoadCombinationDefinition combination in model.ServiceLoadCombinations.Concat(model.UltimateLoadCombinations))
            {
                var coefficients = new List<LoadCaseCoefficient>(model.LoadCaseDefinitions.Count);
                foreach (LoadCaseDefinition loadCase in model.LoadCaseDefinitions)
                {
                    LoadCaseCoefficient existing = combination.LoadCaseCoefficients.FirstOrDefault(c => LabelEquals(c.LoadCase, loadCase.Case));
                    coefficients.Add(existing ?? new LoadCaseCoefficient(loadCase.Case, 0.0));
                }

                combination.LoadCaseCoefficients = coefficients;
            }
        }

        /// <summary>
        /// Rounds the coordinates of nodes, plate polygons, stiffeners and grid lines to
        /// <see cref="CoordinateDigits"/> decimals and turns negative zeros into zeros.
        /// </summary>
        public static void CleanupCoordinates(WallStorageModel model)
        {
            foreach (var node in model.Nodes)
            {
                node.Location = Cleanup(node.Location);
            }

            foreach (var plate in model.Plates)
            {
                foreach (var polygon in plate.Polygons ?? Enumerable.Empty<StorageModel.Entities.PolygonGeometry>())
                {
                    if (polygon.Points != null)
                    {
                        polygon.Points = polygon.Points.Select(Cleanup).ToList();
                    }
                }
            }

            foreach (var linearObject in model.LinearObjects)
            {
                linearObject.StartPoint = Cleanup(linearObject.StartPoint);
                linearObject.EndPoint = Cleanup(linearObject.EndPoint);
            }

            foreach (var gridLine in model.GridLines)
            {
                gridLine.Location = Cleanup(gridLine.Location);
                gridLine.Spacing = Cleanup(gridLine.Spacing);
            }
        }

        private static Point Cleanup(Point point)
        {
            return new Point(Cleanup(point.X), Cleanup(point.Y));
        }

        private static double Cleanup(double value)
        {
            double rounded = Math.Round(value, CoordinateDigits);
            return rounded == 0.0 ? 0.0 : rounded;
        }
    }
}
