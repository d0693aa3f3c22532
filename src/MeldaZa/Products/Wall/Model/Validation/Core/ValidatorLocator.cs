using System;
using System.Reflection;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SimpleInjector;

namespace ValidatorLocation
{
	/// <summary>
	/// Finds the validator of a model type: the contract its Validator attribute names, resolved
	/// from the container the application registers its validators in.
	/// </summary>
	internal static class ValidatorLocator
	{
		public static Container Container { get; set; }

		public static IValidatable Resolve(Type modelType)
		{
			ValidatorAttribute attribute = modelType.GetCustomAttribute<ValidatorAttribute>(true);
			if (attribute == null)
			{
				throw new InvalidOperationException("No validator is declared for " + modelType.FullName + ".");
			}
			IValidatable validator = (IValidatable)Container.GetInstance(attribute.ValidatorType);
			return attribute.CloneValidator ? validator.Clone() : validator;
		}
	}
}
