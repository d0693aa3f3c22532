/*
 * View that raises WPF binding validation events to its listeners.
 */
using System.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.Framework
{
	public interface IViewWithValidation : IView
	{
		event System.EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;
	}
}
