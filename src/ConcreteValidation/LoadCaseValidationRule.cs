/*
 * Checks one load case. Each Validate call builds a report context from the project model and a
 * LoadCaseValidator over it, then returns its result. The caller sets TotalLoadCases beforehand to
 * supply the other load cases.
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
/// Validates one load case against the current model, with TotalLoadCases providing the other load
/// cases to compare against.
/// </summary>
internal sealed class LoadCaseValidationRule : ScopeValidatorBase<ILoadCaseDefinition>, ILoadCaseValidator
{
	private readonly IWallProjectContext _context;

	public LoadCaseValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<ILoadCaseDefinition> TotalLoadCases { get; set; }

	public override ValidationResult Validate(ILoadCaseDefinition item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		// The lambda reads TotalLoadCases when the validator calls it, not here, so whatever list
		// is assigned at that moment is used. While the property is unset, the lambda yields null.
		LoadCaseValidator validator = new LoadCaseValidator(validationContext, () => TotalLoadCases);
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		return new LoadCaseValidationRule(_context);
	}
}
