using System;
using System.Linq;
using System.Runtime.CompilerServices;
using FluentValidation;
using FluentValidation.Results;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using WallUnitsModel;
using MeldaZa.Products.Wall.Model.Validation.Core;
using ValidatorLocation;

namespace Data.Validation
{
	/// <summary>
	/// Base class for all models that will be created in 'Products.Wall.Model' namespace
	/// </summary>
	public abstract class ValidatedModel : ModelBase
	{
		/// <summary>
		/// Gets the validator property, using 'ValidatorLocator' implementation
		/// </summary>
		protected IValidatable Validator { get { return ValidatorLocator.Resolve(GetType()); } }

		/// <summary>
		/// Gets and sets whether or not validation will be skipped 
		///		required for loading dialogs (to edit) forever preserving just checking of validation before ok/save
		///		that fixes loading error when 2 things are not in order (loading is not calling constructors)
		///			like if model has an Guid not empty and objects IsAssigned has a value, validation failed in constructor
		///			this way we allow first validation to check the error and on ok/save it is activated
		/// </summary>
		protected bool SkipValidation { get; set; } = false;

		/// <summary>
		/// Check validation and update the Error List
		/// </summary>
		public override void Validate(object instanceToValidate)
		{
			// While SkipValidation is set, the existing errors are left as they are rather than
			// cleared.
			if (SkipValidation)
			{
				return;
			}
			// Errors are cleared first so a rule that now passes leaves no stale entry; the full
			// result then replaces the whole list.
			ClearErrors();
			// The validator is found again from the runtime type on every call, so a subclass is
			// checked against its own rules.
			ValidationResult result = Validator.Validate(instanceToValidate);
			foreach (ValidationFailure failure in result.Errors)
			{
				AddError(failure.PropertyName, failure.ErrorMessage);
			}
		}

		/// <summary>
		/// Check validation of this instance and update the Error List
		/// </summary>
		public override void Validate()
		{
			Validate((object)this);
		}

		/// <summary>
		/// Clears the Error List
		/// </summary>
		public override void ResetValidation()
		{
			ClearErrors();
		}

		/// <summary>
		/// Check validation and update the Error List for specific element by name (property name)
		/// </summary>
		public override void UpdateErrors(params string[] properties)
		{
			if (SkipValidation)
			{
				return;
			}
			// The whole object is validated even when one property is asked for, because a rule
			// may read other properties; only the named properties' entries are then updated.
			ValidationResult result = Validator.Validate(this);
			foreach (string property in properties)
			{
				// The lookup uses the effective name, but the error is stored and removed under
				// the name the caller passed, so both must map to the same entry.
				string propertyName = GetEffectivePropertyName(property);
				// Only the first failure for a property is kept; a property that breaks two rules
				// shows one message.
				ValidationFailure failure = result.Errors.FirstOrDefault(f => string.Equals(f.PropertyName, propertyName));
				if (failure != null)
				{
					AddError(property, failure.ErrorMessage);
				}
				else if (CheckIfPropertyHasErrors(propertyName))
				{
					RemoveError(property);
				}
			}
		}

		/// <summary>
		/// Validates the calling property
		/// </summary>
		public bool ValidateCallerProperty([CallerMemberName] string propertyName = null)
		{
			if (SkipValidation)
			{
				return true;
			}
			// Unlike UpdateErrors, this reports the outcome, so a setter can tell whether the
			// property now passes; it returns true while validation is skipped.
			return ValidateWith(Validator, propertyName);
		}

		/// <summary>
		/// Commits the edited values; the model itself holds nothing further to commit
		/// </summary>
		public virtual void CommitChanges()
		{
		}

		/// <summary>
		/// Gets whether the model has no errors
		/// </summary>
		public bool IsValid()
		{
			return !HasErrors;
		}

		/// <summary>
		/// Sets the property value and validates it
		/// </summary>
		protected virtual bool SetPropertyValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			return SetAndValidate(ref field, value, propertyName);
		}

		/// <summary>
		/// Sets the property value and, if it changed and auto validation is enabled, updates its errors
		/// </summary>
		protected bool SetAndValidate<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			bool changed;
			// Errors are only updated when the value really changed; setting an equal value leaves
			// earlier errors in place.
			if ((changed = SetProperty(ref field, value, propertyName)) && EnableAutoValidation)
			{
				// With EnableAutoValidation off, errors for a changed property stay as they were
				// until Validate or UpdateErrors is called.
				UpdateErrors(propertyName);
			}
			return changed;
		}

		/// <summary>
		/// Validates a property with the given validator and updates its errors
		/// </summary>
		protected bool ValidateWith(IValidatable validator, [CallerMemberName] string propertyName = null)
		{
			ValidationResult result = validator.Validate(this);
			ValidationFailure failure = result.Errors.FirstOrDefault(f => string.Equals(f.PropertyName, propertyName));
			if (failure != null)
			{
				AddError(propertyName, failure.ErrorMessage);
				return false;
			}
			if (CheckIfPropertyHasErrors(propertyName))
			{
				RemoveError(propertyName);
			}
			return true;
		}
    }


	/// <summary>
	/// All new Base Objects use this "Data" and will move each class to "Data" as updates are needed 
	/// </summary>
	public class ModelBase : NotifyPropertyChangedObjectWithValidation, IModelCopyable
	{
		/// <summary>
		/// Sets to true if the item is assigned in the tables or it will eventually be removed
		/// </summary>
		public bool IsAssigned { get => isAssigned; set => this.SetProperty(ref isAssigned, value); }

		/// <summary>
		/// there are times that we do not want validation to happen - this gives local control without changing the rules overall
		/// </summary>
		public bool EnableAutoValidation { get => enableAutoValidation; set => enableAutoValidation = value; }

		/// <summary>
		/// Check validation and update the Error List
		/// </summary>
		public virtual void Validate(object instanceToValidate)
		{
		}

		/// <summary>
		/// Clears the Error List
		/// </summary>
		public virtual void ResetValidation()
		{
		}

		/// <summary>
		/// create a copy of the object for updating later (like cancel edit)
		/// </summary>
		public virtual object ModelCopy()
		{
			// The base returns null, so callers of ModelCopy on a type that does not override it
			// get no copy.
			return null;
		}

		/// <summary>
		/// Check validation and update the Error List for specific element by name (property name)
		/// </summary>
		public virtual void UpdateErrors(params string[] properties)
		{
		}

		/// <summary>
		/// Check validation of this instance and update the Error List
		/// </summary>
		public virtual void Validate()
		{
		}

		/// <summary>
		/// Auto validation is on by default; SetAndValidate reads it on every change.
		/// </summary>
		bool isAssigned;
		bool enableAutoValidation = true;
	}
}
