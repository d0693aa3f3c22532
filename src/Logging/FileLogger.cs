/*
 * Writes log lines to the console with a timestamp and heap-memory figures. The format is built
 * from two resource strings around the indent level, which is static and so shared by every
 * instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
#nullable enable

namespace Logging
{
	internal sealed class FileLogger : ILogger2
	{

		private static ushort indent;
		private const ushort MaxIndent = 128;
		private const ushort MinIndent = 1;
		private readonly ResourceManager resourceManager;
		private readonly string entryFormatPrefix;
		private readonly string entryFormatSuffix;
		private long lastTotalMemory;

		public FileLogger()
		{
			// Resets the shared indent, so creating a logger in the middle of nesting restarts the
			// depth at 1.
			indent = 1;
			resourceManager = new ResourceManager("MeldaZa.Kernel.CoreAssets.Operation.Logger.Properties.Resources", Assembly.GetExecutingAssembly());
			entryFormatPrefix = resourceManager.GetString("logEntryFormatPart1", CultureInfo.CurrentCulture);
			entryFormatSuffix = resourceManager.GetString("logEntryFormatPart2", CultureInfo.CurrentCulture);
		}

		private static ushort Indent
		{
			get
			{
				return indent;
			}
			// Out-of-range values are dropped without notice, so decrementing from 1 or
			// incrementing past 128 leaves the level unchanged.
			set
			{
				if (value >= MinIndent && value <= MaxIndent)
				{
					indent = value;
				}
			}
		}

		public void Write(string message)
		{
			if (!string.IsNullOrEmpty(message))
			{
				var now = DateTime.Now;
				var indentText = Indent.ToString(CultureInfo.InvariantCulture);
				var format = entryFormatPrefix + indentText + entryFormatSuffix;
				var totalMemory = GC.GetTotalMemory(false);
				// Change since the last logged entry; the first entry reports the whole total
				// because the field starts at 0.
				var memoryDelta = totalMemory - this.lastTotalMemory;
				Console.WriteLine(
					format, new object[]
					{
						now.ToString(), now.Millisecond, totalMemory, memoryDelta, " ", message
					});
				this.lastTotalMemory = totalMemory;
			}
		}
		
		public void WriteDebug(string message) => this.Write(message);

		public void WriteInfo(string message) => this.Write(message);

		public void WriteError(string message) => this.Write(message);

		/// <summary>
		/// IndentIn writes before raising the level and IndentOut lowers it before writing, so
		/// matching "&gt;" and "&lt;" lines print at the same level.
		/// </summary>
		public void IndentIn(string message)
		{
			this.Write(">" + message);
			Indent++;
		}

		public void IndentOut(string message)
		{
			Indent--;
			this.Write("<" + message);
		}
	}
}
