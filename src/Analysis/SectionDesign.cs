using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
namespace Analysis
{
	[StandardModule]
	internal sealed class SectionDesign
	{
		/// <summary>
		/// Number of directions the section is turned through. Directions 1 to 7 are
		/// 0.26179938783333334 rad apart, starting at 0, and direction 8 is set to 4.712388981 rad
		/// in InitializeGeometry. Per-direction arrays hold AngleCount + 1 entries and are used
		/// from index 1.
		/// </summary>
		private const short AngleCount = 8;


		/// <summary>
		/// Divided by Scale to give UpperLimit. It also sets the pure tension force in
		/// IterateSectionState and the tension bound in ComputeBounds.
		/// </summary>
		public static double TensileYield;


		/// <summary>
		/// Divided by Scale, with its sign reversed, to give LowerLimit. The squash force takes
		/// TotalArea at ForceCoefficient plus CurrentMoment at CompressiveYield - ForceCoefficient.
		/// </summary>
		public static double CompressiveYield;


		public static double ReserveG;


		public static double ReserveH;


		public static double ReserveI;


		public static double ReserveJ;


		public static double ReserveK;


		/// <summary>
		/// Force per unit area that IntegrateForces and IntegrateResidual charge over the
		/// compression block, with a negative sign, so compression comes out negative.
		/// </summary>
		public static double ForceCoefficient;


		/// <summary>
		/// Bar force per unit strain: a clamped strain times Scale gives a bar's force per unit of
		/// BarShare.
		/// </summary>
		public static double Scale;


		/// <summary>
		/// Fraction of the neutral depth covered by the compression block, which runs from TopCoord
		/// down to TopCoord - neutralDepth * BlockFactor.
		/// </summary>
		public static double BlockFactor;


		/// <summary>
		/// Set by IterateSectionState to -CompressiveYield / Scale; bar strains below it are
		/// clamped to it.
		/// </summary>
		public static double LowerLimit;


		/// <summary>
		/// Set by IterateSectionState to TensileYield / Scale; bar strains above it are clamped to
		/// it.
		/// </summary>
		public static double UpperLimit;


		public static double ReserveQ;


		public static double ReserveR;


		public static double ReserveS;


		public static double ReserveT;


		/// <summary>
		/// Extent of the outline in y; Width is its extent in x and, for a round outline, its
		/// diameter.
		/// </summary>
		public static double Depth;


		public static double Width;


		/// <summary>
		/// Indices 1 and 2 describe the two flanges and index 0 is unused. InitializeGeometry uses
		/// BarAreas as each flange's extent in y beyond the bottom or top face, and BarLengths as
		/// its extent in x.
		/// </summary>
		public static double[] BarAreas = new double[3];


		public static double[] BarLengths = new double[3];


		/// <summary>
		/// Places the flanges in x: 2 against the left edge, 0 against the right edge, any other
		/// value centred. A value of 1 also halves the width allowed for flanges in
		/// ComputeSectionProperties and zeroes the offset moment in ComputeSlopeTerms.
		/// </summary>
		public static byte Orientation;


		/// <summary>
		/// A value of 1 builds the flanges; any other value leaves their corners zero. In
		/// SearchCriticalSection, 0 checks both load moments against the capacity points of
		/// directions 1 to 7, and any other value checks LoadMomentX alone against directions 7 and
		/// 8.
		/// </summary>
		public static byte Mode;


		/// <summary>
		/// Corners 1 to 4 of the lower flange (A) and the upper flange (B); index 0 is unused, and
		/// all corners stay zero unless Mode is 1.
		/// </summary>
		public static double[] FlangeAX = new double[5];


		public static double[] FlangeAY = new double[5];


		public static double[] FlangeBX = new double[5];


		public static double[] FlangeBY = new double[5];


		/// <summary>
		/// Outline area plus BarAreas times BarLengths for both flanges. PolygonArea is the outline
		/// alone and turns ratios into CurrentMoment.
		/// </summary>
		public static double TotalArea;


		public static double PolygonArea;


		/// <summary>
		/// Set by ComputeSectionProperties: the confined pair is the outline inset by
		/// CoverWidthLower and CoverDepthLower, and the outline pair includes the clipped flanges.
		/// </summary>
		public static double ConfinedPerimeter;


		public static double ConfinedArea;


		public static double OutlineArea;


		public static double OutlinePerimeter;


		public static double ReserveOg;


		/// <summary>
		/// 0 gives a four-corner rectangle; any other value gives a 24-point ring of diameter
		/// Width.
		/// </summary>
		public static short ShapeType;


		/// <summary>
		/// Stored as doubles and rounded to short wherever a loop bound is needed; the outline has
		/// 4 or 24 vertices and there are 10 or 20 bars.
		/// </summary>
		public static double VertexCount;


		public static double BarCount;


		/// <summary>
		/// CurrentMoment / BarCount: every bar multiplies its force and moments by it. It is set
		/// before each SearchCriticalSection call.
		/// </summary>
		public static double BarShare;


		/// <summary>
		/// Unrotated 1-based coordinates centred on the origin, built by InitializeGeometry.
		/// </summary>
		public static double[] VertexX;


		public static double[] VertexY;


		public static double[] BarX;


		public static double[] BarY;


		/// <summary>
		/// Geometry for the direction under study. IterateSectionState copies it from the Rotated
		/// and Offset tables before IntegrateResidual and IntegrateForces read it.
		/// </summary>
		public static double[] CurrentVertexY;


		public static double[] CurrentVertexX;


		public static double[] CurrentFlangeBY;


		public static double[] CurrentFlangeBX;


		public static double[] CurrentFlangeAY;


		public static double[] CurrentFlangeAX;


		public static double[] CurrentBarY;


		public static double[] CurrentBarX;


		/// <summary>
		/// Per direction, the neutral depth IterateSectionState settles on, scaled down when the
		/// axial load is capped; InitializeGeometry fills it with -1.
		/// </summary>
		public static double[] Force;


		public static double[] CosAngles;


		public static double[] SinAngles;


		public static double[] SectionHeights;


		/// <summary>
		/// Rotated coordinates indexed [point, direction]; Offset holds flange A, AltOffset holds
		/// flange B.
		/// </summary>
		public static double[,] RotatedY;


		public static double[,] RotatedX;


		public static double[,] OffsetY;


		public static double[,] OffsetX;


		public static double[,] AltOffsetY;


		public static double[,] AltOffsetX;


		public static double[,] RotatedBarY;


		public static double[,] RotatedBarX;


		/// <summary>
		/// Per direction, TopCoords holds the highest rotated outline or flange y and BottomCoords
		/// the lowest rotated bar y. TopCoord and BottomCoord hold the pair for the direction being
		/// integrated.
		/// </summary>
		public static double[] TopCoords;


		public static double[] BottomCoords;


		public static double TopCoord;


		public static double BottomCoord;


		/// <summary>
		/// Ratio search range: ComputeBounds may raise StartRatio, and SolveMomentLimit bisects
		/// between the two.
		/// </summary>
		public static double StartRatio;


		public static double EndRatio;


		/// <summary>
		/// 0 puts five bars on each side face, 1 puts five on the top and bottom faces, 2 does both
		/// for twenty bars, and any other value puts twenty bars on a ring. A value of 3 also makes
		/// the confined area round.
		/// </summary>
		public static short BarLayout;


		/// <summary>
		/// Distances from the outer faces to the bar lines; the Lower pair sets the inset used for
		/// ConfinedArea and ConfinedPerimeter.
		/// </summary>
		public static double CoverDepth;


		public static double CoverWidth;


		public static double CoverDepthLower;


		public static double CoverWidthLower;


		/// <summary>
		/// CurrentMoment values matching StartRatio and EndRatio, set by ComputeBounds.
		/// </summary>
		public static double StartMoment;


		public static double LowerMoment;


		public static double ReserveQa;


		public static double ClearDepth;


		public static double ClearWidth;


		public static double TargetDepth;


		public static double DesignWidth;


		public static double DesignDepth;


		/// <summary>
		/// Set by ComputeBounds from whichever cover-reduced depth and width product is larger.
		/// </summary>
		public static double ShearCapacity;


		/// <summary>
		/// Ratio times PolygonArea for the current trial. It sets the squash and tension forces in
		/// IterateSectionState and, through BarShare, the weight of every bar.
		/// </summary>
		public static double CurrentMoment = 0;


		public static double ReserveQi;


		public static double ReserveQj;


		public static double ReserveQk;


		/// <summary>
		/// The ratio SolveMomentLimit ends on, or 0 when even EndRatio fails.
		/// </summary>
		public static double CurrentCurvature;


		/// <summary>
		/// The governing combination from the last SearchCriticalSection or ComputeBounds.
		/// BestDepth holds its axial load and BestStrainA and BestStrainB its two load moments.
		/// Both moments are 0 when ComputeBounds fails on the axial load alone, and BestStrainB is
		/// 0 in the single-axis check.
		/// </summary>
		public static short BestIndex;


		public static double BestStrainA;


		public static double BestStrainB;


		public static double BestDepth;


		public static double ReserveQq;


		public static double ReserveQr;


