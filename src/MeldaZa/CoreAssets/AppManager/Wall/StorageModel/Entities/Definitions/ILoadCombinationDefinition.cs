using System.Collections.Generic;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// A load combination: its label, its id and the factor of each load case.
    /// </summary>
    public interface ILoadCombinationDefinition : IDefinition
    {
        string Label { get; }

        string Guid { get; }

        IList<ILoadCaseCoefficient> Coefficients { get; }
    }
}
