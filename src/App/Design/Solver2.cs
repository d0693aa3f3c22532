/*
 * Computes how a section made of an outline, two optional side quads and a set of bars carries an
 * axial load in eight rotated directions, then checks load combinations against those results to
 * find the smallest passing ratio. Initialize must run first: it builds and rotates all geometry
 * and sizes the work arrays, while ComputeLimits separately derives fixed sizes and lever arms.
 * InitialBracket sets the ratio range and RefineBound searches it, tying Flow to ratio·BaseArea
 * and resetting BarShare before each SolveSegments call. SolveSegments runs UpdateStress for each
 * combination, which solves each direction's depth with ComputeMoment and takes moments from
 * ComputeFlux, then scores the demands with TriangleRatio or ComputeForces. All state lives in
 * static fields shared by these routines, so their calls are not independent.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace App.Design
{
	[StandardModule]
	internal sealed class Solver2
	{
		/// <summary>
		/// Number of section directions examined. Initialize places directions 1 to 7 at π/12 steps
		/// from 0 to π/2 and direction 8 at 3π/2. Every array in this class is used from index 1,
		/// so direction arrays have 9 slots.
		/// </summary>
		private const short AngleCount = 8;

		public static double InitialStress;
		public static double TotalVolume;
		public static double SectionWidth;
		public static double SectionHeight;
		public static double SectionDepth;
		public static double CoverDepth;
		public static double SpanLength;
		public static double Mass;
		public static double TimeStep;
		public static double StepRatio;
		public static double LowerLimit;
		public static double UpperLimit;
		public static double GapWidth;
		public static double Stiffness;
		public static double Damping;
		public static double Viscosity;
		public static double Breadth;
		public static double Length;
		/// <summary>
		/// Slots 1 and 2 hold the sizes of the two side quads; slot 0 is never read.
		/// </summary>
		public static double[] LoadMagnitudes = new double[3];
		public static double[] LoadOffsets = new double[3];
		public static byte LoadType;
		public static byte Mode;
		public static double Area;
		public static double BaseArea;
		public static double Perimeter;
		public static double Inertia;
		public static double Capacity;
		public static double SurfacePerimeter;
		public static double Eccentricity;
		public static short ShapeType;
		/// <summary>
		/// PointCountA is the outline point count (4 or 24) and PointCountB the bar count (10 or
		/// 20), both set by Initialize. They are stored as doubles and rounded to short wherever
		/// they bound a loop.
		/// </summary>
		public static double PointCountA;
		public static double PointCountB;
		/// <summary>
		/// Flow split evenly over the bars. ComputeMoment and ComputeFlux multiply each bar's
		/// summed stress by this value, so it must be reset whenever Flow changes.
		/// </summary>
		public static double BarShare;
		public static double[] PointsX;
		public static double[] PointsY;
		/// <summary>
		/// Four corners of each side quad. Initialize fills them only when Mode is 1 and zeroes
		/// them otherwise. A quad with all points at the origin has zero height on every edge, so
		/// it adds nothing to the sums.
		/// </summary>
		public static double[] OuterX = new double[5];
		public static double[] OuterY = new double[5];
		public static double[] InnerX = new double[5];
		public static double[] InnerY = new double[5];
		public static double[] ArcX;
		public static double[] ArcY;
		public static double[] ProfileY;
		public static double[] ProfileX;
		public static double[] LowerYs;
		public static double[] LowerXs;
		public static double[] UpperYs;
		public static double[] UpperXs;
		public static double[] SampleY;
		public static double[] SampleX;
		public static double[] DepthResults;
		public static double[] AngleCos;
		public static double[] AngleSin;
		public static double[] AngleWidth;
		/// <summary>
		/// For each outline point and direction, RotatedY holds the first rotated coordinate and
		/// RotatedX holds the second, which is the one measured against TopStress. For the quads
		/// the X arrays hold the first coordinate and the Y arrays the second.
		/// </summary>
		public static double[,] RotatedX;
		public static double[,] RotatedY;
		public static double[,] RotatedOuterY;
		public static double[,] RotatedOuterX;
		public static double[,] RotatedInnerY;
		public static double[,] RotatedInnerX;
		public static double[,] ArcRotatedY;
		public static double[,] ArcRotatedX;
		/// <summary>
		/// Per direction, MaxProjection is the highest second coordinate over the outline and quads
		/// (never below 0). MinProjection is the lowest bar position (never above 0).
		/// </summary>
		public static double[] MaxProjection;
		public static double[] MinProjection;
		public static double TopStress;
		public static double BottomStress;
		public static double MinAngle;
		public static double MaxAngle;
		public static short SectionKind;
		public static double EdgeOffsetX;
		public static double EdgeOffsetY;
		public static double InnerOffsetX;
		public static double InnerOffsetY;
		/// <summary>
		/// Flow values at MinAngle and MaxAngle. InitialBracket sets them and RefineBound reads
		/// them.
		/// </summary>
		public static double BestResponse;
		public static double UpperResponse;
		public static double Margin;
		public static double Slope;
		public static double ArmY;
		public static double ArmX;
		public static double ClampY;
		public static double ClampX;
		public static double Penalty;
		public static double Flow;
		public static double Spare;
		public static double Reserve;
		public static double Pressure;
		public static double Angle;
		/// <summary>
		/// Combination and demands that gave the largest score in the latest SolveSegments call.
		/// </summary>
		public static short BestSegment;
		public static double BestFactorA;
		public static double BestFactorB;
		public static double BestValue;
		public static double ErrorMargin;
		public static double Baseline;
		/// <summary>
		/// 0 when every checked combination scores at most 1; SolveSegments and InitialBracket set
		/// 3 otherwise.
		/// </summary>
		public static short Status;
		public static short Iterations;
		public static double Bias;
		public static double ResidualA;
		public static double ResidualB;
		public static double Damp;
		public static double Weight;
		public static short RowCount;
		public static short ColumnCount;
		public static short RowIndex;
		public static short ColumnIndex;
		/// <summary>
		/// Indexed [combination, side]. Column 1 of Demand is the axial load passed to
		/// UpdateStress. DemandUpper, DemandLower and Sensitivity give, for sides 1 and 2, the two
		/// checked values and the angle that picks the curve segment.
		/// </summary>
		public static double[,] Demand;
		public static double[,] DemandUpper;
		public static double[,] DemandLower;
		public static double[,] Sensitivity;
		public static double[,] ExtraA;
		public static double[,] ExtraB;
		public static double[,] ExtraC;
		public static double[,] ExtraD;
		public static double[] Scores;
		/// <summary>
		/// Per-direction results of UpdateStress in slots 1 to 8. Mode 0 reads slots 1 to 7 as
		/// polyline points; the other mode reads slots 7 and 8.
		/// </summary>
		public static double[] HorizontalLoads = new double[9];
		public static double[] VerticalLoads = new double[9];
		/// <summary>
		/// Working values for the six polyline segments between neighbouring directions, indexed 1
		/// to 6.
		/// </summary>
		public static double[] EdgeA = new double[7];
		public static double[] EdgeB = new double[7];
		public static double[] EdgeC = new double[7];
		public static double[] EdgeD = new double[7];
		public static double[] AngleLow = new double[7];
		public static double[] AngleHigh = new double[7];

		// The stiffener design (CombinationAnalysis) reads and sets the members above under the
		// names below; each name below is the same variable as the one it returns.
		public static double DesignLoad;

		public static short DampSegment;

		public static short WeightSegment;

		public static double EffectiveDepth { get { return DesignLoad; } set { DesignLoad = value; } }

		public static double RequiredShearSteel { get { return YieldValue; } set { YieldValue = value; } }

		public static double YieldValue;

		/// <summary>
		/// Scores every combination whose level is 1 against the current Flow and keeps the worst
		/// one in the Best fields; Status ends as 3 if that score exceeds 1. Each combination first
		/// runs UpdateStress, which rewrites HorizontalLoads and VerticalLoads for its axial load,
		/// so those arrays always match the combination being scored. worst starts just below zero,
		/// so a -1 from TriangleRatio is never kept. With no level-1 combination, the Best fields
		/// keep their earlier values.
		/// </summary>
		public static void SolveSegments()
		{
			double offset = 0.0;
			double eccentricityRatio = 0.0;
			double worst = -0.0001;
			Status = 0;
			short memberCount = DesignState.CombinationCount;
			for (short member = 1; member <= memberCount; member++)
			{
				if (DesignState.CombinationLevels[member] == 1)
				{
					double load = Demand[member, 1];
					UpdateStress(ref load, ref Scores[member]);
					if (Mode == 0)
					{
						// Mode 0 turns each pair of neighbouring directions into a segment from
						// (|H|,|V|) of one direction to that of the next, with angle
						// atan(|H|/|V|). |V| is floored at 0.0001 so the division stays finite; a
						// zero vertical value gives an angle near π/2.
						for (short edge = 1; edge <= 6; edge++)
						{
							EdgeA[edge] = Math.Abs(HorizontalLoads[edge]);
							EdgeB[edge] = Math.Abs(VerticalLoads[edge]);
							if (EdgeB[edge] < 0.0001)
							{
								EdgeB[edge] = 0.0001;
							}
							AngleLow[edge] = Math.Atan(EdgeA[edge] / EdgeB[edge]);
							EdgeC[edge] = Math.Abs(HorizontalLoads[edge + 1]);
							EdgeD[edge] = Math.Abs(VerticalLoads[edge + 1]);
							if (EdgeD[edge] < 0.0001)
							{
								EdgeD[edge] = 0.0001;
							}
							AngleHigh[edge] = Math.Atan(EdgeC[edge] / EdgeD[edge]);
						}
						for (short side = 1; side <= 2; side++)
						{
							double angle = Sensitivity[member, side];
							double upper = Math.Abs(DemandUpper[member, side]);
							double lower = Math.Abs(DemandLower[member, side]);
							// AngleHigh of segment e equals AngleLow of segment e+1, so the ranges
							// join end to end. Clamping into [AngleLow[1], AngleHigh[6]] keeps the
							// demand angle inside that joined span.
							if (angle > AngleHigh[6])
							{
								angle = AngleHigh[6];
							}
							else if (angle < AngleLow[1])
							{
								angle = AngleLow[1];
							}
							for (short edge = 1; edge <= 6; edge++)
							{
								double low = AngleLow[edge];
								double high = AngleHigh[edge];
								double edgeA = EdgeA[edge];
								double edgeC = EdgeC[edge];
								double edgeB = EdgeB[edge];
								double edgeD = EdgeD[edge];
								// Only the first segment whose angle range holds the demand is
								// scored. The break stops an angle on a shared boundary from being
								// scored twice.
								if (angle >= low & angle <= high)
								{
									double score = TriangleRatio(ref upper, ref lower, ref edgeA, ref edgeB, ref edgeC, ref edgeD);
									if (score > worst)
									{
										worst = score;
										BestSegment = member;
										BestValue = Demand[member, 1];
										BestFactorA = DemandUpper[member, side];
										BestFactorB = DemandLower[member, side];
									}
									break;
								}
							}
						}
					}
					else
					{
						// In the other mode, the capacities are directions 7 and 8 shifted by
						// load·offset and ordered so that lower ≤ upper. Example: H7 = -50, H8 =
						// 80 and offset 0 give a score of 0.5 for stress 40, and |-100/-50| = 2
						// for stress -100.
						ComputeForces(ref load, ref offset, ref eccentricityRatio);
						double lower = HorizontalLoads[7] + load * offset;
						double upper = HorizontalLoads[8] + load * offset;
						if (lower > upper)
						{
							double swap = lower;
							lower = upper;
							upper = swap;
						}
						for (short side = 1; side <= 2; side++)
						{
							double stress = DemandUpper[member, side] + load * (offset - eccentricityRatio);
							double score;
							if (stress > 0.0)
							{
								score = stress / upper;
							}
							else
							{
								score = stress / lower;
							}
							score = Math.Abs(score);
							if (score > worst)
							{
								worst = score;
								BestSegment = member;
								BestValue = Demand[member, 1];
								BestFactorA = DemandUpper[member, side];
								BestFactorB = 0.0;
							}
						}
					}
				}
			}
			// A worst score of exactly 1 still leaves Status at 0.
			if (worst > 1.0)
			{
				Status = 3;
			}
		}

		/// <summary>
		/// Finds the smallest Flow that passes SolveSegments, with Flow tied to the ratio by Flow =
		/// ratio·BaseArea. InitialBracket must first set BestResponse and UpperResponse to match
		/// MinAngle and MaxAngle. If MinAngle already passes, the search stops there. If MaxAngle
		/// fails, Flow and Angle are left at 0 and Status stays above 0. Otherwise the ratio is
		/// bisected.
		/// </summary>
		public static void RefineBound()
		{
			Flow = BestResponse;
			Angle = MinAngle;
			// BarShare must follow every change of Flow, because the section routines read
			// BarShare rather than Flow for the bar term.
			BarShare = Flow / PointCountB;
			SolveSegments();
			if (Status != 0)
			{
				double low = MinAngle;
				Flow = UpperResponse;
				Angle = MaxAngle;
				BarShare = Flow / PointCountB;
				SolveSegments();
				if (Status > 0)
				{
					Flow = 0.0;
					Angle = 0.0;
				}
				else
				{
					double high = MaxAngle;
					short segment = BestSegment;
					double factorA = BestFactorA;
					double factorB = BestFactorB;
					double value = BestValue;
					// Bisection keeps low failing and high passing. It stops once the gap is under
					// 0.00005; for example, a 0.04 gap needs 10 halvings (0.04/1024 ≈ 0.000039).
					do
					{
						DesignState.WaitWhileSuspended();
						double middle = 0.5 * (low + high);
						Flow = middle * BaseArea;
						BarShare = Flow / PointCountB;
						SolveSegments();
						if (Status != 0)
						{
							low = middle;
						}
						else
						{
							high = middle;
							// Keep the worst combination of the latest passing trial, because a
							// later failing trial overwrites the Best fields.
							segment = BestSegment;
							factorA = BestFactorA;
							factorB = BestFactorB;
							value = BestValue;
						}
					}
					while (!(high - low < 0.00005));
					// Restore the passing result. The last SolveSegments call may have been a
					// failing midpoint, which would have left Status and the Best fields set from
					// that trial.
					Status = 0;
					BestSegment = segment;
					BestFactorA = factorA;
					BestFactorB = factorB;
					BestValue = value;
					Flow = high * BaseArea;
					Angle = high;
				}
			}
		}

		/// <summary>
		/// Sets the starting Flow range for RefineBound. It raises MinAngle to the ratio that the
		/// largest compressive and largest tensile axial loads each need on their own. If either
		/// ratio is above MaxAngle, it sets Status to 3 and records that combination as the worst,
		/// with zeroed side demands. Only level-1 combinations count. The extremes start at 0, so
		/// with no positive load the tensile check uses 0 and member 0.
		/// </summary>
		public static void InitialBracket()
		{
			Status = 0;
			BestResponse = MinAngle * BaseArea;
			UpperResponse = MaxAngle * BaseArea;
			double maxLoad = 0.0;
			double minLoad = 0.0;
			short maxMember = 0;
			short minMember = 0;
			short memberCount = DesignState.CombinationCount;
			for (short member = 1; member <= memberCount; member++)
			{
				if (DesignState.CombinationLevels[member] == 1)
				{
					if (maxLoad < Demand[member, 1])
					{
						maxLoad = Demand[member, 1];
						maxMember = member;
					}
					if (minLoad > Demand[member, 1])
					{
						minLoad = Demand[member, 1];
						minMember = member;
					}
				}
			}
			// Both extreme loads are raised by 0.01%, so the resulting ratios sit just above the
			// exact limit.
			minLoad *= 1.0001;
			maxLoad *= 1.0001;
			// Solves the compressive limit used in UpdateStress, Coefficient06·(Area·Mass +
			// Flow·(TotalVolume − Mass)), with Coefficient13 as an extra factor, for Flow/BaseArea
			// at the largest compressive load.
			double ratio = (-minLoad / (DesignState.Coefficient06 * DesignState.Coefficient13) - Area * Mass) / (BaseArea * (TotalVolume - Mass));
			if (ratio > MaxAngle)
			{
				Status = 3;
				BestSegment = minMember;
				BestFactorA = 0.0;
				BestFactorB = 0.0;
				BestValue = minLoad;
			}
			else
			{
				double response = ratio * BaseArea;
				if (response > BestResponse)
				{
					BestResponse = response;
					MinAngle = ratio;
				}
				// Tensile counterpart of the previous check. It comes from UpdateStress's maxLoad
				// = Coefficient05·Flow·InitialStress, with a further 1% margin.
				ratio = 1.01 * maxLoad / (DesignState.Coefficient05 * BaseArea * InitialStress);
				if (ratio > MaxAngle)
				{
					Status = 3;
					BestSegment = maxMember;
					BestFactorA = 0.0;
					BestFactorB = 0.0;
					BestValue = maxLoad;
				}
				else
				{
					response = ratio * BaseArea;
					if (response > BestResponse)
					{
						BestResponse = response;
						MinAngle = ratio;
					}
					// Of (Breadth − EdgeOffsetX)·Length and (Length − EdgeOffsetY)·Breadth, Slope
					// and span end up as the factors of the larger product. A tie keeps the first
					// pair.
					Slope = Breadth - EdgeOffsetX;
					double span = Length;
					if (Slope * span < (Length - EdgeOffsetY) * Breadth)
					{
						Slope = Length - EdgeOffsetY;
						span = Breadth;
					}
					// Penalty is that product times the larger of 3·√MomentArm and Coefficient23,
					// divided by TotalVolume/Coefficient04. It is set only when neither load check
					// fails.
					if (3.0 * Math.Sqrt(DesignState.MomentArm) > DesignState.Coefficient23)
					{
						Penalty = 3.0 * Math.Sqrt(DesignState.MomentArm) * Slope * span / (TotalVolume / DesignState.Coefficient04);
					}
					else
					{
						Penalty = DesignState.Coefficient23 * Slope * span / (TotalVolume / DesignState.Coefficient04);
					}
				}
			}
		}

		/// <summary>
		/// For one axial load, finds in each of the eight directions the depth at which the section
		/// force matches the load. It stores the moments, rotated back, in VerticalLoads and
		/// HorizontalLoads and the depth in DepthResults. It needs the rotated geometry from
		/// Initialize and a current Flow and BarShare. load may be changed while the method runs
		/// but is restored before it returns.
		/// </summary>
		public static void UpdateStress(ref double load, ref double score)
		{
			double scale = 0.0;
			double savedLoad = 0.0;
			double force = 0.0;
			double momentX = 0.0;
			double momentY = 0.0;
			double centroid = 0.0;
			// Bar strains are clamped to [LowerLimit, UpperLimit] and turned into stress by
			// multiplying by TimeStep, so bar stress stays between -TotalVolume and InitialStress.
			UpperLimit = InitialStress / TimeStep;
			LowerLimit = -TotalVolume / TimeStep;
			// Each factor gives the depth at which the strain at BottomStress equals a target.
			// That strain is c·(span − depth)/depth, with c = Coefficient08 and span = TopStress −
			// BottomStress, so depth = span·c/(c + target). Example: c = 0.003, target 0.002 and
			// span 500 give depth 300, and strain 0.003·200/300 = 0.002.
			double upperFactor = DesignState.Coefficient08 / (DesignState.Coefficient08 + UpperLimit);
			double lowerFactor = DesignState.Coefficient08 / (DesignState.Coefficient08 + LowerLimit);
			double limitFactor = DesignState.Coefficient08 / (DesignState.Coefficient08 + DesignState.Coefficient19);
			double inverseRatio = 1.0 / StepRatio;
			// These are the bounds on the force the section can give at this Flow: minLoad is the
			// full compressive value and maxLoad the full tensile one.
			double minLoad = -DesignState.Coefficient06 * (Area * Mass + Flow * (TotalVolume - Mass));
			double maxLoad = DesignState.Coefficient05 * Flow * InitialStress;
			bool scaled = false;
			// Above 95% of maxLoad, the search runs at exactly 95% and the outputs are scaled by
			// 20·(1 − load/maxLoad). The scale falls from 1 at 95% to 0 at maxLoad and goes
			// negative beyond it; for example, a load at 97.5% gives 0.5.
			if (load > 0.95 * maxLoad)
			{
				if (maxLoad > 0.0001)
				{
					scale = 20.0 * (1.0 - load / maxLoad);
				}
				else
				{
					scale = 0.0;
				}
				savedLoad = load;
				load = 0.95 * maxLoad;
				scaled = true;
			}
			for (short index = 1; index <= AngleCount; index++)
			{
				DesignState.WaitWhileSuspended();
				TopStress = MaxProjection[index];
				BottomStress = MinProjection[index];
				// Copy this direction's rotated geometry into the work arrays that ComputeMoment
				// and ComputeFlux read. The outline coordinates are crossed so that ProfileY holds
				// the depth coordinate.
				short pointCount = checked((short)Math.Round(PointCountA));
				for (short p = 1; p <= pointCount; p++)
				{
					ProfileX[p] = RotatedY[p, index];
					ProfileY[p] = RotatedX[p, index];
				}
				for (short p = 1; p <= 4; p++)
				{
					UpperXs[p] = RotatedOuterX[p, index];
					UpperYs[p] = RotatedOuterY[p, index];
				}
				for (short p = 1; p <= 4; p++)
				{
					LowerXs[p] = RotatedInnerX[p, index];
					LowerYs[p] = RotatedInnerY[p, index];
				}
				double width = AngleWidth[index];
				short barCount = checked((short)Math.Round(PointCountB));
				for (short p = 1; p <= barCount; p++)
				{
					SampleX[p] = ArcRotatedX[p, index];
					SampleY[p] = ArcRotatedY[p, index];
				}
				// The first trial depth is where the BottomStress fiber reaches UpperLimit, with
				// the force scaled by Coefficient06. If it already matches the load within 0.0001,
				// no search runs and factor stays Coefficient06.
				double depth = (TopStress - BottomStress) * upperFactor;
				ComputeMoment(ref force, ref depth);
				double factor = DesignState.Coefficient06;
				force = DesignState.Coefficient06 * force;
				if (!(Math.Abs(force - load) < 0.0001))
				{
					double lowForce;
					double lowDepth;
					double highForce;
					double highDepth;
					// Build the bracket. A force below the load pairs with maxLoad at depth 0. A
					// force above it pairs with minLoad at the LowerLimit depth, which is never
					// less than width/StepRatio.
					if (force < load)
					{
						lowForce = force;
						lowDepth = depth;
						highForce = maxLoad;
						highDepth = 0.0;
					}
					else
					{
						highForce = force;
						highDepth = depth;
						lowForce = minLoad;
						double limitDepth = (TopStress - BottomStress) * lowerFactor;
						if (limitDepth < width * inverseRatio)
						{
							limitDepth = width * inverseRatio;
						}
						lowDepth = limitDepth;
					}
					// The second trial uses the Coefficient19 depth with the force scaled by
					// Coefficient05, and it replaces whichever bracket end it falls on. A match
					// within 0.0001 also ends the search here, with factor Coefficient05.
					depth = (TopStress - BottomStress) * limitFactor;
					ComputeMoment(ref force, ref depth);
					factor = DesignState.Coefficient05;
					force = DesignState.Coefficient05 * force;
					if (!(Math.Abs(force - load) < 0.0001))
					{
						if (force > load)
						{
							highForce = force;
							highDepth = depth;
						}
						else
						{
							lowForce = force;
							lowDepth = depth;
						}
						int iteration = 0;
						while (true)
						{
							iteration = checked(iteration + 1);
							// The loop alternates a secant (false position) step with a bisection
							// step. The bisection step guarantees the bracket shrinks even when
							// the secant step stalls. There is no iteration cap; the loop ends
							// when the force is within 0.0001 of load or the bracket can no longer
							// be split.
							if (iteration % 2 == 0)
							{
								// False-position depth. Example: lowForce -100 at depth 200,
								// highForce 50 at depth 100 and load 0 give (50·200 + 100·100)/150
								// ≈ 133.3.
								depth = (highForce - load) * lowDepth + (load - lowForce) * highDepth;
								depth /= highForce - lowForce;
							}
							else
							{
								depth = 0.5 * (highDepth + lowDepth);
							}
							double strain = ComputeMoment(ref force, ref depth);
							// During the search the scale is ForceCalc.UnitDamping of the largest
							// bar strain that ComputeMoment returns, so factor changes with depth.
							factor = ForceCalc.UnitDamping(ref strain);
							force = factor * force;
							// A depth equal to a bracket end means the step made no progress in
							// floating point, so the loop stops instead of repeating it.
							if (Math.Abs(load - force) < 0.0001 || depth == lowDepth || depth == highDepth)
							{
								break;
							}
							if (force < load)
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
				// ComputeFlux at the final depth gives momentX and momentY in rotated axes. They
				// are scaled by factor and turned back with the inverse of Initialize's rotation
				// before being stored.
				ComputeFlux(ref force, ref momentX, ref momentY, ref centroid, ref depth);
				if (scaled)
				{
					momentX *= scale;
					momentY *= scale;
					depth *= scale;
				}
				VerticalLoads[index] = factor * (momentX * AngleCos[index] - momentY * AngleSin[index]);
				HorizontalLoads[index] = factor * (momentX * AngleSin[index] + momentY * AngleCos[index]);
				DepthResults[index] = depth;
			}
			// Restore the caller's load; SolveSegments later passes it to ComputeForces.
			if (scaled)
			{
				load = savedLoad;
			}
		}

		/// <summary>
		/// Returns the polar angle of (x, y), built case by case, with any coordinate within 0.0001
		/// of zero treated as zero. Examples: (1, 1) gives atan(1) ≈ 0.785 and (1, −1) gives
		/// 6.283185308 − 0.785 ≈ 5.498. (−1, −1) gives 0.785 + DesignState.PiApprox, (−1, 1) gives
		/// 5.498 − DesignState.PiApprox, and the origin gives 0.
		/// </summary>
		public static double ComputeAngle(ref double x, ref double y)
		{
			double result;
			if (Math.Abs(x) < 0.0001 & Math.Abs(y) < 0.0001)
			{
				result = 0.0;
			}
			else if (Math.Abs(x) < 0.0001)
			{
				result = 1.570796327;
				if (y < 0.0)
				{
					result += DesignState.PiApprox;
				}
			}
			else if (Math.Abs(y) < 0.0001)
			{
				result = 0.0;
				if (x < 0.0)
				{
					result += DesignState.PiApprox;
				}
			}
			else
			{
				result = Math.Atan(y / x);
				if (result > 0.0)
				{
					if (y < 0.0)
					{
						result += DesignState.PiApprox;
					}
				}
				else
				{
					result = 6.283185308 + result;
					if (x < 0.0)
					{
						result -= DesignState.PiApprox;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Tests whether the point lies on the segment from start to end, within 0.0001. It returns
		/// true near either end. Otherwise the point must lie inside the segment's bounding box,
		/// and its distances to both ends must add up to the segment length. Example: start (0,0),
		/// end (4,0) and point (1,0) give 4 − 1 − 3 = 0, so true. The point (1, 0.1) fails the box
		/// test because maxY is 0.
		/// </summary>
		public static bool TriangleContains(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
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
			if (Math.Abs(toStartX) < 0.0001 & Math.Abs(toStartY) < 0.0001 || Math.Abs(toEndX) < 0.0001 & Math.Abs(toEndY) < 0.0001)
			{
				result = true;
			}
			else if (pointX >= minX & pointX <= maxX & pointY >= minY & pointY <= maxY)
			{
				// spanX and spanY equal |Δx| and |Δy| of the segment, so the first root is the
				// segment length.
				double spanX = maxX - minX;
				double spanY = maxY - minY;
				result = (Math.Abs(Math.Pow(spanX * spanX + spanY * spanY, 0.5) - Math.Pow(toStartX * toStartX + toStartY * toStartY, 0.5) - Math.Pow(toEndX * toEndX + toEndY * toEndY, 0.5)) < 0.0001);
			}
			return result;
		}

		/// <summary>
		/// Scores a point against a segment as seen from the origin. The result is 1 if the point
		/// is on the segment and 0 at the origin. Otherwise it is |point| / |crossing|, where the
		/// ray from the origin through the point meets the line through start and end. It stays −1
		/// when the point's angle is outside the segment's range or no crossing is found on that
		/// ray. Example: segment (2,0)–(0,2) and point (2,2) give crossing (1,1) and result √(8/2)
		/// = 2.
		/// </summary>
		public static double TriangleRatio(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
		{
			double result = -1.0;
			if (TriangleContains(ref pointX, ref pointY, ref startX, ref startY, ref endX, ref endY))
			{
				result = 1.0;
			}
			else if (Math.Abs(pointX) < 0.0001 & Math.Abs(pointY) < 0.0001)
			{
				result = 0.0;
			}
			else
			{
				double startAngle = ComputeAngle(ref startX, ref startY);
				double endAngle = ComputeAngle(ref endX, ref endY);
				double pointAngle = ComputeAngle(ref pointX, ref pointY);
				double lowAngle = startAngle;
				double highAngle = endAngle;
				if (lowAngle > highAngle)
				{
					lowAngle = endAngle;
					highAngle = startAngle;
				}
				// Equal end angles, which occur for a segment lying on a ray through the origin,
				// give no ratio and leave the result at −1.
				if (!(lowAngle == highAngle) & pointAngle >= lowAngle & pointAngle <= highAngle)
				{
					double crossX;
					double crossY;
					// For a non-vertical line, intersect y = slope·x + intercept with the ray y =
					// (pointY/pointX)·x. When pointX is near zero the ray is vertical and crossX
					// is 0.
					if (Math.Abs(endX - startX) > 0.0001)
					{
						double slope = (endY - startY) / (endX - startX);
						double intercept = startY - slope * startX;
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
					double crossSquared = crossX * crossX + crossY * crossY;
					if (crossSquared > 0.0001)
					{
						double crossAngle = ComputeAngle(ref crossX, ref crossY);
						// Matching angles rule out a crossing on the opposite side of the origin,
						// which lies on the same line but in the other direction.
						if (Math.Abs(pointAngle - crossAngle) < 0.0001)
						{
							double pointSquared = pointX * pointX + pointY * pointY;
							result = Math.Pow(pointSquared / crossSquared, 0.5);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same force sum as ComputeMoment for the given depth. It also gives momentX
		/// (force times the depth coordinate), momentY (minus force times the cross coordinate) and
		/// the centroid of positive-strain bar stresses, measured down from TopStress. Any change
		/// to the block or bar rules must be made here and in ComputeMoment alike, or the stored
		/// moments will not match the solved depth.
		/// </summary>
		public static void ComputeFlux(ref double force, ref double momentX, ref double momentY, ref double centroid, ref double depth)
		{
			double limitDepth = TopStress - depth * StepRatio;
			double neutral = TopStress - depth;
			force = 0.0;
			momentX = 0.0;
			momentY = 0.0;
			short pointCount = checked((short)Math.Round(PointCountA));
			double x1;
			double y1;
			double x2;
			double y2;
			double startX;
			double startHeight;
			double endX;
			double endHeight;
			object height;
			for (short i = 1; i <= pointCount; i++)
			{
				x1 = ProfileX[i];
				y1 = ProfileY[i];
				if (i < PointCountA)
				{
					x2 = ProfileX[i + 1];
					y2 = ProfileY[i + 1];
				}
				else
				{
					x2 = ProfileX[1];
					y2 = ProfileY[1];
				}
				if (y2 > neutral | y1 > neutral && y2 > limitDepth | y1 > limitDepth)
				{
					if (y1 < limitDepth)
					{
						startX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						startHeight = limitDepth - neutral;
					}
					else
					{
						startX = x1;
						startHeight = y1 - neutral;
					}
					if (y2 < limitDepth)
					{
						endX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						endHeight = limitDepth - neutral;
					}
					else
					{
						endX = x2;
						endHeight = y2 - neutral;
					}
					height = endHeight - startHeight;
					// Exact integrals over the kept part of this edge, with heights measured from
					// neutral. The force term is −Mass·Δh·(x1+x2)/2, the momentX term is
					// −Mass·Δh·(2x1h1 + 2x2h2 + h1x2 + h2x1)/6, and the momentY term is
					// Mass·Δh·(x1² + x1x2 + x2²)/6.
					force = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(force, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), startX + endX), 2.0)));
					momentX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(momentX, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), 2.0 * startX * startHeight + 2.0 * endX * endHeight + startHeight * endX + endHeight * startX), 6.0)));
					momentY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.AddObject(momentY, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), startX * startX + endX * endX + startX * endX), 6.0)));
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				x1 = UpperXs[i];
				y1 = UpperYs[i];
				if (i < 4)
				{
					x2 = UpperXs[i + 1];
					y2 = UpperYs[i + 1];
				}
				else
				{
					x2 = UpperXs[1];
					y2 = UpperYs[1];
				}
				if (y2 > neutral | y1 > neutral && y2 > limitDepth | y1 > limitDepth)
				{
					if (y1 < limitDepth)
					{
						startX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						startHeight = limitDepth - neutral;
					}
					else
					{
						startX = x1;
						startHeight = y1 - neutral;
					}
					if (y2 < limitDepth)
					{
						endX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						endHeight = limitDepth - neutral;
					}
					else
					{
						endX = x2;
						endHeight = y2 - neutral;
					}
					height = endHeight - startHeight;
					force = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(force, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), startX + endX), 2.0)));
					momentX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(momentX, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), 2.0 * startX * startHeight + 2.0 * endX * endHeight + startHeight * endX + endHeight * startX), 6.0)));
					momentY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.AddObject(momentY, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), startX * startX + endX * endX + startX * endX), 6.0)));
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				x1 = LowerXs[i];
				y1 = LowerYs[i];
				if (i < 4)
				{
					x2 = LowerXs[i + 1];
					y2 = LowerYs[i + 1];
				}
				else
				{
					x2 = LowerXs[1];
					y2 = LowerYs[1];
				}
				if (y2 > neutral | y1 > neutral && y2 > limitDepth | y1 > limitDepth)
				{
					if (y1 < limitDepth)
					{
						startX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						startHeight = limitDepth - neutral;
					}
					else
					{
						startX = x1;
						startHeight = y1 - neutral;
					}
					if (y2 < limitDepth)
					{
						endX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						endHeight = limitDepth - neutral;
					}
					else
					{
						endX = x2;
						endHeight = y2 - neutral;
					}
					height = endHeight - startHeight;
					force = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(force, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), startX + endX), 2.0)));
					momentX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.SubtractObject(momentX, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), 2.0 * startX * startHeight + 2.0 * endX * endHeight + startHeight * endX + endHeight * startX), 6.0)));
					momentY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.AddObject(momentY, Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Mass, height), startX * startX + endX * endX + startX * endX), 6.0)));
				}
			}
			// Heights were measured from neutral. Adding force·neutral moves momentX to the origin
			// of the depth coordinate before the bars are added with absolute coordinates.
			momentX = momentX + force * neutral;
			double compression = 0.0;
			double compressionMoment = 0.0;
			double barForce = 0.0;
			double barMomentX = 0.0;
			double barMomentY = 0.0;
			short barCount = checked((short)Math.Round(PointCountB));
			for (short i = 1; i <= barCount; i++)
			{
				double strain = -(SampleY[i] - neutral) * DesignState.Coefficient08 / depth;
				if (strain > UpperLimit)
				{
					strain = UpperLimit;
				}
				else if (strain < LowerLimit)
				{
					strain = LowerLimit;
				}
				double stress = strain * TimeStep;
				if (strain > 0.0)
				{
					compression += stress;
					compressionMoment += stress * (TopStress - SampleY[i]);
				}
				// Unlike ComputeMoment, compression and its moment are summed before Mass is
				// added, so centroid leaves that term out.
				if (SampleY[i] - neutral > (1.0 - StepRatio) * depth)
				{
					stress += Mass;
				}
				barForce += stress;
				barMomentX += stress * SampleY[i];
				barMomentY -= stress * SampleX[i];
			}
			force = force + barForce * BarShare;
			momentX = momentX + barMomentX * BarShare;
			momentY = momentY + barMomentY * BarShare;
			compression *= BarShare;
			compressionMoment *= BarShare;
			// If the total positive-strain stress is 0.001 or less, the centroid falls back to the
			// full TopStress − BottomStress span.
			if (compression > 0.001)
			{
				centroid = compressionMoment / compression;
			}
			else
			{
				centroid = TopStress - BottomStress;
			}
		}

		/// <summary>
		/// Returns, through force, the section force for a trial depth, and returns the largest bar
		/// strain, which is at least −Coefficient08. The neutral axis lies depth below TopStress. A
		/// uniform −Mass acts on the outline and both quads above limitDepth = TopStress −
		/// depth·StepRatio. Each bar adds a linear strain, turned into a clamped stress and
		/// multiplied by BarShare. depth is a divisor, so callers pass nonzero values.
		/// </summary>
		public static double ComputeMoment(ref double force, ref double depth)
		{
			double maxStrain = -DesignState.Coefficient08;
			double limitDepth = TopStress - depth * StepRatio;
			double neutral = TopStress - depth;
			force = 0.0;
			short pointCount = checked((short)Math.Round(PointCountA));
			double x1;
			double y1;
			double x2;
			double y2;
			double startX;
			double startHeight;
			double endX;
			double endHeight;
			double height;
			for (short i = 1; i <= pointCount; i++)
			{
				x1 = ProfileX[i];
				y1 = ProfileY[i];
				if (i < PointCountA)
				{
					x2 = ProfileX[i + 1];
					y2 = ProfileY[i + 1];
				}
				else
				{
					x2 = ProfileX[1];
					y2 = ProfileY[1];
				}
				// An edge counts only if one end lies above limitDepth; when StepRatio ≤ 1 and
				// depth > 0, that also implies the first test. Ends below limitDepth are moved
				// along the edge to limitDepth. Each interpolation runs only when the other end is
				// strictly above, so y2 − y1 is never zero.
				if (y2 > neutral | y1 > neutral && y2 > limitDepth | y1 > limitDepth)
				{
					if (y1 < limitDepth)
					{
						startX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						startHeight = limitDepth - neutral;
					}
					else
					{
						startX = x1;
						startHeight = y1 - neutral;
					}
					if (y2 < limitDepth)
					{
						endX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						endHeight = limitDepth - neutral;
					}
					else
					{
						endX = x2;
						endHeight = y2 - neutral;
					}
					height = endHeight - startHeight;
					// Summing −Mass·Δh·(mean x) around a closed polygon is Green's theorem for its
					// area. Initialize lists the outline and quads counterclockwise, so the total
					// is −Mass times the area above limitDepth. The closing stretch along
					// limitDepth has Δh = 0, so leaving out edges wholly below it changes nothing.
					force = force - Mass * height * (startX + endX) / 2.0;
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				x1 = UpperXs[i];
				y1 = UpperYs[i];
				if (i < 4)
				{
					x2 = UpperXs[i + 1];
					y2 = UpperYs[i + 1];
				}
				else
				{
					x2 = UpperXs[1];
					y2 = UpperYs[1];
				}
				if (y2 > neutral | y1 > neutral && y2 > limitDepth | y1 > limitDepth)
				{
					if (y1 < limitDepth)
					{
						startX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						startHeight = limitDepth - neutral;
					}
					else
					{
						startX = x1;
						startHeight = y1 - neutral;
					}
					if (y2 < limitDepth)
					{
						endX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						endHeight = limitDepth - neutral;
					}
					else
					{
						endX = x2;
						endHeight = y2 - neutral;
					}
					height = endHeight - startHeight;
					force = force - Mass * height * (startX + endX) / 2.0;
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				x1 = LowerXs[i];
				y1 = LowerYs[i];
				if (i < 4)
				{
					x2 = LowerXs[i + 1];
					y2 = LowerYs[i + 1];
				}
				else
				{
					x2 = LowerXs[1];
					y2 = LowerYs[1];
				}
				if (y2 > neutral | y1 > neutral && y2 > limitDepth | y1 > limitDepth)
				{
					if (y1 < limitDepth)
					{
						startX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						startHeight = limitDepth - neutral;
					}
					else
					{
						startX = x1;
						startHeight = y1 - neutral;
					}
					if (y2 < limitDepth)
					{
						endX = ((limitDepth - y1) * x2 + (y2 - limitDepth) * x1) / (y2 - y1);
						endHeight = limitDepth - neutral;
					}
					else
					{
						endX = x2;
						endHeight = y2 - neutral;
					}
					height = endHeight - startHeight;
					force = force - Mass * height * (startX + endX) / 2.0;
				}
			}
			double barForce = 0.0;
			double strainFactor = DesignState.Coefficient08 / depth;
			double yieldDepth = (1.0 - StepRatio) * depth;
			short barCount = checked((short)Math.Round(PointCountB));
			for (short i = 1; i <= barCount; i++)
			{
				// Strain is −Coefficient08 at TopStress and rises linearly downward, reaching
				// Coefficient08 at 2·depth below TopStress. maxStrain keeps the raw value, taken
				// before clamping.
				double strain = -(SampleY[i] - neutral) * strainFactor;
				if (maxStrain < strain)
				{
					maxStrain = strain;
				}
				if (strain > UpperLimit)
				{
					strain = UpperLimit;
				}
				else if (strain < LowerLimit)
				{
					strain = LowerLimit;
				}
				double stress = strain * TimeStep;
				// This test is SampleY > limitDepth. A bar inside the −Mass block gets Mass added
				// back, offsetting what the block already counted over its share.
				if (SampleY[i] - neutral > yieldDepth)
				{
					stress += Mass;
				}
				barForce += stress;
			}
			force = force + barForce * BarShare;
			return maxStrain;
		}

		/// <summary>
		/// Derives sizes from Length, Breadth and the two side loads. Capacity and SurfacePerimeter
		/// cover the outline plus the clipped side lengths. Inertia and Perimeter cover the outline
		/// inset by InnerOffsetX/Y. ArmX, ArmY, ClampX and ClampY depend on SectionKind.
		/// </summary>
		public static void ComputeLimits()
		{
			double pi = 4.0 * Math.Atan(1.0);
			double offset = LoadOffsets[1];
			double available = Length - offset;
			if (LoadType == 1)
			{
				available = 0.5 * available;
			}
			// Each side length is the smallest of its magnitude, four times its offset, and the
			// room Length − offset (halved when LoadType is 1). Example: offset 100, Length 1000,
			// LoadType 1 and magnitude 500 give min(500, 400, 450) = 400.
			double firstLength = LoadMagnitudes[1];
			if (firstLength > 4.0 * offset)
			{
				firstLength = 4.0 * offset;
			}
			if (firstLength > available)
			{
				firstLength = available;
			}
			offset = LoadOffsets[2];
			available = Length - offset;
			if (LoadType == 1)
			{
				available = 0.5 * available;
			}
			double secondLength = LoadMagnitudes[2];
			if (secondLength > 4.0 * offset)
			{
				secondLength = 4.0 * offset;
			}
			if (secondLength > available)
			{
				secondLength = available;
			}
			// ShapeType 0 uses a Length × Breadth rectangle; any other value uses a circle of
			// diameter Length.
			if (ShapeType == 0)
			{
				Capacity = Length * Breadth + secondLength * LoadOffsets[2] + firstLength * LoadOffsets[1];
				SurfacePerimeter = 2.0 * (Length + Breadth) + 2.0 * secondLength + 2.0 * firstLength;
			}
			else
			{
				Capacity = Length * Length * pi * 0.25 + secondLength * LoadOffsets[2] + firstLength * LoadOffsets[1];
				SurfacePerimeter = Length * pi + 2.0 * secondLength + 2.0 * firstLength;
			}
			if (SectionKind != 3)
			{
				Inertia = (Length - 2.0 * InnerOffsetY) * (Breadth - 2.0 * InnerOffsetX);
				Perimeter = 2.0 * (Length - 2.0 * InnerOffsetY + (Breadth - 2.0 * InnerOffsetX));
			}
			else
			{
				Inertia = (Length - 2.0 * InnerOffsetY) * (Length - 2.0 * InnerOffsetY) * pi * 0.25;
				Perimeter = (Length - 2.0 * InnerOffsetY) * pi;
			}
			if (SectionKind == 0)
			{
				ArmX = 0.25 * (Breadth - 2.0 * EdgeOffsetX) + 0.5 * Breadth;
				ArmY = Length - EdgeOffsetY;
				// Each clamp is the larger of 0.9·arm and 0.72 times the matching side.
				ClampX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ArmX > 0.72 * Breadth, 0.9 * ArmX, 0.72 * Breadth));
				ClampY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ArmY > 0.72 * Length, 0.9 * ArmY, 0.72 * Length));
			}
			else if (SectionKind == 1)
			{
				ArmX = Breadth - EdgeOffsetX;
				ArmY = 0.25 * (Length - 2.0 * EdgeOffsetY) + 0.5 * Length;
				ClampX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ArmX > 0.72 * Breadth, 0.9 * ArmX, 0.72 * Breadth));
				ClampY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ArmY > 0.72 * Length, 0.9 * ArmY, 0.72 * Length));
			}
			else if (SectionKind == 2)
			{
				// With a = Breadth − 2·EdgeOffsetX and b = Length − 2·EdgeOffsetY, ArmX is
				// Breadth/2 plus the mean of kind 0's offset a/4 and kind 1's offset a/2, weighted
				// by a and b; ArmY is built the same way.
				double combined = Breadth - 2.0 * EdgeOffsetX + (Length - 2.0 * EdgeOffsetY);
				double moment = 0.5 * (Breadth - 2.0 * EdgeOffsetX) * (0.5 * (Breadth - 2.0 * EdgeOffsetX) + (Length - 2.0 * EdgeOffsetY));
				ArmX = 0.5 * Breadth + moment / combined;
				moment = 0.5 * (Length - 2.0 * EdgeOffsetY) * (0.5 * (Length - 2.0 * EdgeOffsetY) + (Breadth - 2.0 * EdgeOffsetX));
				ArmY = 0.5 * Length + moment / combined;
				ClampX = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ArmX > 0.72 * Breadth, 0.9 * ArmX, 0.72 * Breadth));
				ClampY = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ArmY > 0.72 * Length, 0.9 * ArmY, 0.72 * Length));
			}
			else
			{
				// Other kinds put the arm at half the side plus the inset side divided by π,
				// floored at 0.8 of the side for ShapeType 1. ClampX and ClampY are left unchanged
				// on this path.
				ArmX = 0.5 * Breadth + (Breadth - 2.0 * EdgeOffsetX) / pi;
				if (ShapeType == 1 && ArmX < 0.8 * Breadth)
				{
					ArmX = 0.8 * Breadth;
				}
				ArmY = 0.5 * Length + (Length - 2.0 * EdgeOffsetY) / pi;
				if (ShapeType == 1 && ArmY < 0.8 * Length)
				{
					ArmY = 0.8 * Length;
				}
			}
		}

		/// <summary>
		/// Builds all section geometry and must run before the other routines, because it sizes
		/// every work array from PointCountA and PointCountB. It lays out the outline, the side
		/// quads when Mode is 1, and the bars by SectionKind, then computes Area and BaseArea.
		/// Finally it rotates everything into the eight directions and records the extents of each
		/// direction.
		/// </summary>
		public static void Initialize()
		{
			if (ShapeType == 0)
			{
				PointCountA = 4.0;
			}
			else
			{
				PointCountA = 24.0;
			}
			if (SectionKind == 0)
			{
				PointCountB = 10.0;
			}
			else if (SectionKind == 1)
			{
				PointCountB = 10.0;
			}
			else
			{
				PointCountB = 20.0;
			}
			PointsX = new double[checked((int)Math.Round(PointCountA) + 1)];
			PointsY = new double[checked((int)Math.Round(PointCountA) + 1)];
			ArcX = new double[checked((int)Math.Round(PointCountB) + 1)];
			ArcY = new double[checked((int)Math.Round(PointCountB) + 1)];
			if (ShapeType == 0)
			{
				PointsX[1] = -0.5 * Length;
				PointsY[1] = -0.5 * Breadth;
				PointsX[2] = 0.5 * Length;
				PointsY[2] = -0.5 * Breadth;
				PointsX[3] = 0.5 * Length;
				PointsY[3] = 0.5 * Breadth;
				PointsX[4] = -0.5 * Length;
				PointsY[4] = 0.5 * Breadth;
			}
			else
			{
				// π/12, so 24 points cover the full circle.
				double step = 0.26179938783333334;
				short cornerCount = checked((short)Math.Round(PointCountA));
				for (short index = 1; index <= cornerCount; index++)
				{
					double angle = (index - 1) * step;
					PointsX[index] = 0.5 * Length * Math.Cos(angle);
					PointsY[index] = 0.5 * Length * Math.Sin(angle);
				}
			}
			double firstMagnitude;
			double secondMagnitude;
			double firstOffset;
			double secondOffset;
			// The quads sit below and above the outline in the second coordinate, with thickness
			// from LoadMagnitudes and width from LoadOffsets. LoadType 2 places them at the
			// −Length/2 end, 0 at the +Length/2 end, and any other value centres them.
			if (Mode == 1)
			{
				firstMagnitude = LoadMagnitudes[1];
				secondMagnitude = LoadMagnitudes[2];
				firstOffset = LoadOffsets[1];
				secondOffset = LoadOffsets[2];
				OuterY[1] = -0.5 * Breadth;
				OuterY[2] = -0.5 * Breadth;
				OuterY[3] = -0.5 * Breadth - firstMagnitude;
				OuterY[4] = -0.5 * Breadth - firstMagnitude;
				InnerY[3] = 0.5 * Breadth;
				InnerY[4] = 0.5 * Breadth;
				InnerY[1] = 0.5 * Breadth + secondMagnitude;
				InnerY[2] = 0.5 * Breadth + secondMagnitude;
				if (LoadType == 2)
				{
					OuterX[1] = -0.5 * Length + firstOffset;
					OuterX[2] = -0.5 * Length;
					OuterX[3] = -0.5 * Length;
					OuterX[4] = -0.5 * Length + firstOffset;
					InnerX[1] = -0.5 * Length + secondOffset;
					InnerX[2] = -0.5 * Length;
					InnerX[3] = -0.5 * Length;
					InnerX[4] = -0.5 * Length + secondOffset;
				}
				else if (LoadType == 0)
				{
					OuterX[1] = 0.5 * Length;
					OuterX[2] = 0.5 * Length - firstOffset;
					OuterX[3] = 0.5 * Length - firstOffset;
					OuterX[4] = 0.5 * Length;
					InnerX[1] = 0.5 * Length;
					InnerX[2] = 0.5 * Length - secondOffset;
					InnerX[3] = 0.5 * Length - secondOffset;
					InnerX[4] = 0.5 * Length;
				}
				else
				{
					OuterX[1] = 0.5 * firstOffset;
					OuterX[2] = -0.5 * firstOffset;
					OuterX[3] = -0.5 * firstOffset;
					OuterX[4] = 0.5 * firstOffset;
					InnerX[1] = 0.5 * secondOffset;
					InnerX[2] = -0.5 * secondOffset;
					InnerX[3] = -0.5 * secondOffset;
					InnerX[4] = 0.5 * secondOffset;
				}
			}
			else
			{
				firstMagnitude = 0.0;
				secondMagnitude = 0.0;
				firstOffset = 0.0;
				secondOffset = 0.0;
				OuterY[1] = 0.0;
				OuterY[2] = 0.0;
				OuterY[3] = 0.0;
				OuterY[4] = 0.0;
				OuterX[2] = 0.0;
				OuterX[3] = 0.0;
				OuterX[1] = 0.0;
				OuterX[4] = 0.0;
				InnerY[3] = 0.0;
				InnerY[4] = 0.0;
				InnerY[1] = 0.0;
				InnerY[2] = 0.0;
				InnerX[2] = 0.0;
				InnerX[3] = 0.0;
				InnerX[1] = 0.0;
				InnerX[4] = 0.0;
			}
			Area = 0.0;
			short pointTotal = checked((short)Math.Round(PointCountA));
			// Trapezoid (shoelace) area of the counterclockwise outline. For the rectangle the
			// four terms are 0, L·B/2, 0 and L·B/2, giving L·B. BaseArea keeps the outline alone,
			// while Area adds the two quads.
			for (short index = 1; index <= pointTotal; index++)
			{
				if (index < PointCountA)
				{
					Area += 0.5 * (PointsX[index] + PointsX[index + 1]) * (PointsY[index + 1] - PointsY[index]);
				}
				else
				{
					Area += 0.5 * (PointsX[index] + PointsX[1]) * (PointsY[1] - PointsY[index]);
				}
			}
			BaseArea = Area;
			Area = Area + firstMagnitude * firstOffset + secondMagnitude * secondOffset;
			double spacing;
			double start;
			// Bars sit at the centres of five equal slots along each inset face. Example: Breadth
			// 300 and EdgeOffsetX 50 give spacing 40 and positions −80, −40, 0, 40 and 80.
			if (SectionKind == 0)
			{
				spacing = (Breadth - 2.0 * EdgeOffsetX) / 5.0;
				start = -(0.5 * Breadth - EdgeOffsetX) - 0.5 * spacing;
				for (short index = 1; index <= 5; index++)
				{
					ArcX[index] = -(0.5 * Length - EdgeOffsetY);
					ArcX[index + 5] = -ArcX[index];
					ArcY[index] = start + spacing * index;
					ArcY[index + 5] = ArcY[index];
				}
			}
			else if (SectionKind == 1)
			{
				spacing = (Length - 2.0 * EdgeOffsetY) / 5.0;
				start = -(0.5 * Length - EdgeOffsetY) - 0.5 * spacing;
				for (short index = 1; index <= 5; index++)
				{
					ArcY[index] = -(0.5 * Breadth - EdgeOffsetX);
					ArcY[index + 5] = -ArcY[index];
					ArcX[index] = start + spacing * index;
					ArcX[index + 5] = ArcX[index];
				}
			}
			else if (SectionKind == 2)
			{
				spacing = (Length - 2.0 * EdgeOffsetY) / 5.0;
				start = -(0.5 * Length - EdgeOffsetY) - 0.5 * spacing;
				for (short index = 1; index <= 5; index++)
				{
					ArcY[index] = -(0.5 * Breadth - EdgeOffsetX);
					ArcY[index + 5] = -ArcY[index];
					ArcX[index] = start + spacing * index;
					ArcX[index + 5] = ArcX[index];
				}
				spacing = (Breadth - 2.0 * EdgeOffsetX) / 5.0;
				start = -(0.5 * Breadth - EdgeOffsetX) - 0.5 * spacing;
				for (short index = 1; index <= 5; index++)
				{
					ArcY[index + 10] = start + spacing * index;
					ArcY[index + 15] = ArcY[index + 10];
					ArcX[index + 10] = -(0.5 * Length - EdgeOffsetY);
					ArcX[index + 15] = -ArcX[index + 10];
				}
			}
			else
			{
				// Any other kind spreads PointCountB (20) bars evenly around a circle inset by
				// EdgeOffsetY.
				double step = 6.283185308 / PointCountB;
				double radius = 0.5 * (Length - 2.0 * EdgeOffsetY);
				short barTotal = checked((short)Math.Round(PointCountB));
				for (short index = 1; index <= barTotal; index++)
				{
					double angle = (index - 1) * step;
					ArcX[index] = radius * Math.Cos(angle);
					ArcY[index] = radius * Math.Sin(angle);
				}
			}
			// Direction arrays have 9 slots for directions 1 to 8; point arrays have count + 1
			// rows.
			MaxProjection = new double[9];
			DepthResults = new double[9];
			MinProjection = new double[9];
			AngleCos = new double[9];
			AngleSin = new double[9];
			RotatedOuterX = new double[5, 9];
			RotatedOuterY = new double[5, 9];
			RotatedInnerX = new double[5, 9];
			RotatedInnerY = new double[5, 9];
			RotatedY = new double[checked((int)Math.Round(PointCountA) + 1), 9];
			RotatedX = new double[checked((int)Math.Round(PointCountA) + 1), 9];
			ArcRotatedX = new double[checked((int)Math.Round(PointCountB) + 1), 9];
			ArcRotatedY = new double[checked((int)Math.Round(PointCountB) + 1), 9];
			AngleWidth = new double[9];
			ProfileX = new double[checked((int)Math.Round(PointCountA) + 1)];
			ProfileY = new double[checked((int)Math.Round(PointCountA) + 1)];
			SampleX = new double[checked((int)Math.Round(PointCountB) + 1)];
			SampleY = new double[checked((int)Math.Round(PointCountB) + 1)];
			LowerYs = new double[5];
			LowerXs = new double[5];
			UpperYs = new double[5];
			UpperXs = new double[5];
			double angleStep = 0.26179938783333334;
			for (short direction = 1; direction <= AngleCount; direction++)
			{
				DepthResults[direction] = -1.0;
				MaxProjection[direction] = 0.0;
				double minimum = 0.0;
				MinProjection[direction] = 0.0;
				double angle;
				// Directions 1 to 7 step by π/12 from 0 to π/2; direction 8 is 3π/2.
				if (direction < AngleCount)
				{
					angle = (direction - 1) * angleStep;
				}
				else
				{
					angle = 4.712388981;
				}
				AngleCos[direction] = Math.Cos(angle);
				AngleSin[direction] = Math.Sin(angle);
				short outlineCount = checked((short)Math.Round(PointCountA));
				for (short t = 1; t <= outlineCount; t++)
				{
					// Rotation into the direction's axes: the first coordinate is x·cos + y·sin
					// and the second is −x·sin + y·cos. MaxProjection and minimum both start at 0,
					// so the recorded range always includes the origin.
					RotatedY[t, direction] = PointsX[t] * AngleCos[direction] + PointsY[t] * AngleSin[direction];
					RotatedX[t, direction] = -PointsX[t] * AngleSin[direction] + PointsY[t] * AngleCos[direction];
					if (RotatedX[t, direction] > MaxProjection[direction])
					{
						MaxProjection[direction] = RotatedX[t, direction];
					}
					if (RotatedX[t, direction] < minimum)
					{
						minimum = RotatedX[t, direction];
					}
				}
				for (short t = 1; t <= 4; t++)
				{
					RotatedOuterX[t, direction] = OuterX[t] * AngleCos[direction] + OuterY[t] * AngleSin[direction];
					RotatedOuterY[t, direction] = -OuterX[t] * AngleSin[direction] + OuterY[t] * AngleCos[direction];
					if (RotatedOuterY[t, direction] > MaxProjection[direction])
					{
						MaxProjection[direction] = RotatedOuterY[t, direction];
					}
					if (RotatedOuterY[t, direction] < minimum)
					{
						minimum = RotatedOuterY[t, direction];
					}
				}
				for (short t = 1; t <= 4; t++)
				{
					RotatedInnerX[t, direction] = InnerX[t] * AngleCos[direction] + InnerY[t] * AngleSin[direction];
					RotatedInnerY[t, direction] = -InnerX[t] * AngleSin[direction] + InnerY[t] * AngleCos[direction];
					if (RotatedInnerY[t, direction] > MaxProjection[direction])
					{
						MaxProjection[direction] = RotatedInnerY[t, direction];
					}
					if (RotatedInnerY[t, direction] < minimum)
					{
						minimum = RotatedInnerY[t, direction];
					}
				}
				// AngleWidth is the full extent in the second coordinate. UpdateStress divides it
				// by StepRatio to get the smallest allowed depth.
				AngleWidth[direction] = MaxProjection[direction] - minimum;
				short arcCount = checked((short)Math.Round(PointCountB));
				for (short t = 1; t <= arcCount; t++)
				{
					ArcRotatedX[t, direction] = ArcX[t] * AngleCos[direction] + ArcY[t] * AngleSin[direction];
					ArcRotatedY[t, direction] = -ArcX[t] * AngleSin[direction] + ArcY[t] * AngleCos[direction];
					// The lowest bar position becomes BottomStress in UpdateStress.
					if (ArcRotatedY[t, direction] < MinProjection[direction])
					{
						MinProjection[direction] = ArcRotatedY[t, direction];
					}
				}
			}
		}

		/// <summary>
		/// Gives the shift terms that SolveSegments uses outside Mode 0. moment is the first moment
		/// of the two quads about the outline centre. A quad of size m × o at one end has its
		/// centre (Length − o)/2 from the middle, so it contributes m·o·(Length − o)/2; centred
		/// quads (LoadType 1) give 0. eccentricityRatio is moment/Area, and offset is nonzero only
		/// for a negative load. LoadType 2 flips both signs because its quads sit at the negative
		/// end.
		/// </summary>
		public static void ComputeForces(ref double load, ref double offset, ref double eccentricityRatio)
		{
			double moment;
			if (LoadType == 1)
			{
				moment = 0.0;
			}
			else
			{
				moment = LoadMagnitudes[1] * LoadOffsets[1] * 0.5 * (Length - LoadOffsets[1]);
				moment += LoadMagnitudes[2] * LoadOffsets[2] * 0.5 * (Length - LoadOffsets[2]);
			}
			if (load >= 0.0)
			{
				offset = 0.0;
			}
			else
			{
				double total = Area * Mass + Flow * (TotalVolume - Mass);
				offset = moment * Mass / total;
			}
			eccentricityRatio = moment / Area;
			if (LoadType == 2)
			{
				offset = -offset;
				eccentricityRatio = -eccentricityRatio;
			}
		}

		/// <summary>
		/// Three-tier lookup: a value at or above Weights[1] gives Tolerances[1], a value above
		/// Weights[2] gives Tolerances[2], and anything else gives Tolerances[3]. A value exactly
		/// equal to Weights[2] falls to the third tier.
		/// </summary>
		public static double LookupCoefficient(ref double value)
		{
			double result;
			if (value >= DesignState.Weights[1])
			{
				result = DesignState.Tolerances[1];
			}
			else if (value > DesignState.Weights[2])
			{
				result = DesignState.Tolerances[2];
			}
			else
			{
				result = DesignState.Tolerances[3];
			}
			return result;
		}
	}
}
