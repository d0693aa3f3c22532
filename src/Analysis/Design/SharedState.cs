/*
 * Holds all engine state as static fields: run flags, counts, the 1-based input and result arrays,
 * code constants and unit factors. Every design module therefore reads and writes the same values
 * without passing them around. Alias properties give some fields a second name. The class also
 * forwards per-combination stiffener end forces from the solver. It carries the progress-window
 * plumbing too: status and counter text reach the form only while DisplayActive is 1, and
 * WaitWhileSuspended is the pause-and-cancel point the long loops call.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Analysis.Design
{
    internal static class SharedState
    {
        public const int FlagMaskA = 0x1000000;
        public const int FlagMaskB = 0x20000000;
        public const double Pi = 3.141592654;

        public enum PhaseKind
        {
            Alpha = 1,
            Beta,
            Gamma,
            Delta
        }

        public enum ViewKind
        {
            Compact = 1,
            Expanded
        }

        public enum FlagKind
        {
            Unset = 0,
            Set
        }

        public enum LevelKind
        {
            Low = 1,
            High
        }

        public enum ChoiceKind
        {
            Declined = 0,
            Accepted
        }

        public enum ToggleKind
        {
            Hidden = 0,
            Shown
        }

        public enum ModeKind
        {
            Primary = 1,
            Secondary
        }

        public enum SwitchKind
        {
            Closed = 0,
            Open
        }

        public enum StageKind
        {
            Initial = 0,
            Middle,
            Final
        }

        public enum GradeKind
        {
            Lowest = 0,
            LowGrade,
            HighGrade,
            Highest
        }

        public enum StateKind
        {
            Idle = 0,
            Busy
        }

        public enum RegionKind
        {
            Coastal = 0,
            Plains,
            Upland,
            Valley,
            Mountain
        }

        public enum SideKind
        {
            Left = 0,
            Right
        }

        public enum TrendKind
        {
            Falling = 0,
            Rising
        }

        public enum PhaseSetKind
        {
            Before = 0,
            After
        }

        /// <summary>
        /// 0 while running, 1 while suspended (WaitWhileSuspended waits), and 2 after Cancel
        /// (WaitWhileSuspended raises).
        /// </summary>
        public static byte RunState;
        public static short FirstIndex;
        public static short SecondIndex;
        public static short ThirdIndex;
        public static string ErrorText;
        public static byte StatusFlag;
        public static byte CrackingRatiosEnabled;
        /// <summary>
        /// 1 after a completed run; GetDesignStatus returns it.
        /// </summary>
        public static byte ResultCode;
        /// <summary>
        /// 1 between the progress window's Load and FormClosed; every label update checks it first.
        /// </summary>
        public static byte DisplayActive;
        public const double Tolerance = 0.0001;

        /// <summary>
        /// The error number raised when a cancel is detected.
        /// </summary>
        public const decimal CheckValue = -2147220991m;

        public static double WorkValue;
        public static byte ToggleFlag;
        public static string PrimaryText;
        public static string SecondaryText;
        public static string TertiaryText;
        public static string QuaternaryText;

        /// <summary>
        /// Set from the design input at the start of Notifier.RunDesign.
        /// </summary>
        public static FeaAnalysis.AnalysisSolver Solver;
        public static short CombinationCount;
        public static short NodeCount;
        public static short PlateCount;
        public static short StiffenerCount;
        /// <summary>
        /// The input arrays have count + 1 slots with slot 0 unused, as created by the SetNumberOf
        /// methods.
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
        public static short ActiveIndex;

        /// <summary>
        /// Created by ComputeExtremes with NodeCount + 1 slots and filled only from service
        /// combinations.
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

        /// <summary>
        /// Columns 1 to 3 are the three parts read by GetPlateShearSteel.
        /// </summary>
        public static double[,] PlateShearSteelAreas;
        public static double[,] PlateShearSteelRatios;
        public static short[,] PlateShearCombinations;
        public static double[,] PlateShears;
        public static double[,] PlateShearCapacities;
        public static short[,] PlateShearStatuses;

        /// <summary>
        /// Column 1 holds the horizontal direction and column 2 the vertical, as read by
        /// GetPlateDesign.
        /// </summary>
        public static double[,] PlateSteelAreas;
        public static double[,] PlateSteelRatios;
        public static short[,] PlateCombinations;
        public static short[,] PlateStatuses;

        /// <summary>
        /// F and G hold the two cracking ratios per [plate, combination]. ResetState releases all
        /// four only when CrackingRatiosEnabled is nonzero.
        /// </summary>
        public static float[,] FloatMatrixD;
        public static float[,] FloatMatrixE;
        public static float[,] FloatMatrixF;
        public static float[,] FloatMatrixG;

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
        public static short[] ShortBufferM;
        public static double[] StiffenerTorsionSpacing;
        public static short[] StiffenerShearTorsionStatus;

        public static float BaseFactor;
        public static float FactorB;
        public static float FactorC;
        public static float FactorD;
        public static float FactorE;
        public static float FactorF;
        public static float FactorG;
        public static float FactorH;
        public static float EfficiencyReference;
        public static float EfficiencyMax;
        public static float EfficiencySlope;
        public static float EfficiencyMin;
        public static float FactorI;
        public static float FactorJ;
        public static float FactorK;
        public static float FactorL;
        public static float FactorM;
        public static float FactorN;
        public static float FactorO;
        /// <summary>
        /// Allocated once and not released by ResetState; InitializeDefaults fills slots 1 to 3 and
        /// 1 to 2.
        /// </summary>
        public static float[] Coefficients = new float[4];
        public static float[] PointValues = new float[3];

        public static float SettingA;
        public static float SettingB;
        public static float SettingC;
        public static float SettingD;
        public static float SettingE;
        public static float SettingF;
        public static float SettingG;

        public static double Scale;

        /// <summary>
        /// All unit factors are set by SetEngineUnits and are zero before its first call.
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
        public static float SecondLengthFactor;
        public static float DensityFactor;

        // The design modules read the members above under the names below as well; each name
        // below is the same variable as the one it returns.
        public static float AxialCapacityFactor { get { return FactorI; } set { FactorI = value; } }

        /// <summary>
        /// CompressionFactor and CompressionPhi are the same field, so writing either one changes
        /// both. The same holds for MaxFlexureYield and MaxTensionYield (FactorJ), StressScale and
        /// YieldScale (FactorD), and TensionFactor and TensionPhi (FactorE).
        /// </summary>
        public static float CompressionFactor { get { return FactorF; } set { FactorF = value; } }

        public static float CompressionPhi { get { return FactorF; } set { FactorF = value; } }

        public static double ConcreteStrength { get { return Scale; } set { Scale = value; } }

        public static float DepthRatio { get { return SettingF; } set { SettingF = value; } }

        public static string ErrorMessage { get { return ErrorText; } set { ErrorText = value; } }

        public static float InertiaReduction { get { return FactorG; } set { FactorG = value; } }

        public static float MaxCompressionYield { get { return FactorK; } set { FactorK = value; } }

        public static float MaxConcreteStrength { get { return FactorM; } set { FactorM = value; } }

        public static float MaxFlexureYield { get { return FactorJ; } set { FactorJ = value; } }

        public static float MaxShearYield { get { return FactorL; } set { FactorL = value; } }

        public static float MaxSingleLayerDepth { get { return SettingA; } set { SettingA = value; } }

        public static float MaxTensionYield { get { return FactorJ; } set { FactorJ = value; } }

        public static float MinAlternateRatio { get { return SettingG; } set { SettingG = value; } }

        public static float MinFlexuralStress { get { return SettingD; } set { SettingD = value; } }

        public static float MinPrimaryRatio { get { return SettingC; } set { SettingC = value; } }

        public static float MinSecondaryRatio { get { return SettingB; } set { SettingB = value; } }

        public static float RatioWarningLimit { get { return SettingE; } set { SettingE = value; } }

        public static float ReductionFactor { get { return FactorB; } set { FactorB = value; } }

        /// <summary>
        /// The backing field is cleared by ResetState.
        /// </summary>
        public static short[] ReservedCodes { get { return ShortBufferM; } set { ShortBufferM = value; } }

        public static float StressScale { get { return FactorD; } set { FactorD = value; } }

        public static float TensionFactor { get { return FactorE; } set { FactorE = value; } }

        public static float TensionPhi { get { return FactorE; } set { FactorE = value; } }

        public static float TensionStrainLimit { get { return FactorO; } set { FactorO = value; } }

        public static float UltimateStrain { get { return FactorH; } set { FactorH = value; } }

        public static float YieldScale { get { return FactorD; } set { FactorD = value; } }

        public static FeaAnalysis.AnalysisSolver ResultSource { get { return Solver; } }

        /// <summary>
        /// End forces of one stiffener for one combination, start then end, each as N, Vy, Vz, T,
        /// My, Mz; 1 on error, 0 otherwise.
        /// </summary>
        public static byte GetCaseForces(short element, short combination, ref float n1, ref float vy1, ref float vz1, ref float t1, ref float my1, ref float mz1, ref float n2, ref float vy2, ref float vz2, ref float t2, ref float my2, ref float mz2)
        {
            // Passes the solver's return value straight back, so the meaning of 1 depends on the
            // solver.
            return Solver.getBeamInternalForces(element, combination, ref n1, ref vy1, ref vz1, ref t1, ref my1, ref mz1, ref n2, ref vy2, ref vz2, ref t2, ref my2, ref mz2);
        }

        /// <summary>
        /// Lets the suspend and cancel messages append to the latest stage name.
        /// </summary>
        private static string StatusText; //Hold a copy of the Status displayed on the design dashboard

        [DllImport("user32", EntryPoint = "EnableWindow", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int EnableWindow(int p0, int p1);

        [DllImport("user32", EntryPoint = "SetActiveWindow", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int SetActiveWindow(int p0);

        [DllImport("user32", EntryPoint = "ShowWindow", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int ShowWindow(int p0, int p1);

        /// <summary>
        /// WaitWhileSuspended uses this to block the UI thread between checks.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern void Sleep(int p0);

        public static void UpdateCounterText(ref string text)
        {

            if (SharedState.DisplayActive == 1)
            {
                // Trimmed before display. Without an open window the label is left alone, but
                // messages are still pumped.
                FormHolder.frmDesign.lblCounter.Text = Strings.Trim(text);
            }

            Application.DoEvents();

        }


        public static void UpdateStatusText(ref string text)
        {

            // Stored even without a window, so GetStatusText returns the latest stage in both
            // cases.
            SharedState.StatusText = text;

            if (SharedState.DisplayActive == 1)
            {
                FormHolder.frmDesign.lblStatus.Text = text;
            }

            Application.DoEvents();

        }


        public static string GetStatusText()
        {
            string status;

            status = SharedState.StatusText;
            return status;
        }


        public static void WaitWhileSuspended()
        {

            // While suspended, the label shows the stage plus " - Design suspended". Messages are
            // pumped so a click can change RunState, and Sleep(1000) limits the loop to about one
            // pass a second. A resume can therefore take up to a second to be noticed.
            while (RunState == 1)
            {

                if (DisplayActive == 1)
                {
                    FormHolder.frmDesign.lblStatus.Text = GetStatusText() + " - Design suspended";
                }

                Application.DoEvents();

                Sleep(1000);

            }

            // Puts the plain stage text back after a suspend ends.
            if (DisplayActive == 1)
            {
                FormHolder.frmDesign.lblStatus.Text = GetStatusText();
            }

            Application.DoEvents();

            // A cancel clears ErrorText so the run reports no message, then raises an error that
            // unwinds the calling loop into Optimizer.RunDesign. A cancel pressed during a suspend
            // also ends the wait loop above and reaches this check.
            if (RunState == 2)
            {


                ErrorText = "";
                Information.Err().Raise((int)CheckValue);

            }

        }
    }
}
