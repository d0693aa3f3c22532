/*
 * Holds the default design constants. InitializeDefaults fills the DesignState scalars and buffers
 * that the section and wall code read, and GetModulusFactor builds a root-strength term from one
 * concrete strength using ScalarA and the ScalarQ cap.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace App.Sections
{
	[StandardModule]
	internal sealed class DesignDefaults
    {
        public const string DesignCodeName = "bridaTix (Design - CSA A23.3-94)";

		/// <summary>
		/// ParamBuffer4 and ParamBuffer5 must already be sized for indexes 3 and 2; slot 0 of each
		/// is left untouched.
		/// </summary>
		public static void InitializeDefaults()
		{
			DesignState.ScalarT = 250f;
			DesignState.ScalarU = 0.0015f;
			DesignState.ScalarV = 0.002f;
			DesignState.ScalarX = 0.01f;
			DesignState.ScalarZ = 0.001f;
			DesignState.ScalarA = 0.6f;
			DesignState.ScalarH = 0.0035f;
			DesignState.ScalarD = 0.85f;
			DesignState.ScalarM = 0.8f;
			DesignState.ScalarN = 500f;
			DesignState.ScalarO = 400f;
			DesignState.ScalarS = 0.005f;
			DesignState.ScalarW = 0f;
			DesignState.ScalarI = 0.97f;
			DesignState.ScalarJ = 0.97f;
			DesignState.ScalarK = 0.0025f;
			DesignState.ScalarL = 0.67f;
			DesignState.ScalarE = 1f;
			DesignState.ScalarF = 1f;
			DesignState.ScalarG = 0.65f;
			DesignState.ScalarB = 1f;
			DesignState.ScalarP = 500f;
			DesignState.ScalarQ = 80f;
			DesignState.ParamBuffer4[1] = 1f;
			DesignState.ParamBuffer4[2] = 0.85f;
			DesignState.ParamBuffer4[3] = 0.75f;
			DesignState.ParamBuffer5[1] = 2150f;
			DesignState.ParamBuffer5[2] = 1850f;
			DesignState.ScalarY = 0.8f;
		}

		/// <summary>
		/// The material type a is ignored, so every material gets ScalarA.
		/// </summary>
		public static float GetConcreteFactor(byte a)
		{
			return DesignState.ScalarA;
		}

		/// <summary>
		/// phi_c sqrt(f'c) in the input stress unit, f'c (input unit) converted to MPa and held at
		/// ScalarQ.
		/// </summary>
		public static float GetModulusFactor(ref float strength, ref byte materialType)
		{
			// With StressFactor 1 and the defaults, a strength of 25 gives 0.6*sqrt(25) = 3, while
			// a strength of 100 is cut to 80 before the square root is taken.
			double value = strength * DesignState.StressFactor;
			if (value > DesignState.ScalarQ)
			{
				value = DesignState.ScalarQ;
			}
			return (float)(GetConcreteFactor(materialType) * System.Math.Sqrt(value) / DesignState.StressFactor);
		}
	}
}
