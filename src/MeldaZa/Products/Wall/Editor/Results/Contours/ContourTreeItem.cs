/*
 * Represents one node in the contour results tree: either a header that groups items, or an item
 * that identifies a result by Type, Selected and SubSelection. Nodes link upward through Parent
 * and downward through Children. The parent chain drives the title path, the unit lookup and
 * ancestor expansion, while the child collection is walked recursively to enable or disable a
 * subtree. Each node also holds a list of warning messages and a flag that shows them.
 * CreateHeader and CreateItem build instances and set the privately settable title, header flag
 * and foreground brush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using App.Geometry;
using ContourEngine;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.UnitSets;

namespace MeldaZa.Products.Wall.Editor.Results.Contours
{
  internal sealed class ContourTreeItem : NotifyPropertyChangedObjectBase
  {
    private bool isEnabled = true;
    private bool isExpanded;
    private bool isSelected;
    private bool areWarningsVisible;

    private readonly Telerik.Windows.Data.RadObservableCollection<ContourTreeItem> children = new();

    private readonly Telerik.Windows.Data.RadObservableCollection<MessageDataItem> warnings = new();

    public Telerik.Windows.Data.RadObservableCollection<ContourTreeItem> Children => this.children;

    public Telerik.Windows.Data.RadObservableCollection<MessageDataItem> Warnings => this.warnings;

    public bool AreWarningsVisible
    {
      get
      {
        return areWarningsVisible;
      }

      set
      {
        this.SetProperty(ref areWarningsVisible, value);
      }
    }

    private static readonly System.Windows.Media.Brush itemBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 112, 213));

    private bool allowDeforming = true;

    private int selected = 13;

    /// <summary>
    /// AllowDeforming and Selected use plain setters and raise no change notification, unlike the
    /// bound flags that go through SetProperty.
    /// </summary>
    public bool AllowDeforming
    {
      get
      {
        return this.allowDeforming;
      }

      set
      {
        this.allowDeforming = value;
      }
    }

    public PointAxis DeformationDirection { get; set; }

    internal Enum? Unit { get; set; }

    public ContourTreeItem Parent { get; set; }

    public int Selected
    {
      get
      {
        return this.selected;
      }

      set
      {
        this.selected = value;
      }
    }

    public Enum? SubSelection { get; set; }

    public ContourSelectionType Type { get; set; }

    public string Title { get; private set; }

    public bool IsHeader { get; private set; }

    public bool IsEnabled
    {
      get
      {
        return isEnabled;
      }

      set
      {
        this.SetProperty(ref isEnabled, value);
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
        this.SetProperty(ref isExpanded, value);
      }
    }

    public System.Windows.Media.Brush ForegroundColor { get; private set; }

    public bool IsSelected
    {
      get
      {
        return isSelected;
      }

      set
      {
        this.SetProperty(ref isSelected, value);
      }
    }

    public string GetTitlePath()
    {
      // Joins titles from the root down to this node with " - ". For non-headers it appends the
      // symbol of the nearest unit found up the chain; for example, header "A" above item "B"
      // gives "A - B (symbol)", or "A - B" when no node sets a unit.
      string path = string.Join(" - ", this.GetAncestorPath().Select(item => item.Title));

      Enum? unit = this.FindUnit();
      if (!IsHeader && unit != null)
      {
        string symbol = UnitSymbolProvider.GetUnitSymbol(unit).Symbol;

        return $"{path} ({symbol})";
      }

      return path;
    }

    /// <summary>
    /// Applies the flag to this node and to its whole subtree, depth-first; collapsing happens
    /// after the children are handled, and only when disabling with collapseOnDisable set.
    /// </summary>
    public void SetChildrenEnabled(bool enabled, bool collapseOnDisable)
    {
      IsEnabled = enabled;
      this.Children.ForEach(child => child.SetChildrenEnabled(enabled, collapseOnDisable));

      if (collapseOnDisable && !enabled)
      {
        IsExpanded = false;
      }
    }

    /// <summary>
    /// Expands every ancestor but not this node itself, so this node becomes visible in the tree.
    /// </summary>
    public void ExpandAncestors()
    {
      ContourTreeItem? parent = this.Parent;
      while (parent != null)
      {
        parent.IsExpanded = true;

        parent = parent.Parent;
      }
    }

    public IList<ContourTreeItem> GetAncestorPath()
    {
      List<ContourTreeItem> lst = new List<ContourTreeItem>();
      ContourTreeItem? parent = this.Parent;
      while (parent != null)
      {
        lst.Add(parent);

        parent = parent.Parent;
      }

      // Parents were collected nearest first, so reversing gives root-first order before this node
      // is appended; for example, root A, parent B and node C yield [A, B, C].
      lst.Reverse();
      lst.Add(this);

      return lst;
    }

    /// <summary>
    /// Returns this node's Unit, or else the first non-null Unit going up through the parents, or
    /// null when no node sets one.
    /// </summary>
    public Enum? FindUnit()
    {
      Enum? unit = this.Unit;

      ContourTreeItem? parent = this.Parent;
      while (unit == null && parent != null)
      {
        unit = parent.Unit;

        parent = parent.Parent;
      }

      return unit;
    }

    public void ClearWarnings()
    {
      if (this.Warnings.Any())
      {
        this.Warnings.Clear();
      }

      this.AreWarningsVisible = false;
    }

    public bool IsSameItem(ContourTreeItem? other)
    {
      if (other == null)
      {
        return false;
      }

      if (this == other)
      {
        return true;
      }

      // Headers can be only updated in parent-child relationship
      if (IsHeader)
      {
        return false;
      }

      // Non-header items match by content rather than identity, so a rebuilt item with equal
      // Selected, Type, SubSelection and Title counts as the same; object.Equals handles boxed
      // enum values and nulls.
      return this.Selected == other.Selected && this.Type == other.Type && object.Equals(this.SubSelection, other.SubSelection) && string.Equals(this.Title, other.Title);
    }

    public static ContourTreeItem CreateHeader(string title, bool isExpanded = false)
    {
      return new()
             {
               Title = title,
               IsHeader = true,
               IsExpanded = isExpanded,

               ForegroundColor = Brushes.Black
             };
    }

    public static ContourTreeItem CreateItem(string title, ContourSelectionType type, Enum? subSelection, int selected, bool allowDeforming = true, PointAxis deformationDirection = PointAxis.None)
    {
      return new()
             {
               Title = title,
               IsExpanded = false,
               IsHeader = false,
               Type = type,
               Selected = selected,
               SubSelection = subSelection,

               ForegroundColor = itemBrush,

               AllowDeforming = allowDeforming,
               DeformationDirection = deformationDirection
             };
    }
  }
}
