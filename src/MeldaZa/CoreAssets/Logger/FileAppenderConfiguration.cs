/*
 * Holds the settings for a file appender: the inherited level list plus a log file name. Both
 * constructors that take values let the base check and copy the levels first, and then require a
 * non-empty file name. The parameterless constructor leaves FileName null and Levels empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// Settings of an appender writing to a file.
    /// </summary>
    [DataContract]
    public sealed class FileAppenderConfiguration : AppenderConfigurationBase
    {
        public FileAppenderConfiguration()
        {
        }

        public FileAppenderConfiguration(string fileName, IEnumerable<LoggingLevel> loggingLevels)
            : base(loggingLevels)
        {
            // The base constructor runs first, so a null level list is reported before a bad file
            // name.
            Guard.RequireNotEmpty(fileName, "fileName", Component.Logger, "{835701FE-B250-4E9D-B191-1F68098ED713}");
            FileName = fileName;
        }

        public FileAppenderConfiguration(string fileName, params LoggingLevel[] loggingLevels)
            : base((IEnumerable<LoggingLevel>)loggingLevels)
        {
            Guard.RequireNotEmpty(fileName, "fileName", Component.Logger, "{824D6804-6A78-49AB-B556-023C7C13BC45}");
            FileName = fileName;
        }

        /// <summary>
        /// Gets the name of the log file.
        /// </summary>
        [DataMember]
        public string FileName { get; private set; }
    }
}
