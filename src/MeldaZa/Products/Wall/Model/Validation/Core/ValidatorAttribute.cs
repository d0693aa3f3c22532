using System;

namespace MeldaZa.Products.Wall.Model.Validation.Core
{
	/// <summary>
	/// Names the validator (a registered contract) that checks the class it marks; with
	/// cloneValidator set, each lookup gets its own copy of the registered validator.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	internal sealed class ValidatorAttribute : Attribute
	{
		public ValidatorAttribute(Type validatorType, bool cloneValidator)
		{
			ValidatorType = validatorType;
			CloneValidator = cloneValidator;
		}

		public Type ValidatorType { get; }

		public bool CloneValidator { get; }
	}
}
