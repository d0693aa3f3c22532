/*
 * Serves member documentation to the editor's intellisense: the full list, lookup by name or by
 * name plus method parameter, a nullable highlighting color, and MakeDirty.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    public interface IDocumentationProvider
    {
        Color? HighlightingColor { get; }

        IEnumerable<MemberDocumentation> GetMembersDocumentation();

        MemberDocumentation GetByName(string name);

        MemberDocumentation GetByName(string name, string methodParameter);

        void MakeDirty();
    }
}
