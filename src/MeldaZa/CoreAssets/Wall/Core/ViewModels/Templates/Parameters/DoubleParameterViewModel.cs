/*
 * Holds a free-entry double template parameter seeded from its effective value. The Value setter
 * reports edits with invariant text, while ApplyValue sets the field without reporting.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using System.Globalization;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters
{
    internal sealed class DoubleParameterViewModel : TemplateParameterViewModelBase
    {
        private double _value;

        public DoubleParameterViewModel(ParameterRuntime parameter, TemplateEngine engine)
            : base(engine, parameter)
        {
            ApplyValue(parameter.EffectiveValue);
        }

        public double Value
        {
            get { return this._value; }
            set
            {
                if (SetProperty(value, nameof(Value)))
                {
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

        /// <summary>
        /// Writes the field without SetProperty or the change report, then raises only the changed
        /// notice and clears validation errors. Applied values are therefore shown but not sent
        /// back as edits. The argument must be a boxed double.
        /// </summary>
        public override void ApplyValue(object value)
        {
            this._value = (double)value;
            RaisePropertyChanged(nameof(Value));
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
