/*
 * Computes the service envelope of node values, drives one design run over the static state in
 * DesignState, and clears that state afterwards. RunDesign calls ComputeEnvelopeBounds first. That
 * fills per-node maximum and minimum arrays over the type-0 combinations, and RunDesign then hands
 * over to WallAnalysis2.RunDesignSweep and SectionDesigner.RunDesign, turning any exception into a
 * return code of 1. ReleaseLoadArrays nulls arrays that the design steps index, such as
 * combinationTypes and the stiffener properties, so it must not run ahead of them. ResetDesignData
 * zeroes the counts and nulls the result arrays. LargerOf and SmallerOf are small comparison
 * helpers.
 */
#pragma warning disable 1591

namespace Analysis
{
    using Microsoft.VisualBasic;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    /// <summary>
    /// Holds only static members; every method works on the shared fields of DesignState rather
    /// than on instance state.
    /// </summary>
    internal sealed class DesignHelpers
    {
        /// <summary>
        /// The JIT is told not to optimize or inline this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoOptimization)]
        public static void ComputeEnvelopeBounds()
        {
            // Receive the force components filled by GetServiceForces for one node and
            // combination; forceA, forceB and forceC feed the x, y and z envelopes.
            float forceA = default;
            float forceB = default;
            float forceC = default;
            float forceD = default;
            float forceE = default;
            float forceF = default;
            // Every envelope array has nodeCount + 1 slots because nodes are numbered from 1, so
            // slot 0 is never written. Each value array is paired with a combination array that
            // records which combination produced the bound.
            DesignState.maxDx = new double[checked(DesignState.nodeCount + 1)];
            DesignState.maxDxCombination = new short[checked(DesignState.nodeCount + 1)];
            DesignState.minDx = new double[checked(DesignState.nodeCount + 1)];
            DesignState.minDxCombination = new short[checked(DesignState.nodeCount + 1)];
            DesignState.maxDy = new double[checked(DesignState.nodeCount + 1)];
            DesignState.maxDyCombination = new short[checked(DesignState.nodeCount + 1)];
            DesignState.minDy = new double[checked(DesignState.nodeCount + 1)];
            DesignState.minDyCombination = new short[checked(DesignState.nodeCount + 1)];
            DesignState.maxDz = new double[checked(DesignState.nodeCount + 1)];
            DesignState.maxDzCombination = new short[checked(DesignState.nodeCount + 1)];
            DesignState.minDz = new double[checked(DesignState.nodeCount + 1)];
            DesignState.minDzCombination = new short[checked(DesignState.nodeCount + 1)];
            // firstCombo ends as the lowest-numbered combination whose type is 0. It stays 0 when
            // there is none. Combinations are numbered from 1 as well.
            short firstCombo = 0;
            short comboLimit = DesignState.combinationCount;
            short combo = 1;
            for (; combo <= comboLimit; combo = checked((short)unchecked(combo + 1)))
            {
                if (DesignState.combinationTypes[combo] == 0)
                {
                    firstCombo = combo;
                    break;
                }
            }

            // Err.Raise throws, so without a type-0 combination the method ends here and the
            // exception reaches the catch in RunDesign. errorMessage is filled just before the
            // raise.
            if (firstCombo == 0)
            {
                DesignState.errorMessage = "There is no Service-load combination defined";
                Information.Err().Clear();
                Information.Err().Raise(6, null, null, null, null);
            }

            {
                // The counter is a short incremented in a checked context, so a nodeCount of
                // short.MaxValue would throw on the increment after the last node.
                for (short sectionLimit = DesignState.nodeCount, section = 1; section <= sectionLimit; section = checked((short)unchecked(section + 1)))
                {
                    // Progress text reads as current/total, for example "3/40" for the third of 40
                    // nodes.
                    string progress = section.ToString() + "/" + DesignState.nodeCount.ToString();
                    // DoEvents lets the window handle pending messages during the long loop.
                    // WaitWhileSuspended is consulted once per node before any work on it.
                    Application.DoEvents();
                    DesignState.WaitWhileSuspended();
                    string progressText = progress;
                    DesignState.SetCounterText(ref progressText);
                    // Each bound starts at 0.0 with firstCombo recorded, so a maximum never drops
                    // below zero and a minimum never rises above it. Example: if forceA is -2 in
                    // combination 1 and -5 in combination 3, maxDx stays 0.0 with firstCombo and
                    // minDx becomes -5 with combination 3.
                    DesignState.maxDx[section] = 0.0;
                    DesignState.maxDxCombination[section] = firstCombo;
                    DesignState.minDx[section] = 0.0;
                    DesignState.minDxCombination[section] = firstCombo;
                    DesignState.maxDy[section] = 0.0;
                    DesignState.maxDyCombination[section] = firstCombo;
                    DesignState.minDy[section] = 0.0;
                    DesignState.minDyCombination[section] = firstCombo;
                    DesignState.maxDz[section] = 0.0;
                    DesignState.maxDzCombination[section] = firstCombo;
                    DesignState.minDz[section] = 0.0;
                    DesignState.minDzCombination[section] = firstCombo;
                    // The same type-0 filter as above is applied again per node, because the scan
                    // that found firstCombo stopped at the first match.
                    short innerComboLimit = DesignState.combinationCount;
                    combo = 1;
                    for (; combo <= innerComboLimit; combo = checked((short)unchecked(combo + 1)))
                    {
                        // Only type-0 combinations are read; the others are skipped without a call
                        // to the data model.
                        if (DesignState.combinationTypes[combo] == 0)
                        {
                            byte readResult = DesignState.dataModel.GetServiceForces(section, combo, ref forceA, ref forceB, ref forceC, ref forceD, ref forceE, ref forceF);
                            // A read result of 1 raises with an empty errorMessage, which ends the
                            // envelope for all remaining nodes.
                            if (readResult == 1)
                            {
                                DesignState.errorMessage = "";
                                Information.Err().Clear();
                                Information.Err().Raise(6, null, null, null, null);
                            }

                            // Strict comparisons mean a tie keeps the combination found first.
                            if (forceA > DesignState.maxDx[section])
                            {
                                DesignState.maxDx[section] = forceA;
                                DesignState.maxDxCombination[section] = combo;
                            }

                            if (forceA < DesignState.minDx[section])
                            {
                                DesignState.minDx[section] = forceA;
                                DesignState.minDxCombination[section] = combo;
                            }

                            if (forceB > DesignState.maxDy[section])
                            {
                                DesignState.maxDy[section] = forceB;
                                DesignState.maxDyCombination[section] = combo;
                            }

                            if (forceB < DesignState.minDy[section])
                            {
                                DesignState.minDy[section] = forceB;
                                DesignState.minDyCombination[section] = combo;
                            }

                            if (forceC > DesignState.maxDz[section])
                            {
                                DesignState.maxDz[section] = forceC;
                                DesignState.maxDzCombination[section] = combo;
                            }

                            if (forceC < DesignState.minDz[section])
                            {
                                DesignState.minDz[section] = forceC;
                                DesignState.minDzCombination[section] = combo;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the references to combinationTypes and to the plate and stiffener property arrays.
        /// The counts are left unchanged, so any later code that indexes these arrays by those
        /// counts throws NullReferenceException.
        /// </summary>
        public static void ReleaseLoadArrays()
        {
            DesignState.combinationTypes = null;
            DesignState.plateThickness = null;
            DesignState.plateConcreteStrength = null;
            DesignState.platePrecast = null;
            DesignState.plateYieldStrength = null;
            DesignState.plateSteelModulus = null;
            DesignState.plateMinHorizontalRatio = null;
            DesignState.plateMaxHorizontalRatio = null;
            DesignState.plateMinVerticalRatio = null;
            DesignState.plateMaxVerticalRatio = null;
            DesignState.plateCovers = null;
            DesignState.stiffenerSectionType = null;
            DesignState.stiffenerWebHeight = null;
            DesignState.stiffenerWebWidth = null;
            DesignState.stiffenerConcreteStrength = null;
            DesignState.stiffenerPrecast = null;
            DesignState.stiffenerUnitWeight = null;
            DesignState.stiffenerYieldStrength = null;
            DesignState.stiffenerSteelModulus = null;
            DesignState.stiffenerMinRatio = null;
            DesignState.stiffenerMaxRatio = null;
            DesignState.stiffenerBarArrangement = null;
            DesignState.stiffenerLongitudinalCovers = null;
            DesignState.stiffenerTransverseCovers = null;
            DesignState.stiffenerProjection = null;
            DesignState.stiffenerFlangeWidths = null;
            DesignState.stiffenerFlangeThicknesses = null;
            DesignState.plateOneCurtainInThickWalls = null;
            DesignState.plateAllowBelowMinimum = null;
            DesignState.plateConcreteModulus = null;
            DesignState.plateUnitWeight = null;
        }

        /// <summary>
        /// Returns DesignState to an empty run: counts go to zero and the envelope, plate and
        /// stiffener result arrays are nulled, so the next run has to allocate them again.
        /// </summary>
        public static void ResetDesignData()
        {
            // With combinationCount at zero, a following ComputeEnvelopeBounds finds no type-0
            // combination and raises.
            DesignState.itemCount = 0;
            DesignState.combinationCount = 0;
            DesignState.nodeCount = 0;
            DesignState.plateCount = 0;
            DesignState.stiffenerCount = 0;
            DesignState.maxDx = null;
            DesignState.maxDxCombination = null;
            DesignState.minDx = null;
            DesignState.minDxCombination = null;
            DesignState.maxDy = null;
            DesignState.maxDyCombination = null;
            DesignState.minDy = null;
            DesignState.minDyCombination = null;
            DesignState.maxDz = null;
            DesignState.maxDzCombination = null;
            DesignState.minDz = null;
            DesignState.minDzCombination = null;
            DesignState.plateFlexureAreaH = null;
            DesignState.plateFlexureRatioH = null;
            DesignState.plateFlexureCombinationH = null;
            DesignState.plateMomentH = null;
            DesignState.plateAxialH = null;
            DesignState.plateFlexureStatusH = null;
            DesignState.plateFlexureAreaV = null;
            DesignState.plateFlexureRatioV = null;
            DesignState.plateFlexureCombinationV = null;
            DesignState.plateMomentV = null;
            DesignState.plateAxialV = null;
            DesignState.plateFlexureStatusV = null;
            DesignState.plateShearSteelAreas = null;
            DesignState.plateShearSteelRatios = null;
            DesignState.plateShearCombinations = null;
            DesignState.plateShears = null;
            DesignState.plateShearCapacities = null;
            DesignState.plateShearStatuses = null;
            DesignState.plateSteelAreas = null;
            DesignState.plateSteelRatios = null;
            DesignState.plateCombinations = null;
            DesignState.plateStatuses = null;
            // The optional buffers are released only when crackingRatiosEnabled is nonzero. Otherwise
            // they keep their contents.
            if (DesignState.crackingRatiosEnabled != 0)
            {
                DesignState.optionalBufferA = null;
                DesignState.optionalBufferB = null;
                DesignState.optionalBufferC = null;
                DesignState.optionalBufferD = null;
            }

            DesignState.stiffenerFlexureArea = null;
            DesignState.stiffenerFlexureRatio = null;
            DesignState.stiffenerFlexureCombination = null;
            DesignState.stiffenerMoment2 = null;
            DesignState.stiffenerMoment3 = null;
            DesignState.stiffenerFlexureAxial = null;
            DesignState.stiffenerFlexureStatus = null;
            DesignState.stiffenerShearAreaY = null;
            DesignState.stiffenerShearCombinationY = null;
            DesignState.stiffenerShearAxialY = null;
            DesignState.stiffenerShearTorsionY = null;
            DesignState.stiffenerShearY = null;
            DesignState.stiffenerShearSpacingY = null;
            DesignState.stiffenerShearAreaZ = null;
            DesignState.stiffenerShearCombinationZ = null;
            DesignState.stiffenerShearAxialZ = null;
            DesignState.stiffenerShearTorsionZ = null;
            DesignState.stiffenerShearZ = null;
            DesignState.stiffenerShearSpacingZ = null;
            DesignState.stiffenerTorsionTransverse = null;
            DesignState.stiffenerTorsionLongitudinal = null;
            DesignState.stiffenerTorsionCombination = null;
            DesignState.stiffenerTorsionAxial = null;
            DesignState.stiffenerTorsion = null;
            DesignState.stiffenerTorsionShear = null;
            DesignState.shortBufferR = null;
            DesignState.stiffenerTorsionSpacing = null;
            DesignState.stiffenerShearTorsionStatus = null;
        }

        /// <summary>
        /// The design run: the service envelope of the node displacements, then every plate
        /// element and every stiffener over the ultimate combinations. Returns 0 when it completed
        /// and 1 when it stopped (no combination of a level, a solver error or a cancel), with the
        /// reason in errorMessage.
        /// </summary>
        public static byte RunDesign(App.Support.DesignInput input)
        {
            // The three steps run in a fixed order, with a status message set before each. The
            // envelope runs first, and the first exception skips every later step.
            try
            {
                string text = "Displacement envelopes";
                DesignState.SetStatusText(ref text);
                ComputeEnvelopeBounds();
                text = "Designing plates";
                DesignState.SetStatusText(ref text);
                WallAnalysis2.RunDesignSweep();
                text = "Designing stiffeners";
                DesignState.SetStatusText(ref text);
                SectionDesigner.RunDesign();
                return 0;
            }
            catch (System.Exception ex)
            {
                // resultText keeps any text already in it and is left alone while runState is 2.
                // In every case an exception makes the method return 1.
                if (string.IsNullOrEmpty(DesignState.resultText) && DesignState.runState != 2)
                {
                    DesignState.resultText = ex.Message;
                }
                return 1;
            }
        }

        /// <summary>
        /// Returns first only when it is strictly greater, so a tie or a NaN in either argument
        /// returns second.
        /// </summary>
        public static double LargerOf(double first, double second)
        {
            double result;
            if (first > second)
            {
                result = first;
            }
            else
            {
                result = second;
            }

            return result;
        }

        /// <summary>
        /// A negative first is always replaced by second, so this is not a plain minimum. Examples:
        /// SmallerOf(2, 5) is 2, SmallerOf(7, 5) is 5, SmallerOf(-1, 5) is 5 and SmallerOf(-1, -4)
        /// is -4.
        /// </summary>
        public static double SmallerOf(double first, double second)
        {
            double result;
            if (first > second | first < 0.0)
            {
                result = second;
            }
            else
            {
                result = first;
            }

            return result;
        }
    }
}
