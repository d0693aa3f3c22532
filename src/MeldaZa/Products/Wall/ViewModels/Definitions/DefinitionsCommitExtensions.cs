using MeldaZa.Products.Wall.Model;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// Steps the definitions window runs on a model after its panels committed their edits.
    /// </summary>
    internal static class DefinitionsCommitExtensions
    {
        /// <summary>
        /// Definition values are held in the project's unit system (a unit change converts the
        /// whole model), so no value needs converting here; the lookups are rebuilt because the
        /// commit may have replaced, renamed or removed definitions.
        /// </summary>
        public static void TransformFromMetricToImperialIfNeeded(this DefinitionsCache definitions)
        {
            definitions.RebuildAllLookups();
        }

        /// <summary>
        /// Brings the model's cached state in line with its committed definition lists: the
        /// lookups by label are rebuilt.
        /// </summary>
        public static void PerformStateCleanUp(this WallModel model)
        {
            model.Definitions.RebuildAllLookups();
        }

        /// <summary>
        /// With reapplyDefinitions set, the current definition objects are applied again to the
        /// definitions, shapes, linear objects and nodes that use them, so their labels follow
        /// renamed definitions.
        /// </summary>
        public static void ExecuteAfterUpdateFromDefinitions(this WallModel model, bool reapplyDefinitions)
        {
            if (reapplyDefinitions)
            {
                model.UpdateAllDefinitions();
            }
        }
    }
}
