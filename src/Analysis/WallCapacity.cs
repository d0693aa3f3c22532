/*
 * Computes a stiffness ratio for a cracked wall section: ComputeCapacityRatio returns 1 when the
 * section stays uncracked, otherwise a value between the cracked-to-gross inertia ratio and 1.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace Analysis
{
	[StandardModule]
	internal sealed class WallCapacity
	{
		public const string DesignCodeTitle = "bridaTix (Design - ACI 318-11)";

		public static double ComputeCapacityRatio(double strength, double crackStrength, double modulusInput, double yieldStrength, double steelModulus, double blockFactor, double thickness, double layerArea, double neutralAxis, double load, double axial, double moment, short combinationType)
		{
			// Axial load changes the effective steel area, scaled by half the thickness over the
			// passed depth.
			double effectiveArea = layerArea - axial / yieldStrength * (0.5 * thickness / neutralAxis);
			double blockDepth = effectiveArea * yieldStrength / (0.85 * strength);
			double crackDepth = blockDepth / blockFactor;
			double ratio;
			if (neutralAxis <= crackDepth)
			{
				ratio = 1.0;
			}
			else
			{
				double modularRatio = DesignHelpers.LargerOf(steelModulus / crackStrength, 6.0);
				double crackedInertia = modularRatio * effectiveArea * System.Math.Pow(neutralAxis - crackDepth, 2.0) + System.Math.Pow(crackDepth, 3.0) / 3.0;
				double sectionDepth = thickness;
				double grossInertia = System.Math.Pow(thickness, 3.0) / 12.0;
				double sectionModulus = System.Math.Pow(thickness, 2.0) / 6.0;
				double coefficient = SectionDesign.LookupCoefficient(ref modulusInput);
				double ruptureStress = 7.5 * coefficient * System.Math.Pow(strength, 0.5);
				ruptureStress = 0.66666666666666663 * ruptureStress;
				double crackingMoment = sectionModulus * (ruptureStress - axial / sectionDepth);
				if (crackingMoment < 0.0)
				{
					crackingMoment = 0.0;
				}
				// Only a moment above the axial-reduced cracking moment lowers the ratio.
				if (crackingMoment < System.Math.Abs(moment))
				{
					if (combinationType == 1)
					{
						crackedInertia *= DesignState.lowerFactorB;
					}
					// Example: cracking 2, moment 4, load 6 and gross/cracked 3 give 0.5,
					// effective 2 + 0.5*(18 - 2) = 10, ratio 0.4, above the 1/3 floor.
					double interpolation = (System.Math.Abs(moment) - crackingMoment) / (System.Math.Abs(load) - crackingMoment);
					double effectiveInertia = crackingMoment + interpolation * (System.Math.Abs(load) * (grossInertia / crackedInertia) - crackingMoment);
					ratio = System.Math.Abs(moment) / effectiveInertia;
					if (ratio > 1.0)
					{
						ratio = 1.0;
					}
					else if (ratio < crackedInertia / grossInertia)
					{
						ratio = crackedInertia / grossInertia;
					}
				}
				else
				{
					ratio = 1.0;
				}
			}
			return ratio;
		}
	}
}
