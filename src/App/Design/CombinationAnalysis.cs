/*
 * Designs reinforced stiffener members and builds node displacement envelopes. All of it works
 * through static fields of DesignState and Solver2 rather than parameters. RunDesign runs
 * ComputeEnvelopes over the service combinations, then WallAnalysis2.ExecuteAnalysis, then
 * RunCombinations over the ultimate combinations. Any error raised through the Visual Basic Err
 * object ends the run and becomes return code 1. For each stiffener, RunCombinations loads
 * geometry and material into Solver2, reads every combination's forces from InputRecord in four
 * passes, and calls the solver and designer routines in a fixed order. Results are converted back
 * into 1-based result arrays whose index 0 is never written.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using App.Support;

namespace App.Design
{
	/// <summary>
	/// Has no instance state: everything is read from and written to static DesignState and Solver2
	/// fields, so two runs at once would share those fields.
	/// </summary>
	internal sealed class CombinationAnalysis
	{
		/// <summary>
		/// Designs every stiffener for flexure, two shear directions and torsion. Result arrays are
		/// sized StiffenerCount+1, and combination arrays are CombinationCount+1 by 3, where column
		/// 0 is unused and columns 1 and 2 are the two directions. A failure raises Visual Basic
		/// error number 6, which the caller must catch; RunDesign does.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunCombinations()
		{
			// Length 3 so directions 1 and 2 index the buffers directly; GetUltimateForces fills
			// them by ref for each combination.
			float[] demandValues = new float[3];
			float[] extraValuesA = new float[3];
			float[] extraValuesB = new float[3];
			float[] upperValues = new float[3];
			float[] extraValuesC = new float[3];
			float[] lowerValues = new float[3];
			// Reallocating here discards any results of a previous run before the defaults are
			// written.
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
			DesignState.CableCounts = new short[DesignState.StiffenerCount + 1];
			DesignState.StiffenerTorsionSpacing = new double[DesignState.StiffenerCount + 1];
			DesignState.StiffenerShearTorsionStatus = new short[DesignState.StiffenerCount + 1];
			Solver2.Demand = new double[DesignState.CombinationCount + 1, 3];
			Solver2.ExtraA = new double[DesignState.CombinationCount + 1, 3];
			Solver2.ExtraB = new double[DesignState.CombinationCount + 1, 3];
			Solver2.DemandUpper = new double[DesignState.CombinationCount + 1, 3];
			Solver2.DemandLower = new double[DesignState.CombinationCount + 1, 3];
			Solver2.ExtraC = new double[DesignState.CombinationCount + 1, 3];
			Solver2.ExtraD = new double[DesignState.CombinationCount + 1, 3];
			Solver2.Sensitivity = new double[DesignState.CombinationCount + 1, 3];
			Solver2.Scores = new double[DesignState.CombinationCount + 1];
			// Iterations is reused to hold the first combination whose level is 1, or 0 when there
			// is none; e.g. levels 0, 1, 1 for combinations 1 to 3 give 2.
			Solver2.Iterations = 0;
			short memberCount = DesignState.CombinationCount;
			short combination;
			for (combination = 1; combination <= memberCount; combination++)
			{
				if (DesignState.CombinationLevels[combination] == 1)
				{
					Solver2.Iterations = combination;
					break;
				}
			}
			short sectionCount = DesignState.StiffenerCount;
			short section;
			// Defaults: zero results, status 0 and the first level-1 combination as governing
			// combination, so a stiffener that stops early still reports a valid combination
			// number.
			for (section = 1; section <= sectionCount; section++)
			{
				DesignState.StiffenerTorsionFlag[section] = 0;
				DesignState.StiffenerFlexureArea[section] = 0.0;
				DesignState.StiffenerFlexureRatio[section] = 0f;
				DesignState.StiffenerFlexureCombination[section] = Solver2.Iterations;
				DesignState.StiffenerMoment2[section] = 0.0;
				DesignState.StiffenerMoment3[section] = 0.0;
				DesignState.StiffenerFlexureAxial[section] = 0.0;
				DesignState.StiffenerFlexureStatus[section] = 0;
				DesignState.StiffenerShearAreaY[section] = 0.0;
				DesignState.StiffenerShearCombinationY[section] = Solver2.Iterations;
				DesignState.StiffenerShearAxialY[section] = 0.0;
				DesignState.StiffenerShearTorsionY[section] = 0.0;
				DesignState.StiffenerShearY[section] = 0.0;
				DesignState.StiffenerShearSpacingY[section] = 0.0;
				DesignState.StiffenerShearAreaZ[section] = 0.0;
				DesignState.StiffenerShearCombinationZ[section] = Solver2.Iterations;
				DesignState.StiffenerShearAxialZ[section] = 0.0;
				DesignState.StiffenerShearTorsionZ[section] = 0.0;
				DesignState.StiffenerShearZ[section] = 0.0;
				DesignState.StiffenerShearSpacingZ[section] = 0.0;
				DesignState.StiffenerTorsionTransverse[section] = 0.0;
				DesignState.StiffenerTorsionLongitudinal[section] = 0.0;
				DesignState.StiffenerTorsionCombination[section] = Solver2.Iterations;
				DesignState.StiffenerTorsionAxial[section] = 0.0;
				DesignState.StiffenerTorsion[section] = 0.0;
				DesignState.StiffenerTorsionShear[section] = 0.0;
				DesignState.StiffenerTorsionSpacing[section] = 0.0;
				DesignState.StiffenerShearTorsionStatus[section] = 0;
			}
			// Raised after the defaults are written, so the arrays hold zeros; it throws out of
			// the method and no stiffener is designed.
			if (Solver2.Iterations == 0)
			{
				DesignState.ErrorText = "There is no ultimate-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, null, null, null, null);
			}
			short lastSection = DesignState.StiffenerCount;
			for (section = 1; section <= lastSection; section++)
			{
				// Progress text such as "3/10" for the third of ten stiffeners.
				string progress = section.ToString() + "/" + DesignState.StiffenerCount.ToString();
				string counterText = progress;
				DesignState.ShowCounterText(ref counterText);
				// Pending window messages are processed between stiffeners, then
				// WaitWhileSuspended is called before any work on the next one.
				Application.DoEvents();
				DesignState.WaitWhileSuspended();
				// Status 0 means no problem so far; each later solver step checks it and is
				// skipped once it is nonzero.
				Solver2.Status = 0;
				Solver2.ShapeType = DesignState.StiffenerSectionType[section];
				// Dimensions are multiplied by LengthFactor on the way in, and results are divided
				// by the matching factor on the way out, so Solver2 works in internal units
				// throughout.
				Solver2.Breadth = DesignState.StiffenerWebWidth[section] * DesignState.LengthFactor;
				Solver2.Length = DesignState.StiffenerWebHeight[section] * DesignState.LengthFactor;
				Solver2.LoadType = DesignState.StiffenerProjection[section];
				Solver2.LoadMagnitudes[1] = DesignState.StiffenerFlangeWidths[section, 1];
				Solver2.LoadMagnitudes[2] = DesignState.StiffenerFlangeWidths[section, 2];
				Solver2.LoadOffsets[1] = DesignState.StiffenerFlangeThicknesses[section, 1];
				Solver2.LoadOffsets[2] = DesignState.StiffenerFlangeThicknesses[section, 2];
				Solver2.Mode = 0;
				// Mode becomes 1 when either flange width exceeds 0.0001; in Mode 1 the primary
				// shear design is skipped. The single | evaluates both tests.
				if (Solver2.LoadMagnitudes[1] > 0.0001 | Solver2.LoadMagnitudes[2] > 0.0001)
				{
					Solver2.Mode = 1;
				}
				// Each of the three stress values is the scaled yield strength capped at its own
				// coefficient (14, 15 or 16) and then multiplied by Coefficient04; e.g. a scaled
				// yield of 500 with Coefficient14 = 420 gives 420 × Coefficient04.
				Solver2.InitialStress = DesignState.StiffenerYieldStrength[section] * DesignState.StressFactor;
				if (Solver2.InitialStress > DesignState.Coefficient14)
				{
					Solver2.InitialStress = DesignState.Coefficient14;
				}
				Solver2.InitialStress *= DesignState.Coefficient04;
				Solver2.TotalVolume = DesignState.StiffenerYieldStrength[section] * DesignState.StressFactor;
				if (Solver2.TotalVolume > DesignState.Coefficient15)
				{
					Solver2.TotalVolume = DesignState.Coefficient15;
				}
				Solver2.TotalVolume *= DesignState.Coefficient04;
				Solver2.SectionWidth = DesignState.StiffenerYieldStrength[section] * DesignState.StressFactor;
				if (Solver2.SectionWidth > DesignState.Coefficient16)
				{
					Solver2.SectionWidth = DesignState.Coefficient16;
				}
				Solver2.SectionWidth *= DesignState.Coefficient04;
				// Coefficient04 cancels in both ratios, so UpperLimit is the capped yield over the
				// scaled modulus, e.g. 420 / 200000 = 0.0021, and LowerLimit is the negative of
				// the second capped value over the same modulus.
				Solver2.TimeStep = DesignState.Coefficient04 * DesignState.StiffenerSteelModulus[section] * DesignState.StressFactor;
				Solver2.UpperLimit = Solver2.InitialStress / Solver2.TimeStep;
				Solver2.LowerLimit = -Solver2.TotalVolume / Solver2.TimeStep;
				// Both MemberFactors values are evaluated at the scaled strength; e.g. 40 gives
				// 0.85 − 0.06 = 0.79 for Mass and 0.97 − 0.1 = 0.87 for StepRatio.
				double concreteStrength = DesignState.StiffenerConcreteStrength[section] * DesignState.StressFactor;
				float strengthFactor = MemberFactors.ConcreteStrengthFactor((float)concreteStrength);
				Solver2.StepRatio = MemberFactors.SteelStrengthFactor((float)concreteStrength);
				Solver2.Mass = strengthFactor * DesignDefaults.GetMaterialFactor(DesignState.StiffenerPrecast[section]) * concreteStrength;
				// SectionHeight first holds the strength capped at Coefficient17. GapWidth takes
				// the square root of that unfactored value before the next line multiplies
				// SectionHeight by the material factor, so these two lines must stay in this
				// order.
				Solver2.SectionHeight = concreteStrength;
				if (Solver2.SectionHeight > DesignState.Coefficient17)
				{
					Solver2.SectionHeight = DesignState.Coefficient17;
				}
				Solver2.GapWidth = DesignDefaults.GetMaterialFactor(DesignState.StiffenerPrecast[section]) * Math.Sqrt(Solver2.SectionHeight);
				Solver2.SectionHeight = DesignDefaults.GetMaterialFactor(DesignState.StiffenerPrecast[section]) * Solver2.SectionHeight;
				double density = DesignState.StiffenerUnitWeight[section] * DesignState.DensityFactor;
				// The scaled unit weight is passed by ref; the returned coefficient multiplies
				// both the factored strength and its factored square root.
				double coefficient = Solver2.LookupCoefficient(ref density);
				Solver2.Viscosity = coefficient * Solver2.SectionHeight;
				Solver2.Damping = coefficient * Solver2.GapWidth;
				// Strength is divided back by StressFactor so ComputeElasticModulus gets the
				// value in its input units. Its result is then scaled again.
				float fcu = (float)(concreteStrength / DesignState.StressFactor);
				// Passing the array element by ref lets any write by ComputeElasticModulus land
				// directly in StiffenerPrecast.
				Solver2.Stiffness = DesignDefaults.ComputeElasticModulus(ref fcu, ref DesignState.StiffenerPrecast[section]) * DesignState.StressFactor;
				Solver2.SectionKind = DesignState.StiffenerBarArrangement[section];
				// Cover index 1 holds the X value and index 2 the Y value, for both longitudinal
				// and transverse covers.
				Solver2.EdgeOffsetY = DesignState.StiffenerLongitudinalCovers[section, 2] * DesignState.LengthFactor;
				Solver2.EdgeOffsetX = DesignState.StiffenerLongitudinalCovers[section, 1] * DesignState.LengthFactor;
				Solver2.InnerOffsetY = DesignState.StiffenerTransverseCovers[section, 2] * DesignState.LengthFactor;
				Solver2.InnerOffsetX = DesignState.StiffenerTransverseCovers[section, 1] * DesignState.LengthFactor;
				// For SectionKind 3 the covers are set from one side and the longer side gets half
				// the difference added. E.g. Breadth 600, Length 400 and EdgeOffsetY 40 give
				// EdgeOffsetX = 40 + 100 = 140.
				if (Solver2.SectionKind == 3)
				{
					if (Solver2.Breadth >= Solver2.Length)
					{
						Solver2.EdgeOffsetX = Solver2.EdgeOffsetY + 0.5 * (Solver2.Breadth - Solver2.Length);
						Solver2.InnerOffsetX = Solver2.InnerOffsetY + 0.5 * (Solver2.Breadth - Solver2.Length);
					}
					else
					{
						// X takes the Y covers first, and then Y is rebuilt from them, so the
						// original X covers are not used in this case.
						Solver2.EdgeOffsetX = Solver2.EdgeOffsetY;
						Solver2.InnerOffsetX = Solver2.InnerOffsetY;
						Solver2.EdgeOffsetY = Solver2.EdgeOffsetX + 0.5 * (Solver2.Length - Solver2.Breadth);
						Solver2.InnerOffsetY = Solver2.InnerOffsetX + 0.5 * (Solver2.Length - Solver2.Breadth);
					}
				}
				// Covers below 0.01 are raised to 0.01 before the fit checks, so no zero or
				// negative cover reaches the solver.
				if (Solver2.EdgeOffsetY < 0.01)
				{
					Solver2.EdgeOffsetY = 0.01;
				}
				if (Solver2.EdgeOffsetX < 0.01)
				{
					Solver2.EdgeOffsetX = 0.01;
				}
				if (Solver2.InnerOffsetY < 0.01)
				{
					Solver2.InnerOffsetY = 0.01;
				}
				if (Solver2.InnerOffsetX < 0.01)
				{
					Solver2.InnerOffsetX = 0.01;
				}
				// Status 5 is set when twice a cover leaves less than 0.0001 of the dimension;
				// e.g. Breadth 300 with EdgeOffsetX 150 gives 300 > 299.9999. The whole design
				// block is then skipped and only the status is stored.
				if (2.0 * Solver2.EdgeOffsetX > Solver2.Breadth - 0.0001)
				{
					Solver2.Status = 5;
				}
				if (2.0 * Solver2.EdgeOffsetY > Solver2.Length - 0.0001)
				{
					Solver2.Status = 5;
				}
				if (2.0 * Solver2.InnerOffsetX > Solver2.Breadth - 0.0001)
				{
					Solver2.Status = 5;
				}
				if (2.0 * Solver2.InnerOffsetY > Solver2.Length - 0.0001)
				{
					Solver2.Status = 5;
				}
				if (Solver2.Status == 0)
				{
					// Ratios are given in percent; e.g. 1.5 becomes 0.015.
					Solver2.MinAngle = DesignState.StiffenerMinRatio[section] / 100.0;
					Solver2.MaxAngle = DesignState.StiffenerMaxRatio[section] / 100.0;
					if (Solver2.MinAngle > Solver2.MaxAngle)
					{
						// The block still runs with status 6, but InitialBracket and RefineBound
						// are skipped, so the stored flexure results are the zeros and default
						// combination set just below.
						Solver2.Status = 6;
					}
					// These are the flexure outputs; resetting them for each stiffener keeps a
					// skipped solve from storing the previous stiffener's results.
					Solver2.Flow = 0.0;
					Solver2.Angle = 0.0;
					Solver2.BestSegment = Solver2.Iterations;
					Solver2.BestFactorA = 0.0;
					Solver2.BestFactorB = 0.0;
					Solver2.BestValue = 0.0;
					Solver2.Initialize();
					short lastCombination = DesignState.CombinationCount;
					// First pass: Demand takes the first force output and DemandUpper/DemandLower
					// the two moment outputs for both directions. Which GetUltimateForces output
					// lands in which buffer is fixed by argument position.
					for (combination = 1; combination <= lastCombination; combination++)
					{
						byte errorFlag = DesignState.InputRecord.GetUltimateForces(section, combination, ref demandValues[1], ref extraValuesB[1], ref extraValuesC[1], ref extraValuesA[1], ref upperValues[1], ref lowerValues[1], ref demandValues[2], ref extraValuesB[2], ref extraValuesC[2], ref extraValuesA[2], ref upperValues[2], ref lowerValues[2]);
						// ErrorText is left empty here, so RunDesign fills it from the exception
						// message unless DesignStatus is 2.
						if (errorFlag == 1)
						{
							DesignState.ErrorText = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short direction = 1;
						do
						{
							Solver2.Demand[combination, direction] = demandValues[direction] * DesignState.ForceFactor;
							Solver2.DemandUpper[combination, direction] = upperValues[direction] * DesignState.MomentFactor;
							Solver2.DemandLower[combination, direction] = lowerValues[direction] * DesignState.MomentFactor;
							direction++;
						}
						while (direction <= 2);
						// Only level-1 combinations get a score and sensitivity; others keep the 0
						// from allocation.
						if (DesignState.CombinationLevels[combination] == 1)
						{
							// The score is the larger of 10 and 1% of the direction-1 demand
							// magnitude; e.g. a demand of 2500 gives 25.
							Solver2.Scores[combination] = 10.0;
							if (Solver2.Scores[combination] < 0.01 * Math.Abs(Solver2.Demand[combination, 1]))
							{
								Solver2.Scores[combination] = 0.01 * Math.Abs(Solver2.Demand[combination, 1]);
							}
							direction = 1;
							do
							{
								// A lower moment under 0.0001 in magnitude becomes +0.0001, losing
								// its sign, so the division stays finite. Sensitivity is then
								// atan(|upper| / |lower|), between 0 and π/2; e.g. 100 and 100
								// give π/4.
								if (Math.Abs(Solver2.DemandLower[combination, direction]) < 0.0001)
								{
									Solver2.DemandLower[combination, direction] = 0.0001;
								}
								Solver2.Sensitivity[combination, direction] = Math.Atan(Math.Abs(Solver2.DemandUpper[combination, direction]) / Math.Abs(Solver2.DemandLower[combination, direction]));
								direction++;
							}
							while (direction <= 2);
						}
					}
					// InitialBracket runs first, and RefineBound runs only if the bracketing left
					// status 0.
					if (Solver2.Status == 0)
					{
						Solver2.InitialBracket();
					}
					if (Solver2.Status == 0)
					{
						Solver2.RefineBound();
					}
					// Angle is turned back into percent by × 100, and the other values are
					// converted back to output units.
					DesignState.StiffenerFlexureArea[section] = Solver2.Flow * DesignState.AreaFactor;
					DesignState.StiffenerFlexureRatio[section] = (float)(Solver2.Angle * 100.0);
					DesignState.StiffenerFlexureCombination[section] = Solver2.BestSegment;
					DesignState.StiffenerMoment2[section] = Solver2.BestFactorA / DesignState.MomentFactor;
					DesignState.StiffenerMoment3[section] = Solver2.BestFactorB / DesignState.MomentFactor;
					DesignState.StiffenerFlexureAxial[section] = Solver2.BestValue / DesignState.ForceFactor;
					DesignState.StiffenerFlexureStatus[section] = Solver2.Status;
					// ComputeLimits runs whatever the flexure status was. Status is then cleared,
					// so the shear designs run even after a failed flexure design.
					Solver2.ComputeLimits();
					Solver2.Status = 0;
					short secondLastCombination = DesignState.CombinationCount;
					// Second pass: ExtraB takes the second force output and ExtraA the first extra
					// moment output for the primary shear design. Each pass reads all combinations
					// again from InputRecord.
					for (combination = 1; combination <= secondLastCombination; combination++)
					{
						byte errorFlag = DesignState.InputRecord.GetUltimateForces(section, combination, ref demandValues[1], ref extraValuesB[1], ref extraValuesC[1], ref extraValuesA[1], ref upperValues[1], ref lowerValues[1], ref demandValues[2], ref extraValuesB[2], ref extraValuesC[2], ref extraValuesA[2], ref upperValues[2], ref lowerValues[2]);
						if (errorFlag == 1)
						{
							DesignState.ErrorText = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short direction = 1;
						do
						{
							Solver2.ExtraB[combination, direction] = extraValuesB[direction] * DesignState.ForceFactor;
							Solver2.ExtraA[combination, direction] = extraValuesA[direction] * DesignState.MomentFactor;
							direction++;
						}
						while (direction <= 2);
					}
					Solver2.DesignLoad = SectionDesigner.GetPrimaryLoad();
					// The primary design uses Length as depth and Breadth as span. The secondary
					// design swaps them. ShapeType 1 scales the depth by ForcePerLengthFactor in both.
					Solver2.CoverDepth = Solver2.Length;
					if (Solver2.ShapeType == 1)
					{
						Solver2.CoverDepth = DesignState.ForcePerLengthFactor * Solver2.CoverDepth;
					}
					Solver2.SpanLength = Solver2.Breadth;
					// Bias starts at −1, so when no design sets it the stored spacing is −1 /
					// LengthFactor.
					Solver2.Bias = -1.0;
					Solver2.YieldValue = 0.0;
					Solver2.BestValue = 0.0;
					Solver2.ErrorMargin = 0.0;
					Solver2.Baseline = 0.0;
					Solver2.BestSegment = Solver2.Iterations;
					// In Mode 1 this block is skipped and the Y results keep the values reset just
					// above. ValidateDesignSection receives 1 here and 0 for the secondary design.
					if (Solver2.Mode == 0)
					{
						byte primaryCheck = 1;
						SectionDesigner.ValidateDesignSection(ref primaryCheck);
						if (Solver2.Status == 0)
						{
							SectionDesigner.SelectCriticalSection(DesignState.StiffenerPrecast[section]);
						}
					}
					// Area per length uses TransverseAreaPerLengthFactor; forces, moments and
					// spacing are divided by the factors used on input.
					DesignState.StiffenerShearAreaY[section] = Solver2.YieldValue * DesignState.TransverseAreaPerLengthFactor;
					DesignState.StiffenerShearCombinationY[section] = Solver2.BestSegment;
					DesignState.StiffenerShearAxialY[section] = Solver2.BestValue / DesignState.ForceFactor;
					DesignState.StiffenerShearTorsionY[section] = Solver2.ErrorMargin / DesignState.MomentFactor;
					DesignState.StiffenerShearY[section] = Solver2.Baseline / DesignState.ForceFactor;
					DesignState.StiffenerShearSpacingY[section] = Solver2.Bias / DesignState.LengthFactor;
					// StiffenerShearTorsionStatus is overwritten after each design, so it ends up holding the
					// status left by the secondary design.
					DesignState.StiffenerShearTorsionStatus[section] = Solver2.Status;
					short thirdLastCombination = DesignState.CombinationCount;
					// Third pass overwrites ExtraB with the third force output, so the secondary
					// design reads different forces from the same array.
					for (combination = 1; combination <= thirdLastCombination; combination++)
					{
						byte errorFlag = DesignState.InputRecord.GetUltimateForces(section, combination, ref demandValues[1], ref extraValuesB[1], ref extraValuesC[1], ref extraValuesA[1], ref upperValues[1], ref lowerValues[1], ref demandValues[2], ref extraValuesB[2], ref extraValuesC[2], ref extraValuesA[2], ref upperValues[2], ref lowerValues[2]);
						if (errorFlag == 1)
						{
							DesignState.ErrorText = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short direction = 1;
						do
						{
							Solver2.ExtraB[combination, direction] = extraValuesC[direction] * DesignState.ForceFactor;
							direction++;
						}
						while (direction <= 2);
					}
					// Status is not cleared after the primary design, so a nonzero primary status
					// also skips the secondary validation and selection.
					Solver2.DesignLoad = SectionDesigner.GetSecondaryLoad();
					Solver2.CoverDepth = Solver2.Breadth;
					if (Solver2.ShapeType == 1)
					{
						Solver2.CoverDepth = DesignState.ForcePerLengthFactor * Solver2.CoverDepth;
					}
					Solver2.SpanLength = Solver2.Length;
					Solver2.Bias = -1.0;
					Solver2.YieldValue = 0.0;
					Solver2.BestValue = 0.0;
					Solver2.ErrorMargin = 0.0;
					Solver2.Baseline = 0.0;
					Solver2.BestSegment = Solver2.Iterations;
					if (Solver2.Status == 0)
					{
						byte secondaryCheck = 0;
						SectionDesigner.ValidateDesignSection(ref secondaryCheck);
					}
					if (Solver2.Status == 0)
					{
						SectionDesigner.SelectCriticalSection(DesignState.StiffenerPrecast[section]);
					}
					DesignState.StiffenerShearAreaZ[section] = Solver2.YieldValue * DesignState.TransverseAreaPerLengthFactor;
					DesignState.StiffenerShearCombinationZ[section] = Solver2.BestSegment;
					DesignState.StiffenerShearAxialZ[section] = Solver2.BestValue / DesignState.ForceFactor;
					DesignState.StiffenerShearTorsionZ[section] = Solver2.ErrorMargin / DesignState.MomentFactor;
					DesignState.StiffenerShearZ[section] = Solver2.Baseline / DesignState.ForceFactor;
					DesignState.StiffenerShearSpacingZ[section] = Solver2.Bias / DesignState.LengthFactor;
					DesignState.StiffenerShearTorsionStatus[section] = Solver2.Status;
					// Fourth pass fills ExtraC and ExtraD with the second and third force outputs;
					// ExtraB still holds the third-pass values.
					short fourthLastCombination = DesignState.CombinationCount;
					for (combination = 1; combination <= fourthLastCombination; combination++)
					{
						byte errorFlag = DesignState.InputRecord.GetUltimateForces(section, combination, ref demandValues[1], ref extraValuesB[1], ref extraValuesC[1], ref extraValuesA[1], ref upperValues[1], ref lowerValues[1], ref demandValues[2], ref extraValuesB[2], ref extraValuesC[2], ref extraValuesA[2], ref upperValues[2], ref lowerValues[2]);
						if (errorFlag == 1)
						{
							DesignState.ErrorText = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						short direction = 1;
						do
						{
							Solver2.ExtraC[combination, direction] = extraValuesB[direction] * DesignState.ForceFactor;
							Solver2.ExtraD[combination, direction] = extraValuesC[direction] * DesignState.ForceFactor;
							direction++;
						}
						while (direction <= 2);
					}
					// Only Reserve and Pressure are reset here; the other outputs stored below
					// keep what the secondary design left unless SelectShearSection writes them.
					Solver2.Reserve = 0.0;
					Solver2.Pressure = 0.0;
					if (Solver2.Status == 0)
					{
						SectionDesigner.SelectShearSection();
					}
					// Transverse torsion steel uses the area-per-length factor, and longitudinal
					// steel uses AreaFactor like the flexure area.
					DesignState.StiffenerTorsionTransverse[section] = Solver2.Reserve * DesignState.TransverseAreaPerLengthFactor;
					DesignState.StiffenerTorsionLongitudinal[section] = Solver2.Pressure * DesignState.AreaFactor;
					DesignState.StiffenerTorsionCombination[section] = Solver2.BestSegment;
					DesignState.StiffenerTorsionAxial[section] = Solver2.BestValue / DesignState.ForceFactor;
					DesignState.StiffenerTorsion[section] = Solver2.ErrorMargin / DesignState.MomentFactor;
					DesignState.StiffenerTorsionShear[section] = Solver2.Baseline / DesignState.ForceFactor;
					DesignState.StiffenerTorsionSpacing[section] = Solver2.Bias / DesignState.LengthFactor;
				}
				else
				{
					// Reached only for status 5; all other results keep the defaults written
					// before the loop.
					DesignState.StiffenerFlexureStatus[section] = Solver2.Status;
					DesignState.StiffenerShearTorsionStatus[section] = Solver2.Status;
				}
			}
		}
	}

	internal sealed class EnvelopeCalculator
	{
		/// <summary>
		/// For each node, finds the largest and smallest of three displacement components over all
		/// level-0 combinations, together with the combination that gave each. Both extremes start
		/// at 0, so a maximum is never below 0 and a minimum never above 0. When no value beats 0,
		/// the first service combination is reported. E.g. values 2, −1, 3 give a maximum of 3 and
		/// a minimum of −1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void ComputeEnvelopes()
		{
			// GetServiceForces fills six values by ref; only the first three feed the envelopes.
			float valueA = 0f;
			float valueB = 0f;
			float valueC = 0f;
			float valueD = 0f;
			float valueE = 0f;
			float valueF = 0f;
			DesignState.MaxDx = new double[DesignState.NodeCount + 1];
			DesignState.MaxDxCombination = new short[DesignState.NodeCount + 1];
			DesignState.MinDx = new double[DesignState.NodeCount + 1];
			DesignState.MinDxCombination = new short[DesignState.NodeCount + 1];
			DesignState.MaxDy = new double[DesignState.NodeCount + 1];
			DesignState.MaxDyCombination = new short[DesignState.NodeCount + 1];
			DesignState.MinDy = new double[DesignState.NodeCount + 1];
			DesignState.MinDyCombination = new short[DesignState.NodeCount + 1];
			DesignState.MaxDz = new double[DesignState.NodeCount + 1];
			DesignState.MaxDzCombination = new short[DesignState.NodeCount + 1];
			DesignState.MinDz = new double[DesignState.NodeCount + 1];
			DesignState.MinDzCombination = new short[DesignState.NodeCount + 1];
			// Stays 0 unless some combination has level 0; it is then the first such combination.
			short serviceCombination = 0;
			short memberCount = DesignState.CombinationCount;
			short combination;
			for (combination = 1; combination <= memberCount; combination++)
			{
				if (DesignState.CombinationLevels[combination] == 0)
				{
					serviceCombination = combination;
					break;
				}
			}
			// Raised after the result arrays are allocated but before any node is filled.
			if (serviceCombination == 0)
			{
				DesignState.ErrorText = "There is no Service-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, null, null, null, null);
			}
			short nodeCount = DesignState.NodeCount;
			for (short node = 1; node <= nodeCount; node++)
			{
				string progress = node.ToString() + "/" + DesignState.NodeCount.ToString();
				Application.DoEvents();
				DesignState.WaitWhileSuspended();
				string counterText = progress;
				DesignState.ShowCounterText(ref counterText);
				DesignState.MaxDx[node] = 0.0;
				DesignState.MaxDxCombination[node] = serviceCombination;
				DesignState.MinDx[node] = 0.0;
				DesignState.MinDxCombination[node] = serviceCombination;
				DesignState.MaxDy[node] = 0.0;
				DesignState.MaxDyCombination[node] = serviceCombination;
				DesignState.MinDy[node] = 0.0;
				DesignState.MinDyCombination[node] = serviceCombination;
				DesignState.MaxDz[node] = 0.0;
				DesignState.MaxDzCombination[node] = serviceCombination;
				DesignState.MinDz[node] = 0.0;
				DesignState.MinDzCombination[node] = serviceCombination;
				short lastCombination = DesignState.CombinationCount;
				for (combination = 1; combination <= lastCombination; combination++)
				{
					// Combinations of any other level are skipped for every node.
					if (DesignState.CombinationLevels[combination] == 0)
					{
						byte errorFlag = DesignState.InputRecord.GetServiceForces(node, combination, ref valueA, ref valueB, ref valueC, ref valueD, ref valueE, ref valueF);
						if (errorFlag == 1)
						{
							DesignState.ErrorText = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						// Strict comparisons keep the earlier combination on ties.
						if (valueA > DesignState.MaxDx[node])
						{
							DesignState.MaxDx[node] = valueA;
							DesignState.MaxDxCombination[node] = combination;
						}
						if (valueA < DesignState.MinDx[node])
						{
							DesignState.MinDx[node] = valueA;
							DesignState.MinDxCombination[node] = combination;
						}
						if (valueB > DesignState.MaxDy[node])
						{
							DesignState.MaxDy[node] = valueB;
							DesignState.MaxDyCombination[node] = combination;
						}
						if (valueB < DesignState.MinDy[node])
						{
							DesignState.MinDy[node] = valueB;
							DesignState.MinDyCombination[node] = combination;
						}
						if (valueC > DesignState.MaxDz[node])
						{
							DesignState.MaxDz[node] = valueC;
							DesignState.MaxDzCombination[node] = combination;
						}
						if (valueC < DesignState.MinDz[node])
						{
							DesignState.MinDz[node] = valueC;
							DesignState.MinDzCombination[node] = combination;
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops the plate and stiffener input arrays and the combination levels. ComputeEnvelopes
		/// and RunCombinations index these arrays, so they must not run after this call.
		/// </summary>
		public static void ReleaseArrays()
		{
			DesignState.CombinationLevels = null;
			DesignState.PlateThickness = null;
			DesignState.PlateConcreteStrength = null;
			DesignState.PlatePrecast = null;
			DesignState.PlateYieldStrength = null;
			DesignState.PlateSteelModulus = null;
			DesignState.PlateMinHorizontalRatio = null;
			DesignState.PlateMaxHorizontalRatio = null;
			DesignState.PlateMinVerticalRatio = null;
			DesignState.PlateMaxVerticalRatio = null;
			DesignState.PlateCovers = null;
			DesignState.StiffenerSectionType = null;
			DesignState.StiffenerWebHeight = null;
			DesignState.StiffenerWebWidth = null;
			DesignState.StiffenerConcreteStrength = null;
			DesignState.StiffenerPrecast = null;
			DesignState.StiffenerUnitWeight = null;
			DesignState.StiffenerYieldStrength = null;
			DesignState.StiffenerSteelModulus = null;
			DesignState.StiffenerMinRatio = null;
			DesignState.StiffenerMaxRatio = null;
			DesignState.StiffenerBarArrangement = null;
			DesignState.StiffenerLongitudinalCovers = null;
			DesignState.StiffenerTransverseCovers = null;
			DesignState.StiffenerProjection = null;
			DesignState.StiffenerFlangeWidths = null;
			DesignState.StiffenerFlangeThicknesses = null;
			DesignState.PlateOneCurtainInThickWalls = null;
			DesignState.PlateAllowBelowMinimum = null;
			DesignState.PlateConcreteModulus = null;
			DesignState.PlateUnitWeight = null;
		}

		/// <summary>
		/// Clears counts and result arrays. The shell matrices are released only when CrackingRatiosEnabled is
		/// nonzero and are kept otherwise.
		/// </summary>
		public static void ResetState()
		{
			// Counts are zeroed along with the arrays, so loops bounded by them run zero times
			// until new counts and arrays are set.
			DesignState.DesignPassed = 0;
			DesignState.CombinationCount = 0;
			DesignState.NodeCount = 0;
			DesignState.PlateCount = 0;
			DesignState.StiffenerCount = 0;
			DesignState.MaxDx = null;
			DesignState.MaxDxCombination = null;
			DesignState.MinDx = null;
			DesignState.MinDxCombination = null;
			DesignState.MaxDy = null;
			DesignState.MaxDyCombination = null;
			DesignState.MinDy = null;
			DesignState.MinDyCombination = null;
			DesignState.MaxDz = null;
			DesignState.MaxDzCombination = null;
			DesignState.MinDz = null;
			DesignState.MinDzCombination = null;
			DesignState.PlateFlexureAreaH = null;
			DesignState.PlateFlexureRatioH = null;
			DesignState.PlateFlexureCombinationH = null;
			DesignState.PlateMomentH = null;
			DesignState.PlateAxialH = null;
			DesignState.PlateFlexureStatusH = null;
			DesignState.PlateFlexureAreaV = null;
			DesignState.PlateFlexureRatioV = null;
			DesignState.PlateFlexureCombinationV = null;
			DesignState.PlateMomentV = null;
			DesignState.PlateAxialV = null;
			DesignState.PlateFlexureStatusV = null;
			DesignState.PlateShearSteelAreas = null;
			DesignState.PlateFlexureStatusV = null;
			DesignState.PlateShearCombinations = null;
			DesignState.PlateShears = null;
			DesignState.PlateShearCapacities = null;
			DesignState.PlateShearStatuses = null;
			DesignState.PlateSteelAreas = null;
			DesignState.PlateSteelRatios = null;
			DesignState.PlateCombinations = null;
			DesignState.PlateStatuses = null;
			if (DesignState.CrackingRatiosEnabled != 0)
			{
				DesignState.ShellMassMatrix = null;
				DesignState.ShellStiffnessMatrix = null;
				DesignState.ShellDampingMatrix = null;
				DesignState.ShellLoadMatrix = null;
			}
			DesignState.StiffenerFlexureArea = null;
			DesignState.StiffenerFlexureRatio = null;
			DesignState.StiffenerFlexureCombination = null;
			DesignState.StiffenerMoment2 = null;
			DesignState.StiffenerMoment3 = null;
			DesignState.StiffenerFlexureAxial = null;
			DesignState.StiffenerFlexureStatus = null;
			DesignState.StiffenerShearAreaY = null;
			DesignState.StiffenerShearCombinationY = null;
			DesignState.StiffenerShearAxialY = null;
			DesignState.StiffenerShearTorsionY = null;
			DesignState.StiffenerShearY = null;
			DesignState.StiffenerShearSpacingY = null;
			DesignState.StiffenerShearAreaZ = null;
			DesignState.StiffenerShearCombinationZ = null;
			DesignState.StiffenerShearAxialZ = null;
			DesignState.StiffenerShearTorsionZ = null;
			DesignState.StiffenerShearZ = null;
			DesignState.StiffenerShearSpacingZ = null;
			DesignState.StiffenerTorsionTransverse = null;
			DesignState.StiffenerTorsionLongitudinal = null;
			DesignState.StiffenerTorsionCombination = null;
			DesignState.StiffenerTorsionAxial = null;
			DesignState.StiffenerTorsion = null;
			DesignState.StiffenerTorsionShear = null;
			DesignState.CableCounts = null;
			DesignState.StiffenerTorsionSpacing = null;
			DesignState.StiffenerShearTorsionStatus = null;
		}

		/// <summary>
		/// The design run: the service envelope of the node displacements, then every plate
		/// element and every stiffener over the ultimate combinations. Returns 0 when it completed
		/// and 1 when it stopped (no combination of a level, a solver error or a cancel), with the
		/// reason in ErrorText.
		/// </summary>
		public static byte RunDesign(DesignInput input)
		{
			try
			{
				// The stages run in this order, sharing DesignState; an error raised in any stage
				// skips the later ones.
				string text = "Displacement envelopes";
				DesignState.ShowStatusText(ref text);
				ComputeEnvelopes();
				text = "Designing plates";
				DesignState.ShowStatusText(ref text);
				WallAnalysis2.ExecuteAnalysis();
				text = "Designing stiffeners";
				DesignState.ShowStatusText(ref text);
				CombinationAnalysis.RunCombinations();
				return 0;
			}
			catch (Exception ex)
			{
				// A message already set by the raising code is kept; the exception message is used
				// only when ErrorText is empty and DesignStatus is not 2.
				if (string.IsNullOrEmpty(DesignState.ErrorText) && DesignState.DesignStatus != 2)
				{
					DesignState.ErrorText = ex.Message;
				}
				return 1;
			}
		}

		/// <summary>
		/// Returns second on a tie or when either value is NaN, since every comparison with NaN is
		/// false.
		/// </summary>
		public static double Maximum(double first, double second)
		{
			double result;
			if (first > second)
			{
				result = first;
			}
			else
			{
				result = second;
			}
			return result;
		}

		/// <summary>
		/// Returns first only when it is non-negative and not greater than second; otherwise it
		/// returns second even if second is negative. E.g. (3, 5) gives 3, (−2, 5) gives 5, and
		/// (−2, −4) gives −4.
		/// </summary>
		public static double PositiveMinimum(double first, double second)
		{
			double result;
			if (first > second | first < 0.0)
			{
				result = second;
			}
			else
			{
				result = first;
			}
			return result;
		}
	}

	internal sealed class MemberFactors
	{
		/// <summary>
		/// Returns a factor in [0, 1] for a section under a moment. It is 1 when the neutral axis
		/// reaches the effective depth or the cracking moment is at least the applied moment;
		/// otherwise the factor is interpolated with the cracked-to-gross inertia ratio, using
		/// method 1 or the cubic rule.
		/// </summary>
		public static double ComputeCapacityRatio(double concreteStrength, double concreteModulus, double density, double yieldStrength, double steelModulus, double stressBlockFactor, double thickness, double steelArea, double effectiveDepth, double maximumMoment, double axialLoad, double appliedMoment, short method)
		{
			// The strength factor is evaluated at DesignState.MomentArm, so that shared value must
			// be set before calling.
			double factor = (double)MemberFactors.ConcreteStrengthFactor((float)DesignState.MomentArm);
			// Neutral axis = steel force over the concrete block resistance, divided by
			// stressBlockFactor; e.g. As 500, fy 400, factor 0.8, Coefficient01 1, fc 40 give
			// 6.25, and then 7.35 for a 0.85 block factor.
			double blockDepth = steelArea * yieldStrength / (factor * DesignState.Coefficient01 * concreteStrength);
			double neutralAxis = blockDepth / stressBlockFactor;
			double result;
			if (effectiveDepth <= neutralAxis)
			{
				result = 1.0;
			}
			else
			{
				double modularRatio = steelModulus / concreteModulus;
				// Cracked inertia is the transformed steel term plus the compression zone term
				// c³/3; gross inertia and section modulus use the thickness as depth.
				double crackedInertia = modularRatio * steelArea * Math.Pow(effectiveDepth - neutralAxis, 2.0) + Math.Pow(neutralAxis, 3.0) / 3.0;
				double sectionDepth = thickness;
				double grossInertia = Math.Pow(thickness, 3.0) / 12.0;
				double sectionModulus = Math.Pow(thickness, 2.0) / 6.0;
				double lambda = Solver2.LookupCoefficient(ref density);
				double ruptureModulus = 0.6 * lambda * Math.Pow(concreteStrength, 0.5);
				// The axial load over the depth is subtracted from the rupture stress; a negative
				// result is floored at 0, so a net tension large enough cracks the section at any
				// moment.
				double crackingMoment = sectionModulus * (ruptureModulus - axialLoad / sectionDepth);
				if (crackingMoment < 0.0)
				{
					crackingMoment = 0.0;
				}
				if (crackingMoment < Math.Abs(appliedMoment))
				{
					if (method == 1)
					{
						crackedInertia *= DesignState.Coefficient07;
						// Method 1 scales the cracked inertia by Coefficient07 first and then
						// clamps the result between that scaled ratio to gross inertia and 1.
						double ratio = (Math.Abs(appliedMoment) - crackingMoment) / (Math.Abs(maximumMoment) - crackingMoment);
						double effectiveMoment = crackingMoment + ratio * (Math.Abs(maximumMoment) * (grossInertia / crackedInertia) - crackingMoment);
						result = Math.Abs(appliedMoment) / effectiveMoment;
						if (result > 1.0)
						{
							result = 1.0;
						}
						else if (result < crackedInertia / grossInertia)
						{
							result = crackedInertia / grossInertia;
						}
					}
					else
					{
						// Cubic rule: with Mcr 20, Ma 40 and Icr/Ig 0.3, ratio = 0.125 and result
						// = 0.125 + 0.875 × 0.3 = 0.3875, clamped to [0, 1].
						double ratio = Math.Pow(crackingMoment / Math.Abs(appliedMoment), 3.0);
						result = ratio + (1.0 - ratio) * (crackedInertia / grossInertia);
						if (result > 1.0)
						{
							result = 1.0;
						}
						else if (result < 0.0)
						{
							result = 0.0;
						}
					}
				}
				else
				{
					result = 1.0;
				}
			}
			return result;
		}

		/// <summary>
		/// Computed in double and narrowed to float. The factor falls 0.0015 per unit of strength
		/// from 0.85 and is floored at 0.67; e.g. 40 gives 0.79, and 200 gives 0.55, which is
		/// raised to 0.67.
		/// </summary>
		public static float ConcreteStrengthFactor(float strength)
		{
			float factor = (float)(0.85 - 0.0015 * (double)strength);
			if (factor < 0.67)
			{
				factor = 0.67f;
			}
			return factor;
		}

		/// <summary>
		/// Same shape with 0.97 and 0.0025; e.g. 40 gives 0.87, and the 0.67 floor applies from a
		/// strength of 120 upward.
		/// </summary>
		public static float SteelStrengthFactor(float strength)
		{
			float factor = (float)(0.97 - 0.0025 * (double)strength);
			if (factor < 0.67)
			{
				factor = 0.67f;
			}
			return factor;
		}
	}

	internal sealed partial class LogForwarder
	{
		/// <summary>
		/// Hands the message to LegacyEngineState.ThrowLegacyError; no other handling happens here.
		/// </summary>
		private static void ForwardError(string message)
		{
			LegacyEngineState.ThrowLegacyError(message);
		}
	}
}