		/// <summary>
		/// Set to 0 or 3 here: 3 when a ratio exceeds 1 or ComputeBounds finds an axial load out of
		/// reach.
		/// </summary>
		public static short Status;


		public static short ReserveQt;


		public static double ReserveQu;


		public static double ReserveQv;


		public static double ReserveQw;


		public static double ReserveQx;


		public static double ReserveQy;


		public static short ReserveQz;


		public static short ReserveRa;


		public static short ReserveRb;


		public static short ReserveRc;


		/// <summary>
		/// Indexed [combination, side]. LoadAxial uses column 1 for the axial load; the moment and
		/// angle arrays use sides 1 and 2.
		/// </summary>
		public static double[,] LoadAxial;


		public static double[,] LoadMomentX;


		public static double[,] LoadMomentY;


		public static double[,] LoadAngle;


		public static double[,] GridH;


		public static double[,] GridI;


		public static double[,] GridJ;


		public static double[,] GridK;


		public static double[] LoadResults;


		/// <summary>
		/// Capacity points written by IterateSectionState for directions 1 to 8; index 0 is unused.
		/// </summary>
		public static double[] CapacityX = new double[9];


		public static double[] CapacityY = new double[9];


		/// <summary>
		/// Absolute components of point k and of point k + 1 for each of the six segments the
		/// two-axis check walks.
		/// </summary>
		public static double[] AbsCapacityX = new double[7];


		public static double[] AbsCapacityY = new double[7];


		public static double[] NextAbsCapacityX = new double[7];


		public static double[] NextAbsCapacityY = new double[7];


		/// <summary>
		/// Angle of each segment's start and end points, measured as Atan(|X| / |Y|).
		/// </summary>
		public static double[] StartAngles = new double[7];


		public static double[] EndAngles = new double[7];

		// The stiffener design (SectionDesigner) reads and sets the members above under the names
		// below; each name below is the same variable as the one it returns.
		public static double[,] AxialForces { get { return LoadAxial; } set { LoadAxial = value; } }

		public static double[] AxialTolerances { get { return LoadResults; } set { LoadResults = value; } }

		public static double[] BarSpacings { get { return BarLengths; } set { BarLengths = value; } }

		public static double ClampedFactor { get { return BlockFactor; } set { BlockFactor = value; } }

		public static double CompressionYield { get { return CompressiveYield; } set { CompressiveYield = value; } }

		public static short CoverMode { get { return BarLayout; } set { BarLayout = value; } }

		public static double CrossDimension;

		public static double EffectiveDepth;

		public static double EffectiveStrength;

		public static double EnclosedArea { get { return ConfinedArea; } set { ConfinedArea = value; } }

		public static double EnclosedPerimeter { get { return ConfinedPerimeter; } set { ConfinedPerimeter = value; } }

		public static double GrossArea { get { return TotalArea; } set { TotalArea = value; } }

		public static double MaxRatio { get { return EndRatio; } set { EndRatio = value; } }

		public static double MinRatio { get { return StartRatio; } set { StartRatio = value; } }

		public static double[,] MomentAngles { get { return LoadAngle; } set { LoadAngle = value; } }

		public static double[,] MomentsA { get { return LoadMomentX; } set { LoadMomentX = value; } }

		public static double[,] MomentsB { get { return LoadMomentY; } set { LoadMomentY = value; } }

		public static double ScaledReserveH;

		public static double ScaledReserveQ;

		public static short ShapeFlag { get { return ShapeType; } set { ShapeType = value; } }

		public static double ShearYield;

		public static double[,] Shears { get { return GridI; } set { GridI = value; } }

		public static double Spacing;

		public static double TensionYield { get { return TensileYield; } set { TensileYield = value; } }

		public static double TorsionArea { get { return OutlineArea; } set { OutlineArea = value; } }

		public static double TorsionPerimeter { get { return OutlinePerimeter; } set { OutlinePerimeter = value; } }

		public static double[,] Torsions { get { return GridH; } set { GridH = value; } }


		/// <summary>
		/// For each combination at level 1, rebuilds the capacity points at its axial load and
		/// measures its load moments against them. The largest ratio and the combination that gave
		/// it go into the Best fields. Starting maxRatio at -0.0001 lets a ratio of 0 still be
		/// recorded, while the -1 that ComputeScaleFactor returns for a miss never is.
		/// CurrentMoment and BarShare must be set for the trial first.
		/// </summary>
		public static void SearchCriticalSection()
		{
			double slopeTop = 0.0;
			double slopeBar = 0.0;
			double maxRatio = -0.0001;
			Status = 0;
			for (short count = DesignState.combinationCount, i = 1; i <= count; i = (short)unchecked((int)i + 1))
			{
				if (DesignState.combinationLevels[(int)i] == 1)
				{
					double axial = LoadAxial[(int)i, 1];
					// Fills CapacityX, CapacityY and Force for every direction; axial comes back
					// unchanged even when it is capped inside the call.
					IterateSectionState(ref axial, ref LoadResults[(int)i]);
					if ((int)Mode == 0)
					{
						// Turns points 1 to 7 into six segments and gives each end an angle
						// measured from the Y axis. |Y| is floored at 0.0001 so the division
						// inside Atan never has a zero divisor.
						for (short k = 1; k <= 6; k = (short)unchecked((int)k + 1))
						{
							AbsCapacityX[(int)k] = Math.Abs(CapacityX[(int)k]);
							AbsCapacityY[(int)k] = Math.Abs(CapacityY[(int)k]);
							if (AbsCapacityY[(int)k] < 0.0001)
							{
								AbsCapacityY[(int)k] = 0.0001;
							}
							StartAngles[(int)k] = Math.Atan(AbsCapacityX[(int)k] / AbsCapacityY[(int)k]);
							NextAbsCapacityX[(int)k] = Math.Abs(CapacityX[(int)checked((int)(k + 1))]);
							NextAbsCapacityY[(int)k] = Math.Abs(CapacityY[(int)checked((int)(k + 1))]);
							if (NextAbsCapacityY[(int)k] < 0.0001)
							{
								NextAbsCapacityY[(int)k] = 0.0001;
							}
							EndAngles[(int)k] = Math.Atan(NextAbsCapacityX[(int)k] / NextAbsCapacityY[(int)k]);
						}
						for (short side = 1; side <= 2; side = (short)unchecked((int)side + 1))
						{
							double angle = LoadAngle[(int)i, (int)side];
							double momentX = Math.Abs(LoadMomentX[(int)i, (int)side]);
							double momentY = Math.Abs(LoadMomentY[(int)i, (int)side]);
							// Clamps the load angle into the span from the first segment's start
							// to the last segment's end, so an angle beyond either end is checked
							// against that end segment.
							if (angle > EndAngles[6])
							{
								angle = EndAngles[6];
							}
							else if (angle < StartAngles[1])
							{
								angle = StartAngles[1];
							}
							for (short k = 1; k <= 6; k = (short)unchecked((int)k + 1))
							{
								double startAngle = StartAngles[(int)k];
								double endAngle = EndAngles[(int)k];
								double startX = AbsCapacityX[(int)k];
								double endX = NextAbsCapacityX[(int)k];
								double startY = AbsCapacityY[(int)k];
								double endY = NextAbsCapacityY[(int)k];
								// The first segment whose angle range holds the load decides.
								// ComputeScaleFactor gives the load moment's length over the
								// distance to where its ray crosses the segment: a load at (2, 2)
								// against a segment from (10, 0) to (0, 10) gives 0.4.
								if (angle >= startAngle & angle <= endAngle)
								{
									double ratio = ComputeScaleFactor(ref momentX, ref momentY, ref startX, ref startY, ref endX, ref endY);
									if (ratio > maxRatio)
									{
										maxRatio = ratio;
										BestIndex = i;
										BestDepth = LoadAxial[(int)i, 1];
										BestStrainA = LoadMomentX[(int)i, (int)side];
										BestStrainB = LoadMomentY[(int)i, (int)side];
									}
									break;
								}
							}
						}
					}
					else
					{
						// Single-axis check: the slope terms shift both capacities and the load
						// moment in proportion to axial. The capacities are then ordered so
						// lowerCapacity is the smaller.
						ComputeSlopeTerms(ref axial, ref slopeTop, ref slopeBar);
						double lowerCapacity = CapacityX[7] + axial * slopeTop;
						double upperCapacity = CapacityX[8] + axial * slopeTop;
						if (lowerCapacity > upperCapacity)
						{
							double swap = lowerCapacity;
							lowerCapacity = upperCapacity;
							upperCapacity = swap;
						}
						for (short side = 1; side <= 2; side = (short)unchecked((int)side + 1))
						{
							double moment = LoadMomentX[(int)i, (int)side] + axial * (slopeTop - slopeBar);
							double ratio;
							// Non-positive moments are divided by the smaller capacity and
							// positive ones by the larger. With capacities -200 and 300, a moment
							// of -100 and one of 150 both give 0.5.
							if (moment <= 0.0)
							{
								ratio = moment / lowerCapacity;
							}
							else
							{
								ratio = moment / upperCapacity;
							}
							ratio = Math.Abs(ratio);
							if (ratio > maxRatio)
							{
								maxRatio = ratio;
								BestIndex = i;
								BestDepth = LoadAxial[(int)i, 1];
								BestStrainA = LoadMomentX[(int)i, (int)side];
								BestStrainB = 0.0;
							}
						}
					}
				}
			}
			// A ratio above 1 fails the trial; exactly 1 passes.
			if (maxRatio > 1.0)
			{
				Status = 3;
			}
		}


