/*
 * Computes a stiffness ratio for one load case with a cracked-section model. It returns 1 when the
 * neutral axis reaches the steel depth or the section stays uncracked. Otherwise it returns
 * applied moment over an effective moment, clamped between cracked-over-gross inertia and 1.
 */
using System;

namespace Analysis.Design;

internal static class WallCapacity
{
    public const string DesignCodeTitle = "bridaTix (Design - ACI 318-08)";

    public static double ComputeWallCapacity(double concreteStrength, double concreteModulus, double densityValue, double yieldStress, double steelModulus, double blockFactor, double thickness, double steelArea, double effectiveDepth, double nominalMoment, double axialLoad, double appliedMoment, short activeFlag)
    {
        // Axial load becomes an equivalent change in steel area at the layer depth.
        double effectiveArea = steelArea - axialLoad / yieldStress * (0.5 * thickness / effectiveDepth);
        double blockDepth = effectiveArea * yieldStress / (0.85 * concreteStrength);
        double neutralAxis = blockDepth / blockFactor;
        double result;
        if (effectiveDepth <= neutralAxis)
        {
            result = 1.0;
        }
        else
        {
            double modularRatio = Optimizer.Max(steelModulus / concreteModulus, 6.0);
            // Per unit width: transformed steel plus the compression zone c³/3. The gross inertia
            // is h³/12 and the section modulus h²/6.
            double crackedInertia = modularRatio * effectiveArea * Math.Pow(effectiveDepth - neutralAxis, 2.0) + Math.Pow(neutralAxis, 3.0) / 3.0;
            double grossArea = thickness;
            double grossInertia = Math.Pow(thickness, 3.0) / 12.0;
            double sectionModulus = Math.Pow(thickness, 2.0) / 6.0;
            double lambda = SectionOptimizer.LookupCoefficient(ref densityValue);
            double ruptureStress = 7.5 * lambda * Math.Pow(concreteStrength, 0.5);
            ruptureStress *= 2.0 / 3.0;
            // The cracking moment uses two-thirds of the rupture stress minus the axial stress,
            // floored at 0.
            double crackingMoment = sectionModulus * (ruptureStress - axialLoad / grossArea);
            if (crackingMoment < 0.0)
            {
                crackingMoment = 0.0;
            }
            if (crackingMoment < Math.Abs(appliedMoment))
            {
                if ((int)activeFlag == 1)
                {
                    crackedInertia *= SharedState.InertiaReduction;
                }
                double ratio = (Math.Abs(appliedMoment) - crackingMoment) / (Math.Abs(nominalMoment) - crackingMoment);
                // Interpolates between the cracking moment and the nominal moment scaled by gross
                // over cracked inertia, according to how far the applied moment lies from cracking
                // toward nominal.
                double effectiveMoment = crackingMoment + ratio * (Math.Abs(nominalMoment) * (grossInertia / crackedInertia) - crackingMoment);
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
                result = 1.0;
            }
        }
        return result;
    }
}
