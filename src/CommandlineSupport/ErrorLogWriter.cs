/*
 * Writes solver and validation messages to a log file beside the command-line output file. The log
 * path comes from the output path, so the executor can find the same file and delete it before a
 * run.
 */
using System;
using System.IO;
using CoreUtilities;
using Failures;
using Logging2;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace CommandlineSupport
{
	internal static class ErrorLogWriter
	{
		/// <summary>
		/// Does nothing when the text or the path is empty or whitespace. Any failure, for example
		/// a locked file, is logged and printed to the console instead of being rethrown.
		/// </summary>
		public static void WriteErrorLog(string path, string text)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(text))
				{
					if (!string.IsNullOrWhiteSpace(path))
					{
						string path2 = ErrorLogWriter.GetErrorLogPath(path);
						using (TextWriter textWriter = new StreamWriter(File.OpenWrite(path2)))
						{
							textWriter.WriteLine(text);
							textWriter.Flush();
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogService.LogError2(ex);
				ConsoleLog.WriteError(StringExtensions.Localize(Strings.StringFailedToExecuteProject) + ExceptionFormatter.Format(ex), true);
			}
		}

		/// <summary>
		/// Keeps the folder, drops the extension and appends " - error.log": an output path of
		/// C:\p\wall.txt gives C:\p\wall - error.log.
		/// </summary>
		public static string GetErrorLogPath(string path)
		{
			return Path.Combine(new string[]
			{
				Path.GetDirectoryName(path),
				Path.GetFileNameWithoutExtension(path) + " - error.log"
			});
		}
	}
}
