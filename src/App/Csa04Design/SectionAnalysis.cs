/*
 * Searches, plate by plate and in two directions, for the smallest ratio at which the worst active
 * load case gives a demand ratio of at most 1. RunFullAnalysis loads material and cover data into
 * the shared static fields and turns each combination's force and moment components into upper and
 * lower bounds through ComputeBounds. It then lets ComputeLimits raise the lower ratio.
 * BisectNeutralAxis calls FindCriticalCombination at trial ratios, which runs SolveSection on four
 * bound cases per combination. SolveSection brackets the depth at which ComputeForces matches the
 * axial value. Every method works through these statics, so each step depends on fields set by the
 * previous ones.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Csa04Design
{
	[StandardModule]
	internal sealed class SectionAnalysis
	{
		/// <summary>
		/// Thickness of the current plate in analysis units (PlateThickness × LengthFactor); reset
		/// for every plate.
		/// </summary>
		public static double Depth;

		/// <summary>
		/// Yield strength × StressFactor capped at FloatValueKa, then multiplied by SteelFactor;
		/// positive-side strain limit and bounds derive from it.
		/// </summary>
		public static double StressBoundTop;

		/// <summary>
		/// Same as StressBoundTop but capped at FloatValueKb; used for the negative-side bounds.
		/// </summary>
		public static double StressBoundBottom;

		/// <summary>
		/// ReductionFactorA × material factor × DoubleValueKp; multiplies block depth in
		/// ComputeForces and adds to layers lying inside the block.
		/// </summary>
		public static double Capacity;

		public static double ElasticModulus;

		/// <summary>
		/// Lower end of the ratio search; ComputeLimits may raise it, and BisectNeutralAxis
		/// overwrites ResultRatio from it or from the bisection.
		/// </summary>
		public static double LowerRatio;

		public static double UpperRatio;

		/// <summary>
		/// Multiplies a trial depth to get the block depth in ComputeForces; SolveSection divides
		/// Depth by it for the lower position bound.
		/// </summary>
		public static double BlockFactor;

		/// <summary>
		/// 1 or 2 from PlateCurtains; ComputeForces replaces 0 by 1 before dividing by it.
		/// </summary>
		public static short LayerCount;

		/// <summary>
		/// Cover of the first layer, floored at 1.0; with one layer SecondLayerValue is Depth minus
		/// this value.
		/// </summary>
		public static double FirstLayerValue;

		public static double SecondLayerValue;

		/// <summary>
		/// [combination, 1|2]: upper and lower axial bounds from ComputeBounds; row 0 and column 0
		/// are unused.
		/// </summary>
		public static double[,] Strains;

		/// <summary>
		/// [combination, 1|2]: upper and lower moment bounds, filled like Strains.
		/// </summary>
		public static double[,] Stresses;

		/// <summary>
		/// Trial ratio × Depth; ComputeForces and the cracking calls divide it by LayerCount to get
		/// the share per layer.
		/// </summary>
		public static double CurvatureRatio;

		public static double ResultRatio;

		/// <summary>
		/// Combination and bound values that produced the highest ratio in the last
		/// FindCriticalCombination run.
		/// </summary>
		public static short BestCombination;

		public static double BestStress;

		public static double BestStrain;

		/// <summary>
		/// 0 = ok, 2 = one layer in a wall thicker than OneCurtainMaxThickness, 3 = capacity
		/// exceeded, 4 = cover reaches Depth, 5 = covers overlap, 6 = minimum above maximum ratio.
		/// </summary>
		public static short Status;

		/// <summary>
		/// Set when a SolveSection depth passes NearLayerDepth; callers clear it before each
		/// FindCriticalCombination.
		/// </summary>
		public static bool LimitExceeded;

		/// <summary>
		/// Moment from the last ComputeForces call in SolveSection, before the factor and clamp
		/// penalties are applied.
		/// </summary>
		public static double LastResult;

		/// <summary>
		/// [combination, axial bound, moment bound]: FarLayerDepth per case; allocated only when
		/// CrackingRatiosEnabled is nonzero.
		/// </summary>
		public static double[,,] LayerStresses;

		/// <summary>
		/// Same indexing as LayerStresses; holds LastResult per case.
		/// </summary>
		public static double[,,] LayerStrains;

		/// <summary>
		/// LowerRatio × Depth and UpperRatio × Depth, the amounts tried at the ends of the search.
		/// </summary>
		public static double LowerMoment;

		public static double UpperMoment;

		/// <summary>
		/// GetSqrtFactor values computed by ComputeLimits; FindCriticalCombination copies one into
		/// ActiveStiffness by moment sign.
		/// </summary>
		public static double StiffnessB;

		public static double StiffnessA;

		public static double ActiveStiffness;

		/// <summary>
		/// Near and far layer positions measured from the face; FindCriticalCombination swaps them
		/// according to the moment sign.
		/// </summary>
		public static double NearLayerDepth;

		public static double FarLayerDepth;

		/// <summary>
		/// Reference point about which ComputeForces sums moments: half Depth shifted by the
		/// ComputeSlope offset.
		/// </summary>
		public static double CentroidOffset;

		/// <summary>
		/// Strain limits equal to the stress bounds divided by ElasticModulus; ComputeForces clamps
		/// layer strains to [-BottomStrainLimit, TopStrainLimit].
		/// </summary>
		public static double BottomStrainLimit;

		public static double TopStrainLimit;

		public static double ScaleFactor;

		/// <summary>
		/// Widens baseValue by |delta| on each side, but shrinks a side to delta²/|divisor| when
		/// |divisor| exceeds |delta| with the matching sign. Example: base 10, divisor -20, delta 5
		/// gives upper 10 + 25/20 = 11.25 and lower 5. A zero divisor never reaches a division,
		/// because both tests then fail.
		/// </summary>
		public static void ComputeBounds(ref double baseValue, ref double divisor, ref double delta, ref double upper, ref double lower)
		{
			upper = baseValue + Math.Abs(delta);
			double num = divisor + Math.Abs(delta);
			if (num < 0.0)
			{
				upper = baseValue + Math.Abs(delta * delta / divisor);
			}
			lower = baseValue - Math.Abs(delta);
			num = divisor - Math.Abs(delta);
			if (num > 0.0)
			{
				lower = baseValue - Math.Abs(delta * delta / divisor);
			}
		}

		/// <summary>
		/// Sums forces for a linear strain profile that is zero at depth and equals -UltimateStrain
		/// at the face. The block force acts at its mid-depth, and each layer force is strain ×
		/// per-layer amount × ElasticModulus. The return value is the larger unclamped layer
		/// strain, which SolveSection passes to GetUnitFactor.
		/// </summary>
		public static double ComputeForces(ref double depth, ref double force, ref double moment)
		{
			double num = BlockFactor * depth;
			// The block cannot extend past the section, so deep trial positions saturate at Depth
			// × Capacity.
			if (num > Depth)
			{
				num = Depth;
			}
			double num2 = num * Capacity;
			double num3 = CentroidOffset - 0.5 * num;
			if (LayerCount == 0)
			{
				LayerCount = 1;
			}
			double num4 = CurvatureRatio / (double)LayerCount;
			// Example: UltimateStrain 0.003, NearLayerDepth 50, depth 100 gives 0.003 × (50 −
			// 100)/100 = −0.0015 before clamping.
			double num5 = DesignModule.UltimateStrain * (NearLayerDepth - depth) / depth;
			double num6 = num5;
			if (num6 < 0f - BottomStrainLimit)
			{
				num6 = 0f - BottomStrainLimit;
			}
			else if (num6 > TopStrainLimit)
			{
				num6 = TopStrainLimit;
			}
			double num7 = num6 * num4 * ElasticModulus;
			double num8 = CentroidOffset - NearLayerDepth;
			// A layer inside the block also gets Capacity added over its per-layer amount.
			if (NearLayerDepth < num)
			{
				num7 += num4 * Capacity;
			}
			double num9 = num5;
			double num11;
			double num12;
			if (LayerCount == 2)
			{
				double num10 = DesignModule.UltimateStrain * (FarLayerDepth - depth) / depth;
				num6 = num10;
				if (num6 < 0f - BottomStrainLimit)
				{
					num6 = 0f - BottomStrainLimit;
				}
				else if (num6 > TopStrainLimit)
				{
					num6 = TopStrainLimit;
				}
				num11 = num6 * num4 * ElasticModulus;
				num12 = CentroidOffset - FarLayerDepth;
				if (FarLayerDepth < num)
				{
					num11 += num4 * Capacity;
				}
				if (num10 > num5)
				{
					num9 = num10;
				}
			}
			else
			{
				// With one layer the second term drops out of both sums.
				num11 = 0.0;
				num12 = 0.0;
			}
			// Positive force means the layer forces exceed the block force; SolveSection compares
			// this against its bracket values.
			force = num7 + num11 - num2;
			moment = (0.0 - num7) * num8 - num11 * num12 + num2 * num3;
			return num9;
		}

		/// <summary>
		/// Tries each active combination (CombinationLevels == 1) with both strain bounds and both
		/// stress bounds, i.e. four cases. It records the case with the highest ratio, and sets
		/// Status to 3 when that ratio exceeds 1.
		/// </summary>
		public static void FindCriticalCombination()
		{
			// num receives the depth from SolveSection and is compared with NearLayerDepth.
			double num = default(double);
			Status = 0;
			// Starts just below zero so that a combination with ratio 0 is still recorded.
			double maxRatio = -0.0001;
			short num2 = DesignModule.CombinationCount;
			checked
			{
				for (short num3 = 1; num3 <= num2; num3 = (short)unchecked(num3 + 1))
				{
					short num4 = 1;
					do
					{
						double num5 = Strains[num3, num4];
						// The offset depends only on the sign of the axial bound, so it is
						// computed once for both moment bounds.
						double num6 = ComputeSlope(ref num5);
						short num7 = 1;
						do
						{
							double num8 = Stresses[num3, num7];
							// Shifts the moment to the reference point by axial × offset before
							// the sign decides which face is near.
							num8 += num5 * num6;
							// A negative moment flips the geometry, so FirstLayerValue becomes the
							// near layer, and the moment is made positive for SolveSection.
							if (!(num8 >= 0.0))
							{
								NearLayerDepth = FirstLayerValue;
								FarLayerDepth = Depth - SecondLayerValue;
								ActiveStiffness = StiffnessA;
								CentroidOffset = num6 + 0.5 * Depth;
								num8 = 0.0 - num8;
							}
							else
							{
								NearLayerDepth = SecondLayerValue;
								FarLayerDepth = Depth - FirstLayerValue;
								ActiveStiffness = StiffnessB;
								CentroidOffset = 0.0 - num6 + 0.5 * Depth;
							}
							double num9 = SolveSection(ref num5, ref num8, ref num);
							if (num > NearLayerDepth)
							{
								LimitExceeded = true;
							}
							// Every combination is solved, but only those with level 1 can become
							// the governing case.
							if (DesignModule.CombinationLevels[num3] == 1 && num9 > maxRatio)
							{
								BestCombination = num3;
								BestStrain = Strains[num3, num4];
								BestStress = Stresses[num3, num7];
								maxRatio = num9;
							}
							// Detail arrays exist only when CrackingRatiosEnabled is nonzero; they are
							// allocated under the same condition.
							if (DesignModule.CrackingRatiosEnabled != 0)
							{
								LayerStresses[num3, num4, num7] = FarLayerDepth;
								LayerStrains[num3, num4, num7] = LastResult;
							}
							num7 = (short)unchecked(num7 + 1);
						}
						while (num7 <= 2);
						num4 = (short)unchecked(num4 + 1);
					}
					while (num4 <= 2);
				}
				if (maxRatio > 1.0)
				{
					Status = 3;
				}
			}
		}

		/// <summary>
		/// Bisects on the ratio between LowerRatio and UpperRatio, keeping the smallest ratio found
		/// where FindCriticalCombination leaves Status at 0. Each call's best combination and bound
		/// values are saved, because later failing midpoints overwrite them.
		/// </summary>
		public static void BisectNeutralAxis()
		{
			double num = default(double);
			short num3 = default(short);
			double num4 = default(double);
			double num5 = default(double);
			CurvatureRatio = LowerMoment;
			ResultRatio = LowerRatio;
			LimitExceeded = false;
			FindCriticalCombination();
			// If the lower ratio already passes, CurvatureRatio and ResultRatio stay at the lower
			// end and no search is needed.
			if (Status != 0)
			{
				CurvatureRatio = UpperMoment;
				ResultRatio = UpperRatio;
				LimitExceeded = false;
				FindCriticalCombination();
				// If even the upper ratio fails, Status stays 3 and the results are those of the
				// upper trial.
				if (Status != 3)
				{
					// LowerMoment/Depth and UpperMoment/Depth recover the two ratios. Example:
					// 0.0025 to 0.04 spans 0.0375, which needs 10 halvings to fall below 5E-05.
					double num6 = LowerMoment / Depth;
					double num7 = UpperMoment / Depth;
					do
					{
						num = 0.5 * (num6 + num7);
						CurvatureRatio = num * Depth;
						LimitExceeded = false;
						FindCriticalCombination();
						// A failing midpoint raises the lower end; a passing one lowers the upper
						// end.
						if (Status != 0)
						{
							num6 = num;
							continue;
						}
						num3 = BestCombination;
						num4 = BestStress;
						num5 = BestStrain;
						num7 = num;
					}
					while (!(num7 - num6 < 5E-05));
					// The upper end always holds a passing ratio, so Status is reset and the saved
					// best values are restored.
					Status = 0;
					BestCombination = num3;
					BestStress = num4;
					BestStrain = num5;
					CurvatureRatio = num7 * Depth;
					ResultRatio = num7;
				}
			}
		}

		/// <summary>
		/// Returns the offset between the reference point and mid-depth. For a positive axial bound
		/// it uses the geometric layer offset; otherwise it scales that offset by the layer term's
		/// share of a weighted sum with the Depth × Capacity term. Example with one layer: Depth
		/// 200 and FirstLayerValue 50 give SecondLayerValue 150 and offset 100 − 150 = −50; with
		/// CurvatureRatio 0 the negative branch gives 0.
		/// </summary>
		public static double ComputeSlope(ref double force)
		{
			double num = 0.0;
			double num2;
			double num3;
			if (LayerCount == 2)
			{
				if (force > 0.0)
				{
					num = 0.5 * (FirstLayerValue - SecondLayerValue);
				}
				else
				{
					num2 = 0.5 * CurvatureRatio * (StressBoundBottom - Capacity) * (FirstLayerValue - SecondLayerValue);
					num3 = CurvatureRatio * (StressBoundBottom - Capacity) + Depth * Capacity;
					num = num2 / num3;
				}
			}
			else
			{
				num3 = 0.5 * Depth - SecondLayerValue;
				if (force > 0.0)
				{
					num = num3;
				}
				else
				{
					num2 = CurvatureRatio * num3 * (StressBoundBottom - Capacity);
					num3 = CurvatureRatio * (StressBoundBottom - Capacity) + Depth * Capacity;
					num = num2 / num3;
				}
			}
			return num;
		}

		/// <summary>
		/// Returns true when value is within 1E-4 of target. Otherwise it moves the high or low
		/// bracket end, with its position, to this sample, so the target stays between lowValue and
		/// highValue.
		/// </summary>
		public static bool UpdateBracket(ref double target, ref double value, ref double position, ref double lowValue, ref double highValue, ref double lowPosition, ref double highPosition)
		{
			bool result = true;
			if (!(Math.Abs(target - value) <= 0.0001))
			{
				result = false;
				if (value > target)
				{
					highValue = value;
					highPosition = position;
				}
				else
				{
					lowValue = value;
					lowPosition = position;
				}
			}
			return result;
		}

		/// <summary>
		/// Finds the depth at which ComputeForces, times a factor, matches the axial value, then
		/// returns the larger of moment demand/capacity and axial/bound ratio. The depth is
		/// returned through the depth argument. The first two trials use fixed strains at the far
		/// layer; after that the bracket is refined.
		/// </summary>
		public static double SolveSection(ref double force, ref double moment, ref double depth)
		{
			double num = default(double);
			// BottomStrainLimit is kept below UltimateStrain so that the num10 denominator below
			// stays positive.
			if (BottomStrainLimit > DesignModule.UltimateStrain - 0.0001)
			{
				BottomStrainLimit = DesignModule.UltimateStrain - 0.0001;
			}
			// Negative-side axial bound; kept in num12 because num11 is moved as a bracket end.
			double num11 = 0.0 - DesignModule.FloatValueJs * ((StressBoundBottom - Capacity) * CurvatureRatio + Capacity * Depth);
			double num12 = num11;
			// The low bracket position starts at the depth where the block fills the section, or
			// deeper where the far layer would reach -BottomStrainLimit.
			double num13 = Depth / BlockFactor;
			double num10 = DesignModule.UltimateStrain * FarLayerDepth / (DesignModule.UltimateStrain - BottomStrainLimit);
			if (num13 < num10)
			{
				num13 = num10;
			}
			// Positive-side bound; num16 = 0 is its position, and num15 keeps the value for the
			// final axial ratio.
			double num14 = DesignModule.FloatValueJr * (StressBoundTop * CurvatureRatio);
			double num15 = num14;
			double num16 = 0;
			double num17 = 0.95 * num14;
			bool flag = false;
			double clamped;
			// Axial values above 95% of the positive bound are capped, and flag records the cap
			// for the moment penalty.
			if (force <= num17)
			{
				clamped = force;
			}
			else
			{
				clamped = num17;
				flag = true;
			}
			// Depth at which the far layer strain is exactly TopStrainLimit: solving
			// UltimateStrain × (Far − c)/c = TopStrainLimit for c.
			double num18 = DesignModule.UltimateStrain * FarLayerDepth / (DesignModule.UltimateStrain + TopStrainLimit);
			ComputeForces(ref num18, ref num17, ref num);
			double num8 = DesignModule.FloatValueJs;
			num17 *= num8;
			bool num9;
			if (!(num9 = UpdateBracket(ref clamped, ref num17, ref num18, ref num11, ref num14, ref num13, ref num16)))
			{
				// Second trial: the depth at which the far layer strain equals FloatValueKf, with
				// the FloatValueJr factor.
				num18 = DesignModule.UltimateStrain * FarLayerDepth / (DesignModule.UltimateStrain + DesignModule.FloatValueKf);
				ComputeForces(ref num18, ref num17, ref num);
				num8 = DesignModule.FloatValueJr;
				num17 *= num8;
				num9 = UpdateBracket(ref clamped, ref num17, ref num18, ref num11, ref num14, ref num13, ref num16);
			}
			if (!num9)
			{
				short num3 = 0;
				do
				{
					num3 = checked((short)(num3 + 1));
					// Odd passes take the bracket midpoint and even passes interpolate linearly.
					// Example: low −100 at 300, high 50 at 0, target 0 gives (50 × 300 + 100 ×
					// 0)/150 = 100. num3 is a checked short, so an endless search ends with an
					// overflow after 32767 passes.
					short num5 = checked((short)(num3 % 2));
					if (num5 == 0)
					{
						num18 = (num14 - clamped) * num13 + (clamped - num11) * num16;
						num18 /= num14 - num11;
					}
					else
					{
						num18 = 0.5 * (num16 + num13);
					}
					double num4 = ComputeForces(ref num18, ref num17, ref num);
					num8 = Factors.GetUnitFactor(ref num4);
					num17 *= num8;
					num9 = UpdateBracket(ref clamped, ref num17, ref num18, ref num11, ref num14, ref num13, ref num16);
				}
				while (!num9);
			}
			// depth receives the position of the sample that met the tolerance.
			LastResult = num;
			depth = num18;
			num *= num8;
			if (flag)
			{
				// Penalises capped axial values. At force equal to clamped the multiplier is 1,
				// and at 1.05 × clamped it is 20 − 19.95 = 0.05. Past 20/19 × clamped it turns
				// negative and the 1E-4 floor applies.
				num *= 20.0 - 19.0 * force / clamped;
			}
			if (num < 0.0001)
			{
				num = 0.0001;
			}
			// Moment demand over capacity; the larger axial ratio replaces it when it governs.
			double num7 = moment / num;
			double num6;
			if (force <= 0.0)
			{
				num6 = force / num12;
			}
			else
			{
				num6 = force / num15;
			}
			if (num7 < num6)
			{
				num7 = num6;
			}
			return num7;
		}

		/// <summary>
		/// Converts the percentage to a ratio. When PlateAllowBelowMinimum is 0, a floor applies:
		/// FloatValueKo if PlatePrecast is set, otherwise FloatValueKk.
		/// </summary>
		public static double GetMinimumHorizontalRatio(short index)
		{
			// Example: a stored 0.25 becomes 0.0025 before the floor is checked.
			double num = DesignModule.PlateMinHorizontalRatio[index] / 100.0;
			if (DesignModule.PlateAllowBelowMinimum[index] == 0)
			{
				if (DesignModule.PlatePrecast[index] != 0)
				{
					if (num < DesignModule.FloatValueKo)
					{
						num = DesignModule.FloatValueKo;
					}
				}
				else if (num < DesignModule.FloatValueKk)
				{
					num = DesignModule.FloatValueKk;
				}
			}
			return num;
		}

		/// <summary>
		/// Follows GetMinimumHorizontalRatio except that the floor for a plate that is not precast
		/// is FloatValueKj.
		/// </summary>
		public static double GetMinimumVerticalRatio(short index)
		{
			double num = DesignModule.PlateMinVerticalRatio[index] / 100.0;
			if (DesignModule.PlateAllowBelowMinimum[index] == 0)
			{
				if (DesignModule.PlatePrecast[index] != 0)
				{
					if (num < DesignModule.FloatValueKo)
					{
						num = DesignModule.FloatValueKo;
					}
				}
				else if (num < DesignModule.FloatValueKj)
				{
					num = DesignModule.FloatValueKj;
				}
			}
			return num;
		}

		/// <summary>
		/// Resets the results, then raises LowerRatio to the ratio needed by the extreme axial
		/// bounds of the active combinations. If either needed ratio exceeds UpperRatio, Status
		/// becomes 3 and the method returns before the stiffness values are computed.
		/// </summary>
		public static void ComputeLimits()
		{
			short num = default(short);
			LowerMoment = LowerRatio * Depth;
			UpperMoment = UpperRatio * Depth;
			double num3 = 0.0;
			double num4 = 0.0;
			CurvatureRatio = 0.0;
			ResultRatio = 0.0;
			BestCombination = 0;
			BestStress = 0.0;
			BestStrain = 0.0;
			short num5 = DesignModule.CombinationCount;
			short num6 = default(short);
			checked
			{
				for (short num7 = 1; num7 <= num5; num7 = (short)unchecked(num7 + 1))
				{
					if (DesignModule.CombinationLevels[num7] == 1)
					{
						// Both extremes start at 0, so only positive upper bounds and negative
						// lower bounds can set them; the combination stays 0 otherwise.
						if (num3 < Strains[num7, 1])
						{
							num3 = Strains[num7, 1];
							num = num7;
						}
						if (num4 > Strains[num7, 2])
						{
							num4 = Strains[num7, 2];
							num6 = num7;
						}
					}
				}
				// The 1.0001 factor pushes both extremes slightly outward, so the derived ratios
				// sit just above what they strictly need.
				num4 *= 1.0001;
				num3 *= 1.0001;
				double num8 = (0.0 - num4 / (DesignModule.FloatValueJs * DesignModule.AxialCapacityFactor * Depth) - Capacity) / (StressBoundBottom - Capacity);
				if (num8 > UpperRatio)
				{
					Status = 3;
					BestCombination = num6;
					BestStrain = num4;
					return;
				}
				double num9 = num8 * Depth;
				if (num9 > LowerMoment)
				{
					LowerRatio = num8;
					LowerMoment = num9;
				}
				// Example: a largest upper bound of 1000 (1000.1 after scaling) with Jr × Depth ×
				// StressBoundTop = 72000 needs 1.01 × 1000.1/72000 ≈ 0.01403.
				num8 = 1.01 * num3 / (DesignModule.FloatValueJr * Depth * StressBoundTop);
				if (num8 > UpperRatio)
				{
					Status = 3;
					BestCombination = num;
					BestStrain = num3;
					return;
				}
				num9 = num8 * Depth;
				if (num9 > LowerMoment)
				{
					LowerRatio = num8;
					LowerMoment = num9;
				}
				StiffnessB = Factors.GetSqrtFactor(ref FirstLayerValue);
				StiffnessA = Factors.GetSqrtFactor(ref SecondLayerValue);
			}
		}

		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunFullAnalysis()
		{
			int n = default(int);
			bool flag = default(bool);
			float num12 = default(float);
			float num13 = default(float);
			float num14 = default(float);
			float num15 = default(float);
			float num16 = default(float);
			float num17 = default(float);
			float num18 = default(float);
			float num24 = default(float);
			float num25 = default(float);
			float num26 = default(float);
			float num27 = default(float);
			float num28 = default(float);
			float num29 = default(float);
			double num30 = default(double);
			double num31 = default(double);
			double num9;
			double num10;
			double num11;
			// Arrays are sized Count + 1 so that plates and combinations can be indexed from 1;
			// index 0 is unused.
			DesignModule.PlateFlexureAreaH = new double[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateFlexureRatioH = new float[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateFlexureCombinationH = new short[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateMomentH = new double[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateAxialH = new double[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateFlexureStatusH = new short[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateFlexureAreaV = new double[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateFlexureRatioV = new float[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateFlexureCombinationV = new short[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateMomentV = new double[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateAxialV = new double[checked(DesignModule.PlateCount + 1)];
			DesignModule.PlateFlexureStatusV = new short[checked(DesignModule.PlateCount + 1)];
			Strains = new double[checked(DesignModule.CombinationCount + 1), 3];
			Stresses = new double[checked(DesignModule.CombinationCount + 1), 3];
			DesignModule.PlateShearSteelAreas = new double[checked(DesignModule.PlateCount + 1), 4];
			DesignModule.PlateShearSteelRatios = new double[checked(DesignModule.PlateCount + 1), 4];
			DesignModule.PlateShearCombinations = new short[checked(DesignModule.PlateCount + 1), 4];
			DesignModule.PlateShears = new double[checked(DesignModule.PlateCount + 1), 4];
			DesignModule.PlateShearCapacities = new double[checked(DesignModule.PlateCount + 1), 4];
			DesignModule.PlateShearStatuses = new short[checked(DesignModule.PlateCount + 1), 4];
			DesignModule.PlateSteelAreas = new double[checked(DesignModule.PlateCount + 1), 3];
			DesignModule.PlateSteelRatios = new double[checked(DesignModule.PlateCount + 1), 3];
			DesignModule.PlateCombinations = new short[checked(DesignModule.PlateCount + 1), 3];
			DesignModule.PlateStatuses = new short[checked(DesignModule.PlateCount + 1), 3];
			if (DesignModule.CrackingRatiosEnabled != 0)
			{
				LayerStresses = new double[checked(DesignModule.CombinationCount + 1), 3, 3];
				LayerStrains = new double[checked(DesignModule.CombinationCount + 1), 3, 3];
				DesignModule.FloatGridIi = checked(new float[DesignModule.PlateCount + 1, DesignModule.CombinationCount + 1]);
				DesignModule.FloatGridIj = checked(new float[DesignModule.PlateCount + 1, DesignModule.CombinationCount + 1]);
			}
			// The first combination with level 1 becomes the default combination in every result
			// slot; without one, error 6 is raised after the slots are cleared.
			short num = 0;
			short num2 = DesignModule.CombinationCount;
			checked
			{
				for (short num3 = 1; num3 <= num2; num3 = (short)unchecked(num3 + 1))
				{
					if (DesignModule.CombinationLevels[num3] == 1)
					{
						num = num3;
						break;
					}
				}
				// Each plate restores this counter and then advances it once per direction, so
				// each plate shows the same two steps.
				short savedCounter = DesignModule.ShortValueEy;
				short num4 = DesignModule.PlateCount;
				for (short num5 = 1; num5 <= num4; num5 = (short)unchecked(num5 + 1))
				{
					DesignModule.PlateFlexureAreaH[num5] = 0.0;
					DesignModule.PlateFlexureRatioH[num5] = 0f;
					DesignModule.PlateFlexureCombinationH[num5] = num;
					DesignModule.PlateMomentH[num5] = 0.0;
					DesignModule.PlateAxialH[num5] = 0.0;
					DesignModule.PlateFlexureStatusH[num5] = 0;
					DesignModule.PlateFlexureAreaV[num5] = 0.0;
					DesignModule.PlateFlexureRatioV[num5] = 0f;
					DesignModule.PlateFlexureCombinationV[num5] = num;
					DesignModule.PlateMomentV[num5] = 0.0;
					DesignModule.PlateAxialV[num5] = 0.0;
					DesignModule.PlateFlexureStatusV[num5] = 0;
					byte index = 1;
					do
					{
						DesignModule.PlateShearSteelAreas[num5, index] = 0.0;
						DesignModule.PlateShearSteelRatios[num5, index] = 0.0;
						DesignModule.PlateShearCombinations[num5, index] = num;
						DesignModule.PlateShears[num5, index] = 0.0;
						DesignModule.PlateShearCapacities[num5, index] = 0.0;
						DesignModule.PlateShearStatuses[num5, index] = 0;
						index = (byte)unchecked(index + 1);
					}
					while (index <= 3u);
					index = 1;
					do
					{
						DesignModule.PlateSteelAreas[num5, index] = 0.0;
						DesignModule.PlateSteelRatios[num5, index] = 0.0;
						DesignModule.PlateCombinations[num5, index] = num;
						DesignModule.PlateStatuses[num5, index] = 0;
						index = (byte)unchecked(index + 1);
					}
					while (index <= 2u);
				}
				if (num == 0)
				{
					DesignModule.ErrorText = "There is no ultimate-load combination defined";
					Information.Err().Clear();
					Information.Err().Raise(6);
				}
				short num6 = DesignModule.PlateCount;
				for (short num7 = 1; num7 <= num6; num7 = (short)unchecked(num7 + 1))
				{
					DesignModule.ShortValueEy = savedCounter;
					string text = num7 + "/" + DesignModule.PlateCount;
					DesignModule.ShowCounterText(ref text);
					System.Windows.Forms.Application.DoEvents();
					DesignModule.WaitWhileSuspended();
					// Material values are set again for every plate before either direction is
					// analysed.
					Depth = DesignModule.PlateThickness[num7] * DesignModule.LengthFactor;
					StressBoundTop = DesignModule.PlateYieldStrength[num7] * DesignModule.StressFactor;
					if (StressBoundTop > DesignModule.FloatValueKa)
					{
						StressBoundTop = DesignModule.FloatValueKa;
					}
					StressBoundTop *= DesignModule.SteelFactor;
					StressBoundBottom = DesignModule.PlateYieldStrength[num7] * DesignModule.StressFactor;
					if (StressBoundBottom > DesignModule.FloatValueKb)
					{
						StressBoundBottom = DesignModule.FloatValueKb;
					}
					StressBoundBottom *= DesignModule.SteelFactor;
					ElasticModulus = DesignModule.SteelFactor * DesignModule.PlateSteelModulus[num7] * DesignModule.StressFactor;
					TopStrainLimit = StressBoundTop / ElasticModulus;
					BottomStrainLimit = StressBoundBottom / ElasticModulus;
					DesignModule.DoubleValueKp = DesignModule.PlateConcreteStrength[num7] * DesignModule.StressFactor;
					float num8 = ReductionFactors.ComputeReductionFactorA((float)DesignModule.DoubleValueKp);
					BlockFactor = ReductionFactors.ComputeReductionFactorB((float)DesignModule.DoubleValueKp);
					Capacity = num8 * WallDesignDefaults.GetMaterialFactor(DesignModule.PlatePrecast[num7]) * DesignModule.DoubleValueKp;
					ScaleFactor = 1.0;
					LayerCount = DesignModule.PlateCurtains[num7];
					// Fills the shear outputs: n is a combination, flag a pass flag, num14 an area
					// term that is converted below, and num17/num18 lengths.
					byte resultCode = DesignModule.ActiveSettings.ReadSectionCapacity(num7, 1, ref n, ref flag, ref num12, ref num13, ref num14, ref num15, ref num16, ref num17, ref num18);
					if (resultCode == 1)
					{
						DesignModule.ErrorText = "";
						Information.Err().Clear();
						Information.Err().Raise(6);
					}
					double num21 = num14 * (DesignModule.StressFactor / StressBoundTop) / DesignModule.AreaPerLengthFactor;
					num13 = (float)(num13 * (DesignModule.StressFactor / StressBoundTop));
					num12 = (float)ServiceLoadModule.Larger(num12, num13);
					num17 = num17 * DesignModule.LengthFactor * DesignModule.FloatValueKz;
					num18 = num18 * DesignModule.LengthFactor * DesignModule.FloatValueKz;
					DesignModule.ShortValueEy = checked((short)(DesignModule.ShortValueEy + 1));
					Status = 0;
					FirstLayerValue = DesignModule.PlateCovers[num7, 1] * DesignModule.LengthFactor;
					if (FirstLayerValue < 1.0)
					{
						FirstLayerValue = 1.0;
					}
					if (LayerCount == 2)
					{
						SecondLayerValue = DesignModule.PlateCovers[num7, 3] * DesignModule.LengthFactor;
						if (SecondLayerValue < 1.0)
						{
							SecondLayerValue = 1.0;
						}
						// Checks run in order and later codes overwrite earlier ones, so 6 takes
						// precedence over 4, which takes precedence over 5 and 2.
						if (FirstLayerValue + SecondLayerValue > Depth - 0.0001)
						{
							Status = 5;
						}
					}
					else
					{
						SecondLayerValue = Depth - FirstLayerValue;
						// The non-short-circuit & still yields a plain logical and for bool
						// operands.
						if (DesignModule.PlateOneCurtainInThickWalls[num7] == 0 & Depth > DesignModule.OneCurtainMaxThickness + 0.0001)
						{
							Status = 2;
						}
					}
					if (FirstLayerValue >= Depth - 0.0001 || SecondLayerValue >= Depth - 0.0001)
					{
						Status = 4;
					}
					LowerRatio = GetMinimumHorizontalRatio(num7);
					UpperRatio = DesignModule.PlateMaxHorizontalRatio[num7] / 100.0;
					if (LowerRatio > UpperRatio)
					{
						Status = 6;
					}
					if (Status == 0)
					{
						short num22 = DesignModule.CombinationCount;
						for (short num23 = 1; num23 <= num22; num23 = (short)unchecked(num23 + 1))
						{
							resultCode = DesignModule.ActiveSettings.ReadCombinationForces(num7, num23, ref num24, ref num25, ref num26, ref num27, ref num28, ref num29);
							if (resultCode == 1)
							{
								DesignModule.ErrorText = "";
								Information.Err().Clear();
								Information.Err().Raise(6);
							}
							num9 = num24 * DesignModule.ForcePerLengthFactor;
							num10 = num25 * DesignModule.ForcePerLengthFactor;
							num11 = num26 * DesignModule.ForcePerLengthFactor;
							// Strains receive the axial bounds and Stresses the moment bounds of
							// each combination.
							ComputeBounds(ref num9, ref num10, ref num11, ref Strains[num23, 1], ref Strains[num23, 2]);
							num9 = num27 * DesignModule.MomentPerLengthFactor;
							num10 = num28 * DesignModule.MomentPerLengthFactor;
							num11 = num29 * DesignModule.MomentPerLengthFactor;
							ComputeBounds(ref num9, ref num10, ref num11, ref Stresses[num23, 1], ref Stresses[num23, 2]);
						}
						// If ComputeLimits sets Status 3, bisection is skipped, but the zeroed
						// ratio and the combination it recorded are still written below.
						ComputeLimits();
						// A plate allowed below the minimum has its shear-derived minimum ratio
						// dropped to 0.
						if (DesignModule.PlateAllowBelowMinimum[num7] == 1)
						{
							num12 = 0f;
						}
						// The shear steel is the larger of the converted demand and the minimum
						// ratio × Depth.
						DesignModule.PlateShearSteelAreas[num7, 1] = ServiceLoadModule.Larger(num21, num12 * Depth) * DesignModule.AreaPerLengthFactor;
						DesignModule.PlateShearSteelRatios[num7, 1] = ServiceLoadModule.Larger(num12, num21 / Depth) * 100.0;
						DesignModule.PlateShears[num7, 1] = num15;
						DesignModule.PlateShearCapacities[num7, 1] = num16;
						DesignModule.PlateShearCombinations[num7, 1] = checked((short)n);
						if (flag)
						{
							DesignModule.PlateShearStatuses[num7, 1] = 0;
						}
						else
						{
							DesignModule.PlateShearStatuses[num7, 1] = 3;
						}
						if (Status == 0)
						{
							BisectNeutralAxis();
						}
						if (DesignModule.CrackingRatiosEnabled != 0)
						{
							num30 = DesignModule.PlateConcreteModulus[num7] * DesignModule.StressFactor;
							num31 = DesignModule.PlateUnitWeight[num7] * DesignModule.DensityFactor;
							short num32 = DesignModule.CombinationCount;
							for (short num33 = 1; num33 <= num32; num33 = (short)unchecked(num33 + 1))
							{
								// In this pass each cell starts at 1 before the four bound cases
								// are combined through SelectBounded.
								DesignModule.FloatGridIi[num7, num33] = 1f;
								DesignModule.FloatGridIj[num7, num33] = 1f;
								short num34 = 1;
								do
								{
									short num35 = 1;
									do
									{
										double num36 = ReductionFactors.CalculateReductionFactor(DesignModule.DoubleValueKp, num30, num31, StressBoundTop, ElasticModulus, BlockFactor, Depth, CurvatureRatio / (double)LayerCount, LayerStresses[num33, num34, num35], LayerStrains[num33, num34, num35], Strains[num33, num34], Stresses[num33, num35], DesignModule.CombinationLevels[num33]);
										DesignModule.FloatGridIj[num7, num33] = (float)ServiceLoadModule.SelectBounded(DesignModule.FloatGridIj[num7, num33], num36);
										num35 = (short)unchecked(num35 + 1);
									}
									while (num35 <= 2);
									num34 = (short)unchecked(num34 + 1);
								}
								while (num34 <= 2);
							}
						}
						DesignModule.PlateFlexureAreaH[num7] = CurvatureRatio * DesignModule.AreaPerLengthFactor;
						DesignModule.PlateFlexureRatioH[num7] = (float)(ResultRatio * 100.0);
						DesignModule.PlateFlexureCombinationH[num7] = BestCombination;
						DesignModule.PlateMomentH[num7] = BestStress / DesignModule.MomentPerLengthFactor;
						DesignModule.PlateAxialH[num7] = BestStrain / DesignModule.ForcePerLengthFactor;
						DesignModule.PlateFlexureStatusH[num7] = Status;
					}
					else
					{
						DesignModule.PlateFlexureStatusH[num7] = Status;
					}
					// The larger of the flexure area and the shear area governs the reported
					// steel, and status 3 from either source is kept afterwards.
					if (DesignModule.PlateFlexureAreaH[num7] < DesignModule.PlateShearSteelAreas[num7, 1])
					{
						DesignModule.PlateSteelAreas[num7, 1] = DesignModule.PlateShearSteelAreas[num7, 1];
						DesignModule.PlateSteelRatios[num7, 1] = DesignModule.PlateShearSteelRatios[num7, 1];
						DesignModule.PlateCombinations[num7, 1] = DesignModule.PlateShearCombinations[num7, 1];
						DesignModule.PlateStatuses[num7, 1] = DesignModule.PlateShearStatuses[num7, 1];
					}
					else
					{
						DesignModule.PlateSteelAreas[num7, 1] = DesignModule.PlateFlexureAreaH[num7];
						DesignModule.PlateSteelRatios[num7, 1] = DesignModule.PlateFlexureRatioH[num7];
						DesignModule.PlateCombinations[num7, 1] = DesignModule.PlateFlexureCombinationH[num7];
						DesignModule.PlateStatuses[num7, 1] = DesignModule.PlateFlexureStatusH[num7];
					}
					if (DesignModule.PlateShearStatuses[num7, 1] == 3 || DesignModule.PlateFlexureStatusH[num7] == 3)
					{
						DesignModule.PlateStatuses[num7, 1] = 3;
					}
					DesignModule.ShortValueEy = checked((short)(DesignModule.ShortValueEy + 1));
					Status = 0;
					// The second direction uses cover columns 2 and 4.
					FirstLayerValue = DesignModule.PlateCovers[num7, 2] * DesignModule.LengthFactor;
					if (FirstLayerValue < 1.0)
					{
						FirstLayerValue = 1.0;
					}
					if (LayerCount == 2)
					{
						SecondLayerValue = DesignModule.PlateCovers[num7, 4] * DesignModule.LengthFactor;
						if (SecondLayerValue < 1.0)
						{
							SecondLayerValue = 1.0;
						}
						if (FirstLayerValue + SecondLayerValue > Depth - 0.0001)
						{
							Status = 5;
						}
					}
					else
					{
						SecondLayerValue = Depth - FirstLayerValue;
						if (DesignModule.PlateOneCurtainInThickWalls[num7] == 0 & Depth > DesignModule.OneCurtainMaxThickness + 0.0001)
						{
							Status = 2;
						}
					}
					if (FirstLayerValue >= Depth - 0.0001 || SecondLayerValue >= Depth - 0.0001)
					{
						Status = 4;
					}
					LowerRatio = GetMinimumVerticalRatio(num7);
					num12 = (float)Factors.EvaluateRatio(num7, num17, num18, num21);
					num21 = num12 * Depth;
					DesignModule.PlateShearSteelAreas[num7, 2] = num21 * DesignModule.AreaPerLengthFactor;
					DesignModule.PlateShearSteelRatios[num7, 2] = num12 * 100.0;
					DesignModule.PlateShears[num7, 2] = 0.0;
					DesignModule.PlateShearCapacities[num7, 2] = 0.0;
					DesignModule.PlateShearCombinations[num7, 2] = checked((short)n);
					DesignModule.PlateShearStatuses[num7, 2] = 0;
					UpperRatio = DesignModule.PlateMaxVerticalRatio[num7] / 100.0;
					if (LowerRatio > UpperRatio)
					{
						Status = 6;
					}
					if (Status == 0)
					{
						short num37 = DesignModule.CombinationCount;
						for (short num38 = 1; num38 <= num37; num38 = (short)unchecked(num38 + 1))
						{
							resultCode = DesignModule.ActiveSettings.ReadCombinationForces(num7, num38, ref num24, ref num25, ref num26, ref num27, ref num28, ref num29);
							if (resultCode == 1)
							{
								DesignModule.ErrorText = "";
								Information.Err().Clear();
								Information.Err().Raise(6);
							}
							// Unlike the first direction, the second component is the base value
							// here and the first is the divisor passed to ComputeBounds.
							num10 = num24 * DesignModule.ForcePerLengthFactor;
							num9 = num25 * DesignModule.ForcePerLengthFactor;
							num11 = num26 * DesignModule.ForcePerLengthFactor;
							ComputeBounds(ref num9, ref num10, ref num11, ref Strains[num38, 1], ref Strains[num38, 2]);
							num10 = num27 * DesignModule.MomentPerLengthFactor;
							num9 = num28 * DesignModule.MomentPerLengthFactor;
							num11 = num29 * DesignModule.MomentPerLengthFactor;
							ComputeBounds(ref num9, ref num10, ref num11, ref Stresses[num38, 1], ref Stresses[num38, 2]);
						}
						ComputeLimits();
						if (Status == 0)
						{
							BisectNeutralAxis();
						}
						if (DesignModule.CrackingRatiosEnabled != 0)
						{
							num30 = DesignModule.PlateConcreteModulus[num7] * DesignModule.StressFactor;
							num31 = DesignModule.PlateUnitWeight[num7] * DesignModule.DensityFactor;
							short num39 = DesignModule.CombinationCount;
							for (short num40 = 1; num40 <= num39; num40 = (short)unchecked(num40 + 1))
							{
								// A cell still 0 means the first direction did not initialise it;
								// otherwise that direction's values are kept and further combined.
								if (DesignModule.FloatGridIi[num7, num40] == 0f)
								{
									DesignModule.FloatGridIi[num7, num40] = 1f;
									DesignModule.FloatGridIj[num7, num40] = 1f;
								}
								short num34 = 1;
								do
								{
									short num35 = 1;
									do
									{
										double num36 = ReductionFactors.CalculateReductionFactor(DesignModule.DoubleValueKp, num30, num31, StressBoundTop, ElasticModulus, BlockFactor, Depth, CurvatureRatio / (double)LayerCount, LayerStresses[num40, num34, num35], LayerStrains[num40, num34, num35], Strains[num40, num34], Stresses[num40, num35], DesignModule.CombinationLevels[num40]);
										DesignModule.FloatGridIj[num7, num40] = (float)ServiceLoadModule.SelectBounded(DesignModule.FloatGridIj[num7, num40], num36);
										num35 = (short)unchecked(num35 + 1);
									}
									while (num35 <= 2);
									num34 = (short)unchecked(num34 + 1);
								}
								while (num34 <= 2);
							}
						}
						DesignModule.PlateFlexureAreaV[num7] = CurvatureRatio * DesignModule.AreaPerLengthFactor;
						DesignModule.PlateFlexureRatioV[num7] = (float)(ResultRatio * 100.0);
						DesignModule.PlateFlexureCombinationV[num7] = BestCombination;
						DesignModule.PlateMomentV[num7] = BestStress / DesignModule.MomentPerLengthFactor;
						DesignModule.PlateAxialV[num7] = BestStrain / DesignModule.ForcePerLengthFactor;
						DesignModule.PlateFlexureStatusV[num7] = Status;
					}
					else
					{
						DesignModule.PlateFlexureStatusV[num7] = Status;
					}
					// An otherwise passing result is marked 1 when its ratio reaches FloatValueKm
					// and some solved depth passed NearLayerDepth.
					if (DesignModule.PlateFlexureStatusV[num7] == 0 && ResultRatio >= DesignModule.FloatValueKm & LimitExceeded)
					{
						DesignModule.PlateFlexureStatusV[num7] = 1;
					}
					if (DesignModule.PlateFlexureAreaV[num7] < DesignModule.PlateShearSteelAreas[num7, 2])
					{
						DesignModule.PlateSteelAreas[num7, 2] = DesignModule.PlateShearSteelAreas[num7, 2];
						DesignModule.PlateSteelRatios[num7, 2] = DesignModule.PlateShearSteelRatios[num7, 2];
						DesignModule.PlateCombinations[num7, 2] = DesignModule.PlateShearCombinations[num7, 2];
						DesignModule.PlateStatuses[num7, 2] = DesignModule.PlateShearStatuses[num7, 2];
					}
					else
					{
						DesignModule.PlateSteelAreas[num7, 2] = DesignModule.PlateFlexureAreaV[num7];
						DesignModule.PlateSteelRatios[num7, 2] = DesignModule.PlateFlexureRatioV[num7];
						DesignModule.PlateCombinations[num7, 2] = DesignModule.PlateFlexureCombinationV[num7];
						DesignModule.PlateStatuses[num7, 2] = DesignModule.PlateFlexureStatusV[num7];
					}
					if (DesignModule.PlateShearStatuses[num7, 2] == 3 || DesignModule.PlateFlexureStatusV[num7] == 3)
					{
						DesignModule.PlateStatuses[num7, 2] = 3;
					}
					// Re-reads the shear data for direction 2; the outputs are written to column 3
					// of the shear arrays.
					resultCode = DesignModule.ActiveSettings.ReadSectionCapacity(num7, 2, ref n, ref flag, ref num12, ref num13, ref num14, ref num15, ref num16, ref num17, ref num18);
					if (resultCode == 1)
					{
						DesignModule.ErrorText = "";
						Information.Err().Clear();
						Information.Err().Raise(6);
					}
					num21 = num14 * (DesignModule.StressFactor / StressBoundTop) / DesignModule.AreaPerLengthFactor;
					num13 = (float)(num13 * (DesignModule.StressFactor / StressBoundTop));
					num12 = (float)ServiceLoadModule.Larger(num12, num13);
					num17 = num17 * DesignModule.LengthFactor * DesignModule.FloatValueKz;
					num18 = num18 * DesignModule.LengthFactor * DesignModule.FloatValueKz;
					// The minimum ratio here is applied over num18, the scaled length from this
					// read, instead of Depth.
					num21 = ServiceLoadModule.Larger(num21, num12 * num18);
					DesignModule.PlateShearSteelAreas[num7, 3] = num21 * DesignModule.AreaPerLengthFactor;
					DesignModule.PlateShearSteelRatios[num7, 3] = ServiceLoadModule.Larger(num12, num21 / num18) * 100.0;
					DesignModule.PlateShears[num7, 3] = num15;
					DesignModule.PlateShearCapacities[num7, 3] = num16;
					DesignModule.PlateShearCombinations[num7, 3] = checked((short)n);
					if (flag)
					{
						DesignModule.PlateShearStatuses[num7, 3] = 0;
					}
					else
					{
						DesignModule.PlateShearStatuses[num7, 3] = 3;
					}
				}
			}
		}
	}
}
