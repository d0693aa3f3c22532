/*
 * Writes report sections as CSV-style text into the context's sink, and WriteToSink later copies
 * that sink to a stream. For each section, the header path goes on its own line in brackets and
 * CSV quoting, followed by each note in brackets and then the table. Tables are written through
 * SpanCell, which creates a SpanElement for each table with the shared context. A blank line ends
 * each section, and note-only sections write just their notes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TextReportInternals;
using ReportFramework;
using App.Reporting.Writers;

namespace App.Reporting.Text {
	/// <summary>
	/// Writer factory whose tables are all SpanElement instances bound to the same ExportContext.
	/// </summary>
	internal sealed class SpanCell : DocumentBuilder2 {
		private readonly ExportContext context;

		public SpanCell(ExportContext context) {
			this.context = context;
		}

		public override TableWriter CreateWriter(int columnCount, params double[] columnWidths) {
			return new SpanElement(context, columnCount, columnWidths);
		}
	}

	internal abstract class CsvRenderer : ReportVisitorBase {
		private readonly SpanCell spanCell;
		private readonly ExportContext context;
		/// <summary>
		/// True by default, so a header line is written even when the header text is blank.
		/// </summary>
		private bool writeEmptyHeaders = true;
		protected CsvRenderer(ExportContext context) {
			this.context = context ?? throw new ArgumentNullException(nameof(context));
			spanCell = new SpanCell(Context);
		}

		public ExportContext Context => context;

		public bool WriteEmptyHeaders {
			get => writeEmptyHeaders;
			set => writeEmptyHeaders = value;
		}
		public void Write(Func<Stream> sink) {
			// ThrowIfNoDefinition runs before every build and every write.
			ThrowIfNoDefinition();
			WriteSections();
			WriteToSink(sink);
		}
		public void Write(Stream sink) {
			ThrowIfNoDefinition();
			WriteSections();
			// With a null stream, sections are still written into the context sink but nothing is
			// copied out.
			if (sink != null) {
				WriteToSink(sink);
			}
		}

		public void WriteToSink(Func<Stream> sink) {
			ThrowIfNoDefinition();
			// The stream from the factory is disposed once the sink has been copied into it.
			using(Stream stream = sink()) {
				WriteToSink(stream);
			}
		}

		public void WriteToSink(Stream sink) {
			ThrowIfNoDefinition();
			Context.Sink.WriteTo(sink);
		}

		protected override void WriteSection(GridRenderArgs section) {
			if (section.IsNoteOnly) {
				WriteNotes(section.Notes);
				return;
			}
			// The blank test looks at Header, while the line written holds HeaderPath.
			if (!string.IsNullOrWhiteSpace(section.Header.Header) || WriteEmptyHeaders) {
				// For example, the path "1.2 Loads" becomes "[1.2 Loads]", which QuoteCsvField
				// then quotes.
				Context.Sink.WriteLine(Bracket(section.Header.HeaderPath));
			}
			WriteNotes(section.Notes);
			WriteTable(section.Header.HeaderPath, section.Table);
			Context.Sink.WriteLine();
		}
		protected override void WriteTable(string name, GridRowData table) {
			table.Accept(spanCell);
		}

		private string Bracket(string text) {
			return Context.QuoteCsvField($"[{text}]");
		}

		private void WriteNotes(IEnumerable<string> notes) {
			if (notes != null) {
				foreach (string note in notes) {
					// A note that is exactly a newline produces only the line break below, so it
					// gives an empty line instead of a bracketed line break.
					if (!string.Equals(note,
						Environment.NewLine,
						StringComparison.OrdinalIgnoreCase)) {
						Context.Sink.Write(Bracket(Context.Deformatter.Format(note)));
					}
					Context.Sink.WriteLine();
				}
			}
		}
	}
}
