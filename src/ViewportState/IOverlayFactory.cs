namespace ViewportState
{
    /// <summary>
    /// Creates the message overlay shown over a viewport (implemented by
    /// MeldaZa.Products.Wall.Viewports.API.ViewportOverlayFactory).
    /// </summary>
    internal interface IOverlayFactory
    {
        IOverlayPresenter CreatePresenter();
    }
}
