/*
 * Presents a template parameter whose value is picked from a fixed list of doubles. The
 * constructor turns each select option into a combo item of value and display text, then applies
 * the effective value. User edits go through the Value setter and are reported with invariant
 * text. ApplyValue writes the field directly, so values pushed in from outside are not reported
 * back as edits.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using System.Globalization;
using System.Linq;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters
{
    internal sealed class DoubleListTemplateParameterViewModel : TemplateParameterViewModelBase
    {
        private double _value;
        private readonly CustomObservableCollection<ComboItem<double>> _values = new CustomObservableCollection<ComboItem<double>>();

        public DoubleListTemplateParameterViewModel(ParameterRuntime parameter, TemplateEngine engine) : base(engine, parameter)
        {
            // Options are added before the value is applied. Each option value must be a boxed
            // double, since unboxing a boxed int or any other type throws.
            Values.AddRange(parameter.SelectOptions.Select(a => new ComboItem<double>((double)a.Value, a.DisplayValue)));
            ApplyValue(parameter.EffectiveValue);
        }

        public CustomObservableCollection<ComboItem<double>> Values
        {
            get
            {
                return this._values;
            }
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

                        // Invariant formatting keeps the text culture-neutral: for example, 2.5
                        // gives "2.5" and never "2,5".
                        OnParameterValueChanged(new TemplateParameterValueChangedEventArgs(Parameter, value, value.ToString(CultureInfo.InvariantCulture)));
                        RaisePropertyChanged(nameof(Value));
                    }
                }
            }
        }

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
