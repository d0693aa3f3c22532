using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
	/// <summary>
	/// A set that its readers can query but not change.
	/// </summary>
	public interface IReadOnlyHashSet<T> : IReadOnlyCollection<T>
	{
		bool Contains(T item);
	}
}
