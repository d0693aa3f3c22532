/*
 * Fills DesignState's tuning factors with fixed defaults and computes two strength-dependent
 * values from them. SetEngineUnits calls InitializeDefaults before setting the unit factors, so
 * every unit change also resets these values. GetEffectiveStrength relies on stressFactor already
 * being set by that call.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace Analysis
{
	[StandardModule]
	internal sealed class DesignTuning
	{
		/// <summary>
		/// Slot 0 of scaleTableA and scaleTableB is never written, and neither is scaleTableB[2]'s
		/// successor; callers index these tables from 1.
		/// </summary>
		public static void InitializeDefaults()
		{
			DesignState.scaleA = 10f;
			DesignState.scaleB = 0.0012f;
			DesignState.scaleC = 0.002f;
			DesignState.scaleE = 0.01f;
			DesignState.scaleG = 0.001f;
			DesignState.initialRate = 1f;
			DesignState.decayRate = 0.003f;
			DesignState.baseFactorC = 1f;
			DesignState.thresholdFactor = 0.8f;
			DesignState.capacityA = 80000f;
			DesignState.capacityB = 80000f;
			DesignState.stepFactor = 0.005f;
			DesignState.scaleD = 200f;
			DesignState.referencePressure = 4000f;
			DesignState.maxFactor = 0.85f;
			DesignState.slopeFactor = 5E-05f;
			DesignState.minFactor = 0.65f;
			DesignState.upperFactorA = 0.9f;
			DesignState.lowerFactorA = 0.65f;
			DesignState.lowerFactorB = 0.75f;
			DesignState.baseFactorA = 0.75f;
			DesignState.limitA = 60000f;
			DesignState.limitB = 10000f;
			DesignState.scaleTableA[1] = 1f;
			DesignState.scaleTableA[2] = 0.85f;
			DesignState.scaleTableA[3] = 0.75f;
			DesignState.scaleTableB[1] = 135f;
			DesignState.scaleTableB[2] = 115f;
			DesignState.scaleF = 1f;
		}

		/// <summary>
		/// The argument is ignored; every call returns the same initialRate.
		/// </summary>
		public static float GetInitialRate(byte no)
		{
			return DesignState.initialRate;
		}

		/// <summary>
		/// sqrt(f'c) in the input stress unit, f'c (input unit) converted to psi and held at
		/// limitB, times the gain of the concrete type.
		/// </summary>
		public static float GetEffectiveStrength(ref float strokefc, ref byte no)
		{
			// Example (metric): f'c = 30000 kN/m2 × 0.1450377 = 4351 psi, below limitB. sqrt(4351)
			// = 65.96, which divided by 0.1450377 gives about 454.8 kN/m2 at initialRate 1.
			double strength = strokefc * DesignState.stressFactor;
			// The cap works in psi. For example, 80000 kN/m2 becomes 11603 psi, is held at 10000,
			// and its square root is 100.
			if (strength > DesignState.limitB)
			{
				strength = DesignState.limitB;
			}
			return (float)(GetInitialRate(no) * System.Math.Sqrt(strength) / DesignState.stressFactor);
		}

		/// <summary>
		/// Returns 0.85 whatever strength is passed.
		/// </summary>
		public static float GetDefaultFactor(float strokefc)
		{
			return 0.85f;
		}

		public static float GetClampedFactor(float strokefc)
		{
			// The factor falls linearly from maxFactor at referencePressure. With the defaults:
			// 5000 gives 0.85 - 0.00005 × 1000 = 0.80, 9000 gives 0.60 and is raised to 0.65, and
			// 3000 gives 0.90 and is lowered to 0.85.
			float tempvar = DesignState.maxFactor - DesignState.slopeFactor * (strokefc - DesignState.referencePressure);
			if (tempvar < DesignState.minFactor)
				tempvar = DesignState.minFactor;
			else if (tempvar > DesignState.maxFactor)
				tempvar = DesignState.maxFactor;
			return tempvar;
		}
	
	}
}
