/*
 * Drives the per-panel wall design. For each panel index it loads materials, geometry and covers
 * into SectionDesigner, runs a flexural design and then three further checks, and copies each
 * result set into the DesignState panel arrays in input units. Forces come from
 * DesignState.Results.GetForces and are reloaded before each check, because each check reads a
 * different subset into the shared SectionDesigner arrays. SectionDesigner.Status carries failure
 * codes between steps: a nonzero value skips the steps it gates and is copied into the status
 * arrays. A progress string and Application.DoEvents are issued once per panel.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace App.Sections
{
	[StandardModule]
	internal sealed class WallSolver
	{
		/// <summary>
		/// Runs the wall design for every panel, 1 to StiffenerCount. All result arrays are 1-based, so
		/// each one is sized count + 1 and slot 0 is never used. Any missing force data or a
		/// missing ultimate combination is raised as VB error 6 to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunDesignAnalysis()
		{
			// These are out buffers for GetForces: each call fills index 1 and index 2 of all six
			// arrays, and index 0 is never read.
			float[] left = new float[3];
			float[] top = new float[3];
			float[] right = new float[3];
			float[] bottom = new float[3];
			float[] z = new float[3];
			float[] zz = new float[3];
			DesignState.StiffenerTorsionFlag = new byte[DesignState.StiffenerCount + 1];
			DesignState.StiffenerFlexureArea = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerFlexureRatio = new float[DesignState.StiffenerCount + 1];
			DesignState.StiffenerFlexureCombination = new short[DesignState.StiffenerCount + 1];
			DesignState.StiffenerMoment2 = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerMoment3 = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerFlexureAxial = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerFlexureStatus = new short[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearAreaY = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearCombinationY = new short[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearAxialY = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearTorsionY = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearY = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearSpacingY = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearAreaZ = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearCombinationZ = new short[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearAxialZ = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearTorsionZ = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearZ = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearSpacingZ = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsionTransverse = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsionLongitudinal = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsionCombination = new short[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsionAxial = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsion = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsionShear = new double[DesignState.StiffenerCount + 1];
			DesignState.CountsF = new short[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsionSpacing = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearTorsionStatus = new short[DesignState.StiffenerCount + 1];
			// Per-combination arrays are sized [CombinationCount + 1, 3] with rows and columns
			// starting at 1; CapacityCalculator reads only column 1.
			SectionDesigner.StrainsBase = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.MomentsB = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.ForcesA = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.StrainsA = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.StrainsB = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.ForcesB = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.ForcesC = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.MomentsA = new double[DesignState.CombinationCount + 1, 3];
			SectionDesigner.Reserves = new double[DesignState.CombinationCount + 1];
			SectionDesigner.Count = 0;
			// Count becomes the first combination whose CombinationLevels is 1. If there is none, it stays
			// 0, and the check after the reset loop raises an error.
			short j = DesignState.CombinationCount;
			short k = 1;
			while (k <= j)
			{
				if (DesignState.CombinationLevels[k] == 1)
				{
					SectionDesigner.Count = k;
					break;
				}
				k = (short)unchecked(k + 1);
			}
			short i = DesignState.StiffenerCount;
			// Every panel's results are reset before the Count check, so the combination fields
			// hold Count (0 when there is none) even if the error below is raised.
			for (k = 1; k <= i; k = (short)unchecked(k + 1))
			{
				DesignState.StiffenerTorsionFlag[k] = 0;
				DesignState.StiffenerFlexureArea[k] = 0.0;
				DesignState.StiffenerFlexureRatio[k] = 0f;
				DesignState.StiffenerFlexureCombination[k] = SectionDesigner.Count;
				DesignState.StiffenerMoment2[k] = 0.0;
				DesignState.StiffenerMoment3[k] = 0.0;
				DesignState.StiffenerFlexureAxial[k] = 0.0;
				DesignState.StiffenerFlexureStatus[k] = 0;
				DesignState.StiffenerShearAreaY[k] = 0.0;
				DesignState.StiffenerShearCombinationY[k] = SectionDesigner.Count;
				DesignState.StiffenerShearAxialY[k] = 0.0;
				DesignState.StiffenerShearTorsionY[k] = 0.0;
				DesignState.StiffenerShearY[k] = 0.0;
				DesignState.StiffenerShearSpacingY[k] = 0.0;
				DesignState.StiffenerShearAreaZ[k] = 0.0;
				DesignState.StiffenerShearCombinationZ[k] = SectionDesigner.Count;
				DesignState.StiffenerShearAxialZ[k] = 0.0;
				DesignState.StiffenerShearTorsionZ[k] = 0.0;
				DesignState.StiffenerShearZ[k] = 0.0;
				DesignState.StiffenerShearSpacingZ[k] = 0.0;
				DesignState.StiffenerTorsionTransverse[k] = 0.0;
				DesignState.StiffenerTorsionLongitudinal[k] = 0.0;
				DesignState.StiffenerTorsionCombination[k] = SectionDesigner.Count;
				DesignState.StiffenerTorsionAxial[k] = 0.0;
				DesignState.StiffenerTorsion[k] = 0.0;
				DesignState.StiffenerTorsionShear[k] = 0.0;
				DesignState.StiffenerTorsionSpacing[k] = 0.0;
				DesignState.StiffenerShearTorsionStatus[k] = 0;
			}
			// Err().Raise throws, so no panel is designed without an ultimate combination.
			// ErrorMessage is set before the raise, so it is already in place when the error
			// reaches the caller.
			if (SectionDesigner.Count == 0)
			{
				DesignState.ErrorMessage = "There is no ultimate-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, null, null, null, null);
			}
			short num = DesignState.StiffenerCount;
			for (k = 1; k <= num; k = (short)unchecked(k + 1))
			{
				// Produces progress text such as "3/12" for the third of twelve panels; DoEvents
				// lets the window process pending messages before each panel's work.
				string s = (int)k + "/" + DesignState.StiffenerCount;
				DesignState.UpdateCounter(ref s);
				Application.DoEvents();
				DesignState.WaitWhileSuspended();
				// Status 0 means the panel may proceed. The checks below set 5 or 6, and the
				// limit-state checks set 7 or 8.
				SectionDesigner.Status = 0;
				SectionDesigner.Shape = DesignState.StiffenerSectionType[k];
				SectionDesigner.Breadth = DesignState.StiffenerWebWidth[k] * DesignState.LengthFactor;
				SectionDesigner.Thickness = DesignState.StiffenerWebHeight[k] * DesignState.LengthFactor;
				SectionDesigner.SpanMode = DesignState.StiffenerProjection[k];
				SectionDesigner.SpanLoads[1] = DesignState.StiffenerFlangeWidths[k, 1];
				SectionDesigner.SpanLoads[2] = DesignState.StiffenerFlangeWidths[k, 2];
				SectionDesigner.Spans[1] = DesignState.StiffenerFlangeThicknesses[k, 1];
				SectionDesigner.Spans[2] = DesignState.StiffenerFlangeThicknesses[k, 2];
				// HasSpanLoads becomes 1 when either SpanLoads entry exceeds 0.0001, and the first
				// limit-state check below is then skipped.
				SectionDesigner.HasSpanLoads = 0;
				if (SectionDesigner.SpanLoads[1] > 0.0001 || SectionDesigner.SpanLoads[2] > 0.0001)
				{
					SectionDesigner.HasSpanLoads = 1;
				}
				// Each yield value is converted, capped by its own scalar and then multiplied by
				// ScalarD. With the defaults, StressFactor 1 and an input of 600, FlexuralYield is
				// 500*0.85 = 425, CompressiveYield is 400*0.85 = 340 and ShearYield is 425.
				SectionDesigner.FlexuralYield = DesignState.StiffenerYieldStrength[k] * DesignState.StressFactor;
				if (SectionDesigner.FlexuralYield > DesignState.ScalarN)
				{
					SectionDesigner.FlexuralYield = DesignState.ScalarN;
				}
				SectionDesigner.FlexuralYield *= DesignState.ScalarD;
				SectionDesigner.CompressiveYield = DesignState.StiffenerYieldStrength[k] * DesignState.StressFactor;
				if (SectionDesigner.CompressiveYield > DesignState.ScalarO)
				{
					SectionDesigner.CompressiveYield = DesignState.ScalarO;
				}
				SectionDesigner.CompressiveYield *= DesignState.ScalarD;
				SectionDesigner.ShearYield = DesignState.StiffenerYieldStrength[k] * DesignState.StressFactor;
				if (SectionDesigner.ShearYield > DesignState.ScalarP)
				{
					SectionDesigner.ShearYield = DesignState.ScalarP;
				}
				SectionDesigner.ShearYield *= DesignState.ScalarD;
				// Scale also carries ScalarD, so the factor cancels in the strains: with a modulus
				// of 200000, 425 / (0.85*200000) = 0.0025. CompressiveStrain is kept negative.
				SectionDesigner.Scale = DesignState.ScalarD * DesignState.StiffenerSteelModulus[k] * DesignState.StressFactor;
				SectionDesigner.YieldStrain = SectionDesigner.FlexuralYield / SectionDesigner.Scale;
				SectionDesigner.CompressiveStrain = (0.0 - SectionDesigner.CompressiveYield) / SectionDesigner.Scale;
				// num3 is the converted concrete strength; Friction uses it uncapped, together
				// with the alpha factor and GetConcreteFactor.
				double num3 = DesignState.StiffenerConcreteStrength[k] * DesignState.StressFactor;
				float num4 = StrengthFactors.ComputeStressBlockAlpha((float)num3);
				SectionDesigner.Tolerance = StrengthFactors.ComputeStressBlockBeta((float)num3);
				SectionDesigner.Friction = num4 * DesignDefaults.GetConcreteFactor(DesignState.StiffenerPrecast[k]) * num3;
				SectionDesigner.ConcreteStrength = num3;
				if (SectionDesigner.ConcreteStrength > DesignState.ScalarQ)
				{
					SectionDesigner.ConcreteStrength = DesignState.ScalarQ;
				}
				// RootStrength must be taken from the ScalarQ-capped strength before the next line
				// multiplies ConcreteStrength by the factor; swapping the two lines would put the
				// factor under the square root.
				SectionDesigner.RootStrength = DesignDefaults.GetConcreteFactor(DesignState.StiffenerPrecast[k]) * Math.Sqrt(SectionDesigner.ConcreteStrength);
				SectionDesigner.ConcreteStrength = DesignDefaults.GetConcreteFactor(DesignState.StiffenerPrecast[k]) * SectionDesigner.ConcreteStrength;
				double num5 = DesignState.StiffenerUnitWeight[k] * DesignState.DensityFactor;
				// Both lambda values scale their strengths by LookupFactor of the converted unit
				// weight.
				double num6 = SectionDesigner.LookupFactor(ref num5);
				SectionDesigner.LambdaStrength = num6 * SectionDesigner.ConcreteStrength;
				SectionDesigner.LambdaRoot = num6 * SectionDesigner.RootStrength;
				// num7 converts num3 back to the input units, because GetModulusFactor takes those
				// units and its result is then rescaled with StressFactor.
				float num7 = (float)(num3 / (double)DesignState.StressFactor);
				SectionDesigner.ModulusFactor = DesignDefaults.GetModulusFactor(ref num7, ref DesignState.StiffenerPrecast[k]) * DesignState.StressFactor;
				SectionDesigner.Layout = DesignState.StiffenerBarArrangement[k];
				SectionDesigner.EdgeCover = DesignState.StiffenerLongitudinalCovers[k, 2] * DesignState.LengthFactor;
				SectionDesigner.Cover = DesignState.StiffenerLongitudinalCovers[k, 1] * DesignState.LengthFactor;
				SectionDesigner.InnerCoverY = DesignState.StiffenerTransverseCovers[k, 2] * DesignState.LengthFactor;
				SectionDesigner.InnerCoverX = DesignState.StiffenerTransverseCovers[k, 1] * DesignState.LengthFactor;
				// Layout 3 adds half the difference between Breadth and Thickness to the covers
				// along the longer side: Breadth 400, Thickness 300 and EdgeCover 40 give Cover =
				// 40 + 50 = 90.
				if (SectionDesigner.Layout == 3)
				{
					if (SectionDesigner.Breadth >= SectionDesigner.Thickness)
					{
						SectionDesigner.Cover = SectionDesigner.EdgeCover + 0.5 * (SectionDesigner.Breadth - SectionDesigner.Thickness);
						SectionDesigner.InnerCoverX = SectionDesigner.InnerCoverY + 0.5 * (SectionDesigner.Breadth - SectionDesigner.Thickness);
					}
					else
					{
						// Cover and InnerCoverX take the old EdgeCover and InnerCoverY values
						// first, so the next two lines build on the unadjusted covers.
						SectionDesigner.Cover = SectionDesigner.EdgeCover;
						SectionDesigner.InnerCoverX = SectionDesigner.InnerCoverY;
						SectionDesigner.EdgeCover = SectionDesigner.Cover + 0.5 * (SectionDesigner.Thickness - SectionDesigner.Breadth);
						SectionDesigner.InnerCoverY = SectionDesigner.InnerCoverX + 0.5 * (SectionDesigner.Thickness - SectionDesigner.Breadth);
					}
				}
				// Covers are floored at 0.01, which also catches zero or negative input.
				if (SectionDesigner.EdgeCover < 0.01)
				{
					SectionDesigner.EdgeCover = 0.01;
				}
				if (SectionDesigner.Cover < 0.01)
				{
					SectionDesigner.Cover = 0.01;
				}
				if (SectionDesigner.InnerCoverY < 0.01)
				{
					SectionDesigner.InnerCoverY = 0.01;
				}
				if (SectionDesigner.InnerCoverX < 0.01)
				{
					SectionDesigner.InnerCoverX = 0.01;
				}
				// Status becomes 5 when twice any cover reaches the matching dimension, within a
				// 0.0001 tolerance; for example, Breadth 300 fails with a Cover of 150.
				if (2.0 * SectionDesigner.Cover > SectionDesigner.Breadth - 0.0001)
				{
					SectionDesigner.Status = 5;
				}
				if (2.0 * SectionDesigner.EdgeCover > SectionDesigner.Thickness - 0.0001)
				{
					SectionDesigner.Status = 5;
				}
				if (2.0 * SectionDesigner.InnerCoverX > SectionDesigner.Breadth - 0.0001)
				{
					SectionDesigner.Status = 5;
				}
				if (2.0 * SectionDesigner.InnerCoverY > SectionDesigner.Thickness - 0.0001)
				{
					SectionDesigner.Status = 5;
				}
				// The design runs only when the covers passed; otherwise the else branch records
				// the status and every other result of the panel keeps its reset value.
				if (SectionDesigner.Status == 0)
				{
					// Ratios are entered as percentages, so 1.5 becomes 0.015.
					SectionDesigner.Ratio = DesignState.StiffenerMinRatio[k] / 100.0;
					SectionDesigner.Limit = DesignState.StiffenerMaxRatio[k] / 100.0;
					// Status 6 skips ComputeBounds and RefineSearch.
					if (SectionDesigner.Ratio > SectionDesigner.Limit)
					{
						SectionDesigner.Status = 6;
					}
					SectionDesigner.SteelRatio = 0.0;
					SectionDesigner.Selected = 0.0;
					SectionDesigner.CriticalCombo = SectionDesigner.Count;
					SectionDesigner.BestLow = 0.0;
					SectionDesigner.BestHigh = 0.0;
					SectionDesigner.AxialForce = 0.0;
					SectionDesigner.Initialize();
					short num8 = DesignState.CombinationCount;
					// The first force pass fills StrainsBase, StrainsA and StrainsB for every
					// combination; only level-1 combinations get Reserves and MomentsA.
					for (short b = 1; b <= num8; b = (short)unchecked(b + 1))
					{
						// If GetForces returns 1, error 6 is raised with an empty ErrorMessage.
						byte b2 = DesignState.Results.GetForces(k, b, ref left[1], ref top[1], ref right[1], ref bottom[1], ref z[1], ref zz[1], ref left[2], ref top[2], ref right[2], ref bottom[2], ref z[2], ref zz[2]);
						if (b2 == 1)
						{
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short num9 = 1;
						do
						{
							SectionDesigner.StrainsBase[b, num9] = left[num9] * DesignState.ForceFactor;
							SectionDesigner.StrainsA[b, num9] = z[num9] * DesignState.MomentFactor;
							SectionDesigner.StrainsB[b, num9] = zz[num9] * DesignState.MomentFactor;
							num9 = (short)unchecked(num9 + 1);
						}
						while (num9 <= 2);
						if (DesignState.CombinationLevels[b] != 1)
						{
							continue;
						}
						// Reserves is 10 or 1 % of the absolute axial value, whichever is larger;
						// an axial value of 2500 gives 25.
						SectionDesigner.Reserves[b] = 10.0;
						if (SectionDesigner.Reserves[b] < 0.01 * Math.Abs(SectionDesigner.StrainsBase[b, 1]))
						{
							SectionDesigner.Reserves[b] = 0.01 * Math.Abs(SectionDesigner.StrainsBase[b, 1]);
						}
						short num10 = 1;
						// Any StrainsB entry below 0.0001 in magnitude is set to 0.0001 and the
						// same index is retried, so the division never sees zero. MomentsA then
						// lies in [0, pi/2) radians; equal magnitudes give pi/4.
						while (true)
						{
							if (Math.Abs(SectionDesigner.StrainsB[b, num10]) < 0.0001)
							{
								SectionDesigner.StrainsB[b, num10] = 0.0001;
								continue;
							}
							SectionDesigner.MomentsA[b, num10] = Math.Atan(Math.Abs(SectionDesigner.StrainsA[b, num10]) / Math.Abs(SectionDesigner.StrainsB[b, num10]));
							num10 = (short)unchecked(num10 + 1);
							if (num10 > 2)
							{
								break;
							}
						}
					}
					// RefineSearch runs only if Status is still 0 after ComputeBounds.
					if (SectionDesigner.Status == 0)
					{
						SectionDesigner.ComputeBounds();
					}
					if (SectionDesigner.Status == 0)
					{
						SectionDesigner.RefineSearch();
					}
					// The first group of results is copied out before ComputeEffectiveSpans runs
					// and before Status is reset. StiffenerFlexureStatus therefore keeps the outcome of the
					// vertical design.
					DesignState.StiffenerFlexureArea[k] = SectionDesigner.SteelRatio * DesignState.AreaFactor;
					// Selected is a fraction and is stored as a percentage; the moments and the
					// axial value are divided back into input units.
					DesignState.StiffenerFlexureRatio[k] = (float)(SectionDesigner.Selected * 100.0);
					DesignState.StiffenerFlexureCombination[k] = SectionDesigner.CriticalCombo;
					DesignState.StiffenerMoment2[k] = SectionDesigner.BestLow / DesignState.MomentFactor;
					DesignState.StiffenerMoment3[k] = SectionDesigner.BestHigh / DesignState.MomentFactor;
					DesignState.StiffenerFlexureAxial[k] = SectionDesigner.AxialForce / DesignState.ForceFactor;
					DesignState.StiffenerFlexureStatus[k] = SectionDesigner.Status;
					SectionDesigner.ComputeEffectiveSpans();
					// Resetting Status here lets the later checks run whatever the flexural
					// outcome was, including Status 6.
					SectionDesigner.Status = 0;
					num8 = DesignState.CombinationCount;
					// The second pass loads ForcesA from top and MomentsB from bottom for every
					// combination.
					for (short b = 1; b <= num8; b = (short)unchecked(b + 1))
					{
						byte b2 = DesignState.Results.GetForces(k, b, ref left[1], ref top[1], ref right[1], ref bottom[1], ref z[1], ref zz[1], ref left[2], ref top[2], ref right[2], ref bottom[2], ref z[2], ref zz[2]);
						if (b2 == 1)
						{
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short num9 = 1;
						do
						{
							SectionDesigner.ForcesA[b, num9] = top[num9] * DesignState.ForceFactor;
							SectionDesigner.MomentsB[b, num9] = bottom[num9] * DesignState.MomentFactor;
							num9 = (short)unchecked(num9 + 1);
						}
						while (num9 <= 2);
					}
					// EffectiveDepth comes from HalfBreadth and the width from Thickness; Shape 1
					// reduces the width by ScalarY, so 300 becomes 240 with the default 0.8.
					SectionDesigner.EffectiveDepth = CapacityCalculator.GetPrimaryCapacity();
					SectionDesigner.EffectiveWidth = SectionDesigner.Thickness;
					if (SectionDesigner.Shape == 1)
					{
						SectionDesigner.EffectiveWidth = DesignState.ScalarY * SectionDesigner.EffectiveWidth;
					}
					SectionDesigner.EffectiveHeight = SectionDesigner.Breadth;
					// These are the values stored for a skipped check: zero steel and forces,
					// combination Count, and Scale2 -1, which becomes a spacing of
					// -1/LengthFactor.
					SectionDesigner.Scale2 = -1.0;
					SectionDesigner.ShearSteel = 0.0;
					SectionDesigner.AxialForce = 0.0;
					SectionDesigner.Target = 0.0;
					SectionDesigner.Residual = 0.0;
					SectionDesigner.CriticalCombo = SectionDesigner.Count;
					// This check runs only without span loads. Passing b = 1 makes a failure
					// Status 7, and SelectFlexuralBar runs only if the limit check passed.
					if (SectionDesigner.HasSpanLoads == 0)
					{
						byte b = 1;
						CapacityCalculator.DetermineLimitState(ref b);
						if (SectionDesigner.Status == 0)
						{
							CapacityCalculator.SelectFlexuralBar(DesignState.StiffenerPrecast[k]);
						}
					}
					// The steel uses TransverseAreaPerLengthFactor; the forces, moment and spacing
					// are divided back into input units.
					DesignState.StiffenerShearAreaY[k] = SectionDesigner.ShearSteel * DesignState.TransverseAreaPerLengthFactor;
					DesignState.StiffenerShearCombinationY[k] = SectionDesigner.CriticalCombo;
					DesignState.StiffenerShearAxialY[k] = SectionDesigner.AxialForce / DesignState.ForceFactor;
					DesignState.StiffenerShearTorsionY[k] = SectionDesigner.Target / DesignState.MomentFactor;
					DesignState.StiffenerShearY[k] = SectionDesigner.Residual / DesignState.ForceFactor;
					DesignState.StiffenerShearSpacingY[k] = SectionDesigner.Scale2 / DesignState.LengthFactor;
					// StiffenerShearTorsionStatus is written after each check, so its final value comes from the later
					// check below.
					DesignState.StiffenerShearTorsionStatus[k] = SectionDesigner.Status;
					// The third pass replaces only ForcesA, now from right. MomentsB still holds
					// the bottom values from the second pass, so both checks use the same moments.
					num8 = DesignState.CombinationCount;
					for (short b = 1; b <= num8; b = (short)unchecked(b + 1))
					{
						byte b2 = DesignState.Results.GetForces(k, b, ref left[1], ref top[1], ref right[1], ref bottom[1], ref z[1], ref zz[1], ref left[2], ref top[2], ref right[2], ref bottom[2], ref z[2], ref zz[2]);
						if (b2 == 1)
						{
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short num9 = 1;
						do
						{
							SectionDesigner.ForcesA[b, num9] = right[num9] * DesignState.ForceFactor;
							num9 = (short)unchecked(num9 + 1);
						}
						while (num9 <= 2);
					}
					// The second direction swaps the roles: depth from HalfDepth, width from
					// Breadth and height from Thickness.
					SectionDesigner.EffectiveDepth = CapacityCalculator.GetSecondaryCapacity();
					SectionDesigner.EffectiveWidth = SectionDesigner.Breadth;
					if (SectionDesigner.Shape == 1)
					{
						SectionDesigner.EffectiveWidth = DesignState.ScalarY * SectionDesigner.EffectiveWidth;
					}
					SectionDesigner.EffectiveHeight = SectionDesigner.Thickness;
					SectionDesigner.Scale2 = -1.0;
					SectionDesigner.ShearSteel = 0.0;
					SectionDesigner.AxialForce = 0.0;
					SectionDesigner.Target = 0.0;
					SectionDesigner.Residual = 0.0;
					SectionDesigner.CriticalCombo = SectionDesigner.Count;
					// This check is skipped entirely when the first check set Status 7, leaving
					// the reset values; it does run when the first check was skipped for span
					// loads. Passing b = 0 makes a failure Status 8.
					if (SectionDesigner.Status == 0)
					{
						byte b = 0;
						CapacityCalculator.DetermineLimitState(ref b);
					}
					if (SectionDesigner.Status == 0)
					{
						CapacityCalculator.SelectFlexuralBar(DesignState.StiffenerPrecast[k]);
					}
					DesignState.StiffenerShearAreaZ[k] = SectionDesigner.ShearSteel * DesignState.TransverseAreaPerLengthFactor;
					DesignState.StiffenerShearCombinationZ[k] = SectionDesigner.CriticalCombo;
					DesignState.StiffenerShearAxialZ[k] = SectionDesigner.AxialForce / DesignState.ForceFactor;
					DesignState.StiffenerShearTorsionZ[k] = SectionDesigner.Target / DesignState.MomentFactor;
					DesignState.StiffenerShearZ[k] = SectionDesigner.Residual / DesignState.ForceFactor;
					DesignState.StiffenerShearSpacingZ[k] = SectionDesigner.Scale2 / DesignState.LengthFactor;
					DesignState.StiffenerShearTorsionStatus[k] = SectionDesigner.Status;
					// The fourth pass fills ForcesB from top and ForcesC from right for every
					// combination.
					num8 = DesignState.CombinationCount;
					for (short b = 1; b <= num8; b = (short)unchecked(b + 1))
					{
						byte b2 = DesignState.Results.GetForces(k, b, ref left[1], ref top[1], ref right[1], ref bottom[1], ref z[1], ref zz[1], ref left[2], ref top[2], ref right[2], ref bottom[2], ref z[2], ref zz[2]);
						if (b2 == 1)
						{
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short num9 = 1;
						do
						{
							SectionDesigner.ForcesB[b, num9] = top[num9] * DesignState.ForceFactor;
							SectionDesigner.ForcesC[b, num9] = right[num9] * DesignState.ForceFactor;
							num9 = (short)unchecked(num9 + 1);
						}
						while (num9 <= 2);
					}
					// Only Offset and Bias are reset, so if SelectSecondaryShear is skipped, the
					// combination, forces and spacing stored below are those left by the previous
					// check.
					SectionDesigner.Offset = 0.0;
					SectionDesigner.Bias = 0.0;
					if (SectionDesigner.Status == 0)
					{
						CapacityCalculator.SelectSecondaryShear();
					}
					// The transverse and longitudinal amounts use different area factors. A Scale2
					// of -1, left when no combination passed the threshold, is stored as a
					// negative spacing.
					DesignState.StiffenerTorsionTransverse[k] = SectionDesigner.Offset * DesignState.TransverseAreaPerLengthFactor;
					DesignState.StiffenerTorsionLongitudinal[k] = SectionDesigner.Bias * DesignState.AreaFactor;
					DesignState.StiffenerTorsionCombination[k] = SectionDesigner.CriticalCombo;
					DesignState.StiffenerTorsionAxial[k] = SectionDesigner.AxialForce / DesignState.ForceFactor;
					DesignState.StiffenerTorsion[k] = SectionDesigner.Target / DesignState.MomentFactor;
					DesignState.StiffenerTorsionShear[k] = SectionDesigner.Residual / DesignState.ForceFactor;
					DesignState.StiffenerTorsionSpacing[k] = SectionDesigner.Scale2 / DesignState.LengthFactor;
				}
				else
				{
					// On a failed cover check, both status arrays get the code, and every other
					// array keeps the zeros and Count set in the reset loop.
					DesignState.StiffenerFlexureStatus[k] = SectionDesigner.Status;
					DesignState.StiffenerShearTorsionStatus[k] = SectionDesigner.Status;
				}
			}
		}
	}
}
