namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// One text of an <see cref="IMultiTextDrawingResult"/>.
    /// </summary>
    public sealed class TextItem
    {
    }
}
