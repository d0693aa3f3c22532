#pragma warning disable
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using global::Microsoft.VisualBasic;
using global::Microsoft.VisualBasic.CompilerServices;

namespace App.Sections
{
	[StandardModule]
	internal sealed partial class DesignSearch
	{
		/// <summary>
		/// Scans every enabled service-load combination for each node and records, per node,
		/// the largest and smallest of three solver outputs together with the combination number
		/// that produced each. Arrays are sized NodeCount + 1 so nodes index from 1; slot 0
		/// is never written here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void RunDesignSearch()
		{
			float dx = default(float);
			float dy = default(float);
			float dz = default(float);
			float rx = default(float);
			float ry = default(float);
			float rz = default(float);
			DesignState.MaxDx = new double[checked(DesignState.NodeCount + 1)];
			DesignState.MaxDxCombination = new short[checked(DesignState.NodeCount + 1)];
			DesignState.MinDx = new double[checked(DesignState.NodeCount + 1)];
			DesignState.MinDxCombination = new short[checked(DesignState.NodeCount + 1)];
			DesignState.MaxDy = new double[checked(DesignState.NodeCount + 1)];
			DesignState.MaxDyCombination = new short[checked(DesignState.NodeCount + 1)];
			DesignState.MinDy = new double[checked(DesignState.NodeCount + 1)];
			DesignState.MinDyCombination = new short[checked(DesignState.NodeCount + 1)];
			DesignState.MaxDz = new double[checked(DesignState.NodeCount + 1)];
			DesignState.MaxDzCombination = new short[checked(DesignState.NodeCount + 1)];
			DesignState.MinDz = new double[checked(DesignState.NodeCount + 1)];
			DesignState.MinDzCombination = new short[checked(DesignState.NodeCount + 1)];
			// Finds the first enabled combination, meaning the first whose CombinationLevels entry is
			// zero. It seeds every index array, so a node where no result beats the zero start
			// still reports a real combination rather than 0.
			short firstCombo = 0;
			short comboCount = DesignState.CombinationCount;
			short combo = 1;
			for (; combo <= comboCount; combo = checked((short)(combo + 1)))
			{
				if (DesignState.CombinationLevels[combo] == 0)
				{
					firstCombo = combo;
					break;
				}
			}
			// Zero means no combination has level 0 (service), also when CombinationCount is zero.
			// The run stops with error 6 and this message before any node is visited.
			if (firstCombo == 0)
			{
				DesignState.ErrorMessage = "There is no Service-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, null, null, null, null);
			}
			short nodeCount = DesignState.NodeCount;
			for (short node = 1; node <= nodeCount; node = checked((short)(node + 1)))
			{
				// Counter text reads "current/total", for example "3/12" on the third of twelve
				// services.
				string text = node.ToString() + "/" + DesignState.NodeCount.ToString();
				// Pumps messages and honours Suspend or Cancel once per node, before its work
				// starts. A cancel therefore raises out of this method here, leaving earlier
				// services filled and later ones still at their array defaults.
				Application.DoEvents();
				DesignState.WaitWhileSuspended();
				string text2 = text;
				DesignState.UpdateCounter(ref text2);
				// Extremes start at 0.0, not at the first result. A maximum that stays negative
				// over every combination is reported as 0 with the first enabled combination as
				// its index, and likewise a minimum that stays positive.
				DesignState.MaxDx[node] = 0.0;
				DesignState.MaxDxCombination[node] = firstCombo;
				DesignState.MinDx[node] = 0.0;
				DesignState.MinDxCombination[node] = firstCombo;
				DesignState.MaxDy[node] = 0.0;
				DesignState.MaxDyCombination[node] = firstCombo;
				DesignState.MinDy[node] = 0.0;
				DesignState.MinDyCombination[node] = firstCombo;
				DesignState.MaxDz[node] = 0.0;
				DesignState.MaxDzCombination[node] = firstCombo;
				DesignState.MinDz[node] = 0.0;
				DesignState.MinDzCombination[node] = firstCombo;
				// CombinationCount is read again for each node, so the inner loop uses the
				// value current when that node starts.
				comboCount = DesignState.CombinationCount;
				for (combo = 1; combo <= comboCount; combo = checked((short)(combo + 1)))
				{
					if (DesignState.CombinationLevels[combo] == 0)
					{
						// Only dx, dy and dz are tracked; rx, ry and rz are filled by the
						// solver but not compared. The float results are widened to double when
						// stored.
						byte status = DesignState.Solver.GetNodeDisplacements(node, combo, ref dx, ref dy, ref dz, ref rx, ref ry, ref rz);
						// Status 1 stops the whole run with error 6 and an empty message.
						if (status == 1)
						{
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						// Strict comparisons keep the earliest combination on ties, so a later
						// combination with an equal value does not replace the stored index.
						if (dx > DesignState.MaxDx[node])
						{
							DesignState.MaxDx[node] = dx;
							DesignState.MaxDxCombination[node] = combo;
						}
						if (dx < DesignState.MinDx[node])
						{
							DesignState.MinDx[node] = dx;
							DesignState.MinDxCombination[node] = combo;
						}
						if (dy > DesignState.MaxDy[node])
						{
							DesignState.MaxDy[node] = dy;
							DesignState.MaxDyCombination[node] = combo;
						}
						if (dy < DesignState.MinDy[node])
						{
							DesignState.MinDy[node] = dy;
							DesignState.MinDyCombination[node] = combo;
						}
						if (dz > DesignState.MaxDz[node])
						{
							DesignState.MaxDz[node] = dz;
							DesignState.MaxDzCombination[node] = combo;
						}
						if (dz < DesignState.MinDz[node])
						{
							DesignState.MinDz[node] = dz;
							DesignState.MinDzCombination[node] = combo;
						}
					}
				}
			}
		}

		/// <summary>
		/// The design run: the service envelope of the node displacements, then every plate
		/// element and every stiffener over the ultimate combinations. Returns 0 when it completed
		/// and 1 when it stopped (no combination of a level, a solver error or a cancel), with the
		/// reason in ErrorMessage.
		/// </summary>
		public static byte RunDesign(App.Support.DesignInput input)
		{
			try
			{
				string text = "Displacement envelopes";
				DesignState.UpdateStatus(ref text);
				RunDesignSearch();
				text = "Designing plates";
				DesignState.UpdateStatus(ref text);
				AllocationOptimizer.RunAnalysis();
				text = "Designing stiffeners";
				DesignState.UpdateStatus(ref text);
				WallSolver.RunDesignAnalysis();
				return 0;
			}
			catch (Exception ex)
			{
				if (string.IsNullOrEmpty(DesignState.ErrorMessage) && DesignState.RunState != 2)
				{
					DesignState.ErrorMessage = ex.Message;
				}
				return 1;
			}
		}

		/// <summary>
		/// Drops the combination levels and the per-run working arrays so they can be reclaimed.
		/// Everything that reads them must reallocate before the next use.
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
		/// Clears the counts and every result array so the next run starts empty. DesignSucceeded
		/// returns to 0, so a stale success flag is not read after a reset.
		/// </summary>
		public static void ResetState()
		{
			DesignState.DesignSucceeded = 0;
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
			DesignState.PlateShearSteelRatios = null;
			DesignState.PlateShearCombinations = null;
			DesignState.PlateShears = null;
			DesignState.PlateShearCapacities = null;
			DesignState.PlateShearStatuses = null;
			DesignState.PlateSteelAreas = null;
			DesignState.PlateSteelRatios = null;
			DesignState.PlateCombinations = null;
			DesignState.PlateStatuses = null;
			// The four float matrices are released only when CrackingRatiosEnabled is nonzero; otherwise
			// they keep their current contents.
			if (DesignState.CrackingRatiosEnabled != 0)
			{
				DesignState.FloatMatrixA = null;
				DesignState.FloatMatrixB = null;
				DesignState.FloatMatrixC = null;
				DesignState.FloatMatrixD = null;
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
			DesignState.CountsF = null;
			DesignState.StiffenerTorsionSpacing = null;
			DesignState.StiffenerShearTorsionStatus = null;
		}

		/// <summary>
		/// Returns right when the two are equal, and also when either is NaN, since both
		/// comparisons with NaN are false.
		/// </summary>
		public static double Maximum(double left, double right)
		{
			bool flag = left > right;
			double result;
			if (flag)
			{
				result = left;
			}
			else
			{
				result = right;
			}
			return result;
		}

		/// <summary>
		/// Returns limit when value is negative or above limit; otherwise returns value unchanged.
		/// For example, with limit 10, value 12 gives 10, -1 gives 10 and 4 gives 4.
		/// </summary>
		public static double SelectBounded(double value, double limit)
		{
			bool flag = value > limit | value < 0.0;
			double result;
			if (flag)
			{
				result = limit;
			}
			else
			{
				result = value;
			}
			return result;
		}
	}
}
