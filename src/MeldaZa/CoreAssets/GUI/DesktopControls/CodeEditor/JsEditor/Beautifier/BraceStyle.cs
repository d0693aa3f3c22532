namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Beautifier
{
    /// <summary>
    /// Expand is the zero value, so a default BraceStyle is Expand.
    /// </summary>
    public enum BraceStyle
    {
        Expand, // ANSI style
        Collapse, // Kernighan and Ritchie style
        EndExpand // used in Whitesmith style
    }
}
