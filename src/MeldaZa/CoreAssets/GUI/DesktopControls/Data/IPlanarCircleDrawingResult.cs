/*
 * Empty interface extending IDrawingResult and declaring no members of its own.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IPlanarCircleDrawingResult : IDrawingResult
    {
    }
}
