/*
 * Toggles // line comments on the lines touched by the editor selection. Install binds the comment
 * command on the text area's default input handler and registers the processor as a text view
 * service so it can be looked up later. The toggle scans the affected lines once to choose between
 * commenting and uncommenting, then edits them all inside one undo group, so a single undo reverts
 * the whole toggle.
 */
using System;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Utils;
using System.Collections.Generic;
using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Commands
{
    internal sealed class CommentsCommandsProcessor
    {
        const string SlashComment = "//";

        public static CommentsCommandsProcessor Install(CodeTextEditor textEditor)
        {
            var editorCommandsProcessor = new CommentsCommandsProcessor();

            textEditor.TextArea.DefaultInputHandler.CommandBindings.Add(
                new CommandBinding(
                    CodeTextEditorCommands.CommentSelectionCommand,
                    (sender, args) =>
                    {
                        SurroundSelectionWithSingleLineComment(textEditor, SlashComment);
                    }
                )
            );

            textEditor.TextArea.TextView.Services.AddService(
                typeof(CommentsCommandsProcessor),
                editorCommandsProcessor
            );

            return editorCommandsProcessor;
        }

        protected static void SurroundSelectionWithSingleLineComment(TextEditor editor, string comment)
        {
            var document = editor.Document;
            using (document.OpenUndoGroup())
            {
                TextLocation startLocation = document.GetLocation(editor.SelectionStart);
                TextLocation endLocation = document.GetLocation(editor.SelectionStart + editor.SelectionLength);
                int startLine = startLocation.Line;
                int endLine = endLocation.Column == 1 && endLocation.Line > startLocation.Line ? endLocation.Line - 1 : endLocation.Line;
                List<IDocumentLine> lines = new List<IDocumentLine>();
                bool removeComments = true;
                for (int i = startLine; i <= endLine; i++)
                {
                    lines.Add(editor.Document.GetLineByNumber(i));
                    var text = document.GetText(lines[i - startLine]).Trim();

                    // Uncommenting is chosen only if every non-blank line starts with // after
                    // trimming; blank lines do not count, so a selection of only blank lines keeps
                    // removeComments true.
                    if (!string.IsNullOrWhiteSpace(text) && !text.StartsWith(comment, StringComparison.Ordinal))
                    {
                        removeComments = false;
                    }
                }

                foreach (var line in lines)
                {
                    var lineText = document.GetText(line);
                    if (!string.IsNullOrWhiteSpace(lineText))
                    {
                        if (removeComments)
                        {
                            // The first // in the raw line is the one right after its leading
                            // whitespace, because the scan found it at the start of the trimmed
                            // text.
                            document.Remove(line.Offset + lineText.IndexOf(comment, StringComparison.Ordinal), comment.Length);
                        }
                        else
                        {
                            // Inserts // at column 1, before any indentation; blank lines are
                            // skipped in both branches.
                            document.Insert(line.Offset, comment, AnchorMovementType.BeforeInsertion);
                        }
                    }
                }
            }
        }
    }
}
