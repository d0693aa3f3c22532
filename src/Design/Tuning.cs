/*
 * Loads default tuning values into DesignState and derives strength and ratio values from them.
 * GetReducedStrength and ClampRatio read the fields that InitializeDefaults sets.
 */
namespace Design;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

[StandardModule]
internal sealed class Tuning
{
    public static void InitializeDefaults()
    {
        DesignState.Timestep = 10f;
        DesignState.Viscosity = 0.0012f;
        DesignState.Diffusion = 0.002f;
        DesignState.Leakage = 0.01f;
        DesignState.Epsilon = 0.001f;
        DesignState.BaseFactor = 1f;
        DesignState.MinStrain = 0.003f;
        DesignState.SpeedFactor = 1f;
        DesignState.Efficiency = 0.8f;
        DesignState.MaxLoad = 80000f;
        DesignState.MaxCapacity = 80000f;
        DesignState.Threshold = 0.005f;
        DesignState.MaxIterations = 200f;
        DesignState.RatioThreshold = 4000f;
        DesignState.MaxRatio = 0.85f;
        DesignState.RatioSlope = 0.00005f;
        DesignState.MinRatio = 0.65f;
        DesignState.MaxSpeed = 0.9f;
        DesignState.LowRatio = 0.65f;
        DesignState.MidRatio = 0.75f;
        DesignState.LoadFactor = 0.75f;
        DesignState.NominalLoad = 60000f;
        DesignState.MinLoad = 10000f;
        // Both arrays are used from index 1, so element 0 of LoadFactors and of Limits stays 0.
        DesignState.LoadFactors[1] = 1f;
        DesignState.LoadFactors[2] = 0.85f;
        DesignState.LoadFactors[3] = 0.75f;
        DesignState.Limits[1] = 135f;
        DesignState.Limits[2] = 115f;
        DesignState.Scale = 1f;
    }

    /// <summary>
    /// Gives the gain used by GetReducedStrength, which is BaseFactor, 1 after InitializeDefaults.
    /// </summary>
    public static float GetBaseFactor(byte index)
    {
        return DesignState.BaseFactor;
    }

    /// <summary>
    /// sqrt(f'c) in the input stress unit, f'c (input unit) converted to psi and held at MinLoad,
    /// times the gain of the concrete type.
    /// </summary>
    public static float GetReducedStrength(ref float value, ref byte index)
    {
        double strength = value * DesignState.Gamma;
        if (strength > DesignState.MinLoad)
        {
            strength = DesignState.MinLoad;
        }
        // With Gamma 1 and MinLoad 10000, a value of 4000 gives about 63.2, and 12000 is held at
        // 10000 and gives 100.
        return (float)(GetBaseFactor(index) * System.Math.Sqrt(strength) / DesignState.Gamma);
    }

    /// <summary>
    /// Returns 0.85 for any input, the same as the MaxRatio default.
    /// </summary>
    public static float GetDefaultRatio(float value)
    {
        return 0.85f;
    }

    public static float ClampRatio(float value)
    {
        // A line falling from MaxRatio at RatioThreshold, clamped between MinRatio and MaxRatio.
        // With the defaults, 5000 gives 0.85 - 0.00005 × 1000 = 0.80, 9000 gives 0.60 and is
        // raised to 0.65, and 3000 gives 0.90 and is cut to 0.85.
        var num = DesignState.MaxRatio - DesignState.RatioSlope * (value - DesignState.RatioThreshold);
        if (num < DesignState.MinRatio)
        {
            num = DesignState.MinRatio;
        }
        else if (num > DesignState.MaxRatio)
        {
            num = DesignState.MaxRatio;
        }
        return num;
    }
}
