/*
 * One output column: its header title and the binary type of its values.
 */
using System;
using System.Runtime.CompilerServices;

namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
	[Serializable]
	public sealed class OutputField
	{
		public string Title { get; set; }

		internal MatsValueType ValueType { get; set; }

		public OutputField()
		{
		}
	}
}
