/*
 * Sizes reinforcement for each plate in two directions by searching for the smallest steel ratio
 * at which every level-1 load combination stays within the section's combined axial and moment
 * resistance. ExecuteAnalysis reads the plate properties and member values into the static fields
 * of WallAnalysis2 and builds per-combination axial and moment envelopes. InitializeStrainBounds
 * then narrows the ratio range and RefineNeutralAxis bisects it. For each trial,
 * SearchCriticalStrain scans every envelope corner, and SolveNeutralAxis iterates EvaluateSection
 * to find a neutral-axis depth and a utilization ratio. All intermediate state is shared through
 * these fields, so the calls must follow that order, one plate at a time.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;

namespace App.Design
{
    /// <summary>
    /// Seeds the DesignState coefficients read by the analysis and maps a plate's material flag to
    /// a resistance factor.
    /// </summary>
    internal static class DesignDefaults
    {
        public const string WallDesignStandard = "bridaTix (Design - CSA A23.3-14)";

        /// <summary>
        /// Writes fixed values into the DesignState coefficient fields, plus Tolerances at indices
        /// 1..3 and Weights at 1..2; index 0 of both arrays is left untouched, matching the 1-based
        /// indexing used elsewhere. This must run before any analysis: for example, Coefficient08
        /// appears in the denominators of the strain and depth formulas in WallAnalysis2, and
        /// Coefficient04, 14 and 15 shape every steel stress limit.
        /// </summary>
        public static void InitializeDefaults()
        {
            DesignState.Coefficient20 = 210f;
            DesignState.Coefficient21 = 0.0015f;
            DesignState.Coefficient22 = 0.002f;
            DesignState.Coefficient24 = 0.005f;
            DesignState.Coefficient26 = 0.001f;
            DesignState.Coefficient01 = 0.65f;
            DesignState.Coefficient03 = 0.7f;
            DesignState.Coefficient08 = 0.0035f;
            DesignState.Coefficient04 = 0.85f;
            DesignState.Coefficient13 = 0.8f;
            DesignState.Coefficient14 = 500f;
            DesignState.Coefficient15 = 400f;
            DesignState.Coefficient19 = 0.005f;
            DesignState.Coefficient23 = 0f;
            DesignState.Coefficient09 = 0.97f;
            DesignState.Coefficient11 = 0.0025f;
            DesignState.Coefficient12 = 0.67f;
            DesignState.Coefficient05 = 1f;
            DesignState.Coefficient06 = 1f;
            DesignState.Coefficient07 = 0.75f;
            DesignState.Coefficient16 = 400f;
            DesignState.Coefficient17 = 60f;
            DesignState.Coefficient18 = 8f;
            DesignState.Tolerances[1] = 1f;
            DesignState.Tolerances[2] = 0.85f;
            DesignState.Tolerances[3] = 0.75f;
            DesignState.Weights[1] = 2150f;
            DesignState.Weights[2] = 1850f;
            DesignState.Coefficient25 = 1f;
        }

        /// <summary>
        /// A materialType of 0 returns Coefficient01 (0.65 after InitializeDefaults), and any other
        /// value returns Coefficient03 (0.7). ExecuteAnalysis passes PlatePrecast[i], so any
        /// nonzero flag selects the second factor.
        /// </summary>
        public static float GetMaterialFactor(byte materialType)
        {
            if (materialType == 0)
                return DesignState.Coefficient01;
            else
                return DesignState.Coefficient03;
        }

        /// <summary>
        /// phi_c sqrt(f'c) in the input stress unit, f'c (input unit) converted to MPa and held at
        /// Coefficient17.
        /// </summary>
        public static float ComputeElasticModulus(ref float strength, ref byte materialType)
        {
            // The strength is scaled by StressFactor before the cap, so the cap applies in the
            // scaled unit. For example, with StressFactor 1 and a strength of 80, the value
            // becomes 80 and is held at 60 (the default Coefficient17).
            double value = strength * DesignState.StressFactor;
            if (value > DesignState.Coefficient17)
            {
                value = DesignState.Coefficient17;
            }
            // The square root is taken in the scaled unit and then divided once by StressFactor,
            // so the conversion back is not a plain rescaling of the input. Continuing the example
            // with materialType 0: 0.65 × sqrt(60) / 1 ≈ 5.03.
            return (float)(GetMaterialFactor(materialType) * Math.Sqrt(value) / DesignState.StressFactor);
        }
    }

    /// <summary>
    /// Holds the whole per-plate design state in static fields, written by ExecuteAnalysis and by
    /// the solver methods as they run. Each value is meaningful only within the current plate and
    /// direction pass.
    /// </summary>
    internal static class WallAnalysis2
    {
        /// <summary>
        /// Plate thickness in working length units (PlateThickness × LengthFactor). It is the depth
        /// that converts ratios to areas (area = ratio × SectionDepth) and the upper cap on the
        /// compression block depth.
        /// </summary>
        public static double SectionDepth;
        /// <summary>
        /// Tension stress limit: the yield strength in working units, capped at Coefficient14, then
        /// multiplied by Coefficient04. It sets both the tension strain cap and the pure-tension
        /// resistance.
        /// </summary>
        public static double ForceLimitLow;
        /// <summary>
        /// Compression steel stress limit: the same yield strength, capped at Coefficient15
        /// instead, then multiplied by Coefficient04. The solver always uses it net of
        /// EffectiveArea to account for concrete displaced by the steel.
        /// </summary>
        public static double ForceLimitHigh;
        /// <summary>
        /// Concrete block stress: a strength factor × a material factor × the concrete strength.
        /// Multiplied by a depth, it gives the compression block force per unit length.
        /// </summary>
        public static double EffectiveArea;
        /// <summary>
        /// Steel stiffness times Coefficient04. EvaluateSection multiplies it by a clipped strain
        /// to get the steel stress, so that stress never exceeds ForceLimitLow or ForceLimitHigh.
        /// </summary>
        public static double CapacityFactor;
        public static double MinRatio;
        public static double MaxRatio;
        /// <summary>
        /// Multiplies the neutral-axis depth to give the compression block depth; dividing
        /// SectionDepth by it gives the depth at which the block fills the section.
        /// </summary>
        public static double SteelModulusRatio;
        /// <summary>
        /// Taken from PlateCurtains. A value of 2 selects the two-layer formulas; any other value
        /// takes the one-layer path, and EvaluateSection turns 0 into 1 before dividing CurrentArea
        /// by it.
        /// </summary>
        public static short LayerCount;
        /// <summary>
        /// Cover to the first layer. With one layer, BottomDistance is set to SectionDepth −
        /// TopDistance, so both fields describe the same layer, measured from opposite faces.
        /// </summary>
        public static double TopDistance;
        public static double BottomDistance;
        /// <summary>
        /// Indexed [combination, 1..2]. Column 1 holds the upper and column 2 the lower bound of
        /// the axial group from ComputeBoundStrains; SearchCriticalStrain treats these entries as
        /// axial forces.
        /// </summary>
        public static double[,] UpperStrainTable;
        /// <summary>
        /// Same layout as UpperStrainTable, but holds the moment bounds. SearchCriticalStrain reads
        /// these as moments, and the critical one is reported through PlateMomentH and
        /// PlateMomentV.
        /// </summary>
        public static double[,] LowerStrainTable;
        /// <summary>
        /// Trial steel area per unit length for the current pass (ratio × SectionDepth).
        /// SearchCriticalStrain reads it, and RefineNeutralAxis leaves the accepted value here.
        /// </summary>
        public static double CurrentArea;
        public static double CurrentRatio;
        public static short CriticalRow;
        public static double CriticalSteelStrain;
        public static double CriticalConcreteStrain;
        /// <summary>
        /// Zero while the current pass is acceptable. The code sets 3 when a ratio exceeds 1 or the
        /// required ratio exceeds MaxRatio, 2, 4 or 5 for the geometry checks, and 6 when the
        /// minimum ratio is above the maximum.
        /// </summary>
        public static short StatusCode;
        /// <summary>
        /// Set whenever a solved neutral-axis depth lies beyond the layer nearest the compression
        /// face. It is never cleared inside SearchCriticalStrain, so callers reset it before each
        /// trial.
        /// </summary>
        public static bool ExceedsCapacity;
        /// <summary>
        /// The unfactored moment capacity found by the most recent SolveNeutralAxis call, stored
        /// before the capacity factor and the tension cap are applied.
        /// </summary>
        public static double LastCapacity;

        /// <summary>
        /// Indexed [combination, axial corner, moment corner]. It stores BottomStressMeasure from
        /// the most recent SearchCriticalStrain call and exists only when CrackingRatiosEnabled is
        /// nonzero.
        /// </summary>
        public static double[,,] StepStressTable;

        /// <summary>
        /// Paired with StepStressTable. It stores LastCapacity for each combination and envelope
        /// corner from the most recent SearchCriticalStrain call.
        /// </summary>
        public static double[,,] StepCapacityTable;
        /// <summary>
        /// Lower area bound for the search, MinRatio × SectionDepth. InitializeStrainBounds raises
        /// it whenever the envelope needs more steel.
        /// </summary>
        public static double InitialLoad;
        /// <summary>
        /// Upper area bound for the search, MaxRatio × SectionDepth.
        /// </summary>
        public static double FinalLoad;
        public static double TopDepthLimit;
        public static double BottomDepthLimit;
        public static double LayerStress;
        /// <summary>
        /// Depth, from the chosen compression face, of the layer nearest that face.
        /// SearchCriticalStrain sets it according to the sign of the moment.
        /// </summary>
        public static double TopStressMeasure;
        /// <summary>
        /// Depth, from the compression face, of the far layer. It fixes the balanced and limiting
        /// neutral-axis depths in SolveNeutralAxis.
        /// </summary>
        public static double BottomStressMeasure;
        /// <summary>
        /// Distance from the compression face to the point about which EvaluateSection takes
        /// moments: mid-depth shifted by the ComputeStrainLimit offset.
        /// </summary>
        public static double NeutralOffset;
        /// <summary>
        /// Compression strain cap, ForceLimitHigh / CapacityFactor. SolveNeutralAxis keeps it at
        /// least 0.0001 below Coefficient08.
        /// </summary>
        public static double CurvatureLowerLimit;
        /// <summary>
        /// Tension strain cap, ForceLimitLow / CapacityFactor. For example, with a yield of 400,
        /// Coefficient04 of 0.85 and a stiffness of 200000, this gives 340 / 170000 = 0.002.
        /// </summary>
        public static double CurvatureUpperLimit;
        public static double ScaleFactor;

        /// <summary>
        /// The reference value replaces the plain |moment| term only where it dominates. For axial
        /// 10, reference 20, moment 5: upper = 15 (because 25 ≥ 0) and lower = 10 − 25/20 = 8.75
        /// (because 15 &gt; 0). For reference −20: upper = 10 + 25/20 = 11.25 and lower = 5.
        /// </summary>
        public static void ComputeBoundStrains(ref double axial, ref double reference, ref double moment, ref double upper, ref double lower)
        {
            upper = axial + Math.Abs(moment);
            double check = reference + Math.Abs(moment);
            if (check < 0.0)
            {
                // Reached only when reference < −|moment| ≤ 0, so the division never sees a zero
                // reference.
                upper = axial + Math.Abs(moment * moment / reference);
            }
            lower = axial - Math.Abs(moment);
            check = reference - Math.Abs(moment);
            if (check > 0.0)
            {
                // Reached only when reference > |moment| ≥ 0; a reference of 0 fails both tests
                // and keeps the plain ±|moment| bounds.
                lower = axial - Math.Abs(moment * moment / reference);
            }
        }

        /// <summary>
        /// For a trial neutral-axis depth (must be nonzero), returns the net section force (tension
        /// positive) and the moment about NeutralOffset through the ref arguments. The return value
        /// is the larger unclipped layer strain, which SolveNeutralAxis turns into a capacity
        /// factor.
        /// </summary>
        public static double EvaluateSection(ref double depth, ref double force, ref double moment)
        {
            double blockDepth = SteelModulusRatio * depth;
            if (blockDepth > SectionDepth)
            {
                blockDepth = SectionDepth;
            }
            double concreteForce = blockDepth * EffectiveArea;
            double concreteArm = NeutralOffset - 0.5 * blockDepth;
            // This writes the shared field, so later ComputeStrainLimit calls and the CurrentArea
            // / LayerCount division in ExecuteAnalysis also see 1.
            if (LayerCount == 0)
            {
                LayerCount = 1;
            }
            double layerArea = CurrentArea / (double)LayerCount;
            // Linear strain profile that is zero at the neutral axis and reaches Coefficient08 at
            // the compression face, positive for a layer below the axis. With Coefficient08
            // 0.0035, depth 50 and layer depth 150: 0.0035 × 100 / 50 = 0.007, which is then
            // clipped to the tension cap (for example 0.002).
            double topStrain = (double)DesignState.Coefficient08 * (TopStressMeasure - depth) / depth;
            double strain = topStrain;
            if (strain < -CurvatureLowerLimit)
            {
                strain = -CurvatureLowerLimit;
            }
            else if (strain > CurvatureUpperLimit)
            {
                strain = CurvatureUpperLimit;
            }
            double topForce = strain * layerArea * CapacityFactor;
            double topArm = NeutralOffset - TopStressMeasure;
            if (TopStressMeasure < blockDepth)
            {
                // A layer inside the compression block displaces concrete already counted in
                // concreteForce. Adding layerArea × EffectiveArea back prevents that concrete from
                // being counted twice.
                topForce += layerArea * EffectiveArea;
            }
            double maxStrain = topStrain;
            double bottomStrain, bottomForce, bottomArm;
            if (LayerCount == 2)
            {
                bottomStrain = (double)DesignState.Coefficient08 * (BottomStressMeasure - depth) / depth;
                strain = bottomStrain;
                if (strain < -CurvatureLowerLimit)
                {
                    strain = -CurvatureLowerLimit;
                }
                else if (strain > CurvatureUpperLimit)
                {
                    strain = CurvatureUpperLimit;
                }
                bottomForce = strain * layerArea * CapacityFactor;
                bottomArm = NeutralOffset - BottomStressMeasure;
                if (BottomStressMeasure < blockDepth)
                {
                    bottomForce += layerArea * EffectiveArea;
                }
                // The returned strain is the larger of the two unclipped values, so the
                // tension-controlled far layer decides the factor in SolveNeutralAxis.
                if (bottomStrain > topStrain)
                {
                    maxStrain = bottomStrain;
                }
            }
            else
            {
                bottomForce = 0.0;
                bottomArm = 0.0;
            }
            // Steel forces minus the concrete block force: a positive result is net tension and a
            // negative one net compression.
            force = topForce + bottomForce - concreteForce;
            // Each force acts at its distance from NeutralOffset. The concrete force enters with
            // the opposite sign because it acts in compression.
            moment = -topForce * topArm - bottomForce * bottomArm + concreteForce * concreteArm;
            return maxStrain;
        }

        /// <summary>
        /// Checks one trial area against every combination and all four envelope corners (two axial
        /// × two moment bounds). It leaves StatusCode 3 when any level-1 corner has a utilization
        /// above 1, and records the worst level-1 corner in the Critical fields.
        /// </summary>
        public static void SearchCriticalStrain()
        {
            double depth = 0.0;
            StatusCode = 0;
            // Every ratio from SolveNeutralAxis is ≥ 0 (non-negative moment over a capacity of at
            // least 0.0001), so this start value lets the first level-1 corner always be recorded.
            double maxRatio = -0.0001;
            short count = DesignState.CombinationCount;
            for (short member = 1, loopTo = count; member <= loopTo; member = checked((short)unchecked((int)member + 1)))
            {
                for (short upper = 1; upper <= 2; upper = checked((short)unchecked((int)upper + 1)))
                {
                    double axial = UpperStrainTable[member, upper];
                    // The offset depends on the sign of the axial force and on CurrentArea, so it
                    // is recomputed per axial bound and per trial area.
                    double offset = ComputeStrainLimit(ref axial);
                    for (short lower = 1; lower <= 2; lower = checked((short)unchecked((int)lower + 1)))
                    {
                        double moment = LowerStrainTable[member, lower];
                        // Transfers the moment to the reference point at the offset before the
                        // compression face is chosen.
                        moment += axial * offset;
                        // A negative moment (or NaN) puts the compression face on the TopDistance
                        // side; the else branch mirrors the layers and the offset to the opposite
                        // face. Moment is then made non-negative so both branches use the same
                        // solver.
                        if (!(moment >= 0.0))
                        {
                            TopStressMeasure = TopDistance;
                            BottomStressMeasure = SectionDepth - BottomDistance;
                            LayerStress = BottomDepthLimit;
                            NeutralOffset = offset + 0.5 * SectionDepth;
                            moment = -moment;
                        }
                        else
                        {
                            TopStressMeasure = BottomDistance;
                            BottomStressMeasure = SectionDepth - TopDistance;
                            LayerStress = TopDepthLimit;
                            NeutralOffset = -offset + 0.5 * SectionDepth;
                        }
                        double ratio = SolveNeutralAxis(ref axial, ref moment, ref depth);
                        if (depth > TopStressMeasure)
                        {
                            ExceedsCapacity = true;
                        }
                        // Only level-1 combinations decide the status and the critical values;
                        // other levels are still solved so that their step tables are filled.
                        if (DesignState.CombinationLevels[member] == 1 & ratio > maxRatio)
                        {
                            CriticalRow = member;
                            CriticalConcreteStrain = UpperStrainTable[member, upper];
                            CriticalSteelStrain = LowerStrainTable[member, lower];
                            maxRatio = ratio;
                        }
                        if (DesignState.CrackingRatiosEnabled != 0)
                        {
                            // Overwritten on every call, so after RefineNeutralAxis these entries
                            // hold the last trial made, not necessarily the accepted area.
                            StepStressTable[member, upper, lower] = BottomStressMeasure;
                            StepCapacityTable[member, upper, lower] = LastCapacity;
                        }
                    }
                }
            }

            if (maxRatio > 1.0)
            {
                StatusCode = 3;
            }
        }

        /// <summary>
        /// Finds the smallest acceptable ratio in [MinRatio, MaxRatio]. If MinRatio passes, it is
        /// kept. If MaxRatio also fails, StatusCode stays 3 with the maximum area. Otherwise the
        /// method bisects on the ratio and keeps the passing upper end. The Critical fields and the
        /// final area always come from a passing trial.
        /// </summary>
        public static void RefineNeutralAxis()
        {
            short row = 0;
            double steelStrain = 0.0;
            double concreteStrain = 0.0;
            CurrentArea = InitialLoad;
            CurrentRatio = MinRatio;
            ExceedsCapacity = false;
            SearchCriticalStrain();
            if (StatusCode != 0)
            {
                CurrentArea = FinalLoad;
                CurrentRatio = MaxRatio;
                ExceedsCapacity = false;
                SearchCriticalStrain();
                // Bisection runs only when the maximum passes. SearchCriticalStrain sets
                // StatusCode to 0 or 3 only, so a non-3 here means the maximum passes.
                if (!(StatusCode == 3))
                {
                    double low = InitialLoad / SectionDepth;
                    double high = FinalLoad / SectionDepth;
                    double middle;
                    // For example, with ratios 0.0025 and 0.04 the interval width of 0.0375 halves
                    // until it is below 5e-5; that takes 10 trials (0.0375 / 1024 ≈ 3.7e-5).
                    do
                    {
                        middle = 0.5 * (low + high);
                        CurrentArea = middle * SectionDepth;
                        ExceedsCapacity = false;
                        SearchCriticalStrain();
                        if (StatusCode != 0)
                        {
                            low = middle;
                        }
                        else
                        {
                            high = middle;
                            row = CriticalRow;
                            steelStrain = CriticalSteelStrain;
                            concreteStrain = CriticalConcreteStrain;
                        }
                    }
                    while (!(high - low < 5e-05));

                    // The last trial may have failed and overwritten the fields, so the values
                    // from the last passing trial (high) are restored here.
                    StatusCode = 0;
                    CriticalRow = row;
                    CriticalSteelStrain = steelStrain;
                    CriticalConcreteStrain = concreteStrain;
                    CurrentArea = high * SectionDepth;
                    CurrentRatio = high;
                }
            }
        }

        /// <summary>
        /// Returns the offset of the moment reference point from mid-depth. Under tension it is the
        /// mean steel position; under compression it is the steel position weighted against the
        /// whole concrete depth. With two layers, depth 200 and covers 40 and 60, a tension axial
        /// force gives 0.5 × (40 − 60) = −10.
        /// </summary>
        public static double ComputeStrainLimit(ref double axial)
        {
            double result;
            if (LayerCount == 2)
            {
                if (axial > 0.0)
                {
                    result = 0.5 * (TopDistance - BottomDistance);
                }
                else
                {
                    // The steel is weighted by its net compression stress (ForceLimitHigh −
                    // EffectiveArea) and the concrete by SectionDepth × EffectiveArea, which is
                    // centred at mid-depth and adds nothing to the numerator.
                    double numerator = 0.5 * CurrentArea * (ForceLimitHigh - EffectiveArea) * (TopDistance - BottomDistance);
                    double denominator = CurrentArea * (ForceLimitHigh - EffectiveArea) + SectionDepth * EffectiveArea;
                    result = numerator / denominator;
                }
            }
            else
            {
                // With one layer, BottomDistance = SectionDepth − TopDistance, so this equals
                // TopDistance − 0.5 × SectionDepth: zero for a layer at mid-depth.
                double offset = 0.5 * SectionDepth - BottomDistance;
                if (axial > 0.0)
                {
                    result = offset;
                }
                else
                {
                    double numerator = CurrentArea * offset * (ForceLimitHigh - EffectiveArea);
                    double denominator = CurrentArea * (ForceLimitHigh - EffectiveArea) + SectionDepth * EffectiveArea;
                    result = numerator / denominator;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when value is within 0.0001 of target. Otherwise it moves the bracket end
        /// on the same side as value, replacing the force and the matching depth, and returns
        /// false.
        /// </summary>
        public static bool UpdateBracket(ref double target, ref double value, ref double depth, ref double lowValue, ref double highValue, ref double lowDepth, ref double highDepth)
        {
            bool result = true;
            bool flag = Math.Abs(target - value) <= 0.0001;
            if (!flag)
            {
                result = false;
                if (value > target)
                {
                    highValue = value;
                    highDepth = depth;
                }
                else
                {
                    lowValue = value;
                    lowDepth = depth;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the neutral-axis depth at which the factored section force equals the axial
        /// demand, then returns moment / factored moment capacity. The result is raised to at least
        /// the axial-only ratio. The search keeps a bracket between a compression end (deep axis)
        /// and a tension end (depth 0).
        /// </summary>
        public static double SolveNeutralAxis(ref double axial, ref double moment, ref double depthResult)
        {
            double capacity = 0.0;
            double limit;
            // This keeps the denominator at the next limit computation at least 0.0001. It changes
            // the shared field until ExecuteAnalysis resets it for the next plate.
            if (CurvatureLowerLimit > DesignState.Coefficient08 - 0.0001)
            {
                CurvatureLowerLimit = DesignState.Coefficient08 - 0.0001;
            }
            // Full-compression resistance, negative by sign convention: all concrete plus the
            // steel net of displaced concrete, factored by Coefficient06.
            double lowForce = -DesignState.Coefficient06 * ((ForceLimitHigh - EffectiveArea) * CurrentArea + EffectiveArea * SectionDepth);
            double minForce = lowForce;
            double lowDepth = SectionDepth / SteelModulusRatio;
            // Depth at which the far layer reaches the compression strain cap. Solving
            // Coefficient08 × (B − d) / d = −CurvatureLowerLimit for d gives this expression. The
            // bracket starts at whichever is deeper, this depth or the depth at which the block
            // fills the section.
            limit = DesignState.Coefficient08 * BottomStressMeasure / (DesignState.Coefficient08 - CurvatureLowerLimit);
            if (lowDepth < limit)
            {
                lowDepth = limit;
            }
            // Pure-tension resistance at zero depth, with all steel at ForceLimitLow.
            double highForce = DesignState.Coefficient05 * (ForceLimitLow * CurrentArea);
            double maxForce = highForce;
            double highDepth = 0.0;
            // Demands above 95% of tension resistance are solved at 95%, and the capacity is
            // reduced afterwards. For example, with highForce 1000 and axial 980, the target is
            // 950 and capped is set.
            double force = 0.95 * highForce;
            bool capped = false;
            double target;
            if (axial <= force)
            {
                target = axial;
            }
            else
            {
                target = force;
                capped = true;
            }
            // First trial: the depth at which the far layer is exactly at the tension cap,
            // factored by Coefficient06. If that misses, a second trial uses the depth at which
            // the far strain equals Coefficient19, factored by Coefficient05.
            double depth = DesignState.Coefficient08 * BottomStressMeasure / (DesignState.Coefficient08 + CurvatureUpperLimit);
            EvaluateSection(ref depth, ref force, ref capacity);
            double factor = DesignState.Coefficient06;
            force *= factor;
            bool converged;
            if (!(converged = UpdateBracket(ref target, ref force, ref depth, ref lowForce, ref highForce, ref lowDepth, ref highDepth)))
            {
                depth = DesignState.Coefficient08 * BottomStressMeasure / (DesignState.Coefficient08 + DesignState.Coefficient19);
                EvaluateSection(ref depth, ref force, ref capacity);
                factor = DesignState.Coefficient05;
                force *= factor;
                converged = UpdateBracket(ref target, ref force, ref depth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
            }
            if (!converged)
            {
                // Odd iterations bisect the depth bracket and even ones interpolate linearly on
                // force between its ends. The factor then follows the strain returned by
                // EvaluateSection, and the loop ends only when UpdateBracket reports a match.
                short iteration = 0;
                do
                {
                    iteration = checked((short)(iteration + 1));
                    short parity = checked((short)(iteration % 2));
                    if (parity == 0)
                    {
                        depth = (highForce - target) * lowDepth + (target - lowForce) * highDepth;
                        depth /= highForce - lowForce;
                    }
                    else
                    {
                        depth = 0.5 * (highDepth + lowDepth);
                    }
                    double strain = EvaluateSection(ref depth, ref force, ref capacity);
                    factor = ForceCalc.UnitDamping(ref strain);
                    force *= factor;
                }
                while (!UpdateBracket(ref target, ref force, ref depth, ref lowForce, ref highForce, ref lowDepth, ref highDepth));
            }
            // LastCapacity keeps the unfactored moment, while the returned ratio uses the factored
            // one.
            LastCapacity = capacity;
            depthResult = depth;
            capacity = factor * capacity;
            if (capped)
            {
                // Linear reduction from 1 at axial = target down to 0 at the full tension
                // resistance: 20 − 19 / 0.95 = 0. With axial 980 and target 950, the multiplier is
                // 20 − 19.6 = 0.4.
                capacity *= 20.0 - 19.0 * axial / target;
            }
            if (capacity < 0.0001)
            {
                capacity = 0.0001;
            }
            double ratio = moment / capacity;
            // Both axial and minForce are negative in compression, so each branch gives a
            // non-negative axial-only ratio. That ratio becomes a floor, so a combination with
            // little moment still fails once the pure axial demand exceeds the resistance.
            if (axial <= 0.0)
            {
                limit = axial / minForce;
            }
            else
            {
                limit = axial / maxForce;
            }
            if (ratio < limit)
            {
                ratio = limit;
            }
            return ratio;
        }

        /// <summary>
        /// Converts the percentage to a fraction. Unless PlateAllowBelowMinimum is 0, the value is
        /// used as given; when it is 0, the fraction is raised to Coefficient26 for a nonzero
        /// PlatePrecast flag and to Coefficient22 otherwise. For example, 0.1% becomes 0.001 and is
        /// raised to 0.002 by default.
        /// </summary>
        public static double GetTensionRatio(short row)
        {
            double ratio = DesignState.PlateMinHorizontalRatio[row] / 100.0;
            if (DesignState.PlateAllowBelowMinimum[row] == 0)
            {
                if (DesignState.PlatePrecast[row] != 0)
                {
                    if (ratio < (double)DesignState.Coefficient26)
                    {
                        ratio = DesignState.Coefficient26;
                    }
                }
                else if (ratio < (double)DesignState.Coefficient22)
                {
                    ratio = DesignState.Coefficient22;
                }
            }
            return ratio;
        }

        /// <summary>
        /// Same rule as GetTensionRatio, but it reads PlateMinVerticalRatio and uses Coefficient21
        /// as the floor when PlatePrecast is 0. ExecuteAnalysis uses it for the second direction.
        /// </summary>
        public static double GetCompressionRatio(short row)
        {
            double ratio = DesignState.PlateMinVerticalRatio[row] / 100.0;
            if (DesignState.PlateAllowBelowMinimum[row] == 0)
            {
                if (DesignState.PlatePrecast[row] != 0)
                {
                    if (ratio < (double)DesignState.Coefficient26)
                    {
                        ratio = DesignState.Coefficient26;
                    }
                }
                else if (ratio < (double)DesignState.Coefficient21)
                {
                    ratio = DesignState.Coefficient21;
                }
            }
            return ratio;
        }

        /// <summary>
        /// Raises the minimum ratio to what the extreme level-1 axial forces alone require, or sets
        /// StatusCode 3 with that combination as critical. It relies on the caller having left
        /// StatusCode at 0, and it derives InitialLoad and FinalLoad from MinRatio and MaxRatio.
        /// </summary>
        public static void InitializeStrainBounds()
        {
            InitialLoad = MinRatio * SectionDepth;
            FinalLoad = MaxRatio * SectionDepth;
            double maxUpper = 0.0;
            double minUpper = 0.0;
            CurrentArea = 0.0;
            CurrentRatio = 0.0;
            CriticalRow = 0;
            CriticalSteelStrain = 0.0;
            CriticalConcreteStrain = 0.0;
            short count = DesignState.CombinationCount;
            short row = 1;
            short maxRow = 0, minRow = 0;
            // Both extremes start at 0, so only a positive upper or a negative lower axial bound
            // is recorded; otherwise its row stays 0 and its check requires no steel.
            for (short loopTo = count; row <= loopTo; row = checked((short)unchecked((int)row + 1)))
            {
                if (DesignState.CombinationLevels[row] == 1)
                {
                    if (maxUpper < UpperStrainTable[row, 1])
                    {
                        maxUpper = UpperStrainTable[row, 1];
                        maxRow = row;
                    }
                    if (minUpper > UpperStrainTable[row, 2])
                    {
                        minUpper = UpperStrainTable[row, 2];
                        minRow = row;
                    }
                }
            }
            // The 0.01% enlargement leaves a small margin above the exact envelope.
            minUpper *= 1.0001;
            maxUpper *= 1.0001;
            // The depth fraction grows with thickness: 0.6 at a depth of 200 and the cap of 0.8
            // from 300 upwards.
            double depthFactor = 0.2 + 0.002 * SectionDepth;
            if (depthFactor > 0.8)
            {
                depthFactor = 0.8;
            }
            // Solves −minUpper = Coefficient06 × depthFactor × SectionDepth × (EffectiveArea +
            // ratio × (ForceLimitHigh − EffectiveArea)) for the ratio. With −minUpper = 3000, a
            // factor of 1, 0.6 × 200 = 120, EffectiveArea 17 and ForceLimitHigh 340: (25 − 17) /
            // 323 ≈ 0.0248.
            double ratio = (-minUpper / ((double)DesignState.Coefficient06 * depthFactor * SectionDepth) - EffectiveArea) / (ForceLimitHigh - EffectiveArea);
            if (ratio > MaxRatio)
            {
                StatusCode = 3;
                CriticalRow = minRow;
                CriticalConcreteStrain = minUpper;
            }
            else
            {
                double area = ratio * SectionDepth;
                if (area > InitialLoad)
                {
                    MinRatio = ratio;
                    InitialLoad = area;
                }
                // The tension ratio comes from carrying 1.01 × the largest tension at
                // Coefficient05 × ForceLimitLow. It is checked only after the compression
                // requirement passed.
                ratio = 1.01 * maxUpper / ((double)DesignState.Coefficient05 * SectionDepth * ForceLimitLow);
                if (ratio > MaxRatio)
                {
                    StatusCode = 3;
                    CriticalRow = maxRow;
                    CriticalConcreteStrain = maxUpper;
                }
                else
                {
                    area = ratio * SectionDepth;
                    if (area > InitialLoad)
                    {
                        MinRatio = ratio;
                        InitialLoad = area;
                    }
                    // These two limits are set only when both axial checks pass.
                    TopDepthLimit = ForceCalc.DampingRatio(ref TopDistance);
                    BottomDepthLimit = ForceCalc.DampingRatio(ref BottomDistance);
                }
            }
        }

        /// <summary>
        /// Runs two resistance directions per load case (row index 1 and 2) and a third case-data
        /// record, and fills the result arrays indexed 1..PlateCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoOptimization)]
        public static void ExecuteAnalysis()
        {
            // These locals are out-buffers for the record readers and are reused across plates and
            // passes, so each value holds whatever the last read stored.
            int caseRow = 0;
            bool caseValid = false;
            float caseRatio = 0f, caseRatioLimit = 0f, caseForce = 0f, caseValue1 = 0f, caseValue2 = 0f, caseWidth = 0f, caseHeight = 0f;
            float memberValue1 = 0f, memberValue2 = 0f, memberValue3 = 0f, memberValue4 = 0f, memberValue5 = 0f, memberValue6 = 0f;
            double concreteModulus = 0.0, unitWeight = 0.0;
            // Every result array is reallocated with one extra slot for 1-based plate indices, so
            // any earlier results are discarded. The shear arrays use columns 1..3 and the
            // combined arrays columns 1..2.
            DesignState.PlateFlexureAreaH = new double[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateFlexureRatioH = new float[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateFlexureCombinationH = new short[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateMomentH = new double[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateAxialH = new double[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateFlexureStatusH = new short[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateFlexureAreaV = new double[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateFlexureRatioV = new float[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateFlexureCombinationV = new short[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateMomentV = new double[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateAxialV = new double[checked((int)DesignState.PlateCount) + 1];
            DesignState.PlateFlexureStatusV = new short[checked((int)DesignState.PlateCount) + 1];
            UpperStrainTable = new double[checked((int)DesignState.CombinationCount) + 1, 3];
            LowerStrainTable = new double[checked((int)DesignState.CombinationCount) + 1, 3];
            DesignState.PlateShearSteelAreas = new double[checked((int)DesignState.PlateCount) + 1, 4];
            DesignState.PlateShearSteelRatios = new double[checked((int)DesignState.PlateCount) + 1, 4];
            DesignState.PlateShearCombinations = new short[checked((int)DesignState.PlateCount) + 1, 4];
            DesignState.PlateShears = new double[checked((int)DesignState.PlateCount) + 1, 4];
            DesignState.PlateShearCapacities = new double[checked((int)DesignState.PlateCount) + 1, 4];
            DesignState.PlateShearStatuses = new short[checked((int)DesignState.PlateCount) + 1, 4];
            DesignState.PlateSteelAreas = new double[checked((int)DesignState.PlateCount) + 1, 3];
            DesignState.PlateSteelRatios = new double[checked((int)DesignState.PlateCount) + 1, 3];
            DesignState.PlateCombinations = new short[checked((int)DesignState.PlateCount) + 1, 3];
            DesignState.PlateStatuses = new short[checked((int)DesignState.PlateCount) + 1, 3];
            // The step tables exist only when CrackingRatiosEnabled is nonzero; the capacity-ratio loops below
            // must stay behind the same flag.
            if (DesignState.CrackingRatiosEnabled != 0)
            {
                StepStressTable = new double[checked((int)DesignState.CombinationCount) + 1, 3, 3];
                StepCapacityTable = new double[checked((int)DesignState.CombinationCount) + 1, 3, 3];
                DesignState.ShellDampingMatrix = new float[checked((int)DesignState.PlateCount) + 1, checked((int)DesignState.CombinationCount) + 1];
                DesignState.CapacityRatioMatrix = new float[checked((int)DesignState.PlateCount) + 1, checked((int)DesignState.CombinationCount) + 1];
            }
            // The first level-1 combination becomes the default combination in every result. If
            // there is none, the defaults are still written first and the error is raised
            // afterwards.
            short firstRow = 0;
            short memberCount = DesignState.CombinationCount;
            for (short row = 1; row <= memberCount; row = (short)checked(unchecked((int)row + 1)))
            {
                if (DesignState.CombinationLevels[row] == 1)
                {
                    firstRow = row;
                    break;
                }
            }
            // SelectedRow is restored at the start of each plate and incremented once per
            // direction pass, so within a plate it steps from savedRow to savedRow + 2. It is not
            // restored after the loop.
            short savedRow = DesignState.SelectedRow;
            short loadCount = DesignState.PlateCount;
            short i;
            byte j;
            for (i = 1; i <= loadCount; i = (short)checked(unchecked((int)i + 1)))
            {
                DesignState.PlateFlexureAreaH[i] = 0.0;
                DesignState.PlateFlexureRatioH[i] = 0.0f;
                DesignState.PlateFlexureCombinationH[i] = firstRow;
                DesignState.PlateMomentH[i] = 0.0;
                DesignState.PlateAxialH[i] = 0.0;
                DesignState.PlateFlexureStatusH[i] = 0;
                DesignState.PlateFlexureAreaV[i] = 0.0;
                DesignState.PlateFlexureRatioV[i] = 0.0f;
                DesignState.PlateFlexureCombinationV[i] = firstRow;
                DesignState.PlateMomentV[i] = 0.0;
                DesignState.PlateAxialV[i] = 0.0;
                DesignState.PlateFlexureStatusV[i] = 0;
                j = 1;
                do
                {
                    DesignState.PlateShearSteelAreas[i, j] = 0.0;
                    DesignState.PlateShearSteelRatios[i, j] = 0.0;
                    DesignState.PlateShearCombinations[i, j] = firstRow;
                    DesignState.PlateShears[i, j] = 0.0;
                    DesignState.PlateShearCapacities[i, j] = 0.0;
                    DesignState.PlateShearStatuses[i, j] = 0;
                    j = checked((byte)unchecked((int)j + 1));
                }
                while (j <= 3);
                j = 1;
                do
                {
                    DesignState.PlateSteelAreas[i, j] = 0.0;
                    DesignState.PlateSteelRatios[i, j] = 0.0;
                    DesignState.PlateCombinations[i, j] = firstRow;
                    DesignState.PlateStatuses[i, j] = 0;
                    j = checked((byte)unchecked((int)j + 1));
                }
                while (j <= 2);
            }
            if (firstRow == 0)
            {
                // ErrorText is set first, then Err().Raise throws, which ends the analysis.
                DesignState.ErrorText = "There is no ultimate-load combination defined";
                Information.Err().Clear();
                Information.Err().Raise(6, null, null, null, null);
            }
            short caseCount = DesignState.PlateCount;
            for (i = 1; i <= caseCount; i = (short)checked(unchecked((int)i + 1)))
            {
                DesignState.SelectedRow = savedRow;
                string text = i.ToString() + "/" + DesignState.PlateCount.ToString();
                string text2 = text;
                DesignState.ShowCounterText(ref text2);
                // DoEvents lets the UI process pending messages while these static fields are
                // mid-calculation.
                System.Windows.Forms.Application.DoEvents();
                DesignState.WaitWhileSuspended();
                SectionDepth = DesignState.PlateThickness[i] * DesignState.LengthFactor;
                // With a yield of 450 and StressFactor 1: ForceLimitLow = min(450, 500) × 0.85 =
                // 382.5, and ForceLimitHigh = min(450, 400) × 0.85 = 340.
                ForceLimitLow = DesignState.PlateYieldStrength[i] * DesignState.StressFactor;
                if (ForceLimitLow > (double)DesignState.Coefficient14)
                {
                    ForceLimitLow = (double)DesignState.Coefficient14;
                }
                ForceLimitLow *= (double)DesignState.Coefficient04;
                ForceLimitHigh = DesignState.PlateYieldStrength[i] * DesignState.StressFactor;
                if (ForceLimitHigh > (double)DesignState.Coefficient15)
                {
                    ForceLimitHigh = (double)DesignState.Coefficient15;
                }
                ForceLimitHigh *= (double)DesignState.Coefficient04;
                CapacityFactor = DesignState.Coefficient04 * DesignState.PlateSteelModulus[i] * DesignState.StressFactor;
                CurvatureUpperLimit = ForceLimitLow / CapacityFactor;
                CurvatureLowerLimit = ForceLimitHigh / CapacityFactor;
                // DesignState.MomentArm here holds the plate's concrete strength times
                // StressFactor. It feeds both strength factors and EffectiveArea, and it is passed
                // again to ComputeCapacityRatio.
                DesignState.MomentArm = DesignState.PlateConcreteStrength[i] * DesignState.StressFactor;
                float strengthFactor = MemberFactors.ConcreteStrengthFactor((float)DesignState.MomentArm);
                SteelModulusRatio = MemberFactors.SteelStrengthFactor((float)DesignState.MomentArm);
                EffectiveArea = strengthFactor * DesignDefaults.GetMaterialFactor(DesignState.PlatePrecast[i]) * DesignState.MomentArm;
                ScaleFactor = 1.0;
                LayerCount = DesignState.PlateCurtains[i];
                // Record 1 supplies the case values for the first direction. A return of 1 raises
                // with an empty ErrorText.
                byte result = DesignState.InputRecord.ReadCaseData(i, 1, ref caseRow, ref caseValid, ref caseRatio, ref caseRatioLimit, ref caseForce, ref caseValue1, ref caseValue2, ref caseWidth, ref caseHeight);
                if (result == 1)
                {
                    DesignState.ErrorText = "";
                    Information.Err().Clear();
                    Information.Err().Raise(6, null, null, null, null);
                }
                // Converts the case force into a steel area per unit length at the ForceLimitLow
                // stress. caseRatioLimit is scaled the same way, and the larger of the two ratios
                // is kept.
                double capacity = caseForce * (DesignState.StressFactor / ForceLimitLow) / DesignState.AreaPerLengthFactor;
                caseRatioLimit = (float)(caseRatioLimit * (DesignState.StressFactor / ForceLimitLow));
                caseRatio = (float)EnvelopeCalculator.Maximum(caseRatio, caseRatioLimit);
                caseWidth = caseWidth * DesignState.LengthFactor * DesignState.Coefficient36;
                caseHeight = caseHeight * DesignState.LengthFactor * DesignState.Coefficient36;
                DesignState.SelectedRow = checked((short)unchecked((int)DesignState.SelectedRow + 1));
                StatusCode = 0;
                TopDistance = DesignState.PlateCovers[i, 1] * DesignState.LengthFactor;
                // Covers are floored at 1.0 in working length units.
                if (TopDistance < 1.0)
                {
                    TopDistance = 1.0;
                }
                if (LayerCount == 2)
                {
                    BottomDistance = DesignState.PlateCovers[i, 3] * DesignState.LengthFactor;
                    if (BottomDistance < 1.0)
                    {
                        BottomDistance = 1.0;
                    }
                    // Later checks overwrite earlier ones, so status 6 wins over 4, and 4 wins
                    // over 5 or 2.
                    if (TopDistance + BottomDistance > SectionDepth - 0.0001)
                    {
                        StatusCode = 5;
                    }
                }
                else
                {
                    BottomDistance = SectionDepth - TopDistance;
                    // For example, a one-layer plate 250 thick with the flag at 0 exceeds 210.0001
                    // (the default Coefficient20) and gets status 2.
                    if (DesignState.PlateOneCurtainInThickWalls[i] == 0 & SectionDepth > (double)DesignState.Coefficient20 + 0.0001)
                    {
                        StatusCode = 2;
                    }
                }
                if (TopDistance >= SectionDepth - 0.0001 || BottomDistance >= SectionDepth - 0.0001)
                {
                    StatusCode = 4;
                }
                MinRatio = GetTensionRatio(i);
                MaxRatio = (double)DesignState.PlateMaxHorizontalRatio[i] / 100.0;
                if (MinRatio > MaxRatio)
                {
                    StatusCode = 6;
                }
                if (StatusCode == 0)
                {
                    short memberTotal = DesignState.CombinationCount;
                    for (short member = 1; member <= memberTotal; member = (short)checked(unchecked((int)member + 1)))
                    {
                        result = DesignState.InputRecord.ReadMemberData(i, member, ref memberValue1, ref memberValue2, ref memberValue3, ref memberValue4, ref memberValue5, ref memberValue6);
                        if (result == 1)
                        {
                            DesignState.ErrorText = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6, null, null, null, null);
                        }
                        // In this direction values 1–3 are axial, reference and moment for the
                        // axial envelope, and values 4–6 the same for the moment envelope; the
                        // second direction swaps the first two of each group.
                        double axial = memberValue1 * DesignState.ForcePerLengthFactor;
                        double reference = memberValue2 * DesignState.ForcePerLengthFactor;
                        double moment = memberValue3 * DesignState.ForcePerLengthFactor;
                        ComputeBoundStrains(ref axial, ref reference, ref moment, ref UpperStrainTable[member, 1], ref UpperStrainTable[member, 2]);
                        axial = memberValue4 * DesignState.MomentPerLengthFactor;
                        reference = memberValue5 * DesignState.MomentPerLengthFactor;
                        moment = memberValue6 * DesignState.MomentPerLengthFactor;
                        ComputeBoundStrains(ref axial, ref reference, ref moment, ref LowerStrainTable[member, 1], ref LowerStrainTable[member, 2]);
                    }
                    InitializeStrainBounds();
                    if (DesignState.PlateAllowBelowMinimum[i] == 1)
                    {
                        // With a nonzero-1 flag, only the case force decides the record-1 area,
                        // not caseRatio × SectionDepth.
                        caseRatio = 0f;
                    }
                    // The record-1 area is the larger of the converted case force and the
                    // ratio-based area, converted back to output units; the ratio is stored as a
                    // percentage.
                    DesignState.PlateShearSteelAreas[i, 1] = EnvelopeCalculator.Maximum(capacity, caseRatio * SectionDepth) * DesignState.AreaPerLengthFactor;
                    DesignState.PlateShearSteelRatios[i, 1] = EnvelopeCalculator.Maximum(caseRatio, capacity / SectionDepth) * 100.0;
                    DesignState.PlateShears[i, 1] = caseValue1;
                    DesignState.PlateShearCapacities[i, 1] = caseValue2;
                    DesignState.PlateShearCombinations[i, 1] = checked((short)caseRow);
                    if (caseValid)
                    {
                        DesignState.PlateShearStatuses[i, 1] = 0;
                    }
                    else
                    {
                        DesignState.PlateShearStatuses[i, 1] = 3;
                    }
                    // InitializeStrainBounds may already have set status 3, and then no bisection
                    // is done.
                    if (StatusCode == 0)
                    {
                        RefineNeutralAxis();
                    }
                    // Each combination starts at 1, and PositiveMinimum keeps the smallest value
                    // over the four envelope corners. The step tables come from the last
                    // SearchCriticalStrain trial.
                    if (DesignState.CrackingRatiosEnabled != 0)
                    {
                        concreteModulus = DesignState.PlateConcreteModulus[i] * DesignState.StressFactor;
                        unitWeight = DesignState.PlateUnitWeight[i] * DesignState.DensityFactor;
                        short memberLimit = DesignState.CombinationCount;
                        for (short member = 1; member <= memberLimit; member = (short)checked(unchecked((int)member + 1)))
                        {
                            DesignState.ShellDampingMatrix[i, member] = 1f;
                            DesignState.CapacityRatioMatrix[i, member] = 1f;
                            for (short upper = 1; upper <= 2; upper = checked((short)unchecked((int)upper + 1)))
                            {
                                for (short lower = 1; lower <= 2; lower = checked((short)unchecked((int)lower + 1)))
                                {
                                    double memberRatio = MemberFactors.ComputeCapacityRatio(DesignState.MomentArm, concreteModulus, unitWeight, ForceLimitLow, CapacityFactor, SteelModulusRatio, SectionDepth, CurrentArea / LayerCount, StepStressTable[member, upper, lower], StepCapacityTable[member, upper, lower], UpperStrainTable[member, upper], LowerStrainTable[member, lower], DesignState.CombinationLevels[member]);
                                    DesignState.CapacityRatioMatrix[i, member] = (float)EnvelopeCalculator.PositiveMinimum(DesignState.CapacityRatioMatrix[i, member], memberRatio);
                                }
                            }
                        }
                    }
                    // When the pass succeeds, the accepted area, ratio, critical combination and
                    // envelope values are stored in output units.
                    DesignState.PlateFlexureAreaH[i] = CurrentArea * (double)DesignState.AreaPerLengthFactor;
                    DesignState.PlateFlexureRatioH[i] = (float)(CurrentRatio * 100.0);
                    DesignState.PlateFlexureCombinationH[i] = CriticalRow;
                    DesignState.PlateMomentH[i] = CriticalSteelStrain / (double)DesignState.MomentPerLengthFactor;
                    DesignState.PlateAxialH[i] = CriticalConcreteStrain / (double)DesignState.ForcePerLengthFactor;
                    DesignState.PlateFlexureStatusH[i] = StatusCode;
                }
                else
                {
                    // A failed pass stores only its status; the area, ratio and combination keep
                    // the zero and firstRow defaults.
                    DesignState.PlateFlexureStatusH[i] = StatusCode;
                }
                // The governing value is the larger of the flexural and the record-1 area, with
                // ties going to flexure. Status 3 from either source is carried into the combined
                // status.
                if (DesignState.PlateFlexureAreaH[i] < DesignState.PlateShearSteelAreas[i, 1])
                {
                    DesignState.PlateSteelAreas[i, 1] = DesignState.PlateShearSteelAreas[i, 1];
                    DesignState.PlateSteelRatios[i, 1] = DesignState.PlateShearSteelRatios[i, 1];
                    DesignState.PlateCombinations[i, 1] = DesignState.PlateShearCombinations[i, 1];
                    DesignState.PlateStatuses[i, 1] = DesignState.PlateShearStatuses[i, 1];
                }
                else
                {
                    DesignState.PlateSteelAreas[i, 1] = DesignState.PlateFlexureAreaH[i];
                    DesignState.PlateSteelRatios[i, 1] = DesignState.PlateFlexureRatioH[i];
                    DesignState.PlateCombinations[i, 1] = DesignState.PlateFlexureCombinationH[i];
                    DesignState.PlateStatuses[i, 1] = DesignState.PlateFlexureStatusH[i];
                }
                if (DesignState.PlateShearStatuses[i, 1] == 3 | DesignState.PlateFlexureStatusH[i] == 3)
                {
                    DesignState.PlateStatuses[i, 1] = 3;
                }
                DesignState.SelectedRow = checked((short)unchecked((int)DesignState.SelectedRow + 1));
                StatusCode = 0;
                TopDistance = DesignState.PlateCovers[i, 2] * DesignState.LengthFactor;
                if (TopDistance < 1.0)
                {
                    TopDistance = 1.0;
                }
                if (LayerCount == 2)
                {
                    BottomDistance = DesignState.PlateCovers[i, 4] * DesignState.LengthFactor;
                    if (BottomDistance < 1.0)
                    {
                        BottomDistance = 1.0;
                    }
                    if (TopDistance + BottomDistance > SectionDepth - 0.0001)
                    {
                        StatusCode = 5;
                    }
                }
                else
                {
                    BottomDistance = SectionDepth - TopDistance;
                    if (DesignState.PlateOneCurtainInThickWalls[i] == 0 & SectionDepth > (double)DesignState.Coefficient20 + 0.0001)
                    {
                        StatusCode = 2;
                    }
                }
                if (TopDistance >= SectionDepth - 0.0001 || BottomDistance >= SectionDepth - 0.0001)
                {
                    StatusCode = 4;
                }
                MinRatio = GetCompressionRatio(i);
                // The second direction's shear-side ratio comes from ForceCalc.ComputeResistance,
                // using caseWidth, caseHeight and capacity still holding the scaled record-1
                // values.
                caseRatio = (float)ForceCalc.ComputeResistance(i, caseWidth, caseHeight, capacity);
                capacity = caseRatio * SectionDepth;
                DesignState.PlateShearSteelAreas[i, 2] = capacity * DesignState.AreaPerLengthFactor;
                DesignState.PlateShearSteelRatios[i, 2] = caseRatio * 100.0;
                DesignState.PlateShears[i, 2] = 0.0;
                DesignState.PlateShearCapacities[i, 2] = 0.0;
                DesignState.PlateShearCombinations[i, 2] = checked((short)caseRow);
                DesignState.PlateShearStatuses[i, 2] = 0;
                // Unlike the first direction, there is no PlateAllowBelowMinimum adjustment of
                // caseRatio here.
                MaxRatio = (double)DesignState.PlateMaxVerticalRatio[i] / 100.0;
                if (MinRatio > MaxRatio)
                {
                    StatusCode = 6;
                }
                if (StatusCode == 0)
                {
                    short memberTotal = DesignState.CombinationCount;
                    for (short member = 1; member <= memberTotal; member = (short)checked(unchecked((int)member + 1)))
                    {
                        result = DesignState.InputRecord.ReadMemberData(i, member, ref memberValue1, ref memberValue2, ref memberValue3, ref memberValue4, ref memberValue5, ref memberValue6);
                        if (result == 1)
                        {
                            DesignState.ErrorText = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6, null, null, null, null);
                        }
                        // The roles of the first two values in each group are swapped relative to
                        // the first direction.
                        double reference = memberValue1 * DesignState.ForcePerLengthFactor;
                        double axial = memberValue2 * DesignState.ForcePerLengthFactor;
                        double moment = memberValue3 * DesignState.ForcePerLengthFactor;
                        ComputeBoundStrains(ref axial, ref reference, ref moment, ref UpperStrainTable[member, 1], ref UpperStrainTable[member, 2]);
                        reference = memberValue4 * DesignState.MomentPerLengthFactor;
                        axial = memberValue5 * DesignState.MomentPerLengthFactor;
                        moment = memberValue6 * DesignState.MomentPerLengthFactor;
                        ComputeBoundStrains(ref axial, ref reference, ref moment, ref LowerStrainTable[member, 1], ref LowerStrainTable[member, 2]);
                    }
                    InitializeStrainBounds();
                    if (StatusCode == 0)
                    {
                        RefineNeutralAxis();
                    }
                    if (DesignState.CrackingRatiosEnabled != 0)
                    {
                        concreteModulus = DesignState.PlateConcreteModulus[i] * DesignState.StressFactor;
                        unitWeight = DesignState.PlateUnitWeight[i] * DesignState.DensityFactor;
                        short memberLimit = DesignState.CombinationCount;
                        for (short member = 1; member <= memberLimit; member = (short)checked(unchecked((int)member + 1)))
                        {
                            // Entries already set to 1 by the first pass are kept, so
                            // PositiveMinimum covers both directions; a zero means the first pass
                            // skipped this plate.
                            if (DesignState.ShellDampingMatrix[i, member] == 0f)
                            {
                                DesignState.ShellDampingMatrix[i, member] = 1f;
                                DesignState.CapacityRatioMatrix[i, member] = 1f;
                            }
                            for (short upper = 1; upper <= 2; upper = checked((short)unchecked((int)upper + 1)))
                            {
                                for (short lower = 1; lower <= 2; lower = checked((short)unchecked((int)lower + 1)))
                                {
                                    double memberRatio = MemberFactors.ComputeCapacityRatio(DesignState.MomentArm, concreteModulus, unitWeight, ForceLimitLow, CapacityFactor, SteelModulusRatio, SectionDepth, CurrentArea / LayerCount, StepStressTable[member, upper, lower], StepCapacityTable[member, upper, lower], UpperStrainTable[member, upper], LowerStrainTable[member, lower], DesignState.CombinationLevels[member]);
                                    DesignState.CapacityRatioMatrix[i, member] = (float)EnvelopeCalculator.PositiveMinimum(DesignState.CapacityRatioMatrix[i, member], memberRatio);
                                }
                            }
                        }
                    }
                    DesignState.PlateFlexureAreaV[i] = CurrentArea * (double)DesignState.AreaPerLengthFactor;
                    DesignState.PlateFlexureRatioV[i] = (float)(CurrentRatio * 100.0);
                    DesignState.PlateFlexureCombinationV[i] = CriticalRow;
                    DesignState.PlateMomentV[i] = CriticalSteelStrain / (double)DesignState.MomentPerLengthFactor;
                    DesignState.PlateAxialV[i] = CriticalConcreteStrain / (double)DesignState.ForcePerLengthFactor;
                    DesignState.PlateFlexureStatusV[i] = StatusCode;
                }
                else
                {
                    DesignState.PlateFlexureStatusV[i] = StatusCode;
                }
                // The & binds tighter than &&, so all three conditions must hold. For example, a
                // passing result at a ratio of 0.006 (at or above the default Coefficient24 of
                // 0.005) with ExceedsCapacity set from the last trial becomes status 1.
                if (DesignState.PlateFlexureStatusV[i] == 0 && CurrentRatio >= (double)DesignState.Coefficient24 & ExceedsCapacity)
                {
                    DesignState.PlateFlexureStatusV[i] = 1;
                }
                // The same governing choice as in the first direction, using the record-2 area
                // from ComputeResistance.
                if (DesignState.PlateFlexureAreaV[i] < DesignState.PlateShearSteelAreas[i, 2])
                {
                    DesignState.PlateSteelAreas[i, 2] = DesignState.PlateShearSteelAreas[i, 2];
                    DesignState.PlateSteelRatios[i, 2] = DesignState.PlateShearSteelRatios[i, 2];
                    DesignState.PlateCombinations[i, 2] = DesignState.PlateShearCombinations[i, 2];
                    DesignState.PlateStatuses[i, 2] = DesignState.PlateShearStatuses[i, 2];
                }
                else
                {
                    DesignState.PlateSteelAreas[i, 2] = DesignState.PlateFlexureAreaV[i];
                    DesignState.PlateSteelRatios[i, 2] = DesignState.PlateFlexureRatioV[i];
                    DesignState.PlateCombinations[i, 2] = DesignState.PlateFlexureCombinationV[i];
                    DesignState.PlateStatuses[i, 2] = DesignState.PlateFlexureStatusV[i];
                }
                if (DesignState.PlateShearStatuses[i, 2] == 3 | DesignState.PlateFlexureStatusV[i] == 3)
                {
                    DesignState.PlateStatuses[i, 2] = 3;
                }
                // Record 2 is read only after both directions and fills column 3 only; it never
                // feeds the combined PlateSteelAreas.
                result = DesignState.InputRecord.ReadCaseData(i, 2, ref caseRow, ref caseValid, ref caseRatio, ref caseRatioLimit, ref caseForce, ref caseValue1, ref caseValue2, ref caseWidth, ref caseHeight);
                if (result == 1)
                {
                    DesignState.ErrorText = "";
                    Information.Err().Clear();
                    Information.Err().Raise(6, null, null, null, null);
                }
                capacity = caseForce * (DesignState.StressFactor / ForceLimitLow) / DesignState.AreaPerLengthFactor;
                caseRatioLimit = (float)(caseRatioLimit * (DesignState.StressFactor / ForceLimitLow));
                caseRatio = (float)EnvelopeCalculator.Maximum(caseRatio, caseRatioLimit);
                caseWidth = caseWidth * DesignState.LengthFactor * DesignState.Coefficient36;
                caseHeight = caseHeight * DesignState.LengthFactor * DesignState.Coefficient36;
                // Unlike record 1, the ratio here is applied over caseHeight rather than
                // SectionDepth, and the stored ratio divides the area by caseHeight.
                capacity = EnvelopeCalculator.Maximum(capacity, caseRatio * caseHeight);
                DesignState.PlateShearSteelAreas[i, 3] = capacity * DesignState.AreaPerLengthFactor;
                DesignState.PlateShearSteelRatios[i, 3] = EnvelopeCalculator.Maximum(caseRatio, capacity / caseHeight) * 100.0;
                DesignState.PlateShears[i, 3] = caseValue1;
                DesignState.PlateShearCapacities[i, 3] = caseValue2;
                DesignState.PlateShearCombinations[i, 3] = checked((short)caseRow);
                if (caseValid)
                {
                    DesignState.PlateShearStatuses[i, 3] = 0;
                }
                else
                {
                    DesignState.PlateShearStatuses[i, 3] = 3;
                }
            }
        }
    }
}
