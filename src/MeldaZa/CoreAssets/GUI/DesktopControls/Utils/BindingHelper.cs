using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Utils
{
    public static class BindingHelper
    {
        /// <summary>
        /// Pushes the element's bound values to their sources. With
        /// <paramref name="checkValueCommited"/> a value whose source already holds it is skipped.
        /// A <see cref="UnitValueTextBox"/> first reads its text into its unit value; text that is
        /// not a number leaves the source as it is and the binding marked invalid.
        /// </summary>
        public static void UpdateBindingSource(DependencyObject element, bool checkValueCommited)
        {
            if (element == null)
            {
                return;
            }

            if (element is UnitValueTextBox unitValueTextBox && !unitValueTextBox.CommitText())
            {
                return;
            }

            var expressions = new List<BindingExpressionBase>();
            var localValues = element.GetLocalValueEnumerator();
            while (localValues.MoveNext())
            {
                var expression = BindingOperations.GetBindingExpressionBase(element, localValues.Current.Property);
                if (expression != null && (!checkValueCommited || expression.IsDirty))
                {
                    expressions.Add(expression);
                }
            }

            foreach (var expression in expressions)
            {
                expression.UpdateSource();
            }
        }
    }
}
