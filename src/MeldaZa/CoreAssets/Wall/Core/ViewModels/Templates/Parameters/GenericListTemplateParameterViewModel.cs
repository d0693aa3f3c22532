/*
 * Presents a string template parameter chosen from a list of options. The constructor maps each
 * select option to a combo item, then applies the effective value. The Value setter reports edits,
 * using the string as both the value and its text, while ApplyValue sets the field without
 * reporting.
 */
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters
{
    internal sealed class GenericListTemplateParameterViewModel : TemplateParameterViewModelBase
    {
        private string _value;
        private readonly CustomObservableCollection<ComboItem<string>> _values = new CustomObservableCollection<ComboItem<string>>();

        public GenericListTemplateParameterViewModel(ParameterRuntime parameter, TemplateEngine engine)
            : base(engine, parameter)
        {
            // The as cast gives null for an option whose value is not a string, rather than
            // throwing, so such an option carries a null value.
            Values.AddRange(parameter.SelectOptions.Select(a => new ComboItem<string>(a.Value as string, a.DisplayValue)));
            ApplyValue(parameter.EffectiveValue);
        }

        public CustomObservableCollection<ComboItem<string>> Values
        {
            get
            {
                return this._values;
            }
        }

        public string Value
        {
            get { return this._value; }
            set
            {
                if (SetProperty(value, nameof(Value)))
                {
                    // String inequality compares contents, so assigning an equal string from
                    // another instance reports nothing.
                    if (this._value != value)
                    {
                        RaisePropertyChanging(nameof(Value));
                        this._value = value;

                        OnParameterValueChanged(new TemplateParameterValueChangedEventArgs(Parameter, value, value));
                        RaisePropertyChanged(nameof(Value));
                    }
                }
            }
        }


        public override void ApplyValue(object value)
        {
            // The cast accepts null, but any non-string value throws.
            this._value = (string)value;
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
            // Returns the stored string itself, which is null when a null value was applied.
            return Value;
        }

    }
}
