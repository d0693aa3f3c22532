/*
 * Stiffener definition contract that adds change notification, data-error reporting and copying to
 * the storage definition. It links four settable definition models: concrete, reinforcement,
 * design criteria and cracking coefficient.
 */
using System.ComponentModel;

using WallUnitsModel;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Data.Wall.Definitions
{
    internal interface IStiffenerDefinitionItem : INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, IStiffenerDefinition
    {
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

        /// <summary>
        /// Unlike the plate contract, the design criteria and cracking coefficient properties carry
        /// the Stiffener prefix in their names.
        /// </summary>
        StiffenerDesignCriteriaDefinitionModel StiffenerDesignCriteriaDefinition
        {
            get;
            set;
        }

        StiffenerCrackingCoefficientDefinitionModel StiffenerCrackingCoefficientDefinition
        {
            get;
            set;
        }
    }
}
