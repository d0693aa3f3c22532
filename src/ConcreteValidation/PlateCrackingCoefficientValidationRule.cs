/*
 * Checks one plate cracking coefficient definition. The caller fills TotalLookups. Each Validate
 * call then builds a report context from the project model and a PlateCrackingCoefficientValidator
 * that reads TotalLookups through a delegate, and returns that validator's result.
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
/// Validates one plate cracking coefficient definition against the current model, with
/// TotalLookups providing the other plate cracking coefficients to compare against.
/// </summary>
internal sealed class PlateCrackingCoefficientValidationRule : ScopeValidatorBase<IPlateCrackingCoefficientModel>, IPlateCrackingCoefficientValidator
{
	private readonly IWallProjectContext _context;

	public PlateCrackingCoefficientValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<IPlateCrackingCoefficientModel> TotalLookups { get; set; }

	public override ValidationResult Validate(IPlateCrackingCoefficientModel item)
	{
		// The context is built anew on every call from the model that _context holds at that
		// moment, so no context is kept between validations and each check starts from a fresh
		// one.
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		PlateCrackingCoefficientValidator validator = new PlateCrackingCoefficientValidator(validationContext, () => TotalLookups);
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		return new PlateCrackingCoefficientValidationRule(_context);
	}
}
