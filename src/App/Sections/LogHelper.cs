#pragma warning disable
using App.Support;
using global::Microsoft.VisualBasic.CompilerServices;

namespace App.Sections
{
	[StandardModule]
	internal sealed class LogHelper
	{
		/// <summary>
		/// Passes the message on to LegacyEngineState.ThrowLegacyError.
		/// </summary>
		private static void RaiseLegacyError(string message)
		{
			LegacyEngineState.ThrowLegacyError(message);
		}
	}
}
