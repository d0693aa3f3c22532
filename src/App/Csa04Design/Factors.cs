/*
 * Supplies scalar factors to SectionAnalysis. GetSqrtFactor reads shared SectionAnalysis and
 * DesignModule fields, so it is only meaningful after RunFullAnalysis has set them for the current
 * plate.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Csa04Design
{
	[StandardModule]
	internal sealed class Factors
	{
		public const double UnitValue = 1.0;

		public static double GetUnitFactor(ref double strain)
		{
			double num = 1.0;
            return num;
		}

		public static double GetSqrtFactor(ref double layer)
		{
			// Dividing by SteelFactor removes the factor RunFullAnalysis applied to
			// StressBoundTop, so the denominator is the capped stress before that factor.
			double num = 0.2 * Math.Sqrt(DesignModule.DoubleValueKp) * SectionAnalysis.Depth / (SectionAnalysis.StressBoundTop / DesignModule.SteelFactor);
            return num;
		}

		public static double EvaluateRatio(short index, float lowerValue, float upperValue, double capacity)
		{
			double num = 0.0;

            return num;
		}
	}
}
