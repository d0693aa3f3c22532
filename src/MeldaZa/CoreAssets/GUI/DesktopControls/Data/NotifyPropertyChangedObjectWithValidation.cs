using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Property-changed object that keeps a list of error messages per property and reports them
    /// through <see cref="INotifyDataErrorInfo"/>.
    /// </summary>
    public abstract class NotifyPropertyChangedObjectWithValidation : NotifyPropertyChangedObjectBase, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public virtual bool HasErrors => errors.Count > 0;

        public bool IsValid => !HasErrors;

        public IEnumerable GetErrors(string propertyName)
        {
            if (propertyName != null && errors.TryGetValue(propertyName, out List<string> propertyErrors))
            {
                return propertyErrors;
            }

            return propertyName == null || propertyName.Length == 0 ? errors.Values.SelectMany(e => e).ToList() : null;
        }

        /// <summary>
        /// Adds a message to the property's errors (a message already listed is not added twice).
        /// </summary>
        public void AddError(string propertyName, string error)
        {
            if (!errors.TryGetValue(propertyName, out List<string> propertyErrors))
            {
                propertyErrors = new List<string>();
                errors.Add(propertyName, propertyErrors);
            }

            if (!propertyErrors.Contains(error))
            {
                propertyErrors.Add(error);
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Replaces the property's errors by the one message.
        /// </summary>
        public void SetError(string propertyName, string error)
        {
            errors[propertyName] = new List<string> { error };
            OnErrorsChanged(propertyName);
        }

        public void RemoveError(string propertyName)
        {
            if (errors.Remove(propertyName))
            {
                OnErrorsChanged(propertyName);
            }
        }

        public bool CheckIfPropertyHasErrors(string propertyName)
        {
            return propertyName != null && errors.ContainsKey(propertyName);
        }

        public virtual void ClearErrors()
        {
            foreach (string propertyName in errors.Keys.ToList())
            {
                RemoveError(propertyName);
            }
        }

        /// <summary>
        /// Resets the error state (every property's errors are removed and reported as changed), so
        /// the errors found by the next validation are reported afresh.
        /// </summary>
        public void EnsureShouldNotifyDataErrors()
        {
            ClearErrors();
        }

        public void ClearErrorsIfAny()
        {
            if (HasErrors)
            {
                ClearErrors();
            }
        }

        /// <summary>
        /// The name under which a property's validation failures are reported.
        /// </summary>
        protected virtual string GetEffectivePropertyName(string propertyName)
        {
            return propertyName;
        }

        /// <summary>
        /// Takes over the errors a WPF binding reports (conversion failures of the typed text) as
        /// errors of the bound property.
        /// </summary>
        public virtual void HandleBindingValidationError(ValidationErrorEventArgs e)
        {
            if (e?.Error == null)
            {
                return;
            }

            string propertyName = (e.Error.BindingInError as BindingExpression)?.ParentBinding?.Path?.Path;
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            if (e.Action == ValidationErrorEventAction.Added)
            {
                AddError(propertyName, e.Error.ErrorContent?.ToString());
            }
            else
            {
                RemoveError(propertyName);
            }
        }

        protected void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            RaisePropertyChanged(nameof(HasErrors));
        }
    }
}
