using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Data
{
    /// <summary>
    /// One node of the report content tree: a section the user can check, which the model can
    /// enable or disable. A section is written when it and all its parents are enabled and checked.
    /// </summary>
    public class Option
    {
        private readonly List<Option> children = new List<Option>();

        public Option(string bookmarkName = null)
        {
            BookmarkName = bookmarkName;
        }

        public Option(Option parent, string bookmarkName)
            : this(bookmarkName)
        {
            Parent = parent;
            parent?.children.Add(this);
        }

        public string BookmarkName { get; }

        public Option Parent { get; private set; }

        public List<Option> Children => children;

        /// <summary>Set from the model: false when the model has nothing for this section.</summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>Set by the user: false when the section is left out of the report.</summary>
        public bool IsChecked { get; set; } = true;

        public bool IsSet() => IsEnabled && IsChecked;

        /// <summary>True when this option and every parent are enabled and checked.</summary>
        public bool IsIncluded()
        {
            for (Option o = this; o != null; o = o.Parent)
            {
                if (!o.IsSet())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>True when this option or any option below it is included.</summary>
        public bool AnyIncluded() => IsIncluded() || children.Any(c => c.AnyIncluded());

        public bool IsContentUsed() => AnyIncluded();

        /// <summary>Checks or unchecks this option and everything below it.</summary>
        public void Visible(bool visible)
        {
            IsChecked = visible;
            foreach (Option child in children)
            {
                child.Visible(visible);
            }
        }

        /// <summary>Enables or disables this option and everything below it.</summary>
        public void SetIsEnabled(bool enabled)
        {
            IsEnabled = enabled;
            foreach (Option child in children)
            {
                child.SetIsEnabled(enabled);
            }
        }

        /// <summary>A parent is enabled when any of its children is.</summary>
        public void UpdateIsEnabled()
        {
            if (children.Count > 0)
            {
                IsEnabled = children.Any(c => c.IsEnabled);
            }
        }
    }

    public enum ReportFileFormat
    {
        Pdf,
        Word,
        Text,
        Excel,
        Csv,
        Debug,
    }

    public enum LoadCombinationKind
    {
        Service,
        Ultimate,
    }
}
