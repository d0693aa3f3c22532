/*
 * Computes how much one wall section's bending stiffness drops when it cracks, as a ratio of
 * effective to gross inertia for one load case. RunDesignAnalysis calls it with the steel area,
 * depth and moment left by the last flexure solve. The steel force, reduced by the axial force,
 * sets an equivalent stress block and neutral axis. The cracked inertia, cracking moment and
 * applied moment then choose between the uncracked value 1 and one of two interpolations.
 */
using System;

namespace DesignTool;

internal static class WallCapacityCalc
{
    public const string DesignCodeTitle = "bridaTix (Design - ACI 318-05)";

    /// <summary>
    /// Effective-to-gross inertia ratio in the range 0..1. It is 1 when uncracked or when the steel
    /// depth lies within the compression zone. Type 1 loads use a moment-curvature interpolation
    /// scaled by CrackedInertiaFactor. Other loads use the cubic Branson form.
    /// </summary>
    public static double CalcEffectiveInertiaRatio(double concreteStrength, double concreteModulus, double concreteDensity, double yieldStrength, double steelModulus, double blockFactor, double thickness, double steelArea, double depth, double nominalMoment, double axialForce, double appliedMoment, short combinationType)
    {
        // A compressive axial force is negative here, so it adds equivalent steel area. Example:
        // steelArea 0.2, axial -6 and yield 60 give 0.2 + 0.1 = 0.3.
        var effectiveArea = steelArea - axialForce / yieldStrength;
        // Block depth a balances that steel force at 0.85 f'c, and the neutral axis is c = a /
        // blockFactor.
        var blockDepth = effectiveArea * yieldStrength / (0.85 * concreteStrength);
        var neutralAxis = blockDepth / blockFactor;
        double result;
        if (depth <= neutralAxis)
        {
            result = 1.0;
        }
        else
        {
            // The modular ratio n = Es/Ec is floored at 6.
            var modularRatio = LoadTableBuilder.Maximum(steelModulus / concreteModulus, 6.0);
            // Cracked inertia is the transformed steel n·A·(d-c)² plus the concrete above the
            // axis, c³/3.
            var crackedInertia = modularRatio * effectiveArea * Math.Pow(depth - neutralAxis, 2.0) + Math.Pow(neutralAxis, 3.0) / 3.0;
            var sectionDepth = thickness;
            var grossInertia = Math.Pow(thickness, 3.0) / 12.0;
            var sectionModulus = Math.Pow(thickness, 2.0) / 6.0;
            var lambda = SectionDesigner.LookupFactor(ref concreteDensity);
            var ruptureModulus = 7.5 * lambda * Math.Pow(concreteStrength, 0.5);
            // Rupture stress is reduced by the axial stress P/t. Compression (negative P) raises
            // the cracking moment, while tension can push it below zero, which is why it is
            // clamped to zero.
            var crackingMoment = sectionModulus * (ruptureModulus - axialForce / sectionDepth);
            if (crackingMoment < 0.0)
            {
                crackingMoment = 0.0;
            }

            double ratio;
            double equivalentMoment;
            if (crackingMoment < Math.Abs(appliedMoment))
            {
                if (combinationType == 1)
                {
                    crackedInertia *= DesignState.CrackedInertiaFactor;
                    // Position of the applied moment between cracking and nominal moment, from 0
                    // at cracking up to 1 at the nominal moment.
                    ratio = (Math.Abs(appliedMoment) - crackingMoment) / (Math.Abs(nominalMoment) - crackingMoment);
                    equivalentMoment = crackingMoment + ratio * (Math.Abs(nominalMoment) * (grossInertia / crackedInertia) - crackingMoment);
                    result = Math.Abs(appliedMoment) / equivalentMoment;
                    if (result > 1.0)
                    {
                        result = 1.0;
                    }
                    else if (result < crackedInertia / grossInertia)
                    {
                        // The result never falls below the fully cracked ratio Icr/Ig.
                        result = crackedInertia / grossInertia;
                    }
                }
                else
                {
                    // Branson form (Mcr/Ma)³; this branch is only reached when Ma exceeds Mcr, so
                    // the cube stays below 1.
                    ratio = Math.Pow(crackingMoment / Math.Abs(appliedMoment), 3.0);
                    result = ratio + (1.0 - ratio) * (crackedInertia / grossInertia);
                    if (result > 1.0)
                    {
                        result = 1.0;
                    }
                    else if (result < 0.0)
                    {
                        result = 0.0;
                    }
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
