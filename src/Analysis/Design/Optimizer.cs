using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Analysis.Design
{
    /// <summary>
    /// Static helpers for the design pass. All results go into SharedState arrays indexed from 1,
    /// so element 0 of each array is left unused.
    /// </summary>
    internal static class Optimizer
    {
        /// <summary>
        /// For each section, records the largest and smallest of the first three solver results
        /// over every service combination, and which combination produced each. Needs NodeCount,
        /// CombinationCount, CombinationLevels and Solver set before the call.
        /// </summary>
        public static void ComputeExtremes()
        {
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
            SharedState.MaxFirstValue = new double[SharedState.NodeCount + 1];
            SharedState.MaxFirstIndex = new short[SharedState.NodeCount + 1];
            SharedState.MinFirstValue = new double[SharedState.NodeCount + 1];
            SharedState.MinFirstIndex = new short[SharedState.NodeCount + 1];
            SharedState.MaxSecondValue = new double[SharedState.NodeCount + 1];
            SharedState.MaxSecondIndex = new short[SharedState.NodeCount + 1];
            SharedState.MinSecondValue = new double[SharedState.NodeCount + 1];
            SharedState.MinSecondIndex = new short[SharedState.NodeCount + 1];
            SharedState.MaxThirdValue = new double[SharedState.NodeCount + 1];
            SharedState.MaxThirdIndex = new short[SharedState.NodeCount + 1];
            SharedState.MinThirdValue = new double[SharedState.NodeCount + 1];
            SharedState.MinThirdIndex = new short[SharedState.NodeCount + 1];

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

            // Zero means no combination has a flag of 0. The error is raised before any section is
            // visited, so the arrays stay allocated but hold only zeros.
            if (serviceIndex == 0)
            {
                SharedState.ErrorText = "There is no Service-load combination defined";
                Information.Err().Clear();
                Information.Err().Raise(6);
            }

            short sectionCount = SharedState.NodeCount;
            for (section = 1; section <= sectionCount; section++)
            {

                // Shows progress as section/total, for example "3/12".
                string counter = section + "/" + SharedState.NodeCount;

                // Pumps messages so Suspend and Cancel clicks are seen. WaitWhileSuspended blocks
                // while suspended and raises an error when cancel has been requested, which ends
                // the pass part way through.
                Application.DoEvents();
                SharedState.WaitWhileSuspended();

                string counterText = counter;
                SharedState.UpdateCounterText(ref counterText);

                // Max and min both start at 0 rather than at the first result. So a section whose
                // results are all positive keeps a minimum of 0 at the default index, and one
                // whose results are all negative keeps a maximum of 0.
                SharedState.MaxFirstValue[section] = 0;
                SharedState.MaxFirstIndex[section] = serviceIndex;
                SharedState.MinFirstValue[section] = 0;
                SharedState.MinFirstIndex[section] = serviceIndex;
                SharedState.MaxSecondValue[section] = 0;
                SharedState.MaxSecondIndex[section] = serviceIndex;
                SharedState.MinSecondValue[section] = 0;
                SharedState.MinSecondIndex[section] = serviceIndex;
                SharedState.MaxThirdValue[section] = 0;
                SharedState.MaxThirdIndex[section] = serviceIndex;
                SharedState.MinThirdValue[section] = 0;
                SharedState.MinThirdIndex[section] = serviceIndex;

                // The count is read once per section, so a change to CombinationCount during DoEvents
                // does not affect the current inner loop.
                short loadCount = SharedState.CombinationCount;
                for (load = 1; load <= loadCount; load++)
                {

                    if (SharedState.CombinationLevels[load] == 0)
                    {

                        // A return of 1 from the solver raises error 6 with empty text. Any other
                        // return is taken as success.
                        if (SharedState.Solver.GetResults(section, load, ref first, ref second, ref third, ref fourth, ref fifth, ref sixth) == 1)
                        {
                            SharedState.ErrorText = "";
                            Information.Err().Clear();
                            Information.Err().Raise(6);
                        }

                        // Strict comparisons mean a tie keeps the earlier combination. Results are
                        // single precision and widen to double when stored.
                        if (first > SharedState.MaxFirstValue[section])
                        {
                            SharedState.MaxFirstValue[section] = first;
                            SharedState.MaxFirstIndex[section] = load;
                        }

                        if (first < SharedState.MinFirstValue[section])
                        {
                            SharedState.MinFirstValue[section] = first;
                            SharedState.MinFirstIndex[section] = load;
                        }

                        if (second > SharedState.MaxSecondValue[section])
                        {
                            SharedState.MaxSecondValue[section] = second;
                            SharedState.MaxSecondIndex[section] = load;
                        }

                        if (second < SharedState.MinSecondValue[section])
                        {
                            SharedState.MinSecondValue[section] = second;
                            SharedState.MinSecondIndex[section] = load;
                        }

                        if (third > SharedState.MaxThirdValue[section])
                        {
                            SharedState.MaxThirdValue[section] = third;
                            SharedState.MaxThirdIndex[section] = load;
                        }

                        if (third < SharedState.MinThirdValue[section])
                        {
                            SharedState.MinThirdValue[section] = third;
                            SharedState.MinThirdIndex[section] = load;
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

        /// <summary>
        /// Clears counts and result arrays ahead of a new run. ResultCode is reset to 0 here and is
        /// set again only by the design form once it finishes.
        /// </summary>
        public static void ResetState()
        {
            SharedState.ResultCode = 0;
            SharedState.CombinationCount = 0;
            SharedState.NodeCount = 0;
            SharedState.PlateCount = 0;
            SharedState.StiffenerCount = 0;

            SharedState.MaxFirstValue = null;
            SharedState.MaxFirstIndex = null;
            SharedState.MinFirstValue = null;
            SharedState.MinFirstIndex = null;
            SharedState.MaxSecondValue = null;
            SharedState.MaxSecondIndex = null;
            SharedState.MinSecondValue = null;
            SharedState.MinSecondIndex = null;
            SharedState.MaxThirdValue = null;
            SharedState.MaxThirdIndex = null;
            SharedState.MinThirdValue = null;
            SharedState.MinThirdIndex = null;
            SharedState.DoubleBufferR = null;
            SharedState.FloatBufferB = null;
            SharedState.ShortBufferD = null;
            SharedState.DoubleBufferS = null;
            SharedState.DoubleBufferT = null;
            SharedState.ShortBufferE = null;
            SharedState.DoubleBufferU = null;
            SharedState.FloatBufferC = null;
            SharedState.ShortBufferF = null;
            SharedState.DoubleBufferV = null;
            SharedState.DoubleBufferW = null;
            SharedState.ShortBufferG = null;
            SharedState.DoubleMatrixC = null;
            SharedState.DoubleMatrixD = null;
            SharedState.ShortMatrixA = null;
            SharedState.DoubleMatrixE = null;
            SharedState.DoubleMatrixF = null;
            SharedState.ShortMatrixB = null;
            SharedState.DoubleMatrixG = null;
            SharedState.DoubleMatrixH = null;
            SharedState.ShortMatrixC = null;
            SharedState.ShortMatrixD = null;

            // These four matrices are released only when EngineMode is nonzero. In mode 0 they
            // keep their references.
            if (SharedState.EngineMode != 0)
            {
                SharedState.FloatMatrixD = null;
                SharedState.FloatMatrixE = null;
                SharedState.FloatMatrixF = null;
                SharedState.FloatMatrixG = null;
            }

            SharedState.DoubleBufferX = null;
            SharedState.FloatBufferD = null;
            SharedState.ShortBufferH = null;
            SharedState.DoubleBufferY = null;
            SharedState.DoubleBufferZ = null;
            SharedState.DoubleBufferAA = null;
            SharedState.ShortBufferI = null;
            SharedState.DoubleBufferAB = null;
            SharedState.ShortBufferJ = null;
            SharedState.DoubleBufferAC = null;
            SharedState.DoubleBufferAD = null;
            SharedState.DoubleBufferAE = null;
            SharedState.DoubleBufferAF = null;
            SharedState.DoubleBufferAG = null;
            SharedState.ShortBufferK = null;
            SharedState.DoubleBufferAH = null;
            SharedState.DoubleBufferAI = null;
            SharedState.DoubleBufferAJ = null;
            SharedState.DoubleBufferAK = null;
            SharedState.DoubleBufferAL = null;
            SharedState.DoubleBufferAM = null;
            SharedState.ShortBufferL = null;
            SharedState.DoubleBufferAN = null;
            SharedState.DoubleBufferAO = null;
            SharedState.DoubleBufferAP = null;
            SharedState.ShortBufferM = null;
            SharedState.DoubleBufferAQ = null;
            SharedState.ShortBufferN = null;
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
                SharedState.UpdateStatusText(ref text);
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
                if (string.IsNullOrEmpty(SharedState.ErrorText) && SharedState.RunState != 2)
                {
                    SharedState.ErrorText = ex.Message;
                }
                return 1;
            }
        }

        /// <summary>
        /// When the two values are equal, the second is returned, which is the same value.
        /// </summary>
        public static double Max(double first, double second)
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

        public static double Min(double first, double second)
        {
            double result;
            // A negative first value is never chosen. Min(-2, 5) returns 5, and Min(-2, -7)
            // returns -7.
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
