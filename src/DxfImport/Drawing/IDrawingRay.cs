namespace DxfImport.Drawing
{
    /// <summary>
    /// A ray of a drawing.
    /// </summary>
    internal interface IDrawingRay
    {
    }
}