		/// <summary>
		/// Tries StartRatio first and keeps it if every combination passes. Otherwise it tries
		/// EndRatio; if that fails too, CurrentMoment and CurrentCurvature are zeroed and Status
		/// stays 3. If EndRatio passes, it bisects between the failing and passing ratios until
		/// they are within 5E-05; for example, 0.01 and 0.08 give a first trial of 0.045.
		/// </summary>
		public static void SolveMomentLimit()
		{
			CurrentMoment = StartMoment;
			CurrentCurvature = StartRatio;
			BarShare = CurrentMoment / BarCount;
			SearchCriticalSection();
			if (Status != 0)
			{
				double lower = StartRatio;
				CurrentMoment = LowerMoment;
				CurrentCurvature = EndRatio;
				BarShare = CurrentMoment / BarCount;
				SearchCriticalSection();
				if (Status > 0)
				{
					CurrentMoment = 0.0;
					CurrentCurvature = 0.0;
				}
				else
				{
					double upper = EndRatio;
					// Holds the Best values of the last passing trial, because the final
					// SearchCriticalSection in the loop may fail and overwrite them.
					short index = BestIndex;
					double strainA = BestStrainA;
					double strainB = BestStrainB;
					double depth = BestDepth;
					do
					{
						DesignState.WaitWhileSuspended();
						double middle = 0.5 * (lower + upper);
						CurrentMoment = middle * PolygonArea;
						BarShare = CurrentMoment / BarCount;
						SearchCriticalSection();
						if (Status != 0)
						{
							// A failing middle becomes the new lower bound. A passing one becomes
							// the upper bound, and its Best values are kept.
							lower = middle;
							continue;
						}
						upper = middle;
						index = BestIndex;
						strainA = BestStrainA;
						strainB = BestStrainB;
						depth = BestDepth;
					}
					while (!(upper - lower < 5E-05));
					// Ends on the passing bound. Status is reset because the last trial may have
					// failed.
					Status = 0;
					BestIndex = index;
					BestStrainA = strainA;
					BestStrainB = strainB;
					BestDepth = depth;
					CurrentMoment = upper * PolygonArea;
					CurrentCurvature = upper;
				}
			}
		}


		/// <summary>
		/// Sets the CurrentMoment bounds from StartRatio and EndRatio. It then raises StartRatio to
		/// the ratio at which the pure compression and pure tension forces reach the extreme
		/// level-1 axial loads, and works out ShearCapacity. Status 3, with the Best fields on the
		/// offending combination, means EndRatio cannot carry that axial load; the shear values are
		/// then left as they were.
		/// </summary>
		public static void ComputeBounds()
		{
			Status = 0;
			StartMoment = StartRatio * PolygonArea;
			LowerMoment = EndRatio * PolygonArea;
			double maxAxial = 0.0;
			double minAxial = 0.0;
			// Both extremes start at 0. With no negative axial load, minAxial stays 0 and minIndex
			// 0; the same holds for maxAxial with no positive load.
			short maxIndex = default(short);
			short minIndex = default(short);
			for (short count = DesignState.combinationCount, i = 1; i <= count; i = (short)unchecked((int)i + 1))
			{
				if (DesignState.combinationLevels[(int)i] == 1)
				{
					if (maxAxial < LoadAxial[(int)i, 1])
					{
						maxAxial = LoadAxial[(int)i, 1];
						maxIndex = i;
					}
					if (minAxial > LoadAxial[(int)i, 1])
					{
						minAxial = LoadAxial[(int)i, 1];
						minIndex = i;
					}
				}
			}
			// Adds a 0.0001 margin to both extremes.
			minAxial *= 1.0001;
			maxAxial *= 1.0001;
			// Solves -lowerFactorA * thresholdFactor * (TotalArea * ForceCoefficient + ratio *
			// PolygonArea * (CompressiveYield - ForceCoefficient)) = minAxial for ratio. For
			// example, minAxial -1000 (so -1000.1), a factor product of 0.5, both areas 100,
			// ForceCoefficient 2 and CompressiveYield 60 give (2000.2 - 200) / 5800 = 0.3104.
			double ratio = (-minAxial / (DesignState.lowerFactorA * DesignState.thresholdFactor) - TotalArea * ForceCoefficient) / (PolygonArea * (CompressiveYield - ForceCoefficient));
			if (ratio > EndRatio)
			{
				Status = 3;
				BestIndex = minIndex;
				BestStrainA = 0.0;
				BestStrainB = 0.0;
				BestDepth = minAxial;
			}
			else
			{
				double moment = ratio * PolygonArea;
				if (moment > StartMoment)
				{
					StartMoment = moment;
					StartRatio = ratio;
				}
				// Ratio at which upperFactorA * ratio * PolygonArea * TensileYield, the pure
				// tension force in IterateSectionState, reaches maxAxial with a further 1 percent
				// margin.
				ratio = 1.01 * maxAxial / (DesignState.upperFactorA * PolygonArea * TensileYield);
				if (ratio > EndRatio)
				{
					Status = 3;
					BestIndex = maxIndex;
					BestStrainA = 0.0;
					BestStrainB = 0.0;
					BestDepth = maxAxial;
				}
				else
				{
					moment = ratio * PolygonArea;
					if (moment > StartMoment)
					{
						StartMoment = moment;
						StartRatio = ratio;
					}
					// Uses whichever of (Depth - CoverDepth) * Width and (Width - CoverWidth) *
					// Depth is larger as the depth and width for shear.
					ClearDepth = Depth - CoverDepth;
					double shearWidth = Width;
					if (ClearDepth * shearWidth < (Width - CoverWidth) * Depth)
					{
						ClearDepth = Width - CoverWidth;
						shearWidth = Depth;
					}
					// The stress is the larger of 3 * Sqrt(concreteStrength) and minShearStress.
					// Its product with the area is divided by CompressiveYield / baseFactorC.
					if (3.0 * Math.Sqrt(DesignState.concreteStrength) > DesignState.minShearStress)
					{
						ShearCapacity = 3.0 * Math.Sqrt(DesignState.concreteStrength) * ClearDepth * shearWidth / (CompressiveYield / DesignState.baseFactorC);
					}
					else
					{
						ShearCapacity = DesignState.minShearStress * ClearDepth * shearWidth / (CompressiveYield / DesignState.baseFactorC);
					}
				}
			}
		}


