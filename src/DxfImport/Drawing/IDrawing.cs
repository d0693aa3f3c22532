namespace DxfImport.Drawing
{
    /// <summary>
    /// A drawing read from an outside file.
    /// </summary>
    internal interface IDrawing
    {
    }
}
