namespace DxfImport.Drawing
{
    /// <summary>
    /// The drawing a reader reads into.
    /// </summary>
    internal interface ITargetDrawing
    {
    }
}
