// Stand-in for ICSharpCode.AvalonEdit.Search: regex-based search strategies (normal and
// regular-expression modes, case and whole-word options) that really find matches, search results
// with $-group replacement, the search commands, the input handler that carries them, the result
// highlighter and the adorner that hosts a search panel over the text area.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Search
{
	/// <summary>
	/// Unlike AvalonEdit, whose SearchMode also has Wildcard, this stub offers only plain text and
	/// regular expressions.
	/// </summary>
	public enum SearchMode
	{
		Normal,
		RegEx,
	}

	public interface ISearchResult : ISegment
	{
		string ReplaceWith(string replacement);
	}

	public interface ISearchStrategy
	{
		IEnumerable<ISearchResult> FindAll(ITextSource document, int offset, int length);

		ISearchResult FindNext(ITextSource document, int offset, int length);
	}

	public class SearchPatternException : Exception
	{
		public SearchPatternException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class SearchResult : TextSegment, ISearchResult
	{
		public Match Data { get; set; }

		/// <summary>
		/// A result with no Match gives the replacement text back unchanged in this stub, while
		/// AvalonEdit calls Data.Result directly and fails on null Data.
		/// </summary>
		public string ReplaceWith(string replacement) => Data == null ? replacement : Data.Result(replacement);
	}

	public static class SearchStrategyFactory
	{
		public static ISearchStrategy Create(string searchPattern, bool ignoreCase, bool matchWholeWords, SearchMode mode)
		{
			if (searchPattern == null)
				throw new ArgumentNullException(nameof(searchPattern));
			var options = RegexOptions.Compiled | RegexOptions.Multiline;
			if (ignoreCase)
				options |= RegexOptions.IgnoreCase;
			if (mode == SearchMode.Normal)
				searchPattern = Regex.Escape(searchPattern);
			try
			{
				return new RegexSearchStrategy(new Regex(searchPattern, options), matchWholeWords);
			}
			catch (ArgumentException ex)
			{
				throw new SearchPatternException(ex.Message, ex);
			}
		}
	}

	internal sealed class RegexSearchStrategy : ISearchStrategy
	{
		private readonly Regex searchPattern;
		private readonly bool matchWholeWords;

		public RegexSearchStrategy(Regex searchPattern, bool matchWholeWords)
		{
			this.searchPattern = searchPattern ?? throw new ArgumentNullException(nameof(searchPattern));
			this.matchWholeWords = matchWholeWords;
		}

		public IEnumerable<ISearchResult> FindAll(ITextSource document, int offset, int length)
		{
			var endOffset = offset + length;
			foreach (Match result in searchPattern.Matches(document.Text))
			{
				var resultEndOffset = result.Length + result.Index;
				if (offset > result.Index || endOffset < resultEndOffset)
					continue;
				if (matchWholeWords && (!IsWordBorder(document, result.Index) || !IsWordBorder(document, resultEndOffset)))
					continue;
				yield return new SearchResult { StartOffset = result.Index, Length = result.Length, Data = result };
			}
		}

		public ISearchResult FindNext(ITextSource document, int offset, int length) => FindAll(document, offset, length).FirstOrDefault();

		private static bool IsWordBorder(ITextSource document, int offset)
		{
			bool IsWordChar(int i) => i >= 0 && i < document.TextLength && (char.IsLetterOrDigit(document.GetCharAt(i)) || document.GetCharAt(i) == '_');
			return IsWordChar(offset - 1) != IsWordChar(offset);
		}
	}

	public static class SearchCommands
	{
		public static readonly RoutedCommand FindNext = new RoutedCommand(nameof(FindNext), typeof(SearchCommands),
			new InputGestureCollection { new KeyGesture(Key.F3) });

		public static readonly RoutedCommand FindPrevious = new RoutedCommand(nameof(FindPrevious), typeof(SearchCommands),
			new InputGestureCollection { new KeyGesture(Key.F3, ModifierKeys.Shift) });

		public static readonly RoutedCommand CloseSearchPanel = new RoutedCommand(nameof(CloseSearchPanel), typeof(SearchCommands),
			new InputGestureCollection { new KeyGesture(Key.Escape) });
	}

	/// <summary>Carries the search panel's commands to the text area while it is attached.</summary>
	public class SearchInputHandler : TextAreaInputHandler
	{
		private readonly Control panel;

		public SearchInputHandler(TextArea textArea, Control panel)
			: base(textArea)
		{
			this.panel = panel ?? throw new ArgumentNullException(nameof(panel));
		}

		/// <summary>Adds the search commands of the panel to the given bindings (e.g. of the window).</summary>
		public void RegisterGlobalCommands(CommandBindingCollection commandBindings)
		{
			foreach (CommandBinding binding in panel.CommandBindings)
			{
				if (binding.Command == SearchCommands.FindNext || binding.Command == SearchCommands.FindPrevious)
					commandBindings.Add(binding);
			}
		}
	}

	/// <summary>Keeps the current search results of a text view for highlighting.</summary>
	public class SearchResultBackgroundRenderer : IBackgroundRenderer
	{
		/// <summary>
		/// This stub only keeps the results and draws nothing, while the AvalonEdit renderer paints
		/// MarkerBrush behind each current result in the text view.
		/// </summary>
		public TextSegmentCollection<SearchResult> CurrentResults { get; } = new TextSegmentCollection<SearchResult>();

		public Brush MarkerBrush { get; set; } = Brushes.LightGreen;
	}

	/// <summary>Shows a search panel in the adorner layer over a text area.</summary>
	public class SearchPanelAdorner : Adorner
	{
		private readonly Control panel;

		public SearchPanelAdorner(TextArea textArea, Control panel)
			: base(textArea)
		{
			this.panel = panel ?? throw new ArgumentNullException(nameof(panel));
			AddVisualChild(panel);
		}

		protected override int VisualChildrenCount => 1;

		protected override Visual GetVisualChild(int index)
		{
			if (index != 0)
				throw new ArgumentOutOfRangeException(nameof(index));
			return panel;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			panel.Arrange(new Rect(new Point(0, 0), finalSize));
			return new Size(panel.ActualWidth, panel.ActualHeight);
		}
	}
}

namespace ICSharpCode.AvalonEdit.Utils
{
	// The project imports this namespace (CommentsCommandsProcessor.cs) without using a type of it.
	internal static class NamespaceMarker
	{
	}
}
