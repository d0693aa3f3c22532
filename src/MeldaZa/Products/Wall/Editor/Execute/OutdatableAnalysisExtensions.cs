using EditorSupport;

namespace MeldaZa.Products.Wall.Editor.Execute
{
    internal static class OutdatableAnalysisExtensions
    {
        /// <summary>
        /// After a failed or cancelled meshing run, drops the partial analytical model so the next
        /// run starts again from the model with its default supports.
        /// </summary>
        public static void TryReDesignDefaultSupports(this IOutdatableAnalysis analysis)
        {
            analysis?.RefreshOutdatedState();
        }
    }
}
