using System;
using System.Windows.Controls;

namespace MeldaZa.CoreAssets.Wall.Core.Core.App
{
    /// <summary>
    /// Base of the panel views: a user control that passes the binding validation errors of its
    /// elements on through <see cref="BindingValidationOccurred"/>.
    /// </summary>
    public class BaseView : UserControl
    {
        public BaseView()
        {
            AddHandler(System.Windows.Controls.Validation.ErrorEvent, new EventHandler<ValidationErrorEventArgs>(OnValidationError));
        }

        /// <summary>
        /// Raised when a binding in the view adds or removes a validation error.
        /// </summary>
        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;

        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            BindingValidationOccurred?.Invoke(this, e);
        }
    }
}
