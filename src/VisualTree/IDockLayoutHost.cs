using System;
using System.Windows.Controls;

namespace VisualTree
{
    /// <summary>
    /// A view that can be placed in the docking layout of the main window; binding validation
    /// errors of its elements are passed on to its view model.
    /// </summary>
    public interface IDockLayoutHost
    {
        /// <summary>
        /// Raised when a binding of the view adds or removes a validation error.
        /// </summary>
        event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;
    }
}
