/*
 * Design helpers that scan the active load combinations and write the governing results into
 * Solver2's shared fields. Most scanning methods first take fallback results or indices from row
 * Solver2.Iterations. They then loop over combinations 1 to DesignState.CombinationCount whose
 * CombinationLevels entry is 1, and compare column 1 of Solver2's force arrays against thresholds
 * built from the section properties. Each keeps the combination with the largest result, and
 * because the comparison is strict the earliest combination wins a tie. SelectShearSection calls
 * ComputeSectionStresses and sums its maxima, so the Solver2 inputs and the combination data must
 * be set first.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace App.Design
{
    [StandardModule]
    internal sealed class ForceCalc
    {

        public const double UnitFactor = 1.0;

        public static double UnitDamping(ref double value)
        {
            double result = 1.0;
            return result;
        }


        /// <summary>
        /// Reads shared fields only: 0.2 · √MomentArm · SectionDepth / (ForceLimitLow /
        /// Coefficient04). For example, MomentArm 25, SectionDepth 100, ForceLimitLow 50 and
        /// Coefficient04 1 give 0.2 · 5 · 100 / 50 = 2.
        /// </summary>
        public static double DampingRatio(ref double value)
        {
            double result = 0.2 * Math.Sqrt(DesignState.MomentArm) * WallAnalysis2.SectionDepth / (WallAnalysis2.ForceLimitLow / DesignState.Coefficient04);
            return result;
        }


        public static double ComputeResistance(short index, float width, float depth, double force)
        {
            double result = 0.0;
            return result;
        }
    }

    [StandardModule]
    internal sealed class SectionDesigner
    {
        /// <summary>
        /// Finds the combination that needs the most shear steel. It stores that amount in
        /// RequiredShearSteel, along with the combination's demand, both force magnitudes, its
        /// index, and a spacing limit in Bias. RequiredShearSteel and Bias start at −1, so any
        /// combination that passes a threshold replaces them.
        /// </summary>
        public static void SelectCriticalSection(byte sectionCode)
        {
            Solver2.RequiredShearSteel = -1.0;
            Solver2.Bias = -1.0;
            Solver2.BestValue = Solver2.Demand[Solver2.Iterations, 1];
            Solver2.ErrorMargin = Math.Abs(Solver2.ExtraA[Solver2.Iterations, 1]);
            Solver2.Baseline = Math.Abs(Solver2.ExtraB[Solver2.Iterations, 1]);
            Solver2.BestSegment = Solver2.Iterations;
            // A threshold factor that falls as depth grows: EffectiveDepth 150 gives 230 / 1150 =
            // 0.2.
            double num = 230.0 / (1000.0 + Solver2.EffectiveDepth);
            double num2 = num * Solver2.Stiffness * Solver2.CoverDepth * Solver2.EffectiveDepth;
            double num3 = 0.18 * Solver2.Stiffness * Solver2.CoverDepth * Solver2.EffectiveDepth;
            double num4 = 0.125 * Solver2.Viscosity * Solver2.CoverDepth * Solver2.EffectiveDepth;
            double num5 = 0.38 * Solver2.Damping * Math.Pow(Solver2.Capacity, 2.0) / Solver2.SurfacePerimeter;
            double num6 = 0.25 * num5;
            // Math.Tan takes radians, and its reciprocal num7 divides the ExtraA term below.
            double value = 0.6108652382777778;
            double num7 = 1.0 / Math.Tan(value);
            // The spacing limit is 0.7 · EffectiveDepth capped at 600, with half of it as the
            // tighter limit. EffectiveDepth 1000 gives 600 and 300, while 400 gives 280 and 140.
            double num8 = 0.7 * Solver2.EffectiveDepth;
            if (num8 > 600.0)
            {
                num8 = 600.0;
            }
            double num9 = num8 / 2.0;
            double num10 = 0.85 * Solver2.Inertia;
            checked
            {
                short num11 = (short)DesignState.CombinationCount;
                
                
                for (short num12 = 1; num12 <= num11; num12++)
                {
                    if (DesignState.CombinationLevels[num12] == 1)
                    {
                        // −2 marks a combination that passes neither threshold. It can never beat
                        // the starting −1, so such a combination is never selected.
                        double num13 = -2.0;
                        double num14 = -1.0;
                        double num15 = Solver2.Demand[num12, 1];
                        double num16 = Math.Abs(Solver2.ExtraB[num12, 1]);
                        double num17 = Math.Abs(Solver2.ExtraA[num12, 1]);
                        // Only ExtraB above num2 counts. The part above num3 is divided by
                        // SectionWidth · EffectiveDepth, and the tighter spacing applies when
                        // ExtraB exceeds num4 or ExtraA exceeds num6.
                        if (num16 > num2)
                        {
                            double num18 = num16 - num3;
                            if (num18 <= 0.0)
                            {
                                num18 = 0.0;
                            }
                            num14 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(num16 > num4 | num17 > num6, num9, num8));
                            num13 = num18 / (Solver2.SectionWidth * Solver2.EffectiveDepth);
                        }
                        double num19 = 0.0;
                        // An ExtraA demand first lifts the −2 marker to 0 so the two contributions
                        // add. Its term counts twice, and the spacing falls back to the tighter
                        // limit if ExtraB set none.
                        if (num17 > num6)
                        {
                            if (num13 < 0.0)
                            {
                                num13 = 0.0;
                            }
                            num19 = num17 / (2.0 * num10 * Solver2.SectionWidth * num7);
                            if (num14 < 0.0)
                            {
                                num14 = num9;
                            }
                        }
                        num13 += 2.0 * num19;
                        if (num13 > Solver2.RequiredShearSteel)
                        {
                            Solver2.BestValue = num15;
                            Solver2.ErrorMargin = num17;
                            Solver2.Baseline = num16;
                            Solver2.BestSegment = num12;
                            Solver2.RequiredShearSteel = num13;
                            Solver2.Bias = num14;
                        }
                    }
                }
                
                // A value above −0.0001 means some combination was selected, and its steel is
                // raised to the minimum num20. Otherwise the steel is set to 0 and Bias stays −1.
                if (Solver2.RequiredShearSteel > -0.0001)
                {
                    double num20 = 0.06 * Math.Sqrt(Solver2.SectionHeight) * Solver2.CoverDepth / (Solver2.SectionWidth / DesignState.Coefficient04);
                    if (Solver2.RequiredShearSteel < num20)
                    {
                        Solver2.RequiredShearSteel = num20;
                    }
                }
                else
                {
                    Solver2.RequiredShearSteel = 0.0;
                }
            }
        }


        /// <summary>
        /// Finds the largest values of two stress measures over the active combinations, and where
        /// they occur. The ExtraD/ExtraA term feeds both Damp and Weight. The ExtraC term, computed
        /// only when Mode is 0, feeds both ResidualA and ResidualB, so each pair and its indices
        /// end up equal. Maxima start at 0 and indices at Iterations, and an index changes only
        /// when a combination yields a positive value.
        /// </summary>
        public static void ComputeSectionStresses()
        {
            Solver2.ResidualA = 0.0;
            Solver2.ResidualB = 0.0;
            Solver2.Damp = 0.0;
            Solver2.Weight = 0.0;
            Solver2.RowCount = Solver2.Iterations;
            Solver2.ColumnCount = Solver2.Iterations;
            Solver2.DampSegment = Solver2.Iterations;
            Solver2.WeightSegment = Solver2.Iterations;
            double value = 0.6108652382777778;
            double num = 1.0 / Math.Tan(value);
            // ShapeType 1 reduces Length and Breadth by 20 percent before they enter the
            // thresholds num5 and num6.
            double num2 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.MultiplyObject(Microsoft.VisualBasic.Interaction.IIf(Solver2.ShapeType == 1, 0.8, 1.0), Solver2.Length));
            double num3 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.MultiplyObject(Microsoft.VisualBasic.Interaction.IIf(Solver2.ShapeType == 1, 0.8, 1.0), Solver2.Breadth));
            double num4 = 0.45 * Solver2.Perimeter / (1.7 * Solver2.Inertia);
            double num5 = 0.18 * Solver2.Stiffness * num2 * Solver2.ClampX;
            double num6 = 0.18 * Solver2.Stiffness * num3 * Solver2.ClampY;
            double num7 = 0.38 * Solver2.Damping * Math.Pow(Solver2.Capacity, 2.0) / Solver2.SurfacePerimeter;
            double num8 = 0.25 * num7;
            checked
            {
                short num9 = (short)DesignState.CombinationCount;
                
                for (short num10 = 1; num10 <= num9; num10++)
                {
                    if (DesignState.CombinationLevels[num10] == 1)
                    {
                        double num11 = 0.0;
                        double num12 = 0.0;
                        double num13 = 0.0;
                        double num14 = 0.0;
                        float num15 = (float)Solver2.Demand[num10, 1];
                        float num16 = (float)Math.Abs(Solver2.ExtraC[num10, 1]);
                        float num17 = (float)Math.Abs(Solver2.ExtraD[num10, 1]);
                        float num18 = (float)Math.Abs(Solver2.ExtraA[num10, 1]);
                        float num19 = (float)Math.Abs(Solver2.DemandUpper[num10, 1]);
                        float num20 = (float)Math.Abs(Solver2.DemandLower[num10, 1]);
                        double num21 = 0.0;
                        // num17 − 0.5 · (num17 − num6) is the mean of demand and threshold: 10
                        // against 6 gives 8, which squares to 64. The ExtraA term is added in
                        // quadrature.
                        if (num17 > num6)
                        {
                            num21 = Math.Pow(num17 - 0.5 * (num17 - num6), 2.0);
                        }
                        if (num18 > num8)
                        {
                            num21 += Math.Pow(num4 * num18, 2.0);
                        }
                        num11 = num * Math.Sqrt(num21) / Solver2.InitialStress;
                        num12 = num11;
                        if (Solver2.Mode == 0 & num16 > num5)
                        {
                            num13 = num * (num16 - 0.5 * (num16 - num5)) / Solver2.InitialStress;
                            num14 = num13;
                        }
                        if (num13 > Solver2.ResidualA)
                        {
                            Solver2.ResidualA = num13;
                            Solver2.RowCount = num10;
                        }
                        if (num14 > Solver2.ResidualB)
                        {
                            Solver2.ResidualB = num14;
                            Solver2.ColumnCount = num10;
                        }
                        if (num11 > Solver2.Damp)
                        {
                            Solver2.Damp = num11;
                            Solver2.DampSegment = num10;
                        }
                        if (num12 > Solver2.Weight)
                        {
                            Solver2.Weight = num12;
                            Solver2.WeightSegment = num10;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Keeps the largest ExtraA-only shear term in Reserve; it is SelectCriticalSection's
        /// expression without the doubling. Bias becomes 0 when a combination is found, and Reserve
        /// falls back to 0 otherwise. It then runs ComputeSectionStresses and sums the results into
        /// Pressure.
        /// </summary>
        public static void SelectShearSection()
        {
            Solver2.Reserve = -1.0;
            Solver2.Bias = -1.0;
            Solver2.BestValue = Solver2.Demand[Solver2.Iterations, 1];
            Solver2.ErrorMargin = Math.Abs(Solver2.ExtraA[Solver2.Iterations, 1]);
            Solver2.Baseline = Math.Abs(Solver2.ExtraB[Solver2.Iterations, 1]);
            Solver2.Pressure = 0.0;
            double num = 0.38 * Solver2.Damping * Math.Pow(Solver2.Capacity, 2.0) / Solver2.SurfacePerimeter;
            double num2 = 0.25 * num;
            double value = 0.6108652382777778;
            double num3 = 1.0 / Math.Tan(value);
            double num4 = 0.85 * Solver2.Inertia;
            double num5 = 0.7 * Solver2.EffectiveDepth;
            if (num5 > 300.0)
            {
                num5 = 300.0;
            }
            checked
            {
                short num6 = (short)DesignState.CombinationCount;
                
                
                for (short num7 = 1; num7 <= num6; num7++)
                {
                    if (DesignState.CombinationLevels[num7] == 1)
                    {
                        double num8 = -2.0;
                        double num9 = Solver2.Demand[num7, 1];
                        double num10 = Math.Abs(Solver2.ExtraA[num7, 1]);
                        double num11 = Math.Abs(Solver2.ExtraB[num7, 1]);
                        if (num10 > num2)
                        {
                            num8 = num10 / (2.0 * num4 * Solver2.SectionWidth * num3);
                            if (num8 > Solver2.Reserve)
                            {
                                Solver2.BestValue = num9;
                                Solver2.ErrorMargin = num10;
                                Solver2.Baseline = num11;
                                Solver2.BestSegment = num7;
                                Solver2.Reserve = num8;
                                Solver2.Bias = 0.0;
                            }
                        }
                    }
                }
                if (Solver2.Reserve < 0.0)
                {
                    Solver2.Reserve = 0.0;
                }
                SectionDesigner.ComputeSectionStresses();
                // Because the pairs are equal, this is twice Damp plus twice ResidualA: 0.3 and
                // 0.1 give 0.8.
                Solver2.Pressure = Solver2.Damp + Solver2.Weight + Solver2.ResidualA + Solver2.ResidualB;
            }
        }


        /// <summary>
        /// Divides a combined stress by 0.25 · SectionHeight for each active combination. The
        /// ExtraB and ExtraA terms are added, or combined as the root of their squares when
        /// SectionKind is 3. For example, terms 3 and 4 give 7, or 5 when SectionKind is 3, and
        /// SectionHeight 20 turns these into ratios 1.4 and 1.0. Only a ratio above 1.00001 sets
        /// Status, to 7 when designCase is 1 and 8 otherwise; otherwise Status is left unchanged.
        /// </summary>
        public static void ValidateDesignSection(ref byte designCase)
        {
            double num = 0.25 * Solver2.SectionHeight;
            double num2 = -1.0;
            checked
            {
                short num3 = (short)DesignState.CombinationCount;
                
                for (short num4 = 1; num4 <= num3; num4++)
                {
                    if (DesignState.CombinationLevels[num4] == 1)
                    {
                        double num5 = Math.Abs(Solver2.ExtraB[num4, 1]);
                        double num6 = Math.Abs(Solver2.ExtraA[num4, 1]);
                        double num7 = num5 / (Solver2.CoverDepth * Solver2.EffectiveDepth);
                        double num8 = num6 * Solver2.Perimeter / (1.7 * Solver2.Inertia * Solver2.Inertia);
                        double num10;
                        if (Solver2.SectionKind == 3)
                        {
                            double num9 = Math.Sqrt(num7 * num7 + num8 * num8);
                            num10 = num9;
                        }
                        else
                        {
                            num10 = num7 + num8;
                        }
                        double num11 = num10 / num;
                        if (num11 > num2)
                        {
                            // A new maximum resets Bias, RequiredShearSteel and BestValue to 0,
                            // and records the combination's force magnitudes and index.
                            num2 = num11;
                            Solver2.Bias = 0.0;
                            Solver2.RequiredShearSteel = 0.0;
                            Solver2.BestValue = 0.0;
                            Solver2.ErrorMargin = num6;
                            Solver2.Baseline = num5;
                            Solver2.BestSegment = num4;
                        }
                    }
                }
                if (num2 > 1.00001)
                {
                    if (designCase == 1)
                    {
                        Solver2.Status = 7;
                    }
                    else
                    {
                        Solver2.Status = 8;
                    }
                }
            }
        }


        /// <summary>
        /// GetPrimaryLoad and GetSecondaryLoad return Solver2.ClampX and ClampY unchanged.
        /// </summary>
        public static double GetPrimaryLoad()
        {
            double result = Solver2.ClampX;
            return result;
        }


        public static double GetSecondaryLoad()
        {
            double result = Solver2.ClampY;
            return result;
        }
    }
}
