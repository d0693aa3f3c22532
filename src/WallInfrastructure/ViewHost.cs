/*
 * Hosts a lazily created panel view and acts as its data context, creating and wiring the view the
 * first time View is read. Validation errors the view raises are passed to
 * HandleBindingValidationError only while EnableBindingValidationErrorsHandling is true, and it
 * starts false.
 */
using System;
using System.Windows.Controls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace WallInfrastructure
{
	internal sealed class ViewHost<TView> : NotifyPropertyChangedObjectWithValidation, IViewHost<TView> where TView : IPanelView
	{
		#region Constructors: Protected

		protected ViewHost (Lazy<TView> uiLazy)
		{
			_uiLazy = uiLazy;
		}

		#endregion

		#region Public Properties

		public TView View
		{
			// The first read creates the view and attaches it once; later reads skip attaching
			// because the value already exists.
			get
			{
				if (!_uiLazy.IsValueCreated)
				{
					TView uiObject = _uiLazy.Value;
					AttachView (uiObject);
				}

				return _uiLazy.Value;
			}
		}

		public bool IsViewCreated => _uiLazy.IsValueCreated;

		public bool EnableBindingValidationErrorsHandling
		{
			get { return _enableBindingValidationErrorsHandling; }
			set
			{
				if (_enableBindingValidationErrorsHandling != value)
				{
					_enableBindingValidationErrorsHandling = value;
					RaisePropertyChanged (nameof (EnableBindingValidationErrorsHandling));
				}
			}
		}

		#endregion

		#region Protected methods

		protected void WarnIfViewMissing ()
		{
			// Reading View here creates and attaches the view if it does not exist yet.
			if (View == null)
			{
				Console.WriteLine ("View not initialized");
			}
		}

		protected void OnViewCreated ()
		{
		}

		/// <summary>
		/// Makes this host the view's DataContext and subscribes to its validation events; a null
		/// view throws before either step.
		/// </summary>
		protected void AttachView (TView view)
		{
			if (view == null)
			{
				throw new ArgumentNullException (nameof (view));
			}

			view.DataContext = this;
			view.BindingValidationOccurred += OnViewOnBindingValidationOccurred;
		}

		/// <summary>
		/// Only unsubscribes the validation handler and leaves the DataContext set by AttachView in
		/// place. A view that was never created stays uncreated.
		/// </summary>
		protected void DetachView ()
		{
			if (_uiLazy.IsValueCreated)
			{
				_uiLazy.Value.BindingValidationOccurred -= OnViewOnBindingValidationOccurred;
			}
		}

		#endregion

		#region Private methods

		private void OnViewOnBindingValidationOccurred (object sender, ValidationErrorEventArgs e)
		{
			if (EnableBindingValidationErrorsHandling)
			{
				HandleBindingValidationError (e);
			}
		}

		#endregion

		#region Fields

		private readonly Lazy<TView> _uiLazy;
		private bool _enableBindingValidationErrorsHandling;

		#endregion
	}
}
