/*
 * Holds the design constants that SetEngineUnits restores on every call, plus small formulas the
 * design modules use. The formulas are a base factor, a capped square root of f'c, a fixed 0.85,
 * and a linear factor clamped between two limits.
 */
namespace Analysis.Design
{
    internal static class ParameterDefaults
    {
        public static void InitializeDefaults()
        {
            // Several of these are reached through the SharedState alias names as well; for
            // example, SettingA is MaxSingleLayerDepth and FactorM is MaxConcreteStrength.
            SharedState.SettingA = 10f;
            SharedState.SettingB = 0.0012f;
            SharedState.SettingC = 0.002f;
            SharedState.SettingE = 0.01f;
            SharedState.SettingG = 0.001f;

            SharedState.BaseFactor = 1f;
            SharedState.FactorH = 0.003f;
            SharedState.FactorD = 1f;
            SharedState.FactorI = 0.8f;
            SharedState.FactorJ = 80000f;
            SharedState.FactorK = 80000f;
            SharedState.FactorO = 0.005f;
            SharedState.SettingD = 200f;

            SharedState.EfficiencyReference = 4000f;
            SharedState.EfficiencyMax = 0.85f;
            SharedState.EfficiencySlope = 5e-05f;
            SharedState.EfficiencyMin = 0.65f;

            SharedState.FactorE = 0.9f;
            SharedState.FactorF = 0.65f;
            SharedState.FactorG = 0.75f;
            SharedState.FactorB = 0.75f;
            SharedState.FactorL = 60000f;
            SharedState.FactorM = 10000f;

            // Slot 0 of both arrays is unused.
            SharedState.Coefficients[1] = 1f;
            SharedState.Coefficients[2] = 0.85f;
            SharedState.Coefficients[3] = 0.75f;

            SharedState.PointValues[1] = 135f;
            SharedState.PointValues[2] = 115f;

            SharedState.SettingF = 1f;
        }

        public static float GetBaseFactor(byte kind)
        {
            // Returns BaseFactor whatever the kind.
            float result = SharedState.BaseFactor;
            return result;
        }

        /// <summary>
        /// sqrt(f'c) in the input stress unit, f'c (input unit) converted to psi and held at
        /// FactorM, times the gain of the concrete type.
        /// </summary>
        public static float GetScaledStrength(ref float value, ref byte kind)
        {
            // Example in metric: 30000 × 0.14504 = 4351, whose root is 65.96, giving 65.96 /
            // 0.14504 = 454.8. An input of 80000 converts to 11603 and is held at 10000, so the
            // result is 100 / 0.14504 = 689.5.
            double strength = value * SharedState.StressFactor;
            if (strength > SharedState.FactorM)
            {
                strength = SharedState.FactorM;
            }
            return (float)(GetBaseFactor(kind) * System.Math.Sqrt(strength) / SharedState.StressFactor);
        }

        public static float GetConstantFactor(float value)
        {
            float result = 0.85f;
            return result;
        }

        public static float ClampEfficiency(float strength)
        {
            float efficiency;

            // The factor is 0.85 − 0.00005 × (strength − 4000), kept between 0.65 and 0.85. A
            // strength of 5000 gives 0.80. A strength of 3000 gives 0.90, cut to 0.85. A strength
            // of 9000 gives 0.60, raised to 0.65.
            efficiency = SharedState.EfficiencyMax - SharedState.EfficiencySlope * (strength - SharedState.EfficiencyReference);

            if (efficiency < SharedState.EfficiencyMin)
            {
                efficiency = SharedState.EfficiencyMin;
            }
            else if (efficiency > SharedState.EfficiencyMax)
            {
                efficiency = SharedState.EfficiencyMax;
            }

            return efficiency;
        }
    }
}
