/*
 * Works out the reinforcing steel area needed for a concrete section. The section is a rectangle
 * or a 24-sided circle, with up to two rectangular flanges and a fixed bar pattern, and each
 * factored load combination is checked against capacities found in eight bending directions.
 * BuildGeometry must run first: it fills the outline, flange and bar coordinates and their rotated
 * copies. CheckRatioLimits then sets MinSteelArea and MaxSteelArea from the axial loads, and
 * FindRequiredSteel searches between them. Each trial area goes through CheckLoads, which calls
 * ComputeCapacities (using ComputeAxialForce and IntegrateSection) and compares loads through
 * GetCapacityRatio. All inputs and results pass through these public static fields, the property
 * aliases and DesignState2; forces are negative in compression, and arrays are used from index 1.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace DesignAnalysis;

[StandardModule]
internal sealed class DesignState
{
    /// <summary>
    /// Number of bending directions. BuildGeometry puts directions 1 to 7 across a quarter turn and
    /// makes direction 8 face the opposite way to direction 7.
    /// </summary>
    private const short DirectionCount = 8;

    /// <summary>
    /// Steel yield stress in tension. ComputeCapacities derives TensileYieldStrain from it, and it
    /// sets the pure tension capacity and the tension limit in CheckRatioLimits.
    /// </summary>
    public static double TensileYieldStress;

    /// <summary>
    /// Steel yield stress in compression. ComputeCapacities derives the negative
    /// CompressiveYieldStrain from it, and it also enters the squash load and the divisor for
    /// MinFlexuralArea.
    /// </summary>
    public static double CompressiveYieldStress;

    public static double Parameter1;

    public static double Parameter2;

    public static double Parameter3;

    public static double Parameter4;

    public static double Parameter5;

    /// <summary>
    /// Uniform stress of the concrete stress block. Compressed concrete area is multiplied by it,
    /// and bars lying inside the block get it added back.
    /// </summary>
    public static double ConcreteStress;

    /// <summary>
    /// Bar stress is the bar strain times this modulus, after the strain has been capped at the two
    /// yield strains.
    /// </summary>
    public static double SteelModulus;

    /// <summary>
    /// Ratio of stress-block depth to neutral-axis depth. The block runs from TopFiber down by
    /// depth times this value, and sectionHeight divided by it is one candidate for the deepest
    /// trial axis.
    /// </summary>
    public static double StressBlockFactor;

    /// <summary>
    /// Negative strain at which compression steel yields; ComputeCapacities recomputes it on every
    /// call.
    /// </summary>
    public static double CompressiveYieldStrain;

    /// <summary>
    /// Positive strain at which tension steel yields; ComputeCapacities recomputes it on every
    /// call.
    /// </summary>
    public static double TensileYieldStrain;

    public static double Parameter6;

    public static double Parameter7;

    public static double Parameter8;

    public static double Parameter9;

    /// <summary>
    /// Overall size along local y. It is the rectangle's depth; the circular outline uses only
    /// SectionWidth.
    /// </summary>
    public static double SectionDepth;

    /// <summary>
    /// Overall size along local x, and the diameter when ShapeType is not 0.
    /// </summary>
    public static double SectionWidth;

    /// <summary>
    /// Flange position across the width: 2 puts flanges flush with the negative-x face, 0 flush
    /// with the positive-x face, and other values centre them. The value 1 also halves the length
    /// limit in ComputeSectionProperties and zeroes the first moment in GetFlangeEccentricity.
    /// </summary>
    public static byte FlangeSide;

    /// <summary>
    /// When 1, BuildGeometry builds both flanges; otherwise all their corners are zero. CheckLoads
    /// uses the two-axis diagram only when this is 0, and the one-axis flange check otherwise.
    /// </summary>
    public static byte FlangeMode;

    /// <summary>
    /// After BuildGeometry, the concrete area of the outline plus both flanges. It feeds the squash
    /// load in ComputeCapacities, CheckRatioLimits and GetFlangeEccentricity.
    /// </summary>
    public static double NetArea;

    /// <summary>
    /// Area of the outline alone, without flanges. Steel ratios are taken against it: SteelArea =
    /// ratio × GrossArea.
    /// </summary>
    public static double GrossArea;

    /// <summary>
    /// Perimeter of the core inset by the core offsets, set by ComputeSectionProperties.
    /// </summary>
    public static double CorePerimeter;

    /// <summary>
    /// Area of the same inset core, set by ComputeSectionProperties.
    /// </summary>
    public static double CoreArea;

    /// <summary>
    /// Outline area plus each flange at its clipped length, from ComputeSectionProperties.
    /// </summary>
    public static double EffectiveArea;

    /// <summary>
    /// Outline perimeter plus twice each clipped flange length, from ComputeSectionProperties.
    /// </summary>
    public static double EffectivePerimeter;

    public static double Parameter10;

    /// <summary>
    /// 0 gives a 4-vertex rectangle; any other value gives a 24-sided polygon approximating a
    /// circle of diameter SectionWidth.
    /// </summary>
    public static short ShapeType;

    /// <summary>
    /// A count held as a double. Every loop rounds it to short, so it has to stay whole: 4 or 24 as
    /// set by BuildGeometry.
    /// </summary>
    public static double VertexCount;

    /// <summary>
    /// A bar count held as a double: 10 for BarLayout 0 or 1, and 20 otherwise.
    /// </summary>
    public static double BarCount;

    /// <summary>
    /// Area of each bar. All bars share SteelArea / BarCount, so one bar's force is its stress
    /// times this value.
    /// </summary>
    public static double BarArea;

    /// <summary>
    /// Outline vertices in section axes, built counterclockwise; the last vertex closes back to the
    /// first.
    /// </summary>
    public static double[] OutlineX;

    public static double[] OutlineY;

    /// <summary>
    /// Index 1 is the flange beyond the bottom face (negative y) and index 2 the one beyond the top
    /// face. Lengths run along y; thicknesses run across x.
    /// </summary>
    public static double[] FlangeLengths = new double[3];

    public static double[] FlangeThicknesses = new double[3];

    /// <summary>
    /// Four corners of each flange, wound the same way as the outline so their signed areas add to
    /// it.
    /// </summary>
    public static double[] Flange1X = new double[5];

    public static double[] Flange1Y = new double[5];

    public static double[] Flange2X = new double[5];

    public static double[] Flange2Y = new double[5];

    /// <summary>
    /// Factored moment capacity for directions 1 to 8 in section axes. Each ComputeCapacities call
    /// overwrites it for a single axial force.
    /// </summary>
    public static double[] CapacityX = new double[9];

    public static double[] CapacityY = new double[9];

    /// <summary>
    /// For segments 1 to 6, the absolute capacity points of direction segment and segment+1
    /// together with their angles atan(X/Y). CheckLoads rebuilds these for each load.
    /// </summary>
    public static double[] SegmentStartX = new double[7];

    public static double[] SegmentStartY = new double[7];

    public static double[] SegmentEndX = new double[7];

    public static double[] SegmentEndY = new double[7];

    public static double[] SegmentStartAngle = new double[7];

    public static double[] SegmentEndAngle = new double[7];

    /// <summary>
    /// Bar positions in section axes, one entry per bar from 1 to BarCount.
    /// </summary>
    public static double[] BarX;

    public static double[] BarY;

    /// <summary>
    /// Working copies for the direction being processed. ComputeCapacities fills them from the
    /// ByDirection tables before IntegrateSection and ComputeAxialForce read them.
    /// </summary>
    public static double[] RotatedOutlineY;

    public static double[] RotatedOutlineX;

    public static double[] RotatedFlange2Y;

    public static double[] RotatedFlange2X;

    public static double[] RotatedFlange1Y;

    public static double[] RotatedFlange1X;

    public static double[] RotatedBarY;

    public static double[] RotatedBarX;

    /// <summary>
    /// Holds -1 until ComputeCapacities stores the depth it found for a direction; the stored depth
    /// is scaled when the tension taper applies.
    /// </summary>
    public static double[] NeutralAxisDepths;

    /// <summary>
    /// Cosine and sine of each direction's angle, used to rotate geometry in and to rotate
    /// capacities back out.
    /// </summary>
    public static double[] DirectionCos;

    public static double[] DirectionSin;

    /// <summary>
    /// Highest minus lowest rotated concrete y for each direction.
    /// </summary>
    public static double[] SectionHeights;

    /// <summary>
    /// Tables indexed [point, direction] holding coordinates in each direction's turned frame,
    /// where larger y is nearer the compressed face.
    /// </summary>
    public static double[,] OutlineYByDirection;

    public static double[,] OutlineXByDirection;

    public static double[,] Flange1YByDirection;

    public static double[,] Flange1XByDirection;

    public static double[,] Flange2YByDirection;

    public static double[,] Flange2XByDirection;

    public static double[,] BarYByDirection;

    public static double[,] BarXByDirection;

    /// <summary>
    /// Highest rotated concrete y for each direction. It is never below 0 because the search starts
    /// at 0.
    /// </summary>
    public static double[] TopFibers;

    /// <summary>
    /// Lowest rotated bar y for each direction, never above 0. TopFiber − LowestBar is the depth
    /// that the trial neutral axes are scaled from.
    /// </summary>
    public static double[] LowestBars;

    public static double TopFiber;

    public static double LowestBar;

    /// <summary>
    /// Allowed range of steel ratio over GrossArea. CheckRatioLimits may raise MinRatio, and
    /// FindRequiredSteel searches inside this range.
    /// </summary>
    public static double MinRatio;

    public static double MaxRatio;

    /// <summary>
    /// 0 places ten bars in two lines along the depth, 1 ten bars in two lines along the width, 2
    /// twenty bars on all four faces, and other values twenty bars on a ring. Only 3 also makes the
    /// core circular.
    /// </summary>
    public static short BarLayout;

    /// <summary>
    /// Distance from the face to the bar line, measured along y.
    /// </summary>
    public static double CoverDepth;

    /// <summary>
    /// Distance from the face to the bar line, measured along x.
    /// </summary>
    public static double CoverWidth;

    /// <summary>
    /// Inset of the core from each face along y.
    /// </summary>
    public static double CoreOffsetDepth;

    /// <summary>
    /// Inset of the core from each face along x.
    /// </summary>
    public static double CoreOffsetWidth;

    /// <summary>
    /// Steel area bounds. CheckRatioLimits sets both from the ratios and may raise the lower one.
    /// </summary>
    public static double MinSteelArea;

    public static double MaxSteelArea;

    public static double Parameter11;

    /// <summary>
    /// Effective depth of whichever orientation gives the larger depth × width product in
    /// CheckRatioLimits.
    /// </summary>
    public static double EffectiveDepth;

    /// <summary>
    /// Lever distances along width and depth, which depend on the bar layout; set by
    /// ComputeSectionProperties.
    /// </summary>
    public static double DistanceAlongWidth;

    public static double DistanceAlongDepth;

    /// <summary>
    /// Larger of 0.9 × distance and 0.72 × overall size. Set only for BarLayout 0 to 2.
    /// </summary>
    public static double ShearDepthAlongWidth;

    public static double ShearDepthAlongDepth;

    /// <summary>
    /// Minimum flexural steel from CheckRatioLimits. It is not computed when that method returns
    /// early on a failure.
    /// </summary>
    public static double MinFlexuralArea;

    /// <summary>
    /// Steel area under trial or found. FindRequiredSteel sets it to 0 when even MaxRatio fails.
    /// </summary>
    public static double SteelArea;

    public static double Parameter12;

    public static double Parameter13;

    public static double Parameter14;

    public static double SteelRatio;

    /// <summary>
    /// Load combination with the highest capacity ratio in the last check, or the combination whose
    /// axial force failed CheckRatioLimits. It is 0 there when no load of that sign exists.
    /// </summary>
    public static short GoverningLoad;

    public static double GoverningMomentX;

    public static double GoverningMomentY;

    public static double GoverningAxial;

    public static double Parameter15;

    public static double Parameter16;

    /// <summary>
    /// 0 means the last check passed. CheckLoads and CheckRatioLimits set 3 on a failure, and
    /// FindRequiredSteel resets it to 0 on success.
    /// </summary>
    public static short Status;

    public static short Parameter17;

    public static double Parameter18;

    public static double Parameter19;

    public static double Parameter20;

    public static double Parameter21;

    public static double Parameter22;

    public static short Parameter23;

    public static short Parameter24;

    public static short Parameter25;

    public static short Parameter26;

    /// <summary>
    /// Tables indexed [load, column]. Only column 1 of LoadAxial is read; the moment and angle
    /// tables are read at columns 1 and 2, the two ends checked for each load.
    /// </summary>
    public static double[,] LoadAxial;

    public static double[,] LoadMomentX;

    public static double[,] LoadMomentY;

    /// <summary>
    /// Compared directly with the segment angles atan(|X|/|Y|), so it has to be measured the same
    /// way.
    /// </summary>
    public static double[,] LoadAngles;

    public static double[,] Table1;

    public static double[,] Table2;

    public static double[,] Table3;

    public static double[,] Table4;

    public static double[] LoadValues;

    // The stiffener design (UltimateLoadDesigner) reads and sets the members above under the
    // names below; each name below is the same variable as the one it returns.

    public static double yieldStrength { get { return TensileYieldStress; } set { TensileYieldStress = value; } }

    public static double compressionYieldStrength { get { return CompressiveYieldStress; } set { CompressiveYieldStress = value; } }

    public static double steelModulus { get { return SteelModulus; } set { SteelModulus = value; } }

    public static double yieldStrain { get { return TensileYieldStrain; } set { TensileYieldStrain = value; } }

    public static double compressionStrain { get { return CompressiveYieldStrain; } set { CompressiveYieldStrain = value; } }

    public static double ratioS { get { return StressBlockFactor; } set { StressBlockFactor = value; } }

    public static double valueQ { get { return ConcreteStress; } set { ConcreteStress = value; } }

    public static double dimensionZ { get { return SectionDepth; } set { SectionDepth = value; } }

    public static double dimensionA { get { return SectionWidth; } set { SectionWidth = value; } }

    public static byte flagB { get { return FlangeSide; } set { FlangeSide = value; } }

    public static byte flagE { get { return FlangeMode; } set { FlangeMode = value; } }

    public static short modeFlag { get { return ShapeType; } set { ShapeType = value; } }

    public static short layoutType { get { return BarLayout; } set { BarLayout = value; } }

    public static double[] offsetsC { get { return FlangeLengths; } set { FlangeLengths = value; } }

    public static double[] offsetsD { get { return FlangeThicknesses; } set { FlangeThicknesses = value; } }

    public static double coverA { get { return CoverWidth; } set { CoverWidth = value; } }

    public static double coverZ { get { return CoverDepth; } set { CoverDepth = value; } }

    /// <summary>
    /// coverC maps to CoreOffsetWidth and coverB to CoreOffsetDepth, not to CoverWidth and
    /// CoverDepth.
    /// </summary>
    public static double coverC { get { return CoreOffsetWidth; } set { CoreOffsetWidth = value; } }

    public static double coverB { get { return CoreOffsetDepth; } set { CoreOffsetDepth = value; } }

    public static double ratioMin { get { return MinRatio; } set { MinRatio = value; } }

    public static double ratioMax { get { return MaxRatio; } set { MaxRatio = value; } }

    /// <summary>
    /// grossArea returns NetArea (outline plus flanges), not the GrossArea field.
    /// </summary>
    public static double grossArea { get { return NetArea; } set { NetArea = value; } }

    public static double sectionH { get { return CorePerimeter; } set { CorePerimeter = value; } }

    public static double sectionI { get { return CoreArea; } set { CoreArea = value; } }

    public static double sectionJ { get { return EffectiveArea; } set { EffectiveArea = value; } }

    public static double sectionK { get { return EffectivePerimeter; } set { EffectivePerimeter = value; } }

    /// <summary>
    /// factorX maps to DistanceAlongDepth, and factorY to DistanceAlongWidth.
    /// </summary>
    public static double factorX { get { return DistanceAlongDepth; } set { DistanceAlongDepth = value; } }

    public static double factorY { get { return DistanceAlongWidth; } set { DistanceAlongWidth = value; } }

    public static short errorCode { get { return Status; } set { Status = value; } }

    public static double resultM { get { return SteelArea; } set { SteelArea = value; } }

    public static double resultQ { get { return SteelRatio; } set { SteelRatio = value; } }

    public static short criticalCombo { get { return GoverningLoad; } set { GoverningLoad = value; } }

    public static double resultS { get { return GoverningMomentX; } set { GoverningMomentX = value; } }

    public static double resultT { get { return GoverningMomentY; } set { GoverningMomentY = value; } }

    public static double criticalAxial { get { return GoverningAxial; } set { GoverningAxial = value; } }

    public static double[,] axialForces { get { return LoadAxial; } set { LoadAxial = value; } }

    public static double[,] forcesJ { get { return LoadMomentX; } set { LoadMomentX = value; } }

    public static double[,] forcesK { get { return LoadMomentY; } set { LoadMomentY = value; } }

    public static double[,] anglesL { get { return LoadAngles; } set { LoadAngles = value; } }

    public static double[] limitsQ { get { return LoadValues; } set { LoadValues = value; } }

    public static double[,] forcesM { get { return Table1; } set { Table1 = value; } }

    public static double[,] forcesN { get { return Table2; } set { Table2 = value; } }

    public static double[,] forcesO { get { return Table3; } set { Table3 = value; } }

    public static double[,] forcesP { get { return Table4; } set { Table4 = value; } }

    public static short firstUltimateCombo;

    public static double shearYieldStrength;

    public static double concreteStrength;

    public static double sqrtStrength;

    public static double valueW;

    public static double valueX;

    public static double valueY;

    public static double designFactor;

    public static double primaryDimension;

    public static double secondaryDimension;

    public static double maxSpacing;

    public static double requiredArea;

    public static double requiredAreaO;

    public static double resultP;

    public static double criticalMomentV;

    public static double criticalForceW;

    /// <summary>
    /// Checks every type-1 load combination at the current SteelArea and BarArea. Status ends at 3
    /// when any ratio exceeds 1, and the Governing fields describe the highest ratio found.
    /// GoverningLoad is not reset, so with no type-1 load it keeps its earlier value.
    /// </summary>
    public static void CheckLoads()
    {
        // shift and offset are filled only by GetFlangeEccentricity, in the flange branch.
        double shift = 0d;
        double offset = 0d;
        // Starts just below zero, so a load with ratio 0 can still become the governing load,
        // while the -1 returned for a missed segment never can.
        double maxRatio = -0.0001;
        Status = 0;
        short loadCount = DesignState2.comboCount;
        for (short load = 1; load <= loadCount; load++)
        {
            // Only combinations whose type in DesignState2.comboTypes is 1 are checked.
            if (DesignState2.comboTypes[load] != 1)
            {
                continue;
            }

            double axial = LoadAxial[load, 1];
            // Fills CapacityX/CapacityY for all eight directions at this load's axial force. axial
            // is passed by reference and restored before the call returns.
            ComputeCapacities(ref axial, ref LoadValues[load]);
            if (FlangeMode == 0)
            {
                // Segments 1 to 6 join the capacity points of directions 1 to 7, which cover a
                // quarter turn. Taking absolute values folds every capacity and load into that
                // quadrant.
                for (short segment = 1; segment <= 6; segment++)
                {
                    SegmentStartX[segment] = Math.Abs(CapacityX[segment]);
                    SegmentStartY[segment] = Math.Abs(CapacityY[segment]);
                    // Flooring Y at 0.0001 keeps atan(X/Y) finite, so a capacity lying on the X
                    // axis reads as nearly π/2.
                    if (SegmentStartY[segment] < 0.0001)
                    {
                        SegmentStartY[segment] = 0.0001;
                    }

                    SegmentStartAngle[segment] = Math.Atan(SegmentStartX[segment] / SegmentStartY[segment]);
                    SegmentEndX[segment] = Math.Abs(CapacityX[segment + 1]);
                    SegmentEndY[segment] = Math.Abs(CapacityY[segment + 1]);
                    if (SegmentEndY[segment] < 0.0001)
                    {
                        SegmentEndY[segment] = 0.0001;
                    }

                    SegmentEndAngle[segment] = Math.Atan(SegmentEndX[segment] / SegmentEndY[segment]);
                }

                // Each load is checked at two ends, using the same axial force but each end's own
                // moments and angle.
                for (short end = 1; end <= 2; end++)
                {
                    double angle = LoadAngles[load, end];
                    double momentX = Math.Abs(LoadMomentX[load, end]);
                    double momentY = Math.Abs(LoadMomentY[load, end]);
                    // Clamping keeps the angle between SegmentStartAngle[1] and
                    // SegmentEndAngle[6]. When the segment angles rise from 1 to 6, the search
                    // below then always finds a segment.
                    if (angle > SegmentEndAngle[6])
                    {
                        angle = SegmentEndAngle[6];
                    }
                    else if (angle < SegmentStartAngle[1])
                    {
                        angle = SegmentStartAngle[1];
                    }

                    for (short segment = 1; segment <= 6; segment++)
                    {
                        // Uses the first segment whose angle range contains the load angle; the
                        // break below stops after it.
                        if (!(angle >= SegmentStartAngle[segment] && angle <= SegmentEndAngle[segment]))
                        {
                            continue;
                        }

                        double startX = SegmentStartX[segment];
                        double endX = SegmentEndX[segment];
                        double startY = SegmentStartY[segment];
                        double endY = SegmentEndY[segment];
                        // The load point's distance from the origin divided by the diagram's
                        // distance along the same ray. A value above 1 means the load lies outside
                        // the segment.
                        double ratio = GetCapacityRatio(ref momentX, ref momentY, ref startX, ref startY, ref endX, ref endY);
                        if (ratio > maxRatio)
                        {
                            maxRatio = ratio;
                            GoverningLoad = load;
                            GoverningAxial = LoadAxial[load, 1];
                            GoverningMomentX = LoadMomentX[load, end];
                            GoverningMomentY = LoadMomentY[load, end];
                        }

                        break;
                    }
                }

                continue;
            }

            // Flange branch: a one-axis check that uses CapacityX at directions 7 and 8, which
            // face opposite ways, as the two moment capacities.
            GetFlangeEccentricity(ref axial, ref shift, ref offset);
            // Both capacities are moved by axial × shift and then ordered so that lower is the
            // smaller.
            double lower = CapacityX[7] + axial * shift;
            double upper = CapacityX[8] + axial * shift;
            if (lower > upper)
            {
                double swap = lower;
                lower = upper;
                upper = swap;
            }

            for (short end = 1; end <= 2; end++)
            {
                // The end moment is moved by axial × (shift − offset). Positive moments are
                // divided by upper, the rest by lower, and the absolute quotient is the ratio; for
                // example, a moment of 50 against an upper of 200 gives 0.25.
                double moment = LoadMomentX[load, end] + axial * (shift - offset);
                double ratio;
                if (moment > 0d)
                {
                    ratio = moment / upper;
                }
                else
                {
                    ratio = moment / lower;
                }

                ratio = Math.Abs(ratio);
                if (ratio > maxRatio)
                {
                    maxRatio = ratio;
                    GoverningLoad = load;
                    GoverningAxial = LoadAxial[load, 1];
                    GoverningMomentX = LoadMomentX[load, end];
                    // Only one axis is checked here, so the governing Y moment is reported as 0.
                    GoverningMomentY = 0d;
                }
            }
        }

        // Only ratios strictly above 1 fail; a load lying on the diagram, where the ratio is
        // exactly 1, passes.
        if (maxRatio > 1.0)
        {
            Status = 3;
        }
    }

    /// <summary>
    /// Finds the smallest steel ratio between MinRatio and MaxRatio that passes CheckLoads.
    /// CheckRatioLimits must run first so the area bounds match the ratios, and BuildGeometry
    /// before that so BarCount is set. On failure, SteelArea and SteelRatio are 0 and Status is 3.
    /// </summary>
    public static void FindRequiredSteel()
    {
        // First trial at the minimum steel. If every load passes, that is the answer and the
        // search is skipped.
        SteelArea = MinSteelArea;
        SteelRatio = MinRatio;
        // BarCount comes from BuildGeometry; every trial shares the area equally over the bars.
        BarArea = SteelArea / BarCount;
        CheckLoads();
        if (Status == 0)
        {
            return;
        }

        double lowRatio = MinRatio;
        // Second trial at the maximum steel. A failure here means no ratio in range works, so area
        // and ratio are zeroed, and Status stays 3 with the governing values from this trial.
        SteelArea = MaxSteelArea;
        SteelRatio = MaxRatio;
        BarArea = SteelArea / BarCount;
        CheckLoads();
        if (Status > 0)
        {
            SteelArea = 0.0;
            SteelRatio = 0.0;
            return;
        }

        // From here on MinRatio fails and MaxRatio passes. Governing values are saved only from
        // passing trials, because a failing trial overwrites the shared fields.
        double highRatio = MaxRatio;
        short load = GoverningLoad;
        double momentX = GoverningMomentX;
        double momentY = GoverningMomentY;
        double axial = GoverningAxial;
        while (true)
        {
            DesignState2.WaitWhileSuspended();
            // Bisection on the ratio: a failing midpoint raises the lower bound, and a passing one
            // lowers the upper bound and saves its governing load. For example, a bracket from
            // 0.01 to 0.08 (width 0.07) drops below 5e-05 after 11 trials.
            double midRatio = 0.5 * (lowRatio + highRatio);
            SteelArea = midRatio * GrossArea;
            BarArea = SteelArea / BarCount;
            CheckLoads();
            if (Status != 0)
            {
                lowRatio = midRatio;
            }
            else
            {
                highRatio = midRatio;
                load = GoverningLoad;
                momentX = GoverningMomentX;
                momentY = GoverningMomentY;
                axial = GoverningAxial;
            }

            if (highRatio - lowRatio < 5e-05)
            {
                break;
            }
        }

        // The result is the upper bound, the smallest ratio known to pass. Restoring the saved
        // governing values undoes a final failing trial.
        Status = 0;
        GoverningLoad = load;
        GoverningMomentX = momentX;
        GoverningMomentY = momentY;
        GoverningAxial = axial;
        SteelArea = highRatio * GrossArea;
        SteelRatio = highRatio;
    }

    /// <summary>
    /// Sets MinSteelArea and MaxSteelArea and raises the minimum to carry the largest axial
    /// compression and tension among type-1 loads. It fails with Status 3 when either need exceeds
    /// MaxRatio, and otherwise ends by computing EffectiveDepth and MinFlexuralArea.
    /// </summary>
    public static void CheckRatioLimits()
    {
        Status = 0;
        // Starting bounds come from the ratios; the steps below can only raise MinSteelArea and
        // MinRatio.
        MinSteelArea = MinRatio * GrossArea;
        MaxSteelArea = MaxRatio * GrossArea;
        // Both extremes start at 0. With no tensile load, maxAxial and maxLoad stay 0, and
        // likewise for compression.
        double maxAxial = 0.0;
        double minAxial = 0.0;
        short maxLoad = 0;
        short minLoad = 0;
        short loadCount = DesignState2.comboCount;
        for (short load = 1; load <= loadCount; load++)
        {
            if (DesignState2.comboTypes[load] != 1)
            {
                continue;
            }

            if (maxAxial < LoadAxial[load, 1])
            {
                maxAxial = LoadAxial[load, 1];
                maxLoad = load;
            }

            if (minAxial > LoadAxial[load, 1])
            {
                minAxial = LoadAxial[load, 1];
                minLoad = load;
            }
        }

        // Adds a 0.0001 margin to both extremes.
        minAxial *= 1.0001;
        maxAxial *= 1.0001;
        // The steel ratio at which phiCompressionControlled × ratioB × (NetArea × ConcreteStress +
        // As × (CompressiveYieldStress − ConcreteStress)) equals the largest compression, solved
        // for As / GrossArea. With no compressive load the result is negative and changes nothing.
        double ratio = (-minAxial / (DesignState2.phiCompressionControlled * DesignState2.ratioB) - NetArea * ConcreteStress) / (GrossArea * (CompressiveYieldStress - ConcreteStress));
        // A need above MaxRatio fails at once. It reports the axial-only load and skips
        // MinFlexuralArea.
        if (ratio > MaxRatio)
        {
            Status = 3;
            GoverningLoad = minLoad;
            GoverningMomentX = 0d;
            GoverningMomentY = 0d;
            GoverningAxial = minAxial;
            return;
        }

        double area = ratio * GrossArea;
        if (area > MinSteelArea)
        {
            MinSteelArea = area;
            MinRatio = ratio;
        }

        // The ratio at which phiTensionControlled × As × TensileYieldStress carries 1.01 times the
        // largest tension.
        ratio = 1.01 * maxAxial / (DesignState2.phiTensionControlled * GrossArea * TensileYieldStress);
        if (ratio > MaxRatio)
        {
            Status = 3;
            GoverningLoad = maxLoad;
            GoverningMomentX = 0d;
            GoverningMomentY = 0d;
            GoverningAxial = maxAxial;
            return;
        }

        area = ratio * GrossArea;
        if (area > MinSteelArea)
        {
            MinSteelArea = area;
            MinRatio = ratio;
        }

        // Depth and width are taken in whichever orientation gives the larger d × b. Example: a
        // 20-deep, 30-wide section with covers of 2 gives 18 × 30 = 540 against 28 × 20 = 560, so
        // d = 28 and b = 20.
        EffectiveDepth = SectionDepth - CoverDepth;
        double width = SectionWidth;
        if (EffectiveDepth * width < (SectionWidth - CoverWidth) * SectionDepth)
        {
            EffectiveDepth = SectionWidth - CoverWidth;
            width = SectionDepth;
        }

        // Takes the larger of 3*sqrt(concreteStrength) and minimumStress as the stress factor for the minimum flexural
        // steel.
        if (3d * Math.Sqrt(DesignState2.concreteStrength) > DesignState2.minimumStress)
        {
            MinFlexuralArea = 3d * Math.Sqrt(DesignState2.concreteStrength) * EffectiveDepth * width / (CompressiveYieldStress / DesignState2.strengthReduction);
        }
        else
        {
            MinFlexuralArea = DesignState2.minimumStress * EffectiveDepth * width / (CompressiveYieldStress / DesignState2.strengthReduction);
        }
    }

    /// <summary>
    /// For one axial force, finds the neutral-axis depth in each of the eight directions where the
    /// factored section force equals that axial force. It stores the factored moments there in
    /// CapacityX/CapacityY (section axes) and the depth in NeutralAxisDepths. BuildGeometry must
    /// have filled the ByDirection tables, and SteelArea and BarArea must be set.
    /// </summary>
    public static void ComputeCapacities(ref double axial, ref double loadValue)
    {
        double scale = 0d;
        double originalAxial = 0d;
        double force = 0d;
        double momentX = 0d;
        double momentY = 0d;
        double centroid = 0d;
        // Both strains are refreshed from the current stresses on every call; tension strain is
        // positive and compression strain negative.
        TensileYieldStrain = TensileYieldStress / SteelModulus;
        CompressiveYieldStrain = -CompressiveYieldStress / SteelModulus;
        // Each factor maps a steel strain to a depth fraction, c/d = ultimateStrain / (ultimateStrain + strain). They
        // give the balanced depth, the compression yield depth and the depth at the tensionStrainLimit strain.
        double balancedFactor = DesignState2.ultimateStrain / (DesignState2.ultimateStrain + TensileYieldStrain);
        // compressionFactor uses the negative CompressiveYieldStrain, so its depth lies deeper
        // than the effective depth.
        double compressionFactor = DesignState2.ultimateStrain / (DesignState2.ultimateStrain + CompressiveYieldStrain);
        double transitionFactor = DesignState2.ultimateStrain / (DesignState2.ultimateStrain + DesignState2.tensionStrainLimit);
        // sectionHeight times this factor is the neutral-axis depth at which the stress block
        // covers the whole section height.
        double blockFactor = 1.0 / StressBlockFactor;
        // The squash load (negative, because compression is negative) and the pure tension
        // capacity. They serve as bracket ends when a trial misses the target.
        double compressionCapacity = -DesignState2.phiCompressionControlled * (NetArea * ConcreteStress + SteelArea * (CompressiveYieldStress - ConcreteStress));
        double tensionCapacity = DesignState2.phiTensionControlled * SteelArea * TensileYieldStress;
        bool scaled = false;
        // Above 95% of the tension capacity, the search runs at 0.95 × capacity, and the moments
        // and depth are then scaled by a factor falling linearly from 1 at 95% to 0 at full
        // capacity. Example: an axial force of 0.98 × capacity gives scale 20 × 0.02 = 0.4.
        if (axial > 0.95 * tensionCapacity)
        {
            scale = tensionCapacity > 0.0001 ? 20.0 * (1.0 - axial / tensionCapacity) : 0.0;
            originalAxial = axial;
            axial = 0.95 * tensionCapacity;
            scaled = true;
        }

        // Each direction is solved on its own. Its rotated geometry must be copied into the
        // working arrays first, because IntegrateSection and ComputeAxialForce read only those
        // arrays.
        for (short direction = 1; direction <= DirectionCount; direction++)
        {
            DesignState2.WaitWhileSuspended();
            TopFiber = TopFibers[direction];
            LowestBar = LowestBars[direction];
            short vertexCount = checked((short)Math.Round(VertexCount));
            for (short index = 1; index <= vertexCount; index++)
            {
                RotatedOutlineX[index] = OutlineXByDirection[index, direction];
                RotatedOutlineY[index] = OutlineYByDirection[index, direction];
            }

            for (short index = 1; index <= 4; index++)
            {
                RotatedFlange1X[index] = Flange1XByDirection[index, direction];
                RotatedFlange1Y[index] = Flange1YByDirection[index, direction];
            }

            for (short index = 1; index <= 4; index++)
            {
                RotatedFlange2X[index] = Flange2XByDirection[index, direction];
                RotatedFlange2Y[index] = Flange2YByDirection[index, direction];
            }

            double sectionHeight = SectionHeights[direction];
            short barCount = checked((short)Math.Round(BarCount));
            for (short index = 1; index <= barCount; index++)
            {
                RotatedBarX[index] = BarXByDirection[index, direction];
                RotatedBarY[index] = BarYByDirection[index, direction];
            }

            // The first trial is at the balanced depth and is factored by phiCompressionControlled. Forces below the
            // axial value bracket the answer against pure tension at depth 0, and higher forces
            // bracket it against full compression.
            double depth = (TopFiber - LowestBar) * balancedFactor;
            ComputeAxialForce(ref force, ref depth);
            double factor = DesignState2.phiCompressionControlled;
            force = DesignState2.phiCompressionControlled * force;
            // A trial within 0.0001 of the target is accepted, keeping the factor used for that
            // trial.
            if (!(Math.Abs(force - axial) < 0.0001))
            {
                double lowForce;
                double lowDepth;
                double highForce;
                double highDepth;
                if (force < axial)
                {
                    lowForce = force;
                    lowDepth = depth;
                    highForce = tensionCapacity;
                    highDepth = 0d;
                }
                else
                {
                    highForce = force;
                    highDepth = depth;
                    lowForce = compressionCapacity;
                    // The deep end is the larger of the compression-yield depth and the depth at
                    // which the block spans the whole section height.
                    double maxDepth = (TopFiber - LowestBar) * compressionFactor;
                    if (maxDepth < sectionHeight * blockFactor)
                    {
                        maxDepth = sectionHeight * blockFactor;
                    }

                    lowDepth = maxDepth;
                }

                // Second trial at the tensionStrainLimit depth with phiTensionControlled. It
                // replaces whichever bracket end lies on its side of the target.
                depth = (TopFiber - LowestBar) * transitionFactor;
                ComputeAxialForce(ref force, ref depth);
                factor = DesignState2.phiTensionControlled;
                force = DesignState2.phiTensionControlled * force;
                if (!(Math.Abs(force - axial) < 0.0001))
                {
                    if (force > axial)
                    {
                        highForce = force;
                        highDepth = depth;
                    }
                    else
                    {
                        lowForce = force;
                        lowDepth = depth;
                    }

                    // Odd iterations use bisection and even ones use linear interpolation (regula
                    // falsi) on the bracket. The loop stops within 0.0001 of the target force or
                    // once the bracket can no longer be split, and has no iteration limit.
                    int iteration = 0;
                    while (true)
                    {
                        iteration = checked(iteration + 1);
                        if (iteration % 2 == 0)
                        {
                            // Regula falsi example: lowForce −100 at depth 10 and highForce 50 at
                            // depth 2, with axial 0, gives (50×10 + 100×2)/150 ≈ 4.67.
                            depth = (highForce - axial) * lowDepth + (axial - lowForce) * highDepth;
                            depth /= highForce - lowForce;
                        }
                        else
                        {
                            depth = 0.5 * (highDepth + lowDepth);
                        }

                        double maxStrain = ComputeAxialForce(ref force, ref depth);
                        // From here on, each trial's factor comes from its largest bar strain, so
                        // force is not linear in depth. The bracket update below uses only the
                        // sign of force − axial.
                        factor = WallSectionHelpers.GetReductionFactor(ref maxStrain);
                        force = factor * force;
                        // Stopping when the new depth equals a bracket end ends the loop once the
                        // bracket has stopped narrowing in floating point.
                        if (Math.Abs(axial - force) < 0.0001 || depth == lowDepth || depth == highDepth)
                        {
                            break;
                        }

                        if (force < axial)
                        {
                            lowForce = force;
                            lowDepth = depth;
                        }
                        else
                        {
                            highForce = force;
                            highDepth = depth;
                        }
                    }
                }
            }

            // The moments are taken at the depth found. factor keeps whichever reduction factor
            // gave the match: phiCompressionControlled, phiTensionControlled or the strain-based one.
            IntegrateSection(ref force, ref momentX, ref momentY, ref centroid, ref depth);
            if (scaled)
            {
                momentX *= scale;
                momentY *= scale;
                depth *= scale;
            }

            // Moments found in the rotated frame are turned back into section axes with the
            // direction's cosine and sine, then multiplied by factor.
            CapacityY[direction] = factor * (momentX * DirectionCos[direction] - momentY * DirectionSin[direction]);
            CapacityX[direction] = factor * (momentX * DirectionSin[direction] + momentY * DirectionCos[direction]);
            NeutralAxisDepths[direction] = depth;
        }

        if (scaled)
        {
            // Gives the caller back the axial force it passed in, undoing the 95% clamp.
            axial = originalAxial;
        }
    }

    /// <summary>
    /// Returns the polar angle of (x, y), measured counterclockwise from +x. Components within
    /// 0.0001 of zero count as zero: the origin gives 0, the axis cases give 1.570796327 or 0, and
    /// DesignState2.PiApprox is added for a half turn.
    /// </summary>
    public static double GetAngle(ref double x, ref double y)
    {
        if (Math.Abs(x) < 0.0001 && Math.Abs(y) < 0.0001)
        {
            return 0.0;
        }

        if (Math.Abs(x) < 0.0001)
        {
            double result = 1.570796327;
            if (y < 0.0)
            {
                result += DesignState2.PiApprox;
            }

            return result;
        }

        if (Math.Abs(y) < 0.0001)
        {
            double result = 0.0;
            if (x < 0.0)
            {
                result += DesignState2.PiApprox;
            }

            return result;
        }

        // Atan alone gives only ±π/2, so signs fix the quadrant. A positive result means x and y
        // share a sign, and PiApprox is added when both are negative. A negative result gets
        // 6.283185308 added, then PiApprox taken off when x < 0; for example, (-1, 1) gives −0.785
        // + 6.283 − PiApprox.
        double result2 = Math.Atan(y / x);
        if (result2 > 0.0)
        {
            if (y < 0.0)
            {
                result2 += DesignState2.PiApprox;
            }

            return result2;
        }

        result2 = 6.283185308 + result2;
        if (x < 0.0)
        {
            result2 -= DesignState2.PiApprox;
        }

        return result2;
    }

    /// <summary>
    /// True when the point lies within 0.0001 of either end, or when it is inside the segment's
    /// bounding box and its distances to the two ends add up to the segment length within 0.0001.
    /// </summary>
    public static bool IsOnSegment(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
    {
        double toStartX = pointX - startX;
        double toStartY = pointY - startY;
        double toEndX = endX - pointX;
        double toEndY = endY - pointY;
        double minX = startX;
        if (endX < minX)
        {
            minX = endX;
        }

        double minY = startY;
        if (endY < minY)
        {
            minY = endY;
        }

        double maxX = startX;
        if (endX > maxX)
        {
            maxX = endX;
        }

        double maxY = startY;
        if (endY > maxY)
        {
            maxY = endY;
        }

        bool result = false;
        if (Math.Abs(toStartX) < 0.0001 && Math.Abs(toStartY) < 0.0001 || Math.Abs(toEndX) < 0.0001 && Math.Abs(toEndY) < 0.0001)
        {
            result = true;
        }
        else if (pointX >= minX && pointX <= maxX && pointY >= minY && pointY <= maxY)
        {
            // spanX and spanY equal |endX − startX| and |endY − startY|, so this root is the
            // segment length. A point off the line makes the two partial distances add up to more.
            double spanX = maxX - minX;
            double spanY = maxY - minY;
            result = Math.Abs(Math.Pow(spanX * spanX + spanY * spanY, 0.5) - Math.Pow(toStartX * toStartX + toStartY * toStartY, 0.5) - Math.Pow(toEndX * toEndX + toEndY * toEndY, 0.5)) < 0.0001;
        }

        return result;
    }

    /// <summary>
    /// Returns 1 for a point on the segment and 0 for the origin. Otherwise it returns |p| / |q|,
    /// where q is where the ray from the origin through p meets the segment's line. It returns -1
    /// when p's angle is outside the segment's angle range, when q is within 0.01 of the origin, or
    /// when q lies on the opposite ray.
    /// </summary>
    public static double GetCapacityRatio(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
    {
        double result = -1.0;
        if (IsOnSegment(ref pointX, ref pointY, ref startX, ref startY, ref endX, ref endY))
        {
            return 1.0;
        }

        if (Math.Abs(pointX) < 0.0001 && Math.Abs(pointY) < 0.0001)
        {
            result = 0.0;
        }
        else
        {
            double startAngle = GetAngle(ref startX, ref startY);
            double endAngle = GetAngle(ref endX, ref endY);
            double pointAngle = GetAngle(ref pointX, ref pointY);
            double lowAngle = startAngle;
            double highAngle = endAngle;
            if (lowAngle > highAngle)
            {
                lowAngle = endAngle;
                highAngle = startAngle;
            }

            // Equal end angles mean the segment lies along one ray from the origin and cannot be
            // crossed, so it returns -1.
            if (!(lowAngle == highAngle) && pointAngle >= lowAngle && pointAngle <= highAngle)
            {
                double intercept;
                double crossY;
                double crossX;
                if (Math.Abs(endX - startX) > 0.0001)
                {
                    // The segment's line y = slope·x + intercept is intersected with the ray y =
                    // (pointY/pointX)·x. A point on the y axis sets crossX to 0, giving the line's
                    // y-intercept.
                    double slope = (endY - startY) / (endX - startX);
                    intercept = startY - slope * startX;
                    crossX = 0.0;
                    if (Math.Abs(pointX) > 0.0001)
                    {
                        crossX = intercept / (pointY / pointX - slope);
                    }

                    crossY = slope * crossX + intercept;
                }
                else
                {
                    crossX = startX;
                    crossY = pointY / pointX * crossX;
                }

                // crossLength and pointLength are squared lengths, hence the square root of their
                // quotient. Example: point (3, 4) against crossing (6, 8) gives sqrt(25/100) =
                // 0.5.
                double crossLength = crossX * crossX + crossY * crossY;
                if (crossLength > 0.0001)
                {
                    double crossAngle = GetAngle(ref crossX, ref crossY);
                    // The angle check rejects a crossing that lies on the opposite ray through the
                    // origin.
                    if (Math.Abs(pointAngle - crossAngle) < 0.0001)
                    {
                        double pointLength = pointX * pointX + pointY * pointY;
                        result = Math.Pow(pointLength / crossLength, 0.5);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Resultant of the concrete block and the bars for the working-array geometry, at a
    /// neutral-axis depth measured down from TopFiber. force is negative in compression; momentX =
    /// Σ f·y and momentY = −Σ f·x, both about the rotated origin. centroid is the depth of the
    /// tension-bar resultant below TopFiber.
    /// </summary>
    public static void IntegrateSection(ref double force, ref double momentX, ref double momentY, ref double centroid, ref double depth)
    {
        // The stress block runs from TopFiber down to blockBottom, and the neutral axis lies at
        // TopFiber − depth.
        double blockBottom = TopFiber - depth * StressBlockFactor;
        double neutralAxis = TopFiber - depth;
        force = 0.0;
        momentX = 0.0;
        momentY = 0.0;
        short vertexCount = checked((short)Math.Round(VertexCount));
        double x1;
        double y1;
        double x2;
        double y2;
        double width1;
        double height1;
        double width2;
        double height2;
        double strip;
        // Each edge adds its share by Green's theorem, with heights measured from the neutral
        // axis: area = ∮x dy, ∫y dA = ∮x·y dy and ∫x dA = ∮x²/2 dy. Summed over a closed
        // counterclockwise polygon, this gives the area above blockBottom and its first moments.
        for (short index = 1; index <= vertexCount; index++)
        {
            x1 = RotatedOutlineX[index];
            y1 = RotatedOutlineY[index];
            if (index < VertexCount)
            {
                x2 = RotatedOutlineX[index + 1];
                y2 = RotatedOutlineY[index + 1];
            }
            else
            {
                x2 = RotatedOutlineX[1];
                y2 = RotatedOutlineY[1];
            }

            // An edge counts only if some part of it lies above both the neutral axis and
            // blockBottom. At most one end can be below blockBottom; that end is replaced by the
            // edge's crossing point, whose height is blockBottom − neutralAxis.
            if ((y2 > neutralAxis || y1 > neutralAxis) && (y2 > blockBottom || y1 > blockBottom))
            {
                if (y1 < blockBottom)
                {
                    // Linear interpolation for x at y = blockBottom. Example: the edge (0, 0) to
                    // (4, 8) with blockBottom 2 gives (2·4 + 6·0)/8 = 1.
                    width1 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height1 = blockBottom - neutralAxis;
                }
                else
                {
                    width1 = x1;
                    height1 = y1 - neutralAxis;
                }

                if (y2 < blockBottom)
                {
                    // Same crossing formula as above, since the edge meets blockBottom at a single
                    // x whichever end is below.
                    width2 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height2 = blockBottom - neutralAxis;
                }
                else
                {
                    width2 = x2;
                    height2 = y2 - neutralAxis;
                }

                strip = height2 - height1;
                force -= ConcreteStress * strip * (width1 + width2) / 2.0;
                momentX -= ConcreteStress * strip * (2.0 * width1 * height1 + 2.0 * width2 * height2 + height1 * width2 + height2 * width1) / 6.0;
                momentY += ConcreteStress * strip * (width1 * width1 + width2 * width2 + width1 * width2) / 6.0;
            }
        }

        // The two flanges are added the same way, each with four corners. All-zero flanges add
        // nothing, because every strip height is zero.
        for (short index = 1; index <= 4; index++)
        {
            x1 = RotatedFlange1X[index];
            y1 = RotatedFlange1Y[index];
            if (index < 4)
            {
                x2 = RotatedFlange1X[index + 1];
                y2 = RotatedFlange1Y[index + 1];
            }
            else
            {
                x2 = RotatedFlange1X[1];
                y2 = RotatedFlange1Y[1];
            }

            if ((y2 > neutralAxis || y1 > neutralAxis) && (y2 > blockBottom || y1 > blockBottom))
            {
                if (y1 < blockBottom)
                {
                    width1 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height1 = blockBottom - neutralAxis;
                }
                else
                {
                    width1 = x1;
                    height1 = y1 - neutralAxis;
                }

                if (y2 < blockBottom)
                {
                    width2 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height2 = blockBottom - neutralAxis;
                }
                else
                {
                    width2 = x2;
                    height2 = y2 - neutralAxis;
                }

                strip = height2 - height1;
                force -= ConcreteStress * strip * (width1 + width2) / 2.0;
                momentX -= ConcreteStress * strip * (2.0 * width1 * height1 + 2.0 * width2 * height2 + height1 * width2 + height2 * width1) / 6.0;
                momentY += ConcreteStress * strip * (width1 * width1 + width2 * width2 + width1 * width2) / 6.0;
            }
        }

        for (short index = 1; index <= 4; index++)
        {
            x1 = RotatedFlange2X[index];
            y1 = RotatedFlange2Y[index];
            if (index < 4)
            {
                x2 = RotatedFlange2X[index + 1];
                y2 = RotatedFlange2Y[index + 1];
            }
            else
            {
                x2 = RotatedFlange2X[1];
                y2 = RotatedFlange2Y[1];
            }

            if ((y2 > neutralAxis || y1 > neutralAxis) && (y2 > blockBottom || y1 > blockBottom))
            {
                if (y1 < blockBottom)
                {
                    width1 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height1 = blockBottom - neutralAxis;
                }
                else
                {
                    width1 = x1;
                    height1 = y1 - neutralAxis;
                }

                if (y2 < blockBottom)
                {
                    width2 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height2 = blockBottom - neutralAxis;
                }
                else
                {
                    width2 = x2;
                    height2 = y2 - neutralAxis;
                }

                strip = height2 - height1;
                force -= ConcreteStress * strip * (width1 + width2) / 2.0;
                momentX -= ConcreteStress * strip * (2.0 * width1 * height1 + 2.0 * width2 * height2 + height1 * width2 + height2 * width1) / 6.0;
                momentY += ConcreteStress * strip * (width1 * width1 + width2 * width2 + width1 * width2) / 6.0;
            }
        }

        // Moves momentX from the neutral axis to the rotated origin: with y = y' + neutralAxis,
        // −σ∫y dA = −σ∫y' dA + force·neutralAxis.
        momentX += force * neutralAxis;
        double tensionForce = 0.0;
        double tensionMoment = 0.0;
        double steelForce = 0.0;
        double steelMomentX = 0.0;
        double steelMomentY = 0.0;
        short barCount = checked((short)Math.Round(BarCount));
        for (short bar = 1; bar <= barCount; bar++)
        {
            // Linear strain, which is zero at the neutral axis and takes the value -ultimateStrain at the
            // top fiber. It is positive for bars below the axis, which are in tension.
            double strain = -(RotatedBarY[bar] - neutralAxis) * DesignState2.ultimateStrain / depth;
            // Capping at the yield strains gives elastic–perfectly plastic steel.
            if (strain > TensileYieldStrain)
            {
                strain = TensileYieldStrain;
            }
            else if (strain < CompressiveYieldStrain)
            {
                strain = CompressiveYieldStrain;
            }

            double stress = strain * SteelModulus;
            // Only tension bars enter the tension resultant and its moment about TopFiber, and
            // they enter before the concrete correction below.
            if (strain > 0.0)
            {
                tensionForce += stress;
                tensionMoment += stress * (TopFiber - RotatedBarY[bar]);
            }

            // This test is the same as y > blockBottom. Bars inside the block get ConcreteStress
            // added, removing the concrete in their place that the block already counted as
            // compressed.
            if (RotatedBarY[bar] - neutralAxis > (1.0 - StressBlockFactor) * depth)
            {
                stress += ConcreteStress;
            }

            steelForce += stress;
            steelMomentX += stress * RotatedBarY[bar];
            steelMomentY -= stress * RotatedBarX[bar];
        }

        // Bar sums are per unit area until scaled by BarArea, because every bar has the same area.
        force += steelForce * BarArea;
        momentX += steelMomentX * BarArea;
        momentY += steelMomentY * BarArea;
        tensionForce *= BarArea;
        tensionMoment *= BarArea;
        // With no tension bar force above 0.001, the centroid falls back to TopFiber − LowestBar.
        if (tensionForce > 0.001)
        {
            centroid = tensionMoment / tensionForce;
        }
        else
        {
            centroid = TopFiber - LowestBar;
        }
    }

    /// <summary>
    /// Same force integration as IntegrateSection but without moments. It returns the largest bar
    /// strain, used for the reduction factor, or -ultimateStrain if there are no bars.
    /// </summary>
    public static double ComputeAxialForce(ref double force, ref double depth)
    {
        double maxStrain = -DesignState2.ultimateStrain;
        double blockBottom = TopFiber - depth * StressBlockFactor;
        double neutralAxis = TopFiber - depth;
        force = 0.0;
        short vertexCount = checked((short)Math.Round(VertexCount));
        double x1;
        double y1;
        double x2;
        double y2;
        double width1;
        double height1;
        double width2;
        double height2;
        double strip;
        for (short index = 1; index <= vertexCount; index++)
        {
            x1 = RotatedOutlineX[index];
            y1 = RotatedOutlineY[index];
            if (index < VertexCount)
            {
                x2 = RotatedOutlineX[index + 1];
                y2 = RotatedOutlineY[index + 1];
            }
            else
            {
                x2 = RotatedOutlineX[1];
                y2 = RotatedOutlineY[1];
            }

            if ((y2 > neutralAxis || y1 > neutralAxis) && (y2 > blockBottom || y1 > blockBottom))
            {
                if (y1 < blockBottom)
                {
                    width1 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height1 = blockBottom - neutralAxis;
                }
                else
                {
                    width1 = x1;
                    height1 = y1 - neutralAxis;
                }

                if (y2 < blockBottom)
                {
                    width2 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height2 = blockBottom - neutralAxis;
                }
                else
                {
                    width2 = x2;
                    height2 = y2 - neutralAxis;
                }

                strip = height2 - height1;
                force -= ConcreteStress * strip * (width1 + width2) / 2.0;
            }
        }

        for (short index = 1; index <= 4; index++)
        {
            x1 = RotatedFlange1X[index];
            y1 = RotatedFlange1Y[index];
            if (index < 4)
            {
                x2 = RotatedFlange1X[index + 1];
                y2 = RotatedFlange1Y[index + 1];
            }
            else
            {
                x2 = RotatedFlange1X[1];
                y2 = RotatedFlange1Y[1];
            }

            if ((y2 > neutralAxis || y1 > neutralAxis) && (y2 > blockBottom || y1 > blockBottom))
            {
                if (y1 < blockBottom)
                {
                    width1 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height1 = blockBottom - neutralAxis;
                }
                else
                {
                    width1 = x1;
                    height1 = y1 - neutralAxis;
                }

                if (y2 < blockBottom)
                {
                    width2 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height2 = blockBottom - neutralAxis;
                }
                else
                {
                    width2 = x2;
                    height2 = y2 - neutralAxis;
                }

                strip = height2 - height1;
                force -= ConcreteStress * strip * (width1 + width2) / 2.0;
            }
        }

        for (short index = 1; index <= 4; index++)
        {
            x1 = RotatedFlange2X[index];
            y1 = RotatedFlange2Y[index];
            if (index < 4)
            {
                x2 = RotatedFlange2X[index + 1];
                y2 = RotatedFlange2Y[index + 1];
            }
            else
            {
                x2 = RotatedFlange2X[1];
                y2 = RotatedFlange2Y[1];
            }

            if ((y2 > neutralAxis || y1 > neutralAxis) && (y2 > blockBottom || y1 > blockBottom))
            {
                if (y1 < blockBottom)
                {
                    width1 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height1 = blockBottom - neutralAxis;
                }
                else
                {
                    width1 = x1;
                    height1 = y1 - neutralAxis;
                }

                if (y2 < blockBottom)
                {
                    width2 = ((blockBottom - y1) * x2 + (y2 - blockBottom) * x1) / (y2 - y1);
                    height2 = blockBottom - neutralAxis;
                }
                else
                {
                    width2 = x2;
                    height2 = y2 - neutralAxis;
                }

                strip = height2 - height1;
                force -= ConcreteStress * strip * (width1 + width2) / 2.0;
            }
        }

        double steelForce = 0.0;
        // Strain grows by ultimateStrain per unit depth below the top fiber, reaching
        // −ultimateStrain at TopFiber.
        double strainPerDistance = DesignState2.ultimateStrain / depth;
        double blockDepth = (1.0 - StressBlockFactor) * depth;
        short barCount = checked((short)Math.Round(BarCount));
        for (short bar = 1; bar <= barCount; bar++)
        {
            // maxStrain is recorded before the yield cap, so it can exceed TensileYieldStrain.
            // ComputeCapacities passes this uncapped value to the reduction factor.
            double strain = -(RotatedBarY[bar] - neutralAxis) * strainPerDistance;
            if (maxStrain < strain)
            {
                maxStrain = strain;
            }

            if (strain > TensileYieldStrain)
            {
                strain = TensileYieldStrain;
            }
            else if (strain < CompressiveYieldStrain)
            {
                strain = CompressiveYieldStrain;
            }

            double stress = strain * SteelModulus;
            // blockDepth is the distance from the neutral axis to blockBottom, so this matches the
            // stress-block test in IntegrateSection.
            if (RotatedBarY[bar] - neutralAxis > blockDepth)
            {
                stress += ConcreteStress;
            }

            steelForce += stress;
        }

        force += steelForce * BarArea;
        return maxStrain;
    }

    /// <summary>
    /// Sets the effective area and perimeter, the core area and perimeter, and the lever distances
    /// (plus shear depths for BarLayout 0 to 2) from the dimensions alone. It reads no bar or
    /// rotated arrays.
    /// </summary>
    public static void ComputeSectionProperties()
    {
        double pi = 4.0 * Math.Atan(1.0);
        double thickness = FlangeThicknesses[1];
        // Each flange counts at most 4 × its thickness and at most SectionWidth − thickness,
        // halved when FlangeSide is 1. Example: thickness 8, length 40, width 30 gives min(40, 32,
        // 22) = 22, or 11 when centred.
        double limit = SectionWidth - thickness;
        if (FlangeSide == 1)
        {
            limit = 0.5 * limit;
        }

        double firstLength = FlangeLengths[1];
        if (firstLength > 4.0 * thickness)
        {
            firstLength = 4.0 * thickness;
        }

        if (firstLength > limit)
        {
            firstLength = limit;
        }

        thickness = FlangeThicknesses[2];
        limit = SectionWidth - thickness;
        if (FlangeSide == 1)
        {
            limit = 0.5 * limit;
        }

        double secondLength = FlangeLengths[2];
        if (secondLength > 4.0 * thickness)
        {
            secondLength = 4.0 * thickness;
        }

        if (secondLength > limit)
        {
            secondLength = limit;
        }

        // Rectangle, or circle of diameter SectionWidth for other shapes, plus the clipped
        // flanges. Each flange adds twice its length to the perimeter.
        if (ShapeType == 0)
        {
            EffectiveArea = SectionWidth * SectionDepth + secondLength * FlangeThicknesses[2] + firstLength * FlangeThicknesses[1];
            EffectivePerimeter = 2.0 * (SectionWidth + SectionDepth) + 2.0 * secondLength + 2.0 * firstLength;
        }
        else
        {
            EffectiveArea = SectionWidth * SectionWidth * pi * 0.25 + secondLength * FlangeThicknesses[2] + firstLength * FlangeThicknesses[1];
            EffectivePerimeter = SectionWidth * pi + 2.0 * secondLength + 2.0 * firstLength;
        }

        // The core is the section inset by the core offsets on each side. BarLayout 3 uses a
        // circle of diameter SectionWidth − 2 × CoreOffsetWidth.
        if (BarLayout != 3)
        {
            CoreArea = (SectionWidth - 2.0 * CoreOffsetWidth) * (SectionDepth - 2.0 * CoreOffsetDepth);
            CorePerimeter = 2.0 * (SectionWidth - 2.0 * CoreOffsetWidth + (SectionDepth - 2.0 * CoreOffsetDepth));
        }
        else
        {
            CoreArea = (SectionWidth - 2.0 * CoreOffsetWidth) * (SectionWidth - 2.0 * CoreOffsetWidth) * pi * 0.25;
            CorePerimeter = (SectionWidth - 2.0 * CoreOffsetWidth) * pi;
        }

        if (BarLayout == 0)
        {
            // Example: depth 20 with cover 2 gives 0.25 × 16 + 10 = 14, and a shear depth of
            // max(12.6, 14.4) = 14.4.
            DistanceAlongDepth = 0.25 * (SectionDepth - 2.0 * CoverDepth) + 0.5 * SectionDepth;
            DistanceAlongWidth = SectionWidth - CoverWidth;
            ShearDepthAlongDepth = 0.9 * DistanceAlongDepth > 0.72 * SectionDepth ? 0.9 * DistanceAlongDepth : 0.72 * SectionDepth;
            ShearDepthAlongWidth = 0.9 * DistanceAlongWidth > 0.72 * SectionWidth ? 0.9 * DistanceAlongWidth : 0.72 * SectionWidth;
            return;
        }

        if (BarLayout == 1)
        {
            DistanceAlongDepth = SectionDepth - CoverDepth;
            DistanceAlongWidth = 0.25 * (SectionWidth - 2.0 * CoverWidth) + 0.5 * SectionWidth;
            ShearDepthAlongDepth = 0.9 * DistanceAlongDepth > 0.72 * SectionDepth ? 0.9 * DistanceAlongDepth : 0.72 * SectionDepth;
            ShearDepthAlongWidth = 0.9 * DistanceAlongWidth > 0.72 * SectionWidth ? 0.9 * DistanceAlongWidth : 0.72 * SectionWidth;
            return;
        }

        if (BarLayout == 2)
        {
            // Example: a 20 × 20 section with covers of 2 gives bar-line lengths of 16 each, total
            // 32, moment 8 × (8 + 16) = 192, so each distance is 10 + 6 = 16.
            double total = SectionDepth - 2.0 * CoverDepth + (SectionWidth - 2.0 * CoverWidth);
            double moment = 0.5 * (SectionDepth - 2.0 * CoverDepth) * (0.5 * (SectionDepth - 2.0 * CoverDepth) + (SectionWidth - 2.0 * CoverWidth));
            DistanceAlongDepth = 0.5 * SectionDepth + moment / total;
            moment = 0.5 * (SectionWidth - 2.0 * CoverWidth) * (0.5 * (SectionWidth - 2.0 * CoverWidth) + (SectionDepth - 2.0 * CoverDepth));
            DistanceAlongWidth = 0.5 * SectionWidth + moment / total;
            ShearDepthAlongDepth = 0.9 * DistanceAlongDepth > 0.72 * SectionDepth ? 0.9 * DistanceAlongDepth : 0.72 * SectionDepth;
            ShearDepthAlongWidth = 0.9 * DistanceAlongWidth > 0.72 * SectionWidth ? 0.9 * DistanceAlongWidth : 0.72 * SectionWidth;
            return;
        }

        // Remaining layouts: half the size plus the bar-ring size over π, and at least 0.8 × size
        // when ShapeType is 1. For example, 20 with cover 2 gives 10 + 16/π ≈ 15.09, raised to 16.
        // The shear depths are not set on this path.
        DistanceAlongDepth = 0.5 * SectionDepth + (SectionDepth - 2.0 * CoverDepth) / pi;
        if (ShapeType == 1 && DistanceAlongDepth < 0.8 * SectionDepth)
        {
            DistanceAlongDepth = 0.8 * SectionDepth;
        }

        DistanceAlongWidth = 0.5 * SectionWidth + (SectionWidth - 2.0 * CoverWidth) / pi;
        if (ShapeType == 1 && DistanceAlongWidth < 0.8 * SectionWidth)
        {
            DistanceAlongWidth = 0.8 * SectionWidth;
        }
    }

    /// <summary>
    /// Builds the outline, flange and bar coordinates from the dimensions, ShapeType, FlangeMode,
    /// FlangeSide and BarLayout, then sets NetArea and GrossArea. It then allocates and fills, for
    /// each of the eight directions, the rotated coordinates, TopFibers, LowestBars and
    /// SectionHeights that ComputeCapacities reads. It must run again whenever a dimension or
    /// layout changes.
    /// </summary>
    public static void BuildGeometry()
    {
        if (ShapeType == 0)
        {
            VertexCount = 4.0;
        }
        else
        {
            VertexCount = 24.0;
        }

        if (BarLayout == 0)
        {
            BarCount = 10.0;
        }
        else if (BarLayout == 1)
        {
            BarCount = 10.0;
        }
        else
        {
            BarCount = 20.0;
        }

        // Sized one larger because entries are used from index 1.
        OutlineX = new double[checked((int)Math.Round(VertexCount) + 1)];
        OutlineY = new double[checked((int)Math.Round(VertexCount) + 1)];
        BarX = new double[checked((int)Math.Round(BarCount) + 1)];
        BarY = new double[checked((int)Math.Round(BarCount) + 1)];
        if (ShapeType == 0)
        {
            OutlineX[1] = -0.5 * SectionWidth;
            OutlineY[1] = -0.5 * SectionDepth;
            OutlineX[2] = 0.5 * SectionWidth;
            OutlineY[2] = -0.5 * SectionDepth;
            OutlineX[3] = 0.5 * SectionWidth;
            OutlineY[3] = 0.5 * SectionDepth;
            OutlineX[4] = -0.5 * SectionWidth;
            OutlineY[4] = 0.5 * SectionDepth;
        }
        else
        {
            // About π/12, so 24 vertices at 15° steps close the circle of radius SectionWidth/2.
            double vertexStep = 0.26179938783333334;
            short vertexCount = checked((short)Math.Round(VertexCount));
            for (short vertex = 1; vertex <= vertexCount; vertex++)
            {
                double vertexAngle = checked(vertex - 1) * vertexStep;
                OutlineX[vertex] = 0.5 * SectionWidth * Math.Cos(vertexAngle);
                OutlineY[vertex] = 0.5 * SectionWidth * Math.Sin(vertexAngle);
            }
        }

        double firstLength;
        double secondLength;
        double firstThickness;
        double secondThickness;
        // Flange 1 extends below the bottom face (y = −SectionDepth/2) by its length, and flange 2
        // above the top face, each as wide as its thickness.
        if (FlangeMode == 1)
        {
            firstLength = FlangeLengths[1];
            secondLength = FlangeLengths[2];
            firstThickness = FlangeThicknesses[1];
            secondThickness = FlangeThicknesses[2];
            Flange1Y[1] = -0.5 * SectionDepth;
            Flange1Y[2] = -0.5 * SectionDepth;
            Flange1Y[3] = -0.5 * SectionDepth - firstLength;
            Flange1Y[4] = -0.5 * SectionDepth - firstLength;
            Flange2Y[3] = 0.5 * SectionDepth;
            Flange2Y[4] = 0.5 * SectionDepth;
            Flange2Y[1] = 0.5 * SectionDepth + secondLength;
            Flange2Y[2] = 0.5 * SectionDepth + secondLength;
            // FlangeSide 2 aligns the flanges with the negative-x face, 0 with the positive-x
            // face, and any other value centres them on x = 0.
            if (FlangeSide == 2)
            {
                Flange1X[1] = -0.5 * SectionWidth + firstThickness;
                Flange1X[2] = -0.5 * SectionWidth;
                Flange1X[3] = -0.5 * SectionWidth;
                Flange1X[4] = -0.5 * SectionWidth + firstThickness;
                Flange2X[1] = -0.5 * SectionWidth + secondThickness;
                Flange2X[2] = -0.5 * SectionWidth;
                Flange2X[3] = -0.5 * SectionWidth;
                Flange2X[4] = -0.5 * SectionWidth + secondThickness;
            }
            else if (FlangeSide == 0)
            {
                Flange1X[1] = 0.5 * SectionWidth;
                Flange1X[2] = 0.5 * SectionWidth - firstThickness;
                Flange1X[3] = 0.5 * SectionWidth - firstThickness;
                Flange1X[4] = 0.5 * SectionWidth;
                Flange2X[1] = 0.5 * SectionWidth;
                Flange2X[2] = 0.5 * SectionWidth - secondThickness;
                Flange2X[3] = 0.5 * SectionWidth - secondThickness;
                Flange2X[4] = 0.5 * SectionWidth;
            }
            else
            {
                Flange1X[1] = 0.5 * firstThickness;
                Flange1X[2] = -0.5 * firstThickness;
                Flange1X[3] = -0.5 * firstThickness;
                Flange1X[4] = 0.5 * firstThickness;
                Flange2X[1] = 0.5 * secondThickness;
                Flange2X[2] = -0.5 * secondThickness;
                Flange2X[3] = -0.5 * secondThickness;
                Flange2X[4] = 0.5 * secondThickness;
            }
        }
        else
        {
            firstLength = 0.0;
            secondLength = 0.0;
            firstThickness = 0.0;
            secondThickness = 0.0;
            Flange1Y[1] = 0.0;
            Flange1Y[2] = 0.0;
            Flange1Y[3] = 0.0;
            Flange1Y[4] = 0.0;
            Flange1X[2] = 0.0;
            Flange1X[3] = 0.0;
            Flange1X[1] = 0.0;
            Flange1X[4] = 0.0;
            Flange2Y[3] = 0.0;
            Flange2Y[4] = 0.0;
            Flange2Y[1] = 0.0;
            Flange2Y[2] = 0.0;
            Flange2X[2] = 0.0;
            Flange2X[3] = 0.0;
            Flange2X[1] = 0.0;
            Flange2X[4] = 0.0;
        }

        // Shoelace sum 0.5·(x_i + x_{i+1})·(y_{i+1} − y_i). Counterclockwise vertices give a
        // positive area; for example, a 30 × 20 rectangle gives 300 + 300 = 600.
        NetArea = 0.0;
        short outlineCount = checked((short)Math.Round(VertexCount));
        for (short vertex = 1; vertex <= outlineCount; vertex++)
        {
            if (vertex < VertexCount)
            {
                NetArea += 0.5 * (OutlineX[vertex] + OutlineX[vertex + 1]) * (OutlineY[vertex + 1] - OutlineY[vertex]);
            }
            else
            {
                NetArea += 0.5 * (OutlineX[vertex] + OutlineX[1]) * (OutlineY[1] - OutlineY[vertex]);
            }
        }

        // GrossArea keeps the outline alone, while NetArea adds each flange as length × thickness
        // (zero when FlangeMode is not 1).
        GrossArea = NetArea;
        NetArea = NetArea + firstLength * firstThickness + secondLength * secondThickness;
        double spacing;
        double start;
        if (BarLayout == 0)
        {
            // Five bars at mid-spacing points. Example: depth 20 with cover 2 gives spacing 3.2
            // and y = −6.4, −3.2, 0, 3.2, 6.4, mirrored to the other face at bar + 5.
            spacing = (SectionDepth - 2.0 * CoverDepth) / 5.0;
            start = -(0.5 * SectionDepth - CoverDepth) - 0.5 * spacing;
            for (short bar = 1; bar <= 5; bar++)
            {
                BarX[bar] = -(0.5 * SectionWidth - CoverWidth);
                BarX[bar + 5] = -BarX[bar];
                BarY[bar] = start + spacing * bar;
                BarY[bar + 5] = BarY[bar];
            }
        }
        else if (BarLayout == 1)
        {
            spacing = (SectionWidth - 2.0 * CoverWidth) / 5.0;
            start = -(0.5 * SectionWidth - CoverWidth) - 0.5 * spacing;
            for (short bar = 1; bar <= 5; bar++)
            {
                BarY[bar] = -(0.5 * SectionDepth - CoverDepth);
                BarY[bar + 5] = -BarY[bar];
                BarX[bar] = start + spacing * bar;
                BarX[bar + 5] = BarX[bar];
            }
        }
        else if (BarLayout == 2)
        {
            spacing = (SectionWidth - 2.0 * CoverWidth) / 5.0;
            start = -(0.5 * SectionWidth - CoverWidth) - 0.5 * spacing;
            for (short bar = 1; bar <= 5; bar++)
            {
                BarY[bar] = -(0.5 * SectionDepth - CoverDepth);
                BarY[bar + 5] = -BarY[bar];
                BarX[bar] = start + spacing * bar;
                BarX[bar + 5] = BarX[bar];
            }

            spacing = (SectionDepth - 2.0 * CoverDepth) / 5.0;
            start = -(0.5 * SectionDepth - CoverDepth) - 0.5 * spacing;
            for (short bar = 1; bar <= 5; bar++)
            {
                BarY[bar + 10] = start + spacing * bar;
                BarY[bar + 15] = BarY[bar + 10];
                BarX[bar + 10] = -(0.5 * SectionWidth - CoverWidth);
                BarX[bar + 15] = -BarX[bar + 10];
            }
        }
        else
        {
            // Twenty bars at 2π/20 steps on a ring of radius SectionWidth/2 − CoverWidth.
            double barStep = 6.283185308 / BarCount;
            double radius = 0.5 * (SectionWidth - 2.0 * CoverWidth);
            short barCount = checked((short)Math.Round(BarCount));
            for (short bar = 1; bar <= barCount; bar++)
            {
                double barAngle = checked(bar - 1) * barStep;
                BarX[bar] = radius * Math.Cos(barAngle);
                BarY[bar] = radius * Math.Sin(barAngle);
            }
        }

        // Sized 9 so that directions 1 to 8 can be used from index 1.
        TopFibers = new double[9];
        NeutralAxisDepths = new double[9];
        LowestBars = new double[9];
        DirectionCos = new double[9];
        DirectionSin = new double[9];
        Flange1XByDirection = new double[5, 9];
        Flange1YByDirection = new double[5, 9];
        Flange2XByDirection = new double[5, 9];
        Flange2YByDirection = new double[5, 9];
        OutlineXByDirection = new double[checked((int)Math.Round(VertexCount) + 1), 9];
        OutlineYByDirection = new double[checked((int)Math.Round(VertexCount) + 1), 9];
        BarXByDirection = new double[checked((int)Math.Round(BarCount) + 1), 9];
        BarYByDirection = new double[checked((int)Math.Round(BarCount) + 1), 9];
        SectionHeights = new double[9];
        RotatedOutlineX = new double[checked((int)Math.Round(VertexCount) + 1)];
        RotatedOutlineY = new double[checked((int)Math.Round(VertexCount) + 1)];
        RotatedBarX = new double[checked((int)Math.Round(BarCount) + 1)];
        RotatedBarY = new double[checked((int)Math.Round(BarCount) + 1)];
        RotatedFlange2Y = new double[5];
        RotatedFlange2X = new double[5];
        RotatedFlange1Y = new double[5];
        RotatedFlange1X = new double[5];
        // Directions 1 to 7 step by π/12 from 0 to π/2, and direction 8 is 3π/2, the reverse of
        // direction 7.
        double directionStep = 0.26179938783333334;
        for (short direction = 1; direction <= DirectionCount; direction++)
        {
            // -1 marks a direction whose capacity has not yet been solved.
            NeutralAxisDepths[direction] = -1.0;
            TopFibers[direction] = 0.0;
            double lowest = 0.0;
            LowestBars[direction] = 0.0;
            double angle;
            if (direction < DirectionCount)
            {
                angle = checked(direction - 1) * directionStep;
            }
            else
            {
                angle = 4.712388981;
            }

            DirectionCos[direction] = Math.Cos(angle);
            DirectionSin[direction] = Math.Sin(angle);
            short vertexCount = checked((short)Math.Round(VertexCount));
            for (short index = 1; index <= vertexCount; index++)
            {
                // Coordinates in the turned frame: x' = x·cos + y·sin and y' = −x·sin + y·cos.
                OutlineXByDirection[index, direction] = OutlineX[index] * DirectionCos[direction] + OutlineY[index] * DirectionSin[direction];
                OutlineYByDirection[index, direction] = -OutlineX[index] * DirectionSin[direction] + OutlineY[index] * DirectionCos[direction];
                // TopFibers and lowest start at 0. Because the outline is centred on the origin,
                // its highest point is never below 0 anyway.
                if (OutlineYByDirection[index, direction] > TopFibers[direction])
                {
                    TopFibers[direction] = OutlineYByDirection[index, direction];
                }

                if (OutlineYByDirection[index, direction] < lowest)
                {
                    lowest = OutlineYByDirection[index, direction];
                }
            }

            for (short index = 1; index <= 4; index++)
            {
                Flange1XByDirection[index, direction] = Flange1X[index] * DirectionCos[direction] + Flange1Y[index] * DirectionSin[direction];
                Flange1YByDirection[index, direction] = -Flange1X[index] * DirectionSin[direction] + Flange1Y[index] * DirectionCos[direction];
                if (Flange1YByDirection[index, direction] > TopFibers[direction])
                {
                    TopFibers[direction] = Flange1YByDirection[index, direction];
                }

                if (Flange1YByDirection[index, direction] < lowest)
                {
                    lowest = Flange1YByDirection[index, direction];
                }
            }

            for (short index = 1; index <= 4; index++)
            {
                Flange2XByDirection[index, direction] = Flange2X[index] * DirectionCos[direction] + Flange2Y[index] * DirectionSin[direction];
                Flange2YByDirection[index, direction] = -Flange2X[index] * DirectionSin[direction] + Flange2Y[index] * DirectionCos[direction];
                if (Flange2YByDirection[index, direction] > TopFibers[direction])
                {
                    TopFibers[direction] = Flange2YByDirection[index, direction];
                }

                if (Flange2YByDirection[index, direction] < lowest)
                {
                    lowest = Flange2YByDirection[index, direction];
                }
            }

            // SectionHeights covers outline and flanges, but not bars.
            SectionHeights[direction] = TopFibers[direction] - lowest;
            short barCount = checked((short)Math.Round(BarCount));
            for (short index = 1; index <= barCount; index++)
            {
                BarXByDirection[index, direction] = BarX[index] * DirectionCos[direction] + BarY[index] * DirectionSin[direction];
                BarYByDirection[index, direction] = -BarX[index] * DirectionSin[direction] + BarY[index] * DirectionCos[direction];
                // LowestBars also starts at 0, so a direction whose bars all sit above the origin
                // still records 0.
                if (BarYByDirection[index, direction] < LowestBars[direction])
                {
                    LowestBars[direction] = BarYByDirection[index, direction];
                }
            }
        }
    }

    /// <summary>
    /// For the flange check in CheckLoads, computes offset, the flanges' first moment about x = 0
    /// divided by NetArea. It also computes shift, the same moment weighted by ConcreteStress over
    /// the squash load under compression, or 0 under tension. FlangeSide 2 flips both signs.
    /// </summary>
    public static void GetFlangeEccentricity(ref double axial, ref double shift, ref double offset)
    {
        double firstMoment;
        if (FlangeSide == 1)
        {
            firstMoment = 0.0;
        }
        else
        {
            // Each flange, length × thickness, has its centroid 0.5 × (SectionWidth − thickness)
            // from the centre. Example: a 40 × 8 flange in a 30-wide section gives 320 × 11 =
            // 3520.
            firstMoment = FlangeLengths[1] * FlangeThicknesses[1] * 0.5 * (SectionWidth - FlangeThicknesses[1]);
            firstMoment += FlangeLengths[2] * FlangeThicknesses[2] * 0.5 * (SectionWidth - FlangeThicknesses[2]);
        }

        if (axial >= 0.0)
        {
            shift = 0.0;
        }
        else
        {
            double capacity = NetArea * ConcreteStress + SteelArea * (CompressiveYieldStress - ConcreteStress);
            shift = firstMoment * ConcreteStress / capacity;
        }

        offset = firstMoment / NetArea;
        if (FlangeSide == 2)
        {
            shift = -shift;
            offset = -offset;
        }
    }

    /// <summary>
    /// Step-named aliases, each of which only calls the method named.
    /// </summary>
    public static void PrepareSection() => BuildGeometry();

    public static void ComputeStepB() => CheckRatioLimits();

    public static void ComputeStepA() => FindRequiredSteel();

    public static void ComputeStepI() => ComputeSectionProperties();

    public static double GetStrengthModifier(ref double value) => GetStrengthFactor(ref value);

    /// <summary>
    /// Three-band lookup, tested in this order: a value at or above floatsThree[1] gives
    /// lambdaFactors[1], one above floatsThree[2] gives lambdaFactors[2], and anything else gives
    /// lambdaFactors[3]. The middle band exists only when floatsThree[1] is above floatsThree[2].
    /// </summary>
    public static double GetStrengthFactor(ref double value)
    {
        double result;
        if (value >= DesignState2.floatsThree[1])
        {
            result = DesignState2.lambdaFactors[1];
        }
        else if (value > DesignState2.floatsThree[2])
        {
            result = DesignState2.lambdaFactors[2];
        }
        else
        {
            result = DesignState2.lambdaFactors[3];
        }

        return result;
    }
}
