namespace DxfImport.Drawing
{
    /// <summary>
    /// A drawing entity on a layer.
    /// </summary>
    internal interface ILayeredEntity
    {
    }
}
