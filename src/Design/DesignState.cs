/*
 * Holds the shared state of a design run as static members, so the form, the design code and the
 * tuning defaults all read and write the same values. RunState is the handshake between the form's
 * buttons and the running design: WaitWhileSuspended waits while it is 1 and raises the cancel
 * error once it is 2. FormVisible gates every write to FormHolder.frmDesign's labels, while
 * ShowStatus keeps the last status in StatusText for GetStatus whether or not the form is shown.
 * Many fields are also reachable under other names through the properties at the end.
 */
namespace Design;

using FeaAnalysis;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[StandardModule]
internal sealed class DesignState
{
    /// <summary>
    /// Blocks the calling thread for the given milliseconds; WaitWhileSuspended passes 1000, so the
    /// UI thread pumps no messages during each second of waiting.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
    private static extern void Sleep(int p0);

    /// <summary>
    /// Writes the trimmed text only while the form is open, but always pumps messages, so button
    /// clicks are handled each time it is called.
    /// </summary>
    public static void ShowCounter(ref string text)
    {
        if (FormVisible == 1)
        {
            FormHolder.frmDesign.lblCounter.Text = Strings.Trim(text);
        }
        Application.DoEvents();
    }

    public static void ShowStatus(ref string text)
    {
        // Stored before the visibility check, so GetStatus returns the latest status even with no
        // form shown. The suffixes added by the Cancel handler and by WaitWhileSuspended build on
        // this text.
        StatusText = text;
        if (FormVisible == 1)
        {
            FormHolder.frmDesign.lblStatus.Text = text;
        }
        Application.DoEvents();
    }

    public static string GetStatus()
    {
        return StatusText;
    }

