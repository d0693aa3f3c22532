using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Utils
{
    /// <summary>
    /// The saved state of the report explorer: one "path=checked" entry per node, separated by ';'.
    /// </summary>
    internal static class ExplorerConfigurationHelper
    {
        /// <summary>Checks or unchecks the nodes (and the nodes below them) that the configuration lists.</summary>
        public static void ApplyExplorerConfiguration(string configuration, IEnumerable<ReportContentVisibilityOption> options)
        {
            if (string.IsNullOrWhiteSpace(configuration) || options == null)
                return;

            var states = configuration.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => entry.Split('='))
                .Where(parts => parts.Length == 2)
                .GroupBy(parts => parts[0])
                .ToDictionary(g => g.Key, g => g.Last()[1] == "1");

            foreach (var option in options.FlattenHierarchy(o => o.Children))
            {
                if (states.TryGetValue(option.Path(), out bool isChecked))
                    option.IsChecked = isChecked;
            }
        }
    }
}
