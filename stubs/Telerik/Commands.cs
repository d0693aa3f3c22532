// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls / Telerik.Windows.Data): DelegateCommand
// and RadObservableCollection<T>, the two non-visual types the view models use, doing their real work.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
	public class DelegateCommand : ICommand
	{
		private readonly Action<object> execute;
		private readonly Predicate<object> canExecute;

		public DelegateCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
		{
			this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
			this.canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

		// Runs the action without consulting CanExecute (callers check it themselves).
		public void Execute(object parameter) => execute(parameter);

		public void InvalidateCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
	}
}

namespace Telerik.Windows.Data
{
	public class RadObservableCollection<T> : ObservableCollection<T>
	{
		private bool notificationsSuspended;
		private bool changedWhileSuspended;

		public RadObservableCollection()
		{
		}

		public RadObservableCollection(IEnumerable<T> collection)
			: base(collection)
		{
		}

		public void SuspendNotifications() => notificationsSuspended = true;

		public void ResumeNotifications()
		{
			notificationsSuspended = false;
			if (changedWhileSuspended)
			{
				changedWhileSuspended = false;
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		public void AddRange(IEnumerable<T> items)
		{
			if (items == null)
				throw new ArgumentNullException(nameof(items));
			var wasSuspended = notificationsSuspended;
			SuspendNotifications();
			foreach (var item in items)
				Add(item);
			if (!wasSuspended)
				ResumeNotifications();
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (notificationsSuspended)
			{
				changedWhileSuspended = true;
				return;
			}
			base.OnCollectionChanged(e);
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (notificationsSuspended)
				return;
			base.OnPropertyChanged(e);
		}
	}
}
