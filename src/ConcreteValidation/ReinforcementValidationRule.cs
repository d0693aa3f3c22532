/*
 * Checks one reinforcement definition. Each Validate call creates a report context from the
 * project model and a ReinforcementValidator that pulls TotalReinforcements through a delegate,
 * then returns the result. The caller supplies the list of other reinforcements through that
 * property.
 */
using System.Collections.Generic;
using App.WallModelValidation;
using EditorSupport;
using FluentValidation.Results;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;

namespace ConcreteValidation;

/// <summary>
/// Validates one reinforcement definition against the current model, with TotalReinforcements
/// providing the other reinforcements to compare against.
/// </summary>
internal sealed class ReinforcementValidationRule : ScopeValidatorBase<IReinforcementDefinitionModel>, IReinforcementValidator
{
	private readonly IWallProjectContext _context;

	public ReinforcementValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<IReinforcementDefinitionModel> TotalReinforcements { get; set; }

	public override ValidationResult Validate(IReinforcementDefinitionModel item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		// The delegate defers reading TotalReinforcements until the validator asks for it, so the
		// list seen is the one assigned at rule time. If nothing has been assigned, it is null.
		ReinforcementValidator validator = new ReinforcementValidator(validationContext, () => TotalReinforcements);
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		return new ReinforcementValidationRule(_context);
	}
}
