/*
 * Exposes one DefaultLocalization instance, created with the provider, as its localization facade.
 */
namespace App.UnitDisplay
{
    internal sealed class LocalizationProvider : ApplicationFacade
    {
        public ILocalizationFacade LocalizationFacade => _localizationFacade;
        private readonly ILocalizationFacade _localizationFacade = new DefaultLocalization();
    }
}
