/*
 * Joins the storage definition and load combination contracts and exposes the coefficients as a
 * get-only list; the list reference cannot be replaced through this contract.
 */
using System.Collections.Generic;

using cy;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Data.Wall.Definitions
{
    internal interface ILoadCombinationData : IDefinition, ILoadCombinationDefinition
    {
        IList<LoadCaseCoefficientModel> LoadCaseCoefficients
        {
            get;
        }
    }
}
