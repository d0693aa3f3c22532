/*
 * Holds one shared default instance of the stiffeners scope's activation parameters, which add
 * nothing to the base ScopeActivationParameters.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Stiffeners
{
    internal sealed class StiffenersScopeActivationParameters : ScopeActivationParameters
    {
        public StiffenersScopeActivationParameters()
        { }

        public static StiffenersScopeActivationParameters Default { get; } = new StiffenersScopeActivationParameters();
    }
}
