/*
 * Picks, for one section direction at a time, the governing level-1 load combination and the steel
 * it needs, reading the per-combination force arrays and section properties held in
 * SectionDesigner and writing the results back into its fields. All three scanning methods skip
 * every combination whose CombinationLevels entry is not 1 and read only column 1 of each force
 * array. WallSolver runs DetermineLimitState first, which may raise Status to 7 or 8, and runs
 * SelectFlexuralBar only while Status is still 0. Each scan keeps a running maximum seeded with a
 * negative sentinel, so the stored combination and forces belong to the largest demand found.
 * GetPrimaryCapacity and GetSecondaryCapacity supply the effective depth for the two directions.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace App.Sections
{
	[StandardModule]
	internal sealed class CapacityCalculator
	{
		/// <summary>
		/// Before the loop the reported forces default to combination Count, and ShearSteel and
		/// Scale2 hold -1, so the first combination that gives a non-negative demand replaces them.
		/// </summary>
		public static void SelectFlexuralBar(byte a)
		{
			SectionDesigner.ShearSteel = -1.0;
			SectionDesigner.Scale2 = -1.0;
			SectionDesigner.AxialForce = SectionDesigner.StrainsBase[SectionDesigner.Count, 1];
			SectionDesigner.Target = Math.Abs(SectionDesigner.MomentsB[SectionDesigner.Count, 1]);
			SectionDesigner.Residual = Math.Abs(SectionDesigner.ForcesA[SectionDesigner.Count, 1]);
			SectionDesigner.CriticalCombo = SectionDesigner.Count;
			// num scales the concrete share, num2 is the shear level that chooses between the two
			// spacing limits, and num3 is the base of the moment threshold; all three are fixed
			// for the section, so they are computed once outside the loop.
			double num = (double)DesignState.ScalarB * SectionDesigner.ModulusFactor * SectionDesigner.EffectiveWidth * SectionDesigner.EffectiveDepth;
			double num2 = 0.1 * SectionDesigner.LambdaStrength * SectionDesigner.EffectiveWidth * SectionDesigner.EffectiveDepth;
			double num3 = (double)DesignState.ScalarB * SectionDesigner.ModulusFactor * Math.Pow(SectionDesigner.Capacity, 2.0) / SectionDesigner.Length;
			short num4 = DesignState.CombinationCount;
			for (short b = 1; b <= num4; b = (short)unchecked(b + 1))
			{
				if (DesignState.CombinationLevels[b] != 1)
				{
					continue;
				}
				double num5 = -2.0;
				double num6 = -1.0;
				double num7 = SectionDesigner.StrainsBase[b, 1];
				double num8 = Math.Abs(SectionDesigner.ForcesA[b, 1]);
				double num9 = Math.Abs(SectionDesigner.MomentsB[b, 1]);
				double num10;
				// A positive axial value lowers the concrete share linearly: with
				// 0.6*ModulusFactor*Stress = 60 and an axial value of 30, num10 = 0.5, and from 60
				// upward it is clamped to 0.
				if (num7 > 0.0)
				{
					num10 = 1.0 - Math.Abs(num7) / (0.6 * SectionDesigner.ModulusFactor * SectionDesigner.Stress);
				}
				else
				{
					num10 = 1.0;
				}
				if (num10 < 0.0)
				{
					num10 = 0.0;
				}
				double num11 = 0.2 * num10 * num;
				double num12 = 0.5;
				if (SectionDesigner.EffectiveDepth > 300.0)
				{
					num10 = 1.0;
					num12 *= num10;
				}
				// Steel is needed only once the shear exceeds half the concrete share: shear 100
				// against num11 150 passes (100 > 75), num13 is clamped from -50 to 0, and the
				// combination still records a zero demand together with a spacing.
				if (num8 > num12 * num11)
				{
					double num13 = num8 - num11;
					if (num13 <= 0.0)
					{
						num13 = 0.0;
					}
					// The spacing limit is 0.7*EffectiveDepth capped at 600 up to num2, and
					// 0.35*EffectiveDepth capped at 300 beyond it.
					if (num8 <= num2)
					{
						num6 = 0.7 * SectionDesigner.EffectiveDepth;
						if (num6 > 600.0)
						{
							num6 = 600.0;
						}
					}
					else if (num8 > num2)
					{
						num6 = 0.35 * SectionDesigner.EffectiveDepth;
						if (num6 > 300.0)
						{
							num6 = 300.0;
						}
					}
					num5 = num13 / ((double)DesignState.ScalarB * SectionDesigner.ShearYield * SectionDesigner.EffectiveDepth);
				}
				double num14 = 0.0;
				double num15 = 0.1 * num3;
				// A moment above 10 % of num3 adds steel. num5 is first raised to 0, so the -2
				// marker of a skipped shear branch does not cut the added amount. The spacing
				// becomes 0.125*Perimeter if none was set or if that value is smaller, and it
				// never exceeds 300.
				if (num9 > num15)
				{
					if (num5 < 0.0)
					{
						num5 = 0.0;
					}
					double num16 = 0.85 * SectionDesigner.LeverLength;
					num14 = num9 / (2f * (float)DesignState.ScalarB * num16 * SectionDesigner.ShearYield);
					double num17 = 0.125 * SectionDesigner.Perimeter;
					if (num6 < 0.0 || num6 > num17)
					{
						num6 = num17;
					}
					if (num6 > 300.0)
					{
						num6 = 300.0;
					}
				}
				// When neither branch ran, num5 stays at -2 and cannot beat the starting value of
				// -1.
				num5 += 2.0 * num14;
				if (num5 > SectionDesigner.ShearSteel)
				{
					SectionDesigner.AxialForce = num7;
					SectionDesigner.Target = num9;
					SectionDesigner.Residual = num8;
					SectionDesigner.CriticalCombo = b;
					SectionDesigner.ShearSteel = num5;
					SectionDesigner.Scale2 = num6;
				}
			}
			// A ShearSteel above the sentinel means some combination qualified, so it is raised to
			// the minimum num18. Otherwise the result is 0 and Scale2 stays -1.
			if (SectionDesigner.ShearSteel > -0.0001)
			{
				double num18 = 0.06 * (SectionDesigner.RootStrength / (double)DesignState.ScalarA) * SectionDesigner.EffectiveWidth / (SectionDesigner.ShearYield / (double)DesignState.ScalarD);
				if (SectionDesigner.ShearSteel < num18)
				{
					SectionDesigner.ShearSteel = num18;
				}
			}
			else
			{
				SectionDesigner.ShearSteel = 0.0;
			}
		}

		/// <summary>
		/// Uses the same moment threshold as SelectFlexuralBar, but only the moment drives the
		/// result. Offset is the transverse amount, and Bias is the matching longitudinal amount
		/// num3*Perimeter*ShearYield/FlexuralYield. CriticalCombo is not reset here, so if no
		/// combination passes the threshold it keeps the value set before the call, Offset ends at
		/// 0 and Scale2 stays -1.
		/// </summary>
		public static void SelectSecondaryShear()
		{
			SectionDesigner.Offset = -1.0;
			SectionDesigner.Scale2 = -1.0;
			SectionDesigner.AxialForce = SectionDesigner.StrainsBase[SectionDesigner.Count, 1];
			SectionDesigner.Target = Math.Abs(SectionDesigner.MomentsB[SectionDesigner.Count, 1]);
			SectionDesigner.Residual = Math.Abs(SectionDesigner.ForcesA[SectionDesigner.Count, 1]);
			SectionDesigner.Bias = 0.0;
			double num = (double)DesignState.ScalarB * SectionDesigner.ModulusFactor * Math.Pow(SectionDesigner.Capacity, 2.0) / SectionDesigner.Length;
			short num2 = DesignState.CombinationCount;
			for (short b = 1; b <= num2; b = (short)unchecked(b + 1))
			{
				if (DesignState.CombinationLevels[b] != 1)
				{
					continue;
				}
				double num3 = -2.0;
				double num4 = SectionDesigner.StrainsBase[b, 1];
				double num5 = Math.Abs(SectionDesigner.MomentsB[b, 1]);
				double num6 = 0.1 * num;
				if (num5 > num6)
				{
					double num7 = 0.85 * SectionDesigner.LeverLength;
					num3 = num5 / (2f * (float)DesignState.ScalarB * num7 * SectionDesigner.ShearYield);
					double num8 = 0.125 * SectionDesigner.Perimeter;
					if (num8 > 300.0)
					{
						num8 = 300.0;
					}
					float num9 = (float)(num3 * (double)SectionDesigner.Perimeter * (double)SectionDesigner.ShearYield / (double)SectionDesigner.FlexuralYield);
					if (num3 > SectionDesigner.Offset)
					{
						SectionDesigner.AxialForce = num4;
						SectionDesigner.Target = num5;
						// Residual is reported as zero for this check.
						SectionDesigner.Residual = 0f;
						SectionDesigner.CriticalCombo = b;
						SectionDesigner.Offset = num3;
						SectionDesigner.Bias = num9;
						SectionDesigner.Scale2 = num8;
					}
				}
			}
			if (SectionDesigner.Offset < 0.0)
			{
				SectionDesigner.Offset = 0.0;
			}
		}

		/// <summary>
		/// Finds the largest ratio over the level-1 combinations and records that combination's
		/// forces, with ShearSteel and Scale2 set to 0. Status is only ever raised here: to 7 when
		/// a is 1, otherwise to 8, and only if the largest ratio exceeds 1 by more than 0.00001.
		/// The value of a is not changed.
		/// </summary>
		public static void DetermineLimitState(ref byte a)
		{
			double num = 0.2 * SectionDesigner.ModulusFactor;
			double num2 = 0.8 * SectionDesigner.ModulusFactor;
			double num3 = 0.25 * SectionDesigner.ConcreteStrength;
			double num4 = -1.0;
			short num5 = DesignState.CombinationCount;
			for (short b = 1; b <= num5; b = (short)unchecked(b + 1))
			{
				if (DesignState.CombinationLevels[b] != 1)
				{
					continue;
				}
				double num6 = SectionDesigner.StrainsBase[b, 1];
				double num7 = Math.Abs(SectionDesigner.ForcesA[b, 1]);
				double num8 = Math.Abs(SectionDesigner.MomentsB[b, 1]);
				double num9 = num;
				double num10 = num7 / (SectionDesigner.EffectiveWidth * SectionDesigner.EffectiveDepth);
				double num11 = num10 - num9;
				if (num11 < 0.0)
				{
					num11 = 0.0;
				}
				double num12 = num11 / num2;
				double num13 = num8 * SectionDesigner.Perimeter / (SectionDesigner.LeverLength * SectionDesigner.LeverLength);
				double num14 = num10 + num13;
				// Worked example: num10 = 2, num = 1 and num2 = 4 give num12 = 0.25; with num13 =
				// 1 and num3 = 2, num15 = 1.5, which exceeds 1 and fails the section.
				double num15 = num14 / num3;
				if (num15 < num12)
				{
					num15 = num12;
				}
				if (num15 > num4)
				{
					num4 = num15;
					SectionDesigner.Scale2 = 0.0;
					SectionDesigner.ShearSteel = 0.0;
					SectionDesigner.AxialForce = num6;
					SectionDesigner.Target = num8;
					SectionDesigner.Residual = num7;
					SectionDesigner.CriticalCombo = b;
				}
			}
			if (num4 > 1.00001)
			{
				if (a == 1)
				{
					SectionDesigner.Status = 7;
				}
				else
				{
					SectionDesigner.Status = 8;
				}
			}
		}

		/// <summary>
		/// Returns the effective depth for the first direction; GetSecondaryCapacity returns it for
		/// the second.
		/// </summary>
		public static double GetPrimaryCapacity()
		{
			return SectionDesigner.HalfBreadth;
		}

		public static double GetSecondaryCapacity()
		{
			return SectionDesigner.HalfDepth;
		}
	}
}
