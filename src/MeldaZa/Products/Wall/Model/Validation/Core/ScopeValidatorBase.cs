using FluentValidation.Results;

namespace MeldaZa.Products.Wall.Model.Validation.Core
{
	/// <summary>
	/// A validator of one item type, usable where an untyped IValidatable is expected.
	/// </summary>
	internal abstract class ScopeValidatorBase<T> : IValidatable
	{
		public abstract ValidationResult Validate(T item);

		public ValidationResult Validate(object instance)
		{
			return Validate((T)instance);
		}

		public abstract IValidatable Clone();
	}
}
