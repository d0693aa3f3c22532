/*
 * Checks one load combination. Each Validate call builds a report context from the project model
 * and a LoadCombinationValidator that reads TotalLoadCombinations through a delegate, then returns
 * that validator's result.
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
/// Validates one load combination against the current model, with TotalLoadCombinations providing
/// the other combinations to compare against.
/// </summary>
internal sealed class LoadCombinationValidationRule : ScopeValidatorBase<ILoadCombinationData>, ILoadCombinationValidator
{
	private readonly IWallProjectContext _context;

	public LoadCombinationValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<ILoadCombinationData> TotalLoadCombinations { get; set; }

	public override ValidationResult Validate(ILoadCombinationData item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		LoadCombinationValidator validator = new LoadCombinationValidator(validationContext, () => TotalLoadCombinations);
		return validator.Validate(item);
	}

	/// <summary>
	/// The copy shares the project context but not TotalLoadCombinations, which stays null on the
	/// clone until the caller assigns it again.
	/// </summary>
	public override IValidatable Clone()
	{
		return new LoadCombinationValidationRule(_context);
	}
}
