// Stand-in for ICSharpCode.AvalonEdit.Document: a real text model (TextDocument with its line table,
// offset <-> line/column, Insert/Remove/Replace, change events and an undo stack), segments,
// anchors and text locations.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ICSharpCode.AvalonEdit.Document
{
	public interface ISegment
	{
		int Offset { get; }

		int Length { get; }

		int EndOffset { get; }
	}

	public interface ITextSource
	{
		string Text { get; }

		int TextLength { get; }

		char GetCharAt(int offset);
	}

	public interface IDocumentLine : ISegment
	{
		int LineNumber { get; }
	}

	public enum AnchorMovementType
	{
		BeforeInsertion,
		AfterInsertion,
	}

	public struct TextLocation
	{
		public TextLocation(int line, int column)
		{
			Line = line;
			Column = column;
		}

		public int Line { get; }

		public int Column { get; }

		public int CompareTo(TextLocation other) => Line != other.Line ? Line.CompareTo(other.Line) : Column.CompareTo(other.Column);

		public static bool operator <(TextLocation left, TextLocation right) => left.CompareTo(right) < 0;

		public static bool operator >(TextLocation left, TextLocation right) => left.CompareTo(right) > 0;

		public override string ToString() => $"(Line {Line}, Col {Column})";
	}

	public sealed class DocumentLine : IDocumentLine
	{
		internal DocumentLine(int lineNumber, int offset, int length)
		{
			LineNumber = lineNumber;
			Offset = offset;
			Length = length;
		}

		public int LineNumber { get; }

		public int Offset { get; }

		public int Length { get; }

		public int EndOffset => Offset + Length;

		public override string ToString() => $"[DocumentLine Number={LineNumber} Offset={Offset} Length={Length}]";
	}

	public class TextSegment : ISegment
	{
		private int startOffset;
		private int length;

		public int StartOffset
		{
			get => startOffset;
			set => startOffset = value;
		}

		public int Length
		{
			get => length;
			set => length = value;
		}

		public int EndOffset
		{
			get => startOffset + length;
			set => length = value - startOffset;
		}

		int ISegment.Offset => StartOffset;
	}

	/// <summary>Segments kept sorted by start offset.</summary>
	public sealed class TextSegmentCollection<T> : ICollection<T> where T : TextSegment
	{
		private readonly List<T> segments = new List<T>();

		public int Count => segments.Count;

		public bool IsReadOnly => false;

		public T FirstSegment => segments.Count == 0 ? null : segments[0];

		public T LastSegment => segments.Count == 0 ? null : segments[segments.Count - 1];

		public T FindFirstSegmentWithStartAfter(int startOffset) => segments.FirstOrDefault(s => s.StartOffset >= startOffset);

		public T GetPreviousSegment(T segment)
		{
			var index = segments.IndexOf(segment);
			if (index < 0)
				throw new ArgumentException("The segment is not in this collection.", nameof(segment));
			return index == 0 ? null : segments[index - 1];
		}

		public void Add(T item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			// A segment's place is fixed when it is added: changing its StartOffset later does not
			// reorder it, and no document edit ever moves it. AvalonEdit's collection keeps its
			// order on such changes and can follow a document it was created for.
			var index = segments.FindIndex(s => s.StartOffset > item.StartOffset);
			segments.Insert(index < 0 ? segments.Count : index, item);
		}

		public bool Remove(T item) => segments.Remove(item);

		public void Clear() => segments.Clear();

		public bool Contains(T item) => segments.Contains(item);

		public void CopyTo(T[] array, int arrayIndex) => segments.CopyTo(array, arrayIndex);

		public IEnumerator<T> GetEnumerator() => segments.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>A segment that follows the text as the document changes around it.</summary>
	public sealed class AnchorSegment : ISegment
	{
		private readonly TextAnchor start;
		private readonly TextAnchor end;

		public AnchorSegment(TextDocument document, int offset, int length)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			start = document.CreateAnchor(offset, AnchorMovementType.AfterInsertion);
			end = document.CreateAnchor(offset + length, AnchorMovementType.BeforeInsertion);
		}

		public int Offset => start.Offset;

		public int Length => Math.Max(0, end.Offset - start.Offset);

		public int EndOffset => Math.Max(start.Offset, end.Offset);
	}

	internal sealed class TextAnchor
	{
		internal TextAnchor(int offset, AnchorMovementType movementType)
		{
			Offset = offset;
			MovementType = movementType;
		}

		public int Offset { get; internal set; }

		public AnchorMovementType MovementType { get; }

		internal void OnChange(int offset, int removedLength, int insertedLength)
		{
			if (Offset < offset)
				return;
			if (Offset == offset && removedLength == 0)
			{
				if (MovementType != AnchorMovementType.BeforeInsertion)
					Offset += insertedLength;
				return;
			}
			// An anchor inside a removed range is moved, never deleted: it goes to the start of
			// the change or past the inserted text, by its movement type. In AvalonEdit such an
			// anchor is deleted unless SurviveDeletion is set.
			if (Offset < offset + removedLength)
				Offset = MovementType == AnchorMovementType.BeforeInsertion ? offset : offset + insertedLength;
			else
				Offset += insertedLength - removedLength;
		}
	}

	internal sealed class DocumentChangeEventArgs : EventArgs
	{
		public DocumentChangeEventArgs(int offset, string removedText, string insertedText)
		{
			Offset = offset;
			RemovedText = removedText ?? string.Empty;
			InsertedText = insertedText ?? string.Empty;
		}

		public int Offset { get; }

		public string RemovedText { get; }

		public string InsertedText { get; }

		public int RemovalLength => RemovedText.Length;

		public int InsertionLength => InsertedText.Length;
	}

	public sealed class UndoStack
	{
		private readonly List<List<DocumentChangeEventArgs>> undo = new List<List<DocumentChangeEventArgs>>();
		private readonly List<List<DocumentChangeEventArgs>> redo = new List<List<DocumentChangeEventArgs>>();
		private List<DocumentChangeEventArgs> openGroup;
		private int groupDepth;

		internal bool IsReplaying { get; private set; }

		public bool CanUndo => undo.Count > 0;

		public bool CanRedo => redo.Count > 0;

		public void StartUndoGroup()
		{
			if (groupDepth++ == 0)
				openGroup = new List<DocumentChangeEventArgs>();
		}

		public void EndUndoGroup()
		{
			if (groupDepth == 0)
				throw new InvalidOperationException("There is no open undo group.");
			if (--groupDepth == 0)
			{
				if (openGroup.Count > 0)
					undo.Add(openGroup);
				openGroup = null;
			}
		}

		public void ClearAll()
		{
			undo.Clear();
			redo.Clear();
		}

		internal TextDocument Owner { get; set; }

		/// <summary>
		/// There is no check for an open undo group here. AvalonEdit throws
		/// InvalidOperationException when Undo or Redo runs while a group is open, and its Undo and
		/// Redo return whether anything was done.
		/// </summary>
		public void Undo()
		{
			if (!CanUndo)
				return;
			var group = undo[undo.Count - 1];
			undo.RemoveAt(undo.Count - 1);
			Replay(group.AsEnumerable().Reverse(), true);
			redo.Add(group);
		}

		public void Redo()
		{
			if (!CanRedo)
				return;
			var group = redo[redo.Count - 1];
			redo.RemoveAt(redo.Count - 1);
			Replay(group, false);
			undo.Add(group);
		}

		internal void Push(DocumentChangeEventArgs change)
		{
			if (IsReplaying)
				return;
			redo.Clear();
			if (openGroup != null)
				openGroup.Add(change);
			else
				undo.Add(new List<DocumentChangeEventArgs> { change });
		}

		private void Replay(IEnumerable<DocumentChangeEventArgs> changes, bool reverse)
		{
			IsReplaying = true;
			try
			{
				foreach (var change in changes)
				{
					if (reverse)
						Owner.Replace(change.Offset, change.InsertionLength, change.RemovedText);
					else
						Owner.Replace(change.Offset, change.RemovalLength, change.InsertedText);
				}
			}
			finally
			{
				IsReplaying = false;
			}
		}
	}

	public sealed class TextDocument : ITextSource
	{
		private string text = string.Empty;
		private readonly List<DocumentLine> lines = new List<DocumentLine>();
		private readonly List<WeakReference<TextAnchor>> anchors = new List<WeakReference<TextAnchor>>();
		private int updateDepth;
		private bool changedDuringUpdate;

		public TextDocument()
		{
			UndoStack = new UndoStack { Owner = this };
			RebuildLines();
		}

		internal event EventHandler<DocumentChangeEventArgs> Changed;

		public event EventHandler TextChanged;

		public UndoStack UndoStack { get; }

		public string Text
		{
			get => text;
			set
			{
				Replace(0, text.Length, value ?? string.Empty);
				UndoStack.ClearAll();
			}
		}

		public int TextLength => text.Length;

		public int LineCount => lines.Count;

		public char GetCharAt(int offset)
		{
			if (offset < 0 || offset >= text.Length)
				throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset < " + text.Length);
			return text[offset];
		}

		public string GetText(int offset, int length)
		{
			CheckSegment(offset, length);
			return text.Substring(offset, length);
		}

		public string GetText(ISegment segment)
		{
			if (segment == null)
				throw new ArgumentNullException(nameof(segment));
			return GetText(segment.Offset, segment.Length);
		}

		public DocumentLine GetLineByNumber(int number)
		{
			if (number < 1 || number > lines.Count)
				throw new ArgumentOutOfRangeException(nameof(number), number, "Value must be between 1 and " + lines.Count);
			return lines[number - 1];
		}

		public DocumentLine GetLineByOffset(int offset)
		{
			if (offset < 0 || offset > text.Length)
				throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset <= " + text.Length);
			int lo = 0, hi = lines.Count - 1;
			while (lo < hi)
			{
				var mid = (lo + hi + 1) / 2;
				if (lines[mid].Offset <= offset)
					lo = mid;
				else
					hi = mid - 1;
			}
			return lines[lo];
		}

		public int GetOffset(int line, int column)
		{
			var documentLine = GetLineByNumber(line);
			if (column <= 0)
				return documentLine.Offset;
			if (column > documentLine.Length)
				return documentLine.EndOffset;
			return documentLine.Offset + column - 1;
		}

		public int GetOffset(TextLocation location) => GetOffset(location.Line, location.Column);

		public TextLocation GetLocation(int offset)
		{
			var line = GetLineByOffset(offset);
			return new TextLocation(line.LineNumber, offset - line.Offset + 1);
		}

		public void Insert(int offset, string text) => Replace(offset, 0, text);

		/// <summary>
		/// The movement type argument is ignored. AvalonEdit applies it only to anchors whose own
		/// type is Default, a value this stub's enum lacks, so anchors here move by their own type
		/// either way.
		/// </summary>
		public void Insert(int offset, string text, AnchorMovementType defaultAnchorMovementType) => Replace(offset, 0, text);

		public void Remove(int offset, int length) => Replace(offset, length, string.Empty);

		public void Replace(ISegment segment, string text) => Replace(segment.Offset, segment.Length, text);

		/// <summary>
		/// There is no check of the calling thread. AvalonEdit's TextDocument throws
		/// InvalidOperationException when used from a thread other than the one that owns it.
		/// </summary>
		public void Replace(int offset, int length, string newText)
		{
			CheckSegment(offset, length);
			newText = newText ?? string.Empty;
			var removed = text.Substring(offset, length);
			if (removed.Length == 0 && newText.Length == 0)
				return;
			var args = new DocumentChangeEventArgs(offset, removed, newText);
			BeginUpdate();
			try
			{
				text = text.Substring(0, offset) + newText + text.Substring(offset + length);
				RebuildLines();
				UpdateAnchors(offset, length, newText.Length);
				UndoStack.Push(args);
				changedDuringUpdate = true;
				Changed?.Invoke(this, args);
			}
			finally
			{
				EndUpdate();
			}
		}

		public void BeginUpdate()
		{
			if (updateDepth++ == 0)
			{
				UndoStack.StartUndoGroup();
			}
		}

		public void EndUpdate()
		{
			if (updateDepth == 0)
				throw new InvalidOperationException("No update is active.");
			if (--updateDepth == 0)
			{
				UndoStack.EndUndoGroup();
				var fireTextChanged = changedDuringUpdate;
				changedDuringUpdate = false;
				if (fireTextChanged)
					TextChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public IDisposable RunUpdate()
		{
			BeginUpdate();
			return new Disposer(EndUpdate);
		}

		public IDisposable OpenUndoGroup()
		{
			UndoStack.StartUndoGroup();
			return new Disposer(UndoStack.EndUndoGroup);
		}

		internal TextAnchor CreateAnchor(int offset, AnchorMovementType movementType)
		{
			if (offset < 0 || offset > text.Length)
				throw new ArgumentOutOfRangeException(nameof(offset));
			var anchor = new TextAnchor(offset, movementType);
			anchors.Add(new WeakReference<TextAnchor>(anchor));
			return anchor;
		}

		private void UpdateAnchors(int offset, int removedLength, int insertedLength)
		{
			for (var i = anchors.Count - 1; i >= 0; i--)
			{
				if (anchors[i].TryGetTarget(out var anchor))
					anchor.OnChange(offset, removedLength, insertedLength);
				else
					anchors.RemoveAt(i);
			}
		}

		private void CheckSegment(int offset, int length)
		{
			if (offset < 0 || offset > text.Length)
				throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset <= " + text.Length);
			if (length < 0 || offset + length > text.Length)
				throw new ArgumentOutOfRangeException(nameof(length), length, "0 <= length, offset(" + offset + ")+length <= " + text.Length);
		}

		/// <summary>
		/// Every change builds new DocumentLine objects, so a line taken before an edit keeps its
		/// old number and offset. In AvalonEdit the same line objects stay in the document and
		/// their offsets follow edits.
		/// </summary>
		private void RebuildLines()
		{
			lines.Clear();
			int lineStart = 0, number = 1;
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (c == '\r' || c == '\n')
				{
					var delimiter = c == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1;
					lines.Add(new DocumentLine(number++, lineStart, i - lineStart));
					i += delimiter - 1;
					lineStart = i + 1;
				}
			}
			lines.Add(new DocumentLine(number, lineStart, text.Length - lineStart));
		}

		private sealed class Disposer : IDisposable
		{
			private Action action;

			public Disposer(Action action)
			{
				this.action = action;
			}

			public void Dispose()
			{
				action?.Invoke();
				action = null;
			}
		}
	}

	public static class TextUtilities
	{
		/// <summary>The run of spaces and tabs that starts the given line.</summary>
		public static ISegment GetLeadingWhitespace(TextDocument document, DocumentLine documentLine)
		{
			if (documentLine == null)
				throw new ArgumentNullException(nameof(documentLine));
			var end = documentLine.Offset;
			while (end < documentLine.EndOffset && (document.GetCharAt(end) == ' ' || document.GetCharAt(end) == '\t'))
				end++;
			return new TextSegment { StartOffset = documentLine.Offset, EndOffset = end };
		}
	}
}
