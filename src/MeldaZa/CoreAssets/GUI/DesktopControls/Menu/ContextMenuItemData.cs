using System.Windows.Input;
using MeldaZa.CoreAssets.GUI.Framework.Items;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Menu
{
    /// <summary>
    /// Header, command and icon of one context menu item.
    /// </summary>
    public class ContextMenuItemData : ContextMenuItemBase, IContextMenuItemData
    {
        public ContextMenuItemData(string header)
        {
            Header = header;
        }

        public ICommand Command { get; set; }
    }
}
