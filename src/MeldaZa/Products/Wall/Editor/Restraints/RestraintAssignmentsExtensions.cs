using EditorSupport;
using MeldaZa.Products.Wall.Model.Entities.Assignments;

namespace MeldaZa.Products.Wall.Editor.Restraints
{
    /// <summary>
    /// Queries the restraints panel makes on assignments and on the loaded project.
    /// </summary>
    internal static class RestraintAssignmentsExtensions
    {
        public static bool HasSpringDefinition(this NodeAssignmentsModel assignments) => assignments.SpringDefinition != null;

        public static bool HasSupportDefinition(this NodeAssignmentsModel assignments) => assignments.SupportDefinition != null;

        public static bool HasSupportDefinition(this LinearObjectAssignmentsModel assignments) => assignments.SupportDefinition != null;

        /// <summary>
        /// True while the project offers nothing to assign to: no model is loaded.
        /// </summary>
        public static bool HasAllDefinitionsBeenCreated(this IWallProjectContext project) => project.Model == null;
    }
}
