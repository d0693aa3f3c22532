/*
 * For each stiffener, CalculateUltimateLoads copies geometry and materials into the static
 * SectionSolver fields, converted to N, mm and MPa by the DesignModule factors. It then runs four
 * stages that share that state: flexure (EstimateBounds, RefineLimit), shear in one direction,
 * shear in the other, and the total demand of WallShearCalculator. Before each stage it rereads
 * every combination through DesignModule.ActiveSettings.ReadUltimateLoadResults into the
 * SectionSolver tables that stage uses. SectionSolver.Status gates the stages, and each stage's
 * results are converted back to input units and stored in the DesignModule stiffener arrays.
 */
namespace App.Csa04Design
{
    /// <summary>
    /// Per wall section, runs every ultimate-load combination through the section solver and stores
    /// capacity, shear in both directions and total demand, each with its governing combination and
    /// status. All result arrays are 1-based and sized StiffenerCount + 1, so index 0 is never used.
    /// </summary>
    internal static class UltimateLoadModule
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static void CalculateUltimateLoads()
        {
            // Scratch buffers for one combination's results: slots 1 and 2 receive the two values
            // of each quantity, and slot 0 stays unused. The passes below use a, e and f; then b
            // and d; then c; then b and c.
            float[] a = new float[3];
            float[] b = new float[3];
            float[] c = new float[3];
            float[] d = new float[3];
            float[] e = new float[3];
            float[] f = new float[3];
            // All stiffener result arrays are replaced, so results from an earlier run or from
            // LoadResults are discarded even if this run stops early.
            DesignModule.StiffenerTorsionFlag = new byte[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerFlexureArea = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerFlexureRatio = new float[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerFlexureCombination = new short[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerMoment2 = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerMoment3 = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerFlexureAxial = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerFlexureStatus = new short[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearAreaY = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearCombinationY = new short[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearAxialY = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearTorsionY = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearY = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearSpacingY = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearAreaZ = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearCombinationZ = new short[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearAxialZ = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearTorsionZ = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearZ = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearSpacingZ = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerTorsionTransverse = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerTorsionLongitudinal = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerTorsionCombination = new short[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerTorsionAxial = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerTorsion = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerTorsionShear = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.ShortBufferJk = new short[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerTorsionSpacing = new double[checked(DesignModule.StiffenerCount + 1)];
            DesignModule.StiffenerShearTorsionStatus = new short[checked(DesignModule.StiffenerCount + 1)];
            // Per-combination tables with rows 1 to CombinationCount and columns 1 and 2 for the
            // two slots of each read; row 0 and column 0 are unused.
            SectionSolver.Strains = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.SectionMoments = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.SectionForces = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.ForceX = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.ForceY = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.ResidualY = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.Weights = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.Demand = new double[checked(DesignModule.CombinationCount + 1), 3];
            SectionSolver.Curvatures = new double[checked(DesignModule.CombinationCount + 1)];
            // Flag ends as the first combination whose CombinationLevels entry is 1, or 0 when none
            // is. It is the default governing combination for every section.
            SectionSolver.Flag = 0;
            // Example: CombinationLevels 0, 1, 1 for combinations 1 to 3 stops the search with
            // Flag = 2.
            short num = DesignModule.CombinationCount;
            short num2 = 1;
            while (true)
            {
                if (num2 > num)
                {
                    break;
                }
                // Only a level of exactly 1 counts as ultimate; level 0 (service) and any other
                // value are passed over.
                if (DesignModule.CombinationLevels[num2] == 1)
                {
                    SectionSolver.Flag = num2;
                    break;
                }
                num2 = checked((short)unchecked(num2 + 1));
            }
            // New arrays are already zero, so this loop chiefly sets the four combination fields
            // to Flag, and a stiffener that fails early still reports that combination.
            short num3 = DesignModule.StiffenerCount;
            short num4 = 1;
            while (true)
            {
                if (num4 > num3)
                {
                    break;
                }
                DesignModule.StiffenerTorsionFlag[num4] = 0;
                DesignModule.StiffenerFlexureArea[num4] = 0.0;
                DesignModule.StiffenerFlexureRatio[num4] = 0f;
                DesignModule.StiffenerFlexureCombination[num4] = SectionSolver.Flag;
                DesignModule.StiffenerMoment2[num4] = 0.0;
                DesignModule.StiffenerMoment3[num4] = 0.0;
                DesignModule.StiffenerFlexureAxial[num4] = 0.0;
                DesignModule.StiffenerFlexureStatus[num4] = 0;
                DesignModule.StiffenerShearAreaY[num4] = 0.0;
                DesignModule.StiffenerShearCombinationY[num4] = SectionSolver.Flag;
                DesignModule.StiffenerShearAxialY[num4] = 0.0;
                DesignModule.StiffenerShearTorsionY[num4] = 0.0;
                DesignModule.StiffenerShearY[num4] = 0.0;
                DesignModule.StiffenerShearSpacingY[num4] = 0.0;
                DesignModule.StiffenerShearAreaZ[num4] = 0.0;
                DesignModule.StiffenerShearCombinationZ[num4] = SectionSolver.Flag;
                DesignModule.StiffenerShearAxialZ[num4] = 0.0;
                DesignModule.StiffenerShearTorsionZ[num4] = 0.0;
                DesignModule.StiffenerShearZ[num4] = 0.0;
                DesignModule.StiffenerShearSpacingZ[num4] = 0.0;
                DesignModule.StiffenerTorsionTransverse[num4] = 0.0;
                DesignModule.StiffenerTorsionLongitudinal[num4] = 0.0;
                DesignModule.StiffenerTorsionCombination[num4] = SectionSolver.Flag;
                DesignModule.StiffenerTorsionAxial[num4] = 0.0;
                DesignModule.StiffenerTorsion[num4] = 0.0;
                DesignModule.StiffenerTorsionShear[num4] = 0.0;
                DesignModule.StiffenerTorsionSpacing[num4] = 0.0;
                DesignModule.StiffenerShearTorsionStatus[num4] = 0;
                num4 = checked((short)unchecked(num4 + 1));
            }

            // Raising VB error 6 with ErrorText set hands the message to the caller's error
            // handling. Nothing below runs without at least one ultimate combination.
            if (SectionSolver.Flag == 0)
            {
                DesignModule.ErrorText = "There is no ultimate-load combination defined";
                Microsoft.VisualBasic.Information.Err().Clear();
                Microsoft.VisualBasic.Information.Err().Raise(6);
            }

            // Main loop over stiffeners 1 to StiffenerCount; num4 is the current stiffener for
            // everything below.
            short num5 = DesignModule.StiffenerCount;
            num4 = 1;
            while (true)
            {
                if (num4 > num5)
                {
                    break;
                }

                // Progress text is current over total, e.g. "3/12", passed through a copy so the
                // by-ref call cannot alter text; DoEvents lets pending window messages be
                // processed before WaitWhileSuspended and the section work.
                string text = num4.ToString() + "/" + DesignModule.StiffenerCount.ToString();
                string text2 = text;
                DesignModule.ShowCounterText(ref text2);
                System.Windows.Forms.Application.DoEvents();
                DesignModule.WaitWhileSuspended();
                // Status starts at 0 for each stiffener; a nonzero value from any later check or
                // solver call skips the stages that test it.
                SectionSolver.Status = 0;
                SectionSolver.Shape = DesignModule.StiffenerSectionType[num4];
                // Depth takes the web width and Width the web height, both scaled by LengthFactor
                // (m to mm when metric); the flange values are copied without that factor.
                SectionSolver.Depth = DesignModule.StiffenerWebWidth[num4] * DesignModule.LengthFactor;
                SectionSolver.Width = DesignModule.StiffenerWebHeight[num4] * DesignModule.LengthFactor;
                SectionSolver.SupportMode = DesignModule.StiffenerProjection[num4];
                SectionSolver.FlangeWidth[1] = DesignModule.StiffenerFlangeWidths[num4, 1];
                SectionSolver.FlangeWidth[2] = DesignModule.StiffenerFlangeWidths[num4, 2];
                SectionSolver.FlangeThickness[1] = DesignModule.StiffenerFlangeThicknesses[num4, 1];
                SectionSolver.FlangeThickness[2] = DesignModule.StiffenerFlangeThicknesses[num4, 2];
                // Variant 1 marks a flanged section (either flange width above 0.0001); it later
                // skips the first shear direction.
                SectionSolver.Variant = 0;
                if (SectionSolver.FlangeWidth[1] > 0.0001 | SectionSolver.FlangeWidth[2] > 0.0001)
                {
                    SectionSolver.Variant = 1;
                }

                // The three limits come from the same input scaled by StressFactor, each capped by
                // its own ceiling (Ka, Kb, Kc) before the SteelFactor factor. Capping before
                // scaling means the caps apply to unfactored values.
                SectionSolver.Thickness = DesignModule.StiffenerYieldStrength[num4] * DesignModule.StressFactor;
                if (SectionSolver.Thickness > DesignModule.FloatValueKa)
                {
                    SectionSolver.Thickness = DesignModule.FloatValueKa;
                }

                SectionSolver.Thickness *= DesignModule.SteelFactor;
                SectionSolver.SecondaryThickness = DesignModule.StiffenerYieldStrength[num4] * DesignModule.StressFactor;
                if (SectionSolver.SecondaryThickness > DesignModule.FloatValueKb)
                {
                    SectionSolver.SecondaryThickness = DesignModule.FloatValueKb;
                }

                SectionSolver.SecondaryThickness *= DesignModule.SteelFactor;
                SectionSolver.Ratio = DesignModule.StiffenerYieldStrength[num4] * DesignModule.StressFactor;
                if (SectionSolver.Ratio > DesignModule.FloatValueKc)
                {
                    SectionSolver.Ratio = DesignModule.FloatValueKc;
                }

                SectionSolver.Ratio *= DesignModule.SteelFactor;

                // Thickness and Stiffness both carry SteelFactor, so it cancels in UpperLimit: a
                // capped yield of 400 MPa over 200000 MPa gives 0.002. LowerLimit is the same with
                // the Kb cap and a minus sign.
                SectionSolver.Stiffness = DesignModule.SteelFactor * DesignModule.StiffenerSteelModulus[num4] * DesignModule.StressFactor;
                // Both limits divide by Stiffness, so a zero StiffenerSteelModulus entry gives infinities
                // here. LowerLimit is negative by construction.
                SectionSolver.UpperLimit = SectionSolver.Thickness / SectionSolver.Stiffness;
                SectionSolver.LowerLimit = (0.0 - SectionSolver.SecondaryThickness) / SectionSolver.Stiffness;

                // num6 is the stiffener's concrete strength in MPa. Example: 30 MPa gives factor A
                // 0.805 and factor B 0.895, so Hardening = 0.805 × material factor × 30.
                double num6 = DesignModule.StiffenerConcreteStrength[num4] * DesignModule.StressFactor;
                float num7 = ReductionFactors.ComputeReductionFactorA((float)num6);
                SectionSolver.Damping = ReductionFactors.ComputeReductionFactorB((float)num6);
                SectionSolver.Hardening = num7 * WallDesignDefaults.GetMaterialFactor(DesignModule.StiffenerPrecast[num4]) * num6;
                SectionSolver.Spacing = num6;
                // Spacing is capped at ConcreteStrengthCap before the square root and material factor.
                // Load therefore uses the capped value while Hardening uses the uncapped num6.
                if (SectionSolver.Spacing > DesignModule.ConcreteStrengthCap)
                {
                    SectionSolver.Spacing = DesignModule.ConcreteStrengthCap;
                }

                // Example with 30 MPa below the cap: Load = material factor × 5.477 and Spacing =
                // material factor × 30.
                SectionSolver.Load = WallDesignDefaults.GetMaterialFactor(DesignModule.StiffenerPrecast[num4]) * System.Math.Sqrt(SectionSolver.Spacing);
                SectionSolver.Spacing = WallDesignDefaults.GetMaterialFactor(DesignModule.StiffenerPrecast[num4]) * SectionSolver.Spacing;

                // Unit weight becomes a density before the lookup: metric 23.5 kN/m3 × 101.9716 ≈
                // 2396 kg/m3. The looked-up factor multiplies both the capped, material-factored
                // Spacing (into Moment) and Load (into Mass).
                double num9 = DesignModule.StiffenerUnitWeight[num4] * DesignModule.DensityFactor;
                double num10 = SectionSolver.LookupFactor(ref num9);
                SectionSolver.Moment = num10 * SectionSolver.Spacing;
                SectionSolver.Mass = num10 * SectionSolver.Load;

                // num6 is converted back to unscaled units for the modulus lookup, and the result
                // is rescaled by StressFactor.
                float num11 = (float)(num6 / DesignModule.StressFactor);
                // Metric example: 30 MPa / 0.001 = 30000, the kPa value SetStiffener stored,
                // narrowed to float for the call.
                SectionSolver.Pressure = WallDesignDefaults.GetElasticModulus(ref num11, ref DesignModule.StiffenerPrecast[num4]) * DesignModule.StressFactor;
                // Longitudinal top-bottom cover goes to WidthCoverTop and left-right to
                // LengthCoverTop; transverse top-bottom goes to WidthCoverBottom and left-right to
                // LengthCoverBottom; each is scaled to mm.
                SectionSolver.EdgeMode = DesignModule.StiffenerBarArrangement[num4];
                SectionSolver.WidthCoverTop = DesignModule.StiffenerLongitudinalCovers[num4, 2] * DesignModule.LengthFactor;
                SectionSolver.LengthCoverTop = DesignModule.StiffenerLongitudinalCovers[num4, 1] * DesignModule.LengthFactor;
                SectionSolver.WidthCoverBottom = DesignModule.StiffenerTransverseCovers[num4, 2] * DesignModule.LengthFactor;
                SectionSolver.LengthCoverBottom = DesignModule.StiffenerTransverseCovers[num4, 1] * DesignModule.LengthFactor;
                // Arrangement 3 replaces the covers of the longer side so both directions leave
                // the same inner dimension: Depth 600, Width 400, WidthCoverTop 40 gives
                // LengthCoverTop 40 + 100 = 140, leaving 320 each way. When Width is larger, the
                // width covers grow instead.
                if (SectionSolver.EdgeMode == 3)
                {
                    if (SectionSolver.Depth >= SectionSolver.Width)
                    {
                        SectionSolver.LengthCoverTop = SectionSolver.WidthCoverTop + 0.5 * (SectionSolver.Depth - SectionSolver.Width);
                        SectionSolver.LengthCoverBottom = SectionSolver.WidthCoverBottom + 0.5 * (SectionSolver.Depth - SectionSolver.Width);
                    }
                    else
                    {
                        SectionSolver.LengthCoverTop = SectionSolver.WidthCoverTop;
                        SectionSolver.LengthCoverBottom = SectionSolver.WidthCoverBottom;
                        SectionSolver.WidthCoverTop = SectionSolver.LengthCoverTop + 0.5 * (SectionSolver.Width - SectionSolver.Depth);
                        SectionSolver.WidthCoverBottom = SectionSolver.LengthCoverBottom + 0.5 * (SectionSolver.Width - SectionSolver.Depth);
                    }
                }

                // Each cover is floored at 0.01 mm, so a zero or negative input reaches the checks
                // below as 0.01.
                if (SectionSolver.WidthCoverTop < 0.01)
                {
                    SectionSolver.WidthCoverTop = 0.01;
                }

                if (SectionSolver.LengthCoverTop < 0.01)
                {
                    SectionSolver.LengthCoverTop = 0.01;
                }

                if (SectionSolver.WidthCoverBottom < 0.01)
                {
                    SectionSolver.WidthCoverBottom = 0.01;
                }

                if (SectionSolver.LengthCoverBottom < 0.01)
                {
                    SectionSolver.LengthCoverBottom = 0.01;
                }

                // Any cover pair that takes all but 0.0001 of its dimension sets status 5; e.g.
                // Depth 300 with LengthCoverTop 150 gives 300 > 299.9999. Such a section skips
                // every stage and goes to the else branch below.
                if (2.0 * SectionSolver.LengthCoverTop > SectionSolver.Depth - 0.0001)
                {
                    SectionSolver.Status = 5;
                }

                if (2.0 * SectionSolver.WidthCoverTop > SectionSolver.Width - 0.0001)
                {
                    SectionSolver.Status = 5;
                }

                if (2.0 * SectionSolver.LengthCoverBottom > SectionSolver.Depth - 0.0001)
                {
                    SectionSolver.Status = 5;
                }

                if (2.0 * SectionSolver.WidthCoverBottom > SectionSolver.Width - 0.0001)
                {
                    SectionSolver.Status = 5;
                }

                if (SectionSolver.Status == 0)
                {
                    // Ratios arrive in percent, so 1 becomes 0.01. A minimum above the maximum
                    // sets status 6, which skips the flexure solver but, because Status is reset
                    // later, not the shear stages.
                    SectionSolver.MinRatio = DesignModule.StiffenerMinRatio[num4] / 100.0;
                    SectionSolver.MaxRatio = DesignModule.StiffenerMaxRatio[num4] / 100.0;
                    if (SectionSolver.MinRatio > SectionSolver.MaxRatio)
                    {
                        SectionSolver.Status = 6;
                    }

                    // These defaults are what gets stored when EstimateBounds or RefineLimit is
                    // skipped.
                    SectionSolver.AxialCapacity = 0.0;
                    SectionSolver.ReinforcementRatio = 0.0;
                    SectionSolver.GoverningCombination = SectionSolver.Flag;
                    SectionSolver.MomentX = 0.0;
                    SectionSolver.MomentY = 0.0;
                    SectionSolver.AxialForce = 0.0;
                    // InitializeTables is called even when Status is already 6.
                    SectionSolver.InitializeTables();

                    // First pass: every combination, service or ultimate, is read; a is scaled by
                    // ForceFactor into Strains, e and f by MomentFactor into ForceX and ForceY.
                    short num12 = DesignModule.CombinationCount;
                    num2 = 1;
                    while (true)
                    {
                        if (num2 > num12)
                        {
                            break;
                        }

                        // Each call fills slots 1 and 2 of all six buffers for this stiffener and
                        // combination; a return of 1 raises error 6 with an empty ErrorText.
                        int num13 = DesignModule.ActiveSettings.ReadUltimateLoadResults(num4, num2, ref a[1], ref b[1], ref c[1], ref d[1], ref e[1], ref f[1], ref a[2], ref b[2], ref c[2], ref d[2], ref e[2], ref f[2]);
                        if (num13 == 1)
                        {
                            DesignModule.ErrorText = "";
                            Microsoft.VisualBasic.Information.Err().Clear();
                            Microsoft.VisualBasic.Information.Err().Raise(6);
                        }

                        int num14 = 1;
                        do
                        {
                            // Only a, e and f are used in this pass; the b, c and d values just
                            // read are discarded and read again by later passes.
                            SectionSolver.Strains[num2, num14] = a[num14] * DesignModule.ForceFactor;
                            SectionSolver.ForceX[num2, num14] = e[num14] * DesignModule.MomentFactor;
                            SectionSolver.ForceY[num2, num14] = f[num14] * DesignModule.MomentFactor;
                            num14++;
                        }
                        while (num14 <= 2);

                        // Only ultimate combinations fill Curvatures and Demand. Curvatures is the
                        // larger of 10 and 0.01·|Strains[combination, 1]|: an a value of 2000 kN
                        // becomes 2,000,000 N and gives 20,000.
                        if (DesignModule.CombinationLevels[num2] == 1)
                        {
                            SectionSolver.Curvatures[num2] = 10.0;
                            if (SectionSolver.Curvatures[num2] < 0.01 * System.Math.Abs(SectionSolver.Strains[num2, 1]))
                            {
                                SectionSolver.Curvatures[num2] = 0.01 * System.Math.Abs(SectionSolver.Strains[num2, 1]);
                            }

                            int num15 = 1;
                            while (true)
                            {
                                // A ForceY smaller than 0.0001 in size is replaced in the table
                                // itself by +0.0001, keeping the ratio finite; Demand is then an
                                // angle from 0 to just under π/2, and equal moments give π/4.
                                if (System.Math.Abs(SectionSolver.ForceY[num2, num15]) < 0.0001)
                                {
                                    SectionSolver.ForceY[num2, num15] = 0.0001;
                                }

                                SectionSolver.Demand[num2, num15] = System.Math.Atan(System.Math.Abs(SectionSolver.ForceX[num2, num15]) / System.Math.Abs(SectionSolver.ForceY[num2, num15]));
                                num15++;
                                if (num15 > 2)
                                {
                                    break;
                                }
                            }
                        }

                        num2 = checked((short)unchecked(num2 + 1));
                    }

                    // RefineLimit runs only when EstimateBounds leaves Status at 0.
                    if (SectionSolver.Status == 0)
                    {
                        SectionSolver.EstimateBounds();
                    }

                    if (SectionSolver.Status == 0)
                    {
                        SectionSolver.RefineLimit();
                    }

                    // Results go back to input units: AxialCapacity 1000 × AreaFactor 1e-6 = 0.001
                    // m2, which GetStiffenerFlexure divides by SectionLength squared to report
                    // 1000 mm2 again; ReinforcementRatio 0.012 is stored as 1.2 percent.
                    DesignModule.StiffenerFlexureArea[num4] = SectionSolver.AxialCapacity * DesignModule.AreaFactor;
                    DesignModule.StiffenerFlexureRatio[num4] = (float)(SectionSolver.ReinforcementRatio * 100.0);
                    DesignModule.StiffenerFlexureCombination[num4] = SectionSolver.GoverningCombination;
                    // MomentX feeds StiffenerMoment2 and MomentY feeds StiffenerMoment3; with
                    // metric factors 150,000,000 N mm is stored as 150 kN m, and an AxialForce of
                    // 1,200,000 N as 1200 kN.
                    DesignModule.StiffenerMoment2[num4] = SectionSolver.MomentX / DesignModule.MomentFactor;
                    DesignModule.StiffenerMoment3[num4] = SectionSolver.MomentY / DesignModule.MomentFactor;
                    DesignModule.StiffenerFlexureAxial[num4] = SectionSolver.AxialForce / DesignModule.ForceFactor;
                    DesignModule.StiffenerFlexureStatus[num4] = SectionSolver.Status;

                    // ComputeGeometry runs whatever status the flexure stage left.
                    SectionSolver.ComputeGeometry();
                    // Status is reset after the capacity results are stored. A capacity-stage
                    // failure then does not block the shear checks, and it stays recorded in
                    // StiffenerFlexureStatus.
                    SectionSolver.Status = 0;
                    // Second pass: b goes to SectionForces and d to SectionMoments, converted to N
                    // and N mm, for the first shear direction.
                    short num16 = DesignModule.CombinationCount;
                    num2 = 1;
                    while (true)
                    {
                        if (num2 > num16)
                        {
                            break;
                        }

                        int num13 = DesignModule.ActiveSettings.ReadUltimateLoadResults(num4, num2, ref a[1], ref b[1], ref c[1], ref d[1], ref e[1], ref f[1], ref a[2], ref b[2], ref c[2], ref d[2], ref e[2], ref f[2]);
                        if (num13 == 1)
                        {
                            DesignModule.ErrorText = "";
                            Microsoft.VisualBasic.Information.Err().Clear();
                            Microsoft.VisualBasic.Information.Err().Raise(6);
                        }

                        int num14 = 1;
                        do
                        {
                            SectionSolver.SectionForces[num2, num14] = b[num14] * DesignModule.ForceFactor;
                            SectionSolver.SectionMoments[num2, num14] = d[num14] * DesignModule.MomentFactor;
                            num14++;
                        }
                        while (num14 <= 2);
                        num2 = checked((short)unchecked(num2 + 1));
                    }

                    // First shear direction: the web is Width (times FloatValueKn when Shape is 1)
                    // and the span is Depth. The outputs are reset first, so a skipped check
                    // stores zeros and combination Flag.
                    SectionSolver.ShearFactor = WallShearCalculator.GetPrimaryFactor();
                    SectionSolver.WebWidth = SectionSolver.Width;
                    if (SectionSolver.Shape == 1)
                    {
                        SectionSolver.WebWidth = DesignModule.FloatValueKn * SectionSolver.WebWidth;
                    }

                    SectionSolver.Span = SectionSolver.Depth;
                    // CriticalLocation −1 marks "not found". It is stored divided by LengthFactor, so
                    // an unchecked direction reports −1/LengthFactor.
                    SectionSolver.CriticalLocation = -1.0;
                    SectionSolver.ShearCapacity = 0.0;
                    SectionSolver.AxialForce = 0.0;
                    SectionSolver.Margin = 0.0;
                    SectionSolver.Tolerance = 0.0;
                    SectionSolver.GoverningCombination = SectionSolver.Flag;
                    // Flanged sections (Variant 1) skip this direction and keep the reset values;
                    // otherwise CheckShearCapacity runs with argument 1 and, if it leaves Status
                    // 0, FindGoverningShearSection runs with the stiffener's precast flag.
                    if (SectionSolver.Variant == 0)
                    {
                        byte b2 = 1;
                        WallShearCalculator.CheckShearCapacity(ref b2);
                        if (SectionSolver.Status == 0)
                        {
                            WallShearCalculator.FindGoverningShearSection(DesignModule.StiffenerPrecast[num4]);
                        }
                    }

                    // Metric example: ShearCapacity 0.5 mm2/mm × 0.001 = 0.0005 m2/m, reported by
                    // GetStiffenerShear as 500 mm2/m; a CriticalLocation of 300 mm is stored as
                    // 0.3 m. Margin is stored as the torsion and Tolerance as the shear.
                    DesignModule.StiffenerShearAreaY[num4] = SectionSolver.ShearCapacity * DesignModule.TransverseAreaPerLengthFactor;
                    DesignModule.StiffenerShearCombinationY[num4] = SectionSolver.GoverningCombination;
                    DesignModule.StiffenerShearAxialY[num4] = SectionSolver.AxialForce / DesignModule.ForceFactor;
                    DesignModule.StiffenerShearTorsionY[num4] = SectionSolver.Margin / DesignModule.MomentFactor;
                    DesignModule.StiffenerShearY[num4] = SectionSolver.Tolerance / DesignModule.ForceFactor;
                    DesignModule.StiffenerShearSpacingY[num4] = SectionSolver.CriticalLocation / DesignModule.LengthFactor;
                    DesignModule.StiffenerShearTorsionStatus[num4] = SectionSolver.Status;

                    // Third pass refills SectionForces from c; SectionMoments keeps the d values
                    // from the second pass.
                    short num17 = DesignModule.CombinationCount;
                    num2 = 1;
                    while (true)
                    {
                        if (num2 > num17)
                        {
                            break;
                        }

                        int num13 = DesignModule.ActiveSettings.ReadUltimateLoadResults(num4, num2, ref a[1], ref b[1], ref c[1], ref d[1], ref e[1], ref f[1], ref a[2], ref b[2], ref c[2], ref d[2], ref e[2], ref f[2]);
                        if (num13 == 1)
                        {
                            DesignModule.ErrorText = "";
                            Microsoft.VisualBasic.Information.Err().Clear();
                            Microsoft.VisualBasic.Information.Err().Raise(6);
                        }

                        int num14 = 1;
                        do
                        {
                            SectionSolver.SectionForces[num2, num14] = c[num14] * DesignModule.ForceFactor;
                            num14++;
                        }
                        while (num14 <= 2);
                        num2 = checked((short)unchecked(num2 + 1));
                    }

                    // Second direction: SectionForces is refilled from c and run with argument 0.
                    // StiffenerShearTorsionStatus is overwritten here, so it keeps the later status of the two
                    // directions.
                    SectionSolver.ShearFactor = WallShearCalculator.GetSecondaryFactor();
                    // The second direction swaps the roles: web from Depth, span Width. It runs
                    // for flanged sections too, but only if the first direction left Status 0;
                    // otherwise its outputs stay at the reset values and the same status is stored
                    // again.
                    SectionSolver.WebWidth = SectionSolver.Depth;
                    if (SectionSolver.Shape == 1)
                    {
                        SectionSolver.WebWidth = DesignModule.FloatValueKn * SectionSolver.WebWidth;
                    }

                    SectionSolver.Span = SectionSolver.Width;
                    SectionSolver.CriticalLocation = -1.0;
                    SectionSolver.ShearCapacity = 0.0;
                    SectionSolver.AxialForce = 0.0;
                    SectionSolver.Margin = 0.0;
                    SectionSolver.Tolerance = 0.0;
                    SectionSolver.GoverningCombination = SectionSolver.Flag;
                    if (SectionSolver.Status == 0)
                    {
                        // Argument 0 here against 1 in the first direction is the only difference
                        // in the CheckShearCapacity call.
                        byte b3 = 0;
                        WallShearCalculator.CheckShearCapacity(ref b3);
                    }

                    if (SectionSolver.Status == 0)
                    {
                        WallShearCalculator.FindGoverningShearSection(DesignModule.StiffenerPrecast[num4]);
                    }

                    // Same conversions as the first direction; the Y and Z arrays differ only in
                    // which pass and which dimensions produced them.
                    DesignModule.StiffenerShearAreaZ[num4] = SectionSolver.ShearCapacity * DesignModule.TransverseAreaPerLengthFactor;
                    DesignModule.StiffenerShearCombinationZ[num4] = SectionSolver.GoverningCombination;
                    DesignModule.StiffenerShearAxialZ[num4] = SectionSolver.AxialForce / DesignModule.ForceFactor;
                    DesignModule.StiffenerShearTorsionZ[num4] = SectionSolver.Margin / DesignModule.MomentFactor;
                    DesignModule.StiffenerShearZ[num4] = SectionSolver.Tolerance / DesignModule.ForceFactor;
                    DesignModule.StiffenerShearSpacingZ[num4] = SectionSolver.CriticalLocation / DesignModule.LengthFactor;
                    DesignModule.StiffenerShearTorsionStatus[num4] = SectionSolver.Status;
                    // Fourth pass: b goes to ResidualY and c to Weights for the total demand.
                    short num18 = DesignModule.CombinationCount;
                    num2 = 1;
                    while (true)
                    {
                        if (num2 > num18)
                        {
                            break;
                        }

                        int num13 = DesignModule.ActiveSettings.ReadUltimateLoadResults(num4, num2, ref a[1], ref b[1], ref c[1], ref d[1], ref e[1], ref f[1], ref a[2], ref b[2], ref c[2], ref d[2], ref e[2], ref f[2]);
                        if (num13 == 1)
                        {
                            DesignModule.ErrorText = "";
                            Microsoft.VisualBasic.Information.Err().Clear();
                            Microsoft.VisualBasic.Information.Err().Raise(6);
                        }

                        int num14 = 1;
                        do
                        {
                            SectionSolver.ResidualY[num2, num14] = b[num14] * DesignModule.ForceFactor;
                            SectionSolver.Weights[num2, num14] = c[num14] * DesignModule.ForceFactor;
                            num14++;
                        }
                        while (num14 <= 2);
                        num2 = checked((short)unchecked(num2 + 1));
                    }

                    // Only TotalCapacity and TotalDemandRatio are reset here;
                    // GoverningCombination, AxialForce, Margin, Tolerance and CriticalLocation
                    // carry over from the second direction, so when the demand step is skipped the
                    // torsion fields repeat those values.
                    SectionSolver.TotalCapacity = 0.0;
                    SectionSolver.TotalDemandRatio = 0.0;
                    if (SectionSolver.Status == 0)
                    {
                        // ComputeTotalSectionDemand runs only when neither shear direction left a
                        // nonzero Status.
                        WallShearCalculator.ComputeTotalSectionDemand();
                    }

                    // TotalCapacity is stored as transverse steel per length and TotalDemandRatio
                    // as longitudinal area, with the same factors as the shear and flexure areas.
                    DesignModule.StiffenerTorsionTransverse[num4] = SectionSolver.TotalCapacity * DesignModule.TransverseAreaPerLengthFactor;
                    DesignModule.StiffenerTorsionLongitudinal[num4] = SectionSolver.TotalDemandRatio * DesignModule.AreaFactor;
                    DesignModule.StiffenerTorsionCombination[num4] = SectionSolver.GoverningCombination;
                    DesignModule.StiffenerTorsionAxial[num4] = SectionSolver.AxialForce / DesignModule.ForceFactor;
                    DesignModule.StiffenerTorsion[num4] = SectionSolver.Margin / DesignModule.MomentFactor;
                    DesignModule.StiffenerTorsionShear[num4] = SectionSolver.Tolerance / DesignModule.ForceFactor;
                    DesignModule.StiffenerTorsionSpacing[num4] = SectionSolver.CriticalLocation / DesignModule.LengthFactor;
                }
                else
                {
                    // Reached only when a cover check set status 5: both statuses record it and
                    // every other result keeps its reset value.
                    DesignModule.StiffenerFlexureStatus[num4] = SectionSolver.Status;
                    DesignModule.StiffenerShearTorsionStatus[num4] = SectionSolver.Status;
                }

                num4 = checked((short)unchecked(num4 + 1));
            }
        }
    }
}
