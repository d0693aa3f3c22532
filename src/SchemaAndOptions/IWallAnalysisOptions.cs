/*
 * Settable analysis options: second-order effects, mesh size and aspect ratio limits, the number
 * of segments in a circle, the run option, an out-of-plane deflection limit given as a type plus a
 * user-defined value, and the concrete shear check.
 */
namespace SchemaAndOptions
{
    public interface IWallAnalysisOptions
    {
        bool IncludeSecondOrderEffects { get; set; }

        double MaximumMeshSize { get; set; }

        double MaxAllowedAspectRatio { get; set; }

        int NumberOfSegmentsInCircle { get; set; }

        MeldaZa.CoreAssets.AppManager.Wall.StorageModel.RunOption RunOption { get; set; }

        MeldaZa.CoreAssets.AppManager.Wall.StorageModel.MaxAllowedOutOfPlaneDeflectionType MaxAllowedOutOfPlaneDeflectionType { get; set; }

        double UserDefinedMaxAllowedOutOfPlaneDeflection { get; set; }

        MeldaZa.CoreAssets.AppManager.Wall.StorageModel.CheckConcreteShearStrength CheckConcreteShearStrength { get; set; }
    }
}
