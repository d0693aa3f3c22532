/*
 * Empty marker type with a shared default instance, used as activation parameters.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Results
{
    internal sealed class ResultsScopeActivationParameters : ScopeActivationParameters
    {
        public static ResultsScopeActivationParameters Default { get; } = new ResultsScopeActivationParameters();
    }
}
