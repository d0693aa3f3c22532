/*
 * Extends ITreeItemData with settable visibility and enabled flags for items.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Tree
{
    public interface IHideableTreeItemData : ITreeItemData
    {
        bool IsVisible { get; set; }

        bool IsEnabled { get; set; }
    }
}
