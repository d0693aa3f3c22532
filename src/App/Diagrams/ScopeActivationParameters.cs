/*
 * Empty base type for parameters passed when activating or deactivating scopes.
 */
namespace App.Diagrams
{
    internal class ScopeActivationParameters
    {
        public ScopeActivationParameters() { }
    }
}