		/// <summary>
		/// For the given axial load, finds in each direction the neutral depth, measured down from
		/// TopCoord, at which the factored internal force equals axial. It integrates the moments
		/// at that depth and stores them, combined with the direction's cosine and sine, as a
		/// capacity point in CapacityX and CapacityY. Tension is positive throughout. It reads the
		/// tables built by InitializeGeometry, plus CurrentMoment and BarShare from the caller.
		/// </summary>
		public static void IterateSectionState(ref double axial, ref double result)
		{
			double reduction = 0.0;
			double savedAxial = 0.0;
			double netForce = 0.0;
			double momentX = 0.0;
			double momentY = 0.0;
			double centroid = 0.0;
			UpperLimit = TensileYield / Scale;
			LowerLimit = -CompressiveYield / Scale;
			// A trial depth of (TopCoord - BottomCoord) times one of these ratios puts the lowest
			// bar's strain at UpperLimit, LowerLimit or strainLimit respectively. Bar strain is
			// -decayRate at the top fibre and grows linearly downward through zero at the neutral
			// axis.
			double tensionRatio = DesignState.decayRate / (DesignState.decayRate + UpperLimit);
			double compressionRatio = DesignState.decayRate / (DesignState.decayRate + LowerLimit);
			double limitRatio = DesignState.decayRate / (DesignState.decayRate + DesignState.strainLimit);
			double blockInverse = 1.0 / BlockFactor;
			// minForce is the factored pure compression force, which is negative, and maxForce the
			// factored pure tension force. Each serves as a bracket end when the first trial lands
			// on the other side of axial.
			double minForce = -DesignState.lowerFactorA * (TotalArea * ForceCoefficient + CurrentMoment * (CompressiveYield - ForceCoefficient));
			double maxForce = DesignState.upperFactorA * CurrentMoment * TensileYield;
			bool capped = false;
			// Loads above 95 percent of maxForce are searched at 0.95 * maxForce. The moments and
			// depth are then scaled by reduction = 20 * (1 - axial / maxForce): 1 at 95 percent,
			// 0.6 at 97 percent, 0 at 100 percent. axial is restored before returning.
			if (axial > 0.95 * maxForce)
			{
				if (maxForce > 0.0001)
				{
					reduction = 20.0 * (1.0 - axial / maxForce);
				}
				else
				{
					reduction = 0.0;
				}
				savedAxial = axial;
				axial = 0.95 * maxForce;
				capped = true;
			}
			// Each direction is solved on its own, writing entries 1 to AngleCount of CapacityX,
			// CapacityY and Force.
			for (short angle = 1; angle <= AngleCount; angle = (short)unchecked((int)angle + 1))
			{
				DesignState.WaitWhileSuspended();
				TopCoord = TopCoords[(int)angle];
				BottomCoord = BottomCoords[(int)angle];
				double height = SectionHeights[(int)angle];
				// In a checked block, a VertexCount or BarCount too large for short throws instead
				// of wrapping.
				checked
				{
					short count = (short)Math.Round(VertexCount);
					for (short k = 1; k <= count; k = (short)unchecked((int)k + 1))
					{
						CurrentVertexX[(int)k] = RotatedX[(int)k, (int)angle];
						CurrentVertexY[(int)k] = RotatedY[(int)k, (int)angle];
					}
					for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
					{
						CurrentFlangeAX[(int)k] = OffsetX[(int)k, (int)angle];
						CurrentFlangeAY[(int)k] = OffsetY[(int)k, (int)angle];
					}
					for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
					{
						CurrentFlangeBX[(int)k] = AltOffsetX[(int)k, (int)angle];
						CurrentFlangeBY[(int)k] = AltOffsetY[(int)k, (int)angle];
					}
					count = (short)Math.Round(BarCount);
					for (short k = 1; k <= count; k = (short)unchecked((int)k + 1))
					{
						CurrentBarX[(int)k] = RotatedBarX[(int)k, (int)angle];
						CurrentBarY[(int)k] = RotatedBarY[(int)k, (int)angle];
					}
				}
				// First trial: the depth at which the lowest bar just reaches UpperLimit, factored
				// with lowerFactorA. If it already matches axial within 0.0001, no search runs.
				double trial = (TopCoord - BottomCoord) * tensionRatio;
				IntegrateResidual(ref netForce, ref trial);
				double factor = DesignState.lowerFactorA;
				netForce = DesignState.lowerFactorA * netForce;
				if (!(Math.Abs(netForce - axial) < 0.0001))
				{
					double lowerForce;
					double lowerTrial;
					double upperForce;
					double upperTrial;
					// Brackets the axial load. A force below axial pairs with maxForce at depth 0.
					// A force above pairs with minForce at a depth of at least height /
					// BlockFactor, where the block covers the whole height.
					if (netForce < axial)
					{
						lowerForce = netForce;
						lowerTrial = trial;
						upperForce = maxForce;
						upperTrial = 0.0;
					}
					else
					{
						upperForce = netForce;
						upperTrial = trial;
						lowerForce = minForce;
						double compressionTrial = (TopCoord - BottomCoord) * compressionRatio;
						if (compressionTrial < height * blockInverse)
						{
							compressionTrial = height * blockInverse;
						}
						lowerTrial = compressionTrial;
					}
					// Second trial at the strainLimit depth, factored with upperFactorA. It
					// replaces the bracket end on its side of axial unless it already matches
					// within 0.0001.
					trial = (TopCoord - BottomCoord) * limitRatio;
					IntegrateResidual(ref netForce, ref trial);
					factor = DesignState.upperFactorA;
					netForce = DesignState.upperFactorA * netForce;
					if (!(Math.Abs(netForce - axial) < 0.0001))
					{
						if (netForce > axial)
						{
							upperForce = netForce;
							upperTrial = trial;
						}
						else
						{
							lowerForce = netForce;
							lowerTrial = trial;
						}
						int step = 0;
						while (true)
						{
							step++;
							// Odd steps bisect and even steps interpolate linearly, so the step is
							// always taken inside the bracket. The loop ends when the force is
							// within 0.0001 of the axial load or the bracket can no longer be split.
							if (step % 2 == 0)
							{
								trial = (upperForce - axial) * lowerTrial + (axial - lowerForce) * upperTrial;
								trial /= upperForce - lowerForce;
							}
							else
							{
								trial = 0.5 * (upperTrial + lowerTrial);
							}
							// From the third trial on, the factor comes from
							// WallHelpers.InterpolateReduction applied to the peak bar strain that
							// IntegrateResidual returns.
							double peakStrain = IntegrateResidual(ref netForce, ref trial);
							factor = WallHelpers.InterpolateReduction(ref peakStrain);
							netForce = factor * netForce;
							if (Math.Abs(axial - netForce) < 0.0001 || trial == lowerTrial || trial == upperTrial)
							{
								break;
							}
							if (netForce < axial)
							{
								lowerForce = netForce;
								lowerTrial = trial;
							}
							else
							{
								upperForce = netForce;
								upperTrial = trial;
							}
						}
					}
				}
				// Integrates at the final depth, using the factor that went with that depth.
				IntegrateForces(ref netForce, ref momentX, ref momentY, ref centroid, ref trial);
				if (capped)
				{
					momentX *= reduction;
					momentY *= reduction;
					trial *= reduction;
				}
				// Combines the two moments with the direction's cosine and sine to express the
				// point in the section's unrotated axes, scaled by factor.
				CapacityY[(int)angle] = factor * (momentX * CosAngles[(int)angle] - momentY * SinAngles[(int)angle]);
				CapacityX[(int)angle] = factor * (momentX * SinAngles[(int)angle] + momentY * CosAngles[(int)angle]);
				Force[(int)angle] = trial;
			}
			if (capped)
			{
				axial = savedAxial;
			}
		}



