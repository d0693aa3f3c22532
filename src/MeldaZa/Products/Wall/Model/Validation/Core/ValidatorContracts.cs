using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;

namespace MeldaZa.Products.Wall.Model.Validation.Core
{
	/// <summary>
	/// Validates one concrete definition; TotalConcretes holds the other definitions to compare with.
	/// </summary>
	internal interface ConcreteDefinitionValidator : IEntityValidator<ConcreteItem>, IValidatable
	{
		IEnumerable<ConcreteItem> TotalConcretes { get; set; }
	}

	/// <summary>
	/// Validates a grid line.
	/// </summary>
	internal interface GridLineRules : IValidatable
	{
		double MinSpacing { get; }

		double MaxSpacing { get; }

		bool IsValidSpacing(double spacing);
	}

	/// <summary>
	/// Validates a plate definition against the other plate definitions.
	/// </summary>
	internal interface IPlateValidator : IValidatable
	{
		IEnumerable<IPlateDefinitionModel> TotalPlates { get; set; }
	}

	/// <summary>
	/// Validates a load case against the other load cases.
	/// </summary>
	internal interface ILoadCaseValidator : IValidatable
	{
		IEnumerable<ILoadCaseDefinition> TotalLoadCases { get; set; }
	}

	/// <summary>
	/// Validates one load case coefficient of a combination.
	/// </summary>
	internal interface LoadCaseCoefficientDto : IValidatable
	{
	}

	/// <summary>
	/// Validates a load combination against the other combinations.
	/// </summary>
	internal interface ILoadCombinationValidator : IValidatable
	{
		IEnumerable<ILoadCombinationData> TotalLoadCombinations { get; set; }
	}

	/// <summary>
	/// Validates a support definition against the other supports.
	/// </summary>
	internal interface ViewModelKind : IValidatable
	{
		IEnumerable<ISupportDefinitionData> TotalSupports { get; set; }
	}

	/// <summary>
	/// Validates a reinforcement definition against the other reinforcements.
	/// </summary>
	internal interface IReinforcementValidator : IValidatable
	{
		IEnumerable<IReinforcementDefinitionModel> TotalReinforcements { get; set; }
	}

	/// <summary>
	/// Validates a spring definition against the other springs.
	/// </summary>
	internal interface ISpringValidator : IValidatable
	{
		IEnumerable<ISpringDefinitionModel> TotalSprings { get; set; }
	}

	/// <summary>
	/// Validates a plate cracking coefficient definition against the others.
	/// </summary>
	internal interface IPlateCrackingCoefficientValidator : IValidatable
	{
		IEnumerable<IPlateCrackingCoefficientModel> TotalLookups { get; set; }
	}

	/// <summary>
	/// Validates a stiffener cracking coefficient definition against the others.
	/// </summary>
	internal interface IStiffenerCrackingCoefficientValidator : IValidatable
	{
		IEnumerable<IStiffenerCrackingCoefficientItem> TotalStiffenerCrackingCoefficients { get; set; }
	}
}
