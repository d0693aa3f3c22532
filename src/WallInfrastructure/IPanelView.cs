using System;
using System.Windows.Controls;

namespace WallInfrastructure
{
	/// <summary>
	/// A view shown by a view model: its DataContext is the view model, and binding validation
	/// errors are passed on to it.
	/// </summary>
	public interface IPanelView
	{
		object DataContext { get; set; }

		/// <summary>
		/// Raised when a binding of the view adds or removes a validation error.
		/// </summary>
		event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;
	}
}
