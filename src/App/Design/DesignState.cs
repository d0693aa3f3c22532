/*
 * Program-wide shared state for a design run, plus the helpers that link it to the progress
 * window. The form and the design code communicate through flags kept here. DesignStatus is set to
 * 0 at the start and 2 on Cancel, while 1 holds the run; FormReady is 1 while the window is open.
 * ShowStatusText and ShowCounterText update the labels only when FormReady is 1, but always pump
 * Windows messages, which lets button clicks run during a long design on the UI thread.
 * WaitWhileSuspended is the polling point: it waits while the status is 1 and raises an error when
 * it is 2. The remaining fields hold section inputs, per-combination results and unit factors that
 * other modules fill and read.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;

namespace App.Design
{
    /// <summary>
    /// StandardModule marks a Visual Basic module, whose members act as shared globals.
    /// </summary>
    [StandardModule]
    internal sealed class DesignState
    {
        /// <summary>
        /// The explicit start at 1 makes Running, Paused and Stopped 2, 3 and 4. ReportLevel,
        /// SectionGrade and MemberRole likewise get 1 and 2, while enums without an initializer
        /// start at 0.
        /// </summary>
        public enum SuspendPhase
        {
            Started = 1,
            Running,
            Paused,
            Stopped
        }

        public enum ReportLevel
        {
            Summary = 1,
            Detailed
        }

        public enum ComparisonMode
        {
            Strict,
            Relaxed
        }

        public enum SectionGrade
        {
            Primary = 1,
            Secondary
        }

        public const int ErrorCodeBase = 16777216;
        public const int WarningCodeBase = 536870912;

        public const double PiApprox = 3.141592654;

        /// <summary>
        /// Set to 0 when the form starts the run and to 2 by the Cancel handler. WaitWhileSuspended
        /// keeps waiting while it is 1 and raises an error once it is 2.
        /// </summary>
        public static byte DesignStatus;

        /// <summary>
        /// Same number that WaitWhileSuspended passes to Err().Raise on cancellation.
        /// </summary>
        public const decimal ErrorNumber = -2147220991m;

        public static short SelectedPanel;
        public static short SelectedRow;
        public static short SelectedColumn;
        /// <summary>
        /// Cleared just before the cancellation error is raised.
        /// </summary>
        public static string ErrorText;

        public static byte ResultCode;

        public static byte CrackingRatiosEnabled;

        /// <summary>
        /// Set by the form's Activated handler: 1 when RunDesign returned 0, otherwise 0.
        /// </summary>
        public static byte DesignPassed;

        /// <summary>
        /// Holds 1 from the form's Load until its FormClosed. Each helper below that writes a label
        /// checks it first.
        /// </summary>
        public static byte FormReady;

        public const double Tolerance = 0.0001;

        public static double CheckRatio;

        public static byte AnalysisFlag;

        public static string PrefixText;

        public static string UnitsText;

        public static string NoteText;

        public static string TitleText;

        public static FeaAnalysis.AnalysisSolver InputRecord;

        /// <summary>
        /// Upper bound of the 1-based combination loops in SectionDesigner.
        /// </summary>
        public static short CombinationCount;

        public static short NodeCount;

        public static short PlateCount;

        public static short StiffenerCount;

        /// <summary>
        /// SectionDesigner reads this at indices 1 through CombinationCount and scans only
        /// combinations whose entry is 1. It therefore needs at least CombinationCount + 1
        /// elements, and index 0 is not read by those loops.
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
        public static short ActiveLoadCases;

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

        public static float[,] ShellStressMatrix;

        public static float[,] ShellForceMatrix;
        public static float[,] ShellDampingMatrix;
        public static float[,] ShellMomentMatrix;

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

        public static short[] CableCounts;

        public static double[] StiffenerTorsionSpacing;

        public static short[] StiffenerShearTorsionStatus;

        public enum DesignSide
        {
            Front,
            Back
        }

        public enum BearingType
        {
            Pinned,
            Fixed
        }

        public enum MemberRole
        {
            Column = 1,
            Beam
        }

        public enum ConnectionKind
        {
            Bolted,
            Welded
        }

        public enum LoadDirection
        {
            Vertical,
            Horizontal,
            Lateral
        }

        public enum SupportCondition
        {
            Free,
            Pinned,
            Roller,
            Fixed
        }

        public enum ShellForm
        {
            Flat,
            Curved
        }

        public enum AnalysisMethod
        {
            Linear,
            Nonlinear,
            Elastic,
            Plastic,
            Mixed
        }

        public enum UnitSystem2
        {
            Metric,
            Imperial
        }

        public enum ExportFormat
        {
            Text,
            Binary
        }

        public enum ZoneType
        {
            Seismic,
            Wind
        }


        /// <summary>
        /// Unlike the other arrays here, these two are allocated at type initialization, with 4 and
        /// 3 zeroed elements. The rest stay null until some module assigns them.
        /// </summary>
        public static float[] Tolerances = new float[4];

        public static float[] Weights = new float[3];

        public static float Coefficient01;

        public static float Coefficient02;

        public static float Coefficient03;

        /// <summary>
        /// SectionDesigner and ForceCalc divide by a value that is itself divided by this
        /// coefficient, so results scale in direct proportion to it: x / (w / c) equals x · c / w.
        /// </summary>
        public static float Coefficient04;

        public static float Coefficient05;

        public static float Coefficient06;
        public static float Coefficient07;

        public static float Coefficient08;
        public static float Coefficient09;

        public static float Coefficient10;
        public static float Coefficient11;

        public static float Coefficient12;
        public static float Coefficient13;
        public static float Coefficient14;

        public static float Coefficient15;

        public static float Coefficient16;
        public static float Coefficient17;
        public static float Coefficient18;

        public static float Coefficient19;

        public static float Coefficient20;

        public static float Coefficient21;

        public static float Coefficient22;
        public static float Coefficient23;

        public static float Coefficient24;
        public static float Coefficient25;

        public static float Coefficient26;

        /// <summary>
        /// ForceCalc.DampingRatio takes the square root of this value, so a negative value yields
        /// NaN there.
        /// </summary>
        public static double MomentArm;
        public static float ForcePerLengthFactor;

        public static float MomentPerLengthFactor;

        public static float ForceFactor;
        public static float MomentFactor;

        public static float StressFactor;

        public static float AreaPerLengthFactor;

        public static float TransverseAreaPerLengthFactor;

        public static float AreaFactor;

        public static float LengthFactor;

        public static float Coefficient36;

        public static float DensityFactor;

        // The design modules read the members above under the names below as well; each name
        // below is the same variable as the one it returns.
        public static float[,] CapacityRatioMatrix { get { return ShellMomentMatrix; } set { ShellMomentMatrix = value; } }

        public static float[,] ShellLoadMatrix { get { return ShellMomentMatrix; } set { ShellMomentMatrix = value; } }

        public static float[,] ShellMassMatrix { get { return ShellStressMatrix; } set { ShellStressMatrix = value; } }

        public static float[,] ShellStiffnessMatrix { get { return ShellForceMatrix; } set { ShellForceMatrix = value; } }

        /// <summary>
        /// Holds the last text given to ShowStatusText, stored even while the window is closed.
        /// Keeping it lets the suspend suffix be appended and later removed. It is null until the
        /// first call.
        /// </summary>
        private static string statusText;

        [DllImport("User32", ExactSpelling = true, EntryPoint = "EnableWindow", SetLastError = true)]
        public static extern int EnableWindow(int p0, int p1);


        [DllImport("User32", ExactSpelling = true, EntryPoint = "SetActiveWindow", SetLastError = true)]
        public static extern int SetActiveWindow(int p0);


        [DllImport("User32", ExactSpelling = true, EntryPoint = "ShowWindow", SetLastError = true)]
        public static extern int ShowWindow(int p0, int p1);

        /// <summary>
        /// Blocks the calling thread for the given number of milliseconds; WaitWhileSuspended uses
        /// it between polls.
        /// </summary>
        [DllImport("Kernel32", ExactSpelling = true, EntryPoint = "Sleep", SetLastError = true)]
        private static extern void Sleep(int p0);


        /// <summary>
        /// Trims leading and trailing spaces before display, and only reads the ref parameter.
        /// DoEvents runs even when no window is ready, so pending clicks are still processed.
        /// </summary>
        public static void ShowCounterText(ref string text)
        {
            if (FormReady == 1)
                DesignFormHolder.frmDesign.lblCounter.Text = Strings.Trim(text);
            System.Windows.Forms.Application.DoEvents();
        }


        /// <summary>
        /// Stores the text before the FormReady check, so GetStatusText returns it even if no
        /// window was showing. Unlike ShowCounterText, it does not trim.
        /// </summary>
        public static void ShowStatusText(ref string text)
        {
            statusText = text;
            if (FormReady == 1)
                DesignFormHolder.frmDesign.lblStatus.Text = text;
            System.Windows.Forms.Application.DoEvents();
        }


        /// <summary>
        /// Returns null before the first ShowStatusText call. Concatenating null with a string in
        /// C# yields just the string, so the callers' suffixes still show.
        /// </summary>
        public static string GetStatusText()
        {
            string text = statusText;
            return text;
        }

        /// <summary>
        /// While DesignStatus is 1, it refreshes the label with a suspend suffix, pumps messages so
        /// a button handler can change the status, and sleeps one second; a change is therefore
        /// noticed up to about a second late. Afterwards it restores the plain status text. On
        /// status 2 it clears ErrorText and raises a Visual Basic error, which throws and unwinds
        /// the caller out of the run. It must run on the UI thread, because it writes to the
        /// labels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoOptimization)]
        public static void WaitWhileSuspended()
        {
            checked
            {
                while (DesignStatus == 1)
                {
                    if (FormReady == 1)
                        DesignFormHolder.frmDesign.lblStatus.Text = GetStatusText() + " - Design suspended";
                    System.Windows.Forms.Application.DoEvents();
                    Sleep(1000);
                }
                if (FormReady == 1)
                    DesignFormHolder.frmDesign.lblStatus.Text = GetStatusText();
                System.Windows.Forms.Application.DoEvents();
                if (DesignStatus == 2)
                {
                    ErrorText = "";
                    Information.Err().Raise(-2147220991);
                }
            }
        }
    }
}
