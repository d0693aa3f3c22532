/*
 * Holds the shared static state of a design run: the 1-based input arrays sized count + 1, the
 * per-node, per-plate and per-stiffener result arrays, the unit factors, and the flags that link
 * the run to its progress window. UpdateStatus and UpdateCounter write to FormHolder's form only
 * while ShowProgress is 1, and they always pump messages so the window repaints and its buttons
 * respond. WaitWhileSuspended is the run's pause and cancel point: it waits while RunState is 1
 * and raises the cancel error when RunState is 2.
 */
#pragma warning disable
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FeaAnalysis;
using global::Microsoft.VisualBasic;
using global::Microsoft.VisualBasic.CompilerServices;

namespace App.Sections
{
	[StandardModule]
	internal sealed class DesignState
	{
		[DllImport("user32", EntryPoint = "EnableWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int EnableWindow(int p0, int p1);

		[DllImport("user32", EntryPoint = "SetActiveWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetActiveWindow(int p0);

		[DllImport("user32", EntryPoint = "ShowWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int ShowWindow(int p0, int p1);

		/// <summary>
		/// The text is trimmed before it is shown; the ref argument itself is left unchanged.
		/// </summary>
		public static void UpdateCounter(ref string text)
		{
			bool flag = DesignState.ShowProgress == 1;
			if (flag)
			{
				FormHolder.frmDesign.lblCounter.Text = Strings.Trim(text);
			}
			Application.DoEvents();
		}

		public static void UpdateStatus(ref string text)
		{
			// The text is stored even when no window is shown, so GetStatus can rebuild the
			// suspended and cancelling messages from it.
			DesignState.statusText = text;
			bool flag = DesignState.ShowProgress == 1;
			if (flag)
			{
				FormHolder.frmDesign.lblStatus.Text = text;
			}
			Application.DoEvents();
		}

		public static string GetStatus()
		{
			return DesignState.statusText;
		}

		[DllImport("kernel32.dll", EntryPoint = "Sleep", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern void Sleep(int p0);

		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void WaitWhileSuspended()
		{
			// Polls once a second. Sleep blocks the UI thread, so a resume or cancel click waits
			// in the message queue and takes effect only after the current one-second sleep ends.
			while (DesignState.RunState == 1)
			{
				bool flag = DesignState.ShowProgress == 1;
				if (flag)
				{
					FormHolder.frmDesign.lblStatus.Text = DesignState.GetStatus() + " - Design suspended";
				}
				Application.DoEvents();
				DesignState.Sleep(1000);
			}
			bool flag2 = DesignState.ShowProgress == 1;
			if (flag2)
			{
				FormHolder.frmDesign.lblStatus.Text = DesignState.GetStatus();
			}
			Application.DoEvents();
			bool flag3 = DesignState.RunState == 2;
			if (flag3)
			{
				// The message is emptied, and the number equals CancelCode. Because RunState is 2,
				// DesignSearch.RunDesign keeps ErrorMessage empty, so LogHelper.RunDesign posts
				// nothing for a cancel.
				DesignState.ErrorMessage = "";
				Information.Err().Raise(-2147220991, null, null, null, null);
			}
		}

		public static float[] ParamBuffer4 = new float[4];

		public static float[] ParamBuffer3 = new float[3];

		/// <summary>
		/// 0 running, 1 suspended (WaitWhileSuspended keeps waiting), 2 cancelled (set by the
		/// form's Cancel button and raised at the next WaitWhileSuspended call).
		/// </summary>
		public static byte RunState;

		public static short StartIndex;

		public static short StepIndex;

		public static short StepCount;

		/// <summary>
		/// Gives the reason a run stopped. If it is still empty when DesignSearch.RunDesign catches
		/// the error and the run was not cancelled, the exception's message is stored instead.
		/// </summary>
		public static string ErrorMessage;

		public static byte ModeFlag;

		/// <summary>
		/// Set by SetModelOptions; when it is nonzero, ResetState also releases FloatMatrixA to
		/// FloatMatrixD.
		/// </summary>
		public static byte CrackingRatiosEnabled;

		/// <summary>
		/// 1 after a completed run, or after loading a results file that recorded one; 0 otherwise.
		/// ResetState and LogHelper.RunDesign set it to 0 first.
		/// </summary>
		public static byte DesignSucceeded;

		/// <summary>
		/// 1 only between the form's Load and FormClosed. LogHelper.RunDesign sets it to 0 before
		/// any run.
		/// </summary>
		public static byte ShowProgress;

		public const decimal CancelCode = -2147220991m;

		public const double Tolerance = 0.0001;

		public static double LastValue;

		public static byte ResultFlag;

		public static string StartTimeText;

		public static string LoadName;

		public static string ComboLabel;

		public static string DescriptionText;

		/// <summary>
		/// Source of the node displacements. A GetNodeDisplacements status of 1 stops
		/// RunDesignSearch with error 6.
		/// </summary>
		public static AnalysisSolver Solver;

		/// <summary>
		/// The counts are short. The SetNumberOf methods cast them with checked, so a count above
		/// 32767 throws OverflowException; every per-item array is sized count + 1.
		/// </summary>
		public static short CombinationCount;

		public static short NodeCount;

		public static short PlateCount;

		public static short StiffenerCount;

		/// <summary>
		/// Indexed by combination from 1 to CombinationCount: 0 a service combination, 1 an
		/// ultimate one.
		/// </summary>
		public static short[] CombinationLevels;

		public static float[] PlateThickness;

		public static double[] PlateConcreteStrength;

		public static byte[] PlatePrecast;

		public static double[] PlateYieldStrength;

		public static double[] PlateSteelModulus;

		public static double[] PlateMinHorizontalRatio;

		public static double[] PlateMaxHorizontalRatio;

		public static double[] PlateMinVerticalRatio;

		public static double[] PlateMaxVerticalRatio;

		public static short[] PlateCurtains;

		/// <summary>
		/// Columns 1 to 4 hold the horizontal and vertical cover of one face, then of the other
		/// face; column 0 is not written.
		/// </summary>
		public static float[,] PlateCovers;

		public static byte[] PlateOneCurtainInThickWalls;

		public static byte[] PlateAllowBelowMinimum;

		public static double[] PlateConcreteModulus;

		public static double[] PlateUnitWeight;

		public static short[] StiffenerSectionType;

		public static double[] StiffenerWebHeight;

		public static double[] StiffenerWebWidth;

		public static double[] StiffenerConcreteStrength;

		public static byte[] StiffenerPrecast;

		public static double[] StiffenerUnitWeight;

		public static double[] StiffenerYieldStrength;

		public static double[] StiffenerSteelModulus;

		public static double[] StiffenerMinRatio;

		public static double[] StiffenerMaxRatio;

		public static short[] StiffenerBarArrangement;

		/// <summary>
		/// Column 1 holds the left-right cover and column 2 the top-bottom cover; column 0 is not
		/// written.
		/// </summary>
		public static float[,] StiffenerLongitudinalCovers;

		public static float[,] StiffenerTransverseCovers;

		public static byte[] StiffenerProjection;

		public static double[,] StiffenerFlangeWidths;

		public static double[,] StiffenerFlangeThicknesses;

		public static short CurrentPair;

		/// <summary>
		/// RunDesignSearch fills these per node over the service combinations, starting from 0, so
		/// a maximum is never below 0 and a minimum never above 0. With dx values of 2 and 5, MaxDx
		/// is 5 with its combination, while MinDx stays 0 with the first service combination.
		/// </summary>
		public static double[] MaxDx;

		public static short[] MaxDxCombination;

		public static double[] MinDx;

		public static short[] MinDxCombination;

		public static double[] MaxDy;

		public static short[] MaxDyCombination;

		public static double[] MinDy;

		public static short[] MinDyCombination;

		public static double[] MaxDz;

		public static short[] MaxDzCombination;

		public static double[] MinDz;

		public static short[] MinDzCombination;

		public static double[] PlateFlexureAreaH;

		public static float[] PlateFlexureRatioH;

		public static short[] PlateFlexureCombinationH;

		public static double[] PlateMomentH;

		public static double[] PlateAxialH;

		public static short[] PlateFlexureStatusH;

		public static double[] PlateFlexureAreaV;

		public static float[] PlateFlexureRatioV;

		public static short[] PlateFlexureCombinationV;

		public static double[] PlateMomentV;

		public static double[] PlateAxialV;

		public static short[] PlateFlexureStatusV;

		public static double[,] PlateShearSteelAreas;

		public static double[,] PlateShearSteelRatios;

		public static short[,] PlateShearCombinations;

		public static double[,] PlateShears;

		public static double[,] PlateShearCapacities;

		public static short[,] PlateShearStatuses;

		/// <summary>
		/// Column 1 holds the horizontal steel and column 2 the vertical steel, as read by
		/// GetPlateDesign.
		/// </summary>
		public static double[,] PlateSteelAreas;

		public static double[,] PlateSteelRatios;

		public static short[,] PlateCombinations;

		public static short[,] PlateStatuses;

		public static float[,] FloatMatrixA;

		public static float[,] FloatMatrixB;

		/// <summary>
		/// Indexed [plate, combination] when reached through MatrixG. ResetState keeps its contents
		/// unless CrackingRatiosEnabled is nonzero.
		/// </summary>
		public static float[,] FloatMatrixC;

		public static float[,] FloatMatrixD;

		public static byte[] StiffenerTorsionFlag;

		public static double[] StiffenerFlexureArea;

		public static float[] StiffenerFlexureRatio;

		public static short[] StiffenerFlexureCombination;

		public static double[] StiffenerMoment2;

		public static double[] StiffenerMoment3;

		public static double[] StiffenerFlexureAxial;

		public static short[] StiffenerFlexureStatus;

		public static double[] StiffenerShearAreaY;

		public static short[] StiffenerShearCombinationY;

		public static double[] StiffenerShearAxialY;

		public static double[] StiffenerShearTorsionY;

		public static double[] StiffenerShearY;

		public static double[] StiffenerShearSpacingY;

		public static double[] StiffenerShearAreaZ;

		public static short[] StiffenerShearCombinationZ;

		public static double[] StiffenerShearAxialZ;

		public static double[] StiffenerShearTorsionZ;

		public static double[] StiffenerShearZ;

		public static double[] StiffenerShearSpacingZ;

		public static double[] StiffenerTorsionTransverse;

		public static double[] StiffenerTorsionLongitudinal;

		public static short[] StiffenerTorsionCombination;

		public static double[] StiffenerTorsionAxial;

		public static double[] StiffenerTorsion;

		public static double[] StiffenerTorsionShear;

		public static short[] CountsF;

		public static double[] StiffenerTorsionSpacing;

		public static short[] StiffenerShearTorsionStatus;

		public static float ScalarA;

		public static float ScalarB;

		public static float ScalarC;

		public static float ScalarD;

		public static float ScalarE;

		public static float ScalarF;

		public static float ScalarG;

		public static float ScalarH;

		public static float ScalarI;

		public static float ScalarJ;

		public static float ScalarK;

		public static float ScalarL;

		public static float ScalarM;

		public static float ScalarN;

		public static float ScalarO;

		public static float ScalarP;

		public static float ScalarQ;

		public static float ScalarR;

		public static float ScalarS;

		public static float ScalarT;

		public static float ScalarU;

		public static float ScalarV;

		public static float ScalarW;

		public static float ScalarX;

		public static float ScalarY;

		public static float ScalarZ;

		public static double ScalarDouble;

		/// <summary>
		/// Set by LogHelper.SetEngineUnits. The force, moment, stress and length factors convert
		/// input units to N, mm or MPa (LengthFactor is 1000 for m and 304.8 for ft), DensityFactor
		/// converts to kg/m3, and the area factors convert mm2 back to the input units.
		/// </summary>
		public static float ForcePerLengthFactor;

		public static float MomentPerLengthFactor;

		public static float ForceFactor;

		public static float MomentFactor;

		public static float StressFactor;

		public static float AreaPerLengthFactor;

		public static float TransverseAreaPerLengthFactor;

		public static float AreaFactor;

		public static float LengthFactor;

		public static float ScalarAJ;

		public static float DensityFactor;

		// The design modules read the members above under the names below as well; each name
		// below is the same variable as the one it returns.
		public static AnalysisSolver Results { get { return Solver; } set { Solver = value; } }

		public static AnalysisSolver DataSource { get { return Solver; } set { Solver = value; } }

		public static float[,] MatrixG { get { return FloatMatrixC; } set { FloatMatrixC = value; } }

		public static float[,] MatrixH { get { return FloatMatrixD; } set { FloatMatrixD = value; } }

		public static short ProgressStep { get { return StepIndex; } set { StepIndex = value; } }

		public static float[] ParamBuffer5 { get { return ParamBuffer3; } set { ParamBuffer3 = value; } }

		/// <summary>
		/// Null until the first UpdateStatus call. String concatenation treats null as empty, so a
		/// suspend before any status shows only the suffix.
		/// </summary>
		private static string statusText;

		public const int MaximizeStyleBit = 16777216;

		public const int PopupStyleBit = 536870912;

		public const double PiValue = 3.141592654;

		public enum PhaseKind
		{
			Initial = 1,
			Running,
			Paused,
			Finished
		}

		public enum LoadKind
		{
			Single = 1,
			Combined
		}

		public enum ResultKind
		{
			Off,
			On
		}

		public enum SortKind
		{
			First = 1,
			Second
		}

		public enum ScanKind
		{
			Min,
			Max
		}

		public enum ModeKind
		{
			Forward,
			Backward
		}

		public enum StepKind
		{
			Low = 1,
			High
		}

		public enum ToggleKind
		{
			Disabled,
			Enabled
		}

		public enum LevelKind
		{
			None,
			Partial,
			Full
		}

		public enum QualityKind
		{
			Coarse,
			Medium,
			Fine,
			Exact
		}

		public enum OrderKind
		{
			Ascending,
			Descending
		}

		public enum ServiceKind
		{
			Alpha,
			Beta,
			Gamma,
			Delta,
			Epsilon
		}

		public enum ChannelKind
		{
			Primary,
			Secondary
		}

		public enum DirectionKind
		{
			Up,
			Down
		}

		public enum BoundKind
		{
			Lower,
			Upper
		}
	}
}
