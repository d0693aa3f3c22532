/*
 * Declares three shared routed commands with default key gestures: Ctrl+Space for completion,
 * Ctrl+K for toggling line comments and Ctrl+R for reformatting, which editor code then binds
 * handlers to through CommandBinding.
 */
using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Commands
{
    public static class CodeTextEditorCommands
    {
        /// <summary>
        /// This command's owner type is the AvalonEdit TextEditor, while the other two are owned by
        /// CodeTextEditor.
        /// </summary>
        public static readonly RoutedCommand CtrlSpaceCompletion = new RoutedCommand(
            "CtrlSpaceCompletion", typeof(ICSharpCode.AvalonEdit.TextEditor),
            new InputGestureCollection(new[] { new KeyGesture(Key.Space, ModifierKeys.Control) }));

        public static readonly RoutedCommand CommentSelectionCommand = new RoutedUICommand(
            "Toggle selection", "ToggleSelection", typeof(CodeTextEditor), new KeyGestureExt(ModifierKeys.Control, Key.K).AsCollection());
        
        public static readonly RoutedCommand ReformatCommand =
            new RoutedUICommand("Reformat", "ReformatCode", typeof(CodeTextEditor), new KeyGestureExt(ModifierKeys.Control, Key.R).AsCollection());
    }
}
