/*
 * Documentation provider whose entries are the mutable Members list; the JavaScript code info
 * provider rewrites local variables there and marks it dirty.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
    using System.Collections.Generic;
    using Documentation;
    using Intellisense;

    public sealed class LocalVariablesDocumentation : DocumentationProviderBase, IDocumentationProvider
    {
        public List<MemberDocumentation> Members { get; } = new List<MemberDocumentation>();

        protected override IEnumerable<MemberDocumentation> Create() => this.Members;
    }
}
