/*
 * Checks one stiffener design criteria definition. On each Validate call it builds a report
 * context from the project model and a StiffenerDesignCriteriaValidator that reads
 * ToataStiffenerDesignCriterias through a delegate, then returns that validator's result.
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
/// Validates one stiffener design criteria definition against the current model, with
/// ToataStiffenerDesignCriterias providing the other stiffener design criteria to compare against.
/// </summary>
internal sealed class StiffenerDesignCriteriaValidationRule : ScopeValidatorBase<IStiffenerDesignCriteriaItem>, IStiffenerDesignCriteriaValidator
{
	private readonly IWallProjectContext _context;

	public StiffenerDesignCriteriaValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	/// <summary>
	/// This list is read lazily through the lambda at rule time, so it can be replaced between
	/// Validate calls. It is null until the caller assigns it.
	/// </summary>
	public IEnumerable<IStiffenerDesignCriteriaItem> ToataStiffenerDesignCriterias { get; set; }

	public override ValidationResult Validate(IStiffenerDesignCriteriaItem item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		StiffenerDesignCriteriaValidator validator = new StiffenerDesignCriteriaValidator(validationContext, () => ToataStiffenerDesignCriterias);
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		// The clone shares the project context, but its ToataStiffenerDesignCriterias starts null
		// rather than copied from this rule.
		return new StiffenerDesignCriteriaValidationRule(_context);
	}
}
