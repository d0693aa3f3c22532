using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Validation.Core
{
	/// <summary>
	/// A concrete definition as the definitions window edits it.
	/// </summary>
	internal interface ConcreteItem : IConcreteDefinition
	{
	}

	/// <summary>
	/// A load case coefficient of a combination being edited.
	/// </summary>
	internal interface ILoadCaseCoefficientData : ILoadCaseCoefficient
	{
		LoadCaseDefinitionModel LoadCaseDefinition { get; }
	}

	/// <summary>
	/// A plate definition with the definitions its labels name.
	/// </summary>
	internal interface IPlateDefinitionModel : IPlateDefinition
	{
		ConcreteDefinitionModel ConcreteDefinition { get; }

		ReinforcementDefinitionModel ReinforcementDefinition { get; }

		PlateDesignCriteriaDefinitionModel DesignCriteriaDefinition { get; }

		PlateCrackingCoefficientDefinitionModel CrackingCoefficientDefinition { get; }
	}

	/// <summary>
	/// An editable definition of the definitions window.
	/// </summary>
	internal interface IDefinitionModel : IDefinition
	{
	}

	/// <summary>
	/// A support definition being edited.
	/// </summary>
	internal interface ISupportDefinitionData : ISupportDefinition
	{
	}

	/// <summary>
	/// A plate cracking coefficient definition being edited.
	/// </summary>
	internal interface IPlateCrackingCoefficientModel : IPlateCrackingCoefficientDefinition
	{
	}

	/// <summary>
	/// A reinforcement definition being edited.
	/// </summary>
	internal interface IReinforcementDefinitionModel : IReinforcementDefinition
	{
	}

	/// <summary>
	/// A spring definition being edited.
	/// </summary>
	internal interface ISpringDefinitionModel : ISpringDefinition
	{
	}

	/// <summary>
	/// A load combination being edited, with its coefficient models.
	/// </summary>
	internal interface ILoadCombinationData : ILoadCombinationDefinition
	{
		IList<LoadCaseCoefficientModel> LoadCaseCoefficients { get; }
	}
}
