/*
 * Shared state for a design run, kept in static fields so the engine, the form and MessageRelay
 * all see one copy. MessageRelay's setters fill the counts and 1-based arrays, DesignEngine reads
 * them, and WriteResults and LoadResults carry the results to and from disk. The alias properties
 * give other names to the same fields. runCommand links the form to the running engine: 0 runs, 1
 * suspends and 2 cancels. ShowStatus, ShowCounter and WaitWhileSuspended write to the form only
 * while formVisible is 1, and pump messages either way.
 */
#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FeaAnalysis;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DesignAnalysis
{
	[StandardModule]
	internal sealed class DesignState2
	{
		/// <summary>
		/// Numbered from 1, so the default value 0 of a field of this type matches no member.
		/// </summary>
		public enum ProgressKind
		{
			Started = 1,
			Running,
			Completed,
			Failed
		}

		/// <summary>
		/// The members are 1 and 2. combinationTypes, as written by SetCombinationLevel and tested
		/// by RunDesignLoop, holds 0 for service and nonzero otherwise, so these values are not the
		/// codes of that array.
		/// </summary>
		public enum ServiceMode
		{
			Ultimate = 1,
			Service
		}

		public enum ToggleState
		{
			Off,
			On
		}

		public enum SolverKind
		{
			Linear = 1,
			Nonlinear
		}

		public enum FlowDirection
		{
			Forward,
			Reverse
		}

		public enum LoadSide
		{
			Left,
			Right
		}

		public enum CombineMode
		{
			Add = 1,
			Envelope
		}

		public enum LimitKind
		{
			Lower,
			Upper
		}

		public enum StepKind
		{
			Start,
			Intermediate,
			Final
		}

		public enum PhaseKind
		{
			Input,
			Analysis,
			Design,
			Output
		}

		public enum ResultKind
		{
			Minimum,
			Maximum
		}

		public enum RunState
		{
			Idle,
			Running,
			Suspended,
			Cancelled,
			Completed
		}

		public enum OutputKind
		{
			Summary,
			Detailed
		}

		public enum InputKind
		{
			Manual,
			Imported
		}

		public enum ErrorKind
		{
			None,
			Failed
		}

		public const int WsMaximize = 16777216;

		public const int WsMinimize = 536870912;

		/// <summary>
		/// Differs from Math.PI by about 4e-10.
		/// </summary>
		public const double PiApprox = 3.141592654;

		/// <summary>
		/// 0 lets the run continue, 1 holds it inside WaitWhileSuspended, and 2 makes
		/// WaitWhileSuspended raise the cancel error. RunDesign and the form's first activation
		/// both reset it to 0.
		/// </summary>
		public static byte runCommand;

		public static short indexStart;

		public static short indexEnd;

		public static short indexCount;

		/// <summary>
		/// Text that RunDesign posts when the design did not complete. It is left empty for
		/// cancellation and for solver failures, so those post nothing.
		/// </summary>
		public static string errorMessage;

		public static byte modeD;

		/// <summary>
		/// Set by SetModelOptions from its cracking option. While it is nonzero, ResetState also
		/// drops gridQI..gridQL.
		/// </summary>
		public static byte extraGridsFlag;

		/// <summary>
		/// 1 after a successful run, or as read by LoadResults. ResetState and the start of every
		/// RunDesign set it to 0.
		/// </summary>
		public static byte designCompleted;

		/// <summary>
		/// 1 between the form's Load and FormClosed events.
		/// </summary>
		public static byte formVisible;

		public const double Tolerance = 0.0001;

		public static double valueI;

		public static byte runCount;

		public static string textK;

		public static string textL;

		public static string textM;

		public static string textN;

		/// <summary>
		/// Set by RunDesign from its input before the run. RunDesignLoop queries it once per node
		/// and service combination.
		/// </summary>
		public static AnalysisSolver solver;

		/// <summary>
		/// Arrays indexed by combination run 1..combinationCount, with slot 0 unused.
		/// </summary>
		public static short combinationCount;

		/// <summary>
		/// Set by SetNumberOfNodes. It sizes the envelope arrays, one slot per node.
		/// </summary>
		public static short serviceCount;

		/// <summary>
		/// Plate element count from SetNumberOfPlates. Every plate getter and setter checks its
		/// index against it.
		/// </summary>
		public static short countR;

		/// <summary>
		/// Stiffener count from SetNumberOfStiffeners. Every stiffener getter and setter checks its
		/// index against it.
		/// </summary>
		public static short countS;

		/// <summary>
		/// One entry per combination, 0 for service and 1 for ultimate as set by
		/// SetCombinationLevel. A new array starts all 0, so combinations that are never set count
		/// as service.
		/// </summary>
		public static short[] combinationTypes;

		/// <summary>
		/// Plate thicknesses, which SetPlate converts from mm or in to m or ft (factor 0.001 or
		/// 1/12). A 200 mm wall is stored as 0.2.
		/// </summary>
		public static float[] singlesU;

		public static double[] valuesV;

		public static byte[] bytesW;

		public static double[] valuesNX;

		public static double[] valuesNY;

		public static double[] valuesNZ;

		public static double[] resultsA;

		public static double[] resultsB;

		public static double[] resultsC;

		public static short[] indexesD;

		/// <summary>
		/// Four covers per plate in columns 1..4: horizontal, vertical, then the second horizontal
		/// and vertical. Column 0 is unused.
		/// </summary>
		public static float[,] gridE;

		public static byte[] flagsF;

		public static byte[] flagsG;

		public static double[] valuesH;

		public static double[] valuesI;

		public static short[] indexesJ;

		public static double[] valuesK;

		public static double[] valuesL;

		public static double[] valuesM;

		public static byte[] flagsN;

		public static double[] valuesO;

		public static double[] valuesP;

		public static double[] valuesQ;

		public static double[] valuesR;

		public static double[] valuesS;

		public static short[] indexesT;

		/// <summary>
		/// Stiffener covers, with column 1 for left-right and column 2 for top-bottom. gridU holds
		/// the longitudinal covers and gridV the transverse ones.
		/// </summary>
		public static float[,] gridU;

		public static float[,] gridV;

		public static byte[] flagsW;

		/// <summary>
		/// Flange widths per stiffener, column 1 left and column 2 right. matrixY holds the
		/// matching thicknesses.
		/// </summary>
		public static double[,] matrixX;

		public static double[,] matrixY;

		public static short indexZ;

		/// <summary>
		/// Envelope arrays from RunDesignLoop, one slot per node. Each value array pairs with an
		/// index array that names its combination. GetEnvelopedNodeDisplacements returns the
		/// ByService pair as dx, the Level pair as dy and the Flow pair as dz.
		/// </summary>
		public static double[] maxValueByService;

		public static short[] maxIndexByService;

		public static double[] minValueByService;

		public static short[] minIndexByService;

		public static double[] maxLevelValue;

		public static short[] maxLevelIndex;

		public static double[] minLevelValue;

		public static short[] minLevelIndex;

		public static double[] maxFlowValue;

		public static short[] maxFlowIndex;

		public static double[] minFlowValue;

		public static short[] minFlowIndex;

		public static double[] scratchDoublesM;

		public static float[] scratchSinglesN;

		public static short[] scratchIndexesO;

		public static double[] scratchDoublesP;

		public static double[] scratchDoublesQ;

		public static short[] scratchIndexesR;

		public static double[] scratchDoublesS;

		public static float[] scratchSinglesT;

		public static short[] scratchIndexesU;

		public static double[] scratchDoublesV;

		public static double[] scratchDoublesW;

		public static short[] scratchIndexesX;

		public static double[,] gridY;

		public static double[,] gridZ;

		public static short[,] gridQA;

		public static double[,] gridQB;

		public static double[,] gridQC;

		public static short[,] gridQD;

		/// <summary>
		/// Plate steel areas per length, column 1 horizontal and column 2 vertical. GetPlateDesign
		/// divides them by the square of SectionLength on the way out.
		/// </summary>
		public static double[,] gridQE;

		public static double[,] gridQF;

		public static short[,] gridQG;

		public static short[,] gridQH;

		public static float[,] gridQI;

		public static float[,] gridQJ;

		/// <summary>
		/// Read and written as [plate, combination] by GetCrackingRatios and SetCrackingRatios;
		/// gridQL holds the second ratio.
		/// </summary>
		public static float[,] gridQK;

		public static float[,] gridQL;

		/// <summary>
		/// The torsion flag per stiffener that GetStiffenerTorsion returns.
		/// </summary>
		public static byte[] flagsM;

		public static double[] valuesN;

		public static float[] singlesO;

		public static short[] indexesP;

		public static double[] valuesQ2;

		public static double[] valuesR2;

		public static double[] valuesS2;

		public static short[] indexesT2;

		public static double[] valuesU;

		public static short[] indexesV;

		public static double[] valuesW;

		public static double[] valuesX;

		public static double[] valuesY;

		public static double[] valuesZ;

		public static double[] valuesRA;

		public static short[] indexesRB;

		public static double[] valuesRC;

		public static double[] valuesRD;

		public static double[] valuesRE;

		public static double[] valuesRF;

		public static double[] valuesRG;

		public static double[] valuesH2;

		public static short[] indexesRI;

		public static double[] valuesJ;

		public static double[] valuesRK;

		public static double[] valuesRL;

		public static short[] indexesRM;

		public static double[] valuesRN;

		/// <summary>
		/// Shear and torsion status per stiffener, returned by GetStiffenerShear,
		/// GetStiffenerTorsion and GetStiffenerTotals.
		/// </summary>
		public static short[] indexesRO;

		public static float baseGain;

		public static float factorQ;

		public static float factorR;

		public static float factorS;

		public static float factorT;

		public static float factorU;

		public static float factorV;

		public static float factorW;

		public static float ratioOffset;

		public static float ratioMax;

		public static float ratioSlope;

		public static float ratioMin;

		public static float ratioB;

		public static float factorC;

		public static float factorD;

		public static float factorE;

		public static float factorF;

		public static float factorG;

		public static float factorH;

		public static float factorK;

		public static float factorL;

		public static float factorM;

		public static float factorN;

		public static float factorO;

		public static float factorP;

		public static float factorSQ;

		public static double valueR;

		public static float valueS;

		public static float valueT;

		public static float valueU;

		public static float valueV;

		/// <summary>
		/// Factor to psi set by SetEngineUnits: 0.1450377 from kN/m2 or 6.944444 from ksf.
		/// GetBaseValue multiplies by it on the way in and divides by it on the way out.
		/// </summary>
		public static float valueW;

		public static float valueX;

		public static float valueY;

		public static float valueZ;

		/// <summary>
		/// Length factor to inches: 39.37008 from m or 12 from ft. A 0.2 m thickness becomes about
		/// 7.87 in.
		/// </summary>
		public static float valueA;

		public static float valueB;

		public static float valueC;

		/// <summary>
		/// The same number that WaitWhileSuspended raises on cancel, held as a decimal.
		/// </summary>
		public const decimal CancelErrorCode = -2147220991m;

		/// <summary>
		/// Allocated once when the type is loaded. ResetState and ReleaseArrays leave it alone.
		/// </summary>
		public static float[] floatsFour = new float[4];

		public static float[] floatsThree = new float[3];

		// The section modules read the members above under the names below as well; each name
		// below is the same variable as the one it returns.
		public static short progressStep;

		/// <summary>
		/// Has no setter, so the solver can be replaced only through solver.
		/// </summary>
		public static AnalysisSolver forceTable { get { return solver; } }

		public static short comboCount { get { return combinationCount; } set { combinationCount = value; } }

		public static short[] comboTypes { get { return combinationTypes; } set { combinationTypes = value; } }

		public static short plateCount { get { return countR; } set { countR = value; } }

		public static short caseCount { get { return countS; } set { countS = value; } }

		public static float[] thicknesses { get { return singlesU; } set { singlesU = value; } }

		public static double[] compressiveStrengths { get { return valuesV; } set { valuesV = value; } }

		public static byte[] precastFlags { get { return bytesW; } set { bytesW = value; } }

		public static double[] yieldStrengths { get { return valuesNX; } set { valuesNX = value; } }

		public static double[] steelModuli { get { return valuesNY; } set { valuesNY = value; } }

		public static double[] minHorizontalPercents { get { return valuesNZ; } set { valuesNZ = value; } }

		public static short[] curtainCounts { get { return indexesD; } set { indexesD = value; } }

		public static byte[] belowMinimumAllowed { get { return flagsG; } set { flagsG = value; } }

		public static double[] horizontalFlexureAreas { get { return scratchDoublesM; } set { scratchDoublesM = value; } }

		public static float[] horizontalFlexureRatios { get { return scratchSinglesN; } set { scratchSinglesN = value; } }

		public static short[] horizontalFlexureCombinations { get { return scratchIndexesO; } set { scratchIndexesO = value; } }

		public static double[] horizontalMoments { get { return scratchDoublesP; } set { scratchDoublesP = value; } }

		public static short[] horizontalFlexureStatus { get { return scratchIndexesR; } set { scratchIndexesR = value; } }

		public static double[] verticalFlexureAreas { get { return scratchDoublesS; } set { scratchDoublesS = value; } }

		public static float[] verticalFlexureRatios { get { return scratchSinglesT; } set { scratchSinglesT = value; } }

		public static short[] verticalFlexureCombinations { get { return scratchIndexesU; } set { scratchIndexesU = value; } }

		public static double[,] shearSteelAreas { get { return gridY; } set { gridY = value; } }

		public static byte[] typesN { get { return flagsN; } set { flagsN = value; } }

		public static short[] typesT { get { return indexesT; } set { indexesT = value; } }

		public static double[] valuesA { get { return valuesRA; } set { valuesRA = value; } }

		public static short[] indexesB { get { return indexesRB; } set { indexesRB = value; } }

		public static double[] valuesC { get { return valuesRC; } set { valuesRC = value; } }

		public static double[] valuesD { get { return valuesRD; } set { valuesRD = value; } }

		public static double[] valuesE { get { return valuesRE; } set { valuesRE = value; } }

		public static double[] valuesF { get { return valuesRF; } set { valuesRF = value; } }

		public static double[] valuesG { get { return valuesRG; } set { valuesRG = value; } }

		public static short[] indexesI { get { return indexesRI; } set { indexesRI = value; } }

		public static double[] valuesK2 { get { return valuesRK; } set { valuesRK = value; } }

		public static short[] indexesM { get { return indexesRM; } set { indexesRM = value; } }

		public static double[] valuesN2 { get { return valuesRN; } set { valuesRN = value; } }

		public static short[] codesO { get { return indexesRO; } set { indexesRO = value; } }

		public static float[] lambdaFactors { get { return floatsFour; } }

		public static float strengthReduction { get { return factorS; } }

		public static float phiTensionControlled { get { return factorT; } }

		/// <summary>
		/// Widens factorT to double, so 0.9f reads as about 0.8999999762 rather than exactly 0.9.
		/// phiCompression does the same with 0.65f.
		/// </summary>
		public static double phiTension { get { return factorT; } }

		public static float phiCompressionControlled { get { return factorU; } }

		public static double phiCompression { get { return factorU; } }

		public static float phiShear { get { return factorV; } }

		public static float ultimateStrain { get { return factorW; } }

		public static float maxTensionYield { get { return factorC; } }

		/// <summary>
		/// Same value as maxTensionYield; limitD likewise matches maxCompressionYield.
		/// </summary>
		public static float limitC { get { return factorC; } }

		public static float maxCompressionYield { get { return factorD; } }

		public static float limitD { get { return factorD; } }

		public static float limitE { get { return factorE; } }

		public static float limitF { get { return factorF; } }

		public static float tensionStrainLimit { get { return factorH; } }

		public static float twoCurtainThickness { get { return factorK; } }

		public static float minVerticalRatio { get { return factorL; } }

		public static float minHorizontalRatio { get { return factorM; } }

		public static float minimumStress { get { return factorN; } }

		public static float warningRatio { get { return factorO; } }

		public static float minPrecastRatio { get { return factorSQ; } }

		/// <summary>
		/// Setting it changes valueR.
		/// </summary>
		public static double concreteStrength { get { return valueR; } set { valueR = value; } }

		/// <summary>
		/// Set by SetEngineUnits. In metric, 1 kN/m times 5.710147 gives 5.71 lb/in.
		/// </summary>
		public static float forcePerLengthScale { get { return valueS; } }

		public static float momentPerLengthScale { get { return valueT; } }

		public static float forceScale { get { return valueU; } }

		public static float momentScale { get { return valueV; } }

		public static float stressScale { get { return valueW; } }

		public static float scaleY { get { return valueY; } }

		public static float lengthScale { get { return valueA; } }

		public static float spanScale { get { return valueB; } }

		public static float unitWeightScale { get { return valueC; } }

		public static float scaleC { get { return valueC; } }

		[DllImport("user32", EntryPoint = "EnableWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int EnableWindow(int p0, int p1);

		[DllImport("user32", EntryPoint = "SetActiveWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetActiveWindow(int p0);

		[DllImport("user32", EntryPoint = "ShowWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int ShowWindow(int p0, int p1);

		/// <summary>
		/// Blocks the calling thread. WaitWhileSuspended calls it on the UI thread, so the window
		/// does not respond during each full second.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "Sleep", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern void Sleep(int p0);

		/// <summary>
		/// The last text passed to ShowStatus. GetStatus returns it so the suspend and cancel
		/// notices can append to it and later restore it.
		/// </summary>
		private static string statusText;

		/// <summary>
		/// The text is trimmed for the label. Messages are pumped whether or not the form is shown.
		/// </summary>
		public static void ShowCounter(ref string a)
		{
			if (formVisible == 1)
			{
				FormHolder.frmDesign.lblCounter.Text = Strings.Trim(a);
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Stores the text before the visibility check, so GetStatus has it even when the run shows
		/// no form.
		/// </summary>
		public static void ShowStatus(ref string a)
		{
			statusText = a;
			if (formVisible == 1)
			{
				FormHolder.frmDesign.lblStatus.Text = a;
			}
			Application.DoEvents();
		}

		public static string GetStatus()
		{
			return statusText;
		}

		/// <summary>
		/// Blocks while runCommand is 1, repainting the suspend notice and sleeping one second
		/// between message pumps. It then restores the plain status. If runCommand is 2, it raises
		/// error -2147220991, the same number as CancelErrorCode, with an empty errorMessage.
		/// </summary>
		public static void WaitWhileSuspended()
		{
			// Each pass pumps messages so a click on the form can change runCommand, then sleeps
			// one second. Leaving suspension is therefore noticed within about a second.
			while (runCommand == 1)
			{
				if (formVisible == 1)
				{
					FormHolder.frmDesign.lblStatus.Text = GetStatus() + " - Design suspended";
				}
				Application.DoEvents();
				Sleep(1000);
			}
			// Restores the plain status after the loop, including when there was no suspension.
			if (formVisible == 1)
			{
				FormHolder.frmDesign.lblStatus.Text = GetStatus();
			}
			Application.DoEvents();
			// Checked after the loop, so a cancel issued while suspended is acted on as soon as
			// the loop ends.
			if (runCommand == 2)
			{
				errorMessage = "";
				// errorMessage is emptied just above, so RunDesign posts nothing for a cancel.
				Information.Err().Raise(-2147220991);
			}
		}
	}
}
