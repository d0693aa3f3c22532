/*
 * Plate definition contract that adds change notification, data-error reporting and copying to the
 * storage definition. It links four settable definition models: concrete, reinforcement, cracking
 * coefficient and design criteria.
 */
using System.ComponentModel;

using WallUnitsModel;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Data.Wall.Definitions
{
    internal interface IPlateDefinitionModel : INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, IPlateDefinition
    {
        /// <summary>
        /// Concrete and reinforcement use the same model types as on the stiffener definition
        /// contract.
        /// </summary>
        ConcreteDefinitionModel ConcreteDefinition
        {
            get;
            set;
        }

        ReinforcementDefinitionModel ReinforcementDefinition
        {
            get;
            set;
        }

        PlateCrackingCoefficientDefinitionModel CrackingCoefficientDefinition
        {
            get;
            set;
        }

        PlateDesignCriteriaDefinitionModel DesignCriteriaDefinition
        {
            get;
            set;
        }
    }
}
