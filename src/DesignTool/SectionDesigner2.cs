/*
 * Runs a per-point section design over every grid point for every load case, keeping all working
 * values in static fields of SectionDesigner and DesignState. AnalyzeLoadCombinations first sizes
 * and zeroes the per-point output arrays and picks the first ultimate case. For each point it
 * derives section dimensions from the Grid* inputs, then pulls case forces from
 * DesignState.Calculator four times. It then runs the bracket-and-refine search, a capacity check
 * and moment selection for each of two faces, and a shear selection. SolveStatus is a shared gate:
 * once a step sets it non-zero, the later steps are skipped until it is reset. Results are scaled
 * back by the Offset* factors and written into the DesignState.Times* arrays for that point.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DesignTool
{
    /// <summary>
    /// Module-style static class: every member is static and all state lives in SectionDesigner and
    /// DesignState.
    /// </summary>
    [StandardModule]
    internal sealed class SectionDesigner2
    {
        /// <summary>
        /// Returns RatioF at or below UpperLimitRatio and RatioE at or above RatioS, blending
        /// linearly in between; ratio is passed by ref but only read.
        /// </summary>
        private static double InterpolateRatio(ref double ratio)
        {
            double val = DesignState.RatioE;
            double val2 = DesignState.RatioF;
            // Starting from RatioE covers every ratio at or above RatioS, since neither branch
            // below fires there.
            double result = val;
            if (ratio <= SectionDesigner.UpperLimitRatio)
            {
                result = val2;
            }
            else if (ratio < DesignState.RatioS)
            {
                // Weights each end by its distance to the other, so the result equals RatioF at
                // UpperLimitRatio and RatioE at RatioS. For example, with UpperLimitRatio 2,
                // RatioS 4, ratio 3, RatioF 10 and RatioE 20: (1*10 + 1*20)/2 = 15.
                result = (DesignState.RatioS - ratio) * val2 + (ratio - SectionDesigner.UpperLimitRatio) * val;
                result /= DesignState.RatioS - SectionDesigner.UpperLimitRatio;
            }
            return result;
        }

        /// <summary>
        /// Requires PointCount, CaseCount, UltimateFlags, the Grid* arrays and Calculator to be set
        /// beforehand; fills the Times* arrays with one result row per point and raises a Visual
        /// Basic runtime error when no ultimate case exists or a force lookup returns 1.
        /// </summary>
        public static void AnalyzeLoadCombinations()
        {
            // Six scratch buffers that GetCaseForces fills by reference; only indexes 1 and 2 are
            // used, one for each of the two force components, and index 0 stays zero.
            float[] array = new float[3];
            float[] array2 = new float[3];
            float[] array3 = new float[3];
            float[] array4 = new float[3];
            float[] array5 = new float[3];
            float[] array6 = new float[3];
            // Each per-point array gets PointCount+1 slots so points can be addressed
            // 1..PointCount, with slot 0 unused.
            DesignState.FlagsC = new byte[checked(DesignState.PointCount + 1)];
            DesignState.TimesA = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesB = new float[checked(DesignState.PointCount + 1)];
            DesignState.TimesIndexA = new short[checked(DesignState.PointCount + 1)];
            DesignState.TimesC = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesD = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesE = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesIndexB = new short[checked(DesignState.PointCount + 1)];
            DesignState.TimesF = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesIndexC = new short[checked(DesignState.PointCount + 1)];
            DesignState.TimesG = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesH = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesI = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesJ = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesK = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesIndexD = new short[checked(DesignState.PointCount + 1)];
            DesignState.TimesL = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesM = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesN = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesO = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesP = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesQ = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesIndexE = new short[checked(DesignState.PointCount + 1)];
            DesignState.TimesR = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesS = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesT = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesIndexF = new short[checked(DesignState.PointCount + 1)];
            DesignState.TimesU = new double[checked(DesignState.PointCount + 1)];
            DesignState.TimesIndexG = new short[checked(DesignState.PointCount + 1)];
            // Per-case tables with one row per load case (1..CaseCount) and columns 1 and 2 for
            // the two components returned by GetCaseForces.
            SectionDesigner.CaseAngles = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseLimitsA = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseLimitsB = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseOffsetsA = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseOffsetsB = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseStressesA = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseStressesB = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseValues = new double[checked(DesignState.CaseCount + 1), 3];
            SectionDesigner.CaseTolerances = new double[checked(DesignState.CaseCount + 1)];
            // IterationCode ends as the lowest-numbered case with UltimateFlags equal to 1, or 0
            // when there is none; it is the fallback case index for every result below.
            SectionDesigner.IterationCode = 0;
            short caseCount = DesignState.CaseCount;
            for (short caseIndex = 1; caseIndex <= caseCount; caseIndex = checked((short)(caseIndex + 1)))
            {
                if (DesignState.UltimateFlags[caseIndex] == 1)
                {
                    SectionDesigner.IterationCode = caseIndex;
                    break;
                }
            }
            // Resets every point before any analysis, so points rejected by validation keep zero
            // results and a case index pointing at the first ultimate case.
            short combinationCount = DesignState.PointCount;
            for (short i = 1; i <= combinationCount; i = checked((short)(i + 1)))
            {
                DesignState.FlagsC[i] = 0;
                DesignState.TimesA[i] = 0.0;
                DesignState.TimesB[i] = 0f;
                DesignState.TimesIndexA[i] = SectionDesigner.IterationCode;
                DesignState.TimesC[i] = 0.0;
                DesignState.TimesD[i] = 0.0;
                DesignState.TimesE[i] = 0.0;
                DesignState.TimesIndexB[i] = 0;
                DesignState.TimesF[i] = 0.0;
                DesignState.TimesIndexC[i] = SectionDesigner.IterationCode;
                DesignState.TimesG[i] = 0.0;
                DesignState.TimesH[i] = 0.0;
                DesignState.TimesI[i] = 0.0;
                DesignState.TimesJ[i] = 0.0;
                DesignState.TimesK[i] = 0.0;
                DesignState.TimesIndexD[i] = SectionDesigner.IterationCode;
                DesignState.TimesL[i] = 0.0;
                DesignState.TimesM[i] = 0.0;
                DesignState.TimesN[i] = 0.0;
                DesignState.TimesO[i] = 0.0;
                DesignState.TimesP[i] = 0.0;
                DesignState.TimesQ[i] = 0.0;
                DesignState.TimesIndexE[i] = SectionDesigner.IterationCode;
                DesignState.TimesR[i] = 0.0;
                DesignState.TimesS[i] = 0.0;
                DesignState.TimesT[i] = 0.0;
                DesignState.TimesU[i] = 0.0;
                DesignState.TimesIndexG[i] = 0;
            }
            // The error is raised only after allocation and reset, so the output arrays exist and
            // are zeroed even when the analysis cannot run.
            if (SectionDesigner.IterationCode == 0)
            {
                DesignState.ErrorMessage = "There is no ultimate-load combination defined";
                // Err.Raise throws, so control leaves this method here; the message is stored
                // first so the handler can read it.
                Information.Err().Clear();
                Information.Err().Raise(6);
            }
            combinationCount = DesignState.PointCount;
            for (short i = 1; i <= combinationCount; i = checked((short)(i + 1)))
            {
                // Progress text such as "3/10" for the third of ten points.
                string counter = i.ToString() + "/" + DesignState.PointCount.ToString();
                string text = counter;
                DesignState.ShowCounter(ref text);
                // Pumps pending window messages between points so the form can repaint and respond
                // while this long loop runs.
                Application.DoEvents();
                DesignState.WaitWhileSuspended();
                // Cleared for each point; codes 5 to 8 are set below when a check fails and stop
                // the steps that follow.
                SectionDesigner.SolveStatus = 0;
                SectionDesigner.ShapeCode = DesignState.GridCodes[i];
                // Widths and the two-component flange loads are copied from the grid row, with
                // widths scaled by OffsetL.
                SectionDesigner.TopWidth = DesignState.GridLoadsB[i] * DesignState.OffsetL;
                SectionDesigner.BottomWidth = DesignState.GridLoadsA[i] * DesignState.OffsetL;
                SectionDesigner.SymmetryType = DesignState.GridFlagsB[i];
                SectionDesigner.TopFlangeLoads[1] = DesignState.GridMatrixA[i, 1];
                SectionDesigner.TopFlangeLoads[2] = DesignState.GridMatrixA[i, 2];
                SectionDesigner.BottomFlangeLoads[1] = DesignState.GridMatrixB[i, 1];
                SectionDesigner.BottomFlangeLoads[2] = DesignState.GridMatrixB[i, 2];
                // LoadingMode becomes 1 when either top-flange load component exceeds 0.0001; that
                // mode skips the first face's capacity check and moment selection.
                SectionDesigner.LoadingMode = 0;
                if (SectionDesigner.TopFlangeLoads[1] > 0.0001 | SectionDesigner.TopFlangeLoads[2] > 0.0001)
                {
                    SectionDesigner.LoadingMode = 1;
                }
                // BaseLength, BaseHeight and FlangeWidth all start from the same GridLoadsE value,
                // each capped by its own limit before the ThicknessFactor scaling. For example, 30
                // capped at HeightLimitA 24 and scaled by 0.5 gives 12.
                SectionDesigner.BaseLength = DesignState.GridLoadsE[i] * DesignState.OffsetH;
                if (SectionDesigner.BaseLength > DesignState.HeightLimitA)
                {
                    SectionDesigner.BaseLength = DesignState.HeightLimitA;
                }
                SectionDesigner.BaseLength *= DesignState.ThicknessFactor;
                SectionDesigner.BaseHeight = DesignState.GridLoadsE[i] * DesignState.OffsetH;
                if (SectionDesigner.BaseHeight > DesignState.HeightLimitB)
                {
                    SectionDesigner.BaseHeight = DesignState.HeightLimitB;
                }
                SectionDesigner.BaseHeight *= DesignState.ThicknessFactor;
                SectionDesigner.FlangeWidth = DesignState.GridLoadsE[i] * DesignState.OffsetH;
                if (SectionDesigner.FlangeWidth > DesignState.HeightLimitC)
                {
                    SectionDesigner.FlangeWidth = DesignState.HeightLimitC;
                }
                SectionDesigner.FlangeWidth *= DesignState.ThicknessFactor;
                SectionDesigner.Spacing = DesignState.ThicknessFactor * DesignState.GridLoadsF[i] * DesignState.OffsetH;
                // Both ratios are measured against Spacing, with the lower one negated so it lies
                // below zero for positive inputs.
                SectionDesigner.UpperLimitRatio = SectionDesigner.BaseLength / SectionDesigner.Spacing;
                SectionDesigner.LowerLimitRatio = -SectionDesigner.BaseHeight / SectionDesigner.Spacing;
                // num2 is the scaled GridLoadsC value; it feeds the yield value, the web height
                // and, divided back by OffsetH, the shear factor lookup.
                double num2 = DesignState.GridLoadsC[i] * DesignState.OffsetH;
                float num3 = DesignParameters.GetFixedFactor((float)num2);
                SectionDesigner.ClampedFactor = DesignParameters.ComputeClampedFactor((float)num2);
                SectionDesigner.YieldStress = num3 * DesignParameters.GetBaseFactor(DesignState.GridFlagsA[i]) * num2;
                SectionDesigner.WebHeight = num2;
                // The cap is applied before the square root and before scaling by the base factor.
                // For example, num2 40 with CapacityD 25 gives RootStrength = factor*5 and
                // WebHeight = factor*25.
                if (SectionDesigner.WebHeight > DesignState.CapacityD)
                {
                    SectionDesigner.WebHeight = DesignState.CapacityD;
                }
                SectionDesigner.RootStrength = DesignParameters.GetBaseFactor(DesignState.GridFlagsA[i]) * Math.Sqrt(SectionDesigner.WebHeight);
                // This line must follow the RootStrength line; swapping them would put the base
                // factor inside the square root.
                SectionDesigner.WebHeight = DesignParameters.GetBaseFactor(DesignState.GridFlagsA[i]) * SectionDesigner.WebHeight;
                double num4 = DesignState.GridLoadsD[i] * DesignState.OffsetN;
                // One looked-up factor scales both WebHeight and RootStrength, giving
                // SectionModulus and ModulusRoot.
                double num5 = SectionDesigner.LookupFactor(ref num4);
                SectionDesigner.SectionModulus = num5 * SectionDesigner.WebHeight;
                SectionDesigner.ModulusRoot = num5 * SectionDesigner.RootStrength;
                // Undoes the OffsetH scaling, so value is GridLoadsC for this point as a float;
                // the flag is passed by ref, so GetShearFactor may write back into GridFlagsA.
                float value = (float)(num2 / DesignState.OffsetH);
                SectionDesigner.ShearArea = DesignParameters.GetShearFactor(ref value, ref DesignState.GridFlagsA[i]) * DesignState.OffsetH;
                SectionDesigner.ArrangementType = DesignState.GridTypes[i];
                SectionDesigner.CoverBottom = DesignState.GridDeltasA[i, 2] * DesignState.OffsetL;
                SectionDesigner.CoverTop = DesignState.GridDeltasA[i, 1] * DesignState.OffsetL;
                SectionDesigner.CoverEdge = DesignState.GridDeltasB[i, 2] * DesignState.OffsetL;
                SectionDesigner.CoverSide = DesignState.GridDeltasB[i, 1] * DesignState.OffsetL;
                // For arrangement type 3 the wider face gets its cover plus half the width
                // difference, while the narrower face takes the bottom/edge inputs unchanged, and
                // the top/side inputs are discarded. For example, TopWidth 40, BottomWidth 30 and
                // CoverBottom 3 give CoverTop 8.
                if (SectionDesigner.ArrangementType == 3)
                {
                    if (SectionDesigner.TopWidth >= SectionDesigner.BottomWidth)
                    {
                        SectionDesigner.CoverTop = SectionDesigner.CoverBottom + 0.5 * (SectionDesigner.TopWidth - SectionDesigner.BottomWidth);
                        SectionDesigner.CoverSide = SectionDesigner.CoverEdge + 0.5 * (SectionDesigner.TopWidth - SectionDesigner.BottomWidth);
                    }
                    else
                    {
                        // The original bottom and edge covers are copied to the top and side
                        // first, because the next two lines overwrite the bottom and edge values
                        // from those copies.
                        SectionDesigner.CoverTop = SectionDesigner.CoverBottom;
                        SectionDesigner.CoverSide = SectionDesigner.CoverEdge;
                        SectionDesigner.CoverBottom = SectionDesigner.CoverTop + 0.5 * (SectionDesigner.BottomWidth - SectionDesigner.TopWidth);
                        SectionDesigner.CoverEdge = SectionDesigner.CoverSide + 0.5 * (SectionDesigner.BottomWidth - SectionDesigner.TopWidth);
                    }
                }
                // Each cover is floored at 0.01 before the fit checks below.
                if (SectionDesigner.CoverBottom < 0.01)
                {
                    SectionDesigner.CoverBottom = 0.01;
                }
                if (SectionDesigner.CoverTop < 0.01)
                {
                    SectionDesigner.CoverTop = 0.01;
                }
                if (SectionDesigner.CoverEdge < 0.01)
                {
                    SectionDesigner.CoverEdge = 0.01;
                }
                if (SectionDesigner.CoverSide < 0.01)
                {
                    SectionDesigner.CoverSide = 0.01;
                }
                // Twice a cover must be smaller than its face width less 0.0001, or the point
                // fails with status 5. For example, TopWidth 10 with CoverTop 5 gives 10 > 9.9999,
                // which sets status 5.
                if (2.0 * SectionDesigner.CoverTop > SectionDesigner.TopWidth - 0.0001)
                {
                    SectionDesigner.SolveStatus = 5;
                }
                if (2.0 * SectionDesigner.CoverBottom > SectionDesigner.BottomWidth - 0.0001)
                {
                    SectionDesigner.SolveStatus = 5;
                }
                // Side cover is checked against the top width and edge cover against the bottom
                // width, matching how they are paired in the arrangement-3 branch.
                if (2.0 * SectionDesigner.CoverSide > SectionDesigner.TopWidth - 0.0001)
                {
                    SectionDesigner.SolveStatus = 5;
                }
                if (2.0 * SectionDesigner.CoverEdge > SectionDesigner.BottomWidth - 0.0001)
                {
                    SectionDesigner.SolveStatus = 5;
                }
                if (SectionDesigner.SolveStatus == 0)
                {
                    // Both angle inputs arrive in hundredths; when BestAngle exceeds LimitAngle,
                    // status 6 skips the search below but the case tables are still filled.
                    SectionDesigner.BestAngle = DesignState.GridLoadsG[i] / 100.0;
                    SectionDesigner.LimitAngle = DesignState.GridLoadsH[i] / 100.0;
                    if (SectionDesigner.BestAngle > SectionDesigner.LimitAngle)
                    {
                        SectionDesigner.SolveStatus = 6;
                    }
                    // The search outputs are cleared before InitializeGeometry, so a point whose
                    // search is skipped reports zeros instead of the previous point's values.
                    SectionDesigner.CurrentMoment = 0.0;
                    SectionDesigner.CurrentAngle = 0.0;
                    SectionDesigner.BestIndex = SectionDesigner.IterationCode;
                    SectionDesigner.BestGradient = 0.0;
                    SectionDesigner.BestCurvature = 0.0;
                    SectionDesigner.BestValue = 0.0;
                    SectionDesigner.InitializeGeometry();
                    byte result;
                    short component;
                    caseCount = DesignState.CaseCount;
                    // First force pass: only the first buffer and the fifth and sixth buffers are
                    // kept, as angles and two offset tables.
                    for (short j = 1; j <= caseCount; j = checked((short)(j + 1)))
                    {
                        result = DesignState.Calculator.GetCaseForces(i, j, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                        // A return value of 1 aborts the whole analysis through the Visual Basic
                        // error object.
                        if (result == 1)
                        {
                            DesignState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6);
                        }
                        component = 1;
                        do
                        {
                            SectionDesigner.CaseAngles[j, component] = array[component] * DesignState.OffsetF;
                            SectionDesigner.CaseOffsetsA[j, component] = array5[component] * DesignState.OffsetG;
                            SectionDesigner.CaseOffsetsB[j, component] = array6[component] * DesignState.OffsetG;
                            component = checked((short)(component + 1));
                        }
                        while (component <= 2);
                        // Ultimate cases get a tolerance of 10 or 1% of the first-component
                        // magnitude, whichever is larger. For example, 2500 gives 25.
                        if (DesignState.UltimateFlags[j] == 1)
                        {
                            SectionDesigner.CaseTolerances[j] = 10.0;
                            if (SectionDesigner.CaseTolerances[j] < 0.01 * Math.Abs(SectionDesigner.CaseAngles[j, 1]))
                            {
                                SectionDesigner.CaseTolerances[j] = 0.01 * Math.Abs(SectionDesigner.CaseAngles[j, 1]);
                            }
                            for (short k = 1; k <= 2; k = checked((short)(k + 1)))
                            {
                                // Near-zero denominators are replaced by +0.0001, so the
                                // arctangent of the magnitude ratio stays finite. For example,
                                // magnitudes 3 and 3 give pi/4.
                                if (Math.Abs(SectionDesigner.CaseOffsetsB[j, k]) < 0.0001)
                                {
                                    SectionDesigner.CaseOffsetsB[j, k] = 0.0001;
                                }
                                SectionDesigner.CaseValues[j, k] = Math.Atan(Math.Abs(SectionDesigner.CaseOffsetsA[j, k]) / Math.Abs(SectionDesigner.CaseOffsetsB[j, k]));
                            }
                        }
                    }
                    // Each search stage runs only while the status is still 0, so a failure in
                    // InitialBracket also skips RefineSearch.
                    if (SectionDesigner.SolveStatus == 0)
                    {
                        SectionDesigner.InitialBracket();
                    }
                    if (SectionDesigner.SolveStatus == 0)
                    {
                        SectionDesigner.RefineSearch();
                    }
                    // Search results are converted back to input units by the Offset factors, with
                    // the angle returned to hundredths; TimesIndexB keeps this search status.
                    DesignState.TimesA[i] = SectionDesigner.CurrentMoment * DesignState.OffsetK;
                    DesignState.TimesB[i] = (float)(SectionDesigner.CurrentAngle * 100.0);
                    DesignState.TimesIndexA[i] = SectionDesigner.BestIndex;
                    DesignState.TimesC[i] = SectionDesigner.BestGradient / DesignState.OffsetG;
                    DesignState.TimesD[i] = SectionDesigner.BestCurvature / DesignState.OffsetG;
                    DesignState.TimesE[i] = SectionDesigner.BestValue / DesignState.OffsetF;
                    DesignState.TimesIndexB[i] = SectionDesigner.SolveStatus;
                    // ComputeSectionLimits runs whatever the search status, and SolveStatus is
                    // then cleared so the face checks start fresh.
                    SectionDesigner.ComputeSectionLimits();
                    SectionDesigner.SolveStatus = 0;
                    caseCount = DesignState.CaseCount;
                    // Second force pass: buffer 2 goes to CaseLimitsB and buffer 4 to CaseLimitsA
                    // for the first face.
                    for (short j = 1; j <= caseCount; j = checked((short)(j + 1)))
                    {
                        result = DesignState.Calculator.GetCaseForces(i, j, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                        if (result == 1)
                        {
                            DesignState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6);
                        }
                        component = 1;
                        do
                        {
                            SectionDesigner.CaseLimitsB[j, component] = array2[component] * DesignState.OffsetF;
                            SectionDesigner.CaseLimitsA[j, component] = array4[component] * DesignState.OffsetG;
                            component = checked((short)(component + 1));
                        }
                        while (component <= 2);
                    }
                    // First face: depth from DepthAllowance, thickness from the bottom width
                    // (weighted by InitialWeight for shape 1), width from the top width.
                    SectionDesigner.EffectiveDepth = GetDepthAllowance();
                    SectionDesigner.FlangeThickness = SectionDesigner.BottomWidth;
                    if (SectionDesigner.ShapeCode == 1)
                    {
                        SectionDesigner.FlangeThickness = DesignState.InitialWeight * SectionDesigner.FlangeThickness;
                    }
                    SectionDesigner.EffectiveWidth = SectionDesigner.TopWidth;
                    // These defaults are what gets written when the first face is skipped under
                    // LoadingMode 1; for example, TimesJ then holds -1/OffsetL.
                    SectionDesigner.ScratchC = -1.0;
                    SectionDesigner.ReferenceA = 0.0;
                    SectionDesigner.BestValue = 0.0;
                    SectionDesigner.BestForceA = 0.0;
                    SectionDesigner.BestForceB = 0.0;
                    SectionDesigner.BestIndex = SectionDesigner.IterationCode;
                    byte mode;
                    // Mode 1 makes a capacity failure set status 7, which also blocks the second
                    // face and the shear step.
                    if (SectionDesigner.LoadingMode == 0)
                    {
                        mode = 1;
                        CheckCombinedCapacity(ref mode);
                        if (SectionDesigner.SolveStatus == 0)
                        {
                            SelectGoverningMoment(DesignState.GridFlagsA[i]);
                        }
                    }
                    // TimesIndexG is written again after the second face, so its final value is
                    // the status after both faces.
                    DesignState.TimesF[i] = SectionDesigner.ReferenceA * DesignState.OffsetJ;
                    DesignState.TimesIndexC[i] = SectionDesigner.BestIndex;
                    DesignState.TimesG[i] = SectionDesigner.BestValue / DesignState.OffsetF;
                    DesignState.TimesH[i] = SectionDesigner.BestForceA / DesignState.OffsetG;
                    DesignState.TimesI[i] = SectionDesigner.BestForceB / DesignState.OffsetF;
                    DesignState.TimesJ[i] = SectionDesigner.ScratchC / DesignState.OffsetL;
                    DesignState.TimesIndexG[i] = SectionDesigner.SolveStatus;
                    caseCount = DesignState.CaseCount;
                    // Third force pass replaces only CaseLimitsB, now from buffer 3; CaseLimitsA
                    // keeps the second pass's buffer-4 values.
                    for (short j = 1; j <= caseCount; j = checked((short)(j + 1)))
                    {
                        result = DesignState.Calculator.GetCaseForces(i, j, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                        if (result == 1)
                        {
                            DesignState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6);
                        }
                        component = 1;
                        do
                        {
                            SectionDesigner.CaseLimitsB[j, component] = array3[component] * DesignState.OffsetF;
                            component = checked((short)(component + 1));
                        }
                        while (component <= 2);
                    }
                    // Second face swaps the roles: width allowance as depth, top width as
                    // thickness, bottom width as effective width.
                    SectionDesigner.EffectiveDepth = GetWidthAllowance();
                    SectionDesigner.FlangeThickness = SectionDesigner.TopWidth;
                    if (SectionDesigner.ShapeCode == 1)
                    {
                        SectionDesigner.FlangeThickness = DesignState.InitialWeight * SectionDesigner.FlangeThickness;
                    }
                    SectionDesigner.EffectiveWidth = SectionDesigner.BottomWidth;
                    SectionDesigner.ScratchC = -1.0;
                    SectionDesigner.ReferenceA = 0.0;
                    SectionDesigner.BestValue = 0.0;
                    SectionDesigner.BestForceA = 0.0;
                    SectionDesigner.BestForceB = 0.0;
                    SectionDesigner.BestIndex = SectionDesigner.IterationCode;
                    // Runs only when the first face left status 0; a status 7 from it carries
                    // through to TimesIndexG.
                    if (SectionDesigner.SolveStatus == 0)
                    {
                        mode = 0;
                        CheckCombinedCapacity(ref mode);
                    }
                    if (SectionDesigner.SolveStatus == 0)
                    {
                        SelectGoverningMoment(DesignState.GridFlagsA[i]);
                    }
                    DesignState.TimesK[i] = SectionDesigner.ReferenceA * DesignState.OffsetJ;
                    DesignState.TimesIndexD[i] = SectionDesigner.BestIndex;
                    DesignState.TimesL[i] = SectionDesigner.BestValue / DesignState.OffsetF;
                    DesignState.TimesM[i] = SectionDesigner.BestForceA / DesignState.OffsetG;
                    DesignState.TimesN[i] = SectionDesigner.BestForceB / DesignState.OffsetF;
                    DesignState.TimesO[i] = SectionDesigner.ScratchC / DesignState.OffsetL;
                    DesignState.TimesIndexG[i] = SectionDesigner.SolveStatus;
                    // Fourth force pass fills the two stress tables from buffers 2 and 3.
                    caseCount = DesignState.CaseCount;
                    for (short j = 1; j <= caseCount; j = checked((short)(j + 1)))
                    {
                        result = DesignState.Calculator.GetCaseForces(i, j, ref array[1], ref array2[1], ref array3[1], ref array4[1], ref array5[1], ref array6[1], ref array[2], ref array2[2], ref array3[2], ref array4[2], ref array5[2], ref array6[2]);
                        if (result == 1)
                        {
                            DesignState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6);
                        }
                        component = 1;
                        do
                        {
                            SectionDesigner.CaseStressesA[j, component] = array2[component] * DesignState.OffsetF;
                            SectionDesigner.CaseStressesB[j, component] = array3[component] * DesignState.OffsetF;
                            component = checked((short)(component + 1));
                        }
                        while (component <= 2);
                    }
                    // BestIndex and the Best* values are not reset here, so if shear selection is
                    // skipped, TimesIndexE through TimesT repeat the values left by the second
                    // face.
                    SectionDesigner.ReferenceB = 0.0;
                    SectionDesigner.ReferenceC = 0.0;
                    if (SectionDesigner.SolveStatus == 0)
                    {
                        SelectGoverningShear();
                    }
                    DesignState.TimesP[i] = SectionDesigner.ReferenceB * DesignState.OffsetJ;
                    DesignState.TimesQ[i] = SectionDesigner.ReferenceC * DesignState.OffsetK;
                    DesignState.TimesIndexE[i] = SectionDesigner.BestIndex;
                    DesignState.TimesR[i] = SectionDesigner.BestValue / DesignState.OffsetF;
                    DesignState.TimesS[i] = SectionDesigner.BestForceA / DesignState.OffsetG;
                    DesignState.TimesT[i] = SectionDesigner.BestForceB / DesignState.OffsetF;
                    DesignState.TimesU[i] = SectionDesigner.ScratchC / DesignState.OffsetL;
                }
                else
                {
                    // A point failing the cover checks records status 5 in both status arrays and
                    // keeps its reset zeros everywhere else.
                    DesignState.TimesIndexB[i] = SectionDesigner.SolveStatus;
                    DesignState.TimesIndexG[i] = SectionDesigner.SolveStatus;
                }
            }
        }

        /// <summary>
        /// Among ultimate cases, picks the one with the largest demand value and stores it in
        /// ReferenceA together with that case's forces and a spacing in ScratchC; the flag
        /// parameter is not read.
        /// </summary>
        public static void SelectGoverningMoment(byte flag)
        {
            // Starting at -1 means a case can win only if at least one of the two tests below
            // fires, since otherwise its value stays -2.
            SectionDesigner.ReferenceA = -1.0;
            SectionDesigner.ScratchC = -1.0;
            // Fallbacks from the first ultimate case, kept if no case wins.
            SectionDesigner.BestValue = SectionDesigner.CaseAngles[SectionDesigner.IterationCode, 1];
            SectionDesigner.BestForceA = Math.Abs(SectionDesigner.CaseLimitsA[SectionDesigner.IterationCode, 1]);
            SectionDesigner.BestForceB = Math.Abs(SectionDesigner.CaseLimitsB[SectionDesigner.IterationCode, 1]);
            SectionDesigner.BestIndex = SectionDesigner.IterationCode;
            // Three case-independent terms: two capacities scaled by thickness and depth, and a
            // shear-capacity-squared term over PerimeterTotal.
            double num = DesignState.RatioB * SectionDesigner.ShearArea * SectionDesigner.FlangeThickness * SectionDesigner.EffectiveDepth;
            double num2 = DesignState.RatioB * SectionDesigner.RootStrength * SectionDesigner.FlangeThickness * SectionDesigner.EffectiveDepth;
            double num3 = DesignState.RatioB * SectionDesigner.ShearArea * Math.Pow(SectionDesigner.ShearCapacity, 2.0) / SectionDesigner.PerimeterTotal;
            short caseCount = DesignState.CaseCount;
            for (short i = 1; i <= caseCount; i = checked((short)(i + 1)))
            {
                if (DesignState.UltimateFlags[i] != 1)
                {
                    continue;
                }
                double num4 = -2.0;
                double num5 = -1.0;
                double num6 = SectionDesigner.CaseAngles[i, 1];
                double num7 = Math.Abs(SectionDesigner.CaseLimitsB[i, 1]);
                double num8 = Math.Abs(SectionDesigner.CaseLimitsA[i, 1]);
                // Factor from the signed first component: 1 - |x|/(500*PlasticArea) for x >= 0,
                // otherwise 1 + |x|/(2000*PlasticArea), floored at 0. For example, with
                // PlasticArea 100, x 25000 gives 0.5 and x -20000 gives 1.1.
                double num9 = ((!(num6 >= 0.0)) ? (1.0 + Math.Abs(num6) / (2000.0 * SectionDesigner.PlasticArea)) : (1.0 - Math.Abs(num6) / (500.0 * SectionDesigner.PlasticArea)));
                if (num9 < 0.0)
                {
                    num9 = 0.0;
                }
                double num10 = 2.0 * num9 * num;
                double num11 = 0.5;
                double num12;
                double num13;
                // The first test fires when the CaseLimitsB magnitude exceeds half of num10; the
                // excess over the full num10 is floored at 0.
                if (num7 > num11 * num10)
                {
                    num12 = num7 - num10;
                    if (num12 <= 0.0)
                    {
                        num12 = 0.0;
                    }
                    num13 = 4.0 * num2;
                    // Spacing is half the depth capped at 24 when the excess is within 4*num2,
                    // else a quarter capped at 12. For example, depth 30 gives 15 or 7.5.
                    if (num12 <= num13)
                    {
                        num5 = 0.5 * SectionDesigner.EffectiveDepth;
                        if (num5 > 24.0)
                        {
                            num5 = 24.0;
                        }
                    }
                    else if (num12 > num13)
                    {
                        num5 = 0.25 * SectionDesigner.EffectiveDepth;
                        if (num5 > 12.0)
                        {
                            num5 = 12.0;
                        }
                    }
                    // Excess per unit of RatioB*FlangeWidth*EffectiveDepth; this is 0 or more
                    // whenever the first test fires.
                    num4 = num12 / (DesignState.RatioB * SectionDesigner.FlangeWidth * SectionDesigner.EffectiveDepth);
                }
                double num14 = 0.0;
                // Uses the signed component here, so negative values push the factor above 1;
                // values at or below 1e-5 give 0. For example, ShearArea 4, PlasticArea 100 and x
                // 800 give sqrt(0.5), about 0.707.
                num9 = 1.0 - num6 / (4.0 * SectionDesigner.ShearArea * SectionDesigner.PlasticArea);
                num9 = ((!(num9 <= 1E-05)) ? Math.Sqrt(num9) : 0.0);
                double num15 = num9 * num3;
                if (num8 > num15)
                {
                    // Lifting num4 to 0 lets a case that passes only this second test still beat
                    // the initial -1.
                    if (num4 < 0.0)
                    {
                        num4 = 0.0;
                    }
                    double num16 = 0.85 * SectionDesigner.CoreArea;
                    num14 = num8 / (2f * DesignState.RatioB * num16 * SectionDesigner.FlangeWidth);
                    // The spacing is replaced by an eighth of CoreWidth when unset or larger than
                    // that, then capped at 12.
                    if (num5 < 0.0 | num5 > 0.125 * SectionDesigner.CoreWidth)
                    {
                        num5 = 0.125 * SectionDesigner.CoreWidth;
                    }
                    if (num5 > 12.0)
                    {
                        num5 = 12.0;
                    }
                }
                // Combined demand; the strict comparison keeps the earliest case on ties.
                num4 += 2.0 * num14;
                if (num4 > SectionDesigner.ReferenceA)
                {
                    SectionDesigner.BestValue = num6;
                    SectionDesigner.BestForceA = num8;
                    SectionDesigner.BestForceB = num7;
                    SectionDesigner.BestIndex = i;
                    SectionDesigner.ReferenceA = num4;
                    SectionDesigner.ScratchC = num5;
                }
            }
            // A value above -0.0001 means some case won; the result is raised to a minimum of
            // max(0.75*ShearArea, 50) times FlangeThickness/FlangeWidth. For example, ShearArea
            // 40, thickness 12 and width 60 give 50*12/60 = 10.
            if (SectionDesigner.ReferenceA > -0.0001)
            {
                double num9 = 0.75 * SectionDesigner.ShearArea;
                if (num9 < 50.0)
                {
                    num9 = 50.0;
                }
                double num17 = num9 * SectionDesigner.FlangeThickness / SectionDesigner.FlangeWidth;
                if (SectionDesigner.ReferenceA < num17)
                {
                    SectionDesigner.ReferenceA = num17;
                }
            }
            else
            {
                // No winning case: ReferenceA becomes 0 while ScratchC stays -1.
                SectionDesigner.ReferenceA = 0.0;
            }
        }

        /// <summary>
        /// Picks the ultimate case whose CaseLimitsA magnitude most exceeds the reduced shear
        /// capacity, storing its demand in ReferenceB and a second value in ReferenceC; BestIndex
        /// is not reset, so it keeps the caller's value if no case qualifies.
        /// </summary>
        public static void SelectGoverningShear()
        {
            SectionDesigner.ReferenceB = -1.0;
            SectionDesigner.ScratchC = -1.0;
            SectionDesigner.BestValue = SectionDesigner.CaseAngles[SectionDesigner.IterationCode, 1];
            SectionDesigner.BestForceA = Math.Abs(SectionDesigner.CaseLimitsA[SectionDesigner.IterationCode, 1]);
            SectionDesigner.BestForceB = Math.Abs(SectionDesigner.CaseLimitsB[SectionDesigner.IterationCode, 1]);
            SectionDesigner.ReferenceC = 0.0;
            // Same case-independent capacity term as in SelectGoverningMoment, computed here
            // separately.
            double num = DesignState.RatioB * SectionDesigner.ShearArea * Math.Pow(SectionDesigner.ShearCapacity, 2.0) / SectionDesigner.PerimeterTotal;
            // num2 is the narrower of the two face widths.
            double num2 = SectionDesigner.BottomWidth;
            if (num2 > SectionDesigner.TopWidth)
            {
                num2 = SectionDesigner.TopWidth;
            }
            short caseCount = DesignState.CaseCount;
            for (short i = 1; i <= caseCount; i = checked((short)(i + 1)))
            {
                if (DesignState.UltimateFlags[i] != 1)
                {
                    continue;
                }
                double num3 = -2.0;
                double num4 = SectionDesigner.CaseAngles[i, 1];
                double num5 = Math.Abs(SectionDesigner.CaseLimitsA[i, 1]);
                // The same square-root factor as in moment selection, but computed in float
                // precision.
                float num6 = (float)(1.0 - num4 / (4.0 * SectionDesigner.ShearArea * SectionDesigner.PlasticArea));
                num6 = ((!(num6 <= 1E-05)) ? (float)Math.Sqrt(num6) : 0f);
                double num7 = num6 * num;
                if (num5 > num7)
                {
                    double num8 = 0.85 * SectionDesigner.CoreArea;
                    num3 = num5 / (2f * DesignState.RatioB * num8 * SectionDesigner.FlangeWidth);
                    // The spacing depends only on CoreWidth, so it is the same for every
                    // qualifying case.
                    double num9 = 0.125 * SectionDesigner.CoreWidth;
                    if (num9 > 12.0)
                    {
                        num9 = 12.0;
                    }
                    // The second result is floored at num11; when num11 is negative, the floor has
                    // no effect on a positive num10.
                    float num10 = (float)(num3 * SectionDesigner.CoreWidth * SectionDesigner.FlangeWidth / SectionDesigner.BaseLength);
                    double num11 = 5.0 * SectionDesigner.ShearArea * SectionDesigner.ShearCapacity / SectionDesigner.BaseLength - 25.0 * num2 * SectionDesigner.CoreWidth / SectionDesigner.BaseLength;
                    if (num10 < num11)
                    {
                        num10 = (float)num11;
                    }
                    // Strict comparison: the earliest qualifying case wins ties, and a winner
                    // always reports BestForceB as 0.
                    if (num3 > SectionDesigner.ReferenceB)
                    {
                        SectionDesigner.BestValue = num4;
                        SectionDesigner.BestForceA = num5;
                        SectionDesigner.BestForceB = 0.0;
                        SectionDesigner.BestIndex = i;
                        SectionDesigner.ReferenceB = num3;
                        SectionDesigner.ReferenceC = num10;
                        SectionDesigner.ScratchC = num9;
                    }
                }
            }
            // No qualifying case leaves ReferenceB at -1, which becomes 0 here; ReferenceC keeps
            // its 0.
            if (SectionDesigner.ReferenceB < 0.0)
            {
                SectionDesigner.ReferenceB = 0.0;
            }
        }

        /// <summary>
        /// For each ultimate case, divides the combined demand by capacity and keeps the worst
        /// case's forces; a worst ratio above 1.00001 sets status 7 for mode 1 and 8 otherwise.
        /// mode is passed by ref but only read.
        /// </summary>
        private static void CheckCombinedCapacity(ref byte mode)
        {
            double num = 2.0 * DesignState.RatioB * SectionDesigner.ShearArea;
            // Capacity is num7*num plus this fixed term, with num7 the same axial factor used in
            // moment selection.
            double num2 = 8.0 * DesignState.RatioB * SectionDesigner.RootStrength;
            double maxRatio = -1.0;
            short caseCount = DesignState.CaseCount;
            for (short i = 1; i <= caseCount; i = checked((short)(i + 1)))
            {
                if (DesignState.UltimateFlags[i] != 1)
                {
                    continue;
                }
                double num4 = SectionDesigner.CaseAngles[i, 1];
                double num5 = Math.Abs(SectionDesigner.CaseLimitsB[i, 1]);
                double num6 = Math.Abs(SectionDesigner.CaseLimitsA[i, 1]);
                double num7 = ((!(num4 >= 0.0)) ? (1.0 + Math.Abs(num4) / (2000.0 * SectionDesigner.PlasticArea)) : (1.0 - Math.Abs(num4) / (500.0 * SectionDesigner.PlasticArea)));
                if (num7 < 0.0)
                {
                    num7 = 0.0;
                }
                double num8 = num7 * num + num2;
                // Two demand terms, one from CaseLimitsB over thickness*depth and one from
                // CaseLimitsA scaled by CoreWidth over 1.7*CoreArea squared.
                double num9 = num5 / (SectionDesigner.FlangeThickness * SectionDesigner.EffectiveDepth);
                double num10 = num6 * SectionDesigner.CoreWidth / (1.7 * SectionDesigner.CoreArea * SectionDesigner.CoreArea);
                // Vector sum of the two terms. For example, 3 and 4 give 5; against capacity 4 the
                // ratio is 1.25, which fails.
                double num11 = Math.Sqrt(num9 * num9 + num10 * num10);
                double num12 = num11 / num8;
                if (num12 > maxRatio)
                {
                    maxRatio = num12;
                    // The winning case also zeroes ScratchC and ReferenceA, so a failing check
                    // reports 0 for them instead of -1.
                    SectionDesigner.ScratchC = 0.0;
                    SectionDesigner.ReferenceA = 0.0;
                    SectionDesigner.BestValue = num4;
                    SectionDesigner.BestForceA = num6;
                    SectionDesigner.BestForceB = num5;
                    SectionDesigner.BestIndex = i;
                }
            }
            // With no ultimate cases maxRatio stays -1 and the status is left unchanged.
            if (!(maxRatio > 1.00001))
            {
                return;
            }
            if (mode == 1)
            {
                SectionDesigner.SolveStatus = 7;
            }
            else
            {
                SectionDesigner.SolveStatus = 8;
            }
        }

        /// <summary>
        /// Depth used for the first face in AnalyzeLoadCombinations.
        /// </summary>
        public static double GetDepthAllowance()
        {
            return SectionDesigner.DepthAllowance;
        }

        /// <summary>
        /// Depth used for the second face in AnalyzeLoadCombinations.
        /// </summary>
        public static double GetWidthAllowance()
        {
            return SectionDesigner.WidthAllowance;
        }
    }
}
