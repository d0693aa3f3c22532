/*
 * Writes text into a ClosedXML rich-text cell. It first turns the escaped &lt; and &gt; sequences
 * back into angle brackets, then appends the text through a new RichTextRun wrapped around the
 * target.
 */
namespace App.Reporting.Tabular
{
	internal sealed class RichTextWriter : Pagination.RichTextDeformatter
	{
		public override void AppendText(ClosedXML.Excel.IXLRichText richText, string text)
		{
			// Null, empty or whitespace-only text skips the replacement and is passed to Append as
			// it is.
			if (!string.IsNullOrWhiteSpace(text))
			{
				text = text.Replace("&lt;", "<").Replace("&gt;", ">");
			}

			RichTextWriter.RichTextRun run = new RichTextWriter.RichTextRun(richText);
			run.Append(text);
		}

		private sealed class RichTextRun : App.Reporting.Excel.RichTextPart
		{
			public RichTextRun(ClosedXML.Excel.IXLRichText richText)
				: base(richText)
			{
			}
		}
	}
}
