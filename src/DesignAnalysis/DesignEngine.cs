/*
 * Builds the per-node service envelope and clears the shared design state held in DesignState2.
 * RunDesignLoop sizes twelve 1-based arrays by serviceCount. For each node it then walks every
 * combination whose combinationTypes entry is 0, asks DesignState2.solver for its results, and
 * keeps the largest and smallest of the first three together with the combination that gave each;
 * GetEnvelopedNodeDisplacements reads these back. Between nodes it updates the progress counter
 * and calls WaitWhileSuspended, so a suspend or cancel from the form takes effect there.
 * ClearModel calls ResetState and then ReleaseArrays, which drop counts and arrays so the next
 * model starts empty.
 */
#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace DesignAnalysis
{
	[StandardModule]
	internal sealed partial class DesignEngine
	{
		/// <summary>
		/// Requires serviceCount, combinationCount, combinationTypes and solver to be set first.
		/// Failures surface as VB runtime errors raised through Information.Err, not as a return
		/// value.
		/// </summary>
		public static void RunDesignLoop()
		{
			// The six outputs are filled by reference on each solver call. Only the first three
			// feed the envelope; the last three are received and not used.
			float num = default(float);
			float num2 = default(float);
			float num3 = default(float);
			float num4 = default(float);
			float num5 = default(float);
			float num6 = default(float);
			// The length works out to serviceCount + 1, so nodes index 1..serviceCount and slot 0
			// stays unused. Each call allocates fresh arrays, replacing any envelope built or
			// loaded earlier.
			DesignState2.maxValueByService = new double[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.maxIndexByService = new short[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.minValueByService = new double[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.minIndexByService = new short[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.maxLevelValue = new double[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.maxLevelIndex = new short[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.minLevelValue = new double[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.minLevelIndex = new short[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.maxFlowValue = new double[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.maxFlowIndex = new short[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.minFlowValue = new double[checked(DesignState2.serviceCount + 1) - 1 + 1];
			DesignState2.minFlowIndex = new short[checked(DesignState2.serviceCount + 1) - 1 + 1];
			// num7 becomes the first service combination and is the default combination recorded
			// for every extreme, so an extreme that never moves off 0.0 still names a real
			// combination. Example: types {1,1,0,0} for combinations 1..4 give num7 = 3.
			short num7 = 0;
			short num8 = DesignState2.combinationCount;
			for (short num9 = 1; num9 <= num8; num9 = checked((short)unchecked(num9 + 1)))
			{
				if (DesignState2.combinationTypes[(int)num9] == 0)
				{
					num7 = num9;
					break;
				}
			}
			// With no service combination there is nothing to envelope. errorMessage is set before
			// error 6 is raised, so RunDesign has text to post.
			if (num7 == 0)
			{
				DesignState2.errorMessage = "There is no Service-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, (object)null, (object)null, (object)null, (object)null);
			}
			short num10 = DesignState2.serviceCount;
			for (short num11 = 1; num11 <= num10; num11 = checked((short)unchecked(num11 + 1)))
			{
				// Progress text such as "3/10" for node 3 of 10.
				string text = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(num11) + "/" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(DesignState2.serviceCount);
				Application.DoEvents();
				// Suspension blocks here and cancellation raises here, so both act only between
				// nodes and never partway through one node's combinations.
				DesignState2.WaitWhileSuspended();
				DesignState2.ShowCounter(ref text);
				// Starting at 0.0 means a maximum records only values above zero and a minimum
				// only values below zero. If every dx of a node is positive, its minimum stays 0.0
				// with combination num7.
				DesignState2.maxValueByService[(int)num11] = 0.0;
				DesignState2.maxIndexByService[(int)num11] = num7;
				DesignState2.minValueByService[(int)num11] = 0.0;
				DesignState2.minIndexByService[(int)num11] = num7;
				DesignState2.maxLevelValue[(int)num11] = 0.0;
				DesignState2.maxLevelIndex[(int)num11] = num7;
				DesignState2.minLevelValue[(int)num11] = 0.0;
				DesignState2.minLevelIndex[(int)num11] = num7;
				DesignState2.maxFlowValue[(int)num11] = 0.0;
				DesignState2.maxFlowIndex[(int)num11] = num7;
				DesignState2.minFlowValue[(int)num11] = 0.0;
				DesignState2.minFlowIndex[(int)num11] = num7;
				short num12 = DesignState2.combinationCount;
				for (short num13 = 1; num13 <= num12; num13 = checked((short)unchecked(num13 + 1)))
				{
					// Only service combinations (type 0) enter the envelope; every other type is
					// skipped.
					if (DesignState2.combinationTypes[(int)num13] != 0)
					{
						continue;
					}
					byte b = DesignState2.solver.GetCombinationResults(num11, num13, ref num, ref num2, ref num3, ref num4, ref num5, ref num6);
					// A solver result of 1 aborts the whole loop with error 6. errorMessage is
					// emptied first, so RunDesign posts no message for this failure.
					if (b == 1)
					{
						DesignState2.errorMessage = "";
						Information.Err().Clear();
						Information.Err().Raise(6, (object)null, (object)null, (object)null, (object)null);
					}
					// Strict comparisons keep the earliest combination on ties: a dx of 0.4 under
					// combination 2 and again under combination 5 records 2. Float results are
					// widened to double before they are stored.
					if ((double)num > DesignState2.maxValueByService[(int)num11])
					{
						DesignState2.maxValueByService[(int)num11] = num;
						DesignState2.maxIndexByService[(int)num11] = num13;
					}
					if ((double)num < DesignState2.minValueByService[(int)num11])
					{
						DesignState2.minValueByService[(int)num11] = num;
						DesignState2.minIndexByService[(int)num11] = num13;
					}
					if ((double)num2 > DesignState2.maxLevelValue[(int)num11])
					{
						DesignState2.maxLevelValue[(int)num11] = num2;
						DesignState2.maxLevelIndex[(int)num11] = num13;
					}
					if ((double)num2 < DesignState2.minLevelValue[(int)num11])
					{
						DesignState2.minLevelValue[(int)num11] = num2;
						DesignState2.minLevelIndex[(int)num11] = num13;
					}
					if ((double)num3 > DesignState2.maxFlowValue[(int)num11])
					{
						DesignState2.maxFlowValue[(int)num11] = num3;
						DesignState2.maxFlowIndex[(int)num11] = num13;
					}
					if ((double)num3 < DesignState2.minFlowValue[(int)num11])
					{
						DesignState2.minFlowValue[(int)num11] = num3;
						DesignState2.minFlowIndex[(int)num11] = num13;
					}
				}
			}
		}

		/// <summary>
		/// Drops the input arrays filled by SetNumberOfPlates, SetNumberOfStiffeners and
		/// SetNumberOfLoadCombinations. The counts are reset by ResetState, not here, so calling
		/// this alone leaves counts with no arrays behind them.
		/// </summary>
		public static void ReleaseArrays()
		{
			DesignState2.combinationTypes = null;
			DesignState2.singlesU = null;
			DesignState2.valuesV = null;
			DesignState2.bytesW = null;
			DesignState2.valuesNX = null;
			DesignState2.valuesNY = null;
			DesignState2.valuesNZ = null;
			DesignState2.resultsA = null;
			DesignState2.resultsB = null;
			DesignState2.resultsC = null;
			DesignState2.gridE = null;
			DesignState2.indexesJ = null;
			DesignState2.valuesK = null;
			DesignState2.valuesL = null;
			DesignState2.valuesM = null;
			DesignState2.flagsN = null;
			DesignState2.valuesO = null;
			DesignState2.valuesP = null;
			DesignState2.valuesQ = null;
			DesignState2.valuesR = null;
			DesignState2.valuesS = null;
			DesignState2.indexesT = null;
			DesignState2.gridU = null;
			DesignState2.gridV = null;
			DesignState2.flagsW = null;
			DesignState2.matrixX = null;
			DesignState2.matrixY = null;
			DesignState2.flagsF = null;
			DesignState2.flagsG = null;
			DesignState2.valuesH = null;
			DesignState2.valuesI = null;
		}

		/// <summary>
		/// Zeroes the counts and designCompleted, so GetDesignStatus reports 0 afterwards. It also
		/// drops the envelope and design result arrays that the Get methods and WriteResults read;
		/// Get methods that test these arrays for null then return 1.
		/// </summary>
		public static void ResetState()
		{
			DesignState2.designCompleted = 0;
			DesignState2.combinationCount = 0;
			DesignState2.serviceCount = 0;
			DesignState2.countR = 0;
			DesignState2.countS = 0;
			DesignState2.maxValueByService = null;
			DesignState2.maxIndexByService = null;
			DesignState2.minValueByService = null;
			DesignState2.minIndexByService = null;
			DesignState2.maxLevelValue = null;
			DesignState2.maxLevelIndex = null;
			DesignState2.minLevelValue = null;
			DesignState2.minLevelIndex = null;
			DesignState2.maxFlowValue = null;
			DesignState2.maxFlowIndex = null;
			DesignState2.minFlowValue = null;
			DesignState2.minFlowIndex = null;
			DesignState2.scratchDoublesM = null;
			DesignState2.scratchSinglesN = null;
			DesignState2.scratchIndexesO = null;
			DesignState2.scratchDoublesP = null;
			DesignState2.scratchDoublesQ = null;
			DesignState2.scratchIndexesR = null;
			DesignState2.scratchDoublesS = null;
			DesignState2.scratchSinglesT = null;
			DesignState2.scratchIndexesU = null;
			DesignState2.scratchDoublesV = null;
			DesignState2.scratchDoublesW = null;
			DesignState2.scratchIndexesX = null;
			DesignState2.gridY = null;
			DesignState2.gridZ = null;
			DesignState2.gridQA = null;
			DesignState2.gridQB = null;
			DesignState2.gridQC = null;
			DesignState2.gridQD = null;
			DesignState2.gridQE = null;
			DesignState2.gridQF = null;
			DesignState2.gridQG = null;
			DesignState2.gridQH = null;
			// The four extra grids are dropped only while extraGridsFlag, set from
			// SetModelOptions' cracking option, is nonzero; otherwise they keep what they held.
			if (DesignState2.extraGridsFlag != 0)
			{
				DesignState2.gridQI = null;
				DesignState2.gridQJ = null;
				DesignState2.gridQK = null;
				DesignState2.gridQL = null;
			}
			DesignState2.valuesN = null;
			DesignState2.singlesO = null;
			DesignState2.indexesP = null;
			DesignState2.valuesQ2 = null;
			DesignState2.valuesR2 = null;
			DesignState2.valuesS2 = null;
			DesignState2.indexesT2 = null;
			DesignState2.valuesU = null;
			DesignState2.indexesV = null;
			DesignState2.valuesW = null;
			DesignState2.valuesX = null;
			DesignState2.valuesY = null;
			DesignState2.valuesZ = null;
			DesignState2.valuesRA = null;
			DesignState2.indexesRB = null;
			DesignState2.valuesRC = null;
			DesignState2.valuesRD = null;
			DesignState2.valuesRE = null;
			DesignState2.valuesRF = null;
			DesignState2.valuesRG = null;
			DesignState2.valuesH2 = null;
			DesignState2.indexesRI = null;
			DesignState2.valuesJ = null;
			DesignState2.valuesRK = null;
			DesignState2.valuesRL = null;
			DesignState2.indexesRM = null;
			DesignState2.valuesRN = null;
			DesignState2.indexesRO = null;
		}

		/// <summary>
		/// Returns b when a equals b or when either value is NaN, since any comparison with NaN is
		/// false.
		/// </summary>
		public static double MaxOf(double a, double b)
		{
			double result;
			if (a > b)
			{
				result = a;
			}
			else
			{
				result = b;
			}
			return result;
		}

		/// <summary>
		/// Returns a when it lies in 0..b and b otherwise: (3, 5) gives 3, (7, 5) gives 5 and (-1,
		/// 5) gives 5.
		/// </summary>
		public static double SelectBounded(double a, double b)
		{
			double result;
			if (a > b | a < 0.0)
			{
				result = b;
			}
			else
			{
				result = a;
			}
			return result;
		}

	}
}
