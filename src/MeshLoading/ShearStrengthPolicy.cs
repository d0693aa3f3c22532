/*
 * Adjusts the concrete shear-strength setting in the given options in place, based on the model's
 * design code and two flags. Only codes that IsAciDesignCodeAlt accepts, with the check enabled,
 * keep a shear setting, and there DetailedEquation falls back to SimplifiedEquation when the
 * detailed form is not allowed. Every other case ends with the check Disabled.
 */
using Wall.Project;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace MeshLoading
{
    internal static class ShearStrengthPolicy
    {
        public static void ApplyShearPolicy(
          IModelInfo modelInfo,
          IWallAnalysisOptions options,
          bool allowDetailedEquation,
          bool enableShearCheck)
        {
            if (Conversions.DesignCodeExtensions.IsAciDesignCodeAlt(modelInfo.DesignCode))
            {
                if (enableShearCheck)
                {
                    if (options.CheckConcreteShearStrength == CheckConcreteShearStrength.DetailedEquation && !allowDetailedEquation)
                    {
                        options.CheckConcreteShearStrength = CheckConcreteShearStrength.SimplifiedEquation;
                    }
                    // Returning here skips the Disabled assignment below; any setting other than
                    // DetailedEquation, or a detailed one that is allowed, is left unchanged.
                    return;
                }
            }
            options.CheckConcreteShearStrength = CheckConcreteShearStrength.Disabled;
        }
    }
}
