/*
 * Keeps one shared registry that adds three custom levels to the default log4net repository's
 * level map and pairs each application logging level with a log4net level. Callers reach it
 * through Instance, which builds it on first use, and then look levels up with GetLevel.
 */
using System.Collections.Generic;
using log4net;
using log4net.Core;
using MeldaZa.CoreAssets.Logger;

namespace Levels
{
    /// <summary>
    /// Maps the application's logging levels to log4net levels.
    /// </summary>
    internal sealed class LevelRegistry
    {
        private static LevelRegistry s_instance = null;
        private static readonly object s_syncRoot = new object();

        /// <summary>
        /// In log4net a larger number ranks as more severe, so NOTIFY at 50000 sits below Warn
        /// (60000) and above Debug (30000).
        /// </summary>
        private readonly Level m_basicMessage = new Level(100000, "BASIC MESSAGE");
        private readonly Level m_notify = new Level(50000, "NOTIFY");
        private readonly Level m_extendedMessage = new Level(40000, "EXTENDED MESSAGE");
        private readonly Dictionary<LoggingLevel, Level> m_levels = new Dictionary<LoggingLevel, Level>();

        public LevelRegistry()
        {
            // Adding the custom levels to the repository's map lets log4net resolve them by name.
            // This happens once per registry, and EnsureInstance keeps it to one registry.
            LevelMap levelMap = LogManager.GetRepository().LevelMap;
            levelMap.Add(m_notify);
            levelMap.Add(m_extendedMessage);
            levelMap.Add(m_basicMessage);

            m_levels.Add(LoggingLevel.Debug, Level.Debug);
            m_levels.Add(LoggingLevel.Notification, m_notify);
            m_levels.Add(LoggingLevel.Error, Level.Error);
            m_levels.Add(LoggingLevel.Fatal, Level.Fatal);
            m_levels.Add(LoggingLevel.Warning, Level.Warn);
            m_levels.Add(LoggingLevel.ExtendedMessage, m_extendedMessage);
            m_levels.Add(LoggingLevel.BasicMessage, m_basicMessage);
        }

        public static LevelRegistry Instance
        {
            get
            {
                EnsureInstance();
                return s_instance;
            }
        }

        public Level GetLevel(LoggingLevel level)
        {
            // Only the seven levels added in the constructor resolve; any other value throws
            // KeyNotFoundException.
            return m_levels[level];
        }

        public static void EnsureInstance()
        {
            // The outer check skips the lock once the registry exists. The inner check, made under
            // the lock, stops two threads that both saw null from each building a registry and
            // adding the levels to the map twice.
            if (s_instance == null)
            {
                lock (s_syncRoot)
                {
                    if (s_instance == null)
                    {
                        s_instance = new LevelRegistry();
                    }
                }
            }
        }
    }
}
