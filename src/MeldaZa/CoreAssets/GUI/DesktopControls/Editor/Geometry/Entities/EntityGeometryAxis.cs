namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities
{
    /// <summary>
    /// The axis an entity's geometry is rotated about.
    /// </summary>
    public enum EntityGeometryAxis
    {
        AxisX,
        AxisY,
        AxisZ
    }
}
