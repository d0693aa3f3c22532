using App.Support;
using Microsoft.VisualBasic.CompilerServices;

namespace Analysis
{
	[StandardModule]
	internal sealed class MessageRelay
	{
		/// <summary>
		/// Forwards the text to the shared engine's error path, so a call here is expected to throw
		/// rather than return.
		/// </summary>
		private static void RelayMessage(string stroutput)
		{
			MessageHub.LegacyEngineState.ThrowLegacyError(stroutput);
		}
	}
}
