using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;

/// <summary>Tree operations of the report explorer nodes.</summary>
public static class ReportContentVisibilityOptionExtensions
{
    /// <summary>The names from the top node down to this one, separated by '/'.</summary>
    public static string Path(this ReportContentVisibilityOption option)
    {
        var names = new List<string>();
        for (var node = option; node != null; node = node.Parent)
        {
            names.Insert(0, node.Name);
        }
        return string.Join("/", names);
    }

    /// <summary>Sets the expanded, checked and enabled state of the node and of every node below it.</summary>
    public static void RecursiveResetVisibilityOptions(this ReportContentVisibilityOption option, bool isExpanded, bool isChecked, bool isEnabled)
    {
        option.IsExpanded = isExpanded;
        option.IsChecked = isChecked;
        option.IsEnabled = isEnabled;
        foreach (var child in option.Children)
        {
            child.RecursiveResetVisibilityOptions(isExpanded, isChecked, isEnabled);
        }
    }

    /// <summary>
    /// Makes the enabled state of the node's option follow its children again, after the children
    /// changed (a parent is enabled when any child is).
    /// </summary>
    public static void ClearNavigationParents(this ReportContentVisibilityOption option)
    {
        option.DocumentOption?.ResetNavigationOptions();
    }

    /// <summary>Updates the enabled state of the option and of every option above it from their children.</summary>
    public static void ResetNavigationOptions(this Option option)
    {
        for (var o = option; o != null; o = o.Parent)
        {
            o.UpdateIsEnabled();
        }
    }
}
