/*
 * A node in the project-data tree, either a bold header or an italic, tinted entry that points to
 * a data panel. The two constructors set the styling and whether the node is a header. Selection
 * and expansion changes notify the view.
 */
using System;
using System.Windows;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.ViewModels.Dto;

internal sealed class ProjectDataTreeItem : NotifyPropertyChangedObjectBase
{
    /// <summary>
    /// One fully opaque shared brush is used for all panel entries.
    /// </summary>
    private static readonly Brush ItemsBrush = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 0, 112, 213));

    private bool isSelected;

    /// <summary>
    /// Nodes start expanded, so the tree opens fully.
    /// </summary>
    private bool isExpanded = true;

    public RadObservableCollection<ProjectDataTreeItem> Children { get; } = new RadObservableCollection<ProjectDataTreeItem>();

    public bool IsEnabled { get; set; } = true;

    public bool IsHeader { get; }

    public string Name { get; }

    public Enum PanelType { get; }

    public IProjectDataPanel Panel { get; }

    /// <summary>
    /// These setters raise no change notification, so changing them after the node is bound may not
    /// reach the view.
    /// </summary>
    public FontWeight FontWeight { get; set; }

    public FontStyle FontStyle { get; set; }

    public Brush ForegroundColor { get; set; }

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            // Notification fires only on a real change, which avoids redundant updates when the
            // tree control writes back the same value.
            if (isSelected != value)
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    public bool IsExpanded
    {
        get
        {
            return isExpanded;
        }
        set
        {
            if (isExpanded != value)
            {
                isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }
    }

    /// <summary>
    /// Header nodes have no panel or panel type, and are the only nodes with IsHeader set to true.
    /// </summary>
    public ProjectDataTreeItem(string header)
    {
        Name = header ?? throw new ArgumentNullException("header");
        PanelType = null;
        ForegroundColor = Brushes.Black;
        FontWeight = FontWeights.SemiBold;
        FontStyle = FontStyles.Normal;
        IsHeader = true;
    }

    /// <summary>
    /// The panel is required here but panelType may be null.
    /// </summary>
    public ProjectDataTreeItem(string header, Enum panelType, IProjectDataPanel panel)
    {
        Name = header ?? throw new ArgumentNullException("header");
        PanelType = panelType;
        Panel = panel ?? throw new ArgumentNullException("panel");
        FontWeight = FontWeights.Normal;
        ForegroundColor = ItemsBrush;
        FontStyle = FontStyles.Italic;
    }
}
