using System;
using System.Collections.Generic;
using System.Linq;
using DocumentNavigation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using Telerik.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Utils
{
    /// <summary>
    /// The content tree of a report explorer: one node per report option, made by the derived
    /// tree, with the top-level nodes in Items.
    /// </summary>
    public abstract class ContentItemsBase<T> where T : ReportContentVisibilityOption
    {
        protected ContentItemsBase(ReportVariant variant)
        {
            Type = variant;
        }

        /// <summary>Which explorer the tree belongs to.</summary>
        public ReportVariant Type { get; }

        public RadObservableCollection<T> Items { get; } = new RadObservableCollection<T>();

        public abstract T CreateOption(Option option, string optionName, T? parent = null, bool isHeader = false);

        /// <summary>Makes the node of an option and puts it under its parent, or at the top.</summary>
        protected T AddOption(Option option, string optionName, T? parent, bool isHeader = false)
        {
            T item = CreateOption(option, optionName, parent, isHeader);
            if (parent == null)
            {
                Items.Add(item);
            }
            else
            {
                parent.Children.Add(item);
            }
            return item;
        }

        /// <summary>The per-combination nodes can be used only when there are combinations.</summary>
        protected void EnableIfAnyCombination(int combinationCount, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                item.IsEnabled = combinationCount > 0;
            }
        }
    }

    public static class ReportOptionsHelper
    {
        /// <summary>Checks the option, everything below it and every option above it.</summary>
        public static void CheckOption(Option option)
        {
            option.Visible(true);
            for (Option parent = option.Parent; parent != null; parent = parent.Parent)
            {
                parent.IsChecked = true;
            }
        }

        /// <summary>
        /// True when the nodes still match the options: the same number of children under each,
        /// with the labels the label function gives.
        /// </summary>
        public static bool NodesMatchOptions(IList<Option> options, IList<ReportContentVisibilityOption> items, Func<int, string> label)
        {
            if (options.Count != items.Count)
            {
                return false;
            }
            for (int i = 0; i < options.Count; i++)
            {
                if (options[i].Children.Count != items[i].Children.Count)
                {
                    return false;
                }
                for (int q = 0; q < items[i].Children.Count; q++)
                {
                    if (!string.Equals(items[i].Children[q].Name, label(q), StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
