/*
 * Sealed pane viewport that only passes its core to the base constructor.
 */
namespace DockedViewports
{
  public sealed class DockablePaneViewport : DockedViewports.ViewportPaneBase
  {
    public DockablePaneViewport(MeldaZa.CoreAssets.AppFramework.Viewports.API.IViewportCore core) : base(core)
    {
    }
  }
}
