/*
 * Picks the logger for a level: LogLevel.None gets the do-nothing NullLogger, and every other
 * level gets a console-writing FileLogger.
 */
using System;
using System.Runtime.CompilerServices;
#nullable enable

namespace Logging
{
	internal sealed class LoggerFactory
	{
		private LoggerFactory()
		{
		}

		public static ILogger2 Create(LogLevel level)
		{
            ILogger2 logger;
			if (level.Equals(LogLevel.None))
			{
				logger = new NullLogger();
			}
			else
			{
				logger = new FileLogger();
			}
			return logger;
		}
	}
}
