/*
 * Checks one load case coefficient. Each Validate call builds a report context from the project
 * model, wraps it in a LoadCaseCoefficientValidator and returns that validator's result. No list
 * of other items is kept, so the check gets only the coefficient and the context.
 */
using App.WallModelValidation;
using EditorSupport;
using FluentValidation.Results;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;

namespace ConcreteValidation;

/// <summary>
/// Validates one load case coefficient of a combination against the current model.
/// </summary>
internal sealed class LoadCaseCoefficientValidationRule : ScopeValidatorBase<ILoadCaseCoefficient>, LoadCaseCoefficientDto
{
	private readonly IWallProjectContext _context;

	public LoadCaseCoefficientValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public override ValidationResult Validate(ILoadCaseCoefficient item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		LoadCaseCoefficientValidator validator = new LoadCaseCoefficientValidator(validationContext);
		return validator.Validate(item);
	}

	/// <summary>
	/// The copy shares the same project context and carries no other state.
	/// </summary>
	public override IValidatable Clone()
	{
		return new LoadCaseCoefficientValidationRule(_context);
	}
}
