namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Beautifier
{
    /// <summary>
    /// Formats JavaScript with the given options through <see cref="JsBeautifierWrapper"/>.
    /// </summary>
    public sealed class Beautifier
    {
        public string Beautify(string code, BeautifierOptions options)
        {
            return JsBeautifierWrapper.Beautify(code, options);
        }
    }
}
