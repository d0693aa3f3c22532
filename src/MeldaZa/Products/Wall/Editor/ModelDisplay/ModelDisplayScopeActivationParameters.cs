/*
 * Carries the options for activating the model display scope. Default is a shared instance whose
 * two flags stay false unless something sets them.
 */
namespace MeldaZa.Products.Wall.Editor.ModelDisplay
{
    using global::App.Diagrams;

    internal sealed class ModelDisplayScopeActivationParameters : ScopeActivationParameters
    {
        public static ModelDisplayScopeActivationParameters Default { get; } = new ModelDisplayScopeActivationParameters();

        public bool ActivateExtrude { get; set; }

        public bool SwitchToView3D { get; set; }
    }
}
