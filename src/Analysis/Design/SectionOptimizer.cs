/*
 * Searches for the smallest bar quantity for which every active load combination lies inside the
 * section's capacity curve; the quantity is a parameter times ScaleFactor, held in CurrentLoad.
 * AllocateArrays builds the polygon, two optional plates and the bars, and rotates them into eight
 * directions. InitializeGeometry and ComputeLimits then derive totals and raise MinParameter to
 * what pure axial force needs. RefineSolution bisects between MinParameter and MaxParameter. Each
 * trial calls SearchCriticalPoint, which runs AdvanceStep per combination to get one capacity
 * point per direction and compares the demand with them. All state sits in shared static fields,
 * so these calls depend on running in this order, one at a time.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace Analysis.Design
{
    [StandardModule]
    internal sealed class SectionOptimizer
    {
        /// <summary>
        /// The per-direction arrays are created with a fixed nine slots, so indices 1 to
        /// DirectionCount fit; raising this constant alone would overrun them.
        /// </summary>
        private const short DirectionCount = 8;

        /// <summary>
        /// Divided by Radius to give UpperBound, the largest tensile bar strain, and multiplied by
        /// TensionPhi and CurrentLoad to give the pure-tension limit.
        /// </summary>
        public static double YieldStrength;

        /// <summary>
        /// Gives LowerBound as −CompressiveStrength / Radius, enters the pure-compression limit
        /// less FrictionCoefficient, and divides the ShearCapacity result.
        /// </summary>
        public static double CompressiveStrength;

        public static double Inertia;

        public static double Stiffness;

        public static double Damping;

        public static double AuxiliaryValue;

        public static double ReferenceLength;

        /// <summary>
        /// Uniform stress charged over the part of the polygon and plates inside the stress block;
        /// a bar inside the block gets it added back so its place is not counted twice.
        /// </summary>
        public static double FrictionCoefficient;

        /// <summary>
        /// Turns a bar strain into a bar stress by multiplication, and divides both strengths into
        /// the strain bounds.
        /// </summary>
        public static double Radius;

        /// <summary>
        /// Fraction of the neutral-axis depth covered by the uniform stress block; its inverse
        /// turns a span into the depth at which the block covers that whole span.
        /// </summary>
        public static double BlockFactor;

        /// <summary>
        /// Strain clamp range for bars, refreshed at the start of every AdvanceStep; LowerBound is
        /// negative, since compression is negative throughout.
        /// </summary>
        public static double LowerBound;

        public static double UpperBound;

        public static double Bias;

        public static double Gain;

        public static double Offset;

        public static double AuxiliaryCoefficient;

        /// <summary>
        /// Height runs along the local X axis and Width along Y in AllocateArrays; the circular
        /// polygon uses Height as its diameter.
        /// </summary>
        public static double Width;

        public static double Height;

        /// <summary>
        /// Places the plates: 2 at the −Height/2 face, 0 at the +Height/2 face, any other value
        /// centred; in Mode 1 the plates add no first moment in ComputeSensitivities and have their
        /// length cap halved in InitializeGeometry.
        /// </summary>
        public static byte Mode;

        /// <summary>
        /// 1 makes AllocateArrays build both plates, any other value zeroes their corners;
        /// SearchCriticalPoint uses the six-segment curve only when it is 0.
        /// </summary>
        public static byte Variant;

        /// <summary>
        /// Polygon area plus both plate areas (length × width), set by AllocateArrays.
        /// </summary>
        public static double TotalArea;

        /// <summary>
        /// Polygon area without the plates; a parameter times ScaleFactor gives the bar quantity
        /// stored in CurrentLoad, MinCapacity and MaxCapacity.
        /// </summary>
        public static double ScaleFactor;

        public static double Perimeter;

        public static double CoreArea;

        public static double Volume;

        public static double GrossPerimeter;

        public static double Ratio;

        /// <summary>
        /// 0 gives a four-corner rectangle; any other value gives a 24-vertex circle.
        /// </summary>
        public static short ShapeType;

        /// <summary>
        /// Held as a double but set by AllocateArrays to 4 or 24 and rounded to short before each
        /// loop.
        /// </summary>
        public static double VertexCount;

        /// <summary>
        /// AllocateArrays sets 10 bars for SectionShape 0 or 1 and 20 otherwise; it is also the
        /// divisor that makes WeightFactor.
        /// </summary>
        public static double BarCount;

        /// <summary>
        /// CurrentLoad shared equally among the bars; every summed bar stress is multiplied by it
        /// to become a force.
        /// </summary>
        public static double WeightFactor;

        /// <summary>
        /// Unrotated polygon corners from index 1, listed counter-clockwise in the X–Y plane, which
        /// makes the trapezoid sum for TotalArea come out positive.
        /// </summary>
        public static double[] VertexX;

        public static double[] VertexY;

        /// <summary>
        /// Unrotated bar positions from index 1, laid out by SectionShape.
        /// </summary>
        public static double[] BarX;

        public static double[] BarY;

        /// <summary>
        /// Working copy for one direction: ProfileY receives RotatedXs and ProfileX receives
        /// RotatedYs, so ProfileX is the level compared against the block and ProfileY the position
        /// across it.
        /// </summary>
        public static double[] ProfileX;

        public static double[] ProfileY;

        /// <summary>
        /// Working copy of the rotated OuterCorner plate for the current direction, with LowerEdgeY
        /// as the level.
        /// </summary>
        public static double[] LowerEdgeY;

        public static double[] LowerEdgeX;

        /// <summary>
        /// Working copy of the rotated InnerCorner plate for the current direction, with UpperEdgeY
        /// as the level.
        /// </summary>
        public static double[] UpperEdgeY;

        public static double[] UpperEdgeX;

        /// <summary>
        /// Rotated bars for the current direction; SampleY is the level that sets each bar's
        /// strain.
        /// </summary>
        public static double[] SampleY;

        public static double[] SampleX;

        /// <summary>
        /// Final neutral-axis depth per direction, scaled down with the moments when the force was
        /// clipped; AllocateArrays starts every entry at −1.
        /// </summary>
        public static double[] NodeWeight;

        /// <summary>
        /// Cosine and sine of each direction's angle; the same pair rotates geometry forward in
        /// AllocateArrays and the moments back in AdvanceStep.
        /// </summary>
        public static double[] DirectionCos;

        public static double[] DirectionSin;

        /// <summary>
        /// Height of polygon and plates in each direction, from their lowest to their highest
        /// rotated level; AdvanceStep turns it into the deepest trial depth.
        /// </summary>
        public static double[] NodeSpan;

        /// <summary>
        /// Tables indexed [point, direction], filled once by AllocateArrays and copied into the
        /// working arrays for each direction by AdvanceStep.
        /// </summary>
        public static double[,] RotatedYs;

        public static double[,] RotatedXs;

        public static double[,] RotatedUpperY;

        public static double[,] RotatedUpperX;

        public static double[,] RotatedLowerY;

        public static double[,] RotatedLowerX;

        public static double[,] RotatedSampleY;

        public static double[,] RotatedSampleX;

        /// <summary>
        /// Highest rotated level of polygon and plates per direction; it starts at zero, so it is
        /// never negative.
        /// </summary>
        public static double[] MaxExtentY;

        /// <summary>
        /// Lowest rotated bar level per direction; it starts at zero, so it is never positive.
        /// </summary>
        public static double[] MinExtentY;

        /// <summary>
        /// Copied from MaxExtentY and MinExtentY for the direction AdvanceStep is working on;
        /// AccumulateForces and ComputeMaxDelta measure depth down from TopLevel.
        /// </summary>
        public static double TopLevel;

        public static double BottomLevel;

        /// <summary>
        /// Search range for the parameter; ComputeLimits may raise MinParameter, and RefineSolution
        /// bisects between the two.
        /// </summary>
        public static double MinParameter;

        public static double MaxParameter;

        /// <summary>
        /// Bar layout: 0 two lines across Width, 1 two lines across Height, 2 all four lines, any
        /// other value a ring; 3 also makes CoreArea circular.
        /// </summary>
        public static short SectionShape;

        /// <summary>
        /// Cover to the bar lines: EdgeOffsetY moves bars inward along X and sets the ring radius,
        /// EdgeOffsetX moves them inward along Y.
        /// </summary>
        public static double EdgeOffsetX;

        public static double EdgeOffsetY;

        /// <summary>
        /// Inset for CoreArea and Perimeter: WebOffsetX is taken twice off Height and WebOffsetY
        /// twice off Width.
        /// </summary>
        public static double WebOffsetY;

        public static double WebOffsetX;

        /// <summary>
        /// MinParameter and MaxParameter times ScaleFactor; ComputeLimits sets both and
        /// RefineSolution tries them before bisecting.
        /// </summary>
        public static double MinCapacity;

        public static double MaxCapacity;

        public static double PartialArea;

        /// <summary>
        /// Width of the orientation ComputeLimits picks for ShearCapacity, paired with the other
        /// full dimension as depth.
        /// </summary>
        public static double SpanWidth;

        /// <summary>
        /// Set by InitializeGeometry from the dimensions and covers per SectionShape; MinimumX and
        /// MinimumY are floored versions of them.
        /// </summary>
        public static double ExtentY;

        public static double ExtentX;

        public static double MinimumY;

        public static double MinimumX;

        public static double ShearCapacity;

        /// <summary>
        /// Bar quantity of the current trial; AdvanceStep, ComputeSensitivities and WeightFactor
        /// read it, so it is set before every SearchCriticalPoint.
        /// </summary>
        public static double CurrentLoad;

        public static double SpareValueA;

        public static double SpareValueB;

        public static double SpareValueC;

        /// <summary>
        /// Set together with CurrentLoad at the range ends and once RefineSolution finishes, but
        /// not during the bisection trials.
        /// </summary>
        public static double CurrentParameter;

        /// <summary>
        /// Combination with the highest ratio from the last search or axial check, with its axial
        /// load in CriticalLoad and its demand pair in BestValueA and BestValueB.
        /// </summary>
        public static short CriticalNode;

        public static double BestValueA;

        public static double BestValueB;

        public static double CriticalLoad;

        public static double SpareValueD;

        public static double SpareValueE;

        /// <summary>
        /// 0 means the last check passed; 3 means a ratio above 1 or an axial requirement beyond
        /// MaxParameter.
        /// </summary>
        public static short Status;

        public static short SpareFlag;

        public static double SlackP;

        public static double SlackQ;

        public static double SlackR;

        public static double SlackS;

        public static double SlackT;

        public static short RowIndex;

        public static short ColumnIndex;

        public static short PassIndex;

        public static short StepIndex;

        /// <summary>
        /// Indexed [combination, component]; column 1 is the axial force used by every check.
        /// </summary>
        public static double[,] NodeLoads;

        /// <summary>
        /// Demand pair per [combination, side]; the six-segment check uses only their absolute
        /// values.
        /// </summary>
        public static double[,] SegmentOffsetsY;

        public static double[,] SegmentOffsetsX;

        /// <summary>
        /// Compared directly with atan results, so each [combination, side] entry is taken as an
        /// angle in radians.
        /// </summary>
        public static double[,] SegmentRatios;

        public static double[,] SegmentAlpha;

        public static double[,] SegmentBeta;

        public static double[,] SegmentGamma;

        public static double[,] SegmentDelta;

        public static double[] SegmentStress;

        /// <summary>
        /// Two plates from index 1: entry 1 builds the InnerCorner plate beyond −Width/2, entry 2
        /// the OuterCorner plate beyond +Width/2.
        /// </summary>
        public static double[] PlateLengths = new double[3];

        public static double[] PlateWidths = new double[3];

        /// <summary>
        /// Four corners per plate from index 1; all are zero unless Variant is 1, so absent plates
        /// add nothing to the edge integrals.
        /// </summary>
        public static double[] InnerCornerX = new double[5];

        public static double[] InnerCornerY = new double[5];

        public static double[] OuterCornerX = new double[5];

        public static double[] OuterCornerY = new double[5];

        /// <summary>
        /// Capacity point per direction from AdvanceStep; SearchCriticalPoint joins points 1 to 7
        /// into segments and uses NodeX[7] and NodeX[8] for the one-axis check.
        /// </summary>
        public static double[] NodeX = new double[9];

        public static double[] NodeY = new double[9];

        /// <summary>
        /// Segment start points (SegmentHeight, SegmentWidth) and end points (EdgeAbsX, EdgeAbsY)
        /// as absolute values, with their angles in AngleA and AngleB; six segments join seven
        /// points.
        /// </summary>
        public static double[] SegmentHeight = new double[7];

        public static double[] SegmentWidth = new double[7];

        public static double[] EdgeAbsX = new double[7];

        public static double[] EdgeAbsY = new double[7];

        public static double[] AngleA = new double[7];

        public static double[] AngleB = new double[7];

        // The stiffener design (DesignRoutines) reads and sets the members above under the names
        // below; each name below is the same variable as the one it returns.
        public static double CompressionYield { get { return CompressiveStrength; } set { CompressiveStrength = value; } }

        public static double ControllingAxial { get { return CriticalLoad; } set { CriticalLoad = value; } }

        public static short ControllingCase { get { return CriticalNode; } set { CriticalNode = value; } }

        public static double ControllingShear;

        public static double ControllingTorsion;

        public static double EffectiveDepth;

        public static double EfficiencyFactor { get { return BlockFactor; } set { BlockFactor = value; } }

        public static double EnclosedArea { get { return CoreArea; } set { CoreArea = value; } }

        public static short ErrorCode { get { return Status; } set { Status = value; } }

        public static short FirstActiveCase;

        public static double FlexureYield { get { return YieldStrength; } set { YieldStrength = value; } }

        public static double[] OpeningWidths { get { return PlateLengths; } set { PlateLengths = value; } }

        public static double OuterPerimeter { get { return GrossPerimeter; } set { GrossPerimeter = value; } }

        public static double ResultArea { get { return CurrentLoad; } set { CurrentLoad = value; } }

        public static double ResultRatio { get { return CurrentParameter; } set { CurrentParameter = value; } }

        public static double ResultReinforcement;

        public static double ResultSpacing;

        public static double ScaledStiffness;

        public static double[,] SegmentAxial { get { return NodeLoads; } set { NodeLoads = value; } }

        public static double TorsionLongitudinal;

        public static double TorsionReinforcement;

        /// <summary>
        /// Runs one trial at the current CurrentLoad: for each active combination it rebuilds the
        /// capacity points with AdvanceStep, keeps the highest demand-to-capacity ratio with its
        /// combination, and sets Status to 3 when that ratio passes 1.
        /// </summary>
        public static void SearchCriticalPoint()
        {
            double slope = default;
            double offset = default;
            // Starting just below zero lets a ratio of 0 still record a critical combination,
            // while the −1 that ComputeRatio returns for a missed segment never does.
            double maxRatio = -0.0001;
            Status = 0;
            short loadCount = SharedState.CombinationCount;
            for (short node = 1; node <= loadCount; node++)
            {
                // Only combinations at level 1 are checked; the others have no effect on Status or
                // on the critical values.
                if (SharedState.CombinationLevels[node] != 1)
                {
                    continue;
                }
                double load = NodeLoads[node, 1];
                // Refills NodeX, NodeY and NodeWeight for this combination's axial load;
                // AdvanceStep may clip the load internally but restores it before returning.
                AdvanceStep(ref load, ref SegmentStress[node]);
                if (Variant == 0)
                {
                    // Points s and s + 1 of directions 1 to 7 form segment s; absolute values fold
                    // every point into the first quadrant.
                    for (short segment = 1; segment <= 6; segment++)
                    {
                        SegmentHeight[segment] = Math.Abs(NodeX[segment]);
                        SegmentWidth[segment] = Math.Abs(NodeY[segment]);
                        // A floor of 0.0001 keeps the division finite; a point on the axis then
                        // gets an angle just under a quarter turn.
                        if (SegmentWidth[segment] < 0.0001)
                        {
                            SegmentWidth[segment] = 0.0001;
                        }
                        // The angle is atan(x / y); for example a point (1, 1) gives π/4, and (2,
                        // 1) gives about 1.107.
                        AngleA[segment] = Math.Atan(SegmentHeight[segment] / SegmentWidth[segment]);
                        EdgeAbsX[segment] = Math.Abs(NodeX[segment + 1]);
                        EdgeAbsY[segment] = Math.Abs(NodeY[segment + 1]);
                        if (EdgeAbsY[segment] < 0.0001)
                        {
                            EdgeAbsY[segment] = 0.0001;
                        }
                        AngleB[segment] = Math.Atan(EdgeAbsX[segment] / EdgeAbsY[segment]);
                    }
                    for (short side = 1; side <= 2; side++)
                    {
                        double angle = SegmentRatios[node, side];
                        double pointY = Math.Abs(SegmentOffsetsY[node, side]);
                        double pointX = Math.Abs(SegmentOffsetsX[node, side]);
                        // A demand angle beyond either end of the curve is checked at that end
                        // angle instead of missing every segment.
                        if (angle > AngleB[6])
                        {
                            angle = AngleB[6];
                        }
                        else if (angle < AngleA[1])
                        {
                            angle = AngleA[1];
                        }
                        for (short segment = 1; segment <= 6; segment++)
                        {
                            double startAngle = AngleA[segment];
                            double endAngle = AngleB[segment];
                            double startX = SegmentHeight[segment];
                            double endX = EdgeAbsX[segment];
                            double startY = SegmentWidth[segment];
                            double endY = EdgeAbsY[segment];
                            // The first segment whose angle range holds the demand angle is used
                            // and the search stops; a ratio of 1 means the demand lies on that
                            // segment.
                            if (angle >= startAngle & angle <= endAngle)
                            {
                                // The demand enters as (|offset Y|, |offset X|), pairing it with
                                // NodeX in the first coordinate and NodeY in the second.
                                double ratio = ComputeRatio(ref pointY, ref pointX, ref startX, ref startY, ref endX, ref endY);
                                if (ratio > maxRatio)
                                {
                                    maxRatio = ratio;
                                    CriticalNode = node;
                                    CriticalLoad = NodeLoads[node, 1];
                                    BestValueA = SegmentOffsetsY[node, side];
                                    BestValueB = SegmentOffsetsX[node, side];
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Other variants use only directions 7 and 8, which face opposite ways: their
                    // NodeX values bound a one-axis capacity, shifted by load × slope for the
                    // plates.
                    ComputeSensitivities(ref load, ref slope, ref offset);
                    double lower = NodeX[7] + load * slope;
                    double upper = NodeX[8] + load * slope;
                    // Sorting makes lower the more negative bound, so a non-positive demand is
                    // divided by lower and a positive one by upper.
                    if (lower > upper)
                    {
                        double swap = lower;
                        lower = upper;
                        upper = swap;
                    }
                    for (short side = 1; side <= 2; side++)
                    {
                        double value = SegmentOffsetsY[node, side] + load * (slope - offset);
                        double ratio;
                        // With bounds −50 and 100, a shifted demand of 30 gives 0.3 and one of −60
                        // gives 1.2, which fails the check.
                        if (!(value > 0.0))
                        {
                            ratio = value / lower;
                        }
                        else
                        {
                            ratio = value / upper;
                        }
                        ratio = Math.Abs(ratio);
                        if (ratio > maxRatio)
                        {
                            maxRatio = ratio;
                            CriticalNode = node;
                            CriticalLoad = NodeLoads[node, 1];
                            BestValueA = SegmentOffsetsY[node, side];
                            BestValueB = 0.0;
                        }
                    }
                }
            }
            // Status changes only here, so a search with no active combinations passes and leaves
            // the critical values as they were.
            if (maxRatio > 1.0)
            {
                Status = 3;
            }
        }

        /// <summary>
        /// Finds the smallest passing parameter: it tries MinParameter, then MaxParameter, then
        /// bisects between a failing lower and a passing upper end.
        /// </summary>
        public static void RefineSolution()
        {
            // If the minimum already passes, it is the answer and no further trial runs.
            CurrentLoad = MinCapacity;
            CurrentParameter = MinParameter;
            WeightFactor = CurrentLoad / BarCount;
            SearchCriticalPoint();
            if (Status != 0)
            {
                double lower = MinParameter;
                CurrentLoad = MaxCapacity;
                CurrentParameter = MaxParameter;
                WeightFactor = CurrentLoad / BarCount;
                SearchCriticalPoint();
                // When even the maximum fails, CurrentLoad and CurrentParameter are zeroed and
                // Status stays above zero to report it.
                if (Status > 0)
                {
                    CurrentLoad = 0.0;
                    CurrentParameter = 0.0;
                    return;
                }
                double upper = MaxParameter;
                // The last passing trial's critical values are kept aside, because every failing
                // trial overwrites the shared ones.
                short node = CriticalNode;
                double valueA = BestValueA;
                double valueB = BestValueB;
                double load = CriticalLoad;
                while (true)
                {
                    SharedState.WaitWhileSuspended();
                    double middle = 0.5 * (lower + upper);
                    // Only CurrentLoad and WeightFactor change per trial; CurrentParameter is
                    // written once the loop ends.
                    CurrentLoad = middle * ScaleFactor;
                    WeightFactor = CurrentLoad / BarCount;
                    SearchCriticalPoint();
                    if (Status != 0)
                    {
                        lower = middle;
                    }
                    else
                    {
                        upper = middle;
                        node = CriticalNode;
                        valueA = BestValueA;
                        valueB = BestValueB;
                        load = CriticalLoad;
                    }
                    // Stops when the bracket is under 5E-05; a range of 0.01 to 0.08 needs 11
                    // halvings, since 0.07 / 2048 ≈ 3.4E-05 while 0.07 / 1024 ≈ 6.8E-05.
                    double gap = upper - lower;
                    if (gap < 5E-05)
                    {
                        break;
                    }
                }
                // Restores the passing trial's results; the answer is the upper, passing end of
                // the bracket, not the last midpoint.
                Status = 0;
                CriticalNode = node;
                BestValueA = valueA;
                BestValueB = valueB;
                CriticalLoad = load;
                CurrentLoad = upper * ScaleFactor;
                CurrentParameter = upper;
            }
        }

        /// <summary>
        /// Raises MinParameter so the pure axial limits cover the largest compression and tension,
        /// then sets ShearCapacity; Status 3 means even MaxParameter is too small for one axial
        /// extreme.
        /// </summary>
        public static void ComputeLimits()
        {
            Status = 0;
            MinCapacity = MinParameter * ScaleFactor;
            MaxCapacity = MaxParameter * ScaleFactor;
            // Both extremes start at zero, so with no tensile load maxLoad and maxNode stay 0, and
            // likewise minLoad and minNode with no compression.
            double maxLoad = 0.0;
            double minLoad = 0.0;
            short maxNode = default;
            short minNode = default;
            short loadCount = SharedState.CombinationCount;
            for (short node = 1; node <= loadCount; node++)
            {
                if (SharedState.CombinationLevels[node] != 1)
                {
                    continue;
                }
                if (maxLoad < NodeLoads[node, 1])
                {
                    maxLoad = NodeLoads[node, 1];
                    maxNode = node;
                }
                if (minLoad > NodeLoads[node, 1])
                {
                    minLoad = NodeLoads[node, 1];
                    minNode = node;
                }
            }
            // Both extremes are enlarged by one part in ten thousand before the limits are solved.
            minLoad *= 1.0001;
            maxLoad *= 1.0001;
            // Solves CompressionPhi × AxialCapacityFactor × (TotalArea × FrictionCoefficient + p ×
            // ScaleFactor × (CompressiveStrength − FrictionCoefficient)) = −minLoad for p. For
            // example a product of 0.5, TotalArea 100, FrictionCoefficient 2, ScaleFactor 100,
            // CompressiveStrength 50 and minLoad −1000 give (2000 − 200) / 4800 = 0.375.
            double parameter = (-minLoad / (SharedState.CompressionPhi * SharedState.AxialCapacityFactor) - TotalArea * FrictionCoefficient) / (ScaleFactor * (CompressiveStrength - FrictionCoefficient));
            if (parameter > MaxParameter)
            {
                Status = 3;
                CriticalNode = minNode;
                BestValueA = 0.0;
                BestValueB = 0.0;
                CriticalLoad = minLoad;
                return;
            }
            double capacity = parameter * ScaleFactor;
            // MinParameter only rises here; a smaller requirement leaves it as it was.
            if (capacity > MinCapacity)
            {
                MinCapacity = capacity;
                MinParameter = parameter;
            }
            // Tension needs p × ScaleFactor × YieldStrength × TensionPhi to reach maxLoad with a
            // further 1% margin.
            parameter = 1.01 * maxLoad / (SharedState.TensionPhi * ScaleFactor * YieldStrength);
            if (parameter > MaxParameter)
            {
                Status = 3;
                CriticalNode = maxNode;
                BestValueA = 0.0;
                BestValueB = 0.0;
                CriticalLoad = maxLoad;
                return;
            }
            capacity = parameter * ScaleFactor;
            if (capacity > MinCapacity)
            {
                MinCapacity = capacity;
                MinParameter = parameter;
            }
            // Keeps the orientation with the larger product: Width 20, Height 30 and both offsets
            // 2.5 give 17.5 × 30 = 525 against 27.5 × 20 = 550, so SpanWidth becomes 27.5 and
            // depth 20; a tie keeps the first.
            SpanWidth = Width - EdgeOffsetX;
            double depth = Height;
            if (SpanWidth * depth < (Height - EdgeOffsetY) * Width)
            {
                SpanWidth = Height - EdgeOffsetY;
                depth = Width;
            }
            // Uses the larger of 3√ConcreteStrength and MinFlexuralStress as the stress, then
            // divides the resulting force by CompressiveStrength / StressScale.
            if (3.0 * Math.Sqrt(SharedState.ConcreteStrength) > SharedState.MinFlexuralStress)
            {
                ShearCapacity = 3.0 * Math.Sqrt(SharedState.ConcreteStrength) * SpanWidth * depth / (CompressiveStrength / SharedState.StressScale);
            }
            else
            {
                ShearCapacity = SharedState.MinFlexuralStress * SpanWidth * depth / (CompressiveStrength / SharedState.StressScale);
            }
        }

        /// <summary>
        /// For the axial force passed in, finds in each direction the neutral-axis depth at which
        /// the factored section force equals it, then stores the matching moments, rotated back to
        /// section axes, in NodeX and NodeY and the depth in NodeWeight.
        /// </summary>
        public static void AdvanceStep(ref double force, ref double stress)
        {
            double reduction = default;
            double savedForce = default;
            double capacity = default;
            double momentX = default;
            double momentY = default;
            double lever = default;
            // The strain bounds are refreshed from the strengths on every call, so
            // AccumulateForces and ComputeMaxDelta clamp with current values.
            UpperBound = YieldStrength / Radius;
            LowerBound = -CompressiveStrength / Radius;
            // These ratios turn the section height into trial depths for three states: a bar at
            // the tensile limit, a bar at the compressive limit, and SharedState.TensionStrainLimit.
            double upperDepthRatio = SharedState.UltimateStrain / (SharedState.UltimateStrain + UpperBound);
            double lowerDepthRatio = SharedState.UltimateStrain / (SharedState.UltimateStrain + LowerBound);
            double balancedDepthRatio = SharedState.UltimateStrain / (SharedState.UltimateStrain + SharedState.TensionStrainLimit);
            double blockInverse = 1.0 / BlockFactor;
            // Pure compression (negative) and pure tension (positive) limits serve as the outer
            // bracket ends of the depth search.
            double compressionLimit = -SharedState.CompressionPhi * (TotalArea * FrictionCoefficient + CurrentLoad * (CompressiveStrength - FrictionCoefficient));
            double tensionLimit = SharedState.TensionPhi * CurrentLoad * YieldStrength;
            bool clipped = false;
            // Above 95% of the tension limit the search uses 95% and scales the result down
            // linearly: the reduction is 1 at 0.95 × tensionLimit and 0 at the limit, so 0.975 ×
            // tensionLimit gives 20 × 0.025 = 0.5. With no tension limit the reduction is 0.
            if (force > 0.95 * tensionLimit)
            {
                reduction = ((!(tensionLimit > 0.0001)) ? 0.0 : (20.0 * (1.0 - force / tensionLimit)));
                savedForce = force;
                force = 0.95 * tensionLimit;
                clipped = true;
            }
            for (short direction = 1; direction <= DirectionCount; direction++)
            {
                SharedState.WaitWhileSuspended();
                // TopLevel is the highest polygon or plate level and BottomLevel the lowest bar
                // level in this direction.
                TopLevel = MaxExtentY[direction];
                BottomLevel = MinExtentY[direction];
                short lastVertex = checked((short)Math.Round(VertexCount));
                for (short index = 1; index <= lastVertex; index++)
                {
                    // Copies this direction's geometry into the working arrays, which are all that
                    // AccumulateForces and ComputeMaxDelta read.
                    ProfileY[index] = RotatedXs[index, direction];
                    ProfileX[index] = RotatedYs[index, direction];
                }
                for (short index = 1; index <= 4; index++)
                {
                    UpperEdgeX[index] = RotatedUpperX[index, direction];
                    UpperEdgeY[index] = RotatedUpperY[index, direction];
                }
                for (short index = 1; index <= 4; index++)
                {
                    LowerEdgeX[index] = RotatedLowerX[index, direction];
                    LowerEdgeY[index] = RotatedLowerY[index, direction];
                }
                double span = NodeSpan[direction];
                short lastBar = checked((short)Math.Round(BarCount));
                for (short index = 1; index <= lastBar; index++)
                {
                    SampleX[index] = RotatedSampleX[index, direction];
                    SampleY[index] = RotatedSampleY[index, direction];
                }
                // First trial: the depth at which the lowest bar reaches UpperBound while the top
                // reaches UltimateStrain, factored with CompressionPhi.
                double depth = (TopLevel - BottomLevel) * upperDepthRatio;
                ComputeMaxDelta(ref capacity, ref depth);
                double factor = SharedState.CompressionPhi;
                capacity = SharedState.CompressionPhi * capacity;
                // A first trial within 0.0001 of the target ends the search with that depth and
                // CompressionPhi.
                if (!(Math.Abs(capacity - force) < 0.0001))
                {
                    double lowValue;
                    double lowDepth;
                    double highValue;
                    double highDepth;
                    // Capacity below force means too much compression, so this trial is the low
                    // end and pure tension at depth 0 the high end; otherwise this trial is the
                    // high end and pure compression the low end.
                    if (capacity < force)
                    {
                        lowValue = capacity;
                        lowDepth = depth;
                        highValue = tensionLimit;
                        highDepth = 0.0;
                    }
                    else
                    {
                        highValue = capacity;
                        highDepth = depth;
                        lowValue = compressionLimit;
                        // The compression end uses the deeper of the LowerBound depth and span /
                        // BlockFactor, the depth at which the block covers the whole span.
                        double minDepth = (TopLevel - BottomLevel) * lowerDepthRatio;
                        if (minDepth < span * blockInverse)
                        {
                            minDepth = span * blockInverse;
                        }
                        lowDepth = minDepth;
                    }
                    // Second trial at the TensionStrainLimit depth, factored with TensionPhi; it
                    // replaces whichever bracket end lies on its side of force.
                    depth = (TopLevel - BottomLevel) * balancedDepthRatio;
                    ComputeMaxDelta(ref capacity, ref depth);
                    factor = SharedState.TensionPhi;
                    capacity = SharedState.TensionPhi * capacity;
                    if (!(Math.Abs(capacity - force) < 0.0001))
                    {
                        if (capacity > force)
                        {
                            highValue = capacity;
                            highDepth = depth;
                        }
                        else
                        {
                            lowValue = capacity;
                            lowDepth = depth;
                        }
                        // Odd passes halve the depth bracket; even passes interpolate by force.
                        // With lowValue −300 at depth 20, highValue 100 at depth 10 and force
                        // −100, (200 × 20 + 200 × 10) / 400 = 15.
                        int iteration = 0;
                        while (true)
                        {
                            iteration = checked(iteration + 1);
                            if (iteration % 2 == 0)
                            {
                                depth = (highValue - force) * lowDepth + (force - lowValue) * highDepth;
                                depth /= highValue - lowValue;
                            }
                            else
                            {
                                depth = 0.5 * (highDepth + lowDepth);
                            }
                            // Each trial's factor comes from
                            // ResistanceHelpers.ComputeTransitionFactor applied to the largest
                            // unclamped bar strain, so the factored capacity follows the depth.
                            double strain = ComputeMaxDelta(ref capacity, ref depth);
                            factor = ResistanceHelpers.ComputeTransitionFactor(ref strain);
                            capacity = factor * capacity;
                            double difference = Math.Abs(force - capacity);
                            // Stops on a match within 0.0001 or when the new depth equals a
                            // bracket end, since the interval can then shrink no further.
                            if (difference < 0.0001 || depth == lowDepth || depth == highDepth)
                            {
                                break;
                            }
                            if (capacity < force)
                            {
                                lowValue = capacity;
                                lowDepth = depth;
                            }
                            else
                            {
                                highValue = capacity;
                                highDepth = depth;
                            }
                        }
                    }
                }
                // Recomputes force, moments and lever unfactored at the final depth; capacity is
                // overwritten with that unfactored force.
                AccumulateForces(ref capacity, ref momentX, ref momentY, ref lever, ref depth);
                if (clipped)
                {
                    momentX *= reduction;
                    momentY *= reduction;
                    depth *= reduction;
                }
                // Rotates the moment pair back by the direction angle and applies the factor of
                // the last trial.
                NodeY[direction] = factor * (momentX * DirectionCos[direction] - momentY * DirectionSin[direction]);
                NodeX[direction] = factor * (momentX * DirectionSin[direction] + momentY * DirectionCos[direction]);
                NodeWeight[direction] = depth;
            }
            // The caller's force is restored, so the clipping stays inside this method.
            if (clipped)
            {
                force = savedForce;
            }
        }

        /// <summary>
        /// Returns the polar angle of (x, y) in [0, 2π), giving 0 within 0.0001 of the origin and
        /// snapping points within 0.0001 of an axis onto that axis.
        /// </summary>
        public static double ComputeAngle(ref double x, ref double y)
        {
            if (Math.Abs(x) < 0.0001 & Math.Abs(y) < 0.0001)
            {
                return 0.0;
            }
            if (Math.Abs(x) < 0.0001)
            {
                double angle = 1.570796327;
                if (y < 0.0)
                {
                    angle += SharedState.Pi;
                }
                return angle;
            }
            if (Math.Abs(y) < 0.0001)
            {
                double angle = 0.0;
                if (x < 0.0)
                {
                    angle += SharedState.Pi;
                }
                return angle;
            }
            // Atan spans only a half turn, so the sign of y (positive result) or of x
            // (non-positive result) picks the quadrant: (−1, 1) gives −π/4, then 2π − π/4 − π =
            // 3π/4.
            double result = Math.Atan(y / x);
            if (result > 0.0)
            {
                if (y < 0.0)
                {
                    result += SharedState.Pi;
                }
                return result;
            }
            result = 6.283185308 + result;
            if (x < 0.0)
            {
                result -= SharedState.Pi;
            }
            return result;
        }

        /// <summary>
        /// Returns true when point 1 coincides with point 2 or point 3, or lies on the segment
        /// between them, each within 0.0001.
        /// </summary>
        public static bool IsDegenerate(ref double x1, ref double y1, ref double x2, ref double y2, ref double x3, ref double y3)
        {
            double x4 = x1 - x2;
            double y4 = y1 - y2;
            double x5 = x3 - x1;
            double y5 = y3 - y1;
            double x6 = x2;
            if (x3 < x6)
            {
                x6 = x3;
            }
            double y6 = y2;
            if (y3 < y6)
            {
                y6 = y3;
            }
            double x7 = x2;
            if (x3 > x7)
            {
                x7 = x3;
            }
            double y7 = y2;
            if (y3 > y7)
            {
                y7 = y3;
            }
            bool result = false;
            // & binds tighter than |, so this tests equality with point 2 or equality with point
            // 3.
            if (!(Math.Abs(x4) < 0.0001 & Math.Abs(y4) < 0.0001 | Math.Abs(x5) < 0.0001 & Math.Abs(y5) < 0.0001))
            {
                // A point inside the box spanned by points 2 and 3 is on the segment when its two
                // distances add up to the box diagonal, the segment length: (1, 1) between (2, 0)
                // and (0, 2) gives 1.414 + 1.414 = 2.828.
                if (x1 >= x6 & x1 <= x7 & y1 >= y6 & y1 <= y7)
                {
                    double spanX = x7 - x6;
                    double spanY = y7 - y6;

                    result = Math.Abs(Math.Pow(spanX * spanX + spanY * spanY, 0.5) - Math.Pow(x4 * x4 + y4 * y4, 0.5) -
                                Math.Pow(x5 * x5 + y5 * y5, 0.5)) < 0.0001;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns |p1| / |c|, where c is the point at which the ray from the origin through p1
        /// meets the line through p2 and p3: 1 on the segment, 0 at the origin, and −1 when the
        /// ray's angle is outside the segment's angle range or no crossing is found.
        /// </summary>
        public static double ComputeRatio(ref double x1, ref double y1, ref double x2, ref double y2, ref double x3, ref double y3)
        {
            double result = -1.0;
            if (IsDegenerate(ref x1, ref y1, ref x2, ref y2, ref x3, ref y3))
            {
                result = 1.0;
            }
            else if (Math.Abs(x1) < 0.0001 & Math.Abs(y1) < 0.0001)
            {
                result = 0.0;
            }
            else
            {
                double angleStart = ComputeAngle(ref x2, ref y2);
                double angleEnd = ComputeAngle(ref x3, ref y3);
                double anglePoint = ComputeAngle(ref x1, ref y1);
                double angleMin = angleStart;
                double angleMax = angleEnd;
                if (angleMin > angleMax)
                {
                    angleMin = angleEnd;
                    angleMax = angleStart;
                }

                if (!(angleMin == angleMax) & anglePoint >= angleMin & anglePoint <= angleMax)
                {
                    double crossX;
                    double crossY;

                    // For p1 (0.5, 0.5), p2 (2, 0) and p3 (0, 2): slope −1, intercept 2, crossing
                    // (1, 1), so the ratio is √(0.5 / 2) = 0.5.
                    if (Math.Abs(x3 - x2) > 0.0001)
                    {
                        double slope = (y3 - y2) / (x3 - x2);
                        double intercept = y2 - slope * x2;

                        crossX = 0.0;
                        if (Math.Abs(x1) > 0.0001)
                        {
                            crossX = intercept / (y1 / x1 - slope);
                        }

                        crossY = slope * crossX + intercept;
                    }
                    else
                    {
                        // A vertical segment fixes crossX at x2 and follows the ray's slope y1 /
                        // x1 to get crossY.
                        crossX = x2;
                        crossY = y1 / x1 * crossX;
                    }

                    double crossDistance = crossX * crossX + crossY * crossY;
                    if (crossDistance > 0.0001)
                    {
                        double crossAngle = ComputeAngle(ref crossX, ref crossY);
                        // Matching angles rejects a crossing on the ray's backward extension,
                        // behind the origin.
                        if (Math.Abs(anglePoint - crossAngle) < 0.0001)
                        {
                            double pointDistance = x1 * x1 + y1 * y1;
                            result = Math.Pow(pointDistance / crossDistance, 0.5);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Integrates the stress block over the polygon and both plates for a neutral-axis depth
        /// below TopLevel, adds the bars, and returns the section force, its moments about level 0
        /// and the tension lever arm.
        /// </summary>
        public static void AccumulateForces(ref double force, ref double momentX, ref double momentY, ref double lever, ref double depth)
        {
            // The block covers levels from lowerLimit up to TopLevel; bar strain is zero at
            // neutralAxis, depth below TopLevel.
            double lowerLimit = TopLevel - depth * BlockFactor;
            double neutralAxis = TopLevel - depth;
            force = 0.0;
            momentX = 0.0;
            momentY = 0.0;
            short lastVertex = checked((short)Math.Round(VertexCount));
            for (short index = 1; index <= lastVertex; index++)
            {
                double startPos = ProfileY[index];
                double startLevel = ProfileX[index];
                double endPos;
                double endLevel;
                if (index < VertexCount)
                {
                    endPos = ProfileY[index + 1];
                    endLevel = ProfileX[index + 1];
                }
                else
                {
                    endPos = ProfileY[1];
                    endLevel = ProfileX[1];
                }
                // | binds tighter than &&, so an edge counts when an end lies above the neutral
                // axis and an end lies above lowerLimit; edges wholly below the block are skipped.
                if (endLevel > neutralAxis | startLevel > neutralAxis && endLevel > lowerLimit | startLevel > lowerLimit)
                {
                    double clippedStart;
                    double startHeight;
                    double clippedEnd;
                    double endHeight;
                    // An end below the block is moved along its edge to lowerLimit by linear
                    // interpolation; heights are measured up from the neutral axis.
                    if (startLevel < lowerLimit)
                    {
                        clippedStart = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        startHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedStart = startPos;
                        startHeight = startLevel - neutralAxis;
                    }
                    if (endLevel < lowerLimit)
                    {
                        clippedEnd = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        endHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedEnd = endPos;
                        endHeight = endLevel - neutralAxis;
                    }
                    // Edge integrals of x dy, x·y dy and x²/2 dy: summed around the clipped
                    // outline they give the block's area and first moments, and the cut along
                    // lowerLimit adds nothing because its height change is zero.
                    double height = endHeight - startHeight;
                    force = force - FrictionCoefficient * height * (clippedStart + clippedEnd) / 2.0;
                    momentX = momentX - FrictionCoefficient * height * (2.0 * clippedStart * startHeight + 2.0 * clippedEnd * endHeight + startHeight * clippedEnd + endHeight * clippedStart) / 6.0;
                    momentY = momentY + FrictionCoefficient * height * (clippedStart * clippedStart + clippedEnd * clippedEnd + clippedStart * clippedEnd) / 6.0;
                }
            }

            // The InnerCorner plate uses the same clipping and integrals; absent plates have zero
            // corners, so each edge has zero height.
            for (short index = 1; index <= 4; index++)
            {
                double startPos = UpperEdgeX[index];
                double startLevel = UpperEdgeY[index];
                double endPos;
                double endLevel;
                if (index < 4)
                {
                    endPos = UpperEdgeX[index + 1];
                    endLevel = UpperEdgeY[index + 1];
                }
                else
                {
                    endPos = UpperEdgeX[1];
                    endLevel = UpperEdgeY[1];
                }
                if (endLevel > neutralAxis | startLevel > neutralAxis && endLevel > lowerLimit | startLevel > lowerLimit)
                {
                    double clippedStart;
                    double startHeight;
                    double clippedEnd;
                    double endHeight;
                    if (startLevel < lowerLimit)
                    {
                        clippedStart = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        startHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedStart = startPos;
                        startHeight = startLevel - neutralAxis;
                    }
                    if (endLevel < lowerLimit)
                    {
                        clippedEnd = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        endHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedEnd = endPos;
                        endHeight = endLevel - neutralAxis;
                    }
                    double height = endHeight - startHeight;
                    force = force - FrictionCoefficient * height * (clippedStart + clippedEnd) / 2.0;
                    momentX = momentX - FrictionCoefficient * height * (2.0 * clippedStart * startHeight + 2.0 * clippedEnd * endHeight + startHeight * clippedEnd + endHeight * clippedStart) / 6.0;
                    momentY = momentY + FrictionCoefficient * height * (clippedStart * clippedStart + clippedEnd * clippedEnd + clippedStart * clippedEnd) / 6.0;
                }
            }

            // The OuterCorner plate, handled the same way as the InnerCorner plate.
            for (short index = 1; index <= 4; index++)
            {
                double startPos = LowerEdgeX[index];
                double startLevel = LowerEdgeY[index];
                double endPos;
                double endLevel;
                if (index < 4)
                {
                    endPos = LowerEdgeX[index + 1];
                    endLevel = LowerEdgeY[index + 1];
                }
                else
                {
                    endPos = LowerEdgeX[1];
                    endLevel = LowerEdgeY[1];
                }
                if (endLevel > neutralAxis | startLevel > neutralAxis && endLevel > lowerLimit | startLevel > lowerLimit)
                {
                    double clippedStart;
                    double startHeight;
                    double clippedEnd;
                    double endHeight;
                    if (startLevel < lowerLimit)
                    {
                        clippedStart = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        startHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedStart = startPos;
                        startHeight = startLevel - neutralAxis;
                    }
                    if (endLevel < lowerLimit)
                    {
                        clippedEnd = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        endHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedEnd = endPos;
                        endHeight = endLevel - neutralAxis;
                    }
                    double height = endHeight - startHeight;
                    force = force - FrictionCoefficient * height * (clippedStart + clippedEnd) / 2.0;
                    momentX = momentX - FrictionCoefficient * height * (2.0 * clippedStart * startHeight + 2.0 * clippedEnd * endHeight + startHeight * clippedEnd + endHeight * clippedStart) / 6.0;
                    momentY = momentY + FrictionCoefficient * height * (clippedStart * clippedStart + clippedEnd * clippedEnd + clippedStart * clippedEnd) / 6.0;
                }
            }

            // Shifts the block moment from the neutral axis to level 0 of the rotated axes, where
            // the bar moments are taken.
            momentX = momentX + force * neutralAxis;
            double tensionForce = 0.0;
            double tensionMoment = 0.0;
            double barForce = 0.0;
            double barMomentX = 0.0;
            double barMomentY = 0.0;
            short lastBar = checked((short)Math.Round(BarCount));
            for (short index = 1; index <= lastBar; index++)
            {
                // Strain varies linearly with distance from the neutral axis. For example, a bar
                // 50 below the axis at a depth of 200 gets 0.25 × SharedState.UltimateStrain. Positive
                // values are tension.
                double strain = -(SampleY[index] - neutralAxis) * SharedState.UltimateStrain / depth;
                // With Radius positive, capped strains keep a bar's stress within YieldStrength in
                // tension and CompressiveStrength in compression.
                if (strain > UpperBound)
                {
                    strain = UpperBound;
                }
                else if (strain < LowerBound)
                {
                    strain = LowerBound;
                }
                double barStress = strain * Radius;
                // Only tensile bars feed the lever, measured down from TopLevel.
                if (strain > 0.0)
                {
                    tensionForce += barStress;
                    tensionMoment += barStress * (TopLevel - SampleY[index]);
                }
                // A bar above lowerLimit lies inside the block, whose integral already charged
                // FrictionCoefficient over the bar's place, so that stress is added back.
                if (SampleY[index] - neutralAxis > (1.0 - BlockFactor) * depth)
                {
                    barStress += FrictionCoefficient;
                }
                barForce += barStress;
                barMomentX += barStress * SampleY[index];
                barMomentY -= barStress * SampleX[index];
            }
            // Bar sums so far are stresses; WeightFactor turns them into forces before they join
            // the block terms.
            force = force + barForce * WeightFactor;
            momentX = momentX + barMomentX * WeightFactor;
            momentY = momentY + barMomentY * WeightFactor;
            tensionForce *= WeightFactor;
            tensionMoment *= WeightFactor;
            // The lever is the tension resultant's distance below TopLevel; with almost no tension
            // the full height TopLevel − BottomLevel is used.
            if (tensionForce > 0.001)
            {
                lever = tensionMoment / tensionForce;
            }
            else
            {
                lever = TopLevel - BottomLevel;
            }
        }

        /// <summary>
        /// Same force sum as AccumulateForces, without moments. It returns the largest bar strain
        /// before clipping. That return value is at least −SharedState.UltimateStrain, even when there are no
        /// bars.
        /// </summary>
        public static double ComputeMaxDelta(ref double force, ref double depth)
        {
            double maxStrain = -SharedState.UltimateStrain;
            double lowerLimit = TopLevel - depth * BlockFactor;
            double neutralAxis = TopLevel - depth;
            force = 0.0;
            short lastVertex = checked((short)Math.Round(VertexCount));
            for (short index = 1; index <= lastVertex; index++)
            {
                double startPos = ProfileY[index];
                double startLevel = ProfileX[index];
                double endPos;
                double endLevel;
                if (index < VertexCount)
                {
                    endPos = ProfileY[index + 1];
                    endLevel = ProfileX[index + 1];
                }
                else
                {
                    endPos = ProfileY[1];
                    endLevel = ProfileX[1];
                }
                // Edges are clipped exactly as in AccumulateForces, but only the force integral is
                // kept.
                if (endLevel > neutralAxis | startLevel > neutralAxis && endLevel > lowerLimit | startLevel > lowerLimit)
                {
                    double clippedStart;
                    double startHeight;
                    double clippedEnd;
                    double endHeight;
                    if (startLevel < lowerLimit)
                    {
                        clippedStart = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        startHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedStart = startPos;
                        startHeight = startLevel - neutralAxis;
                    }
                    if (endLevel < lowerLimit)
                    {
                        clippedEnd = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        endHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedEnd = endPos;
                        endHeight = endLevel - neutralAxis;
                    }
                    double height = endHeight - startHeight;
                    force = force - FrictionCoefficient * height * (clippedStart + clippedEnd) / 2.0;
                }
            }

            for (short index = 1; index <= 4; index++)
            {
                double startPos = UpperEdgeX[index];
                double startLevel = UpperEdgeY[index];
                double endPos;
                double endLevel;
                if (index < 4)
                {
                    endPos = UpperEdgeX[index + 1];
                    endLevel = UpperEdgeY[index + 1];
                }
                else
                {
                    endPos = UpperEdgeX[1];
                    endLevel = UpperEdgeY[1];
                }
                if (endLevel > neutralAxis | startLevel > neutralAxis && endLevel > lowerLimit | startLevel > lowerLimit)
                {
                    double clippedStart;
                    double startHeight;
                    double clippedEnd;
                    double endHeight;
                    if (startLevel < lowerLimit)
                    {
                        clippedStart = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        startHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedStart = startPos;
                        startHeight = startLevel - neutralAxis;
                    }
                    if (endLevel < lowerLimit)
                    {
                        clippedEnd = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        endHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedEnd = endPos;
                        endHeight = endLevel - neutralAxis;
                    }
                    double height = endHeight - startHeight;
                    force = force - FrictionCoefficient * height * (clippedStart + clippedEnd) / 2.0;
                }
            }

            for (short index = 1; index <= 4; index++)
            {
                double startPos = LowerEdgeX[index];
                double startLevel = LowerEdgeY[index];
                double endPos;
                double endLevel;
                if (index < 4)
                {
                    endPos = LowerEdgeX[index + 1];
                    endLevel = LowerEdgeY[index + 1];
                }
                else
                {
                    endPos = LowerEdgeX[1];
                    endLevel = LowerEdgeY[1];
                }
                if (endLevel > neutralAxis | startLevel > neutralAxis && endLevel > lowerLimit | startLevel > lowerLimit)
                {
                    double clippedStart;
                    double startHeight;
                    double clippedEnd;
                    double endHeight;
                    if (startLevel < lowerLimit)
                    {
                        clippedStart = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        startHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedStart = startPos;
                        startHeight = startLevel - neutralAxis;
                    }
                    if (endLevel < lowerLimit)
                    {
                        clippedEnd = ((lowerLimit - startLevel) * endPos + (endLevel - lowerLimit) * startPos) / (endLevel - startLevel);
                        endHeight = lowerLimit - neutralAxis;
                    }
                    else
                    {
                        clippedEnd = endPos;
                        endHeight = endLevel - neutralAxis;
                    }
                    double height = endHeight - startHeight;
                    force = force - FrictionCoefficient * height * (clippedStart + clippedEnd) / 2.0;
                }
            }

            double barForce = 0.0;
            // The strain per unit distance and the block boundary are computed once for all bars;
            // the strain rule matches AccumulateForces.
            double strainPerUnit = SharedState.UltimateStrain / depth;
            double blockDepth = (1.0 - BlockFactor) * depth;
            short lastBar = checked((short)Math.Round(BarCount));
            for (short index = 1; index <= lastBar; index++)
            {
                double strain = -(SampleY[index] - neutralAxis) * strainPerUnit;
                // Recorded before clamping, so the result can exceed UpperBound and shows how far
                // the most stretched bar goes.
                if (maxStrain < strain)
                {
                    maxStrain = strain;
                }
                if (strain > UpperBound)
                {
                    strain = UpperBound;
                }
                else if (strain < LowerBound)
                {
                    strain = LowerBound;
                }
                double barStress = strain * Radius;
                if (SampleY[index] - neutralAxis > blockDepth)
                {
                    barStress += FrictionCoefficient;
                }
                barForce += barStress;
            }
            force = force + barForce * WeightFactor;
            return maxStrain;
        }

        /// <summary>
        /// Derives Volume, GrossPerimeter, CoreArea, Perimeter and the extents from the dimensions
        /// and plate sizes; of the arrays only PlateLengths and PlateWidths are read.
        /// </summary>
        public static void InitializeGeometry()
        {
            double pi = 4.0 * Math.Atan(1.0);
            double thickness = PlateWidths[1];
            double limit = Height - thickness;
            if (Mode == 1)
            {
                limit = 0.5 * limit;
            }
            double plateA = PlateLengths[1];
            // Each plate length is capped at four thicknesses and at Height minus the thickness,
            // halved in Mode 1: thickness 2, length 10 and Height 30 give min(10, 8, 28) = 8. The
            // capped lengths only enter Volume and GrossPerimeter.
            if (plateA > 4.0 * thickness)
            {
                plateA = 4.0 * thickness;
            }
            if (plateA > limit)
            {
                plateA = limit;
            }
            thickness = PlateWidths[2];
            limit = Height - thickness;
            if (Mode == 1)
            {
                limit = 0.5 * limit;
            }
            double plateB = PlateLengths[2];
            if (plateB > 4.0 * thickness)
            {
                plateB = 4.0 * thickness;
            }
            if (plateB > limit)
            {
                plateB = limit;
            }
            // Each plate adds its capped length times thickness to Volume and two capped lengths
            // to GrossPerimeter.
            if (ShapeType == 0)
            {
                Volume = Height * Width + plateB * PlateWidths[2] + plateA * PlateWidths[1];
                GrossPerimeter = 2.0 * (Height + Width) + 2.0 * plateB + 2.0 * plateA;
            }
            else
            {
                Volume = Height * Height * pi * 0.25 + plateB * PlateWidths[2] + plateA * PlateWidths[1];
                GrossPerimeter = Height * pi + 2.0 * plateB + 2.0 * plateA;
            }
            // Any SectionShape other than 3 gets a rectangular core; 3 gets a circle whose
            // diameter is Height − 2 × WebOffsetX.
            if (!(SectionShape == 3))
            {
                CoreArea = (Height - 2.0 * WebOffsetX) * (Width - 2.0 * WebOffsetY);
                Perimeter = 2.0 * (Height - 2.0 * WebOffsetX + (Width - 2.0 * WebOffsetY));
            }
            else
            {
                CoreArea = (Height - 2.0 * WebOffsetX) * (Height - 2.0 * WebOffsetX) * pi * 0.25;
                Perimeter = (Height - 2.0 * WebOffsetX) * pi;
            }
            // Width 20 and EdgeOffsetX 2 give ExtentX = 0.25 × 16 + 10 = 14, and MinimumX =
            // max(12.6, 14.4) = 14.4.
            if (SectionShape == 0)
            {
                ExtentX = 0.25 * (Width - 2.0 * EdgeOffsetX) + 0.5 * Width;
                ExtentY = Height - EdgeOffsetY;
                MinimumX = 0.9 * ExtentX > 0.72 * Width ? 0.9 * ExtentX : 0.72 * Width;
                MinimumY = 0.9 * ExtentY > 0.72 * Height ? 0.9 * ExtentY : 0.72 * Height;
            }
            else if (SectionShape == 1)
            {
                ExtentX = Width - EdgeOffsetX;
                ExtentY = 0.25 * (Height - 2.0 * EdgeOffsetY) + 0.5 * Height;
                MinimumX = 0.9 * ExtentX > 0.72 * Width ? 0.9 * ExtentX : 0.72 * Width;
                MinimumY = 0.9 * ExtentY > 0.72 * Height ? 0.9 * ExtentY : 0.72 * Height;
            }
            else if (SectionShape == 2)
            {
                // Weights the two bar-line lengths a = Width − 2 × EdgeOffsetX and b = Height − 2
                // × EdgeOffsetY: a = 16, b = 26 give ExtentX = 10 + 8 × 34 / 42 ≈ 16.48.
                double total = Width - 2.0 * EdgeOffsetX + (Height - 2.0 * EdgeOffsetY);
                double weighted = 0.5 * (Width - 2.0 * EdgeOffsetX) * (0.5 * (Width - 2.0 * EdgeOffsetX) + (Height - 2.0 * EdgeOffsetY));
                ExtentX = 0.5 * Width + weighted / total;
                weighted = 0.5 * (Height - 2.0 * EdgeOffsetY) * (0.5 * (Height - 2.0 * EdgeOffsetY) + (Width - 2.0 * EdgeOffsetX));
                ExtentY = 0.5 * Height + weighted / total;
                MinimumX = 0.9 * ExtentX > 0.72 * Width ? 0.9 * ExtentX : 0.72 * Width;
                MinimumY = 0.9 * ExtentY > 0.72 * Height ? 0.9 * ExtentY : 0.72 * Height;
            }
            else
            {
                // Other shapes add (dimension − 2 × cover) / π to the half dimension, floored at
                // 0.8 of the dimension when ShapeType is 1; MinimumX and MinimumY are not set
                // here.
                ExtentX = 0.5 * Width + (Width - 2.0 * EdgeOffsetX) / pi;
                if (ShapeType == 1 && ExtentX < 0.8 * Width)
                {
                    ExtentX = 0.8 * Width;
                }
                ExtentY = 0.5 * Height + (Height - 2.0 * EdgeOffsetY) / pi;
                if (ShapeType == 1 && ExtentY < 0.8 * Height)
                {
                    ExtentY = 0.8 * Height;
                }
            }
        }

        /// <summary>
        /// Builds the section geometry, TotalArea and ScaleFactor, then rotates polygon, plates and
        /// bars into eight directions and records each direction's extents; AdvanceStep reads every
        /// array created here.
        /// </summary>
        public static void AllocateArrays()
        {
            if (ShapeType == 0)
            {
                VertexCount = 4.0;
            }
            else
            {
                VertexCount = 24.0;
            }
            if (SectionShape == 0)
            {
                BarCount = 10.0;
            }
            else if (SectionShape == 1)
            {
                BarCount = 10.0;
            }
            else
            {
                BarCount = 20.0;
            }
            // Each array gets one extra slot so indices 1 to the count can be used.
            VertexX = new double[checked((int)Math.Round(VertexCount) + 1)];
            VertexY = new double[checked((int)Math.Round(VertexCount) + 1)];
            BarX = new double[checked((int)Math.Round(BarCount) + 1)];
            BarY = new double[checked((int)Math.Round(BarCount) + 1)];
            double angleStep;
            double angle;
            if (ShapeType == 0)
            {
                VertexX[1] = -0.5 * Height;
                VertexY[1] = -0.5 * Width;
                VertexX[2] = 0.5 * Height;
                VertexY[2] = -0.5 * Width;
                VertexX[3] = 0.5 * Height;
                VertexY[3] = 0.5 * Width;
                VertexX[4] = -0.5 * Height;
                VertexY[4] = 0.5 * Width;
            }
            else
            {
                // 24 vertices at steps of π/12 go once around a circle of diameter Height.
                angleStep = 0.26179938783333334;
                short lastVertex = checked((short)Math.Round(VertexCount));
                for (short index = 1; index <= lastVertex; index++)
                {
                    angle = (index - 1) * angleStep;
                    VertexX[index] = 0.5 * Height * Math.Cos(angle);
                    VertexY[index] = 0.5 * Height * Math.Sin(angle);
                }
            }
            double plateLengthA;
            double plateLengthB;
            double plateWidthA;
            double plateWidthB;
            // Plate 1 reaches plateLengthA beyond −Width/2 and plate 2 plateLengthB beyond
            // +Width/2; their X extent follows Mode.
            if (Variant == 1)
            {
                plateLengthA = PlateLengths[1];
                plateLengthB = PlateLengths[2];
                plateWidthA = PlateWidths[1];
                plateWidthB = PlateWidths[2];
                InnerCornerY[1] = -0.5 * Width;
                InnerCornerY[2] = -0.5 * Width;
                InnerCornerY[3] = -0.5 * Width - plateLengthA;
                InnerCornerY[4] = -0.5 * Width - plateLengthA;
                OuterCornerY[3] = 0.5 * Width;
                OuterCornerY[4] = 0.5 * Width;
                OuterCornerY[1] = 0.5 * Width + plateLengthB;
                OuterCornerY[2] = 0.5 * Width + plateLengthB;
                if (Mode == 2)
                {
                    InnerCornerX[1] = -0.5 * Height + plateWidthA;
                    InnerCornerX[2] = -0.5 * Height;
                    InnerCornerX[3] = -0.5 * Height;
                    InnerCornerX[4] = -0.5 * Height + plateWidthA;
                    OuterCornerX[1] = -0.5 * Height + plateWidthB;
                    OuterCornerX[2] = -0.5 * Height;
                    OuterCornerX[3] = -0.5 * Height;
                    OuterCornerX[4] = -0.5 * Height + plateWidthB;
                }
                else if (Mode == 0)
                {
                    InnerCornerX[1] = 0.5 * Height;
                    InnerCornerX[2] = 0.5 * Height - plateWidthA;
                    InnerCornerX[3] = 0.5 * Height - plateWidthA;
                    InnerCornerX[4] = 0.5 * Height;
                    OuterCornerX[1] = 0.5 * Height;
                    OuterCornerX[2] = 0.5 * Height - plateWidthB;
                    OuterCornerX[3] = 0.5 * Height - plateWidthB;
                    OuterCornerX[4] = 0.5 * Height;
                }
                else
                {
                    InnerCornerX[1] = 0.5 * plateWidthA;
                    InnerCornerX[2] = -0.5 * plateWidthA;
                    InnerCornerX[3] = -0.5 * plateWidthA;
                    InnerCornerX[4] = 0.5 * plateWidthA;
                    OuterCornerX[1] = 0.5 * plateWidthB;
                    OuterCornerX[2] = -0.5 * plateWidthB;
                    OuterCornerX[3] = -0.5 * plateWidthB;
                    OuterCornerX[4] = 0.5 * plateWidthB;
                }
            }
            else
            {
                plateLengthA = 0.0;
                plateLengthB = 0.0;
                plateWidthA = 0.0;
                plateWidthB = 0.0;
                InnerCornerY[1] = 0.0;
                InnerCornerY[2] = 0.0;
                InnerCornerY[3] = 0.0;
                InnerCornerY[4] = 0.0;
                InnerCornerX[2] = 0.0;
                InnerCornerX[3] = 0.0;
                InnerCornerX[1] = 0.0;
                InnerCornerX[4] = 0.0;
                OuterCornerY[3] = 0.0;
                OuterCornerY[4] = 0.0;
                OuterCornerY[1] = 0.0;
                OuterCornerY[2] = 0.0;
                OuterCornerX[2] = 0.0;
                OuterCornerX[3] = 0.0;
                OuterCornerX[1] = 0.0;
                OuterCornerX[4] = 0.0;
            }
            // Trapezoid sum of ½(x_i + x_{i+1})(y_{i+1} − y_i), closing back to vertex 1: Height
            // 30 and Width 20 give 0 + 300 + 0 + 300 = 600.
            TotalArea = 0.0;
            short vertexTotal = checked((short)Math.Round(VertexCount));
            for (short index = 1; index <= vertexTotal; index++)
            {
                if (index < VertexCount)
                {
                    TotalArea += 0.5 * (VertexX[index] + VertexX[index + 1]) * (VertexY[index + 1] - VertexY[index]);
                }
                else
                {
                    TotalArea += 0.5 * (VertexX[index] + VertexX[1]) * (VertexY[1] - VertexY[index]);
                }
            }
            // ScaleFactor takes the polygon-only area before the plates are added.
            ScaleFactor = TotalArea;
            TotalArea = TotalArea + plateLengthA * plateWidthA + plateLengthB * plateWidthB;
            double barSpacing;
            double barStart;
            if (SectionShape == 0)
            {
                // Five bars sit at the centres of five equal cells along each line: Width 20 and
                // EdgeOffsetX 2.5 give spacing 3 and positions −6, −3, 0, 3, 6.
                barSpacing = (Width - 2.0 * EdgeOffsetX) / 5.0;
                barStart = -(0.5 * Width - EdgeOffsetX) - 0.5 * barSpacing;
                for (short index = 1; index <= 5; index++)
                {
                    BarX[index] = -(0.5 * Height - EdgeOffsetY);
                    BarX[index + 5] = -BarX[index];
                    BarY[index] = barStart + barSpacing * index;
                    BarY[index + 5] = BarY[index];
                }
            }
            else if (SectionShape == 1)
            {
                barSpacing = (Height - 2.0 * EdgeOffsetY) / 5.0;
                barStart = -(0.5 * Height - EdgeOffsetY) - 0.5 * barSpacing;
                for (short index = 1; index <= 5; index++)
                {
                    BarY[index] = -(0.5 * Width - EdgeOffsetX);
                    BarY[index + 5] = -BarY[index];
                    BarX[index] = barStart + barSpacing * index;
                    BarX[index + 5] = BarX[index];
                }
            }
            else if (SectionShape == 2)
            {
                barSpacing = (Height - 2.0 * EdgeOffsetY) / 5.0;
                barStart = -(0.5 * Height - EdgeOffsetY) - 0.5 * barSpacing;
                for (short index = 1; index <= 5; index++)
                {
                    BarY[index] = -(0.5 * Width - EdgeOffsetX);
                    BarY[index + 5] = -BarY[index];
                    BarX[index] = barStart + barSpacing * index;
                    BarX[index + 5] = BarX[index];
                }
                barSpacing = (Width - 2.0 * EdgeOffsetX) / 5.0;
                barStart = -(0.5 * Width - EdgeOffsetX) - 0.5 * barSpacing;
                for (short index = 1; index <= 5; index++)
                {
                    BarY[index + 10] = barStart + barSpacing * index;
                    BarY[index + 15] = BarY[index + 10];
                    BarX[index + 10] = -(0.5 * Height - EdgeOffsetY);
                    BarX[index + 15] = -BarX[index + 10];
                }
            }
            else
            {
                // Ring bars sit at equal angles of 2π / BarCount on a circle of diameter Height −
                // 2 × EdgeOffsetY.
                angleStep = 6.283185308 / BarCount;
                double barRadius = 0.5 * (Height - 2.0 * EdgeOffsetY);
                short lastBar = checked((short)Math.Round(BarCount));
                for (short index = 1; index <= lastBar; index++)
                {
                    angle = (index - 1) * angleStep;
                    BarX[index] = barRadius * Math.Cos(angle);
                    BarY[index] = barRadius * Math.Sin(angle);
                }
            }
            MaxExtentY = new double[9];
            NodeWeight = new double[9];
            MinExtentY = new double[9];
            DirectionCos = new double[9];
            DirectionSin = new double[9];
            RotatedUpperX = new double[5, 9];
            RotatedUpperY = new double[5, 9];
            RotatedLowerX = new double[5, 9];
            RotatedLowerY = new double[5, 9];
            RotatedXs = new double[checked((int)Math.Round(VertexCount) + 1), 9];
            RotatedYs = new double[checked((int)Math.Round(VertexCount) + 1), 9];
            RotatedSampleX = new double[checked((int)Math.Round(BarCount) + 1), 9];
            RotatedSampleY = new double[checked((int)Math.Round(BarCount) + 1), 9];
            NodeSpan = new double[9];
            ProfileY = new double[checked((int)Math.Round(VertexCount) + 1)];
            ProfileX = new double[checked((int)Math.Round(VertexCount) + 1)];
            SampleX = new double[checked((int)Math.Round(BarCount) + 1)];
            SampleY = new double[checked((int)Math.Round(BarCount) + 1)];
            LowerEdgeY = new double[5];
            LowerEdgeX = new double[5];
            UpperEdgeY = new double[5];
            UpperEdgeX = new double[5];
            // Directions 1 to 7 step by π/12 from 0 to π/2; direction 8 is 3π/2, facing opposite
            // direction 7.
            angleStep = 0.26179938783333334;
            for (short direction = 1; direction <= DirectionCount; direction++)
            {
                NodeWeight[direction] = -1.0;
                MaxExtentY[direction] = 0.0;
                // Extents start at 0, so the top is never below level 0 and the lowest bar never
                // above it.
                double minLevel = 0.0;
                MinExtentY[direction] = 0.0;
                if (direction < DirectionCount)
                {
                    angle = (direction - 1) * angleStep;
                }
                else
                {
                    angle = 4.712388981;
                }
                DirectionCos[direction] = Math.Cos(angle);
                DirectionSin[direction] = Math.Sin(angle);
                short lastVertex = checked((short)Math.Round(VertexCount));
                for (short index = 1; index <= lastVertex; index++)
                {
                    // The rotated X lies along the direction and the rotated Y, used as the level,
                    // across it.
                    RotatedXs[index, direction] = VertexX[index] * DirectionCos[direction] + VertexY[index] * DirectionSin[direction];
                    RotatedYs[index, direction] = -VertexX[index] * DirectionSin[direction] + VertexY[index] * DirectionCos[direction];
                    if (RotatedYs[index, direction] > MaxExtentY[direction])
                    {
                        MaxExtentY[direction] = RotatedYs[index, direction];
                    }
                    if (RotatedYs[index, direction] < minLevel)
                    {
                        minLevel = RotatedYs[index, direction];
                    }
                }
                for (short index = 1; index <= 4; index++)
                {
                    RotatedUpperX[index, direction] = InnerCornerX[index] * DirectionCos[direction] + InnerCornerY[index] * DirectionSin[direction];
                    RotatedUpperY[index, direction] = -InnerCornerX[index] * DirectionSin[direction] + InnerCornerY[index] * DirectionCos[direction];
                    if (RotatedUpperY[index, direction] > MaxExtentY[direction])
                    {
                        MaxExtentY[direction] = RotatedUpperY[index, direction];
                    }
                    if (RotatedUpperY[index, direction] < minLevel)
                    {
                        minLevel = RotatedUpperY[index, direction];
                    }
                }
                for (short index = 1; index <= 4; index++)
                {
                    RotatedLowerX[index, direction] = OuterCornerX[index] * DirectionCos[direction] + OuterCornerY[index] * DirectionSin[direction];
                    RotatedLowerY[index, direction] = -OuterCornerX[index] * DirectionSin[direction] + OuterCornerY[index] * DirectionCos[direction];
                    if (RotatedLowerY[index, direction] > MaxExtentY[direction])
                    {
                        MaxExtentY[direction] = RotatedLowerY[index, direction];
                    }
                    if (RotatedLowerY[index, direction] < minLevel)
                    {
                        minLevel = RotatedLowerY[index, direction];
                    }
                }
                NodeSpan[direction] = MaxExtentY[direction] - minLevel;
                short lastBar = checked((short)Math.Round(BarCount));
                for (short index = 1; index <= lastBar; index++)
                {
                    RotatedSampleX[index, direction] = BarX[index] * DirectionCos[direction] + BarY[index] * DirectionSin[direction];
                    RotatedSampleY[index, direction] = -BarX[index] * DirectionSin[direction] + BarY[index] * DirectionCos[direction];
                    if (RotatedSampleY[index, direction] < MinExtentY[direction])
                    {
                        MinExtentY[direction] = RotatedSampleY[index, direction];
                    }
                }
            }
        }

        /// <summary>
        /// Gives through slope and offset the shift that the plates' first moment adds to the
        /// one-axis check: slope only for compressive load (below 0), offset always.
        /// </summary>
        public static void ComputeSensitivities(ref double load, ref double slope, ref double offset)
        {
            double plateMoment;
            if (Mode == 1)
            {
                plateMoment = 0.0;
            }
            else
            {
                // Each plate adds its area times half of Height minus its thickness; Mode 1 adds
                // none.
                plateMoment = PlateLengths[1] * PlateWidths[1] * 0.5 * (Height - PlateWidths[1]);
                plateMoment += PlateLengths[2] * PlateWidths[2] * 0.5 * (Height - PlateWidths[2]);
            }
            if (load >= 0.0)
            {
                slope = 0.0;
            }
            else
            {
                // This divisor is the same bracket that appears in the pure-compression limit.
                double effectiveArea = TotalArea * FrictionCoefficient + CurrentLoad * (CompressiveStrength - FrictionCoefficient);
                slope = plateMoment * FrictionCoefficient / effectiveArea;
            }
            offset = plateMoment / TotalArea;
            // Mode 2 puts the plates at the −Height/2 face, so both shifts change sign.
            if (Mode == 2)
            {
                slope = -slope;
                offset = -offset;
            }
        }

        /// <summary>
        /// Step lookup in SharedState's three-entry tables; the middle band exists only when
        /// PointValues[1] exceeds PointValues[2], and a value exactly at PointValues[2] falls to
        /// the last band.
        /// </summary>
        public static double LookupCoefficient(ref double value)
        {
            if (value >= SharedState.PointValues[1])
            {
                return SharedState.Coefficients[1];
            }
            if (value > SharedState.PointValues[2])
            {
                return SharedState.Coefficients[2];
            }
            return SharedState.Coefficients[3];
        }
    }
}
