/*
 * Form view-model base that merges model validation from ValidatedModel with WPF binding errors
 * raised by a view. The view's BindingValidationOccurred event adds or removes source property
 * names in a private set, and HasAnyErrors reports true if either kind of error exists.
 * SetValidatedProperty updates a backing field and validates it again. It copies the value onto an
 * entity only when that property has no errors.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using Data.Validation;
using EditorServices;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using WallInfrastructure;

namespace Forms
{
    internal abstract class BindableFormBase<T> : ValidatedModel, IFormViewModel
    {
        /// <summary>
        /// Each source property name appears once, however many Added events arrive for it, so a
        /// single Removed event clears it.
        /// </summary>
        private readonly HashSet<string> _errors = new HashSet<string>();
        private bool _isFormExpanded = true;

        protected BindableFormBase(T viewModel, IPanelView validatableView)
        {
            ViewModel = viewModel;
            // When no view is given, binding errors are never tracked and HasBindingErrors stays
            // false.
            if (validatableView != null)
            {
                validatableView.BindingValidationOccurred += OnBindingErrors;
            }
        }

        public abstract void LoadData();

        public abstract void SetFormExpanded(bool expanded);

        public bool HasBindingErrors => _errors.Any();

        /// <summary>
        /// Form property names whose validation failures are looked up under another property's
        /// name (form property, validated property).
        /// </summary>
        protected Dictionary<string, string> EffectivePropertyMap { get; } = new Dictionary<string, string>();

        protected override string GetEffectivePropertyName(string propertyName)
        {
            // For example, if the map holds ("Length", "Dimension"), errors for Length are read
            // and written under Dimension. Names that are not in the map pass through unchanged.
            return EffectivePropertyMap.TryGetValue(propertyName, out string effective) ? effective : propertyName;
        }

        /// <summary>
        /// Validates the property again, which updates its errors and raises ErrorsChanged.
        /// </summary>
        protected void RaiseErrorsChanged(string propertyName)
        {
            UpdateErrors(propertyName);
        }

        /// <summary>
        /// Called before a load writes the fields directly; no setter runs during the load, so
        /// nothing is validated or written to the entity until the following refresh.
        /// </summary>
        protected void LockPropertiesForUpdate()
        {
        }

        protected T ViewModel { get; }

        public bool IsFormExpanded
        {
            get { return _isFormExpanded; }
            set
            {
                if (_isFormExpanded != value)
                {
                    _isFormExpanded = value;
                    this.RaisePropertyChanged(() => IsFormExpanded);
                }
            }
        }

        public bool HasAnyErrors() => HasErrors || HasBindingErrors;

        public override void CommitChanges()
        {
            base.CommitChanges();
            // Binding errors are dropped after the commit, so HasBindingErrors is false until the
            // view reports a new Added error.
            _errors.Clear();
        }

        protected virtual bool SetValidatedProperty<S>(ref S field, S value, object entity, [CallerMemberName] string fieldName = null)
        {
            // Validation runs only when the value really changed, but the errors are read
            // afterwards in both cases.
            var changed = SetProperty(ref field, value, fieldName);
            if (changed)
            {
                RaiseErrorsChanged(fieldName);
            }

            var propertyErrors = GetErrorMessages(fieldName);
            var valid = (propertyErrors == null) || (propertyErrors.Count <= 0);
            if (changed && (entity != null) && valid)
            {
                // The form property name is used as the reflection path on the entity, so it must
                // match the entity's member path. Setting Height to 3 with no errors writes
                // entity.Height = 3. With errors, the field holds 3, the entity keeps its old
                // value and the method returns false.
                ReflectionHelper.SetPathValue(entity, fieldName, value);
            }

            return changed && valid;
        }

        public void ToggleFormExpanded()
        {
            IsFormExpanded = !IsFormExpanded;
        }

        public IList<string> GetErrorMessages(string fieldName)
        {
            // The result is never null: a property without errors yields an empty list.
            var errors = new List<string>();
            var propertyErrors = base.GetErrors(fieldName);
            if (propertyErrors != null)
            {
                foreach (var error in propertyErrors)
                {
                    errors.Add(error.ToString());
                }

                return errors;
            }

            return errors;
        }


        private void OnBindingErrors(object sender, ValidationErrorEventArgs e)
        {
            // Errors from bindings that are not a plain BindingExpression have no resolved source
            // name and are ignored below.
            var bindingExpression = e.Error.BindingInError as BindingExpression;
            var bindingProperty = bindingExpression?.ResolvedSourcePropertyName;

            if (string.IsNullOrEmpty(bindingProperty))
            {
                return;
            }

            switch (e.Action)
            {
                case ValidationErrorEventAction.Removed:
                    _errors.Remove(bindingProperty);
                    break;
                case ValidationErrorEventAction.Added:
                    _errors.Add(bindingProperty);
                    break;
                default:
                    // Only Added and Removed are handled; any other action value throws.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
