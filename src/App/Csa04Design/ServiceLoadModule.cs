/*
 * Builds the per-node envelope of the service combinations, clears the shared DesignModule state
 * between sessions, and drives one design run. All data passes through static DesignModule fields:
 * the MessageLogger setters fill the inputs, RunDesign runs the three design stages in a fixed
 * order, and the MessageLogger getters read the results. Errors inside a stage are raised as VB
 * error 6 with ErrorText set, and RunDesign turns them into a return value of 1.
 * MessageLogger.ClearModel calls ResetSessionData and then ClearResultArrays, which leaves every
 * count at 0 and every array null until the inputs are set again.
 */
namespace App.Csa04Design
{
    /// <summary>
    /// Builds the service-load envelope: for each node, the max and min of three result
    /// components over all service combinations, plus which combination set each one.
    /// </summary>
    internal static class ServiceLoadModule
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static void CalculateServiceLoadEnvelope()
        {
            // These six values are declared once, outside both loops, and each
            // ReadServiceLoadResults call overwrites them. The envelope compares only the first
            // three, as the x, y and z components in that order.
            float num = default(float);
            float num2 = default(float);
            float num3 = default(float);
            float num4 = default(float);
            float num5 = default(float);
            float num6 = default(float);
            // Each array is sized NodeCount + 1 so node n sits at index n and slot 0 stays 0.
            // GetEnvelopedNodeDisplacements bounds its node index by MaxDx.Length, so NodeCount is
            // the last node it accepts.
            DesignModule.MaxDx = new double[checked(DesignModule.NodeCount + 1)];
            DesignModule.MaxDxCombination = new short[checked(DesignModule.NodeCount + 1)];
            DesignModule.MinDx = new double[checked(DesignModule.NodeCount + 1)];
            DesignModule.MinDxCombination = new short[checked(DesignModule.NodeCount + 1)];
            DesignModule.MaxDy = new double[checked(DesignModule.NodeCount + 1)];
            DesignModule.MaxDyCombination = new short[checked(DesignModule.NodeCount + 1)];
            DesignModule.MinDy = new double[checked(DesignModule.NodeCount + 1)];
            DesignModule.MinDyCombination = new short[checked(DesignModule.NodeCount + 1)];
            DesignModule.MaxDz = new double[checked(DesignModule.NodeCount + 1)];
            DesignModule.MaxDzCombination = new short[checked(DesignModule.NodeCount + 1)];
            DesignModule.MinDz = new double[checked(DesignModule.NodeCount + 1)];
            DesignModule.MinDzCombination = new short[checked(DesignModule.NodeCount + 1)];
            // num7 stays 0 while no service combination has been found; 0 is never a valid 1-based
            // combination index.
            short num7 = 0;
            short num8 = DesignModule.CombinationCount;
            short num9 = 1;
            // The first combination with CombinationLevels 0 is taken as the service default. It is
            // stored as the governing index wherever no value beats zero.
            while (num9 <= num8)
            {
                if (DesignModule.CombinationLevels[num9] == 0)
                {
                    num7 = num9;
                    break;
                }

                num9 = checked((short)unchecked(num9 + 1));
            }

            // Raise(6) throws, so no node is processed. RunDesign catches the error and keeps this
            // message because ErrorText is no longer empty. The arrays allocated above remain
            // allocated and filled with zeros.
            if (num7 == 0)
            {
                DesignModule.ErrorText = "There is no Service-load combination defined";
                Microsoft.VisualBasic.Information.Err().Clear();
                Microsoft.VisualBasic.Information.Err().Raise(6);
            }

            short num10 = DesignModule.NodeCount;
            for (short num11 = 1; num11 <= num10; num11 = checked((short)unchecked(num11 + 1)))
            {
                // The counter shows the current node over the total, for example "3/12".
                string text = num11.ToString() + "/" + DesignModule.NodeCount.ToString();
                // DoEvents lets pending window messages run, so the counter repaints and input on
                // the progress form is handled before WaitWhileSuspended is called.
                System.Windows.Forms.Application.DoEvents();
                DesignModule.WaitWhileSuspended();
                string text2 = text;
                DesignModule.ShowCounterText(ref text2);
                // Extremes start at 0, not at the first value. A maximum therefore never goes
                // below 0 and a minimum never above 0, and all-negative or all-positive data leave
                // the default index on one side.
                DesignModule.MaxDx[num11] = 0.0;
                DesignModule.MaxDxCombination[num11] = num7;
                DesignModule.MinDx[num11] = 0.0;
                DesignModule.MinDxCombination[num11] = num7;
                DesignModule.MaxDy[num11] = 0.0;
                DesignModule.MaxDyCombination[num11] = num7;
                DesignModule.MinDy[num11] = 0.0;
                DesignModule.MinDyCombination[num11] = num7;
                DesignModule.MaxDz[num11] = 0.0;
                DesignModule.MaxDzCombination[num11] = num7;
                DesignModule.MinDz[num11] = 0.0;
                DesignModule.MinDzCombination[num11] = num7;
                short num12 = DesignModule.CombinationCount;
                num9 = 1;
                while (true)
                {
                    if (num9 > num12)
                    {
                        break;
                    }

                    // Combinations with any level other than 0 are skipped, so an ultimate
                    // combination never enters the service envelope.
                    if (DesignModule.CombinationLevels[num9] == 0)
                    {
                        // The reader is the solver that MessageLogger.RunDesign stored in
                        // ActiveSettings. It is called with the 1-based node and combination
                        // indices.
                        byte b = DesignModule.ActiveSettings.ReadServiceLoadResults(num11, num9, ref num, ref num2, ref num3, ref num4, ref num5, ref num6);
                        if (b == 1)
                        {
                            // ErrorText is emptied rather than given a message. RunDesign then
                            // stores the exception's own message, unless DesignState is 2.
                            DesignModule.ErrorText = "";
                            Microsoft.VisualBasic.Information.Err().Clear();
                            Microsoft.VisualBasic.Information.Err().Raise(6);
                        }

                        // Strict comparisons mean that with ties, the earliest combination
                        // reaching the extreme is kept.
                        if ((double)num > DesignModule.MaxDx[num11])
                        {
                            // Example: service combinations 2 and 4 give dx 0.2 and 0.5. MaxDx
                            // ends at 0.5 with combination 4. MinDx stays 0 with combination 2,
                            // the default, because neither value is below 0.
                            DesignModule.MaxDx[num11] = num;
                            DesignModule.MaxDxCombination[num11] = num9;
                        }

                        if ((double)num < DesignModule.MinDx[num11])
                        {
                            DesignModule.MinDx[num11] = num;
                            DesignModule.MinDxCombination[num11] = num9;
                        }

                        if ((double)num2 > DesignModule.MaxDy[num11])
                        {
                            DesignModule.MaxDy[num11] = num2;
                            DesignModule.MaxDyCombination[num11] = num9;
                        }

                        if ((double)num2 < DesignModule.MinDy[num11])
                        {
                            DesignModule.MinDy[num11] = num2;
                            DesignModule.MinDyCombination[num11] = num9;
                        }

                        if ((double)num3 > DesignModule.MaxDz[num11])
                        {
                            DesignModule.MaxDz[num11] = num3;
                            DesignModule.MaxDzCombination[num11] = num9;
                        }

                        if ((double)num3 < DesignModule.MinDz[num11])
                        {
                            DesignModule.MinDz[num11] = num3;
                            DesignModule.MinDzCombination[num11] = num9;
                        }
                    }

                    num9 = checked((short)unchecked(num9 + 1));
                }
            }
        }

