/*
 * Checks one stiffener cracking coefficient definition. The caller sets
 * TotalStiffenerCrackingCoefficients. Each Validate call then creates a report context from the
 * project model and a StiffenerCrackingCoefficientValidator that reads that property through a
 * delegate, and returns the validator's result.
 */
using System.Collections.Generic;
using App.WallModelValidation;
using EditorSupport;
using FluentValidation.Results;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;

namespace ConcreteValidation;

/// <summary>
/// Validates one stiffener cracking coefficient definition against the current model, with
/// TotalStiffenerCrackingCoefficients providing the other stiffener cracking coefficients to
/// compare against.
/// </summary>
internal sealed class StiffenerCrackingCoefficientValidationRule : ScopeValidatorBase<IStiffenerCrackingCoefficientItem>, IStiffenerCrackingCoefficientValidator
{
	private readonly IWallProjectContext _context;

	public StiffenerCrackingCoefficientValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<IStiffenerCrackingCoefficientItem> TotalStiffenerCrackingCoefficients { get; set; }

	public override ValidationResult Validate(IStiffenerCrackingCoefficientItem item)
	{
		// A fresh context is made from the current project model on every call rather than once in
		// the constructor.
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		StiffenerCrackingCoefficientValidator validator = new StiffenerCrackingCoefficientValidator(validationContext, () => TotalStiffenerCrackingCoefficients);
		// Whatever TotalStiffenerCrackingCoefficients holds when the rules invoke the delegate is
		// what they compare against. Null if it was never assigned.
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		return new StiffenerCrackingCoefficientValidationRule(_context);
	}
}