    [DllImport("user32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
    public static extern int EnableWindow(int p0, int p1);

    [DllImport("user32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
    public static extern int SetActiveWindow(int p0);

    [DllImport("user32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
    public static extern int ShowWindow(int p0, int p1);

    [MethodImpl(MethodImplOptions.NoOptimization)]
    public static void WaitWhileSuspended()
    {
        // Polls once a second while suspended, and each DoEvents lets a button click change
        // RunState. The loop exits as soon as RunState is anything but 1, up to one second after
        // the click, because Sleep blocks the thread.
        while (RunState == 1)
        {
            if (FormVisible == 1)
            {
                FormHolder.frmDesign.lblStatus.Text = DesignState.GetStatus() + " - Design suspended";
            }
            Application.DoEvents();
            DesignState.Sleep(1000);
        }
        if (FormVisible == 1)
        {
            // Restores the stored status, dropping the " - Design suspended" suffix.
            FormHolder.frmDesign.lblStatus.Text = DesignState.GetStatus();
        }
        Application.DoEvents();
        // RunState 2 means cancel: ErrorMessage is cleared and Err.Raise throws with the number
        // held in CancelErrorNumber, so the design unwinds from wherever it called this method.
        // Any other value returns normally.
        if (RunState == 2)
        {
            ErrorMessage = "";
            Information.Err().Raise(-2147220991);
        }
    }

    /// <summary>
    /// Members start at 1, so a field left at 0 matches no named member; Orientation2, Side and
    /// Grade follow the same rule.
    /// </summary>
    public enum Material2
    {
        Concrete = 1,
        Masonry = 2,
        Steel = 3,
        Timber = 4
    }

    public enum Orientation2
    {
        Horizontal = 1,
        Vertical = 2
    }

    public enum Toggle
    {
        Off,
        On
    }

    public enum Side
    {
        Left = 1,
        Right = 2
    }

    public enum Visibility2
    {
        Hidden,
        Visible
    }

    public enum Direction
    {
        Forward,
        Backward
    }

    public enum Grade
    {
        Normal = 1,
        High = 2
    }

    public enum Mode
    {
        Manual,
        Automatic
    }

    public enum Level2
    {
        Low,
        Medium,
        High
    }

    public enum Stage
    {
        Initial,
        Preliminary,
        Detailed,
        Final
    }

    public enum Choice
    {
        No,
        Yes
    }

    public enum Zone
    {
        ZoneA,
        ZoneB,
        ZoneC,
        ZoneD,
        ZoneE
    }

    public enum Flow
    {
        Inflow,
        Outflow
    }

    public enum Alignment2
    {
        Start,
        End
    }

    public enum Polarity
    {
        Positive,
        Negative
    }

    /// <summary>
    /// These two match the Win32 window style bits for maximized and minimized windows.
    /// </summary>
    public const int WsMaximize = 0x1000000;

    public const int WsMinimize = 0x20000000;

    public const double Pi = 3.141592654;

    /// <summary>
    /// The same number that WaitWhileSuspended raises on cancel, held as a decimal.
    /// </summary>
    public const decimal CancelErrorNumber = -2147220991m;

    /// <summary>
    /// The form's first activation sets it to 0 and Cancel sets it to 2; WaitWhileSuspended waits
    /// while it is 1.
    /// </summary>
    public static byte RunState;

    public static short SectionCount;

    public static short LayerCount;

    public static short CaseCount;

    /// <summary>
    /// Cleared just before the cancel error is raised.
    /// </summary>
    public static string ErrorMessage;

    public static byte PhaseOne;

    /// <summary>
    /// Also read and written as ExtraResultsFlag and StiffnessMode, so all three names share one
    /// byte.
    /// </summary>
    public static byte PhaseTwo;

    /// <summary>
    /// Set to 1 when RunDesign returned 0 and to 0 otherwise; the same byte is also ModelCount.
    /// </summary>
    public static byte DesignCompleted;

    /// <summary>
    /// Holds 1 between the form's Load and FormClosed, and every label write in this class checks
    /// it.
    /// </summary>
    public static byte FormVisible;

    public const double Tolerance = 0.0001;

    public static double TotalLength;

    public static byte UnitSystem;

    public static string ProjectTitle;

    public static string CodeName;

    public static string ReportTitle;

    public static string Remarks;

    /// <summary>
    /// Also exposed read-only as LoadSource, so it can be replaced only under this name.
    /// </summary>
    public static AnalysisSolver Solver;

    /// <summary>
    /// Also CellCount and CombinationCount, so setting either one changes the other.
    /// </summary>
    public static short RowCount;

    /// <summary>
    /// Also read and written as ServiceElementCount.
    /// </summary>
    public static short ColumnCount;

    public static short GridColumns;

    /// <summary>
    /// Also read and written as ElementCount.
    /// </summary>
    public static short GridRows;

    /// <summary>
    /// Arrays without an initializer stay null until assigned, so they must be sized before any
    /// indexing.
    /// </summary>
    public static short[] CellTypes;

    /// <summary>
    /// Also ElementDataA and WallDepths.
    /// </summary>
    public static float[] CellWidths;

    /// <summary>
    /// Also read and written as ElementDataB.
    /// </summary>
    public static double[] CellAreas;

    /// <summary>
    /// Also read and written as ElementDataC.
    /// </summary>
    public static byte[] CellFlags;

    /// <summary>
    /// Also ElementDataD and YieldStrengths.
    /// </summary>
    public static double[] CellX;

    /// <summary>
    /// Also read and written as ElementDataE.
    /// </summary>
    public static double[] CellY;

    /// <summary>
    /// Also ElementDataF and MinPrimaryRatios.
    /// </summary>
    public static double[] CellZ;

    /// <summary>
    /// Also ElementDataG and MaxPrimaryRatios.
    /// </summary>
    public static double[] CellDx;

    /// <summary>
    /// Also ElementDataH and MinSecondaryRatios.
    /// </summary>
    public static double[] CellDy;

    /// <summary>
    /// Also ElementDataI and MaxSecondaryRatios.
    /// </summary>
    public static double[] CellDz;

    public static short[] Indices;

    /// <summary>
    /// Also CoverDepths and ElementDataK.
    /// </summary>
    public static float[,] CellMatrix;

    /// <summary>
    /// Also ElementDataL and SingleLayerFlags.
    /// </summary>
    public static byte[] IndexFlags;

    /// <summary>
    /// Also ElementDataM and RatioOverrides.
    /// </summary>
    public static byte[] IndexKinds;

    /// <summary>
    /// Also CrackingModuli and ElementDataN.
    /// </summary>
    public static double[] Offsets;

    /// <summary>
    /// Also CrackingInertias and ElementDataO.
    /// </summary>
    public static double[] Lengths;

    /// <summary>
    /// Also read and written as ScaleFlags.
    /// </summary>
    public static short[] Links;

    public static double[] Gains;

    public static double[] Losses;

    /// <summary>
    /// Also read and written as ConcreteStrengths.
    /// </summary>
    public static double[] Outputs;

    /// <summary>
    /// Also read and written as ConcreteTypes.
    /// </summary>
    public static byte[] States;

    /// <summary>
    /// Also read and written as CoefficientInputs.
    /// </summary>
    public static double[] Forces;

    /// <summary>
    /// Also read and written as SteelStrengths.
    /// </summary>
    public static double[] Moments;

    /// <summary>
    /// Also read and written as SteelModuli.
    /// </summary>
    public static double[] Shears;

    /// <summary>
    /// Also read and written as MinReinforcement.
    /// </summary>
    public static double[] Deflections;

    /// <summary>
    /// Also read and written as MaxReinforcement.
    /// </summary>
    public static double[] Rotations;

    /// <summary>
    /// Also read and written as SupportTypes.
    /// </summary>
    public static short[] Groups;

    /// <summary>
    /// Also read and written as OffsetsA.
    /// </summary>
    public static float[,] LoadTable;

    /// <summary>
    /// Also read and written as OffsetsB.
    /// </summary>
    public static float[,] ResponseTable;

    /// <summary>
    /// Also read and written as SymmetryModes.
    /// </summary>
    public static byte[] GroupFlags;

    /// <summary>
    /// Also read and written as OpeningSizes.
    /// </summary>
    public static double[,] StiffnessMatrix;

    /// <summary>
    /// Also read and written as EdgeThicknesses.
    /// </summary>
    public static double[,] MassMatrix;

    public static short BucketCount;

    /// <summary>
    /// Also read and written as MaxForcesA.
    /// </summary>
    public static double[] BucketValues;

    public static short[] Buckets;

    /// <summary>
    /// Also read and written as MinForcesA.
    /// </summary>
    public static double[] PhaseValues;

    public static short[] Phases;

    /// <summary>
    /// Also read and written as MaxForcesB.
    /// </summary>
    public static double[] OrderValues;

    /// <summary>
    /// Also read and written as MaxForcesBCombos.
    /// </summary>
    public static short[] Orders;

    /// <summary>
    /// Also read and written as MinForcesB.
    /// </summary>
    public static double[] LevelValues;

    /// <summary>
    /// Also read and written as MinForcesBCombos.
    /// </summary>
    public static short[] Levels;

    /// <summary>
    /// Also read and written as MaxForcesC.
    /// </summary>
    public static double[] StepValues;

    /// <summary>
    /// Also read and written as MaxForcesCCombos.
    /// </summary>
    public static short[] Steps;

    public static double[] Rates;

    /// <summary>
    /// Also read and written as MinForcesCCombos.
    /// </summary>
    public static short[] RateIndices;

    /// <summary>
    /// Also FaceOneAreas and ResultsA, so a write under any of the three names is seen by all.
    /// </summary>
    public static double[] Weights;

    /// <summary>
    /// Also FaceOneRatios and ResultsB.
    /// </summary>
    public static float[] Factors;

    public static short[] Sequences;

    /// <summary>
    /// Also FaceOneMoments and ResultsC.
    /// </summary>
    public static double[] Means;

    public static double[] Variances;

    /// <summary>
    /// Also FaceOneStatus and ResultsD.
    /// </summary>
    public static short[] Counts;

    /// <summary>
    /// Also FaceTwoAreas and ResultsE.
    /// </summary>
    public static double[] Widths;

    /// <summary>
    /// Also FaceTwoRatios and ResultsF.
    /// </summary>
    public static float[] Heights;

    /// <summary>
    /// Also FaceTwoCombinations and ResultsG.
    /// </summary>
    public static short[] DepthIndices;

    public static double[] Depths;

    /// <summary>
    /// Also FaceTwoAxials and ResultsH.
    /// </summary>
    public static double[] Areas;

    /// <summary>
    /// Also FaceTwoStatus and ResultsI.
    /// </summary>
    public static short[] AreaIndices;

    /// <summary>
    /// Also RequiredAreas and ResultsJ.
    /// </summary>
    public static double[,] Flexibilities;

    public static double[,] Compliances;

    /// <summary>
    /// Also RequiredCombinations and ResultsK.
    /// </summary>
    public static short[,] ComplianceIndices;

    public static double[,] Tensions;

    /// <summary>
    /// Also ResultsL and ServiceValues.
    /// </summary>
    public static double[,] Stresses;

    public static short[,] Masses;

    /// <summary>
    /// Also GoverningAreas and ResultsM.
    /// </summary>
    public static double[,] Strains;

    /// <summary>
    /// Also GoverningRatios and ResultsN.
    /// </summary>
    public static double[,] Energies;

    /// <summary>
    /// Also GoverningCombinations and ResultsO.
    /// </summary>
    public static short[,] MassIndices;

    public static short[,] Thicknesses;

    /// <summary>
    /// Also read and written as ExtraResultsA.
    /// </summary>
    public static float[,] Alphas;

    /// <summary>
    /// Also read and written as ExtraResultsB.
    /// </summary>
    public static float[,] Betas;

    public static float[,] Gammas;

    /// <summary>
    /// Also ExtraResultsC and StiffnessFactors.
    /// </summary>
    public static float[,] Deltas;

    /// <summary>
    /// Also read and written as UltimateStatus.
    /// </summary>
    public static byte[] Marks;

    /// <summary>
    /// Also read and written as FlexuralAreas.
    /// </summary>
    public static double[] Totals;

    public static float[] WeightFactors;

    public static short[] Cycles;

    /// <summary>
    /// Also read and written as FlexuralParamsY.
    /// </summary>
    public static double[] Amplitudes;

    public static double[] Noise;

    /// <summary>
    /// Also read and written as FlexuralAxials.
    /// </summary>
    public static double[] Signals;

    public static short[] Paths;

    /// <summary>
    /// Also read and written as ShearAreasX.
    /// </summary>
    public static double[] PathLengths;

    public static short[] Nodes;

    public static double[] Edges;

    /// <summary>
    /// Also read and written as ShearMomentsX.
    /// </summary>
    public static double[] EdgeLengths;

    /// <summary>
    /// Also read and written as ShearForcesX.
    /// </summary>
    public static double[] EdgeAngles;

    public static double[] Normals;

    /// <summary>
    /// Also read and written as ShearAreasY.
    /// </summary>
    public static double[] Tangents;

    /// <summary>
    /// Also read and written as ShearCombosY.
    /// </summary>
    public static short[] NormalIndices;

    /// <summary>
    /// Also read and written as ShearAxialsY.
    /// </summary>
    public static double[] Curvatures;

    public static double[] Splines;

    public static double[] Segments;

    /// <summary>
    /// Also read and written as ShearSpacingsY.
    /// </summary>
    public static double[] SegmentLengths;

    public static double[] Beams;

    /// <summary>
    /// Also read and written as TieLengths.
    /// </summary>
    public static double[] BeamLengths;

    /// <summary>
    /// Also read and written as TieCombos.
    /// </summary>
    public static short[] BeamIndices;

    public static double[] Slabs;

    public static double[] Plates;

    /// <summary>
    /// Also read and written as TieShears.
    /// </summary>
    public static double[] PlateAreas;

    /// <summary>
    /// Also read and written as TieFlags.
    /// </summary>
    public static short[] PlateIndices;

    /// <summary>
    /// Also read and written as TieSpacings.
    /// </summary>
    public static double[] Intensities;

    public static short[] Pixels;

    public static float BaseFactor;

    public static float LoadFactor;

    public static float DampingFactor;

    /// <summary>
    /// Also ShearFactor, StrengthReduction and StressScale; InitializeDefaults sets it to 1, so all
    /// four read 1.
    /// </summary>
    public static float SpeedFactor;

    public static float MaxSpeed;

    public static float LowRatio;

    public static float MidRatio;

    /// <summary>
    /// Also UltimateStrain, which therefore reads 0.003 after InitializeDefaults.
    /// </summary>
    public static float MinStrain;

    public static float RatioThreshold;

    public static float MaxRatio;

    public static float RatioSlope;

    public static float MinRatio;

    public static float Efficiency;

    public static float MaxLoad;

    public static float MaxCapacity;

    public static float NominalLoad;

    public static float MinLoad;

    public static float Margin;

    public static float Threshold;

    /// <summary>
    /// Sized for indices 0 to 3, and InitializeDefaults fills 1 to 3.
    /// </summary>
    public static float[] LoadFactors = new float[4];

    /// <summary>
    /// Also LoadThresholds; InitializeDefaults fills indices 1 and 2.
    /// </summary>
    public static float[] Limits = new float[3];

    public static float Timestep;

    public static float Viscosity;

    /// <summary>
    /// Also MinVerticalRatio, which reads 0.002 after InitializeDefaults.
    /// </summary>
    public static float Diffusion;

    /// <summary>
    /// Also MinShearStress and ShearLimit, which both read 200 after InitializeDefaults.
    /// </summary>
    public static float MaxIterations;

    public static float Leakage;

    public static float Scale;

    public static float Epsilon;

    /// <summary>
    /// Also read and written as ConcreteStrength.
    /// </summary>
    public static double Residual;

    /// <summary>
    /// Also read and written as ForceScale.
    /// </summary>
    public static float ConvergenceLimit;

    public static float Elasticity;

    /// <summary>
    /// Also read and written as ForceUnit.
    /// </summary>
    public static float Alpha;

    /// <summary>
    /// Also read and written as MomentUnit.
    /// </summary>
    public static float Beta;

    /// <summary>
    /// Also StressUnit; GetReducedStrength multiplies by it and then divides by it.
    /// </summary>
    public static float Gamma;

    /// <summary>
    /// Also read and written as AreaUnit.
    /// </summary>
    public static float Delta;

    /// <summary>
    /// Also read and written as AreaPerLengthUnit.
    /// </summary>
    public static float Kappa;

    public static float Lambda;

    /// <summary>
    /// Also read and written as LengthUnit.
    /// </summary>
    public static float Mu;

    /// <summary>
    /// Also read and written as LengthFactor.
    /// </summary>
    public static float Nu;

    /// <summary>
    /// Also CoefficientUnit and InertiaUnit.
    /// </summary>
    public static float Omega;

    // The design modules read the members above under the names below as well; each name below
    // is the same variable as the one it returns.
    public static float AreaPerLengthUnit { get { return Kappa; } set { Kappa = value; } }

    public static float AreaUnit { get { return Delta; } set { Delta = value; } }

    public static short CellCount { get { return RowCount; } set { RowCount = value; } }

    public static double[] CoefficientInputs { get { return Forces; } set { Forces = value; } }

    public static float CoefficientUnit { get { return Omega; } set { Omega = value; } }

    public static short CombinationCount { get { return RowCount; } set { RowCount = value; } }

    public static double ConcreteStrength { get { return Residual; } set { Residual = value; } }

    public static double[] ConcreteStrengths { get { return Outputs; } set { Outputs = value; } }

    public static byte[] ConcreteTypes { get { return States; } set { States = value; } }

    public static float[,] CoverDepths { get { return CellMatrix; } set { CellMatrix = value; } }

    public static double[] CrackingInertias { get { return Lengths; } set { Lengths = value; } }

    public static double[] CrackingModuli { get { return Offsets; } set { Offsets = value; } }

    public static double[,] EdgeThicknesses { get { return MassMatrix; } set { MassMatrix = value; } }

    public static short ElementCount { get { return GridRows; } set { GridRows = value; } }

    public static float[] ElementDataA { get { return CellWidths; } set { CellWidths = value; } }

    public static double[] ElementDataB { get { return CellAreas; } set { CellAreas = value; } }

    public static byte[] ElementDataC { get { return CellFlags; } set { CellFlags = value; } }

    public static double[] ElementDataD { get { return CellX; } set { CellX = value; } }

    public static double[] ElementDataE { get { return CellY; } set { CellY = value; } }

    public static double[] ElementDataF { get { return CellZ; } set { CellZ = value; } }

    public static double[] ElementDataG { get { return CellDx; } set { CellDx = value; } }

    public static double[] ElementDataH { get { return CellDy; } set { CellDy = value; } }

    public static double[] ElementDataI { get { return CellDz; } set { CellDz = value; } }

    public static float[,] ElementDataK { get { return CellMatrix; } set { CellMatrix = value; } }

    public static byte[] ElementDataL { get { return IndexFlags; } set { IndexFlags = value; } }

    public static byte[] ElementDataM { get { return IndexKinds; } set { IndexKinds = value; } }

    public static double[] ElementDataN { get { return Offsets; } set { Offsets = value; } }

    public static double[] ElementDataO { get { return Lengths; } set { Lengths = value; } }

    public static float[,] ExtraResultsA { get { return Alphas; } set { Alphas = value; } }

    public static float[,] ExtraResultsB { get { return Betas; } set { Betas = value; } }

    public static float[,] ExtraResultsC { get { return Deltas; } set { Deltas = value; } }

    public static byte ExtraResultsFlag { get { return PhaseTwo; } set { PhaseTwo = value; } }

    public static double[] FaceOneAreas { get { return Weights; } set { Weights = value; } }

    public static double[] FaceOneMoments { get { return Means; } set { Means = value; } }

    public static float[] FaceOneRatios { get { return Factors; } set { Factors = value; } }

    public static short[] FaceOneStatus { get { return Counts; } set { Counts = value; } }

    public static double[] FaceTwoAreas { get { return Widths; } set { Widths = value; } }

    public static double[] FaceTwoAxials { get { return Areas; } set { Areas = value; } }

    public static short[] FaceTwoCombinations { get { return DepthIndices; } set { DepthIndices = value; } }

    public static float[] FaceTwoRatios { get { return Heights; } set { Heights = value; } }

    public static short[] FaceTwoStatus { get { return AreaIndices; } set { AreaIndices = value; } }

    public static double[] FlexuralAreas { get { return Totals; } set { Totals = value; } }

    public static double[] FlexuralAxials { get { return Signals; } set { Signals = value; } }

    public static double[] FlexuralParamsY { get { return Amplitudes; } set { Amplitudes = value; } }

    public static float ForceScale { get { return ConvergenceLimit; } set { ConvergenceLimit = value; } }

    public static float ForceUnit { get { return Alpha; } set { Alpha = value; } }

    public static double[,] GoverningAreas { get { return Strains; } set { Strains = value; } }

    public static short[,] GoverningCombinations { get { return MassIndices; } set { MassIndices = value; } }

    public static double[,] GoverningRatios { get { return Energies; } set { Energies = value; } }

    public static float InertiaUnit { get { return Omega; } set { Omega = value; } }

    public static float LengthFactor { get { return Nu; } set { Nu = value; } }

    public static float LengthUnit { get { return Mu; } set { Mu = value; } }

    public static float[] LoadThresholds { get { return Limits; } set { Limits = value; } }

    public static double[] MaxForcesA { get { return BucketValues; } set { BucketValues = value; } }

    public static double[] MaxForcesB { get { return OrderValues; } set { OrderValues = value; } }

    public static short[] MaxForcesBCombos { get { return Orders; } set { Orders = value; } }

    public static double[] MaxForcesC { get { return StepValues; } set { StepValues = value; } }

    public static short[] MaxForcesCCombos { get { return Steps; } set { Steps = value; } }

    public static double[] MaxPrimaryRatios { get { return CellDx; } set { CellDx = value; } }

    public static double[] MaxReinforcement { get { return Rotations; } set { Rotations = value; } }

    public static double[] MaxSecondaryRatios { get { return CellDz; } set { CellDz = value; } }

    public static double[] MinForcesA { get { return PhaseValues; } set { PhaseValues = value; } }

    public static double[] MinForcesB { get { return LevelValues; } set { LevelValues = value; } }

    public static short[] MinForcesBCombos { get { return Levels; } set { Levels = value; } }

    public static short[] MinForcesCCombos { get { return RateIndices; } set { RateIndices = value; } }

    public static double[] MinPrimaryRatios { get { return CellZ; } set { CellZ = value; } }

    public static double[] MinReinforcement { get { return Deflections; } set { Deflections = value; } }

    public static double[] MinSecondaryRatios { get { return CellDy; } set { CellDy = value; } }

    public static float MinShearStress { get { return MaxIterations; } set { MaxIterations = value; } }

    public static float MinVerticalRatio { get { return Diffusion; } set { Diffusion = value; } }

    public static byte ModelCount { get { return DesignCompleted; } set { DesignCompleted = value; } }

    public static float MomentUnit { get { return Beta; } set { Beta = value; } }

    public static float[,] OffsetsA { get { return LoadTable; } set { LoadTable = value; } }

    public static float[,] OffsetsB { get { return ResponseTable; } set { ResponseTable = value; } }

    public static double[,] OpeningSizes { get { return StiffnessMatrix; } set { StiffnessMatrix = value; } }

    public static short ProgressStep;

    public static byte[] RatioOverrides { get { return IndexKinds; } set { IndexKinds = value; } }

    public static double[,] RequiredAreas { get { return Flexibilities; } set { Flexibilities = value; } }

    public static short[,] RequiredCombinations { get { return ComplianceIndices; } set { ComplianceIndices = value; } }

    public static double[] ResultsA { get { return Weights; } set { Weights = value; } }

    public static float[] ResultsB { get { return Factors; } set { Factors = value; } }

    public static double[] ResultsC { get { return Means; } set { Means = value; } }

    public static short[] ResultsD { get { return Counts; } set { Counts = value; } }

    public static double[] ResultsE { get { return Widths; } set { Widths = value; } }

    public static float[] ResultsF { get { return Heights; } set { Heights = value; } }

    public static short[] ResultsG { get { return DepthIndices; } set { DepthIndices = value; } }

    public static double[] ResultsH { get { return Areas; } set { Areas = value; } }

    public static short[] ResultsI { get { return AreaIndices; } set { AreaIndices = value; } }

    public static double[,] ResultsJ { get { return Flexibilities; } set { Flexibilities = value; } }

    public static short[,] ResultsK { get { return ComplianceIndices; } set { ComplianceIndices = value; } }

    public static double[,] ResultsL { get { return Stresses; } set { Stresses = value; } }

    public static double[,] ResultsM { get { return Strains; } set { Strains = value; } }

    public static double[,] ResultsN { get { return Energies; } set { Energies = value; } }

    public static short[,] ResultsO { get { return MassIndices; } set { MassIndices = value; } }

    public static short[] ScaleFlags { get { return Links; } set { Links = value; } }

    public static short ServiceElementCount { get { return ColumnCount; } set { ColumnCount = value; } }

    public static double[,] ServiceValues { get { return Stresses; } set { Stresses = value; } }

    public static double[] ShearAreasX { get { return PathLengths; } set { PathLengths = value; } }

    public static double[] ShearAreasY { get { return Tangents; } set { Tangents = value; } }

    public static double[] ShearAxialsY { get { return Curvatures; } set { Curvatures = value; } }

    public static short[] ShearCombosY { get { return NormalIndices; } set { NormalIndices = value; } }

    public static float ShearFactor { get { return SpeedFactor; } set { SpeedFactor = value; } }

    public static double[] ShearForcesX { get { return EdgeAngles; } set { EdgeAngles = value; } }

    public static float ShearLimit { get { return MaxIterations; } set { MaxIterations = value; } }

    public static double[] ShearMomentsX { get { return EdgeLengths; } set { EdgeLengths = value; } }

    public static double[] ShearSpacingsY { get { return SegmentLengths; } set { SegmentLengths = value; } }

    public static byte[] SingleLayerFlags { get { return IndexFlags; } set { IndexFlags = value; } }

    public static double[] SteelModuli { get { return Shears; } set { Shears = value; } }

    public static double[] SteelStrengths { get { return Moments; } set { Moments = value; } }

    public static float[,] StiffnessFactors { get { return Deltas; } set { Deltas = value; } }

    public static byte StiffnessMode { get { return PhaseTwo; } set { PhaseTwo = value; } }

    public static float StrengthReduction { get { return SpeedFactor; } set { SpeedFactor = value; } }

    public static float StressScale { get { return SpeedFactor; } set { SpeedFactor = value; } }

    public static float StressUnit { get { return Gamma; } set { Gamma = value; } }

    public static short[] SupportTypes { get { return Groups; } set { Groups = value; } }

    public static byte[] SymmetryModes { get { return GroupFlags; } set { GroupFlags = value; } }

    public static short[] TieCombos { get { return BeamIndices; } set { BeamIndices = value; } }

    public static short[] TieFlags { get { return PlateIndices; } set { PlateIndices = value; } }

    public static double[] TieLengths { get { return BeamLengths; } set { BeamLengths = value; } }

    public static double[] TieShears { get { return PlateAreas; } set { PlateAreas = value; } }

    public static double[] TieSpacings { get { return Intensities; } set { Intensities = value; } }

    public static byte[] UltimateStatus { get { return Marks; } set { Marks = value; } }

    public static float UltimateStrain { get { return MinStrain; } set { MinStrain = value; } }

    public static float[] WallDepths { get { return CellWidths; } set { CellWidths = value; } }

    public static double[] YieldStrengths { get { return CellX; } set { CellX = value; } }

    public static AnalysisSolver LoadSource { get { return Solver; } }

    /// <summary>
    /// Written only by ShowStatus and read only by GetStatus; null until the first ShowStatus call.
    /// </summary>
    private static string StatusText;
}
