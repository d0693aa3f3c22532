using FluentValidation.Results;

namespace MeldaZa.Products.Wall.Model.Validation.Core
{
	/// <summary>
	/// A validator the models find through ValidatorLocator.
	/// </summary>
	public interface IValidatable
	{
		ValidationResult Validate(object instance);

		IValidatable Clone();
	}

	/// <summary>
	/// A validator of one entity type.
	/// </summary>
	internal interface IEntityValidator<in T>
	{
		ValidationResult Validate(T item);
	}
}
