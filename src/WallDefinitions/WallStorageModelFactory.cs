/*
 * Produces the storage model for a new wall project. When settings enable templates, it reads the
 * template for the unit system and design code. A missing, invalid or unreadable template leaves
 * the model unset, and the built-in default model is used instead. Whichever model results is
 * converted into the force-per-area units of the requested system, and both metric and US
 * customary unit sets are attached to it.
 */
using System;
using System.IO;
using App.UnitDisplay;
using EditorSupport;
using LegacyImport;
using MeldaZa.CoreAssets.AppManager.Wall.Storage;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Services;
using WallStorage;

namespace WallDefinitions
{
    /// <summary>
    ///     Creates the storage model of a new wall project, either from a template or from the built-in defaults.
    /// </summary>
    internal sealed class WallStorageModelFactory : IBaseTemplateModelProvider
    {
        private readonly ISettingsManager _settingsManager;
        private readonly TemplateLocatorBase _templateLocator;

        public WallStorageModelFactory(ISettingsManager settingsManager, TemplateLocatorBase templateLocator)
        {
            _settingsManager = settingsManager;
            _templateLocator = templateLocator;
        }

        public WallStorageModel CreateWallStorageModel(UnitSystem unitSystem, DesignCode designCode)
        {
            WallStorageModel model = null;
            IWallUnits targetUnits;
            WallUnitsConverter converter;

            // With this setting off, the built-in default model is used without reading any
            // template.
            if (_settingsManager.StartupDefaultLoadDefinitionsFromTemplates)
            {
                try
                {
                    Stream templateStream = _templateLocator.OpenTemplate(unitSystem, designCode);
                    // A null stream means no template exists for this combination, so the default
                    // model is used.
                    if (templateStream != null)
                    {
                        // The using block disposes the stream even when parsing throws.
                        using (templateStream)
                        {
                            StorageProvider storageProvider = new StorageProvider();
                            ValidationResult2 result = storageProvider.OpenFileInput(templateStream);
                            // An invalid result is discarded, so the default model replaces it
                            // below.
                            if (result.IsValid)
                            {
                                model = result.Model;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // An unreadable template falls back to the built-in default model.
                }
            }

            if (model == null)
            {
                model = global::App.UnitDisplay.WallModelFactory.CreateDefaultModel(designCode, unitSystem);
            }

            // Any unit system other than SIMetric is treated as US customary. Values are converted
            // from the units the model was stored in to these target units.
            targetUnits = unitSystem == UnitSystem.SIMetric ? WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.SIMetric) : WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.USCustomary);
            converter = new WallUnitsConverter(model.Units, targetUnits);
            converter.ConvertStorageModel(model);

            // Both unit sets are attached whichever system was requested, each as a new WallUnits
            // built from the factory sets.
            model.MetricUnits = new WallUnits(WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.SIMetric));
            model.EnglishUnits = new WallUnits(WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.USCustomary));
            return model;
        }
    }
}
