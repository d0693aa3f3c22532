/*
 * Validated view model offering error-state queries, per-property error lookup and checks,
 * refreshing and clearing errors, forwarding of WPF binding validation errors, and an
 * ErrorsChanged event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.Framework
{
	public interface IViewModelWithValidation<out TView> : INotifyPropertyChanged, IViewModel<TView>, IViewModel
		where TView : IView
	{
		bool HasErrors { get; }

		bool IsValid { get; }

		void RefreshErrors();

		IEnumerable GetErrors(string propertyName);

		void HandleBindingValidationError(ValidationErrorEventArgs e);

		bool CheckIfPropertyHasErrors(string propertyName);

		void ClearErrors();

		event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
	}
}
