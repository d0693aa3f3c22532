// Stand-in for Fclp (FluentCommandLineParser): the general ForEach extension the code calls.
using System;
using System.Collections.Generic;

namespace Fclp.Internals.Extensions
{
	public static class UsefulExtension
	{
		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
				action(item);
		}
	}
}
