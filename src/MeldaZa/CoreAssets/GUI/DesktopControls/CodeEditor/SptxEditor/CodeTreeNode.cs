/*
 * Builds a bindable outline tree from parsed region items. Create converts the items recursively,
 * then gives each node a sibling-indexed UniqueName and a Path made from its ancestors.
 * SynchronizeMetadata copies IsExpanded from an old tree onto a rebuilt one by matching Paths.
 * When there was no old tree, it expands the top-level nodes.
 */
using CoreUtilities;
using Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
  public sealed class CodeTreeNode : NotifyPropertyChangedObjectBase
  {
    private bool isExpanded;
    private bool isSelected;

    public CodeTreeNode()
    {
    }

    public string UniqueName { get; set; }
    public string Name { get; set; }
    public int LineStart { get; set; }
    public bool IsHeader { get; set; }

    public bool IsExpanded
    {
      get { return isExpanded; }
      set { SetProperty(ref isExpanded, value, nameof(IsExpanded)); }
    }

    public bool IsSelected
    {
      get { return isSelected; }
      set { SetProperty(ref isSelected, value, nameof(IsSelected)); }
    }

    public CodeTreeNode Parent { get; set; }
    public string Path { get; set; }
    public RadObservableCollection<CodeTreeNode> Children { get; } = new RadObservableCollection<CodeTreeNode>();
  }

  internal sealed class CodeTreeNodeHelper
  {
    public static IList<CodeTreeNode> Create(List<SptxRegionStrategy.SptxRegionStartStackItem> codeTreeItems)
    {
      var output = codeTreeItems.Select(Convert).ToList();
      TreeHelpers.TraverseDepthFirst(output, x => x.Children, node =>
      {
        IList<CodeTreeNode> souceList = node.Parent != null ? node.Parent.Children : output;
        // The index keeps same-named siblings apart. Example: the second sibling named Foo gets
        // "Foo/1".
        node.UniqueName = string.Format("{0}/{1}", node.Name, souceList.IndexOf(node));

        var parents = TreeHelpers.GetAncestors(node, x => x.Parent);
        // Path joins the ancestors' UniqueNames with '|', so a parent must already be named when
        // its children are visited.
        string nodePath = string.Join("|", parents.Select(a => a.UniqueName));
        node.Path = nodePath;
      });
      return output;
    }

    public static void SynchronizeMetadata(ICollection<CodeTreeNode> currentItems, IList<CodeTreeNode> newItems)
    {
      // ToDictionary throws on duplicate keys, so Paths must be unique across the whole current
      // tree.
      var currentItemsDictionary = currentItems.FlattenHierarchy(x => x.Children).ToDictionary(x => x.Path);
      foreach (var newItem in newItems.FlattenHierarchy(x => x.Children))
      {
        CodeTreeNode currentItem;
        if (currentItemsDictionary.TryGetValue(newItem.Path, out currentItem))
        {
          newItem.IsExpanded = currentItem.IsExpanded;
        }
      }

      // With no previous tree there were no matches, so every top-level node starts expanded.
      if (!currentItems.Any())
      {
        CollectionExtensions2.ForEach(newItems, item =>
        {
          item.IsExpanded = true;
        });
      }
    }

    private static CodeTreeNode Convert(SptxRegionStrategy.SptxRegionStartStackItem treeItem)
    {
      var output = new CodeTreeNode
      {
        Name = treeItem.Name,
        LineStart = treeItem.LineNumber
      };
      // Children are converted first and linked back to this node through Parent.
      foreach (var child in treeItem.Children)
      {
        var outputChild = Convert(child);
        outputChild.Parent = output;
        output.Children.Add(outputChild);
      }

      // A node counts as a header only with two or more children. A lone child is dropped, and
      // everything nested under it goes with it.
      output.IsHeader = output.Children.Count > 1;
      if (output.IsHeader == false)
      {
        output.Children.Clear();
      }

      return output;
    }
  }
}
