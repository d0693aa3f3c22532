using MeldaZa.CoreAssets.GUI.Framework.Items;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Tree
{
    /// <summary>
    /// A tree item with a header.
    /// </summary>
    public class TreeItem : ContextMenuItemBase, ITreeItemData
    {
        public TreeItem(string header)
        {
            Header = header;
        }
    }
}
