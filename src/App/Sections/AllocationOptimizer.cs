/*
 * Sizes a per-plate steel quantity in two passes, one writing the H result arrays and one the V
 * arrays, by bisecting on quantity divided by thickness until no level-1 combination's demand
 * ratio exceeds 1. RunAnalysis drives it. For each plate it loads properties and covers into the
 * shared static fields and turns each combination's forces and moments into bound pairs with
 * ComputeBounds. It then calls InitializeBounds and BisectAllocation. BisectAllocation calls
 * SearchOptimal repeatedly, which scores each combination through ComputeThreshold and SolveStep;
 * SolveStep brackets a position with EvaluateGradient and UpdateBracket. All state passes through
 * static fields, so the methods depend on RunAnalysis having set them in that order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

#pragma warning disable

namespace App.Sections
{
	/// <summary>
	/// StandardModule marks a Visual Basic module: every member is static, and the fields below
	/// hold the values all methods share for the plate being designed.
	/// </summary>
	[StandardModule]
	internal sealed class AllocationOptimizer
	{
		/// <summary>
		/// Plate thickness times LengthFactor, set per plate; quantities are divided by it to give
		/// ratios.
		/// </summary>
		public static double TotalBudget;

		/// <summary>
		/// Yield strength times StressFactor, capped at ScalarN and then multiplied by ScalarD;
		/// SolveStep builds its high bracket end from it and UpperRatio is derived from it.
		/// </summary>
		public static double MaxCapacity;

		/// <summary>
		/// Same source as MaxCapacity but capped at ScalarO; PeakCapacity minus SecondaryRate
		/// weights CurrentQuantity in ComputeThreshold, SolveStep and InitializeBounds.
		/// </summary>
		public static double PeakCapacity;

		/// <summary>
		/// Stress-block alpha times the concrete factor times the scaled concrete strength;
		/// EvaluateGradient multiplies it by the capped block depth.
		/// </summary>
		public static double SecondaryRate;

		/// <summary>
		/// ScalarD times steel modulus times StressFactor; it turns clamped ratios into per-layer
		/// values in EvaluateGradient and divides the capacities into UpperRatio and LowerRatio.
		/// </summary>
		public static double ScaleFactor;

		/// <summary>
		/// MinRate and MaxRate bound CurrentQuantity / TotalBudget as fractions, not percentages;
		/// InitializeBounds may raise MinRate.
		/// </summary>
		public static double MinRate;

		public static double MaxRate;

		/// <summary>
		/// Stress-block beta: EvaluateGradient multiplies the trial position by it and SolveStep
		/// divides TotalBudget by it for the low bracket position.
		/// </summary>
		public static double Coefficient;

		/// <summary>
		/// Curtain count; 2 adds the ExposureB layer and switches ComputeThreshold's formula, and
		/// the quantity is split evenly over the stages.
		/// </summary>
		public static short StageCount;

		/// <summary>
		/// Covers times LengthFactor, floored at 1; with one stage SecondPart is TotalBudget minus
		/// FirstPart instead of a cover.
		/// </summary>
		public static double FirstPart;

		public static double SecondPart;

		/// <summary>
		/// Indexed [combination, 1..2] from ComputeBounds on force values: column 1 holds the upper
		/// bound, column 2 the lower; row 0 and column 0 are unused.
		/// </summary>
		public static double[,] LowerLimits;

		/// <summary>
		/// Same layout as LowerLimits, filled from moment values.
		/// </summary>
		public static double[,] UpperLimits;

		/// <summary>
		/// Trial quantity that SearchOptimal tests; BisectAllocation leaves the final passing value
		/// here for RunAnalysis to report.
		/// </summary>
		public static double CurrentQuantity;

		/// <summary>
		/// Reported ratio; BisectAllocation sets it only at its end points, never at bisection
		/// midpoints.
		/// </summary>
		public static double CurrentRatio;

		/// <summary>
		/// Combination with the largest demand ratio in the last run kept, with BestValueB its
		/// LowerLimits value and BestValueA its UpperLimits value.
		/// </summary>
		public static short BestIndex;

		public static double BestValueA;

		public static double BestValueB;

		/// <summary>
		/// Per-pass outcome copied to the status arrays: 0 passes, 3 means a demand above 1 or a
		/// needed rate above MaxRate, and 2, 4, 5 and 6 come from RunAnalysis's geometry and rate
		/// checks.
		/// </summary>
		public static short StatusCode;

		/// <summary>
		/// Set when a SolveStep position passes ExposureA; BisectAllocation clears it before each
		/// SearchOptimal, so it reflects the latest search.
		/// </summary>
		public static bool HasLimitHit;

		/// <summary>
		/// Unscaled c output of the last EvaluateGradient inside SolveStep; SearchOptimal stores it
		/// in Responses.
		/// </summary>
		public static double LastRate;

		/// <summary>
		/// Indexed [combination, lower column, upper column]; allocated and filled only when
		/// CrackingRatiosEnabled is nonzero, holding ExposureB and LastRate from the latest
		/// SearchOptimal call.
		/// </summary>
		public static double[,,] Sensitivities;

		public static double[,,] Responses;

		/// <summary>
		/// MinRate and MaxRate times TotalBudget, set by InitializeBounds.
		/// </summary>
		public static double MinQuantity;

		public static double MaxQuantity;

		/// <summary>
		/// ComputeShearCoefficient of FirstPart and SecondPart; SearchOptimal copies the one for
		/// the chosen face into SavedSurplus.
		/// </summary>
		public static double SurplusA;

		public static double SurplusB;

		public static double SavedSurplus;

		/// <summary>
		/// Near and far layer positions, chosen by sign in SearchOptimal; EvaluateGradient reads
		/// ExposureB only with two stages, but SolveStep derives its starting positions from it.
		/// </summary>
		public static double ExposureA;

		public static double ExposureB;

		/// <summary>
		/// Reference position set in SearchOptimal from the threshold and half of TotalBudget;
		/// EvaluateGradient takes moments about it.
		/// </summary>
		public static double Offset;

		/// <summary>
		/// Clamp range for layer ratios in EvaluateGradient; SolveStep can lower LowerRatio to just
		/// under ScalarH so ScalarH minus LowerRatio stays positive, and that change persists.
		/// </summary>
		public static double LowerRatio;

		public static double UpperRatio;

		public static double Scale;

		/// <summary>
		/// Writes an upper bound to d and a lower bound to e around a, each offset by |c|, except
		/// that d uses |c·c/b| when b + |c| &lt; 0 and e uses it when b − |c| &gt; 0. Both cases
		/// need |b| &gt; |c|, so b is never zero there and the smaller offset is taken. Example:
		/// a=10, b=−5, c=2 gives b+|c|=−3, so d=10+0.8=10.8; b−|c|=−7, so e=8.
		/// </summary>
		public static void ComputeBounds(ref double a, ref double b, ref double c, ref double d, ref double e)
		{
			d = a + Math.Abs(c);
			double num = b + Math.Abs(c);
			if (num < 0.0)
			{
				d = a + Math.Abs(c * c / b);
			}
			e = a - Math.Abs(c);
			num = b - Math.Abs(c);
			if (num > 0.0)
			{
				e = a - Math.Abs(c * c / b);
			}
		}

		/// <summary>
		/// For trial position a, writes into b the clamped layer contributions minus the block
		/// resultant and into c their moment about Offset, and returns the larger unclamped layer
		/// ratio; a must be nonzero since each ratio divides by it.
		/// </summary>
		public static double EvaluateGradient(ref double a, ref double b, ref double c)
		{
			// Block depth is Coefficient·a capped at TotalBudget; num2 is its resultant and num3
			// its lever arm about Offset.
			double num = Coefficient * a;
			if (num > TotalBudget)
			{
				num = TotalBudget;
			}
			double num2 = num * SecondaryRate;
			double num3 = Offset - 0.5 * num;
			// Writes 1 back into the shared StageCount when it is 0, so the division below is safe
			// from zero and later callers see 1.
			if (StageCount == 0)
			{
				StageCount = 1;
			}
			double num4 = CurrentQuantity / (double)StageCount;
			// Layer ratio ScalarH·(ExposureA−a)/a; the copy num6 is clamped to [−LowerRatio,
			// UpperRatio] before scaling by the per-layer quantity.
			double num5 = DesignState.ScalarH * (ExposureA - a) / a;
			double num6 = num5;
			if (num6 < -LowerRatio)
			{
				num6 = -LowerRatio;
			}
			else if (num6 > UpperRatio)
			{
				num6 = UpperRatio;
			}
			double num7 = num6 * num4 * ScaleFactor;
			double num8 = Offset - ExposureA;
			// A layer lying within the block depth gets num4·SecondaryRate added back.
			if (ExposureA < num)
			{
				num7 += num4 * SecondaryRate;
			}
			// The return value is the unclamped ratio, so it can lie outside the clamp range.
			double result = num5;
			double num10;
			double num11;
			if (StageCount == 2)
			{
				double num9 = DesignState.ScalarH * (ExposureB - a) / a;
				num6 = num9;
				if (num6 < -LowerRatio)
				{
					num6 = -LowerRatio;
				}
				else if (num6 > UpperRatio)
				{
					num6 = UpperRatio;
				}
				num10 = num6 * num4 * ScaleFactor;
				num11 = Offset - ExposureB;
				if (ExposureB < num)
				{
					num10 += num4 * SecondaryRate;
				}
				if (num9 > num5)
				{
					result = num9;
				}
			}
			else
			{
				// With one stage the second layer adds nothing to b or c.
				num10 = 0.0;
				num11 = 0.0;
			}
			// b nets both layers against the block resultant; c sums each term times its distance
			// from Offset, layers signed opposite to the block.
			b = num7 + num10 - num2;
			c = 0.0 - num7 * num8 - num10 * num11 + num2 * num3;
			return result;
		}

		/// <summary>
		/// At the current CurrentQuantity, scores each combination against its four lower/upper
		/// bound pairs and sets StatusCode 3 when the largest ratio among level-1 combinations
		/// exceeds 1; otherwise StatusCode stays 0.
		/// </summary>
		public static void SearchOptimal()
		{
			StatusCode = 0;
			// Starts just below zero so the first ratio above −0.0001 becomes the best.
			double num = -0.0001;
			double num5 = 0.0;
			checked
			{
				short combinationCount = DesignState.CombinationCount;
				for (short num2 = 1; num2 <= combinationCount; num2 = (short)(num2 + 1))
				{
					for (short num3 = 1; num3 <= 2; num3 = (short)(num3 + 1))
					{
						double num8 = LowerLimits[num2, num3];
						// The threshold depends only on the lower value, so it is computed once
						// and reused for both upper columns.
						double num6 = ComputeThreshold(ref num8);
						for (short num4 = 1; num4 <= 2; num4 = (short)(num4 + 1))
						{
							double num7 = UpperLimits[num2, num4];
							// The upper value is shifted by lower·threshold; a negative sum moves
							// the near layer to the FirstPart side and is negated, so SolveStep
							// always receives a non-negative b.
							num7 += num8 * num6;
							if (!(num7 >= 0.0))
							{
								ExposureA = FirstPart;
								ExposureB = TotalBudget - SecondPart;
								SavedSurplus = SurplusB;
								Offset = num6 + 0.5 * TotalBudget;
								num7 = 0.0 - num7;
							}
							else
							{
								ExposureA = SecondPart;
								ExposureB = TotalBudget - FirstPart;
								SavedSurplus = SurplusA;
								Offset = 0.0 - num6 + 0.5 * TotalBudget;
							}
							// num5 receives the position SolveStep settled on; the return is this
							// pair's demand ratio.
							double num9 = SolveStep(ref num8, ref num7, ref num5);
							if (num5 > ExposureA)
							{
								HasLimitHit = true;
							}
							// Only combinations with CombinationLevels equal to 1 can govern. The others
							// still fill Sensitivities and Responses when that storage is in use.
							if (DesignState.CombinationLevels[num2] == 1 && num9 > num)
							{
								BestIndex = num2;
								BestValueB = LowerLimits[num2, num3];
								BestValueA = UpperLimits[num2, num4];
								num = num9;
							}
							// These writes repeat on every call, so after BisectAllocation the
							// arrays hold the last SearchOptimal run's values.
							if (DesignState.CrackingRatiosEnabled != 0)
							{
								Sensitivities[num2, num3, num4] = ExposureB;
								Responses[num2, num3, num4] = LastRate;
							}
						}
					}
				}
				// A ratio of exactly 1.0 still passes.
				if (num > 1.0)
				{
					StatusCode = 3;
				}
			}
		}

		/// <summary>
		/// Finds the smallest ratio between MinRate and MaxRate at which SearchOptimal passes:
		/// MinQuantity is kept if it passes, a failure at MaxQuantity leaves StatusCode 3 with that
		/// run's Best values, and otherwise the range is bisected.
		/// </summary>
		public static void BisectAllocation()
		{
			short num4 = 0;
			double num5 = 0.0;
			double num6 = 0.0;
			CurrentQuantity = MinQuantity;
			CurrentRatio = MinRate;
			HasLimitHit = false;
			SearchOptimal();
			// SearchOptimal sets only 0 or 3, so nonzero here means the minimum fails.
			if (StatusCode != 0)
			{
				CurrentQuantity = MaxQuantity;
				CurrentRatio = MaxRate;
				HasLimitHit = false;
				SearchOptimal();
				if (StatusCode != 3)
				{
					// Bisection runs on ratios: num2 always holds a passing ratio and num a
					// failing one.
					double num = MinQuantity / TotalBudget;
					double num2 = MaxQuantity / TotalBudget;
					do
					{
						// Example: ratios 0.002 and 0.04 first test 0.021; shrinking the 0.038 gap
						// below 5E-05 takes 10 halvings, since 0.038/1024 ≈ 3.7E-05.
						double num3 = 0.5 * (num + num2);
						CurrentQuantity = num3 * TotalBudget;
						HasLimitHit = false;
						SearchOptimal();
						if (StatusCode != 0)
						{
							num = num3;
						}
						else
						{
							// Best values are saved only from passing runs because later failing
							// runs overwrite the shared fields.
							num2 = num3;
							num4 = BestIndex;
							num5 = BestValueA;
							num6 = BestValueB;
						}
					}
					while (!(num2 - num < 5E-05));
					// Restores the saved results and reports the upper end, which passed, rather
					// than the last midpoint tested.
					StatusCode = 0;
					BestIndex = num4;
					BestValueA = num5;
					BestValueB = num6;
					CurrentQuantity = num2 * TotalBudget;
					CurrentRatio = num2;
				}
			}
		}

		/// <summary>
		/// Returns a threshold position for lower value a: for a &gt; 0 a fixed geometric value,
		/// otherwise that value scaled by Q(P−S)/(Q(P−S)+T·S) from CurrentQuantity, PeakCapacity,
		/// SecondaryRate and TotalBudget; with CurrentQuantity 0 that branch gives 0 whenever T·S
		/// is nonzero.
		/// </summary>
		public static double ComputeThreshold(ref double a)
		{
			double result = 0.0;
			if (StageCount == 2)
			{
				if (a > 0.0)
				{
					result = 0.5 * (FirstPart - SecondPart);
				}
				else
				{
					double num = 0.5 * CurrentQuantity * (PeakCapacity - SecondaryRate) * (FirstPart - SecondPart);
					double num2 = CurrentQuantity * (PeakCapacity - SecondaryRate) + TotalBudget * SecondaryRate;
					result = num / num2;
				}
			}
			else
			{
				// With one stage SecondPart is TotalBudget−FirstPart, so num3 equals
				// FirstPart−TotalBudget/2; TotalBudget 200 and FirstPart 40 give −60.
				double num3 = 0.5 * TotalBudget - SecondPart;
				if (a > 0.0)
				{
					result = num3;
				}
				else
				{
					double num4 = CurrentQuantity * num3 * (PeakCapacity - SecondaryRate);
					double num5 = CurrentQuantity * (PeakCapacity - SecondaryRate) + TotalBudget * SecondaryRate;
					result = num4 / num5;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true when value b is within 0.0001 of target a. Otherwise b replaces one bracket
		/// end: above the target it becomes the high end e with position g, at or below it the low
		/// end d with position f; c is the position that produced b.
		/// </summary>
		public static bool UpdateBracket(ref double a, ref double b, ref double c, ref double d, ref double e, ref double f, ref double g)
		{
			checked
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
		}

		/// <summary>
		/// Brackets the position where the net sum reaches target a, capped at 95% of the high end,
		/// and writes it to c. Returns the larger of b over the scaled moment term and a over its
		/// original end value; SearchOptimal supplies a non-negative b.
		/// </summary>
		public static double SolveStep(ref double a, ref double b, ref double c)
		{
			double num14 = 0.0;
			checked
			{
				if (LowerRatio > DesignState.ScalarH - 0.0001)
				{
					LowerRatio = DesignState.ScalarH - 0.0001;
				}
				// Low end: value num2 at position num4, the larger of TotalBudget/Coefficient and
				// where the ExposureB ratio reaches −LowerRatio; num3 keeps the original because
				// UpdateBracket overwrites num2.
				double num2 = -DesignState.ScalarF * ((PeakCapacity - SecondaryRate) * CurrentQuantity + SecondaryRate * TotalBudget);
				double num3 = num2;
				double num4 = TotalBudget / Coefficient;
				double num = DesignState.ScalarH * ExposureB / (DesignState.ScalarH - LowerRatio);
				if (num4 < num)
				{
					num4 = num;
				}
				// High end: value num5 at position 0; num6 keeps the original for the same reason.
				double num5 = DesignState.ScalarE * (MaxCapacity * CurrentQuantity);
				double num6 = num5;
				double num7 = 0.0;
				double num8 = 0.95 * num5;
				bool flag = false;
				double num12;
				double num13;
				// Targets above 95% of the high end are capped there and flagged so the result is
				// reduced below.
				if (a > num8)
				{
					num12 = num8;
					num13 = num8;
					flag = true;
				}
				else
				{
					num12 = a;
					num13 = a;
				}
				// First trial: the position where the ExposureB ratio equals UpperRatio, its value
				// scaled by ScalarF.
				double num9 = DesignState.ScalarH * ExposureB / (DesignState.ScalarH + UpperRatio);
				EvaluateGradient(ref num9, ref num13, ref num14);
				double num10 = DesignState.ScalarF;
				num13 *= num10;
				bool num11 = UpdateBracket(ref num12, ref num13, ref num9, ref num2, ref num5, ref num4, ref num7);
				if (!num11)
				{
					// Second trial uses ScalarS in place of UpperRatio and scales by ScalarE.
					num9 = DesignState.ScalarH * ExposureB / (DesignState.ScalarH + DesignState.ScalarS);
					EvaluateGradient(ref num9, ref num13, ref num14);
					num10 = DesignState.ScalarE;
					num13 *= num10;
					num11 = UpdateBracket(ref num12, ref num13, ref num9, ref num2, ref num5, ref num4, ref num7);
				}
				if (!num11)
				{
					short num15 = 0;
					while (true)
					{
						num15 = (short)(num15 + 1);
						// Even steps take the linear-interpolation estimate and odd steps take the
						// midpoint. The midpoint steps ensure progress when interpolation stalls.
						// The loop has no iteration limit; it also ends once a midpoint step can
						// no longer narrow the bracket.
						short num16 = (short)(num15 % 2);
						bool flag2 = false;
						if (num16 == 0)
						{
							// False position: the position where the line through (num4, num2) and
							// (num7, num5) reaches num12; num12 equal to num2 gives num4.
							num9 = (num5 - num12) * num4 + (num12 - num2) * num7;
							num9 /= num5 - num2;
						}
						else
						{
							num9 = 0.5 * (num7 + num4);
							flag2 = num9 == num7 || num9 == num4;
						}
						double num17 = EvaluateGradient(ref num9, ref num13, ref num14);
						// Each loop trial scales its value by GetUnityValue of the returned ratio.
						num10 = SectionConstants.GetUnityValue(ref num17);
						num13 *= num10;
						if (num11 = UpdateBracket(ref num12, ref num13, ref num9, ref num2, ref num5, ref num4, ref num7) || flag2)
						{
							break;
						}
					}
				}
				// LastRate keeps the unscaled moment term before it is scaled by the last factor
				// num10.
				LastRate = num14;
				c = num9;
				num14 = num10 * num14;
				if (flag)
				{
					// Factor is 1 at a=num12 and 0 at a=num6, since num12=0.95·num6; a=0.975·num6
					// gives 20−19·1.0263=0.5.
					num14 *= 20.0 - 19.0 * a / num12;
				}
				// The floor keeps the divisor below positive and the result finite.
				if (num14 < 0.0001)
				{
					num14 = 0.0001;
				}
				double num18 = b / num14;
				// Uses the saved original ends, a/num6 for positive a and a/num3 otherwise, as a
				// lower limit on the returned ratio.
				num = ((!(a <= 0.0)) ? (a / num6) : (a / num3));
				if (num18 < num)
				{
					num18 = num;
				}
				return num18;
			}
		}

		/// <summary>
		/// Converts the stored percentage to a fraction (0.25 becomes 0.0025); unless the plate
		/// allows going below minimum, raises it to ScalarZ for precast plates or ScalarV
		/// otherwise.
		/// </summary>
		public static double GetMinimumRate(short a)
		{
			checked
			{
				double num = DesignState.PlateMinHorizontalRatio[a] / 100.0;
				if (DesignState.PlateAllowBelowMinimum[a] == 0)
				{
					if (DesignState.PlatePrecast[a] != 0)
					{
						if (num < DesignState.ScalarZ)
						{
							num = DesignState.ScalarZ;
						}
					}
					else if (num < DesignState.ScalarV)
					{
						num = DesignState.ScalarV;
					}
				}
				return num;
			}
		}

		/// <summary>
		/// Same rule as GetMinimumRate, but reads PlateMinVerticalRatio and uses the ScalarU floor.
		/// </summary>
		public static double GetMaximumRate(short a)
		{
			checked
			{
				double num = DesignState.PlateMinVerticalRatio[a] / 100.0;
				if (DesignState.PlateAllowBelowMinimum[a] == 0)
				{
					if (DesignState.PlatePrecast[a] != 0)
					{
						if (num < DesignState.ScalarZ)
						{
							num = DesignState.ScalarZ;
						}
					}
					else if (num < DesignState.ScalarU)
					{
						num = DesignState.ScalarU;
					}
				}
				return num;
			}
		}

		/// <summary>
		/// Resets the trial and best fields and raises MinRate and MinQuantity to the rates the
		/// extreme level-1 force limits need, setting StatusCode 3 when either exceeds MaxRate; it
		/// never clears StatusCode, relying on the caller's reset.
		/// </summary>
		public static void InitializeBounds()
		{
			MinQuantity = MinRate * TotalBudget;
			MaxQuantity = MaxRate * TotalBudget;
			// Starting at 0, num tracks only positive column-1 values and num2 only negative
			// column-2 values; if none qualify they stay 0 and the matching index stays 0.
			double num = 0.0;
			double num2 = 0.0;
			CurrentQuantity = 0.0;
			CurrentRatio = 0.0;
			checked
			{
				BestIndex = 0;
				BestValueA = 0.0;
				BestValueB = 0.0;
				short num5 = default(short);
				short num6 = default(short);
				short combinationCount = DesignState.CombinationCount;
				for (short num7 = 1; num7 <= combinationCount; num7 = (short)(num7 + 1))
				{
					if (DesignState.CombinationLevels[num7] == 1)
					{
						if (num < LowerLimits[num7, 1])
						{
							num = LowerLimits[num7, 1];
							num5 = num7;
						}
						if (num2 > LowerLimits[num7, 2])
						{
							num2 = LowerLimits[num7, 2];
							num6 = num7;
						}
					}
				}
				// Both extremes are inflated by 0.01% before sizing.
				num2 *= 1.0001;
				num *= 1.0001;
				// Needed rate for the most negative value: its magnitude over
				// ScalarF·ScalarM·TotalBudget, converted through SecondaryRate and PeakCapacity.
				double num8 = (0.0 - num2) / (DesignState.ScalarF * DesignState.ScalarM * TotalBudget);
				double num9 = (num8 - SecondaryRate) / (PeakCapacity - SecondaryRate);
				if (num9 > MaxRate)
				{
					StatusCode = 3;
					// On failure only BestIndex and BestValueB are set; BestValueA stays 0 from
					// the reset.
					BestIndex = num6;
					BestValueB = num2;
				}
				else
				{
					double num10 = num9 * TotalBudget;
					if (num10 > MinQuantity)
					{
						MinRate = num9;
						MinQuantity = num10;
					}
					// Needed rate for the most positive value, with a further 1% margin.
					num9 = 1.01 * num / (DesignState.ScalarE * TotalBudget * MaxCapacity);
					if (num9 > MaxRate)
					{
						StatusCode = 3;
						BestIndex = num5;
						BestValueB = num;
					}
					else
					{
						num10 = num9 * TotalBudget;
						if (num10 > MinQuantity)
						{
							MinRate = num9;
							MinQuantity = num10;
						}
						// Computed only when both checks pass; SearchOptimal reads them through
						// SavedSurplus.
						SurplusA = SectionConstants.ComputeShearCoefficient(ref FirstPart);
						SurplusB = SectionConstants.ComputeShearCoefficient(ref SecondPart);
					}
				}
			}
		}

		/// <summary>
		/// Allocates and zeroes the result arrays, then for each plate runs a first pass with cover
		/// columns 1 and 3 and the horizontal ratios, and a second with columns 2 and 4 and the
		/// vertical ratios; each pass keeps the larger of flexure and shear-derived areas.
		/// NoOptimization keeps the JIT from optimizing this method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunAnalysis()
		{
			checked
			{
				int num18 = default(int);
				bool flag3 = default(bool);
				float num16 = default(float);
				float num6 = default(float);
				float num5 = default(float);
				float num7 = default(float);
				float num9 = default(float);
				float num11 = default(float);
				float num12 = default(float);
				float num17 = default(float);
				float num3 = default(float);
				float num2 = default(float);
				float num13 = default(float);
				float num4 = default(float);
				float num14 = default(float);
				double num15 = default(double);
				double z = default(double);
				// Sizes are PlateCount+1 and CombinationCount+1 because indexing starts at 1;
				// second dimensions of 3 or 4 likewise hold columns 1–2 or 1–3.
				DesignState.PlateFlexureAreaH = new double[DesignState.PlateCount + 1];
				DesignState.PlateFlexureRatioH = new float[DesignState.PlateCount + 1];
				DesignState.PlateFlexureCombinationH = new short[DesignState.PlateCount + 1];
				DesignState.PlateMomentH = new double[DesignState.PlateCount + 1];
				DesignState.PlateAxialH = new double[DesignState.PlateCount + 1];
				DesignState.PlateFlexureStatusH = new short[DesignState.PlateCount + 1];
				DesignState.PlateFlexureAreaV = new double[DesignState.PlateCount + 1];
				DesignState.PlateFlexureRatioV = new float[DesignState.PlateCount + 1];
				DesignState.PlateFlexureCombinationV = new short[DesignState.PlateCount + 1];
				DesignState.PlateMomentV = new double[DesignState.PlateCount + 1];
				DesignState.PlateAxialV = new double[DesignState.PlateCount + 1];
				DesignState.PlateFlexureStatusV = new short[DesignState.PlateCount + 1];
				LowerLimits = new double[DesignState.CombinationCount + 1, 3];
				UpperLimits = new double[DesignState.CombinationCount + 1, 3];
				DesignState.PlateShearSteelAreas = new double[DesignState.PlateCount + 1, 4];
				DesignState.PlateShearSteelRatios = new double[DesignState.PlateCount + 1, 4];
				DesignState.PlateShearCombinations = new short[DesignState.PlateCount + 1, 4];
				DesignState.PlateShears = new double[DesignState.PlateCount + 1, 4];
				DesignState.PlateShearCapacities = new double[DesignState.PlateCount + 1, 4];
				DesignState.PlateShearStatuses = new short[DesignState.PlateCount + 1, 4];
				DesignState.PlateSteelAreas = new double[DesignState.PlateCount + 1, 3];
				DesignState.PlateSteelRatios = new double[DesignState.PlateCount + 1, 3];
				DesignState.PlateCombinations = new short[DesignState.PlateCount + 1, 3];
				DesignState.PlateStatuses = new short[DesignState.PlateCount + 1, 3];
				if (DesignState.CrackingRatiosEnabled != 0)
				{
					Sensitivities = new double[DesignState.CombinationCount + 1, 3, 3];
					Responses = new double[DesignState.CombinationCount + 1, 3, 3];
					DesignState.MatrixG = new float[DesignState.PlateCount + 1, DesignState.CombinationCount + 1];
					DesignState.MatrixH = new float[DesignState.PlateCount + 1, DesignState.CombinationCount + 1];
				}
				// num becomes the first level-1 combination, the default in every result slot; 0
				// means none exists.
				short num = 0;
				short num27 = DesignState.CombinationCount;
				for (short num28 = 1; num28 <= num27; num28 = (short)(num28 + 1))
				{
					if (DesignState.CombinationLevels[num28] == 1)
					{
						num = num28;
						break;
					}
				}
				short num29 = DesignState.ProgressStep;
				short num30 = DesignState.PlateCount;
				for (short num31 = 1; num31 <= num30; num31 = (short)(num31 + 1))
				{
					DesignState.PlateFlexureAreaH[num31] = 0.0;
					DesignState.PlateFlexureRatioH[num31] = 0f;
					DesignState.PlateFlexureCombinationH[num31] = num;
					DesignState.PlateMomentH[num31] = 0.0;
					DesignState.PlateAxialH[num31] = 0.0;
					DesignState.PlateFlexureStatusH[num31] = 0;
					DesignState.PlateFlexureAreaV[num31] = 0.0;
					DesignState.PlateFlexureRatioV[num31] = 0f;
					DesignState.PlateFlexureCombinationV[num31] = num;
					DesignState.PlateMomentV[num31] = 0.0;
					DesignState.PlateAxialV[num31] = 0.0;
					DesignState.PlateFlexureStatusV[num31] = 0;
					for (byte b = 1; b <= 3; b = (byte)(b + 1))
					{
						DesignState.PlateShearSteelAreas[num31, b] = 0.0;
						DesignState.PlateShearSteelRatios[num31, b] = 0.0;
						DesignState.PlateShearCombinations[num31, b] = num;
						DesignState.PlateShears[num31, b] = 0.0;
						DesignState.PlateShearCapacities[num31, b] = 0.0;
						DesignState.PlateShearStatuses[num31, b] = 0;
					}
					for (byte b = 1; b <= 2; b = (byte)(b + 1))
					{
						DesignState.PlateSteelAreas[num31, b] = 0.0;
						DesignState.PlateSteelRatios[num31, b] = 0.0;
						DesignState.PlateCombinations[num31, b] = num;
						DesignState.PlateStatuses[num31, b] = 0;
					}
				}
				// Raised after the arrays are reset, so a caller that catches the error finds
				// zeroed results.
				if (num == 0)
				{
					DesignState.ErrorMessage = "There is no ultimate-load combination defined";
					Information.Err().Clear();
					Information.Err().Raise(6, null, null, null, null);
				}
				short num32 = DesignState.PlateCount;
				for (short num33 = 1; num33 <= num32; num33 = (short)(num33 + 1))
				{
					// Each plate restarts the progress step from its saved value and advances it
					// twice, once per pass.
					DesignState.ProgressStep = num29;
					string text = num33 + "/" + DesignState.PlateCount;
					DesignState.UpdateCounter(ref text);
					// DoEvents processes pending UI messages between plates.
					Application.DoEvents();
					DesignState.WaitWhileSuspended();
					TotalBudget = DesignState.PlateThickness[num33] * DesignState.LengthFactor;
					MaxCapacity = DesignState.PlateYieldStrength[num33] * DesignState.StressFactor;
					if (MaxCapacity > DesignState.ScalarN)
					{
						MaxCapacity = DesignState.ScalarN;
					}
					MaxCapacity *= DesignState.ScalarD;
					PeakCapacity = DesignState.PlateYieldStrength[num33] * DesignState.StressFactor;
					if (PeakCapacity > DesignState.ScalarO)
					{
						PeakCapacity = DesignState.ScalarO;
					}
					PeakCapacity *= DesignState.ScalarD;
					ScaleFactor = DesignState.ScalarD * DesignState.PlateSteelModulus[num33] * DesignState.StressFactor;
					UpperRatio = MaxCapacity / ScaleFactor;
					LowerRatio = PeakCapacity / ScaleFactor;
					DesignState.ScalarDouble = DesignState.PlateConcreteStrength[num33] * DesignState.StressFactor;
					float num34 = StrengthFactors.ComputeStressBlockAlpha((float)DesignState.ScalarDouble);
					Coefficient = StrengthFactors.ComputeStressBlockBeta((float)DesignState.ScalarDouble);
					SecondaryRate = num34 * DesignDefaults.GetConcreteFactor(DesignState.PlatePrecast[num33]) * DesignState.ScalarDouble;
					Scale = 1.0;
					StageCount = DesignState.PlateCurtains[num33];
					// First GetSectionLimits call (index 1); its outputs feed the pass-1 shear
					// values and, through num11, num12 and num35, ComputeDefaultRatio in pass 2.
					byte b3 = DesignState.DataSource.GetSectionLimits(num33, 1, ref num18, ref flag3, ref num16, ref num6, ref num5, ref num7, ref num9, ref num11, ref num12);
					if (b3 == 1)
					{
						DesignState.ErrorMessage = "";
						Information.Err().Clear();
						Information.Err().Raise(6, null, null, null, null);
					}
					// num35 is a quantity rescaled by StressFactor/MaxCapacity and
					// AreaPerLengthFactor; num16 becomes the larger of its two rate inputs.
					double num35 = (double)num5 * (DesignState.StressFactor / MaxCapacity) / DesignState.AreaPerLengthFactor;
					num6 = (float)((double)num6 * (DesignState.StressFactor / MaxCapacity));
					num16 = (float)DesignSearch.Maximum(num16, num6);
					num11 = (float)(num11 * DesignState.LengthFactor * DesignState.ScalarAJ);
					num12 = (float)(num12 * DesignState.LengthFactor * DesignState.ScalarAJ);
					DesignState.ProgressStep = (short)(DesignState.ProgressStep + 1);
					StatusCode = 0;
					// Checks run in order and each overwrites StatusCode, so the last failure
					// wins: covers 150 and 60 with two curtains in thickness 200 exceed 199.9999
					// and give 5, and MinRate above MaxRate would then replace it with 6.
					FirstPart = DesignState.PlateCovers[num33, 1] * DesignState.LengthFactor;
					if (FirstPart < 1.0)
					{
						FirstPart = 1.0;
					}
					if (StageCount == 2)
					{
						SecondPart = DesignState.PlateCovers[num33, 3] * DesignState.LengthFactor;
						if (SecondPart < 1.0)
						{
							SecondPart = 1.0;
						}
						if (FirstPart + SecondPart > TotalBudget - 0.0001)
						{
							StatusCode = 5;
						}
					}
					else
					{
						// With one curtain SecondPart is measured from the opposite face, and a
						// thickness above ScalarT needs PlateOneCurtainInThickWalls set.
						SecondPart = TotalBudget - FirstPart;
						if (DesignState.PlateOneCurtainInThickWalls[num33] == 0 && TotalBudget > DesignState.ScalarT + 0.0001)
						{
							StatusCode = 2;
						}
					}
					if (FirstPart >= TotalBudget - 0.0001 || SecondPart >= TotalBudget - 0.0001)
					{
						StatusCode = 4;
					}
					MinRate = GetMinimumRate(num33);
					MaxRate = (double)DesignState.PlateMaxHorizontalRatio[num33] / 100.0;
					if (MinRate > MaxRate)
					{
						StatusCode = 6;
					}
					// Forces are loaded and the search run only when the checks pass; otherwise
					// area stays 0 and the status is recorded.
					if (StatusCode == 0)
					{
						short num36 = DesignState.CombinationCount;
						for (short num37 = 1; num37 <= num36; num37 = (short)(num37 + 1))
						{
							byte b4 = DesignState.DataSource.GetSectionForces(num33, num37, ref num17, ref num3, ref num2, ref num13, ref num4, ref num14);
							if (b4 == 1)
							{
								DesignState.ErrorMessage = "";
								Information.Err().Clear();
								Information.Err().Raise(6, null, null, null, null);
							}
							// Force values feed LowerLimits and moment values UpperLimits, one
							// two-column bound pair per combination.
							double num38 = num17 * DesignState.ForcePerLengthFactor;
							double num39 = num3 * DesignState.ForcePerLengthFactor;
							double num40 = num2 * DesignState.ForcePerLengthFactor;
							ComputeBounds(ref num38, ref num39, ref num40, ref LowerLimits[num37, 1], ref LowerLimits[num37, 2]);
							num38 = num13 * DesignState.MomentPerLengthFactor;
							num39 = num4 * DesignState.MomentPerLengthFactor;
							num40 = num14 * DesignState.MomentPerLengthFactor;
							ComputeBounds(ref num38, ref num39, ref num40, ref UpperLimits[num37, 1], ref UpperLimits[num37, 2]);
						}
						// InitializeBounds may set StatusCode 3, which skips BisectAllocation and
						// records a zero quantity with status 3.
						InitializeBounds();
						if (DesignState.PlateAllowBelowMinimum[num33] == 1)
						{
							// Setting num16 to 0 leaves num35 alone to size the column-1 shear
							// area.
							num16 = 0f;
						}
						DesignState.PlateShearSteelAreas[num33, 1] = DesignSearch.Maximum(num35, num16 * TotalBudget) * DesignState.AreaPerLengthFactor;
						DesignState.PlateShearSteelRatios[num33, 1] = DesignSearch.Maximum(num16, num35 / TotalBudget) * 100.0;
						DesignState.PlateShears[num33, 1] = num7;
						DesignState.PlateShearCapacities[num33, 1] = num9;
						// This cast is inside a checked block, so a combination number outside the
						// short range throws OverflowException.
						DesignState.PlateShearCombinations[num33, 1] = (short)num18;
						if (flag3)
						{
							DesignState.PlateShearStatuses[num33, 1] = 0;
						}
						else
						{
							DesignState.PlateShearStatuses[num33, 1] = 3;
						}
						if (StatusCode == 0)
						{
							BisectAllocation();
						}
						// num15 and z are set here and in the failing branch, so the second pass
						// can reuse them.
						if (DesignState.CrackingRatiosEnabled != 0)
						{
							num15 = DesignState.PlateConcreteModulus[num33] * DesignState.StressFactor;
							z = DesignState.PlateUnitWeight[num33] * DesignState.DensityFactor;
							short num42 = DesignState.CombinationCount;
							for (short num43 = 1; num43 <= num42; num43 = (short)(num43 + 1))
							{
								DesignState.MatrixG[num33, num43] = 1f;
								DesignState.MatrixH[num33, num43] = 1f;
								for (short b2 = 1; b2 <= 2; b2 = (short)(b2 + 1))
								{
									for (short num44 = 1; num44 <= 2; num44 = (short)(num44 + 1))
									{
										// CurrentQuantity / StageCount is the per-layer quantity;
										// MatrixH keeps the SelectBounded combination over all
										// four bound pairs, while MatrixG stays 1.
										double arg4 = StrengthFactors.ComputeReductionFactor(DesignState.ScalarDouble, num15, z, MaxCapacity, ScaleFactor, Coefficient, TotalBudget, CurrentQuantity / (double)StageCount, Sensitivities[num43, b2, num44], Responses[num43, b2, num44], LowerLimits[num43, b2], UpperLimits[num43, num44], DesignState.CombinationLevels[num43]);
										DesignState.MatrixH[num33, num43] = (float)DesignSearch.SelectBounded(DesignState.MatrixH[num33, num43], arg4);
									}
								}
							}
						}
						DesignState.PlateFlexureAreaH[num33] = CurrentQuantity * DesignState.AreaPerLengthFactor;
						DesignState.PlateFlexureRatioH[num33] = (float)(CurrentRatio * 100.0);
						DesignState.PlateFlexureCombinationH[num33] = BestIndex;
						DesignState.PlateMomentH[num33] = BestValueA / DesignState.MomentPerLengthFactor;
						DesignState.PlateAxialH[num33] = BestValueB / DesignState.ForcePerLengthFactor;
						DesignState.PlateFlexureStatusH[num33] = StatusCode;
					}
					else
					{
						DesignState.PlateFlexureStatusH[num33] = StatusCode;
						if (DesignState.CrackingRatiosEnabled != 0)
						{
							num15 = DesignState.PlateConcreteModulus[num33] * DesignState.StressFactor;
							z = DesignState.PlateUnitWeight[num33] * DesignState.DensityFactor;
							short num51 = DesignState.CombinationCount;
							for (short num52 = 1; num52 <= num51; num52 = (short)(num52 + 1))
							{
								DesignState.MatrixG[num33, num52] = 1f;
								DesignState.MatrixH[num33, num52] = 1f;
							}
						}
					}
					// The larger of flexure and shear area is kept; a failed flexure pass leaves
					// 0, so a positive shear area wins, and a status 3 from either source is still
					// forced below.
					if (DesignState.PlateFlexureAreaH[num33] < DesignState.PlateShearSteelAreas[num33, 1])
					{
						DesignState.PlateSteelAreas[num33, 1] = DesignState.PlateShearSteelAreas[num33, 1];
						DesignState.PlateSteelRatios[num33, 1] = DesignState.PlateShearSteelRatios[num33, 1];
						DesignState.PlateCombinations[num33, 1] = DesignState.PlateShearCombinations[num33, 1];
						DesignState.PlateStatuses[num33, 1] = DesignState.PlateShearStatuses[num33, 1];
					}
					else
					{
						DesignState.PlateSteelAreas[num33, 1] = DesignState.PlateFlexureAreaH[num33];
						DesignState.PlateSteelRatios[num33, 1] = DesignState.PlateFlexureRatioH[num33];
						DesignState.PlateCombinations[num33, 1] = DesignState.PlateFlexureCombinationH[num33];
						DesignState.PlateStatuses[num33, 1] = DesignState.PlateFlexureStatusH[num33];
					}
					if (DesignState.PlateShearStatuses[num33, 1] == 3 || DesignState.PlateFlexureStatusH[num33] == 3)
					{
						DesignState.PlateStatuses[num33, 1] = 3;
					}
					// The second pass repeats the design with PlateCovers columns 2 and 4 and the
					// GetMaximumRate floor.
					DesignState.ProgressStep = (short)(DesignState.ProgressStep + 1);
					StatusCode = 0;
					FirstPart = DesignState.PlateCovers[num33, 2] * DesignState.LengthFactor;
					if (FirstPart < 1.0)
					{
						FirstPart = 1.0;
					}
					if (StageCount == 2)
					{
						SecondPart = DesignState.PlateCovers[num33, 4] * DesignState.LengthFactor;
						if (SecondPart < 1.0)
						{
							SecondPart = 1.0;
						}
						if (FirstPart + SecondPart > TotalBudget - 0.0001)
						{
							StatusCode = 5;
						}
					}
					else
					{
						SecondPart = TotalBudget - FirstPart;
						if (DesignState.PlateOneCurtainInThickWalls[num33] == 0 && TotalBudget > DesignState.ScalarT + 0.0001)
						{
							StatusCode = 2;
						}
					}
					if (FirstPart >= TotalBudget - 0.0001 || SecondPart >= TotalBudget - 0.0001)
					{
						StatusCode = 4;
					}
					// Pass 2 takes its floor from GetMaximumRate and its cap from
					// PlateMaxVerticalRatio.
					MinRate = GetMaximumRate(num33);
					// Shear column 2 comes from ComputeDefaultRatio using the first
					// GetSectionLimits outputs still held in num11, num12 and num35.
					num16 = (float)SectionConstants.ComputeDefaultRatio(num33, num11, num12, num35);
					num35 = (double)num16 * TotalBudget;
					DesignState.PlateShearSteelAreas[num33, 2] = num35 * DesignState.AreaPerLengthFactor;
					DesignState.PlateShearSteelRatios[num33, 2] = (double)num16 * 100.0;
					DesignState.PlateShears[num33, 2] = 0.0;
					DesignState.PlateShearCapacities[num33, 2] = 0.0;
					DesignState.PlateShearCombinations[num33, 2] = (short)num18;
					DesignState.PlateShearStatuses[num33, 2] = 0;
					MaxRate = (double)DesignState.PlateMaxVerticalRatio[num33] / 100.0;
					if (MinRate > MaxRate)
					{
						StatusCode = 6;
					}
					if (StatusCode == 0)
					{
						short num45 = DesignState.CombinationCount;
						for (short num46 = 1; num46 <= num45; num46 = (short)(num46 + 1))
						{
							byte b5 = DesignState.DataSource.GetSectionForces(num33, num46, ref num17, ref num3, ref num2, ref num13, ref num4, ref num14);
							if (b5 == 1)
							{
								DesignState.ErrorMessage = "";
								Information.Err().Clear();
								Information.Err().Raise(6, null, null, null, null);
							}
							double num39 = num17 * DesignState.ForcePerLengthFactor;
							// Here the first two values are swapped relative to pass 1:
							// ComputeBounds receives num3 as a and num17 as b.
							double num38 = num3 * DesignState.ForcePerLengthFactor;
							double num40 = num2 * DesignState.ForcePerLengthFactor;
							ComputeBounds(ref num38, ref num39, ref num40, ref LowerLimits[num46, 1], ref LowerLimits[num46, 2]);
							num39 = num13 * DesignState.MomentPerLengthFactor;
							num38 = num4 * DesignState.MomentPerLengthFactor;
							num40 = num14 * DesignState.MomentPerLengthFactor;
							ComputeBounds(ref num38, ref num39, ref num40, ref UpperLimits[num46, 1], ref UpperLimits[num46, 2]);
						}
						InitializeBounds();
						if (StatusCode == 0)
						{
							BisectAllocation();
						}
						if (DesignState.CrackingRatiosEnabled != 0)
						{
							// MatrixH is not reset before this pass, so SelectBounded combines
							// these results with the first pass's.
							short num48 = DesignState.CombinationCount;
							for (short num49 = 1; num49 <= num48; num49 = (short)(num49 + 1))
							{
								for (short b2 = 1; b2 <= 2; b2 = (short)(b2 + 1))
								{
									for (short num50 = 1; num50 <= 2; num50 = (short)(num50 + 1))
									{
										double arg5 = StrengthFactors.ComputeReductionFactor(DesignState.ScalarDouble, num15, z, MaxCapacity, ScaleFactor, Coefficient, TotalBudget, CurrentQuantity / (double)StageCount, Sensitivities[num49, b2, num50], Responses[num49, b2, num50], LowerLimits[num49, b2], UpperLimits[num49, num50], DesignState.CombinationLevels[num49]);
										DesignState.MatrixH[num33, num49] = (float)DesignSearch.SelectBounded(DesignState.MatrixH[num33, num49], arg5);
									}
								}
							}
						}
						DesignState.PlateFlexureAreaV[num33] = CurrentQuantity * DesignState.AreaPerLengthFactor;
						DesignState.PlateFlexureRatioV[num33] = (float)(CurrentRatio * 100.0);
						DesignState.PlateFlexureCombinationV[num33] = BestIndex;
						DesignState.PlateMomentV[num33] = BestValueA / DesignState.MomentPerLengthFactor;
						DesignState.PlateAxialV[num33] = BestValueB / DesignState.ForcePerLengthFactor;
						DesignState.PlateFlexureStatusV[num33] = StatusCode;
					}
					else
					{
						DesignState.PlateFlexureStatusV[num33] = StatusCode;
					}
					// A passing second pass is marked 1 when its ratio reaches ScalarX and the
					// latest search set HasLimitHit.
					if (DesignState.PlateFlexureStatusV[num33] == 0 && CurrentRatio >= DesignState.ScalarX && HasLimitHit)
					{
						DesignState.PlateFlexureStatusV[num33] = 1;
					}
					if (DesignState.PlateFlexureAreaV[num33] < DesignState.PlateShearSteelAreas[num33, 2])
					{
						DesignState.PlateSteelAreas[num33, 2] = DesignState.PlateShearSteelAreas[num33, 2];
						DesignState.PlateSteelRatios[num33, 2] = DesignState.PlateShearSteelRatios[num33, 2];
						DesignState.PlateCombinations[num33, 2] = DesignState.PlateShearCombinations[num33, 2];
						DesignState.PlateStatuses[num33, 2] = DesignState.PlateShearStatuses[num33, 2];
					}
					else
					{
						DesignState.PlateSteelAreas[num33, 2] = DesignState.PlateFlexureAreaV[num33];
						DesignState.PlateSteelRatios[num33, 2] = DesignState.PlateFlexureRatioV[num33];
						DesignState.PlateCombinations[num33, 2] = DesignState.PlateFlexureCombinationV[num33];
						DesignState.PlateStatuses[num33, 2] = DesignState.PlateFlexureStatusV[num33];
					}
					if (DesignState.PlateShearStatuses[num33, 2] == 3 || DesignState.PlateFlexureStatusV[num33] == 3)
					{
						DesignState.PlateStatuses[num33, 2] = 3;
					}
					// Second GetSectionLimits call (index 2) fills shear column 3, which divides
					// by num12 instead of TotalBudget.
					byte b6 = DesignState.DataSource.GetSectionLimits(num33, 2, ref num18, ref flag3, ref num16, ref num6, ref num5, ref num7, ref num9, ref num11, ref num12);
					if (b6 == 1)
					{
						DesignState.ErrorMessage = "";
						Information.Err().Clear();
						Information.Err().Raise(6, null, null, null, null);
					}
					num35 = (double)num5 * (DesignState.StressFactor / MaxCapacity) / DesignState.AreaPerLengthFactor;
					num6 = (float)((double)num6 * (DesignState.StressFactor / MaxCapacity));
					num16 = (float)DesignSearch.Maximum(num16, num6);
					num11 = (float)(num11 * DesignState.LengthFactor * DesignState.ScalarAJ);
					num12 = (float)(num12 * DesignState.LengthFactor * DesignState.ScalarAJ);
					num35 = DesignSearch.Maximum(num35, (double)num16 * num12);
					DesignState.PlateShearSteelAreas[num33, 3] = num35 * DesignState.AreaPerLengthFactor;
					DesignState.PlateShearSteelRatios[num33, 3] = DesignSearch.Maximum(num16, num35 / num12) * 100.0;
					DesignState.PlateShears[num33, 3] = num7;
					DesignState.PlateShearCapacities[num33, 3] = num9;
					DesignState.PlateShearCombinations[num33, 3] = (short)num18;
					if (flag3)
					{
						DesignState.PlateShearStatuses[num33, 3] = 0;
					}
					else
					{
						DesignState.PlateShearStatuses[num33, 3] = 3;
					}
				}
			}
		}
	}
}
