/*
 * Combines several documentation providers into one. Name lookups ask each provider in insertion
 * order and return the first match, and the member listing concatenates the members of all
 * providers. Add, AddRange and Remove change the list under a lock, while readers copy it with
 * ToList and iterate the copy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    internal sealed class MergingDocumentationProvider : DocumentationProviderBase
    {
        private readonly List<IDocumentationProvider> providers = new List<IDocumentationProvider>();
        private readonly object @lock = new object();

        public MergingDocumentationProvider()
        {
        }

        public MergingDocumentationProvider(Color highlightingColor)
        {
            this.HighlightingColor = highlightingColor;
        }

        /// <summary>
        /// Null is ignored. A provider already in the list is added again, unlike through AddRange.
        /// </summary>
        public void Add(IDocumentationProvider documentationProvider)
        {
            if (documentationProvider == null)
                return;
            lock (this.@lock)
                this.providers.Add(documentationProvider);
        }

        public void AddRange(IEnumerable<IDocumentationProvider> range)
        {
            // Nulls and providers already registered are filtered out before locking; the check is
            // against the existing list only, so a provider repeated within the range is added
            // each time.
            var whereProvider = range.Where(item => item is not null && !this.providers.Contains(item)).ToList();
            if (whereProvider.Any())
            {
                lock (this.@lock)
                {
                    foreach (IDocumentationProvider item in whereProvider)
                        this.providers.Add(item);
                }
            }
        }

        public void Remove(IDocumentationProvider documentationProvider)
        {
            // Removing a provider that was never added does nothing.
            if (!this.providers.Contains(documentationProvider))
                return;
            lock (this.@lock)
                this.providers.Remove(documentationProvider);
        }

        public override MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation? GetByName(string? name)
        {
            // When several providers know a name, the one added earliest wins; null when none
            // does.
            foreach (IDocumentationProvider documentationProvider in this.providers.ToList())
            {
                MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation? byName = documentationProvider.GetByName(name);
                if (byName is not null)
                    return byName;
            }
            return null;
        }

        public override IEnumerable<MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation> GetMembersDocumentation() => this.Create();

        /// <summary>
        /// The provider list is copied when Create is called, but each provider's
        /// GetMembersDocumentation only runs as the result is enumerated.
        /// </summary>
        protected override IEnumerable<MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation> Create() =>
            this.providers.ToList().SelectMany(item => item.GetMembersDocumentation());
    }
}
