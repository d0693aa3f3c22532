/*
 * Presents an integer template parameter chosen from a fixed list of options. The constructor
 * applies the effective value and fills the combo items. The Value setter reports edits with
 * invariant text, while ApplyValue sets the field without reporting.
 */
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using System.Globalization;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters
{
    internal sealed class IntegerListTemplateParameterViewModel : TemplateParameterViewModelBase
    {

        private int _value;
        private readonly CustomObservableCollection<ComboItem<int>> _values = new CustomObservableCollection<ComboItem<int>>();

        public IntegerListTemplateParameterViewModel(ParameterRuntime parameter, TemplateEngine engine) : base(engine, parameter)
        {

            // The effective value is applied before the options are added, so the Value changed
            // notice is raised while Values is still empty.
            ApplyValue(parameter.EffectiveValue);
            // Each option value must be a boxed int; a boxed long or double makes the unboxing
            // cast throw.
            Values.AddRange(parameter.SelectOptions.Select(a => new ComboItem<int>((int)a.Value, a.DisplayValue)));
        }

        public CustomObservableCollection<ComboItem<int>> Values
        {
            get
            {
                return this._values;
            }
        }

        public int Value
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
        /// Sets the field directly, skipping SetProperty and the change report. Only the changed
        /// notice is raised and errors are cleared, so applied values are not echoed back as edits.
        /// </summary>
        public override void ApplyValue(object value)
        {
            this._value = (int)value;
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
