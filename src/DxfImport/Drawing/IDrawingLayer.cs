namespace DxfImport.Drawing
{
    /// <summary>
    /// A layer a drawing entity lies on.
    /// </summary>
    internal interface IDrawingLayer
    {
    }
}
