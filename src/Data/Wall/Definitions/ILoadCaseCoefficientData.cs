/*
 * Extends the storage-level load case coefficient with a settable reference to a product-level
 * load case definition model.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Data.Wall.Definitions
{
    internal interface ILoadCaseCoefficientData : ILoadCaseCoefficient
    {
        LoadCaseDefinitionModel LoadCaseDefinition
        {
            get;
            set;
        }
    }
}
