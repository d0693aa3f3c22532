/*
 * Carries the prefix length and label-expression details that a CompletionData uses when inserting
 * its text.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    public sealed class CompletionDataInfo
    {
        public LabelExpressionInfo LabelExpressionInfo { get; set; }
        public int Prefix { get; set; }
    }
}
