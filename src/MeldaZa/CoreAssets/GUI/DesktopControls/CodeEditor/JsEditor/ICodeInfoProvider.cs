/*
 * Gives the JavaScript editor context info for a caret position, with an aggressive-search option,
 * and refreshes its local members.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
    using global::ICSharpCode.AvalonEdit;

    public interface ICodeInfoProvider
    {
        LabelExpressionInfo GetAndUpdateCurrentContextInfo(TextViewPosition position, bool aggressiveSearch);

        void UpdateLocalMembers();

    }

}
