namespace WallEditing
{
    /// <summary>
    /// The contract the program registers ModelClipboardService under.
    /// </summary>
    internal interface ClipboardService
    {
    }
}
