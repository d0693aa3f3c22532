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
/// Validates one stiffener definition against the current model, with TotalStiffenerDefinitions
/// and ToataStiffenerDesignCriterias providing the definitions to compare against.
/// </summary>
internal sealed class StiffenerDefinitionValidator : ScopeValidatorBase<IStiffenerDefinitionItem>, IStiffenerDefinitionValidator
{
	private readonly IWallProjectContext _context;

	public StiffenerDefinitionValidator(IWallProjectContext context)
	{
		_context = context;
	}

	public IEnumerable<IStiffenerDefinitionItem> TotalStiffenerDefinitions { get; set; }

	public IEnumerable<IStiffenerDesignCriteriaItem> ToataStiffenerDesignCriterias { get; set; }

	/// <summary>
	/// A fresh report context is built from the model on every call, and the lists are read when
	/// the rules run.
	/// </summary>
	public override ValidationResult Validate(IStiffenerDefinitionItem item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		StiffenerValidator validator = new StiffenerValidator(validationContext, () => TotalStiffenerDefinitions, () => ToataStiffenerDesignCriterias);
		return validator.Validate(item);
	}

	/// <summary>
	/// The clone shares the context; its lists start unset until assigned.
	/// </summary>
	public override IValidatable Clone()
	{
		return new StiffenerDefinitionValidator(_context);
	}
}
