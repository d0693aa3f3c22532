/*
 * Validates one concrete item by building a ConcreteValidator on each call. The validator gets a
 * report context from the current project model and a callback that reads TotalConcretes, which
 * the caller sets beforehand.
 */
using System.Collections.Generic;
using App.WallModelValidation;
using EditorSupport;
using FluentValidation.Results;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;
using MeldaZa.Products.Wall.Model;

namespace ConcreteValidation;

internal sealed class ConcreteValidationRule : ScopeValidatorBase<ConcreteItem>, IEntityValidator<ConcreteItem>, IValidatable, ConcreteDefinitionValidator
{
	private readonly IWallProjectContext _context;

	private IEnumerable<ConcreteItem> _totalConcretes;

	public IEnumerable<ConcreteItem> TotalConcretes
	{
		get
		{
			return _totalConcretes;
		}
		set
		{
			_totalConcretes = value;
		}
	}

	public ConcreteValidationRule(IWallProjectContext context)
	{
		_context = context;
	}

	public override ValidationResult Validate(ConcreteItem a)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		// The method group is passed instead of the collection, so the validator reads whatever
		// TotalConcretes holds each time it calls back.
		ConcreteValidator concreteValidator = new ConcreteValidator(validationContext, GetTotalConcretes);
		return concreteValidator.Validate(a);
	}

	/// <summary>
	/// The copy gets only the context, so its TotalConcretes is null until it is set again.
	/// </summary>
	public override IValidatable Clone()
	{
		return new ConcreteValidationRule(_context);
	}

	private IEnumerable<IConcreteDefinition> GetTotalConcretes()
	{
		return TotalConcretes;
	}
}
