namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    /// <summary>
    /// Side on which the labels of the vertical grid lines are drawn.
    /// </summary>
    public enum GridRendererHorizontalLocation
    {
        Left,
        Right
    }

    /// <summary>
    /// Side on which the labels of the horizontal grid lines are drawn.
    /// </summary>
    public enum GridRendererVerticalLocation
    {
        Top,
        Bottom
    }
}
