using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
	/// <summary>
	/// A hash set its owner fills and hands out as <see cref="IReadOnlyHashSet{T}"/>.
	/// </summary>
	public class ReadOnlyHashSet<T> : HashSet<T>, IReadOnlyHashSet<T>
	{
		public ReadOnlyHashSet()
		{
		}

		public ReadOnlyHashSet(IEnumerable<T> items)
			: base(items)
		{
		}
	}
}
