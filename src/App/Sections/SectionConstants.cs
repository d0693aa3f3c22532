/*
 * Small fixed helpers. GetUnityValue and ComputeDefaultRatio ignore their arguments and return 1
 * and 0, and ComputeShearCoefficient is built entirely from shared state.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace App.Sections
{
	[StandardModule]
	internal sealed class SectionConstants
	{
		public const double Unity = 1.0;

		public static double GetUnityValue(ref double a)
		{
			return 1.0;
		}

		public static double ComputeShearCoefficient(ref double a)
		{
			return 0.2 * Math.Sqrt(DesignState.ScalarDouble) * AllocationOptimizer.TotalBudget / (AllocationOptimizer.MaxCapacity / DesignState.ScalarD);
		}

		public static double ComputeDefaultRatio(short a, float b, float c, double d)
		{
			return 0.0;
		}
	}
}
