/*
 * Computes the value ranges and drawing scales for wall and stiffener result diagrams, and decides
 * which diagram headers stay hidden. Callers first build a DiagramBounds from the analytical
 * model's grid lines, then pass it to a scale routine. That routine walks the solver's cached
 * results, tracks the minimum, the maximum and whether every value is zero, and turns the largest
 * magnitude into a scale factor. The only state the methods share is the three-digit rounding
 * constant, which keeps diagram values and their labels at the same precision.
 */
namespace CustomEntities
{
    using System;
    using System.Linq;
    using devDept.Geometry;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
    using MeldaZa.Products.Wall.Editor.Results.Diagrams;
    using EditorSupport;
    using MeshLoading;
    using DiagramKinds;
    internal static class DiagramHelpers
    {
        /// <summary>
        /// Used by GetForceValue, GetStiffenerEndForces and RoundToThreeDecimals, and matches the
        /// "F3" format in FormatThreeDecimals, so a rounded value and its label agree; for example
        /// 1.23456 becomes 1.235.
        /// </summary>
        private const int ConstantDigitsCount = 3; // Max digits after decimal point
        
        /// <summary>
        /// Only header items can be skipped here: every non-header item returns false whatever the
        /// solver options are.
        /// </summary>
        public static bool ShouldSkipDiagram(IWallProjectContext model, DiagramTreeItem diag)
        {
            if (diag.IsHeader)
            {
                // The stiffener internal force header is hidden whenever second-order effects are
                // part of the solution.
                if (diag.Category == DiagramCategory.StiffenerInternalForce && model.Model.SolverOptions.IncludeSecondOrderEffects)
                {
                    return true;
                }

                // The concrete shear header is hidden only when the shear strength check is
                // disabled; any other setting keeps it.
                if (diag.Category == DiagramCategory.WallConcreteShearForce &&
                    (model.Model.SolverOptions.CheckConcreteShearStrength == CheckConcreteShearStrength.Disabled))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The X and Y ranges come from the first and last grid lines, so both line lists must be
        /// non-empty, since Enumerable.First and Last throw on an empty sequence, and sorted
        /// ascending for Min to be below Max.
        /// </summary>
        internal static DiagramBounds ComputeBoundsFromLines(WallSolverState domain)
        {
            AnalyticalModel model = domain.OriginalAnalyticalModel;
            DiagramBounds summationVectors = new DiagramBounds();
            summationVectors.Max[0] = model.Lines.LinesX.Last();
            summationVectors.Min[0] = model.Lines.LinesX.First();
            summationVectors.Max[1] = model.Lines.LinesY.Last();
            summationVectors.Min[1] = model.Lines.LinesY.First();
            // The Z extent is one twentieth of the width plus the height; for example, LinesX from
            // 0 to 4 and LinesY from 0 to 6 give (4 + 6 - 0 - 0) / 20 = 0.5.
            summationVectors.Max[2] = ((summationVectors.Max[0] + summationVectors.Max[1] - summationVectors.Min[0] - summationVectors.Min[1]) / 20);
            summationVectors.Min[2] = 0;
            return summationVectors;
        }
        /// <summary>
        /// Gets the rounded cross-sectional force value for the given diagram type.
        /// </summary>
        internal static double GetForceValue(CrossSectionalForces data, DiagramType diagramType)
        {
            double returnedValue;
            switch (diagramType)
            {
                case DiagramType.Nuy:
                    returnedValue = data.Nuy;
                    break;
                case DiagramType.Vux:
                    returnedValue = data.Vux;
                    break;
                case DiagramType.Vuz:
                    returnedValue = data.Vuz;
                    break;
                case DiagramType.Mux:
                    returnedValue = data.Mux;
                    break;
                case DiagramType.Muy:
                    returnedValue = data.Muy;
                    break;
                case DiagramType.Muz:
                    returnedValue = data.Muz;
                    break;

                default:
                    // Stiffener types such as SPx are not handled here and land in this branch;
                    // they go through GetStiffenerEndForces instead.
                    throw new ArgumentOutOfRangeException("diagramType", diagramType, null);
            }
            // Rounding happens before the value reaches any min/max or zero test, so a value such
            // as 0.0004 rounds to 0 and counts as zero in the scale routines.
            returnedValue = Math.Round(returnedValue, ConstantDigitsCount);
            return returnedValue;
        }

        /// <summary>
        /// Each iteration covers the segment between grid rows lineIndex and lineIndex + 1, reading
        /// the cut above the lower row and the cut below the upper row, so both ends of every
        /// segment enter the range. If either cut is missing, the method returns false at once:
        /// valueScale stays 1, allValuesAreZero stays false, and min/max hold whatever was gathered
        /// so far.
        /// </summary>
        internal static bool TryComputeForceScale(WallSolverState domain, DiagramBounds summationVectors, DiagramType diagramType, int loadCombinationIndex, out double valueScale, out double minValue, out double maxValue, out bool allValuesAreZero)
        {
            valueScale = 1;
            allValuesAreZero = false;
            // Null means no value has been seen yet. With fewer than two Y lines the loop never
            // runs, and GetValueOrDefault then reports false rather than true.
            bool? allValuesAreZero_1 = null;

            // The seeds make the first value replace both bounds. If no segment is read, they
            // survive, maxLength becomes double.MaxValue and the resulting scale is essentially
            // zero.
            minValue = double.MaxValue;
            maxValue = double.MinValue;
            for (int lineIndex = 0; lineIndex < domain.OriginalAnalyticalModel.Lines.CountY - 1; lineIndex++)
            {
                CrossSectionalForces effForces = domain.EngineResultsCacheInUserUnits.GetCrossSectionalForces(loadCombinationIndex, lineIndex, SectionCut.AboveRow);
                CrossSectionalForces effForces2 = domain.EngineResultsCacheInUserUnits.GetCrossSectionalForces(loadCombinationIndex, lineIndex + 1, SectionCut.BelowRow);
                if (effForces != null && effForces2 != null)
                {
                    double y = GetForceValue(effForces, diagramType);

                    minValue = Math.Min(minValue, y);
                    maxValue = Math.Max(maxValue, y);
                    // Determine whether the forces in the current combination are 0 or not.
                    {
                        // The first value seeds the flag with its own zero test; the AND that
                        // follows then leaves it unchanged, and later values can only turn it
                        // false.
                        if (allValuesAreZero_1 == null)
                            allValuesAreZero_1 = isDoubleEqualToZero(y);

                        allValuesAreZero_1 = allValuesAreZero_1.Value && isDoubleEqualToZero(y);
                    }
                    // The same diagram component is read from the segment's upper end, so both
                    // ends feed the range and the zero flag.
                    y = GetForceValue(effForces2, diagramType);
                    minValue = Math.Min(minValue, y);
                    maxValue = Math.Max(maxValue, y);
                    // Determine whether the forces in the current combination are 0 or not.
                    {
                        allValuesAreZero_1 = allValuesAreZero_1.Value && isDoubleEqualToZero(y);
                    }
                }
                else
                    return false;

            }
            allValuesAreZero = allValuesAreZero_1.GetValueOrDefault();

            // Rough magnitude estimate for arrows length
            double maxLength = Math.Max(Math.Abs(minValue), Math.Abs(maxValue));
            // Assume arrows can be [0..1e9] units long
            double maxDisp = 1e9;
            // Bound it based on the summation vector's overall size.
            double sumSize = summationVectors.Max[0] - summationVectors.Min[0];
            // The 1e9 ceiling only matters when the bounds are wider than that; otherwise the
            // width of the bounds decides.
            if (maxDisp > sumSize)
                maxDisp = sumSize;
            // Aim for 1/4 of vector size
            maxDisp /= 4;
            // The floor prevents a division by zero when every value is zero; the scale then
            // becomes maxDisp / 1e-6.
            if (maxLength < 1e-6) {
                maxLength = 1e-6;
			}
            // For example, bounds 8 wide give maxDisp 2, and a largest magnitude of 50 gives a
            // scale of 0.04, so the biggest value is drawn 2 units long. The float cast keeps only
            // single precision.
            valueScale = (float)(maxDisp / maxLength);

            return true;
        }

        /// <summary>
        /// Maps each stiffener diagram type to the matching component at the stiffener's start and
        /// end. Wall types such as Nuy fall into the default branch and throw.
        /// </summary>
        internal static void GetStiffenerEndForces(StiffenerInternalForces stiffenerInternalForce, DiagramType diagramType, out double startingValue, out double endingValue)
        {
            switch (diagramType)
            {
                case DiagramType.SPx:
                    startingValue = stiffenerInternalForce.StartForces.Nx;
                    endingValue = stiffenerInternalForce.EndForces.Nx;
                    break;
                case DiagramType.SPy:
                    startingValue = stiffenerInternalForce.StartForces.Vy;
                    endingValue = stiffenerInternalForce.EndForces.Vy;
                    break;
                case DiagramType.SPz:
                    startingValue = stiffenerInternalForce.StartForces.Vz;
                    endingValue = stiffenerInternalForce.EndForces.Vz;
                    break;
                case DiagramType.STx:
                    startingValue = stiffenerInternalForce.StartForces.Tx;
                    endingValue = stiffenerInternalForce.EndForces.Tx;
                    break;
                case DiagramType.SMy:
                    startingValue = stiffenerInternalForce.StartForces.BMy;
                    endingValue = stiffenerInternalForce.EndForces.BMy;
                    break;
                case DiagramType.SMz:
                    startingValue = stiffenerInternalForce.StartForces.BMz;
                    endingValue = stiffenerInternalForce.EndForces.BMz;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("diagramType", diagramType, null);
            }
            startingValue = Math.Round(startingValue, ConstantDigitsCount);
            endingValue = Math.Round(endingValue, ConstantDigitsCount);

        }

        /// <summary>
        /// Calculates the scale value for stiffener diagrams.
        /// </summary>
        internal static void ComputeStiffenerScale(WallSolverState domain, AnalyticalModel model, DiagramType diagramType, int loadCombinationIndex, out double valueScale, out double minValue, out double maxValue, out bool allValuesAreZero)
        {
			{
				// Only entries whose CombinationIndex equals loadCombinationIndex count. If none
				// match, min and max keep their seeds and allValuesAreZero ends false.
				minValue = double.MaxValue;
				maxValue = double.MinValue;
				allValuesAreZero = false;
                bool? allValuesAreZero_1 = null;
                foreach (var stiffenerInternalForce in domain.EngineResultsCacheInUserUnits.StiffenerInternalForces)
                {
                    if (stiffenerInternalForce.CombinationIndex != loadCombinationIndex) continue;
                    double startingValue;
                    double endingValue;
                    
                    GetStiffenerEndForces(stiffenerInternalForce, diagramType, out startingValue, out endingValue);

                    maxValue = Math.Max(startingValue, maxValue);
                    maxValue = Math.Max(endingValue, maxValue);
                    minValue = Math.Min(minValue, startingValue);
                    minValue = Math.Min(minValue, endingValue);
                    // Determine whether the forces in the current combination are 0 or not.
                    {
                        if (allValuesAreZero_1 == null)
                            allValuesAreZero_1 = isDoubleEqualToZero(startingValue);

                        // Both ends of every matching stiffener must be zero for the flag to stay
                        // true.
                        allValuesAreZero_1 = allValuesAreZero_1.Value && isDoubleEqualToZero(startingValue) && isDoubleEqualToZero(endingValue);
                    }
                }
                allValuesAreZero = allValuesAreZero_1.GetValueOrDefault();

                double maxLength = Math.Max(Math.Abs(minValue), Math.Abs(maxValue));
                // Unlike the wall routines, this scale ignores the diagram bounds and uses the
                // model's minimum element size, or 10 when none is set.
                double fixedSize = 10; // Default to 10
                if (model.MinElementSize != null)
                    fixedSize = (double)model.MinElementSize;
                fixedSize /= 3;
                if (maxLength < 1e-6)
                    maxLength = 1e-6;
                // For example, a MinElementSize of 0.3 gives 0.1, and a largest magnitude of 20
                // gives 0.005, then 0.025 after the factor of 5, so that value is drawn 0.5 long,
                // which is 5/3 of the element size.
                valueScale = fixedSize / maxLength;

				valueScale *= 5;
            }
        
        }

        /// <summary>
        /// Y follows the grid rows as in ComputeBoundsFromLines, but X is centred on zero with a
        /// width equal to the Y span. For example, LinesY from 0 to 6 give X from -3 to 3 and a Z
        /// extent of (3 + 6 + 3 - 0) / 20 = 0.6.
        /// </summary>
        internal static DiagramBounds ComputeSymmetricBounds(WallSolverState domain)
        {
            DiagramBounds summationVectors = new DiagramBounds();

            var lines2D = domain.OriginalAnalyticalModel.Lines;

            summationVectors.Max[1] = lines2D.LinesY.Last();
            summationVectors.Min[1] = lines2D.LinesY.First();
            summationVectors.Min[0] = -0.5 * (summationVectors.Max[1] - summationVectors.Min[1]);
            summationVectors.Max[0] = 0.5 * (summationVectors.Max[1] - summationVectors.Min[1]);
            summationVectors.Max[2] = ((summationVectors.Max[0] + summationVectors.Max[1] - summationVectors.Min[0] - summationVectors.Min[1]) / 20);
            summationVectors.Min[2] = 0;
            return summationVectors;
        }
 
        /// <summary>
        /// Get Concrete Shear Strengths range
        /// </summary>
		internal static bool TryComputeShearScale(WallSolverState domain, DiagramBounds summationVectors, DiagramType diagramType, bool shouldGetMinMaxAndScaleFromUltimateConcreteStrength, out double valueScale, out double minValue, out double maxValue, out double ultimateConcreteStrengthMinVaue, out double ultimateConcreteStrengthMaxValue, out bool allValuesAreZero)
        {
            bool? allValuesAreZero_1 = null;
            // An early return from the first loop leaves all four range outputs at 0 and the scale
            // at 1.
            minValue = maxValue = ultimateConcreteStrengthMinVaue = ultimateConcreteStrengthMaxValue = 0;
            valueScale = 1;
            double currentMin = double.MaxValue;
            double currentMax = double.MinValue;
            allValuesAreZero = false;

            // The envelope is chosen only by this flag and the row; no load combination index
            // enters these lookups.
            bool shouldGetDiagramAtStress = diagramType == DiagramType.WallVERUInterceptAtAxial;

            // The first pass collects PhiVc at both ends of each segment, in the same row pairing
            // as TryComputeForceScale, and fills minValue and maxValue.
            for (int lineIndex = 0; lineIndex < domain.OriginalAnalyticalModel.Lines.CountY - 1; lineIndex++)
            {
                WallConcreteShearStrengthEnvelope effForces = domain.EngineResultsCacheInUserUnits.GetWallShearEnvelope(shouldGetDiagramAtStress, lineIndex, SectionCut.AboveRow);
                WallConcreteShearStrengthEnvelope effForces2 = domain.EngineResultsCacheInUserUnits.GetWallShearEnvelope(shouldGetDiagramAtStress, lineIndex + 1, SectionCut.BelowRow);
                if (effForces != null && effForces2 != null)
                {
                    double y = (double)effForces.PhiVc;
                    // Determine whether the forces in the current combination are 0 or not.
                    {
                        if (allValuesAreZero_1 == null)
                            allValuesAreZero_1 = isDoubleEqualToZero(y);

                        allValuesAreZero_1 = allValuesAreZero_1.Value && isDoubleEqualToZero(y);
                    }
                    currentMin = Math.Min(currentMin, y);
                    currentMax = Math.Max(currentMax, y);
                    y = (double)effForces2.PhiVc;
                    currentMin = Math.Min(currentMin, y);
                    currentMax = Math.Max(currentMax, y);
                    // Determine whether the forces in the current combination are 0 or not.
                    {
                        allValuesAreZero_1 = allValuesAreZero_1.Value && isDoubleEqualToZero(y);
                    }
                }
                else
                    return false;

            }

            maxValue = currentMax;
            minValue = currentMin;
            // Reseeding keeps the Vu pass separate from the PhiVc range. If that pass is skipped,
            // the ultimate outputs end as double.MaxValue and double.MinValue, and the Min/Max
            // merge below leaves the PhiVc range unchanged.
            currentMin = double.MaxValue;
            currentMax = double.MinValue;

            if (shouldGetMinMaxAndScaleFromUltimateConcreteStrength)
            {
                for (int lineIndex = 0; lineIndex < domain.OriginalAnalyticalModel.Lines.CountY - 1; lineIndex++)
                {
                    // The second pass reads Vu from the same envelopes. Its values share the zero
                    // flag with PhiVc, so allValuesAreZero is true only if both quantities are
                    // zero everywhere.
                    WallConcreteShearStrengthEnvelope effForces = domain.EngineResultsCacheInUserUnits.GetWallShearEnvelope(shouldGetDiagramAtStress, lineIndex, SectionCut.AboveRow);
                    WallConcreteShearStrengthEnvelope effForces2 = domain.EngineResultsCacheInUserUnits.GetWallShearEnvelope(shouldGetDiagramAtStress, lineIndex + 1, SectionCut.BelowRow);
                    if (effForces != null && effForces2 != null)
                    {
                        double y = (double)effForces.Vu;
                        currentMin = Math.Min(currentMin, y);
                        currentMax = Math.Max(currentMax, y);
                        // Determine whether the forces in the current combination are 0 or not.
                        {
                            if (allValuesAreZero_1 == null)
                                allValuesAreZero_1 = isDoubleEqualToZero(y);

                            allValuesAreZero_1 = allValuesAreZero_1.Value && isDoubleEqualToZero(y);
                        }
                        y = (double)effForces2.Vu;
                        currentMin = Math.Min(currentMin, y);
                        currentMax = Math.Max(currentMax, y);
                        // Determine whether the forces in the current combination are 0 or not.
                        {
                            allValuesAreZero_1 = allValuesAreZero_1.Value && isDoubleEqualToZero(y);
                        }
                    }
                    else
                        return false;

                }
            }

            ultimateConcreteStrengthMinVaue = currentMin;
            ultimateConcreteStrengthMaxValue = currentMax;
            // The scale uses the union of both ranges; for example, PhiVc from 10 to 40 and Vu
            // from -5 to 60 give a largest magnitude of 60.
            currentMin = Math.Min(ultimateConcreteStrengthMinVaue, minValue);
            currentMax = Math.Max(ultimateConcreteStrengthMaxValue, maxValue);
            allValuesAreZero = allValuesAreZero_1.GetValueOrDefault();

            // Rough magnitude estimate for arrows length
            double maxLength = Math.Max(Math.Abs(currentMin), Math.Abs(currentMax));
            // Assume arrows can be [0..1e9] units long
            double maxDisp = 1e9;
            // Bound it based on the summation vector's overall size.
            double sumSize = summationVectors.Max[0] - summationVectors.Min[0];
            if (maxDisp > sumSize)
                maxDisp = sumSize;
            // Aim for 1/4 of vector size
            maxDisp /= 4;
            if (maxLength < 1e-6)
                maxLength = 1e-6;
            // Computed as in TryComputeForceScale: a quarter of the bounds width, capped at 1e9,
            // divided by the largest magnitude.
            valueScale = (float)(maxDisp / maxLength);

            return true;
        }
       
        #region Helpers

        /// <summary>
        /// Adds Summation to X when axis is true and to Y otherwise; Z never changes. The point
        /// passed in is modified rather than a new one returned.
        /// </summary>
        internal static void OffsetPoint(Point3D p, bool axis, double Summation)
        {
            if (axis)
            {
                p.X += Summation;
                return;
            }
            else
            {
                p.Y += Summation;
                return;
            }
        }
        /// <summary>
        /// Display the digits after decimal point only for the number before applying the diagram values.
        /// </summary>
        /// <param name="number"></param>
        public static double RoundToThreeDecimals(double number)
        {
           // Uses the same precision as the values fed into the diagrams, so a number shown next
           // to a diagram matches the rounded force.
           return Math.Round(number, ConstantDigitsCount);

        }

        /// <summary>
        /// Convert the number to string representation of the value.
        /// </summary>
        /// <param name="value"></param>
        public static string FormatThreeDecimals(double value)
        {
            // Always writes exactly three decimals in the current culture's format; for example,
            // 2.5 becomes "2.500".
            return value.ToString("F3");
        }
        /// <summary>
        /// Checks for a given double value if is zero or not.
        /// </summary>
        /// <param name="input"></param>
        private static bool isDoubleEqualToZero(double input)
        {
            // The 1e-8 tolerance lies well below the 0.001 step left by rounding to three
            // decimals, so a rounded force counts as zero only if it rounded to exactly 0; the
            // shear values are not rounded first.
            return Math.Abs(input) <= 1e-8;
        }
        #region Helper Class
        /// <summary>
        /// Used element by element to specify direction and magnitude of offset applied to forces.
        /// </summary>
        public sealed class DiagramBounds
        {
            /// <summary>
            /// Index 0 holds the X range and index 1 the Y range, as filled from the grid lines;
            /// index 2 holds the Z extent. The fields are readonly but the arrays are not, and
            /// callers write their elements through Min and Max.
            /// </summary>
            private readonly double[] _min;
            private readonly double[] _max;
            public DiagramBounds()
            {
                _min = new double[3];
                _max = new double[3];
            }

            public double[] Min
            {
                get
                {
                    return _min;
                }
            }

            public double[] Max
            {
                get
                {
                    return _max;
                }
            }
        }
#endregion
#endregion

    }
}
