/*
 * Runs a design and prepares its first data. RunDesign shows a status line, builds the per-load
 * service envelopes, then hands off to plate and stiffener design, and turns any exception into a
 * return of 1. BuildLoadTables reads counts and combination types from DesignState, queries the
 * solver for each load and service combination, and pauses or stops at WaitWhileSuspended
 * checkpoints. ClearTables and ResetState release the shared arrays, DesignParameters sets the
 * numeric defaults, and StatusMessenger passes a message on to the legacy error call.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;
using System;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace DesignTool
{
		[StandardModule]
	sealed class LoadTableBuilder
	{ // Module begin
		/// <summary>
		/// Needs LoadCount, CombinationCount, CombinationTypes and Calculator set beforehand. Each
		/// array gets LoadCount+1 slots because loads are numbered from 1, and slot 0 is never
		/// written. Err().Raise reaches RunDesign as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static void BuildLoadTables()
		{
			float axial=default, lateral=default, vertical=default, extraA=default, extraB=default, extraC=default;
			DesignState.MaxAxial = new double[checked(DesignState.LoadCount + 1)];
			DesignState.MaxAxialIndex = new short[checked(DesignState.LoadCount + 1)];
			DesignState.MinAxial = new double[checked(DesignState.LoadCount + 1)];
			DesignState.MinAxialIndex = new short[checked(DesignState.LoadCount + 1)];
			DesignState.MaxLateral = new double[checked(DesignState.LoadCount + 1)];
			DesignState.MaxLateralIndex = new short[checked(DesignState.LoadCount + 1)];
			DesignState.MinLateral = new double[checked(DesignState.LoadCount + 1)];
			DesignState.MinLateralIndex = new short[checked(DesignState.LoadCount + 1)];
			DesignState.MaxVertical = new double[checked(DesignState.LoadCount + 1)];
			DesignState.MaxVerticalIndex = new short[checked(DesignState.LoadCount + 1)];
			DesignState.MinVertical = new double[checked(DesignState.LoadCount + 1)];
			DesignState.MinVerticalIndex = new short[checked(DesignState.LoadCount + 1)];
			short firstService = 0;
			short comboCount = DesignState.CombinationCount;
			// Looks for the lowest-numbered combination of type 0; it becomes the default index of
			// every envelope entry. The short increment is checked, so a count of 32767 throws
			// OverflowException instead of wrapping.
			short combo = 1;
			for (; combo <= comboCount; combo = checked((short)unchecked(combo + 1))) {
				if (DesignState.CombinationTypes[combo] == 0) {
					firstService = combo;
					break;
				}
			}
			// The message is set before raising, so RunDesign keeps it instead of the exception
			// text.
			if (firstService == 0) {
				DesignState.ErrorMessage = "There is no Service-load combination defined";
				Information.Err().Clear();
				Information.Err().Raise(6, null, null, null, null);
			}
			// The upper bound is read once at loop start. The counter text reads LoadCount again
			// on each pass, so the two agree unless the count changes during the loop.
			for (short loadCount = DesignState.LoadCount, load = 1; load <= loadCount; load = checked((short)unchecked(load + 1))) {
				string counterText = Conversion.Str(load).Trim() + "/" + Conversion.Str(DesignState.LoadCount).Trim();
				Application.DoEvents();
				// Suspend and cancel take effect here, once per load and before any solver call
				// for that load. A cancel throws out of this method.
				DesignState.WaitWhileSuspended();
				string counter = counterText;
				DesignState.ShowCounter(ref counter);
				// Every extreme starts at 0, so a maximum is never below 0 and a minimum never
				// above 0. For example, axial forces 5, -2 and 8 from combinations 1, 2 and 3 give
				// MaxAxial 8 (index 3) and MinAxial -2 (index 2). Forces 5 and 8 alone leave
				// MinAxial at 0, with the first service combination as its index.
				DesignState.MaxAxial[load] = 0.0;
				DesignState.MaxAxialIndex[load] = firstService;
				DesignState.MinAxial[load] = 0.0;
				DesignState.MinAxialIndex[load] = firstService;
				DesignState.MaxLateral[load] = 0.0;
				DesignState.MaxLateralIndex[load] = firstService;
				DesignState.MinLateral[load] = 0.0;
				DesignState.MinLateralIndex[load] = firstService;
				DesignState.MaxVertical[load] = 0.0;
				DesignState.MaxVerticalIndex[load] = firstService;
				DesignState.MinVertical[load] = 0.0;
				DesignState.MinVerticalIndex[load] = firstService;
				short combinations = DesignState.CombinationCount;
				combo = 1;
				// Non-service combinations are skipped. The comparisons are strict, so on a tie
				// the earlier combination keeps the index.
				for (; combo <= combinations; combo = checked((short)unchecked(combo + 1))) {
					if (DesignState.CombinationTypes[combo] == 0) {
						// Only the axial, lateral and vertical outputs feed the envelope.
						byte status = DesignState.Calculator.GetServiceForces(load, combo, ref axial, ref lateral, ref vertical, ref extraA, ref extraB, ref extraC);
						// ErrorMessage is cleared before raising, so RunDesign stores the
						// exception's own message unless the run was cancelled.
						if (status == 1) {
							DesignState.ErrorMessage = "";
							Information.Err().Clear();
							Information.Err().Raise(6, null, null, null, null);
						}
						if ((double)axial > DesignState.MaxAxial[load]) {
							DesignState.MaxAxial[load] = axial;
							DesignState.MaxAxialIndex[load] = combo;
						}
						if ((double)axial < DesignState.MinAxial[load]) {
							DesignState.MinAxial[load] = axial;
							DesignState.MinAxialIndex[load] = combo;
						}
						if ((double)lateral > DesignState.MaxLateral[load]) {
							DesignState.MaxLateral[load] = lateral;
							DesignState.MaxLateralIndex[load] = combo;
						}
						if ((double)lateral < DesignState.MinLateral[load]) {
							DesignState.MinLateral[load] = lateral;
							DesignState.MinLateralIndex[load] = combo;
						}
						if ((double)vertical > DesignState.MaxVertical[load]) {
							DesignState.MaxVertical[load] = vertical;
							DesignState.MaxVerticalIndex[load] = combo;
						}
						if ((double)vertical < DesignState.MinVertical[load]) {
							DesignState.MinVertical[load] = vertical;
							DesignState.MinVerticalIndex[load] = combo;
						}
					}
				}
			}
		}
		/// <summary>
		/// Nulls the input tables but leaves the counts as they are. Through the DesignState alias
		/// properties this also empties LoadCaseActive, UltimateFlags, YieldStrengths,
		/// CompressiveStrengths and the other views of these fields.
		/// </summary>
		public static void ClearTables()
		{
			DesignState.CombinationTypes = null;
			DesignState.ServiceOffsets = null;
			DesignState.ServiceValues = null;
			DesignState.ServiceFlags = null;
			DesignState.ServiceLimitsA = null;
			DesignState.ServiceLimitsB = null;
			DesignState.ServiceLimitsC = null;
			DesignState.ServiceLimitsD = null;
			DesignState.ServiceLimitsE = null;
			DesignState.ServiceLimitsF = null;
			DesignState.ServiceMatrix = null;
			DesignState.GridIndices = null;
			DesignState.GridLoadsA = null;
			DesignState.GridLoadsB = null;
			DesignState.GridLoadsC = null;
			DesignState.GridLoadFlags = null;
			DesignState.GridLoadsD = null;
			DesignState.GridLoadsE = null;
			DesignState.GridLoadsF = null;
			DesignState.GridLoadsG = null;
			DesignState.GridLoadsH = null;
			DesignState.GridLoadIndices = null;
			DesignState.GridDeltasA = null;
			DesignState.GridDeltasB = null;
			DesignState.GridFlagsB = null;
			DesignState.GridMatrixA = null;
			DesignState.GridMatrixB = null;
			DesignState.GridFlags = null;
			DesignState.GridMarkers = null;
			DesignState.GridValuesA = null;
			DesignState.GridValuesB = null;
		}
		/// <summary>
		/// Zeroes the counts and DesignResult and nulls the envelopes and result arrays. The counts
		/// and CombinationTypes must be set again before BuildLoadTables can run. FloatMatrixA to
		/// FloatMatrixD are released only when HasExtendedData is nonzero.
		/// </summary>
		public static void ResetState()
		{
			DesignState.DesignResult = 0;
			DesignState.CombinationCount = 0;
			DesignState.LoadCount = 0;
			DesignState.CombinationIndex = 0;
			DesignState.PointCount = 0;
			DesignState.MaxAxial = null;
			DesignState.MaxAxialIndex = null;
			DesignState.MinAxial = null;
			DesignState.MinAxialIndex = null;
			DesignState.MaxLateral = null;
			DesignState.MaxLateralIndex = null;
			DesignState.MinLateral = null;
			DesignState.MinLateralIndex = null;
			DesignState.MaxVertical = null;
			DesignState.MaxVerticalIndex = null;
			DesignState.MinVertical = null;
			DesignState.MinVerticalIndex = null;
			DesignState.ResultsA = null;
			DesignState.ResultsB = null;
			DesignState.ResultsIndexA = null;
			DesignState.ResultsC = null;
			DesignState.ResultsD = null;
			DesignState.ResultsIndexB = null;
			DesignState.ResultsE = null;
			DesignState.ResultsF = null;
			DesignState.ResultsIndexC = null;
			DesignState.ResultsG = null;
			DesignState.ResultsH = null;
			DesignState.ResultsIndexD = null;
			DesignState.MatrixA = null;
			DesignState.MatrixB = null;
			DesignState.IndexMatrixA = null;
			DesignState.MatrixC = null;
			DesignState.MatrixD = null;
			DesignState.IndexMatrixB = null;
			DesignState.MatrixE = null;
			DesignState.MatrixF = null;
			DesignState.IndexMatrixC = null;
			DesignState.IndexMatrixD = null;
			if (DesignState.HasExtendedData != 0) {
				DesignState.FloatMatrixA = null;
				DesignState.FloatMatrixB = null;
				DesignState.FloatMatrixC = null;
				DesignState.FloatMatrixD = null;
			}
			DesignState.TimesA = null;
			DesignState.TimesB = null;
			DesignState.TimesIndexA = null;
			DesignState.TimesC = null;
			DesignState.TimesD = null;
			DesignState.TimesE = null;
			DesignState.TimesIndexB = null;
			DesignState.TimesF = null;
			DesignState.TimesIndexC = null;
			DesignState.TimesG = null;
			DesignState.TimesH = null;
			DesignState.TimesI = null;
			DesignState.TimesJ = null;
			DesignState.TimesK = null;
			DesignState.TimesIndexD = null;
			DesignState.TimesL = null;
			DesignState.TimesM = null;
			DesignState.TimesN = null;
			DesignState.TimesO = null;
			DesignState.TimesP = null;
			DesignState.TimesQ = null;
			DesignState.TimesIndexE = null;
			DesignState.TimesR = null;
			DesignState.TimesS = null;
			DesignState.TimesT = null;
			DesignState.TimesIndexF = null;
			DesignState.TimesU = null;
			DesignState.TimesIndexG = null;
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
				// Each ShowStatus call updates the label before its step starts. GetStatus then
				// returns this text for the suspend and cancel suffixes.
				string text = "Displacement envelopes";
				DesignState.ShowStatus(ref text);
				// The three steps run in this order on the caller's thread. An exception in any of
				// them skips the remaining steps and goes to the catch.
				BuildLoadTables();
				text = "Designing plates";
				DesignState.ShowStatus(ref text);
				WallDesignEngine.RunDesignAnalysis();
				text = "Designing stiffeners";
				DesignState.ShowStatus(ref text);
				SectionDesigner2.AnalyzeLoadCombinations();
				return 0;
			}
			catch (Exception ex)
			{
				// A message already set by the code that raised is kept. On cancel (RunState 2)
				// the message stays empty, as WaitWhileSuspended left it.
				if (string.IsNullOrEmpty(DesignState.ErrorMessage) && DesignState.RunState != 2)
				{
					DesignState.ErrorMessage = ex.Message;
				}
				return 1;
			}
		}

		/// <summary>
		/// Returns second on a tie. Any comparison with NaN is false, so Maximum(NaN, 3) is 3 while
		/// Maximum(3, NaN) is NaN.
		/// </summary>
		public static double Maximum(double first, double second)
		{
			double result;
			if (first > second) {
				result = first;
			} else {
				result = second;
			}
			return result;
		}
		/// <summary>
		/// Returns limit when value is above it or negative, and value otherwise. For example, (5,
		/// 3) gives 3, (2, 3) gives 2 and (-1, 3) gives 3, not 0. NaN fails both tests and is
		/// returned as is.
		/// </summary>
		public static double MinimumClamped(double value, double limit)
		{
			double result;
			if (value > limit | value < 0.0) {
				result = limit;
			} else {
				result = value;
			}
			return result;
		}
	} // Module end.
	
	
			[StandardModule]
	sealed class DesignParameters
	{ // Module begin
		/// <summary>
		/// Sets the defaults that the design reads through DesignState and its alias names. The
		/// factor methods below read these fields, which are 0 until set. FactorTable[0] and
		/// LimitTable[0] are not set.
		/// </summary>
		public static void InitializeParameters()
		{
			DesignState.DefaultStep = 10f;
			DesignState.StepB = 0.0012f;
			DesignState.StepC = 0.002f;
			DesignState.ScaleZ = 0.01f;
			DesignState.MinWeight = 0.001f;
			DesignState.BaseFactor = 1f;
			DesignState.RatioH = 0.003f;
			DesignState.RatioD = 1f;
			DesignState.RatioM = 0.8f;
			DesignState.CapacityA = 80000f;
			DesignState.CapacityB = 80000f;
			DesignState.RatioS = 0.005f;
			DesignState.ScaleY = 200f;
			DesignState.ReferenceValue = 4000f;
			DesignState.UpperLimit = 0.85f;
			DesignState.ReductionRate = 5E-05f;
			DesignState.LowerLimit = 0.65f;
			DesignState.RatioE = 0.9f;
			DesignState.RatioF = 0.65f;
			DesignState.RatioG = 0.75f;
			DesignState.RatioB = 0.75f;
			DesignState.CapacityC = 60000f;
			DesignState.CapacityD = 10000f;
			DesignState.FactorTable[1] = 1f;
			DesignState.FactorTable[2] = 0.85f;
			DesignState.FactorTable[3] = 0.75f;
			DesignState.LimitTable[1] = 135f;
			DesignState.LimitTable[2] = 115f;
			DesignState.InitialWeight = 1f;
		}
	  
		/// <summary>
		/// Returns BaseFactor whatever the index, which is 1 after InitializeParameters.
		/// </summary>
		public static float GetBaseFactor(byte index)
		{
			return DesignState.BaseFactor;
		}
	  
		/// <summary>
		/// sqrt(f'c) in the input stress unit, f'c (input unit) converted to psi and held at
		/// CapacityD, times the gain of the concrete type.
		/// </summary>
		public static float GetShearFactor(ref float value, ref byte index)
		{
			// With OffsetH 1 and base factor 1, a value of 4000 gives sqrt(4000), about 63.2. A
			// value of 16000 is capped at CapacityD (10000) and gives 100. With OffsetH 0,
			// strength is 0 and the result is NaN (0/0). The ref arguments are read but not
			// changed.
			double strength = value * DesignState.OffsetH;
			if (strength > DesignState.CapacityD)
			{
				strength = DesignState.CapacityD;
			}
			return (float)(GetBaseFactor(index) * Math.Sqrt(strength) / DesignState.OffsetH);
		}

		/// <summary>
		/// Returns 0.85 whatever the value.
		/// </summary>
		public static float GetFixedFactor(float value)
		{
			return 0.85f;
		}
	  
		public static float ComputeClampedFactor(float value)
		{
			// The factor drops by ReductionRate per unit above ReferenceValue and is clamped
			// between LowerLimit and UpperLimit. With the defaults, 4000 gives 0.85 and 6000 gives
			// 0.75. 9000 gives 0.60, which is raised to 0.65, and 3000 gives 0.90, which is cut to
			// 0.85. The checked keyword has no effect on float arithmetic.
			float factor = checked(DesignState.UpperLimit - DesignState.ReductionRate * (value - DesignState.ReferenceValue));
			if ((double)factor < (double)DesignState.LowerLimit) {
				factor = DesignState.LowerLimit;
			} else if ((double)factor > (double)DesignState.UpperLimit) {
				factor = DesignState.UpperLimit;
			}
			return factor;
		}
	} // Module Ende.
	
	
			[StandardModule]
	sealed partial class StatusMessenger
	{ // Module begin
		/// <summary>
		/// Passes the message on unchanged to LegacyEngineState.ThrowLegacyError.
		/// </summary>
		static void RaiseLegacyError(string message)
		{
			App.Support.LegacyEngineState.ThrowLegacyError(message);
		}
	} // Module end.
}
