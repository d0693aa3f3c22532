/*
 * Untyped observable collection that reports property and collection changes both before and after
 * they happen, and whose notifications can be suspended, checked and resumed silently.
 */
using System.ComponentModel;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
	public interface IObservableCollection : INotifyPropertyChanged, INotifyPropertyChanging,
											 System.Collections.ICollection,
											 INotifyCollectionChanging,
											 System.Collections.Specialized.INotifyCollectionChanged,
											 ISuspendNotifications
	{
		void SilentlyResumeNotifications();

		bool IsNotificationSuspended { get; }
	}
}
