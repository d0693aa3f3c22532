/*
 * Formats JavaScript source by running the embedded beautify.js script in a new Jint engine on
 * every call. The code and options go in as script globals, and the script's completion value
 * comes back as a string.
 */
using Jint;
using Jint.Runtime.Debugger;
using System;
using System.Globalization;
using System.IO;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Beautifier
{
  public sealed class JsBeautifierWrapper
  {
    /// <summary>
    /// Script text shared by all calls and loaded lazily by ReadBeautifyScript.
    /// </summary>
    private static string beautifyScript;

    public static string Beautify(string code, BeautifierOptions options = null)
    {
      ReadBeautifyScript();
      var engine = new Jint.Engine(options =>
        options.Culture(CultureInfo.InvariantCulture).
            // Jint 2.x: CLR access is off unless allowed, and debugger statements are ignored
            // outside debug mode.
            Strict());
           
      // Creates the global object before the script runs. The final Execute calls
      // global.js_beautify on it.
      engine.Execute("var global = {};");
      engine.Execute(beautifyScript);
      engine.SetValue("src_code", code);
      if (options == null)
        engine.Execute("var src_options = {};");
      else
        engine.Execute("var src_options = { jslint_happy: " + (options.JslintHappy ? "true" : "false") + ", brace_style: '" + (options.BraceStyle == BraceStyle.Collapse ? "collapse" : options.BraceStyle == BraceStyle.EndExpand ? "end-expand" : "expand") + "' };");
      var result = engine.Execute("global.js_beautify(src_code, src_options);").GetCompletionValue();
      return result.ToString();
    }

    private static void ReadBeautifyScript()
    {
      // The resource is read only while nothing is cached. Later calls reuse the text.
      if (String.IsNullOrWhiteSpace(beautifyScript))
      {
        using (Stream scriptResource = typeof(JsBeautifierWrapper).Assembly.GetManifestResourceStream(typeof(JsBeautifierWrapper), "beautify.js"))
        {
          using (StreamReader reader = new StreamReader(scriptResource))
          {
            beautifyScript = reader.ReadToEnd();
          }
        }
      }
      // Still blank after loading means the resource held only whitespace, so formatting cannot go
      // on.
      if (String.IsNullOrWhiteSpace(beautifyScript))
      {
        throw new InvalidOperationException("Could not initialize beautifier");
      }
    }
  }
}
