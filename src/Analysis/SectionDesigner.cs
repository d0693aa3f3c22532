/*
 * Designs every stiffener section for flexure, for shear in two directions and for torsion, and
 * writes one row of results per stiffener into DesignState arrays. RunDesign sizes and zeroes
 * those arrays and takes the first type-1 combination (ReserveQt) as the default. For each
 * stiffener it loads geometry, material and cover values into the static fields of SectionDesign,
 * checks covers and ratios, and then goes through fixed stages. Each stage reads the section
 * forces again for every combination, scales them into SectionDesign matrices, and calls a
 * selector that keeps the governing type-1 combination. The stages share SectionDesign fields such
 * as Status, BestIndex, BestDepth, ReserveQq, ReserveQr and Spacing, so each stage's result is
 * copied out before the next stage resets them.
 */
#pragma warning disable 1591

namespace Analysis
{
    using Microsoft.VisualBasic;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    internal sealed class SectionDesigner
    {
        [MethodImpl(MethodImplOptions.NoOptimization)]
        public static void RunDesign()
        {
            // Length 3, so indexes 1 and 2 hold the two value sets that GetSectionForces returns
            // for a section and combination; index 0 is unused.
            float[] axialValues = new float[3];
            float[] shearValuesA = new float[3];
            float[] shearValuesB = new float[3];
            float[] torsionValues = new float[3];
            float[] momentValuesA = new float[3];
            float[] momentValuesB = new float[3];
            // Per-section result buffers are re-created on every run, so results from an earlier
            // run never survive. The checked addition throws rather than wrapping if stiffenerCount is
            // the largest short value.
            DesignState.stiffenerTorsionFlag = new byte[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerFlexureArea = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerFlexureRatio = new float[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerFlexureCombination = new short[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerMoment2 = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerMoment3 = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerFlexureAxial = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerFlexureStatus = new short[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearAreaY = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearCombinationY = new short[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearAxialY = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearTorsionY = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearY = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearSpacingY = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearAreaZ = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearCombinationZ = new short[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearAxialZ = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearTorsionZ = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearZ = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearSpacingZ = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerTorsionTransverse = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerTorsionLongitudinal = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerTorsionCombination = new short[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerTorsionAxial = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerTorsion = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerTorsionShear = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.shortBufferR = new short[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerTorsionSpacing = new double[checked(DesignState.stiffenerCount + 1)];
            DesignState.stiffenerShearTorsionStatus = new short[checked(DesignState.stiffenerCount + 1)];
            // Per-combination matrices: the first index is the combination number from 1 and the
            // second is value set 1 or 2. They live in SectionDesign and are refilled for every
            // stiffener.
            SectionDesign.AxialForces = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.Torsions = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.Shears = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.MomentsA = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.MomentsB = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.GridJ = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.GridK = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.MomentAngles = new double[checked(DesignState.combinationCount + 1), 3];
            SectionDesign.AxialTolerances = new double[checked(DesignState.combinationCount + 1)];
            // ReserveQt becomes the lowest-numbered type-1 combination, or stays 0 if there is
            // none. It is the default combination written into every combination slot and used by
            // the selectors as their starting point.
            SectionDesign.ReserveQt = 0;
            short comboLimit = DesignState.combinationCount;
            short combo = 1;
            for (; combo <= comboLimit; combo = checked((short)unchecked(combo + 1)))
            {
                if (DesignState.combinationTypes[combo] == 1)
                {
                    SectionDesign.ReserveQt = combo;
                    break;
                }
            }

            {
                // Every stiffener row is cleared before the check for a type-1 combination, so the
                // arrays exist and hold zeros even when the raise below ends the run.
                short sectionLimit = DesignState.stiffenerCount;
                short section = 1;
                for (; section <= sectionLimit; section = checked((short)unchecked(section + 1)))
                {
                    DesignState.stiffenerTorsionFlag[section] = 0;
                    DesignState.stiffenerFlexureArea[section] = 0.0;
                    DesignState.stiffenerFlexureRatio[section] = 0.0f;
                    DesignState.stiffenerFlexureCombination[section] = SectionDesign.ReserveQt;
                    DesignState.stiffenerMoment2[section] = 0.0;
                    DesignState.stiffenerMoment3[section] = 0.0;
                    DesignState.stiffenerFlexureAxial[section] = 0.0;
                    DesignState.stiffenerFlexureStatus[section] = 0;
                    DesignState.stiffenerShearAreaY[section] = 0.0;
                    DesignState.stiffenerShearCombinationY[section] = SectionDesign.ReserveQt;
                    DesignState.stiffenerShearAxialY[section] = 0.0;
                    DesignState.stiffenerShearTorsionY[section] = 0.0;
                    DesignState.stiffenerShearY[section] = 0.0;
                    DesignState.stiffenerShearSpacingY[section] = 0.0;
                    DesignState.stiffenerShearAreaZ[section] = 0.0;
                    DesignState.stiffenerShearCombinationZ[section] = SectionDesign.ReserveQt;
                    DesignState.stiffenerShearAxialZ[section] = 0.0;
                    DesignState.stiffenerShearTorsionZ[section] = 0.0;
                    DesignState.stiffenerShearZ[section] = 0.0;
                    DesignState.stiffenerShearSpacingZ[section] = 0.0;
                    DesignState.stiffenerTorsionTransverse[section] = 0.0;
                    DesignState.stiffenerTorsionLongitudinal[section] = 0.0;
                    DesignState.stiffenerTorsionCombination[section] = SectionDesign.ReserveQt;
                    DesignState.stiffenerTorsionAxial[section] = 0.0;
                    DesignState.stiffenerTorsion[section] = 0.0;
                    DesignState.stiffenerTorsionShear[section] = 0.0;
                    DesignState.stiffenerTorsionSpacing[section] = 0.0;
                    DesignState.stiffenerShearTorsionStatus[section] = 0;
                }
            }
            // Err.Raise throws, so no stiffener is designed without a type-1 combination.
            if (SectionDesign.ReserveQt == 0)
            {
                DesignState.errorMessage = "There is no ultimate-load combination defined";
                Information.Err().Clear();
                Information.Err().Raise(6, null, null, null, null);
            }

            {
                short sectionLimit = DesignState.stiffenerCount;
                short section = 1;
                for (; section <= sectionLimit; section = checked((short)unchecked(section + 1)))
                {
                    string progress = section.ToString() + "/" + DesignState.stiffenerCount.ToString();
                    string progressText = progress;
                    DesignState.SetCounterText(ref progressText);
                    Application.DoEvents();
                    DesignState.WaitWhileSuspended();
                    // Status is reset for each stiffener. This method sets 5 when covers do not
                    // fit and 6 when the minimum ratio exceeds the maximum; CheckCrossSectionLimit
                    // sets 7 or 8.
                    SectionDesign.Status = 0;
                    SectionDesign.ShapeFlag = DesignState.stiffenerSectionType[section];
                    // Dimensions here and covers below are multiplied by lengthFactor. Stored
                    // lengths are divided by it again on output.
                    SectionDesign.Depth = DesignState.stiffenerWebWidth[section] * DesignState.lengthFactor;
                    SectionDesign.Width = DesignState.stiffenerWebHeight[section] * DesignState.lengthFactor;
                    SectionDesign.Orientation = DesignState.stiffenerProjection[section];
                    SectionDesign.BarAreas[1] = DesignState.stiffenerFlangeWidths[section, 1];
                    SectionDesign.BarAreas[2] = DesignState.stiffenerFlangeWidths[section, 2];
                    SectionDesign.BarSpacings[1] = DesignState.stiffenerFlangeThicknesses[section, 1];
                    SectionDesign.BarSpacings[2] = DesignState.stiffenerFlangeThicknesses[section, 2];
                    // Mode becomes 1 when either BarAreas value exceeds 0.0001. With Mode 1 the
                    // first-direction shear stage is skipped, so that direction stores its reset
                    // values.
                    SectionDesign.Mode = 0;
                    if (SectionDesign.BarAreas[1] > 0.0001 | SectionDesign.BarAreas[2] > 0.0001)
                    {
                        SectionDesign.Mode = 1;
                    }

                    // All three yields follow the same pattern: scale by stressFactor, cap at
                    // their own limit, then multiply by baseFactorC. Example: a scaled yield of 75
                    // with tensionYieldLimit 60 becomes 60 × baseFactorC, while 50 stays 50 ×
                    // baseFactorC.
                    SectionDesign.TensionYield = (DesignState.stiffenerYieldStrength[section] * DesignState.stressFactor);
                    if (SectionDesign.TensionYield > DesignState.tensionYieldLimit)
                    {
                        SectionDesign.TensionYield = DesignState.tensionYieldLimit;
                    }

                    SectionDesign.TensionYield *= DesignState.baseFactorC;
                    SectionDesign.CompressionYield = (DesignState.stiffenerYieldStrength[section] * DesignState.stressFactor);
                    if (SectionDesign.CompressionYield > DesignState.compressionYieldLimit)
                    {
                        SectionDesign.CompressionYield = DesignState.compressionYieldLimit;
                    }

                    SectionDesign.CompressionYield *= DesignState.baseFactorC;
                    SectionDesign.ShearYield = (DesignState.stiffenerYieldStrength[section] * DesignState.stressFactor);
                    if (SectionDesign.ShearYield > DesignState.shearYieldLimit)
                    {
                        SectionDesign.ShearYield = DesignState.shearYieldLimit;
                    }

                    SectionDesign.ShearYield *= DesignState.baseFactorC;
                    SectionDesign.Scale = DesignState.baseFactorC * DesignState.stiffenerSteelModulus[section] * DesignState.stressFactor;
                    // UpperLimit and LowerLimit express the capped tension and compression yields
                    // as ratios of Scale. A zero stiffenerSteelModulus gives infinities here.
                    SectionDesign.UpperLimit = SectionDesign.TensionYield / SectionDesign.Scale;
                    SectionDesign.LowerLimit = -SectionDesign.CompressionYield / SectionDesign.Scale;
                    // concreteStrength is in scaled units; the tuning lookups receive it as a
                    // float.
                    double concreteStrength = DesignState.stiffenerConcreteStrength[section] * DesignState.stressFactor;
                    float defaultFactor = DesignTuning.GetDefaultFactor((float)concreteStrength);
                    SectionDesign.ClampedFactor = DesignTuning.GetClampedFactor((float)concreteStrength);
                    SectionDesign.ForceCoefficient = defaultFactor * DesignTuning.GetInitialRate(DesignState.stiffenerPrecast[section]) * concreteStrength;
                    // The cap at limitB applies to both later uses. ReserveQ takes the square root
                    // of the capped value before ReserveH is multiplied by the rate. Example: a
                    // strength of 9 under limitB gives ReserveQ = rate × 3 and ReserveH = rate ×
                    // 9.
                    SectionDesign.ReserveH = concreteStrength;
                    if (SectionDesign.ReserveH > DesignState.limitB)
                    {
                        SectionDesign.ReserveH = DesignState.limitB;
                    }

                    SectionDesign.ReserveQ = DesignTuning.GetInitialRate(DesignState.stiffenerPrecast[section]) * Math.Sqrt(SectionDesign.ReserveH);
                    SectionDesign.ReserveH = DesignTuning.GetInitialRate(DesignState.stiffenerPrecast[section]) * SectionDesign.ReserveH;
                    // The coefficient looked up from the scaled unit weight multiplies both
                    // reserves into ScaledReserveH and ScaledReserveQ.
                    double coefficientInput = DesignState.stiffenerUnitWeight[section] * DesignState.densityFactor;
                    double coefficient = SectionDesign.LookupCoefficient(ref coefficientInput);
                    SectionDesign.ScaledReserveH = coefficient * SectionDesign.ReserveH;
                    SectionDesign.ScaledReserveQ = coefficient * SectionDesign.ReserveQ;
                    // Dividing by stressFactor passes GetEffectiveStrength the unscaled strength,
                    // and its result is scaled back. The precast byte is passed by ref straight
                    // from the array.
                    float strengthInput = (float)(concreteStrength / DesignState.stressFactor);
                    SectionDesign.EffectiveStrength = DesignTuning.GetEffectiveStrength(ref strengthInput, ref DesignState.stiffenerPrecast[section]) * DesignState.stressFactor;
                    SectionDesign.CoverMode = DesignState.stiffenerBarArrangement[section];
                    SectionDesign.CoverWidth = DesignState.stiffenerLongitudinalCovers[section, 2] * DesignState.lengthFactor;
                    SectionDesign.CoverDepth = DesignState.stiffenerLongitudinalCovers[section, 1] * DesignState.lengthFactor;
                    SectionDesign.CoverWidthLower = DesignState.stiffenerTransverseCovers[section, 2] * DesignState.lengthFactor;
                    SectionDesign.CoverDepthLower = DesignState.stiffenerTransverseCovers[section, 1] * DesignState.lengthFactor;
                    // In CoverMode 3 the covers are rebalanced so that both directions leave the
                    // same inner span. Example: Depth 20, Width 12 and CoverWidth 2 give
                    // CoverDepth 2 + 0.5 × 8 = 6, so 20 − 12 and 12 − 4 both leave 8. When Width
                    // is larger, the original width cover moves to the depth side and the width
                    // cover grows by half the difference.
                    if (SectionDesign.CoverMode == 3)
                    {
                        if (SectionDesign.Depth >= SectionDesign.Width)
                        {
                            SectionDesign.CoverDepth = SectionDesign.CoverWidth + 0.5 * (SectionDesign.Depth - SectionDesign.Width);
                            SectionDesign.CoverDepthLower = SectionDesign.CoverWidthLower + 0.5 * (SectionDesign.Depth - SectionDesign.Width);
                        }
                        else
                        {
                            SectionDesign.CoverDepth = SectionDesign.CoverWidth;
                            SectionDesign.CoverDepthLower = SectionDesign.CoverWidthLower;
                            SectionDesign.CoverWidth = SectionDesign.CoverDepth + 0.5 * (SectionDesign.Width - SectionDesign.Depth);
                            SectionDesign.CoverWidthLower = SectionDesign.CoverDepthLower + 0.5 * (SectionDesign.Width - SectionDesign.Depth);
                        }
                    }

                    // Covers below 0.01 are raised to 0.01 before the fit checks.
                    if (SectionDesign.CoverWidth < 0.01)
                    {
                        SectionDesign.CoverWidth = 0.01;
                    }

                    if (SectionDesign.CoverDepth < 0.01)
                    {
                        SectionDesign.CoverDepth = 0.01;
                    }

                    if (SectionDesign.CoverWidthLower < 0.01)
                    {
                        SectionDesign.CoverWidthLower = 0.01;
                    }

                    if (SectionDesign.CoverDepthLower < 0.01)
                    {
                        SectionDesign.CoverDepthLower = 0.01;
                    }

                    // Status 5 when the two covers together reach the dimension within 0.0001.
                    // Example: Depth 10 with CoverDepth 5 gives 10 > 9.9999, so the section is
                    // rejected and only its status is stored.
                    if (2.0 * SectionDesign.CoverDepth > SectionDesign.Depth - 0.0001)
                    {
                        SectionDesign.Status = checked((byte)5);
                    }

                    if (2.0 * SectionDesign.CoverWidth > SectionDesign.Width - 0.0001)
                    {
                        SectionDesign.Status = checked((byte)5);
                    }

                    if (2.0 * SectionDesign.CoverDepthLower > SectionDesign.Depth - 0.0001)
                    {
                        SectionDesign.Status = checked((byte)5);
                    }

                    if (2.0 * SectionDesign.CoverWidthLower > SectionDesign.Width - 0.0001)
                    {
                        SectionDesign.Status = checked((byte)5);
                    }

                    if (SectionDesign.Status == 0)
                    {
                        // Ratios are given in percent, so 1.5 becomes 0.015. Status 6 blocks only
                        // ComputeBounds and SolveMomentLimit. Status is reset to 0 once the
                        // flexure results are stored, so the shear and torsion stages still run.
                        SectionDesign.MinRatio = DesignState.stiffenerMinRatio[section] / 100.0;
                        SectionDesign.MaxRatio = DesignState.stiffenerMaxRatio[section] / 100.0;
                        if (SectionDesign.MinRatio > SectionDesign.MaxRatio)
                        {
                            SectionDesign.Status = checked((byte)6);
                        }

                        // These are the values stored for flexure when ComputeBounds or
                        // SolveMomentLimit does not run.
                        SectionDesign.CurrentMoment = 0.0;
                        SectionDesign.CurrentCurvature = 0.0;
                        SectionDesign.BestIndex = SectionDesign.ReserveQt;
                        SectionDesign.BestStrainA = 0.0;
                        SectionDesign.BestStrainB = 0.0;
                        SectionDesign.BestDepth = 0.0;
                        SectionDesign.InitializeGeometry();
                        short momentComboLimit = DesignState.combinationCount;
                        combo = 1;
                        byte readResult;
                        short axis, angleAxis;
                        // Forces are read for every combination, type 1 or not; the tolerance and
                        // angle work below applies only to type-1 combinations.
                        for (; combo <= momentComboLimit; combo = checked((short)unchecked(combo + 1)))
                        {
                            readResult = DesignState.dataModel.GetSectionForces(section, combo, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref torsionValues[1], ref momentValuesA[1], ref momentValuesB[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref torsionValues[2], ref momentValuesA[2], ref momentValuesB[2]);
                            // A read result of 1 throws with an empty errorMessage and ends the
                            // run; every later read in this method does the same.
                            if (readResult == 1)
                            {
                                DesignState.errorMessage = "";
                                Information.Err().Clear();
                                Information.Err().Raise(6, null, null, null, null);
                            }

                            axis = 1;
                            do
                            {
                                // Both value sets are converted by forceFactor and momentFactor
                                // into the shared matrices.
                                SectionDesign.AxialForces[combo, axis] = axialValues[axis] * DesignState.forceFactor;
                                SectionDesign.MomentsA[combo, axis] = momentValuesA[axis] * DesignState.momentFactor;
                                SectionDesign.MomentsB[combo, axis] = momentValuesB[axis] * DesignState.momentFactor;
                                axis = checked((short)unchecked(axis + 1));
                            }
                            while (axis <= 2);
                            if (DesignState.combinationTypes[combo] == 1)
                            {
                                // The axial tolerance is the larger of 10 and 1% of the first
                                // set's axial force magnitude. Example: 2500 gives 25, while 400
                                // keeps 10.
                                SectionDesign.AxialTolerances[combo] = 10.0;
                                if (SectionDesign.AxialTolerances[combo] < 0.01 * Math.Abs(SectionDesign.AxialForces[combo, 1]))
                                {
                                    SectionDesign.AxialTolerances[combo] = 0.01 * Math.Abs(SectionDesign.AxialForces[combo, 1]);
                                }

                                angleAxis = 1;
                                do
                                {
                                    // A MomentsB value near zero is replaced by +0.0001 so the
                                    // division stays finite. The atan of the magnitude ratio then
                                    // lies between 0 and π/2. Example: MomentsA 3 with MomentsB 0
                                    // gives atan(30000), just under π/2.
                                    if (Math.Abs(SectionDesign.MomentsB[combo, angleAxis]) < 0.0001)
                                    {
                                        SectionDesign.MomentsB[combo, angleAxis] = 0.0001;
                                    }

                                    SectionDesign.MomentAngles[combo, angleAxis] = Math.Atan(Math.Abs(SectionDesign.MomentsA[combo, angleAxis]) / Math.Abs(SectionDesign.MomentsB[combo, angleAxis]));
                                    angleAxis = checked((short)unchecked(angleAxis + 1));
                                }
                                while (angleAxis <= 2);
                            }
                        }

                        // Status is checked again before SolveMomentLimit, so a status that is
                        // nonzero after ComputeBounds skips it.
                        if (SectionDesign.Status == 0)
                        {
                            SectionDesign.ComputeBounds();
                        }

                        if (SectionDesign.Status == 0)
                        {
                            SectionDesign.SolveMomentLimit();
                        }

                        // Results go back to input units. CurrentMoment × areaFactor is stored as
                        // the area and CurrentCurvature × 100 as a percent ratio; forces and
                        // moments are divided by their factors.
                        DesignState.stiffenerFlexureArea[section] = SectionDesign.CurrentMoment * DesignState.areaFactor;
                        DesignState.stiffenerFlexureRatio[section] = (float)(SectionDesign.CurrentCurvature * 100.0);
                        DesignState.stiffenerFlexureCombination[section] = SectionDesign.BestIndex;
                        DesignState.stiffenerMoment2[section] = SectionDesign.BestStrainA / DesignState.momentFactor;
                        DesignState.stiffenerMoment3[section] = SectionDesign.BestStrainB / DesignState.momentFactor;
                        DesignState.stiffenerFlexureAxial[section] = SectionDesign.BestDepth / DesignState.forceFactor;
                        DesignState.stiffenerFlexureStatus[section] = SectionDesign.Status;
                        // Runs before the shear and torsion stages, which read section fields such
                        // as GrossArea, EnclosedArea and TorsionPerimeter.
                        SectionDesign.ComputeSectionProperties();
                        SectionDesign.Status = 0;
                        short shearComboLimit = DesignState.combinationCount;
                        combo = 1;
                        // First-direction stage: Shears takes the first shear value set and
                        // Torsions the torsion values, for every combination.
                        for (; combo <= shearComboLimit; combo = checked((short)unchecked(combo + 1)))
                        {
                            readResult = DesignState.dataModel.GetSectionForces(section, combo, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref torsionValues[1], ref momentValuesA[1], ref momentValuesB[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref torsionValues[2], ref momentValuesA[2], ref momentValuesB[2]);
                            if (readResult == 1)
                            {
                                DesignState.errorMessage = "";
                                Information.Err().Clear();
                                Information.Err().Raise(6, null, null, null, null);
                            }

                            axis = 1;
                            do
                            {
                                SectionDesign.Shears[combo, axis] = shearValuesA[axis] * DesignState.forceFactor;
                                SectionDesign.Torsions[combo, axis] = torsionValues[axis] * DesignState.momentFactor;
                                axis = checked((short)unchecked(axis + 1));
                            }
                            while (axis <= 2);
                        }

                        // For this direction EffectiveDepth is TargetDepth, the width ReserveJ is
                        // Width (times widthReduction when ShapeFlag is 1) and CrossDimension is
                        // Depth. The second direction swaps Width and Depth and uses ClearWidth.
                        SectionDesign.EffectiveDepth = GetUltimateDemand();
                        SectionDesign.ReserveJ = SectionDesign.Width;
                        if (SectionDesign.ShapeFlag == 1)
                        {
                            SectionDesign.ReserveJ = DesignState.widthReduction * SectionDesign.ReserveJ;
                        }

                        SectionDesign.CrossDimension = SectionDesign.Depth;
                        // Spacing −1 and the zeros are what gets stored when the selectors do not
                        // run, so the stored spacing is then −1 / lengthFactor.
                        SectionDesign.Spacing = -1.0;
                        SectionDesign.ReserveQi = 0.0;
                        SectionDesign.BestDepth = 0.0;
                        SectionDesign.ReserveQq = 0.0;
                        SectionDesign.ReserveQr = 0.0;
                        SectionDesign.BestIndex = SectionDesign.ReserveQt;
                        byte direction;
                        // Direction 1 makes a failing cross-section check set Status 7; the second
                        // direction passes 0, which gives 8.
                        if (SectionDesign.Mode == 0)
                        {
                            direction = checked((byte)1);
                            CheckCrossSectionLimit(ref direction);
                            if (SectionDesign.Status == 0)
                            {
                                SelectBendingCase(DesignState.stiffenerPrecast[section]);
                            }
                        }

                        // Shear area is scaled by transverseAreaPerLengthFactor; the other values
                        // use the same output conversions as flexure.
                        DesignState.stiffenerShearAreaY[section] = SectionDesign.ReserveQi * DesignState.transverseAreaPerLengthFactor;
                        DesignState.stiffenerShearCombinationY[section] = SectionDesign.BestIndex;
                        DesignState.stiffenerShearAxialY[section] = SectionDesign.BestDepth / DesignState.forceFactor;
                        DesignState.stiffenerShearTorsionY[section] = SectionDesign.ReserveQq / DesignState.momentFactor;
                        DesignState.stiffenerShearY[section] = SectionDesign.ReserveQr / DesignState.forceFactor;
                        DesignState.stiffenerShearSpacingY[section] = SectionDesign.Spacing / DesignState.lengthFactor;
                        // stiffenerShearTorsionStatus is overwritten by the second direction. When both
                        // directions run, only the later status survives.
                        DesignState.stiffenerShearTorsionStatus[section] = SectionDesign.Status;
                        short shearComboLimitB = DesignState.combinationCount;
                        combo = 1;
                        // Second-direction stage: only Shears is refilled, now from the second
                        // shear value set. Torsions keeps the values read in the first stage.
                        for (; combo <= shearComboLimitB; combo = checked((short)unchecked(combo + 1)))
                        {
                            readResult = DesignState.dataModel.GetSectionForces(section, combo, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref torsionValues[1], ref momentValuesA[1], ref momentValuesB[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref torsionValues[2], ref momentValuesA[2], ref momentValuesB[2]);
                            if (readResult == 1)
                            {
                                DesignState.errorMessage = "";
                                Information.Err().Clear();
                                Information.Err().Raise(6, null, null, null, null);
                            }

                            axis = 1;
                            do
                            {
                                SectionDesign.Shears[combo, axis] = shearValuesB[axis] * DesignState.forceFactor;
                                axis = checked((short)unchecked(axis + 1));
                            }
                            while (axis <= 2);
                        }

                        SectionDesign.EffectiveDepth = GetServiceDemand();
                        SectionDesign.ReserveJ = SectionDesign.Depth;
                        if (SectionDesign.ShapeFlag == 1)
                        {
                            SectionDesign.ReserveJ = DesignState.widthReduction * SectionDesign.ReserveJ;
                        }

                        SectionDesign.CrossDimension = SectionDesign.Width;
                        SectionDesign.Spacing = -1.0;
                        SectionDesign.ReserveQi = 0.0;
                        SectionDesign.BestDepth = 0.0;
                        SectionDesign.ReserveQq = 0.0;
                        SectionDesign.ReserveQr = 0.0;
                        SectionDesign.BestIndex = SectionDesign.ReserveQt;
                        // If the first direction set Status 7, both calls here are skipped. This
                        // direction then stores its reset values, and 7 is stored again as the
                        // section's status.
                        if (SectionDesign.Status == 0)
                        {
                            direction = checked((byte)0);
                            CheckCrossSectionLimit(ref direction);
                        }

                        if (SectionDesign.Status == 0)
                        {
                            SelectBendingCase(DesignState.stiffenerPrecast[section]);
                        }

                        DesignState.stiffenerShearAreaZ[section] = SectionDesign.ReserveQi * DesignState.transverseAreaPerLengthFactor;
                        DesignState.stiffenerShearCombinationZ[section] = SectionDesign.BestIndex;
                        DesignState.stiffenerShearAxialZ[section] = SectionDesign.BestDepth / DesignState.forceFactor;
                        DesignState.stiffenerShearTorsionZ[section] = SectionDesign.ReserveQq / DesignState.momentFactor;
                        DesignState.stiffenerShearZ[section] = SectionDesign.ReserveQr / DesignState.forceFactor;
                        DesignState.stiffenerShearSpacingZ[section] = SectionDesign.Spacing / DesignState.lengthFactor;
                        DesignState.stiffenerShearTorsionStatus[section] = SectionDesign.Status;
                        short torsionComboLimit = DesignState.combinationCount;
                        combo = 1;
                        // GridJ and GridK take the first and second shear value sets for every
                        // combination.
                        for (; combo <= torsionComboLimit; combo = checked((short)unchecked(combo + 1)))
                        {
                            readResult = DesignState.dataModel.GetSectionForces(section, combo, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref torsionValues[1], ref momentValuesA[1], ref momentValuesB[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref torsionValues[2], ref momentValuesA[2], ref momentValuesB[2]);
                            if (readResult == 1)
                            {
                                DesignState.errorMessage = "";
                                Information.Err().Clear();
                                Information.Err().Raise(6, null, null, null, null);
                            }

                            axis = 1;
                            do
                            {
                                SectionDesign.GridJ[combo, axis] = shearValuesA[axis] * DesignState.forceFactor;
                                SectionDesign.GridK[combo, axis] = shearValuesB[axis] * DesignState.forceFactor;
                                axis = checked((short)unchecked(axis + 1));
                            }
                            while (axis <= 2);
                        }

                        SectionDesign.ReserveQj = 0.0;
                        SectionDesign.ReserveQk = 0.0;
                        // SelectShearCase reads Shears, which at this point hold the
                        // second-direction values.
                        if (SectionDesign.Status == 0)
                        {
                            SelectShearCase();
                        }

                        // ReserveQj and ReserveQk are reset here first. If SelectShearCase is
                        // skipped because of a nonzero status, these slots take zero.
                        DesignState.stiffenerTorsionTransverse[section] = SectionDesign.ReserveQj * DesignState.transverseAreaPerLengthFactor;
                        DesignState.stiffenerTorsionLongitudinal[section] = SectionDesign.ReserveQk * DesignState.areaFactor;
                        // When SelectShearCase is skipped, BestIndex, BestDepth, ReserveQq,
                        // ReserveQr and Spacing still hold the second-direction values. When it
                        // runs but selects nothing, only BestIndex does.
                        DesignState.stiffenerTorsionCombination[section] = SectionDesign.BestIndex;
                        DesignState.stiffenerTorsionAxial[section] = SectionDesign.BestDepth / DesignState.forceFactor;
                        DesignState.stiffenerTorsion[section] = SectionDesign.ReserveQq / DesignState.momentFactor;
                        DesignState.stiffenerTorsionShear[section] = SectionDesign.ReserveQr / DesignState.forceFactor;
                        DesignState.stiffenerTorsionSpacing[section] = SectionDesign.Spacing / DesignState.lengthFactor;
                    }
                    else
                    {
                        // A rejected section stores only its status. All other slots keep the
                        // zeros and ReserveQt written at the start.
                        DesignState.stiffenerFlexureStatus[section] = SectionDesign.Status;
                        DesignState.stiffenerShearTorsionStatus[section] = SectionDesign.Status;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the type-1 combination that needs the most transverse steel in the current
        /// direction, adding a shear part and twice a torsion part. It leaves the result in
        /// ReserveQi, with the matching spacing, axial force, torsion, shear and combination.
        /// EffectiveDepth, ReserveJ and the section properties have to be set before the call.
        /// </summary>
        public static void SelectBendingCase(byte densityClass)
        {
            // The defaults point at ReserveQt. ReserveQi −1 is above the −2 start value, so a
            // combination that needs neither shear nor torsion steel is never selected.
            SectionDesign.ReserveQi = -1.0;
            SectionDesign.Spacing = -1.0;
            SectionDesign.BestDepth = SectionDesign.AxialForces[SectionDesign.ReserveQt, 1];
            SectionDesign.ReserveQq = Math.Abs(SectionDesign.Torsions[SectionDesign.ReserveQt, 1]);
            SectionDesign.ReserveQr = Math.Abs(SectionDesign.Shears[SectionDesign.ReserveQt, 1]);
            SectionDesign.BestIndex = SectionDesign.ReserveQt;
            // These three bases are shared by all combinations: shearBase uses EffectiveStrength,
            // rootShearBase uses ReserveQ, and torsionThreshold is baseFactorA × EffectiveStrength
            // × TorsionArea² / TorsionPerimeter.
            double shearBase = DesignState.baseFactorA * SectionDesign.EffectiveStrength * SectionDesign.ReserveJ * SectionDesign.EffectiveDepth;
            double rootShearBase = DesignState.baseFactorA * SectionDesign.ReserveQ * SectionDesign.ReserveJ * SectionDesign.EffectiveDepth;
            double torsionThreshold = DesignState.baseFactorA * SectionDesign.EffectiveStrength * Math.Pow(SectionDesign.TorsionArea, 2.0) / SectionDesign.TorsionPerimeter;
            short comboLimit;
            short combo;
            double steelArea;
            double spacing;
            double axial;
            double shear;
            double torsion;
            double factor;
            for (comboLimit = DesignState.combinationCount, combo = 1; combo <= comboLimit; combo = checked((short)unchecked(combo + 1)))
            {
                if (DesignState.combinationTypes[combo] == 1)
                {
                    steelArea = -2.0;
                    spacing = -1.0;
                    axial = SectionDesign.AxialForces[combo, 1];
                    shear = Math.Abs(SectionDesign.Shears[combo, 1]);
                    torsion = Math.Abs(SectionDesign.Torsions[combo, 1]);
                    // For axial ≥ 0 the factor drops by |axial| / (500 × GrossArea); for negative
                    // axial it rises by |axial| / (2000 × GrossArea). It is floored at 0. Example
                    // with GrossArea 100: axial 10000 gives 0.8, −10000 gives 1.05, and 60000
                    // gives 0.
                    factor = axial >= 0.0 ? 1.0 - Math.Abs(axial) / (500.0 * SectionDesign.GrossArea) : 1.0 + Math.Abs(axial) / (2000.0 * SectionDesign.GrossArea);
                    if (factor < 0.0)
                    {
                        factor = 0.0;
                    }

                    double concreteShear = 2.0 * factor * shearBase;
                    double ratio = 0.5;
                    double excessShear;
                    double shearLimit;
                    // Steel is needed only above half of concreteShear. Between half and the full
                    // value, excessShear is floored to 0 and steelArea becomes 0, which can still
                    // be selected and later raised to the minimum.
                    if (shear > ratio * concreteShear)
                    {
                        excessShear = shear - concreteShear;
                        if (excessShear <= 0.0)
                        {
                            excessShear = 0.0;
                        }

                        shearLimit = 4.0 * rootShearBase;
                        // The spacing limit depends on the excess compared with 4 × rootShearBase.
                        // Up to that value spacing is 0.5 × EffectiveDepth capped at 24; above it,
                        // 0.25 × EffectiveDepth capped at 12. Example: EffectiveDepth 30 gives 15
                        // or 7.5.
                        if (excessShear <= shearLimit)
                        {
                            spacing = 0.5 * SectionDesign.EffectiveDepth;
                            if (spacing > 24.0)
                            {
                                spacing = 24.0;
                            }
                        }
                        else if (excessShear > shearLimit)
                        {
                            spacing = 0.25 * SectionDesign.EffectiveDepth;
                            if (spacing > 12.0)
                            {
                                spacing = 12.0;
                            }
                        }

                        steelArea = excessShear / (DesignState.baseFactorA * SectionDesign.ShearYield * SectionDesign.EffectiveDepth);
                    }

                    double torsionSteel = 0.0;
                    // The torsion factor is sqrt(1 − axial / (4 × EffectiveStrength × GrossArea)),
                    // or 0 when the bracket is at most 1e−5. Example: an axial of 2 ×
                    // EffectiveStrength × GrossArea gives sqrt(0.5) ≈ 0.707. A negative axial
                    // force lifts the factor above 1.
                    factor = 1.0 - axial / (4.0 * SectionDesign.EffectiveStrength * SectionDesign.GrossArea);
                    if (factor <= 1E-05)
                    {
                        factor = 0.0;
                    }
                    else
                    {
                        factor = Math.Sqrt(factor);
                    }

                    double threshold = factor * torsionThreshold;
                    if (torsion > threshold)
                    {
                        // A torsion requirement floors steelArea at 0, so the −2 marker is not
                        // added to the torsion steel.
                        if (steelArea < 0.0)
                        {
                            steelArea = 0.0;
                        }

                        double enclosedArea = 0.85 * SectionDesign.EnclosedArea;
                        // Torsion steel uses 0.85 × EnclosedArea. Spacing becomes 0.125 ×
                        // EnclosedPerimeter when no shear spacing was set or the shear spacing is
                        // larger, and is then capped at 12.
                        torsionSteel = torsion / (2f * DesignState.baseFactorA * enclosedArea * SectionDesign.ShearYield);
                        if (spacing < 0.0 | spacing > 0.125 * SectionDesign.EnclosedPerimeter)
                        {
                            spacing = 0.125 * SectionDesign.EnclosedPerimeter;
                        }

                        if (spacing > 12.0)
                        {
                            spacing = 12.0;
                        }
                    }

                    // Torsion steel counts twice in the total. Only a strictly larger total
                    // replaces the current choice, so ties keep the earlier combination.
                    steelArea += 2.0 * torsionSteel;
                    if (steelArea > SectionDesign.ReserveQi)
                    {
                        SectionDesign.BestDepth = axial;
                        SectionDesign.ReserveQq = torsion;
                        SectionDesign.ReserveQr = shear;
                        SectionDesign.BestIndex = combo;
                        SectionDesign.ReserveQi = steelArea;
                        SectionDesign.Spacing = spacing;
                    }
                }
            }

            // A selected total, even 0, is raised to at least max(0.75 × EffectiveStrength, 50) ×
            // ReserveJ / ShearYield. Example: EffectiveStrength 40 gives 30, so 50 is used. With
            // no selection ReserveQi becomes 0 and no minimum applies.
            if (SectionDesign.ReserveQi > -0.0001)
            {
                factor = 0.75 * SectionDesign.EffectiveStrength;
                if (factor < 50.0)
                {
                    factor = 50.0;
                }

                double minimumSteel = factor * SectionDesign.ReserveJ / SectionDesign.ShearYield;
                if (SectionDesign.ReserveQi < minimumSteel)
                {
                    SectionDesign.ReserveQi = minimumSteel;
                }
            }
            else
            {
                SectionDesign.ReserveQi = 0.0;
            }
        }

        /// <summary>
        /// Chooses the type-1 combination that needs the most torsion transverse steel and stores
        /// it in ReserveQj, with the matching longitudinal steel in ReserveQk. Only combinations
        /// whose torsion exceeds the reduced threshold can be chosen.
        /// </summary>
        public static void SelectShearCase()
        {
            SectionDesign.ReserveQj = -1.0;
            SectionDesign.Spacing = -1.0;
            SectionDesign.BestDepth = SectionDesign.AxialForces[SectionDesign.ReserveQt, 1];
            SectionDesign.ReserveQq = Math.Abs(SectionDesign.Torsions[SectionDesign.ReserveQt, 1]);
            SectionDesign.ReserveQr = Math.Abs(SectionDesign.Shears[SectionDesign.ReserveQt, 1]);
            SectionDesign.ReserveQk = 0.0;
            double torsionThreshold = DesignState.baseFactorA * SectionDesign.EffectiveStrength * Math.Pow(SectionDesign.TorsionArea, 2.0) / SectionDesign.TorsionPerimeter;
            // minDimension is the smaller of Width and Depth; it enters the longitudinal minimum.
            double minDimension = SectionDesign.Width;
            if (minDimension > SectionDesign.Depth)
            {
                minDimension = SectionDesign.Depth;
            }

            short comboLimit;
            short combo;
            double steelArea;
            double axial;
            double torsion;
            float factor;
            double threshold;
            double enclosedArea;
            double spacing;
            float longitudinalSteel;
            double minimumLongitudinal;
            double shear = default;
            for (comboLimit = DesignState.combinationCount, combo = 1; combo <= comboLimit; combo = checked((short)unchecked(combo + 1)))
            {
                if (DesignState.combinationTypes[combo] == 1)
                {
                    steelArea = -2.0;
                    axial = SectionDesign.AxialForces[combo, 1];
                    torsion = Math.Abs(SectionDesign.Torsions[combo, 1]);
                    // This is the same torsion factor as in SelectBendingCase, but held as a
                    // float, so the threshold carries float rounding.
                    factor = (float)(1.0 - axial / (4.0 * SectionDesign.EffectiveStrength * SectionDesign.GrossArea));
                    if (factor <= 1E-05)
                    {
                        factor = 0.0f;
                    }
                    else
                    {
                        factor = (float)Math.Sqrt(factor);
                    }

                    threshold = factor * torsionThreshold;
                    if (torsion > threshold)
                    {
                        enclosedArea = 0.85 * SectionDesign.EnclosedArea;
                        // Transverse steel is torsion / (2 × baseFactorA × 0.85 × EnclosedArea ×
                        // ShearYield). With positive denominators it beats the −1 start. Spacing
                        // here does not depend on shear: it is 0.125 × EnclosedPerimeter, capped
                        // at 12.
                        steelArea = torsion / (2f * DesignState.baseFactorA * enclosedArea * SectionDesign.ShearYield);
                        spacing = 0.125 * SectionDesign.EnclosedPerimeter;
                        if (spacing > 12.0)
                        {
                            spacing = 12.0;
                        }

                        // Longitudinal steel converts the transverse amount over EnclosedPerimeter
                        // by ShearYield / TensionYield. It is then raised to the minimum, which
                        // can come out negative and then has no effect.
                        longitudinalSteel = (float)(steelArea * SectionDesign.EnclosedPerimeter * SectionDesign.ShearYield / SectionDesign.TensionYield);
                        minimumLongitudinal = 5.0 * SectionDesign.EffectiveStrength * SectionDesign.TorsionArea / SectionDesign.TensionYield - 25.0 * minDimension * SectionDesign.EnclosedPerimeter / SectionDesign.TensionYield;
                        if (longitudinalSteel < minimumLongitudinal)
                        {
                            longitudinalSteel = (float)minimumLongitudinal;
                        }

                        // Selection compares transverse steel only; the longitudinal value travels
                        // with the chosen combination.
                        if (steelArea > SectionDesign.ReserveQj)
                        {
                            SectionDesign.BestDepth = axial;
                            SectionDesign.ReserveQq = torsion;
                            SectionDesign.ReserveQr = shear;
                            SectionDesign.BestIndex = combo;
                            SectionDesign.ReserveQj = steelArea;
                            SectionDesign.ReserveQk = longitudinalSteel;
                            SectionDesign.Spacing = spacing;
                        }
                    }
                }
            }

            // BestIndex is not reset in this method. With no selection it keeps its earlier value,
            // while ReserveQj becomes 0 and ReserveQk stays 0.
            if (SectionDesign.ReserveQj < 0.0)
            {
                SectionDesign.ReserveQj = 0.0;
            }
        }

        /// <summary>
        /// Finds the type-1 combination with the highest ratio of combined shear and torsion stress
        /// to capacity. It marks the section as failing when that ratio exceeds 1.00001.
        /// </summary>
        private static void CheckCrossSectionLimit(ref byte direction)
        {
            double axialBase = 2.0 * DesignState.baseFactorA * SectionDesign.EffectiveStrength;
            double stressBase = 8.0 * DesignState.baseFactorA * SectionDesign.ReserveQ;
            double maxRatio = -1.0;
            for (short comboLimit = DesignState.combinationCount, combo = 1; combo <= comboLimit; combo = checked((short)unchecked(combo + 1)))
            {
                if (DesignState.combinationTypes[combo] == 1)
                {
                    double axial = SectionDesign.AxialForces[combo, 1];
                    double shear = Math.Abs(SectionDesign.Shears[combo, 1]);
                    double torsion = Math.Abs(SectionDesign.Torsions[combo, 1]);
                    double factor;
                    // This axial factor is the same as the one in SelectBendingCase, floored at 0.
                    factor = axial >= 0.0 ? 1.0 - Math.Abs(axial) / (500.0 * SectionDesign.GrossArea) : 1.0 + Math.Abs(axial) / (2000.0 * SectionDesign.GrossArea);
                    if (factor < 0.0)
                    {
                        factor = 0.0;
                    }

                    // Capacity is factor × 2 × baseFactorA × EffectiveStrength plus 8 ×
                    // baseFactorA × ReserveQ.
                    double capacity = factor * axialBase + stressBase;
                    double shearStress = shear / (SectionDesign.ReserveJ * SectionDesign.EffectiveDepth);
                    double torsionStress = torsion * SectionDesign.EnclosedPerimeter / (1.7 * SectionDesign.EnclosedArea * SectionDesign.EnclosedArea);
                    // The shear stress on ReserveJ × EffectiveDepth and the torsion stress torsion
                    // × EnclosedPerimeter / (1.7 × EnclosedArea²) add as squares. Example: 3 and 4
                    // give 5; against a capacity of 4 the ratio is 1.25 and the status is set.
                    double combinedStress = Math.Sqrt(shearStress * shearStress + torsionStress * torsionStress);
                    double ratio = combinedStress / capacity;
                    if (ratio > maxRatio)
                    {
                        maxRatio = ratio;
                        // Each new maximum sets Spacing and ReserveQi to 0. Once any type-1
                        // combination has been seen, the stored spacing is therefore 0 rather than
                        // −1 if the bending selection does not run.
                        SectionDesign.Spacing = 0.0;
                        SectionDesign.ReserveQi = 0.0;
                        SectionDesign.BestDepth = axial;
                        SectionDesign.ReserveQq = torsion;
                        SectionDesign.ReserveQr = shear;
                        SectionDesign.BestIndex = combo;
                    }
                }
            }

            if (maxRatio > 1.00001)
            {
                // Direction 1 gives Status 7 and any other value gives 8.
                SectionDesign.Status = direction != 1 ? checked((byte)8) : checked((byte)7);
            }
        }

        /// <summary>
        /// Returns TargetDepth; RunDesign uses it as EffectiveDepth for the first shear direction.
        /// </summary>
        public static double GetUltimateDemand()
        {
            double value = SectionDesign.TargetDepth;
            return value;
        }

        /// <summary>
        /// Returns ClearWidth; RunDesign uses it as EffectiveDepth for the second shear direction
        /// and for torsion.
        /// </summary>
        public static double GetServiceDemand()
        {
            double value = SectionDesign.ClearWidth;
            return value;
        }
    }
}
