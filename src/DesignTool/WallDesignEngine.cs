/*
 * Designs the steel for each wall combination in two passes, whose results go to the horizontal
 * and the vertical result arrays in DesignState. RunDesignAnalysis converts each combination's
 * inputs into the shared static fields and reads plate forces from the calculator, turning them
 * into axial and moment ranges per load. It then calls SetupSectionBounds and RefineUltimateLoad.
 * RefineUltimateLoad searches over steel area, and each trial runs RunLoadCombinations, which
 * solves every case through ComputeReinforcementLimit, ComputeLayerResponse and CheckConvergence.
 * These methods pass data only through static fields, so the order of assignments matters: covers,
 * strengths and TrialMoment must be set before any case is solved.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace DesignTool;

internal static class WallDesignEngine
{
    /// <summary>
    /// Wall thickness t in internal units, set per combination; steel areas and ratios convert
    /// through it (area = ratio × t).
    /// </summary>
    public static double Thickness;

    /// <summary>
    /// Tension yield stress, capped at MaxTensionYield and then multiplied by StrengthReduction.
    /// </summary>
    public static double TensionYield;

    /// <summary>
    /// Compression yield stress, capped at MaxCompressionYield and then multiplied by
    /// StrengthReduction.
    /// </summary>
    public static double CompressionYield;

    /// <summary>
    /// Concrete stress applied over the stress block, and also the stress displaced by bars lying
    /// inside the block.
    /// </summary>
    public static double ConcreteStress;

    /// <summary>
    /// Also scaled by StrengthReduction, so the reduction cancels in the yield strains: strain =
    /// capped yield / unreduced modulus.
    /// </summary>
    public static double SteelModulus;

    /// <summary>
    /// Steel ratio limits for the current pass; SetupSectionBounds may raise MinRatio.
    /// </summary>
    public static double MinRatio;

    public static double MaxRatio;

    /// <summary>
    /// Multiplies neutral-axis depth to give stress-block depth.
    /// </summary>
    public static double StressBlockFactor;

    /// <summary>
    /// A value of 2 means one layer near each face, and any other value is handled as a single
    /// layer. ComputeLayerResponse turns 0 into 1.
    /// </summary>
    public static short LayerCount;

    /// <summary>
    /// Covers from the two faces, each floored at 0.01. With one layer, CoverB is set to Thickness
    /// - CoverA, so both covers locate the same bar.
    /// </summary>
    public static double CoverA;

    public static double CoverB;

    /// <summary>
    /// Axial force range per load: [load,1] is the upper bound and [load,2] the lower bound from
    /// ComputeBoundaryForces. Index 0 is unused.
    /// </summary>
    public static double[,] LowerBounds;

    /// <summary>
    /// Moment range per load, in the same layout as LowerBounds.
    /// </summary>
    public static double[,] MomentBounds;

    /// <summary>
    /// Holds the total steel area under trial (ratio × Thickness), split evenly among layers by
    /// ComputeLayerResponse.
    /// </summary>
    public static double TrialMoment;

    /// <summary>
    /// Set only at the start and end of RefineUltimateLoad, not during bisection.
    /// </summary>
    public static double TrialRatio;

    /// <summary>
    /// The governing load with its unshifted axial force and moment. These come from the worst
    /// flagged case of the latest RunLoadCombinations, or from SetupSectionBounds when it stops
    /// early.
    /// </summary>
    public static short CriticalLoad;

    public static double CriticalMoment;

    public static double CriticalForce;

    /// <summary>
    /// Zero means no problem found. Each nonzero value is assigned at one particular check below,
    /// and a later check in RunDesignAnalysis overwrites an earlier code.
    /// </summary>
    public static short StatusCode;

    /// <summary>
    /// Set when any solved case puts its neutral depth beyond CompressionDepth; cleared only by
    /// RefineUltimateLoad before each evaluation.
    /// </summary>
    public static bool DepthExceeded;

    /// <summary>
    /// Unfactored moment from the most recent ComputeReinforcementLimit solve.
    /// </summary>
    public static double NominalMoment;

    /// <summary>
    /// Indexed [load, side, face]; these tables are allocated and filled only when HasExtendedData
    /// is nonzero.
    /// </summary>
    public static double[,,] DepthTable;

    public static double[,,] MomentTable;

    /// <summary>
    /// Areas for MinRatio and MaxRatio, which are the ends of the steel search.
    /// </summary>
    public static double MinSteelArea;

    public static double MaxSteelArea;

    /// <summary>
    /// Limits from ComputeLoadLimit for CoverA and CoverB; RunLoadCombinations copies the one
    /// matching the bending direction into ActiveLoadLimit.
    /// </summary>
    public static double LoadLimitA;

    public static double LoadLimitB;

    public static double ActiveLoadLimit;

    /// <summary>
    /// Depth of the layer nearer the compressed face in the current case, equal to that face's
    /// cover.
    /// </summary>
    public static double CompressionDepth;

    /// <summary>
    /// Depth of the far layer; ComputeLoadLimit also overwrites it, and RunLoadCombinations sets it
    /// again per case.
    /// </summary>
    public static double EffectiveDepth;

    /// <summary>
    /// Distance from the compressed face to the axis that ComputeLayerResponse takes moments about:
    /// half the thickness adjusted by the neutral-axis shift.
    /// </summary>
    public static double Eccentricity;

    public static double CompressionYieldStrain;

    public static double TensionYieldStrain;

    public static double UnitFactor;

    /// <summary>
    /// Turns a value, a companion term and a coupling term into upper and lower design values.
    /// Normally these are value ± |offset|. When adding or subtracting |offset| would flip the
    /// companion's sign, |offset²/divisor| is used instead. Example: value 10, divisor -20, offset
    /// 5 gives -20 + 5 &lt; 0, so upper = 10 + 25/20 = 11.25. Since -20 - 5 is not positive, lower
    /// = 5. A zero divisor fails both checks and is never divided by.
    /// </summary>
    public static void ComputeBoundaryForces(ref double value, ref double divisor, ref double offset, ref double upper, ref double lower)
    {
        upper = value + Math.Abs(offset);
        var check = divisor + Math.Abs(offset);
        if (check < 0.0)
        {
            upper = value + Math.Abs(offset * offset / divisor);
        }

        lower = value - Math.Abs(offset);
        check = divisor - Math.Abs(offset);
        if (check > 0.0)
        {
            lower = value - Math.Abs(offset * offset / divisor);
        }
    }

    /// <summary>
    /// Sums the concrete block and steel layer forces for neutral-axis depth `depth`, measured from
    /// the compressed face. Output force is positive in tension (steel minus concrete), and moment
    /// is taken about Eccentricity. Returns the most tensile layer strain, which the caller feeds
    /// to InterpolateStiffness.
    /// </summary>
    public static double ComputeLayerResponse(ref double depth, ref double force, ref double moment)
    {
        // The block cannot extend past the far face.
        var blockDepth = StressBlockFactor * depth;
        if (blockDepth > Thickness)
        {
            blockDepth = Thickness;
        }

        var concreteForce = blockDepth * ConcreteStress;
        var concreteArm = Eccentricity - 0.5 * blockDepth;
        if (LayerCount == 0)
        {
            // This changes the shared field permanently, so later callers see one layer.
            LayerCount = 1;
        }

        var layerArea = TrialMoment / LayerCount;
        // Linear strain at the first layer from the extreme-fibre strain UltimateStrain. Positive means
        // tension when the layer lies below the neutral axis. A depth of zero would divide by
        // zero.
        var firstStrain = DesignState.UltimateStrain * (CompressionDepth - depth) / depth;
        var clampedStrain = firstStrain;
        // Elastic-perfectly plastic steel: strain is clamped to the yield strains before stress is
        // computed. Example: an extreme strain of 0.003, layer at 1 and depth 2 give -0.0015, kept
        // if the compression yield strain exceeds that.
        if (clampedStrain < -CompressionYieldStrain)
        {
            clampedStrain = -CompressionYieldStrain;
        }
        else if (clampedStrain > TensionYieldStrain)
        {
            clampedStrain = TensionYieldStrain;
        }

        var firstForce = clampedStrain * layerArea * SteelModulus;
        var firstArm = Eccentricity - CompressionDepth;
        // A bar inside the block displaces concrete already counted in concreteForce, so fc × area
        // is added back as a tensile correction.
        if (CompressionDepth < blockDepth)
        {
            firstForce += layerArea * ConcreteStress;
        }

        var maxStrain = firstStrain;
        double secondForce;
        double secondArm;
        if (LayerCount == 2)
        {
            // The second layer sits at EffectiveDepth and uses the same clamp.
            var secondStrain = DesignState.UltimateStrain * (EffectiveDepth - depth) / depth;
            clampedStrain = secondStrain;
            if (clampedStrain < -CompressionYieldStrain)
            {
                clampedStrain = -CompressionYieldStrain;
            }
            else if (clampedStrain > TensionYieldStrain)
            {
                clampedStrain = TensionYieldStrain;
            }

            secondForce = clampedStrain * layerArea * SteelModulus;
            secondArm = Eccentricity - EffectiveDepth;
            if (EffectiveDepth < blockDepth)
            {
                secondForce += layerArea * ConcreteStress;
            }

            // Only the larger tension strain is returned, so the far layer usually governs the
            // strength factor.
            if (secondStrain > firstStrain)
            {
                maxStrain = secondStrain;
            }
        }
        else
        {
            secondForce = 0.0;
            secondArm = 0.0;
        }

        force = firstForce + secondForce - concreteForce;
        moment = -firstForce * firstArm - secondForce * secondArm + concreteForce * concreteArm;
        return maxStrain;
    }

    /// <summary>
    /// Evaluates every load combination at the current TrialMoment. Each one is checked for both
    /// axial bounds and both moment bounds, so 4 cases per load. The worst demand/capacity ratio
    /// among loads flagged UltimateFlags==1 is recorded. StatusCode becomes 3 only when that ratio exceeds
    /// 1.
    /// </summary>
    public static void RunLoadCombinations()
    {
        // Receives the neutral-axis depth of each solve.
        double neutralDepth = default;
        StatusCode = 0;
        // Starting just below zero lets a flagged case with ratio 0 still be recorded as critical.
        var worst = -0.0001;
        var loadCount = DesignState.CombinationCount;
        for (short load = 1; load <= loadCount; load++)
        {
            for (short side = 1; side <= 2; side++)
            {
                // The shift depends on the sign of the axial force, so it is computed once per
                // axial bound.
                var axial = LowerBounds[load, side];
                var shift = ComputeNeutralAxisShift(ref axial);
                for (short face = 1; face <= 2; face++)
                {
                    var moment = MomentBounds[load, face];
                    // Transfers the moment to the reference axis, because the axial force acts at
                    // mid-depth offset by `shift`.
                    moment += axial * shift;
                    // For negative moments the CoverA face is compressed: layers, limit and arm
                    // are mirrored and the moment is made positive, so the solver only ever sees a
                    // positive moment.
                    if (!(moment >= 0.0))
                    {
                        CompressionDepth = CoverA;
                        EffectiveDepth = Thickness - CoverB;
                        ActiveLoadLimit = LoadLimitB;
                        Eccentricity = shift + 0.5 * Thickness;
                        moment = -moment;
                    }
                    else
                    {
                        CompressionDepth = CoverB;
                        EffectiveDepth = Thickness - CoverA;
                        ActiveLoadLimit = LoadLimitA;
                        Eccentricity = -shift + 0.5 * Thickness;
                    }

                    // Returns demand/capacity, which is at least the pure axial ratio.
                    var ratio = ComputeReinforcementLimit(ref axial, ref moment, ref neutralDepth);
                    if (neutralDepth > CompressionDepth)
                    {
                        DepthExceeded = true;
                    }

                    // Only loads flagged 1 can govern or fail the design, although every load is
                    // solved.
                    if (DesignState.UltimateFlags[load] == 1 && ratio > worst)
                    {
                        CriticalLoad = load;
                        CriticalForce = LowerBounds[load, side];
                        CriticalMoment = MomentBounds[load, face];
                        worst = ratio;
                    }

                    // The tables keep the values from the most recent evaluation, which
                    // RunDesignAnalysis later passes to the inertia calculation.
                    if (DesignState.HasExtendedData != 0)
                    {
                        DepthTable[load, side, face] = EffectiveDepth;
                        MomentTable[load, side, face] = NominalMoment;
                    }
                }
            }
        }

        // Any flagged case above 1 fails the whole trial area.
        if (worst > 1.0)
        {
            StatusCode = 3;
        }
    }

    /// <summary>
    /// Finds the smallest steel area at which every flagged case passes. If minimum steel passes,
    /// the method stops there. Otherwise it tries maximum steel; if that also fails, StatusCode
    /// stays 3 with the maximum area. Otherwise it bisects the ratio between the two limits until
    /// the interval is below 5e-5, keeping `high` as the passing end. RunLoadCombinations only sets
    /// 0 or 3, so a nonzero StatusCode here means 3.
    /// </summary>
    public static void RefineUltimateLoad()
    {
        short bestLoad = default;
        double bestMoment = default;
        double bestForce = default;
        TrialMoment = MinSteelArea;
        TrialRatio = MinRatio;
        DepthExceeded = false;
        RunLoadCombinations();
        if (StatusCode != 0)
        {
            TrialMoment = MaxSteelArea;
            TrialRatio = MaxRatio;
            DepthExceeded = false;
            RunLoadCombinations();
            if (StatusCode != 3)
            {
                // The search runs on the ratio (area / t), so the 5e-5 tolerance is a ratio
                // tolerance.
                var low = MinSteelArea / Thickness;
                var high = MaxSteelArea / Thickness;
                do
                {
                    var middle = 0.5 * (low + high);
                    TrialMoment = middle * Thickness;
                    DepthExceeded = false;
                    RunLoadCombinations();
                    if (StatusCode != 0)
                    {
                        low = middle;
                    }
                    else
                    {
                        high = middle;
                        // Critical values are recorded only from passing trials, because the final
                        // design is `high`.
                        bestLoad = CriticalLoad;
                        bestMoment = CriticalMoment;
                        bestForce = CriticalForce;
                    }
                }
                while (!(high - low < 5E-05));

                // The final area is `high`, so the status is cleared and the critical data from
                // the last passing trial is restored.
                StatusCode = 0;
                CriticalLoad = bestLoad;
                CriticalMoment = bestMoment;
                CriticalForce = bestForce;
                TrialMoment = high * Thickness;
                TrialRatio = high;
            }
        }
    }

    /// <summary>
    /// Offset from mid-depth to the plastic centroid, which moments are transferred to. In tension
    /// only steel acts, so the shift is the steel centroid. In compression the concrete (at
    /// mid-depth) and steel are weighted by t·fc and As·(fy'-fc). Example with two layers, covers 1
    /// and 2, As 0.2, fy'-fc 57, t 8 and fc 3: numerator -5.7, denominator 35.4, shift about
    /// -0.161.
    /// </summary>
    public static double ComputeNeutralAxisShift(ref double axial)
    {
        var result = 0.0;
        if (LayerCount == 2)
        {
            if (axial > 0.0)
            {
                result = 0.5 * (CoverA - CoverB);
            }
            else
            {
                var numerator = 0.5 * TrialMoment * (CompressionYield - ConcreteStress) * (CoverA - CoverB);
                var denominator = TrialMoment * (CompressionYield - ConcreteStress) + Thickness * ConcreteStress;
                result = numerator / denominator;
            }
        }
        else
        {
            // With one layer CoverB is Thickness - CoverA, so this equals CoverA - t/2.
            var offset = 0.5 * Thickness - CoverB;
            if (axial > 0.0)
            {
                result = offset;
            }
            else
            {
                var numerator = TrialMoment * offset * (CompressionYield - ConcreteStress);
                var denominator = TrialMoment * (CompressionYield - ConcreteStress) + Thickness * ConcreteStress;
                result = numerator / denominator;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when the force is within 1e-4 of the target, leaving the bracket as it was.
    /// Otherwise the trial replaces the high or low end of the force/depth bracket, depending on
    /// which side of the target it lies.
    /// </summary>
    public static bool CheckConvergence(ref double target, ref double value, ref double depth, ref double lowForce, ref double highForce, ref double lowDepth, ref double highDepth)
    {
        var result = true;
        if (!(Math.Abs(target - value) <= 0.0001))
        {
            result = false;
            if (value > target)
            {
                highForce = value;
                highDepth = depth;
            }
            else
            {
                lowForce = value;
                lowDepth = depth;
            }
        }

        return result;
    }

    /// <summary>
    /// Solves for the neutral-axis depth at which the factored axial resistance equals the demand,
    /// and returns demand/capacity. It brackets between full compression and zero depth (pure
    /// tension), tries two closed-form guesses, then iterates. It outputs the depth through `depth`
    /// and stores the unfactored moment in NominalMoment.
    /// </summary>
    public static double ComputeReinforcementLimit(ref double axial, ref double moment, ref double depth)
    {
        double nominal = default;
        double limit;
        // Keeps UltimateStrain - CompressionYieldStrain positive so the balanced-depth limit below stays
        // finite and positive. This permanently lowers the shared field for later calls.
        if (CompressionYieldStrain > DesignState.UltimateStrain - 0.0001)
        {
            CompressionYieldStrain = DesignState.UltimateStrain - 0.0001;
        }

        // Lower end of the bracket: factored squash load, which is negative because compression is
        // negative.
        var lowForce = -DesignState.RatioF * ((CompressionYield - ConcreteStress) * TrialMoment + ConcreteStress * Thickness);
        var compressionCapacity = lowForce;
        // Starting depth is the larger of the one where the block covers the full section and the
        // one where the far layer just reaches compression yield.
        var lowDepth = Thickness / StressBlockFactor;
        limit = DesignState.UltimateStrain * EffectiveDepth / (DesignState.UltimateStrain - CompressionYieldStrain);
        if (lowDepth < limit)
        {
            lowDepth = limit;
        }

        // Upper end of the bracket: all steel yielding in tension at zero depth.
        var highForce = DesignState.PhiTensionControlled * (TensionYield * TrialMoment);
        var tensionCapacity = highForce;
        var highDepth = 0.0;
        // Tension demand is capped at 95% of capacity so a root always exists; `capped` reduces
        // the moment capacity afterwards.
        var force = 0.95 * highForce;
        var capped = false;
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

        // First guess is the balanced depth where the far layer reaches tension yield strain,
        // taken with factor RatioF, which matches InterpolateStiffness at yield.
        var trialDepth = DesignState.UltimateStrain * EffectiveDepth / (DesignState.UltimateStrain + TensionYieldStrain);
        ComputeLayerResponse(ref trialDepth, ref force, ref nominal);
        double factor = DesignState.RatioF;
        force *= factor;
        bool converged;
        if (!(converged = CheckConvergence(ref target, ref force, ref trialDepth, ref lowForce, ref highForce, ref lowDepth, ref highDepth)))
        {
            // Second guess: the depth where the steel strain reaches SteelStrain, taken with factor PhiTensionControlled.
            trialDepth = DesignState.UltimateStrain * EffectiveDepth / (DesignState.UltimateStrain + DesignState.SteelStrain);
            ComputeLayerResponse(ref trialDepth, ref force, ref nominal);
            factor = DesignState.PhiTensionControlled;
            force *= factor;
            converged = CheckConvergence(ref target, ref force, ref trialDepth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
        }

        if (!converged)
        {
            short iteration = 0;
            do
            {
                // Odd iterations bisect and even iterations use false position, which keeps steady
                // progress while speeding convergence. Beyond 32767 iterations the checked cast
                // throws OverflowException.
                iteration = checked((short)(iteration + 1));
                if (iteration % 2 == 0)
                {
                    trialDepth = (highForce - target) * lowDepth + (target - lowForce) * highDepth;
                    trialDepth /= highForce - lowForce;
                }
                else
                {
                    trialDepth = 0.5 * (highDepth + lowDepth);
                }

                var strain = ComputeLayerResponse(ref trialDepth, ref force, ref nominal);
                // The strength factor follows the tension strain of this trial, so the factored
                // force is not monotone in the raw force alone.
                factor = DesignHelpers.InterpolateStiffness(ref strain);
                force *= factor;
            }
            while (!CheckConvergence(ref target, ref force, ref trialDepth, ref lowForce, ref highForce, ref lowDepth, ref highDepth));
        }

        NominalMoment = nominal;
        depth = trialDepth;
        nominal = factor * nominal;
        if (capped)
        {
            // Example: tension capacity 100 gives target 95. An axial force of 95 leaves the
            // factor at 1, while 100 gives 20 - 20 = 0, which the floor below turns into 1e-4.
            nominal *= 20.0 - 19.0 * axial / target;
        }

        // The floor keeps the division below finite and positive.
        if (nominal < 0.0001)
        {
            nominal = 0.0001;
        }

        var ratio = moment / nominal;
        // Axial-only ratio against the capacity of matching sign; both are negative in
        // compression, so the ratio stays positive.
        limit = ((!(axial <= 0.0)) ? (axial / tensionCapacity) : (axial / compressionCapacity));
        if (ratio < limit)
        {
            ratio = limit;
        }

        return ratio;
    }

    /// <summary>
    /// Minimum steel ratio for the first pass: the input percentage, raised to a code minimum
    /// unless BelowMinimumAllowed is set. ServiceFlags chooses between MinHorizontalRatio and MinWeight.
    /// </summary>
    public static double GetLayer1Ratio(short combination)
    {
        // Converts a percentage to a fraction. A nonzero BelowMinimumAllowed skips the code floor
        // entirely.
        var ratio = DesignState.MinHorizontalPercents[combination] / 100.0;
        if (DesignState.BelowMinimumAllowed[combination] == 0)
        {
            if (DesignState.ServiceFlags[combination] == 0)
            {
                if (ratio < DesignState.MinHorizontalRatio)
                {
                    ratio = DesignState.MinHorizontalRatio;
                }
            }
            else if (ratio < DesignState.MinWeight)
            {
                ratio = DesignState.MinWeight;
            }
        }

        return ratio;
    }

    /// <summary>
    /// Second-pass counterpart of GetLayer1Ratio: ServiceLimitsE is the input and MinVerticalRatio
    /// the floor, with MinWeight used when ServiceFlags is set.
    /// </summary>
    public static double GetLayer2Ratio(short combination)
    {
        var ratio = DesignState.ServiceLimitsE[combination] / 100.0;
        if (DesignState.BelowMinimumAllowed[combination] == 0)
        {
            if (DesignState.ServiceFlags[combination] == 0)
            {
                if (ratio < DesignState.MinVerticalRatio)
                {
                    ratio = DesignState.MinVerticalRatio;
                }
            }
            else if (ratio < DesignState.MinWeight)
            {
                ratio = DesignState.MinWeight;
            }
        }

        return ratio;
    }

    /// <summary>
    /// Resets the trial state and raises MinRatio so that minimum steel can already carry the
    /// largest factored tension and compression of the flagged loads. It sets StatusCode 3 and
    /// returns early when either need exceeds MaxRatio, leaving the load limits uncomputed. It does
    /// not clear StatusCode itself.
    /// </summary>
    public static void SetupSectionBounds()
    {
        MinSteelArea = MinRatio * Thickness;
        MaxSteelArea = MaxRatio * Thickness;
        double maxForce = 0.0;
        double minForce = 0.0;
        TrialMoment = 0.0;
        TrialRatio = 0.0;
        CriticalLoad = 0;
        CriticalMoment = 0.0;
        CriticalForce = 0.0;
        var loadCount = DesignState.CombinationCount;
        short maxLoad = default;
        short minLoad = default;
        for (short load = 1; load <= loadCount; load++)
        {
            if (DesignState.UltimateFlags[load] != 1)
            {
                continue;
            }

            // Both extremes start at 0, so loads that never go into tension, or never into
            // compression, leave maxLoad or minLoad at 0.
            if (maxForce < LowerBounds[load, 1])
            {
                maxForce = LowerBounds[load, 1];
                maxLoad = load;
            }

            if (minForce > LowerBounds[load, 2])
            {
                minForce = LowerBounds[load, 2];
                minLoad = load;
            }
        }

        // Forces are enlarged by 0.01% so the required ratio is not exactly at capacity.
        minForce *= 1.0001;
        maxForce *= 1.0001;
        // Required steel ratio from factored squash capacity: solves -F = φ·AxialCapacityFactor·(fc·t + ρt(fy' -
        // fc)) for ρ.
        var ratio = -minForce / (DesignState.RatioF * DesignState.AxialCapacityFactor * Thickness) - ConcreteStress;
        ratio /= CompressionYield - ConcreteStress;
        if (ratio > MaxRatio)
        {
            StatusCode = 3;
            CriticalLoad = minLoad;
            CriticalForce = minForce;
            return;
        }

        // MinRatio is only ever raised here, never lowered.
        var area = ratio * Thickness;
        if (area > MinSteelArea)
        {
            MinRatio = ratio;
            MinSteelArea = area;
        }

        // Tension need solves 1.01·F = φt·ρ·t·fy for ρ.
        ratio = 1.01 * maxForce / (DesignState.PhiTensionControlled * Thickness * TensionYield);
        if (ratio > MaxRatio)
        {
            StatusCode = 3;
            CriticalLoad = maxLoad;
            CriticalForce = maxForce;
            return;
        }

        area = ratio * Thickness;
        if (area > MinSteelArea)
        {
            MinRatio = ratio;
            MinSteelArea = area;
        }

        // ComputeLoadLimit also sets EffectiveDepth, which RunLoadCombinations reassigns before
        // use.
        LoadLimitA = DesignHelpers.ComputeLoadLimit(ref CoverA);
        LoadLimitB = DesignHelpers.ComputeLoadLimit(ref CoverB);
    }

    /// <summary>
    /// Designs every combination in turn. The first pass uses covers BarCovers[,1] and BarCovers[,3] and the
    /// first-pass limits. The second pass uses covers BarCovers[,2] and BarCovers[,4], service limits and a
    /// deflection floor. Then a third table row is filled from the calculator. The governing value
    /// for each pass is whichever of the computed or tabulated steel is larger.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoOptimization)]
    public static void RunDesignAnalysis()
    {
        // These outputs of the calculator calls survive between passes: span, height and limit
        // from the first shear query feed the second-pass deflection factor.
        var resultIndex = default(int);
        var resultValid = default(bool);
        var ratio = default(float);
        var limitRatio = default(float);
        var capacity = default(float);
        var firstValue = default(float);
        var secondValue = default(float);
        var span = default(float);
        var height = default(float);
        float forceA = default(float);
        float forceB = default(float);
        float forceC = default(float);
        float momentA = default(float);
        float momentB = default(float);
        float momentC = default(float);
        double concreteModulus = default(double);
        double concreteDensity = default(double);
        // Arrays are sized count + 1 for 1-based indexing. The 4-wide tables use slots 1..3 and
        // the 3-wide tables use slots 1..2.
        DesignState.ResultsA = new double[DesignState.CombinationIndex + 1];
        DesignState.HorizontalFlexureRatios = new float[DesignState.CombinationIndex + 1];
        DesignState.ResultsIndexA = new short[DesignState.CombinationIndex + 1];
        DesignState.HorizontalMoments = new double[DesignState.CombinationIndex + 1];
        DesignState.ResultsD = new double[DesignState.CombinationIndex + 1];
        DesignState.HorizontalFlexureStatus = new short[DesignState.CombinationIndex + 1];
        DesignState.VerticalFlexureAreas = new double[DesignState.CombinationIndex + 1];
        DesignState.VerticalFlexureRatios = new float[DesignState.CombinationIndex + 1];
        DesignState.VerticalFlexureCombinations = new short[DesignState.CombinationIndex + 1];
        DesignState.VerticalMoments = new double[DesignState.CombinationIndex + 1];
        DesignState.ResultsH = new double[DesignState.CombinationIndex + 1];
        DesignState.VerticalFlexureStatus = new short[DesignState.CombinationIndex + 1];
        LowerBounds = new double[DesignState.CombinationCount + 1, 3];
        MomentBounds = new double[DesignState.CombinationCount + 1, 3];
        DesignState.MatrixA = new double[DesignState.CombinationIndex + 1, 4];
        DesignState.ShearSteelRatios = new double[DesignState.CombinationIndex + 1, 4];
        DesignState.IndexMatrixA = new short[DesignState.CombinationIndex + 1, 4];
        DesignState.MatrixC = new double[DesignState.CombinationIndex + 1, 4];
        DesignState.ShearCapacities = new double[DesignState.CombinationIndex + 1, 4];
        DesignState.ShearSteelStatus = new short[DesignState.CombinationIndex + 1, 4];
        DesignState.MatrixE = new double[DesignState.CombinationIndex + 1, 3];
        DesignState.MatrixF = new double[DesignState.CombinationIndex + 1, 3];
        DesignState.IndexMatrixC = new short[DesignState.CombinationIndex + 1, 3];
        DesignState.PlateStatus = new short[DesignState.CombinationIndex + 1, 3];
        if (DesignState.HasExtendedData != 0)
        {
            DepthTable = new double[DesignState.CombinationCount + 1, 3, 3];
            MomentTable = new double[DesignState.CombinationCount + 1, 3, 3];
            DesignState.FloatMatrixC = new float[DesignState.CombinationIndex + 1, DesignState.CombinationCount + 1];
            DesignState.FloatMatrixD = new float[DesignState.CombinationIndex + 1, DesignState.CombinationCount + 1];
        }

        // The first flagged load is the default critical load for every result, and 0 if none
        // exists.
        short firstUltimate = 0;
        short loadCount = DesignState.CombinationCount;
        for (short load = 1; load <= loadCount; load++)
        {
            if (DesignState.UltimateFlags[load] != 1)
            {
                continue;
            }

            firstUltimate = load;
            break;
        }

        // ProgressStep is reset to this value for each combination and advanced twice within it.
        var counter = DesignState.ProgressStep;
        var combinationCount = DesignState.CombinationIndex;
        for (short combination = 1; combination <= combinationCount; combination++)
        {
            DesignState.ResultsA[combination] = 0.0;
            DesignState.HorizontalFlexureRatios[combination] = 0f;
            DesignState.ResultsIndexA[combination] = firstUltimate;
            DesignState.HorizontalMoments[combination] = 0.0;
            DesignState.ResultsD[combination] = 0.0;
            DesignState.HorizontalFlexureStatus[combination] = 0;
            DesignState.VerticalFlexureAreas[combination] = 0.0;
            DesignState.VerticalFlexureRatios[combination] = 0f;
            DesignState.VerticalFlexureCombinations[combination] = firstUltimate;
            DesignState.VerticalMoments[combination] = 0.0;
            DesignState.ResultsH[combination] = 0.0;
            DesignState.VerticalFlexureStatus[combination] = 0;
            byte slot = 1;
            do
            {
                DesignState.MatrixA[combination, slot] = 0.0;
                DesignState.ShearSteelRatios[combination, slot] = 0.0;
                DesignState.IndexMatrixA[combination, slot] = firstUltimate;
                DesignState.MatrixC[combination, slot] = 0.0;
                DesignState.ShearCapacities[combination, slot] = 0.0;
                DesignState.ShearSteelStatus[combination, slot] = 0;
                slot++;
            }
            while (slot <= 3);
            slot = 1;
            do
            {
                DesignState.MatrixE[combination, slot] = 0.0;
                DesignState.MatrixF[combination, slot] = 0.0;
                DesignState.IndexMatrixC[combination, slot] = firstUltimate;
                DesignState.PlateStatus[combination, slot] = 0;
                slot++;
            }
            while (slot <= 2);
            if (DesignState.HasExtendedData != 0)
            {
                for (short load = 1; load <= DesignState.CombinationCount; load++)
                {
                    // Both matrices start at 1; FloatMatrixD is later combined with each computed
                    // inertia ratio.
                    DesignState.FloatMatrixC[combination, load] = 1f;
                    DesignState.FloatMatrixD[combination, load] = 1f;
                }
            }
        }

        // Err().Raise throws, so with no flagged load nothing below runs. ErrorMessage carries the
        // text.
        if (firstUltimate == 0)
        {
            DesignState.ErrorMessage = "There is no ultimate-load combination defined";
            Information.Err().Clear();
            Information.Err().Raise(6);
        }

        combinationCount = DesignState.CombinationIndex;
        for (short combination = 1; combination <= combinationCount; combination++)
        {
            // The progress text is "i/N"; DoEvents keeps the window responsive and the wait lets
            // the user pause the run.
            DesignState.ProgressStep = counter;
            var text = combination + "/" + DesignState.CombinationIndex;
            DesignState.ShowCounter(ref text);
            Application.DoEvents();
            DesignState.WaitWhileSuspended();
            // Material values for this combination are converted to the engine's internal units.
            // Yield strengths are capped before StrengthReduction is applied.
            Thickness = DesignState.ServiceOffsets[combination] * DesignState.LengthScale;
            TensionYield = DesignState.YieldStrengths[combination] * DesignState.OffsetH;
            if (TensionYield > DesignState.MaxTensionYield)
            {
                TensionYield = DesignState.MaxTensionYield;
            }

            TensionYield *= DesignState.StrengthReduction;
            CompressionYield = DesignState.YieldStrengths[combination] * DesignState.OffsetH;
            if (CompressionYield > DesignState.MaxCompressionYield)
            {
                CompressionYield = DesignState.MaxCompressionYield;
            }

            CompressionYield *= DesignState.StrengthReduction;
            SteelModulus = DesignState.StrengthReduction * DesignState.ServiceLimitsB[combination] * DesignState.OffsetH;
            // Both StrengthReduction factors cancel here, so the strains equal capped yield over
            // the unreduced modulus.
            TensionYieldStrain = TensionYield / SteelModulus;
            CompressionYieldStrain = CompressionYield / SteelModulus;
            // TotalWeight holds this combination's concrete strength and is read later by
            // ComputeLoadLimit and the inertia calculation.
            DesignState.TotalWeight = DesignState.CompressiveStrengths[combination] * DesignState.OffsetH;
            var fixedFactor = DesignParameters.GetFixedFactor((float)DesignState.TotalWeight);
            StressBlockFactor = DesignParameters.ComputeClampedFactor((float)DesignState.TotalWeight);
            ConcreteStress = fixedFactor * DesignParameters.GetBaseFactor(DesignState.ServiceFlags[combination]) * DesignState.TotalWeight;
            UnitFactor = 1.0;
            LayerCount = DesignState.CurtainCounts[combination];
            // First in-plane shear query, for slot 1. A return of 1 raises an error.
            if (DesignState.Calculator.GetPlateInPlaneShear(combination, 1, ref resultIndex, ref resultValid, ref ratio, ref limitRatio, ref capacity, ref firstValue, ref secondValue, ref span, ref height) == 1)
            {
                DesignState.ErrorMessage = "";
                Information.Err().Clear();
                Information.Err().Raise(6);
            }

            // Converts the shear steel capacity to internal area units at the reduced yield. The
            // reported ratio is the Maximum of both ratios.
            double limit = capacity * (DesignState.OffsetH / TensionYield) / DesignState.OffsetI;
            limitRatio = (float)(limitRatio * (DesignState.OffsetH / TensionYield));
            ratio = (float)LoadTableBuilder.Maximum(ratio, limitRatio);
            // Span and height are kept for the second pass's deflection factor before the
            // third-slot query overwrites them.
            span = span * DesignState.LengthScale * DesignState.OffsetM;
            height = height * DesignState.LengthScale * DesignState.OffsetM;
            DesignState.ProgressStep = checked((short)(DesignState.ProgressStep + 1));
            StatusCode = 0;
            // First-pass covers come from BarCovers columns 1 and 3, floored at 0.01.
            CoverA = DesignState.BarCovers[combination, 1] * DesignState.LengthScale;
            if (CoverA < 0.01)
            {
                CoverA = 0.01;
            }

            if (LayerCount == 2)
            {
                CoverB = DesignState.BarCovers[combination, 3] * DesignState.LengthScale;
                if (CoverB < 0.01)
                {
                    CoverB = 0.01;
                }

                // Two layers whose covers meet or overlap give status 5.
                if (CoverA + CoverB > Thickness - 0.0001)
                {
                    StatusCode = 5;
                }
            }
            else
            {
                // One layer: CoverB locates the same bar from the other face. Status 2 is set when
                // GridFlags is 0 and the wall is thicker than DefaultStep.
                CoverB = Thickness - CoverA;
                if (DesignState.GridFlags[combination] == 0 && Thickness > DesignState.DefaultStep + 0.0001)
                {
                    StatusCode = 2;
                }
            }

            // Either cover reaching the thickness gives status 4, overriding 2 or 5.
            if (CoverA >= Thickness - 0.0001 | CoverB >= Thickness - 0.0001)
            {
                StatusCode = 4;
            }

            MinRatio = GetLayer1Ratio(combination);
            MaxRatio = DesignState.MaxHorizontalPercents[combination] / 100.0;
            // Inconsistent ratio limits give status 6, overriding earlier codes.
            if (MinRatio > MaxRatio)
            {
                StatusCode = 6;
            }

            if (StatusCode == 0)
            {
                loadCount = DesignState.CombinationCount;
                for (short load = 1; load <= loadCount; load++)
                {
                    if (DesignState.Calculator.GetPlateForces(combination, load, ref forceA, ref forceB, ref forceC, ref momentA, ref momentB, ref momentC) == 1)
                    {
                        DesignState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }

                    // First pass: forceA/momentA are the value and forceB/momentB the companion.
                    // The second pass swaps these roles.
                    double value = forceA * DesignState.OffsetD;
                    double divisor = forceB * DesignState.OffsetD;
                    double offset = forceC * DesignState.OffsetD;
                    ComputeBoundaryForces(ref value, ref divisor, ref offset, ref LowerBounds[load, 1], ref LowerBounds[load, 2]);
                    value = momentA * DesignState.OffsetE;
                    divisor = momentB * DesignState.OffsetE;
                    offset = momentC * DesignState.OffsetE;
                    ComputeBoundaryForces(ref value, ref divisor, ref offset, ref MomentBounds[load, 1], ref MomentBounds[load, 2]);
                }

                // If this sets status 3, RefineUltimateLoad is skipped and the stored area is the
                // zero TrialMoment with the critical load chosen here.
                SetupSectionBounds();
                // When BelowMinimumAllowed is set, the tabulated minimum ratio is dropped for this pass.
                if (DesignState.BelowMinimumAllowed[combination] == 1)
                {
                    ratio = 0f;
                }

                // Tabulated slot 1: the Maximum of the shear capacity area and ratio × t, in
                // output units.
                DesignState.MatrixA[combination, 1] = LoadTableBuilder.Maximum(limit, ratio * Thickness) * DesignState.OffsetI;
                DesignState.ShearSteelRatios[combination, 1] = LoadTableBuilder.Maximum(ratio, limit / Thickness) * 100.0;
                DesignState.MatrixC[combination, 1] = firstValue;
                DesignState.ShearCapacities[combination, 1] = secondValue;
                DesignState.IndexMatrixA[combination, 1] = checked((short)resultIndex);
                if (resultValid)
                {
                    DesignState.ShearSteelStatus[combination, 1] = 0;
                }
                else
                {
                    DesignState.ShearSteelStatus[combination, 1] = 3;
                }

                if (StatusCode == 0)
                {
                    RefineUltimateLoad();
                }

                if (DesignState.HasExtendedData != 0)
                {
                    concreteModulus = DesignState.ConcreteModuli[combination] * DesignState.OffsetH;
                    concreteDensity = DesignState.UnitWeights[combination] * DesignState.UnitWeightScale;
                    loadCount = DesignState.CombinationCount;
                    for (short load = 1; load <= loadCount; load++)
                    {
                        for (short side = 1; side <= 2; side++)
                        {
                            for (short face = 1; face <= 2; face++)
                            {
                                // The load's UltimateFlags value selects the interpolation inside
                                // CalcEffectiveInertiaRatio. Steel per layer is TrialMoment /
                                // LayerCount.
                                var inertiaRatio = WallCapacityCalc.CalcEffectiveInertiaRatio(DesignState.TotalWeight, concreteModulus, concreteDensity, TensionYield, SteelModulus, StressBlockFactor, Thickness, TrialMoment / LayerCount, DepthTable[load, side, face], MomentTable[load, side, face], LowerBounds[load, side], MomentBounds[load, face], DesignState.UltimateFlags[load]);
                                // Both passes write this same entry, so it reflects the cases of
                                // both passes.
                                DesignState.FloatMatrixD[combination, load] = (float)LoadTableBuilder.MinimumClamped(DesignState.FloatMatrixD[combination, load], inertiaRatio);
                            }
                        }
                    }
                }

                // Results are converted back to output units with the same factors used on input.
                DesignState.ResultsA[combination] = TrialMoment * DesignState.OffsetI;
                DesignState.HorizontalFlexureRatios[combination] = (float)(TrialRatio * 100.0);
                DesignState.ResultsIndexA[combination] = CriticalLoad;
                DesignState.HorizontalMoments[combination] = CriticalMoment / DesignState.OffsetE;
                DesignState.ResultsD[combination] = CriticalForce / DesignState.OffsetD;
                DesignState.HorizontalFlexureStatus[combination] = StatusCode;
            }
            else
            {
                DesignState.HorizontalFlexureStatus[combination] = StatusCode;
            }

            // The governing slot-1 value is whichever of flexure steel or tabulated steel is
            // larger, along with its ratio, load and status.
            if (DesignState.ResultsA[combination] < DesignState.MatrixA[combination, 1])
            {
                DesignState.MatrixE[combination, 1] = DesignState.MatrixA[combination, 1];
                DesignState.MatrixF[combination, 1] = DesignState.ShearSteelRatios[combination, 1];
                DesignState.IndexMatrixC[combination, 1] = DesignState.IndexMatrixA[combination, 1];
                DesignState.PlateStatus[combination, 1] = DesignState.ShearSteelStatus[combination, 1];
            }
            else
            {
                DesignState.MatrixE[combination, 1] = DesignState.ResultsA[combination];
                DesignState.MatrixF[combination, 1] = DesignState.HorizontalFlexureRatios[combination];
                DesignState.IndexMatrixC[combination, 1] = DesignState.ResultsIndexA[combination];
                DesignState.PlateStatus[combination, 1] = DesignState.HorizontalFlexureStatus[combination];
            }

            // A failure in either source marks the slot as failed, even when the other value
            // governs.
            if (DesignState.ShearSteelStatus[combination, 1] == 3 | DesignState.HorizontalFlexureStatus[combination] == 3)
            {
                DesignState.PlateStatus[combination, 1] = 3;
            }

            DesignState.ProgressStep = checked((short)(DesignState.ProgressStep + 1));
            StatusCode = 0;
            // Second-pass covers come from BarCovers columns 2 and 4, with the same checks as the
            // first pass.
            CoverA = DesignState.BarCovers[combination, 2] * DesignState.LengthScale;
            if (CoverA < 0.01)
            {
                CoverA = 0.01;
            }

            if (LayerCount == 2)
            {
                CoverB = DesignState.BarCovers[combination, 4] * DesignState.LengthScale;
                if (CoverB < 0.01)
                {
                    CoverB = 0.01;
                }

                if (CoverA + CoverB > Thickness - 0.0001)
                {
                    StatusCode = 5;
                }
            }
            else
            {
                CoverB = Thickness - CoverA;
                if (DesignState.GridFlags[combination] == 0 && Thickness > DesignState.DefaultStep + 0.0001)
                {
                    StatusCode = 2;
                }
            }

            if (CoverA >= Thickness - 0.0001 | CoverB >= Thickness - 0.0001)
            {
                StatusCode = 4;
            }

            MinRatio = GetLayer2Ratio(combination);
            // ComputeDeflectionFactor returns 0 unless span/height < 2.5. Example: span/height 2.0
            // and limit/t 0.004 give 0.5 × 0.5 × 0.004 = 0.001, and limit becomes 0.001 × t.
            ratio = (float)DesignHelpers.ComputeDeflectionFactor(combination, span, height, limit);
            limit = ratio * Thickness;
            DesignState.MatrixA[combination, 2] = limit * DesignState.OffsetI;
            DesignState.ShearSteelRatios[combination, 2] = (double)ratio * 100.0;
            DesignState.MatrixC[combination, 2] = 0.0;
            DesignState.ShearCapacities[combination, 2] = 0.0;
            // Slot 2 reuses the index from the first shear query; it has no shear values of its
            // own.
            DesignState.IndexMatrixA[combination, 2] = checked((short)resultIndex);
            DesignState.ShearSteelStatus[combination, 2] = 0;
            MaxRatio = DesignState.ServiceLimitsF[combination] / 100.0;
            if (MinRatio > MaxRatio)
            {
                StatusCode = 6;
            }

            if (StatusCode == 0)
            {
                loadCount = DesignState.CombinationCount;
                for (short load = 1; load <= loadCount; load++)
                {
                    if (DesignState.Calculator.GetPlateForces(combination, load, ref forceA, ref forceB, ref forceC, ref momentA, ref momentB, ref momentC) == 1)
                    {
                        DesignState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }

                    // The companion and value roles are swapped relative to the first pass.
                    double divisor = forceA * DesignState.OffsetD;
                    double value = forceB * DesignState.OffsetD;
                    double offset = forceC * DesignState.OffsetD;
                    ComputeBoundaryForces(ref value, ref divisor, ref offset, ref LowerBounds[load, 1], ref LowerBounds[load, 2]);
                    divisor = momentA * DesignState.OffsetE;
                    value = momentB * DesignState.OffsetE;
                    offset = momentC * DesignState.OffsetE;
                    ComputeBoundaryForces(ref value, ref divisor, ref offset, ref MomentBounds[load, 1], ref MomentBounds[load, 2]);
                }

                SetupSectionBounds();
                if (StatusCode == 0)
                {
                    RefineUltimateLoad();
                }

                if (DesignState.HasExtendedData != 0)
                {
                    concreteModulus = DesignState.ConcreteModuli[combination] * DesignState.OffsetH;
                    concreteDensity = DesignState.UnitWeights[combination] * DesignState.UnitWeightScale;
                    loadCount = DesignState.CombinationCount;
                    for (short load = 1; load <= loadCount; load++)
                    {
                        for (short side = 1; side <= 2; side++)
                        {
                            for (short face = 1; face <= 2; face++)
                            {
                                var inertiaRatio = WallCapacityCalc.CalcEffectiveInertiaRatio(DesignState.TotalWeight, concreteModulus, concreteDensity, TensionYield, SteelModulus, StressBlockFactor, Thickness, TrialMoment / LayerCount, DepthTable[load, side, face], MomentTable[load, side, face], LowerBounds[load, side], MomentBounds[load, face], DesignState.UltimateFlags[load]);
                                DesignState.FloatMatrixD[combination, load] = (float)LoadTableBuilder.MinimumClamped(DesignState.FloatMatrixD[combination, load], inertiaRatio);
                            }
                        }
                    }
                }

                DesignState.VerticalFlexureAreas[combination] = TrialMoment * DesignState.OffsetI;
                DesignState.VerticalFlexureRatios[combination] = (float)(TrialRatio * 100.0);
                DesignState.VerticalFlexureCombinations[combination] = CriticalLoad;
                DesignState.VerticalMoments[combination] = CriticalMoment / DesignState.OffsetE;
                DesignState.ResultsH[combination] = CriticalForce / DesignState.OffsetD;
                DesignState.VerticalFlexureStatus[combination] = StatusCode;
            }
            else
            {
                DesignState.VerticalFlexureStatus[combination] = StatusCode;
            }

            // A passing vertical design is flagged 1 when its ratio is at least ScaleZ and the
            // latest evaluation found a neutral depth beyond the near layer.
            if (DesignState.VerticalFlexureStatus[combination] == 0 && TrialRatio >= DesignState.ScaleZ && DepthExceeded)
            {
                DesignState.VerticalFlexureStatus[combination] = 1;
            }

            if (DesignState.VerticalFlexureAreas[combination] < DesignState.MatrixA[combination, 2])
            {
                DesignState.MatrixE[combination, 2] = DesignState.MatrixA[combination, 2];
                DesignState.MatrixF[combination, 2] = DesignState.ShearSteelRatios[combination, 2];
                DesignState.IndexMatrixC[combination, 2] = DesignState.IndexMatrixA[combination, 2];
                DesignState.PlateStatus[combination, 2] = DesignState.ShearSteelStatus[combination, 2];
            }
            else
            {
                DesignState.MatrixE[combination, 2] = DesignState.VerticalFlexureAreas[combination];
                DesignState.MatrixF[combination, 2] = DesignState.VerticalFlexureRatios[combination];
                DesignState.IndexMatrixC[combination, 2] = DesignState.VerticalFlexureCombinations[combination];
                DesignState.PlateStatus[combination, 2] = DesignState.VerticalFlexureStatus[combination];
            }

            if (DesignState.ShearSteelStatus[combination, 2] == 3 | DesignState.VerticalFlexureStatus[combination] == 3)
            {
                DesignState.PlateStatus[combination, 2] = 3;
            }

            // Third-slot shear query for slot 2. Its steel is related to height rather than
            // thickness.
            if (DesignState.Calculator.GetPlateInPlaneShear(combination, 2, ref resultIndex, ref resultValid, ref ratio, ref limitRatio, ref capacity, ref firstValue, ref secondValue, ref span, ref height) == 1)
            {
                DesignState.ErrorMessage = "";
                Information.Err().Clear();
                Information.Err().Raise(6);
            }

            limit = capacity * (DesignState.OffsetH / TensionYield) / DesignState.OffsetI;
            limitRatio = (float)(limitRatio * (DesignState.OffsetH / TensionYield));
            ratio = (float)LoadTableBuilder.Maximum(ratio, limitRatio);
            span = span * DesignState.LengthScale * DesignState.OffsetM;
            height = height * DesignState.LengthScale * DesignState.OffsetM;
            // The limit is floored at ratio × height, and the stored ratio is the Maximum of the
            // ratio and limit / height.
            limit = LoadTableBuilder.Maximum(limit, ratio * height);
            DesignState.MatrixA[combination, 3] = limit * DesignState.OffsetI;
            DesignState.ShearSteelRatios[combination, 3] = LoadTableBuilder.Maximum(ratio, limit / height) * 100.0;
            DesignState.MatrixC[combination, 3] = firstValue;
            DesignState.ShearCapacities[combination, 3] = secondValue;
            DesignState.IndexMatrixA[combination, 3] = checked((short)resultIndex);
            // No flexure result competes for slot 3, so its status comes only from the shear
            // query.
            if (resultValid)
            {
                DesignState.ShearSteelStatus[combination, 3] = 0;
            }
            else
            {
                DesignState.ShearSteelStatus[combination, 3] = 3;
            }
        }
    }
}
