/*
 * Places docked panes at left, right, bottom, or in the document area.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Docking
{
    public enum DockPositionType
    {
        Left,
        Right,
        Bottom,
        Document
    }
}
