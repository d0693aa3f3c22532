using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport
{
    internal static class ModelHelper
    {
        /// <summary>
        /// Gives every service and ultimate combination one coefficient per load case of the
        /// model, in case order: existing coefficients are kept, missing cases get 0 and
        /// coefficients of cases no longer defined are dropped.
        /// </summary>
        public static void AdjustNumberOfLoadCombinationCoefficients(WallStorageModel model)
        {
            var cases = model.LoadCaseDefinitions.Select(d => d.Case).OrderBy(c => c).ToList();

            foreach (var combination in model.ServiceLoadCombinations.Concat(model.UltimateLoadCombinations))
            {
                combination.LoadCaseCoefficients = cases
                    .Select(c => combination.LoadCaseCoefficients.FirstOrDefault(x => x.LoadCase == c) ?? new LoadCaseCoefficient(c, 0))
                    .ToList();
            }
        }
    }
}
