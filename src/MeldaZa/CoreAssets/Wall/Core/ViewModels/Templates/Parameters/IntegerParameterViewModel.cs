/*
 * Exposes one integer template parameter: the engine's value comes in through ApplyValue without
 * raising a parameter change, and user edits through Value are reported to the template engine as
 * invariant text.
 */
using System.Globalization;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters
{
    /// <summary>
    /// Parameter view model for a free integer value.
    /// </summary>
    internal sealed class IntegerParameterViewModel : TemplateParameterViewModelBase
    {
        private int _value;

        public IntegerParameterViewModel(ParameterRuntime parameter, TemplateEngine engine)
            : base(engine, parameter)
        {
            ApplyValue(parameter.EffectiveValue);
        }

        public int Value
        {
            get { return this._value; }
            set
            {
                if (SetProperty(value, nameof(Value)))
                {
                    // Only a real change goes on: changing is raised before the field is written,
                    // the engine is told next, and PropertyChanged last.
                    if (this._value != value)
                    {
                        RaisePropertyChanging(nameof(Value));
                        this._value = value;

                        OnParameterValueChanged(new TemplateParameterValueChangedEventArgs(Parameter, value, value.ToString(CultureInfo.InvariantCulture)));
                        RaisePropertyChanged(nameof(Value));
                    }
                }
            }
        }

        public override void ApplyValue(object value)
        {
            // The value must be a boxed int; a boxed long throws InvalidCastException and null
            // throws NullReferenceException here.
            this._value = (int)value;
            RaisePropertyChanged(nameof(Value));
            // Errors left from earlier input are cleared, since the field now holds the applied
            // value.
            ClearErrors();
            base.ApplyValue(value);
        }

        public override object GetValue()
        {
            return Value;
        }

        public override string GetValueAsString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
