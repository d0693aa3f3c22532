/*
 * Designs every element for the combinations whose CellTypes entry is 1, the ultimate-load ones,
 * and writes per-element results into DesignState. For each element, ComputeUltimateLoads converts
 * the inputs into OptimizerState fields and validates offsets and reinforcement limits. It then
 * fetches forces from DesignState.Solver four times: for a flexural search, for a shear pass in
 * each of two directions using CheckSectionAdequacy and FindGoverningCapacity, and for a final
 * FindGoverningShear pass. Static OptimizerState fields carry the forces, depths and results
 * between these methods, so each stage relies on what was set just before it. A validation error
 * skips the element's design. A first-direction shear error skips the rest of the element's shear
 * work. A flexural error is stored and then cleared.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace Design;

[StandardModule]
internal sealed class UltimateLoadDesign
{
    [MethodImpl(MethodImplOptions.NoOptimization)]
    public static void ComputeUltimateLoads()
    {
        // These six three-slot buffers are filled by GetUltimateForces at indices 1 and 2 for one
        // element and combination. Slot 0 is never used, and every call overwrites the buffers.
        float[] array = new float[3];
        float[] array2 = new float[3];
        float[] array3 = new float[3];
        float[] array4 = new float[3];
        float[] array5 = new float[3];
        float[] array6 = new float[3];
        // Each array is indexed from 1 to ElementCount. Cycles, Nodes, ShearCombosY and TieCombos
        // record the governing combination of the flexural, first shear, second shear and final
        // stages. Paths records the flexural error code and Pixels the shear error code.
        DesignState.UltimateStatus = new byte[checked(DesignState.ElementCount + 1)];
        DesignState.FlexuralAreas = new double[checked(DesignState.ElementCount + 1)];
        DesignState.WeightFactors = new float[checked(DesignState.ElementCount + 1)];
        DesignState.Cycles = new short[checked(DesignState.ElementCount + 1)];
        DesignState.FlexuralParamsY = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Noise = new double[checked(DesignState.ElementCount + 1)];
        DesignState.FlexuralAxials = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Paths = new short[checked(DesignState.ElementCount + 1)];
        DesignState.ShearAreasX = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Nodes = new short[checked(DesignState.ElementCount + 1)];
        DesignState.Edges = new double[checked(DesignState.ElementCount + 1)];
        DesignState.ShearMomentsX = new double[checked(DesignState.ElementCount + 1)];
        DesignState.ShearForcesX = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Normals = new double[checked(DesignState.ElementCount + 1)];
        DesignState.ShearAreasY = new double[checked(DesignState.ElementCount + 1)];
        DesignState.ShearCombosY = new short[checked(DesignState.ElementCount + 1)];
        DesignState.ShearAxialsY = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Splines = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Segments = new double[checked(DesignState.ElementCount + 1)];
        DesignState.ShearSpacingsY = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Beams = new double[checked(DesignState.ElementCount + 1)];
        DesignState.TieLengths = new double[checked(DesignState.ElementCount + 1)];
        DesignState.TieCombos = new short[checked(DesignState.ElementCount + 1)];
        DesignState.Slabs = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Plates = new double[checked(DesignState.ElementCount + 1)];
        DesignState.TieShears = new double[checked(DesignState.ElementCount + 1)];
        DesignState.TieFlags = new short[checked(DesignState.ElementCount + 1)];
        DesignState.TieSpacings = new double[checked(DesignState.ElementCount + 1)];
        DesignState.Pixels = new short[checked(DesignState.ElementCount + 1)];
        // These force tables are indexed [combination, position], with position 1 or 2 matching
        // the buffer slots, and they are refilled for each element.
        OptimizerState.AxialForces = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.OutOfPlaneForces = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.InPlaneForces = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.MomentsX = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.MomentsY = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.InPlaneForcesB = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.InPlaneForcesC = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.MomentAngles = new double[checked(DesignState.CombinationCount + 1), 3];
        OptimizerState.AxialTolerances = new double[checked(DesignState.CombinationCount + 1)];
        OptimizerState.FirstCombination = 0;
        // FirstCombination becomes the first combination with CellTypes 1, or stays 0. The
        // initialisation loop below runs before the check at the end, so the result arrays are
        // zeroed even when the run then stops.
        short num = DesignState.CombinationCount;
        for (short num2 = 1; num2 <= num; num2 = checked((short)(num2 + 1)))
        {
            if (DesignState.CellTypes[num2] == 1)
            {
                OptimizerState.FirstCombination = num2;
                break;
            }
        }
        short num6 = DesignState.ElementCount;
        for (short num5 = 1; num5 <= num6; num5 = checked((short)(num5 + 1)))
        {
            // Sets defaults of zero and FirstCombination as the governing combination. An element
            // that fails validation keeps these defaults apart from its two error codes.
            DesignState.UltimateStatus[num5] = 0;
            DesignState.FlexuralAreas[num5] = 0.0;
            DesignState.WeightFactors[num5] = 0f;
            DesignState.Cycles[num5] = OptimizerState.FirstCombination;
            DesignState.FlexuralParamsY[num5] = 0.0;
            DesignState.Noise[num5] = 0.0;
            DesignState.FlexuralAxials[num5] = 0.0;
            DesignState.Paths[num5] = 0;
            DesignState.ShearAreasX[num5] = 0.0;
            DesignState.Nodes[num5] = OptimizerState.FirstCombination;
            DesignState.Edges[num5] = 0.0;
            DesignState.ShearMomentsX[num5] = 0.0;
            DesignState.ShearForcesX[num5] = 0.0;
            DesignState.Normals[num5] = 0.0;
            DesignState.ShearAreasY[num5] = 0.0;
            DesignState.ShearCombosY[num5] = OptimizerState.FirstCombination;
            DesignState.ShearAxialsY[num5] = 0.0;
            DesignState.Splines[num5] = 0.0;
            DesignState.Segments[num5] = 0.0;
            DesignState.ShearSpacingsY[num5] = 0.0;
            DesignState.Beams[num5] = 0.0;
            DesignState.TieLengths[num5] = 0.0;
            DesignState.TieCombos[num5] = OptimizerState.FirstCombination;
            DesignState.Slabs[num5] = 0.0;
            DesignState.Plates[num5] = 0.0;
            DesignState.TieShears[num5] = 0.0;
            DesignState.TieSpacings[num5] = 0.0;
            DesignState.Pixels[num5] = 0;
        }
        // Stops the run through the VB Err object. The preset message survives because RunDesign
        // substitutes the exception text only when ErrorMessage is empty.
        if (OptimizerState.FirstCombination == 0)
        {
            DesignState.ErrorMessage = "There is no ultimate-load combination defined";
            Information.Err().Clear();
            Information.Err().Raise(6);
        }
        short num10 = DesignState.ElementCount;
        for (short num9 = 1; num9 <= num10; num9 = checked((short)(num9 + 1)))
        {
            var text = num9 + "/" + DesignState.ElementCount;
            var text2 = text;
            DesignState.ShowCounter(ref text2);
            Application.DoEvents();
            DesignState.WaitWhileSuspended();
            // ErrorCode must start at 0 for each element, since every later stage tests it.
            OptimizerState.ErrorCode = 0;
            OptimizerState.ScaleFlag = DesignState.ScaleFlags[num9];
            // Lengths, strengths, offsets and forces are multiplied by the DesignState unit
            // factors here and divided by the same factors when results are stored. Losses feeds
            // LengthX and Gains feeds LengthY.
            OptimizerState.LengthX = DesignState.Losses[num9] * DesignState.LengthUnit;
            OptimizerState.LengthY = DesignState.Gains[num9] * DesignState.LengthUnit;
            OptimizerState.SymmetryMode = DesignState.SymmetryModes[num9];
            OptimizerState.OpeningSizes[1] = DesignState.OpeningSizes[num9, 1];
            OptimizerState.OpeningSizes[2] = DesignState.OpeningSizes[num9, 2];
            OptimizerState.EdgeThicknessB[1] = DesignState.EdgeThicknesses[num9, 1];
            OptimizerState.EdgeThicknessB[2] = DesignState.EdgeThicknesses[num9, 2];
            OptimizerState.HasOpenings = 0;
            // Either opening dimension above 0.0001 marks the element as having openings, which in
            // this method skips the first-direction shear pass.
            if (OptimizerState.OpeningSizes[1] > 0.0001 | OptimizerState.OpeningSizes[2] > 0.0001)
            {
                OptimizerState.HasOpenings = 1;
            }
            // Each steel strength is the input value times StressUnit, capped at its own limit,
            // then multiplied by StrengthReduction. Example: 60 × 1000 = 60000 stays under a
            // MaxLoad of 80000, then × 0.5 gives 30000. SteelModulus carries the same reduction,
            // so YieldStrain equals the unreduced ratio whenever no cap applies.
            OptimizerState.FlexuralYield = DesignState.SteelStrengths[num9] * DesignState.StressUnit;
            if (OptimizerState.FlexuralYield > DesignState.MaxLoad)
            {
                OptimizerState.FlexuralYield = DesignState.MaxLoad;
            }
            OptimizerState.FlexuralYield *= DesignState.StrengthReduction;
            OptimizerState.UpperLimit = DesignState.SteelStrengths[num9] * DesignState.StressUnit;
            if (OptimizerState.UpperLimit > DesignState.MaxCapacity)
            {
                OptimizerState.UpperLimit = DesignState.MaxCapacity;
            }
            OptimizerState.UpperLimit *= DesignState.StrengthReduction;
            OptimizerState.ShearYield = DesignState.SteelStrengths[num9] * DesignState.StressUnit;
            if (OptimizerState.ShearYield > DesignState.NominalLoad)
            {
                OptimizerState.ShearYield = DesignState.NominalLoad;
            }
            OptimizerState.ShearYield *= DesignState.StrengthReduction;
            OptimizerState.SteelModulus = DesignState.StrengthReduction * DesignState.SteelModuli[num9] * DesignState.StressUnit;
            OptimizerState.YieldStrain = OptimizerState.FlexuralYield / OptimizerState.SteelModulus;
            OptimizerState.LowerRate = 0.0 - OptimizerState.UpperLimit / OptimizerState.SteelModulus;
            // num13 is the concrete strength in internal units; GetDefaultRatio and ClampRatio
            // receive it as a float.
            var num13 = DesignState.ConcreteStrengths[num9] * DesignState.StressUnit;
            var num14 = Tuning.GetDefaultRatio((float)num13);
            OptimizerState.StrainRatio = Tuning.ClampRatio((float)num13);
            OptimizerState.ConcreteStiffness = num14 * Tuning.GetBaseFactor(DesignState.ConcreteTypes[num9]) * num13;
            // CappedStrength is min(num13, MinLoad). RootStrength takes the square root of this
            // capped value before the next line overwrites CappedStrength with base factor ×
            // capped value. Swapping those two lines would take the root of the scaled strength.
            OptimizerState.CappedStrength = num13;
            if (OptimizerState.CappedStrength > DesignState.MinLoad)
            {
                OptimizerState.CappedStrength = DesignState.MinLoad;
            }
            OptimizerState.RootStrength = Tuning.GetBaseFactor(DesignState.ConcreteTypes[num9]) * Math.Sqrt(OptimizerState.CappedStrength);
            OptimizerState.CappedStrength = Tuning.GetBaseFactor(DesignState.ConcreteTypes[num9]) * OptimizerState.CappedStrength;
            // The coefficient that SelectCoefficient picks from the converted input scales both
            // the capped and the root strength alike.
            var num15 = DesignState.CoefficientInputs[num9] * DesignState.CoefficientUnit;
            var num16 = OptimizerState.SelectCoefficient(ref num15);
            OptimizerState.ScaledStrength = num16 * OptimizerState.CappedStrength;
            OptimizerState.ScaledRootStrength = num16 * OptimizerState.RootStrength;
            // GetReducedStrength works in input units, so the strength is divided back by
            // StressUnit before the call and the result is multiplied by StressUnit after it.
            var num17 = (float)(num13 / DesignState.StressUnit);
            OptimizerState.ReducedRootStrength = Tuning.GetReducedStrength(ref num17, ref DesignState.ConcreteTypes[num9]) * DesignState.StressUnit;
            OptimizerState.SupportType = DesignState.SupportTypes[num9];
            OptimizerState.OffsetAY = DesignState.OffsetsA[num9, 2] * DesignState.LengthUnit;
            OptimizerState.OffsetAX = DesignState.OffsetsA[num9, 1] * DesignState.LengthUnit;
            OptimizerState.OffsetBY = DesignState.OffsetsB[num9, 2] * DesignState.LengthUnit;
            OptimizerState.OffsetBX = DesignState.OffsetsB[num9, 1] * DesignState.LengthUnit;
            // For SupportType 3 the X offsets are replaced so both directions leave the same clear
            // span. The longer side's offset becomes the Y offset plus half the length difference.
            // Example: LengthX 10, LengthY 6 and OffsetAY 1 give OffsetAX 3, and 10 − 2·3 = 6 −
            // 2·1 = 4. With LengthX 6 and LengthY 10, OffsetAX becomes 1 and OffsetAY becomes 3.
            // The else branch copies the Y offsets into X before it changes Y.
            if (OptimizerState.SupportType == 3)
            {
                if (OptimizerState.LengthX >= OptimizerState.LengthY)
                {
                    OptimizerState.OffsetAX = OptimizerState.OffsetAY + 0.5 * (OptimizerState.LengthX - OptimizerState.LengthY);
                    OptimizerState.OffsetBX = OptimizerState.OffsetBY + 0.5 * (OptimizerState.LengthX - OptimizerState.LengthY);
                }
                else
                {
                    OptimizerState.OffsetAX = OptimizerState.OffsetAY;
                    OptimizerState.OffsetBX = OptimizerState.OffsetBY;
                    OptimizerState.OffsetAY = OptimizerState.OffsetAX + 0.5 * (OptimizerState.LengthY - OptimizerState.LengthX);
                    OptimizerState.OffsetBY = OptimizerState.OffsetBX + 0.5 * (OptimizerState.LengthY - OptimizerState.LengthX);
                }
            }
            // Each offset is raised to at least DesignHelpers.MinimumOffset.
            if (OptimizerState.OffsetAY < DesignHelpers.MinimumOffset)
            {
                OptimizerState.OffsetAY = DesignHelpers.MinimumOffset;
            }
            if (OptimizerState.OffsetAX < DesignHelpers.MinimumOffset)
            {
                OptimizerState.OffsetAX = DesignHelpers.MinimumOffset;
            }
            if (OptimizerState.OffsetBY < DesignHelpers.MinimumOffset)
            {
                OptimizerState.OffsetBY = DesignHelpers.MinimumOffset;
            }
            if (OptimizerState.OffsetBX < DesignHelpers.MinimumOffset)
            {
                OptimizerState.OffsetBX = DesignHelpers.MinimumOffset;
            }
            // Sets error 5 when opposite offsets would meet, because twice an offset must stay
            // more than 0.0001 below the length. Example: LengthX 10 with OffsetAX 5 gives 10 >
            // 9.9999, so the element gets no design.
            if (2.0 * OptimizerState.OffsetAX > OptimizerState.LengthX - 0.0001)
            {
                OptimizerState.ErrorCode = 5;
            }
            if (2.0 * OptimizerState.OffsetAY > OptimizerState.LengthY - 0.0001)
            {
                OptimizerState.ErrorCode = 5;
            }
            if (2.0 * OptimizerState.OffsetBX > OptimizerState.LengthX - 0.0001)
            {
                OptimizerState.ErrorCode = 5;
            }
            if (2.0 * OptimizerState.OffsetBY > OptimizerState.LengthY - 0.0001)
            {
                OptimizerState.ErrorCode = 5;
            }
            // Validation passed. Otherwise the else branch only records the error code in Paths
            // and Pixels, and the element keeps its defaults.
            if (OptimizerState.ErrorCode == 0)
            {
                // Reinforcement limits arrive as percentages, so 0.25 becomes 0.0025. A minimum
                // above the maximum sets error 6, which skips the flexural search. The shear
                // stages still run, because ErrorCode is cleared after the flexural results are
                // stored.
                OptimizerState.MinRatio = DesignState.MinReinforcement[num9] / 100.0;
                OptimizerState.MaxRatio = DesignState.MaxReinforcement[num9] / 100.0;
                if (OptimizerState.MinRatio > OptimizerState.MaxRatio)
                {
                    OptimizerState.ErrorCode = 6;
                }
                // Flexural outputs are reset before InitializeGeometry, so a skipped search stores
                // zeros and FirstCombination.
                OptimizerState.FlexuralArea = 0.0;
                OptimizerState.TrialResult = 0.0;
                OptimizerState.BestIndex = OptimizerState.FirstCombination;
                OptimizerState.BestParamY = 0.0;
                OptimizerState.BestParamZ = 0.0;
                OptimizerState.GoverningAxial = 0.0;
                OptimizerState.InitializeGeometry();
                short num18 = DesignState.CombinationCount;
                // First fetch. Every combination is read, but tolerances and moment angles are
                // computed only for ultimate ones. The AxialForces from this fetch are reused by
                // every shear stage.
                for (short num20 = 1; num20 <= num18; num20 = checked((short)(num20 + 1)))
                {
                    var b = DesignState.Solver.GetUltimateForces(num9, num20, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                    // A solver return of 1 stops the whole run with an empty ErrorMessage, which
                    // RunDesign then fills from the exception.
                    if (b == 1)
                    {
                        DesignState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }
                    for (var num19 = 1; num19 <= 2; num19++)
                    {
                        OptimizerState.AxialForces[num20, num19] = array[num19] * DesignState.ForceUnit;
                        OptimizerState.MomentsX[num20, num19] = array5[num19] * DesignState.MomentUnit;
                        OptimizerState.MomentsY[num20, num19] = array6[num19] * DesignState.MomentUnit;
                    }
                    if (DesignState.CellTypes[num20] == 1)
                    {
                        // The tolerance is the larger of 10 and 1% of the first-slot axial force's
                        // magnitude: 2500 gives 25, while 500 gives 5 and so stays 10.
                        OptimizerState.AxialTolerances[num20] = 10.0;
                        if (OptimizerState.AxialTolerances[num20] < 0.01 * Math.Abs(OptimizerState.AxialForces[num20, 1]))
                        {
                            OptimizerState.AxialTolerances[num20] = 0.01 * Math.Abs(OptimizerState.AxialForces[num20, 1]);
                        }
                        for (var num22 = 1; num22 <= 2; num22++)
                        {
                            // A MomentsY of magnitude below 0.0001 becomes +0.0001 so the quotient
                            // never divides by zero. The angle atan(|Mx|/|My|) then lies between 0
                            // and π/2. Example: Mx 3 with My 0 gives atan(30000), just under π/2.
                            if (Math.Abs(OptimizerState.MomentsY[num20, num22]) < 0.0001)
                            {
                                OptimizerState.MomentsY[num20, num22] = 0.0001;
                            }
                            OptimizerState.MomentAngles[num20, num22] = Math.Atan(Math.Abs(OptimizerState.MomentsX[num20, num22]) / Math.Abs(OptimizerState.MomentsY[num20, num22]));
                        }
                    }
                }
                // Both search steps run only while ErrorCode is 0. With error 6, the stored
                // results are the resets made above.
                if (OptimizerState.ErrorCode == 0)
                {
                    OptimizerState.ComputeSearchBounds();
                }
                if (OptimizerState.ErrorCode == 0)
                {
                    OptimizerState.RefineBestCandidate();
                }
                // Flexural results go back to input units: area times Lambda, TrialResult times
                // 100 as a float, parameters divided by MomentUnit, axial force divided by
                // ForceUnit.
                DesignState.FlexuralAreas[num9] = OptimizerState.FlexuralArea * DesignState.Lambda;
                DesignState.WeightFactors[num9] = (float)(OptimizerState.TrialResult * 100.0);
                DesignState.Cycles[num9] = OptimizerState.BestIndex;
                DesignState.FlexuralParamsY[num9] = OptimizerState.BestParamY / DesignState.MomentUnit;
                DesignState.Noise[num9] = OptimizerState.BestParamZ / DesignState.MomentUnit;
                DesignState.FlexuralAxials[num9] = OptimizerState.GoverningAxial / DesignState.ForceUnit;
                DesignState.Paths[num9] = OptimizerState.ErrorCode;
                // Runs after the flexural results are stored and before ErrorCode is cleared, so
                // the shear stages start from code 0 even when flexure failed.
                OptimizerState.ComputeSectionParameters();
                OptimizerState.ErrorCode = 0;
                short num24 = DesignState.CombinationCount;
                // Second fetch. InPlaneForces takes the second buffer and OutOfPlaneForces the
                // fourth, scaled by MomentUnit. OutOfPlaneForces is never refetched, so both shear
                // directions and FindGoverningShear use these values.
                for (short num21 = 1; num21 <= num24; num21 = checked((short)(num21 + 1)))
                {
                    var b2 = DesignState.Solver.GetUltimateForces(num9, num21, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                    if (b2 == 1)
                    {
                        DesignState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }
                    for (var num25 = 1; num25 <= 2; num25++)
                    {
                        OptimizerState.InPlaneForces[num21, num25] = array2[num25] * DesignState.ForceUnit;
                        OptimizerState.OutOfPlaneForces[num21, num25] = array4[num25] * DesignState.MomentUnit;
                    }
                }
                // First shear direction: depth from GetPrimaryLimit, shear length LengthY (times
                // Scale when ScaleFlag is 1) and SpringConst LengthX. The governors are reset so
                // that flexural values cannot leak into the stored shear results.
                OptimizerState.EffectiveDepth = GetPrimaryLimit();
                OptimizerState.ShearLength = OptimizerState.LengthY;
                if (OptimizerState.ScaleFlag == 1)
                {
                    OptimizerState.ShearLength = DesignState.Scale * OptimizerState.ShearLength;
                }
                OptimizerState.SpringConst = OptimizerState.LengthX;
                OptimizerState.MaxSpacing = -1.0;
                OptimizerState.ShearArea = 0.0;
                OptimizerState.GoverningAxial = 0.0;
                OptimizerState.GoverningMoment = 0.0;
                OptimizerState.GoverningShear = 0.0;
                OptimizerState.BestIndex = OptimizerState.FirstCombination;
                // With openings this pass is skipped and stores ShearArea 0, MaxSpacing −1 divided
                // by LengthUnit, and error 0. Passing 1 makes CheckSectionAdequacy report an
                // overload here as error 7.
                if (OptimizerState.HasOpenings == 0)
                {
                    byte a = 1;
                    CheckSectionAdequacy(ref a);
                    if (OptimizerState.ErrorCode == 0)
                    {
                        FindGoverningCapacity(DesignState.ConcreteTypes[num9]);
                    }
                }
                // Pixels is written here and again after the second direction. A first-direction
                // error skips the second pass, so the later write repeats this code.
                DesignState.ShearAreasX[num9] = OptimizerState.ShearArea * DesignState.AreaPerLengthUnit;
                DesignState.Nodes[num9] = OptimizerState.BestIndex;
                DesignState.Edges[num9] = OptimizerState.GoverningAxial / DesignState.ForceUnit;
                DesignState.ShearMomentsX[num9] = OptimizerState.GoverningMoment / DesignState.MomentUnit;
                DesignState.ShearForcesX[num9] = OptimizerState.GoverningShear / DesignState.ForceUnit;
                DesignState.Normals[num9] = OptimizerState.MaxSpacing / DesignState.LengthUnit;
                DesignState.Pixels[num9] = OptimizerState.ErrorCode;
                // Third fetch. InPlaneForces is replaced with the third buffer for the second
                // direction, while AxialForces and OutOfPlaneForces are kept.
                short num26 = DesignState.CombinationCount;
                for (short num23 = 1; num23 <= num26; num23 = checked((short)(num23 + 1)))
                {
                    var b3 = DesignState.Solver.GetUltimateForces(num9, num23, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                    if (b3 == 1)
                    {
                        DesignState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }
                    for (var num27 = 1; num27 <= 2; num27++)
                    {
                        OptimizerState.InPlaneForces[num23, num27] = array3[num27] * DesignState.ForceUnit;
                    }
                }
                // The second direction swaps roles: depth from GetSecondaryLimit, shear length
                // LengthX, SpringConst LengthY. Unlike the first pass it runs even with openings,
                // but it is skipped once a first-direction error is set. Passing 0 makes an
                // overload here error 8.
                OptimizerState.EffectiveDepth = GetSecondaryLimit();
                OptimizerState.ShearLength = OptimizerState.LengthX;
                if (OptimizerState.ScaleFlag == 1)
                {
                    OptimizerState.ShearLength = DesignState.Scale * OptimizerState.ShearLength;
                }
                OptimizerState.SpringConst = OptimizerState.LengthY;
                OptimizerState.MaxSpacing = -1.0;
                OptimizerState.ShearArea = 0.0;
                OptimizerState.GoverningAxial = 0.0;
                OptimizerState.GoverningMoment = 0.0;
                OptimizerState.GoverningShear = 0.0;
                OptimizerState.BestIndex = OptimizerState.FirstCombination;
                if (OptimizerState.ErrorCode == 0)
                {
                    byte a2 = 0;
                    CheckSectionAdequacy(ref a2);
                }
                if (OptimizerState.ErrorCode == 0)
                {
                    FindGoverningCapacity(DesignState.ConcreteTypes[num9]);
                }
                DesignState.ShearAreasY[num9] = OptimizerState.ShearArea * DesignState.AreaPerLengthUnit;
                DesignState.ShearCombosY[num9] = OptimizerState.BestIndex;
                DesignState.ShearAxialsY[num9] = OptimizerState.GoverningAxial / DesignState.ForceUnit;
                DesignState.Splines[num9] = OptimizerState.GoverningMoment / DesignState.MomentUnit;
                DesignState.Segments[num9] = OptimizerState.GoverningShear / DesignState.ForceUnit;
                DesignState.ShearSpacingsY[num9] = OptimizerState.MaxSpacing / DesignState.LengthUnit;
                DesignState.Pixels[num9] = OptimizerState.ErrorCode;
                // Fourth fetch. InPlaneForcesB and InPlaneForcesC are filled from the second and
                // third buffers before FindGoverningShear runs.
                short num28 = DesignState.CombinationCount;
                for (short num30 = 1; num30 <= num28; num30 = checked((short)(num30 + 1)))
                {
                    var b4 = DesignState.Solver.GetUltimateForces(num9, num30, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                    if (b4 == 1)
                    {
                        DesignState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }
                    for (var num29 = 1; num29 <= 2; num29++)
                    {
                        OptimizerState.InPlaneForcesB[num30, num29] = array2[num29] * DesignState.ForceUnit;
                        OptimizerState.InPlaneForcesC[num30, num29] = array3[num29] * DesignState.ForceUnit;
                    }
                }
                OptimizerState.TieArea = 0.0;
                OptimizerState.TieLength = 0.0;
                // When FindGoverningShear is skipped, TieArea and TieLength store 0. TieCombos,
                // Slabs, Plates, TieShears and TieSpacings then receive what the second shear pass
                // left.
                if (OptimizerState.ErrorCode == 0)
                {
                    FindGoverningShear();
                }
                DesignState.Beams[num9] = OptimizerState.TieArea * DesignState.AreaPerLengthUnit;
                DesignState.TieLengths[num9] = OptimizerState.TieLength * DesignState.Lambda;
                DesignState.TieCombos[num9] = OptimizerState.BestIndex;
                DesignState.Slabs[num9] = OptimizerState.GoverningAxial / DesignState.ForceUnit;
                DesignState.Plates[num9] = OptimizerState.GoverningMoment / DesignState.MomentUnit;
                DesignState.TieShears[num9] = OptimizerState.GoverningShear / DesignState.ForceUnit;
                DesignState.TieSpacings[num9] = OptimizerState.MaxSpacing / DesignState.LengthUnit;
            }
            else
            {
                DesignState.Paths[num9] = OptimizerState.ErrorCode;
                DesignState.Pixels[num9] = OptimizerState.ErrorCode;
            }
        }
    }

    /// <summary>
    /// Scans the ultimate combinations for the largest required ShearArea in the current direction
    /// and records that combination's forces and spacing limit. The governors start from
    /// FirstCombination's forces. If no combination needs area, those forces are kept, ShearArea
    /// ends at 0 and MaxSpacing at −1.
    /// </summary>
    public static void FindGoverningCapacity(byte a)
    {
        OptimizerState.ShearArea = -1.0;
        OptimizerState.MaxSpacing = -1.0;
        OptimizerState.GoverningAxial = OptimizerState.AxialForces[OptimizerState.FirstCombination, 1];
        OptimizerState.GoverningMoment = Math.Abs(OptimizerState.OutOfPlaneForces[OptimizerState.FirstCombination, 1]);
        OptimizerState.GoverningShear = Math.Abs(OptimizerState.InPlaneForces[OptimizerState.FirstCombination, 1]);
        OptimizerState.BestIndex = OptimizerState.FirstCombination;
        // num and num2 scale LoadFactor × ShearLength × EffectiveDepth by the reduced and
        // unreduced root strength. num3 is LoadFactor × ReducedRootStrength × OuterArea² /
        // TotalPerimeter, the base threshold for out-of-plane force.
        var num = DesignState.LoadFactor * OptimizerState.ReducedRootStrength * OptimizerState.ShearLength * OptimizerState.EffectiveDepth;
        var num2 = DesignState.LoadFactor * OptimizerState.RootStrength * OptimizerState.ShearLength * OptimizerState.EffectiveDepth;
        var num3 = DesignState.LoadFactor * OptimizerState.ReducedRootStrength * Math.Pow(OptimizerState.OuterArea, 2.0) / OptimizerState.TotalPerimeter;
        double num13;
        short num4 = DesignState.CombinationCount;
        for (short num5 = 1; num5 <= num4; num5 = checked((short)(num5 + 1)))
        {
            if (DesignState.CellTypes[num5] == 1)
            {
                // num8 is the required area and num9 the spacing, with −2 and −1 marking "not
                // needed". A combination that needs nothing keeps −2, below the starting ShearArea
                // of −1, so it can never govern.
                var num8 = -2.0;
                var num9 = -1.0;
                var num10 = OptimizerState.AxialForces[num5, 1];
                var num11 = Math.Abs(OptimizerState.InPlaneForces[num5, 1]);
                var num12 = Math.Abs(OptimizerState.OutOfPlaneForces[num5, 1]);
                // The axial factor is lowered by nonnegative axial force, raised by negative axial
                // force, and never drops below 0. Example with GrossArea 100: axial 25000 gives 1
                // − 25000/50000 = 0.5, and axial −20000 gives 1 + 20000/200000 = 1.1.
                if (num10 >= 0.0)
                {
                    num13 = 1.0 - Math.Abs(num10) / (500.0 * OptimizerState.GrossArea);
                }
                else
                {
                    num13 = 1.0 + Math.Abs(num10) / (2000.0 * OptimizerState.GrossArea);
                }
                if (num13 < 0.0)
                {
                    num13 = 0.0;
                }
                var num14 = 2.0 * num13 * num;
                var num15 = 0.5;
                // Area is needed only when |V| exceeds half of num14 = 2 × factor × num. The
                // excess over num14, floored at 0, picks the spacing. Up to 4 × num2 the spacing
                // is the smaller of half the depth and 24; beyond that it is the smaller of a
                // quarter of the depth and 12. Example: depth 20 gives 10 below the limit and 5
                // above it.
                if (num11 > num15 * num14)
                {
                    var num16 = num11 - num14;
                    if (num16 <= 0.0)
                    {
                        num16 = 0.0;
                    }
                    var num17 = 4.0 * num2;
                    if (num16 <= num17)
                    {
                        num9 = 0.5 * OptimizerState.EffectiveDepth;
                        if (num9 > 24.0)
                        {
                            num9 = 24.0;
                        }
                    }
                    else if (num16 > num17)
                    {
                        num9 = 0.25 * OptimizerState.EffectiveDepth;
                        if (num9 > 12.0)
                        {
                            num9 = 12.0;
                        }
                    }
                    // The area is the excess divided by LoadFactor × ShearYield × EffectiveDepth,
                    // so a |V| between half of num14 and num14 yields an area of 0 that can still
                    // govern.
                    num8 = num16 / (DesignState.LoadFactor * OptimizerState.ShearYield * OptimizerState.EffectiveDepth);
                }
                var num18 = 0.0;
                // The out-of-plane factor is sqrt(1 − N / (4 × ReducedRootStrength × GrossArea)).
                // It is taken as 0 once the term is at most 1e-5, so a large positive N lets any
                // nonzero out-of-plane force exceed the threshold.
                num13 = 1.0 - num10 / (4.0 * OptimizerState.ReducedRootStrength * OptimizerState.GrossArea);
                if (num13 <= 1E-05)
                {
                    num13 = 0.0;
                }
                else
                {
                    num13 = Math.Sqrt(num13);
                }
                var num19 = num13 * num3;
                if (num12 > num19)
                {
                    // Above the threshold, num8 is raised to at least 0 so the out-of-plane term
                    // adds to a real value. num18 is |T| / (2 × LoadFactor × 0.85 × EnclosedArea ×
                    // ShearYield). The spacing becomes 0.125 × EnclosedPerimeter if unset or
                    // larger, and never exceeds 12.
                    if (num8 < 0.0)
                    {
                        num8 = 0.0;
                    }
                    var num20 = 0.85 * OptimizerState.EnclosedArea;
                    num18 = num12 / (2.0 * DesignState.LoadFactor * num20 * OptimizerState.ShearYield);
                    if (num9 < 0.0 | num9 > 0.125 * OptimizerState.EnclosedPerimeter)
                    {
                        num9 = 0.125 * OptimizerState.EnclosedPerimeter;
                    }
                    if (num9 > 12.0)
                    {
                        num9 = 12.0;
                    }
                }
                // The total counts num18 twice. The strict comparison keeps the earlier
                // combination on ties.
                num8 += 2.0 * num18;
                if (num8 > OptimizerState.ShearArea)
                {
                    OptimizerState.GoverningAxial = num10;
                    OptimizerState.GoverningMoment = num12;
                    OptimizerState.GoverningShear = num11;
                    OptimizerState.BestIndex = num5;
                    OptimizerState.ShearArea = num8;
                    OptimizerState.MaxSpacing = num9;
                }
            }
        }
        // A governing area gets a floor of max(0.75 × ReducedRootStrength, 50) × ShearLength /
        // ShearYield. Example: ReducedRootStrength 40 gives 30, which is raised to 50; with
        // ShearLength 12 and ShearYield 60000 the floor is 0.01. An untouched −1 becomes 0.
        if (OptimizerState.ShearArea > -0.0001)
        {
            num13 = 0.75 * OptimizerState.ReducedRootStrength;
            if (num13 < 50.0)
            {
                num13 = 50.0;
            }
            var num21 = num13 * OptimizerState.ShearLength / OptimizerState.ShearYield;
            if (OptimizerState.ShearArea < num21)
            {
                OptimizerState.ShearArea = num21;
            }
        }
        else
        {
            OptimizerState.ShearArea = 0.0;
        }
    }

    /// <summary>
    /// Scans the ultimate combinations for the largest TieArea driven by out-of-plane force alone,
    /// together with its TieLength and spacing. Only FirstCombination's forces are preloaded and
    /// BestIndex is not reset. When no combination exceeds the threshold, the stored combination is
    /// therefore the one left by the second shear pass.
    /// </summary>
    public static void FindGoverningShear()
    {
        OptimizerState.TieArea = -1.0;
        OptimizerState.MaxSpacing = -1.0;
        OptimizerState.GoverningAxial = OptimizerState.AxialForces[OptimizerState.FirstCombination, 1];
        OptimizerState.GoverningMoment = Math.Abs(OptimizerState.OutOfPlaneForces[OptimizerState.FirstCombination, 1]);
        OptimizerState.GoverningShear = Math.Abs(OptimizerState.InPlaneForces[OptimizerState.FirstCombination, 1]);
        OptimizerState.TieLength = 0.0;
        var num = DesignState.LoadFactor * OptimizerState.ReducedRootStrength * Math.Pow(OptimizerState.OuterArea, 2.0) / OptimizerState.TotalPerimeter;
        // Despite its name, lengthX holds the smaller of the two element lengths; it enters the
        // TieLength floor.
        var lengthX = OptimizerState.LengthY;
        if (lengthX > OptimizerState.LengthX)
        {
            lengthX = OptimizerState.LengthX;
        }
        short num2 = DesignState.CombinationCount;
        for (short num3 = 1; num3 <= num2; num3 = checked((short)(num3 + 1)))
        {
            if (DesignState.CellTypes[num3] == 1)
            {
                var num6 = -2.0;
                var num7 = OptimizerState.AxialForces[num3, 1];
                var num8 = Math.Abs(OptimizerState.OutOfPlaneForces[num3, 1]);
                // This is the same threshold factor as in FindGoverningCapacity, computed here in
                // float.
                var num9 = (float)(1.0 - num7 / (4.0 * OptimizerState.ReducedRootStrength * OptimizerState.GrossArea));
                if (num9 <= 1E-05)
                {
                    num9 = 0f;
                }
                else
                {
                    num9 = (float)Math.Sqrt(num9);
                }
                var num10 = num9 * num;
                if (num8 > num10)
                {
                    var num11 = 0.85 * OptimizerState.EnclosedArea;
                    // TieArea uses the same formula as the out-of-plane term in
                    // FindGoverningCapacity. The spacing is 0.125 × EnclosedPerimeter, capped at
                    // 12.
                    num6 = num8 / (2.0 * DesignState.LoadFactor * num11 * OptimizerState.ShearYield);
                    var num12 = 0.125 * OptimizerState.EnclosedPerimeter;
                    if (num12 > 12.0)
                    {
                        num12 = 12.0;
                    }
                    // TieLength is area × EnclosedPerimeter × ShearYield / FlexuralYield, raised
                    // to at least num14 = (5 × ReducedRootStrength × OuterArea − 25 × smaller
                    // length × EnclosedPerimeter) / FlexuralYield. num14 can be negative, and then
                    // it imposes no floor.
                    var num13 = (float)(num6 * OptimizerState.EnclosedPerimeter * OptimizerState.ShearYield / OptimizerState.FlexuralYield);
                    var num14 = 5.0 * OptimizerState.ReducedRootStrength * OptimizerState.OuterArea / OptimizerState.FlexuralYield - 25.0 * lengthX * OptimizerState.EnclosedPerimeter / OptimizerState.FlexuralYield;
                    if (num13 < num14)
                    {
                        num13 = (float)num14;
                    }
                    if (num6 > OptimizerState.TieArea)
                    {
                        OptimizerState.GoverningAxial = num7;
                        OptimizerState.GoverningMoment = num8;
                        // GoverningShear is stored as 0 because this stage does not use in-plane
                        // force.
                        OptimizerState.GoverningShear = 0;
                        OptimizerState.BestIndex = num3;
                        OptimizerState.TieArea = num6;
                        OptimizerState.TieLength = num13;
                        OptimizerState.MaxSpacing = num12;
                    }
                }
            }
        }
        // If no combination exceeded the threshold, TieArea is still −1 and is stored as 0, while
        // TieLength stays 0 and MaxSpacing −1.
        if (OptimizerState.TieArea < 0.0)
        {
            OptimizerState.TieArea = 0.0;
        }
    }

    /// <summary>
    /// Checks whether the section carries the combined demand in the current direction. Capacity
    /// per ultimate combination is factor × 2 × LoadFactor × ReducedRootStrength + 8 × LoadFactor ×
    /// RootStrength, using FindGoverningCapacity's axial factor. Demand is the root of the sum of
    /// the squares of |V| / (ShearLength × EffectiveDepth) and |T| × EnclosedPerimeter / (1.7 ×
    /// EnclosedArea²). Example: terms 3 and 4 give 5; with capacity 4 the ratio 1.25 exceeds
    /// 1.00001 and sets error 7 when a is 1, or 8 otherwise.
    /// </summary>
    private static void CheckSectionAdequacy(ref byte a)
    {
        var num = 2.0 * DesignState.LoadFactor * OptimizerState.ReducedRootStrength;
        var num2 = 8.0 * DesignState.LoadFactor * OptimizerState.RootStrength;
        var num3 = -1.0;
        short num4 = DesignState.CombinationCount;
        for (short num5 = 1; num5 <= num4; num5 = checked((short)(num5 + 1)))
        {
            if (DesignState.CellTypes[num5] == 1)
            {
                var num8 = OptimizerState.AxialForces[num5, 1];
                var num9 = Math.Abs(OptimizerState.InPlaneForces[num5, 1]);
                var num10 = Math.Abs(OptimizerState.OutOfPlaneForces[num5, 1]);
                double num11;
                if (num8 >= 0.0)
                {
                    num11 = 1.0 - Math.Abs(num8) / (500.0 * OptimizerState.GrossArea);
                }
                else
                {
                    num11 = 1.0 + Math.Abs(num8) / (2000.0 * OptimizerState.GrossArea);
                }
                if (num11 < 0.0)
                {
                    num11 = 0.0;
                }
                var num12 = num11 * num + num2;
                var num13 = num9 / (OptimizerState.ShearLength * OptimizerState.EffectiveDepth);
                var num14 = num10 * OptimizerState.EnclosedPerimeter / (1.7 * OptimizerState.EnclosedArea * OptimizerState.EnclosedArea);
                var num15 = Math.Sqrt(num13 * num13 + num14 * num14);
                var num16 = num15 / num12;
                // The largest ratio governs and its forces and combination are recorded.
                // MaxSpacing and ShearArea are reset to 0, which is what gets stored if an
                // overload error then skips FindGoverningCapacity.
                if (num16 > num3)
                {
                    num3 = num16;
                    OptimizerState.MaxSpacing = 0.0;
                    OptimizerState.ShearArea = 0.0;
                    OptimizerState.GoverningAxial = num8;
                    OptimizerState.GoverningMoment = num10;
                    OptimizerState.GoverningShear = num9;
                    OptimizerState.BestIndex = num5;
                }
            }
        }
        if (num3 > 1.00001)
        {
            if (a == 1)
            {
                OptimizerState.ErrorCode = 7;
            }
            else
            {
                OptimizerState.ErrorCode = 8;
            }
        }
    }

    /// <summary>
    /// PrimaryDepth becomes EffectiveDepth for the first shear direction, and GetSecondaryLimit
    /// supplies SecondaryDepth for the second.
    /// </summary>
    public static double GetPrimaryLimit()
    {
        return OptimizerState.PrimaryDepth;
    }

    public static double GetSecondaryLimit()
    {
        return OptimizerState.SecondaryDepth;
    }
}
