/*
 * Empty activation parameters passed when the project scope is activated, with one shared instance
 * in Default.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Project
{
    internal sealed class ProjectScopeActivationParameters : ScopeActivationParameters
    {
        public static ProjectScopeActivationParameters Default { get; } = new ProjectScopeActivationParameters();

        public ProjectScopeActivationParameters() { }
    }
}