        /// <summary>
        /// Drops the input arrays so they are rebuilt on the next load. Code reading them
        /// afterwards gets null.
        /// </summary>
        public static void ClearResultArrays()
        {
            // These are the input arrays that SetNumberOfPlates, SetNumberOfStiffeners and
            // SetNumberOfLoadCombinations allocate. Those calls must run again before their
            // setters or a new run. If a count is nonzero while its array is null, a later run
            // throws NullReferenceException, which RunDesign reports as status 1 with the
            // exception message.
            DesignModule.CombinationLevels = null;
            DesignModule.PlateThickness = null;
            DesignModule.PlateConcreteStrength = null;
            DesignModule.PlatePrecast = null;
            DesignModule.PlateYieldStrength = null;
            DesignModule.PlateSteelModulus = null;
            DesignModule.PlateMinHorizontalRatio = null;
            DesignModule.PlateMaxHorizontalRatio = null;
            DesignModule.PlateMinVerticalRatio = null;
            DesignModule.PlateMaxVerticalRatio = null;
            DesignModule.PlateCovers = null;
            DesignModule.StiffenerSectionType = null;
            DesignModule.StiffenerWebHeight = null;
            DesignModule.StiffenerWebWidth = null;
            DesignModule.StiffenerConcreteStrength = null;
            DesignModule.StiffenerPrecast = null;
            DesignModule.StiffenerUnitWeight = null;
            DesignModule.StiffenerYieldStrength = null;
            DesignModule.StiffenerSteelModulus = null;
            DesignModule.StiffenerMinRatio = null;
            DesignModule.StiffenerMaxRatio = null;
            DesignModule.StiffenerBarArrangement = null;
            DesignModule.StiffenerLongitudinalCovers = null;
            DesignModule.StiffenerTransverseCovers = null;
            DesignModule.StiffenerProjection = null;
            DesignModule.StiffenerFlangeWidths = null;
            DesignModule.StiffenerFlangeThicknesses = null;
            DesignModule.PlateOneCurtainInThickWalls = null;
            DesignModule.PlateAllowBelowMinimum = null;
            DesignModule.PlateConcreteModulus = null;
            DesignModule.PlateUnitWeight = null;
        }

