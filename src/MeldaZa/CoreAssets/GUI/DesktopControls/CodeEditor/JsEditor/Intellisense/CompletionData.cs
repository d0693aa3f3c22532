/*
 * Wraps one documented member as an AvalonEdit completion-list entry and, when it is chosen,
 * writes the member's name into the editor document. The constructor uses the member's name as
 * both display content and inserted text, and the description tooltip is built lazily from the
 * member's documentation. Complete hands off to MyComplete, which works out how much of the name
 * to insert and which span of the document to overwrite, using the prefix and label-expression
 * details carried in CompletionDataInfo. The caret is then moved to just after the inserted text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using Logging2;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor;
using Telerik.Windows.Documents.Spreadsheet.Core;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    public sealed class CompletionData : NotifyPropertyChangedBase, ICompletionData
    {
        /// <summary>
        /// Editor whose CaretOffset is set after insertion; the text itself is written through the
        /// TextArea passed to Complete.
        /// </summary>
        private readonly CodeTextEditor textEditor;

        private FlowDocumentScrollViewer description;

        /// <summary>
        /// memberDocumentation must not be null, because its Name is read here to fill both Content
        /// and Text.
        /// </summary>
        public CompletionData(MemberDocumentation memberDocumentation, CodeTextEditor textEditor, CompletionDataInfo completionData)
        {
            this.textEditor = textEditor;
            MemberDocumentation = memberDocumentation;

            CompletionDataInfo = completionData;

            Content = memberDocumentation.Name;
            Text = memberDocumentation.Name;
        }

        public MemberDocumentation MemberDocumentation { get; }

        public CompletionDataInfo CompletionDataInfo { get; }

        /// <summary>
        /// No icon is shown for these entries.
        /// </summary>
        public ImageSource Image { get { return null; } }

        public string Text { get; }

        public object Content { get; }

        /// <summary>
        /// Built on first access and cached in the description field, so the documentation flow
        /// document is created at most once per entry.
        /// </summary>
        public object Description
        {
            get
            {
                if (this.description == null)
                {
                    FlowDocument toolTipDocument = DocumentationUiBuilder.Build(MemberDocumentation, -1, null);
                    this.description = DocumentationUiBuilder.WrapInScrollViewer(toolTipDocument);
                }
                return this.description;
            }
        }

        public double Priority { get; }

        /// <summary>
        /// Read through CompletionDataInfo on every access and may be null, which is why MyComplete
        /// checks it with ?. before use.
        /// </summary>
        private LabelExpressionInfo LabelExpressionInfo { get { return CompletionDataInfo.LabelExpressionInfo; } }

        /// <summary>
        /// Number of leading characters of Text skipped on insertion, unless MyComplete finds the
        /// typed segment inside the name.
        /// </summary>
        public int Prefix { get { return CompletionDataInfo.Prefix; } }

        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            MyComplete(textArea, completionSegment, insertionRequestEventArgs, Text);
        }

        public void CompletePrototype(TextArea textArea, AnchorSegment anchorSegment, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Text containing special characters (per EditorHelper) is not inserted, and the document
        /// is left unchanged. Any exception during replacement is logged and not rethrown.
        /// </summary>
        private void MyComplete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs, string text)
        {
            if (textArea == null)
            {
                return;
            }

            if (EditorHelper.ContainsSpecialCharacters(text))
            {
                return;//рекомендации для спец-символов не работают
            }

            try
            {
                int prefix = Prefix;
                // If the segment holds typed text that occurs anywhere in the name
                // (case-insensitive, current culture), prefix becomes 0 and the whole name
                // replaces the segment. If IndexOf returns -1, the stored Prefix stays. Example:
                // for name "addItem", segment "add" gives index 0, so "addItem" replaces "add".
                // Segment "zz" with Prefix 3 inserts "Item".
                if (completionSegment.Length > 0)
                {
                    var s = textArea.Document.GetText(completionSegment);
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        var index = text.IndexOf(s, StringComparison.CurrentCultureIgnoreCase);
                        if (index == 0)
                        {
                            prefix = index;
                        }
                        else if (index > 0)
                        { 
                            prefix = 0;
                        }
                    }
                }

                var toComplete = text.Substring(prefix);

                if (LabelExpressionInfo?.FullName != null && LabelExpressionInfo.NameAtCaretPosition != null && LabelExpressionInfo.FullName != LabelExpressionInfo.NameAtCaretPosition)
                {
                    //need text completion replace, some parts of the name may be already typed before displaying completion list:
                    //for example wallsCollection.adds|
                    //instead of insert we should replace 'adds' with 'add'

                    if (LabelExpressionInfo.NameAtCaretPosition.Length > 1 //one character - partial completion is too confusing
                    || LabelExpressionInfo.FullNameStartOffset + textEditor.CaretOffset - LabelExpressionInfo.FullNameStartOffset != textEditor.CaretOffset //the caret is not at the end of word
                    || (LabelExpressionInfo.NameAtCaretPosition == "_" && !LabelExpressionInfo.FullName.StartsWith("__")) //single underscore is very strange: foo_ - there are almost no names ending with underscore
                    )
                    {
                        // The widened range keeps the segment's start and adds the characters
                        // FullName has beyond NameAtCaretPosition. For example, a 4-character
                        // FullName, a 3-character NameAtCaretPosition and a 3-character segment
                        // give a 4-character range.
                        completionSegment = new TextSegment
                        {
                            StartOffset = completionSegment.Offset,
                            Length = LabelExpressionInfo.FullName.Length - LabelExpressionInfo.NameAtCaretPosition.Length + completionSegment.Length
                        };
                    }
                }

                // Computed before Replace from the segment start plus the inserted length, so the
                // caret lands right after the new text. For example, offset 20 and "addItem" put
                // it at 27.
                int caret = completionSegment.Offset + toComplete.Length;
                textArea.Document.Replace(completionSegment, toComplete);
                textEditor.CaretOffset = caret;
            }
            catch (Exception ex)
            {
                LogService.LogError2(ex);
            }
        }

    }

}
