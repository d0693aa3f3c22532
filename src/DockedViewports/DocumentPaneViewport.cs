/*
 * Sealed pane viewport that only passes its core to the base constructor.
 */
namespace DockedViewports
{
  public sealed class DocumentPaneViewport : DockedViewports.ViewportPaneBase
  {
    public DocumentPaneViewport(MeldaZa.CoreAssets.AppFramework.Viewports.API.IViewportCore core) : base(core)
    {
    }
  }
}
