namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Beautifier
{
    /// <summary>
    /// Formatting options handed to beautify.js.
    /// </summary>
    public sealed class BeautifierOptions
    {
        public bool JslintHappy { get; set; }

        public BraceStyle BraceStyle { get; set; }
    }
}
