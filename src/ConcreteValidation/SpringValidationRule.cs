/*
 * Checks one spring definition. A Validate call builds a report context from the project model and
 * a SpringValidator that reads TotalSprings through a delegate, and returns that validator's
 * result. TotalSprings is filled in by the caller.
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
/// Validates one spring definition against the current model, with TotalSprings providing the
/// other springs to compare against.
/// </summary>
internal sealed class SpringValidationRule : ScopeValidatorBase<ISpringDefinitionModel>, ISpringValidator
{
	private readonly IWallProjectContext _context;

	public SpringValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<ISpringDefinitionModel> TotalSprings { get; set; }

	public override ValidationResult Validate(ISpringDefinitionModel item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		SpringValidator validator = new SpringValidator(validationContext, () => TotalSprings);
		return validator.Validate(item);
	}

	/// <summary>
	/// The new rule reuses the project context only; TotalSprings is null on it until assigned.
	/// </summary>
	public override IValidatable Clone()
	{
		return new SpringValidationRule(_context);
	}
}
