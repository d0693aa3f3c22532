/*
 * Holds the settings for a console appender, which carry only the inherited level list. The
 * parameterless constructor leaves Levels empty. The other two pass their levels to the base
 * constructor that null-checks the levels and copies them into a new collection.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// Settings of an appender writing to the console.
    /// </summary>
    [DataContract]
    public sealed class ConsoleAppenderConfiguration : AppenderConfigurationBase
    {
        public ConsoleAppenderConfiguration()
        {
        }

        public ConsoleAppenderConfiguration(IEnumerable<LoggingLevel> loggingLevels)
            : base(loggingLevels)
        {
        }

        public ConsoleAppenderConfiguration(params LoggingLevel[] loggingLevels)
            : base((IEnumerable<LoggingLevel>)loggingLevels)
        {
        }
    }
}
