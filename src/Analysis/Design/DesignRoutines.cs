/*
 * Sizes reinforcement for each stiffener element through ComputeAllLoadCases. For each element it
 * loads the dimensions, covers and material strengths into static SectionOptimizer fields and
 * fills the Segment arrays with per-combination forces from SharedState.GetCaseForces. It then
 * runs a flexure solve, a shear and torsion check in each of two directions, and a torsion-only
 * check, in that order. The helper methods take no section data as parameters: they read the
 * SectionOptimizer fields and Segment arrays that ComputeAllLoadCases has just set, so they must
 * run after that setup. Each helper looks only at combinations whose CombinationLevels entry is 1,
 * keeps the governing case in the Controlling* fields, and signals failure through
 * SectionOptimizer.ErrorCode. Results are converted with the SharedState unit factors and stored
 * in the per-element Stiffener* arrays.
 */
#pragma warning disable 1591

namespace Analysis.Design
{
    using global::System;
    using global::System.Collections.Generic;
    
    using Microsoft.VisualBasic;

    [global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
    internal sealed class DesignRoutines
    {
        /// <summary>
        /// Blends CompressionFactor and TensionFactor linearly by strain, using the element's
        /// UpperBound (FlexureYield / Radius) and TensionStrainLimit as the ends of the blend
        /// range. The strain argument is only read.
        /// </summary>
        private static double InterpolateStrengthFactor(ref double strain)
        {
            double tensionFactor = SharedState.TensionFactor;
            double compressionFactor = SharedState.CompressionFactor;
            double factor = tensionFactor;
            // At or below UpperBound the compression factor applies, and at or above
            // TensionStrainLimit the tension factor set above stays.
            if (strain <= SectionOptimizer.UpperBound)
            {
                factor = compressionFactor;
            }
            else if (strain < SharedState.TensionStrainLimit)
            {
                // Worked example: UpperBound 0.002, TensionStrainLimit 0.005 and strain 0.0035
                // give (0.0015·c + 0.0015·t) / 0.003, which is 0.5·c + 0.5·t.
                factor = (SharedState.TensionStrainLimit - strain) * compressionFactor + (strain - SectionOptimizer.UpperBound) * tensionFactor;
                factor /= SharedState.TensionStrainLimit - SectionOptimizer.UpperBound;
            }
            return factor;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static void ComputeAllLoadCases()
        {
            // Scratch buffers that GetCaseForces fills for two components, at index 1 and 2. Index
            // 0 is never written.
            float[] axialValues = new float[3];
            float[] shearValuesA = new float[3];
            float[] shearValuesB = new float[3];
            float[] momentValues = new float[3];
            float[] momentValuesY = new float[3];
            float[] momentValuesX = new float[3];
            // Every per-element result array is sized StiffenerCount + 1 because elements are
            // numbered from 1. Reallocating here drops the results of any earlier run.
            SharedState.StiffenerTorsionFlag = new byte[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerFlexureArea = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerFlexureRatio = new float[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerFlexureCombination = new short[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerMoment2 = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerMoment3 = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerFlexureAxial = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerFlexureStatus = new short[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearAreaY = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearCombinationY = new short[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearAxialY = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearTorsionY = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearY = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearSpacingY = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearAreaZ = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearCombinationZ = new short[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearAxialZ = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearTorsionZ = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearZ = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearSpacingZ = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerTorsionTransverse = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerTorsionLongitudinal = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerTorsionCombination = new short[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerTorsionAxial = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerTorsion = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerTorsionShear = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.ReservedCodes = new short[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerTorsionSpacing = new double[checked(SharedState.StiffenerCount + 1)];
            SharedState.StiffenerShearTorsionStatus = new short[checked(SharedState.StiffenerCount + 1)];
            // Per-combination arrays use rows 1..CombinationCount and columns 1..2 for the two
            // force components. Row 0 and column 0 stay unused.
            SectionOptimizer.SegmentAxial = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentAlpha = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentBeta = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentOffsetsY = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentOffsetsX = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentGamma = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentDelta = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentRatios = new double[checked(SharedState.CombinationCount + 1), 3];
            SectionOptimizer.SegmentStress = new double[checked(SharedState.CombinationCount + 1)];
            // FirstActiveCase becomes the lowest combination index whose level is 1. It stays 0 if
            // no combination qualifies.
            SectionOptimizer.FirstActiveCase = 0;
            short loadCaseCount = SharedState.CombinationCount;
            short activeCase = 1;
            // The loop stops at the first match through break. When there is no match, activeCase
            // runs past loadCaseCount and the loop ends.
            while (activeCase <= loadCaseCount)
            {
                if (SharedState.CombinationLevels[activeCase] != 1)
                {
                    activeCase = checked((short)(activeCase + 1));
                }
                else
                {
                    SectionOptimizer.FirstActiveCase = activeCase;
                    break;
                }
            }
            // Resets every element's results before any solve, so an element that fails later
            // still reports zeros, with the combination fields set to FirstActiveCase.
            short elementCount = SharedState.StiffenerCount;
            for (short i = 1; i <= elementCount; i = checked((short)(i + 1)))
            {
                SharedState.StiffenerTorsionFlag[i] = 0;
                SharedState.StiffenerFlexureArea[i] = 0;
                SharedState.StiffenerFlexureRatio[i] = 0f;
                SharedState.StiffenerFlexureCombination[i] = SectionOptimizer.FirstActiveCase;
                SharedState.StiffenerMoment2[i] = 0;
                SharedState.StiffenerMoment3[i] = 0;
                SharedState.StiffenerFlexureAxial[i] = 0;
                SharedState.StiffenerFlexureStatus[i] = 0;
                SharedState.StiffenerShearAreaY[i] = 0;
                SharedState.StiffenerShearCombinationY[i] = SectionOptimizer.FirstActiveCase;
                SharedState.StiffenerShearAxialY[i] = 0;
                SharedState.StiffenerShearTorsionY[i] = 0;
                SharedState.StiffenerShearY[i] = 0;
                SharedState.StiffenerShearSpacingY[i] = 0;
                SharedState.StiffenerShearAreaZ[i] = 0;
                SharedState.StiffenerShearCombinationZ[i] = SectionOptimizer.FirstActiveCase;
                SharedState.StiffenerShearAxialZ[i] = 0;
                SharedState.StiffenerShearTorsionZ[i] = 0;
                SharedState.StiffenerShearZ[i] = 0;
                SharedState.StiffenerShearSpacingZ[i] = 0;
                SharedState.StiffenerTorsionTransverse[i] = 0;
                SharedState.StiffenerTorsionLongitudinal[i] = 0;
                SharedState.StiffenerTorsionCombination[i] = SectionOptimizer.FirstActiveCase;
                SharedState.StiffenerTorsionAxial[i] = 0;
                SharedState.StiffenerTorsion[i] = 0;
                SharedState.StiffenerTorsionShear[i] = 0;
                SharedState.StiffenerTorsionSpacing[i] = 0;
                SharedState.StiffenerShearTorsionStatus[i] = 0;
            }
            // This check follows the reset loop, so the result arrays are already initialized,
            // with combination 0, when the error is raised.
            if (SectionOptimizer.FirstActiveCase == 0)
            {
                SharedState.ErrorMessage = "There is no ultimate-load combination defined";
                Information.Err().Clear();
                // Err().Raise throws run-time error 6 with the message left in
                // SharedState.ErrorMessage, which ends ComputeAllLoadCases.
                Information.Err().Raise(6, null, null, null, null);
            }
            short elementTotal = SharedState.StiffenerCount;
            for (short j = 1; j <= elementTotal; j = checked((short)(j + 1)))
            {
                // Builds a progress string such as "3/12", which the caller-facing
                // UpdateCounterText receives by reference.
                string progress = j.ToString() + "/" + SharedState.StiffenerCount.ToString();
                string progressText = progress;
                SharedState.UpdateCounterText(ref progressText);
                // Pumps pending window messages so the interface keeps responding during the long
                // per-element loop. WaitWhileSuspended is then called before this element's work
                // starts.
                System.Windows.Forms.Application.DoEvents();
                SharedState.WaitWhileSuspended();
                // ErrorCode must start at 0 for each element, because every later stage runs only
                // while it is still 0.
                SectionOptimizer.ErrorCode = 0;
                SectionOptimizer.ShapeType = SharedState.StiffenerSectionType[j];
                // Lengths are multiplied by LengthFactor on the way in, and the stored results are
                // divided by the same factors on the way out.
                SectionOptimizer.Width = SharedState.StiffenerWebWidth[j] * SharedState.LengthFactor;
                SectionOptimizer.Height = SharedState.StiffenerWebHeight[j] * SharedState.LengthFactor;
                SectionOptimizer.Mode = SharedState.StiffenerProjection[j];
                SectionOptimizer.OpeningWidths[1] = SharedState.StiffenerFlangeWidths[j, 1];
                SectionOptimizer.OpeningWidths[2] = SharedState.StiffenerFlangeWidths[j, 2];
                SectionOptimizer.PlateWidths[1] = SharedState.StiffenerFlangeThicknesses[j, 1];
                SectionOptimizer.PlateWidths[2] = SharedState.StiffenerFlangeThicknesses[j, 2];
                SectionOptimizer.Variant = 0;
                // Variant becomes 1 when either opening width exceeds 0.0001. With Variant 1 the
                // first shear direction is not checked.
                if (SectionOptimizer.OpeningWidths[1] > 0.0001 | SectionOptimizer.OpeningWidths[2] > 0.0001)
                {
                    SectionOptimizer.Variant = 1;
                }
                // FlexureYield, CompressionYield and Inertia all start from the same yield
                // strength. Each is capped by its own SharedState maximum and then multiplied by
                // YieldScale.
                SectionOptimizer.FlexureYield = SharedState.StiffenerYieldStrength[j] * SharedState.StressFactor;
                if (SectionOptimizer.FlexureYield > SharedState.MaxFlexureYield)
                {
                    SectionOptimizer.FlexureYield = SharedState.MaxFlexureYield;
                }
                SectionOptimizer.FlexureYield *= SharedState.YieldScale;
                SectionOptimizer.CompressionYield = SharedState.StiffenerYieldStrength[j] * SharedState.StressFactor;
                if (SectionOptimizer.CompressionYield > SharedState.MaxCompressionYield)
                {
                    SectionOptimizer.CompressionYield = SharedState.MaxCompressionYield;
                }
                SectionOptimizer.CompressionYield *= SharedState.YieldScale;
                // Inertia here holds the capped, scaled yield strength. The shear and torsion
                // routines below divide by it as a yield stress.
                SectionOptimizer.Inertia = SharedState.StiffenerYieldStrength[j] * SharedState.StressFactor;
                if (SectionOptimizer.Inertia > SharedState.MaxShearYield)
                {
                    SectionOptimizer.Inertia = SharedState.MaxShearYield;
                }
                SectionOptimizer.Inertia *= SharedState.YieldScale;
                // Radius is the scaled steel modulus, so UpperBound and LowerBound are yield
                // strains. For example, FlexureYield 60 and Radius 29000 give UpperBound of about
                // 0.00207.
                SectionOptimizer.Radius = SharedState.YieldScale * SharedState.StiffenerSteelModulus[j] * SharedState.StressFactor;
                SectionOptimizer.UpperBound = SectionOptimizer.FlexureYield / SectionOptimizer.Radius;
                // LowerBound is negative, which gives compression strain the opposite sign to
                // UpperBound.
                SectionOptimizer.LowerBound = -SectionOptimizer.CompressionYield / SectionOptimizer.Radius;
                double concreteStrength = SharedState.StiffenerConcreteStrength[j] * SharedState.StressFactor;
                // Concrete strength is narrowed to float for the ParameterDefaults lookups, while
                // concreteStrength itself stays double.
                float strengthFactor = (float)ParameterDefaults.GetConstantFactor((float)concreteStrength);
                SectionOptimizer.EfficiencyFactor = ParameterDefaults.ClampEfficiency((float)concreteStrength);
                SectionOptimizer.FrictionCoefficient = strengthFactor * ParameterDefaults.GetBaseFactor(SharedState.StiffenerPrecast[j]) * concreteStrength;
                SectionOptimizer.Stiffness = concreteStrength;
                // The MaxConcreteStrength cap applies only to Stiffness and, through the square
                // root below, to Bias. FrictionCoefficient and Gain use the uncapped strength.
                if (SectionOptimizer.Stiffness > SharedState.MaxConcreteStrength)
                {
                    SectionOptimizer.Stiffness = SharedState.MaxConcreteStrength;
                }
                // Bias must be computed before the next line overwrites Stiffness, because it
                // needs the capped strength, not the scaled one.
                SectionOptimizer.Bias = ParameterDefaults.GetBaseFactor(SharedState.StiffenerPrecast[j]) * Math.Sqrt(SectionOptimizer.Stiffness);
                SectionOptimizer.Stiffness = ParameterDefaults.GetBaseFactor(SharedState.StiffenerPrecast[j]) * SectionOptimizer.Stiffness;
                double coefficientInput = SharedState.StiffenerUnitWeight[j] * SharedState.DensityFactor;
                // The coefficient comes from the unit weight in converted units. It scales both
                // ScaledStiffness and Offset by the same amount.
                double coefficient = SectionOptimizer.LookupCoefficient(ref coefficientInput);
                SectionOptimizer.ScaledStiffness = coefficient * SectionOptimizer.Stiffness;
                SectionOptimizer.Offset = coefficient * SectionOptimizer.Bias;
                // Gain is looked up in input stress units, by dividing out StressFactor, and is
                // then converted back by multiplying.
                float scaledStrength = (float)(concreteStrength / SharedState.StressFactor);
                SectionOptimizer.Gain = ParameterDefaults.GetScaledStrength(ref scaledStrength, ref SharedState.StiffenerPrecast[j]) * SharedState.StressFactor;
                SectionOptimizer.SectionShape = SharedState.StiffenerBarArrangement[j];
                SectionOptimizer.EdgeOffsetY = SharedState.StiffenerLongitudinalCovers[j, 2] * SharedState.LengthFactor;
                SectionOptimizer.EdgeOffsetX = SharedState.StiffenerLongitudinalCovers[j, 1] * SharedState.LengthFactor;
                SectionOptimizer.WebOffsetX = SharedState.StiffenerTransverseCovers[j, 2] * SharedState.LengthFactor;
                SectionOptimizer.WebOffsetY = SharedState.StiffenerTransverseCovers[j, 1] * SharedState.LengthFactor;
                // For arrangement 3 the covers are adjusted so the offsets measure against a
                // square of side min(Width, Height), centred in the section.
                if (SectionOptimizer.SectionShape == 3)
                {
                    if (SectionOptimizer.Width >= SectionOptimizer.Height)
                    {
                        // Width ≥ Height case: the X offsets gain half the excess width. For
                        // example, Width 20, Height 16 and EdgeOffsetY 2 give EdgeOffsetX = 2 +
                        // 0.5·4 = 4.
                        SectionOptimizer.EdgeOffsetX = SectionOptimizer.EdgeOffsetY + 0.5 * (SectionOptimizer.Width - SectionOptimizer.Height);
                        SectionOptimizer.WebOffsetY = SectionOptimizer.WebOffsetX + 0.5 * (SectionOptimizer.Width - SectionOptimizer.Height);
                    }
                    else
                    {
                        // Height > Width case: the X offsets are first replaced by the Y values,
                        // discarding the X covers read above. The Y offsets then gain half the
                        // excess height.
                        SectionOptimizer.EdgeOffsetX = SectionOptimizer.EdgeOffsetY;
                        SectionOptimizer.WebOffsetY = SectionOptimizer.WebOffsetX;
                        SectionOptimizer.EdgeOffsetY = SectionOptimizer.EdgeOffsetX + 0.5 * (SectionOptimizer.Height - SectionOptimizer.Width);
                        SectionOptimizer.WebOffsetX = SectionOptimizer.WebOffsetY + 0.5 * (SectionOptimizer.Height - SectionOptimizer.Width);
                    }
                }
                // Every offset gets a floor of 0.01, so no zero or negative offset reaches the
                // geometry checks.
                if (SectionOptimizer.EdgeOffsetY < 0.01)
                {
                    SectionOptimizer.EdgeOffsetY = 0.01;
                }
                if (SectionOptimizer.EdgeOffsetX < 0.01)
                {
                    SectionOptimizer.EdgeOffsetX = 0.01;
                }
                if (SectionOptimizer.WebOffsetX < 0.01)
                {
                    SectionOptimizer.WebOffsetX = 0.01;
                }
                if (SectionOptimizer.WebOffsetY < 0.01)
                {
                    SectionOptimizer.WebOffsetY = 0.01;
                }
                // Error 5 is set when two opposite offsets leave no room within the dimension. For
                // example, Width 10 and EdgeOffsetX 5 give 10 > 9.9999. Later checks overwrite the
                // same code, so several failures still give 5.
                if (2 * SectionOptimizer.EdgeOffsetX > SectionOptimizer.Width - 0.0001)
                {
                    SectionOptimizer.ErrorCode = 5;
                }
                if (2 * SectionOptimizer.EdgeOffsetY > SectionOptimizer.Height - 0.0001)
                {
                    SectionOptimizer.ErrorCode = 5;
                }
                if (2 * SectionOptimizer.WebOffsetY > SectionOptimizer.Width - 0.0001)
                {
                    SectionOptimizer.ErrorCode = 5;
                }
                if (2 * SectionOptimizer.WebOffsetX > SectionOptimizer.Height - 0.0001)
                {
                    SectionOptimizer.ErrorCode = 5;
                }
                if (SectionOptimizer.ErrorCode == 0)
                {
                    // Minimum and maximum ratios are stored as percentages and divided by 100
                    // here. The flexure result ratio is multiplied by 100 when it is stored.
                    SectionOptimizer.MinParameter = SharedState.StiffenerMinRatio[j] / 100;
                    SectionOptimizer.MaxParameter = SharedState.StiffenerMaxRatio[j] / 100;
                    // Error 6 skips only ComputeLimits and RefineSolution. ErrorCode is reset
                    // after the flexure results are stored, so the shear and torsion stages still
                    // run for this element.
                    if (SectionOptimizer.MinParameter > SectionOptimizer.MaxParameter)
                    {
                        SectionOptimizer.ErrorCode = 6;
                    }
                    // These fields are the flexure outputs. They are zeroed here so that a skipped
                    // solve stores zeros.
                    SectionOptimizer.ResultArea = 0;
                    SectionOptimizer.ResultRatio = 0;
                    SectionOptimizer.ControllingCase = SectionOptimizer.FirstActiveCase;
                    SectionOptimizer.BestValueA = 0;
                    SectionOptimizer.BestValueB = 0;
                    SectionOptimizer.ControllingAxial = 0;
                    // AllocateArrays runs before the force loop fills the Segment arrays for this
                    // element.
                    SectionOptimizer.AllocateArrays();
                    short forceCaseCount = SharedState.CombinationCount;
                    short component;
                    byte status;
                    for (short caseIndex = 1; caseIndex <= forceCaseCount; caseIndex = checked((short)(caseIndex + 1)))
                    {
                        // GetCaseForces fills both components for element j and combination
                        // caseIndex. Every stage refetches the forces, because each stage needs a
                        // different subset.
                        status = SharedState.GetCaseForces(j, caseIndex, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref momentValues[1], ref momentValuesY[1], ref momentValuesX[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref momentValues[2], ref momentValuesY[2], ref momentValuesX[2]);
                        // A status of 1 raises run-time error 6 with an empty message, which ends
                        // the whole run rather than just this element.
                        if (status == 1)
                        {
                            SharedState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6, null, null, null, null);
                        }
                        // Flexure input is the axial force plus the two moment components of each
                        // component, converted with ForceFactor and MomentFactor.
                        component = 1;
                        while (component <= 2)
                        {
                            SectionOptimizer.SegmentAxial[caseIndex, component] = axialValues[component] * SharedState.ForceFactor;
                            SectionOptimizer.SegmentOffsetsY[caseIndex, component] = momentValuesY[component] * SharedState.MomentFactor;
                            SectionOptimizer.SegmentOffsetsX[caseIndex, component] = momentValuesX[component] * SharedState.MomentFactor;
                            component = checked((short)(component + 1));
                        }
                        // The derived arrays SegmentStress and SegmentRatios are filled only for
                        // combinations at level 1. For other combinations they keep their values
                        // from the previous element or their defaults.
                        if (SharedState.CombinationLevels[caseIndex] == 1)
                        {
                            // SegmentStress is max(10, 0.01·|axial of component 1|). For example,
                            // an axial force of 2500 gives 25, and an axial force of 500 gives 10.
                            SectionOptimizer.SegmentStress[caseIndex] = 10;
                            if (SectionOptimizer.SegmentStress[caseIndex] < 0.01 * Math.Abs(SectionOptimizer.SegmentAxial[caseIndex, 1]))
                            {
                                SectionOptimizer.SegmentStress[caseIndex] = 0.01 * Math.Abs(SectionOptimizer.SegmentAxial[caseIndex, 1]);
                            }
                            component = 1;
                            while (component <= 2)
                            {
                                // A near-zero X moment is replaced by +0.0001, which keeps the
                                // division below finite. The original sign is lost in that case.
                                if (Math.Abs(SectionOptimizer.SegmentOffsetsX[caseIndex, component]) < 0.0001)
                                {
                                    SectionOptimizer.SegmentOffsetsX[caseIndex, component] = 0.0001;
                                }
                                // The angle is taken from absolute values, so it always lies
                                // between 0 and just under π/2. Large Y moments relative to X push
                                // it toward π/2.
                                SectionOptimizer.SegmentRatios[caseIndex, component] = Math.Atan(Math.Abs(SectionOptimizer.SegmentOffsetsY[caseIndex, component]) / Math.Abs(SectionOptimizer.SegmentOffsetsX[caseIndex, component]));
                                component = checked((short)(component + 1));
                            }
                        }
                    }
                    // ErrorCode is checked again before RefineSolution because ComputeLimits can
                    // set it.
                    if (SectionOptimizer.ErrorCode == 0)
                    {
                        SectionOptimizer.ComputeLimits();
                    }
                    if (SectionOptimizer.ErrorCode == 0)
                    {
                        SectionOptimizer.RefineSolution();
                    }
                    // The flexure results are stored even when the solve was skipped because of an
                    // error. In that case they hold the zeros set above, and StiffenerFlexureStatus holds
                    // the error code.
                    SharedState.StiffenerFlexureArea[j] = SectionOptimizer.ResultArea * SharedState.AreaFactor;
                    SharedState.StiffenerFlexureRatio[j] = (float)(SectionOptimizer.ResultRatio * 100);
                    SharedState.StiffenerFlexureCombination[j] = SectionOptimizer.ControllingCase;
                    SharedState.StiffenerMoment2[j] = SectionOptimizer.BestValueA / SharedState.MomentFactor;
                    SharedState.StiffenerMoment3[j] = SectionOptimizer.BestValueB / SharedState.MomentFactor;
                    SharedState.StiffenerFlexureAxial[j] = SectionOptimizer.ControllingAxial / SharedState.ForceFactor;
                    SharedState.StiffenerFlexureStatus[j] = SectionOptimizer.ErrorCode;
                    // InitializeGeometry runs after the flexure results are saved. It must precede
                    // the shear stages, which read TotalArea, Volume, Perimeter, EnclosedArea and
                    // related fields.
                    SectionOptimizer.InitializeGeometry();
                    // Clearing ErrorCode here lets the shear checks run even when the flexure
                    // stage failed with error 6.
                    SectionOptimizer.ErrorCode = 0;
                    short momentCaseCount = SharedState.CombinationCount;
                    for (short caseIndex = 1; caseIndex <= momentCaseCount; caseIndex = checked((short)(caseIndex + 1)))
                    {
                        status = SharedState.GetCaseForces(j, caseIndex, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref momentValues[1], ref momentValuesY[1], ref momentValuesX[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref momentValues[2], ref momentValuesY[2], ref momentValuesX[2]);
                        if (status == 1)
                        {
                            SharedState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6, null, null, null, null);
                        }
                        component = 1;
                        while (component <= 2)
                        {
                            // For the first direction, SegmentBeta takes shear A and SegmentAlpha
                            // takes the first moment value. The checks read SegmentAlpha as their
                            // torsion term.
                            SectionOptimizer.SegmentBeta[caseIndex, component] = shearValuesA[component] * SharedState.ForceFactor;
                            SectionOptimizer.SegmentAlpha[caseIndex, component] = momentValues[component] * SharedState.MomentFactor;
                            component = checked((short)(component + 1));
                        }
                    }
                    // The first direction uses ExtentX as Damping and Height as the depth, with
                    // Width as ReferenceLength. The second direction swaps all three.
                    SectionOptimizer.Damping = GetStoredValueX();
                    // ShapeType 1 reduces the depth by DepthRatio. Other shape types use the full
                    // dimension.
                    SectionOptimizer.EffectiveDepth = SectionOptimizer.Height;
                    if (SectionOptimizer.ShapeType == 1)
                    {
                        SectionOptimizer.EffectiveDepth = SharedState.DepthRatio * SectionOptimizer.EffectiveDepth;
                    }
                    SectionOptimizer.ReferenceLength = SectionOptimizer.Width;
                    // Resetting before the checks means a skipped check stores spacing −1, divided
                    // by LengthFactor, and zero reinforcement.
                    SectionOptimizer.ResultSpacing = -1;
                    SectionOptimizer.ResultReinforcement = 0;
                    SectionOptimizer.ControllingAxial = 0;
                    SectionOptimizer.ControllingTorsion = 0;
                    SectionOptimizer.ControllingShear = 0;
                    SectionOptimizer.ControllingCase = SectionOptimizer.FirstActiveCase;
                    byte direction;
                    // The combined-stress check can set error 7. In that case FindMaxMomentCase is
                    // skipped and the stored values are those picked by CheckCombinedStress.
                    if (SectionOptimizer.Variant == 0)
                    {
                        direction = 1;
                        CheckCombinedStress(ref direction);
                        if (SectionOptimizer.ErrorCode == 0)
                        {
                            FindMaxMomentCase(SharedState.StiffenerPrecast[j]);
                        }
                    }
                    // Results are stored even when no check ran; they then hold the reset values
                    // from just above.
                    SharedState.StiffenerShearAreaY[j] = SectionOptimizer.ResultReinforcement * SharedState.TransverseAreaPerLengthFactor;
                    SharedState.StiffenerShearCombinationY[j] = SectionOptimizer.ControllingCase;
                    SharedState.StiffenerShearAxialY[j] = SectionOptimizer.ControllingAxial / SharedState.ForceFactor;
                    SharedState.StiffenerShearTorsionY[j] = SectionOptimizer.ControllingTorsion / SharedState.MomentFactor;
                    SharedState.StiffenerShearY[j] = SectionOptimizer.ControllingShear / SharedState.ForceFactor;
                    SharedState.StiffenerShearSpacingY[j] = SectionOptimizer.ResultSpacing / SharedState.LengthFactor;
                    // StiffenerShearTorsionStatus is written again after the second direction. Only the error
                    // state after the second direction stays, and that can include an error 7
                    // carried over, because the second check runs only while ErrorCode is still 0.
                    SharedState.StiffenerShearTorsionStatus[j] = SectionOptimizer.ErrorCode;
                    short shearCaseCount = SharedState.CombinationCount;
                    short shearComponent;
                    for (short caseIndex = 1; caseIndex <= shearCaseCount; caseIndex = checked((short)(caseIndex + 1)))
                    {
                        status = SharedState.GetCaseForces(j, caseIndex, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref momentValues[1], ref momentValuesY[1], ref momentValuesX[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref momentValues[2], ref momentValuesY[2], ref momentValuesX[2]);
                        if (status == 1)
                        {
                            SharedState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6, null, null, null, null);
                        }
                        shearComponent = 1;
                        while (shearComponent <= 2)
                        {
                            // Only SegmentBeta is refreshed, now with shear B. SegmentAlpha keeps
                            // the moment values loaded for the first direction.
                            SectionOptimizer.SegmentBeta[caseIndex, shearComponent] = shearValuesB[shearComponent] * SharedState.ForceFactor;
                            shearComponent = checked((short)(shearComponent + 1));
                        }
                    }
                    // Damping now comes from ExtentY, and the depth from Width.
                    SectionOptimizer.Damping = GetStoredValueY();
                    SectionOptimizer.EffectiveDepth = SectionOptimizer.Width;
                    if (SectionOptimizer.ShapeType == 1)
                    {
                        SectionOptimizer.EffectiveDepth = SharedState.DepthRatio * SectionOptimizer.EffectiveDepth;
                    }
                    SectionOptimizer.ReferenceLength = SectionOptimizer.Height;
                    SectionOptimizer.ResultSpacing = -1;
                    SectionOptimizer.ResultReinforcement = 0;
                    SectionOptimizer.ControllingAxial = 0;
                    SectionOptimizer.ControllingTorsion = 0;
                    SectionOptimizer.ControllingShear = 0;
                    SectionOptimizer.ControllingCase = SectionOptimizer.FirstActiveCase;
                    // An error 7 left over from the first direction skips both second-direction
                    // checks, so the Z results keep their reset values.
                    if (SectionOptimizer.ErrorCode == 0)
                    {
                        direction = 0;
                        CheckCombinedStress(ref direction);
                    }
                    // FindMaxMomentCase runs only if the second combined-stress check did not set
                    // error 8.
                    if (SectionOptimizer.ErrorCode == 0)
                    {
                        FindMaxMomentCase(SharedState.StiffenerPrecast[j]);
                    }
                    SharedState.StiffenerShearAreaZ[j] = SectionOptimizer.ResultReinforcement * SharedState.TransverseAreaPerLengthFactor;
                    SharedState.StiffenerShearCombinationZ[j] = SectionOptimizer.ControllingCase;
                    SharedState.StiffenerShearAxialZ[j] = SectionOptimizer.ControllingAxial / SharedState.ForceFactor;
                    SharedState.StiffenerShearTorsionZ[j] = SectionOptimizer.ControllingTorsion / SharedState.MomentFactor;
                    SharedState.StiffenerShearZ[j] = SectionOptimizer.ControllingShear / SharedState.ForceFactor;
                    SharedState.StiffenerShearSpacingZ[j] = SectionOptimizer.ResultSpacing / SharedState.LengthFactor;
                    SharedState.StiffenerShearTorsionStatus[j] = SectionOptimizer.ErrorCode;
                    short torsionCaseCount = SharedState.CombinationCount;
                    short torsionComponent;
                    // SegmentGamma and SegmentDelta receive shear A and shear B of each component
                    // for the torsion stage.
                    for (short caseIndex = 1; caseIndex <= torsionCaseCount; caseIndex = checked((short)(caseIndex + 1)))
                    {
                        status = SharedState.GetCaseForces(j, caseIndex, ref axialValues[1], ref shearValuesA[1], ref shearValuesB[1], ref momentValues[1], ref momentValuesY[1], ref momentValuesX[1], ref axialValues[2], ref shearValuesA[2], ref shearValuesB[2], ref momentValues[2], ref momentValuesY[2], ref momentValuesX[2]);
                        if (status == 1)
                        {
                            SharedState.ErrorMessage = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6, null, null, null, null);
                        }
                        torsionComponent = 1;
                        while (torsionComponent <= 2)
                        {
                            SectionOptimizer.SegmentGamma[caseIndex, torsionComponent] = shearValuesA[torsionComponent] * SharedState.ForceFactor;
                            SectionOptimizer.SegmentDelta[caseIndex, torsionComponent] = shearValuesB[torsionComponent] * SharedState.ForceFactor;
                            torsionComponent = checked((short)(torsionComponent + 1));
                        }
                    }
                    // TorsionReinforcement and TorsionLongitudinal are set inside
                    // FindShearCriticalCase, so after an error they stay zero.
                    SectionOptimizer.TorsionReinforcement = 0.0;
                    SectionOptimizer.TorsionLongitudinal = 0.0;
                    if (SectionOptimizer.ErrorCode == 0)
                    {
                        FindShearCriticalCase();
                    }
                    // The torsion stage shares the Controlling* fields and ResultSpacing with the
                    // previous stage. Whatever they held when this stage ends is what gets stored.
                    SharedState.StiffenerTorsionTransverse[j] = SectionOptimizer.TorsionReinforcement * SharedState.TransverseAreaPerLengthFactor;
                    SharedState.StiffenerTorsionLongitudinal[j] = SectionOptimizer.TorsionLongitudinal * SharedState.AreaFactor;
                    SharedState.StiffenerTorsionCombination[j] = SectionOptimizer.ControllingCase;
                    SharedState.StiffenerTorsionAxial[j] = SectionOptimizer.ControllingAxial / SharedState.ForceFactor;
                    SharedState.StiffenerTorsion[j] = SectionOptimizer.ControllingTorsion / SharedState.MomentFactor;
                    SharedState.StiffenerTorsionShear[j] = SectionOptimizer.ControllingShear / SharedState.ForceFactor;
                    SharedState.StiffenerTorsionSpacing[j] = SectionOptimizer.ResultSpacing / SharedState.LengthFactor;
                }
                else
                {
                    // A geometry error (5) skips every solve for this element. Both status arrays
                    // get the code, and the other results keep the zeros from the reset loop.
                    SharedState.StiffenerFlexureStatus[j] = SectionOptimizer.ErrorCode;
                    SharedState.StiffenerShearTorsionStatus[j] = SectionOptimizer.ErrorCode;
                }
            }
        }

        /// <summary>
        /// Finds the combination needing the most transverse reinforcement for shear plus torsion.
        /// ResultReinforcement and ResultSpacing receive the winning case's values, followed by a
        /// minimum-area rule.
        /// </summary>
        public static void FindMaxMomentCase(byte concreteType)
        {
            // Both results start at −1. Each case starts its own requiredArea at −2, so a case
            // with no shear or torsion demand never replaces the initial result.
            SectionOptimizer.ResultReinforcement = -1;
            SectionOptimizer.ResultSpacing = -1;
            SectionOptimizer.ControllingAxial = SectionOptimizer.SegmentAxial[SectionOptimizer.FirstActiveCase, 1];
            SectionOptimizer.ControllingTorsion = Math.Abs(SectionOptimizer.SegmentAlpha[SectionOptimizer.FirstActiveCase, 1]);
            SectionOptimizer.ControllingShear = Math.Abs(SectionOptimizer.SegmentBeta[SectionOptimizer.FirstActiveCase, 1]);
            SectionOptimizer.ControllingCase = SectionOptimizer.FirstActiveCase;
            // concreteShear and shearLimit share ReductionFactor·EffectiveDepth·Damping. They
            // differ only in using Gain or Bias.
            double concreteShear = SharedState.ReductionFactor * SectionOptimizer.Gain * SectionOptimizer.EffectiveDepth * SectionOptimizer.Damping;
            double shearLimit = SharedState.ReductionFactor * SectionOptimizer.Bias * SectionOptimizer.EffectiveDepth * SectionOptimizer.Damping;
            // torsionThreshold is ReductionFactor·Gain·Volume²/OuterPerimeter. A nonzero
            // OuterPerimeter is required here.
            double torsionThreshold = SharedState.ReductionFactor * SectionOptimizer.Gain * Math.Pow(SectionOptimizer.Volume, 2) / SectionOptimizer.OuterPerimeter;
            short caseCount = SharedState.CombinationCount;
            double factor;
            for (short i = 1; i <= caseCount; i = checked((short)(i + 1)))
            {
                if (SharedState.CombinationLevels[i] != 1)
                {
                    continue;
                }
                double requiredArea = -2;
                double spacing = -1;
                double axial = SectionOptimizer.SegmentAxial[i, 1];
                double shear = Math.Abs(SectionOptimizer.SegmentBeta[i, 1]);
                double torsion = Math.Abs(SectionOptimizer.SegmentAlpha[i, 1]);
                // Positive axial reduces the factor, and negative axial raises it. For example,
                // axial 100000 with TotalArea 400 gives 1 − 100000/200000 = 0.5, while axial
                // −100000 gives 1.125.
                if (axial >= 0)
                {
                    factor = 1 - Math.Abs(axial) / (500 * SectionOptimizer.TotalArea);
                }
                else
                {
                    factor = 1 + Math.Abs(axial) / (2000 * SectionOptimizer.TotalArea);
                }

                if (factor < 0)
                {
                    factor = 0;
                }

                // Shear demand is triggered only above half of capacity, which is
                // 2·factor·concreteShear.
                double capacity = 2 * factor * concreteShear;
                double ratio = 0.5;
                if (shear > ratio * capacity)
                {
                    // Between 0.5 and 1.0 times capacity, excessShear is clamped to 0. The case
                    // then needs 0 area plus torsion, and the minimum rule below lifts that.
                    double excessShear = shear - capacity;
                    if (excessShear <= 0)
                    {
                        excessShear = 0;
                    }

                    // When excess shear is within 4·shearLimit, spacing is half of Damping, capped
                    // at 24. Larger excess halves both: a quarter of Damping, capped at 12.
                    double excessLimit = 4 * shearLimit;
                    if (excessShear <= excessLimit)
                    {
                        spacing = 0.5 * SectionOptimizer.Damping;
                        if (spacing > 24)
                        {
                            spacing = 24;
                        }
                    }
                    else if (excessShear > excessLimit)
                    {
                        spacing = 0.25 * SectionOptimizer.Damping;
                        if (spacing > 12)
                        {
                            spacing = 12;
                        }
                    }

                    // Area per unit length is excessShear / (ReductionFactor·Inertia·Damping). For
                    // example, excess 12000, factor 0.75, Inertia 60000 and Damping 20 give
                    // 0.0133.
                    requiredArea = excessShear / (SharedState.ReductionFactor * SectionOptimizer.Inertia * SectionOptimizer.Damping);
                }

                double torsionArea = 0;
                // The torsion threshold factor is sqrt(1 − axial/(4·Gain·TotalArea)), forced to 0
                // at or below 0.00001. For example, axial = 2·Gain·TotalArea gives sqrt(0.5),
                // about 0.707.
                factor = 1 - axial / (4 * SectionOptimizer.Gain * SectionOptimizer.TotalArea);
                if (factor <= 0.00001)
                {
                    factor = 0;
                }
                else
                {
                    factor = Math.Sqrt(factor);
                }

                // A case that passed the shear test can still add torsion area here. A case that
                // did not pass is lifted from −2 to 0 before adding.
                double threshold = factor * torsionThreshold;
                if (torsion > threshold)
                {
                    if (requiredArea < 0)
                    {
                        requiredArea = 0;
                    }

                    // torsionArea is torsion / (2·ReductionFactor·0.85·EnclosedArea·Inertia), per
                    // one leg. It is doubled when added to the shear area below.
                    double enclosedArea = 0.85 * SectionOptimizer.EnclosedArea;
                    torsionArea = torsion / (2 * SharedState.ReductionFactor * enclosedArea * SectionOptimizer.Inertia);
                    // Torsion tightens spacing: it takes the smaller of any shear spacing,
                    // 0.125·Perimeter and 12.
                    if (spacing < 0)
                    {
                        spacing = 0.125 * SectionOptimizer.Perimeter;
                    }

                    if (spacing > 0.125 * SectionOptimizer.Perimeter)
                    {
                        spacing = 0.125 * SectionOptimizer.Perimeter;
                    }

                    if (spacing > 12)
                    {
                        spacing = 12;
                    }
                }

                // torsionArea is 0 when torsion is below the threshold, so this line changes
                // nothing in that case.
                requiredArea += 2 * torsionArea;
                // A strict comparison keeps the earliest case when two cases need equal area.
                if (requiredArea > SectionOptimizer.ResultReinforcement)
                {
                    SectionOptimizer.ControllingAxial = axial;
                    SectionOptimizer.ControllingTorsion = torsion;
                    SectionOptimizer.ControllingShear = shear;
                    SectionOptimizer.ControllingCase = i;
                    SectionOptimizer.ResultReinforcement = requiredArea;
                    SectionOptimizer.ResultSpacing = spacing;
                }
            }

            // A value above −0.0001 means at least one case had demand. In that case the area must
            // reach max(0.75·Gain, 50)·EffectiveDepth/Inertia. For example, Gain 60 gives 50, and
            // with depth 12 and Inertia 60000 that is 0.01.
            if (SectionOptimizer.ResultReinforcement > -0.0001)
            {
                factor = 0.75 * SectionOptimizer.Gain;
                if (factor < 50)
                {
                    factor = 50;
                }

                double minimumArea = factor * SectionOptimizer.EffectiveDepth / SectionOptimizer.Inertia;
                if (SectionOptimizer.ResultReinforcement < minimumArea)
                {
                    SectionOptimizer.ResultReinforcement = minimumArea;
                }
            }
            else
            {
                // With no demanding case the area is 0, while ResultSpacing keeps −1 and the
                // Controlling fields keep the first active case's values.
                SectionOptimizer.ResultReinforcement = 0;
            }
        }

        /// <summary>
        /// Finds the combination needing the most transverse torsion reinforcement and stores the
        /// matching longitudinal area and spacing. Shear is ignored here.
        /// </summary>
        public static void FindShearCriticalCase()
        {
            // −1 marks that no case has been chosen. It becomes 0 at the end if no case exceeded
            // its threshold.
            SectionOptimizer.TorsionReinforcement = -1;
            SectionOptimizer.ResultSpacing = -1;
            SectionOptimizer.ControllingAxial = SectionOptimizer.SegmentAxial[SectionOptimizer.FirstActiveCase, 1];
            SectionOptimizer.ControllingTorsion = Math.Abs(SectionOptimizer.SegmentAlpha[SectionOptimizer.FirstActiveCase, 1]);
            SectionOptimizer.ControllingShear = Math.Abs(SectionOptimizer.SegmentBeta[SectionOptimizer.FirstActiveCase, 1]);
            SectionOptimizer.TorsionLongitudinal = 0;
            // Uses the same threshold formula as FindMaxMomentCase, so the two routines agree on
            // when torsion is significant.
            double torsionThreshold = SharedState.ReductionFactor * SectionOptimizer.Gain * Math.Pow(SectionOptimizer.Volume, 2) / SectionOptimizer.OuterPerimeter;
            // minDimension is the smaller of Height and Width, used in the longitudinal minimum.
            double minDimension = SectionOptimizer.Height;
            if (minDimension > SectionOptimizer.Width)
            {
                minDimension = SectionOptimizer.Width;
            }

            short caseCount = SharedState.CombinationCount;
            for (short i = 1; i <= caseCount; i = checked((short)(i + 1)))
            {
                if (SharedState.CombinationLevels[i] != 1)
                {
                    continue;
                }

                double requiredArea = -2;
                double axial = SectionOptimizer.SegmentAxial[i, 1];
                double torsion = Math.Abs(SectionOptimizer.SegmentAlpha[i, 1]);
                // This factor is held as float, so the threshold carries single precision, unlike
                // the double version in FindMaxMomentCase.
                float factor = (float)(1 - axial / (4 * SectionOptimizer.Gain * SectionOptimizer.TotalArea));
                if (factor <= 0.00001)
                {
                    factor = 0;
                }
                else
                {
                    factor = (float)Math.Sqrt(factor);
                }

                double threshold = factor * torsionThreshold;
                if (torsion > threshold)
                {
                    double enclosedArea = 0.85 * SectionOptimizer.EnclosedArea;
                    // Uses the same transverse torsion area formula as FindMaxMomentCase, but
                    // without adding any shear area.
                    requiredArea = torsion / (2 * SharedState.ReductionFactor * enclosedArea * SectionOptimizer.Inertia);
                    double spacing = 0.125 * SectionOptimizer.Perimeter;
                    if (spacing > 12)
                    {
                        spacing = 12;
                    }

                    // Longitudinal area is requiredArea·Perimeter·Inertia/FlexureYield, stored as
                    // float.
                    float longitudinalArea = (float)(requiredArea * SectionOptimizer.Perimeter * SectionOptimizer.Inertia / SectionOptimizer.FlexureYield);
                    // The minimum longitudinal area can be negative for large
                    // minDimension·Perimeter. In that case the computed area always stands.
                    double minimumLongitudinal = 5 * SectionOptimizer.Gain * SectionOptimizer.Volume / SectionOptimizer.FlexureYield - 25 * minDimension * SectionOptimizer.Perimeter / SectionOptimizer.FlexureYield;
                    if (longitudinalArea < minimumLongitudinal)
                    {
                        longitudinalArea = (float)minimumLongitudinal;
                    }

                    // The case is chosen by transverse area alone. The longitudinal area of that
                    // same case is kept, even if another case needs more.
                    if (requiredArea > SectionOptimizer.TorsionReinforcement)
                    {
                        SectionOptimizer.ControllingAxial = axial;
                        SectionOptimizer.ControllingTorsion = torsion;
                        SectionOptimizer.ControllingShear = 0;
                        SectionOptimizer.ControllingCase = i;
                        SectionOptimizer.TorsionReinforcement = requiredArea;
                        SectionOptimizer.TorsionLongitudinal = longitudinalArea;
                        SectionOptimizer.ResultSpacing = spacing;
                    }
                }

            }

            // No case exceeded its threshold, so the area is set to 0. TorsionLongitudinal stays 0
            // and ResultSpacing stays −1.
            if (SectionOptimizer.TorsionReinforcement < 0)
            {
                SectionOptimizer.TorsionReinforcement = 0;
            }
        }

        /// <summary>
        /// For each level-1 combination it forms the combined shear and torsion stress and divides
        /// it by a capacity. The case with the highest ratio becomes controlling. ErrorCode is set
        /// when that ratio exceeds 1. The direction value is only read, to choose between error 7
        /// and error 8.
        /// </summary>
        private static void CheckCombinedStress(ref byte direction)
        {
            // Capacity is ReductionFactor·(2·factor·Gain + 8·Bias), where the factor comes from
            // the same axial rule used in FindMaxMomentCase.
            double axialTerm = 2 * SharedState.ReductionFactor * SectionOptimizer.Gain;
            double limitTerm = 8 * SharedState.ReductionFactor * SectionOptimizer.Bias;
            double maxRatio = -1;
            short caseCount = SharedState.CombinationCount;
            double factor;
            for (short i = 1; i <= caseCount; i = checked((short)(i + 1)))
            {
                if (SharedState.CombinationLevels[i] != 1)
                {
                    continue;
                }

                double axial = SectionOptimizer.SegmentAxial[i, 1];
                double shear = Math.Abs(SectionOptimizer.SegmentBeta[i, 1]);
                double torsion = Math.Abs(SectionOptimizer.SegmentAlpha[i, 1]);
                if (axial >= 0)
                {
                    factor = 1 - Math.Abs(axial) / (500 * SectionOptimizer.TotalArea);
                }
                else
                {
                    factor = 1 + Math.Abs(axial) / (2000 * SectionOptimizer.TotalArea);
                }

                if (factor < 0)
                {
                    factor = 0;
                }

                double capacity = factor * axialTerm + limitTerm;
                // Shear stress is spread over EffectiveDepth·Damping, so both fields must be set
                // for the current direction first.
                double shearStress = shear / (SectionOptimizer.EffectiveDepth * SectionOptimizer.Damping);
                // Torsion stress is torsion·Perimeter / (1.7·EnclosedArea²). A zero EnclosedArea
                // would make it infinite.
                double torsionStress = torsion * SectionOptimizer.Perimeter / (1.7 * SectionOptimizer.EnclosedArea * SectionOptimizer.EnclosedArea);
                double combinedStress = Math.Sqrt(shearStress * shearStress + torsionStress * torsionStress);
                // For example, shear stress 3 and torsion stress 4 give a combined stress of 5.
                // With capacity 4 the ratio is 1.25, which fails.
                double ratio = combinedStress / capacity;
                if (ratio > maxRatio)
                {
                    maxRatio = ratio;
                    // The chosen case clears ResultSpacing and ResultReinforcement to 0. If
                    // FindMaxMomentCase is then skipped, the stored spacing is 0 rather than −1.
                    SectionOptimizer.ResultSpacing = 0;
                    SectionOptimizer.ResultReinforcement = 0;
                    SectionOptimizer.ControllingAxial = axial;
                    SectionOptimizer.ControllingTorsion = torsion;
                    SectionOptimizer.ControllingShear = shear;
                    SectionOptimizer.ControllingCase = i;
                }
            }

            // The small tolerance lets ratios of exactly 1 pass. With no level-1 case, maxRatio
            // stays −1 and no error is set.
            if (maxRatio > 1.00001)
            {
                if (direction == 1)
                {
                    SectionOptimizer.ErrorCode = 7;
                }
                else
                {
                    SectionOptimizer.ErrorCode = 8;
                }
            }
        }

        /// <summary>
        /// Returns SectionOptimizer.ExtentX. ComputeAllLoadCases uses it as Damping for the first
        /// shear direction.
        /// </summary>
        public static double GetStoredValueX()
        {
            double value = SectionOptimizer.ExtentX;
            return value;
        }

        /// <summary>
        /// Returns SectionOptimizer.ExtentY. ComputeAllLoadCases uses it as Damping for the second
        /// shear direction.
        /// </summary>
        public static double GetStoredValueY()
        {
            double value = SectionOptimizer.ExtentY;
            return value;
        }
    }
}
#pragma warning restore 1591
