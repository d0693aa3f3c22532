/*
 * Holds what the editor knows about the expression at a caret: the full name with its document
 * offsets, the part typed before the caret, the line text, and, inside a call, the argument index.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    public sealed class LabelExpressionInfo
    {
        public string FullName { get; set; }
        public int FullNameStartOffset { get; set; }
        public int FullNameEndOffset { get; set; }
        public int? ParameterStartOffset { get; set; }
        public int LineStartOffset { get; set; }
        public string NameAtCaretPosition { get; set; }
        public string ParsedText { get; set; }
        public int? PrefixLength { get; set; }
        public int? ParameterIndex { get; set; }
        public int DocumentLineNumber { get; set; }
    }
}
