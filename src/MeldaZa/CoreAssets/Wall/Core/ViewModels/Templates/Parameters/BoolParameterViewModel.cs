/*
 * Holds one boolean template parameter for editing. It is seeded from the parameter's effective
 * value, and edits are reported through the base class change hook.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using System.Globalization;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters
{
    internal sealed class BoolParameterViewModel : TemplateParameterViewModelBase
    {
        private bool _value;

        public BoolParameterViewModel(ParameterRuntime parameter, TemplateEngine engine)
            : base(engine, parameter)
        {
            ApplyValue(parameter.EffectiveValue);

        }

        public bool Value
        {
            get { return this._value; }
            set
            {
                // The field is written only when SetProperty from the base class returns true and
                // the value also differs from the stored one. The change report then goes out
                // between the changing and changed notices.
                if (SetProperty(value, nameof(Value)))
                {
                    if (this._value != value)
                    {
                        RaisePropertyChanging(nameof(Value));
                        this._value = value;

                        OnParameterValueChanged(new TemplateParameterValueChangedEventArgs(Parameter, GetValue(), GetValueAsString()));
                        RaisePropertyChanged(nameof(Value));

                    }
                }
            }
        }

        public override void ApplyValue(object value)
        {
            // Unlike the numeric and list parameter view models, applying goes through the Value
            // setter, so a differing value is also reported. A value that is not a boxed bool
            // makes the cast throw.
            Value = (bool)value;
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
