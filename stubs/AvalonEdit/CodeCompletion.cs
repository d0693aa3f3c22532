// Stand-in for ICSharpCode.AvalonEdit.CodeCompletion: the ICompletionData contract that the
// project's completion entries implement.
using System;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
	public interface ICompletionData
	{
		string Text { get; }

		object Description { get; }

		void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
	}
}
