/*
 * Global state shared by the design engine, its facade and the progress form. It holds input
 * arrays for plates, stiffeners and load combinations, result arrays, tuning factors and
 * unit-conversion factors. runState carries suspend (1) and cancel (2) requests from the form to
 * WaitWhileSuspended. displayEnabled decides whether the status helpers write into
 * FormHolder.frmDesign; the helpers call DoEvents in every case. The properties near the end are
 * aliases: writing through one changes the field behind it and every other alias of that field.
 * For example, strengthLimitA and tensionYieldLimit both read and write capacityA.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Analysis
{
	[StandardModule]
	internal sealed class DesignState
	{
		public const int StorageLimitLow = 16777216;

		public const int StorageLimitHigh = 536870912;

		public const double PiValue = 3.141592654;

		/// <summary>
		/// 0 while running, 1 while suspended (WaitWhileSuspended loops), 2 when a cancel is
		/// requested (WaitWhileSuspended raises the cancel error).
		/// </summary>
		public static byte runState;

		public static short timeStepLimit;

		public static short shortValueB;

		public static short shortValueC;

		/// <summary>
		/// Text that RunDesign posts to the input when a run ends not completed; cleared on cancel
		/// and also exposed as errorMessage.
		/// </summary>
		public static string resultText;

		public static byte byteFlagA;

		public static byte crackingRatiosEnabled;

		/// <summary>
		/// 1 after a completed run or after loading results that say so; read back by
		/// GetDesignStatus and also exposed as itemCount.
		/// </summary>
		public static byte designCompleted;

		/// <summary>
		/// 1 only between the design form's Load and FormClosed; guards every label write in this
		/// class.
		/// </summary>
		public static byte displayEnabled;

		public const double Tolerance = 0.0001;

		public static double doubleValueA;

		public static byte byteFlagC;

		public static string statusTextCache;

		public static string buildTag;

		public static string inputPath;

		public static string auxText;

		/// <summary>
		/// The solver whose analysis results the design reads; RunDesign sets it from its input
		/// before starting.
		/// </summary>
		public static FeaAnalysis.AnalysisSolver dataModel;

		/// <summary>
		/// The count setters fill these with a checked short cast, so a count above 32767 throws
		/// OverflowException instead of wrapping.
		/// </summary>
		public static short combinationCount;

		public static short nodeCount;

		public static short plateCount;

		public static short stiffenerCount;

		/// <summary>
		/// Indexed 1 to combinationCount (slot 0 unused); 0 marks service and 1 ultimate. Also
		/// exposed as combinationTypes.
		/// </summary>
		public static short[] combinationLevels;

		/// <summary>
		/// Each per-plate array is sized plateCount + 1 by SetNumberOfPlates and filled from index
		/// 1, so a resize discards every earlier value.
		/// </summary>
		public static float[] plateThickness;

		public static double[] plateConcreteStrength;

		public static byte[] platePrecast;

		public static double[] plateYieldStrength;

		public static double[] plateSteelModulus;

		public static double[] plateMinHorizontalRatio;

		public static double[] plateMaxHorizontalRatio;

		public static double[] plateMinVerticalRatio;

		public static double[] plateMaxVerticalRatio;

		public static short[] plateCurtains;

		/// <summary>
		/// Column 1 holds the horizontal and column 2 the vertical bar cover; columns 3 and 4 hold
		/// the same for the other face; column 0 is unused.
		/// </summary>
		public static float[,] plateCovers;

		public static byte[] plateOneCurtainInThickWalls;

		public static byte[] plateAllowBelowMinimum;

		public static double[] plateConcreteModulus;

		public static double[] plateUnitWeight;

		/// <summary>
		/// Per-stiffener arrays are sized stiffenerCount + 1 and used from index 1, like the plate
		/// arrays.
		/// </summary>
		public static short[] stiffenerSectionType;

		public static double[] stiffenerWebHeight;

		public static double[] stiffenerWebWidth;

		public static double[] stiffenerConcreteStrength;

		public static byte[] stiffenerPrecast;

		public static double[] stiffenerUnitWeight;

		public static double[] stiffenerYieldStrength;

		public static double[] stiffenerSteelModulus;

		public static double[] stiffenerMinRatio;

		public static double[] stiffenerMaxRatio;

		public static short[] stiffenerBarArrangement;

		/// <summary>
		/// Column 1 is the left-right cover and column 2 the top-bottom cover; the transverse
		/// covers below use the same layout.
		/// </summary>
		public static float[,] stiffenerLongitudinalCovers;

		public static float[,] stiffenerTransverseCovers;

		public static byte[] stiffenerProjection;

		/// <summary>
		/// Column 1 is the left flange and column 2 the right flange, for widths and thicknesses
		/// alike.
		/// </summary>
		public static double[,] stiffenerFlangeWidths;

		public static double[,] stiffenerFlangeThicknesses;

		public static short shortLimitA;

		/// <summary>
		/// Per-node service envelopes; each extreme is paired with the combination array that
		/// follows it. GetEnvelopedNodeDisplacements treats a null maxDx as "no results".
		/// </summary>
		public static double[] maxDx;

		public static short[] maxDxCombination;

		public static double[] minDx;

		public static short[] minDxCombination;

		public static double[] maxDy;

		public static short[] maxDyCombination;

		public static double[] minDy;

		public static short[] minDyCombination;

		public static double[] maxDz;

		public static short[] maxDzCombination;

		public static double[] minDz;

		public static short[] minDzCombination;

		public static double[] plateFlexureAreaH;

		public static float[] plateFlexureRatioH;

		public static short[] plateFlexureCombinationH;

		public static double[] plateMomentH;

		public static double[] plateAxialH;

		public static short[] plateFlexureStatusH;

		public static double[] plateFlexureAreaV;

		public static float[] plateFlexureRatioV;

		public static short[] plateFlexureCombinationV;

		public static double[] plateMomentV;

		public static double[] plateAxialV;

		public static short[] plateFlexureStatusV;

		/// <summary>
		/// Second index 1 is horizontal, 2 vertical and 3 vertical over the length, as
		/// GetPlateShearSteel reads them.
		/// </summary>
		public static double[,] plateShearSteelAreas;

		public static double[,] plateShearSteelRatios;

		public static short[,] plateShearCombinations;

		public static double[,] plateShears;

		public static double[,] plateShearCapacities;

		public static short[,] plateShearStatuses;

		/// <summary>
		/// Second index 1 is horizontal and 2 vertical; these hold the design after the minimum,
		/// while plateFlexureAreaH/V hold it before.
		/// </summary>
		public static double[,] plateSteelAreas;

		public static double[,] plateSteelRatios;

		public static short[,] plateCombinations;

		public static short[,] plateStatuses;

		public static float[,] floatGridC;

		public static float[,] floatGridD;

		/// <summary>
		/// floatGridE and floatGridF hold the cracked-stiffness ratios per [plate, combination],
		/// read and written by Get/SetCrackingRatios.
		/// </summary>
		public static float[,] floatGridE;

		public static float[,] floatGridF;

		public static byte[] stiffenerTorsionFlag;

		public static double[] stiffenerFlexureArea;

		public static float[] stiffenerFlexureRatio;

		public static short[] stiffenerFlexureCombination;

		public static double[] stiffenerMoment2;

		public static double[] stiffenerMoment3;

		public static double[] stiffenerFlexureAxial;

		public static short[] stiffenerFlexureStatus;

		public static double[] stiffenerShearAreaY;

		public static short[] stiffenerShearCombinationY;

		public static double[] stiffenerShearAxialY;

		public static double[] stiffenerShearTorsionY;

		public static double[] stiffenerShearY;

		public static double[] stiffenerShearSpacingY;

		public static double[] stiffenerShearAreaZ;

		public static short[] stiffenerShearCombinationZ;

		public static double[] stiffenerShearAxialZ;

		public static double[] stiffenerShearTorsionZ;

		public static double[] stiffenerShearZ;

		public static double[] stiffenerShearSpacingZ;

		public static double[] stiffenerTorsionTransverse;

		public static double[] stiffenerTorsionLongitudinal;

		public static short[] stiffenerTorsionCombination;

		public static double[] stiffenerTorsionAxial;

		public static double[] stiffenerTorsion;

		public static double[] stiffenerTorsionShear;

		public static short[] shortBufferR;

		public static double[] stiffenerTorsionSpacing;

		public static short[] stiffenerShearTorsionStatus;

		/// <summary>
		/// InitializeDefaults resets this factor and most of those below on every SetEngineUnits
		/// call, so values set beforehand are lost.
		/// </summary>
		public static float initialRate;

		public static float baseFactorA;

		public static float baseFactorB;

		public static float baseFactorC;

		public static float upperFactorA;

		public static float lowerFactorA;

		public static float lowerFactorB;

		public static float decayRate;

		public static float referencePressure;

		public static float maxFactor;

		public static float slopeFactor;

		public static float minFactor;

		public static float thresholdFactor;

		public static float capacityA;

		public static float capacityB;

		public static float limitA;

		public static float limitB;

		public static float spareFactor;

		public static float stepFactor;

		public static float scaleA;

		public static float scaleB;

		public static float scaleC;

		public static float scaleD;

		public static float scaleE;

		public static float scaleF;

		public static float scaleG;

		public static double doubleValueB;

		/// <summary>
		/// Multiplies an input-unit value into lb, in or psi; SetEngineUnits sets each of these
		/// factors for metric or imperial input.
		/// </summary>
		public static float forcePerLengthFactor;

		public static float momentPerLengthFactor;

		public static float forceFactor;

		public static float momentFactor;

		public static float stressFactor;

		public static float areaPerLengthFactor;

		public static float transverseAreaPerLengthFactor;

		public static float areaFactor;

		public static float lengthFactor;

		public static float spacingUnitFactor;

		public static float densityFactor;

		/// <summary>
		/// Last text passed to SetStatusText, kept so the suspend message can append a suffix and
		/// later restore the plain text.
		/// </summary>
		private static string currentStatus;

		/// <summary>
		/// Window handles are passed as 32-bit ints in these declarations.
		/// </summary>
		[DllImport("user32", EntryPoint = "EnableWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int EnableWindow(int p0, int p1);

		[DllImport("user32", EntryPoint = "SetActiveWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetActiveWindow(int p0);

		[DllImport("user32", EntryPoint = "ShowWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int ShowWindow(int p0, int p1);

		/// <summary>
		/// Blocks the calling thread; in WaitWhileSuspended this is the UI thread, so the form is
		/// frozen for each second between DoEvents calls.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "Sleep", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern void Sleep(int p0);

		/// <summary>
		/// Same number that WaitWhileSuspended raises on cancel, so callers can tell a cancel from
		/// other errors.
		/// </summary>
		public const decimal CancelErrorCode = -2147220991m;

		/// <summary>
		/// Four slots so that indexes 1 to 3 can be used; InitializeDefaults fills those, and slot
		/// 0 stays 0. scaleTableB gets indexes 1 and 2 only.
		/// </summary>
		public static float[] scaleTableA = new float[4];

		public static float[] scaleTableB = new float[3];

		// The design modules read the members above under the names below as well; each name
		// below is the same variable as the one it returns.
		public static short[] combinationTypes { get { return combinationLevels; } set { combinationLevels = value; } }

		/// <summary>
		/// compressionYieldLimit and strengthLimitB share capacityB, and concreteStrength and
		/// materialStrength share doubleValueB. Setting one therefore overwrites the other.
		/// </summary>
		public static float compressionYieldLimit { get { return capacityB; } set { capacityB = value; } }

		public static double concreteStrength { get { return doubleValueB; } set { doubleValueB = value; } }

		public static string errorMessage { get { return resultText; } set { resultText = value; } }

		public static byte itemCount { get { return designCompleted; } set { designCompleted = value; } }

		public static double materialStrength { get { return doubleValueB; } set { doubleValueB = value; } }

		public static float minShearStress { get { return scaleD; } set { scaleD = value; } }

		public static float[,] optionalBufferA { get { return floatGridC; } set { floatGridC = value; } }

		public static float[,] optionalBufferB { get { return floatGridD; } set { floatGridD = value; } }

		public static float[,] optionalBufferC { get { return floatGridE; } set { floatGridE = value; } }

		public static float[,] optionalBufferD { get { return floatGridF; } set { floatGridF = value; } }

		/// <summary>
		/// A real field, not an alias like its neighbours.
		/// </summary>
		public static short progressCounter;

		public static float shearYieldLimit { get { return limitA; } set { limitA = value; } }

		/// <summary>
		/// strainLimit and upperStrainLimit are the same stepFactor.
		/// </summary>
		public static float strainLimit { get { return stepFactor; } set { stepFactor = value; } }

		public static float strengthLimitA { get { return capacityA; } set { capacityA = value; } }

		public static float strengthLimitB { get { return capacityB; } set { capacityB = value; } }

		public static float tensionYieldLimit { get { return capacityA; } set { capacityA = value; } }

		public static float upperStrainLimit { get { return stepFactor; } set { stepFactor = value; } }

		public static float widthReduction { get { return scaleF; } set { scaleF = value; } }

		/// <summary>
		/// The text is trimmed before display and strinfo itself is left unchanged. DoEvents runs
		/// even with no form, so callers always yield to the message loop.
		/// </summary>
		public static void SetCounterText(ref string strinfo)
		{
			if (displayEnabled == 1)
			{
				FormHolder.frmDesign.lblCounter.Text = Strings.Trim(strinfo);
			}
			System.Windows.Forms.Application.DoEvents();
		}

		public static void SetStatusText(ref string strinfo)
		{
			// Cached before the display check so GetStatusText works even when the design runs
			// without the form.
			currentStatus = strinfo;
			if (displayEnabled == 1)
			{
				FormHolder.frmDesign.lblStatus.Text = strinfo;
			}
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Returns null until the first SetStatusText; concatenating null with a suffix yields just
		/// the suffix, such as " - Design suspended".
		/// </summary>
		public static string GetStatusText()
		{
			return currentStatus;
		}

		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void WaitWhileSuspended()
		{
			// While suspended, the loop redraws the status and pumps messages once a second, so a
			// resume or cancel click can change runState.
			while (runState == 1)
			{
				if (displayEnabled == 1)
				{
					FormHolder.frmDesign.lblStatus.Text = GetStatusText() + " - Design suspended";
				}
				System.Windows.Forms.Application.DoEvents();
				Sleep(1000); //go to sleep, wait 1 sec, then test again!
			}
			// Removes the "suspended" suffix once the loop exits, whether by resume or by cancel.
			if (displayEnabled == 1)
			{
				FormHolder.frmDesign.lblStatus.Text = GetStatusText();
			}
			System.Windows.Forms.Application.DoEvents();
			// A cancel is turned into a VB error raised through Err, so the running design unwinds
			// to the nearest handler instead of returning normally.
			if (runState == 2)
			{
				//oncancel
				resultText = "";
				Information.Err().Raise(-2147220991);
			}
		}

		public enum StepKind
		{
			Started = 1,
			Running = 2,
			Stopping = 3,
			Finished = 4
		}

		public enum ResumeKind
		{
			Resume = 1,
			Abort = 2
		}

		public enum FlagKind
		{
			Off = 0,
			On = 1
		}

		public enum LevelKind
		{
			Low = 1,
			High = 2
		}

		public enum ModeKind
		{
			Manual = 0,
			Automatic = 1
		}

		public enum ToggleKind
		{
			Disabled = 0,
			Enabled = 1
		}

		public enum PhaseKind
		{
			First = 1,
			Second = 2
		}

		public enum ScanKind
		{
			Idle = 0,
			Scanning = 1
		}

		public enum SourceKind
		{
			SourceA = 0,
			SourceB = 1,
			SourceC = 2
		}

		public enum TargetKind
		{
			TargetA = 0,
			TargetB = 1,
			TargetC = 2,
			TargetD = 3
		}

		public enum OutcomeKind
		{
			Failure = 0,
			Success = 1
		}

		public enum GradeKind
		{
			GradeA = 0,
			GradeB = 1,
			GradeC = 2,
			GradeD = 3,
			GradeE = 4
		}

		public enum ViewKind
		{
			Normal = 0,
			Detailed = 1
		}

		public enum LayoutKind
		{
			LayoutTable = 0,
			LayoutList = 1
		}

		public enum SizeKind
		{
			SizeSmall = 0,
			SizeLarge = 1
		}
	}
}
