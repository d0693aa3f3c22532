/*
 * Supplies three formulas for UltimateLoadSolver, reading values that it and SharedState set per
 * section: a reduction factor interpolated on strain, a limit from concrete strength and layer
 * depth, and a reserve ratio for height-to-length ratios under 2.5.
 */
using System;

namespace Analysis.Design;

internal static class ResistanceHelpers
{
    public const double ReductionStep = 0.01;

    /// <summary>
    /// Returns CompressionPhi up to UpperRatioBound, TensionPhi from TensionStrainLimit on, and a
    /// linear blend between them; e.g. bounds 0.002 and 0.005 with strain 0.0035 give the midpoint
    /// of the two factors.
    /// </summary>
    public static double ComputeTransitionFactor(ref double strain)
    {
        double factor = SharedState.TensionPhi;
        if (strain <= UltimateLoadSolver.UpperRatioBound)
        {
            factor = SharedState.CompressionPhi;
        }
        else if (strain < SharedState.TensionStrainLimit)
        {
            factor = (SharedState.TensionStrainLimit - strain) * SharedState.CompressionPhi + (strain - UltimateLoadSolver.UpperRatioBound) * SharedState.TensionPhi;
            factor /= SharedState.TensionStrainLimit - UltimateLoadSolver.UpperRatioBound;
        }
        return factor;
    }

    public static double ComputeSpacingLimit(ref double cover)
    {
        double stress = 3.0 * Math.Sqrt(SharedState.ConcreteStrength);
        if (stress < SharedState.MinFlexuralStress)
        {
            stress = SharedState.MinFlexuralStress;
        }
        // Side effect: this overwrites the shared FarLayerDepth, which SolveLayerCombinations sets
        // again for each case.
        UltimateLoadSolver.FarLayerDepth = UltimateLoadSolver.SectionDepth - cover;
        double result = stress * UltimateLoadSolver.FarLayerDepth / (UltimateLoadSolver.YieldStress / SharedState.StressScale);
        return result;
    }

    public static double ComputeShearReserve(short section, float height, float length, double area)
    {
        double result = 0.0;
        if ((double)height / (double)length < 2.5)
        {
            double ratio = area / UltimateLoadSolver.SectionDepth;
            // Example: height/length 1.5 and area/depth 0.0025 give 0.5 × 1.0 × 0.0025 = 0.00125.
            double reserve = 0.0 + 0.5 * (2.5 - (double)height / (double)length) * (ratio - 0.0);
            result = Optimizer.Max(0.0, reserve);
        }
        return result;
    }
}
