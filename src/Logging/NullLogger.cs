/*
 * Implements ILogger2 with empty method bodies, so every log call is discarded; LoggerFactory
 * hands it out for LogLevel.None.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Logging
{
	internal sealed class NullLogger : ILogger2
	{
		public NullLogger()
		{
		}

		public void Write(string message)
		{
		}

		public void WriteDebug(string message)
		{
		}

		public void WriteInfo(string message)
		{
		}

		public void WriteError(string message)
		{
		}

		public void IndentIn(string message)
		{
		}

		public void IndentOut(string message)
		{
		}
	}
}
