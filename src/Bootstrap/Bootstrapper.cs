/*
 * Declares an internal entry class whose static Start method has an empty body.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Bootstrap
{
	internal sealed class Bootstrapper
	{
		private static void Start(string[] args)
		{
		}
	}
}
