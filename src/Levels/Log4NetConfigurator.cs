/*
 * Rebuilds the root logger of the default log4net repository from a list of appender
 * configurations. Configure marks the repository unconfigured, removes every root appender, resets
 * the root level, then builds one appender per configuration. Each appender gets level filters, a
 * shared pattern layout and activation before it is attached. Adding filters can lower the root
 * level so that every listed level passes the root.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CoreUtilities;
using Failures;
using Internal;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Logger;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Util;

namespace Levels
{
    internal sealed class Log4NetConfigurator : IConfigurator
    {
        private readonly Hierarchy hierarchy;

        public Log4NetConfigurator()
        {
            // Called before any level lookup, because Configure and the filter code read
            // LevelRegistry.Instance.
            LevelRegistry.EnsureInstance();
            hierarchy = (Hierarchy)LogManager.GetRepository();
        }

        public void Configure(IEnumerable<AppenderConfigurationBase> appenderConfigurations)
        {
            Guard.RequireNotNull(appenderConfigurations, nameof(appenderConfigurations), Component.LoggerLog4Net, "{09355B09-22D1-43F7-AB94-5CAFC1CA7042}");
            
            // The flag stays false until every appender is added; if building an appender throws,
            // the repository is left marked unconfigured.
            hierarchy.Configured = false;

            RemoveAllAppenders();
            
            // Starts from the BasicMessage level on every call, so levels lowered by an earlier
            // Configure do not carry over; the filter loop may then lower it again.
            hierarchy.Root.Level = LevelRegistry.Instance.GetLevel(LoggingLevel.BasicMessage);
            
            foreach (var appenderConfiguration in appenderConfigurations)
            {
                AddAppender(appenderConfiguration);
            }

            hierarchy.Configured = true;
        }
        
        private void RemoveAllAppenders()
        {
            hierarchy.Root.RemoveAllAppenders();
        }

        private void AddAppender(AppenderConfigurationBase appenderConfiguration)
        {
            var appender = CreateAppender(appenderConfiguration);
           
            // Filters are added before ActivateOptions so the appender is activated with its full
            // filter chain.
            AppendFiltersFromConfiguration(appenderConfiguration, appender);
 
            appender.Layout = CreateLayout();
            appender.ActivateOptions();

            hierarchy.Root.AddAppender(appender);
        }
        
        private static AppenderSkeleton CreateAppender(AppenderConfigurationBase appenderConfiguration)
        {
            AppenderSkeleton appender = null;

            var fileAppenderConfiguration = appenderConfiguration as FileAppenderConfiguration;
            if (fileAppenderConfiguration != null)
            {
                appender = CreateFileAppender(fileAppenderConfiguration);
            }
            
            // This test runs after the file test, so a configuration that matched both would end
            // with a console appender.
            if (appenderConfiguration is ConsoleAppenderConfiguration)
            {
                appender = CreateConsoleAppender();
            }

            // A configuration of any other type throws a configuration error whose message is the
            // configuration's type name.
            if (appender == null)
            {
                throw new Internal.ComponentException(appenderConfiguration.GetType().Name, "{5d3cc038-bace-4cec-983c-18d173fc3cf7}", Component.LoggerLog4Net, Failures.ErrorCode.Configuration);
            }

            return appender;
        }
        
        private void AppendFiltersFromConfiguration(AppenderConfigurationBase appenderConfiguration, AppenderSkeleton appender)
        {
            // Each listed level adds an accepting match filter; the closing DenyAllFilter then
            // drops every event that matched none of them. An empty Levels list gives an appender
            // that writes nothing.
            foreach (var level in appenderConfiguration.Levels)
            {
                var logLevel = LevelRegistry.Instance.GetLevel(level);

                appender.AddFilter(new LevelMatchFilter {LevelToMatch = logLevel, AcceptOnMatch = true});

                // Based on below quote from:
                // http://logging.apache.org/log4net/release/faq.html
                // "If you are using multiple logging levels (ERROR, INFO, DEBUG) the root logger
                // should be set to the lowest level (DEBUG)."
                if (hierarchy.Root.Level.Value > logLevel.Value)
                {
                    hierarchy.Root.Level = logLevel;
                }
            }

            appender.AddFilter(new DenyAllFilter());
        }

        private static PatternLayout CreateLayout()
        {
            var patternLayout = new PatternLayout
                           {
                               ConversionPattern = "%date [%thread] %-5level %tracking_guid - %message%newline%exception", 
                               IgnoresException = false
                           };

            // The custom converter must be registered before ActivateOptions parses the pattern,
            // or %tracking_guid would not be recognised.
            patternLayout.AddConverter(new ConverterInfo { Name = "tracking_guid", Type = typeof(TrackingGuidConverter) });

            patternLayout.ActivateOptions();

            return patternLayout;
        }

        private static ConsoleAppender CreateConsoleAppender()
        {
            return new ConsoleAppender();
        }

        private static AppenderSkeleton CreateFileAppender(FileAppenderConfiguration configuration)
        {
            // Appends to an existing file; MinimalLock holds the file lock only while each event
            // is written.
            return new FileAppender
                   {
                       File = configuration.FileName, 
                       AppendToFile = true, 
                       LockingModel = new FileAppender.MinimalLock()
                   };
        }
    }
}
