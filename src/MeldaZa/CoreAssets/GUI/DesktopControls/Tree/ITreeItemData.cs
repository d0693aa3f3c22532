namespace MeldaZa.CoreAssets.GUI.DesktopControls.Tree
{
    /// <summary>
    /// An item of a tree or a context menu.
    /// </summary>
    public interface ITreeItemData
    {
    }
}
