/*
 * Plain mutable holder for a validation outcome, its texts and whether the model may be loaded.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
    public sealed class ModelValidationResult
    {
        public ValidationResult Result { get; set; }

        public string Description { get; set; }

        public string Instructions { get; set; }

        public bool CanModelBeLoaded { get; set; }
    }
}
