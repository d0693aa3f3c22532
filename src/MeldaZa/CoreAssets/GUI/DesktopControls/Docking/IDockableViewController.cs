/*
 * Empty interface declaring no members, usable only as a marker type.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Docking
{
    public interface IDockableViewController
    {
    }
}
