/*
 * Holds the code constants in DesignState2 and two formulas that use them. SetEngineUnits calls
 * InitializeConstants before it sets the unit factors. Until then the fields read by the alias
 * properties, GetBaseValue and ClampRatio are all zero.
 */
#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace DesignAnalysis
{
	[StandardModule]
	internal sealed class DesignFactors
	{
		/// <summary>
		/// Assigns literals only, so repeated calls restore the same values.
		/// </summary>
		public static void InitializeConstants()
		{
			DesignState2.factorK = 10f;
			DesignState2.factorL = 0.0012f;
			DesignState2.factorM = 0.002f;
			DesignState2.factorO = 0.01f;
			DesignState2.factorSQ = 0.001f;
			DesignState2.baseGain = 1f;
			DesignState2.factorW = 0.003f;
			DesignState2.factorS = 1f;
			DesignState2.ratioB = 0.8f;
			DesignState2.factorC = 8E+04f;
			DesignState2.factorD = 8E+04f;
			DesignState2.factorH = 0.005f;
			DesignState2.factorN = 200f;
			DesignState2.ratioOffset = 4000f;
			DesignState2.ratioMax = 0.85f;
			DesignState2.ratioSlope = 5E-05f;
			DesignState2.ratioMin = 0.65f;
			DesignState2.factorT = 0.9f;
			DesignState2.factorU = 0.65f;
			DesignState2.factorV = 0.75f;
			DesignState2.factorQ = 0.75f;
			DesignState2.factorE = 60000f;
			DesignState2.factorF = 10000f;
			// Slot 0 of floatsFour and floatsThree stays unused. floatsFour is also read as
			// lambdaFactors.
			DesignState2.floatsFour[1] = 1f;
			DesignState2.floatsFour[2] = 0.85f;
			DesignState2.floatsFour[3] = 0.75f;
			DesignState2.floatsThree[1] = 135f;
			DesignState2.floatsThree[2] = 115f;
			DesignState2.factorP = 1f;
		}

		/// <summary>
		/// The argument is ignored; every byte gets baseGain, which is 1 after initialization.
		/// </summary>
		public static float GetBaseGain(byte a)
		{
			return DesignState2.baseGain;
		}

		/// <summary>
		/// Returns 0.85 for any input.
		/// </summary>
		public static float GetFixedRatio(float a)
		{
			return 0.85f;
		}

		/// <summary>
		/// sqrt(f'c) in the input stress unit, f'c (input unit) converted to psi and held at
		/// factorF, times the gain of the concrete type.
		/// </summary>
		public static float GetBaseValue(ref float a, ref byte b)
		{
			// Metric example: 40000 kN/m2 times 0.1450377 is 5801.5 psi, under the 10000 cap. Its
			// root, 76.17, divided by 0.1450377 gives about 525.2.
			double strength = a * DesignState2.valueW;
			if (strength > DesignState2.factorF)
			{
				strength = DesignState2.factorF;
			}
			return (float)(GetBaseGain(b) * System.Math.Sqrt(strength) / DesignState2.valueW);
		}

		public static float ClampRatio(float a)
		{
			// Linear in a, then held to 0.65..0.85. For example, a = 5000 gives 0.80, a = 3000
			// gives 0.90 held at 0.85, and a = 9000 gives 0.60 raised to 0.65.
			float num = DesignState2.ratioMax - DesignState2.ratioSlope * (a - DesignState2.ratioOffset);
			if ((double)num < (double)DesignState2.ratioMin)
			{
				num = DesignState2.ratioMin;
			}
			else if ((double)num > (double)DesignState2.ratioMax)
			{
				num = DesignState2.ratioMax;
			}
			return num;
		}
	}
}
