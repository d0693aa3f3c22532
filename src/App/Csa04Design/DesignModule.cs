/*
 * Shared state for a design run, held in public static fields: enums, constants, per-plate and
 * per-stiffener input and result arrays, and helpers that write progress text to the form held by
 * DesignFormHost. SetStatusText and ShowCounterText change the form's labels only while
 * FormLoadedFlag is 1, and both pump the Windows message queue so the form repaints during long
 * work. WaitWhileSuspended is a checkpoint for running work: it blocks while DesignState is 1 and
 * raises a VB error when DesignState is 2. Because every member is static, all callers share one
 * copy of this state.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
#endregion
namespace App.Csa04Design
{
    /// <summary>
    /// As a VB standard module, its members can be called from Visual Basic code without the class
    /// name; the class has no instance state.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.StandardModule()]
    internal sealed class DesignModule
    {
      #region Modules
      public const int FlagBit24 = 16777216;
      public const int FlagBit29 = 536870912;
      /// <summary>
      /// Rounded to nine decimal places, so it differs slightly from Math.PI and results computed
      /// with it will not match Math.PI-based results exactly.
      /// </summary>
      public const double Pi = 3.141592654;
      #endregion
      #region ENUMS
      public enum StepKind
      {
        None = 0,
        Alpha,
        Beta,
        Gamma,
        Delta
      }
      public enum FillState
      {
        Empty = 0,
        Full
      }
      public enum SideKind
      {
        Left = 0,
        Right
      }
      public enum DirectionKind
      {
        Up = 0,
        Down
      }
      public enum IdleState
      {
        Idle = 0,
        Busy
      }
      public enum VisibilityState
      {
        Hidden = 0,
        Visible
      }
      /// <summary>
      /// Numbering starts at 1, so a default zero value of this enum matches no named member.
      /// </summary>
      public enum StartStop
      {
        Start = 1,
        Stop
      }
      public enum CheckState
      {
        Unchecked = 0,
        Checked
      }
      public enum LevelKind
      {
        Low = 0,
        Medium,
        High
      }
      public enum CountKind
      {
        Zero = 0,
        One,
        Two,
        Three
      }
      public enum ChoiceKind
      {
        Nothing = 0,
        Something
      }
      /// <summary>
      /// Completed is 1 and Failed is 4; an unassigned field of this type holds 0, which is none of
      /// these outcomes.
      /// </summary>
      public enum DesignOutcome
      {
        Completed = 1,
        Canceled,
        Suspended,
        Failed
      }
      public enum SuspendState
      {
        Active = 1,
        Inactive
      }
      public enum ToggleState
      {
        Off = 0,
        On
      }
      public enum CancelMode
      {
        First = 1,
        Second
      }
      #endregion
      /// <summary>
      /// WaitWhileSuspended reads this: 1 keeps it polling, 2 makes it raise the error, and any
      /// other value lets it return normally.
      /// </summary>
      public static byte DesignState;
      public static short ShortValueEx;
      public static short ShortValueEy;
      public static short ShortValueEz;
      /// <summary>
      /// WaitWhileSuspended sets this to an empty string just before it raises its error.
      /// </summary>
      public static string ErrorText;
      public static byte ByteValueFb;
      public static byte CrackingRatiosEnabled;
      public static byte DesignCompletedFlag;
      /// <summary>
      /// Only the value 1 lets the text helpers below write to the form's labels; with any other
      /// value they still pump messages but touch no control.
      /// </summary>
      public static byte FormLoadedFlag;
      public const double Epsilon = 0.0001;
      public static double DoubleValueFg;
      public static byte ByteValueFh;
      public static string TextValueFi;
      public static string TextValueFj;
      public static string TextValueFk;
      public static string TextValueFl;
      public static FeaAnalysis.AnalysisSolver ActiveSettings;
      public static short CombinationCount;
      public static short NodeCount;
      public static short PlateCount;
      public static short StiffenerCount;
      /// <summary>
      /// None of the arrays from here down has an initializer, so each is null until code outside
      /// this module assigns it, except FloatBufferKg and FloatBufferKh.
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
      public static float[,] StiffenerLongitudinalCovers;
      public static float[,] StiffenerTransverseCovers;
      public static byte[] StiffenerProjection;
      public static double[,] StiffenerFlangeWidths;
      public static double[,] StiffenerFlangeThicknesses;
      public static short ShortValueGx;
      /// <summary>
      /// Each displacement extreme array here is declared beside a short array with the same stem
      /// ending in Combination.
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
      public static double[,] PlateSteelAreas;
      public static double[,] PlateSteelRatios;
      public static short[,] PlateCombinations;
      public static short[,] PlateStatuses;
      public static float[,] FloatGridIg;
      public static float[,] FloatGridIh;
      public static float[,] FloatGridIi;
      public static float[,] FloatGridIj;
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
      public static short[] ShortBufferJk;
      public static double[] StiffenerTorsionSpacing;
      public static short[] StiffenerShearTorsionStatus;
      public static float ConcreteFactor;
      public static float FloatValueJo;
      public static float PrecastConcreteFactor;
      public static float SteelFactor;
      public static float FloatValueJr;
      public static float FloatValueJs;
      public static float FloatValueJt;
      public static float UltimateStrain;
      public static float FloatValueJv;
      public static float FloatValueJw;
      public static float FloatValueJx;
      public static float FloatValueJy;
      public static float AxialCapacityFactor;
      public static float FloatValueKa;
      public static float FloatValueKb;
      public static float FloatValueKc;
      public static float ConcreteStrengthCap;
      public static float FloatValueKe;
      public static float FloatValueKf;
      /// <summary>
      /// Allocated with four elements at type initialization, so indexes 0 to 3 can be written
      /// without allocating first.
      /// </summary>
      public static float[] FloatBufferKg = new float[4];
      public static float OneCurtainMaxThickness;
      public static float FloatValueKj;
      public static float FloatValueKk;
      public static float FloatValueKl;
      public static float FloatValueKm;
      public static float FloatValueKn;
      public static float FloatValueKo;
      public static double DoubleValueKp;
      public static float ForcePerLengthFactor;
      public static float MomentPerLengthFactor;
      public static float ForceFactor;
      public static float MomentFactor;
      public static float StressFactor;
      public static float AreaPerLengthFactor;
      public static float TransverseAreaPerLengthFactor;
      public static float AreaFactor;
      public static float LengthFactor;
      public static float FloatValueKz;
      public static float DensityFactor;
      /// <summary>
      /// Allocated with three elements at type initialization, so indexes 0 to 2 are usable at
      /// once.
      /// </summary>
      public static float[] FloatBufferKh = new float[3];

      /// <summary>
      /// Last text given to SetStatusText, kept so WaitWhileSuspended can restore the label after
      /// adding its suffix.
      /// </summary>
      private static string statusText;

      /// <summary>
      /// The user32 imports pass window handles and flags as int; ExactSpelling makes the runtime
      /// look up each entry point by the exact name given, with no A or W suffix.
      /// </summary>
      [DllImport("user32", EntryPoint = "EnableWindow", ExactSpelling = true,
    CharSet = CharSet.Ansi, SetLastError = true)]
      public static extern int EnableWindow(int p0, int p1);
      [DllImport("user32", EntryPoint = "SetActiveWindow", ExactSpelling = true,
    CharSet = CharSet.Ansi, SetLastError = true)]
      public static extern int SetActiveWindow(int p0);
      [DllImport("user32", EntryPoint = "ShowWindow", ExactSpelling = true,
    CharSet = CharSet.Ansi, SetLastError = true)]
      public static extern int ShowWindow(int p0, int p1);
      /// <summary>
      /// Blocks the calling thread for the given milliseconds; in this module only
      /// WaitWhileSuspended calls it.
      /// </summary>
      [DllImport("kernel32.dll", EntryPoint = "Sleep", ExactSpelling = true,
    CharSet = CharSet.Ansi, SetLastError = true)]
      private static extern void Sleep(int p0);
      /// <summary>
      /// Holds the same number that WaitWhileSuspended raises, so error handlers can compare the
      /// error number against it.
      /// </summary>
      public static readonly decimal CancelErrorCode = -2147220991m;
      /// <summary>
      /// Shows a trimmed copy of the text in the counter label; the text is not changed, though it
      /// is passed by reference.
      /// </summary>
      public static void ShowCounterText(ref string text)
      {
        if (FormLoadedFlag == 1)
        {
          // Strings.Trim removes leading and trailing spaces, so "  12 " is shown as "12".
          DesignFormHost.frmDesign.lblCounter.Text = Strings.Trim(text);
        }
        // Runs even when the form is not loaded, so pending window messages and event handlers are
        // processed on every call.
        System.Windows.Forms.Application.DoEvents();
      }

      public static void SetStatusText(ref string text)
      {
        // Stored before the flag check, so the text is remembered even while no form is shown.
        statusText = text;
        if (FormLoadedFlag == 1)
        {
          DesignFormHost.frmDesign.lblStatus.Text = text;
        }
        System.Windows.Forms.Application.DoEvents();
      }

      /// <summary>
      /// Returns the last text passed to SetStatusText, or null if it was never called.
      /// </summary>
      public static string GetStatusText()
      {
        string result = statusText;
        return result;
      }

      /// <summary>
      /// Turns off JIT optimization for this method. Call it from long-running work: it returns
      /// only once DesignState is no longer 1, and raises instead of returning when DesignState is
      /// 2.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoOptimization)]
      public static void WaitWhileSuspended()
      {
        // Only DoEvents and Sleep run inside this loop, so DesignState must be changed by a
        // handler run through DoEvents or by another thread, or the loop never ends.
        while (DesignState == 1)
        {
          if (FormLoadedFlag == 1)
          { 
            // Adds the suffix to the saved text on each pass; if SetStatusText was never called,
            // the null text concatenates as empty and the label reads " - Design suspended".
            DesignFormHost.frmDesign.lblStatus.Text = GetStatusText() + " - Design suspended";
          }
          System.Windows.Forms.Application.DoEvents();
          // Pausing one second per pass keeps the loop from using the CPU, but the form responds
          // to input at most about once a second while suspended.
          Sleep(1000);
        }
        // Puts back the saved status text without the suffix once the loop exits or was never
        // entered.
        if (FormLoadedFlag == 1)
        {
          DesignFormHost.frmDesign.lblStatus.Text = GetStatusText();
        }
        System.Windows.Forms.Application.DoEvents();
        // Checked after the loop, so a change from 1 to 2 during suspension also ends in the
        // raise.
        if (DesignState == 2)
        {
          // ErrorText is cleared before the raise, because code after the Raise does not run.
          ErrorText = "";
          // Err.Raise throws, so the caller's error handling receives this number, which equals
          // CancelErrorCode.
          Microsoft.VisualBasic.Information.Err().Raise(-2147220991, null, null, null, null);
        }
      }
    }
}
