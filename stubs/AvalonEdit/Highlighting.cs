// Stand-in for ICSharpCode.AvalonEdit.Highlighting: the highlighting definition model (rule sets,
// rules, spans, named colours, brushes) and the HighlightingManager registry of definitions by
// name.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Highlighting
{
	public interface IHighlightingDefinition
	{
	}

	public abstract class HighlightingBrush
	{
	}

	public sealed class SimpleHighlightingBrush : HighlightingBrush
	{
		/// <summary>
		/// The colour is dropped here, while AvalonEdit keeps it for the brush.
		/// </summary>
		public SimpleHighlightingBrush(Color color)
		{
		}
	}

	public class HighlightingColor
	{
		public string Name { get; set; }

		public HighlightingBrush Foreground { get; set; }
	}

	public class HighlightingRule
	{
		public Regex Regex { get; set; }

		public HighlightingColor Color { get; set; }
	}

	public class HighlightingSpan
	{
		public Regex StartExpression { get; set; }

		public Regex EndExpression { get; set; }

		public HighlightingColor SpanColor { get; set; }

		public bool SpanColorIncludesStart { get; set; }

		public bool SpanColorIncludesEnd { get; set; }
	}

	public class HighlightingRuleSet
	{
		public string Name { get; set; }

		public IList<HighlightingSpan> Spans { get; } = new List<HighlightingSpan>();

		public IList<HighlightingRule> Rules { get; } = new List<HighlightingRule>();
	}

	public class HighlightingManager
	{
		private readonly Dictionary<string, IHighlightingDefinition> byName = new Dictionary<string, IHighlightingDefinition>();
		private readonly object lockObj = new object();

		public static HighlightingManager Instance { get; } = new HighlightingManager();

		public IHighlightingDefinition GetDefinition(string name)
		{
			lock (lockObj)
				return name != null && byName.TryGetValue(name, out var definition) ? definition : null;
		}

		/// <summary>
		/// The extensions are ignored here, while AvalonEdit also registers the definition under
		/// each extension.
		/// </summary>
		public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
		{
			if (highlighting == null)
				throw new ArgumentNullException(nameof(highlighting));
			lock (lockObj)
			{
				if (name != null)
					byName[name] = highlighting;
			}
		}
	}
}
