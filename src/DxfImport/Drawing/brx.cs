namespace DxfImport.Drawing
{
    /// <summary>
    /// A reader of an outside drawing file.
    /// </summary>
    internal interface brx
    {
        bry ReadDrawing(brz current);

        bool CanRead();

        string GetDescription();

        string GetExtension();
    }
}
