/*
 * Adds an iteration cap and out-of-plane crack bounds to the analysis options.
 */
namespace SchemaAndOptions
{
    public interface IWallCrackingOptions : IWallAnalysisOptions
    {
        int MaxIterations { get; set; }

        double MaxCrackOutOfPlane { get; set; }

        double MinCrackOutOfPlane { get; set; }
    }
}
