/*
 * Covariant read-only observable list; the redeclared Count hides the ICollection and
 * IReadOnlyList<T> ones, so calls through this type are not ambiguous.
 */
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
	public interface IObservableCollection<out T> : IObservableCollection, INotifyCollectionChanging, IReadOnlyList<T>
	{
		int Count { get; }

		int IndexOf(object item);
	}
}
