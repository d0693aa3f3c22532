// Stand-in for ICSharpCode.AvalonEdit.Folding: the FoldingManager keeps the foldings of a document
// (UpdateFoldings merges new foldings and keeps the folded state of the ones that stay), with
// NewFolding and FoldingSection. Folded text is not hidden on screen (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
	public class NewFolding : ISegment
	{
		public NewFolding(int start, int end)
		{
			if (!(start <= end))
				throw new ArgumentException("'start' must be less than 'end'");
			StartOffset = start;
			EndOffset = end;
		}

		public int StartOffset { get; set; }

		public int EndOffset { get; set; }

		public string Name { get; set; }

		int ISegment.Offset => StartOffset;

		int ISegment.Length => EndOffset - StartOffset;
	}

	public sealed class FoldingSection : ISegment
	{
		private readonly AnchorSegment segment;

		internal FoldingSection(TextDocument document, int startOffset, int endOffset)
		{
			segment = new AnchorSegment(document, startOffset, endOffset - startOffset);
		}

		public int StartOffset => segment.Offset;

		public int EndOffset => segment.EndOffset;

		public int Length => segment.Length;

		public bool IsFolded { get; set; }

		public string Title { get; set; }

		int ISegment.Offset => StartOffset;
	}

	public class FoldingManager
	{
		private readonly List<FoldingSection> foldings = new List<FoldingSection>();

		public FoldingManager(TextDocument document)
		{
			Document = document ?? throw new ArgumentNullException(nameof(document));
		}

		public TextDocument Document { get; }

		public IEnumerable<FoldingSection> AllFoldings => foldings.AsReadOnly();

		public static FoldingManager Install(TextArea textArea)
		{
			if (textArea == null)
				throw new ArgumentNullException(nameof(textArea));
			return new FoldingManager(textArea.Document);
		}

		private FoldingSection CreateFolding(int startOffset, int endOffset)
		{
			if (startOffset >= endOffset)
				throw new ArgumentException("startOffset must be less than endOffset");
			if (startOffset < 0 || endOffset > Document.TextLength)
				throw new ArgumentException("Folding must be within document boundary");
			var folding = new FoldingSection(Document, startOffset, endOffset);
			var index = foldings.FindIndex(f => f.StartOffset > startOffset);
			foldings.Insert(index < 0 ? foldings.Count : index, folding);
			return folding;
		}

		public ReadOnlyCollection<FoldingSection> GetFoldingsContaining(int offset)
			=> foldings.Where(f => f.StartOffset < offset && offset < f.EndOffset).ToList().AsReadOnly();

		/// <summary>
		/// Replaces the foldings with the new ones (sorted by start offset). A folding that already
		/// exists with the same start and end keeps its folded state; with firstErrorOffset >= 0, the
		/// foldings starting at or after it are kept as they are.
		/// </summary>
		public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
		{
			if (newFoldings == null)
				throw new ArgumentNullException(nameof(newFoldings));
			if (firstErrorOffset < 0)
				firstErrorOffset = int.MaxValue;
			var old = foldings.Where(f => f.StartOffset < firstErrorOffset).ToList();
			var kept = foldings.Where(f => f.StartOffset >= firstErrorOffset).ToList();
			foldings.Clear();
			foldings.AddRange(kept);
			var previousStart = -1;
			foreach (var newFolding in newFoldings)
			{
				if (newFolding.StartOffset < previousStart)
					throw new ArgumentException("newFoldings must be sorted by start offset");
				previousStart = newFolding.StartOffset;
				if (newFolding.StartOffset >= firstErrorOffset || newFolding.StartOffset == newFolding.EndOffset)
					continue;
				var existing = old.FirstOrDefault(f => f.StartOffset == newFolding.StartOffset && f.EndOffset == newFolding.EndOffset);
				var section = CreateFolding(newFolding.StartOffset, newFolding.EndOffset);
				section.Title = newFolding.Name;
				section.IsFolded = existing?.IsFolded ?? false;
			}
		}
	}
}
