#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Support;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace DesignAnalysis
{
	[StandardModule]
	internal sealed class MessageRelay
	{
		/// <summary>
		/// Passes the text on to LegacyEngineState.ThrowLegacyError.
		/// </summary>
		private static void RaiseError(string a)
		{
			LegacyEngineState.ThrowLegacyError(a);
		}
	}
}
