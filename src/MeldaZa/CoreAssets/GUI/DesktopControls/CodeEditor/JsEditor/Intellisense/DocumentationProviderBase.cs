/*
 * Base for documentation providers that build their member list lazily through Create and index it
 * by name. Each read goes through MyEnsureCache, which rebuilds the list and a name dictionary on
 * first use or after MakeDirty. Lookups trim names and upper-case them with the invariant culture,
 * so matching ignores case and surrounding spaces.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
  using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation;

  public abstract class DocumentationProviderBase : IDocumentationProvider
  {
    private readonly object locker = new object();

    private List<MemberDocumentation> cache;

    private Dictionary<string, MemberDocumentation> dictionary;

    private bool isDirty;

    public System.Windows.Media.Color? HighlightingColor { get; protected set; }

    public virtual IEnumerable<MemberDocumentation> GetMembersDocumentation()
    {
      this.MyEnsureCache();

      return this.cache;
    }

    public virtual MemberDocumentation GetByName(string name)
    {
      if (string.IsNullOrWhiteSpace(name))
        return null;

      this.MyEnsureCache();

      name = name.Trim().ToUpperInvariant();

      this.dictionary.TryGetValue(name, out var result);
      {
        return result;
      }
    }

    public MemberDocumentation GetByName(string name, string methodParameter)
    {
      if (string.IsNullOrWhiteSpace(name))
        return null;

      name = name.Trim().ToUpperInvariant();

      if (string.IsNullOrWhiteSpace(methodParameter))
        return this.GetByName(name);

      methodParameter = methodParameter.Trim().ToUpperInvariant();

      // Tries the name followed by an opening parenthesis and the quoted parameter, then the bare
      // name: name "foo" with parameter "bar" looks up FOO('BAR' first and then FOO.
      return this.GetByName(name + @"('" + methodParameter + @"'") ?? this.GetByName(name);
    }

    public void MakeDirty()
    {
      this.isDirty = true;
    }

    private void MyEnsureCache()
    {
      if (this.cache != null && !this.isDirty)
        return;

      // The state is tested once without the lock and again under it, so concurrent callers build
      // the cache only once. If the lock isn't obtained within 60 seconds, the method returns
      // without building.
      if (!Monitor.TryEnter(this.locker, TimeSpan.FromSeconds(60)))
        return;
      {
        try
        {
          if (this.cache != null && !this.isDirty)
            return;

          var cacheBuffer = this.Create();

          if (cacheBuffer != null)
          {
            var cacheItems = new List<MemberDocumentation>(cacheBuffer);
            this.dictionary = new Dictionary<string, MemberDocumentation>();

            foreach (var item in cacheItems)
            {
              // A null name maps to an empty key; when names repeat, the later item replaces the
              // earlier one.
              var key = (item.Name ?? string.Empty).Trim().ToUpperInvariant();
              this.dictionary[key] = item;
            }

            this.cache = cacheItems;
          }

          // This is cleared even when Create returns null, which leaves any earlier cache and
          // dictionary in place.
          this.isDirty = false;
        }
        finally
        {
          Monitor.Exit(this.locker);
        }
      }
    }

    protected abstract IEnumerable<MemberDocumentation> Create();
  }
}