        /// <summary>
        /// Resets the counts to 0 and releases the result arrays. Anything sized from the counts
        /// must be reallocated before reuse.
        /// </summary>
        public static void ResetSessionData()
        {
            // With the flag at 0, GetDesignStatus reports an incomplete design until a new run
            // succeeds or LoadResults reads the flag back from a file.
            DesignModule.DesignCompletedFlag = 0;
            // With the counts at 0, every MessageLogger setter rejects every index. For example,
            // SetPlate(1, ...) returns 1 until SetNumberOfPlates runs.
            DesignModule.CombinationCount = 0;
            DesignModule.NodeCount = 0;
            DesignModule.PlateCount = 0;
            DesignModule.StiffenerCount = 0;
            // The MessageLogger getters test one of these arrays for null and return 1 when it is
            // null. For example, GetEnvelopedNodeDisplacements tests MaxDx and GetPlateDesign
            // tests PlateSteelAreas.
            DesignModule.MaxDx = null;
            DesignModule.MaxDxCombination = null;
            DesignModule.MinDx = null;
            DesignModule.MinDxCombination = null;
            DesignModule.MaxDy = null;
            DesignModule.MaxDyCombination = null;
            DesignModule.MinDy = null;
            DesignModule.MinDyCombination = null;
            DesignModule.MaxDz = null;
            DesignModule.MaxDzCombination = null;
            DesignModule.MinDz = null;
            DesignModule.MinDzCombination = null;
            DesignModule.PlateFlexureAreaH = null;
            DesignModule.PlateFlexureRatioH = null;
            DesignModule.PlateFlexureCombinationH = null;
            DesignModule.PlateMomentH = null;
            DesignModule.PlateAxialH = null;
            DesignModule.PlateFlexureStatusH = null;
            DesignModule.PlateFlexureAreaV = null;
            DesignModule.PlateFlexureRatioV = null;
            DesignModule.PlateFlexureCombinationV = null;
            DesignModule.PlateMomentV = null;
            DesignModule.PlateAxialV = null;
            DesignModule.PlateFlexureStatusV = null;
            DesignModule.PlateShearSteelAreas = null;
            DesignModule.PlateShearSteelRatios = null;
            DesignModule.PlateShearCombinations = null;
            DesignModule.PlateShears = null;
            DesignModule.PlateShearCapacities = null;
            DesignModule.PlateShearStatuses = null;
            DesignModule.PlateSteelAreas = null;
            DesignModule.PlateSteelRatios = null;
            DesignModule.PlateCombinations = null;
            DesignModule.PlateStatuses = null;
            // This group is cleared only when CrackingRatiosEnabled is nonzero. Otherwise it survives the
            // reset.
            if (DesignModule.CrackingRatiosEnabled != 0)
            {
                // GetCrackingRatios and SetCrackingRatios test FloatGridIi, so once this group is
                // cleared both return 1.
                DesignModule.FloatGridIg = null;
                DesignModule.FloatGridIh = null;
                DesignModule.FloatGridIi = null;
                DesignModule.FloatGridIj = null;
            }
            // UltimateLoadModule.CalculateUltimateLoads allocates all of these stiffener arrays
            // again on each run, sized StiffenerCount + 1.
            DesignModule.StiffenerFlexureArea = null;
            DesignModule.StiffenerFlexureRatio = null;
            DesignModule.StiffenerFlexureCombination = null;
            DesignModule.StiffenerMoment2 = null;
            DesignModule.StiffenerMoment3 = null;
            DesignModule.StiffenerFlexureAxial = null;
            DesignModule.StiffenerFlexureStatus = null;
            DesignModule.StiffenerShearAreaY = null;
            DesignModule.StiffenerShearCombinationY = null;
            DesignModule.StiffenerShearAxialY = null;
            DesignModule.StiffenerShearTorsionY = null;
            DesignModule.StiffenerShearY = null;
            DesignModule.StiffenerShearSpacingY = null;
            DesignModule.StiffenerShearAreaZ = null;
            DesignModule.StiffenerShearCombinationZ = null;
            DesignModule.StiffenerShearAxialZ = null;
            DesignModule.StiffenerShearTorsionZ = null;
            DesignModule.StiffenerShearZ = null;
            DesignModule.StiffenerShearSpacingZ = null;
            DesignModule.StiffenerTorsionTransverse = null;
            DesignModule.StiffenerTorsionLongitudinal = null;
            DesignModule.StiffenerTorsionCombination = null;
            DesignModule.StiffenerTorsionAxial = null;
            DesignModule.StiffenerTorsion = null;
            DesignModule.StiffenerTorsionShear = null;
            DesignModule.ShortBufferJk = null;
            DesignModule.StiffenerTorsionSpacing = null;
            DesignModule.StiffenerShearTorsionStatus = null;
        }

