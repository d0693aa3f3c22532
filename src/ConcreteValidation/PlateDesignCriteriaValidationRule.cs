/*
 * Checks one plate design criteria definition. Every Validate call creates a report context from
 * the project model and a PlateDesignCriteriaValidator reading TotalDefinitions through a
 * delegate, and returns that validator's result. TotalDefinitions is set by the caller and read
 * only when the rules run.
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
/// Validates one plate design criteria definition against the current model, with TotalDefinitions
/// providing the other plate design criteria to compare against.
/// </summary>
internal sealed class PlateDesignCriteriaValidationRule : ScopeValidatorBase<IPlateDesignCriteriaViewItem>, IPlateDesignCriteriaValidator
{
	private readonly IWallProjectContext _context;

	public PlateDesignCriteriaValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<IPlateDesignCriteriaViewItem> TotalDefinitions { get; set; }

	public override ValidationResult Validate(IPlateDesignCriteriaViewItem item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		PlateDesignCriteriaValidator validator = new PlateDesignCriteriaValidator(validationContext, () => TotalDefinitions);
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		// The clone keeps the same project context but starts with TotalDefinitions unset, that is
		// null, so the caller has to assign the list on it separately.
		return new PlateDesignCriteriaValidationRule(_context);
	}
}
