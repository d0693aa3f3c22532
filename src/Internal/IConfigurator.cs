/*
 * Logging configurator contract that takes a sequence of appender configurations.
 */
using System.Collections.Generic;

using MeldaZa.CoreAssets.Logger;

namespace Internal
{
    internal interface IConfigurator
    {
        void Configure(IEnumerable<AppenderConfigurationBase> appenders);
    }
}
