/*
 * Checks one support definition. Each Validate call creates a report context from the project
 * model and a SupportValidator that reads TotalSupports through a delegate, then returns that
 * validator's result. The caller provides TotalSupports with the other supports.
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
/// Validates one support definition against the current model, with TotalSupports providing the
/// other supports to compare against.
/// </summary>
internal sealed class ViewModelKindValidator : ScopeValidatorBase<ISupportDefinitionData>, ViewModelKind
{
	private readonly IWallProjectContext _context;

	public ViewModelKindValidator(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<ISupportDefinitionData> TotalSupports { get; set; }

	public override ValidationResult Validate(ISupportDefinitionData item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		// TotalSupports is not captured now; the lambda reads the property when the validator
		// asks, so a later assignment is seen. If it is unset, the lambda returns null.
		SupportValidator validator = new SupportValidator(validationContext, () => TotalSupports);
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		return new ViewModelKindValidator(_context);
	}
}
