using System;

namespace DesignTool;

internal static class DesignHelpers
{
    public const double DefaultTolerance = 0.01;

    /// <summary>
    /// Strength factor by tension-steel strain: RatioF up to yield, PhiTensionControlled at SteelStrain and beyond, linear
    /// in between.
    /// </summary>
    public static double InterpolateStiffness(ref double strain)
    {
        double result = DesignState.PhiTensionControlled;
        if (strain <= WallDesignEngine.TensionYieldStrain)
        {
            result = DesignState.RatioF;
        }
        else if (strain < DesignState.SteelStrain)
        {
            result = (DesignState.SteelStrain - strain) * DesignState.RatioF + (strain - WallDesignEngine.TensionYieldStrain) * DesignState.PhiTensionControlled;
            result /= DesignState.SteelStrain - WallDesignEngine.TensionYieldStrain;
        }

        return result;
    }

    /// <summary>
    /// Load limit from 3√f'c (not below MinimumStress) times effective depth over unreduced yield. This
    /// overwrites the shared EffectiveDepth field.
    /// </summary>
    public static double ComputeLoadLimit(ref double cover)
    {
        var stress = 3.0 * Math.Sqrt(DesignState.TotalWeight);
        if (stress < DesignState.MinimumStress)
        {
            stress = DesignState.MinimumStress;
        }

        WallDesignEngine.EffectiveDepth = WallDesignEngine.Thickness - cover;
        return stress * WallDesignEngine.EffectiveDepth / (WallDesignEngine.TensionYield / DesignState.StrengthReduction);
    }

    public static double ComputeDeflectionFactor(short combination, float span, float height, double limit)
    {
        var result = 0.0;
        // Only squat walls with span/height below 2.5 get a floor. At a ratio of 1.5, the floor is
        // half of limit/Thickness.
        if (span / height < 2.5)
        {
            var ratio = limit / WallDesignEngine.Thickness;
            double excess = 2.5 - span / height;
            var candidate = result + 0.5 * excess * (ratio - result);
            result = LoadTableBuilder.Maximum(result, candidate);
        }

        return result;
    }
}
