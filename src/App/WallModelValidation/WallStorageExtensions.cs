/*
 * Converts a stored wall model into a validation context holding its unit system, units, design
 * code and a definitions cache built from it.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace App.WallModelValidation
{
    internal static class WallStorageExtensions
    {
        public static ValidationContext2 ToReportModel(this WallStorageModel model)
        {
            var definitions = new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DefinitionsCacheCore(model);
            // Assigned definitions come from a delegate, so they are built only when it is called.
            return new ValidationContext2(model.ModelInfo.UnitSystem, model.Units, definitions, model.ModelInfo.DesignCode, () =>
                new MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc.WallAssignedDefinitions(model));
        }
    }
}
