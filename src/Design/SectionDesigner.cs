using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Design
{
	[StandardModule]
	internal sealed class SectionDesigner
	{
		public static double WallThickness;

		public static double YieldStress;

		public static double TensionStiffness;

		public static double ConcreteStress;

		public static double SteelModulus;

		public static double MinRatio;

		public static double MaxRatio;

		public static double StrainFactor;

		public static short LayerCount;

		public static double NearCover;

		public static double FarCover;

		public static double[,] AxialLoads;

		public static double[,] Moments;

		public static double SteelArea;

		public static double SteelRatio;

		public static short CriticalCombination;

		public static double CriticalMoment;

		public static double CriticalAxial;

		public static short Status;

		public static bool DepthExceeded;

		public static double LastReduction;

		public static double[,,] PrimaryValues;

		public static double[,,] SecondaryValues;

		public static double MinArea;

		public static double MaxMoment;

		public static double FirstLimit;

		public static double SecondLimit;

		public static double ActiveLimit;

		public static double UpperBound;

		public static double LowerBound;

		public static double ForceArm;

		public static double MinFactor;

		public static double MaxFactor;

		public static double ReserveFactor;

		public static void ComputeBoundaries(ref double baseValue, ref double companion, ref double range, ref double upper, ref double lower)
		{
			upper = baseValue + Math.Abs(range);
			double shifted = companion + Math.Abs(range);
			if (shifted < 0.0)
			{
				upper = baseValue + Math.Abs(range * range / companion);
			}
			lower = baseValue - Math.Abs(range);
			shifted = companion - Math.Abs(range);
			if (shifted > 0.0)
			{
				lower = baseValue - Math.Abs(range * range / companion);
			}
		}

		public static double ComputeSteelStress(ref double depth, ref double force, ref double moment)
		{
			double blockDepth = StrainFactor * depth;
			if (blockDepth > WallThickness)
			{
				blockDepth = WallThickness;
			}
			double concreteForce = blockDepth * ConcreteStress;
			double concreteArm = ForceArm - 0.5 * blockDepth;
			if (LayerCount == 0)
			{
				LayerCount = 1;
			}
			double layerArea = SteelArea / (double)LayerCount;
			double firstStrain = DesignState.UltimateStrain * (UpperBound - depth) / depth;
			double strain = firstStrain;
			if (strain < -MinFactor)
			{
				strain = -MinFactor;
			}
			else if (strain > MaxFactor)
			{
				strain = MaxFactor;
			}
			double firstForce = strain * layerArea * SteelModulus;
			double firstArm = ForceArm - UpperBound;
			if (UpperBound < blockDepth)
			{
				firstForce += layerArea * ConcreteStress;
			}
			double maxStrain = firstStrain;
			double secondForce;
			double secondArm;
			if (LayerCount == 2)
			{
				double secondStrain = DesignState.UltimateStrain * (LowerBound - depth) / depth;
				strain = secondStrain;
				if (strain < -MinFactor)
				{
					strain = -MinFactor;
				}
				else if (strain > MaxFactor)
				{
					strain = MaxFactor;
				}
				secondForce = strain * layerArea * SteelModulus;
				secondArm = ForceArm - LowerBound;
				if (LowerBound < blockDepth)
				{
					secondForce += layerArea * ConcreteStress;
				}
				if (secondStrain > firstStrain)
				{
					maxStrain = secondStrain;
				}
			}
			else
			{
				secondForce = 0.0;
				secondArm = 0.0;
			}
			force = firstForce + secondForce - concreteForce;
			moment = -firstForce * firstArm - secondForce * secondArm + concreteForce * concreteArm;
			return maxStrain;
		}

		public static void SearchCriticalCombination()
		{
			double depth = 0.0;
			Status = 0;
			double worstRatio = -0.0001;
			short combinationCount = DesignState.CombinationCount;
			for (short combination = 1; combination <= combinationCount; combination++)
			{
				for (short axialCase = 1; axialCase <= 2; axialCase++)
				{
					double axial = AxialLoads[combination, axialCase];
					double arm = ComputeDepthIncrement(ref axial);
					for (short momentCase = 1; momentCase <= 2; momentCase++)
					{
						double moment = Moments[combination, momentCase];
						moment += axial * arm;
						if (moment >= 0.0)
						{
							UpperBound = FarCover;
							LowerBound = WallThickness - NearCover;
							ActiveLimit = FirstLimit;
							ForceArm = -arm + 0.5 * WallThickness;
						}
						else
						{
							UpperBound = NearCover;
							LowerBound = WallThickness - FarCover;
							ActiveLimit = SecondLimit;
							ForceArm = arm + 0.5 * WallThickness;
							moment = -moment;
						}
						double ratio = ComputeStepLength(ref axial, ref moment, ref depth);
						if (depth > UpperBound)
						{
							DepthExceeded = true;
						}
						if (DesignState.CellTypes[combination] == 1 && ratio > worstRatio)
						{
							CriticalCombination = combination;
							CriticalAxial = AxialLoads[combination, axialCase];
							CriticalMoment = Moments[combination, momentCase];
							worstRatio = ratio;
						}
						if (DesignState.StiffnessMode != 0)
						{
							PrimaryValues[combination, axialCase, momentCase] = LowerBound;
							SecondaryValues[combination, axialCase, momentCase] = LastReduction;
						}
					}
				}
			}
			if (worstRatio > 1.0)
			{
				Status = 3;
			}
		}

		public static void RefineNeutralAxis()
		{
			short savedCombination = 0;
			double savedMoment = 0.0;
			double savedAxial = 0.0;
			SteelArea = MinArea;
			SteelRatio = MinRatio;
			DepthExceeded = false;
			SearchCriticalCombination();
			if (Status != 0)
			{
				SteelArea = MaxMoment;
				SteelRatio = MaxRatio;
				DepthExceeded = false;
				SearchCriticalCombination();
				if (Status == 3)
				{
					return;
				}
				double lowRatio = MinArea / WallThickness;
				double highRatio = MaxMoment / WallThickness;
				double gap;
				do
				{
					double midRatio = 0.5 * (lowRatio + highRatio);
					SteelArea = midRatio * WallThickness;
					DepthExceeded = false;
					SearchCriticalCombination();
					if (Status != 0)
					{
						lowRatio = midRatio;
					}
					else
					{
						highRatio = midRatio;
						savedCombination = CriticalCombination;
						savedMoment = CriticalMoment;
						savedAxial = CriticalAxial;
					}
					gap = highRatio - lowRatio;
				}
				while (!(gap < 5E-05));
				Status = 0;
				CriticalCombination = savedCombination;
				CriticalMoment = savedMoment;
				CriticalAxial = savedAxial;
				SteelArea = highRatio * WallThickness;
				SteelRatio = highRatio;
			}
		}

		public static double ComputeDepthIncrement(ref double axial)
		{
			double arm = 0.0;
			if (LayerCount == 2)
			{
				if (axial > 0.0)
				{
					arm = 0.5 * (NearCover - FarCover);
				}
				else
				{
					double numerator = 0.5 * SteelArea * (TensionStiffness - ConcreteStress) * (NearCover - FarCover);
					double denominator = SteelArea * (TensionStiffness - ConcreteStress) + WallThickness * ConcreteStress;
					arm = numerator / denominator;
				}
			}
			else
			{
				double offset = 0.5 * WallThickness - FarCover;
				if (axial > 0.0)
				{
					arm = offset;
				}
				else
				{
					double numerator = SteelArea * offset * (TensionStiffness - ConcreteStress);
					double denominator = SteelArea * (TensionStiffness - ConcreteStress) + WallThickness * ConcreteStress;
					arm = numerator / denominator;
				}
			}
			return arm;
		}

		public static bool UpdateBracket(ref double target, ref double value, ref double depth, ref double lowValue, ref double highValue, ref double lowDepth, ref double highDepth)
		{
			bool converged = true;
			if (!(Math.Abs(target - value) <= 0.0001))
			{
				converged = false;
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
			return converged;
		}

		public static double ComputeStepLength(ref double axial, ref double moment, ref double depth)
		{
			double momentCapacity = 0.0;
			if (MinFactor > DesignState.UltimateStrain - 0.0001)
			{
				MinFactor = DesignState.UltimateStrain - 0.0001;
			}
			double lowForce = -DesignState.LowRatio * ((TensionStiffness - ConcreteStress) * SteelArea + ConcreteStress * WallThickness);
			double minCapacity = lowForce;
			double lowDepth = WallThickness / StrainFactor;
			double limit = DesignState.UltimateStrain * LowerBound / (DesignState.UltimateStrain - MinFactor);
			if (lowDepth < limit)
			{
				lowDepth = limit;
			}
			double highForce = DesignState.MaxSpeed * (YieldStress * SteelArea);
			double maxCapacity = highForce;
			double highDepth = 0.0;
			double force = 0.95 * highForce;
			bool capped = false;
			double target;
			if (axial <= force)
			{
				target = axial;
			}
			else
			{
				target = force;
				capped = true;
			}
			double trialDepth = DesignState.UltimateStrain * LowerBound / (DesignState.UltimateStrain + MaxFactor);
			ComputeSteelStress(ref trialDepth, ref force, ref momentCapacity);
			double factor = DesignState.LowRatio;
			force *= factor;
			bool converged = UpdateBracket(ref target, ref force, ref trialDepth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
			if (!converged)
			{
				trialDepth = DesignState.UltimateStrain * LowerBound / (DesignState.UltimateStrain + DesignState.Threshold);
				ComputeSteelStress(ref trialDepth, ref force, ref momentCapacity);
				factor = DesignState.MaxSpeed;
				force *= factor;
				converged = UpdateBracket(ref target, ref force, ref trialDepth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
			}
			if (!converged)
			{
				short iteration = 0;
				do
				{
					iteration = checked((short)(iteration + 1));
					if (iteration % 2 == 0)
					{
						trialDepth = (highForce - target) * lowDepth + (target - lowForce) * highDepth;
						trialDepth /= highForce - lowForce;
					}
					else
					{
						trialDepth = 0.5 * (highDepth + lowDepth);
					}
					double strain = ComputeSteelStress(ref trialDepth, ref force, ref momentCapacity);
					factor = DesignHelpers.GetStrengthReduction(ref strain);
					force *= factor;
					converged = UpdateBracket(ref target, ref force, ref trialDepth, ref lowForce, ref highForce, ref lowDepth, ref highDepth);
				}
				while (!converged);
			}
			LastReduction = momentCapacity;
			depth = trialDepth;
			momentCapacity = factor * momentCapacity;
			if (capped)
			{
				momentCapacity *= 20.0 - 19.0 * axial / target;
			}
			if (momentCapacity < 0.0001)
			{
				momentCapacity = 0.0001;
			}
			double ratio = moment / momentCapacity;
			limit = ((axial <= 0.0) ? (axial / minCapacity) : (axial / maxCapacity));
			if (ratio < limit)
			{
				ratio = limit;
			}
			return ratio;
		}

		public static double GetMinimumRatio(short wall)
		{
			double ratio = (double)DesignState.MinPrimaryRatios[wall] / 100.0;
			if (DesignState.RatioOverrides[wall] == 0)
			{
				if (DesignState.ElementDataC[wall] != 0)
				{
					if (ratio < DesignState.Epsilon)
					{
						ratio = DesignState.Epsilon;
					}
				}
				else if (ratio < DesignState.MinVerticalRatio)
				{
					ratio = DesignState.MinVerticalRatio;
				}
			}
			return ratio;
		}

		public static double GetMaximumRatio(short wall)
		{
			double ratio = (double)DesignState.MinSecondaryRatios[wall] / 100.0;
			if (DesignState.RatioOverrides[wall] == 0)
			{
				if (DesignState.ElementDataC[wall] != 0)
				{
					if (ratio < DesignState.Epsilon)
					{
						ratio = DesignState.Epsilon;
					}
				}
				else if (ratio < DesignState.Viscosity)
				{
					ratio = DesignState.Viscosity;
				}
			}
			return ratio;
		}

		public static void InitializeLimits()
		{
			MinArea = MinRatio * WallThickness;
			MaxMoment = MaxRatio * WallThickness;
			double maxAxial = 0.0;
			double minAxial = 0.0;
			SteelArea = 0.0;
			SteelRatio = 0.0;
			CriticalCombination = 0;
			CriticalMoment = 0.0;
			CriticalAxial = 0.0;
			short combinationCount = DesignState.CombinationCount;
			short maxIndex = 0;
			short minIndex = 0;
			for (short combination = 1; combination <= combinationCount; combination++)
			{
				if (DesignState.CellTypes[combination] != 1)
				{
					continue;
				}
				if (maxAxial < AxialLoads[combination, 1])
				{
					maxAxial = AxialLoads[combination, 1];
					maxIndex = combination;
				}
				if (minAxial > AxialLoads[combination, 2])
				{
					minAxial = AxialLoads[combination, 2];
					minIndex = combination;
				}
			}
			minAxial *= 1.0001;
			maxAxial *= 1.0001;
			double ratio = (-minAxial / (DesignState.LowRatio * DesignState.Efficiency * WallThickness) - ConcreteStress) / (TensionStiffness - ConcreteStress);
			if (ratio > MaxRatio)
			{
				Status = 3;
				CriticalCombination = minIndex;
				CriticalAxial = minAxial;
				return;
			}
			double area = ratio * WallThickness;
			if (area > MinArea)
			{
				MinRatio = ratio;
				MinArea = area;
			}
			ratio = 1.01 * maxAxial / (DesignState.MaxSpeed * WallThickness * YieldStress);
			if (ratio > MaxRatio)
			{
				Status = 3;
				CriticalCombination = maxIndex;
				CriticalAxial = maxAxial;
				return;
			}
			area = ratio * WallThickness;
			if (area > MinArea)
			{
				MinRatio = ratio;
				MinArea = area;
			}
			FirstLimit = DesignHelpers.ComputeSpacingLimit(ref NearCover);
			SecondLimit = DesignHelpers.ComputeSpacingLimit(ref FarCover);
		}

		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunDesignAnalysis()
		{
			int serviceCombination = 0;
			bool serviceOk = false;
			float requiredRatio = 0f;
			float alternateRatio = 0f;
			float serviceArea = 0f;
			float firstValue = 0f;
			float secondValue = 0f;
			float wallHeight = 0f;
			float wallLength = 0f;
			float axialPrimary = 0f;
			float axialSecondary = 0f;
			float axialRange = 0f;
			float momentPrimary = 0f;
			float momentSecondary = 0f;
			float momentRange = 0f;
			double crackingModulus = 0.0;
			double crackingInertia = 0.0;
			DesignState.FaceOneAreas = new double[checked(DesignState.GridColumns + 1)];
			DesignState.FaceOneRatios = new float[checked(DesignState.GridColumns + 1)];
			DesignState.Sequences = new short[checked(DesignState.GridColumns + 1)];
			DesignState.FaceOneMoments = new double[checked(DesignState.GridColumns + 1)];
			DesignState.Variances = new double[checked(DesignState.GridColumns + 1)];
			DesignState.FaceOneStatus = new short[checked(DesignState.GridColumns + 1)];
			DesignState.FaceTwoAreas = new double[checked(DesignState.GridColumns + 1)];
			DesignState.FaceTwoRatios = new float[checked(DesignState.GridColumns + 1)];
			DesignState.FaceTwoCombinations = new short[checked(DesignState.GridColumns + 1)];
			DesignState.Depths = new double[checked(DesignState.GridColumns + 1)];
			DesignState.FaceTwoAxials = new double[checked(DesignState.GridColumns + 1)];
			DesignState.FaceTwoStatus = new short[checked(DesignState.GridColumns + 1)];
			AxialLoads = new double[checked(DesignState.CombinationCount + 1), 3];
			Moments = new double[checked(DesignState.CombinationCount + 1), 3];
			DesignState.RequiredAreas = new double[checked(DesignState.GridColumns + 1), 4];
			DesignState.Compliances = new double[checked(DesignState.GridColumns + 1), 4];
			DesignState.RequiredCombinations = new short[checked(DesignState.GridColumns + 1), 4];
			DesignState.Tensions = new double[checked(DesignState.GridColumns + 1), 4];
			DesignState.ServiceValues = new double[checked(DesignState.GridColumns + 1), 4];
			DesignState.Masses = new short[checked(DesignState.GridColumns + 1), 4];
			DesignState.GoverningAreas = new double[checked(DesignState.GridColumns + 1), 3];
			DesignState.GoverningRatios = new double[checked(DesignState.GridColumns + 1), 3];
			DesignState.GoverningCombinations = new short[checked(DesignState.GridColumns + 1), 3];
			DesignState.Thicknesses = new short[checked(DesignState.GridColumns + 1), 3];
			if (DesignState.StiffnessMode != 0)
			{
				PrimaryValues = new double[checked(DesignState.CombinationCount + 1), 3, 3];
				SecondaryValues = new double[checked(DesignState.CombinationCount + 1), 3, 3];
				DesignState.Gammas = checked(new float[DesignState.GridColumns + 1, DesignState.CombinationCount + 1]);
				DesignState.StiffnessFactors = checked(new float[DesignState.GridColumns + 1, DesignState.CombinationCount + 1]);
			}
			short firstCombination = 0;
			short combinationCount = DesignState.CombinationCount;
			for (short combination = 1; combination <= combinationCount; combination++)
			{
				if (DesignState.CellTypes[combination] == 1)
				{
					firstCombination = combination;
					break;
				}
			}
			short savedStep = DesignState.ProgressStep;
			short wallCount = DesignState.GridColumns;
			for (short wall = 1; wall <= wallCount; wall++)
			{
				DesignState.FaceOneAreas[wall] = 0.0;
				DesignState.FaceOneRatios[wall] = 0f;
				DesignState.Sequences[wall] = firstCombination;
				DesignState.FaceOneMoments[wall] = 0.0;
				DesignState.Variances[wall] = 0.0;
				DesignState.FaceOneStatus[wall] = 0;
				DesignState.FaceTwoAreas[wall] = 0.0;
				DesignState.FaceTwoRatios[wall] = 0f;
				DesignState.FaceTwoCombinations[wall] = firstCombination;
				DesignState.Depths[wall] = 0.0;
				DesignState.FaceTwoAxials[wall] = 0.0;
				DesignState.FaceTwoStatus[wall] = 0;
				byte slot = 1;
				do
				{
					DesignState.RequiredAreas[wall, slot] = 0.0;
					DesignState.Compliances[wall, slot] = 0.0;
					DesignState.RequiredCombinations[wall, slot] = firstCombination;
					DesignState.Tensions[wall, slot] = 0.0;
					DesignState.ServiceValues[wall, slot] = 0.0;
					DesignState.Masses[wall, slot] = 0;
					slot++;
				}
				while (slot <= 3);
				slot = 1;
				do
				{
					DesignState.GoverningAreas[wall, slot] = 0.0;
					DesignState.GoverningRatios[wall, slot] = 0.0;
					DesignState.GoverningCombinations[wall, slot] = firstCombination;
					DesignState.Thicknesses[wall, slot] = 0;
					slot++;
				}
				while (slot <= 2);
			}
			if (firstCombination == 0)
			{
				DesignState.ErrorMessage = "There is no ultimate-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6);
			}
			short lastWall = DesignState.GridColumns;
			for (short wall = 1; wall <= lastWall; wall++)
			{
				DesignState.ProgressStep = savedStep;
				string text = wall + "/" + DesignState.GridColumns;
				DesignState.ShowCounter(ref text);
				Application.DoEvents();
				DesignState.WaitWhileSuspended();
				WallThickness = DesignState.WallDepths[wall] * DesignState.LengthUnit;
				YieldStress = DesignState.YieldStrengths[wall] * DesignState.StressUnit;
				if (YieldStress > DesignState.MaxLoad)
				{
					YieldStress = DesignState.MaxLoad;
				}
				YieldStress *= DesignState.StressScale;
				TensionStiffness = DesignState.YieldStrengths[wall] * DesignState.StressUnit;
				if (TensionStiffness > DesignState.MaxCapacity)
				{
					TensionStiffness = DesignState.MaxCapacity;
				}
				TensionStiffness *= DesignState.StressScale;
				SteelModulus = DesignState.StressScale * DesignState.ElementDataE[wall] * DesignState.StressUnit;
				MaxFactor = YieldStress / SteelModulus;
				MinFactor = TensionStiffness / SteelModulus;
				DesignState.ConcreteStrength = DesignState.ElementDataB[wall] * DesignState.StressUnit;
				float defaultRatio = Tuning.GetDefaultRatio((float)DesignState.ConcreteStrength);
				StrainFactor = Tuning.ClampRatio((float)DesignState.ConcreteStrength);
				ConcreteStress = defaultRatio * Tuning.GetBaseFactor(DesignState.ElementDataC[wall]) * DesignState.ConcreteStrength;
				ReserveFactor = 1.0;
				LayerCount = DesignState.Indices[wall];
				if (DesignState.LoadSource.GetPlateInPlaneShear(wall, 1, ref serviceCombination, ref serviceOk, ref requiredRatio, ref alternateRatio, ref serviceArea, ref firstValue, ref secondValue, ref wallHeight, ref wallLength) == 1)
				{
					DesignState.ErrorMessage = "";
					Information.Err().Clear();
					Information.Err().Raise(6);
				}
				double requiredArea = serviceArea * (DesignState.StressUnit / YieldStress) / DesignState.AreaUnit;
				alternateRatio = (float)(alternateRatio * (DesignState.StressUnit / YieldStress));
				requiredRatio = (float)ServiceLoadDesign.Larger(requiredRatio, alternateRatio);
				wallHeight = wallHeight * DesignState.LengthUnit * DesignState.LengthFactor;
				wallLength = wallLength * DesignState.LengthUnit * DesignState.LengthFactor;
				DesignState.ProgressStep = checked((short)(DesignState.ProgressStep + 1));
				Status = 0;
				NearCover = DesignState.CoverDepths[wall, 1] * DesignState.LengthUnit;
				if (NearCover < 0.01)
				{
					NearCover = 0.01;
				}
				if (LayerCount == 2)
				{
					FarCover = DesignState.CoverDepths[wall, 3] * DesignState.LengthUnit;
					if (FarCover < 0.01)
					{
						FarCover = 0.01;
					}
					if (NearCover + FarCover > WallThickness - 0.0001)
					{
						Status = 5;
					}
				}
				else
				{
					FarCover = WallThickness - NearCover;
					if (DesignState.SingleLayerFlags[wall] == 0 && WallThickness > DesignState.Timestep + 0.0001)
					{
						Status = 2;
					}
				}
				if (NearCover >= WallThickness - 0.0001 || FarCover >= WallThickness - 0.0001)
				{
					Status = 4;
				}
				MinRatio = GetMinimumRatio(wall);
				MaxRatio = (double)DesignState.MaxPrimaryRatios[wall] / 100.0;
				if (MinRatio > MaxRatio)
				{
					Status = 6;
				}
				if (DesignState.StiffnessMode != 0)
				{
					crackingModulus = DesignState.CrackingModuli[wall] * DesignState.StressUnit;
					crackingInertia = DesignState.CrackingInertias[wall] * DesignState.InertiaUnit;
					for (short combination = 1; combination <= DesignState.CombinationCount; combination++)
					{
						DesignState.Gammas[wall, combination] = 1f;
						DesignState.StiffnessFactors[wall, combination] = 1f;
					}
				}
				if (Status == 0)
				{
					short loadCount = DesignState.CombinationCount;
					for (short combination = 1; combination <= loadCount; combination++)
					{
						if (DesignState.LoadSource.GetPlateForces(wall, combination, ref axialPrimary, ref axialSecondary, ref axialRange, ref momentPrimary, ref momentSecondary, ref momentRange) == 1)
						{
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6);
						}
						double baseValue = axialPrimary * DesignState.ForceScale;
						double companion = axialSecondary * DesignState.ForceScale;
						double range = axialRange * DesignState.ForceScale;
						ComputeBoundaries(ref baseValue, ref companion, ref range, ref AxialLoads[combination, 1], ref AxialLoads[combination, 2]);
						baseValue = momentPrimary * DesignState.Elasticity;
						companion = momentSecondary * DesignState.Elasticity;
						range = momentRange * DesignState.Elasticity;
						ComputeBoundaries(ref baseValue, ref companion, ref range, ref Moments[combination, 1], ref Moments[combination, 2]);
					}
					InitializeLimits();
					if (DesignState.RatioOverrides[wall] == 1)
					{
						requiredRatio = 0f;
					}
					DesignState.RequiredAreas[wall, 1] = ServiceLoadDesign.Larger(requiredArea, requiredRatio * WallThickness) * DesignState.AreaUnit;
					DesignState.Compliances[wall, 1] = ServiceLoadDesign.Larger(requiredRatio, requiredArea / WallThickness) * 100.0;
					DesignState.Tensions[wall, 1] = firstValue;
					DesignState.ServiceValues[wall, 1] = secondValue;
					DesignState.RequiredCombinations[wall, 1] = checked((short)serviceCombination);
					if (serviceOk)
					{
						DesignState.Masses[wall, 1] = 0;
					}
					else
					{
						DesignState.Masses[wall, 1] = 3;
					}
					if (Status == 0)
					{
						RefineNeutralAxis();
					}
					if (DesignState.StiffnessMode != 0)
					{
						short stiffnessCount = DesignState.CombinationCount;
						for (short combination = 1; combination <= stiffnessCount; combination++)
						{
							for (short axialCase = 1; axialCase <= 2; axialCase++)
							{
								for (short momentCase = 1; momentCase <= 2; momentCase++)
								{
									double factor = WallStiffnessCalculator.ComputeCrackedFactor(DesignState.ConcreteStrength, crackingModulus, crackingInertia, YieldStress, SteelModulus, StrainFactor, WallThickness, SteelArea / (double)LayerCount, PrimaryValues[combination, axialCase, momentCase], SecondaryValues[combination, axialCase, momentCase], AxialLoads[combination, axialCase], Moments[combination, momentCase], DesignState.CellTypes[combination]);
									DesignState.StiffnessFactors[wall, combination] = (float)ServiceLoadDesign.Smaller(DesignState.StiffnessFactors[wall, combination], factor);
								}
							}
						}
					}
					DesignState.FaceOneAreas[wall] = SteelArea * DesignState.AreaUnit;
					DesignState.FaceOneRatios[wall] = (float)(SteelRatio * 100.0);
					DesignState.Sequences[wall] = CriticalCombination;
					DesignState.FaceOneMoments[wall] = CriticalMoment / DesignState.Elasticity;
					DesignState.Variances[wall] = CriticalAxial / DesignState.ForceScale;
					DesignState.FaceOneStatus[wall] = Status;
				}
				else
				{
					DesignState.FaceOneStatus[wall] = Status;
				}
				if (DesignState.FaceOneAreas[wall] < DesignState.RequiredAreas[wall, 1])
				{
					DesignState.GoverningAreas[wall, 1] = DesignState.RequiredAreas[wall, 1];
					DesignState.GoverningRatios[wall, 1] = DesignState.Compliances[wall, 1];
					DesignState.GoverningCombinations[wall, 1] = DesignState.RequiredCombinations[wall, 1];
					DesignState.Thicknesses[wall, 1] = DesignState.Masses[wall, 1];
				}
				else
				{
					DesignState.GoverningAreas[wall, 1] = DesignState.FaceOneAreas[wall];
					DesignState.GoverningRatios[wall, 1] = DesignState.FaceOneRatios[wall];
					DesignState.GoverningCombinations[wall, 1] = DesignState.Sequences[wall];
					DesignState.Thicknesses[wall, 1] = DesignState.FaceOneStatus[wall];
				}
				if (DesignState.Masses[wall, 1] == 3 || DesignState.FaceOneStatus[wall] == 3)
				{
					DesignState.Thicknesses[wall, 1] = 3;
				}
				DesignState.ProgressStep = checked((short)(DesignState.ProgressStep + 1));
				Status = 0;
				NearCover = DesignState.CoverDepths[wall, 2] * DesignState.LengthUnit;
				if (NearCover < 0.01)
				{
					NearCover = 0.01;
				}
				if (LayerCount == 2)
				{
					FarCover = DesignState.CoverDepths[wall, 4] * DesignState.LengthUnit;
					if (FarCover < 0.01)
					{
						FarCover = 0.01;
					}
					if (NearCover + FarCover > WallThickness - 0.0001)
					{
						Status = 5;
					}
				}
				else
				{
					FarCover = WallThickness - NearCover;
					if (DesignState.SingleLayerFlags[wall] == 0 && WallThickness > DesignState.Timestep + 0.0001)
					{
						Status = 2;
					}
				}
				if (NearCover >= WallThickness - 0.0001 || FarCover >= WallThickness - 0.0001)
				{
					Status = 4;
				}
				MinRatio = GetMaximumRatio(wall);
				requiredRatio = (float)DesignHelpers.ComputeCompressionFactor(wall, wallHeight, wallLength, requiredArea);
				requiredArea = requiredRatio * WallThickness;
				DesignState.RequiredAreas[wall, 2] = requiredArea * DesignState.AreaUnit;
				DesignState.Compliances[wall, 2] = requiredRatio * 100.0;
				DesignState.Tensions[wall, 2] = 0.0;
				DesignState.ServiceValues[wall, 2] = 0.0;
				DesignState.RequiredCombinations[wall, 2] = checked((short)serviceCombination);
				DesignState.Masses[wall, 2] = 0;
				MaxRatio = (double)DesignState.MaxSecondaryRatios[wall] / 100.0;
				if (MinRatio > MaxRatio)
				{
					Status = 6;
				}
				if (Status == 0)
				{
					short loadCount = DesignState.CombinationCount;
					for (short combination = 1; combination <= loadCount; combination++)
					{
						if (DesignState.LoadSource.GetPlateForces(wall, combination, ref axialPrimary, ref axialSecondary, ref axialRange, ref momentPrimary, ref momentSecondary, ref momentRange) == 1)
						{
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6);
						}
						double companion = axialPrimary * DesignState.ForceScale;
						double baseValue = axialSecondary * DesignState.ForceScale;
						double range = axialRange * DesignState.ForceScale;
						ComputeBoundaries(ref baseValue, ref companion, ref range, ref AxialLoads[combination, 1], ref AxialLoads[combination, 2]);
						companion = momentPrimary * DesignState.Elasticity;
						baseValue = momentSecondary * DesignState.Elasticity;
						range = momentRange * DesignState.Elasticity;
						ComputeBoundaries(ref baseValue, ref companion, ref range, ref Moments[combination, 1], ref Moments[combination, 2]);
					}
					InitializeLimits();
					if (Status == 0)
					{
						RefineNeutralAxis();
					}
					if (DesignState.StiffnessMode != 0)
					{
						short stiffnessCount = DesignState.CombinationCount;
						for (short combination = 1; combination <= stiffnessCount; combination++)
						{
							for (short axialCase = 1; axialCase <= 2; axialCase++)
							{
								for (short momentCase = 1; momentCase <= 2; momentCase++)
								{
									double factor = WallStiffnessCalculator.ComputeCrackedFactor(DesignState.ConcreteStrength, crackingModulus, crackingInertia, YieldStress, SteelModulus, StrainFactor, WallThickness, SteelArea / (double)LayerCount, PrimaryValues[combination, axialCase, momentCase], SecondaryValues[combination, axialCase, momentCase], AxialLoads[combination, axialCase], Moments[combination, momentCase], DesignState.CellTypes[combination]);
									DesignState.StiffnessFactors[wall, combination] = (float)ServiceLoadDesign.Smaller(DesignState.StiffnessFactors[wall, combination], factor);
								}
							}
						}
					}
					DesignState.FaceTwoAreas[wall] = SteelArea * DesignState.AreaUnit;
					DesignState.FaceTwoRatios[wall] = (float)(SteelRatio * 100.0);
					DesignState.FaceTwoCombinations[wall] = CriticalCombination;
					DesignState.Depths[wall] = CriticalMoment / DesignState.Elasticity;
					DesignState.FaceTwoAxials[wall] = CriticalAxial / DesignState.ForceScale;
					DesignState.FaceTwoStatus[wall] = Status;
				}
				else
				{
					DesignState.FaceTwoStatus[wall] = Status;
				}
				if (DesignState.FaceTwoStatus[wall] == 0 && SteelRatio >= DesignState.Leakage && DepthExceeded)
				{
					DesignState.FaceTwoStatus[wall] = 1;
				}
				if (DesignState.FaceTwoAreas[wall] < DesignState.RequiredAreas[wall, 2])
				{
					DesignState.GoverningAreas[wall, 2] = DesignState.RequiredAreas[wall, 2];
					DesignState.GoverningRatios[wall, 2] = DesignState.Compliances[wall, 2];
					DesignState.GoverningCombinations[wall, 2] = DesignState.RequiredCombinations[wall, 2];
					DesignState.Thicknesses[wall, 2] = DesignState.Masses[wall, 2];
				}
				else
				{
					DesignState.GoverningAreas[wall, 2] = DesignState.FaceTwoAreas[wall];
					DesignState.GoverningRatios[wall, 2] = DesignState.FaceTwoRatios[wall];
					DesignState.GoverningCombinations[wall, 2] = DesignState.FaceTwoCombinations[wall];
					DesignState.Thicknesses[wall, 2] = DesignState.FaceTwoStatus[wall];
				}
				if (DesignState.Masses[wall, 2] == 3 || DesignState.FaceTwoStatus[wall] == 3)
				{
					DesignState.Thicknesses[wall, 2] = 3;
				}
				if (DesignState.LoadSource.GetPlateInPlaneShear(wall, 2, ref serviceCombination, ref serviceOk, ref requiredRatio, ref alternateRatio, ref serviceArea, ref firstValue, ref secondValue, ref wallHeight, ref wallLength) == 1)
				{
					DesignState.ErrorMessage = "";
					Information.Err().Clear();
					Information.Err().Raise(6);
				}
				requiredArea = serviceArea * (DesignState.StressUnit / YieldStress) / DesignState.AreaUnit;
				alternateRatio = (float)(alternateRatio * (DesignState.StressUnit / YieldStress));
				requiredRatio = (float)ServiceLoadDesign.Larger(requiredRatio, alternateRatio);
				wallHeight = wallHeight * DesignState.LengthUnit * DesignState.LengthFactor;
				wallLength = wallLength * DesignState.LengthUnit * DesignState.LengthFactor;
				requiredArea = ServiceLoadDesign.Larger(requiredArea, requiredRatio * wallLength);
				DesignState.RequiredAreas[wall, 3] = requiredArea * DesignState.AreaUnit;
				DesignState.Compliances[wall, 3] = ServiceLoadDesign.Larger(requiredRatio, requiredArea / wallLength) * 100.0;
				DesignState.Tensions[wall, 3] = firstValue;
				DesignState.ServiceValues[wall, 3] = secondValue;
				DesignState.RequiredCombinations[wall, 3] = checked((short)serviceCombination);
				if (serviceOk)
				{
					DesignState.Masses[wall, 3] = 0;
				}
				else
				{
					DesignState.Masses[wall, 3] = 3;
				}
			}
		}
	}
	[StandardModule]
	internal sealed class DesignHelpers
	{
		public const double MinimumOffset = 0.01;

		public static double GetStrengthReduction(ref double strain)
		{
			double factor = DesignState.MaxSpeed;
			if (strain <= SectionDesigner.MaxFactor)
			{
				factor = DesignState.LowRatio;
			}
			else if (strain < DesignState.Threshold)
			{
				factor = (DesignState.Threshold - strain) * DesignState.LowRatio + (strain - SectionDesigner.MaxFactor) * DesignState.MaxSpeed;
				factor /= DesignState.Threshold - SectionDesigner.MaxFactor;
			}
			return factor;
		}

		public static double ComputeSpacingLimit(ref double cover)
		{
			double stress = 3.0 * Math.Sqrt(DesignState.ConcreteStrength);
			if (stress < DesignState.MinShearStress)
			{
				stress = DesignState.MinShearStress;
			}
			SectionDesigner.LowerBound = SectionDesigner.WallThickness - cover;
			return stress * SectionDesigner.LowerBound / (SectionDesigner.YieldStress / DesignState.StressScale);
		}

		public static double ComputeCompressionFactor(short wall, float height, float length, double area)
		{
			double ratio = 0.0;
			if (height / length < 2.5)
			{
				double provided = area / SectionDesigner.WallThickness;
				double interpolated = ratio + 0.5 * (2.5 - height / length) * (provided - ratio);
				ratio = ServiceLoadDesign.Larger(ratio, interpolated);
			}
			return ratio;
		}
	}
	[StandardModule]
	internal sealed class WallStiffnessCalculator
	{
		public const string Title = "bridaTix (Design - ACI 318-02)";

		public static double ComputeCrackedFactor(double concreteStrength, double concreteModulus, double densityFactor, double yieldStress, double steelModulus, double strainFactor, double thickness, double layerArea, double effectiveDepth, double nominalMoment, double axial, double moment, short combinationType)
		{
			double netArea = layerArea - axial / yieldStress;
			double blockDepth = netArea * yieldStress / (0.85 * concreteStrength);
			double neutralDepth = blockDepth / strainFactor;
			double factor;
			if (effectiveDepth <= neutralDepth)
			{
				factor = 1.0;
			}
			else
			{
				double modularRatio = ServiceLoadDesign.Larger(steelModulus / concreteModulus, 6.0);
				double crackedInertia = modularRatio * netArea * Math.Pow(effectiveDepth - neutralDepth, 2.0) + Math.Pow(neutralDepth, 3.0) / 3.0;
				double grossArea = thickness;
				double grossInertia = Math.Pow(thickness, 3.0) / 12.0;
				double sectionModulus = Math.Pow(thickness, 2.0) / 6.0;
				double lambda = OptimizerState.SelectCoefficient(ref densityFactor);
				double rupture = 7.5 * lambda * Math.Pow(concreteStrength, 0.5);
				double crackingMoment = sectionModulus * (rupture - axial / grossArea);
				if (crackingMoment < 0.0)
				{
					crackingMoment = 0.0;
				}
				if (crackingMoment < Math.Abs(moment))
				{
					double share;
					if (combinationType == 1)
					{
						crackedInertia *= DesignState.MidRatio;
						share = (Math.Abs(moment) - crackingMoment) / (Math.Abs(nominalMoment) - crackingMoment);
						double effectiveMoment = crackingMoment + share * (Math.Abs(nominalMoment) * (grossInertia / crackedInertia) - crackingMoment);
						factor = Math.Abs(moment) / effectiveMoment;
						if (factor > 1.0)
						{
							factor = 1.0;
						}
						else if (factor < crackedInertia / grossInertia)
						{
							factor = crackedInertia / grossInertia;
						}
					}
					else
					{
						share = Math.Pow(crackingMoment / Math.Abs(moment), 3.0);
						factor = share + (1.0 - share) * (crackedInertia / grossInertia);
						if (factor > 1.0)
						{
							factor = 1.0;
						}
						else if (factor < 0.0)
						{
							factor = 0.0;
						}
					}
				}
				else
				{
					factor = 1.0;
				}
			}
			return factor;
		}
	}
}
namespace AppHost
{
	[GeneratedCode("MyTemplate", "11.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class MyApplication : Microsoft.VisualBasic.ApplicationServices.ApplicationBase
	{
		public MyApplication()
		{
		}
	}
	[GeneratedCode("MyTemplate", "11.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class MyComputer2 : Microsoft.VisualBasic.Devices.Computer
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerHidden]
		public MyComputer2()
		{
		}
	}
}
