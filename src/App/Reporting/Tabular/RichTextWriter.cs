namespace App.Reporting.Tabular
{
	/// <summary>
	/// Decodes only the angle bracket entities before writing; other entities pass through
	/// unchanged.
	/// </summary>
	internal sealed class RichTextWriter : fl.crm
	{
		public void WriteText(ClosedXML.Excel.IXLRichText richText, string text)
		{
			// Null or whitespace text is not changed and is still passed on to the run.
			if (!string.IsNullOrWhiteSpace(text))
			{
				text = text.Replace("&lt;", "<").Replace("&gt;", ">");
			}

			RichTextWriter.RichTextRun run = new RichTextWriter.RichTextRun(richText);
			run.aipb(text);
		}

		private sealed class RichTextRun : fl.crn
		{
			public RichTextRun(ClosedXML.Excel.IXLRichText richText)
				: base(richText)
			{
			}
		}
	}
}
