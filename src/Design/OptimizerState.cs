/*
 * Holds, in static fields shared by every method, the geometry, material values, loads and results
 * of a reinforced section design, and searches for the smallest steel ratio whose capacity covers
 * every load cell. InitializeGeometry builds the concrete outline, two optional rib quadrilaterals
 * and the bar positions, and stores their coordinates rotated to eight angles; ComputeSearchBounds
 * then sets the steel range from the extreme axial loads. RefineBestCandidate bisects the steel
 * ratio inside that range, and each trial runs SearchBestCandidate. For every load cell,
 * SearchBestCandidate calls SolveEquilibrium to find, at each angle, the depth whose axial
 * resultant matches the cell's axial load, and the moments at that depth. Those moments form a
 * capacity contour that ComputeScaleFactor compares with the cell's moments, and the largest ratio
 * becomes the governing candidate. Status becomes 3 when a ratio exceeds 1 or a bound exceeds
 * MaxRatio.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Design
{
	[StandardModule]
	sealed class OptimizerState
	{
		/// <summary>
		/// Number of rotation angles analysed; arrays of length 9 are used 1-based, for indices 1
		/// through 8.
		/// </summary>
		const short AngleCount = 8;
		public static double TensileLimit;
		public static double UpperLimit;
		public static double AuxValue1;
		public static double AuxValue2;
		public static double AuxValue3;
		public static double AuxValue4;
		public static double SpringConst;
		public static double ConcreteStress;
		public static double Modulus;
		public static double BlockFactor;
		public static double LowerRate;
		public static double UpperRate;
		public static double AuxValue5;
		public static double AuxValue6;
		public static double AuxValue7;
		public static double AuxValue8;
		public static double SectionDepth;
		public static double SectionWidth;
		/// <summary>
		/// 0 puts the rib quadrilaterals at the right face, 2 at the left face, and any other value
		/// centres them. A value of 1 also halves the room allowed for flange length in
		/// ComputeSectionParameters and zeroes the flange moment in ComputeSensitivities.
		/// </summary>
		public static byte SymmetryMode;
		/// <summary>
		/// When 1, InitializeGeometry builds the two rib quadrilaterals; any other value leaves
		/// them zero-sized. SearchBestCandidate uses the two-axis contour check only when this is
		/// 0, and the single-axis check for any other value.
		/// </summary>
		public static byte FlangeMode;
		/// <summary>
		/// GrossArea is the outline plus both flange areas; BaseArea is the outline alone and turns
		/// every steel ratio into a steel area (area = ratio * BaseArea).
		/// </summary>
		public static double GrossArea;
		public static double BaseArea;
		public static double InnerPerimeter;
		public static double InnerArea;
		public static double TotalArea;
		public static double TotalPerimeter;
		public static double AuxValue9;
		/// <summary>
		/// 0 gives a rectangle of SectionWidth by SectionDepth; any other value gives a 24-sided
		/// circle of diameter SectionWidth.
		/// </summary>
		public static short ShapeType;
		/// <summary>
		/// Stored as double but rounded to short for loop bounds; every array sized from these
		/// counts is 1-based, with index 0 unused.
		/// </summary>
		public static double VertexCount;
		public static double BarCount;
		/// <summary>
		/// Per-bar steel area, which RefineBestCandidate sets to SteelArea / BarCount before each
		/// search; ComputeResultants and ComputeDerivative multiply the summed bar stresses by it.
		/// </summary>
		public static double Multiplier;
		public static double[] LoadOffsets;
		public static double[] FlangeLength = new double[3];
		public static double[] EdgeThicknessB = new double[3];
		/// <summary>
		/// Outline vertices in section coordinates about the centre; InitializeGeometry rotates
		/// them into NodeMatrixU and NodeMatrixV for each angle.
		/// </summary>
		public static double[] NodeX;
		public static double[] NodeY;
		/// <summary>
		/// RibOffsetA and RibOffsetB hold the x and y of the lower rib's four corners, and
		/// RibOffsetC and RibOffsetD those of the upper rib; index 0 is unused.
		/// </summary>
		public static double[] RibOffsetA = new double[5];
		public static double[] RibOffsetB = new double[5];
		public static double[] RibOffsetC = new double[5];
		public static double[] RibOffsetD = new double[5];
		public static double[] BarX;
		public static double[] BarY;
		/// <summary>
		/// Working copy of one angle's rotated outline. SolveEquilibrium refills it before the
		/// force and moment routines run, and those routines read only these copies.
		/// </summary>
		public static double[] NodeV;
		public static double[] NodeU;
		/// <summary>
		/// Working copies of the rotated rib corners: LowerChordZ and LowerChordY take the U and V
		/// columns of ChordMatrixA and ChordMatrixB, and UpperChordZ and UpperChordY take those of
		/// ChordMatrixD and ChordMatrixC.
		/// </summary>
		public static double[] UpperChordY;
		public static double[] UpperChordZ;
		public static double[] LowerChordY;
		public static double[] LowerChordZ;
		public static double[] BarV;
		public static double[] BarU;
		/// <summary>
		/// Final depth per angle. InitializeGeometry sets each entry to -1, and SolveEquilibrium
		/// overwrites it, multiplied by the taper scale when the load was capped.
		/// </summary>
		public static double[] NeutralDepths;
		public static double[] CosValues;
		public static double[] SinValues;
		/// <summary>
		/// Vertical extent of the concrete (outline and ribs) at each angle; SolveEquilibrium
		/// divides it by BlockFactor to get the depth at which the block covers the whole height.
		/// </summary>
		public static double[] SectionHeights;
		/// <summary>
		/// Rotated coordinates per [point, angle], where U runs along the axis and V is height.
		/// ChordMatrixA and ChordMatrixD hold U and ChordMatrixB and ChordMatrixC hold V for the
		/// lower and upper ribs; ArcMatrixB holds bar U and ArcMatrixA holds bar V.
		/// </summary>
		public static double[,] NodeMatrixV;
		public static double[,] NodeMatrixU;
		public static double[,] ChordMatrixB;
		public static double[,] ChordMatrixA;
		public static double[,] ChordMatrixC;
		public static double[,] ChordMatrixD;
		public static double[,] ArcMatrixA;
		public static double[,] ArcMatrixB;
		/// <summary>
		/// MaxOffset is the highest V of the outline and ribs at each angle; MinOffset is the
		/// lowest V of any bar. Both start at 0, so MaxOffset is never negative and MinOffset never
		/// positive.
		/// </summary>
		public static double[] MaxOffset;
		public static double[] MinOffset;
		/// <summary>
		/// Copied from MaxOffset and MinOffset for the current angle. Every depth is measured down
		/// from TopFiber, and TopFiber - BottomFiber is the depth to the lowest bar.
		/// </summary>
		public static double TopFiber;
		public static double BottomFiber;
		/// <summary>
		/// Bounds of the steel ratio search. ComputeSearchBounds may raise MinRatio, and
		/// RefineBestCandidate bisects between the two.
		/// </summary>
		public static double MinRatio;
		public static double MaxRatio;
		/// <summary>
		/// 0 places five bars on each side face, 1 five on the top and bottom faces, 2 both (20
		/// bars), and any other value a ring of 20 bars. A value of 3 also makes the inner core
		/// circular in ComputeSectionParameters.
		/// </summary>
		public static short BarLayout;
		public static double CoverDepth;
		public static double CoverWidth;
		public static double InnerCoverDepth;
		public static double InnerCoverWidth;
		/// <summary>
		/// Steel areas at MinRatio and MaxRatio, set by ComputeSearchBounds and tried first by
		/// RefineBestCandidate.
		/// </summary>
		public static double LimitA;
		public static double LimitB;
		public static double AuxValue10;
		public static double EffectiveDepth;
		public static double LeverWidth;
		public static double LeverDepth;
		public static double FlangeLimitDepth;
		public static double FlangeLimitWidth;
		public static double ShearCapacity;
		public static double SteelArea;
		public static double AuxValue11;
		public static double AuxValue12;
		public static double AuxValue13;
		/// <summary>
		/// Steel ratio accepted by RefineBestCandidate, or 0 when even MaxRatio fails.
		/// </summary>
		public static double TrialResult;
		/// <summary>
		/// Governing candidate: the cell index, its two moments and its axial load. BestParamZ is 0
		/// after the single-axis check and after a bound failure.
		/// </summary>
		public static short BestIndex;
		public static double BestParamY;
		public static double BestParamZ;
		public static double BestLoad;
		public static double AuxValue14;
		public static double AuxValue15;
		/// <summary>
		/// 0 means every check passed; 3 means a ratio exceeded 1 or a required bound exceeded
		/// MaxRatio.
		/// </summary>
		public static short Status;
		public static short AuxFlag1;
		public static double AuxValue16;
		public static double AuxValue17;
		public static double AuxValue18;
		public static double AuxValue19;
		public static double AuxValue20;
		public static short AuxFlag2;
		public static short AuxFlag3;
		public static short AuxFlag4;
		public static short AuxFlag5;
		/// <summary>
		/// Load arrays indexed [cell, side]. Column 1 of LoadAxial is the axial load used for both
		/// sides, and sides 1 and 2 of the moment and angle arrays are checked separately.
		/// </summary>
		public static double[,] LoadAxial;
		public static double[,] LoadMomentY;
		public static double[,] LoadMomentZ;
		public static double[,] LoadAngles;
		public static double[,] AuxMatrix1;
		public static double[,] AuxMatrix2;
		public static double[,] AuxMatrix3;
		public static double[,] AuxMatrix4;
		/// <summary>
		/// Capacity moments at angle indices 1 to 8 from the last SolveEquilibrium call. Indices 1
		/// to 7 form the contour when FlangeMode is 0; otherwise indices 7 and 8 are the two
		/// single-axis capacities.
		/// </summary>
		public static double[] MomentX = new double[9];
		public static double[] MomentY = new double[9];
		/// <summary>
		/// Data for the six contour segments 1 to 6. The B arrays hold each start point (angle
		/// index k) and the A arrays each end point (k+1), all as absolute values, while
		/// StartAngles and EndAngles hold their atan(width/depth).
		/// </summary>
		public static double[] SampleWidthB = new double[7];
		public static double[] SampleDepthB = new double[7];
		public static double[] SampleWidthA = new double[7];
		public static double[] SampleDepthA = new double[7];
		public static double[] StartAngles = new double[7];
		public static double[] EndAngles = new double[7];

		// The stiffener design (UltimateLoadDesign) reads and sets the members above under the names
		// below; each name below is the same variable as the one it returns.
		public static double[,] AxialForces { get { return LoadAxial; } set { LoadAxial = value; } }

		public static double[] AxialTolerances { get { return LoadOffsets; } set { LoadOffsets = value; } }

		public static double CappedStrength;

		public static double ConcreteStiffness { get { return ConcreteStress; } set { ConcreteStress = value; } }

		public static double EnclosedArea { get { return InnerArea; } set { InnerArea = value; } }

		public static double EnclosedPerimeter { get { return InnerPerimeter; } set { InnerPerimeter = value; } }

		public static short ErrorCode { get { return Status; } set { Status = value; } }

		public static short FirstCombination;

		public static double FlexuralArea { get { return SteelArea; } set { SteelArea = value; } }

		public static double FlexuralYield { get { return TensileLimit; } set { TensileLimit = value; } }

		public static double GoverningAxial { get { return BestLoad; } set { BestLoad = value; } }

		public static double GoverningMoment;

		public static double GoverningShear;

		/// <summary>
		/// Aliases FlangeMode: a value of 1 adds the rib quadrilaterals in InitializeGeometry, and
		/// any nonzero value switches SearchBestCandidate to the single-axis check.
		/// </summary>
		public static byte HasOpenings { get { return FlangeMode; } set { FlangeMode = value; } }

		public static double[,] InPlaneForces { get { return AuxMatrix2; } set { AuxMatrix2 = value; } }

		public static double[,] InPlaneForcesB { get { return AuxMatrix3; } set { AuxMatrix3 = value; } }

		public static double[,] InPlaneForcesC { get { return AuxMatrix4; } set { AuxMatrix4 = value; } }

		public static double LengthX { get { return SectionDepth; } set { SectionDepth = value; } }

		public static double LengthY { get { return SectionWidth; } set { SectionWidth = value; } }

		public static double MaxSpacing;

		public static double[,] MomentAngles { get { return LoadAngles; } set { LoadAngles = value; } }

		public static double[,] MomentsX { get { return LoadMomentY; } set { LoadMomentY = value; } }

		public static double[,] MomentsY { get { return LoadMomentZ; } set { LoadMomentZ = value; } }

		public static double OffsetAX { get { return CoverDepth; } set { CoverDepth = value; } }

		public static double OffsetAY { get { return CoverWidth; } set { CoverWidth = value; } }

		public static double OffsetBX { get { return InnerCoverDepth; } set { InnerCoverDepth = value; } }

		public static double OffsetBY { get { return InnerCoverWidth; } set { InnerCoverWidth = value; } }

		public static double[] OpeningSizes { get { return FlangeLength; } set { FlangeLength = value; } }

		public static double[,] OutOfPlaneForces { get { return AuxMatrix1; } set { AuxMatrix1 = value; } }

		public static double OuterArea { get { return TotalArea; } set { TotalArea = value; } }

		public static double PrimaryDepth { get { return LeverDepth; } set { LeverDepth = value; } }

		public static double ReducedRootStrength;

		public static double RootStrength;

		/// <summary>
		/// Aliases ShapeType: 0 builds a rectangular outline, any other value a 24-sided circle.
		/// </summary>
		public static short ScaleFlag { get { return ShapeType; } set { ShapeType = value; } }

		public static double ScaledRootStrength;

		public static double ScaledStrength;

		public static double SecondaryDepth { get { return LeverWidth; } set { LeverWidth = value; } }

		public static double ShearArea;

		public static double ShearLength;

		public static double ShearYield;

		public static double SteelModulus { get { return Modulus; } set { Modulus = value; } }

		/// <summary>
		/// Aliases BlockFactor, the fraction of the depth below TopFiber that carries concrete
		/// stress in the resultant sums.
		/// </summary>
		public static double StrainRatio { get { return BlockFactor; } set { BlockFactor = value; } }

		/// <summary>
		/// Aliases BarLayout, which sets both the bar count and the bar positions in
		/// InitializeGeometry.
		/// </summary>
		public static short SupportType { get { return BarLayout; } set { BarLayout = value; } }

		public static double TieArea;

		public static double TieLength;

		/// <summary>
		/// Aliases UpperRate, which SolveEquilibrium recomputes as TensileLimit / Modulus on every
		/// call, so a value written here lasts only until the next solve.
		/// </summary>
		public static double YieldStrain { get { return UpperRate; } set { UpperRate = value; } }

		/// <summary>
		/// Runs one strength check at the current SteelArea and Multiplier and leaves the worst
		/// cell in the Best fields. Only cells whose DesignState.CellTypes entry is 1 are checked,
		/// and SolveEquilibrium rebuilds MomentX and MomentY at each cell's own axial load.
		/// bestRatio starts just below zero, so any ratio of 0 or more records a candidate, while
		/// the -1 that ComputeScaleFactor returns for a miss never does. If no cell records one,
		/// the Best fields keep their earlier values.
		/// </summary>
		public static void SearchBestCandidate()
		{
			double axialShift = default, momentShift = default;
			double bestRatio = -0.0001;
			Status = 0;
			short cellCount = DesignState.CellCount;
			short cell = 1;
			while (cell <= cellCount)
			{
				if (DesignState.CellTypes[cell] == 1)
				{
					double axial = LoadAxial[cell, 1];
					// SolveEquilibrium may cap this value temporarily but restores it before
					// returning, so axial still holds the cell's load for the single-axis branch
					// below.
					SolveEquilibrium(ref axial, ref LoadOffsets[cell]);
					if (FlangeMode == 0)
					{
						// Turns the capacity points at indices 1 to 7 into six segments in the
						// positive quadrant. The 0.0001 floor keeps the atan division finite when
						// a capacity moment is zero.
						for (short index = 1; index <= 6; index++)
						{
							SampleWidthB[index] = Math.Abs(MomentX[index]);
							SampleDepthB[index] = Math.Abs(MomentY[index]);
							if (SampleDepthB[index] < 0.0001)
							{
								SampleDepthB[index] = 0.0001;
							}

							StartAngles[index] = Math.Atan(SampleWidthB[index] / SampleDepthB[index]);
							SampleWidthA[index] = Math.Abs(MomentX[index + 1]);
							SampleDepthA[index] = Math.Abs(MomentY[index + 1]);
							if (SampleDepthA[index] < 0.0001)
							{
								SampleDepthA[index] = 0.0001;
							}

							EndAngles[index] = Math.Atan(SampleWidthA[index] / SampleDepthA[index]);
						}

						for (short side = 1; side <= 2; side++)
						{
							// The load angle is clamped into the range the six segments cover, so
							// a load outside that range is measured against the first or last
							// segment.
							double angle = LoadAngles[cell, side], momentY = Math.Abs(LoadMomentY[cell, side]), momentZ = Math.Abs(LoadMomentZ[cell, side]);
							if (angle > EndAngles[6])
							{
								angle = EndAngles[6];
							}
							else if (angle < StartAngles[1])
							{
								angle = StartAngles[1];
							}

							for (short index = 1; index <= 6; index++)
							{
								double startAngle = StartAngles[index], endAngle = EndAngles[index], widthB = SampleWidthB[index], widthA = SampleWidthA[index], depthB = SampleDepthB[index], depthA = SampleDepthA[index];
								// Only the first segment whose angle span holds the load angle is
								// used, and the break keeps a neighbour that shares the end angle
								// from being tested. A segment whose start angle exceeds its end
								// angle can never match.
								if (angle >= startAngle & angle <= endAngle)
								{
									// The load point is (|LoadMomentY|, |LoadMomentZ|), and the
									// segment ends are (|MomentX|, |MomentY|) at indices k and
									// k+1. The ratio is the load's distance from the origin over
									// the contour's distance along the same ray: 1 on the contour,
									// below 1 inside, above 1 outside.
									double ratio = ComputeScaleFactor(ref momentY, ref momentZ, ref widthB, ref depthB, ref widthA, ref depthA);
									if (ratio > bestRatio)
									{
										bestRatio = ratio;
										BestIndex = cell;
										BestLoad = LoadAxial[cell, 1];
										BestParamY = LoadMomentY[cell, side];
										BestParamZ = LoadMomentZ[cell, side];
									}

									break;
								}
							}
						}
					}
					else
					{
						// Single-axis branch: the capacities at angle indices 7 and 8 are shifted
						// by the offsets from ComputeSensitivities, and only LoadMomentY is
						// checked.
						ComputeSensitivities(ref axial, ref axialShift, ref momentShift);
						// Adding axial * axialShift moves both capacities by the same amount. The
						// swap keeps lower <= upper, so positive moments are divided by upper and
						// the rest by lower.
						double lower = MomentX[7] + (axial * axialShift);
						double upper = MomentX[8] + (axial * axialShift);
						if (lower > upper)
						{
							double swap = lower;
							lower = upper;
							upper = swap;
						}

						for (short side = 1; side <= 2; side++)
						{
							// The moment is shifted by the axial load times the offset difference;
							// for example, axial -100, axialShift 0.5 and momentShift 2 give
							// LoadMomentY + 150.
							double moment = LoadMomentY[cell, side] + (axial * (axialShift - momentShift));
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
							if (ratio > bestRatio)
							{
								bestRatio = ratio;
								BestIndex = cell;
								BestLoad = LoadAxial[cell, 1];
								BestParamY = LoadMomentY[cell, side];
								BestParamZ = 0d;
							}
						}
					}
				}

				cell = checked((short)(cell + 1));
			}

			// Only a ratio above 1 fails; a ratio of exactly 1 passes.
			if (bestRatio > 1d)
			{
				Status = 3;
			}
		}

		/// <summary>
		/// Finds the smallest steel ratio in [MinRatio, MaxRatio] that passes SearchBestCandidate,
		/// and needs LimitA and LimitB from ComputeSearchBounds. If MinRatio passes, it is kept at
		/// once. If MaxRatio fails, SteelArea and TrialResult become 0 and Status stays nonzero.
		/// Otherwise the ratio is bisected between the two.
		/// </summary>
		public static void RefineBestCandidate()
		{
			SteelArea = LimitA;
			TrialResult = MinRatio;
			// Multiplier must be refreshed after every change to SteelArea: the force sums use
			// Multiplier directly, while SolveEquilibrium reads SteelArea for its load limits.
			Multiplier = SteelArea / BarCount;
			SearchBestCandidate();
			if (Status != 0)
			{
				// low is always a failing ratio and high, set below, a passing one; the loop keeps
				// that order.
				double low = MinRatio;
				SteelArea = LimitB;
				TrialResult = MaxRatio;

				Multiplier = SteelArea / BarCount;
				SearchBestCandidate();
				if (Status > 0)
				{
					SteelArea = 0d;
					TrialResult = 0d;
				}
				else
				{
					double high = MaxRatio;
					// The MaxRatio pass supplies the governing candidate in case no bisection step
					// passes.
					short savedIndex = BestIndex;
					double savedY = BestParamY;
					double savedZ = BestParamZ, savedLoad = BestLoad;
					double gap;
					do
					{
						// Called once per bisection step, before the next trial.
						DesignState.WaitWhileSuspended();
						// Each step halves the bracket. With MinRatio 0.01 and MaxRatio 0.08, the
						// gap of 0.07 falls below 0.00005 after 11 steps, since 0.07 / 2^11 is
						// about 0.000034.
						double mid = 0.5 * (low + high);
						SteelArea = mid * BaseArea;
						Multiplier = SteelArea / BarCount;
						SearchBestCandidate();
						if (Status == 0)
						{
							high = mid;
							savedIndex = BestIndex;
							savedY = BestParamY;
							savedZ = BestParamZ;
							savedLoad = BestLoad;
						}
						else
						{
							low = mid;
						}

						gap = high - low;
					}
					while (!(gap < 0.00005));

					// The last trial may have failed and overwritten Status and the Best fields,
					// so the values from the last passing trial are restored. The result is the
					// passing ratio high, not the final midpoint.
					Status = 0;
					BestIndex = savedIndex;
					BestParamY = savedY;
					BestParamZ = savedZ;
					BestLoad = savedLoad;
					SteelArea = high * BaseArea;
					TrialResult = high;
				}
			}
		}

		/// <summary>
		/// Sets LimitA and LimitB from the ratio bounds, raises MinRatio and LimitA to the ratios
		/// that the most compressive and most tensile axial loads alone demand, then computes
		/// ShearCapacity. maxLoad and minLoad start at 0, so only positive loads can set maxLoad
		/// and only negative loads can set minLoad; if there is no load of that sign, the matching
		/// cell stays 0. On a bound above MaxRatio it sets Status 3, with that cell as the
		/// governing candidate, and returns before the shear step.
		/// </summary>
		public static void ComputeSearchBounds()
		{
			Status = 0;
			LimitA = MinRatio * BaseArea;
			LimitB = MaxRatio * BaseArea;
			double maxLoad = 0d, minLoad = 0d;
			short cellCount, cell, maxCell = default, minCell = default;
			cellCount = DesignState.CellCount;
			for (cell = 1; cell <= cellCount; cell++)
			{
				if (DesignState.CellTypes[cell] == 1)
				{
					if (maxLoad < LoadAxial[cell, 1])
					{
						maxLoad = LoadAxial[cell, 1];
						maxCell = cell;
					}
					if (minLoad > LoadAxial[cell, 1])
					{
						minLoad = LoadAxial[cell, 1];
						minCell = cell;
					}
				}
			}

			// minLoad is negative, so this makes it slightly more compressive, just as maxLoad
			// becomes slightly more tensile.
			minLoad *= 1.0001d;
			maxLoad *= 1.0001d;
			// Solves minLoad = -LowRatio * Efficiency * (GrossArea * ConcreteStress + ratio *
			// BaseArea * (UpperLimit - ConcreteStress)) for ratio. With no compressive load,
			// minLoad is 0 and the ratio is negative, so it never raises MinRatio.
			double ratio = (-minLoad / (DesignState.LowRatio * DesignState.Efficiency) - GrossArea * ConcreteStress) / (BaseArea * (UpperLimit - ConcreteStress));
			if (ratio > MaxRatio)
			{
				Status = 3;
				BestIndex = minCell;
				BestParamY = 0d;
				BestParamZ = 0d;
				BestLoad = minLoad;
				return;
			}

			double areaLimit = ratio * BaseArea;
			if (areaLimit > LimitA)
			{
				LimitA = areaLimit;
				MinRatio = ratio;
			}

			// The tensile counterpart: ratio * BaseArea * TensileLimit * MaxSpeed must reach 1.01
			// * maxLoad, an extra 1 percent on top of the 1.0001 factor.
			ratio = 1.01d * maxLoad / (DesignState.MaxSpeed * BaseArea * TensileLimit);
			if (ratio > MaxRatio)
			{
				Status = 3;
				BestIndex = maxCell;
				BestParamY = 0d;
				BestParamZ = 0d;
				BestLoad = maxLoad;
				return;
			}

			areaLimit = ratio * BaseArea;
			if (areaLimit > LimitA)
			{
				LimitA = areaLimit;
				MinRatio = ratio;
			}

			// Keeps whichever orientation gives the larger product of effective depth and width;
			// the second orientation replaces the first only when its product is strictly larger.
			EffectiveDepth = SectionDepth - CoverDepth;
			double width = SectionWidth;
			if ((EffectiveDepth * width < (SectionWidth - CoverWidth) * (SectionDepth)))
			{
				EffectiveDepth = SectionWidth - CoverWidth;
				width = SectionDepth;
			}

			// Uses the larger of 3 * sqrt(ConcreteStrength) and ShearLimit; for example,
			// ConcreteStrength 4000 gives about 189.7, which wins over a ShearLimit of 100. The
			// product with effective depth and width is then divided by UpperLimit / ShearFactor.
			if (3d * Math.Sqrt(DesignState.ConcreteStrength) > DesignState.ShearLimit)
			{
				ShearCapacity = 3d * Math.Sqrt(DesignState.ConcreteStrength) * EffectiveDepth * width / (UpperLimit / DesignState.ShearFactor);
			}
			else
			{
				ShearCapacity = DesignState.ShearLimit * EffectiveDepth * width / (UpperLimit / DesignState.ShearFactor);
			}
		}

		/// <summary>
		/// For the axial load in targetLoad, finds at each of the eight angles a depth whose
		/// factored axial resultant matches that load, then stores the rotated-back moments in
		/// MomentX and MomentY and the depth in NeutralDepths. It needs InitializeGeometry's arrays
		/// and a current SteelArea and Multiplier. Forces are negative in compression: minLoad is
		/// the full-compression limit and maxLoad the full-tension limit.
		/// </summary>
		public static void SolveEquilibrium(ref double targetLoad, ref double offset)
		{
			double scale = 0d, originalLoad = 0d, force = 0d, momentU = 0d, momentV = 0d, centroid = 0d;
			// Recomputes the two bar strain clamps that ComputeResultants and ComputeDerivative
			// apply.
			UpperRate = TensileLimit / Modulus;
			LowerRate = -UpperLimit / Modulus;
			// Each ratio gives a depth, as a fraction of d = TopFiber - BottomFiber, at which the
			// lowest bar reaches a chosen strain e. With depth c = d * U / (U + e), where U is
			// UltimateStrain, that bar's strain (d - c) * U / c equals e. balancedRatio targets
			// UpperRate, compressionRatio LowerRate, and thresholdRatio DesignState.Threshold.
			double balancedRatio = DesignState.UltimateStrain / (DesignState.UltimateStrain + UpperRate);
			double compressionRatio = DesignState.UltimateStrain / (DesignState.UltimateStrain + LowerRate);
			double thresholdRatio = DesignState.UltimateStrain / (DesignState.UltimateStrain + DesignState.Threshold);
			double blockInverse = 1d / BlockFactor;
			double minLoad = -DesignState.LowRatio * (GrossArea * ConcreteStress + SteelArea * (UpperLimit - ConcreteStress));
			double maxLoad = (DesignState.MaxSpeed * SteelArea) * TensileLimit;
			bool capped = false;
			// Loads above 95 percent of maxLoad are solved at 0.95 * maxLoad, and their moments
			// are then scaled by 20 * (1 - targetLoad / maxLoad). That scale falls from 1 at 95
			// percent to 0 at maxLoad; for example, 0.975 * maxLoad gives 0.5.
			if (targetLoad > (0.95d * maxLoad))
			{
				if (maxLoad > 0.0001)
				{
					scale = 20d * (1.0d - targetLoad / maxLoad);
				}
				else
				{
					scale = 0d;
				}

				originalLoad = targetLoad;
				targetLoad = 0.95d * maxLoad;
				capped = true;
			}

			// Loads one angle's rotated geometry into the working arrays that ComputeDerivative
			// and ComputeResultants read.
			for (short angle = 1; angle <= AngleCount; angle++)
			{
				DesignState.WaitWhileSuspended();
				TopFiber = MaxOffset[angle];
				BottomFiber = MinOffset[angle];
				short nodeCount = checked((short)Math.Round(VertexCount));
				for (short node = 1; node <= nodeCount; node++)
				{
					NodeU[node] = NodeMatrixU[node, angle];
					NodeV[node] = NodeMatrixV[node, angle];
				}
				for (short node = 1; node <= 4; node++)
				{
					LowerChordZ[node] = ChordMatrixA[node, angle];
					LowerChordY[node] = ChordMatrixB[node, angle];
				}
				for (short node = 1; node <= 4; node++)
				{
					UpperChordZ[node] = ChordMatrixD[node, angle];
					UpperChordY[node] = ChordMatrixC[node, angle];
				}

				double height = SectionHeights[angle];
				short barCount = checked((short)Math.Round(BarCount));
				for (short bar = 1; bar <= barCount; bar++)
				{
					BarU[bar] = ArcMatrixB[bar, angle];
					BarV[bar] = ArcMatrixA[bar, angle];
				}

				// First trial: the depth at which the lowest bar sits at UpperRate, with its force
				// scaled by LowRatio. If this already matches within 0.0001, no bracket is built
				// and this depth is final.
				double depth = (TopFiber - BottomFiber) * balancedRatio;
				ComputeDerivative(ref force, ref depth);
				double factor = DesignState.LowRatio;
				force = DesignState.LowRatio * force;
				if (!(Math.Abs(force - targetLoad) < 0.0001))
				{
					double lowerForce, lowerDepth, upperForce, upperDepth;
					// The bracket treats force as falling (more compressive) as depth grows. A
					// force below the target pairs this depth with depth 0 at maxLoad. Otherwise
					// the other end is minLoad at the depth where the lowest bar reaches
					// LowerRate, but never less than SectionHeights / BlockFactor, where the block
					// spans the full height.
					if ((force < targetLoad))
					{
						lowerForce = force;
						lowerDepth = depth;
						upperForce = maxLoad;
						upperDepth = 0d;
					}
					else
					{
						upperForce = force;
						upperDepth = depth;
						lowerForce = minLoad;
						double limitDepth = (TopFiber - BottomFiber) * compressionRatio;
						if (limitDepth < height * (blockInverse))
						{
							limitDepth = height * (blockInverse);
						}

						lowerDepth = limitDepth;
					}

					// Second trial at the threshold depth, scaled by MaxSpeed; it replaces
					// whichever bracket end lies on its side of the target.
					depth = (TopFiber - BottomFiber) * thresholdRatio;
					ComputeDerivative(ref force, ref depth);
					factor = DesignState.MaxSpeed;
					force = DesignState.MaxSpeed * force;
					if (!(Math.Abs(force - targetLoad) < 0.0001))
					{
						if ((force > targetLoad))
						{
							upperForce = force;
							upperDepth = depth;
						}
						else
						{
							lowerForce = force;
							lowerDepth = depth;
						}

						int iteration = 0;
						while (true)
						{
							iteration = checked(iteration + 1);
							// Iterations alternate, starting with a bisection on the first, odd,
							// step; even steps interpolate linearly between the bracket ends by
							// force.
							if (iteration % 2 == 0)
							{
								depth = (upperForce - targetLoad) * lowerDepth + (targetLoad - lowerForce) * upperDepth;
								depth /= (upperForce - lowerForce);
							}
							else
							{
								depth = 0.5 * (upperDepth + lowerDepth);
							}

							// From here on, each trial force is scaled by
							// DesignHelpers.GetStrengthReduction of the largest bar strain at that
							// depth. Whatever factor was used last, including LowRatio or MaxSpeed
							// when an early trial matched, also scales the moments.
							double strain = ComputeDerivative(ref force, ref depth);
							factor = DesignHelpers.GetStrengthReduction(ref strain);
							force = factor * force;
							double error = Math.Abs(targetLoad - force);
							// There is no iteration cap. The loop exits when the force error
							// falls below 0.0001, or when a bisection step can no longer split
							// the depth bracket.
							if (error < 0.0001)
							{
								break;
							}
							else if (iteration % 2 != 0 && (depth == lowerDepth || depth == upperDepth))
							{
								break;
							}
							else if ((force < targetLoad))
							{
								lowerForce = force;
								lowerDepth = depth;
							}
							else
							{
								upperForce = force;
								upperDepth = depth;
							}
						}
					}
				}

				// Recomputes the resultants at the final depth; the force it returns replaces the
				// factored trial force.
				ComputeResultants(ref force, ref momentU, ref momentV, ref centroid, ref depth);
				if (capped)
				{
					momentU *= scale;
					momentV *= scale;
					depth *= scale;
				}

				// Rotates the moments from the angle's frame back into section axes, applying the
				// same factor that matched the axial load.
				MomentY[angle] = factor * (momentU * CosValues[angle] - momentV * SinValues[angle]);
				MomentX[angle] = factor * (momentU * SinValues[angle] + momentV * CosValues[angle]);
				NeutralDepths[angle] = depth;
			}

			if (capped)
			{
				targetLoad = originalLoad;
			}
		}

		/// <summary>
		/// Returns the angle of (x, y) in radians, from 0 up to just under 2*pi, treating any
		/// component under 0.0001 as zero; the origin returns 0. For example, (-1, 1): atan gives
		/// -pi/4, adding 2*pi gives 7*pi/4, and x &lt; 0 subtracts pi, giving 3*pi/4.
		/// </summary>
		public static double ComputePolarAngle(ref double x, ref double y)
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
					angle += DesignState.Pi;
				}
			}
			else if (Math.Abs(y) < 0.0001)
			{
				angle = 0d;
				if (x < 0d)
				{
					angle += DesignState.Pi;
				}
			}
			else
			{
				angle = Math.Atan(y / x);
				// A positive atan means x and y share a sign, so y < 0 is the third quadrant. A
				// negative atan means the signs differ, and after adding 2*pi, x < 0 moves the
				// result back by pi into the second quadrant.
				if (angle > 0d)
				{
					if (y < 0d)
					{
						angle += DesignState.Pi;
					}
				}
				else
				{
					angle = 6.283185308 + angle;
					if (x < 0d)
					{
						angle -= DesignState.Pi;
					}
				}
			}

			return angle;
		}

		/// <summary>
		/// True when the point coincides with either endpoint within 0.0001 per axis, or when it
		/// lies in the segment's bounding box and its distances to the two ends add up to the
		/// segment length within 0.0001. That holds only for points on or very near the segment.
		/// The box spans equal the absolute coordinate differences of the ends, so they give the
		/// segment length.
		/// </summary>
		public static bool CheckSegmentPairFit(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
		{
			double startDx = pointX - startX, startDy = pointY - startY, endDx = endX - pointX, endDy = endY - pointY, minX = startX;
			if ((endX < minX))
			{
				minX = endX;
			}

			double minY = startY;
			if ((endY < minY))
			{
				minY = endY;
			}

			double maxX = startX;
			if ((endX > maxX))
			{
				maxX = endX;
			}

			double maxY = startY;
			if ((endY > maxY))
			{
				maxY = endY;
			}

			bool fits = false;
			// & binds tighter than |, so this reads as (point at start) or (point at end).
			if (Math.Abs(startDx) < 0.0001 & Math.Abs(startDy) < 0.0001 | Math.Abs(endDx) < 0.0001 & Math.Abs(endDy) < 0.0001)
			{
				fits = true;
			}
			else if (pointX >= minX & pointX <= maxX & pointY >= minY & pointY <= maxY)
			{
				double spanX = maxX - minX, spanY = maxY - minY;
				fits = Math.Abs(Math.Pow(spanX * spanX + spanY * spanY, 0.5) - Math.Pow(startDx * startDx + startDy * startDy, 0.5) - Math.Pow(endDx * endDx + endDy * endDy, 0.5)) < 0.0001;
			}

			return fits;
		}

		/// <summary>
		/// Returns how far the point lies along its ray from the origin, relative to where that ray
		/// meets the line through the segment: 1 on the segment, 0 at the origin, and -1 when no
		/// crossing on the point's own ray, within the endpoints' angle span, is found. For
		/// example, segment (0,10)-(10,0) and point (3,3) give slope -1, intercept 10, crossing
		/// (5,5) and factor sqrt(18/50) = 0.6.
		/// </summary>
		public static double ComputeScaleFactor(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
		{
			double factor = -1d;
			if (CheckSegmentPairFit(ref pointX, ref pointY, ref startX, ref startY, ref endX, ref endY))
			{
				factor = 1d;
			}
			else if (Math.Abs(pointX) < 0.0001 & Math.Abs(pointY) < 0.0001)
			{
				factor = 0d;
			}
			else
			{
				double startAngle = ComputePolarAngle(ref startX, ref startY), endAngle = ComputePolarAngle(ref endX, ref endY), pointAngle = ComputePolarAngle(ref pointX, ref pointY), lowAngle = startAngle, highAngle = endAngle;
				if ((lowAngle > highAngle))
				{
					lowAngle = endAngle;
					highAngle = startAngle;
				}

				// The endpoint angles come from ComputePolarAngle's 0 to 2*pi range, and the span
				// between them is taken without wrapping past zero; equal angles give no span.
				if (!(lowAngle == highAngle) & pointAngle >= lowAngle & pointAngle <= highAngle)
				{
					double slope, intercept, crossX, crossY;
					if (Math.Abs(endX - startX) > 0.0001)
					{
						slope = (endY - startY) / (endX - startX);
						intercept = startY - slope * startX;
						crossX = 0d;
						if (Math.Abs(pointX) > 0.0001)
						{
							// Intersection of the ray y = (pointY / pointX) * x with the line y =
							// slope * x + intercept.
							crossX = intercept / (pointY / pointX - slope);
						}

						crossY = slope * crossX + intercept;
					}
					else
					{
						// For a vertical segment, the crossing has the segment's x and lies on the
						// ray.
						crossX = startX;
						crossY = pointY / pointX * crossX;
					}

					double crossLength = crossX * crossX + crossY * crossY;
					if (crossLength > 0.0001)
					{
						double crossAngle = ComputePolarAngle(ref crossX, ref crossY);
						// Rejects a crossing on the opposite ray through the origin, whose angle
						// differs by pi.
						if (Math.Abs(pointAngle - crossAngle) < 0.0001)
						{
							double pointLength = pointX * pointX + pointY * pointY;
							factor = Math.Pow(pointLength / crossLength, 0.5);
						}
					}
				}
			}

			return factor;
		}

		/// <summary>
		/// Sums stresses for the current angle's working arrays at a depth below TopFiber. Concrete
		/// above blockEdge = TopFiber - depth * BlockFactor carries -ConcreteStress, summed edge by
		/// edge over the outline and both rib loops with each edge clipped at blockEdge. Bar strain
		/// is linear in height: 0 at the neutral axis, -UltimateStrain at TopFiber, positive in
		/// tension, and clamped to [LowerRate, UpperRate]. centroid returns the tension resultant's
		/// distance below TopFiber.
		/// </summary>
		public static void ComputeResultants(ref double axialForce, ref double momentU, ref double momentV, ref double centroid, ref double depth)
		{
			double blockEdge = TopFiber - depth * BlockFactor, neutralAxis = TopFiber - depth;
			axialForce = 0d;
			momentU = 0d;
			momentV = 0d;
			short nodeCount = checked((short)Math.Round(VertexCount));
			for (short node = 1; node <= nodeCount; node++)
			{
				double startU = NodeU[node], startV = NodeV[node], endU, endV;
				if (node < VertexCount)
				{
					endU = NodeU[node + 1];
					endV = NodeV[node + 1];
				}
				else
				{
					endU = NodeU[1];
					endV = NodeV[1];
				}

				// | binds tighter than &&, so an edge counts when an end lies above the neutral
				// axis and an end lies above blockEdge. Only an edge that crosses blockEdge is
				// clipped, so the interpolation never divides by zero.
				if (endV > neutralAxis | startV > neutralAxis && endV > blockEdge | startV > blockEdge)
				{
					double widthStart, heightStart;
					if ((startV < blockEdge))
					{
						// Linear interpolation of U at V = blockEdge; whichever end lies below the
						// block is moved to this same crossing point.
						widthStart = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightStart = blockEdge - neutralAxis;
					}
					else
					{
						widthStart = startU;
						heightStart = startV - neutralAxis;
					}

					double widthEnd, heightEnd;
					if ((endV < blockEdge))
					{
						widthEnd = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightEnd = blockEdge - neutralAxis;
					}
					else
					{
						widthEnd = endU;
						heightEnd = endV - neutralAxis;
					}

					// Over a closed loop, these edge terms add up to ConcreteStress times the
					// clipped region's area, its first moment about the neutral axis, and its
					// first moment about U = 0, with signs set by loop direction. For example, a
					// counterclockwise 10-wide rectangle with its top at 10 and blockEdge at 6, at
					// stress 1, gets -20 from each vertical edge, for -40.
					double span = heightEnd - heightStart;
					axialForce -= ConcreteStress * span * (widthStart + widthEnd) / 2d;
					momentU -= ConcreteStress * span * (2d * widthStart * heightStart + 2d * widthEnd * heightEnd + heightStart * widthEnd + heightEnd * widthStart) / 6d;
					momentV += ConcreteStress * span * (widthStart * widthStart + widthEnd * widthEnd + widthStart * widthEnd) / 6d;
				}
			}

			for (short node = 1; node <= 4; node++)
			{
				double startU = LowerChordZ[node], startV = LowerChordY[node], endU, endV;
				if (node < 4)
				{
					endU = LowerChordZ[node + 1];
					endV = LowerChordY[node + 1];
				}
				else
				{
					endU = LowerChordZ[1];
					endV = LowerChordY[1];
				}

				if (endV > neutralAxis | startV > neutralAxis && endV > blockEdge | startV > blockEdge)
				{
					double widthStart, heightStart;
					if ((startV < blockEdge))
					{
						widthStart = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightStart = blockEdge - neutralAxis;
					}
					else
					{
						widthStart = startU;
						heightStart = startV - neutralAxis;
					}

					double widthEnd, heightEnd;
					if ((endV < blockEdge))
					{
						widthEnd = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightEnd = blockEdge - neutralAxis;
					}
					else
					{
						widthEnd = endU;
						heightEnd = endV - neutralAxis;
					}

					double span = heightEnd - heightStart;
					axialForce -= ConcreteStress * span * (widthStart + widthEnd) / 2d;
					momentU -= ConcreteStress * span * (2d * widthStart * heightStart + 2d * widthEnd * heightEnd + heightStart * widthEnd + heightEnd * widthStart) / 6d;
					momentV += ConcreteStress * span * (widthStart * widthStart + widthEnd * widthEnd + widthStart * widthEnd) / 6d;
				}
			}

			for (short node = 1; node <= 4; node++)
			{
				double startU = UpperChordZ[node], startV = UpperChordY[node], endU, endV;
				if (node < 4)
				{
					endU = UpperChordZ[node + 1];
					endV = UpperChordY[node + 1];
				}
				else
				{
					endU = UpperChordZ[1];
					endV = UpperChordY[1];
				}

				if (endV > neutralAxis | startV > neutralAxis && endV > blockEdge | startV > blockEdge)
				{
					double widthStart, heightStart;
					if ((startV < blockEdge))
					{
						widthStart = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightStart = blockEdge - neutralAxis;
					}
					else
					{
						widthStart = startU;
						heightStart = startV - neutralAxis;
					}

					double widthEnd, heightEnd;
					if ((endV < blockEdge))
					{
						widthEnd = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightEnd = blockEdge - neutralAxis;
					}
					else
					{
						widthEnd = endU;
						heightEnd = endV - neutralAxis;
					}

					double span = heightEnd - heightStart;
					axialForce -= ConcreteStress * span * (widthStart + widthEnd) / 2d;
					momentU -= ConcreteStress * span * (2d * widthStart * heightStart + 2d * widthEnd * heightEnd + heightStart * widthEnd + heightEnd * widthStart) / 6d;
					momentV += ConcreteStress * span * (widthStart * widthStart + widthEnd * widthEnd + widthStart * widthEnd) / 6d;
				}
			}

			// Adding axialForce * neutralAxis turns the first moment of heights (V - neutralAxis)
			// into a first moment of V, so momentU is taken about V = 0.
			momentU = momentU + axialForce * neutralAxis;
			double tensionForce = 0d, tensionMoment = 0d, steelForce = 0d, steelMomentU = 0d, steelMomentV = 0d;
			short barCount = checked((short)Math.Round(BarCount));
			for (short bar = 1; bar <= barCount; bar++)
			{
				double strain = -(BarV[bar] - neutralAxis) * DesignState.UltimateStrain / depth;
				if (strain > UpperRate)
				{
					strain = UpperRate;
				}
				else if (strain < LowerRate)
				{
					strain = LowerRate;
				}

				double stress = strain * Modulus;
				// Only tensile bars (positive strain) feed the centroid sums, with moment arms
				// measured down from TopFiber.
				if (strain > 0d)
				{
					tensionForce += stress;
					tensionMoment += stress * (TopFiber - BarV[bar]);
				}
				// A bar above blockEdge (its height over the neutral axis exceeds (1 -
				// BlockFactor) * depth) lies in concrete already counted at -ConcreteStress, so
				// +ConcreteStress is added back for its area.
				if (BarV[bar] - neutralAxis > (1d - BlockFactor) * depth)
				{
					stress += ConcreteStress;
				}

				steelForce += stress;
				steelMomentU += stress * BarV[bar];
				steelMomentV -= stress * BarU[bar];
			}

			axialForce = axialForce + steelForce * Multiplier;
			momentU = momentU + steelMomentU * Multiplier;
			momentV = momentV + steelMomentV * Multiplier;
			tensionForce *= Multiplier;
			tensionMoment *= Multiplier;
			// With no tension above 0.001, the centroid falls back to TopFiber - BottomFiber, the
			// depth to the lowest bar.
			if (tensionForce > 0.001)
			{
				centroid = tensionMoment / tensionForce;
			}
			else
			{
				centroid = TopFiber - BottomFiber;
			}
		}

		/// <summary>
		/// Sets axialForce to the same total that ComputeResultants gives, without the moment sums,
		/// and returns the largest unclamped bar strain. maxStrain starts at -UltimateStrain, so
		/// that value is returned when no bar exceeds it. SolveEquilibrium calls this for every
		/// trial depth and passes the returned strain to DesignHelpers.GetStrengthReduction.
		/// </summary>
		public static double ComputeDerivative(ref double axialForce, ref double depth)
		{
			double maxStrain = -DesignState.UltimateStrain, blockEdge = TopFiber - depth * BlockFactor, neutralAxis = TopFiber - depth;
			axialForce = 0d;
			short nodeCount = checked((short)Math.Round(VertexCount));
			for (short node = 1; node <= nodeCount; node++)
			{
				double startU = NodeU[node], startV = NodeV[node], endU, endV;
				if (node < VertexCount)
				{
					endU = NodeU[node + 1];
					endV = NodeV[node + 1];
				}
				else
				{
					endU = NodeU[1];
					endV = NodeV[1];
				}

				if (endV > neutralAxis | startV > neutralAxis && endV > blockEdge | startV > blockEdge)
				{
					double widthStart, heightStart;
					if ((startV < blockEdge))
					{
						widthStart = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightStart = blockEdge - neutralAxis;
					}
					else
					{
						widthStart = startU;
						heightStart = startV - neutralAxis;
					}

					double widthEnd, heightEnd;
					if ((endV < blockEdge))
					{
						widthEnd = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightEnd = blockEdge - neutralAxis;
					}
					else
					{
						widthEnd = endU;
						heightEnd = endV - neutralAxis;
					}

					double span = heightEnd - heightStart;
					axialForce = axialForce - ConcreteStress * span * (widthStart + widthEnd) / 2d;
				}
			}

			for (short node = 1; node <= 4; node++)
			{
				double startU = LowerChordZ[node], startV = LowerChordY[node], endU, endV;
				if (node < 4)
				{
					endU = LowerChordZ[node + 1];
					endV = LowerChordY[node + 1];
				}
				else
				{
					endU = LowerChordZ[1];
					endV = LowerChordY[1];
				}

				if (endV > neutralAxis | startV > neutralAxis && endV > blockEdge | startV > blockEdge)
				{
					double widthStart, heightStart;
					if ((startV < blockEdge))
					{
						widthStart = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightStart = blockEdge - neutralAxis;
					}
					else
					{
						widthStart = startU;
						heightStart = startV - neutralAxis;
					}

					double widthEnd, heightEnd;
					if ((endV < blockEdge))
					{
						widthEnd = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightEnd = blockEdge - neutralAxis;
					}
					else
					{
						widthEnd = endU;
						heightEnd = endV - neutralAxis;
					}

					double span = heightEnd - heightStart;
					axialForce = axialForce - ConcreteStress * span * (widthStart + widthEnd) / 2d;
				}
			}

			for (short node = 1; node <= 4; node++)
			{
				double startU = UpperChordZ[node], startV = UpperChordY[node], endU, endV;
				if (node < 4)
				{
					endU = UpperChordZ[node + 1];
					endV = UpperChordY[node + 1];
				}
				else
				{
					endU = UpperChordZ[1];
					endV = UpperChordY[1];
				}

				if (endV > neutralAxis | startV > neutralAxis && endV > blockEdge | startV > blockEdge)
				{
					double widthStart, heightStart;
					if ((startV < blockEdge))
					{
						widthStart = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightStart = blockEdge - neutralAxis;
					}
					else
					{
						widthStart = startU;
						heightStart = startV - neutralAxis;
					}

					double widthEnd, heightEnd;
					if ((endV < blockEdge))
					{
						widthEnd = ((blockEdge - startV) * endU + (endV - blockEdge) * startU) / (endV - startV);
						heightEnd = blockEdge - neutralAxis;
					}
					else
					{
						widthEnd = endU;
						heightEnd = endV - neutralAxis;
					}

					double span = heightEnd - heightStart;
					axialForce = axialForce - ConcreteStress * span * (widthStart + widthEnd) / 2d;
				}
			}

			double steelForce = 0d;
			double strainScale = DesignState.UltimateStrain / depth;
			double blockDepth = (1d - BlockFactor) * depth;
			short barCount = checked((short)Math.Round(BarCount));
			for (short bar = 1; bar <= barCount; bar++)
			{
				double strain = -(BarV[bar] - neutralAxis) * strainScale;
				// Recorded before clamping, so the returned strain can exceed UpperRate.
				if (maxStrain < strain)
				{
					maxStrain = strain;
				}
				if (strain > UpperRate)
				{
					strain = UpperRate;
				}
				else if (strain < LowerRate)
				{
					strain = LowerRate;
				}

				double stress = strain * Modulus;
				if (BarV[bar] - neutralAxis > blockDepth)
				{
					stress += ConcreteStress;
				}

				steelForce += stress;
			}

			axialForce = axialForce + steelForce * Multiplier;
			return maxStrain;
		}

		/// <summary>
		/// Derives flange lengths clamped to the room available, total and inner areas and
		/// perimeters, and the LeverDepth, LeverWidth and FlangeLimit values for the current
		/// BarLayout. It only reads section inputs and writes these outputs.
		/// </summary>
		public static void ComputeSectionParameters()
		{
			double pi = 4 * Math.Atan(1);
			double thickness = EdgeThicknessB[1], available = SectionWidth - thickness;
			if (SymmetryMode == 1)
			{
				available *= 0.5d;
			}
			double lengthA = FlangeLength[1];
			// Each flange length is capped at four times its thickness and at the room left,
			// SectionWidth - thickness (halved when SymmetryMode is 1). For example, length 30,
			// thickness 5 and width 40 give min(30, 20, 35) = 20, or 17.5 with mode 1.
			if (lengthA > 4d * thickness)
			{
				lengthA = 4d * thickness;
			}
			if (lengthA > available)
			{
				lengthA = available;
			}
			thickness = EdgeThicknessB[2];
			available = SectionWidth - thickness;
			if (SymmetryMode == 1)
			{
				available *= 0.5d;
			}
			double lengthB = FlangeLength[2];
			if (lengthB > 4d * thickness)
			{
				lengthB = 4d * thickness;
			}
			if (lengthB > available)
			{
				lengthB = available;
			}
			// A rectangle (ShapeType 0) or a circle of diameter SectionWidth, each plus the two
			// clamped flange areas; the perimeter adds twice each flange length.
			if ((ShapeType == 0))
			{
				TotalArea = SectionWidth * SectionDepth + lengthB * EdgeThicknessB[2] + lengthA * EdgeThicknessB[1];
				TotalPerimeter = 2d * (SectionWidth + SectionDepth) + 2d * lengthB + 2d * lengthA;
			}
			else
			{
				TotalArea = SectionWidth * SectionWidth * pi * 0.25d + lengthB * EdgeThicknessB[2] + lengthA * EdgeThicknessB[1];
				TotalPerimeter = SectionWidth * pi + 2d * lengthB + 2d * lengthA;
			}
			// BarLayout 3 gives a circular core of diameter SectionWidth - 2 * InnerCoverWidth;
			// other layouts give a rectangular core inset by the inner covers on every side.
			if (BarLayout != 3)
			{
				InnerArea = (SectionWidth - 2d * InnerCoverWidth) * (SectionDepth - 2d * InnerCoverDepth);
				InnerPerimeter = 2d * (SectionWidth - 2d * InnerCoverWidth + (SectionDepth - 2d * InnerCoverDepth));
			}
			else
			{
				InnerArea = (SectionWidth - 2d * InnerCoverWidth) * (SectionWidth - 2d * InnerCoverWidth) * pi * 0.25d;
				InnerPerimeter = (SectionWidth - 2d * InnerCoverWidth) * pi;
			}
			if ((BarLayout == 0))
			{
				LeverDepth = 0.25d * (SectionDepth - 2d * CoverDepth) + 0.5d * SectionDepth;
				LeverWidth = SectionWidth - CoverWidth;
				// IIf picks the larger of 0.9 * LeverDepth and 0.72 * SectionDepth. For example,
				// depth 20 and cover 2 give LeverDepth 0.25 * 16 + 10 = 14, and 14.4 beats 12.6.
				FlangeLimitWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9d * LeverDepth > 0.72d * SectionDepth, 0.9d * LeverDepth, 0.72d * SectionDepth));
				FlangeLimitDepth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9d * LeverWidth > 0.72d * SectionWidth, 0.9d * LeverWidth, 0.72d * SectionWidth));
			}
			else if ((BarLayout == 1))
			{
				LeverDepth = SectionDepth - CoverDepth;
				LeverWidth = 0.25d * (SectionWidth - 2d * CoverWidth) + 0.5d * SectionWidth;
				FlangeLimitWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9d * LeverDepth > 0.72d * SectionDepth, 0.9d * LeverDepth, 0.72d * SectionDepth));
				FlangeLimitDepth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9d * LeverWidth > 0.72d * SectionWidth, 0.9d * LeverWidth, 0.72d * SectionWidth));
			}
			else if ((BarLayout == 2))
			{
				// With a = SectionDepth - 2 * CoverDepth and b = SectionWidth - 2 * CoverWidth,
				// LeverDepth is 0.5 * SectionDepth + 0.5 * a * (0.5 * a + b) / (a + b). For depth
				// = width = 20 and covers of 2, a = b = 16 gives 8 * 24 / 32 = 6 and LeverDepth
				// 16.
				double span = SectionDepth - 2d * CoverDepth + (SectionWidth - 2d * CoverWidth);
				double moment = 0.5d * (SectionDepth - 2d * CoverDepth) * (0.5d * (SectionDepth - 2d * CoverDepth) + (SectionWidth - 2d * CoverWidth));
				LeverDepth = 0.5d * SectionDepth + moment / span;
				moment = 0.5d * (SectionWidth - 2d * CoverWidth) * (0.5d * (SectionWidth - 2d * CoverWidth) + (SectionDepth - 2d * CoverDepth));
				LeverWidth = 0.5d * SectionWidth + moment / span;
				FlangeLimitWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9d * LeverDepth > 0.72d * SectionDepth, 0.9d * LeverDepth, 0.72d * SectionDepth));
				FlangeLimitDepth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9d * LeverWidth > 0.72d * SectionWidth, 0.9d * LeverWidth, 0.72d * SectionWidth));
			}
			else
			{
				// Other layouts use the term (size - 2 * cover) / pi, floored at 0.8 of the size
				// when ShapeType is 1. FlangeLimitWidth and FlangeLimitDepth are not set in this
				// branch and keep their earlier values.
				LeverDepth = 0.5d * SectionDepth + (SectionDepth - 2d * CoverDepth) / pi;
				if (ShapeType == 1)
				{
					if (LeverDepth < 0.8d * SectionDepth)
					{
						LeverDepth = 0.8d * SectionDepth;
					}
				}
				LeverWidth = 0.5d * SectionWidth + (SectionWidth - 2d * CoverWidth) / pi;
				if (ShapeType == 1)
				{
					if (LeverWidth < 0.8d * SectionWidth)
					{
						LeverWidth = 0.8d * SectionWidth;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds every geometry array from the section sizes, covers, ShapeType, BarLayout,
		/// FlangeMode and SymmetryMode. It must run before ComputeSearchBounds and
		/// SolveEquilibrium, which read GrossArea, BaseArea and the rotated arrays. Each array is
		/// allocated one larger than its count, and index 0 stays unused.
		/// </summary>
		public static void InitializeGeometry()
		{
			if ((ShapeType == 0))
			{
				VertexCount = 4d;
			}
			else
			{
				VertexCount = 24d;
			}
			if ((BarLayout == 0))
			{
				BarCount = 10d;
			}
			else if ((BarLayout == 1))
			{
				BarCount = 10d;
			}
			else
			{
				BarCount = 20d;
			}
			NodeX = new double[checked((int)Math.Round(VertexCount) + 1)];
			NodeY = new double[checked((int)Math.Round(VertexCount) + 1)];
			BarX = new double[checked((int)Math.Round(BarCount) + 1)];
			BarY = new double[checked((int)Math.Round(BarCount) + 1)];
			if ((ShapeType == 0))
			{
				// Rectangle corners run counterclockwise from the bottom-left about the centre,
				// which makes the area sum below come out positive.
				NodeX[1] = -0.5d * SectionWidth;
				NodeY[1] = -0.5d * SectionDepth;
				NodeX[2] = 0.5d * SectionWidth;
				NodeY[2] = -0.5d * SectionDepth;
				NodeX[3] = 0.5d * SectionWidth;
				NodeY[3] = 0.5d * SectionDepth;
				NodeX[4] = -0.5d * SectionWidth;
				NodeY[4] = 0.5d * SectionDepth;
			}
			else
			{
				// Circle vertices lie every 2*pi/24 radians on radius SectionWidth / 2;
				// SectionDepth plays no part in a circular outline.
				double step = 6.283185308 / 24d;
				short nodeCount = checked((short)Math.Round(VertexCount));
				for (short node = 1; node <= nodeCount; node++)
				{
					double angle = (node - 1) * step;
					NodeX[node] = 0.5d * SectionWidth * Math.Cos(angle);
					NodeY[node] = 0.5d * SectionWidth * Math.Sin(angle);
				}
			}
			double flangeA, flangeB, thicknessA, thicknessB;
			if ((FlangeMode == 1))
			{
				flangeA = FlangeLength[1];
				flangeB = FlangeLength[2];
				thicknessA = EdgeThicknessB[1];
				thicknessB = EdgeThicknessB[2];
				// The lower rib runs from the bottom face down by FlangeLength[1], and the upper
				// rib from the top face up by FlangeLength[2]; each rib's x-range is its thickness
				// wide.
				RibOffsetB[1] = -0.5d * SectionDepth;
				RibOffsetB[2] = -0.5d * SectionDepth;
				RibOffsetB[3] = -0.5d * SectionDepth - flangeA;
				RibOffsetB[4] = -0.5d * SectionDepth - flangeA;
				RibOffsetD[3] = 0.5d * SectionDepth;
				RibOffsetD[4] = 0.5d * SectionDepth;
				RibOffsetD[1] = 0.5d * SectionDepth + flangeB;
				RibOffsetD[2] = 0.5d * SectionDepth + flangeB;
				// SymmetryMode 2 sets the ribs flush with the left face, 0 with the right face,
				// and any other value centres them on x = 0; ComputeSensitivities gives the flange
				// moment matching signs.
				if ((SymmetryMode == 2))
				{
					RibOffsetA[1] = -0.5d * SectionWidth + thicknessA;
					RibOffsetA[2] = -0.5d * SectionWidth;
					RibOffsetA[3] = -0.5d * SectionWidth;
					RibOffsetA[4] = -0.5d * SectionWidth + thicknessA;
					RibOffsetC[1] = -0.5d * SectionWidth + thicknessB;
					RibOffsetC[2] = -0.5d * SectionWidth;
					RibOffsetC[3] = -0.5d * SectionWidth;
					RibOffsetC[4] = -0.5d * SectionWidth + thicknessB;
				}
				else if ((SymmetryMode == 0))
				{
					RibOffsetA[1] = 0.5d * SectionWidth;
					RibOffsetA[2] = 0.5d * SectionWidth - thicknessA;
					RibOffsetA[3] = 0.5d * SectionWidth - thicknessA;
					RibOffsetA[4] = 0.5d * SectionWidth;
					RibOffsetC[1] = 0.5d * SectionWidth;
					RibOffsetC[2] = 0.5d * SectionWidth - thicknessB;
					RibOffsetC[3] = 0.5d * SectionWidth - thicknessB;
					RibOffsetC[4] = 0.5d * SectionWidth;
				}
				else
				{
					RibOffsetA[1] = 0.5d * thicknessA;
					RibOffsetA[2] = -0.5d * thicknessA;
					RibOffsetA[3] = -0.5d * thicknessA;
					RibOffsetA[4] = 0.5d * thicknessA;
					RibOffsetC[1] = 0.5d * thicknessB;
					RibOffsetC[2] = -0.5d * thicknessB;
					RibOffsetC[3] = -0.5d * thicknessB;
					RibOffsetC[4] = 0.5d * thicknessB;
				}
			}
			else
			{
				flangeA = 0d;
				flangeB = 0d;
				thicknessA = 0d;
				thicknessB = 0d;
				RibOffsetB[1] = 0d;
				RibOffsetB[2] = 0d;
				RibOffsetB[3] = 0d;
				RibOffsetB[4] = 0d;
				RibOffsetA[2] = 0d;
				RibOffsetA[3] = 0d;
				RibOffsetA[1] = 0d;
				RibOffsetA[4] = 0d;
				RibOffsetD[3] = 0d;
				RibOffsetD[4] = 0d;
				RibOffsetD[1] = 0d;
				RibOffsetD[2] = 0d;
				RibOffsetC[2] = 0d;
				RibOffsetC[3] = 0d;
				RibOffsetC[1] = 0d;
				RibOffsetC[4] = 0d;
			}
			GrossArea = 0d;
			short vertexTotal = checked((short)Math.Round(VertexCount));
			// Sums 0.5 * (x1 + x2) * (y2 - y1) over every edge, closing from the last vertex to
			// the first. For example, a 10 by 20 rectangle gets 100 from each vertical edge and 0
			// from each horizontal edge, for 200.
			for (short node = 1; node <= vertexTotal; node++)
			{
				if (node < VertexCount)
				{
					GrossArea += 0.5d * (NodeX[node] + NodeX[node + 1]) * (NodeY[node + 1] - NodeY[node]);
				}
				else
				{
					GrossArea += 0.5d * (NodeX[node] + NodeX[1]) * (NodeY[1] - NodeY[node]);
				}
			}
			BaseArea = GrossArea;
			// BaseArea keeps the outline alone; GrossArea adds the unclamped flange areas, which
			// are zero unless FlangeMode is 1.
			GrossArea = GrossArea + flangeA * thicknessA + flangeB * thicknessB;
			double barStep, barStart;
			if ((BarLayout == 0))
			{
				// Bars sit at the centres of five equal bands between the covers: depth 20 and
				// cover 2 give barStep 3.2, barStart -9.6, and bar heights -6.4, -3.2, 0, 3.2 and
				// 6.4. Bars 6 to 10 mirror bars 1 to 5 on the opposite face.
				barStep = (SectionDepth - 2d * CoverDepth) / 5d;
				barStart = (-(0.5d * SectionDepth - CoverDepth)) - 0.5d * barStep;
				for (short bar = 1; bar <= 5; bar++)
				{
					BarX[bar] = -(0.5d * SectionWidth - CoverWidth);
					BarX[bar + 5] = -BarX[bar];
					BarY[bar] = barStart + barStep * bar;
					BarY[bar + 5] = BarY[bar];
				}
			}
			else if ((BarLayout == 1))
			{
				barStep = (SectionWidth - 2d * CoverWidth) / 5d;
				barStart = (-(0.5d * SectionWidth - CoverWidth)) - 0.5d * barStep;
				for (short bar = 1; bar <= 5; bar++)
				{
					BarY[bar] = -(0.5d * SectionDepth - CoverDepth);
					BarY[bar + 5] = -BarY[bar];
					BarX[bar] = barStart + barStep * bar;
					BarX[bar + 5] = BarX[bar];
				}
			}
			else if ((BarLayout == 2))
			{
				barStep = (SectionWidth - 2d * CoverWidth) / 5d;
				barStart = (-(0.5d * SectionWidth - CoverWidth)) - 0.5d * barStep;
				for (short bar = 1; bar <= 5; bar++)
				{
					BarY[bar] = -(0.5d * SectionDepth - CoverDepth);
					BarY[bar + 5] = -BarY[bar];
					BarX[bar] = barStart + barStep * bar;
					BarX[bar + 5] = BarX[bar];
				}
				barStep = (SectionDepth - 2d * CoverDepth) / 5d;
				barStart = (-(0.5d * SectionDepth - CoverDepth)) - 0.5d * barStep;
				for (short bar = 1; bar <= 5; bar++)
				{
					BarY[bar + 10] = barStart + barStep * bar;
					BarY[bar + 15] = BarY[bar + 10];
					BarX[bar + 10] = -(0.5d * SectionWidth - CoverWidth);
					BarX[bar + 15] = -BarX[bar + 10];
				}
			}
			else
			{
				// A ring of BarCount bars on radius (SectionWidth - 2 * CoverWidth) / 2, starting
				// on the +x axis.
				double step = 6.283185308 / BarCount;
				double radius = 0.5d * (SectionWidth - 2d * CoverWidth);
				short barTotal = checked((short)Math.Round(BarCount));
				for (short bar = 1; bar <= barTotal; bar++)
				{
					double angle = (bar - 1) * step;
					BarX[bar] = radius * Math.Cos(angle);
					BarY[bar] = radius * Math.Sin(angle);
				}
			}
			MaxOffset = new double[9];
			NeutralDepths = new double[9];
			MinOffset = new double[9];
			CosValues = new double[9];
			SinValues = new double[9];
			ChordMatrixA = new double[5, 9];
			ChordMatrixB = new double[5, 9];
			ChordMatrixD = new double[5, 9];
			ChordMatrixC = new double[5, 9];
			NodeMatrixU = new double[checked((int)Math.Round(VertexCount) + 1), 9];
			NodeMatrixV = new double[checked((int)Math.Round(VertexCount) + 1), 9];
			ArcMatrixB = new double[checked((int)Math.Round(BarCount) + 1), 9];
			ArcMatrixA = new double[checked((int)Math.Round(BarCount) + 1), 9];
			SectionHeights = new double[9];
			NodeU = new double[checked((int)Math.Round(VertexCount) + 1)];
			NodeV = new double[checked((int)Math.Round(VertexCount) + 1)];
			BarU = new double[checked((int)Math.Round(BarCount) + 1)];
			BarV = new double[checked((int)Math.Round(BarCount) + 1)];
			UpperChordY = new double[5];
			UpperChordZ = new double[5];
			LowerChordY = new double[5];
			LowerChordZ = new double[5];
			// Angle indices 1 to 7 step by 2*pi/24 from 0, covering 0 to 90 degrees; index 8 uses
			// 4.712388981 radians, which is 270 degrees, and the single-axis check pairs it with
			// index 7.
			double angleStep = 6.283185308 / 24d;
			for (short angleIndex = 1; angleIndex <= AngleCount; angleIndex++)
			{
				NeutralDepths[angleIndex] = -1d;
				MaxOffset[angleIndex] = 0d;
				double minOffset = 0d;
				MinOffset[angleIndex] = 0d;
				double angle;
				if (angleIndex < AngleCount)
				{
					angle = (angleIndex - 1) * angleStep;
				}
				else
				{
					angle = 4.712388981;
				}
				CosValues[angleIndex] = Math.Cos(angle);
				SinValues[angleIndex] = Math.Sin(angle);
				short nodeCount = checked((short)Math.Round(VertexCount));
				for (short node = 1; node <= nodeCount; node++)
				{
					// Coordinates in a frame turned by the angle: U = x cos + y sin and V = -x sin
					// + y cos. MaxOffset tracks the highest V of the outline and ribs, and the
					// local minOffset their lowest, giving SectionHeights.
					NodeMatrixU[node, angleIndex] = NodeX[node] * CosValues[angleIndex] + NodeY[node] * SinValues[angleIndex];
					NodeMatrixV[node, angleIndex] = -NodeX[node] * SinValues[angleIndex] + NodeY[node] * CosValues[angleIndex];
					if ((NodeMatrixV[node, angleIndex] > MaxOffset[angleIndex])) { MaxOffset[angleIndex] = NodeMatrixV[node, angleIndex]; }
					if ((NodeMatrixV[node, angleIndex] < minOffset)) { minOffset = NodeMatrixV[node, angleIndex]; }
				}
				for (short node = 1; node <= 4; node++)
				{
					ChordMatrixA[node, angleIndex] = RibOffsetA[node] * CosValues[angleIndex] + RibOffsetB[node] * SinValues[angleIndex];
					ChordMatrixB[node, angleIndex] = -RibOffsetA[node] * SinValues[angleIndex] + RibOffsetB[node] * CosValues[angleIndex];
					if ((ChordMatrixB[node, angleIndex] > MaxOffset[angleIndex])) { MaxOffset[angleIndex] = ChordMatrixB[node, angleIndex]; }
					if ((ChordMatrixB[node, angleIndex] < minOffset)) { minOffset = ChordMatrixB[node, angleIndex]; }
				}
				for (short node = 1; node <= 4; node++)
				{
					ChordMatrixD[node, angleIndex] = RibOffsetC[node] * CosValues[angleIndex] + RibOffsetD[node] * SinValues[angleIndex];
					ChordMatrixC[node, angleIndex] = -RibOffsetC[node] * SinValues[angleIndex] + RibOffsetD[node] * CosValues[angleIndex];
					if ((ChordMatrixC[node, angleIndex] > MaxOffset[angleIndex])) { MaxOffset[angleIndex] = ChordMatrixC[node, angleIndex]; }
					if ((ChordMatrixC[node, angleIndex] < minOffset)) { minOffset = ChordMatrixC[node, angleIndex]; }
				}
				SectionHeights[angleIndex] = MaxOffset[angleIndex] - minOffset;
				short barCount = checked((short)Math.Round(BarCount));
				for (short bar = 1; bar <= barCount; bar++)
				{
					ArcMatrixB[bar, angleIndex] = BarX[bar] * CosValues[angleIndex] + BarY[bar] * SinValues[angleIndex];
					ArcMatrixA[bar, angleIndex] = -BarX[bar] * SinValues[angleIndex] + BarY[bar] * CosValues[angleIndex];
					// MinOffset tracks only bars, so BottomFiber is the lowest bar height, or 0 if
					// every bar lies above V = 0.
					if ((ArcMatrixA[bar, angleIndex] < MinOffset[angleIndex])) { MinOffset[angleIndex] = ArcMatrixA[bar, angleIndex]; }
				}
			}
		}

		/// <summary>
		/// Gives the single-axis check its offsets. flangeMoment is each flange area times 0.5 *
		/// (SectionWidth - thickness), the distance from x = 0 to the centre of a rib flush with an
		/// edge; centred ribs (SymmetryMode 1) give 0. momentShift is that moment over GrossArea.
		/// axialShift is nonzero only for a negative axial load, and SymmetryMode 2 negates both
		/// offsets for ribs on the left face.
		/// </summary>
		public static void ComputeSensitivities(ref double axial, ref double axialShift, ref double momentShift)
		{
			double flangeMoment;
			if ((SymmetryMode == 1))
			{
				flangeMoment = 0d;
			}
			else
			{
				flangeMoment = FlangeLength[1] * EdgeThicknessB[1] * 0.5d * (SectionWidth - EdgeThicknessB[1]);
				flangeMoment = flangeMoment + FlangeLength[2] * EdgeThicknessB[2] * 0.5d * (SectionWidth - EdgeThicknessB[2]);
			}

			if ((axial >= 0d))
			{
				axialShift = 0d;
			}
			else
			{
				double capacity = GrossArea * ConcreteStress + SteelArea * (UpperLimit - ConcreteStress);
				// capacity is the same full-compression sum that SolveEquilibrium uses for
				// minLoad, without the LowRatio factor.
				axialShift = flangeMoment * ConcreteStress / capacity;
			}

			momentShift = flangeMoment / GrossArea;
			if ((SymmetryMode == 2))
			{
				axialShift = -axialShift;
				momentShift = -momentShift;
			}
		}

		/// <summary>
		/// Picks one of three DesignState.LoadFactors by comparing value with two thresholds taken
		/// as descending. A value at or above LoadThresholds[1] gives factor 1, a value strictly
		/// above LoadThresholds[2] gives factor 2, and anything else, including a value equal to
		/// LoadThresholds[2], gives factor 3.
		/// </summary>
		public static double SelectCoefficient(ref double value)
		{
			double coefficient;
			if (value >= DesignState.LoadThresholds[1])
			{
				coefficient = DesignState.LoadFactors[1];
			}
			else if (value > DesignState.LoadThresholds[2])
			{
				coefficient = DesignState.LoadFactors[2];
			}
			else
			{
				coefficient = DesignState.LoadFactors[3];
			}

			return coefficient;
		}
	}
}
