/*
 * Sets fixed default values on the shared DesignModule fields and derives a capped square-root
 * strength term from them. GetElasticModulus reads ConcreteFactor, PrecastConcreteFactor and
 * ConcreteStrengthCap, so it sees these defaults only after LoadDefaultParameters has run.
 */
namespace App.Csa04Design
{
  internal sealed class WallDesignDefaults
  {
    public const string DesignStandardTitle = "bridaTix (Design - CSA A23.3-04)";

    /// <summary>
    /// Overwrites every listed DesignModule field on each call, so any value set earlier is lost.
    /// FloatBufferKg is written at indexes 1 to 3 and FloatBufferKh at 1 and 2, leaving index 0
    /// untouched; both arrays must already exist with enough length, or the assignments throw.
    /// </summary>
    public static void LoadDefaultParameters()
    {
      DesignModule.OneCurtainMaxThickness = 210f;
      DesignModule.FloatValueKj = 0.0015f;
      DesignModule.FloatValueKk = 0.002f;
      DesignModule.FloatValueKm = 0.005f;
      DesignModule.FloatValueKo = 0.001f;
      DesignModule.ConcreteFactor = 0.65f;
      DesignModule.PrecastConcreteFactor = 0.7f;
      DesignModule.UltimateStrain = 0.0035f;
      DesignModule.SteelFactor = 0.85f;
      DesignModule.AxialCapacityFactor = 0.8f;
      DesignModule.FloatValueKa = 500f;
      DesignModule.FloatValueKb = 400f;
      DesignModule.FloatValueKf = 0.005f;
      DesignModule.FloatValueKl = 0f;
      DesignModule.FloatValueJv = 0.97f;
      DesignModule.FloatValueJx = 0.0025f;
      DesignModule.FloatValueJy = 0.67f;
      DesignModule.FloatValueJr = 1f;
      DesignModule.FloatValueJs = 1f;
      DesignModule.FloatValueJt = 0.75f;
      DesignModule.FloatValueKc = 400f;
      DesignModule.ConcreteStrengthCap = 60f;
      DesignModule.FloatValueKe = 8f;
      DesignModule.FloatBufferKg[1] = 1f;
      DesignModule.FloatBufferKg[2] = 0.85f;
      DesignModule.FloatBufferKg[3] = 0.75f;
      DesignModule.FloatBufferKh[1] = 2150f;
      DesignModule.FloatBufferKh[2] = 1850f;
      DesignModule.FloatValueKn = 1f;
    }

    /// <summary>
    /// Material type 0 returns ConcreteFactor, 0.65 by default; any other value returns PrecastConcreteFactor,
    /// 0.7.
    /// </summary>
    public static float GetMaterialFactor(byte materialType) => materialType != 0 ? DesignModule.PrecastConcreteFactor : DesignModule.ConcreteFactor;

    /// <summary>
    /// phi_c sqrt(f'c) in the input stress unit, f'c (input unit) converted to MPa and held at
    /// ConcreteStrengthCap.
    /// </summary>
    public static float GetElasticModulus(ref float strength, ref byte materialType)
    {
        // Both ref parameters are only read here. With StressFactor 1, a strength of 80 is cut to
        // 60 when ConcreteStrengthCap holds its default, giving 0.65 × √60 ≈ 5.03 for material
        // type 0.
        double value = strength * DesignModule.StressFactor;
        if (value > DesignModule.ConcreteStrengthCap)
        {
            value = DesignModule.ConcreteStrengthCap;
        }
        return (float)(GetMaterialFactor(materialType) * System.Math.Sqrt(value) / DesignModule.StressFactor);
    }
  }
}
