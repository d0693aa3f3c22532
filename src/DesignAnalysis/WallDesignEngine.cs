/*
 * Designs wall reinforcement plate by plate, in two directions, from the solver's forces and
 * moments for each load combination. It writes areas, percentages, governing combinations and
 * status codes into DesignState2 arrays. RunWallDesign loads a plate's geometry and material into
 * the static fields of WallDesignEngine and turns each combination's values into limit pairs with
 * ComputeLimitPair. ComputeTensionLimits then raises the lower ratio, and RefineLoadSearch bisects
 * between the ratio ends. Each trial runs RunCombinationSearch, which calls
 * ComputeSectionCapacity, and that searches a depth through ComputeStressPoint, UpdateBracket and
 * GetReductionFactor. All of these read and overwrite the same static fields, so the fields must
 * be set in that order before a search.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DesignAnalysis
{
	/// <summary>
	/// Keeps the working state of one wall and one direction in static fields. A value one method
	/// writes, such as EffectiveDepth or CurrentLoad, is the input of the next call.
	/// </summary>
	internal static class WallDesignEngine
	{
		/// <summary>
		/// Section depth of the current wall, thickness × lengthScale, set once per wall and used
		/// as the full depth in every section calculation.
		/// </summary>
		public static double WallHeight;

		/// <summary>
		/// Divided by SectionModulus it gives MaxCoverRatio. It also sets the positive force limit
		/// in ComputeSectionCapacity and ComputeTensionLimits.
		/// </summary>
		public static double ShearDemandLimit;

		/// <summary>
		/// Divided by SectionModulus it gives MinCoverRatio. It enters every (MomentDemandLimit −
		/// ConcreteStress) term of the negative force limit.
		/// </summary>
		public static double MomentDemandLimit;

		/// <summary>
		/// Concrete stress used for the block: block depth × ConcreteStress is the block force in
		/// ComputeStressPoint.
		/// </summary>
		public static double ConcreteStress;

		/// <summary>
		/// strengthReduction × steel modulus × stressScale. It turns a clamped strain into a stress
		/// per unit area.
		/// </summary>
		public static double SectionModulus;

		/// <summary>
		/// Lower ratio of the search, set by GetMinimumRatio or GetSecondaryRatio and possibly
		/// raised by ComputeTensionLimits. After that call MinLoad equals this × WallHeight.
		/// </summary>
		public static double NeutralAxisRatio;

		/// <summary>
		/// Upper ratio, resultsA or resultsC as a fraction. A lower ratio above it gives StatusCode
		/// 6; a required ratio above it gives 3.
		/// </summary>
		public static double MaxNeutralAxisRatio;

		/// <summary>
		/// Block depth = this × trial depth. WallHeight / this is also the deep end of the depth
		/// bracket.
		/// </summary>
		public static double StressBlockFactor;

		/// <summary>
		/// curtainCounts of the wall. Value 2 adds a second layer at EffectiveDepth and changes
		/// ComputeDepthLimit. 0 is rewritten to 1 by ComputeStressPoint.
		/// </summary>
		public static short LoadCaseType;

		/// <summary>
		/// gridE column 1 or 2 × lengthScale, floored at 0.01.
		/// </summary>
		public static double TensionBoundA;

		/// <summary>
		/// gridE column 3 or 4 × lengthScale when LoadCaseType is 2, otherwise WallHeight −
		/// TensionBoundA.
		/// </summary>
		public static double TensionBoundB;

		/// <summary>
		/// Per combination: row 0 and column 0 unused, columns 1 and 2 hold the pair
		/// ComputeLimitPair derives from the scaled forces.
		/// </summary>
		public static double[,] LowerSpanLimits;

		/// <summary>
		/// Same layout as LowerSpanLimits, filled from the scaled moments.
		/// </summary>
		public static double[,] UpperSpanLimits;

		/// <summary>
		/// Trial value under test: MinLoad, MaxLoad or a bisection midpoint × WallHeight.
		/// ComputeStressPoint splits it evenly over LoadCaseType layers.
		/// </summary>
		public static double CurrentLoad;

		/// <summary>
		/// Ratio reported with the result; it is stored × 100 as a percentage.
		/// </summary>
		public static double CurrentRatio;

		/// <summary>
		/// Combination of the largest type-1 ratio from RunCombinationSearch, or the failing
		/// combination from ComputeTensionLimits.
		/// </summary>
		public static short CriticalComboIndex;

		/// <summary>
		/// UpperSpanLimits value of the critical pairing.
		/// </summary>
		public static double CriticalRatioA;

		/// <summary>
		/// LowerSpanLimits value of the critical pairing, or the widened extreme when
		/// ComputeTensionLimits fails.
		/// </summary>
		public static double CriticalRatioB;

		/// <summary>
		/// 0 means passing. RunWallDesign sets 2, 4, 5 and 6 from geometry and ratio checks;
		/// ComputeTensionLimits and RunCombinationSearch set 3.
		/// </summary>
		public static short StatusCode;

		/// <summary>
		/// Set by RunCombinationSearch when a found depth passes ReducedDepth. Only the callers
		/// clear it, before each search.
		/// </summary>
		public static bool UltimateLoadFlag;

		/// <summary>
		/// Unfactored moment from the last ComputeStressPoint call in ComputeSectionCapacity.
		/// </summary>
		public static double SpanRatio;

		/// <summary>
		/// Indexed [combination, lower column, upper column]: EffectiveDepth of each trial, read by
		/// ComputeCrackedRatio.
		/// </summary>
		public static double[,,] LowerDeflectionGrid;

		/// <summary>
		/// Same indexing: SpanRatio of each trial.
		/// </summary>
		public static double[,,] UpperDeflectionGrid;

		/// <summary>
		/// NeutralAxisRatio × WallHeight: the passing-or-start end of the search.
		/// </summary>
		public static double MinLoad;

		/// <summary>
		/// MaxNeutralAxisRatio × WallHeight: the last value RefineLoadSearch tries before reporting
		/// failure.
		/// </summary>
		public static double MaxLoad;

		/// <summary>
		/// ComputeMinimumSpacing of TensionBoundA; copied to SpacingLimit for negative moments.
		/// </summary>
		public static double LowerSpacing;

		/// <summary>
		/// ComputeMinimumSpacing of TensionBoundB; copied to SpacingLimit for positive moments.
		/// </summary>
		public static double UpperSpacing;

		public static double SpacingLimit;

		/// <summary>
		/// Depth of the first layer in the current trial, TensionBoundA or TensionBoundB by moment
		/// sign.
		/// </summary>
		public static double ReducedDepth;

		/// <summary>
		/// Depth of the second layer, WallHeight minus the other bound. ComputeMinimumSpacing also
		/// overwrites it.
		/// </summary>
		public static double EffectiveDepth;

		/// <summary>
		/// Depth about which ComputeStressPoint takes moments: half WallHeight shifted by the
		/// ComputeDepthLimit offset.
		/// </summary>
		public static double CombinedDepth;

		/// <summary>
		/// Negative strains are clamped to −this. ComputeSectionCapacity may lower it to just below
		/// ultimateStrain.
		/// </summary>
		public static double MinCoverRatio;

		/// <summary>
		/// Positive strains are clamped to this; it is also the start of GetReductionFactor's ramp.
		/// </summary>
		public static double MaxCoverRatio;

		public static double DesignFactor;

		/// <summary>
		/// Gives d = a + |c| and e = a − |c|, unless b ± |c| falls on the far side of zero; then
		/// |c| becomes |c²/b|. Example: a = 10, b = −20, c = 5: b + 5 = −15 &lt; 0, so d = 10 +
		/// 25/20 = 11.25. b − 5 = −25 is not above 0, so e = 5. RunWallDesign passes array cells as
		/// d and e, so results land there.
		/// </summary>
		public static void ComputeLimitPair(ref double a, ref double b, ref double c, ref double d, ref double e)
		{
			d = a + Math.Abs(c);
			double num = b + Math.Abs(c);
			// b is negative whenever this branch runs, so the division below does not meet zero.
			if (num < 0.0)
			{
				d = a + Math.Abs(c * c / b);
			}
			e = a - Math.Abs(c);
			num = b - Math.Abs(c);
			// b is positive whenever this branch runs.
			if (num > 0.0)
			{
				e = a - Math.Abs(c * c / b);
			}
		}

		/// <summary>
		/// For a trial depth a, sums a concrete block and one or two steel layers. It writes the
		/// net force to b and the moment about CombinedDepth to c, and returns the largest
		/// unclamped layer strain. a must be nonzero, since strains divide by it. ReducedDepth,
		/// EffectiveDepth, CombinedDepth and CurrentLoad must be set first.
		/// </summary>
		public static double ComputeStressPoint(ref double a, ref double b, ref double c)
		{
			// Block depth, capped at the wall depth. Example: StressBlockFactor 0.8 and a = 5 give
			// 4. With WallHeight 8, a = 12 gives 9.6, capped to 8.
			double num = WallDesignEngine.StressBlockFactor * a;
			if (num > WallDesignEngine.WallHeight)
			{
				num = WallDesignEngine.WallHeight;
			}
			// The block force acts at half the block depth, giving the arm num3.
			double num2 = num * WallDesignEngine.ConcreteStress;
			double num3 = WallDesignEngine.CombinedDepth - 0.5 * num;
			// The rewrite of 0 to 1 is made in the shared field, so later reads, including
			// RunWallDesign's cracking calls, see 1.
			if (WallDesignEngine.LoadCaseType == 0)
			{
				WallDesignEngine.LoadCaseType = 1;
			}
			// Each layer gets an equal share: 0.4 over 2 layers is 0.2.
			double num4 = WallDesignEngine.CurrentLoad / (double)WallDesignEngine.LoadCaseType;
			// Strain grows linearly with distance below a, with −ultimateStrain at depth 0.
			// Example: ultimateStrain 0.003, ReducedDepth 6, a = 2 gives 0.006; a layer above a
			// gives a negative strain.
			double num5 = DesignState2.ultimateStrain * (WallDesignEngine.ReducedDepth - a) / a;
			double num6 = num5;
			// Clamping caps the layer stress at the yield strains. num5 keeps the unclamped value
			// for the returned strain.
			if (num6 < -WallDesignEngine.MinCoverRatio)
			{
				num6 = -WallDesignEngine.MinCoverRatio;
			}
			else if (num6 > WallDesignEngine.MaxCoverRatio)
			{
				num6 = WallDesignEngine.MaxCoverRatio;
			}
			double num7 = num6 * num4 * WallDesignEngine.SectionModulus;
			double num8 = WallDesignEngine.CombinedDepth - WallDesignEngine.ReducedDepth;
			// A layer lying within the block depth adds area × ConcreteStress to its force.
			if (WallDesignEngine.ReducedDepth < num)
			{
				num7 += num4 * WallDesignEngine.ConcreteStress;
			}
			// num9 tracks the largest unclamped strain, which GetReductionFactor turns into a
			// factor.
			double num9 = num5;
			double num11;
			double num12;
			// Only two-layer walls get the second layer; otherwise it adds no force and no moment.
			if (WallDesignEngine.LoadCaseType == 2)
			{
				double num10 = DesignState2.ultimateStrain * (WallDesignEngine.EffectiveDepth - a) / a;
				num6 = num10;
				if (num6 < -WallDesignEngine.MinCoverRatio)
				{
					num6 = -WallDesignEngine.MinCoverRatio;
				}
				else if (num6 > WallDesignEngine.MaxCoverRatio)
				{
					num6 = WallDesignEngine.MaxCoverRatio;
				}
				num11 = num6 * num4 * WallDesignEngine.SectionModulus;
				num12 = WallDesignEngine.CombinedDepth - WallDesignEngine.EffectiveDepth;
				if (WallDesignEngine.EffectiveDepth < num)
				{
					num11 += num4 * WallDesignEngine.ConcreteStress;
				}
				if (num10 > num5)
				{
					num9 = num10;
				}
			}
			else
			{
				num11 = 0.0;
				num12 = 0.0;
			}
			// Net force: layer forces minus block force. Moment: block force × its arm minus each
			// layer force × (CombinedDepth − layer depth).
			b = num7 + num11 - num2;
			c = -num7 * num8 - num11 * num12;
			c = c + num2 * num3;
			return num9;
		}

		/// <summary>
		/// Runs over every combination from 1 to comboCount with both limit pairs (2×2). It records the
		/// largest result for combinations whose comboTypes flag is 1 and sets StatusCode 3 once that
		/// result goes over 1.0.
		/// </summary>
		public static void RunCombinationSearch()
		{
			// Receives the depth found by each ComputeSectionCapacity call.
			double num8 = 0.0;
			WallDesignEngine.StatusCode = 0;
			// Starting just below zero lets the first type-1 combination with a ratio of zero be
			// recorded.
			double num = -0.0001;
			short num2 = DesignState2.comboCount;
			short num3 = 1;
			while (num3 <= num2)
			{
				short num4 = 1;
				do
				{
					double num6 = WallDesignEngine.LowerSpanLimits[(int)num3, (int)num4];
					// Offset of the moment reference for this lower value; it also shifts
					// CombinedDepth.
					double num10 = WallDesignEngine.ComputeDepthLimit(ref num6);
					short num7 = 1;
					do
					{
						double num5 = WallDesignEngine.UpperSpanLimits[(int)num3, (int)num7];
						// Moment moved to the reference: upper + lower × offset. Example: upper
						// −3, lower 10, offset 0.2 gives −1, which takes the negative branch and
						// is checked as 1.
						num5 += num6 * num10;
						// A negative moment mirrors the section: the layers swap sides, the offset
						// enters CombinedDepth with the other sign, and the moment is checked as
						// positive.
						if (!(num5 >= 0.0))
						{
							WallDesignEngine.ReducedDepth = WallDesignEngine.TensionBoundA;
							WallDesignEngine.EffectiveDepth = WallDesignEngine.WallHeight - WallDesignEngine.TensionBoundB;
							WallDesignEngine.SpacingLimit = WallDesignEngine.UpperSpacing;
							WallDesignEngine.CombinedDepth = num10 + 0.5 * WallDesignEngine.WallHeight;
							num5 = -num5;
						}
						else
						{
							WallDesignEngine.ReducedDepth = WallDesignEngine.TensionBoundB;
							WallDesignEngine.EffectiveDepth = WallDesignEngine.WallHeight - WallDesignEngine.TensionBoundA;
							WallDesignEngine.SpacingLimit = WallDesignEngine.LowerSpacing;
							WallDesignEngine.CombinedDepth = -num10 + 0.5 * WallDesignEngine.WallHeight;
						}
						double num9 = WallDesignEngine.ComputeSectionCapacity(ref num6, ref num5, ref num8);
						// A depth past the first layer raises the flag, and it stays raised
						// through later pairings.
						if (num8 > WallDesignEngine.ReducedDepth)
						{
							WallDesignEngine.UltimateLoadFlag = true;
						}
						// Every combination is evaluated and written to the grids, but only type 1
						// can become critical.
						if (DesignState2.comboTypes[(int)num3] == 1 && num9 > num)
						{
							WallDesignEngine.CriticalComboIndex = num3;
							WallDesignEngine.CriticalRatioB = WallDesignEngine.LowerSpanLimits[(int)num3, (int)num4];
							WallDesignEngine.CriticalRatioA = WallDesignEngine.UpperSpanLimits[(int)num3, (int)num7];
							num = num9;
						}
						// The deflection grids are written only when extraGridsFlag is not zero. That is the
						// only case where RunWallDesign allocates them.
						if (DesignState2.extraGridsFlag != 0)
						{
							WallDesignEngine.LowerDeflectionGrid[(int)num3, (int)num4, (int)num7] = WallDesignEngine.EffectiveDepth;
							WallDesignEngine.UpperDeflectionGrid[(int)num3, (int)num4, (int)num7] = WallDesignEngine.SpanRatio;
						}
						num7 = (short)unchecked((int)(num7 + 1));
					}
					while (num7 <= 2);
					num4 = (short)unchecked((int)(num4 + 1));
				}
				while (num4 <= 2);
				num3 = (short)unchecked((int)(num3 + 1));
			}
			if (num > 1.0)
			{
				WallDesignEngine.StatusCode = 3;
			}
		}

		/// <summary>
		/// Finds the smallest ratio between NeutralAxisRatio and MaxNeutralAxisRatio at which
		/// RunCombinationSearch passes. If the minimum passes it stops. If the maximum still fails
		/// it leaves StatusCode 3 with CurrentLoad at MaxLoad; otherwise it bisects.
		/// ComputeTensionLimits must have set MinLoad, MaxLoad and the spacings first.
		/// </summary>
		public static void RefineLoadSearch()
		{
			WallDesignEngine.CurrentLoad = WallDesignEngine.MinLoad;
			WallDesignEngine.CurrentRatio = WallDesignEngine.NeutralAxisRatio;
			WallDesignEngine.UltimateLoadFlag = false;
			WallDesignEngine.RunCombinationSearch();
			if (WallDesignEngine.StatusCode == 0)
			{
				return;
			}
			WallDesignEngine.CurrentLoad = WallDesignEngine.MaxLoad;
			WallDesignEngine.CurrentRatio = WallDesignEngine.MaxNeutralAxisRatio;
			WallDesignEngine.UltimateLoadFlag = false;
			WallDesignEngine.RunCombinationSearch();
			if (WallDesignEngine.StatusCode != 3)
			{
				// Bisection runs on the ratio, with num as the failing end and num2 as the passing
				// end. Example: 0.002 to 0.02 narrows from 0.018 to below 5E-05 in 9 halvings
				// (0.018 / 512 ≈ 3.5E-05).
				double num = WallDesignEngine.MinLoad / WallDesignEngine.WallHeight;
				double num2 = WallDesignEngine.MaxLoad / WallDesignEngine.WallHeight;
				short num4 = 0;
				double num5 = 0.0;
				double num6 = 0.0;
				do
				{
					double num3 = 0.5 * (num + num2);
					WallDesignEngine.CurrentLoad = num3 * WallDesignEngine.WallHeight;
					WallDesignEngine.UltimateLoadFlag = false;
					WallDesignEngine.RunCombinationSearch();
					// RunCombinationSearch leaves only 0 or 3 here, so any nonzero code means the
					// midpoint failed.
					if (WallDesignEngine.StatusCode != 0)
					{
						num = num3;
					}
					else
					{
						num2 = num3;
						// Critical values are saved from each passing midpoint, because every
						// later run overwrites the shared fields.
						num4 = WallDesignEngine.CriticalComboIndex;
						num5 = WallDesignEngine.CriticalRatioA;
						num6 = WallDesignEngine.CriticalRatioB;
					}
				}
				while (!(num2 - num < 5E-05));
				// The result is the passing end, so it lies within 5E-05 above the boundary.
				WallDesignEngine.StatusCode = 0;
				WallDesignEngine.CriticalComboIndex = num4;
				WallDesignEngine.CriticalRatioA = num5;
				WallDesignEngine.CriticalRatioB = num6;
				WallDesignEngine.CurrentLoad = num2 * WallDesignEngine.WallHeight;
				WallDesignEngine.CurrentRatio = num2;
			}
		}

		/// <summary>
		/// Offset of the moment reference from mid-depth for lower value a. For a &gt; 0 it is a
		/// geometric value. For a ≤ 0 that value is scaled by k = L(M − C) / (L(M − C) + H·C), with
		/// L = CurrentLoad, M = MomentDemandLimit, C = ConcreteStress, H = WallHeight. Example: L =
		/// 0.1, M − C = 50, H = 8, C = 3 give k = 5/29 ≈ 0.17.
		/// </summary>
		public static double ComputeDepthLimit(ref double a)
		{
			double num = 0.0;
			if (WallDesignEngine.LoadCaseType == 2)
			{
				if (a > 0.0)
				{
					// Two layers: half the difference of the bounds, 0 when they are equal.
					num = 0.5 * (WallDesignEngine.TensionBoundA - WallDesignEngine.TensionBoundB);
				}
				else
				{
					double num2 = 0.5 * WallDesignEngine.CurrentLoad * (WallDesignEngine.MomentDemandLimit - WallDesignEngine.ConcreteStress) * (WallDesignEngine.TensionBoundA - WallDesignEngine.TensionBoundB);
					double num3 = WallDesignEngine.CurrentLoad * (WallDesignEngine.MomentDemandLimit - WallDesignEngine.ConcreteStress) + WallDesignEngine.WallHeight * WallDesignEngine.ConcreteStress;
					num = num2 / num3;
				}
			}
			else
			{
				// One layer: distance from mid-depth to TensionBoundB.
				double num4 = 0.5 * WallDesignEngine.WallHeight - WallDesignEngine.TensionBoundB;
				if (a > 0.0)
				{
					num = num4;
				}
				else
				{
					double num2 = WallDesignEngine.CurrentLoad * num4 * (WallDesignEngine.MomentDemandLimit - WallDesignEngine.ConcreteStress);
					double num3 = WallDesignEngine.CurrentLoad * (WallDesignEngine.MomentDemandLimit - WallDesignEngine.ConcreteStress) + WallDesignEngine.WallHeight * WallDesignEngine.ConcreteStress;
					num = num2 / num3;
				}
			}
			return num;
		}

		/// <summary>
		/// Returns true when force b is within 0.0001 of target a and leaves the bracket alone.
		/// Otherwise it replaces the high end (e, g) when b is above a, or the low end (d, f), with
		/// force b at depth c. ComputeSectionCapacity passes its target, latest force, latest
		/// depth, then low force, high force, low depth and high depth.
		/// </summary>
		public static bool UpdateBracket(ref double a, ref double b, ref double c, ref double d, ref double e, ref double f, ref double g)
		{
			bool result = true;
			if (!(Math.Abs(a - b) <= 0.0001))
			{
				result = false;
				if (b > a)
				{
					e = b;
					g = c;
				}
				else
				{
					d = b;
					f = c;
				}
			}
			return result;
		}

		/// <summary>
		/// Finds the depth at which the factored net force from ComputeStressPoint matches lower
		/// value a, and writes it to c. It returns the larger of two ratios: moment b over the
		/// factored moment, and a over the force limit on a's side. The bracket starts at the
		/// negative limit num at depth num3 and the positive limit num4 at depth 0.
		/// </summary>
		public static double ComputeSectionCapacity(ref double a, ref double b, ref double c)
		{
			double num14 = 0.0;
			// MinCoverRatio is kept just below ultimateStrain so the denominator that follows stays
			// positive. The field itself is changed.
			if (WallDesignEngine.MinCoverRatio > DesignState2.ultimateStrain - 0.0001)
			{
				WallDesignEngine.MinCoverRatio = DesignState2.ultimateStrain - 0.0001;
			}
			// Factored negative force limit; num2 keeps it after UpdateBracket moves num.
			double num = -DesignState2.phiCompressionControlled * ((WallDesignEngine.MomentDemandLimit - WallDesignEngine.ConcreteStress) * WallDesignEngine.CurrentLoad + WallDesignEngine.ConcreteStress * WallDesignEngine.WallHeight);
			double num2 = num;
			// Deep end: WallHeight / StressBlockFactor, or the depth at which the second layer
			// reaches −MinCoverRatio if that is deeper.
			double num3 = WallDesignEngine.WallHeight / WallDesignEngine.StressBlockFactor;
			double num16 = DesignState2.ultimateStrain * WallDesignEngine.EffectiveDepth / (DesignState2.ultimateStrain - WallDesignEngine.MinCoverRatio);
			if (num3 < num16)
			{
				num3 = num16;
			}
			// Factored positive force limit; num5 keeps it while num4 moves. num6 = 0 is the
			// shallow end.
			double num4 = DesignState2.phiTensionControlled * (WallDesignEngine.ShearDemandLimit * WallDesignEngine.CurrentLoad);
			double num5 = num4;
			double num6 = 0.0;
			// The target is capped at 95% of the positive limit; flag records this so the moment
			// can be reduced afterwards.
			double num7 = 0.95 * num4;
			bool flag = false;
			double num8;
			if (a <= num7)
			{
				num8 = a;
			}
			else
			{
				num8 = num7;
				flag = true;
			}
			// Depth at which the layer at EffectiveDepth strains exactly MaxCoverRatio.
			double num9 = DesignState2.ultimateStrain * WallDesignEngine.EffectiveDepth / (DesignState2.ultimateStrain + WallDesignEngine.MaxCoverRatio);
			// Tries the depth at the MaxCoverRatio strain first, then the depth at tensionStrainLimit. If
			// neither matches, it alternates bisection (odd steps) with linear interpolation (even
			// steps) inside the bracket.
			WallDesignEngine.ComputeStressPoint(ref num9, ref num7, ref num14);
			double num11 = DesignState2.phiCompressionControlled;
			// num7 now holds the force from ComputeStressPoint, not the cap; the cap was copied
			// into num8 first.
			num7 *= num11;
			bool flag2 = WallDesignEngine.UpdateBracket(ref num8, ref num7, ref num9, ref num, ref num4, ref num3, ref num6);
			if (!flag2)
			{
				num9 = DesignState2.ultimateStrain * WallDesignEngine.EffectiveDepth / (DesignState2.ultimateStrain + DesignState2.tensionStrainLimit);
				WallDesignEngine.ComputeStressPoint(ref num9, ref num7, ref num14);
				num11 = DesignState2.phiTensionControlled;
				num7 *= num11;
				flag2 = WallDesignEngine.UpdateBracket(ref num8, ref num7, ref num9, ref num, ref num4, ref num3, ref num6);
			}
			if (!flag2)
			{
				short num10 = 0;
				do
				{
					num10 = (short)unchecked((int)(num10 + 1));
					short num12 = (short)(num10 % 2);
					// A midpoint equal to an end means the bracket can no longer be narrowed.
					bool flag3 = false;
					if (num12 == 0)
					{
						// Linear interpolation of depth for the target between the bracket ends.
						// Example: ends (force −100, depth 10) and (50, 0) with target 20 give
						// (30·10 + 120·0) / 150 = 2.
						num9 = (num4 - num8) * num3 + (num8 - num) * num6;
						num9 /= num4 - num;
					}
					else
					{
						num9 = 0.5 * (num6 + num3);
						flag3 = num9 == num6 || num9 == num3;
					}
					double num15 = WallDesignEngine.ComputeStressPoint(ref num9, ref num7, ref num14);
					// In the loop the factor follows the largest strain, while the two fixed
					// trials use the fixed factors.
					num11 = WallSectionHelpers.GetReductionFactor(ref num15);
					num7 *= num11;
					flag2 = WallDesignEngine.UpdateBracket(ref num8, ref num7, ref num9, ref num, ref num4, ref num3, ref num6) || flag3;
				}
				while (!flag2);
			}
			// SpanRatio keeps the unfactored moment for the deflection grids.
			WallDesignEngine.SpanRatio = num14;
			c = num9;
			num14 = num11 * num14;
			// With a capped target the moment is scaled by 20 − 19·a/num8: 1 at a = num8, falling
			// linearly to 0 at a = num4, since num8 = 0.95·num4. Example: a = 1.025·num8 gives
			// 0.525.
			if (flag)
			{
				num14 *= 20.0 - 19.0 * a / num8;
			}
			// The floor keeps the division below finite.
			if (num14 < 0.0001)
			{
				num14 = 0.0001;
			}
			double num13 = b / num14;
			// The force ratio uses the limit on a's side, and the larger ratio is returned.
			if (a <= 0.0)
			{
				num16 = a / num2;
			}
			else
			{
				num16 = a / num5;
			}
			if (num13 < num16)
			{
				num13 = num16;
			}
			return num13;
		}

		/// <summary>
		/// The stored percentage is turned into a fraction. Only when belowMinimumAllowed is 0 is it raised to
		/// minHorizontalRatio, or to minPrecastRatio if precastFlags is nonzero. Example: 25 gives 0.25.
		/// </summary>
		public static double GetMinimumRatio(short a)
		{
			double num = (double)DesignState2.minHorizontalPercents[(int)a] / 100.0;
			if (DesignState2.belowMinimumAllowed[(int)a] == 0)
			{
				if (DesignState2.precastFlags[(int)a] == 0)
				{
					if (num < DesignState2.minHorizontalRatio)
					{
						num = DesignState2.minHorizontalRatio;
					}
				}
				else if (num < DesignState2.minPrecastRatio)
				{
					num = DesignState2.minPrecastRatio;
				}
			}
			return num;
		}

		/// <summary>
		/// Same rule as GetMinimumRatio, but from resultsB and with minVerticalRatio as the floor
		/// for non-precast walls.
		/// </summary>
		public static double GetSecondaryRatio(short a)
		{
			double num = (double)DesignState2.resultsB[(int)a] / 100.0;
			if (DesignState2.belowMinimumAllowed[(int)a] == 0)
			{
				if (DesignState2.precastFlags[(int)a] == 0)
				{
					if (num < DesignState2.minVerticalRatio)
					{
						num = DesignState2.minVerticalRatio;
					}
				}
				else if (num < DesignState2.minPrecastRatio)
				{
					num = DesignState2.minPrecastRatio;
				}
			}
			return num;
		}

		/// <summary>
		/// Sets MinLoad and MaxLoad from the ratios and resets the result fields. It then raises
		/// MinLoad so the type-1 force extremes can be carried, the negative extreme first and then
		/// the positive one. If either needs more than MaxNeutralAxisRatio it sets StatusCode 3 and
		/// returns before the spacings are computed.
		/// </summary>
		public static void ComputeTensionLimits()
		{
			WallDesignEngine.MinLoad = WallDesignEngine.NeutralAxisRatio * WallDesignEngine.WallHeight;
			WallDesignEngine.MaxLoad = WallDesignEngine.MaxNeutralAxisRatio * WallDesignEngine.WallHeight;
			double num = 0.0;
			double num2 = 0.0;
			WallDesignEngine.CurrentLoad = 0.0;
			WallDesignEngine.CurrentRatio = 0.0;
			WallDesignEngine.CriticalComboIndex = 0;
			WallDesignEngine.CriticalRatioA = 0.0;
			WallDesignEngine.CriticalRatioB = 0.0;
			short num7 = 0;
			short num8 = 0;
			short num3 = DesignState2.comboCount;
			short num4 = 1;
			while (num4 <= num3)
			{
				// Both extremes start at 0, so only positive first values and negative second
				// values count.
				if (DesignState2.comboTypes[(int)num4] == 1)
				{
					if (num < WallDesignEngine.LowerSpanLimits[(int)num4, 1])
					{
						num = WallDesignEngine.LowerSpanLimits[(int)num4, 1];
						num7 = num4;
					}
					if (num2 > WallDesignEngine.LowerSpanLimits[(int)num4, 2])
					{
						num2 = WallDesignEngine.LowerSpanLimits[(int)num4, 2];
						num8 = num4;
					}
				}
				num4 = (short)unchecked((int)(num4 + 1));
			}
			// The extremes are widened by 0.01%, and the positive one by a further 1% below.
			num2 *= 1.0001;
			num *= 1.0001;
			// Solves phiCompressionControlled·ratioB·WallHeight·(C + ratio·(M − C)) = −num2 for
			// the ratio, with C = ConcreteStress and M = MomentDemandLimit.
			double num5 = (-num2 / (DesignState2.phiCompressionControlled * DesignState2.ratioB * WallDesignEngine.WallHeight) - WallDesignEngine.ConcreteStress) / (WallDesignEngine.MomentDemandLimit - WallDesignEngine.ConcreteStress);
			if (num5 > WallDesignEngine.MaxNeutralAxisRatio)
			{
				WallDesignEngine.StatusCode = 3;
				WallDesignEngine.CriticalComboIndex = num8;
				WallDesignEngine.CriticalRatioB = num2;
				return;
			}
			double num6 = num5 * WallDesignEngine.WallHeight;
			if (num6 > WallDesignEngine.MinLoad)
			{
				WallDesignEngine.NeutralAxisRatio = num5;
				WallDesignEngine.MinLoad = num6;
			}
			// Solves phiTensionControlled·WallHeight·ShearDemandLimit·ratio = 1.01·num for the
			// ratio.
			num5 = 1.01 * num / (DesignState2.phiTensionControlled * WallDesignEngine.WallHeight * WallDesignEngine.ShearDemandLimit);
			if (num5 > WallDesignEngine.MaxNeutralAxisRatio)
			{
				WallDesignEngine.StatusCode = 3;
				WallDesignEngine.CriticalComboIndex = num7;
				WallDesignEngine.CriticalRatioB = num;
				return;
			}
			num6 = num5 * WallDesignEngine.WallHeight;
			if (num6 > WallDesignEngine.MinLoad)
			{
				WallDesignEngine.NeutralAxisRatio = num5;
				WallDesignEngine.MinLoad = num6;
			}
			// ComputeMinimumSpacing also sets EffectiveDepth, which ends as WallHeight −
			// TensionBoundB until RunCombinationSearch resets it.
			WallDesignEngine.LowerSpacing = WallSectionHelpers.ComputeMinimumSpacing(ref WallDesignEngine.TensionBoundA);
			WallDesignEngine.UpperSpacing = WallSectionHelpers.ComputeMinimumSpacing(ref WallDesignEngine.TensionBoundB);
		}

		/// <summary>
		/// For each plate it designs direction 1 (rows 1), direction 2 (rows 2) and direction 2
		/// in-plane shear (row 3). A direction only runs the load search when its StatusCode is 0.
		/// Solver failures and a missing type-1 combination raise error 6 after errorMessage is
		/// set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunWallDesign()
		{
			// Solver outputs. num10, num17, num18 and num21 from direction 1 are reused in
			// direction 2.
			int num10 = 0;
			bool flag = false;
			float num12 = 0f;
			float num13 = 0f;
			float num14 = 0f;
			float num15 = 0f;
			float num16 = 0f;
			float num17 = 0f;
			float num18 = 0f;
			float num36 = 0f;
			float num37 = 0f;
			float num38 = 0f;
			float num39 = 0f;
			float num40 = 0f;
			float num41 = 0f;
			double b4 = 0.0;
			double b5 = 0.0;
			// Every per-wall array is sized plateCount+1 and per-combination arrays comboCount+1, because
			// indexing starts at 1.
			DesignState2.horizontalFlexureAreas = new double[(int)DesignState2.plateCount + 1];
			DesignState2.horizontalFlexureRatios = new float[(int)DesignState2.plateCount + 1];
			DesignState2.horizontalFlexureCombinations = new short[(int)DesignState2.plateCount + 1];
			DesignState2.horizontalMoments = new double[(int)DesignState2.plateCount + 1];
			DesignState2.scratchDoublesQ = new double[(int)DesignState2.plateCount + 1];
			DesignState2.horizontalFlexureStatus = new short[(int)DesignState2.plateCount + 1];
			DesignState2.verticalFlexureAreas = new double[(int)DesignState2.plateCount + 1];
			DesignState2.verticalFlexureRatios = new float[(int)DesignState2.plateCount + 1];
			DesignState2.verticalFlexureCombinations = new short[(int)DesignState2.plateCount + 1];
			DesignState2.scratchDoublesV = new double[(int)DesignState2.plateCount + 1];
			DesignState2.scratchDoublesW = new double[(int)DesignState2.plateCount + 1];
			DesignState2.scratchIndexesX = new short[(int)DesignState2.plateCount + 1];
			WallDesignEngine.LowerSpanLimits = new double[(int)DesignState2.comboCount + 1, 3];
			WallDesignEngine.UpperSpanLimits = new double[(int)DesignState2.comboCount + 1, 3];
			DesignState2.shearSteelAreas = new double[(int)DesignState2.plateCount + 1, 4];
			DesignState2.gridZ = new double[(int)DesignState2.plateCount + 1, 4];
			DesignState2.gridQA = new short[(int)DesignState2.plateCount + 1, 4];
			DesignState2.gridQB = new double[(int)DesignState2.plateCount + 1, 4];
			DesignState2.gridQC = new double[(int)DesignState2.plateCount + 1, 4];
			DesignState2.gridQD = new short[(int)DesignState2.plateCount + 1, 4];
			DesignState2.gridQE = new double[(int)DesignState2.plateCount + 1, 3];
			DesignState2.gridQF = new double[(int)DesignState2.plateCount + 1, 3];
			DesignState2.gridQG = new short[(int)DesignState2.plateCount + 1, 3];
			DesignState2.gridQH = new short[(int)DesignState2.plateCount + 1, 3];
			if (DesignState2.extraGridsFlag != 0)
			{
				WallDesignEngine.LowerDeflectionGrid = new double[(int)DesignState2.comboCount + 1, 3, 3];
				WallDesignEngine.UpperDeflectionGrid = new double[(int)DesignState2.comboCount + 1, 3, 3];
				DesignState2.gridQK = new float[(int)DesignState2.plateCount + 1, (int)DesignState2.comboCount + 1];
				DesignState2.gridQL = new float[(int)DesignState2.plateCount + 1, (int)DesignState2.comboCount + 1];
			}
			// The first combination with comboTypes equal to 1 is the default critical index. If there
			// is none, error 6 is raised.
			short num = 0;
			short num2 = DesignState2.comboCount;
			short num3 = 1;
			while (num3 <= num2)
			{
				if (DesignState2.comboTypes[(int)num3] == 1)
				{
					num = num3;
					break;
				}
				num3 = (short)unchecked((int)(num3 + 1));
			}
			// Progress counter on entry; restored for each plate.
			short num4 = DesignState2.progressStep;
			short num5 = DesignState2.plateCount;
			short num6 = 1;
			while (num6 <= num5)
			{
				DesignState2.horizontalFlexureAreas[(int)num6] = 0.0;
				DesignState2.horizontalFlexureRatios[(int)num6] = 0f;
				DesignState2.horizontalFlexureCombinations[(int)num6] = num;
				DesignState2.horizontalMoments[(int)num6] = 0.0;
				DesignState2.scratchDoublesQ[(int)num6] = 0.0;
				DesignState2.horizontalFlexureStatus[(int)num6] = 0;
				DesignState2.verticalFlexureAreas[(int)num6] = 0.0;
				DesignState2.verticalFlexureRatios[(int)num6] = 0f;
				DesignState2.verticalFlexureCombinations[(int)num6] = num;
				DesignState2.scratchDoublesV[(int)num6] = 0.0;
				DesignState2.scratchDoublesW[(int)num6] = 0.0;
				DesignState2.scratchIndexesX[(int)num6] = 0;
				byte b = 1;
				do
				{
					DesignState2.shearSteelAreas[(int)num6, (int)b] = 0.0;
					DesignState2.gridZ[(int)num6, (int)b] = 0.0;
					DesignState2.gridQA[(int)num6, (int)b] = num;
					DesignState2.gridQB[(int)num6, (int)b] = 0.0;
					DesignState2.gridQC[(int)num6, (int)b] = 0.0;
					DesignState2.gridQD[(int)num6, (int)b] = 0;
					b = (byte)unchecked((int)(b + 1));
				}
				while (b <= 3);
				b = 1;
				do
				{
					DesignState2.gridQE[(int)num6, (int)b] = 0.0;
					DesignState2.gridQF[(int)num6, (int)b] = 0.0;
					DesignState2.gridQG[(int)num6, (int)b] = num;
					DesignState2.gridQH[(int)num6, (int)b] = 0;
					b = (byte)unchecked((int)(b + 1));
				}
				while (b <= 2);
				num6 = (short)unchecked((int)(num6 + 1));
			}
			// When this error is raised, the defaults above already hold 0 as the combination
			// index.
			if (num == 0)
			{
				DesignState2.errorMessage = "There is no ultimate-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, null, null, null, null);
			}
			short num7 = DesignState2.plateCount;
			short num8 = 1;
			while (num8 <= num7)
			{
				// progressStep is reset to its entry value for each wall and then goes up by one for each
				// of the two directions.
				DesignState2.progressStep = num4;
				// Shows the current/total counter and processes UI events, then calls
				// WaitWhileSuspended before the plate's calculation.
				string text = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(num8) + "/" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(DesignState2.plateCount);
				string @string = text;
				DesignState2.ShowCounter(ref @string);
				System.Windows.Forms.Application.DoEvents();
				DesignState2.WaitWhileSuspended();
				WallDesignEngine.WallHeight = (double)DesignState2.thicknesses[(int)num8] * DesignState2.lengthScale;
				WallDesignEngine.ShearDemandLimit = (double)DesignState2.yieldStrengths[(int)num8] * DesignState2.stressScale;
				// Both limits start from the same scaled yieldStrengths value, capped separately by maxTensionYield and
				// maxCompressionYield, and are then scaled by strengthReduction.
				if (WallDesignEngine.ShearDemandLimit > DesignState2.maxTensionYield)
				{
					WallDesignEngine.ShearDemandLimit = DesignState2.maxTensionYield;
				}
				WallDesignEngine.ShearDemandLimit *= DesignState2.strengthReduction;
				WallDesignEngine.MomentDemandLimit = (double)DesignState2.yieldStrengths[(int)num8] * DesignState2.stressScale;
				if (WallDesignEngine.MomentDemandLimit > DesignState2.maxCompressionYield)
				{
					WallDesignEngine.MomentDemandLimit = DesignState2.maxCompressionYield;
				}
				WallDesignEngine.MomentDemandLimit *= DesignState2.strengthReduction;
				// Both cover ratios divide a strength by this modulus, giving strains.
				WallDesignEngine.SectionModulus = DesignState2.strengthReduction * (double)DesignState2.steelModuli[(int)num8] * DesignState2.stressScale;
				WallDesignEngine.MaxCoverRatio = WallDesignEngine.ShearDemandLimit / WallDesignEngine.SectionModulus;
				WallDesignEngine.MinCoverRatio = WallDesignEngine.MomentDemandLimit / WallDesignEngine.SectionModulus;
				DesignState2.concreteStrength = (double)DesignState2.compressiveStrengths[(int)num8] * DesignState2.stressScale;
				// ConcreteStress combines a ratio from the concrete strength with a gain chosen by
				// precastFlags.
				float num9 = DesignFactors.GetFixedRatio((float)DesignState2.concreteStrength);
				WallDesignEngine.StressBlockFactor = (double)DesignFactors.ClampRatio((float)DesignState2.concreteStrength);
				WallDesignEngine.ConcreteStress = (double)num9 * (double)DesignFactors.GetBaseGain(DesignState2.precastFlags[(int)num8]) * DesignState2.concreteStrength;
				WallDesignEngine.DesignFactor = 1.0;
				// Must be set before the bounds, since it chooses how TensionBoundB is read.
				WallDesignEngine.LoadCaseType = DesignState2.curtainCounts[(int)num8];
				// Direction 1 in-plane shear from the solver; a return of 1 raises error 6 with an
				// empty message.
				byte b2 = DesignState2.solver.GetPlateInPlaneShear(num8, 1, ref num10, ref flag, ref num12, ref num13, ref num14, ref num15, ref num16, ref num17, ref num18);
				if (b2 == 1)
				{
					DesignState2.errorMessage = "";
					Information.Err().Clear();
					Information.Err().Raise(6, null, null, null, null);
				}
				// Converts solver stresses to steel terms by dividing by ShearDemandLimit. num21
				// is divided by valueX, which the stores multiply back in.
				double num21 = num14 * (DesignState2.stressScale / WallDesignEngine.ShearDemandLimit) / DesignState2.valueX;
				num13 = (float)(num13 * (DesignState2.stressScale / WallDesignEngine.ShearDemandLimit));
				num12 = (float)DesignEngine.MaxOf((double)num12, (double)num13);
				num17 = num17 * DesignState2.lengthScale * DesignState2.spanScale;
				num18 = num18 * DesignState2.lengthScale * DesignState2.spanScale;
				DesignState2.progressStep += 1;
				WallDesignEngine.StatusCode = 0;
				// Direction 1 layer positions come from gridE columns 1 and 3.
				WallDesignEngine.TensionBoundA = (double)DesignState2.gridE[(int)num8, 1] * DesignState2.lengthScale;
				if (WallDesignEngine.TensionBoundA < 0.01)
				{
					WallDesignEngine.TensionBoundA = 0.01;
				}
				if (WallDesignEngine.LoadCaseType == 2)
				{
					WallDesignEngine.TensionBoundB = (double)DesignState2.gridE[(int)num8, 3] * DesignState2.lengthScale;
					if (WallDesignEngine.TensionBoundB < 0.01)
					{
						WallDesignEngine.TensionBoundB = 0.01;
					}
					// The checks run in order, so a later failing check replaces an earlier code:
					// 4 replaces 5 or 2, and 6 replaces any of them.
					if (WallDesignEngine.TensionBoundA + WallDesignEngine.TensionBoundB > WallDesignEngine.WallHeight - 0.0001)
					{
						WallDesignEngine.StatusCode = 5;
					}
				}
				else
				{
					WallDesignEngine.TensionBoundB = WallDesignEngine.WallHeight - WallDesignEngine.TensionBoundA;
					if (DesignState2.flagsF[(int)num8] == 0 & WallDesignEngine.WallHeight > DesignState2.twoCurtainThickness + 0.0001)
					{
						WallDesignEngine.StatusCode = 2;
					}
				}
				if (WallDesignEngine.TensionBoundA >= WallDesignEngine.WallHeight - 0.0001 | WallDesignEngine.TensionBoundB >= WallDesignEngine.WallHeight - 0.0001)
				{
					WallDesignEngine.StatusCode = 4;
				}
				WallDesignEngine.NeutralAxisRatio = WallDesignEngine.GetMinimumRatio(num8);
				WallDesignEngine.MaxNeutralAxisRatio = (double)DesignState2.resultsA[(int)num8] / 100.0;
				if (WallDesignEngine.NeutralAxisRatio > WallDesignEngine.MaxNeutralAxisRatio)
				{
					WallDesignEngine.StatusCode = 6;
				}
				if (WallDesignEngine.StatusCode == 0)
				{
					short num22 = DesignState2.comboCount;
					num3 = 1;
					while (num3 <= num22)
					{
						b2 = DesignState2.solver.GetPlateForces(num8, num3, ref num36, ref num37, ref num38, ref num39, ref num40, ref num41);
						if (b2 == 1)
						{
							DesignState2.errorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						// Direction 1 passes the first component as a and the second as b.
						double num23 = (double)num36 * DesignState2.forcePerLengthScale;
						double num24 = (double)num37 * DesignState2.forcePerLengthScale;
						double num25 = (double)num38 * DesignState2.forcePerLengthScale;
						WallDesignEngine.ComputeLimitPair(ref num23, ref num24, ref num25, ref WallDesignEngine.LowerSpanLimits[(int)num3, 1], ref WallDesignEngine.LowerSpanLimits[(int)num3, 2]);
						num23 = (double)num39 * DesignState2.momentPerLengthScale;
						num24 = (double)num40 * DesignState2.momentPerLengthScale;
						num25 = (double)num41 * DesignState2.momentPerLengthScale;
						WallDesignEngine.ComputeLimitPair(ref num23, ref num24, ref num25, ref WallDesignEngine.UpperSpanLimits[(int)num3, 1], ref WallDesignEngine.UpperSpanLimits[(int)num3, 2]);
						num3 = (short)unchecked((int)(num3 + 1));
					}
					// May set StatusCode 3 and raise MinLoad before the refinement.
					WallDesignEngine.ComputeTensionLimits();
					// When belowMinimumAllowed is 1 the minimum from num12 is ignored, so only num21 governs.
					if (DesignState2.belowMinimumAllowed[num8] == 1)
					{
						num12 = 0f;
					}
					// Row 1 shear steel is the larger of num21 and num12 × WallHeight, times
					// valueX. gridZ gives the same as a percentage of WallHeight.
					DesignState2.shearSteelAreas[(int)num8, 1] = DesignEngine.MaxOf(num21, (double)num12 * WallDesignEngine.WallHeight) * DesignState2.valueX;
					DesignState2.gridZ[(int)num8, 1] = DesignEngine.MaxOf((double)num12, num21 / WallDesignEngine.WallHeight) * 100.0;
					DesignState2.gridQB[(int)num8, 1] = num15;
					DesignState2.gridQC[(int)num8, 1] = num16;
					DesignState2.gridQA[(int)num8, 1] = (short)num10;
					// gridQD is 0 when the solver flag is set and 3 otherwise; 3 later forces
					// gridQH to 3.
					if (flag)
					{
						DesignState2.gridQD[(int)num8, 1] = 0;
					}
					else
					{
						DesignState2.gridQD[(int)num8, 1] = 3;
					}
					if (WallDesignEngine.StatusCode == 0)
					{
						WallDesignEngine.RefineLoadSearch();
					}
					if (DesignState2.extraGridsFlag != 0)
					{
						b4 = (double)DesignState2.valuesH[(int)num8] * DesignState2.stressScale;
						b5 = (double)DesignState2.valuesI[(int)num8] * DesignState2.unitWeightScale;
						short num26 = DesignState2.comboCount;
						num3 = 1;
						while (num3 <= num26)
						{
							// Both cracking cells start at 1, then SelectBounded combines the
							// ratio of each of the four pairings into gridQL.
							DesignState2.gridQK[(int)num8, (int)num3] = 1f;
							DesignState2.gridQL[(int)num8, (int)num3] = 1f;
							num5 = 1;
							do
							{
								num6 = 1;
								do
								{
									// The per-layer value passed is CurrentLoad / LoadCaseType,
									// the result of the search.
									double num27 = WallCrackingCalculator.ComputeCrackedRatio(DesignState2.concreteStrength, b4, b5, WallDesignEngine.ShearDemandLimit, WallDesignEngine.SectionModulus, WallDesignEngine.StressBlockFactor, WallDesignEngine.WallHeight, WallDesignEngine.CurrentLoad / (double)WallDesignEngine.LoadCaseType, WallDesignEngine.LowerDeflectionGrid[(int)num3, (int)num5, (int)num6], WallDesignEngine.UpperDeflectionGrid[(int)num3, (int)num5, (int)num6], WallDesignEngine.LowerSpanLimits[(int)num3, (int)num5], WallDesignEngine.UpperSpanLimits[(int)num3, (int)num6], DesignState2.comboTypes[num3]);
									DesignState2.gridQL[(int)num8, (int)num3] = (float)DesignEngine.SelectBounded((double)DesignState2.gridQL[(int)num8, (int)num3], num27);
									num6 = (short)unchecked((int)(num6 + 1));
								}
								while (num6 <= 2);
								num5 = (short)unchecked((int)(num5 + 1));
							}
							while (num5 <= 2);
							num3 = (short)unchecked((int)(num3 + 1));
						}
					}
					// Results return to input units: areas × valueX, ratios as percentages, limit
					// values divided by their scales.
					DesignState2.horizontalFlexureAreas[(int)num8] = WallDesignEngine.CurrentLoad * DesignState2.valueX;
					DesignState2.horizontalFlexureRatios[(int)num8] = (float)(WallDesignEngine.CurrentRatio * 100.0);
					DesignState2.horizontalFlexureCombinations[(int)num8] = WallDesignEngine.CriticalComboIndex;
					DesignState2.horizontalMoments[(int)num8] = WallDesignEngine.CriticalRatioA / DesignState2.momentPerLengthScale;
					DesignState2.scratchDoublesQ[(int)num8] = WallDesignEngine.CriticalRatioB / DesignState2.forcePerLengthScale;
					DesignState2.horizontalFlexureStatus[(int)num8] = WallDesignEngine.StatusCode;
				}
				else
				{
					// A failed check stores only the status; the area stays 0 from initialisation.
					DesignState2.horizontalFlexureStatus[(int)num8] = WallDesignEngine.StatusCode;
				}
				// The governing row takes whichever of flexure area and shear-steel area is
				// larger; a tie keeps the flexure values.
				if (DesignState2.horizontalFlexureAreas[(int)num8] < DesignState2.shearSteelAreas[(int)num8, 1])
				{
					DesignState2.gridQE[(int)num8, 1] = DesignState2.shearSteelAreas[(int)num8, 1];
					DesignState2.gridQF[(int)num8, 1] = DesignState2.gridZ[(int)num8, 1];
					DesignState2.gridQG[(int)num8, 1] = DesignState2.gridQA[(int)num8, 1];
					DesignState2.gridQH[(int)num8, 1] = DesignState2.gridQD[(int)num8, 1];
				}
				else
				{
					DesignState2.gridQE[(int)num8, 1] = DesignState2.horizontalFlexureAreas[(int)num8];
					DesignState2.gridQF[(int)num8, 1] = DesignState2.horizontalFlexureRatios[(int)num8];
					DesignState2.gridQG[(int)num8, 1] = DesignState2.horizontalFlexureCombinations[(int)num8];
					DesignState2.gridQH[(int)num8, 1] = DesignState2.horizontalFlexureStatus[(int)num8];
				}
				// Code 3 from either source marks the governing row 3.
				if (DesignState2.gridQD[(int)num8, 1] == 3 | DesignState2.horizontalFlexureStatus[(int)num8] == 3)
				{
					DesignState2.gridQH[(int)num8, 1] = 3;
				}
				// Direction 2 repeats the sequence with gridE columns 2 and 4, GetSecondaryRatio
				// and resultsC.
				DesignState2.progressStep += 1;
				WallDesignEngine.StatusCode = 0;
				WallDesignEngine.TensionBoundA = (double)DesignState2.gridE[(int)num8, 2] * DesignState2.lengthScale;
				if (WallDesignEngine.TensionBoundA < 0.01)
				{
					WallDesignEngine.TensionBoundA = 0.01;
				}
				if (WallDesignEngine.LoadCaseType == 2)
				{
					WallDesignEngine.TensionBoundB = (double)DesignState2.gridE[(int)num8, 4] * DesignState2.lengthScale;
					if (WallDesignEngine.TensionBoundB < 0.01)
					{
						WallDesignEngine.TensionBoundB = 0.01;
					}
					if (WallDesignEngine.TensionBoundA + WallDesignEngine.TensionBoundB > WallDesignEngine.WallHeight - 0.0001)
					{
						WallDesignEngine.StatusCode = 5;
					}
				}
				else
				{
					WallDesignEngine.TensionBoundB = WallDesignEngine.WallHeight - WallDesignEngine.TensionBoundA;
					if (DesignState2.flagsF[(int)num8] == 0 & WallDesignEngine.WallHeight > DesignState2.twoCurtainThickness + 0.0001)
					{
						WallDesignEngine.StatusCode = 2;
					}
				}
				if (WallDesignEngine.TensionBoundA >= WallDesignEngine.WallHeight - 0.0001 | WallDesignEngine.TensionBoundB >= WallDesignEngine.WallHeight - 0.0001)
				{
					WallDesignEngine.StatusCode = 4;
				}
				WallDesignEngine.NeutralAxisRatio = WallDesignEngine.GetSecondaryRatio(num8);
				// Row 2 shear steel comes from ComputeDeflectionFactor with direction 1's lengths
				// and area. It is stored before the status check, so a failing direction still
				// writes it.
				num12 = (float)WallSectionHelpers.ComputeDeflectionFactor(num8, num17, num18, num21);
				num21 = (double)num12 * WallDesignEngine.WallHeight;
				DesignState2.shearSteelAreas[(int)num8, 2] = num21 * DesignState2.valueX;
				DesignState2.gridZ[(int)num8, 2] = (double)num12 * 100.0;
				DesignState2.gridQB[(int)num8, 2] = 0.0;
				DesignState2.gridQC[(int)num8, 2] = 0.0;
				DesignState2.gridQA[(int)num8, 2] = (short)num10;
				DesignState2.gridQD[(int)num8, 2] = 0;
				WallDesignEngine.MaxNeutralAxisRatio = (double)DesignState2.resultsC[(int)num8] / 100.0;
				if (WallDesignEngine.NeutralAxisRatio > WallDesignEngine.MaxNeutralAxisRatio)
				{
					WallDesignEngine.StatusCode = 6;
				}
				if (WallDesignEngine.StatusCode == 0)
				{
					short num28 = DesignState2.comboCount;
					num3 = 1;
					while (num3 <= num28)
					{
						b2 = DesignState2.solver.GetPlateForces(num8, num3, ref num36, ref num37, ref num38, ref num39, ref num40, ref num41);
						if (b2 == 1)
						{
							DesignState2.errorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						double num29 = (double)num36 * DesignState2.forcePerLengthScale;
						double num30 = (double)num37 * DesignState2.forcePerLengthScale;
						double num31 = (double)num38 * DesignState2.forcePerLengthScale;
						// Arguments are swapped relative to direction 1: the second component is a
						// and the first is b.
						WallDesignEngine.ComputeLimitPair(ref num30, ref num29, ref num31, ref WallDesignEngine.LowerSpanLimits[(int)num3, 1], ref WallDesignEngine.LowerSpanLimits[(int)num3, 2]);
						num29 = (double)num39 * DesignState2.momentPerLengthScale;
						num30 = (double)num40 * DesignState2.momentPerLengthScale;
						num31 = (double)num41 * DesignState2.momentPerLengthScale;
						WallDesignEngine.ComputeLimitPair(ref num30, ref num29, ref num31, ref WallDesignEngine.UpperSpanLimits[(int)num3, 1], ref WallDesignEngine.UpperSpanLimits[(int)num3, 2]);
						num3 = (short)unchecked((int)(num3 + 1));
					}
					WallDesignEngine.ComputeTensionLimits();
					if (WallDesignEngine.StatusCode == 0)
					{
						WallDesignEngine.RefineLoadSearch();
					}
					if (DesignState2.extraGridsFlag != 0)
					{
						b4 = (double)DesignState2.valuesH[(int)num8] * DesignState2.stressScale;
						b5 = (double)DesignState2.valuesI[(int)num8] * DesignState2.unitWeightScale;
						short num32 = DesignState2.comboCount;
						num3 = 1;
						while (num3 <= num32)
						{
							// gridQK is 0 only if direction 1 skipped its cracking loop. Otherwise
							// gridQL keeps direction 1's value, so both directions combine into
							// one.
							if (DesignState2.gridQK[(int)num8, (int)num3] == 0f)
							{
								DesignState2.gridQK[(int)num8, (int)num3] = 1f;
								DesignState2.gridQL[(int)num8, (int)num3] = 1f;
							}
							num5 = 1;
							do
							{
								num6 = 1;
								do
								{
									double num33 = WallCrackingCalculator.ComputeCrackedRatio(DesignState2.concreteStrength, b4, b5, WallDesignEngine.ShearDemandLimit, WallDesignEngine.SectionModulus, WallDesignEngine.StressBlockFactor, WallDesignEngine.WallHeight, WallDesignEngine.CurrentLoad / (double)WallDesignEngine.LoadCaseType, WallDesignEngine.LowerDeflectionGrid[(int)num3, (int)num5, (int)num6], WallDesignEngine.UpperDeflectionGrid[(int)num3, (int)num5, (int)num6], WallDesignEngine.LowerSpanLimits[(int)num3, (int)num5], WallDesignEngine.UpperSpanLimits[(int)num3, (int)num6], DesignState2.comboTypes[num3]);
									DesignState2.gridQL[(int)num8, (int)num3] = (float)DesignEngine.SelectBounded((double)DesignState2.gridQL[(int)num8, (int)num3], num33);
									num6 = (short)unchecked((int)(num6 + 1));
								}
								while (num6 <= 2);
								num5 = (short)unchecked((int)(num5 + 1));
							}
							while (num5 <= 2);
							num3 = (short)unchecked((int)(num3 + 1));
						}
					}
					DesignState2.verticalFlexureAreas[(int)num8] = WallDesignEngine.CurrentLoad * DesignState2.valueX;
					DesignState2.verticalFlexureRatios[(int)num8] = (float)(WallDesignEngine.CurrentRatio * 100.0);
					DesignState2.verticalFlexureCombinations[(int)num8] = WallDesignEngine.CriticalComboIndex;
					DesignState2.scratchDoublesV[(int)num8] = WallDesignEngine.CriticalRatioA / DesignState2.momentPerLengthScale;
					DesignState2.scratchDoublesW[(int)num8] = WallDesignEngine.CriticalRatioB / DesignState2.forcePerLengthScale;
					DesignState2.scratchIndexesX[(int)num8] = WallDesignEngine.StatusCode;
				}
				else
				{
					DesignState2.scratchIndexesX[(int)num8] = WallDesignEngine.StatusCode;
				}
				// Status 1 marks the second direction when it passes but the ratio is at least
				// warningRatio and the ultimate-load flag was raised.
				if (DesignState2.scratchIndexesX[(int)num8] == 0 && WallDesignEngine.CurrentRatio >= (double)DesignState2.warningRatio && WallDesignEngine.UltimateLoadFlag)
				{
					DesignState2.scratchIndexesX[(int)num8] = 1;
				}
				if (DesignState2.verticalFlexureAreas[(int)num8] < DesignState2.shearSteelAreas[(int)num8, 2])
				{
					DesignState2.gridQE[(int)num8, 2] = DesignState2.shearSteelAreas[(int)num8, 2];
					DesignState2.gridQF[(int)num8, 2] = DesignState2.gridZ[(int)num8, 2];
					DesignState2.gridQG[(int)num8, 2] = DesignState2.gridQA[(int)num8, 2];
					DesignState2.gridQH[(int)num8, 2] = DesignState2.gridQD[(int)num8, 2];
				}
				else
				{
					DesignState2.gridQE[(int)num8, 2] = DesignState2.verticalFlexureAreas[(int)num8];
					DesignState2.gridQF[(int)num8, 2] = DesignState2.verticalFlexureRatios[(int)num8];
					DesignState2.gridQG[(int)num8, 2] = DesignState2.verticalFlexureCombinations[(int)num8];
					DesignState2.gridQH[(int)num8, 2] = DesignState2.scratchIndexesX[(int)num8];
				}
				if (DesignState2.gridQD[(int)num8, 2] == 3 | DesignState2.scratchIndexesX[(int)num8] == 3)
				{
					DesignState2.gridQH[(int)num8, 2] = 3;
				}
				// Direction 2 in-plane shear; it overwrites the direction 1 solver outputs.
				b2 = DesignState2.solver.GetPlateInPlaneShear(num8, 2, ref num10, ref flag, ref num12, ref num13, ref num14, ref num15, ref num16, ref num17, ref num18);
				if (b2 == 1)
				{
					DesignState2.errorMessage = "";
					Information.Err().Clear();
					Information.Err().Raise(6, null, null, null, null);
				}
				num21 = num14 * (DesignState2.stressScale / WallDesignEngine.ShearDemandLimit) / DesignState2.valueX;
				num13 = (float)(num13 * (DesignState2.stressScale / WallDesignEngine.ShearDemandLimit));
				num12 = (float)DesignEngine.MaxOf((double)num12, (double)num13);
				num17 = num17 * DesignState2.lengthScale * DesignState2.spanScale;
				num18 = num18 * DesignState2.lengthScale * DesignState2.spanScale;
				// Row 3 uses num18 in place of WallHeight, both for the minimum area and for the
				// percentage.
				num21 = DesignEngine.MaxOf(num21, (double)num12 * (double)num18);
				DesignState2.shearSteelAreas[(int)num8, 3] = num21 * DesignState2.valueX;
				DesignState2.gridZ[(int)num8, 3] = DesignEngine.MaxOf((double)num12, num21 / (double)num18) * 100.0;
				DesignState2.gridQB[(int)num8, 3] = num15;
				DesignState2.gridQC[(int)num8, 3] = num16;
				DesignState2.gridQA[(int)num8, 3] = (short)num10;
				if (flag)
				{
					DesignState2.gridQD[(int)num8, 3] = 0;
				}
				else
				{
					DesignState2.gridQD[(int)num8, 3] = 3;
				}
				num8 = (short)unchecked((int)(num8 + 1));
			}
		}
	}
	/// <summary>
	/// Helpers for the section search: the reduction-factor ramp, a spacing value from concrete
	/// strength, and the direction 2 minimum ratio.
	/// </summary>
	internal static class WallSectionHelpers
	{
		public const double Tolerance = 0.01;

		/// <summary>
		/// Factor runs linearly from phiCompressionControlled at MaxCoverRatio to phiTensionControlled at tensionStrainLimit. Past tensionStrainLimit it is phiTensionControlled.
		/// </summary>
		public static double GetReductionFactor(ref double a)
		{
			double num = DesignState2.phiTensionControlled;
			if (a <= WallDesignEngine.MaxCoverRatio)
			{
				num = DesignState2.phiCompressionControlled;
			}
			else if (a < DesignState2.tensionStrainLimit)
			{
				// Example: MaxCoverRatio 0.002, tensionStrainLimit 0.005, factors 0.6 and 0.9, a =
				// 0.0035: (0.0015·0.6 + 0.0015·0.9) / 0.003 = 0.75.
				num = (DesignState2.tensionStrainLimit - a) * DesignState2.phiCompressionControlled + (a - WallDesignEngine.MaxCoverRatio) * DesignState2.phiTensionControlled;
				num /= DesignState2.tensionStrainLimit - WallDesignEngine.MaxCoverRatio;
			}
			return num;
		}

		/// <summary>
		/// Limit stress is 3·sqrt(concreteStrength), never below minimumStress. It is multiplied by the depth left after
		/// cover a, over the unfactored ShearDemandLimit.
		/// </summary>
		public static double ComputeMinimumSpacing(ref double a)
		{
			double num = 3.0 * Math.Sqrt(DesignState2.concreteStrength);
			if (num < DesignState2.minimumStress)
			{
				num = DesignState2.minimumStress;
			}
			// Writes EffectiveDepth as a side effect, which ComputeTensionLimits leaves set.
			WallDesignEngine.EffectiveDepth = WallDesignEngine.WallHeight - a;
			return num * WallDesignEngine.EffectiveDepth / (WallDesignEngine.ShearDemandLimit / DesignState2.strengthReduction);
		}

		/// <summary>
		/// Returns 0.5·(2.5 − b/c)·d / WallHeight when b/c is below 2.5, never below 0, and 0
		/// otherwise. Example: b/c = 1.5 and d / WallHeight = 0.004 give 0.002; b/c = 3 gives 0.
		/// </summary>
		public static double ComputeDeflectionFactor(short a, float b, float c, double d)
		{
			double num = 0.0;
			if (b / c < 2.5)
			{
				double num2 = d / WallDesignEngine.WallHeight;
				double num3 = num + 0.5 * (2.5 - b / c) * (num2 - num);
				num = DesignEngine.MaxOf(num, num3);
			}
			return num;
		}
	}
	/// <summary>
	/// Computes a ratio of at most 1 for one combination and limit pairing; RunWallDesign combines
	/// these into gridQL.
	/// </summary>
	internal static class WallCrackingCalculator
	{
		public const string DesignCode = "bridaTix (Design - ACI 318-14)";

		/// <summary>
		/// Parameters in the order RunWallDesign passes them: a concreteStrength, b valuesH stress,
		/// c valuesI unit weight, d ShearDemandLimit, e SectionModulus, f StressBlockFactor, g
		/// WallHeight, h area per layer, i grid depth, l grid moment, m lower value, n upper value,
		/// o combination type.
		/// </summary>
		public static double ComputeCrackedRatio(double a, double b, double c, double d, double e, double f, double g, double h, double i, double l, double m, double n, short o)
		{
			// Area reduced by the axial value m. num2 is the block depth for that area at 0.85·a,
			// and num3 = num2 / f is the depth it implies.
			double num = h - m / d * (0.5 * g / i);
			double num2 = num * d / (0.85 * a);
			double num3 = num2 / f;
			double result;
			// If the grid depth i is not below num3, the ratio is 1.
			if (i <= num3)
			{
				result = 1.0;
			}
			else
			{
				// num4 is e / b but at least 6. num7 = g³/12 and num8 = g²/6 are the second moment
				// and section modulus of a rectangle g deep per unit width.
				double num4 = DesignEngine.MaxOf(e / b, 6.0);
				double num5 = num4 * num * Math.Pow(i - num3, 2.0) + Math.Pow(num3, 3.0) / 3.0;
				double num6 = g;
				double num7 = Math.Pow(g, 3.0) / 12.0;
				double num8 = Math.Pow(g, 2.0) / 6.0;
				double num9 = DesignState.GetStrengthFactor(ref c);
				// The limit stress is 7.5·factor·√a at two thirds. num11 = num8 × (that stress −
				// m/g), floored at 0.
				double num10 = 7.5 * num9 * Math.Pow(a, 0.5);
				num10 = 2.0 / 3.0 * num10;
				double num11 = num8 * (num10 - m / num6);
				if (num11 < 0.0)
				{
					num11 = 0.0;
				}
				if (num11 < Math.Abs(n))
				{
					// Type-1 combinations scale num5 by phiShear before the interpolation and the
					// lower bound.
					if (o == 1)
					{
						num5 *= DesignState2.phiShear;
					}
					// Interpolates between num11 and |l|·num7/num5 by where |n| lies between num11
					// and |l|. It then divides |n| by the result and bounds it to [num5/num7, 1];
					// for example, 0.2 with num5/num7 = 0.3 returns 0.3.
					double num12 = (Math.Abs(n) - num11) / (Math.Abs(l) - num11);
					double num13 = num11 + num12 * (Math.Abs(l) * (num7 / num5) - num11);
					num13 = Math.Abs(n) / num13;
					if (num13 > 1.0)
					{
						num13 = 1.0;
					}
					else if (num13 < num5 / num7)
					{
						num13 = num5 / num7;
					}
					result = num13;
				}
				else
				{
					result = 1.0;
				}
			}
			return result;
		}
	}
}
