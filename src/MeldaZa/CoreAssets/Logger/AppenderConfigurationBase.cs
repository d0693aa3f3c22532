using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// Base settings shared by all the log appenders.
    /// </summary>
    [DataContract]
    public abstract class AppenderConfigurationBase
    {
        protected AppenderConfigurationBase()
        {
            // Starts with no levels, so the appender handles none until levels are added.
            Levels = new Collection<LoggingLevel>();
        }

        protected AppenderConfigurationBase(IEnumerable<LoggingLevel> levels)
        {
            // Rejects a null level list, with a fixed identifier for the failure.
            Guard.RequireNotNull(levels, "levels", Component.Logger, "{AC7B394B-F205-4242-98D5-3923BBC653C9}");
            // Copies the levels into a new list, so later changes to the caller's sequence do not
            // reach the appender.
            Levels = new Collection<LoggingLevel>(levels.ToList());
        }

        /// <summary>
        /// Gets the logging levels handled by the appender.
        /// </summary>
        [DataMember]
        public Collection<LoggingLevel> Levels { get; private set; }
    }
}
