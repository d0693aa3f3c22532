/*
 * Base view model for one editable template parameter. It keeps the engine and the runtime
 * parameter, exposes the parameter's type, name and read-only flag, and leaves reading and
 * applying values to subclasses. Subclasses pass a candidate value to SetProperty(value,
 * propertyName), which asks the engine to check it against the parameter's definition key and then
 * sets or clears that property's validation error. They report accepted changes through
 * OnParameterValueChanged, which carries the value and its string form.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates
{
    /// <summary>
    /// An editable template parameter. Values typed by the user are checked by the template engine
    /// (range and validators) before they are taken.
    /// </summary>
    public abstract class TemplateParameterViewModelBase : NotifyPropertyChangedObjectWithValidation
    {
        /// <summary>
        /// Used only to validate candidate values by the parameter's definition key.
        /// </summary>
        private readonly TemplateEngine engine;
        private readonly ParameterRuntime parameter;
        private string name;

        protected TemplateParameterViewModelBase(TemplateEngine engine, ParameterRuntime parameter)
        {
            this.engine = engine ?? throw new ArgumentNullException(nameof(engine));
            this.parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
            // The name is copied once. Later changes to Name stay in this view model and are not
            // written back to the parameter.
            name = parameter.Name;
        }

        public event EventHandler<TemplateParameterValueChangedEventArgs> ParameterValueChanged;

        public ParameterRuntime Parameter => parameter;

        public TemplateParameterType ParameterType => parameter.Definition.Type;

        public bool IsReadOnly
        {
            get => parameter.IsReadOnly;
            set
            {
                // The flag is stored on the runtime parameter, not here. Notification is raised
                // only on a real change.
                if (parameter.IsReadOnly != value)
                {
                    parameter.IsReadOnly = value;
                    RaisePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        public virtual void ApplyValue(object value)
        {
            // The base ignores the value and only re-raises IsReadOnly, so bindings re-read the
            // flag.
            RaisePropertyChanged(nameof(IsReadOnly));
        }

        public abstract object GetValue();

        public abstract string GetValueAsString();

        /// <summary>
        /// True when the engine accepts the value; otherwise the engine's message becomes the
        /// error of the property.
        /// </summary>
        protected bool SetProperty(object value, string propertyName)
        {
            // Unlike the inherited SetProperty(ref field, value) used by Name, this overload
            // stores no value. It only decides whether the value is accepted and records or
            // removes the error.
            if (engine.TryValidateParameter(parameter.Definition.Key, value, out var errorMessage))
            {
                RemoveError(propertyName);
                return true;
            }

            SetError(propertyName, errorMessage);
            return false;
        }

        protected void OnParameterValueChanged(TemplateParameterValueChangedEventArgs e)
        {
            // With no subscribers, nothing is raised.
            ParameterValueChanged?.Invoke(this, e);
        }
    }

    public sealed class TemplateParameterValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// No argument is checked for null. The value is kept both as an object and in its
        /// serialized form.
        /// </summary>
        public TemplateParameterValueChangedEventArgs(ParameterRuntime parameter, object value, string serializedValue)
        {
            Parameter = parameter;
            Value = value;
            SerializedValue = serializedValue;
        }

        public ParameterRuntime Parameter { get; }

        public object Value { get; }

        public string SerializedValue { get; }
    }
}