        /// <summary>
        /// The design run: the service envelope of the node displacements, then every plate
        /// element and every stiffener over the ultimate combinations. Returns 0 when it completed
        /// and 1 when it stopped (no combination of a level, a solver error or a cancel), with the
        /// reason in ErrorText.
        /// </summary>
        public static byte RunDesign(App.Support.DesignInput input)
        {
            try
            {
                string text = "Displacement envelopes";
                DesignModule.SetStatusText(ref text);
                // The envelope runs first. If it raises, the plates and stiffeners are not
                // designed in this run.
                CalculateServiceLoadEnvelope();
                text = "Designing plates";
                DesignModule.SetStatusText(ref text);
                SectionAnalysis.RunFullAnalysis();
                text = "Designing stiffeners";
                DesignModule.SetStatusText(ref text);
                // The stiffener stage raises its own error when no combination has level 1. That
                // message survives the catch below because ErrorText is then non-empty.
                UltimateLoadModule.CalculateUltimateLoads();
                // 0 is returned only when all three stages finish without an exception.
                // MessageLogger.RunDesign then sets DesignCompletedFlag to 1.
                return 0;
            }
            catch (System.Exception ex)
            {
                // When DesignState is 2 and ErrorText is empty, the message stays empty, so
                // MessageLogger.RunDesign posts nothing.
                if (string.IsNullOrEmpty(DesignModule.ErrorText) && DesignModule.DesignState != 2)
                {
                    DesignModule.ErrorText = ex.Message;
                }
                // Arrays filled by stages that finished before the failure are left as they are,
                // while DesignCompletedFlag stays 0.
                return 1;
            }
        }

        /// <summary>
        /// Returns b when the values are equal.
        /// </summary>
        public static double Larger(double a, double b)
        {
            // Any comparison with NaN is false, so b is returned whenever either argument is NaN.
            // For example, Larger(3, 5) is 5 and Larger(NaN, 1) is 1.
            double result = ((!(a > b)) ? b : a);
            return result;
        }

        /// <summary>
        /// Returns a only when it lies in [0, b]. Otherwise it returns b, so a negative a is always
        /// replaced.
        /// </summary>
        public static double SelectBounded(double a, double b)
        {
            // Examples: SelectBounded(2, 5) is 2, SelectBounded(7, 5) is 5 and SelectBounded(-1,
            // 5) is 5. A NaN in a fails both comparisons, so it is returned unchanged.
            double result = ((a > b || a < 0.0) ? b : a);
            return result;
        }
    }
}
