/*
 * Designs plate reinforcement by searching for the least steel area whose factored
 * axial-and-moment capacity covers every level-1 load combination, and records shear stage results
 * beside it. RunDesignAnalysis loads section data and load envelopes into the static fields for
 * one direction at a time. ComputeGoverningPoint then turns axial demand into ratio limits, and
 * RefineNeutralAxis bisects the steel ratio. Each trial calls SolveLayerCombinations, which runs
 * ComputeSectionCapacity and ComputeLayerStress for every envelope corner. All methods share state
 * only through the static fields, so they rely on that order and on the per-direction fields being
 * set first; results go to 1-based SharedState arrays.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;

namespace Analysis.Design;

internal static class UltimateLoadSolver
{
    /// <summary>
    /// Plate thickness times LengthFactor. Areas here are per unit width, so ratio × SectionDepth
    /// gives area.
    /// </summary>
    public static double SectionDepth;

    /// <summary>
    /// Tension yield: plate yield strength capped at MaxTensionYield, then multiplied by
    /// StressScale.
    /// </summary>
    public static double YieldStress;

    /// <summary>
    /// The same plate strength capped at MaxCompressionYield and scaled; used for steel in
    /// compression and for the pure-compression capacity.
    /// </summary>
    public static double AxialLimitY;

    /// <summary>
    /// Concrete block stress: ConcreteStrength times the two ParameterDefaults factors. Concrete
    /// force is this value times the block depth.
    /// </summary>
    public static double TensionStiffness;

    /// <summary>
    /// Steel modulus in the same scaled units, so strain × ReferenceScale gives steel stress.
    /// </summary>
    public static double ReferenceScale;

    /// <summary>
    /// Minimum steel ratio of the current direction. ComputeGoverningPoint may raise it to what the
    /// axial demand alone needs.
    /// </summary>
    public static double ReductionFactorA;

    /// <summary>
    /// Maximum steel ratio of the current direction, taken from the plate's maximum ratio
    /// percentage.
    /// </summary>
    public static double ReductionFactorB;

    /// <summary>
    /// Multiplies the neutral-axis depth to give the stress-block depth.
    /// </summary>
    public static double StressBlockFactor;

    /// <summary>
    /// Number of steel layers, from PlateCurtains. ComputeLayerStress writes 1 over a zero.
    /// </summary>
    public static short LayerCount;

    /// <summary>
    /// Cover of the current direction, floored at 0.01 by RunDesignAnalysis.
    /// </summary>
    public static double CoverA;

    /// <summary>
    /// With two layers this is the second cover. With one layer it is set to SectionDepth − CoverA,
    /// so it locates the same layer from the other face.
    /// </summary>
    public static double CoverB;

    /// <summary>
    /// Indexed [load, side]: side 1 holds the upper axial bound and side 2 the lower one, both from
    /// ComputeBounds. Row 0 is unused.
    /// </summary>
    public static double[,] AxialEnvelope;

    /// <summary>
    /// Moment bounds laid out like AxialEnvelope.
    /// </summary>
    public static double[,] MomentEnvelope;

    /// <summary>
    /// Total steel area per unit width over all layers, for the current trial or the final result;
    /// each layer gets SteelArea / LayerCount.
    /// </summary>
    public static double SteelArea;

    /// <summary>
    /// Steel ratio reported with SteelArea. RefineNeutralAxis sets it only at its end points and
    /// not during bisection.
    /// </summary>
    public static double SteelRatio;

    /// <summary>
    /// Combination with the highest capacity ratio. GoverningAxial and GoverningForce hold that
    /// case's raw envelope axial and moment, not the axis-shifted moment used in the check.
    /// </summary>
    public static short GoverningLoad;

    public static double GoverningForce;

    public static double GoverningAxial;

    /// <summary>
    /// Status code of the current direction. SolveLayerCombinations and ComputeGoverningPoint set 3
    /// when demand exceeds capacity; RunDesignAnalysis sets 2, 4, 5 and 6 from geometry and ratio
    /// checks.
    /// </summary>
    public static short DesignStatus;

    /// <summary>
    /// Set when any solved case puts the neutral axis deeper than the near layer. Only
    /// RefineNeutralAxis clears it, before each solve pass.
    /// </summary>
    public static bool NeutralAxisBeyondSteel;

    /// <summary>
    /// Unfactored moment from the last ComputeSectionCapacity call.
    /// </summary>
    public static double NominalMoment;

    /// <summary>
    /// Indexed [load, axialSide, momentSide]: the far-layer depth of each case. It is filled only
    /// when CrackingRatiosEnabled and is read for WallCapacity.
    /// </summary>
    public static double[,,] DepthTable;

    /// <summary>
    /// Unfactored nominal moment of each case, laid out like DepthTable.
    /// </summary>
    public static double[,,] MomentTable;

    /// <summary>
    /// Minimum and maximum ratios times SectionDepth; these bound the bisection in
    /// RefineNeutralAxis.
    /// </summary>
    public static double MinSteelArea;

    public static double MaxSteelArea;

    /// <summary>
    /// ComputeSpacingLimit results for CoverA and CoverB. SolveLayerCombinations copies one of them
    /// into ActiveSpacing according to the moment sign.
    /// </summary>
    public static double SpacingA;

    public static double SpacingB;

    public static double ActiveSpacing;

    /// <summary>
    /// Layer depths measured from the compression face of the current case. Only the near layer is
    /// used when LayerCount is 1.
    /// </summary>
    public static double NearLayerDepth;

    public static double FarLayerDepth;

    /// <summary>
    /// Depth of the axis that moments are taken about: mid-depth shifted by
    /// ComputeLayerDepthFactor.
    /// </summary>
    public static double PlasticCentroid;

    /// <summary>
    /// Compression and tension yield strains, each a capped yield stress over ReferenceScale. Layer
    /// strains are clamped to the range from −LowerRatioBound to UpperRatioBound.
    /// </summary>
    public static double LowerRatioBound;

    public static double UpperRatioBound;

    public static double LoadScale;

    /// <summary>
    /// Widens mean by |amplitude| in both directions, then narrows a side to amplitude²/|other|
    /// when other lies beyond it. Upper narrows when other &lt; −|amplitude|; lower narrows when
    /// other &gt; |amplitude|. The division runs only when |other| &gt; |amplitude|, so other is
    /// never zero there and the narrowed offset is smaller than |amplitude|. Example: mean 10,
    /// other −20 and amplitude 5 give upper 10 + 25/20 = 11.25 and lower 10 − 5 = 5.
    /// </summary>
    public static void ComputeBounds(ref double mean, ref double other, ref double amplitude, ref double upper, ref double lower)
    {
        upper = mean + Math.Abs(amplitude);
        double sum = other + Math.Abs(amplitude);
        if (sum < 0.0)
        {
            upper = mean + Math.Abs(amplitude * amplitude / other);
        }
        lower = mean - Math.Abs(amplitude);
        sum = other - Math.Abs(amplitude);
        if (sum > 0.0)
        {
            lower = mean - Math.Abs(amplitude * amplitude / other);
        }
    }

    /// <summary>
    /// For a given neutral-axis depth, writes the section's axial force (tension positive) and its
    /// moment about PlasticCentroid through the ref arguments. It returns the larger unclamped
    /// layer strain, which ComputeSectionCapacity turns into a reduction factor. Strains follow a
    /// linear profile with UltimateStrain at the compression face, so the depth must be nonzero.
    /// </summary>
    public static double ComputeLayerStress(ref double neutralAxis, ref double force, ref double moment)
    {
        double blockDepth = StressBlockFactor * neutralAxis;
        // The block cannot extend past the full thickness. Once it is capped, concreteForce stops
        // growing with depth.
        if (blockDepth > SectionDepth)
        {
            blockDepth = SectionDepth;
        }
        double concreteForce = blockDepth * TensionStiffness;
        double concreteArm = PlasticCentroid - 0.5 * blockDepth;
        // Writing 1 back into the shared field makes this call and later ones treat a zero count
        // as one layer.
        if (LayerCount == 0)
        {
            LayerCount = 1;
        }
        double layerArea = SteelArea / (double)LayerCount;
        // Positive strain is tension. Example: UltimateStrain 0.003, layer depth 8 and neutral
        // axis 4 give 0.003 × (8 − 4) / 4 = 0.003.
        double strainA = SharedState.UltimateStrain * (NearLayerDepth - neutralAxis) / neutralAxis;
        double limited = strainA;
        // Clamping at the two yield strains caps the layer stress at the tension and compression
        // yield stresses, because stress = strain × ReferenceScale.
        if (limited < 0.0 - LowerRatioBound)
        {
            limited = 0.0 - LowerRatioBound;
        }
        else if (limited > UpperRatioBound)
        {
            limited = UpperRatioBound;
        }
        double forceA = limited * layerArea * ReferenceScale;
        double armA = PlasticCentroid - NearLayerDepth;
        // A layer inside the stress block sits in concrete already counted in concreteForce, so
        // the block stress over the layer area is added back.
        if (NearLayerDepth < blockDepth)
        {
            forceA += layerArea * TensionStiffness;
        }
        double maxStrain = strainA;
        double strainB;
        double forceB;
        double armB;
        if (LayerCount == 2)
        {
            strainB = SharedState.UltimateStrain * (FarLayerDepth - neutralAxis) / neutralAxis;
            limited = strainB;
            if (limited < 0.0 - LowerRatioBound)
            {
                limited = 0.0 - LowerRatioBound;
            }
            else if (limited > UpperRatioBound)
            {
                limited = UpperRatioBound;
            }
            forceB = limited * layerArea * ReferenceScale;
            armB = PlasticCentroid - FarLayerDepth;
            if (FarLayerDepth < blockDepth)
            {
                forceB += layerArea * TensionStiffness;
            }
            // With two layers the returned strain is the larger of the two unclamped strains.
            if (strainB > strainA)
            {
                maxStrain = strainB;
            }
        }
        else
        {
            forceB = 0.0;
            armB = 0.0;
        }
        // Concrete compression carries a minus sign in the force, matching the tension-positive
        // convention. In the moment, tension in layers below the reference axis and concrete
        // compression above it both count as positive.
        force = forceA + forceB - concreteForce;
        moment = (0.0 - forceA) * armA - forceB * armB + concreteForce * concreteArm;
        return maxStrain;
    }

    /// <summary>
    /// Checks the current SteelArea against four corners of every combination: upper and lower
    /// axial with upper and lower moment. It records the worst level-1 case in the Governing fields
    /// and sets DesignStatus to 3 when that case's ratio exceeds 1. DesignStatus is reset to 0
    /// first, so any earlier status is lost.
    /// </summary>
    public static void SolveLayerCombinations()
    {
        double neutralAxis = default(double);
        DesignStatus = 0;
        // Ratios here are never negative, so starting just below zero records the first level-1
        // case even at ratio 0, and GoverningLoad is filled whenever such a combination exists.
        double maxRatio = -0.0001;
        short loadCount = SharedState.CombinationCount;
        for (short load = 1; load <= loadCount; load++)
        {
            for (short axialSide = 1; axialSide <= 2; axialSide++)
            {
                double axial = AxialEnvelope[(int)load, (int)axialSide];
                // The offset depends only on the axial value, so it is computed once per axial
                // corner and reused for both moment corners.
                double offset = ComputeLayerDepthFactor(ref axial);
                for (short momentSide = 1; momentSide <= 2; momentSide++)
                {
                    double moment = MomentEnvelope[(int)load, (int)momentSide];
                    // Moves the moment to the shifted reference axis; e.g. offset 0.5 and axial
                    // 100 turn moment 40 into 90.
                    moment += axial * offset;
                    // The sign of the moment decides which face is in compression. For a
                    // non-negative moment the CoverB layer is near and the CoverA layer is far.
                    if (moment >= 0.0)
                    {
                        NearLayerDepth = CoverB;
                        FarLayerDepth = SectionDepth - CoverA;
                        ActiveSpacing = SpacingA;
                        PlasticCentroid = 0.0 - offset + 0.5 * SectionDepth;
                    }
                    else
                    {
                        NearLayerDepth = CoverA;
                        FarLayerDepth = SectionDepth - CoverB;
                        ActiveSpacing = SpacingB;
                        PlasticCentroid = offset + 0.5 * SectionDepth;
                        // Mirroring the layer depths and negating the moment lets
                        // ComputeSectionCapacity always solve for a non-negative moment.
                        moment = -moment;
                    }
                    double ratio = ComputeSectionCapacity(ref axial, ref moment, ref neutralAxis);
                    if (neutralAxis > NearLayerDepth)
                    {
                        NeutralAxisBeyondSteel = true;
                    }
                    // Only level-1 combinations can govern or trigger the failing status. Other
                    // levels are still solved, which affects NeutralAxisBeyondSteel and fills the
                    // cracking tables.
                    if ((int)SharedState.CombinationLevels[(int)load] == 1 && ratio > maxRatio)
                    {
                        GoverningLoad = load;
                        GoverningAxial = AxialEnvelope[(int)load, (int)axialSide];
                        GoverningForce = MomentEnvelope[(int)load, (int)momentSide];
                        maxRatio = ratio;
                    }
                    if (SharedState.CrackingRatiosEnabled != 0)
                    {
                        // Every case stores its far-layer depth and unfactored moment for
                        // WallCapacity, whatever its level.
                        DepthTable[(int)load, (int)axialSide, (int)momentSide] = FarLayerDepth;
                        MomentTable[(int)load, (int)axialSide, (int)momentSide] = NominalMoment;
                    }
                }
            }
        }
        if (maxRatio > 1.0)
        {
            DesignStatus = 3;
        }
    }

    /// <summary>
    /// Finds the least steel area that makes SolveLayerCombinations pass. It tries the minimum
    /// ratio first and stops there if that passes. Otherwise it tries the maximum; if that also
    /// fails, the section keeps the maximum area with status 3. When the maximum passes, it bisects
    /// the ratio between the two, converting each midpoint to an area for the trial.
    /// </summary>
    public static void RefineNeutralAxis()
    {
        short bestLoad = default(short);
        double bestForce = default(double);
        double bestAxial = default(double);
        SteelArea = MinSteelArea;
        SteelRatio = ReductionFactorA;
        NeutralAxisBeyondSteel = false;
        SolveLayerCombinations();
        if (DesignStatus != 0)
        {
            SteelArea = MaxSteelArea;
            SteelRatio = ReductionFactorB;
            NeutralAxisBeyondSteel = false;
            SolveLayerCombinations();
            if (DesignStatus != 3)
            {
                // The bounds are ratios, so the bracket width is compared in ratio units.
                double low = MinSteelArea / SectionDepth;
                double high = MaxSteelArea / SectionDepth;
                while (true)
                {
                    double mid = 0.5 * (low + high);
                    SteelArea = mid * SectionDepth;
                    NeutralAxisBeyondSteel = false;
                    SolveLayerCombinations();
                    // A failing trial raises the lower bound. A passing one lowers the upper bound
                    // and saves its governing case, because later failing trials overwrite the
                    // Governing fields.
                    if (DesignStatus != 0)
                    {
                        low = mid;
                    }
                    else
                    {
                        high = mid;
                        bestLoad = GoverningLoad;
                        bestForce = GoverningForce;
                        bestAxial = GoverningAxial;
                    }
                    double gap = high - low;
                    // Stops once the bracket is under 5E-05. For example, bounds 0.0025 and 0.04
                    // (gap 0.0375) need 10 halvings, since 0.0375 / 2^10 ≈ 3.7E-05.
                    if (gap >= 5E-05)
                    {
                        continue;
                    }
                    break;
                }
                // The upper bound is always a ratio whose trial passed, either a midpoint or the
                // maximum, so the reported area never lies below a passing value. The Governing
                // fields come from the last passing midpoint rather than the final trial, which
                // may have failed.
                DesignStatus = 0;
                GoverningLoad = bestLoad;
                GoverningForce = bestForce;
                GoverningAxial = bestAxial;
                SteelArea = high * SectionDepth;
                SteelRatio = high;
            }
        }
    }

    /// <summary>
    /// Returns the distance from mid-depth to the reference axis for a given axial force;
    /// SolveLayerCombinations uses it to place PlasticCentroid and shift the moment. Under tension
    /// only steel counts. Under zero or compressive axial force, steel weighted by AxialLimitY −
    /// TensionStiffness competes with concrete weighted by SectionDepth × TensionStiffness, which
    /// pulls the axis toward mid-depth.
    /// </summary>
    public static double ComputeLayerDepthFactor(ref double axial)
    {
        double result = 0.0;
        if (LayerCount == 2)
        {
            if (axial > 0.0)
            {
                // Example: CoverA 3 and CoverB 2 give 0.5, the offset of the centroid of two equal
                // layers from mid-depth.
                result = 0.5 * (CoverA - CoverB);
            }
            else
            {
                double numerator = 0.5 * SteelArea * (AxialLimitY - TensionStiffness) * (CoverA - CoverB);
                double denominator = SteelArea * (AxialLimitY - TensionStiffness) + SectionDepth * TensionStiffness;
                result = numerator / denominator;
            }
        }
        else
        {
            // RunDesignAnalysis sets CoverB = SectionDepth − CoverA for one layer, so this offset
            // equals CoverA − 0.5 × SectionDepth. Example: depth 10 and CoverA 4 give CoverB 6 and
            // offset −1. Under tension PlasticCentroid then lands on the layer itself: depth 6 for
            // positive moment, depth 4 for negative.
            double offset = 0.5 * SectionDepth - CoverB;
            if (axial > 0.0)
            {
                result = offset;
            }
            else
            {
                double numerator = SteelArea * offset * (AxialLimitY - TensionStiffness);
                double denominator = SteelArea * (AxialLimitY - TensionStiffness) + SectionDepth * TensionStiffness;
                result = numerator / denominator;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true when force lies within 1E-4 of target. Otherwise it replaces one bracket end
    /// with this trial and returns false: a force above target becomes the high end, any other the
    /// low end.
    /// </summary>
    public static bool TryBracketRoot(ref double target, ref double force, ref double depth, ref double lowForce, ref double highForce, ref double lowDepth, ref double highDepth)
    {
        bool result = true;
        if (!(Math.Abs(target - force) <= 0.0001))
        {
            result = false;
            if (force > target)
            {
                highForce = force;
                highDepth = depth;
            }
            else
            {
                lowForce = force;
                lowDepth = depth;
            }
        }
        return result;
    }

    /// <summary>
    /// Finds the neutral-axis depth where the factored section force equals the axial demand. It
    /// returns the larger of two ratios: moment demand over factored moment capacity, and axial
    /// demand over the matching axial capacity. Force falls as depth grows, so the search brackets
    /// between full tension at depth 0 and full compression at a large depth. It tries two fixed
    /// depths, then alternates interpolation and bisection with no iteration limit, ending only on
    /// convergence.
    /// </summary>
    public static double ComputeSectionCapacity(ref double axial, ref double moment, ref double neutralAxis)
    {
        double capacityMoment = default(double);
        // Keeps UltimateStrain − LowerRatioBound positive, so the limit depth below has a positive
        // divisor.
        if (LowerRatioBound > SharedState.UltimateStrain - 0.0001)
        {
            LowerRatioBound = SharedState.UltimateStrain - 0.0001;
        }
        // Factored pure-compression capacity, a negative number: steel at AxialLimitY net of the
        // concrete it displaces, plus concrete over the full depth.
        double lowForce = (0.0 - SharedState.CompressionPhi) * ((AxialLimitY - TensionStiffness) * SteelArea + TensionStiffness * SectionDepth);
        double compressionCapacity = lowForce;
        // Compression end of the bracket: the deeper of the depth that spreads the block over the
        // whole thickness and the depth at which the far layer reaches the compression yield
        // strain.
        double lowDepth = SectionDepth / StressBlockFactor;
        double limit = SharedState.UltimateStrain * FarLayerDepth / (SharedState.UltimateStrain - LowerRatioBound);
        if (lowDepth < limit)
        {
            lowDepth = limit;
        }
        // Tension end of the bracket: factored yield of all steel with concrete ignored, placed at
        // depth 0.
        double highForce = SharedState.TensionPhi * (YieldStress * SteelArea);
        double tensionCapacity = highForce;
        double highDepth = 0.0;
        // A demand above 95% of tension capacity is solved at that 95% point and marked capped,
        // which keeps the target inside the bracket.
        double force = 0.95 * highForce;
        bool capped = false;
        double targetForce;
        if (axial <= force)
        {
            targetForce = axial;
        }
        else
        {
            targetForce = force;
            capped = true;
        }
        // First trial: the depth at which the far layer reaches the tension yield strain, factored
        // with CompressionPhi.
        double depth = SharedState.UltimateStrain * FarLayerDepth / (SharedState.UltimateStrain + UpperRatioBound);
        ComputeLayerStress(ref depth, ref force, ref capacityMoment);
        double phi = SharedState.CompressionPhi;
        force *= phi;
        bool converged = TryBracketRoot(ref targetForce, ref force, ref depth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
        if (!converged)
        {
            // Second trial: the depth at which the far-layer strain reaches TensionStrainLimit,
            // factored with TensionPhi.
            depth = SharedState.UltimateStrain * FarLayerDepth / (SharedState.UltimateStrain + SharedState.TensionStrainLimit);
            ComputeLayerStress(ref depth, ref force, ref capacityMoment);
            phi = SharedState.TensionPhi;
            force *= phi;
            converged = TryBracketRoot(ref targetForce, ref force, ref depth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
        }
        if (!converged)
        {
            short iteration = 0;
            double strain;
            while (true)
            {
                iteration = checked((short)(iteration + 1));
                // Even iterations interpolate linearly by force between the bracket ends; odd ones
                // halve the depth interval. Example: a low end at depth 10 with force −500, a high
                // end at depth 2 with force 300, and target 0 give (300 × 10 + 500 × 2) / 800 = 5.
                if ((int)(iteration % 2) == 0)
                {
                    depth = (highForce - targetForce) * lowDepth + (targetForce - lowForce) * highDepth;
                    depth /= highForce - lowForce;
                }
                else
                {
                    depth = 0.5 * (highDepth + lowDepth);
                }
                strain = ComputeLayerStress(ref depth, ref force, ref capacityMoment);
                // The factor follows the larger layer strain, and the factored force is what is
                // compared with the target.
                phi = ResistanceHelpers.ComputeTransitionFactor(ref strain);
                force *= phi;
                converged = TryBracketRoot(ref targetForce, ref force, ref depth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
                if (converged)
                {
                    break;
                }
            }
        }
        // NominalMoment keeps the unfactored value, which feeds MomentTable; the ratio below uses
        // the factored one.
        NominalMoment = capacityMoment;
        neutralAxis = depth;
        capacityMoment *= phi;
        if (capped)
        {
            // Tapers capacity linearly to zero at full tension capacity. With target = 0.95 ×
            // tensionCapacity, axial = target gives factor 1, and axial = tensionCapacity gives 20
            // − 19 / 0.95 = 0. Beyond that the factor turns negative and the floor below takes
            // over.
            capacityMoment *= 20.0 - 19.0 * axial / targetForce;
        }
        // The floor prevents division by zero and gives a very large ratio when capacity is zero
        // or negative.
        if (capacityMoment < 0.0001)
        {
            capacityMoment = 0.0001;
        }
        double ratio = moment / capacityMoment;
        // Tension is compared with tensionCapacity and compression with compressionCapacity. In
        // the compression case both values are non-positive, so the ratio is non-negative.
        double axialRatio = (!(axial <= 0.0)) ? (axial / tensionCapacity) : (axial / compressionCapacity);
        if (ratio < axialRatio)
        {
            ratio = axialRatio;
        }
        return ratio;
    }

    /// <summary>
    /// Minimum steel ratio in the first direction, input as a percentage. When the flag in
    /// PlateAllowBelowMinimum is zero, a code minimum is enforced, chosen by PlatePrecast.
    /// </summary>
    public static double GetLowerLimitA(short section)
    {
        double ratio = SharedState.PlateMinHorizontalRatio[(int)section] / 100.0;
        if ((int)SharedState.PlateAllowBelowMinimum[(int)section] == 0)
        {
            if ((int)SharedState.PlatePrecast[(int)section] != 0)
            {
                if (ratio < SharedState.MinAlternateRatio)
                {
                    ratio = SharedState.MinAlternateRatio;
                }
            }
            else if (ratio < SharedState.MinPrimaryRatio)
            {
                ratio = SharedState.MinPrimaryRatio;
            }
        }
        return ratio;
    }

    /// <summary>
    /// Works like GetLowerLimitA for the second direction: it reads PlateMinVerticalRatio and,
    /// unless below-minimum is allowed, enforces MinAlternateRatio for precast plates or
    /// MinSecondaryRatio otherwise.
    /// </summary>
    public static double GetLowerLimitB(short section)
    {
        double ratio = SharedState.PlateMinVerticalRatio[(int)section] / 100.0;
        if ((int)SharedState.PlateAllowBelowMinimum[(int)section] == 0)
        {
            if ((int)SharedState.PlatePrecast[(int)section] != 0)
            {
                if (ratio < SharedState.MinAlternateRatio)
                {
                    ratio = SharedState.MinAlternateRatio;
                }
            }
            else if (ratio < SharedState.MinSecondaryRatio)
            {
                ratio = SharedState.MinSecondaryRatio;
            }
        }
        return ratio;
    }

    /// <summary>
    /// Turns axial demand into steel-ratio limits before the moment search. It finds the largest
    /// tension and the most negative compression among level-1 combinations and raises
    /// ReductionFactorA and MinSteelArea to what each needs alone. If either need exceeds
    /// ReductionFactorB, it sets DesignStatus 3 with that case as governing. It also clears
    /// SteelArea and the Governing fields and fills SpacingA and SpacingB; it never resets
    /// DesignStatus, so callers clear it first.
    /// </summary>
    public static void ComputeGoverningPoint()
    {
        MinSteelArea = ReductionFactorA * SectionDepth;
        MaxSteelArea = ReductionFactorB * SectionDepth;
        double maxTension = 0.0;
        double maxCompression = 0.0;
        SteelArea = 0.0;
        SteelRatio = 0.0;
        GoverningLoad = 0;
        GoverningForce = 0.0;
        GoverningAxial = 0.0;
        short loadCount = SharedState.CombinationCount;
        short tensionLoad = default(short);
        short compressionLoad = default(short);
        for (short load = 1; load <= loadCount; load++)
        {
            if ((int)SharedState.CombinationLevels[(int)load] == 1)
            {
                // Both extremes start at 0, so only positive upper axials count as tension and
                // only negative lower axials as compression. If there are none, the matching load
                // index stays 0.
                if (maxTension < AxialEnvelope[(int)load, 1])
                {
                    maxTension = AxialEnvelope[(int)load, 1];
                    tensionLoad = load;
                }
                if (maxCompression > AxialEnvelope[(int)load, 2])
                {
                    maxCompression = AxialEnvelope[(int)load, 2];
                    compressionLoad = load;
                }
            }
        }
        // A 0.01% margin, so the derived ratios slightly exceed the bare requirement.
        maxCompression *= 1.0001;
        maxTension *= 1.0001;
        // Inverts the pure-compression capacity formula of ComputeSectionCapacity, scaled by
        // AxialCapacityFactor, to get the needed steel ratio. With no compression the numerator
        // reduces to −TensionStiffness.
        double ratio = (0.0 - maxCompression) / (SharedState.CompressionPhi * SharedState.AxialCapacityFactor * SectionDepth) - TensionStiffness;
        ratio /= AxialLimitY - TensionStiffness;
        if (ratio > ReductionFactorB)
        {
            DesignStatus = 3;
            GoverningLoad = compressionLoad;
            GoverningAxial = maxCompression;
            // This early return skips the spacing values and leaves SteelArea at 0.
            // RunDesignAnalysis then skips RefineNeutralAxis and reports zero flexural area with
            // status 3.
            return;
        }
        double area = ratio * SectionDepth;
        if (area > MinSteelArea)
        {
            ReductionFactorA = ratio;
            MinSteelArea = area;
        }
        // Tension must be carried by steel yield alone, with a further 1% on the demand.
        ratio = 1.01 * maxTension / (SharedState.TensionPhi * SectionDepth * YieldStress);
        if (ratio > ReductionFactorB)
        {
            DesignStatus = 3;
            GoverningLoad = tensionLoad;
            GoverningAxial = maxTension;
            return;
        }
        area = ratio * SectionDepth;
        if (area > MinSteelArea)
        {
            ReductionFactorA = ratio;
            MinSteelArea = area;
        }
        // ComputeSpacingLimit overwrites FarLayerDepth here; SolveLayerCombinations sets it again
        // for each case.
        SpacingA = ResistanceHelpers.ComputeSpacingLimit(ref CoverA);
        SpacingB = ResistanceHelpers.ComputeSpacingLimit(ref CoverB);
    }

    /// <summary>
    /// Runs the design for every plate. It allocates and zeroes the output arrays, then for each
    /// plate reads the material data. It designs flexure first for the direction stored in the H
    /// arrays and then for the V arrays, merges each with the matching shear stage, and records
    /// three shear stages. NoOptimization turns off JIT optimization for this method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoOptimization)]
    public static void RunDesignAnalysis()
    {
        int stageIndex = default(int);
        bool stageAdequate = default(bool);
        float stageRatio = default(float);
        float stageMinRatio = default(float);
        float stageArea = default(float);
        float stageValueA = default(float);
        float stageValueB = default(float);
        float wallHeight = default(float);
        float wallLength = default(float);
        float axialA = default(float);
        float axialB = default(float);
        float axialC = default(float);
        float momentA = default(float);
        float momentB = default(float);
        float momentC = default(float);
        double concreteModulus = default(double);
        double densityValue = default(double);
        double valueA;
        double valueB;
        double valueC;
        // Per-plate arrays are sized count + 1 and indexed from 1. Shear arrays use stages 1 to 3,
        // and the combined arrays use directions 1 and 2.
        SharedState.PlateFlexureAreaH = new double[checked(SharedState.PlateCount + 1)];
        SharedState.PlateFlexureRatioH = new float[checked(SharedState.PlateCount + 1)];
        SharedState.PlateFlexureCombinationH = new short[checked(SharedState.PlateCount + 1)];
        SharedState.PlateMomentH = new double[checked(SharedState.PlateCount + 1)];
        SharedState.PlateAxialH = new double[checked(SharedState.PlateCount + 1)];
        SharedState.PlateFlexureStatusH = new short[checked(SharedState.PlateCount + 1)];
        SharedState.PlateFlexureAreaV = new double[checked(SharedState.PlateCount + 1)];
        SharedState.PlateFlexureRatioV = new float[checked(SharedState.PlateCount + 1)];
        SharedState.PlateFlexureCombinationV = new short[checked(SharedState.PlateCount + 1)];
        SharedState.PlateMomentV = new double[checked(SharedState.PlateCount + 1)];
        SharedState.PlateAxialV = new double[checked(SharedState.PlateCount + 1)];
        SharedState.PlateFlexureStatusV = new short[checked(SharedState.PlateCount + 1)];
        AxialEnvelope = new double[checked(SharedState.CombinationCount + 1), 3];
        MomentEnvelope = new double[checked(SharedState.CombinationCount + 1), 3];
        SharedState.PlateShearSteelAreas = new double[checked(SharedState.PlateCount + 1), 4];
        SharedState.PlateShearSteelRatios = new double[checked(SharedState.PlateCount + 1), 4];
        SharedState.PlateShearCombinations = new short[checked(SharedState.PlateCount + 1), 4];
        SharedState.PlateShears = new double[checked(SharedState.PlateCount + 1), 4];
        SharedState.PlateShearCapacities = new double[checked(SharedState.PlateCount + 1), 4];
        SharedState.PlateShearStatuses = new short[checked(SharedState.PlateCount + 1), 4];
        SharedState.PlateSteelAreas = new double[checked(SharedState.PlateCount + 1), 3];
        SharedState.PlateSteelRatios = new double[checked(SharedState.PlateCount + 1), 3];
        SharedState.PlateCombinations = new short[checked(SharedState.PlateCount + 1), 3];
        SharedState.PlateStatuses = new short[checked(SharedState.PlateCount + 1), 3];
        // The cracking tables exist only when enabled; every later use of them is guarded by the
        // same flag.
        if (SharedState.CrackingRatiosEnabled != 0)
        {
            DepthTable = new double[checked(SharedState.CombinationCount + 1), 3, 3];
            MomentTable = new double[checked(SharedState.CombinationCount + 1), 3, 3];
            SharedState.FloatMatrixF = checked(new float[SharedState.PlateCount + 1, SharedState.CombinationCount + 1]);
            SharedState.FloatMatrixG = checked(new float[SharedState.PlateCount + 1, SharedState.CombinationCount + 1]);
        }
        short firstActive = 0;
        short loadCount = SharedState.CombinationCount;
        // The first level-1 combination becomes the default combination written for every plate
        // before any design runs.
        for (short load = 1; load <= loadCount; load++)
        {
            if ((int)SharedState.CombinationLevels[(int)load] == 1)
            {
                firstActive = load;
                break;
            }
        }
        short savedIndex = SharedState.SecondIndex;
        short sectionCount = SharedState.PlateCount;
        for (short section = 1; section <= sectionCount; section++)
        {
            SharedState.PlateFlexureAreaH[(int)section] = 0.0;
            SharedState.PlateFlexureRatioH[(int)section] = 0f;
            SharedState.PlateFlexureCombinationH[(int)section] = firstActive;
            SharedState.PlateMomentH[(int)section] = 0.0;
            SharedState.PlateAxialH[(int)section] = 0.0;
            SharedState.PlateFlexureStatusH[(int)section] = 0;
            SharedState.PlateFlexureAreaV[(int)section] = 0.0;
            SharedState.PlateFlexureRatioV[(int)section] = 0f;
            SharedState.PlateFlexureCombinationV[(int)section] = firstActive;
            SharedState.PlateMomentV[(int)section] = 0.0;
            SharedState.PlateAxialV[(int)section] = 0.0;
            SharedState.PlateFlexureStatusV[(int)section] = 0;
            byte stage = 1;
            do
            {
                SharedState.PlateShearSteelAreas[(int)section, (int)stage] = 0.0;
                SharedState.PlateShearSteelRatios[(int)section, (int)stage] = 0.0;
                SharedState.PlateShearCombinations[(int)section, (int)stage] = firstActive;
                SharedState.PlateShears[(int)section, (int)stage] = 0.0;
                SharedState.PlateShearCapacities[(int)section, (int)stage] = 0.0;
                SharedState.PlateShearStatuses[(int)section, (int)stage] = 0;
                stage = checked((byte)(stage + 1));
            }
            while ((uint)stage <= 3u);
            byte direction = 1;
            do
            {
                SharedState.PlateSteelAreas[(int)section, (int)direction] = 0.0;
                SharedState.PlateSteelRatios[(int)section, (int)direction] = 0.0;
                SharedState.PlateCombinations[(int)section, (int)direction] = firstActive;
                SharedState.PlateStatuses[(int)section, (int)direction] = 0;
                direction = checked((byte)(direction + 1));
            }
            while ((uint)direction <= 2u);
        }
        // The error is raised after the arrays are zeroed, so the outputs exist but hold only
        // defaults.
        if (firstActive == 0)
        {
            SharedState.ErrorMessage = "There is no ultimate-load combination defined";
            Information.Err().Clear();
            Information.Err().Raise(6);
        }
        for (short section = 1; section <= sectionCount; section++)
        {
            // Each plate starts from the saved SecondIndex and advances it once per direction.
            SharedState.SecondIndex = savedIndex;
            string text = section + "/" + SharedState.PlateCount;
            SharedState.UpdateCounterText(ref text);
            // DoEvents processes pending window messages between plates before the wait call.
            System.Windows.Forms.Application.DoEvents();
            SharedState.WaitWhileSuspended();
            SectionDepth = SharedState.PlateThickness[(int)section] * SharedState.LengthFactor;
            YieldStress = SharedState.PlateYieldStrength[(int)section] * SharedState.StressFactor;
            if (YieldStress > SharedState.MaxTensionYield)
            {
                YieldStress = SharedState.MaxTensionYield;
            }
            YieldStress *= SharedState.StressScale;
            AxialLimitY = SharedState.PlateYieldStrength[(int)section] * SharedState.StressFactor;
            if (AxialLimitY > SharedState.MaxCompressionYield)
            {
                AxialLimitY = SharedState.MaxCompressionYield;
            }
            AxialLimitY *= SharedState.StressScale;
            ReferenceScale = SharedState.StressScale * SharedState.PlateSteelModulus[(int)section] * SharedState.StressFactor;
            // Yield strains: each capped yield stress divided by the scaled modulus. They set the
            // clamping range in ComputeLayerStress and the interpolation bounds for phi.
            UpperRatioBound = YieldStress / ReferenceScale;
            LowerRatioBound = AxialLimitY / ReferenceScale;
            // Stored in SharedState because ResistanceHelpers also reads it.
            SharedState.ConcreteStrength = SharedState.PlateConcreteStrength[(int)section] * SharedState.StressFactor;
            float constantFactor = ParameterDefaults.GetConstantFactor((float)SharedState.ConcreteStrength);
            StressBlockFactor = ParameterDefaults.ClampEfficiency((float)SharedState.ConcreteStrength);
            TensionStiffness = constantFactor * ParameterDefaults.GetBaseFactor(SharedState.PlatePrecast[(int)section]) * SharedState.ConcreteStrength;
            LoadScale = 1.0;
            LayerCount = SharedState.PlateCurtains[(int)section];
            // Stage 1 shear data. A status of 1 raises an error with an empty message.
            byte status = SharedState.ResultSource.GetStageResults(section, 1, ref stageIndex, ref stageAdequate, ref stageRatio, ref stageMinRatio, ref stageArea, ref stageValueA, ref stageValueB, ref wallHeight, ref wallLength);
            if (status == 1)
            {
                SharedState.ErrorMessage = "";
                Information.Err().Clear();
                Information.Err().Raise(6);
            }
            // Brings the stage area and minimum ratio into this code's units through StressFactor
            // / YieldStress; the stage ratio then becomes the larger of the two ratios.
            double requiredArea = stageArea * (SharedState.StressFactor / YieldStress) / SharedState.AreaPerLengthFactor;
            stageMinRatio = (float)((double)stageMinRatio * (SharedState.StressFactor / YieldStress));
            stageRatio = (float)Optimizer.Max(stageRatio, stageMinRatio);
            wallHeight = (float)((double)wallHeight * SharedState.LengthFactor * SharedState.SecondLengthFactor);
            wallLength = (float)((double)wallLength * SharedState.LengthFactor * SharedState.SecondLengthFactor);
            SharedState.SecondIndex = checked((short)(SharedState.SecondIndex + 1));
            DesignStatus = 0;
            // The first direction uses cover columns 1 and 3. Later checks overwrite earlier
            // statuses, so 4 outranks 5 and 2, and 6 outranks them all.
            CoverA = SharedState.PlateCovers[(int)section, 1] * SharedState.LengthFactor;
            if (CoverA < 0.01)
            {
                CoverA = 0.01;
            }
            if ((int)LayerCount == 2)
            {
                CoverB = SharedState.PlateCovers[(int)section, 3] * SharedState.LengthFactor;
                if (CoverB < 0.01)
                {
                    CoverB = 0.01;
                }
                // Status 5: the two covers together come within 1E-4 of the thickness.
                if (CoverA + CoverB > SectionDepth - 0.0001)
                {
                    DesignStatus = 5;
                }
            }
            else
            {
                CoverB = SectionDepth - CoverA;
                // Status 2: the plate does not allow one layer in thick walls, and its depth
                // exceeds MaxSingleLayerDepth.
                if (SharedState.PlateOneCurtainInThickWalls[(int)section] == 0 && SectionDepth > SharedState.MaxSingleLayerDepth + 0.0001)
                {
                    DesignStatus = 2;
                }
            }
            if (CoverA >= SectionDepth - 0.0001 || CoverB >= SectionDepth - 0.0001)
            {
                DesignStatus = 4;
            }
            ReductionFactorA = GetLowerLimitA(section);
            ReductionFactorB = (double)SharedState.PlateMaxHorizontalRatio[(int)section] / 100.0;
            if (ReductionFactorA > ReductionFactorB)
            {
                DesignStatus = 6;
            }
            // Only a plate that passes the checks gets envelopes and a design. Otherwise only its
            // status is recorded, and the stage 1 shear outputs keep their zeros.
            if (DesignStatus == 0)
            {
                for (short load = 1; load <= loadCount; load++)
                {
                    status = SharedState.ResultSource.GetLoadEnvelope(section, load, ref axialA, ref axialB, ref axialC, ref momentA, ref momentB, ref momentC);
                    if (status == 1)
                    {
                        SharedState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }
                    valueA = axialA * SharedState.ForcePerLengthFactor;
                    valueB = axialB * SharedState.ForcePerLengthFactor;
                    valueC = axialC * SharedState.ForcePerLengthFactor;
                    // In this direction the first value is the mean, the second is the other term
                    // and the third is the amplitude.
                    ComputeBounds(ref valueA, ref valueB, ref valueC, ref AxialEnvelope[(int)load, 1], ref AxialEnvelope[(int)load, 2]);
                    valueA = momentA * SharedState.MomentPerLengthFactor;
                    valueB = momentB * SharedState.MomentPerLengthFactor;
                    valueC = momentC * SharedState.MomentPerLengthFactor;
                    ComputeBounds(ref valueA, ref valueB, ref valueC, ref MomentEnvelope[(int)load, 1], ref MomentEnvelope[(int)load, 2]);
                }
                // ComputeGoverningPoint may set status 3, which skips RefineNeutralAxis.
                ComputeGoverningPoint();
                if ((int)SharedState.PlateAllowBelowMinimum[(int)section] == 1)
                {
                    // Allowing below minimum removes the stage minimum-ratio floor, leaving only
                    // requiredArea.
                    stageRatio = 0f;
                }
                // Stage 1 shear steel is the larger of requiredArea and the stage ratio applied
                // over the full depth.
                SharedState.PlateShearSteelAreas[(int)section, 1] = Optimizer.Max(requiredArea, (double)stageRatio * SectionDepth) * SharedState.AreaPerLengthFactor;
                SharedState.PlateShearSteelRatios[(int)section, 1] = Optimizer.Max(stageRatio, requiredArea / SectionDepth) * 100.0;
                SharedState.PlateShears[(int)section, 1] = stageValueA;
                SharedState.PlateShearCapacities[(int)section, 1] = stageValueB;
                SharedState.PlateShearCombinations[(int)section, 1] = checked((short)stageIndex);
                if (stageAdequate)
                {
                    SharedState.PlateShearStatuses[(int)section, 1] = 0;
                }
                else
                {
                    SharedState.PlateShearStatuses[(int)section, 1] = 3;
                }
                if (DesignStatus == 0)
                {
                    RefineNeutralAxis();
                }
                if (SharedState.CrackingRatiosEnabled != 0)
                {
                    concreteModulus = SharedState.PlateConcreteModulus[(int)section] * SharedState.StressFactor;
                    densityValue = SharedState.PlateUnitWeight[(int)section] * SharedState.DensityFactor;
                    for (short load = 1; load <= loadCount; load++)
                    {
                        // A 1 in FloatMatrixF marks that this direction filled the load's factor.
                        // FloatMatrixG is then narrowed to the smallest WallCapacity result over
                        // the four envelope cases.
                        SharedState.FloatMatrixF[(int)section, (int)load] = 1f;
                        SharedState.FloatMatrixG[(int)section, (int)load] = 1f;
                        byte axialSide = 1;
                        do
                        {
                            byte momentSide = 1;
                            do
                            {
                                // Each case uses one layer's area together with that case's stored
                                // far-layer depth and nominal moment.
                                double capacity = WallCapacity.ComputeWallCapacity(SharedState.ConcreteStrength, concreteModulus, densityValue, YieldStress, ReferenceScale, StressBlockFactor, SectionDepth, SteelArea / (double)LayerCount, DepthTable[(int)load, (int)axialSide, (int)momentSide], MomentTable[(int)load, (int)axialSide, (int)momentSide], AxialEnvelope[(int)load, (int)axialSide], MomentEnvelope[(int)load, (int)momentSide], SharedState.CombinationLevels[(int)load]);
                                SharedState.FloatMatrixG[(int)section, (int)load] = (float)Optimizer.Min(SharedState.FloatMatrixG[(int)section, (int)load], capacity);
                                momentSide = checked((byte)(momentSide + 1));
                            }
                            while ((uint)momentSide <= 2u);
                            axialSide = checked((byte)(axialSide + 1));
                        }
                        while ((uint)axialSide <= 2u);
                    }
                }
                // Moments and axials go back to input units through division by the same factors
                // used when reading them.
                SharedState.PlateFlexureAreaH[(int)section] = SteelArea * SharedState.AreaPerLengthFactor;
                SharedState.PlateFlexureRatioH[(int)section] = (float)(SteelRatio * 100.0);
                SharedState.PlateFlexureCombinationH[(int)section] = GoverningLoad;
                SharedState.PlateMomentH[(int)section] = GoverningForce / SharedState.MomentPerLengthFactor;
                SharedState.PlateAxialH[(int)section] = GoverningAxial / SharedState.ForcePerLengthFactor;
                SharedState.PlateFlexureStatusH[(int)section] = DesignStatus;
            }
            else
            {
                SharedState.PlateFlexureStatusH[(int)section] = DesignStatus;
            }
            // The direction reports whichever of flexure and stage 1 shear needs more area. A
            // status 3 from either one still wins.
            if (SharedState.PlateFlexureAreaH[(int)section] < SharedState.PlateShearSteelAreas[(int)section, 1])
            {
                SharedState.PlateSteelAreas[(int)section, 1] = SharedState.PlateShearSteelAreas[(int)section, 1];
                SharedState.PlateSteelRatios[(int)section, 1] = SharedState.PlateShearSteelRatios[(int)section, 1];
                SharedState.PlateCombinations[(int)section, 1] = SharedState.PlateShearCombinations[(int)section, 1];
                SharedState.PlateStatuses[(int)section, 1] = SharedState.PlateShearStatuses[(int)section, 1];
            }
            else
            {
                SharedState.PlateSteelAreas[(int)section, 1] = SharedState.PlateFlexureAreaH[(int)section];
                SharedState.PlateSteelRatios[(int)section, 1] = SharedState.PlateFlexureRatioH[(int)section];
                SharedState.PlateCombinations[(int)section, 1] = SharedState.PlateFlexureCombinationH[(int)section];
                SharedState.PlateStatuses[(int)section, 1] = SharedState.PlateFlexureStatusH[(int)section];
            }
            if (SharedState.PlateShearStatuses[(int)section, 1] == 3 || (int)SharedState.PlateFlexureStatusH[(int)section] == 3)
            {
                SharedState.PlateStatuses[(int)section, 1] = 3;
            }
            SharedState.SecondIndex = checked((short)(SharedState.SecondIndex + 1));
            DesignStatus = 0;
            CoverA = SharedState.PlateCovers[(int)section, 2] * SharedState.LengthFactor;
            if (CoverA < 0.01)
            {
                CoverA = 0.01;
            }
            if ((int)LayerCount == 2)
            {
                CoverB = SharedState.PlateCovers[(int)section, 4] * SharedState.LengthFactor;
                if (CoverB < 0.01)
                {
                    CoverB = 0.01;
                }
                if (CoverA + CoverB > SectionDepth - 0.0001)
                {
                    DesignStatus = 5;
                }
            }
            else
            {
                CoverB = SectionDepth - CoverA;
                if (SharedState.PlateOneCurtainInThickWalls[(int)section] == 0 && SectionDepth > SharedState.MaxSingleLayerDepth + 0.0001)
                {
                    DesignStatus = 2;
                }
            }
            if (CoverA >= SectionDepth - 0.0001 || CoverB >= SectionDepth - 0.0001)
            {
                DesignStatus = 4;
            }
            // The second direction uses cover columns 2 and 4, with its minimum ratio from
            // GetLowerLimitB.
            ReductionFactorA = GetLowerLimitB(section);
            // The stage 2 ratio comes from ComputeShearReserve using the stage 1 requiredArea. It
            // has no demand or capacity, has status 0, and keeps stage 1's combination index.
            stageRatio = (float)ResistanceHelpers.ComputeShearReserve(section, wallHeight, wallLength, requiredArea);
            requiredArea = (double)stageRatio * SectionDepth;
            SharedState.PlateShearSteelAreas[(int)section, 2] = requiredArea * SharedState.AreaPerLengthFactor;
            SharedState.PlateShearSteelRatios[(int)section, 2] = (double)stageRatio * 100.0;
            SharedState.PlateShears[(int)section, 2] = 0.0;
            SharedState.PlateShearCapacities[(int)section, 2] = 0.0;
            SharedState.PlateShearCombinations[(int)section, 2] = checked((short)stageIndex);
            SharedState.PlateShearStatuses[(int)section, 2] = 0;
            ReductionFactorB = (double)SharedState.PlateMaxVerticalRatio[(int)section] / 100.0;
            if (ReductionFactorA > ReductionFactorB)
            {
                DesignStatus = 6;
            }
            if (DesignStatus == 0)
            {
                for (short load = 1; load <= loadCount; load++)
                {
                    status = SharedState.ResultSource.GetLoadEnvelope(section, load, ref axialA, ref axialB, ref axialC, ref momentA, ref momentB, ref momentC);
                    if (status == 1)
                    {
                        SharedState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }
                    // The first two values swap roles here: axialB and momentB act as the mean,
                    // and axialA and momentA as the other term.
                    valueB = axialA * SharedState.ForcePerLengthFactor;
                    valueA = axialB * SharedState.ForcePerLengthFactor;
                    valueC = axialC * SharedState.ForcePerLengthFactor;
                    ComputeBounds(ref valueA, ref valueB, ref valueC, ref AxialEnvelope[(int)load, 1], ref AxialEnvelope[(int)load, 2]);
                    valueB = momentA * SharedState.MomentPerLengthFactor;
                    valueA = momentB * SharedState.MomentPerLengthFactor;
                    valueC = momentC * SharedState.MomentPerLengthFactor;
                    ComputeBounds(ref valueA, ref valueB, ref valueC, ref MomentEnvelope[(int)load, 1], ref MomentEnvelope[(int)load, 2]);
                }
                ComputeGoverningPoint();
                if (DesignStatus == 0)
                {
                    RefineNeutralAxis();
                }
                // The modulus and density are read again for this section. The stiffness factor
                // keeps narrowing the minimum already recorded for each load, or starts at 1 when
                // the first direction was not designed.
                if (SharedState.CrackingRatiosEnabled != 0)
                {
                    concreteModulus = SharedState.PlateConcreteModulus[(int)section] * SharedState.StressFactor;
                    densityValue = SharedState.PlateUnitWeight[(int)section] * SharedState.DensityFactor;
                    for (short load = 1; load <= loadCount; load++)
                    {
                        if (SharedState.FloatMatrixF[(int)section, (int)load] == 0f)
                        {
                            SharedState.FloatMatrixF[(int)section, (int)load] = 1f;
                            SharedState.FloatMatrixG[(int)section, (int)load] = 1f;
                        }
                        byte axialSide = 1;
                        do
                        {
                            byte momentSide = 1;
                            do
                            {
                                double capacity = WallCapacity.ComputeWallCapacity(SharedState.ConcreteStrength, concreteModulus, densityValue, YieldStress, ReferenceScale, StressBlockFactor, SectionDepth, SteelArea / (double)LayerCount, DepthTable[(int)load, (int)axialSide, (int)momentSide], MomentTable[(int)load, (int)axialSide, (int)momentSide], AxialEnvelope[(int)load, (int)axialSide], MomentEnvelope[(int)load, (int)momentSide], SharedState.CombinationLevels[(int)load]);
                                SharedState.FloatMatrixG[(int)section, (int)load] = (float)Optimizer.Min(SharedState.FloatMatrixG[(int)section, (int)load], capacity);
                                momentSide = checked((byte)(momentSide + 1));
                            }
                            while ((uint)momentSide <= 2u);
                            axialSide = checked((byte)(axialSide + 1));
                        }
                        while ((uint)axialSide <= 2u);
                    }
                }
                SharedState.PlateFlexureAreaV[(int)section] = SteelArea * SharedState.AreaPerLengthFactor;
                SharedState.PlateFlexureRatioV[(int)section] = (float)(SteelRatio * 100.0);
                SharedState.PlateFlexureCombinationV[(int)section] = GoverningLoad;
                SharedState.PlateMomentV[(int)section] = GoverningForce / SharedState.MomentPerLengthFactor;
                SharedState.PlateAxialV[(int)section] = GoverningAxial / SharedState.ForcePerLengthFactor;
                SharedState.PlateFlexureStatusV[(int)section] = DesignStatus;
            }
            else
            {
                SharedState.PlateFlexureStatusV[(int)section] = DesignStatus;
            }
            // Demotes a passing design in this direction to status 1 when its ratio reaches
            // RatioWarningLimit and some solved case had the neutral axis beyond the near layer.
            if (SharedState.PlateFlexureStatusV[(int)section] == 0 && SteelRatio >= SharedState.RatioWarningLimit && NeutralAxisBeyondSteel)
            {
                SharedState.PlateFlexureStatusV[(int)section] = 1;
            }
            if (SharedState.PlateFlexureAreaV[(int)section] < SharedState.PlateShearSteelAreas[(int)section, 2])
            {
                SharedState.PlateSteelAreas[(int)section, 2] = SharedState.PlateShearSteelAreas[(int)section, 2];
                SharedState.PlateSteelRatios[(int)section, 2] = SharedState.PlateShearSteelRatios[(int)section, 2];
                SharedState.PlateCombinations[(int)section, 2] = SharedState.PlateShearCombinations[(int)section, 2];
                SharedState.PlateStatuses[(int)section, 2] = SharedState.PlateShearStatuses[(int)section, 2];
            }
            else
            {
                SharedState.PlateSteelAreas[(int)section, 2] = SharedState.PlateFlexureAreaV[(int)section];
                SharedState.PlateSteelRatios[(int)section, 2] = SharedState.PlateFlexureRatioV[(int)section];
                SharedState.PlateCombinations[(int)section, 2] = SharedState.PlateFlexureCombinationV[(int)section];
                SharedState.PlateStatuses[(int)section, 2] = SharedState.PlateFlexureStatusV[(int)section];
            }
            if (SharedState.PlateShearStatuses[(int)section, 2] == 3 || (int)SharedState.PlateFlexureStatusV[(int)section] == 3)
            {
                SharedState.PlateStatuses[(int)section, 2] = 3;
            }
            // Stage 3 runs whatever the flexure status is, and it is not merged into the combined
            // direction arrays.
            status = SharedState.ResultSource.GetStageResults(section, 2, ref stageIndex, ref stageAdequate, ref stageRatio, ref stageMinRatio, ref stageArea, ref stageValueA, ref stageValueB, ref wallHeight, ref wallLength);
            if (status == 1)
            {
                SharedState.ErrorMessage = "";
                Information.Err().Clear();
                Information.Err().Raise(6);
            }
            requiredArea = stageArea * (SharedState.StressFactor / YieldStress) / SharedState.AreaPerLengthFactor;
            stageMinRatio = (float)((double)stageMinRatio * (SharedState.StressFactor / YieldStress));
            stageRatio = (float)Optimizer.Max(stageRatio, stageMinRatio);
            wallHeight = (float)((double)wallHeight * SharedState.LengthFactor * SharedState.SecondLengthFactor);
            wallLength = (float)((double)wallLength * SharedState.LengthFactor * SharedState.SecondLengthFactor);
            // Stage 3 converts between ratio and area with wallLength, not SectionDepth.
            requiredArea = Optimizer.Max(requiredArea, (double)stageRatio * (double)wallLength);
            SharedState.PlateShearSteelAreas[(int)section, 3] = requiredArea * SharedState.AreaPerLengthFactor;
            SharedState.PlateShearSteelRatios[(int)section, 3] = Optimizer.Max(stageRatio, requiredArea / (double)wallLength) * 100.0;
            SharedState.PlateShears[(int)section, 3] = stageValueA;
            SharedState.PlateShearCapacities[(int)section, 3] = stageValueB;
            SharedState.PlateShearCombinations[(int)section, 3] = checked((short)stageIndex);
            if (stageAdequate)
            {
                SharedState.PlateShearStatuses[(int)section, 3] = 0;
            }
            else
            {
                SharedState.PlateShearStatuses[(int)section, 3] = 3;
            }
        }
    }
}