		/// <summary>
		/// Returns the polar angle of (x, y) in the range 0 up to 6.283185308, treating components
		/// under 0.0001 as zero. The origin gives 0, a point on the y axis gives 1.570796327 (plus
		/// PiValue when y is negative), and a point on the x axis gives 0 or PiValue. For example,
		/// (1, -1): Atan gives -0.785, which becomes 5.498 and stays there because x is positive.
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
					result += DesignState.PiValue;
				}
			}
			else if (Math.Abs(y) < 0.0001)
			{
				result = 0.0;
				if (x < 0.0)
				{
					result += DesignState.PiValue;
				}
			}
			else
			{
				result = Math.Atan(y / x);
				if (result > 0.0)
				{
					if (y < 0.0)
					{
						result += DesignState.PiValue;
					}
				}
				else
				{
					result = 6.283185308 + result;
					if (x < 0.0)
					{
						result -= DesignState.PiValue;
					}
				}
			}
			return result;
		}



		/// <summary>
		/// Reports whether the point lies on the segment from start to end. It is true within
		/// 0.0001 of either end; otherwise it is true only if the point is inside the segment's
		/// bounding box and its distances to the two ends add up to the segment length within
		/// 0.0001. For start (0, 0), end (4, 3) and point (2, 1.5): 5 - 2.5 - 2.5 = 0, so true.
		/// </summary>
		public static bool TestTriangleIntersection(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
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
			if (Math.Abs(toStartX) < 0.0001 & Math.Abs(toStartY) < 0.0001 | Math.Abs(toEndX) < 0.0001 & Math.Abs(toEndY) < 0.0001)
			{
				result = true;
			}
			else if (pointX >= minX & pointX <= maxX & pointY >= minY & pointY <= maxY)
			{
				// The bounding-box spans equal the absolute differences between the ends, so this
				// gives the segment length.
				double spanX = maxX - minX;
				double spanY = maxY - minY;
				result = Math.Abs(Math.Pow(spanX * spanX + spanY * spanY, 0.5) - Math.Pow(toStartX * toStartX + toStartY * toStartY, 0.5) - Math.Pow(toEndX * toEndX + toEndY * toEndY, 0.5)) < 0.0001;
			}
			return result;
		}



		/// <summary>
		/// Returns 1 when the point lies on the segment and 0 at the origin. Otherwise it returns
		/// the point's distance over the distance to where the ray from the origin through the
		/// point crosses the segment's line. It returns -1 when the point's angle lies outside the
		/// end angles, the end angles are equal, the crossing lies within 0.01 of the origin, or
		/// the crossing's angle differs from the point's. For the segment (10, 0) to (0, 10) and
		/// point (2, 2), the crossing is (5, 5) and the result Sqrt(8 / 50) = 0.4.
		/// </summary>
		public static double ComputeScaleFactor(ref double pointX, ref double pointY, ref double startX, ref double startY, ref double endX, ref double endY)
		{
			double result = -1.0;
			if (TestTriangleIntersection(ref pointX, ref pointY, ref startX, ref startY, ref endX, ref endY))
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
				double minAngle = startAngle;
				double maxAngle = endAngle;
				if (minAngle > maxAngle)
				{
					minAngle = endAngle;
					maxAngle = startAngle;
				}
				if (!(minAngle == maxAngle) && pointAngle >= minAngle && pointAngle <= maxAngle)
				{
					double slope;
					double intercept;
					double crossX;
					double crossY;
					if (Math.Abs(endX - startX) > 0.0001)
					{
						// Writes the segment's line as y = slope * x + intercept and the ray as y
						// = (pointY / pointX) * x; equating the two gives crossX. A point on the y
						// axis keeps crossX at 0.
						slope = (endY - startY) / (endX - startX);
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
					double crossLengthSquared = crossX * crossX + crossY * crossY;
					if (crossLengthSquared > 0.0001)
					{
						double crossAngle = ComputeAngle(ref crossX, ref crossY);
						if (Math.Abs(pointAngle - crossAngle) < 0.0001)
						{
							double pointLengthSquared = pointX * pointX + pointY * pointY;
							result = Math.Pow(pointLengthSquared / crossLengthSquared, 0.5);
						}
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Integrates the compression block and the bars at a neutral depth measured down from
		/// TopCoord, using the Current geometry. Each closed outline (the main one and flanges A
		/// and B) is clipped to the part above blockEdge, and its boundary integrals give the
		/// block's force (-ForceCoefficient times the clipped area) and its first moments. Bars add
		/// their clamped strain times Scale times BarShare. centroid receives the force-weighted
		/// distance of the tension bars below TopCoord.
		/// </summary>
		public static void IntegrateForces(ref double force, ref double momentX, ref double momentY, ref double centroid, ref double neutralDepth)
		{
			// The block ends BlockFactor times the depth below the top; the neutral axis lies the
			// full depth below it.
			double blockEdge = TopCoord - neutralDepth * BlockFactor;
			double neutralAxis = TopCoord - neutralDepth;
			force = 0.0;
			momentX = 0.0;
			momentY = 0.0;
			short vertexCount = (short)Math.Round(VertexCount);
			for (short k = 1; k <= vertexCount; k = (short)unchecked((int)k + 1))
			{
				double x1 = CurrentVertexX[(int)k];
				double y1 = CurrentVertexY[(int)k];
				double x2;
				double y2;
				if (k < VertexCount)
				{
					x2 = CurrentVertexX[checked((int)(k + 1))];
					y2 = CurrentVertexY[checked((int)(k + 1))];
				}
				else
				{
					x2 = CurrentVertexX[1];
					y2 = CurrentVertexY[1];
				}
				// Only edges with a point above blockEdge count. The chord that would close the
				// clipped shape along blockEdge is horizontal and adds nothing to integrals in dy,
				// so it is never formed.
				if ((y2 > neutralAxis | y1 > neutralAxis) && (y2 > blockEdge | y1 > blockEdge))
				{
					double xa;
					double ya;
					// An end below blockEdge is moved, by linear interpolation, to where the edge
					// crosses blockEdge: for (0, 0) to (10, 10) and blockEdge 4 this gives x = (4
					// * 10 + 6 * 0) / 10 = 4. y values are kept relative to the neutral axis.
					if (y1 < blockEdge)
					{
						xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						ya = blockEdge - neutralAxis;
					}
					else
					{
						xa = x1;
						ya = y1 - neutralAxis;
					}
					double xb;
					double yb;
					if (y2 < blockEdge)
					{
						xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						yb = blockEdge - neutralAxis;
					}
					else
					{
						xb = x2;
						yb = y2 - neutralAxis;
					}
					// Exact integrals along a straight edge of x dy for area, x y dy for momentX
					// and x squared / 2 dy for momentY. With counterclockwise corners, as
					// InitializeGeometry lays them out, the area is positive, so the force comes
					// out negative.
					double span = yb - ya;
					force = force - ForceCoefficient * span * (xa + xb) / 2.0;
					momentX = momentX - ForceCoefficient * span * (2.0 * xa * ya + 2.0 * xb * yb + ya * xb + yb * xa) / 6.0;
					momentY = momentY + ForceCoefficient * span * (xa * xa + xb * xb + xa * xb) / 6.0;
				}
			}
			// Each flange is a closed quadrilateral, with corner 4 joined back to corner 1. When
			// all its corners are zero, every span is zero and it adds nothing.
			for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
			{
				double x1 = CurrentFlangeAX[(int)k];
				double y1 = CurrentFlangeAY[(int)k];
				double x2;
				double y2;
				if (k >= 4)
				{
					x2 = CurrentFlangeAX[1];
					y2 = CurrentFlangeAY[1];
				}
				else
				{
					x2 = CurrentFlangeAX[checked((int)(k + 1))];
					y2 = CurrentFlangeAY[checked((int)(k + 1))];
				}
				if ((y2 > neutralAxis | y1 > neutralAxis) && (y2 > blockEdge | y1 > blockEdge))
				{
					double xa;
					double ya;
					if (y1 < blockEdge)
					{
						xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						ya = blockEdge - neutralAxis;
					}
					else
					{
						xa = x1;
						ya = y1 - neutralAxis;
					}
					double xb;
					double yb;
					if (y2 < blockEdge)
					{
						xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						yb = blockEdge - neutralAxis;
					}
					else
					{
						xb = x2;
						yb = y2 - neutralAxis;
					}
					double span = yb - ya;
					force = force - ForceCoefficient * span * (xa + xb) / 2.0;
					momentX = momentX - ForceCoefficient * span * (2.0 * xa * ya + 2.0 * xb * yb + ya * xb + yb * xa) / 6.0;
					momentY = momentY + ForceCoefficient * span * (xa * xa + xb * xb + xa * xb) / 6.0;
				}
			}
			for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
			{
				double x1 = CurrentFlangeBX[(int)k];
				double y1 = CurrentFlangeBY[(int)k];
				double x2;
				double y2;
				if (k >= 4)
				{
					x2 = CurrentFlangeBX[1];
					y2 = CurrentFlangeBY[1];
				}
				else
				{
					x2 = CurrentFlangeBX[checked((int)(k + 1))];
					y2 = CurrentFlangeBY[checked((int)(k + 1))];
				}
				if ((y2 > neutralAxis | y1 > neutralAxis) && (y2 > blockEdge | y1 > blockEdge))
				{
					double xa;
					double ya;
					if (y1 < blockEdge)
					{
						xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						ya = blockEdge - neutralAxis;
					}
					else
					{
						xa = x1;
						ya = y1 - neutralAxis;
					}
					double xb;
					double yb;
					if (y2 < blockEdge)
					{
						xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						yb = blockEdge - neutralAxis;
					}
					else
					{
						xb = x2;
						yb = y2 - neutralAxis;
					}
					double span = yb - ya;
					force = force - ForceCoefficient * span * (xa + xb) / 2.0;
					momentX = momentX - ForceCoefficient * span * (2.0 * xa * ya + 2.0 * xb * yb + ya * xb + yb * xa) / 6.0;
					momentY = momentY + ForceCoefficient * span * (xa * xa + xb * xb + xa * xb) / 6.0;
				}
			}
			// momentX was taken about the neutral axis; adding force times neutralAxis moves it to
			// the direction's x axis through the origin.
			momentX = momentX + force * neutralAxis;
			double tensionForce = 0.0;
			double tensionMoment = 0.0;
			double barForceTotal = 0.0;
			double barMomentX = 0.0;
			double barMomentY = 0.0;
			short barCount = (short)Math.Round(BarCount);
			for (short k = 1; k <= barCount; k = (short)unchecked((int)k + 1))
			{
				// Strain grows linearly with distance below the neutral axis and is -decayRate at
				// TopCoord. For example, a depth of 10 and a bar 20 below the top give a strain
				// equal to decayRate.
				double strain = -(CurrentBarY[(int)k] - neutralAxis) * DesignState.decayRate / neutralDepth;
				if (strain > UpperLimit)
				{
					strain = UpperLimit;
				}
				else if (strain < LowerLimit)
				{
					strain = LowerLimit;
				}
				double barForce = strain * Scale;
				if (strain > 0.0)
				{
					tensionForce += barForce;
					tensionMoment += barForce * (TopCoord - CurrentBarY[(int)k]);
				}
				// A bar above blockEdge lies inside the block, which already charged
				// -ForceCoefficient over that area. Adding ForceCoefficient offsets that charge.
				if (CurrentBarY[(int)k] - neutralAxis > (1.0 - BlockFactor) * neutralDepth)
				{
					barForce += ForceCoefficient;
				}
				barForceTotal += barForce;
				barMomentX += barForce * CurrentBarY[(int)k];
				barMomentY -= barForce * CurrentBarX[(int)k];
			}
			force = force + barForceTotal * BarShare;
			momentX = momentX + barMomentX * BarShare;
			momentY = momentY + barMomentY * BarShare;
			tensionForce *= BarShare;
			tensionMoment *= BarShare;
			// With under 0.001 of tension, centroid falls back to the full top-to-lowest-bar
			// distance.
			if (tensionForce > 0.001)
			{
				centroid = tensionMoment / tensionForce;
			}
			else
			{
				centroid = TopCoord - BottomCoord;
			}
		}


		/// <summary>
		/// Uses the same clipping and bar rules as IntegrateForces but returns the force only,
		/// which each depth trial needs. The return value is the largest unclamped bar strain,
		/// starting from -decayRate at the top fibre; IterateSectionState passes it to
		/// WallHelpers.InterpolateReduction.
		/// </summary>
		public static double IntegrateResidual(ref double force, ref double neutralDepth)
		{
			double peakStrain = -DesignState.decayRate;
			double blockEdge = TopCoord - neutralDepth * BlockFactor;
			double neutralAxis = TopCoord - neutralDepth;
			force = 0.0;
			short vertexCount = (short)Math.Round(VertexCount);
			for (short k = 1; k <= vertexCount; k = (short)unchecked((int)k + 1))
			{
				double x1 = CurrentVertexX[(int)k];
				double y1 = CurrentVertexY[(int)k];
				double x2;
				double y2;
				if (k < VertexCount)
				{
					x2 = CurrentVertexX[checked((int)(k + 1))];
					y2 = CurrentVertexY[checked((int)(k + 1))];
				}
				else
				{
					x2 = CurrentVertexX[1];
					y2 = CurrentVertexY[1];
				}
				if ((y2 > neutralAxis | y1 > neutralAxis) && (y2 > blockEdge | y1 > blockEdge))
				{
					double xa;
					double ya;
					if (y1 < blockEdge)
					{
						xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						ya = blockEdge - neutralAxis;
					}
					else
					{
						xa = x1;
						ya = y1 - neutralAxis;
					}
					double xb;
					double yb;
					if (y2 < blockEdge)
					{
						xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						yb = blockEdge - neutralAxis;
					}
					else
					{
						xb = x2;
						yb = y2 - neutralAxis;
					}
					double span = yb - ya;
					force = force - ForceCoefficient * span * (xa + xb) / 2.0;
				}
			}
			for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
			{
				double x1 = CurrentFlangeAX[(int)k];
				double y1 = CurrentFlangeAY[(int)k];
				double x2;
				double y2;
				if (k >= 4)
				{
					x2 = CurrentFlangeAX[1];
					y2 = CurrentFlangeAY[1];
				}
				else
				{
					x2 = CurrentFlangeAX[checked((int)(k + 1))];
					y2 = CurrentFlangeAY[checked((int)(k + 1))];
				}
				if ((y2 > neutralAxis | y1 > neutralAxis) && (y2 > blockEdge | y1 > blockEdge))
				{
					double xa;
					double ya;
					if (y1 < blockEdge)
					{
						xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						ya = blockEdge - neutralAxis;
					}
					else
					{
						xa = x1;
						ya = y1 - neutralAxis;
					}
					double xb;
					double yb;
					if (y2 < blockEdge)
					{
						xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						yb = blockEdge - neutralAxis;
					}
					else
					{
						xb = x2;
						yb = y2 - neutralAxis;
					}
					double span = yb - ya;
					force = force - ForceCoefficient * span * (xa + xb) / 2.0;
				}
			}
			for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
			{
				double x1 = CurrentFlangeBX[(int)k];
				double y1 = CurrentFlangeBY[(int)k];
				double x2;
				double y2;
				if (k >= 4)
				{
					x2 = CurrentFlangeBX[1];
					y2 = CurrentFlangeBY[1];
				}
				else
				{
					x2 = CurrentFlangeBX[checked((int)(k + 1))];
					y2 = CurrentFlangeBY[checked((int)(k + 1))];
				}
				if ((y2 > neutralAxis | y1 > neutralAxis) && (y2 > blockEdge | y1 > blockEdge))
				{
					double xa;
					double ya;
					if (y1 < blockEdge)
					{
						xa = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						ya = blockEdge - neutralAxis;
					}
					else
					{
						xa = x1;
						ya = y1 - neutralAxis;
					}
					double xb;
					double yb;
					if (y2 < blockEdge)
					{
						xb = ((blockEdge - y1) * x2 + (y2 - blockEdge) * x1) / (y2 - y1);
						yb = blockEdge - neutralAxis;
					}
					else
					{
						xb = x2;
						yb = y2 - neutralAxis;
					}
					double span = yb - ya;
					force = force - ForceCoefficient * span * (xa + xb) / 2.0;
				}
			}
			double barForceTotal = 0.0;
			double strainScale = DesignState.decayRate / neutralDepth;
			// A bar whose y - neutralAxis exceeds this lies above blockEdge.
			double crushLimit = (1.0 - BlockFactor) * neutralDepth;
			short barCount = (short)Math.Round(BarCount);
			for (short k = 1; k <= barCount; k = (short)unchecked((int)k + 1))
			{
				double strain = -(CurrentBarY[(int)k] - neutralAxis) * strainScale;
				// The peak is taken before clamping, so it can exceed UpperLimit.
				if (peakStrain < strain)
				{
					peakStrain = strain;
				}
				if (strain > UpperLimit)
				{
					strain = UpperLimit;
				}
				else if (strain < LowerLimit)
				{
					strain = LowerLimit;
				}
				double barForce = strain * Scale;
				if (CurrentBarY[(int)k] - neutralAxis > crushLimit)
				{
					barForce += ForceCoefficient;
				}
				barForceTotal += barForce;
			}
			force = force + barForceTotal * BarShare;
			return peakStrain;
		}


		/// <summary>
		/// Works out the outline, confined and design dimensions from Width, Depth, the covers and
		/// the flanges. Each flange's BarAreas extent is limited to 4 times its BarLengths and to
		/// Width - BarLengths (halved when Orientation is 1) before it enters OutlineArea and
		/// OutlinePerimeter.
		/// </summary>
		public static void ComputeSectionProperties()
		{
			double pi = 4.0 * Math.Atan(1.0);
			double barLength = BarLengths[1];
			double available = Width - barLength;
			if (Orientation == 1)
			{
				available = 0.5 * available;
			}
			double firstFlange = BarAreas[1];
			if (firstFlange > 4.0 * barLength)
			{
				firstFlange = 4.0 * barLength;
			}
			if (firstFlange > available)
			{
				firstFlange = available;
			}
			barLength = BarLengths[2];
			available = Width - barLength;
			if (Orientation == 1)
			{
				available = 0.5 * available;
			}
			double secondFlange = BarAreas[2];
			if (secondFlange > 4.0 * barLength)
			{
				secondFlange = 4.0 * barLength;
			}
			if (secondFlange > available)
			{
				secondFlange = available;
			}
			// ShapeType 0 is a rectangle; any other value is a circle of diameter Width, with area
			// Width squared times pi / 4.
			if ((int)ShapeType == 0)
			{
				OutlineArea = Width * Depth + secondFlange * BarLengths[2] + firstFlange * BarLengths[1];
				OutlinePerimeter = 2.0 * (Width + Depth) + 2.0 * secondFlange + 2.0 * firstFlange;
			}
			else
			{
				OutlineArea = Width * Width * pi * 0.25 + secondFlange * BarLengths[2] + firstFlange * BarLengths[1];
				OutlinePerimeter = Width * pi + 2.0 * secondFlange + 2.0 * firstFlange;
			}
			if ((int)BarLayout != 3)
			{
				ConfinedArea = (Width - 2.0 * CoverWidthLower) * (Depth - 2.0 * CoverDepthLower);
				ConfinedPerimeter = 2.0 * (Width - 2.0 * CoverWidthLower + (Depth - 2.0 * CoverDepthLower));
			}
			else
			{
				ConfinedArea = (Width - 2.0 * CoverWidthLower) * (Width - 2.0 * CoverWidthLower) * pi * 0.25;
				ConfinedPerimeter = (Width - 2.0 * CoverWidthLower) * pi;
			}
			if ((int)BarLayout == 0)
			{
				// DesignDepth is the larger of 0.9 * TargetDepth and 0.72 * Depth, and DesignWidth
				// works the same way. For example, Depth 600 and CoverDepth 50 in layout 0 give
				// TargetDepth 0.25 * 500 + 300 = 425; 0.9 * 425 = 382.5 is below 432, so
				// DesignDepth is 432.
				TargetDepth = 0.25 * (Depth - 2.0 * CoverDepth) + 0.5 * Depth;
				ClearWidth = Width - CoverWidth;
				DesignDepth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * TargetDepth > 0.72 * Depth, 0.9 * TargetDepth, 0.72 * Depth));
				DesignWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ClearWidth > 0.72 * Width, 0.9 * ClearWidth, 0.72 * Width));
			}
			else if ((int)BarLayout == 1)
			{
				TargetDepth = Depth - CoverDepth;
				ClearWidth = 0.25 * (Width - 2.0 * CoverWidth) + 0.5 * Width;
				DesignDepth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * TargetDepth > 0.72 * Depth, 0.9 * TargetDepth, 0.72 * Depth));
				DesignWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ClearWidth > 0.72 * Width, 0.9 * ClearWidth, 0.72 * Width));
			}
			else if ((int)BarLayout == 2)
			{
				// Weights the two inset lengths against each other. With Depth = Width = 500 and
				// covers of 50, perimeter is 800 and weighted is 200 * 600 = 120000, so
				// TargetDepth is 250 + 150 = 400.
				double perimeter = Depth - 2.0 * CoverDepth + (Width - 2.0 * CoverWidth);
				double weighted = 0.5 * (Depth - 2.0 * CoverDepth) * (0.5 * (Depth - 2.0 * CoverDepth) + (Width - 2.0 * CoverWidth));
				TargetDepth = 0.5 * Depth + weighted / perimeter;
				weighted = 0.5 * (Width - 2.0 * CoverWidth) * (0.5 * (Width - 2.0 * CoverWidth) + (Depth - 2.0 * CoverDepth));
				ClearWidth = 0.5 * Width + weighted / perimeter;
				DesignDepth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * TargetDepth > 0.72 * Depth, 0.9 * TargetDepth, 0.72 * Depth));
				DesignWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * ClearWidth > 0.72 * Width, 0.9 * ClearWidth, 0.72 * Width));
			}
			else
			{
				// Ring layouts add the inset divided by pi to half the dimension; when ShapeType
				// is 1, each result is kept at 0.8 of its dimension or more.
				TargetDepth = 0.5 * Depth + (Depth - 2.0 * CoverDepth) / pi;
				if ((int)ShapeType == 1 && TargetDepth < 0.8 * Depth)
				{
					TargetDepth = 0.8 * Depth;
				}
				ClearWidth = 0.5 * Width + (Width - 2.0 * CoverWidth) / pi;
				if ((int)ShapeType == 1 && ClearWidth < 0.8 * Width)
				{
					ClearWidth = 0.8 * Width;
				}
			}
		}


		/// <summary>
		/// Builds the unrotated outline, flanges and bars, then turns them through each of the
		/// AngleCount directions, recording each direction's top, lowest bar and height. It
		/// allocates every array the other methods index, so it must run first, and again whenever
		/// ShapeType, BarLayout, sizes or covers change.
		/// </summary>
		public static void InitializeGeometry()
		{
			double step;
			if ((int)ShapeType == 0)
			{
				VertexCount = 4.0;
			}
			else
			{
				VertexCount = 24.0;
			}
			if ((int)BarLayout == 0)
			{
				BarCount = 10.0;
			}
			else if ((int)BarLayout == 1)
			{
				BarCount = 10.0;
			}
			else
			{
				BarCount = 20.0;
			}
			// Arrays are 1-based, so each holds count + 1 entries.
			VertexX = new double[checked((int)Math.Round(VertexCount) + 1)];
			VertexY = new double[checked((int)Math.Round(VertexCount) + 1)];
			BarX = new double[checked((int)Math.Round(BarCount) + 1)];
			BarY = new double[checked((int)Math.Round(BarCount) + 1)];
			if ((int)ShapeType == 0)
			{
				// Corners run counterclockwise, which the area sum below and the integrators rely
				// on for a positive area.
				VertexX[1] = -0.5 * Width;
				VertexY[1] = -0.5 * Depth;
				VertexX[2] = 0.5 * Width;
				VertexY[2] = -0.5 * Depth;
				VertexX[3] = 0.5 * Width;
				VertexY[3] = 0.5 * Depth;
				VertexX[4] = -0.5 * Width;
				VertexY[4] = 0.5 * Depth;
			}
			else
			{
				// 24 points of radius Width / 2, 0.26179938783333334 rad apart, starting at angle
				// 0.
				step = 0.26179938783333334;
				short vertexCount = checked((short)Math.Round(VertexCount));
				for (short k = 1; k <= vertexCount; k = (short)unchecked((int)k + 1))
				{
					double theta = (double)unchecked((int)k - 1) * step;
					VertexX[(int)k] = 0.5 * Width * Math.Cos(theta);
					VertexY[(int)k] = 0.5 * Width * Math.Sin(theta);
				}
			}
			double firstArea;
			double secondArea;
			double firstLength;
			double secondLength;
			if ((int)Mode == 1)
			{
				firstArea = BarAreas[1];
				secondArea = BarAreas[2];
				firstLength = BarLengths[1];
				secondLength = BarLengths[2];
				// Flange A extends below the bottom face by BarAreas[1] and flange B above the top
				// face by BarAreas[2]; each spans its BarLengths in x. Their corners also run
				// counterclockwise.
				FlangeAY[1] = -0.5 * Depth;
				FlangeAY[2] = -0.5 * Depth;
				FlangeAY[3] = -0.5 * Depth - firstArea;
				FlangeAY[4] = -0.5 * Depth - firstArea;
				FlangeBY[3] = 0.5 * Depth;
				FlangeBY[4] = 0.5 * Depth;
				FlangeBY[1] = 0.5 * Depth + secondArea;
				FlangeBY[2] = 0.5 * Depth + secondArea;
				// Orientation 2 puts both flanges at the left edge, 0 at the right edge, and any
				// other value centres them.
				if ((int)Orientation == 2)
				{
					FlangeAX[1] = -0.5 * Width + firstLength;
					FlangeAX[2] = -0.5 * Width;
					FlangeAX[3] = -0.5 * Width;
					FlangeAX[4] = -0.5 * Width + firstLength;
					FlangeBX[1] = -0.5 * Width + secondLength;
					FlangeBX[2] = -0.5 * Width;
					FlangeBX[3] = -0.5 * Width;
					FlangeBX[4] = -0.5 * Width + secondLength;
				}
				else if ((int)Orientation == 0)
				{
					FlangeAX[1] = 0.5 * Width;
					FlangeAX[2] = 0.5 * Width - firstLength;
					FlangeAX[3] = 0.5 * Width - firstLength;
					FlangeAX[4] = 0.5 * Width;
					FlangeBX[1] = 0.5 * Width;
					FlangeBX[2] = 0.5 * Width - secondLength;
					FlangeBX[3] = 0.5 * Width - secondLength;
					FlangeBX[4] = 0.5 * Width;
				}
				else
				{
					FlangeAX[1] = 0.5 * firstLength;
					FlangeAX[2] = -0.5 * firstLength;
					FlangeAX[3] = -0.5 * firstLength;
					FlangeAX[4] = 0.5 * firstLength;
					FlangeBX[1] = 0.5 * secondLength;
					FlangeBX[2] = -0.5 * secondLength;
					FlangeBX[3] = -0.5 * secondLength;
					FlangeBX[4] = 0.5 * secondLength;
				}
			}
			else
			{
				// Without flanges every corner is zero, so they add no area and no force.
				firstArea = 0.0;
				secondArea = 0.0;
				firstLength = 0.0;
				secondLength = 0.0;
				FlangeAY[1] = 0.0;
				FlangeAY[2] = 0.0;
				FlangeAY[3] = 0.0;
				FlangeAY[4] = 0.0;
				FlangeAX[2] = 0.0;
				FlangeAX[3] = 0.0;
				FlangeAX[1] = 0.0;
				FlangeAX[4] = 0.0;
				FlangeBY[3] = 0.0;
				FlangeBY[4] = 0.0;
				FlangeBY[1] = 0.0;
				FlangeBY[2] = 0.0;
				FlangeBX[2] = 0.0;
				FlangeBX[3] = 0.0;
				FlangeBX[1] = 0.0;
				FlangeBX[4] = 0.0;
			}
			// Computes the area as a trapezoid sum of x dy around the outline. A 400 by 600
			// rectangle gets 120000 from each vertical edge and 0 from the horizontal ones, 240000
			// in all.
			TotalArea = 0.0;
			short count = checked((short)Math.Round(VertexCount));
			for (short k = 1; k <= count; k = (short)unchecked((int)k + 1))
			{
				if (k < VertexCount)
				{
					TotalArea += 0.5 * (VertexX[(int)k] + VertexX[checked((int)(k + 1))]) * (VertexY[checked((int)(k + 1))] - VertexY[(int)k]);
				}
				else
				{
					TotalArea += 0.5 * (VertexX[(int)k] + VertexX[1]) * (VertexY[1] - VertexY[(int)k]);
				}
			}
			PolygonArea = TotalArea;
			// Flange areas here use the unclipped BarAreas, unlike ComputeSectionProperties.
			TotalArea = TotalArea + firstArea * firstLength + secondArea * secondLength;
			if ((int)BarLayout == 0)
			{
				// Places bars at the centres of five equal slots between the cover lines: Depth
				// 600 and CoverDepth 50 give spacing 100 and bars at y = -200, -100, 0, 100, 200.
				// Bars 1 to 5 are on the left face and 6 to 10 are mirrored on the right.
				double spacing = (Depth - 2.0 * CoverDepth) / 5.0;
				double start = -(0.5 * Depth - CoverDepth) - 0.5 * spacing;
				for (short k = 1; k <= 5; k = (short)unchecked((int)k + 1))
				{
					BarX[(int)k] = -(0.5 * Width - CoverWidth);
					BarX[checked((int)(k + 5))] = -BarX[(int)k];
					BarY[(int)k] = start + spacing * (double)k;
					BarY[checked((int)(k + 5))] = BarY[(int)k];
				}
			}
			else if ((int)BarLayout == 1)
			{
				double spacing = (Width - 2.0 * CoverWidth) / 5.0;
				double start = -(0.5 * Width - CoverWidth) - 0.5 * spacing;
				for (short k = 1; k <= 5; k = (short)unchecked((int)k + 1))
				{
					BarY[(int)k] = -(0.5 * Depth - CoverDepth);
					BarY[checked((int)(k + 5))] = -BarY[(int)k];
					BarX[(int)k] = start + spacing * (double)k;
					BarX[checked((int)(k + 5))] = BarX[(int)k];
				}
			}
			else if ((int)BarLayout == 2)
			{
				double spacing = (Width - 2.0 * CoverWidth) / 5.0;
				double start = -(0.5 * Width - CoverWidth) - 0.5 * spacing;
				for (short k = 1; k <= 5; k = (short)unchecked((int)k + 1))
				{
					BarY[(int)k] = -(0.5 * Depth - CoverDepth);
					BarY[checked((int)(k + 5))] = -BarY[(int)k];
					BarX[(int)k] = start + spacing * (double)k;
					BarX[checked((int)(k + 5))] = BarX[(int)k];
				}
				spacing = (Depth - 2.0 * CoverDepth) / 5.0;
				start = -(0.5 * Depth - CoverDepth) - 0.5 * spacing;
				for (short k = 1; k <= 5; k = (short)unchecked((int)k + 1))
				{
					BarY[checked((int)k + 10)] = start + spacing * (double)k;
					BarY[checked((int)k + 15)] = BarY[checked((int)k + 10)];
					BarX[checked((int)k + 10)] = -(0.5 * Width - CoverWidth);
					BarX[checked((int)k + 15)] = -BarX[checked((int)k + 10)];
				}
			}
			else
			{
				// Spaces the bars equally from angle 0 on a ring whose radius is half the inset
				// width.
				step = 6.283185308 / BarCount;
				double radius = 0.5 * (Width - 2.0 * CoverWidth);
				short barCount = checked((short)Math.Round(BarCount));
				for (short k = 1; k <= barCount; k = (short)unchecked((int)k + 1))
				{
					double theta = (double)unchecked((int)k - 1) * step;
					BarX[(int)k] = radius * Math.Cos(theta);
					BarY[(int)k] = radius * Math.Sin(theta);
				}
			}
			TopCoords = new double[checked((int)AngleCount + 1)];
			Force = new double[checked((int)AngleCount + 1)];
			BottomCoords = new double[checked((int)AngleCount + 1)];
			CosAngles = new double[checked((int)AngleCount + 1)];
			SinAngles = new double[checked((int)AngleCount + 1)];
			OffsetX = new double[5, checked((int)(AngleCount + 1))];
			OffsetY = new double[5, checked((int)(AngleCount + 1))];
			AltOffsetX = new double[5, checked((int)(AngleCount + 1))];
			AltOffsetY = new double[5, checked((int)(AngleCount + 1))];
			RotatedX = new double[checked((int)Math.Round(VertexCount) + 1), checked((int)(AngleCount + 1))];
			RotatedY = new double[checked((int)Math.Round(VertexCount) + 1), checked((int)(AngleCount + 1))];
			RotatedBarX = new double[checked((int)Math.Round(BarCount) + 1), checked((int)(AngleCount + 1))];
			RotatedBarY = new double[checked((int)Math.Round(BarCount) + 1), checked((int)(AngleCount + 1))];
			SectionHeights = new double[checked((int)(AngleCount + 1))];
			CurrentVertexX = new double[checked((int)Math.Round(VertexCount) + 1)];
			CurrentVertexY = new double[checked((int)Math.Round(VertexCount) + 1)];
			CurrentBarX = new double[checked((int)Math.Round(BarCount) + 1)];
			CurrentBarY = new double[checked((int)Math.Round(BarCount) + 1)];
			CurrentFlangeBY = new double[5];
			CurrentFlangeBX = new double[5];
			CurrentFlangeAY = new double[5];
			CurrentFlangeAX = new double[5];
			// Direction angles; direction 8 uses 4.712388981 instead of the next step.
			step = 0.26179938783333334;
			for (short angle = 1; angle <= AngleCount; angle = (short)unchecked((int)angle + 1))
			{
				Force[(int)angle] = -1.0;
				// Top and bottom start at 0, which works because the outline and bars are centred
				// on the origin and so reach both sides of it.
				TopCoords[(int)angle] = 0.0;
				double bottom = 0.0;
				BottomCoords[(int)angle] = 0.0;
				double theta;
				if (angle < AngleCount)
				{
					theta = (double)unchecked((int)angle - 1) * step;
				}
				else
				{
					theta = 4.712388981;
				}
				CosAngles[(int)angle] = Math.Cos(theta);
				SinAngles[(int)angle] = Math.Sin(theta);
				short vertexCount = checked((short)Math.Round(VertexCount));
				for (short k = 1; k <= vertexCount; k = (short)unchecked((int)k + 1))
				{
					// Coordinates in axes turned by theta: x' = x cos + y sin, y' = -x sin + y
					// cos.
					RotatedX[(int)k, (int)angle] = VertexX[(int)k] * CosAngles[(int)angle] + VertexY[(int)k] * SinAngles[(int)angle];
					RotatedY[(int)k, (int)angle] = -VertexX[(int)k] * SinAngles[(int)angle] + VertexY[(int)k] * CosAngles[(int)angle];
					if (RotatedY[(int)k, (int)angle] > TopCoords[(int)angle])
					{
						TopCoords[(int)angle] = RotatedY[(int)k, (int)angle];
					}
					if (RotatedY[(int)k, (int)angle] < bottom)
					{
						bottom = RotatedY[(int)k, (int)angle];
					}
				}
				for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
				{
					OffsetX[(int)k, (int)angle] = FlangeAX[(int)k] * CosAngles[(int)angle] + FlangeAY[(int)k] * SinAngles[(int)angle];
					OffsetY[(int)k, (int)angle] = -FlangeAX[(int)k] * SinAngles[(int)angle] + FlangeAY[(int)k] * CosAngles[(int)angle];
					if (OffsetY[(int)k, (int)angle] > TopCoords[(int)angle])
					{
						TopCoords[(int)angle] = OffsetY[(int)k, (int)angle];
					}
					if (OffsetY[(int)k, (int)angle] < bottom)
					{
						bottom = OffsetY[(int)k, (int)angle];
					}
				}
				for (short k = 1; k <= 4; k = (short)unchecked((int)k + 1))
				{
					AltOffsetX[(int)k, (int)angle] = FlangeBX[(int)k] * CosAngles[(int)angle] + FlangeBY[(int)k] * SinAngles[(int)angle];
					AltOffsetY[(int)k, (int)angle] = -FlangeBX[(int)k] * SinAngles[(int)angle] + FlangeBY[(int)k] * CosAngles[(int)angle];
					if (AltOffsetY[(int)k, (int)angle] > TopCoords[(int)angle])
					{
						TopCoords[(int)angle] = AltOffsetY[(int)k, (int)angle];
					}
					if (AltOffsetY[(int)k, (int)angle] < bottom)
					{
						bottom = AltOffsetY[(int)k, (int)angle];
					}
				}
				// The height covers the outline and flanges, while BottomCoords follows the lowest
				// bar only.
				SectionHeights[(int)angle] = TopCoords[(int)angle] - bottom;
				short barCount = checked((short)Math.Round(BarCount));
				for (short k = 1; k <= barCount; k = (short)unchecked((int)k + 1))
				{
					RotatedBarX[(int)k, (int)angle] = BarX[(int)k] * CosAngles[(int)angle] + BarY[(int)k] * SinAngles[(int)angle];
					RotatedBarY[(int)k, (int)angle] = -BarX[(int)k] * SinAngles[(int)angle] + BarY[(int)k] * CosAngles[(int)angle];
					if (RotatedBarY[(int)k, (int)angle] < BottomCoords[(int)angle])
					{
						BottomCoords[(int)angle] = RotatedBarY[(int)k, (int)angle];
					}
				}
			}
		}


		/// <summary>
		/// Returns the shift terms for the single-axis check. firstMoment is each flange's area
		/// times 0.5 * (Width - BarLengths), the x offset of a flange placed at an edge; it is 0
		/// for Orientation 1. barSlope divides firstMoment by TotalArea. topSlope is 0 for
		/// non-negative axial, otherwise firstMoment times ForceCoefficient over the unfactored
		/// squash term. Orientation 2 puts the flanges at negative x, so both terms change sign.
		/// </summary>
		public static void ComputeSlopeTerms(ref double axial, ref double topSlope, ref double barSlope)
		{
			double firstMoment;
			if ((int)Orientation == 1)
			{
				firstMoment = 0.0;
			}
			else
			{
				firstMoment = BarAreas[1] * BarLengths[1] * 0.5 * (Width - BarLengths[1]);
				firstMoment += BarAreas[2] * BarLengths[2] * 0.5 * (Width - BarLengths[2]);
			}
			if (axial >= 0.0)
			{
				topSlope = 0.0;
			}
			else
			{
				double denominator = TotalArea * ForceCoefficient + CurrentMoment * (CompressiveYield - ForceCoefficient);
				topSlope = firstMoment * ForceCoefficient / denominator;
			}
			barSlope = firstMoment / TotalArea;
			if ((int)Orientation == 2)
			{
				topSlope = -topSlope;
				barSlope = -barSlope;
			}
		}


		/// <summary>
		/// Three-step lookup: a value at or above scaleTableB[1] gives scaleTableA[1], one above
		/// scaleTableB[2] gives scaleTableA[2], and anything else gives scaleTableA[3]. With table
		/// values 5 and 2, a value of 3 gives scaleTableA[2], and exactly 2 gives scaleTableA[3].
		/// </summary>
		public static double LookupCoefficient(ref double value)
		{
			double result;
			if (value >= DesignState.scaleTableB[1])
			{
				result = DesignState.scaleTableA[1];
			}
			else if (value > DesignState.scaleTableB[2])
			{
				result = DesignState.scaleTableA[2];
			}
			else
			{
				result = DesignState.scaleTableA[3];
			}
			return result;
		}
	}
}
