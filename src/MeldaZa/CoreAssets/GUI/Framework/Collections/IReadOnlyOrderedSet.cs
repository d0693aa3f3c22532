/*
 * Read-only hash set that also allows reading items by index.
 */
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
	public interface IReadOnlyOrderedSet<T> : IReadOnlyHashSet<T>
	{
		T this[int index] { get; }
	}
}
