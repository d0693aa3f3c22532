using System.ComponentModel;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using Telerik.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;

/// <summary>
/// A node of the report explorer's content tree: shows one report option, which the user can
/// check or uncheck when the node is checkable.
/// </summary>
public class ReportContentVisibilityOption : INotifyPropertyChanged
{
    private bool isExpanded;

    public ReportContentVisibilityOption(Option option, string name, ReportContentVisibilityOption? parent = null, bool isHeader = false)
    {
        DocumentOption = option;
        Name = name;
        Parent = parent;
        IsHeader = isHeader;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>The report option the node shows.</summary>
    public Option DocumentOption { get; }

    public string Name { get; }

    public ReportContentVisibilityOption? Parent { get; }

    /// <summary>True for a grouping node that has a heading but no table of its own.</summary>
    public bool IsHeader { get; }

    public RadObservableCollection<ReportContentVisibilityOption> Children { get; } = new RadObservableCollection<ReportContentVisibilityOption>();

    public bool IsCheckable { get; protected set; } = true;

    /// <summary>False when the model has nothing for the option.</summary>
    public bool IsEnabled
    {
        get => DocumentOption.IsEnabled;
        set
        {
            DocumentOption.IsEnabled = value;
            OnPropertyChanged(nameof(IsEnabled));
        }
    }

    /// <summary>True when the option is written into the report.</summary>
    public bool IsChecked
    {
        get => DocumentOption.IsChecked;
        set
        {
            DocumentOption.IsChecked = value;
            OnPropertyChanged(nameof(IsChecked));
        }
    }

    public bool IsExpanded
    {
        get => isExpanded;
        set
        {
            isExpanded = value;
            OnPropertyChanged(nameof(IsExpanded));
        }
    }

    /// <summary>Expands this node and every node above it, so the node can be seen.</summary>
    public void Expand()
    {
        IsExpanded = true;
        Parent?.Expand();
    }

    /// <summary>Collapses the node when the model has nothing for it.</summary>
    public void ApplyExpansion()
    {
        if (!IsEnabled)
        {
            IsExpanded = false;
        }
    }

    /// <summary>Tells the view the enabled and checked state again, after the option was changed directly.</summary>
    public void RaiseOptionStateChanged()
    {
        OnPropertyChanged(nameof(IsEnabled));
        OnPropertyChanged(nameof(IsChecked));
    }

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
