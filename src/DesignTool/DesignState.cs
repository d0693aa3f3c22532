/*
 * Static fields that the form, the run driver and the design modules all read and write directly.
 * The module also handles the UI side of a run. ShowStatus and ShowCounter write to the form's
 * labels only while FormExists is 1. WaitWhileSuspended is the checkpoint where the run honours
 * suspend (RunState 1) and cancel (RunState 2). The properties at the end are second names for
 * fields above, and some pairs of them share one field.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;
using System;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace DesignTool
{
	[StandardModule]
	sealed class DesignState
	{ // Module begin
		
		/// <summary>
		/// Bit values of the Win32 window styles for a maximized and a minimized window.
		/// </summary>
		public const int WsMaximize = 0x1000000;
		public const int WsMinimize = 0x20000000;
		public const double PiApprox = 3.141592654D;
		public const double Tolerance = 0.0001;
		
		/// <summary>
		/// Set to 0 before each run. While it is 1 the run is held in WaitWhileSuspended; when it
		/// is 2 the next WaitWhileSuspended call cancels the run.
		/// </summary>
		public static byte RunState;

		public static short OptionA;
		
		public static short OptionB;

		public static short SolverIndexC;
		/// <summary>
		/// Holds the reason a run stopped. Code that knows the cause sets it before raising.
		/// RunDesign fills it from the exception only when it is still empty and the run was not
		/// cancelled.
		/// </summary>
		public static string ErrorMessage;
		public static byte StatusFlag;
		/// <summary>
		/// When nonzero, ResetState also releases FloatMatrixA to FloatMatrixD.
		/// </summary>
		public static byte HasExtendedData;
		/// <summary>
		/// 1 after a completed run; 0 after a stopped run or after ResetState.
		/// </summary>
		public static byte DesignResult;
		/// <summary>
		/// 1 between the form's Load and FormClosed events; every label write in this module checks
		/// it first.
		/// </summary>
		public static byte FormExists;
		
		public static double Counter;
		public static byte SkipUpdates;
		public static string PendingStatusText;
		public static string PendingCounterText;
		public static string PreviousStatusText;
		public static string PreviousCounterText;
		/// <summary>
		/// Solver that BuildLoadTables queries through GetServiceForces(load, combination, ...). A
		/// status of 1 from it stops the run.
		/// </summary>
		public static FeaAnalysis.AnalysisSolver Calculator;
		
		/// <summary>
		/// These are inclusive upper bounds of 1-based loops: loads run from 1 to LoadCount and
		/// combinations from 1 to CombinationCount. Arrays indexed by them therefore have one more
		/// slot than the count.
		/// </summary>
		public static short CombinationCount, LoadCount, CombinationIndex, PointCount;
		
		/// <summary>
		/// Indexed from 1 to CombinationCount. BuildLoadTables treats type 0 as a service
		/// combination and skips every other value.
		/// </summary>
		public static short[] CombinationTypes;
		public static float[] ServiceOffsets;
		public static double[] ServiceValues;
		public static byte[] ServiceFlags;
		public static double[] ServiceLimitsA;
		public static double[] ServiceLimitsB;
		public static double[] ServiceLimitsC;
		public static double[] ServiceLimitsD;
		public static double[] ServiceLimitsE;
		public static double[] ServiceLimitsF;
		public static short[] ServiceIndices;
		public static float[,] ServiceMatrix;
		
		public static byte[] GridFlags;
		
		public static byte[] GridMarkers;
		public static double[] GridValuesA;
		public static double[] GridValuesB;
		public static short[] GridIndices;
		public static double[] GridLoadsA;
		public static double[] GridLoadsB;
		public static double[] GridLoadsC;
		public static byte[] GridLoadFlags;
		public static double[] GridLoadsD;
		public static double[] GridLoadsE;
		public static double[] GridLoadsF;
		public static double[] GridLoadsG;
		public static double[] GridLoadsH;
		public static short[] GridLoadIndices;
		public static float[,] GridDeltasA;
		public static float[,] GridDeltasB;
		public static byte[] GridFlagsB;
		public static double[,] GridMatrixA;
		public static double[,] GridMatrixB;
		public static short IterationLimit;
		/// <summary>
		/// Service envelope per load, indexed from 1 to LoadCount and filled by BuildLoadTables.
		/// Each value array holds the extreme force, and the matching Index array holds the
		/// combination that produced it. When no combination moves the value off 0, the index is
		/// the first service combination.
		/// </summary>
		public static double[] MaxAxial;
		public static short[] MaxAxialIndex;
		public static double[] MinAxial;
		public static short[] MinAxialIndex;
		public static double[] MaxLateral;
		public static short[] MaxLateralIndex;
		public static double[] MinLateral;
		public static short[] MinLateralIndex;
		public static double[] MaxVertical;
		public static short[] MaxVerticalIndex;
		public static double[] MinVertical;
		public static short[] MinVerticalIndex;

		public static double[] ResultsA;
		public static float[] ResultsB;
		public static short[] ResultsIndexA;
		public static double[] ResultsC;
		public static double[] ResultsD;
		public static short[] ResultsIndexB;
		public static double[] ResultsE;
		public static float[] ResultsF;
		public static short[] ResultsIndexC;
		public static double[] ResultsG;
		public static double[] ResultsH;
		public static short[] ResultsIndexD;
		public static double[,] MatrixA;
		public static double[,] MatrixB;
		public static short[,] IndexMatrixA;
		public static double[,] MatrixC;
		public static double[,] MatrixD;
		public static short[,] IndexMatrixB;
		public static double[,] MatrixE;
		public static double[,] MatrixF;
		public static short[,] IndexMatrixC;
		public static short[,] IndexMatrixD;
		public static float[,] FloatMatrixA;
		public static float[,] FloatMatrixB;
		public static float[,] FloatMatrixC;
		public static float[,] FloatMatrixD;
		public static byte[] FlagsC;
		
		public static double[] TimesA;
		public static float[] TimesB;
		public static short[] TimesIndexA;
		public static double[] TimesC;
		public static double[] TimesD;
		public static double[] TimesE;
		public static short[] TimesIndexB;
		public static double[] TimesF;
		public static short[] TimesIndexC;
		public static double[] TimesG;
		public static double[] TimesH;
		public static double[] TimesI;
		public static double[] TimesJ;
		public static double[] TimesK;
		public static short[] TimesIndexD;
		public static double[] TimesL;
		public static double[] TimesM;
		public static double[] TimesN;
		public static double[] TimesO;
		public static double[] TimesP;
		public static double[] TimesQ;
		public static short[] TimesIndexE;
		public static double[] TimesR;
		public static double[] TimesS;
		public static double[] TimesT;
		public static short[] TimesIndexF;
		public static double[] TimesU;
		public static short[] TimesIndexG;
		public static float BaseFactor;
		public static float RatioB;
		public static float RatioC;
		public static float RatioD;
		public static float RatioE;
		public static float RatioF;
		public static float RatioG;
		public static float RatioH;
		public static float ReferenceValue;
		public static float UpperLimit;
		public static float ReductionRate;
		public static float LowerLimit;
		public static float RatioM;
		public static float CapacityA;
		public static float CapacityB;
		public static float CapacityC;
		public static float CapacityD;
		public static float RatioR;
		public static float RatioS;
		public static float DefaultStep;
		public static float StepB;
		public static float StepC;
		public static float ScaleY;
		public static float ScaleZ;
		public static float InitialWeight;
		public static float MinWeight;
		public static double TotalWeight;
		public static float OffsetD;
		public static float OffsetE;
		public static float OffsetF;
		public static float OffsetG;
		public static float OffsetH;
		public static float OffsetI;
		public static float OffsetJ;
		public static float OffsetK;
		public static float OffsetL;
		public static float OffsetM;
		public static float OffsetN;
		
		[DllImport("user32", EntryPoint = "EnableWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int EnableWindow(int windowHandle, int enable);
		
		[DllImport("user32", EntryPoint = "SetActiveWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetActiveWindow(int windowHandle);
		
		[DllImport("user32", EntryPoint = "ShowWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int ShowWindow(int windowHandle, int commandShow);
		
		/// <summary>
		/// Used by WaitWhileSuspended to block the calling thread for one second on each pass.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "Sleep", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		static extern void Sleep(int milliseconds);
		
		/// <summary>
		/// Equals the error number that WaitWhileSuspended raises when a run is cancelled.
		/// </summary>
		public const decimal CancelErrorCode = -2147220991m;
		/// <summary>
		/// Last text passed to ShowStatus. It is kept even while no form exists, so the suspend and
		/// cancel messages can append to it.
		/// </summary>
		static string currentStatus;
		
		/// <summary>
		/// Strings.Trim removes spaces at both ends before display; BuildLoadTables passes text
		/// such as "3/10". DoEvents runs even when no form exists, so queued input is handled at
		/// every call.
		/// </summary>
		public static void ShowCounter(ref string text)
		{
			if (FormExists == 1) {
				FormHolder.frmDesign.lblCounter.Text = Strings.Trim(text);
			}
			Application.DoEvents();
		}

		/// <summary>
		/// The text is recorded first, so GetStatus returns it even after the form is gone; it is
		/// shown only if the form exists.
		/// </summary>
		public static void ShowStatus(ref string text)
		{
			currentStatus = text;
			if (DesignState.FormExists == 1) {
				FormHolder.frmDesign.lblStatus.Text = text;
			}
			Application.DoEvents();
		}
		
		/// <summary>
		/// Returns null until the first ShowStatus call. Concatenating null with a suffix gives
		/// just the suffix.
		/// </summary>
		public static string GetStatus()
		{
			return currentStatus;
		}
		
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void WaitWhileSuspended()
		{
			while (RunState == 1) {
				if (FormExists == 1) {
					FormHolder.frmDesign.lblStatus.Text = GetStatus() + " - Design suspended";
				}
				Application.DoEvents();
				Sleep(1000);
			}
			// Restores the plain status text once the wait ends, or right away when there was no
			// wait.
			if (FormExists == 1) {
				FormHolder.frmDesign.lblStatus.Text = GetStatus();
			}
			Application.DoEvents();
			// On cancel, ErrorMessage is emptied and the error surfaces as an exception.
			// RunDesign's catch then returns 1 and, because RunState is 2, leaves the message
			// empty.
			if (RunState == 2) {
				ErrorMessage = "";
				Information.Err().Raise(-2147220991, null, null, null, null);
			}
		}
		
		/// <summary>
		/// Enum values follow declaration order from the first value given. Inserting a member
		/// renumbers every member after it.
		/// </summary>
		public enum DesignPhase
		{
			Idle = 1,
			Running,
			Suspended,
			Finished
		}

        
		public enum DesignMode
		{
			Standard = 1,
			Extended
		}

        
		public enum ToggleState
		{
			Off = 0,
			On
		}

        
		public enum Choice
		{
			First = 1,
			Second
		}

        
		/// <summary>
		/// No start value is given, so Left is 0 and Right is 1; the same holds for Axis.
		/// </summary>
		public enum Side
		{
			Left,
			Right
		}

        
		public enum Axis
		{
			Horizontal,
			Vertical
		}

        
		public enum Edge
		{
			Start = 1,
			End
		}

        
		public enum Polarity
		{
			Negative = 0,
			Positive
		}

        
		public enum Stage
		{
			Initial = 0,
			Intermediate,
			Final
		}

        
		public enum Quadrant
		{
			FirstQuadrant = 0,
			SecondQuadrant,
			ThirdQuadrant,
			FourthQuadrant
		}

        
		public enum SwitchState
		{
			Low = 0,
			High
		}

        
		public enum Severity
		{
			Lowest = 0,
			Low,
			Medium,
			High,
			Highest
		}

        
		public enum Visibility2
		{
			Hidden = 0,
			Shown
		}

        
		public enum Availability
		{
			Disabled = 0,
			Enabled
		}

		public enum Ordering
		{
			Ascending = 0,
			Descending
		}
		
		/// <summary>
		/// Each table is one slot larger than the part that is used. InitializeParameters fills
		/// FactorTable[1..3] and LimitTable[1..2], and index 0 stays 0.
		/// </summary>
		public static float[] FactorTable = new float[4];
		public static float[] LimitTable = new float[3];

		// The design modules read the members above under the names below as well; each name
		// below is the same variable as the one it returns.
		public static short CaseCount { get { return CombinationCount; } set { CombinationCount = value; } }

		/// <summary>
		/// FactorLimits and FactorValues are views of LimitTable and FactorTable. Assigning a new
		/// array under either name replaces the table for both.
		/// </summary>
		public static float[] FactorLimits { get { return LimitTable; } set { LimitTable = value; } }

		public static float[] FactorValues { get { return FactorTable; } set { FactorTable = value; } }

		public static short[] GridCodes { get { return GridIndices; } set { GridIndices = value; } }

		public static byte[] GridFlagsA { get { return GridLoadFlags; } set { GridLoadFlags = value; } }

		public static short[] GridTypes { get { return GridLoadIndices; } set { GridLoadIndices = value; } }

		/// <summary>
		/// HeightLimitA and MaxTensionYield both read and write CapacityA, and HeightLimitB and
		/// MaxCompressionYield both use CapacityB. After InitializeParameters all four read 80000,
		/// and setting one name changes its twin.
		/// </summary>
		public static float HeightLimitA { get { return CapacityA; } set { CapacityA = value; } }

		public static float HeightLimitB { get { return CapacityB; } set { CapacityB = value; } }

		public static float HeightLimitC { get { return CapacityC; } set { CapacityC = value; } }

		/// <summary>
		/// This is the same array as UltimateFlags and CombinationTypes, so ClearTables empties all
		/// three at once.
		/// </summary>
		public static short[] LoadCaseActive { get { return CombinationTypes; } set { CombinationTypes = value; } }

		/// <summary>
		/// A second name for CombinationCount, next to CaseCount; all three are one value.
		/// </summary>
		public static short LoadCaseCount { get { return CombinationCount; } set { CombinationCount = value; } }

		public static float MinimumStress { get { return ScaleY; } set { ScaleY = value; } }

		public static float SteelStrain { get { return RatioS; } set { RatioS = value; } }

		/// <summary>
		/// StrengthReduction and ThicknessFactor are both RatioD, which is 1 after
		/// InitializeParameters. A change under one name shows under the other.
		/// </summary>
		public static float StrengthReduction { get { return RatioD; } set { RatioD = value; } }

		public static float ThicknessFactor { get { return RatioD; } set { RatioD = value; } }

		public static short[] UltimateFlags { get { return CombinationTypes; } set { CombinationTypes = value; } }

		/// <summary>
		/// RatioH, which is 0.003 after InitializeParameters; SteelStrain above is RatioS, which is
		/// 0.005.
		/// </summary>
		public static float UltimateStrain { get { return RatioH; } set { RatioH = value; } }

		/// <summary>
		/// A field of its own, not a view of another member.
		/// </summary>
		public static short ProgressStep;

		/// <summary>
		/// YieldStrengths and the two percent arrays below are ServiceLimitsA, C and D, and
		/// ClearTables nulls all three.
		/// </summary>
		public static double[] YieldStrengths { get { return ServiceLimitsA; } set { ServiceLimitsA = value; } }

		public static double[] MinHorizontalPercents { get { return ServiceLimitsC; } set { ServiceLimitsC = value; } }

		public static double[] MaxHorizontalPercents { get { return ServiceLimitsD; } set { ServiceLimitsD = value; } }

		public static short[] CurtainCounts { get { return ServiceIndices; } set { ServiceIndices = value; } }

		public static float[,] BarCovers { get { return ServiceMatrix; } set { ServiceMatrix = value; } }

		/// <summary>
		/// Same array as GridMarkers. Like ConcreteModuli and UnitWeights (GridValuesA and
		/// GridValuesB), it is nulled by ClearTables.
		/// </summary>
		public static byte[] BelowMinimumAllowed { get { return GridMarkers; } set { GridMarkers = value; } }

		public static double[] ConcreteModuli { get { return GridValuesA; } set { GridValuesA = value; } }

		public static double[] UnitWeights { get { return GridValuesB; } set { GridValuesB = value; } }

		public static float[] HorizontalFlexureRatios { get { return ResultsB; } set { ResultsB = value; } }

		public static double[] HorizontalMoments { get { return ResultsC; } set { ResultsC = value; } }

		public static short[] HorizontalFlexureStatus { get { return ResultsIndexB; } set { ResultsIndexB = value; } }

		public static double[] VerticalFlexureAreas { get { return ResultsE; } set { ResultsE = value; } }

		public static float[] VerticalFlexureRatios { get { return ResultsF; } set { ResultsF = value; } }

		public static short[] VerticalFlexureCombinations { get { return ResultsIndexC; } set { ResultsIndexC = value; } }

		public static double[] VerticalMoments { get { return ResultsG; } set { ResultsG = value; } }

		public static short[] VerticalFlexureStatus { get { return ResultsIndexD; } set { ResultsIndexD = value; } }

		/// <summary>
		/// ResetState nulls these shear and plate views through their fields MatrixB, MatrixD,
		/// IndexMatrixB and IndexMatrixD.
		/// </summary>
		public static double[,] ShearSteelRatios { get { return MatrixB; } set { MatrixB = value; } }

		public static double[,] ShearCapacities { get { return MatrixD; } set { MatrixD = value; } }

		public static short[,] ShearSteelStatus { get { return IndexMatrixB; } set { IndexMatrixB = value; } }

		public static short[,] PlateStatus { get { return IndexMatrixD; } set { IndexMatrixD = value; } }

		/// <summary>
		/// After InitializeParameters, PhiTensionControlled is 0.9, CrackedInertiaFactor is 0.75
		/// and AxialCapacityFactor is 0.8.
		/// </summary>
		public static float PhiTensionControlled { get { return RatioE; } set { RatioE = value; } }

		public static float CrackedInertiaFactor { get { return RatioG; } set { RatioG = value; } }

		public static float AxialCapacityFactor { get { return RatioM; } set { RatioM = value; } }

		public static float MaxTensionYield { get { return CapacityA; } set { CapacityA = value; } }

		public static float MaxCompressionYield { get { return CapacityB; } set { CapacityB = value; } }

		/// <summary>
		/// After InitializeParameters, MinVerticalRatio (StepB) is 0.0012 and MinHorizontalRatio
		/// (StepC) is 0.002.
		/// </summary>
		public static float MinVerticalRatio { get { return StepB; } set { StepB = value; } }

		public static float MinHorizontalRatio { get { return StepC; } set { StepC = value; } }

		/// <summary>
		/// LengthScale and UnitWeightScale are OffsetL and OffsetN. InitializeParameters does not
		/// set them, so they stay 0 until something assigns them.
		/// </summary>
		public static float LengthScale { get { return OffsetL; } set { OffsetL = value; } }

		public static float UnitWeightScale { get { return OffsetN; } set { OffsetN = value; } }

		/// <summary>
		/// Same array as ServiceValues, which ClearTables nulls.
		/// </summary>
		public static double[] CompressiveStrengths { get { return ServiceValues; } set { ServiceValues = value; } }
	} // Module Ende.
}
