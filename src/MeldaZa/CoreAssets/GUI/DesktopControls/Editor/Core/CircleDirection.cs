namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Defines the drawing direction for a circle tool
    /// </summary>
    public enum CircleDirection
    {
        /// <summary>
        /// None is explicitly zero, so a default direction is None, not Clockwise.
        /// </summary>
        None = 0,
        Clockwise,
        CounterClockwise
    }
}
