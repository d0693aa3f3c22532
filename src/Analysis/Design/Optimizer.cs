/*
 * Runs the design in three stages: service displacement envelopes, then plates, then stiffeners.
 * It also drops the SharedState buffers between models. A stage stops the run by raising a Visual
 * Basic error through Information.Err().Raise, which arrives in RunDesign's catch as an exception.
 * ErrorText set before the raise becomes the reported reason. Otherwise the exception message is
 * used, unless the run was cancelled. ClearBuffers drops the inputs and ResetState drops the
 * counts and results, so a new model must set both up again.
 */
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Analysis.Design
{
    internal static class Optimizer
    {
        /// <summary>
        /// For each section, records the largest and smallest of the first three solver results
        /// over every service combination, and which combination produced each. Needs NodeCount,
        /// CombinationCount, CombinationLevels and Solver set before the call.
        /// </summary>
        public static void ComputeExtremes()
        {
            // The solver fills six outputs per call; only the first three feed the envelope.
            float first = 0f;
            float second = 0f;
            float third = 0f;
            float fourth = 0f;
            float fifth = 0f;
            float sixth = 0f;

            short serviceIndex;
            short section;
            short load;

            // Each array gets NodeCount + 1 slots so that sections 1..NodeCount index it
            // directly. A count of 3 gives length 4.
            SharedState.MaxDx = new double[SharedState.NodeCount + 1];
            SharedState.MaxDxCombination = new short[SharedState.NodeCount + 1];
            SharedState.MinDx = new double[SharedState.NodeCount + 1];
            SharedState.MinDxCombination = new short[SharedState.NodeCount + 1];
            SharedState.MaxDy = new double[SharedState.NodeCount + 1];
            SharedState.MaxDyCombination = new short[SharedState.NodeCount + 1];
            SharedState.MinDy = new double[SharedState.NodeCount + 1];
            SharedState.MinDyCombination = new short[SharedState.NodeCount + 1];
            SharedState.MaxDz = new double[SharedState.NodeCount + 1];
            SharedState.MaxDzCombination = new short[SharedState.NodeCount + 1];
            SharedState.MinDz = new double[SharedState.NodeCount + 1];
            SharedState.MinDzCombination = new short[SharedState.NodeCount + 1];

            // The first combination with CombinationLevels equal to 0 becomes the default index for
            // every extreme. That way an index is valid even when no result beats the zero start
            // value.
            serviceIndex = 0;

            for (load = 1; load <= SharedState.CombinationCount; load++)
            {

                if (SharedState.CombinationLevels[load] == 0)
                {

                    serviceIndex = load;
                    break;

                }

            }

            // Without a service combination the run stops here, before any section is processed,
            // and this message is what the caller sees.
            if (serviceIndex == 0)
            {
                SharedState.ErrorText = "There is no Service-load combination defined";
                Information.Err().Clear();
                Information.Err().Raise(6);
            }

            short sectionCount = SharedState.NodeCount;
            for (section = 1; section <= sectionCount; section++)
            {

                // Progress text such as "3/12", shown in lblCounter while the window is open.
                string counter = section + "/" + SharedState.NodeCount;

                // DoEvents lets Suspend and Cancel clicks run. WaitWhileSuspended then blocks
                // while RunState is 1 and raises when it is 2, so a cancel takes effect at the
                // start of the next section.
                Application.DoEvents();
                SharedState.WaitWhileSuspended();

                string counterText = counter;
                SharedState.UpdateCounterText(ref counterText);

                // Starting at 0 means the envelope always includes zero. Results 0.4, −0.1 and 0.7
                // over combinations 1, 2 and 3 give a max of 0.7 at 3 and a min of −0.1 at 2.
                // All-positive results 0.2 and 0.5 leave the min at 0 with the default
                // combination.
                SharedState.MaxDx[section] = 0;
                SharedState.MaxDxCombination[section] = serviceIndex;
                SharedState.MinDx[section] = 0;
                SharedState.MinDxCombination[section] = serviceIndex;
                SharedState.MaxDy[section] = 0;
                SharedState.MaxDyCombination[section] = serviceIndex;
                SharedState.MinDy[section] = 0;
                SharedState.MinDyCombination[section] = serviceIndex;
                SharedState.MaxDz[section] = 0;
                SharedState.MaxDzCombination[section] = serviceIndex;
                SharedState.MinDz[section] = 0;
                SharedState.MinDzCombination[section] = serviceIndex;

                // The count is read once per section, so a change to CombinationCount during DoEvents
                // does not affect the current inner loop.
                short loadCount = SharedState.CombinationCount;
                for (load = 1; load <= loadCount; load++)
                {

                    // Ultimate combinations (any level other than 0) are skipped.
                    if (SharedState.CombinationLevels[load] == 0)
                    {

                        // A solver return of 1 stops the run. ErrorText is emptied so that
                        // RunDesign reports the exception's own message.
                        if (SharedState.Solver.GetResults(section, load, ref first, ref second, ref third, ref fourth, ref fifth, ref sixth) == 1)
                        {
                            SharedState.ErrorText = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6);
                        }

                        // Strict comparisons keep the earliest combination when two give the same
                        // value.
                        if (first > SharedState.MaxDx[section])
                        {
                            SharedState.MaxDx[section] = first;
                            SharedState.MaxDxCombination[section] = load;
                        }

                        if (first < SharedState.MinDx[section])
                        {
                            SharedState.MinDx[section] = first;
                            SharedState.MinDxCombination[section] = load;
                        }

                        if (second > SharedState.MaxDy[section])
                        {
                            SharedState.MaxDy[section] = second;
                            SharedState.MaxDyCombination[section] = load;
                        }

                        if (second < SharedState.MinDy[section])
                        {
                            SharedState.MinDy[section] = second;
                            SharedState.MinDyCombination[section] = load;
                        }

                        if (third > SharedState.MaxDz[section])
                        {
                            SharedState.MaxDz[section] = third;
                            SharedState.MaxDzCombination[section] = load;
                        }

                        if (third < SharedState.MinDz[section])
                        {
                            SharedState.MinDz[section] = third;
                            SharedState.MinDzCombination[section] = load;
                        }

                    }

                }

            }
        }

        /// <summary>
        /// Releases the buffers by dropping their references so the collector can reclaim them.
        /// After this, CombinationLevels is null and ComputeExtremes cannot run until it is set again.
        /// </summary>
        public static void ClearBuffers()
        {
            // PlateCurtains is not released here, so GetPlateDesign can still read it.
            SharedState.CombinationLevels = null;
            SharedState.PlateThickness = null;
            SharedState.PlateConcreteStrength = null;
            SharedState.PlatePrecast = null;
            SharedState.PlateYieldStrength = null;
            SharedState.PlateSteelModulus = null;
            SharedState.PlateMinHorizontalRatio = null;
            SharedState.PlateMaxHorizontalRatio = null;
            SharedState.PlateMinVerticalRatio = null;
            SharedState.PlateMaxVerticalRatio = null;
            SharedState.PlateCovers = null;
            SharedState.StiffenerSectionType = null;
            SharedState.StiffenerWebHeight = null;
            SharedState.StiffenerWebWidth = null;
            SharedState.StiffenerConcreteStrength = null;
            SharedState.StiffenerPrecast = null;
            SharedState.StiffenerUnitWeight = null;
            SharedState.StiffenerYieldStrength = null;
            SharedState.StiffenerSteelModulus = null;
            SharedState.StiffenerMinRatio = null;
            SharedState.StiffenerMaxRatio = null;
            SharedState.StiffenerBarArrangement = null;
            SharedState.StiffenerLongitudinalCovers = null;
            SharedState.StiffenerTransverseCovers = null;
            SharedState.StiffenerProjection = null;
            SharedState.StiffenerFlangeWidths = null;
            SharedState.StiffenerFlangeThicknesses = null;
            SharedState.PlateOneCurtainInThickWalls = null;
            SharedState.PlateAllowBelowMinimum = null;
            SharedState.PlateConcreteModulus = null;
            SharedState.PlateUnitWeight = null;
        }

        public static void ResetState()
        {
            // ResultCode 0 makes GetDesignStatus report no completed design. Zero counts make
            // every index check in the Notifier getters fail.
            SharedState.ResultCode = 0;
            SharedState.CombinationCount = 0;
            SharedState.NodeCount = 0;
            SharedState.PlateCount = 0;
            SharedState.StiffenerCount = 0;

            SharedState.MaxDx = null;
            SharedState.MaxDxCombination = null;
            SharedState.MinDx = null;
            SharedState.MinDxCombination = null;
            SharedState.MaxDy = null;
            SharedState.MaxDyCombination = null;
            SharedState.MinDy = null;
            SharedState.MinDyCombination = null;
            SharedState.MaxDz = null;
            SharedState.MaxDzCombination = null;
            SharedState.MinDz = null;
            SharedState.MinDzCombination = null;
            SharedState.PlateFlexureAreaH = null;
            SharedState.PlateFlexureRatioH = null;
            SharedState.PlateFlexureCombinationH = null;
            SharedState.PlateMomentH = null;
            SharedState.PlateAxialH = null;
            SharedState.PlateFlexureStatusH = null;
            SharedState.PlateFlexureAreaV = null;
            SharedState.PlateFlexureRatioV = null;
            SharedState.PlateFlexureCombinationV = null;
            SharedState.PlateMomentV = null;
            SharedState.PlateAxialV = null;
            SharedState.PlateFlexureStatusV = null;
            SharedState.PlateShearSteelAreas = null;
            SharedState.PlateShearSteelRatios = null;
            SharedState.PlateShearCombinations = null;
            SharedState.PlateShears = null;
            SharedState.PlateShearCapacities = null;
            SharedState.PlateShearStatuses = null;
            SharedState.PlateSteelAreas = null;
            SharedState.PlateSteelRatios = null;
            SharedState.PlateCombinations = null;
            SharedState.PlateStatuses = null;

            // These four matrices are released only when CrackingRatiosEnabled is nonzero. In mode 0 they
            // keep their references.
            if (SharedState.CrackingRatiosEnabled != 0)
            {
                SharedState.FloatMatrixD = null;
                SharedState.FloatMatrixE = null;
                SharedState.FloatMatrixF = null;
                SharedState.FloatMatrixG = null;
            }

            SharedState.StiffenerFlexureArea = null;
            SharedState.StiffenerFlexureRatio = null;
            SharedState.StiffenerFlexureCombination = null;
            SharedState.StiffenerMoment2 = null;
            SharedState.StiffenerMoment3 = null;
            SharedState.StiffenerFlexureAxial = null;
            SharedState.StiffenerFlexureStatus = null;
            SharedState.StiffenerShearAreaY = null;
            SharedState.StiffenerShearCombinationY = null;
            SharedState.StiffenerShearAxialY = null;
            SharedState.StiffenerShearTorsionY = null;
            SharedState.StiffenerShearY = null;
            SharedState.StiffenerShearSpacingY = null;
            SharedState.StiffenerShearAreaZ = null;
            SharedState.StiffenerShearCombinationZ = null;
            SharedState.StiffenerShearAxialZ = null;
            SharedState.StiffenerShearTorsionZ = null;
            SharedState.StiffenerShearZ = null;
            SharedState.StiffenerShearSpacingZ = null;
            SharedState.StiffenerTorsionTransverse = null;
            SharedState.StiffenerTorsionLongitudinal = null;
            SharedState.StiffenerTorsionCombination = null;
            SharedState.StiffenerTorsionAxial = null;
            SharedState.StiffenerTorsion = null;
            SharedState.StiffenerTorsionShear = null;
            SharedState.ShortBufferM = null;
            SharedState.StiffenerTorsionSpacing = null;
            SharedState.StiffenerShearTorsionStatus = null;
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
                // Each stage name goes through UpdateStatusText, and the suspend and cancel
                // messages are built on the latest one.
                string text = "Displacement envelopes";
                SharedState.UpdateStatusText(ref text);
                // The stages run in this order, and an exception in any of them skips the rest.
                ComputeExtremes();
                text = "Designing plates";
                SharedState.UpdateStatusText(ref text);
                UltimateLoadSolver.RunDesignAnalysis();
                text = "Designing stiffeners";
                SharedState.UpdateStatusText(ref text);
                DesignRoutines.ComputeAllLoadCases();
                return 0;
            }
            catch (System.Exception ex)
            {
                // Three outcomes reach this catch. With a message already set, such as the missing
                // service combination, that message is kept. After a solver error, ErrorText is
                // empty, so the exception message is stored. After a cancel, RunState is 2 and
                // ErrorText stays empty.
                if (string.IsNullOrEmpty(SharedState.ErrorText) && SharedState.RunState != 2)
                {
                    SharedState.ErrorText = ex.Message;
                }
                return 1;
            }
        }

        public static double Max(double first, double second)
        {
            double result;
            // On a tie the second value is returned, which is the same number.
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

        public static double Min(double first, double second)
        {
            double result;
            // A negative first value is passed over. Min(−1, 5) gives 5, Min(2, 5) gives 2 and
            // Min(7, 5) gives 5.
            if (first > second || first < 0)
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
