/*
 * Sealed pane viewport that only passes its core to the base constructor.
 */
namespace DockedViewports
{
  public sealed class FloatingPaneViewport : DockedViewports.ViewportPaneBase
  {
    public FloatingPaneViewport(MeldaZa.CoreAssets.AppFramework.Viewports.API.IViewportCore core) : base(core)
    {
    }
  }
}
