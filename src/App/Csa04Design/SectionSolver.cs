/*
 * Searches for the smallest ratio at which a section can carry every load combination whose level
 * is 1. The section is a polygon, up to two flange rectangles and a set of bars. All state is held
 * in static fields. InitializeTables builds the section and eight copies of it, one turned to each
 * direction. EstimateBounds turns the extreme combination strains into a starting ratio range, and
 * RefineLimit bisects that range through repeated calls to ScanCandidates. Each scan calls
 * UpdateSection per combination, which for every direction solves for the depth whose integrated
 * force matches the load, using ComputeLoadSum and then AccumulateForces, and stores the resulting
 * moments in StressX and StressY. ScanCandidates checks each demand against those moments, or
 * against ComputeSensitivity-shifted values when Variant is not 0, and sets Status to 3 when any
 * ratio exceeds 1.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Csa04Design
{
	/// <summary>
	/// Every member is static, so all methods share one set of fields: the tables InitializeTables
	/// builds, the scratch arrays UpdateSection rewrites for each direction, and the Status and
	/// Critical* results that ScanCandidates and EstimateBounds leave behind.
	/// </summary>
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule]
	internal sealed class SectionSolver
	{
	/// <summary>
	/// Number of directions the section is turned through. Arrays indexed by direction are sized 9,
	/// so indices 1 to 8 are used and index 0 is left alone.
	/// </summary>
	private const short DirectionCount = 8;
	/// <summary>
	/// UpdateSection divides this by Stiffness to get UpperLimit, the cap on bar strain. It is also
	/// a factor of the tensile load limit both there and in EstimateBounds.
	/// </summary>
	public static double Thickness;
	/// <summary>
	/// UpdateSection uses its negative over Stiffness as LowerLimit. YieldStress minus Hardening
	/// multiplies CurrentLimit in the compressive load limit and in ComputeSensitivity.
	/// </summary>
	public static double YieldStress;
	public static double Ratio;
	public static double Spacing;
	public static double Cover;
	public static double Clearance;
	public static double Span;
	/// <summary>
	/// Applied per unit area over every polygon part above the block edge, and added to the stress
	/// of each bar above that edge. Area times Hardening is also the fixed part of the compressive
	/// load limit.
	/// </summary>
	public static double Hardening;
	public static double Stiffness;
	/// <summary>
	/// Sets where the block edge sits: Damping times the trial depth below Level. UpdateSection
	/// also uses its inverse to turn Extent into the deepest allowed depth.
	/// </summary>
	public static double Damping;
	/// <summary>
	/// LowerLimit and UpperLimit bound bar strain in ComputeLoadSum and AccumulateForces.
	/// UpdateSection recomputes both on entry, before either sum runs.
	/// </summary>
	public static double LowerLimit;
	public static double UpperLimit;
	public static double Load;
	public static double Pressure;
	public static double Mass;
	public static double Moment;
	public static double Depth;
	public static double Width;
	/// <summary>
	/// Flange data is 1-based: index 1 is the flange placed below the section and index 2 the one
	/// above it. Index 0 is unused.
	/// </summary>
	public static double[] FlangeWidth = new double[3];
	public static double[] FlangeThickness = new double[3];
	public static byte SupportMode;
	public static byte Variant;
	/// <summary>
	/// InitializeTables sets this to the polygon area plus both flange rectangles (width times
	/// thickness). YieldForce keeps the polygon part alone.
	/// </summary>
	public static double Area;
	/// <summary>
	/// Polygon area only. Every ratio is turned into CurrentLimit by multiplying by this value.
	/// </summary>
	public static double YieldForce;
	public static double Perimeter;
	public static double SectionArea;
	public static double Energy;
	public static double Length;
	public static double Factor;
	/// <summary>
	/// 0 gives a four-node rectangle. Any other value gives a ring of 24 nodes across Width.
	/// </summary>
	public static short Shape;
	/// <summary>
	/// Stored as a double but rounded to short wherever it bounds a loop. It is compared unrounded
	/// to find the closing edge.
	/// </summary>
	public static double VertexCount;
	/// <summary>
	/// Number of bars: 10 for layouts 0 and 1, 20 otherwise. Scale is CurrentLimit divided by it,
	/// so each bar carries an equal share.
	/// </summary>
	public static double StepCount;
	public static double Scale;
	/// <summary>
	/// Unturned polygon nodes, 1-based. They are sized and filled by InitializeTables.
	/// </summary>
	public static double[] NodeX;
	public static double[] NodeY;
	/// <summary>
	/// Corners 1 to 4 of the two flange rectangles in unturned coordinates. They stay all zero
	/// unless Variant is 1.
	/// </summary>
	public static double[] InnerX = new double[5];
	public static double[] InnerY = new double[5];
	public static double[] OuterX = new double[5];
	public static double[] OuterY = new double[5];
	public static double[] CornerX;
	public static double[] CornerY;
	/// <summary>
	/// Working copies of one direction's turned geometry. UpdateSection refills them at the start
	/// of each direction, and the force sums read them. The *Y and SurfaceZ arrays hold heights and
	/// the *X arrays hold horizontal positions.
	/// </summary>
	public static double[] ProfileY;
	public static double[] ProfileX;
	public static double[] ChordY;
	public static double[] ChordX;
	public static double[] SectionY;
	public static double[] SectionX;
	public static double[] SurfaceZ;
	public static double[] SurfaceX;
	/// <summary>
	/// Solved depth per direction. InitializeTables sets each to -1, and UpdateSection overwrites
	/// it.
	/// </summary>
	public static double[] Residual;
	public static double[] CosTable;
	public static double[] SinTable;
	public static double[] Extent;
	/// <summary>
	/// Turned polygon nodes, indexed [node, direction]. ShiftX holds the turned height and ShiftY
	/// the turned horizontal position; UpdateSection swaps them into ProfileY and ProfileX.
	/// </summary>
	public static double[,] ShiftX;
	public static double[,] ShiftY;
	public static double[,] TopPosY;
	public static double[,] TopPosX;
	public static double[,] BottomPosY;
	public static double[,] BottomPosX;
	public static double[,] ZOffsetY;
	public static double[,] ZOffsetX;
	/// <summary>
	/// Per direction, MaxLevel is the highest turned point of the polygon and flanges, and MinLevel
	/// is the lowest turned bar. Both start at 0.
	/// </summary>
	public static double[] MaxLevel;
	public static double[] MinLevel;
	public static double Level;
	public static double Base;
	/// <summary>
	/// The ratio search range. EstimateBounds may raise RatioMin, and RefineLimit bisects between
	/// the two.
	/// </summary>
	public static double RatioMin;
	public static double RatioMax;
	/// <summary>
	/// Bar pattern selector: 0 places bars on the two sides along Depth, 1 and 2 along Width, 2
	/// also adds side bars, and any other value places bars on a ring.
	/// </summary>
	public static short BarLayout;
	public static double CoverY;
	public static double CoverX;
	public static double InnerCoverY;
	public static double InnerCoverX;
	/// <summary>
	/// CurrentLimit values at RatioMin and RatioMax. EstimateBounds sets them and RefineLimit reads
	/// them, so EstimateBounds must run first.
	/// </summary>
	public static double LimitStart;
	public static double LimitLow;
	public static double Reserve;
	public static double EffectiveDepth;
	public static double DepthX;
	public static double DepthY;
	public static double LeverX;
	public static double LeverY;
	public static double Force;
	/// <summary>
	/// Ratio times YieldForce. It fixes both load limits in UpdateSection and the per-bar Scale, so
	/// it must be set before any scan.
	/// </summary>
	public static double CurrentLimit;
	public static double ExtraA;
	public static double ExtraB;
	public static double ExtraC;
	public static double CurrentRatio;
	/// <summary>
	/// The governing combination of the last scan that recorded one: its index, its demand pair and
	/// its axial strain.
	/// </summary>
	public static short CriticalIndex;
	public static double CriticalX;
	public static double CriticalY;
	public static double CriticalLoad;
	public static double Margin;
	public static double Tolerance;
	/// <summary>
	/// 0 when every checked ratio is at most 1. 3 when a scan ratio exceeds 1 or when
	/// EstimateBounds finds a bound above RatioMax.
	/// </summary>
	public static short Status;
	public static short Flag;
	public static double Moment1;
	public static double Moment2;
	public static double Momentum;
	public static double Inertia;
	public static double Torque;
	public static short CountA;
	public static short CountB;
	public static short CountC;
	public static short CountD;
	/// <summary>
	/// Column 1 of each combination row holds the axial load that UpdateSection solves for.
	/// </summary>
	public static double[,] Strains;
	/// <summary>
	/// Indexed [combination, side] for sides 1 and 2. Demand holds an angle that is matched against
	/// AngleLow and AngleHigh.
	/// </summary>
	public static double[,] ForceX;
	public static double[,] ForceY;
	public static double[,] Demand;
	public static double[,] Results;
	public static double[,] ResidualX;
	public static double[,] ResidualY;
	public static double[,] Weights;
	public static double[] Curvatures;
	/// <summary>
	/// Moment capacity per direction, 1 to 8, written by UpdateSection. The Variant 0 check reads
	/// indices 1 to 7; the other check reads indices 7 and 8.
	/// </summary>
	public static double[] StressX = new double[9];
	public static double[] StressY = new double[9];
	/// <summary>
	/// Per-segment data for segments 1 to 6. Each segment joins the capacities of directions s and
	/// s+1.
	/// </summary>
	public static double[] SlopeA = new double[7];
	public static double[] SlopeB = new double[7];
	public static double[] AbsX = new double[7];
	public static double[] AbsY = new double[7];
	public static double[] AngleLow = new double[7];
	public static double[] AngleHigh = new double[7];

	// The stiffener design (UltimateLoadModule, WallShearCalculator) reads and sets the members
	// above under the names below; each name below is the same variable as the one it returns.
	public static double AxialCapacity { get { return CurrentLimit; } set { CurrentLimit = value; } }

	/// <summary>
	/// AxialForce and GoverningAxial both map to CriticalLoad, so a write through either one
	/// changes the other.
	/// </summary>
	public static double AxialForce { get { return CriticalLoad; } set { CriticalLoad = value; } }

	/// <summary>
	/// Backed by the plain field GoverningSpacing, not by any of the Critical* members.
	/// </summary>
	public static double CriticalLocation { get { return GoverningSpacing; } set { GoverningSpacing = value; } }

	/// <summary>
	/// EdgeMode and SectionType both map to BarLayout. Writing either one changes the bar pattern
	/// used by InitializeTables and ComputeGeometry.
	/// </summary>
	public static short EdgeMode { get { return BarLayout; } set { BarLayout = value; } }

	public static double GoverningAxial { get { return CriticalLoad; } set { CriticalLoad = value; } }

	/// <summary>
	/// GoverningCombination and GoverningIndex both return CriticalIndex.
	/// </summary>
	public static short GoverningCombination { get { return CriticalIndex; } set { CriticalIndex = value; } }

	public static short GoverningIndex { get { return CriticalIndex; } set { CriticalIndex = value; } }

	public static double GoverningSpacing;

	public static double LengthCoverBottom { get { return InnerCoverY; } set { InnerCoverY = value; } }

	public static double LengthCoverTop { get { return CoverY; } set { CoverY = value; } }

	public static double MaxRatio { get { return RatioMax; } set { RatioMax = value; } }

	public static double MinRatio { get { return RatioMin; } set { RatioMin = value; } }

	public static double MomentX { get { return CriticalX; } set { CriticalX = value; } }

	public static double MomentY { get { return CriticalY; } set { CriticalY = value; } }

	/// <summary>
	/// LeverY and LeverX are set by ComputeGeometry for bar layouts 0 to 2.
	/// </summary>
	public static double PrimaryFactor { get { return LeverY; } set { LeverY = value; } }

	public static double ReinforcementRatio { get { return CurrentRatio; } set { CurrentRatio = value; } }

	public static double RequiredShearArea;

	public static double RequiredTorsionArea;

	/// <summary>
	/// Writing here changes YieldStress, and with it LowerLimit on the next UpdateSection call.
	/// </summary>
	public static double SecondaryThickness { get { return YieldStress; } set { YieldStress = value; } }

	/// <summary>
	/// SectionForces and ShearForces share ResidualX. SectionMoments and TorsionForces share
	/// Results.
	/// </summary>
	public static double[,] SectionForces { get { return ResidualX; } set { ResidualX = value; } }

	public static double[,] SectionMoments { get { return Results; } set { Results = value; } }

	/// <summary>
	/// ShearCapacity reads and writes RequiredShearArea, and TotalCapacity reads and writes
	/// RequiredTorsionArea.
	/// </summary>
	public static double ShearCapacity { get { return RequiredShearArea; } set { RequiredShearArea = value; } }

	public static double ShearFactor;

	public static double[,] ShearForces { get { return ResidualX; } set { ResidualX = value; } }

	public static double[,] TorsionForces { get { return Results; } set { Results = value; } }

	public static double TotalCapacity { get { return RequiredTorsionArea; } set { RequiredTorsionArea = value; } }

	public static double TotalDemand;

	public static double TotalDemandRatio { get { return TotalDemand; } set { TotalDemand = value; } }

	public static double WebWidth;

	public static double WidthCoverBottom { get { return InnerCoverX; } set { InnerCoverX = value; } }

	public static double WidthCoverTop { get { return CoverX; } set { CoverX = value; } }

	public static double SecondaryFactor { get { return LeverX; } set { LeverX = value; } }

	/// <summary>
	/// Height is Depth itself, so setting it changes the geometry InitializeTables builds.
	/// </summary>
	public static double Height { get { return Depth; } set { Depth = value; } }

	public static short SectionType { get { return BarLayout; } set { BarLayout = value; } }
	/// <summary>
	/// Checks every combination with level 1 against the section at the current CurrentLimit. It
	/// keeps the largest demand-to-capacity ratio and the combination that produced it. Status ends
	/// as 3 if that ratio exceeds 1 and 0 otherwise. Scale and CurrentLimit must already be set,
	/// because UpdateSection uses them to build the capacities compared here.
	/// </summary>
	public static void ScanCandidates()
	{
		double shiftA = 0;
		double shiftB = 0;
		// Starts just below zero, so even a ratio of exactly 0 records a governing combination.
		// The -1 that ComputeRatio returns when there is no crossing never does.
		double maxRatio = -0.0001;
		Status = 0;
		
		short pointCount = DesignModule.CombinationCount;
		short point = 1;
		while (true)
		{
			if (point > pointCount)
			{
				break;
			}
			
			if (DesignModule.CombinationLevels[(int)point] == 1)
			{
				// strain is a local copy passed by ref. UpdateSection may cap it while solving but
				// restores it before returning, so the other branch below uses the uncapped value.
				double strain = Strains[(int)point, 1];
				SectionSolver.UpdateSection(ref strain, ref Curvatures[(int)point]);
				// Variant 0 joins the capacity points of directions 1 to 7 into six chords and
				// finds where each demand's angle falls among them.
				if (Variant == 0)
				{
					short segment = 1;
					do
					{
						SlopeA[(int)segment] = Math.Abs(StressX[(int)segment]);
						SlopeB[(int)segment] = Math.Abs(StressY[(int)segment]);
						// Floors the denominator at 0.0001 so the arctangent never divides by
						// zero. A zero StressY with StressX of 5 gives atan(50000), just under a
						// right angle.
						if (SlopeB[(int)segment] < 0.0001)
						{
							SlopeB[(int)segment] = 0.0001;
						}
						AngleLow[(int)segment] = Math.Atan(SlopeA[(int)segment] / SlopeB[(int)segment]);
						AbsX[(int)segment] = Math.Abs(StressX[checked(segment + 1)]);
						AbsY[(int)segment] = Math.Abs(StressY[checked(segment + 1)]);
						if (AbsY[(int)segment] < 0.0001)
						{
							AbsY[(int)segment] = 0.0001;
						}
						AngleHigh[(int)segment] = Math.Atan(AbsX[(int)segment] / AbsY[(int)segment]);
						segment = checked((short)(segment + 1));
					}
					while (segment <= 6);
					
					short side = 1;
					do
					{
						double angle = Demand[(int)point, (int)side];
						double forceX = Math.Abs(ForceX[(int)point, (int)side]);
						double forceY = Math.Abs(ForceY[(int)point, (int)side]);
						// Clamps the demand angle into the span of the segments, so a demand
						// beyond the first or last direction is checked against the end chord.
						if (angle > AngleHigh[6])
						{
							angle = AngleHigh[6];
						}
						else
						{
							if (angle < AngleLow[1])
							{
								angle = AngleLow[1];
							}
						}
						segment = 1;
						while (true)
						{
							if (segment > 6)
							{
								break;
							}
							double lowAngle = AngleLow[(int)segment];
							double highAngle = AngleHigh[(int)segment];
							double slopeA = SlopeA[(int)segment];
							double absX = AbsX[(int)segment];
							double slopeB = SlopeB[(int)segment];
							double absY = AbsY[(int)segment];
							// Takes the first segment whose angles contain the demand angle, so an
							// angle on a shared boundary belongs to the lower segment. If the
							// angle falls in no segment, nothing is recorded for this side.
							if (angle >= lowAngle & angle <= highAngle)
							{
								// The chord runs from (SlopeA, SlopeB) to (AbsX, AbsY). With a
								// chord from (10,0) to (0,10) and a demand of (3,3), the ray
								// crosses at (5,5), giving a ratio of sqrt(18/50) = 0.6.
								double ratio = SectionSolver.ComputeRatio(ref forceX, ref forceY, ref slopeA, ref slopeB, ref absX, ref absY);
								if (ratio > maxRatio)
								{
									maxRatio = ratio;
									CriticalIndex = point;
									CriticalLoad = Strains[(int)point, 1];
									CriticalX = ForceX[(int)point, (int)side];
									CriticalY = ForceY[(int)point, (int)side];
								}
								break;
							}
							segment = checked((short)(segment + 1));
						}
						side = checked((short)(side + 1));
					}
					while (side <= 2);
				}
				else
				{
					// The other variant checks only the X force against two capacities, StressX[7]
					// and StressX[8]. Both capacities are shifted by strain times shiftA from
					// ComputeSensitivity.
					SectionSolver.ComputeSensitivity(ref strain, ref shiftA, ref shiftB);
					double lowStress = StressX[7] + strain * shiftA;
					double highStress = StressX[8] + strain * shiftA;
					// Orders the pair so that lowStress is the smaller one before the force is
					// split by sign.
					if (lowStress > highStress)
					{
						double swap = lowStress;
						lowStress = highStress;
						highStress = swap;
					}
					
					short side = 1;
					do
					{
						// A force of zero or less is divided by lowStress and a positive one by
						// highStress. Taking the absolute value compares magnitudes whatever the
						// sign of the capacity.
						double force = ForceX[(int)point, (int)side] + strain * (shiftA - shiftB);
						if (!(force > 0d))
						{
							double ratio = Math.Abs(force) / lowStress;
							ratio = Math.Abs(ratio);
							if (ratio > maxRatio)
							{
								maxRatio = ratio;
								CriticalIndex = point;
								CriticalLoad = Strains[(int)point, 1];
								CriticalX = ForceX[(int)point, (int)side];
								CriticalY = 0d;
							}
						}
						else
						{
							double ratio = Math.Abs(force) / highStress;
							ratio = Math.Abs(ratio);
							if (ratio > maxRatio)
							{
								maxRatio = ratio;
								CriticalIndex = point;
								CriticalLoad = Strains[(int)point, 1];
								CriticalX = ForceX[(int)point, (int)side];
								CriticalY = 0d;
							}
						}
						side = checked((short)(side + 1));
					}
					while (side <= 2);
				}
			}
			point = checked((short)(point + 1));
		}
		// The ratio is compared against 1 only once every combination has been checked.
		if (maxRatio > 1d)
		{
			Status = 3;
		}
	}
	/// <summary>
	/// Finds the smallest ratio between RatioMin and RatioMax for which ScanCandidates leaves
	/// Status at 0. It relies on EstimateBounds having set LimitStart and LimitLow. If RatioMin
	/// already passes, it stops after one scan. If even RatioMax fails, CurrentLimit and
	/// CurrentRatio are set to 0. Otherwise it bisects and ends with the passing bound and the
	/// critical values scanned there.
	/// </summary>
	public static void RefineLimit()
	{
		CurrentLimit = LimitStart;
		CurrentRatio = RatioMin;
		Scale = CurrentLimit / StepCount;
		SectionSolver.ScanCandidates();
		if (Status != 0)
		{
			double lower = RatioMin;
			CurrentLimit = LimitLow;
			CurrentRatio = RatioMax;
			Scale = CurrentLimit / StepCount;
			SectionSolver.ScanCandidates();
			// Failing even at RatioMax leaves Status above 0 and both outputs at zero.
			if (Status > 0)
			{
				CurrentLimit = 0d;
				CurrentRatio = 0d;
			}
			else
			{
				double upper = RatioMax;
				// Seeded from the scan at RatioMax, which passed. These are replaced only by later
				// passing scans, so they always describe the ratio finally returned.
				short savedIndex = CriticalIndex;
				double savedX = CriticalX;
				double savedY = CriticalY;
				double savedLoad = CriticalLoad;
				while (true)
				{
					DesignModule.WaitWhileSuspended();
					// Each step halves the bracket. A range from 0.01 to 0.04 needs 10 halvings
					// before the gap of 0.03 falls below 0.00005.
					double middle = 0.5 * (lower + upper);
					CurrentLimit = middle * YieldForce;
					Scale = CurrentLimit / StepCount;
					SectionSolver.ScanCandidates();
					if (Status == 0)
					{
						upper = middle;
						savedIndex = CriticalIndex;
						savedX = CriticalX;
						savedY = CriticalY;
						savedLoad = CriticalLoad;
					}
					else
					{
						lower = middle;
					}
					double gap = upper - lower;
					if (gap < 0.00005)
					{
						break;
					}
				}
				// Status is reset to 0 because the last scan may have been a failing one, and the
				// outputs are set to the upper bound, which is known to pass.
				Status = 0;
				CriticalIndex = savedIndex;
				CriticalX = savedX;
				CriticalY = savedY;
				CriticalLoad = savedLoad;
				CurrentLimit = upper * YieldForce;
				CurrentRatio = upper;
			}
		}
	}
	/// <summary>
	/// Sets the ratio range before RefineLimit runs. It raises RatioMin to the least ratio that
	/// covers the largest compressive and tensile combination strains. It sets Status to 3 with
	/// that combination as critical if either needed ratio exceeds RatioMax. It also computes Force
	/// from the effective depth.
	/// </summary>
	public static void EstimateBounds()
	{
		Status = 0;
		LimitStart = RatioMin * YieldForce;
		LimitLow = RatioMax * YieldForce;
		double maxLoad = 0;
		double minLoad = 0;
		short maxIndex = 0;
		short minIndex = 0;
		short pointCount = DesignModule.CombinationCount;
		short point = 1;
		while (true)
		{
			if (point > pointCount)
			{
				break;
			}
			
			if (DesignModule.CombinationLevels[(int)point] == 1)
			{
				// Both extremes start at 0, so maxLoad only tracks positive strains and minLoad
				// only negative ones. With no strain of a given sign, that bound stays 0.
				if (maxLoad < Strains[(int)point, 1])
				{
					maxLoad = Strains[(int)point, 1];
					maxIndex = point;
				}
				if (minLoad > Strains[(int)point, 1])
				{
					minLoad = Strains[(int)point, 1];
					minIndex = point;
				}
			}
			point = checked((short)(point + 1));
		}
		// Enlarges both extremes by 0.01 percent before they are turned into ratios.
		minLoad *= 1.0001;
		maxLoad *= 1.0001;
		// Solves for the CurrentLimit at which Js times AxialCapacityFactor times (Area·Hardening
		// + CurrentLimit·(YieldStress − Hardening)) equals the compressive strain magnitude. Apart
		// from AxialCapacityFactor, this is the same expression UpdateSection uses for minLoad.
		// Dividing by YieldForce turns that limit into a ratio.
		double ratio = (-minLoad / (DesignModule.FloatValueJs * DesignModule.AxialCapacityFactor) - Area * Hardening) / (YieldForce * (YieldStress - Hardening));
		if (ratio > RatioMax)
		{
			Status = 3;
			CriticalIndex = minIndex;
			CriticalX = 0d;
			CriticalY = 0d;
			CriticalLoad = minLoad;
		}
		else
		{
			double limit = ratio * YieldForce;
			// Each check can only raise the lower bound; a smaller needed ratio leaves LimitStart
			// and RatioMin alone.
			if (limit > LimitStart)
			{
				LimitStart = limit;
				RatioMin = ratio;
			}
			// Chosen so that UpdateSection's maxLoad, Jr·CurrentLimit·Thickness, equals 1.01 times
			// the enlarged largest tensile strain.
			ratio = 1.01 * maxLoad / (DesignModule.FloatValueJr * YieldForce * Thickness);
			if (ratio > RatioMax)
			{
				Status = 3;
				CriticalIndex = maxIndex;
				CriticalX = 0d;
				CriticalY = 0d;
				CriticalLoad = maxLoad;
			}
			else
			{
				limit = ratio * YieldForce;
				if (limit > LimitStart)
				{
					LimitStart = limit;
					RatioMin = ratio;
				}
				// Takes the smaller product of effective depth and lever. With Depth 500, CoverY
				// 50, Width 300 and CoverX 50, 450·300 = 135000 is not below 250·500 = 125000, so
				// the depth-based pair is kept.
				EffectiveDepth = Depth - CoverY;
				double lever = Width;
				if (EffectiveDepth * lever < (Width - CoverX) * Depth)
				{
					EffectiveDepth = Width - CoverX;
					lever = Depth;
				}
				// Uses the larger of 3√DoubleValueKp and FloatValueKl, and uses FloatValueKl when
				// they are equal.
				if (3d * Math.Sqrt(DesignModule.DoubleValueKp) > DesignModule.FloatValueKl)
				{
					Force = 3d * Math.Sqrt(DesignModule.DoubleValueKp) * EffectiveDepth * lever / (YieldStress / DesignModule.SteelFactor);
				}
				else
				{
					Force = DesignModule.FloatValueKl * EffectiveDepth * lever / (YieldStress / DesignModule.SteelFactor);
				}
			}
		}
	}
	/// <summary>
	/// For each of the eight directions, searches for the depth at which the factored section force
	/// equals load. It then stores the matching moments, turned back to the unturned axes, in
	/// StressX and StressY, and the depth in Residual. It resets UpperLimit and LowerLimit first,
	/// because the force sums clip bar strain against them. curvature is not read.
	/// </summary>
	public static void UpdateSection(ref double load, ref double curvature)
	{
		double scaleFactor = 0;
		double savedLoad = 0;
		double axial = 0;
		double momentX = 0;
		double momentY = 0;
		double centroid = 0;
		UpperLimit = Thickness / Stiffness;
		LowerLimit = -YieldStress / Stiffness;
		double upperFactor = DesignModule.UltimateStrain / (DesignModule.UltimateStrain + UpperLimit);
		double lowerFactor = DesignModule.UltimateStrain / (DesignModule.UltimateStrain + LowerLimit);
		double midFactor = DesignModule.UltimateStrain / (DesignModule.UltimateStrain + DesignModule.FloatValueKf);
		double inverseDamping = 1d / Damping;
		// The compressive and tensile force limits at the current CurrentLimit. They act as the
		// fixed ends of the depth bracket when a trial depth falls short.
		double minLoad = -DesignModule.FloatValueJs * (Area * Hardening + CurrentLimit * (YieldStress - Hardening));
		double maxLoad = DesignModule.FloatValueJr * CurrentLimit * Thickness;
		bool capped = false;
		// A load above 95 percent of maxLoad is solved at 0.95·maxLoad and the moments are scaled
		// down after. With maxLoad 1000 and load 980, scaleFactor is 20·(1 − 0.98) = 0.4. The
		// caller's load is restored on exit.
		if (load > 0.95 * maxLoad)
		{
			if (maxLoad > 0.0001)
			{
				scaleFactor = 20d * (1d - load / maxLoad);
			}
			else
			{
				scaleFactor = 0d;
			}
			savedLoad = load;
			load = 0.95 * maxLoad;
			capped = true;
		}
		short direction = 1;
		while (true)
		{
			DesignModule.WaitWhileSuspended();
			Level = MaxLevel[(int)direction];
			Base = MinLevel[(int)direction];
			short vertexCount = checked((short)Math.Round(VertexCount));
			short index = 1;
			while (true)
			{
				if (index > vertexCount)
				{
					break;
				}
				
				// The X and Y roles swap here: ShiftX holds the turned height, so ProfileY becomes
				// the height compared against Level and the block edge.
				ProfileX[(int)index] = ShiftY[(int)index, (int)direction];
				ProfileY[(int)index] = ShiftX[(int)index, (int)direction];
				index = checked((short)(index + 1));
			}
			index = 1;
			do
			{
				SectionX[(int)index] = TopPosX[(int)index, (int)direction];
				SectionY[(int)index] = TopPosY[(int)index, (int)direction];
				index = checked((short)(index + 1));
			}
			while (index <= 4);
			index = 1;
			do
			{
				ChordX[(int)index] = BottomPosX[(int)index, (int)direction];
				ChordY[(int)index] = BottomPosY[(int)index, (int)direction];
				index = checked((short)(index + 1));
			}
			while (index <= 4);
			double extent = Extent[(int)direction];
			short barCount = checked((short)Math.Round(StepCount));
			index = 1;
			while (true)
			{
				if (index > barCount)
				{
					break;
				}
				
				SurfaceX[(int)index] = ZOffsetX[(int)index, (int)direction];
				SurfaceZ[(int)index] = ZOffsetY[(int)index, (int)direction];
				index = checked((short)(index + 1));
			}
			// The first trial depth is a fixed share of the section's height, Level − Base. Its
			// force is scaled by FloatValueJs.
			double depth = (Level - Base) * upperFactor;
			SectionSolver.ComputeLoadSum(ref axial, ref depth);
			double factor = DesignModule.FloatValueJs;
			axial = DesignModule.FloatValueJs * axial;
			if (!(Math.Abs(axial - load) < 0.0001))
			{
				double lowLoad;
				double lowDepth;
				double highLoad;
				double highDepth;
				// Brackets the load. A short trial is paired with maxLoad at zero depth. An excess
				// trial is paired with minLoad at the larger of the lowerFactor depth and
				// Extent/Damping.
				if (axial < load)
				{
					lowLoad = axial;
					lowDepth = depth;
					highLoad = maxLoad;
					highDepth = 0d;
				}
				else
				{
					highLoad = axial;
					highDepth = depth;
					lowLoad = minLoad;
					double limitDepth = (Level - Base) * lowerFactor;
					if (limitDepth < extent * inverseDamping)
					{
						limitDepth = extent * inverseDamping;
					}
					lowDepth = limitDepth;
				}
				// A second trial at the midFactor depth, scaled by FloatValueJr, narrows whichever
				// side of the bracket it falls on.
				depth = (Level - Base) * midFactor;
				SectionSolver.ComputeLoadSum(ref axial, ref depth);
				factor = DesignModule.FloatValueJr;
				axial = DesignModule.FloatValueJr * axial;
				if (!(Math.Abs(axial - load) < 0.0001))
				{
					if (axial > load)
					{
						highLoad = axial;
						highDepth = depth;
					}
					else
					{
						lowLoad = axial;
						lowDepth = depth;
					}
					int iteration = 0;
					while (true)
					{
						iteration = checked(iteration + 1);
						// Odd passes bisect the bracket and even passes interpolate linearly
						// between its ends. The first pass is a bisection.
						short parity = checked((short)(iteration % 2));
						if (parity == 0)
						{
							depth = (highLoad - load) * lowDepth + (load - lowLoad) * highDepth;
							depth /= highLoad - lowLoad;
						}
						else
						{
							depth = 0.5 * (highDepth + lowDepth);
						}
						double strainLimit = SectionSolver.ComputeLoadSum(ref axial, ref depth);
						// The factor comes from the largest unclipped bar strain that
						// ComputeLoadSum returns. The last factor used also scales the stored
						// moments.
						factor = Factors.GetUnitFactor(ref strainLimit);
						axial = factor * axial;
						double error = Math.Abs(load - axial);
						// The loop ends when the force is within 0.0001 of load or the bracket can
						// no longer be split. There is no iteration cap.
						if (error < 0.0001 || depth == lowDepth || depth == highDepth)
						{
							break;
						}
						if (axial < load)
						{
							lowLoad = axial;
							lowDepth = depth;
						}
						else
						{
							highLoad = axial;
							highDepth = depth;
						}
					}
				}
			}
			// Runs once more at the final depth to get the moments. When the first or second trial
			// already matched, the Js or Jr factor from that trial is the one kept.
			SectionSolver.AccumulateForces(ref axial, ref momentX, ref momentY, ref centroid, ref depth);
			if (capped)
			{
				momentX *= scaleFactor;
				momentY *= scaleFactor;
				depth *= scaleFactor;
			}
			// Turns the moment pair back from the direction's axes using the same cosine and sine
			// that turned the geometry.
			StressY[(int)direction] = factor * (momentX * CosTable[(int)direction] - momentY * SinTable[(int)direction]);
			StressX[(int)direction] = factor * (momentX * SinTable[(int)direction] + momentY * CosTable[(int)direction]);
			Residual[(int)direction] = depth;
			direction = checked((short)(direction + 1));
			if (direction > DirectionCount)
			{
				break;
			}
		}
		if (capped)
		{
			load = savedLoad;
		}
	}
	/// <summary>
	/// Returns the angle of (x, y) from the positive x axis. A vector shorter than 0.0001 on an
	/// axis is treated as lying on the other axis, and the origin gives 0. For (-1, 1), atan gives
	/// -0.785; adding 6.283185308 makes 5.498, and subtracting Pi for negative x gives 2.356.
	/// </summary>
	public static double PolarAngle(ref double x, ref double y)
	{
		double angle;
		if (Math.Abs(x) < 0.0001 & Math.Abs(y) < 0.0001)
		{
			angle = 0d;
		}
		else if (Math.Abs(x) < 0.0001)
		{
			angle = 1.570796327;
			if (y < 0d)
			{
				angle += DesignModule.Pi;
			}
		}
		else if (Math.Abs(y) < 0.0001)
		{
			angle = 0d;
			if (x < 0d)
			{
				angle += DesignModule.Pi;
			}
		}
		else
		{
			angle = Math.Atan(y / x);
			if (angle > 0d)
			{
				if (y < 0d)
				{
					angle += DesignModule.Pi;
				}
			}
			else
			{
				angle = 6.283185308 + angle;
				if (x < 0d)
				{
					angle -= DesignModule.Pi;
				}
			}
		}
		return angle;
	}
	/// <summary>
	/// Returns true when the point lies on the segment from start to end. That is when it matches
	/// either end within 0.0001 on both axes, or when it sits inside their bounding box and its
	/// distances to both ends add up to the segment length. For a segment from (0,0) to (4,3), the
	/// point (2,1.5) gives 2.5 + 2.5 = 5, so the result is true.
	/// </summary>
	public static bool IsDegenerateCase(ref double px, ref double py, ref double startX, ref double startY, ref double endX, ref double endY)
	{
		double dx1 = px - startX;
		double dy1 = py - startY;
		double dx2 = endX - px;
		double dy2 = endY - py;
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
		if (Math.Abs(dx1) < 0.0001 & Math.Abs(dy1) < 0.0001 | Math.Abs(dx2) < 0.0001 & Math.Abs(dy2) < 0.0001)
		{
			result = true;
		}
		else if (px >= minX & px <= maxX & py >= minY & py <= maxY)
		{
			double spanX = maxX - minX;
			double spanY = maxY - minY;
			// The diagonal of the bounding box equals the segment's own length, whichever way the
			// segment slopes.
			double total = Math.Pow(spanX * spanX + spanY * spanY, 0.5);
			double first = Math.Pow(dx1 * dx1 + dy1 * dy1, 0.5);
			double second = Math.Pow(dx2 * dx2 + dy2 * dy2, 0.5);
			result = Math.Abs(total - first - second) < 0.0001;
		}
		return result;
	}
	/// <summary>
	/// Returns how far the point (x, y) reaches along its ray from the origin, relative to where
	/// that ray crosses the line through start and end. The result is 1 on the chord, 0 at the
	/// origin, and -1 when the point's angle lies outside the chord's angles or no crossing is
	/// found.
	/// </summary>
	public static double ComputeRatio(ref double x, ref double y, ref double startX, ref double startY, ref double endX, ref double endY)
	{
		double ratio = -1d;
		if (SectionSolver.IsDegenerateCase(ref x, ref y, ref startX, ref startY, ref endX, ref endY))
		{
			ratio = 1d;
		}
		else if (Math.Abs(x) < 0.0001 & Math.Abs(y) < 0.0001)
		{
			ratio = 0d;
		}
		else
		{
			double startAngle = SectionSolver.PolarAngle(ref startX, ref startY);
			double endAngle = SectionSolver.PolarAngle(ref endX, ref endY);
			double pointAngle = SectionSolver.PolarAngle(ref x, ref y);
			double lowAngle = startAngle;
			double highAngle = endAngle;
			if (lowAngle > highAngle)
			{
				lowAngle = endAngle;
				highAngle = startAngle;
			}
			// An angle range of zero width is rejected. Angles are compared within a single turn,
			// so a chord that spans angle 0 gets its range reversed.
			if (lowAngle != highAngle & pointAngle >= lowAngle & pointAngle <= highAngle)
			{
				double crossX;
				double crossY;
				// The ray is y = (y/x)·X and the chord line is y = slope·X + intercept, so they
				// cross at X = intercept/(y/x − slope). A near-vertical ray leaves crossX at 0.
				if (Math.Abs(endX - startX) > 0.0001)
				{
					double slope = (endY - startY) / (endX - startX);
					double intercept = startY - slope * startX;
					crossX = 0d;
					if (Math.Abs(x) > 0.0001)
					{
						crossX = intercept / (y / x - slope);
					}
					crossY = slope * crossX + intercept;
				}
				else
				{
					// A vertical chord crosses the ray at X = startX.
					crossX = startX;
					crossY = y / x * crossX;
				}
				double crossSquared = crossX * crossX + crossY * crossY;
				if (crossSquared > 0.0001)
				{
					double crossAngle = SectionSolver.PolarAngle(ref crossX, ref crossY);
					// The crossing must lie on the same ray as the point. A crossing behind the
					// origin has a different angle, and the ratio stays -1.
					if (Math.Abs(pointAngle - crossAngle) < 0.0001)
					{
						double pointSquared = x * x + y * y;
						ratio = Math.Pow(pointSquared / crossSquared, 0.5);
					}
				}
			}
		}
		return ratio;
	}
	/// <summary>
	/// Sums the force and both moments over the polygon, the two flange rectangles and the bars for
	/// one trial depth. ProfileY, SectionY, ChordY and SurfaceZ must already hold the direction's
	/// heights. centroid is set to the level of the resultant of the tensile bar forces, measured
	/// down from Level.
	/// </summary>
	public static void AccumulateForces(ref double axial, ref double momentX, ref double momentY, ref double centroid, ref double depth)
	{
		double blockEdge = Level - depth * Damping;
		double neutralLevel = Level - depth;
		axial = 0d;
		momentX = 0d;
		momentY = 0d;
		short vertexCount = checked((short)Math.Round(VertexCount));
		short vertex = 1;
		while (true)
		{
			if (vertex > vertexCount)
			{
				break;
			}
			
			double x1 = ProfileX[(int)vertex];
			double y1 = ProfileY[(int)vertex];
			double x2;
			double y2;
			if (vertex < VertexCount)
			{
				x2 = ProfileX[checked(vertex + 1)];
				y2 = ProfileY[checked(vertex + 1)];
			}
			else
			{
				x2 = ProfileX[1];
				y2 = ProfileY[1];
			}
			// Only edges with an end above both the neutral level and the block edge contribute.
			// Each closed outline wraps from its last vertex back to vertex 1.
			if ((y2 > neutralLevel | y1 > neutralLevel) && (y2 > blockEdge | y1 > blockEdge))
			{
				double xa;
				double ya;
				double xb;
				double yb;
				// Moves an end below the block edge onto it by linear interpolation. With
				// blockEdge 10 and an edge from (0,0) to (40,20), xa = (10·40 + 10·0)/20 = 20.
				if (y1 < blockEdge)
				{
					xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					ya = blockEdge - neutralLevel;
				}
				else
				{
					xa = x1;
					ya = y1 - neutralLevel;
				}
				if (y2 < blockEdge)
				{
					xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					yb = blockEdge - neutralLevel;
				}
				else
				{
					xb = x2;
					yb = y2 - neutralLevel;
				}
				// Boundary integrals over each clipped edge, with heights measured from the
				// neutral level. Force uses the trapezoid (xa+xb)/2, and the moments use the
				// sixth-weighted terms. Summed around each outline, they give the force and
				// moments of the part above the block edge.
				object span = yb - ya;
				axial = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(axial, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), xa + xb), 2d)));
				momentX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(momentX, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), 2d * xa * ya + 2d * xb * yb + ya * xb + yb * xa), 6d)));
				momentY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.AddObject(momentY, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), xa * xa + xb * xb + xa * xb), 6d)));
			}
			vertex = checked((short)(vertex + 1));
		}
		short flangeCount = 4;
		short corner = 1;
		while (true)
		{
			if (corner > flangeCount)
			{
				break;
			}
			
			double x1 = SectionX[(int)corner];
			double y1 = SectionY[(int)corner];
			double x2;
			double y2;
			if (corner < 4)
			{
				x2 = SectionX[checked(corner + 1)];
				y2 = SectionY[checked(corner + 1)];
			}
			else
			{
				x2 = SectionX[1];
				y2 = SectionY[1];
			}
			if ((y2 > neutralLevel | y1 > neutralLevel) && (y2 > blockEdge | y1 > blockEdge))
			{
				double xa;
				double ya;
				double xb;
				double yb;
				if (y1 < blockEdge)
				{
					xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					ya = blockEdge - neutralLevel;
				}
				else
				{
					xa = x1;
					ya = y1 - neutralLevel;
				}
				if (y2 < blockEdge)
				{
					xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					yb = blockEdge - neutralLevel;
				}
				else
				{
					xb = x2;
					yb = y2 - neutralLevel;
				}
				object span = yb - ya;
				axial = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(axial, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), xa + xb), 2d)));
				momentX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(momentX, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), 2d * xa * ya + 2d * xb * yb + ya * xb + yb * xa), 6d)));
				momentY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.AddObject(momentY, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), xa * xa + xb * xb + xa * xb), 6d)));
			}
			corner = checked((short)(corner + 1));
		}
		corner = 1;
		while (true)
		{
			if (corner > 4)
			{
				break;
			}
			
			double x1 = ChordX[(int)corner];
			double y1 = ChordY[(int)corner];
			double x2;
			double y2;
			if (corner < 4)
			{
				x2 = ChordX[checked(corner + 1)];
				y2 = ChordY[checked(corner + 1)];
			}
			else
			{
				x2 = ChordX[1];
				y2 = ChordY[1];
			}
			if ((y2 > neutralLevel | y1 > neutralLevel) && (y2 > blockEdge | y1 > blockEdge))
			{
				double xa;
				double ya;
				double xb;
				double yb;
				if (y1 < blockEdge)
				{
					xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					ya = blockEdge - neutralLevel;
				}
				else
				{
					xa = x1;
					ya = y1 - neutralLevel;
				}
				if (y2 < blockEdge)
				{
					xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					yb = blockEdge - neutralLevel;
				}
				else
				{
					xb = x2;
					yb = y2 - neutralLevel;
				}
				object span = yb - ya;
				axial = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(axial, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), xa + xb), 2d)));
				momentX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(momentX, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), 2d * xa * ya + 2d * xb * yb + ya * xb + yb * xa), 6d)));
				momentY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.AddObject(momentY, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Hardening, span), xa * xa + xb * xb + xa * xb), 6d)));
			}
			corner = checked((short)(corner + 1));
		}
		// The polygon moment was taken about the neutral level. Adding axial times neutralLevel
		// moves it to the turned section's axis.
		momentX = momentX + axial * neutralLevel;
		double tension = 0d;
		double tensionMoment = 0d;
		double barForce = 0d;
		double barMomentX = 0d;
		double barMomentY = 0d;
		short barCount = checked((short)Math.Round(StepCount));
		short bar = 1;
		while (true)
		{
			if (bar > barCount)
			{
				break;
			}
			
			// Bar strain grows linearly with height above the neutral level, reaching
			// UltimateStrain at one full depth, and is then clipped to LowerLimit and UpperLimit.
			double barStrain = -(SurfaceZ[(int)bar] - neutralLevel) * DesignModule.UltimateStrain / depth;
			if (barStrain > UpperLimit)
			{
				barStrain = UpperLimit;
			}
			else if (barStrain < LowerLimit)
			{
				barStrain = LowerLimit;
			}
			double barStress = barStrain * Stiffness;
			if (barStrain > 0d)
			{
				tension += barStress;
				tensionMoment += barStress * (Level - SurfaceZ[(int)bar]);
			}
			// This condition is the same as the bar lying above blockEdge, because Level − depth +
			// (1 − Damping)·depth equals Level − Damping·depth.
			if (SurfaceZ[(int)bar] - neutralLevel > (1d - Damping) * depth)
			{
				barStress += Hardening;
			}
			barForce += barStress;
			barMomentX += barStress * SurfaceZ[(int)bar];
			barMomentY -= barStress * SurfaceX[(int)bar];
			bar = checked((short)(bar + 1));
		}
		// The bar terms are per unit bar, so multiplying by Scale (CurrentLimit/StepCount) spreads
		// CurrentLimit evenly over all bars.
		axial = axial + barForce * Scale;
		momentX = momentX + barMomentX * Scale;
		momentY = momentY + barMomentY * Scale;
		tension *= Scale;
		tensionMoment *= Scale;
		// With tension of 0.001 or less, centroid falls back to Level − Base.
		if (tension > 0.001)
		{
			centroid = tensionMoment / tension;
		}
		else
		{
			centroid = Level - Base;
		}
	}
	/// <summary>
	/// Computes only the axial force at a trial depth, using the same edge clipping and bar rules
	/// as AccumulateForces but without moments. It returns the largest bar strain before clipping.
	/// That value starts at -UltimateStrain, so it is never below that even when there are no bars.
	/// </summary>
	public static double ComputeLoadSum(ref double axial, ref double depth)
	{
		double maxStrain = -DesignModule.UltimateStrain;
		double blockEdge = Level - depth * Damping;
		double neutralLevel = Level - depth;
		axial = 0d;
		short vertexCount = checked((short)Math.Round(VertexCount));
		short item = 1;
		while (true)
		{
			if (item > vertexCount)
			{
				break;
			}
			
			double x1 = ProfileX[(int)item];
			double y1 = ProfileY[(int)item];
			double x2;
			double y2;
			if (item < VertexCount)
			{
				x2 = ProfileX[checked(item + 1)];
				y2 = ProfileY[checked(item + 1)];
			}
			else
			{
				x2 = ProfileX[1];
				y2 = ProfileY[1];
			}
			if ((y2 > neutralLevel | y1 > neutralLevel) && (y2 > blockEdge | y1 > blockEdge))
			{
				double xa;
				double ya;
				double xb;
				double yb;
				if (y1 < blockEdge)
				{
					xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					ya = blockEdge - neutralLevel;
				}
				else
				{
					xa = x1;
					ya = y1 - neutralLevel;
				}
				if (y2 < blockEdge)
				{
					xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					yb = blockEdge - neutralLevel;
				}
				else
				{
					xb = x2;
					yb = y2 - neutralLevel;
				}
				double span = yb - ya;
				axial = axial - Hardening * span * (xa + xb) / 2d;
			}
			item = checked((short)(item + 1));
		}
		item = 1;
		while (true)
		{
			if (item > 4)
			{
				break;
			}
			
			double x1 = SectionX[(int)item];
			double y1 = SectionY[(int)item];
			double x2;
			double y2;
			if (item < 4)
			{
				x2 = SectionX[checked(item + 1)];
				y2 = SectionY[checked(item + 1)];
			}
			else
			{
				x2 = SectionX[1];
				y2 = SectionY[1];
			}
			if ((y2 > neutralLevel | y1 > neutralLevel) && (y2 > blockEdge | y1 > blockEdge))
			{
				double xa;
				double ya;
				double xb;
				double yb;
				if (y1 < blockEdge)
				{
					xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					ya = blockEdge - neutralLevel;
				}
				else
				{
					xa = x1;
					ya = y1 - neutralLevel;
				}
				if (y2 < blockEdge)
				{
					xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					yb = blockEdge - neutralLevel;
				}
				else
				{
					xb = x2;
					yb = y2 - neutralLevel;
				}
				double span = yb - ya;
				axial = axial - Hardening * span * (xa + xb) / 2d;
			}
			item = checked((short)(item + 1));
		}
		item = 1;
		while (true)
		{
			if (item > 4)
			{
				break;
			}
			
			double x1 = ChordX[(int)item];
			double y1 = ChordY[(int)item];
			double x2;
			double y2;
			if (item < 4)
			{
				x2 = ChordX[checked(item + 1)];
				y2 = ChordY[checked(item + 1)];
			}
			else
			{
				x2 = ChordX[1];
				y2 = ChordY[1];
			}
			if ((y2 > neutralLevel | y1 > neutralLevel) && (y2 > blockEdge | y1 > blockEdge))
			{
				double xa;
				double ya;
				double xb;
				double yb;
				if (y1 < blockEdge)
				{
					xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					ya = blockEdge - neutralLevel;
				}
				else
				{
					xa = x1;
					ya = y1 - neutralLevel;
				}
				if (y2 < blockEdge)
				{
					xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
					yb = blockEdge - neutralLevel;
				}
				else
				{
					xb = x2;
					yb = y2 - neutralLevel;
				}
				double span = yb - ya;
				axial = axial - Hardening * span * (xa + xb) / 2d;
			}
			item = checked((short)(item + 1));
		}
		double barForce = 0d;
		double strainPerLevel = DesignModule.UltimateStrain / depth;
		double blockDepth = (1d - Damping) * depth;
		short barCount = checked((short)Math.Round(StepCount));
		item = 1;
		while (true)
		{
			if (item > barCount)
			{
				break;
			}
			
			double barStrain = -(SurfaceZ[(int)item] - neutralLevel) * strainPerLevel;
			if (maxStrain < barStrain)
			{
				maxStrain = barStrain;
			}
			if (barStrain > UpperLimit)
			{
				barStrain = UpperLimit;
			}
			else if (barStrain < LowerLimit)
			{
				barStrain = LowerLimit;
			}
			double barStress = barStrain * Stiffness;
			if (SurfaceZ[(int)item] - neutralLevel > blockDepth)
			{
				barStress += Hardening;
			}
			barForce += barStress;
			item = checked((short)(item + 1));
		}
		axial = axial + barForce * Scale;
		return maxStrain;
	}
	/// <summary>
	/// Derives the gross area (Energy) and outline length (Length) including the effective flange
	/// widths, the area and perimeter inside the InnerCover offsets, and the depths and levers for
	/// the bar layout. It reads only fields and writes only fields, with no call into the solver.
	/// </summary>
	public static void ComputeGeometry()
	{
		double pi = 4d * Math.Atan(1d);
		double flangeThickness = FlangeThickness[1];
		double available = Width - flangeThickness;
		// SupportMode 1 halves the room each flange may take up.
		if (SupportMode == 1)
		{
			available = 0.5 * available;
		}
		double firstFlange = FlangeWidth[1];
		// The flange width is capped first at four thicknesses, then at the room available. With
		// Width 300, thickness 100 and width 500, the caps are 400 and then 200, so 200 is used.
		if (firstFlange > 4d * flangeThickness)
		{
			firstFlange = 4d * flangeThickness;
		}
		if (firstFlange > available)
		{
			firstFlange = available;
		}
		flangeThickness = FlangeThickness[2];
		available = Width - flangeThickness;
		if (SupportMode == 1)
		{
			available = 0.5 * available;
		}
		double secondFlange = FlangeWidth[2];
		if (secondFlange > 4d * flangeThickness)
		{
			secondFlange = 4d * flangeThickness;
		}
		if (secondFlange > available)
		{
			secondFlange = available;
		}
		// Shape 0 is Width by Depth. Any other shape is a circle of diameter Width, and Depth is
		// ignored there.
		if (Shape == 0)
		{
			Energy = Width * Depth + secondFlange * FlangeThickness[2] + firstFlange * FlangeThickness[1];
			Length = 2d * (Width + Depth) + 2d * secondFlange + 2d * firstFlange;
		}
		else
		{
			Energy = Width * Width * pi * 0.25 + secondFlange * FlangeThickness[2] + firstFlange * FlangeThickness[1];
			Length = Width * pi + 2d * secondFlange + 2d * firstFlange;
		}
		if (BarLayout != 3)
		{
			SectionArea = (Width - 2d * InnerCoverX) * (Depth - 2d * InnerCoverY);
			Perimeter = 2d * (Width - 2d * InnerCoverX + (Depth - 2d * InnerCoverY));
		}
		else
		{
			SectionArea = (Width - 2d * InnerCoverX) * (Width - 2d * InnerCoverX) * pi * 0.25;
			Perimeter = (Width - 2d * InnerCoverX) * pi;
		}
		// Each lever is the larger of 0.9 times the depth and 0.72 times the dimension. With Depth
		// 500 and CoverY 50, layout 0 gives DepthY = 0.25·400 + 250 = 350, so LeverY is 360 rather
		// than 315.
		if (BarLayout == 0)
		{
			DepthY = 0.25 * (Depth - 2d * CoverY) + 0.5 * Depth;
			DepthX = Width - CoverX;
			LeverY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * DepthY > 0.72 * Depth, 0.9 * DepthY, 0.72 * Depth));
			LeverX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * DepthX > 0.72 * Width, 0.9 * DepthX, 0.72 * Width));
		}
		else if (BarLayout == 1)
		{
			DepthY = Depth - CoverY;
			DepthX = 0.25 * (Width - 2d * CoverX) + 0.5 * Width;
			LeverY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * DepthY > 0.72 * Depth, 0.9 * DepthY, 0.72 * Depth));
			LeverX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * DepthX > 0.72 * Width, 0.9 * DepthX, 0.72 * Width));
		}
		else if (BarLayout == 2)
		{
			// Averages the two bar faces by length. With Depth 500, Width 300 and covers of 50,
			// 400·(200+200)/2 = 80000 divided by 600 adds 133.3, so DepthY is 383.3.
			double perimeterSum = Depth - 2d * CoverY + (Width - 2d * CoverX);
			double firstMoment = 0.5 * (Depth - 2d * CoverY) * (0.5 * (Depth - 2d * CoverY) + (Width - 2d * CoverX));
			DepthY = 0.5 * Depth + firstMoment / perimeterSum;
			firstMoment = 0.5 * (Width - 2d * CoverX) * (0.5 * (Width - 2d * CoverX) + (Depth - 2d * CoverY));
			DepthX = 0.5 * Width + firstMoment / perimeterSum;
			LeverY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * DepthY > 0.72 * Depth, 0.9 * DepthY, 0.72 * Depth));
			LeverX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * DepthX > 0.72 * Width, 0.9 * DepthX, 0.72 * Width));
		}
		else
		{
			// Any other layout uses a ring. The depth is raised to at least 0.8 of the dimension
			// only when Shape is exactly 1.
			DepthY = 0.5 * Depth + (Depth - 2d * CoverY) / pi;
			if (Shape == 1 && DepthY < 0.8 * Depth)
			{
				DepthY = 0.8 * Depth;
			}
			DepthX = 0.5 * Width + (Width - 2d * CoverX) / pi;
			if (Shape == 1 && DepthX < 0.8 * Width)
			{
				DepthX = 0.8 * Width;
			}
		}
	}
	/// <summary>
	/// Builds the section from Shape, BarLayout, Variant and SupportMode. It sets VertexCount and
	/// StepCount, the unturned nodes, flanges and bars, Area and YieldForce, and all direction
	/// tables for angles 1 to 8. It must run again whenever any of those inputs or the dimensions
	/// change, because it allocates every working array UpdateSection indexes.
	/// </summary>
	public static void InitializeTables()
	{
		if (Shape == 0)
		{
			VertexCount = 4d;
		}
		else
		{
			VertexCount = 24d;
		}
		if (BarLayout == 0)
		{
			StepCount = 10d;
		}
		else if (BarLayout == 1)
		{
			StepCount = 10d;
		}
		else
		{
			StepCount = 20d;
		}
		// Arrays are sized count + 1 so indices run 1 to count, matching the 1-based loops
		// everywhere else.
		NodeX = new double[checked((int)Math.Round(VertexCount) + 1)];
		NodeY = new double[checked((int)Math.Round(VertexCount) + 1)];
		CornerX = new double[checked((int)Math.Round(StepCount) + 1)];
		CornerY = new double[checked((int)Math.Round(StepCount) + 1)];
		// The rectangle's corners are listed counterclockwise from the lower left, which makes the
		// area sum below positive.
		if (Shape == 0)
		{
			SectionSolver.NodeX[1] = -0.5 * Width;
			SectionSolver.NodeY[1] = -0.5 * Depth;
			SectionSolver.NodeX[2] = 0.5 * Width;
			SectionSolver.NodeY[2] = -0.5 * Depth;
			SectionSolver.NodeX[3] = 0.5 * Width;
			SectionSolver.NodeY[3] = 0.5 * Depth;
			SectionSolver.NodeX[4] = -0.5 * Width;
			SectionSolver.NodeY[4] = 0.5 * Depth;
		}
		else
		{
			// The ring's nodes are spaced at a fixed angular step starting from angle 0.
			double nodeStep = 0.26179938783333334;
			short nodeCount = checked((short)Math.Round(VertexCount));
			short node = 1;
			while (true)
			{
				if (node > nodeCount)
				{
					break;
				}
				
				double nodeAngle = checked(node - 1) * nodeStep;
				SectionSolver.NodeX[(int)node] = 0.5 * Width * Math.Cos(nodeAngle);
				SectionSolver.NodeY[(int)node] = 0.5 * Width * Math.Sin(nodeAngle);
				node = checked((short)(node + 1));
			}
		}
		double firstWidth;
		double secondWidth;
		double firstThickness;
		double secondThickness;
		// Only Variant 1 builds flanges. Flange 1 extends below -Depth/2 by its width and flange 2
		// above +Depth/2 by its width.
		if (Variant == 1)
		{
			firstWidth = SectionSolver.FlangeWidth[1];
			secondWidth = SectionSolver.FlangeWidth[2];
			firstThickness = SectionSolver.FlangeThickness[1];
			secondThickness = SectionSolver.FlangeThickness[2];
			SectionSolver.InnerY[1] = -0.5 * SectionSolver.Depth;
			SectionSolver.InnerY[2] = -0.5 * SectionSolver.Depth;
			SectionSolver.InnerY[3] = -0.5 * SectionSolver.Depth - firstWidth;
			SectionSolver.InnerY[4] = -0.5 * SectionSolver.Depth - firstWidth;
			SectionSolver.OuterY[3] = 0.5 * SectionSolver.Depth;
			SectionSolver.OuterY[4] = 0.5 * SectionSolver.Depth;
			SectionSolver.OuterY[1] = 0.5 * SectionSolver.Depth + secondWidth;
			SectionSolver.OuterY[2] = 0.5 * SectionSolver.Depth + secondWidth;
			// SupportMode 2 sets each flange against the left edge, 0 against the right edge, and
			// any other value centres it on x = 0.
			if (SupportMode == 2)
			{
				SectionSolver.InnerX[1] = -0.5 * SectionSolver.Width + firstThickness;
				SectionSolver.InnerX[2] = -0.5 * SectionSolver.Width;
				SectionSolver.InnerX[3] = -0.5 * SectionSolver.Width;
				SectionSolver.InnerX[4] = -0.5 * SectionSolver.Width + firstThickness;
				SectionSolver.OuterX[1] = -0.5 * SectionSolver.Width + secondThickness;
				SectionSolver.OuterX[2] = -0.5 * SectionSolver.Width;
				SectionSolver.OuterX[3] = -0.5 * SectionSolver.Width;
				SectionSolver.OuterX[4] = -0.5 * SectionSolver.Width + secondThickness;
			}
			else if (SupportMode == 0)
			{
				SectionSolver.InnerX[1] = 0.5 * SectionSolver.Width;
				SectionSolver.InnerX[2] = 0.5 * SectionSolver.Width - firstThickness;
				SectionSolver.InnerX[3] = 0.5 * SectionSolver.Width - firstThickness;
				SectionSolver.InnerX[4] = 0.5 * SectionSolver.Width;
				SectionSolver.OuterX[1] = 0.5 * SectionSolver.Width;
				SectionSolver.OuterX[2] = 0.5 * SectionSolver.Width - secondThickness;
				SectionSolver.OuterX[3] = 0.5 * SectionSolver.Width - secondThickness;
				SectionSolver.OuterX[4] = 0.5 * SectionSolver.Width;
			}
			else
			{
				SectionSolver.InnerX[1] = 0.5 * firstThickness;
				SectionSolver.InnerX[2] = -0.5 * firstThickness;
				SectionSolver.InnerX[3] = -0.5 * firstThickness;
				SectionSolver.InnerX[4] = 0.5 * firstThickness;
				SectionSolver.OuterX[1] = 0.5 * secondThickness;
				SectionSolver.OuterX[2] = -0.5 * secondThickness;
				SectionSolver.OuterX[3] = -0.5 * secondThickness;
				SectionSolver.OuterX[4] = 0.5 * secondThickness;
			}
		}
		else
		{
			firstWidth = 0d;
			secondWidth = 0d;
			firstThickness = 0d;
			secondThickness = 0d;
			SectionSolver.InnerY[1] = 0d;
			SectionSolver.InnerY[2] = 0d;
			SectionSolver.InnerY[3] = 0d;
			SectionSolver.InnerY[4] = 0d;
			SectionSolver.InnerX[2] = 0d;
			SectionSolver.InnerX[3] = 0d;
			SectionSolver.InnerX[1] = 0d;
			SectionSolver.InnerX[4] = 0d;
			SectionSolver.OuterY[3] = 0d;
			SectionSolver.OuterY[4] = 0d;
			SectionSolver.OuterY[1] = 0d;
			SectionSolver.OuterY[2] = 0d;
			SectionSolver.OuterX[2] = 0d;
			SectionSolver.OuterX[3] = 0d;
			SectionSolver.OuterX[1] = 0d;
			SectionSolver.OuterX[4] = 0d;
		}
		SectionSolver.Area = 0d;
		short vertexCount = checked((short)Math.Round(SectionSolver.VertexCount));
		short item = 1;
		while (true)
		{
			if (item > vertexCount)
			{
				break;
			}
			
			// Trapezoid area sum over the closed outline. For a 300 by 500 rectangle, the two
			// vertical edges each give 75000, for a total of 150000.
			if (item < SectionSolver.VertexCount)
			{
				SectionSolver.Area += checked(0.5 * (SectionSolver.NodeX[(int)item] + SectionSolver.NodeX[item + 1]) * (SectionSolver.NodeY[item + 1] - SectionSolver.NodeY[(int)item]));
			}
			else
			{
				SectionSolver.Area += 0.5 * (SectionSolver.NodeX[(int)item] + SectionSolver.NodeX[1]) * (SectionSolver.NodeY[1] - SectionSolver.NodeY[(int)item]);
			}
			item = checked((short)(item + 1));
		}
		// YieldForce takes the polygon area alone, before the flange areas are added to Area.
		SectionSolver.YieldForce = SectionSolver.Area;
		SectionSolver.Area = SectionSolver.Area + firstWidth * firstThickness + secondWidth * secondThickness;
		if (BarLayout == 0)
		{
			// Five bars per side with spacing (Depth − 2·CoverY)/5, the first half a spacing in
			// from its start point. With Depth 500 and CoverY 50, the spacing is 80 and the bars
			// sit at -160, -80, 0, 80 and 160.
			double barSpacing = (SectionSolver.Depth - 2d * SectionSolver.CoverY) / 5d;
			double barStart = -(0.5 * SectionSolver.Depth - SectionSolver.CoverY) - 0.5 * barSpacing;
			item = 1;
			do
			{
				SectionSolver.CornerX[(int)item] = -(0.5 * SectionSolver.Width - SectionSolver.CoverX);
				SectionSolver.CornerX[checked(item + 5)] = -SectionSolver.CornerX[(int)item];
				SectionSolver.CornerY[(int)item] = barStart + barSpacing * item;
				SectionSolver.CornerY[checked(item + 5)] = SectionSolver.CornerY[(int)item];
				item = checked((short)(item + 1));
			}
			while (item <= 5);
		}
		else if (BarLayout == 1)
		{
			double barSpacing = (SectionSolver.Width - 2d * SectionSolver.CoverX) / 5d;
			double barStart = -(0.5 * SectionSolver.Width - SectionSolver.CoverX) - 0.5 * barSpacing;
			item = 1;
			do
			{
				SectionSolver.CornerY[(int)item] = -(0.5 * SectionSolver.Depth - SectionSolver.CoverY);
				SectionSolver.CornerY[checked(item + 5)] = -SectionSolver.CornerY[(int)item];
				SectionSolver.CornerX[(int)item] = barStart + barSpacing * item;
				SectionSolver.CornerX[checked(item + 5)] = SectionSolver.CornerX[(int)item];
				item = checked((short)(item + 1));
			}
			while (item <= 5);
		}
		else if (BarLayout == 2)
		{
			double barSpacing = (SectionSolver.Width - 2d * SectionSolver.CoverX) / 5d;
			double barStart = -(0.5 * SectionSolver.Width - SectionSolver.CoverX) - 0.5 * barSpacing;
			item = 1;
			do
			{
				SectionSolver.CornerY[(int)item] = -(0.5 * SectionSolver.Depth - SectionSolver.CoverY);
				SectionSolver.CornerY[checked(item + 5)] = -SectionSolver.CornerY[(int)item];
				SectionSolver.CornerX[(int)item] = barStart + barSpacing * item;
				SectionSolver.CornerX[checked(item + 5)] = SectionSolver.CornerX[(int)item];
				item = checked((short)(item + 1));
			}
			while (item <= 5);
			// Layout 2 places the ten side bars in slots 11 to 20, after the ten bars along Width
			// in slots 1 to 10.
			barSpacing = (SectionSolver.Depth - 2d * SectionSolver.CoverY) / 5d;
			barStart = -(0.5 * SectionSolver.Depth - SectionSolver.CoverY) - 0.5 * barSpacing;
			item = 1;
			while (true)
			{
				SectionSolver.CornerY[checked(item + 10)] = barStart + barSpacing * item;
				checked {
					SectionSolver.CornerY[item + 15] = SectionSolver.CornerY[item + 10];
				}
				SectionSolver.CornerX[checked(item + 10)] = -(0.5 * SectionSolver.Width - SectionSolver.CoverX);
				checked {
					SectionSolver.CornerX[item + 15] = -SectionSolver.CornerX[item + 10];
				}
				item = checked((short)(item + 1));
				if (item > 5)
				{
					break;
				}
			}
		}
		else
		{
			// The ring spreads StepCount bars evenly at radius (Width − 2·CoverX)/2, starting at
			// angle 0.
			double barStep = 6.283185308 / SectionSolver.StepCount;
			double radius = 0.5 * (SectionSolver.Width - 2d * SectionSolver.CoverX);
			short barCount = checked((short)Math.Round(SectionSolver.StepCount));
			item = 1;
			while (true)
			{
				if (item > barCount)
				{
					break;
				}
				
				double barAngle = checked(item - 1) * barStep;
				SectionSolver.CornerX[(int)item] = radius * Math.Cos(barAngle);
				SectionSolver.CornerY[(int)item] = radius * Math.Sin(barAngle);
				item = checked((short)(item + 1));
			}
		}
		SectionSolver.MaxLevel = new double[9];
		SectionSolver.Residual = new double[9];
		SectionSolver.MinLevel = new double[9];
		SectionSolver.CosTable = new double[9];
		SectionSolver.SinTable = new double[9];
		SectionSolver.TopPosX = new double[5, 9];
		SectionSolver.TopPosY = new double[5, 9];
		SectionSolver.BottomPosX = new double[5, 9];
		SectionSolver.BottomPosY = new double[5, 9];
		SectionSolver.ShiftY = new double[checked((int)Math.Round(SectionSolver.VertexCount) + 1), 9];
		SectionSolver.ShiftX = new double[checked((int)Math.Round(SectionSolver.VertexCount) + 1), 9];
		SectionSolver.ZOffsetX = new double[checked((int)Math.Round(SectionSolver.StepCount) + 1), 9];
		SectionSolver.ZOffsetY = new double[checked((int)Math.Round(SectionSolver.StepCount) + 1), 9];
		SectionSolver.Extent = new double[9];
		SectionSolver.ProfileX = new double[checked((int)Math.Round(SectionSolver.VertexCount) + 1)];
		SectionSolver.ProfileY = new double[checked((int)Math.Round(SectionSolver.VertexCount) + 1)];
		SectionSolver.SurfaceX = new double[checked((int)Math.Round(SectionSolver.StepCount) + 1)];
		SectionSolver.SurfaceZ = new double[checked((int)Math.Round(SectionSolver.StepCount) + 1)];
		SectionSolver.ChordY = new double[5];
		SectionSolver.ChordX = new double[5];
		SectionSolver.SectionY = new double[5];
		SectionSolver.SectionX = new double[5];
		double directionStep = 0.26179938783333334;
		short direction = 1;
		do
		{
			SectionSolver.Residual[(int)direction] = -1d;
			SectionSolver.MaxLevel[(int)direction] = 0d;
			double minLevel = 0d;
			SectionSolver.MinLevel[(int)direction] = 0d;
			double angle;
			// Directions 1 to 7 step by the fixed angle from 0. Direction 8 uses its own fixed
			// angle instead.
			if (direction < DirectionCount)
			{
				angle = checked(direction - 1) * directionStep;
			}
			else
			{
				angle = 4.712388981;
			}
			SectionSolver.CosTable[(int)direction] = Math.Cos(angle);
			SectionSolver.SinTable[(int)direction] = Math.Sin(angle);
			short nodeTotal = checked((short)Math.Round(SectionSolver.VertexCount));
			short index = 1;
			while (true)
			{
				if (index > nodeTotal)
				{
					break;
				}
				
				// Turns each point by the direction's angle, so the second coordinate becomes the
				// height that levels and depths are measured along.
				SectionSolver.ShiftY[(int)index, (int)direction] = SectionSolver.NodeX[(int)index] * SectionSolver.CosTable[(int)direction] + SectionSolver.NodeY[(int)index] * SectionSolver.SinTable[(int)direction];
				SectionSolver.ShiftX[(int)index, (int)direction] = -SectionSolver.NodeX[(int)index] * SectionSolver.SinTable[(int)direction] + SectionSolver.NodeY[(int)index] * SectionSolver.CosTable[(int)direction];
				if (SectionSolver.ShiftX[(int)index, (int)direction] > SectionSolver.MaxLevel[(int)direction])
				{
					SectionSolver.MaxLevel[(int)direction] = SectionSolver.ShiftX[(int)index, (int)direction];
				}
				if (SectionSolver.ShiftX[(int)index, (int)direction] < minLevel)
				{
					minLevel = SectionSolver.ShiftX[(int)index, (int)direction];
				}
				index = checked((short)(index + 1));
			}
			index = 1;
			do
			{
				SectionSolver.TopPosX[(int)index, (int)direction] = SectionSolver.InnerX[(int)index] * SectionSolver.CosTable[(int)direction] + SectionSolver.InnerY[(int)index] * SectionSolver.SinTable[(int)direction];
				SectionSolver.TopPosY[(int)index, (int)direction] = -SectionSolver.InnerX[(int)index] * SectionSolver.SinTable[(int)direction] + SectionSolver.InnerY[(int)index] * SectionSolver.CosTable[(int)direction];
				if (SectionSolver.TopPosY[(int)index, (int)direction] > SectionSolver.MaxLevel[(int)direction])
				{
					SectionSolver.MaxLevel[(int)direction] = SectionSolver.TopPosY[(int)index, (int)direction];
				}
				if (SectionSolver.TopPosY[(int)index, (int)direction] < minLevel)
				{
					minLevel = SectionSolver.TopPosY[(int)index, (int)direction];
				}
				index = checked((short)(index + 1));
			}
			while (index <= 4);
			index = 1;
			do
			{
				SectionSolver.BottomPosX[(int)index, (int)direction] = SectionSolver.OuterX[(int)index] * SectionSolver.CosTable[(int)direction] + SectionSolver.OuterY[(int)index] * SectionSolver.SinTable[(int)direction];
				SectionSolver.BottomPosY[(int)index, (int)direction] = -SectionSolver.OuterX[(int)index] * SectionSolver.SinTable[(int)direction] + SectionSolver.OuterY[(int)index] * SectionSolver.CosTable[(int)direction];
				if (SectionSolver.BottomPosY[(int)index, (int)direction] > SectionSolver.MaxLevel[(int)direction])
				{
					SectionSolver.MaxLevel[(int)direction] = SectionSolver.BottomPosY[(int)index, (int)direction];
				}
				if (SectionSolver.BottomPosY[(int)index, (int)direction] < minLevel)
				{
					minLevel = SectionSolver.BottomPosY[(int)index, (int)direction];
				}
				index = checked((short)(index + 1));
			}
			while (index <= 4);
			// Extent spans the polygon and flanges only. Bars affect MinLevel but not Extent.
			SectionSolver.Extent[(int)direction] = SectionSolver.MaxLevel[(int)direction] - minLevel;
			short barTotal = checked((short)Math.Round(SectionSolver.StepCount));
			index = 1;
			while (true)
			{
				if (index > barTotal)
				{
					break;
				}
				
				SectionSolver.ZOffsetX[(int)index, (int)direction] = SectionSolver.CornerX[(int)index] * SectionSolver.CosTable[(int)direction] + SectionSolver.CornerY[(int)index] * SectionSolver.SinTable[(int)direction];
				SectionSolver.ZOffsetY[(int)index, (int)direction] = -SectionSolver.CornerX[(int)index] * SectionSolver.SinTable[(int)direction] + SectionSolver.CornerY[(int)index] * SectionSolver.CosTable[(int)direction];
				if (SectionSolver.ZOffsetY[(int)index, (int)direction] < SectionSolver.MinLevel[(int)direction])
				{
					SectionSolver.MinLevel[(int)direction] = SectionSolver.ZOffsetY[(int)index, (int)direction];
				}
				index = checked((short)(index + 1));
			}
			direction = checked((short)(direction + 1));
		}
		while (direction <= DirectionCount);
	}
	/// <summary>
	/// Returns two shifts from the flange first moment about the centre, which is zero when
	/// SupportMode is 1. shiftB is that moment over Area. shiftA is that moment times Hardening
	/// over the compressive stiffness term, or 0 for a strain of 0 or more. SupportMode 2 flips
	/// both signs. The non-zero-Variant check in ScanCandidates uses both shifts.
	/// </summary>
	public static void ComputeSensitivity(ref double strain, ref double shiftA, ref double shiftB)
	{
		double firstMoment;
		if (SupportMode == 1)
		{
			firstMoment = 0d;
		}
		else
		{
			firstMoment = SectionSolver.FlangeWidth[1] * SectionSolver.FlangeThickness[1] * 0.5 * (SectionSolver.Width - SectionSolver.FlangeThickness[1]);
			firstMoment += SectionSolver.FlangeWidth[2] * SectionSolver.FlangeThickness[2] * 0.5 * (SectionSolver.Width - SectionSolver.FlangeThickness[2]);
		}
		if (strain >= 0d)
		{
			shiftA = 0d;
		}
		else
		{
			double stiffness = SectionSolver.Area * SectionSolver.Hardening + CurrentLimit * (SectionSolver.YieldStress - SectionSolver.Hardening);
			shiftA = firstMoment * SectionSolver.Hardening / stiffness;
		}
		shiftB = firstMoment / SectionSolver.Area;
		if (SectionSolver.SupportMode == 2)
		{
			shiftA = -shiftA;
			shiftB = -shiftB;
		}
	}
	/// <summary>
	/// Picks one of three factors by comparing value with two thresholds. A value at or above
	/// FloatBufferKh[1] gives FloatBufferKg[1], a value above FloatBufferKh[2] gives
	/// FloatBufferKg[2], and anything else gives FloatBufferKg[3].
	/// </summary>
	public static double LookupFactor(ref double value)
	{
		double factor;
		if (value >= DesignModule.FloatBufferKh[1])
		{
			factor = DesignModule.FloatBufferKg[1];
		}
		else if (value > DesignModule.FloatBufferKh[2])
		{
			factor = DesignModule.FloatBufferKg[2];
		}
		else
		{
			factor = DesignModule.FloatBufferKg[3];
		}
		return factor;
	}
}
}
