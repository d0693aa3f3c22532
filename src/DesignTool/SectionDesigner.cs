/*
 * Models a section made of a rectangular or 24-point outline, two optional flange rectangles and
 * rows or a ring of bars, and searches for the smallest steel ratio whose capacity covers every
 * active load case. InitializeGeometry builds the shapes and their eight rotated copies.
 * InitialBracket sets the ratio bounds, and RefineSearch bisects between them. Each trial calls
 * FindBestCandidate, which runs AdvanceState once per load case. AdvanceState solves each rotation
 * for its neutral-axis depth through IntegrateAxialForce and IntegrateMoment, which read the
 * Rotated* arrays it fills. All state is shared static fields, so these calls must run in this
 * order and never overlap.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
namespace DesignTool
{
	[StandardModule]
	internal sealed class SectionDesigner
	{
		/// <summary>
		/// Only indexes 1 and 2 are read, as the outward widths of flange A and flange B;
		/// InitializeGeometry uses them as given, while ComputeSectionLimits clamps its own copies.
		/// </summary>
		public static double[] TopFlangeLoads = new double[3];

		/// <summary>
		/// Thicknesses of flange A at index 1 and flange B at index 2, measured along X.
		/// </summary>
		public static double[] FlangeThicknesses = new double[3];

		/// <summary>
		/// Corners 1 to 4 of flange A in the section's own axes, with index 0 unused;
		/// InitializeGeometry zeroes them when LoadingMode is not 1.
		/// </summary>
		public static double[] FlangeAX = new double[5];

		public static double[] FlangeAY = new double[5];

		/// <summary>
		/// Same layout for flange B, which sits on the positive-Y side of the outline while flange
		/// A sits on the negative-Y side.
		/// </summary>
		public static double[] FlangeBX = new double[5];

		public static double[] FlangeBY = new double[5];

		/// <summary>
		/// Outline area from the shoelace sum plus both flange rectangles; ComputeLoadFactors
		/// divides by it and the compressive capacity scales it by YieldStress.
		/// </summary>
		public static double PlasticArea;

		/// <summary>
		/// Outline area alone; the ratios searched by InitialBracket and RefineSearch become a
		/// steel total when multiplied by it.
		/// </summary>
		public static double GrossArea;

		public static double CorePerimeter;

		public static double CoreArea;

		/// <summary>
		/// Outline area plus both flange areas after ComputeSectionLimits clamps the flange widths.
		/// </summary>
		public static double ShearCapacity;

		/// <summary>
		/// Outline perimeter plus two edges for each clamped flange width.
		/// </summary>
		public static double PerimeterTotal;

		public static double Ductility;

		/// <summary>
		/// 0 builds a rectangle of SectionLength by TopWidth; any other value builds a 24-point
		/// circle of diameter SectionLength.
		/// </summary>
		public static short ShapeCode;

		/// <summary>
		/// Stored as a double but rounded to short for every loop bound and array size.
		/// </summary>
		public static double VertexCount;

		/// <summary>
		/// Number of bars: 10 for arrangements 0 and 1, 20 otherwise.
		/// </summary>
		public static double ZoneCount;

		/// <summary>
		/// Steel per bar, CurrentMoment divided by ZoneCount, so the bars share the trial total
		/// equally.
		/// </summary>
		public static double BarArea;

		/// <summary>
		/// 1-based outline vertices, sized VertexCount + 1 so that index 0 stays unused.
		/// </summary>
		public static double[] VertexX;

		public static double[] VertexY;

		public static double[] BarX;

		public static double[] BarY;

		/// <summary>
		/// Work copies of one rotation case, refilled by AdvanceState before each integration;
		/// IntegrateAxialForce and IntegrateMoment read these and not the 2-D arrays.
		/// </summary>
		public static double[] RotatedVertexDepths;

		public static double[] RotatedVertexOffsets;

		public static double[] RotatedFlangeBDepths;

		public static double[] RotatedFlangeBOffsets;

		public static double[] RotatedFlangeADepths;

		public static double[] RotatedFlangeAOffsets;

		public static double[] RotatedBarDepths;

		public static double[] RotatedBarOffsets;

		/// <summary>
		/// InitializeGeometry sets each entry to -1, and AdvanceState overwrites it with the solved
		/// depth for that case, scaled by capFactor when the load is capped.
		/// </summary>
		public static double[] NeutralAxisDepths;

		/// <summary>
		/// Cosine and sine of the eight rotation angles, at indexes 1 to 8.
		/// </summary>
		public static double[] CaseCosines;

		public static double[] CaseSines;

		/// <summary>
		/// Top minus the lowest outline or flange depth in each rotation; AdvanceState uses it to
		/// set the deepest neutral axis it tries.
		/// </summary>
		public static double[] CaseHeights;

		/// <summary>
		/// Indexed [vertex, case]: each vertex's offset and depth after rotation by that case's
		/// angle.
		/// </summary>
		public static double[,] VertexDepths;

		public static double[,] VertexOffsets;

		public static double[,] FlangeADepths;

		public static double[,] FlangeAOffsets;

		public static double[,] FlangeBDepths;

		public static double[,] FlangeBOffsets;

		/// <summary>
		/// Bar coordinates rotated per case, indexed [bar, case] like VertexDepths.
		/// </summary>
		public static double[,] ZoneDepthsB;

		public static double[,] ZoneWidthsB;

		/// <summary>
		/// Highest outline or flange depth per case; it is never below 0 because the scan starts
		/// from 0.
		/// </summary>
		public static double[] CaseTops;

		/// <summary>
		/// Lowest bar depth per case, also scanned from 0; TopFiber minus this is the height that
		/// the depth ratios in AdvanceState scale.
		/// </summary>
		public static double[] CaseBottoms;

		/// <summary>
		/// The current case's top and bottom, copied in by AdvanceState and read by both
		/// integrators.
		/// </summary>
		public static double TopFiber;

		public static double BottomFiber;

		/// <summary>
		/// Lower ratio bound of the search; InitialBracket may raise it and sets BestMoment to it
		/// times GrossArea.
		/// </summary>
		public static double BestAngle;

		/// <summary>
		/// Upper ratio bound; RefineSearch gives up when a trial still fails here.
		/// </summary>
		public static double UpperRatio;

		/// <summary>
		/// 0 and 1 place two rows of five bars, 2 places twenty bars on four sides, and any other
		/// value places ZoneCount bars on a circle.
		/// </summary>
		public static short ArrangementType;

		/// <summary>
		/// CoverTop and CoverSide are taken off TopWidth, and CoverBottom and CoverEdge off
		/// SectionLength.
		/// </summary>
		public static double CoverTop;

		public static double CoverBottom;

		public static double CoverSide;

		public static double CoverEdge;

		/// <summary>
		/// Steel totals at the two ratio bounds, BestAngle and UpperRatio each multiplied by
		/// GrossArea.
		/// </summary>
		public static double BestMoment;

		public static double BestMomentAlt;

		public static double TargetMoment;

		/// <summary>
		/// ClearSpan and SearchResult are set by InitialBracket only.
		/// </summary>
		public static double ClearSpan;

		/// <summary>
		/// Set by ComputeSectionLimits for each arrangement; MinTopWidth and MinFlangeWidth are
		/// derived from them.
		/// </summary>
		public static double EffectiveDepthY;

		public static double EffectiveDepthX;

		public static double MinFlangeWidth;

		public static double MinTopWidth;

		public static double SearchResult;

		/// <summary>
		/// Trial steel total, read by AdvanceState and ComputeLoadFactors, and by both integrators
		/// through BarArea.
		/// </summary>
		public static double CurrentMoment;

		public static double ReferenceA;

		public static double ReferenceB;

		public static double ReferenceC;

		/// <summary>
		/// Trial ratio matching CurrentMoment; RefineSearch leaves it at the accepted ratio, or at
		/// 0 when even the upper bound fails.
		/// </summary>
		public static double CurrentAngle;

		/// <summary>
		/// BestIndex, BestGradient, BestGradientAlt and BestValue describe the governing load case
		/// and side found by FindBestCandidate, or the limiting case found by InitialBracket.
		/// </summary>
		public static short BestIndex;

		public static double BestGradient;

		public static double BestGradientAlt;

		public static double BestValue;

		public static double ScratchA;

		public static double ScratchB;

		/// <summary>
		/// 0 when a trial passes; 3 when some ratio exceeded 1 or an InitialBracket bound went past
		/// UpperRatio.
		/// </summary>
		public static short SolveStatus;

		public static short IterationCode;

		public static double ScratchC;

		public static double ScratchD;

		public static double ScratchE;

		public static double ScratchF;

		public static double ScratchG;

		public static short ScratchIndexA;

		public static short ScratchIndexB;

		public static short ScratchIndexC;

		public static short ScratchIndexD;

		/// <summary>
		/// Indexed [loadCase, column]; only column 1, the axial load, is read here.
		/// </summary>
		public static double[,] CaseAngles;

		/// <summary>
		/// Demands per load case and side, with sides 1 and 2; their absolute values form the point
		/// tested against the capacity outline.
		/// </summary>
		public static double[,] CaseOffsetsA;

		public static double[,] CaseOffsetsB;

		/// <summary>
		/// Per-side angle that picks an outline segment; FindBestCandidate clamps a local copy into
		/// the fan the segments cover.
		/// </summary>
		public static double[,] CaseValues;

		public static double[,] CaseLimitsA;

		public static double[,] CaseLimitsB;

		public static double[,] CaseStressesA;

		public static double[,] CaseStressesB;

		public static double[] CaseResults;

		/// <summary>
		/// Moments of the eight rotation cases at indexes 1 to 8, expressed in unrotated axes.
		/// </summary>
		public static double[] ResultantY = new double[9];

		public static double[] ResultantX = new double[9];

		/// <summary>
		/// Indexes 1 to 6 hold segment s of the capacity outline, which runs from resultant s to
		/// resultant s + 1, with X floored at 0.0001.
		/// </summary>
		public static double[] AbsResultantY = new double[7];

		public static double[] AbsResultantX = new double[7];

		public static double[] NextAbsResultantY = new double[7];

		public static double[] NextAbsResultantX = new double[7];

		/// <summary>
		/// Angles of each segment's two ends, each computed as atan(|Y| / |X|).
		/// </summary>
		public static double[] AngleLow = new double[7];

		public static double[] AngleHigh = new double[7];

		/// <summary>
		/// Tension capacity per unit of steel: AdvanceState sets the largest force to RatioE times
		/// CurrentMoment times this, and divides it by Spacing to get the upper strain limit.
		/// </summary>
		public static double SteelStrength;

		/// <summary>
		/// Its excess over YieldStress, times CurrentMoment, adds to the compressive capacity;
		/// divided by Spacing it gives the lower strain limit.
		/// </summary>
		public static double BaseHeight;

		public static double FlangeWidth;

		public static double WebHeight;

		public static double WebThickness;

		public static double FlangeThickness;

		public static double FlangeDepth;

		/// <summary>
		/// Stress applied over the compression block, and added back to any bar that lies inside
		/// the block.
		/// </summary>
		public static double YieldStress;

		/// <summary>
		/// Converts between strain and stress: the strain limits are stresses divided by it, and
		/// bar stress is strain times it.
		/// </summary>
		public static double Spacing;

		/// <summary>
		/// Depth of the compression block as a fraction of the neutral-axis depth.
		/// </summary>
		public static double BlockDepthFactor;

		/// <summary>
		/// Strain clamps for bars, set by AdvanceState before any integration runs.
		/// </summary>
		public static double LowerLimitRatio;

		public static double UpperLimitRatio;

		public static double AuxiliaryG;

		public static double ShearArea;

		public static double AuxiliaryI;

		public static double SectionModulus;

		/// <summary>
		/// Outline width along Y; SectionLength is the length along X and also the circle diameter.
		/// </summary>
		public static double TopWidth;

		public static double SectionLength;

		/// <summary>
		/// 1 centres the flanges on X and halves their available width, 2 puts them at the
		/// negative-X edge, and 0 at the positive-X edge.
		/// </summary>
		public static byte SymmetryType;

		/// <summary>
		/// 1 adds the flanges; FindBestCandidate uses the segment outline when this is 0 and the
		/// two-case bounds otherwise.
		/// </summary>
		public static byte LoadingMode;

		// The stiffener design (SectionDesigner2) reads and sets the members above under the names
		// below; each name below is the same variable as the one it returns.
		public static double BaseLength { get { return SteelStrength; } set { SteelStrength = value; } }

		public static double BestCurvature { get { return BestGradientAlt; } set { BestGradientAlt = value; } }

		public static double BestForceA;

		public static double BestForceB;

		public static double[] BottomFlangeLoads { get { return FlangeThicknesses; } set { FlangeThicknesses = value; } }

		public static double BottomWidth { get { return SectionLength; } set { SectionLength = value; } }

		public static double[] CaseTolerances { get { return CaseResults; } set { CaseResults = value; } }

		public static double ClampedFactor { get { return BlockDepthFactor; } set { BlockDepthFactor = value; } }

		public static double CoreWidth { get { return CorePerimeter; } set { CorePerimeter = value; } }

		public static double DepthAllowance { get { return EffectiveDepthX; } set { EffectiveDepthX = value; } }

		public static double EffectiveDepth;

		public static double EffectiveWidth;

		public static double LimitAngle { get { return UpperRatio; } set { UpperRatio = value; } }

		public static double ModulusRoot;

		public static double RootStrength;

		public static double WidthAllowance { get { return EffectiveDepthY; } set { EffectiveDepthY = value; } }

		/// <summary>
		/// Tests the current trial steel against every active load case and records the case with
		/// the highest demand-to-capacity ratio. For each case it runs AdvanceState. It then either
		/// measures the demand point against a six-segment capacity outline built from resultants 1
		/// to 7 (LoadingMode 0), or divides a demand by bounds taken from resultants 7 and 8.
		/// Starting at -0.0001 lets a ratio of 0 still record a case, while ComputeRatio's -1 never
		/// does. With no active case, SolveStatus stays 0 and the Best fields keep their earlier
		/// values.
		/// </summary>
		public static void FindBestCandidate()
		{
			double axialFactor = 0.0;
			double momentFactor = 0.0;
			double bestRatio = -0.0001;
			SolveStatus = 0;
			short caseCount = DesignState.LoadCaseCount;
			for (short caseIndex = 1; caseIndex <= caseCount; caseIndex++)
			{
				if (DesignState.LoadCaseActive[caseIndex] != 1)
				{
					continue;
				}
				double load = CaseAngles[caseIndex, 1];
				// AdvanceState may cap the load internally but restores it, so load still equals
				// the case's axial load afterwards.
				AdvanceState(ref load, ref CaseResults[caseIndex]);
				if (LoadingMode == 0)
				{
					for (short segment = 1; segment <= 6; segment++)
					{
						AbsResultantY[segment] = Math.Abs(ResultantY[segment]);
						AbsResultantX[segment] = Math.Abs(ResultantX[segment]);
						// Flooring X keeps the division finite for a resultant with no X
						// component.
						if (AbsResultantX[segment] < 0.0001)
						{
							AbsResultantX[segment] = 0.0001;
						}
						AngleLow[segment] = Math.Atan(AbsResultantY[segment] / AbsResultantX[segment]);
						NextAbsResultantY[segment] = Math.Abs(ResultantY[segment + 1]);
						NextAbsResultantX[segment] = Math.Abs(ResultantX[segment + 1]);
						if (NextAbsResultantX[segment] < 0.0001)
						{
							NextAbsResultantX[segment] = 0.0001;
						}
						AngleHigh[segment] = Math.Atan(NextAbsResultantY[segment] / NextAbsResultantX[segment]);
					}
					for (short side = 1; side <= 2; side++)
					{
						double angle = CaseValues[caseIndex, side];
						double offsetA = Math.Abs(CaseOffsetsA[caseIndex, side]);
						double offsetB = Math.Abs(CaseOffsetsB[caseIndex, side]);
						// Angles beyond the fan are pulled onto its nearer end.
						if (angle > AngleHigh[6])
						{
							angle = AngleHigh[6];
						}
						else if (angle < AngleLow[1])
						{
							angle = AngleLow[1];
						}
						for (short segment = 1; segment <= 6; segment++)
						{
							double lowY = AbsResultantY[segment];
							double highY = NextAbsResultantY[segment];
							double lowX = AbsResultantX[segment];
							double highX = NextAbsResultantX[segment];
							// Only the first segment whose angle range holds the angle is
							// measured; the break skips the others even when the ratio is -1.
							if (angle >= AngleLow[segment] & angle <= AngleHigh[segment])
							{
								// The point is (|offsetA|, |offsetB|) and the segment runs from
								// (|Y|, |X|) of one resultant to the next. The result is the
								// point's distance over the outline's distance along the same ray.
								double ratio = ComputeRatio(ref offsetA, ref offsetB, ref lowY, ref lowX, ref highY, ref highX);
								if (ratio > bestRatio)
								{
									bestRatio = ratio;
									BestIndex = caseIndex;
									BestValue = CaseAngles[caseIndex, 1];
									BestGradient = CaseOffsetsA[caseIndex, side];
									BestGradientAlt = CaseOffsetsB[caseIndex, side];
								}
								break;
							}
						}
					}
					continue;
				}
				// ComputeLoadFactors shifts both bounds by load times axialFactor, and the demand
				// by load times (axialFactor - momentFactor); both factors are 0 when the flanges
				// are centred.
				ComputeLoadFactors(ref load, ref axialFactor, ref momentFactor);
				double lower = ResultantY[7] + load * axialFactor;
				double upper = ResultantY[8] + load * axialFactor;
				// After the swap, lower is the smaller bound. A positive demand is divided by
				// upper and any other by lower, so a demand of -30 against a lower bound of -60
				// gives 0.5.
				if (lower > upper)
				{
					double swap = lower;
					lower = upper;
					upper = swap;
				}
				for (short side = 1; side <= 2; side++)
				{
					double moment = CaseOffsetsA[caseIndex, side] + load * (axialFactor - momentFactor);
					double ratio;
					if (moment > 0.0)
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
						BestIndex = caseIndex;
						BestValue = CaseAngles[caseIndex, 1];
						BestGradient = CaseOffsetsA[caseIndex, side];
						// This mode has no second component, so the alternate gradient is cleared.
						BestGradientAlt = 0.0;
					}
				}
			}
			// A ratio above 1 anywhere fails the trial; a ratio of exactly 1 still passes.
			if (bestRatio > 1.0)
			{
				SolveStatus = 3;
			}
		}

		/// <summary>
		/// Finds the smallest ratio between the InitialBracket bounds at which FindBestCandidate
		/// passes. If the lower bound already passes, it returns at once. If even the upper bound
		/// fails, it returns with CurrentMoment and CurrentAngle set to 0. Otherwise it bisects: a
		/// starting width of 0.07 needs 11 halvings to fall under 5E-05, since 0.07 / 2^11 is about
		/// 3.4E-05.
		/// </summary>
		public static void RefineSearch()
		{
			CurrentMoment = BestMoment;
			CurrentAngle = BestAngle;
			// BarArea must be refreshed after every change of CurrentMoment, because the
			// integrators scale bar stresses by BarArea.
			BarArea = CurrentMoment / ZoneCount;
			FindBestCandidate();
			if (SolveStatus == 0)
			{
				return;
			}
			// From here on the lower bound is known to fail, and the next check confirms that the
			// upper bound passes.
			double lower = BestAngle;
			CurrentMoment = BestMomentAlt;
			CurrentAngle = UpperRatio;
			BarArea = CurrentMoment / ZoneCount;
			FindBestCandidate();
			if (SolveStatus > 0)
			{
				CurrentMoment = 0.0;
				CurrentAngle = 0.0;
				return;
			}
			double upper = UpperRatio;
			// Details of the last passing trial are saved, because a failing middle value
			// overwrites the Best fields.
			short bestIndex = BestIndex;
			double bestGradient = BestGradient;
			double bestGradientAlt = BestGradientAlt;
			double bestValue = BestValue;
			do
			{
				// Each pass can block here while the shared design state is suspended.
				DesignState.WaitWhileSuspended();
				double middle = 0.5 * (lower + upper);
				CurrentMoment = middle * GrossArea;
				BarArea = CurrentMoment / ZoneCount;
				FindBestCandidate();
				if (SolveStatus != 0)
				{
					lower = middle;
				}
				else
				{
					upper = middle;
					bestIndex = BestIndex;
					bestGradient = BestGradient;
					bestGradientAlt = BestGradientAlt;
					bestValue = BestValue;
				}
			}
			while (!(upper - lower < 5E-05));
			// The result is the upper end, the smallest ratio known to pass, with its saved
			// governing case restored.
			SolveStatus = 0;
			BestIndex = bestIndex;
			BestGradient = bestGradient;
			BestGradientAlt = bestGradientAlt;
			BestValue = bestValue;
			CurrentMoment = upper * GrossArea;
			CurrentAngle = upper;
		}

		/// <summary>
		/// Sets the ratio bounds from the extreme loads before RefineSearch runs. The most negative
		/// active load gives the ratio at which RatioF times RatioM times the compressive capacity,
		/// PlasticArea*YieldStress + ratio*GrossArea*(BaseHeight - YieldStress), matches it. The
		/// largest positive load, raised by 1 percent, gives the ratio at which
		/// RatioE*ratio*GrossArea*SteelStrength matches it. Either ratio may raise BestAngle, and
		/// either one past UpperRatio fails at once with that case as governing.
		/// </summary>
		public static void InitialBracket()
		{
			SolveStatus = 0;
			BestMoment = BestAngle * GrossArea;
			BestMomentAlt = UpperRatio * GrossArea;
			// Both extremes start at 0, so only positive loads can set maxLoad and only negative
			// loads minLoad; with none, the case index stays 0.
			double maxLoad = 0.0;
			double minLoad = 0.0;
			short maxCase = 0;
			short minCase = 0;
			short caseCount = DesignState.LoadCaseCount;
			for (short caseIndex = 1; caseIndex <= caseCount; caseIndex++)
			{
				if (DesignState.LoadCaseActive[caseIndex] == 1)
				{
					if (maxLoad < CaseAngles[caseIndex, 1])
					{
						maxLoad = CaseAngles[caseIndex, 1];
						maxCase = caseIndex;
					}
					if (minLoad > CaseAngles[caseIndex, 1])
					{
						minLoad = CaseAngles[caseIndex, 1];
						minCase = caseIndex;
					}
				}
			}
			// Each extreme grows by 0.01 percent in magnitude before it is turned into a bound.
			minLoad *= 1.0001;
			maxLoad *= 1.0001;
			// With minLoad -1000, RatioF*RatioM 0.5, PlasticArea*YieldStress 1500 and
			// GrossArea*(BaseHeight - YieldStress) 10000, ratio = (2000 - 1500) / 10000 = 0.05.
			double ratio = (-minLoad / (DesignState.RatioF * DesignState.RatioM) - PlasticArea * YieldStress) / (GrossArea * (BaseHeight - YieldStress));
			if (ratio > UpperRatio)
			{
				SolveStatus = 3;
				BestIndex = minCase;
				BestGradient = 0.0;
				BestGradientAlt = 0.0;
				BestValue = minLoad;
				return;
			}
			// A bound below the current BestAngle leaves it unchanged.
			double moment = ratio * GrossArea;
			if (moment > BestMoment)
			{
				BestMoment = moment;
				BestAngle = ratio;
			}
			ratio = 1.01 * maxLoad / (DesignState.RatioE * GrossArea * SteelStrength);
			if (ratio > UpperRatio)
			{
				SolveStatus = 3;
				BestIndex = maxCase;
				BestGradient = 0.0;
				BestGradientAlt = 0.0;
				BestValue = maxLoad;
				return;
			}
			moment = ratio * GrossArea;
			if (moment > BestMoment)
			{
				BestMoment = moment;
				BestAngle = ratio;
			}
			// Keeps whichever pair has the larger product: (TopWidth - CoverTop) with
			// SectionLength, or (SectionLength - CoverBottom) with TopWidth.
			ClearSpan = TopWidth - CoverTop;
			double span = SectionLength;
			if (ClearSpan * span < (SectionLength - CoverBottom) * TopWidth)
			{
				ClearSpan = SectionLength - CoverBottom;
				span = TopWidth;
			}
			// Takes the larger of 3*sqrt(TotalWeight) and MinimumStress, multiplies it by that
			// product and divides by BaseHeight / StrengthReduction.
			if (3.0 * Math.Sqrt(DesignState.TotalWeight) > DesignState.MinimumStress)
			{
				SearchResult = 3.0 * Math.Sqrt(DesignState.TotalWeight) * ClearSpan * span / (BaseHeight / DesignState.StrengthReduction);
			}
			else
			{
				SearchResult = DesignState.MinimumStress * ClearSpan * span / (BaseHeight / DesignState.StrengthReduction);
			}
		}

		/// <summary>
		/// For the current steel total, finds in each of the eight rotations the neutral-axis depth
		/// at which the factored section force equals load. It stores the resulting moments in
		/// ResultantX and ResultantY and the depth in NeutralAxisDepths. The search first tries two
		/// fixed depths, from the strain ratios for UpperLimitRatio and for
		/// DesignState.SteelStrain, and then narrows a bracket. The factor is RatioF at the first
		/// depth, RatioE at the second, and InterpolateStiffness of the largest bar strain after
		/// that.
		/// </summary>
		public static void AdvanceState(ref double load, ref double result)
		{
			double capFactor = 0.0;
			double originalLoad = 0.0;
			double force = 0.0;
			double momentX = 0.0;
			double momentY = 0.0;
			double centroid = 0.0;
			// Each strain limit is a stress divided by Spacing; LowerLimitRatio is negative.
			UpperLimitRatio = SteelStrength / Spacing;
			LowerLimitRatio = -BaseHeight / Spacing;
			// Each depth ratio is UltimateStrain / (UltimateStrain + limit strain); with 0.003 and
			// 0.002 the neutral axis sits 0.6 of the bar height down.
			double upperDepthRatio = DesignState.UltimateStrain / (DesignState.UltimateStrain + UpperLimitRatio);
			double lowerDepthRatio = DesignState.UltimateStrain / (DesignState.UltimateStrain + LowerLimitRatio);
			double balancedDepthRatio = DesignState.UltimateStrain / (DesignState.UltimateStrain + DesignState.SteelStrain);
			double inverseBlockFactor = 1.0 / BlockDepthFactor;
			// Force bounds for full compression (negative) and full tension; they serve as bracket
			// ends when the trial depths overshoot.
			double minForce = -DesignState.RatioF * (PlasticArea * YieldStress + CurrentMoment * (BaseHeight - YieldStress));
			double maxForce = DesignState.RatioE * CurrentMoment * SteelStrength;
			bool capped = false;
			// A load above 95 percent of maxForce is solved at 0.95*maxForce, and its moments are
			// then scaled by capFactor. capFactor runs from 1 at 95 percent down to 0 at full
			// capacity, so a load of 0.97*maxForce gives 20*0.03 = 0.6. Loads above capacity make
			// it negative.
			if (load > 0.95 * maxForce)
			{
				if (maxForce > 0.0001)
				{
					capFactor = 20.0 * (1.0 - load / maxForce);
				}
				else
				{
					capFactor = 0.0;
				}
				originalLoad = load;
				load = 0.95 * maxForce;
				capped = true;
			}
			// Each rotation is solved on its own, and its Rotated* arrays must be filled first
			// because the integrators read only those.
			for (short caseIndex = 1; caseIndex <= 8; caseIndex++)
			{
				DesignState.WaitWhileSuspended();
				TopFiber = CaseTops[caseIndex];
				BottomFiber = CaseBottoms[caseIndex];
				short vertexCount = checked((short)Math.Round(VertexCount));
				for (short i = 1; i <= vertexCount; i++)
				{
					RotatedVertexOffsets[i] = VertexOffsets[i, caseIndex];
					RotatedVertexDepths[i] = VertexDepths[i, caseIndex];
				}
				for (short i = 1; i <= 4; i++)
				{
					RotatedFlangeAOffsets[i] = FlangeAOffsets[i, caseIndex];
					RotatedFlangeADepths[i] = FlangeADepths[i, caseIndex];
				}
				for (short i = 1; i <= 4; i++)
				{
					RotatedFlangeBOffsets[i] = FlangeBOffsets[i, caseIndex];
					RotatedFlangeBDepths[i] = FlangeBDepths[i, caseIndex];
				}
				double height = CaseHeights[caseIndex];
				short barCount = checked((short)Math.Round(ZoneCount));
				for (short i = 1; i <= barCount; i++)
				{
					RotatedBarOffsets[i] = ZoneWidthsB[i, caseIndex];
					RotatedBarDepths[i] = ZoneDepthsB[i, caseIndex];
				}
				// First trial: the depth at which the lowest bar reaches UpperLimitRatio, with the
				// force factored by RatioF.
				double depth = (TopFiber - BottomFiber) * upperDepthRatio;
				IntegrateAxialForce(ref force, ref depth);
				double factor = DesignState.RatioF;
				force = DesignState.RatioF * force;
				if (!(Math.Abs(force - load) < 0.0001))
				{
					double lowForce;
					double lowDepth;
					double highForce;
					double highDepth;
					// A force below load means more tension is needed, so the other end is the
					// all-tension state at depth 0 with maxForce. Otherwise the other end is the
					// deep, all-compression state with minForce.
					if (force < load)
					{
						lowForce = force;
						lowDepth = depth;
						highForce = maxForce;
						highDepth = 0.0;
					}
					else
					{
						highForce = force;
						highDepth = depth;
						lowForce = minForce;
						// The deep end must also put the block bottom at or below the section's
						// bottom, so it is at least height / BlockDepthFactor.
						double limitDepth = (TopFiber - BottomFiber) * lowerDepthRatio;
						if (limitDepth < height * inverseBlockFactor)
						{
							limitDepth = height * inverseBlockFactor;
						}
						lowDepth = limitDepth;
					}
					// The second trial, at the balanced depth and factored by RatioE, replaces
					// whichever bracket end lies on its side of load.
					depth = (TopFiber - BottomFiber) * balancedDepthRatio;
					IntegrateAxialForce(ref force, ref depth);
					factor = DesignState.RatioE;
					force = DesignState.RatioE * force;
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
						// Alternates regula-falsi steps with bisection steps so that one-sided
						// convergence cannot stall. The loop has no iteration cap; it also stops
						// once the depth bracket can no longer be split.
						while (true)
						{
							iteration++;
							if (iteration % 2 == 0)
							{
								depth = (highForce - load) * lowDepth + (load - lowForce) * highDepth;
								depth /= highForce - lowForce;
							}
							else
							{
								depth = 0.5 * (highDepth + lowDepth);
							}
							// Later steps take their factor from the largest unclamped bar strain,
							// so the matched force changes with the factor as well as with depth.
							double strain = IntegrateAxialForce(ref force, ref depth);
							factor = DesignHelpers.InterpolateStiffness(ref strain);
							force = factor * force;
							// The equality tests stop the loop when a step lands exactly on an end
							// of the bracket.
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
				// Moments are taken at the final depth; IntegrateMoment also overwrites force.
				IntegrateMoment(ref force, ref momentX, ref momentY, ref centroid, ref depth);
				// A capped load scales the moments and the depth by capFactor in addition to the
				// factor.
				if (capped)
				{
					momentX *= capFactor;
					momentY *= capFactor;
					depth *= capFactor;
				}
				// Undoing the rotation makes ResultantX the factored sum of each force times its
				// unrotated Y, and ResultantY minus the sum of each force times its unrotated X,
				// whatever the case angle.
				ResultantX[caseIndex] = factor * (momentX * CaseCosines[caseIndex] - momentY * CaseSines[caseIndex]);
				ResultantY[caseIndex] = factor * (momentX * CaseSines[caseIndex] + momentY * CaseCosines[caseIndex]);
				NeutralAxisDepths[caseIndex] = depth;
			}
			// The caller's load is restored, so the cap never reaches the caller.
			if (capped)
			{
				load = originalLoad;
			}
		}

		/// <summary>
		/// Returns the polar angle of (x, y), from 0 up to 6.283185308, treating any coordinate
		/// within 0.0001 of zero as zero.
		/// </summary>
		public static double ComputeAngle(ref double x, ref double y)
		{
			// Both near zero gives 0, since the origin has no direction.
			if (Math.Abs(x) < 0.0001 & Math.Abs(y) < 0.0001)
			{
				return 0.0;
			}
			if (Math.Abs(x) < 0.0001)
			{
				double angle = 1.570796327;
				if (y < 0.0)
				{
					angle += DesignState.PiApprox;
				}
				return angle;
			}
			if (Math.Abs(y) < 0.0001)
			{
				double angle = 0.0;
				if (x < 0.0)
				{
					angle += DesignState.PiApprox;
				}
				return angle;
			}
			// Atan covers only two quadrants. A positive result with negative y is moved on by
			// PiApprox. A non-positive result is raised by 6.283185308 and, for negative x,
			// lowered by PiApprox; x = 1, y = -1 gives about -0.7854 + 6.2832 = 5.4978.
			double result = Math.Atan(y / x);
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
			return result;
		}

		/// <summary>
		/// Tells whether (x, y) lies on the segment from start to end, within 0.0001. A point
		/// beside either endpoint passes at once. Otherwise it must sit inside the segment's
		/// bounding box, and its distances to the two ends must add up to the segment length. For
		/// start (0, 0), end (4, 0) and point (1, 0), 4 - 1 - 3 = 0, so it passes.
		/// </summary>
		public static bool IsCollinearWithin(ref double x, ref double y, ref double startX, ref double startY, ref double endX, ref double endY)
		{
			double toStartX = x - startX;
			double toStartY = y - startY;
			double toEndX = endX - x;
			double toEndY = endY - y;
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
			// & and | are non-short-circuit here and & binds tighter, so this reads as near-start
			// or near-end.
			if (Math.Abs(toStartX) < 0.0001 & Math.Abs(toStartY) < 0.0001 | Math.Abs(toEndX) < 0.0001 & Math.Abs(toEndY) < 0.0001)
			{
				result = true;
			}
			else if (x >= minX & x <= maxX & y >= minY & y <= maxY)
			{
				// The box spans equal the endpoint differences, so this is the segment length.
				double spanX = maxX - minX;
				double spanY = maxY - minY;
				result = Math.Abs(Math.Pow(spanX * spanX + spanY * spanY, 0.5) - Math.Pow(toStartX * toStartX + toStartY * toStartY, 0.5) - Math.Pow(toEndX * toEndX + toEndY * toEndY, 0.5)) < 0.0001;
			}
			return result;
		}

		/// <summary>
		/// Gives the distance of (x, y) from the origin over the distance to the segment along the
		/// same ray. It returns 1 on the segment, 0 at the origin and -1 when the ray misses. For
		/// segment (2, 0) to (0, 2) and point (0.5, 0.5), the ray meets y = 2 - x at (1, 1), so the
		/// result is sqrt(0.5 / 2) = 0.5.
		/// </summary>
		public static double ComputeRatio(ref double x, ref double y, ref double startX, ref double startY, ref double endX, ref double endY)
		{
			double result = -1.0;
			if (IsCollinearWithin(ref x, ref y, ref startX, ref startY, ref endX, ref endY))
			{
				result = 1.0;
			}
			else if (Math.Abs(x) < 0.0001 & Math.Abs(y) < 0.0001)
			{
				result = 0.0;
			}
			else
			{
				double startAngle = ComputeAngle(ref startX, ref startY);
				double endAngle = ComputeAngle(ref endX, ref endY);
				double pointAngle = ComputeAngle(ref x, ref y);
				double lowAngle = startAngle;
				double highAngle = endAngle;
				if (lowAngle > highAngle)
				{
					lowAngle = endAngle;
					highAngle = startAngle;
				}
				// The point's angle must lie between the endpoint angles, and a segment whose ends
				// share an angle is skipped. FindBestCandidate passes non-negative coordinates, so
				// no range wraps past zero.
				if (!(lowAngle == highAngle) & pointAngle >= lowAngle & pointAngle <= highAngle)
				{
					double slope;
					double intercept;
					double crossX;
					double crossY;
					// A non-vertical segment meets the ray at X = intercept / (y/x - slope); a
					// point with x near 0 keeps X at 0, which is the ray along the Y axis.
					if (Math.Abs(endX - startX) > 0.0001)
					{
						slope = (endY - startY) / (endX - startX);
						intercept = startY - slope * startX;
						crossX = 0.0;
						if (Math.Abs(x) > 0.0001)
						{
							crossX = intercept / (y / x - slope);
						}
						crossY = slope * crossX + intercept;
					}
					else
					{
						crossX = startX;
						crossY = y / x * crossX;
					}
					double crossSquared = crossX * crossX + crossY * crossY;
					if (crossSquared > 0.0001)
					{
						double crossAngle = ComputeAngle(ref crossX, ref crossY);
						// The angle check rejects a crossing on the opposite ray through the
						// origin.
						if (Math.Abs(pointAngle - crossAngle) < 0.0001)
						{
							double pointSquared = x * x + y * y;
							result = Math.Pow(pointSquared / crossSquared, 0.5);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sums the force and moments of the compression block and the bars for the given depth,
		/// with TopFiber, the Rotated* arrays and BarArea already set. Block terms are line
		/// integrals around each polygon, with edges clipped at the block bottom. The cut edge
		/// along the block bottom needs no term, since level does not change along it. With
		/// InitializeGeometry's winding, a full block gives force = -YieldStress*area, so
		/// compression is negative.
		/// </summary>
		public static void IntegrateMoment(ref double force, ref double momentX, ref double momentY, ref double centroid, ref double depth)
		{
			double blockBottom = TopFiber - depth * BlockDepthFactor;
			double neutralAxis = TopFiber - depth;
			force = 0.0;
			momentX = 0.0;
			momentY = 0.0;
			double offset1;
			double depth1;
			double offset2;
			double depth2;
			double offsetStart;
			double levelStart;
			double offsetEnd;
			double levelEnd;
			double width;
			short vertexCount = checked((short)Math.Round(VertexCount));
			for (short i = 1; i <= vertexCount; i++)
			{
				offset1 = RotatedVertexOffsets[i];
				depth1 = RotatedVertexDepths[i];
				if (i < VertexCount)
				{
					offset2 = RotatedVertexOffsets[i + 1];
					depth2 = RotatedVertexDepths[i + 1];
				}
				else
				{
					offset2 = RotatedVertexOffsets[1];
					depth2 = RotatedVertexDepths[1];
				}
				// | binds tighter than &&, so this reads as (either end above the neutral axis) &&
				// (either end above the block bottom); the second part implies the first whenever
				// BlockDepthFactor is at most 1.
				if (depth2 > neutralAxis | depth1 > neutralAxis && depth2 > blockBottom | depth1 > blockBottom)
				{
					// An end below the block bottom is moved along its edge to the block-bottom
					// level by linear interpolation.
					if (depth1 < blockBottom)
					{
						offsetStart = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelStart = blockBottom - neutralAxis;
					}
					else
					{
						offsetStart = offset1;
						levelStart = depth1 - neutralAxis;
					}
					if (depth2 < blockBottom)
					{
						offsetEnd = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelEnd = blockBottom - neutralAxis;
					}
					else
					{
						offsetEnd = offset2;
						levelEnd = depth2 - neutralAxis;
					}
					// For each edge, force takes the trapezoid of offset over the level change,
					// momentX the first moment about the neutral axis, and momentY half the
					// integral of offset squared, each times YieldStress.
					width = levelEnd - levelStart;
					force -= YieldStress * width * (offsetStart + offsetEnd) / 2.0;
					momentX -= YieldStress * width * (2.0 * offsetStart * levelStart + 2.0 * offsetEnd * levelEnd + levelStart * offsetEnd + levelEnd * offsetStart) / 6.0;
					momentY += YieldStress * width * (offsetStart * offsetStart + offsetEnd * offsetEnd + offsetStart * offsetEnd) / 6.0;
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				offset1 = RotatedFlangeAOffsets[i];
				depth1 = RotatedFlangeADepths[i];
				if (i < 4)
				{
					offset2 = RotatedFlangeAOffsets[i + 1];
					depth2 = RotatedFlangeADepths[i + 1];
				}
				else
				{
					offset2 = RotatedFlangeAOffsets[1];
					depth2 = RotatedFlangeADepths[1];
				}
				if (depth2 > neutralAxis | depth1 > neutralAxis && depth2 > blockBottom | depth1 > blockBottom)
				{
					if (depth1 < blockBottom)
					{
						offsetStart = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelStart = blockBottom - neutralAxis;
					}
					else
					{
						offsetStart = offset1;
						levelStart = depth1 - neutralAxis;
					}
					if (depth2 < blockBottom)
					{
						offsetEnd = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelEnd = blockBottom - neutralAxis;
					}
					else
					{
						offsetEnd = offset2;
						levelEnd = depth2 - neutralAxis;
					}
					width = levelEnd - levelStart;
					force -= YieldStress * width * (offsetStart + offsetEnd) / 2.0;
					momentX -= YieldStress * width * (2.0 * offsetStart * levelStart + 2.0 * offsetEnd * levelEnd + levelStart * offsetEnd + levelEnd * offsetStart) / 6.0;
					momentY += YieldStress * width * (offsetStart * offsetStart + offsetEnd * offsetEnd + offsetStart * offsetEnd) / 6.0;
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				offset1 = RotatedFlangeBOffsets[i];
				depth1 = RotatedFlangeBDepths[i];
				if (i < 4)
				{
					offset2 = RotatedFlangeBOffsets[i + 1];
					depth2 = RotatedFlangeBDepths[i + 1];
				}
				else
				{
					offset2 = RotatedFlangeBOffsets[1];
					depth2 = RotatedFlangeBDepths[1];
				}
				if (depth2 > neutralAxis | depth1 > neutralAxis && depth2 > blockBottom | depth1 > blockBottom)
				{
					if (depth1 < blockBottom)
					{
						offsetStart = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelStart = blockBottom - neutralAxis;
					}
					else
					{
						offsetStart = offset1;
						levelStart = depth1 - neutralAxis;
					}
					if (depth2 < blockBottom)
					{
						offsetEnd = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelEnd = blockBottom - neutralAxis;
					}
					else
					{
						offsetEnd = offset2;
						levelEnd = depth2 - neutralAxis;
					}
					width = levelEnd - levelStart;
					force -= YieldStress * width * (offsetStart + offsetEnd) / 2.0;
					momentX -= YieldStress * width * (2.0 * offsetStart * levelStart + 2.0 * offsetEnd * levelEnd + levelStart * offsetEnd + levelEnd * offsetStart) / 6.0;
					momentY += YieldStress * width * (offsetStart * offsetStart + offsetEnd * offsetEnd + offsetStart * offsetEnd) / 6.0;
				}
			}
			// Adding force times neutralAxis moves the momentX reference from the neutral axis to
			// depth 0.
			momentX = momentX + force * neutralAxis;
			double tensionForce = 0.0;
			double tensionMoment = 0.0;
			double barForce = 0.0;
			double barMomentX = 0.0;
			double barMomentY = 0.0;
			short barCount = checked((short)Math.Round(ZoneCount));
			for (short i = 1; i <= barCount; i++)
			{
				// Strain is linear in the distance below the neutral axis and equals
				// -UltimateStrain at the top fibre; a bar half the depth below the neutral axis
				// gets +0.5 UltimateStrain, which is tension.
				double strain = -(RotatedBarDepths[i] - neutralAxis) * DesignState.UltimateStrain / depth;
				if (strain > UpperLimitRatio)
				{
					strain = UpperLimitRatio;
				}
				else if (strain < LowerLimitRatio)
				{
					strain = LowerLimitRatio;
				}
				double stress = strain * Spacing;
				if (strain > 0.0)
				{
					tensionForce += stress;
					tensionMoment += stress * (TopFiber - RotatedBarDepths[i]);
				}
				// A bar inside the block gets YieldStress back, which cancels the block stress the
				// polygon terms already applied over the bar's area.
				if (RotatedBarDepths[i] - neutralAxis > (1.0 - BlockDepthFactor) * depth)
				{
					stress += YieldStress;
				}
				// Bar moments use the same signs as the block: momentX adds force times depth, and
				// momentY subtracts force times offset.
				barForce += stress;
				barMomentX += stress * RotatedBarDepths[i];
				barMomentY -= stress * RotatedBarOffsets[i];
			}
			force = force + barForce * BarArea;
			momentX = momentX + barMomentX * BarArea;
			momentY = momentY + barMomentY * BarArea;
			tensionForce *= BarArea;
			tensionMoment *= BarArea;
			// Without real tension, the centroid falls back to the full bar height, TopFiber -
			// BottomFiber.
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
		/// Returns through force the same section force that IntegrateMoment computes, without the
		/// moments. Its return value is the largest bar strain before clamping, which starts at
		/// -UltimateStrain, so a section with no bars returns that value. AdvanceState passes this
		/// strain to InterpolateStiffness.
		/// </summary>
		public static double IntegrateAxialForce(ref double force, ref double depth)
		{
			double maxStrain = -DesignState.UltimateStrain;
			double blockBottom = TopFiber - depth * BlockDepthFactor;
			double neutralAxis = TopFiber - depth;
			force = 0.0;
			double offset1;
			double depth1;
			double offset2;
			double depth2;
			double offsetStart;
			double levelStart;
			double offsetEnd;
			double levelEnd;
			double width;
			short vertexCount = checked((short)Math.Round(VertexCount));
			for (short i = 1; i <= vertexCount; i++)
			{
				offset1 = RotatedVertexOffsets[i];
				depth1 = RotatedVertexDepths[i];
				if (i < VertexCount)
				{
					offset2 = RotatedVertexOffsets[i + 1];
					depth2 = RotatedVertexDepths[i + 1];
				}
				else
				{
					offset2 = RotatedVertexOffsets[1];
					depth2 = RotatedVertexDepths[1];
				}
				if (depth2 > neutralAxis | depth1 > neutralAxis && depth2 > blockBottom | depth1 > blockBottom)
				{
					if (depth1 < blockBottom)
					{
						offsetStart = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelStart = blockBottom - neutralAxis;
					}
					else
					{
						offsetStart = offset1;
						levelStart = depth1 - neutralAxis;
					}
					if (depth2 < blockBottom)
					{
						offsetEnd = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelEnd = blockBottom - neutralAxis;
					}
					else
					{
						offsetEnd = offset2;
						levelEnd = depth2 - neutralAxis;
					}
					width = levelEnd - levelStart;
					force = force - YieldStress * width * (offsetStart + offsetEnd) / 2.0;
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				offset1 = RotatedFlangeAOffsets[i];
				depth1 = RotatedFlangeADepths[i];
				if (i < 4)
				{
					offset2 = RotatedFlangeAOffsets[i + 1];
					depth2 = RotatedFlangeADepths[i + 1];
				}
				else
				{
					offset2 = RotatedFlangeAOffsets[1];
					depth2 = RotatedFlangeADepths[1];
				}
				if (depth2 > neutralAxis | depth1 > neutralAxis && depth2 > blockBottom | depth1 > blockBottom)
				{
					if (depth1 < blockBottom)
					{
						offsetStart = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelStart = blockBottom - neutralAxis;
					}
					else
					{
						offsetStart = offset1;
						levelStart = depth1 - neutralAxis;
					}
					if (depth2 < blockBottom)
					{
						offsetEnd = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelEnd = blockBottom - neutralAxis;
					}
					else
					{
						offsetEnd = offset2;
						levelEnd = depth2 - neutralAxis;
					}
					width = levelEnd - levelStart;
					force = force - YieldStress * width * (offsetStart + offsetEnd) / 2.0;
				}
			}
			for (short i = 1; i <= 4; i++)
			{
				offset1 = RotatedFlangeBOffsets[i];
				depth1 = RotatedFlangeBDepths[i];
				if (i < 4)
				{
					offset2 = RotatedFlangeBOffsets[i + 1];
					depth2 = RotatedFlangeBDepths[i + 1];
				}
				else
				{
					offset2 = RotatedFlangeBOffsets[1];
					depth2 = RotatedFlangeBDepths[1];
				}
				if (depth2 > neutralAxis | depth1 > neutralAxis && depth2 > blockBottom | depth1 > blockBottom)
				{
					if (depth1 < blockBottom)
					{
						offsetStart = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelStart = blockBottom - neutralAxis;
					}
					else
					{
						offsetStart = offset1;
						levelStart = depth1 - neutralAxis;
					}
					if (depth2 < blockBottom)
					{
						offsetEnd = ((blockBottom - depth1) * offset2 + (depth2 - blockBottom) * offset1) / (depth2 - depth1);
						levelEnd = blockBottom - neutralAxis;
					}
					else
					{
						offsetEnd = offset2;
						levelEnd = depth2 - neutralAxis;
					}
					width = levelEnd - levelStart;
					force = force - YieldStress * width * (offsetStart + offsetEnd) / 2.0;
				}
			}
			double barForce = 0.0;
			double strainPerDepth = DesignState.UltimateStrain / depth;
			// The block test here matches the one per bar in IntegrateMoment.
			double blockLimit = (1.0 - BlockDepthFactor) * depth;
			short barCount = checked((short)Math.Round(ZoneCount));
			for (short i = 1; i <= barCount; i++)
			{
				double strain = -(RotatedBarDepths[i] - neutralAxis) * strainPerDepth;
				if (maxStrain < strain)
				{
					maxStrain = strain;
				}
				if (strain > UpperLimitRatio)
				{
					strain = UpperLimitRatio;
				}
				else if (strain < LowerLimitRatio)
				{
					strain = LowerLimitRatio;
				}
				double stress = strain * Spacing;
				if (RotatedBarDepths[i] - neutralAxis > blockLimit)
				{
					stress += YieldStress;
				}
				barForce += stress;
			}
			force = force + barForce * BarArea;
			return maxStrain;
		}

		/// <summary>
		/// Works out clamped flange widths, then from them gross area and perimeter, the core
		/// inside the covers, and the effective depths. Each flange width is capped at 4 times its
		/// thickness and at SectionLength minus that thickness, halved when SymmetryType is 1. With
		/// thickness 0.2, a requested width of 1.5 and SectionLength 1.0, the width is 0.8, or 0.4
		/// when halved.
		/// </summary>
		public static void ComputeSectionLimits()
		{
			double pi = 4.0 * Math.Atan(1.0);
			double thickness = FlangeThicknesses[1];
			double available = SectionLength - thickness;
			if (SymmetryType == 1)
			{
				available = 0.5 * available;
			}
			double widthA = TopFlangeLoads[1];
			if (widthA > 4.0 * thickness)
			{
				widthA = 4.0 * thickness;
			}
			if (widthA > available)
			{
				widthA = available;
			}
			thickness = FlangeThicknesses[2];
			available = SectionLength - thickness;
			if (SymmetryType == 1)
			{
				available = 0.5 * available;
			}
			double widthB = TopFlangeLoads[2];
			if (widthB > 4.0 * thickness)
			{
				widthB = 4.0 * thickness;
			}
			if (widthB > available)
			{
				widthB = available;
			}
			if (ShapeCode == 0)
			{
				ShearCapacity = SectionLength * TopWidth + widthB * FlangeThicknesses[2];
				ShearCapacity += widthA * FlangeThicknesses[1];
				PerimeterTotal = 2.0 * (SectionLength + TopWidth) + 2.0 * widthB + 2.0 * widthA;
			}
			else
			{
				ShearCapacity = SectionLength * SectionLength * pi * 0.25 + widthB * FlangeThicknesses[2];
				ShearCapacity += widthA * FlangeThicknesses[1];
				PerimeterTotal = SectionLength * pi + 2.0 * widthB + 2.0 * widthA;
			}
			// ArrangementType 3 uses a circular core of diameter SectionLength - 2*CoverEdge, and
			// any other value a rectangle.
			if (ArrangementType != 3)
			{
				CoreArea = (SectionLength - 2.0 * CoverEdge) * (TopWidth - 2.0 * CoverSide);
				CorePerimeter = 2.0 * (SectionLength - 2.0 * CoverEdge + (TopWidth - 2.0 * CoverSide));
			}
			else
			{
				CoreArea = (SectionLength - 2.0 * CoverEdge) * (SectionLength - 2.0 * CoverEdge) * pi * 0.25;
				CorePerimeter = (SectionLength - 2.0 * CoverEdge) * pi;
			}
			if (ArrangementType == 0)
			{
				// MinTopWidth is the larger of 0.9*EffectiveDepthX and 0.72*TopWidth. With
				// TopWidth 0.6 and CoverTop 0.05, EffectiveDepthX = 0.125 + 0.3 = 0.425, so
				// MinTopWidth = max(0.3825, 0.432) = 0.432.
				EffectiveDepthX = 0.25 * (TopWidth - 2.0 * CoverTop) + 0.5 * TopWidth;
				EffectiveDepthY = SectionLength - CoverBottom;
				MinTopWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * EffectiveDepthX > 0.72 * TopWidth, 0.9 * EffectiveDepthX, 0.72 * TopWidth));
				MinFlangeWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * EffectiveDepthY > 0.72 * SectionLength, 0.9 * EffectiveDepthY, 0.72 * SectionLength));
			}
			else if (ArrangementType == 1)
			{
				EffectiveDepthX = TopWidth - CoverTop;
				EffectiveDepthY = 0.25 * (SectionLength - 2.0 * CoverBottom) + 0.5 * SectionLength;
				MinTopWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * EffectiveDepthX > 0.72 * TopWidth, 0.9 * EffectiveDepthX, 0.72 * TopWidth));
				MinFlangeWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * EffectiveDepthY > 0.72 * SectionLength, 0.9 * EffectiveDepthY, 0.72 * SectionLength));
			}
			else if (ArrangementType == 2)
			{
				// With bars on all four sides, each depth adds to half the size a term weighted by
				// the inner lengths in both directions.
				double sum = TopWidth - 2.0 * CoverTop + (SectionLength - 2.0 * CoverBottom);
				thickness = 0.5 * (TopWidth - 2.0 * CoverTop);
				double product = thickness * (thickness + (SectionLength - 2.0 * CoverBottom));
				EffectiveDepthX = 0.5 * TopWidth + product / sum;
				thickness = 0.5 * (SectionLength - 2.0 * CoverBottom);
				product = thickness * (thickness + (TopWidth - 2.0 * CoverTop));
				EffectiveDepthY = 0.5 * SectionLength + product / sum;
				MinTopWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * EffectiveDepthX > 0.72 * TopWidth, 0.9 * EffectiveDepthX, 0.72 * TopWidth));
				MinFlangeWidth = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(0.9 * EffectiveDepthY > 0.72 * SectionLength, 0.9 * EffectiveDepthY, 0.72 * SectionLength));
			}
			else
			{
				// The depth adds the inner size over pi to half the size, floored at 0.8 of the
				// size when ShapeCode is 1; MinTopWidth and MinFlangeWidth keep their earlier
				// values on this path.
				EffectiveDepthX = 0.5 * TopWidth + (TopWidth - 2.0 * CoverTop) / pi;
				if (ShapeCode == 1 && EffectiveDepthX < 0.8 * TopWidth)
				{
					EffectiveDepthX = 0.8 * TopWidth;
				}
				EffectiveDepthY = 0.5 * SectionLength + (SectionLength - 2.0 * CoverBottom) / pi;
				if (ShapeCode == 1 && EffectiveDepthY < 0.8 * SectionLength)
				{
					EffectiveDepthY = 0.8 * SectionLength;
				}
			}
		}

		/// <summary>
		/// Builds the section in its own axes, places the bars, allocates every array the solvers
		/// use and fills the eight rotated copies. It must run before the other solvers, and again
		/// after ShapeCode or ArrangementType changes, because the array sizes depend on them.
		/// </summary>
		public static void InitializeGeometry()
		{
			if (ShapeCode == 0)
			{
				VertexCount = 4.0;
			}
			else
			{
				VertexCount = 24.0;
			}
			if (ArrangementType == 0)
			{
				ZoneCount = 10.0;
			}
			else if (ArrangementType == 1)
			{
				ZoneCount = 10.0;
			}
			else
			{
				ZoneCount = 20.0;
			}
			// The arrays are 1-based, so each gets one extra slot.
			VertexX = new double[checked((int)Math.Round(VertexCount) + 1)];
			VertexY = new double[checked((int)Math.Round(VertexCount) + 1)];
			BarX = new double[checked((int)Math.Round(ZoneCount) + 1)];
			BarY = new double[checked((int)Math.Round(ZoneCount) + 1)];
			if (ShapeCode == 0)
			{
				// The rectangle's corners run counter-clockwise in (X, Y), which makes the
				// shoelace sum below positive.
				VertexX[1] = -0.5 * SectionLength;
				VertexY[1] = -0.5 * TopWidth;
				VertexX[2] = 0.5 * SectionLength;
				VertexY[2] = -0.5 * TopWidth;
				VertexX[3] = 0.5 * SectionLength;
				VertexY[3] = 0.5 * TopWidth;
				VertexX[4] = -0.5 * SectionLength;
				VertexY[4] = 0.5 * TopWidth;
			}
			else
			{
				// The 24 circle points use equal angle steps of this size, starting on the
				// positive X axis.
				double step = 0.26179938783333334;
				short vertexCount = checked((short)Math.Round(VertexCount));
				for (short i = 1; i <= vertexCount; i++)
				{
					double angle = (i - 1) * step;
					VertexX[i] = 0.5 * SectionLength * Math.Cos(angle);
					VertexY[i] = 0.5 * SectionLength * Math.Sin(angle);
				}
			}
			double widthA;
			double widthB;
			double thicknessA;
			double thicknessB;
			if (LoadingMode == 1)
			{
				widthA = TopFlangeLoads[1];
				widthB = TopFlangeLoads[2];
				thicknessA = FlangeThicknesses[1];
				thicknessB = FlangeThicknesses[2];
				FlangeAY[1] = -0.5 * TopWidth;
				FlangeAY[2] = -0.5 * TopWidth;
				FlangeAY[3] = -0.5 * TopWidth - widthA;
				FlangeAY[4] = -0.5 * TopWidth - widthA;
				FlangeBY[3] = 0.5 * TopWidth;
				FlangeBY[4] = 0.5 * TopWidth;
				FlangeBY[1] = 0.5 * TopWidth + widthB;
				FlangeBY[2] = 0.5 * TopWidth + widthB;
				// SymmetryType 2 puts both flanges against the -X edge, 0 against the +X edge, and
				// any other value centres them on X.
				if (SymmetryType == 2)
				{
					FlangeAX[1] = -0.5 * SectionLength + thicknessA;
					FlangeAX[2] = -0.5 * SectionLength;
					FlangeAX[3] = -0.5 * SectionLength;
					FlangeAX[4] = -0.5 * SectionLength + thicknessA;
					FlangeBX[1] = -0.5 * SectionLength + thicknessB;
					FlangeBX[2] = -0.5 * SectionLength;
					FlangeBX[3] = -0.5 * SectionLength;
					FlangeBX[4] = -0.5 * SectionLength + thicknessB;
				}
				else if (SymmetryType == 0)
				{
					FlangeAX[1] = 0.5 * SectionLength;
					FlangeAX[2] = 0.5 * SectionLength - thicknessA;
					FlangeAX[3] = 0.5 * SectionLength - thicknessA;
					FlangeAX[4] = 0.5 * SectionLength;
					FlangeBX[1] = 0.5 * SectionLength;
					FlangeBX[2] = 0.5 * SectionLength - thicknessB;
					FlangeBX[3] = 0.5 * SectionLength - thicknessB;
					FlangeBX[4] = 0.5 * SectionLength;
				}
				else
				{
					FlangeAX[1] = 0.5 * thicknessA;
					FlangeAX[2] = -0.5 * thicknessA;
					FlangeAX[3] = -0.5 * thicknessA;
					FlangeAX[4] = 0.5 * thicknessA;
					FlangeBX[1] = 0.5 * thicknessB;
					FlangeBX[2] = -0.5 * thicknessB;
					FlangeBX[3] = -0.5 * thicknessB;
					FlangeBX[4] = 0.5 * thicknessB;
				}
			}
			else
			{
				// Other modes give zero-size flanges, which add nothing to area or force.
				widthA = 0.0;
				widthB = 0.0;
				thicknessA = 0.0;
				thicknessB = 0.0;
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
			PlasticArea = 0.0;
			short outlineCount = checked((short)Math.Round(VertexCount));
			// The shoelace sum adds 0.5*(X_i + X_next)*(Y_next - Y_i) for each edge; a 1.0 by 0.6
			// rectangle gives 0.3 + 0.3 = 0.6.
			for (short i = 1; i <= outlineCount; i++)
			{
				if (i < VertexCount)
				{
					PlasticArea += 0.5 * (VertexX[i] + VertexX[i + 1]) * (VertexY[i + 1] - VertexY[i]);
				}
				else
				{
					PlasticArea += 0.5 * (VertexX[i] + VertexX[1]) * (VertexY[1] - VertexY[i]);
				}
			}
			GrossArea = PlasticArea;
			// The flange areas use the unclamped widths from TopFlangeLoads.
			PlasticArea = PlasticArea + widthA * thicknessA + widthB * thicknessB;
			double barStep;
			double barStart;
			if (ArrangementType == 0)
			{
				// The five bars in a row sit at the centres of five equal strips inside the cover;
				// TopWidth 0.6 and CoverTop 0.05 give a step of 0.1 and Y = -0.2, -0.1, 0, 0.1,
				// 0.2.
				barStep = (TopWidth - 2.0 * CoverTop) / 5.0;
				barStart = -(0.5 * TopWidth - CoverTop) - 0.5 * barStep;
				for (short i = 1; i <= 5; i++)
				{
					BarX[i] = -(0.5 * SectionLength - CoverBottom);
					BarX[i + 5] = -BarX[i];
					BarY[i] = barStart + barStep * i;
					BarY[i + 5] = BarY[i];
				}
			}
			else if (ArrangementType == 1)
			{
				barStep = (SectionLength - 2.0 * CoverBottom) / 5.0;
				barStart = -(0.5 * SectionLength - CoverBottom) - 0.5 * barStep;
				for (short i = 1; i <= 5; i++)
				{
					BarY[i] = -(0.5 * TopWidth - CoverTop);
					BarY[i + 5] = -BarY[i];
					BarX[i] = barStart + barStep * i;
					BarX[i + 5] = BarX[i];
				}
			}
			else if (ArrangementType == 2)
			{
				// Bars 1 to 10 are placed as in arrangement 1 and bars 11 to 20 as in arrangement
				// 0.
				barStep = (SectionLength - 2.0 * CoverBottom) / 5.0;
				barStart = -(0.5 * SectionLength - CoverBottom) - 0.5 * barStep;
				for (short i = 1; i <= 5; i++)
				{
					BarY[i] = -(0.5 * TopWidth - CoverTop);
					BarY[i + 5] = -BarY[i];
					BarX[i] = barStart + barStep * i;
					BarX[i + 5] = BarX[i];
				}
				barStep = (TopWidth - 2.0 * CoverTop) / 5.0;
				barStart = -(0.5 * TopWidth - CoverTop) - 0.5 * barStep;
				for (short i = 1; i <= 5; i++)
				{
					BarY[i + 10] = barStart + barStep * i;
					BarY[i + 15] = BarY[i + 10];
					BarX[i + 10] = -(0.5 * SectionLength - CoverBottom);
					BarX[i + 15] = -BarX[i + 10];
				}
			}
			else
			{
				// Places ZoneCount bars at equal angle steps on a circle inset by CoverBottom.
				double angleStep = 6.283185308 / ZoneCount;
				double radius = 0.5 * (SectionLength - 2.0 * CoverBottom);
				short barCount = checked((short)Math.Round(ZoneCount));
				for (short i = 1; i <= barCount; i++)
				{
					double angle = (i - 1) * angleStep;
					BarX[i] = radius * Math.Cos(angle);
					BarY[i] = radius * Math.Sin(angle);
				}
			}
			CaseTops = new double[9];
			NeutralAxisDepths = new double[9];
			CaseBottoms = new double[9];
			CaseCosines = new double[9];
			CaseSines = new double[9];
			FlangeAOffsets = new double[5, 9];
			FlangeADepths = new double[5, 9];
			FlangeBOffsets = new double[5, 9];
			FlangeBDepths = new double[5, 9];
			VertexOffsets = new double[checked((int)Math.Round(VertexCount) + 1), 9];
			VertexDepths = new double[checked((int)Math.Round(VertexCount) + 1), 9];
			ZoneWidthsB = new double[checked((int)Math.Round(ZoneCount) + 1), 9];
			ZoneDepthsB = new double[checked((int)Math.Round(ZoneCount) + 1), 9];
			CaseHeights = new double[9];
			RotatedVertexOffsets = new double[checked((int)Math.Round(VertexCount) + 1)];
			RotatedVertexDepths = new double[checked((int)Math.Round(VertexCount) + 1)];
			RotatedBarOffsets = new double[checked((int)Math.Round(ZoneCount) + 1)];
			RotatedBarDepths = new double[checked((int)Math.Round(ZoneCount) + 1)];
			RotatedFlangeBDepths = new double[5];
			RotatedFlangeBOffsets = new double[5];
			RotatedFlangeADepths = new double[5];
			RotatedFlangeAOffsets = new double[5];
			// Cases 1 to 7 step by this angle starting from 0; case 8 takes a fixed angle instead.
			double caseStep = 0.26179938783333334;
			for (short caseIndex = 1; caseIndex <= 8; caseIndex++)
			{
				NeutralAxisDepths[caseIndex] = -1.0;
				CaseTops[caseIndex] = 0.0;
				double bottom = 0.0;
				CaseBottoms[caseIndex] = 0.0;
				double angle;
				if (caseIndex < 8)
				{
					angle = (caseIndex - 1) * caseStep;
				}
				else
				{
					angle = 4.712388981;
				}
				CaseCosines[caseIndex] = Math.Cos(angle);
				CaseSines[caseIndex] = Math.Sin(angle);
				short vertexCount = checked((short)Math.Round(VertexCount));
				for (short i = 1; i <= vertexCount; i++)
				{
					// offset = X cos + Y sin and depth = -X sin + Y cos is a proper rotation, so
					// each polygon keeps its winding and its area.
					VertexOffsets[i, caseIndex] = VertexX[i] * CaseCosines[caseIndex] + VertexY[i] * CaseSines[caseIndex];
					VertexDepths[i, caseIndex] = -VertexX[i] * CaseSines[caseIndex] + VertexY[i] * CaseCosines[caseIndex];
					if (VertexDepths[i, caseIndex] > CaseTops[caseIndex])
					{
						CaseTops[caseIndex] = VertexDepths[i, caseIndex];
					}
					if (VertexDepths[i, caseIndex] < bottom)
					{
						bottom = VertexDepths[i, caseIndex];
					}
				}
				for (short i = 1; i <= 4; i++)
				{
					FlangeAOffsets[i, caseIndex] = FlangeAX[i] * CaseCosines[caseIndex] + FlangeAY[i] * CaseSines[caseIndex];
					FlangeADepths[i, caseIndex] = -FlangeAX[i] * CaseSines[caseIndex] + FlangeAY[i] * CaseCosines[caseIndex];
					if (FlangeADepths[i, caseIndex] > CaseTops[caseIndex])
					{
						CaseTops[caseIndex] = FlangeADepths[i, caseIndex];
					}
					if (FlangeADepths[i, caseIndex] < bottom)
					{
						bottom = FlangeADepths[i, caseIndex];
					}
				}
				for (short i = 1; i <= 4; i++)
				{
					FlangeBOffsets[i, caseIndex] = FlangeBX[i] * CaseCosines[caseIndex] + FlangeBY[i] * CaseSines[caseIndex];
					FlangeBDepths[i, caseIndex] = -FlangeBX[i] * CaseSines[caseIndex] + FlangeBY[i] * CaseCosines[caseIndex];
					if (FlangeBDepths[i, caseIndex] > CaseTops[caseIndex])
					{
						CaseTops[caseIndex] = FlangeBDepths[i, caseIndex];
					}
					if (FlangeBDepths[i, caseIndex] < bottom)
					{
						bottom = FlangeBDepths[i, caseIndex];
					}
				}
				// CaseHeights comes from the outline and flanges, while CaseBottoms comes from the
				// bars alone.
				CaseHeights[caseIndex] = CaseTops[caseIndex] - bottom;
				short barCount = checked((short)Math.Round(ZoneCount));
				for (short i = 1; i <= barCount; i++)
				{
					ZoneWidthsB[i, caseIndex] = BarX[i] * CaseCosines[caseIndex] + BarY[i] * CaseSines[caseIndex];
					ZoneDepthsB[i, caseIndex] = -BarX[i] * CaseSines[caseIndex] + BarY[i] * CaseCosines[caseIndex];
					if (ZoneDepthsB[i, caseIndex] < CaseBottoms[caseIndex])
					{
						CaseBottoms[caseIndex] = ZoneDepthsB[i, caseIndex];
					}
				}
			}
		}

		/// <summary>
		/// Returns factors that shift FindBestCandidate's bounds and demand when the flanges sit
		/// off-centre in X. flangeMoment sums each flange's area times half of (SectionLength minus
		/// its thickness), and is 0 when SymmetryType is 1. axialFactor is 0 for a non-negative
		/// load; otherwise it is flangeMoment*YieldStress over the compressive capacity
		/// AdvanceState also uses. momentFactor is flangeMoment over PlasticArea, and SymmetryType
		/// 2 negates both factors.
		/// </summary>
		public static void ComputeLoadFactors(ref double load, ref double axialFactor, ref double momentFactor)
		{
			double flangeMoment = !(SymmetryType != 1) ? 0.0 : TopFlangeLoads[1] * FlangeThicknesses[1] * 0.5 * (SectionLength - FlangeThicknesses[1]) + TopFlangeLoads[2] * FlangeThicknesses[2] * 0.5 * (SectionLength - FlangeThicknesses[2]);
			if (load >= 0.0)
			{
				axialFactor = 0.0;
			}
			else
			{
				double capacity = PlasticArea * YieldStress + CurrentMoment * (BaseHeight - YieldStress);
				axialFactor = flangeMoment * YieldStress / capacity;
			}
			momentFactor = flangeMoment / PlasticArea;
			if (SymmetryType == 2)
			{
				axialFactor = 0.0 - axialFactor;
				momentFactor = 0.0 - momentFactor;
			}
		}

		/// <summary>
		/// A three-band step lookup: at or above FactorLimits[1] gives FactorValues[1], above
		/// FactorLimits[2] gives FactorValues[2], and anything else gives FactorValues[3]. With
		/// limits 0.005 and 0.002, a value of 0.003 gets FactorValues[2].
		/// </summary>
		public static double LookupFactor(ref double value)
		{
			if (value >= DesignState.FactorLimits[1])
			{
				return DesignState.FactorValues[1];
			}
			if (value > DesignState.FactorLimits[2])
			{
				return DesignState.FactorValues[2];
			}
			return DesignState.FactorValues[3];
		}
	}
}
