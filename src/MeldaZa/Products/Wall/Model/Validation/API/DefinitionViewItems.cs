using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Validation.API
{
	/// <summary>
	/// A stiffener definition with the definitions its labels name.
	/// </summary>
	internal interface IStiffenerDefinitionItem : IStiffenerDefinition
	{
		ConcreteDefinitionModel ConcreteDefinition { get; }

		ReinforcementDefinitionModel ReinforcementDefinition { get; }

		StiffenerDesignCriteriaDefinitionModel StiffenerDesignCriteriaDefinition { get; }

		StiffenerCrackingCoefficientDefinitionModel StiffenerCrackingCoefficientDefinition { get; }
	}

	/// <summary>
	/// A stiffener design criteria definition being edited.
	/// </summary>
	internal interface IStiffenerDesignCriteriaItem : IStiffenerDesignCriteriaDefinition
	{
	}

	/// <summary>
	/// A plate design criteria definition being edited.
	/// </summary>
	internal interface IPlateDesignCriteriaViewItem : IPlateDesignCriteriaDefinition
	{
	}

	/// <summary>
	/// A stiffener cracking coefficient definition being edited.
	/// </summary>
	internal interface IStiffenerCrackingCoefficientItem : IStiffenerCrackingCoefficientDefinition
	{
	}
}
