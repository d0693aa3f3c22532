/*
 * Set that keeps index order, adding bulk insert, replacement that reports success, and positional
 * read access.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
	public interface IOrderedSet<T> : ISet<T>
	{
		bool Replace(T oldItem, T newItem);

		void AddRange(IEnumerable<T> items);

		T this[int index] { get; }
	}
}
