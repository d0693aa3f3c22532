using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// A text box whose bound value is the number typed in it; the typed text reaches
    /// <see cref="UnitValueProperty"/> when its binding is updated (BindingHelper.UpdateBindingSource).
    /// </summary>
    public class UnitValueTextBox : CustomTextBox
    {
        public static readonly DependencyProperty UnitValueProperty = DependencyProperty.Register(
            "UnitValue", typeof(double), typeof(UnitValueTextBox),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnUnitValueChanged, null, false, UpdateSourceTrigger.Explicit));

        public double UnitValue
        {
            get => (double)GetValue(UnitValueProperty);
            set => SetValue(UnitValueProperty, value);
        }

        /// <summary>
        /// Reads the text into <see cref="UnitValue"/>; an empty text is zero. Text that is not a
        /// number marks the UnitValue binding invalid and returns false.
        /// </summary>
        internal bool CommitText()
        {
            var text = Text?.Trim() ?? string.Empty;
            double value = 0d;
            if (text.Length == 0 || double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                SetCurrentValue(UnitValueProperty, value);
                return true;
            }

            var expression = GetBindingExpression(UnitValueProperty);
            if (expression != null)
            {
                System.Windows.Controls.Validation.MarkInvalid(expression, new ValidationError(new ExceptionValidationRule(), expression, "'" + text + "' is not a number.", null));
            }

            return false;
        }

        private static void OnUnitValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (UnitValueTextBox)d;
            var text = ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
            if (!string.Equals(textBox.Text?.Trim(), text))
            {
                textBox.SetCurrentValue(TextProperty, text);
            }
        }
    }
}
