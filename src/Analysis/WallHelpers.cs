/*
 * Shared helpers for the wall analysis, reading and writing WallAnalysis2's static fields.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace Analysis
{
	[StandardModule]
	internal sealed class WallHelpers
	{
		public const double MinimumCoverDepth = 0.01;

		/// <summary>
		/// Returns lowerFactorA up to yield strain, upperFactorA from upperStrainLimit on, and a
		/// linear blend between them.
		/// </summary>
		public static double InterpolateReduction(ref double strain)
		{
			double factor = DesignState.upperFactorA;
			if (strain <= WallAnalysis2.MaximumStrainRatio)
			{
				factor = DesignState.lowerFactorA;
			}
			else if (strain < DesignState.upperStrainLimit)
			{
				factor = ((DesignState.upperStrainLimit - strain) * DesignState.lowerFactorA + (strain - WallAnalysis2.MaximumStrainRatio) * DesignState.upperFactorA) / (DesignState.upperStrainLimit - WallAnalysis2.MaximumStrainRatio);
			}
			return factor;
		}

		public static double ComputeSpacingLimit(ref double cover)
		{
			double stressFactor = 3.0 * System.Math.Sqrt(DesignState.materialStrength);
			if (stressFactor < DesignState.scaleD)
			{
				stressFactor = DesignState.scaleD;
			}
			// Overwrites WallAnalysis2.LayerDepth as a side effect; dividing by baseFactorC undoes
			// that factor in ConcreteStrength.
			WallAnalysis2.LayerDepth = WallAnalysis2.EffectiveDepth - cover;
			double spacing = stressFactor * WallAnalysis2.LayerDepth / (WallAnalysis2.ConcreteStrength / DesignState.baseFactorC);
			return spacing;
		}

		public static double ComputeCrackFactor(short index, float spacingA, float spacingB, double area)
		{
			double result = 0.0;
			// Example: spacingA/spacingB 1.5 gives half the area-to-thickness ratio; at 2.5 or
			// more the result stays 0.
			if (spacingA / spacingB < 2.5)
			{
				double ratio = area / WallAnalysis2.EffectiveDepth;
				double candidate = result + 0.5 * (2.5 - spacingA / spacingB) * (ratio - result);
				result = DesignHelpers.LargerOf(result, candidate);
			}
			return result;
		}
	}
}
