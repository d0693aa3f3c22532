/*
 * Reformats the JavaScript in a code editor on command. Install creates one processor for an
 * editor, binds the editor's reformat command to it through the text area's default input handler,
 * and registers the instance as a text view service. Running the command beautifies the whole
 * document and puts the result back as a single undoable edit, or reports the failure in a dialog.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Failures;
using ICSharpCode.AvalonEdit.Editing;
using Logging2;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Beautifier;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Commands
{
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
    internal sealed class BeautifierCommandsProcessor
    {
        private readonly CodeTextEditor editor;

        private BeautifierCommandsProcessor(CodeTextEditor editor) =>
            this.editor = editor ?? throw new ArgumentNullException(nameof(editor));

        public static BeautifierCommandsProcessor Install(CodeTextEditor textEditor)
        {
            var beautifier = new BeautifierCommandsProcessor(textEditor);

            // The cast assumes the text area still uses AvalonEdit's TextAreaInputHandler; with
            // any other handler type, Install throws InvalidCastException.
            var textAreaInputHandler = (TextAreaInputHandler)textEditor.TextArea.DefaultInputHandler;

            textAreaInputHandler.CommandBindings.Add(new CommandBinding(CodeTextEditorCommands.ReformatCommand,
                                                                         beautifier.ExecuteReformat));

            // Registered under its own type, so code holding the text view can fetch this
            // processor from its service container.
            textEditor.TextArea.TextView.Services.AddService(typeof(BeautifierCommandsProcessor), beautifier);
            return beautifier;
        }

        private void ExecuteReformat(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string oldText = this.editor.Text;
                var beautifier = new Beautifier.Beautifier();
                string newText = beautifier.Beautify(oldText, new BeautifierOptions
                {
                    JslintHappy = true,
                    BraceStyle = BraceStyle.Expand
                });

                // Identical output returns early, so reformatting already formatted code adds no
                // undo step and leaves the document untouched.
                if (string.Equals(newText, oldText))
                    return;

                var document = this.editor.Document;

                // Replacing the full range inside one undo group lets a single undo bring back the
                // text as it was before reformatting.
                using (document.OpenUndoGroup())
                    document.Replace(0, document.TextLength, newText);
            }
            catch (Exception ex)
            {
                // Any failure, from the beautifier or the edit, is logged and then shown as a
                // dialog: the localized heading, a separator, then the full exception message.
                LogService.LogError2(ex);
                this.editor.DialogService.Error(
                    this.editor.DialogService.ActiveWindow,
                    $"{StringExtensions.AppendSeparator(StringExtensions.Localize("Could not reformat code"))}{ExceptionFormatter.GetFullExceptionMessage(ex)}");
            }
        }
    }
}
