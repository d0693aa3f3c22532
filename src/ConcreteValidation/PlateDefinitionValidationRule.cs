/*
 * Checks one plate definition. On each Validate call it builds a report context from the project
 * model and a PlateDefinitionValidator given a delegate over TotalPlates, then hands back that
 * validator's result. The caller assigns TotalPlates before validating.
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
/// Validates one plate definition against the current model, with TotalPlates providing the other
/// plate definitions to compare against.
/// </summary>
internal sealed class PlateDefinitionValidationRule : ScopeValidatorBase<IPlateDefinitionModel>, IPlateValidator
{
	private readonly IWallProjectContext _context;

	public PlateDefinitionValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<IPlateDefinitionModel> TotalPlates { get; set; }

	public override ValidationResult Validate(IPlateDefinitionModel item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		// TotalPlates is read through the lambda when the rules run, so reassigning it between
		// calls takes effect without a new rule. An unset list comes back as null.
		PlateDefinitionValidator validator = new PlateDefinitionValidator(validationContext, () => TotalPlates);
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		return new PlateDefinitionValidationRule(_context);
	}
}
