/*
 * Sizes wall reinforcement for each plate segment in two directions, using static fields that
 * every method here reads and writes instead of passing values. RunDesignSweep loads a plate's
 * material, cover and load data and turns each combination's loads into upper and lower axial and
 * moment bounds with ComputeStrainBounds. ComputeLoadLimits then raises the minimum steel to cover
 * the pure axial extremes. RefineCriticalCombination bisects the steel area, and each trial runs
 * SearchCriticalCombination, which checks every combination and bound pair through
 * SolveNeutralAxis and EvaluateLayerStress. The geometry fields must be set before each search,
 * and the values left in the fields afterwards are copied into the DesignState result arrays, so
 * the order of calls matters.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Analysis
{
	/// <summary>
	/// Every member is static, so each plate and each direction overwrites the values the previous
	/// run left behind.
	/// </summary>
	[StandardModule]
	internal sealed class WallAnalysis2
	{
		/// <summary>
		/// Wall thickness in internal length units; it is the section depth, and steel ratios are
		/// steel areas divided by it.
		/// </summary>
		public static double EffectiveDepth;

		/// <summary>
		/// Scaled plateYieldStrength capped at strengthLimitA and multiplied by baseFactorC; it
		/// sets the pure-tension capacity and MaximumStrainRatio.
		/// </summary>
		public static double ConcreteStrength;

		/// <summary>
		/// Same source as ConcreteStrength but capped at strengthLimitB; it enters the compression
		/// capacity and MinimumStrainRatio.
		/// </summary>
		public static double CompressionStrength;

		/// <summary>
		/// Uniform stress of the compression block: the concrete force is this value times the
		/// block depth.
		/// </summary>
		public static double LowerStiffness;

		public static double SteelModulus;

		/// <summary>
		/// Fraction of EffectiveDepth; ComputeLoadLimits may raise it to carry the largest axial
		/// demand.
		/// </summary>
		public static double MinimumSteelRatio;

		public static double MaximumSteelRatio;

		/// <summary>
		/// Block depth is this factor times the trial neutral-axis depth.
		/// </summary>
		public static double BlockDepthFactor;

		/// <summary>
		/// 2 means two layers; any other value is treated as one layer.
		/// </summary>
		public static short LayerCount;

		public static double TopCoverDepth;

		public static double BottomCoverDepth;

		/// <summary>
		/// Row per combination (row 0 unused): column 1 is the upper axial bound, column 2 the
		/// lower one.
		/// </summary>
		public static double[,] PrimaryStrainLimits;

		/// <summary>
		/// Moment bounds in the same layout as PrimaryStrainLimits.
		/// </summary>
		public static double[,] SecondaryStrainLimits;

		public static double ReinforcementArea;

		public static double ReinforcementRatio;

		/// <summary>
		/// Governing ultimate combination; CriticalStrainA keeps its moment bound and
		/// CriticalStrainB its axial bound, both taken before any offset or sign change.
		/// </summary>
		public static short CriticalCombination;

		public static double CriticalStrainA;

		public static double CriticalStrainB;

		/// <summary>
		/// 0 passes, 1 passes but is flagged, 2 one layer in a thick wall, 3 capacity exceeded, 4
		/// or 5 covers do not fit the thickness, 6 minimum ratio above maximum.
		/// </summary>
		public static short DesignStatus;

		/// <summary>
		/// Set when a search finds the neutral axis deeper than the near layer.
		/// </summary>
		public static bool IsOverLimit;

		/// <summary>
		/// Unfactored moment from the last SolveNeutralAxis call.
		/// </summary>
		public static double ResultantLoad;

		/// <summary>
		/// Indexed [combination, axial bound, moment bound]; allocated only when
		/// crackingRatiosEnabled is set.
		/// </summary>
		public static double[,,] LayerDepthResults;

		public static double[,,] ResultantLoadResults;

		public static double MinimumSteelArea;

		public static double MaximumSteelArea;

		public static double TopSpacingLimit;

		public static double BottomSpacingLimit;

		/// <summary>
		/// ActiveLayerDepth is the near layer's depth from the compression face and LayerDepth the
		/// far layer's; SearchCriticalCombination swaps them with the moment sign.
		/// </summary>
		public static double ActiveSpacingLimit;

		public static double ActiveLayerDepth;

		public static double LayerDepth;

		/// <summary>
		/// Depth of the resisting centroid from the compression face; lever arms in
		/// EvaluateLayerStress are measured from it.
		/// </summary>
		public static double CentroidOffset;

		/// <summary>
		/// Yield strains in compression and tension (strength divided by SteelModulus); layer
		/// strains are clamped to them.
		/// </summary>
		public static double MinimumStrainRatio;

		public static double MaximumStrainRatio;

		public static double DesignScale;

		/// <summary>
		/// The bound on either side is baseValue plus or minus |spread|, except when pivotValue
		/// stays on one sign after the spread, where that side shrinks to spread²/|pivotValue|.
		/// Example: base 10, pivot 5, spread 2 gives upper 12 and, since 5 - 2 &gt; 0, lower 10 -
		/// 4/5 = 9.2; with pivot -5 the upper becomes 10.8 and the lower 8.
		/// </summary>
		public static void ComputeStrainBounds(ref double baseValue, ref double pivotValue, ref double spread, ref double upperBound, ref double lowerBound)
		{
			upperBound = baseValue + System.Math.Abs(spread);
			double test = pivotValue + System.Math.Abs(spread);
			if (test < 0.0)
			{
				upperBound = baseValue + System.Math.Abs(spread * spread / pivotValue);
			}
			lowerBound = baseValue - System.Math.Abs(spread);
			test = pivotValue - System.Math.Abs(spread);
			if (test > 0.0)
			{
				lowerBound = baseValue - System.Math.Abs(spread * spread / pivotValue);
			}
		}

		/// <summary>
		/// For a trial neutral-axis depth, returns the larger raw layer strain and writes the axial
		/// force (positive = net tension, steel minus concrete) and the moment of all forces about
		/// CentroidOffset.
		/// </summary>
		public static double EvaluateLayerStress(ref double depth, ref double force, ref double moment)
		{
			// The block cannot exceed the thickness, so a deep trial depth keeps the concrete
			// force at EffectiveDepth times LowerStiffness.
			double blockDepth = BlockDepthFactor * depth;
			if (blockDepth > EffectiveDepth)
			{
				blockDepth = EffectiveDepth;
			}
			double concreteForce = blockDepth * LowerStiffness;
			double concreteArm = CentroidOffset - 0.5 * blockDepth;
			// This writes the shared field, so a zero layer count becomes 1 for the rest of the
			// run; it also avoids dividing by zero below.
			if (LayerCount == 0)
			{
				LayerCount = 1;
			}
			double layerArea = ReinforcementArea / (double)LayerCount;
			// Strain varies linearly with depth, zero at the trial depth and -decayRate at the
			// face. Example: decayRate 0.003, depth 2, layer at 6 gives 0.003*4/2 = 0.006 in
			// tension.
			double strain = DesignState.decayRate * (ActiveLayerDepth - depth) / depth;
			double clampedStrain = strain;
			// Clamping to yield caps the steel stress; the unclamped strain is still what gets
			// returned.
			if (clampedStrain < 0.0 - MinimumStrainRatio)
			{
				clampedStrain = 0.0 - MinimumStrainRatio;
			}
			else if (clampedStrain > MaximumStrainRatio)
			{
				clampedStrain = MaximumStrainRatio;
			}
			double layerForce = clampedStrain * layerArea * SteelModulus;
			double layerArm = CentroidOffset - ActiveLayerDepth;
			// A bar inside the block sits where the concrete force already counts compression, so
			// its force is shifted by that block stress over the bar area.
			if (ActiveLayerDepth < blockDepth)
			{
				layerForce += layerArea * LowerStiffness;
			}
			double result = strain;
			double secondStrain;
			double secondForce;
			double secondArm;
			// With one layer the second layer adds no force and no moment.
			if (LayerCount == 2)
			{
				secondStrain = DesignState.decayRate * (LayerDepth - depth) / depth;
				clampedStrain = secondStrain;
				if (clampedStrain < 0.0 - MinimumStrainRatio)
				{
					clampedStrain = 0.0 - MinimumStrainRatio;
				}
				else if (clampedStrain > MaximumStrainRatio)
				{
					clampedStrain = MaximumStrainRatio;
				}
				secondForce = clampedStrain * layerArea * SteelModulus;
				secondArm = CentroidOffset - LayerDepth;
				if (LayerDepth < blockDepth)
				{
					secondForce += layerArea * LowerStiffness;
				}
				// The larger strain belongs to the layer farther from the compression face;
				// SolveNeutralAxis feeds it to InterpolateReduction.
				if (secondStrain > strain)
				{
					result = secondStrain;
				}
			}
			else
			{
				secondForce = 0.0;
				secondArm = 0.0;
			}
			force = layerForce + secondForce - concreteForce;
			// Steel forces act at their layer depths and the concrete at the block's mid-depth,
			// all measured from CentroidOffset.
			moment = -layerForce * layerArm - secondForce * secondArm + concreteForce * concreteArm;
			return result;
		}

		/// <summary>
		/// Runs all combinations against both axial and both moment bounds (four cases each) with
		/// the current ReinforcementArea, and leaves in DesignStatus 0 or 3 and in the Critical
		/// fields the worst ultimate case.
		/// </summary>
		public static void SearchCriticalCombination()
		{
			double neutralAxis = 0.0;
			DesignStatus = 0;
			// Ratios are never negative, so the first ultimate case always replaces this start
			// value.
			double bestRatio = -0.0001;
			short combinationCount = DesignState.combinationCount;
			short combination = 1;
			while (combination <= combinationCount)
			{
				short side = 1;
				while (side <= 2)
				{
					double axial = PrimaryStrainLimits[(int)combination, (int)side];
					// Offset from mid-thickness to the centroid used for this axial sign; adding
					// axial times it moves the moment to that centroid.
					double offset = ComputeStressLimit(ref axial);
					short momentSide = 1;
					while (momentSide <= 2)
					{
						double moment = SecondaryStrainLimits[(int)combination, (int)momentSide];
						moment += axial * offset;
						// A non-negative moment puts the compression face at the top side;
						// otherwise the geometry is mirrored and the moment made positive, so
						// SolveNeutralAxis always sees a moment of zero or more.
						if (moment >= 0.0)
						{
							ActiveLayerDepth = BottomCoverDepth;
							LayerDepth = EffectiveDepth - TopCoverDepth;
							ActiveSpacingLimit = TopSpacingLimit;
							CentroidOffset = -offset + 0.5 * EffectiveDepth;
						}
						else
						{
							ActiveLayerDepth = TopCoverDepth;
							LayerDepth = EffectiveDepth - BottomCoverDepth;
							ActiveSpacingLimit = BottomSpacingLimit;
							CentroidOffset = offset + 0.5 * EffectiveDepth;
							moment = -moment;
						}
						double ratio = SolveNeutralAxis(ref axial, ref moment, ref neutralAxis);
						// Every case can set this flag, not only ultimate ones; callers must reset
						// it before a search.
						if (neutralAxis > ActiveLayerDepth)
						{
							IsOverLimit = true;
						}
						// Only combinations of type 1 compete for the governing case; others still
						// feed IsOverLimit and the cracking arrays.
						if (DesignState.combinationTypes[(int)combination] == 1 && ratio > bestRatio)
						{
							CriticalCombination = combination;
							CriticalStrainB = PrimaryStrainLimits[(int)combination, (int)side];
							CriticalStrainA = SecondaryStrainLimits[(int)combination, (int)momentSide];
							bestRatio = ratio;
						}
						if (DesignState.crackingRatiosEnabled != 0)
						{
							// These per-case depths and resultants feed the later stiffness check.
							// The arrays exist only when crackingRatiosEnabled is set.
							LayerDepthResults[(int)combination, (int)side, (int)momentSide] = LayerDepth;
							ResultantLoadResults[(int)combination, (int)side, (int)momentSide] = ResultantLoad;
						}
						checked
						{
							momentSide += 1;
						}
					}
					checked
					{
						side += 1;
					}
				}
				checked
				{
					combination += 1;
				}
			}
			// Any ultimate ratio above 1 means the current area is not enough.
			if (bestRatio > 1.0)
			{
				DesignStatus = 3;
			}
		}

		/// <summary>
		/// Finds the least steel area that passes, trying the minimum area, then the maximum, then
		/// bisecting between them.
		/// </summary>
		public static void RefineCriticalCombination()
		{
			short bestCombination = 0;
			double bestStrainA = 0.0;
			double bestStrainB = 0.0;
			ReinforcementArea = MinimumSteelArea;
			ReinforcementRatio = MinimumSteelRatio;
			IsOverLimit = false;
			SearchCriticalCombination();
			// The minimum passes only when DesignStatus stays 0; then the minimum area is kept as
			// found.
			if (DesignStatus != 0)
			{
				ReinforcementArea = MaximumSteelArea;
				ReinforcementRatio = MaximumSteelRatio;
				IsOverLimit = false;
				SearchCriticalCombination();
				// If even the maximum fails, its status 3 and critical case are left as the
				// result.
				if (DesignStatus != 3)
				{
					double lowRatio = MinimumSteelArea / EffectiveDepth;
					double highRatio = MaximumSteelArea / EffectiveDepth;
					// lowRatio always fails and highRatio always passes; the critical case is
					// saved only from passing trials.
					do
					{
						double midRatio = 0.5 * (lowRatio + highRatio);
						ReinforcementArea = midRatio * EffectiveDepth;
						IsOverLimit = false;
						SearchCriticalCombination();
						if (DesignStatus != 0)
						{
							lowRatio = midRatio;
						}
						else
						{
							highRatio = midRatio;
							bestCombination = CriticalCombination;
							bestStrainA = CriticalStrainA;
							bestStrainB = CriticalStrainB;
						}
					}
					while (!(highRatio - lowRatio < 5E-05));
					// The last trial may have failed, so the status and critical case from the
					// last passing trial are restored.
					DesignStatus = 0;
					CriticalCombination = bestCombination;
					CriticalStrainA = bestStrainA;
					CriticalStrainB = bestStrainB;
					ReinforcementArea = highRatio * EffectiveDepth;
					ReinforcementRatio = highRatio;
				}
			}
		}

		/// <summary>
		/// Returns the offset from mid-thickness to the resisting centroid: under tension (axial
		/// &gt; 0) the steel centroid alone, under compression the steel weighted by
		/// A(CompressionStrength - LowerStiffness) together with concrete weighted by thickness
		/// times LowerStiffness centred at mid-thickness.
		/// </summary>
		public static double ComputeStressLimit(ref double axial)
		{
			double result = 0.0;
			if (LayerCount == 2)
			{
				if (axial > 0.0)
				{
					// The two layers sit at TopCoverDepth and EffectiveDepth - BottomCoverDepth,
					// whose midpoint is (TopCoverDepth - BottomCoverDepth)/2 from mid-thickness.
					result = 0.5 * (TopCoverDepth - BottomCoverDepth);
				}
				else
				{
					double numerator = 0.5 * ReinforcementArea * (CompressionStrength - LowerStiffness) * (TopCoverDepth - BottomCoverDepth);
					double denominator = ReinforcementArea * (CompressionStrength - LowerStiffness) + EffectiveDepth * LowerStiffness;
					result = numerator / denominator;
				}
			}
			else
			{
				// With one layer BottomCoverDepth is EffectiveDepth - TopCoverDepth, so this
				// equals TopCoverDepth - EffectiveDepth/2, the bar's offset from mid-thickness.
				double halfDepth = 0.5 * EffectiveDepth - BottomCoverDepth;
				if (axial > 0.0)
				{
					result = halfDepth;
				}
				else
				{
					double numerator = ReinforcementArea * halfDepth * (CompressionStrength - LowerStiffness);
					double denominator = ReinforcementArea * (CompressionStrength - LowerStiffness) + EffectiveDepth * LowerStiffness;
					result = numerator / denominator;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true when value is within 0.0001 of target; otherwise moves the bracket end on
		/// value's side of target to (value, depth) and returns false.
		/// </summary>
		public static bool TryUpdateBracket(ref double target, ref double value, ref double depth, ref double lowValue, ref double highValue, ref double lowDepth, ref double highDepth)
		{
			bool result = true;
			if (!(System.Math.Abs(target - value) <= 0.0001))
			{
				result = false;
				if (value > target)
				{
					highValue = value;
					highDepth = depth;
				}
				else
				{
					lowValue = value;
					lowDepth = depth;
				}
			}
			return result;
		}

		/// <summary>
		/// Finds the neutral-axis depth whose factored axial force matches the axial load, then
		/// returns the larger of moment over factored moment capacity and axial over the axial
		/// limit on its side.
		/// </summary>
		public static double SolveNeutralAxis(ref double axial, ref double moment, ref double neutralAxis)
		{
			double result = 0.0;
			// Keeps decayRate - MinimumStrainRatio positive for the depth limit computed below.
			if (MinimumStrainRatio > DesignState.decayRate - 0.0001)
			{
				MinimumStrainRatio = DesignState.decayRate - 0.0001;
			}
			// Factored pure-compression capacity, negative, which sets the compression end of the
			// bracket.
			double lowValue = -DesignState.lowerFactorA * ((CompressionStrength - LowerStiffness) * ReinforcementArea + LowerStiffness * EffectiveDepth);
			double minimumLoad = lowValue;
			// The compression end starts at the depth where the block fills the thickness, or
			// deeper if the far layer only reaches compression yield there.
			double lowDepth = EffectiveDepth / BlockDepthFactor;
			double limit = DesignState.decayRate * LayerDepth / (DesignState.decayRate - MinimumStrainRatio);
			if (lowDepth < limit)
			{
				lowDepth = limit;
			}
			// Factored pure-tension capacity at depth 0, the tension end of the bracket.
			double highValue = DesignState.upperFactorA * (ConcreteStrength * ReinforcementArea);
			double maximumLoad = highValue;
			double highDepth = 0.0;
			double force = highValue * 0.95;
			bool reduced = false;
			double target;
			// Loads above 95% of pure tension are solved at that 95% and their capacity reduced
			// afterwards.
			if (axial <= force)
			{
				target = axial;
			}
			else
			{
				target = force;
				reduced = true;
			}
			// First trial: far layer strain exactly at tension yield, where InterpolateReduction
			// still gives lowerFactorA.
			double depth = DesignState.decayRate * LayerDepth / (DesignState.decayRate + MaximumStrainRatio);
			EvaluateLayerStress(ref depth, ref force, ref result);
			double factor = DesignState.lowerFactorA;
			force *= factor;
			bool converged = TryUpdateBracket(ref target, ref force, ref depth, ref lowValue, ref highValue, ref lowDepth, ref highDepth);
			if (!converged)
			{
				// Second trial: far layer strain at upperStrainLimit, where the factor is
				// upperFactorA; only when both miss does the search loop run.
				depth = DesignState.decayRate * LayerDepth / (DesignState.decayRate + DesignState.upperStrainLimit);
				EvaluateLayerStress(ref depth, ref force, ref result);
				factor = DesignState.upperFactorA;
				force *= factor;
				converged = TryUpdateBracket(ref target, ref force, ref depth, ref lowValue, ref highValue, ref lowDepth, ref highDepth);
			}
			if (!converged)
			{
				short iteration = 0;
				do
				{
					iteration = checked((short)(iteration + 1));
					// Iteration starts at 1, so odd passes bisect and even passes interpolate
					// linearly between the bracket ends.
					if (iteration % 2 == 0)
					{
						depth = (highValue - target) * lowDepth + (target - lowValue) * highDepth;
						depth /= highValue - lowValue;
					}
					else
					{
						depth = 0.5 * (highDepth + lowDepth);
					}
					double strain = EvaluateLayerStress(ref depth, ref force, ref result);
					// The factor depends on the trial's far-layer strain, so the force is
					// refactored on each pass.
					factor = WallHelpers.InterpolateReduction(ref strain);
					force *= factor;
				}
				while (!TryUpdateBracket(ref target, ref force, ref depth, ref lowValue, ref highValue, ref lowDepth, ref highDepth));
			}
			// ResultantLoad keeps the unfactored moment capacity; the returned ratio uses the
			// factored one.
			ResultantLoad = result;
			neutralAxis = depth;
			result = factor * result;
			if (reduced)
			{
				// This scales capacity from full at the target to zero when axial reaches 20/19 of
				// it. Example: target 0.95H and axial 0.975H give 20 - 19*1.0263 = 0.5, half the
				// capacity.
				result *= 20.0 - 19.0 * axial / target;
			}
			// The floor keeps the division below finite when capacity is zero or negative.
			if (result < 0.0001)
			{
				result = 0.0001;
			}
			double ratio = moment / result;
			double axialRatio;
			// Both values are negative in compression, so the ratio is positive; axial -50 against
			// minimumLoad -200 gives 0.25.
			if (axial <= 0.0)
			{
				axialRatio = axial / minimumLoad;
			}
			else
			{
				axialRatio = axial / maximumLoad;
			}
			if (ratio < axialRatio)
			{
				ratio = axialRatio;
			}
			return ratio;
		}

		/// <summary>
		/// Reads the percentage for the first face and enforces a code minimum by wall type, unless
		/// plateAllowBelowMinimum exempts the segment.
		/// </summary>
		public static double GetFirstSteelRatio(short index)
		{
			double ratio = (double)DesignState.plateMinHorizontalRatio[(int)index];
			ratio /= 100.0;
			if (DesignState.plateAllowBelowMinimum[(int)index] == 0)
			{
				if (DesignState.platePrecast[(int)index] != 0)
				{
					if (ratio < DesignState.scaleG)
					{
						ratio = DesignState.scaleG;
					}
				}
				else if (ratio < DesignState.scaleC)
				{
					ratio = DesignState.scaleC;
				}
			}
			return ratio;
		}

		/// <summary>
		/// Works like GetFirstSteelRatio but reads plateMinVerticalRatio and uses scaleB as the
		/// floor for walls that are not precast.
		/// </summary>
		public static double GetSecondSteelRatio(short index)
		{
			double ratio = (double)DesignState.plateMinVerticalRatio[(int)index];
			ratio /= 100.0;
			if (DesignState.plateAllowBelowMinimum[(int)index] == 0)
			{
				if (DesignState.platePrecast[(int)index] != 0)
				{
					if (ratio < DesignState.scaleG)
					{
						ratio = DesignState.scaleG;
					}
				}
				else if (ratio < DesignState.scaleB)
				{
					ratio = DesignState.scaleB;
				}
			}
			return ratio;
		}

		/// <summary>
		/// Resets the critical fields and raises MinimumSteelRatio and MinimumSteelArea so the
		/// steel alone carries the largest ultimate axial tension and compression; sets
		/// DesignStatus 3 and returns early when either needs more than the maximum ratio.
		/// </summary>
		public static void ComputeLoadLimits()
		{
			MinimumSteelArea = MinimumSteelRatio * EffectiveDepth;
			MaximumSteelArea = MaximumSteelRatio * EffectiveDepth;
			double maxLoad = 0.0;
			double minLoad = 0.0;
			ReinforcementArea = 0.0;
			ReinforcementRatio = 0.0;
			CriticalCombination = 0;
			CriticalStrainA = 0.0;
			CriticalStrainB = 0.0;
			short count = DesignState.combinationCount;
			short index = 1;
			short maxIndex = 0;
			short minIndex = 0;
			// Both extremes start at 0, so only a positive upper bound counts as tension and only
			// a negative lower bound as compression.
			while (index <= count)
			{
				if (DesignState.combinationTypes[(int)index] == 1)
				{
					if (maxLoad < PrimaryStrainLimits[(int)index, 1])
					{
						maxLoad = PrimaryStrainLimits[(int)index, 1];
						maxIndex = index;
					}
					if (minLoad > PrimaryStrainLimits[(int)index, 2])
					{
						minLoad = PrimaryStrainLimits[(int)index, 2];
						minIndex = index;
					}
				}
				checked
				{
					index += 1;
				}
			}
			// The 0.01% margin keeps the solved area just above the demand.
			minLoad *= 1.0001;
			maxLoad *= 1.0001;
			// Solves lowerFactorA*thresholdFactor*h*((CompressionStrength - LowerStiffness)ρ +
			// LowerStiffness) = -minLoad for ρ; with no compression demand the result is negative
			// and the minimum is unchanged.
			double ratio = (-minLoad / (DesignState.lowerFactorA * DesignState.thresholdFactor * EffectiveDepth) - LowerStiffness) / (CompressionStrength - LowerStiffness);
			if (ratio > MaximumSteelRatio)
			{
				DesignStatus = 3;
				CriticalCombination = minIndex;
				CriticalStrainB = minLoad;
				return;
			}
			double area = ratio * EffectiveDepth;
			if (area > MinimumSteelArea)
			{
				MinimumSteelRatio = ratio;
				MinimumSteelArea = area;
			}
			// Solves upperFactorA*ConcreteStrength*ρ*h = maxLoad for ρ, with another 1% margin.
			ratio = 1.01 * maxLoad / (DesignState.upperFactorA * EffectiveDepth * ConcreteStrength);
			if (ratio > MaximumSteelRatio)
			{
				DesignStatus = 3;
				CriticalCombination = maxIndex;
				CriticalStrainB = maxLoad;
				return;
			}
			area = ratio * EffectiveDepth;
			if (area > MinimumSteelArea)
			{
				MinimumSteelRatio = ratio;
				MinimumSteelArea = area;
			}
			// Spacing limits are only computed when neither early return happens; each call also
			// overwrites LayerDepth.
			TopSpacingLimit = WallHelpers.ComputeSpacingLimit(ref TopCoverDepth);
			BottomSpacingLimit = WallHelpers.ComputeSpacingLimit(ref BottomCoverDepth);
		}

		/// <summary>
		/// For each plate, designs the first direction from covers 1 and 3 and the second from
		/// covers 2 and 4, then fills three extra slots from the reinforcement data, and for each
		/// direction keeps the larger of the flexure area and the matching slot area as the
		/// governing steel.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunDesignSweep()
		{
			int barCount = 0;
			bool spacingOk = false;
			float steelRatio = 0f;
			float ratioLimit = 0f;
			float steelArea = 0f;
			float barSize = 0f;
			float barSpacing = 0f;
			float spacingA = 0f;
			float spacingB = 0f;
			float loadA1 = 0f;
			float loadA2 = 0f;
			float loadA3 = 0f;
			float loadB1 = 0f;
			float loadB2 = 0f;
			float loadB3 = 0f;
			double crackStrength = 0.0;
			double elasticModulus = 0.0;
			// All result arrays are 1-based, so index 0 is left unused and each is sized count +
			// 1.
			DesignState.plateFlexureAreaH = new double[checked(DesignState.plateCount + 1)];
			DesignState.plateFlexureRatioH = new float[checked(DesignState.plateCount + 1)];
			DesignState.plateFlexureCombinationH = new short[checked(DesignState.plateCount + 1)];
			DesignState.plateMomentH = new double[checked(DesignState.plateCount + 1)];
			DesignState.plateAxialH = new double[checked(DesignState.plateCount + 1)];
			DesignState.plateFlexureStatusH = new short[checked(DesignState.plateCount + 1)];
			DesignState.plateFlexureAreaV = new double[checked(DesignState.plateCount + 1)];
			DesignState.plateFlexureRatioV = new float[checked(DesignState.plateCount + 1)];
			DesignState.plateFlexureCombinationV = new short[checked(DesignState.plateCount + 1)];
			DesignState.plateMomentV = new double[checked(DesignState.plateCount + 1)];
			DesignState.plateAxialV = new double[checked(DesignState.plateCount + 1)];
			DesignState.plateFlexureStatusV = new short[checked(DesignState.plateCount + 1)];
			PrimaryStrainLimits = new double[checked(DesignState.combinationCount + 1), 3];
			SecondaryStrainLimits = new double[checked(DesignState.combinationCount + 1), 3];
			// Slot columns 1 to 3 are used in these arrays and columns 1 to 2 in the plateSteel
			// arrays.
			DesignState.plateShearSteelAreas = new double[checked(DesignState.plateCount + 1), 4];
			DesignState.plateShearSteelRatios = new double[checked(DesignState.plateCount + 1), 4];
			DesignState.plateShearCombinations = new short[checked(DesignState.plateCount + 1), 4];
			DesignState.plateShears = new double[checked(DesignState.plateCount + 1), 4];
			DesignState.plateShearCapacities = new double[checked(DesignState.plateCount + 1), 4];
			DesignState.plateShearStatuses = new short[checked(DesignState.plateCount + 1), 4];
			DesignState.plateSteelAreas = new double[checked(DesignState.plateCount + 1), 3];
			DesignState.plateSteelRatios = new double[checked(DesignState.plateCount + 1), 3];
			DesignState.plateCombinations = new short[checked(DesignState.plateCount + 1), 3];
			DesignState.plateStatuses = new short[checked(DesignState.plateCount + 1), 3];
			// The cracking arrays exist only with this flag set, and every later use is guarded by
			// the same flag.
			if (DesignState.crackingRatiosEnabled != 0)
			{
				LayerDepthResults = new double[checked(DesignState.combinationCount + 1), 3, 3];
				ResultantLoadResults = new double[checked(DesignState.combinationCount + 1), 3, 3];
				DesignState.floatGridE = new float[checked(DesignState.plateCount + 1), checked(DesignState.combinationCount + 1)];
				DesignState.floatGridF = new float[checked(DesignState.plateCount + 1), checked(DesignState.combinationCount + 1)];
			}
			short firstUltimate = 0;
			short combinationCount = DesignState.combinationCount;
			// firstUltimate is the first type 1 combination and the default combination in every
			// result, so no-result plates still point at a valid combination.
			short combination = 1;
			while (combination <= combinationCount)
			{
				if (DesignState.combinationTypes[(int)combination] == 1)
				{
					firstUltimate = combination;
					break;
				}
				checked
				{
					combination += 1;
				}
			}
			short progressStart = DesignState.progressCounter;
			short stepCount = DesignState.plateCount;
			short step = 1;
			while (step <= stepCount)
			{
				DesignState.plateFlexureAreaH[(int)step] = 0.0;
				DesignState.plateFlexureRatioH[(int)step] = 0f;
				DesignState.plateFlexureCombinationH[(int)step] = firstUltimate;
				DesignState.plateMomentH[(int)step] = 0.0;
				DesignState.plateAxialH[(int)step] = 0.0;
				DesignState.plateFlexureStatusH[(int)step] = 0;
				DesignState.plateFlexureAreaV[(int)step] = 0.0;
				DesignState.plateFlexureRatioV[(int)step] = 0f;
				DesignState.plateFlexureCombinationV[(int)step] = firstUltimate;
				DesignState.plateMomentV[(int)step] = 0.0;
				DesignState.plateAxialV[(int)step] = 0.0;
				DesignState.plateFlexureStatusV[(int)step] = 0;
				if (DesignState.crackingRatiosEnabled != 0)
				{
					for (short c = 1; c <= DesignState.combinationCount; c++)
					{
						// Cracking ratios start at 1 and can only be lowered through SmallerOf.
						DesignState.floatGridE[(int)step, (int)c] = 1f;
						DesignState.floatGridF[(int)step, (int)c] = 1f;
					}
				}
				byte slot = 1;
				do
				{
					DesignState.plateShearSteelAreas[(int)step, (int)slot] = 0.0;
					DesignState.plateShearSteelRatios[(int)step, (int)slot] = 0.0;
					DesignState.plateShearCombinations[(int)step, (int)slot] = firstUltimate;
					DesignState.plateShears[(int)step, (int)slot] = 0.0;
					DesignState.plateShearCapacities[(int)step, (int)slot] = 0.0;
					DesignState.plateShearStatuses[(int)step, (int)slot] = 0;
					checked
					{
						slot += 1;
					}
				}
				while (slot <= 3);
				slot = 1;
				do
				{
					DesignState.plateSteelAreas[(int)step, (int)slot] = 0.0;
					DesignState.plateSteelRatios[(int)step, (int)slot] = 0.0;
					DesignState.plateCombinations[(int)step, (int)slot] = firstUltimate;
					DesignState.plateStatuses[(int)step, (int)slot] = 0;
					checked
					{
						slot += 1;
					}
				}
				while (slot <= 2);
				checked
				{
					step += 1;
				}
			}
			// The defaults above are already written when this error is raised through Err.Raise,
			// with the message left in errorMessage.
			if (firstUltimate == 0)
			{
				DesignState.errorMessage = "There is no ultimate-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, null, null, null, null);
			}
			stepCount = DesignState.plateCount;
			step = 1;
			while (step <= stepCount)
			{
				// The counter is reset per plate and advanced once per direction, so progress
				// stays in step even after a skipped design.
				DesignState.progressCounter = progressStart;
				string text = step.ToString() + "/" + DesignState.plateCount.ToString();
				DesignState.SetCounterText(ref text);
				// DoEvents keeps the window responsive during the long loop, and
				// WaitWhileSuspended holds the sweep while it is paused.
				Application.DoEvents();
				DesignState.WaitWhileSuspended();
				EffectiveDepth = DesignState.plateThickness[(int)step] * DesignState.lengthFactor;
				ConcreteStrength = DesignState.plateYieldStrength[(int)step] * DesignState.stressFactor;
				if (ConcreteStrength > DesignState.strengthLimitA)
				{
					ConcreteStrength = DesignState.strengthLimitA;
				}
				ConcreteStrength *= DesignState.baseFactorC;
				CompressionStrength = DesignState.plateYieldStrength[(int)step] * DesignState.stressFactor;
				if (CompressionStrength > DesignState.strengthLimitB)
				{
					CompressionStrength = DesignState.strengthLimitB;
				}
				CompressionStrength *= DesignState.baseFactorC;
				SteelModulus = DesignState.baseFactorC * DesignState.plateSteelModulus[(int)step] * DesignState.stressFactor;
				// baseFactorC appears in both ConcreteStrength and SteelModulus, so it cancels out
				// of the yield strains.
				MaximumStrainRatio = ConcreteStrength / SteelModulus;
				MinimumStrainRatio = CompressionStrength / SteelModulus;
				DesignState.materialStrength = DesignState.plateConcreteStrength[(int)step] * DesignState.stressFactor;
				float defaultFactor = DesignTuning.GetDefaultFactor((float)DesignState.materialStrength);
				BlockDepthFactor = (double)DesignTuning.GetClampedFactor((float)DesignState.materialStrength);
				LowerStiffness = (double)defaultFactor * DesignTuning.GetInitialRate(DesignState.platePrecast[(int)step]) * DesignState.materialStrength;
				DesignScale = 1.0;
				LayerCount = DesignState.plateCurtains[(int)step];
				// Slot 1 and the horizontal requirements come from reinforcement data kind 1; a
				// status of 1 raises an error with an empty message.
				byte status = DesignState.dataModel.GetReinforcementData(step, 1, ref barCount, ref spacingOk, ref steelRatio, ref ratioLimit, ref steelArea, ref barSize, ref barSpacing, ref spacingA, ref spacingB);
				if (status == 1)
				{
					DesignState.errorMessage = "";
					Information.Err().Clear();
					Information.Err().Raise(6, null, null, null, null);
				}
				// The data area and limit are rescaled by stressFactor/ConcreteStrength and
				// converted to internal per-length units.
				double requiredArea = (double)steelArea * (DesignState.stressFactor / ConcreteStrength) / DesignState.areaPerLengthFactor;
				ratioLimit = (float)((double)ratioLimit * (DesignState.stressFactor / ConcreteStrength));
				steelRatio = (float)DesignHelpers.LargerOf((double)steelRatio, (double)ratioLimit);
				spacingA = spacingA * DesignState.lengthFactor * DesignState.spacingUnitFactor;
				spacingB = spacingB * DesignState.lengthFactor * DesignState.spacingUnitFactor;
				DesignState.progressCounter = checked((short)(DesignState.progressCounter + 1));
				DesignStatus = 0;
				TopCoverDepth = DesignState.plateCovers[(int)step, 1] * DesignState.lengthFactor;
				// Covers are floored at 0.01, the same value as WallHelpers.MinimumCoverDepth.
				if (TopCoverDepth < 0.01)
				{
					TopCoverDepth = 0.01;
				}
				if (LayerCount == 2)
				{
					BottomCoverDepth = DesignState.plateCovers[(int)step, 3] * DesignState.lengthFactor;
					if (BottomCoverDepth < 0.01)
					{
						BottomCoverDepth = 0.01;
					}
					if (TopCoverDepth + BottomCoverDepth > EffectiveDepth - 0.0001)
					{
						DesignStatus = 5;
					}
				}
				else
				{
					// With one layer the bar depth from the other face is the thickness minus the
					// cover, so both faces describe the same bar.
					BottomCoverDepth = EffectiveDepth - TopCoverDepth;
					if (DesignState.plateOneCurtainInThickWalls[(int)step] == 0 && EffectiveDepth > DesignState.scaleA + 0.0001)
					{
						DesignStatus = 2;
					}
				}
				// Later checks overwrite earlier statuses, so 4 replaces 5 or 2, and 6 below
				// replaces all.
				if (TopCoverDepth >= EffectiveDepth - 0.0001 || BottomCoverDepth >= EffectiveDepth - 0.0001)
				{
					DesignStatus = 4;
				}
				MinimumSteelRatio = GetFirstSteelRatio(step);
				MaximumSteelRatio = DesignState.plateMaxHorizontalRatio[(int)step] / 100.0;
				if (MinimumSteelRatio > MaximumSteelRatio)
				{
					DesignStatus = 6;
				}
				if (DesignStatus == 0)
				{
					combinationCount = DesignState.combinationCount;
					combination = 1;
					while (combination <= combinationCount)
					{
						status = DesignState.dataModel.GetLoadCombination(step, combination, ref loadA1, ref loadA2, ref loadA3, ref loadB1, ref loadB2, ref loadB3);
						if (status == 1)
						{
							DesignState.errorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						// In this direction loadA1 and loadB1 are the base values and loadA2 and
						// loadB2 the pivot values; the second direction swaps them.
						double firstValue = (double)loadA1 * DesignState.forcePerLengthFactor;
						double secondValue = (double)loadA2 * DesignState.forcePerLengthFactor;
						double spreadValue = (double)loadA3 * DesignState.forcePerLengthFactor;
						ComputeStrainBounds(ref firstValue, ref secondValue, ref spreadValue, ref PrimaryStrainLimits[(int)combination, 1], ref PrimaryStrainLimits[(int)combination, 2]);
						firstValue = (double)loadB1 * DesignState.momentPerLengthFactor;
						secondValue = (double)loadB2 * DesignState.momentPerLengthFactor;
						spreadValue = (double)loadB3 * DesignState.momentPerLengthFactor;
						ComputeStrainBounds(ref firstValue, ref secondValue, ref spreadValue, ref SecondaryStrainLimits[(int)combination, 1], ref SecondaryStrainLimits[(int)combination, 2]);
						checked
						{
							combination += 1;
						}
					}
					ComputeLoadLimits();
					// A plate allowed below the minimum drops the data ratio, so slot 1 keeps only
					// requiredArea.
					if (DesignState.plateAllowBelowMinimum[(int)step] == 1)
					{
						steelRatio = 0f;
					}
					DesignState.plateShearSteelAreas[(int)step, 1] = DesignHelpers.LargerOf(requiredArea, (double)steelRatio * EffectiveDepth) * DesignState.areaPerLengthFactor;
					DesignState.plateShearSteelRatios[(int)step, 1] = DesignHelpers.LargerOf((double)steelRatio, requiredArea / EffectiveDepth) * 100.0;
					DesignState.plateShears[(int)step, 1] = (double)barSize;
					DesignState.plateShearCapacities[(int)step, 1] = (double)barSpacing;
					DesignState.plateShearCombinations[(int)step, 1] = checked((short)barCount);
					if (spacingOk)
					{
						DesignState.plateShearStatuses[(int)step, 1] = 0;
					}
					else
					{
						DesignState.plateShearStatuses[(int)step, 1] = 3;
					}
					// ComputeLoadLimits may already have set status 3; then no refinement runs and
					// its critical case stands.
					if (DesignStatus == 0)
					{
						RefineCriticalCombination();
					}
					if (DesignState.crackingRatiosEnabled != 0)
					{
						crackStrength = (double)DesignState.plateConcreteModulus[(int)step] * DesignState.stressFactor;
						elasticModulus = (double)DesignState.plateUnitWeight[(int)step] * DesignState.densityFactor;
						combinationCount = DesignState.combinationCount;
						combination = 1;
						while (combination <= combinationCount)
						{
							short sideA = 1;
							while (sideA <= 2)
							{
								short sideB = 1;
								while (sideB <= 2)
								{
									// Uses the layer depths and moments left by the last search,
									// for every combination and all four bound pairs.
									double capacityRatio = WallCapacity.ComputeCapacityRatio(DesignState.materialStrength, crackStrength, elasticModulus, ConcreteStrength, SteelModulus, BlockDepthFactor, EffectiveDepth, ReinforcementArea / (double)LayerCount, LayerDepthResults[(int)combination, (int)sideA, (int)sideB], ResultantLoadResults[(int)combination, (int)sideA, (int)sideB], PrimaryStrainLimits[(int)combination, (int)sideA], SecondaryStrainLimits[(int)combination, (int)sideB], DesignState.combinationTypes[(int)combination]);
									DesignState.floatGridF[(int)step, (int)combination] = (float)DesignHelpers.SmallerOf((double)DesignState.floatGridF[(int)step, (int)combination], capacityRatio);
									checked
									{
										sideB += 1;
									}
								}
								checked
								{
									sideA += 1;
								}
							}
							checked
							{
								combination += 1;
							}
						}
					}
					// Results go back to user units by multiplying area and dividing moment and
					// axial by their factors.
					DesignState.plateFlexureAreaH[(int)step] = ReinforcementArea * DesignState.areaPerLengthFactor;
					DesignState.plateFlexureRatioH[(int)step] = (float)(ReinforcementRatio * 100.0);
					DesignState.plateFlexureCombinationH[(int)step] = CriticalCombination;
					DesignState.plateMomentH[(int)step] = CriticalStrainA / DesignState.momentPerLengthFactor;
					DesignState.plateAxialH[(int)step] = CriticalStrainB / DesignState.forcePerLengthFactor;
					DesignState.plateFlexureStatusH[(int)step] = DesignStatus;
				}
				else
				{
					DesignState.plateFlexureStatusH[(int)step] = DesignStatus;
				}
				// The governing steel is whichever is larger, flexure or slot 1, and carries that
				// source's ratio, combination and status.
				if (DesignState.plateFlexureAreaH[(int)step] < DesignState.plateShearSteelAreas[(int)step, 1])
				{
					DesignState.plateSteelAreas[(int)step, 1] = DesignState.plateShearSteelAreas[(int)step, 1];
					DesignState.plateSteelRatios[(int)step, 1] = DesignState.plateShearSteelRatios[(int)step, 1];
					DesignState.plateCombinations[(int)step, 1] = DesignState.plateShearCombinations[(int)step, 1];
					DesignState.plateStatuses[(int)step, 1] = DesignState.plateShearStatuses[(int)step, 1];
				}
				else
				{
					DesignState.plateSteelAreas[(int)step, 1] = DesignState.plateFlexureAreaH[(int)step];
					DesignState.plateSteelRatios[(int)step, 1] = DesignState.plateFlexureRatioH[(int)step];
					DesignState.plateCombinations[(int)step, 1] = DesignState.plateFlexureCombinationH[(int)step];
					DesignState.plateStatuses[(int)step, 1] = DesignState.plateFlexureStatusH[(int)step];
				}
				// A status 3 from either source overrides the governing pick, so a failure is
				// never hidden by the larger area.
				if (DesignState.plateShearStatuses[(int)step, 1] == 3 || DesignState.plateFlexureStatusH[(int)step] == 3)
				{
					DesignState.plateStatuses[(int)step, 1] = 3;
				}
				DesignState.progressCounter = checked((short)(DesignState.progressCounter + 1));
				DesignStatus = 0;
				// Second direction: the same checks use covers 2 and 4.
				TopCoverDepth = DesignState.plateCovers[(int)step, 2] * DesignState.lengthFactor;
				if (TopCoverDepth < 0.01)
				{
					TopCoverDepth = 0.01;
				}
				if (LayerCount == 2)
				{
					BottomCoverDepth = DesignState.plateCovers[(int)step, 4] * DesignState.lengthFactor;
					if (BottomCoverDepth < 0.01)
					{
						BottomCoverDepth = 0.01;
					}
					if (TopCoverDepth + BottomCoverDepth > EffectiveDepth - 0.0001)
					{
						DesignStatus = 5;
					}
				}
				else
				{
					BottomCoverDepth = EffectiveDepth - TopCoverDepth;
					if (DesignState.plateOneCurtainInThickWalls[(int)step] == 0 && EffectiveDepth > DesignState.scaleA + 0.0001)
					{
						DesignStatus = 2;
					}
				}
				if (TopCoverDepth >= EffectiveDepth - 0.0001 || BottomCoverDepth >= EffectiveDepth - 0.0001)
				{
					DesignStatus = 4;
				}
				MinimumSteelRatio = GetSecondSteelRatio(step);
				// The slot 2 ratio comes from the spacing ratio and slot 1's requiredArea; it is 0
				// when spacingA/spacingB is 2.5 or more.
				steelRatio = (float)WallHelpers.ComputeCrackFactor(step, spacingA, spacingB, requiredArea);
				requiredArea = (double)steelRatio * EffectiveDepth;
				DesignState.plateShearSteelAreas[(int)step, 2] = requiredArea * DesignState.areaPerLengthFactor;
				DesignState.plateShearSteelRatios[(int)step, 2] = (double)steelRatio * 100.0;
				DesignState.plateShears[(int)step, 2] = 0.0;
				DesignState.plateShearCapacities[(int)step, 2] = 0.0;
				DesignState.plateShearCombinations[(int)step, 2] = checked((short)barCount);
				DesignState.plateShearStatuses[(int)step, 2] = 0;
				MaximumSteelRatio = DesignState.plateMaxVerticalRatio[(int)step] / 100.0;
				if (MinimumSteelRatio > MaximumSteelRatio)
				{
					DesignStatus = 6;
				}
				if (DesignStatus == 0)
				{
					combinationCount = DesignState.combinationCount;
					combination = 1;
					while (combination <= combinationCount)
					{
						status = DesignState.dataModel.GetLoadCombination(step, combination, ref loadA1, ref loadA2, ref loadA3, ref loadB1, ref loadB2, ref loadB3);
						if (status == 1)
						{
							DesignState.errorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						// The swapped base and pivot values mirror the first direction's load
						// order.
						double firstValue = (double)loadA2 * DesignState.forcePerLengthFactor;
						double secondValue = (double)loadA1 * DesignState.forcePerLengthFactor;
						double spreadValue = (double)loadA3 * DesignState.forcePerLengthFactor;
						ComputeStrainBounds(ref firstValue, ref secondValue, ref spreadValue, ref PrimaryStrainLimits[(int)combination, 1], ref PrimaryStrainLimits[(int)combination, 2]);
						firstValue = (double)loadB2 * DesignState.momentPerLengthFactor;
						secondValue = (double)loadB1 * DesignState.momentPerLengthFactor;
						spreadValue = (double)loadB3 * DesignState.momentPerLengthFactor;
						ComputeStrainBounds(ref firstValue, ref secondValue, ref spreadValue, ref SecondaryStrainLimits[(int)combination, 1], ref SecondaryStrainLimits[(int)combination, 2]);
						checked
						{
							combination += 1;
						}
					}
					ComputeLoadLimits();
					if (DesignStatus == 0)
					{
						RefineCriticalCombination();
					}
					if (DesignState.crackingRatiosEnabled != 0)
					{
						crackStrength = (double)DesignState.plateConcreteModulus[(int)step] * DesignState.stressFactor;
						elasticModulus = (double)DesignState.plateUnitWeight[(int)step] * DesignState.densityFactor;
						combinationCount = DesignState.combinationCount;
						combination = 1;
						while (combination <= combinationCount)
						{
							short sideA = 1;
							while (sideA <= 2)
							{
								short sideB = 1;
								while (sideB <= 2)
								{
									double capacityRatio = WallCapacity.ComputeCapacityRatio(DesignState.materialStrength, crackStrength, elasticModulus, ConcreteStrength, SteelModulus, BlockDepthFactor, EffectiveDepth, ReinforcementArea / (double)LayerCount, LayerDepthResults[(int)combination, (int)sideA, (int)sideB], ResultantLoadResults[(int)combination, (int)sideA, (int)sideB], PrimaryStrainLimits[(int)combination, (int)sideA], SecondaryStrainLimits[(int)combination, (int)sideB], DesignState.combinationTypes[(int)combination]);
									DesignState.floatGridF[(int)step, (int)combination] = (float)DesignHelpers.SmallerOf((double)DesignState.floatGridF[(int)step, (int)combination], capacityRatio);
									checked
									{
										sideB += 1;
									}
								}
								checked
								{
									sideA += 1;
								}
							}
							checked
							{
								combination += 1;
							}
						}
					}
					DesignState.plateFlexureAreaV[(int)step] = ReinforcementArea * DesignState.areaPerLengthFactor;
					DesignState.plateFlexureRatioV[(int)step] = (float)(ReinforcementRatio * 100.0);
					DesignState.plateFlexureCombinationV[(int)step] = CriticalCombination;
					DesignState.plateMomentV[(int)step] = CriticalStrainA / DesignState.momentPerLengthFactor;
					DesignState.plateAxialV[(int)step] = CriticalStrainB / DesignState.forcePerLengthFactor;
					DesignState.plateFlexureStatusV[(int)step] = DesignStatus;
				}
				else
				{
					DesignState.plateFlexureStatusV[(int)step] = DesignStatus;
				}
				// A passing vertical design is flagged 1 when its ratio is at least scaleE and the
				// last search put the neutral axis past the near layer.
				if (DesignState.plateFlexureStatusV[(int)step] == 0 && ReinforcementRatio >= (double)DesignState.scaleE && IsOverLimit)
				{
					DesignState.plateFlexureStatusV[(int)step] = 1;
				}
				if (DesignState.plateFlexureAreaV[(int)step] < DesignState.plateShearSteelAreas[(int)step, 2])
				{
					DesignState.plateSteelAreas[(int)step, 2] = DesignState.plateShearSteelAreas[(int)step, 2];
					DesignState.plateSteelRatios[(int)step, 2] = DesignState.plateShearSteelRatios[(int)step, 2];
					DesignState.plateCombinations[(int)step, 2] = DesignState.plateShearCombinations[(int)step, 2];
					DesignState.plateStatuses[(int)step, 2] = DesignState.plateShearStatuses[(int)step, 2];
				}
				else
				{
					DesignState.plateSteelAreas[(int)step, 2] = DesignState.plateFlexureAreaV[(int)step];
					DesignState.plateSteelRatios[(int)step, 2] = DesignState.plateFlexureRatioV[(int)step];
					DesignState.plateCombinations[(int)step, 2] = DesignState.plateFlexureCombinationV[(int)step];
					DesignState.plateStatuses[(int)step, 2] = DesignState.plateFlexureStatusV[(int)step];
				}
				if (DesignState.plateShearStatuses[(int)step, 2] == 3 || DesignState.plateFlexureStatusV[(int)step] == 3)
				{
					DesignState.plateStatuses[(int)step, 2] = 3;
				}
				// Slot 3 reads reinforcement data kind 2; it does not take part in either
				// governing pick.
				status = DesignState.dataModel.GetReinforcementData(step, 2, ref barCount, ref spacingOk, ref steelRatio, ref ratioLimit, ref steelArea, ref barSize, ref barSpacing, ref spacingA, ref spacingB);
				if (status == 1)
				{
					DesignState.errorMessage = "";
					Information.Err().Clear();
					Information.Err().Raise(6, null, null, null, null);
				}
				requiredArea = (double)steelArea * (DesignState.stressFactor / ConcreteStrength) / DesignState.areaPerLengthFactor;
				ratioLimit = (float)((double)ratioLimit * (DesignState.stressFactor / ConcreteStrength));
				steelRatio = (float)DesignHelpers.LargerOf((double)steelRatio, (double)ratioLimit);
				spacingA = spacingA * DesignState.lengthFactor * DesignState.spacingUnitFactor;
				spacingB = spacingB * DesignState.lengthFactor * DesignState.spacingUnitFactor;
				// Slot 3 sizes against spacingB instead of the thickness, so its ratio is area
				// over spacingB.
				requiredArea = DesignHelpers.LargerOf(requiredArea, (double)(steelRatio * spacingB));
				DesignState.plateShearSteelAreas[(int)step, 3] = requiredArea * DesignState.areaPerLengthFactor;
				DesignState.plateShearSteelRatios[(int)step, 3] = DesignHelpers.LargerOf((double)steelRatio, requiredArea / (double)spacingB) * 100.0;
				DesignState.plateShears[(int)step, 3] = (double)barSize;
				DesignState.plateShearCapacities[(int)step, 3] = (double)barSpacing;
				DesignState.plateShearCombinations[(int)step, 3] = checked((short)barCount);
				if (spacingOk)
				{
					DesignState.plateShearStatuses[(int)step, 3] = 0;
				}
				else
				{
					DesignState.plateShearStatuses[(int)step, 3] = 3;
				}
				checked
				{
					step += 1;
				}
			}
		}
	}
}
