namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// A drawn object the model editor control shows (a marker, label, polyline...), added to and
    /// removed from its view.
    /// </summary>
    public interface IDrawingResult
    {
    }
}
