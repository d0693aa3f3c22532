namespace DxfImport.Drawing
{
    /// <summary>
    /// A reader of an outside drawing file.
    /// </summary>
    internal interface IDrawingReader
    {
        IDrawing ReadDrawing(ITargetDrawing current);

        bool CanRead();

        string GetDescription();

        string GetExtension();
    }
}
