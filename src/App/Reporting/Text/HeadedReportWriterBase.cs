using System;
using System.Collections.Generic;
using System.IO;
using TextReportInternals;
using ReportFramework;
using App.Reporting.Writers;

namespace App.Reporting.Text {
	internal sealed class SpanCell : DocumentBuilder2 {
		private readonly ExportContext context;

		public SpanCell(ExportContext context) {
			this.context = context;
		}

		public override TableWriter CreateWriter(int columnCount, params double[] columnWidths) {
			return new SpanElement(context, columnCount, columnWidths);
		}
	}

	/// <summary>
	/// Writes each section as a bracketed header, its notes, its table and then a blank line. A
	/// section with only notes writes just the notes.
	/// </summary>
	internal abstract class CsvRenderer : ReportVisitorBase {
		private readonly SpanCell spanCell;
		private readonly ExportContext context;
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
			// abjs runs before every build and every write.
			abjs();
			__n19fc281fed9012b2624eb2a1();
			WriteToSink(sink);
		}
		public void Write(Stream sink) {
			abjs();
			__n19fc281fed9012b2624eb2a1();
			// A null stream still builds the report but writes nothing.
			if (sink != null) {
				WriteToSink(sink);
			}
		}

		public void WriteToSink(Func<Stream> sink) {
			abjs();
			using(Stream stream = sink()) {
				WriteToSink(stream);
			}
		}

		public void WriteToSink(Stream sink) {
			abjs();
			Context.Sink.__n323483dbc69f26ba1c31e37b(sink);
		}

		protected override void __na11b49eb910f815f569f4945(GridRenderArgs section) {
			if (section.IsNoteOnly) {
				WriteNotes(section.Notes);
				return;
			}
			// The test checks Header, but the line written is HeaderPath.
			if (!string.IsNullOrWhiteSpace(section.Header.Header) || WriteEmptyHeaders) {
				Context.Sink.__nc8610ba66ee96f1195ac9e50(Bracket(section.Header.HeaderPath));
			}
			WriteNotes(section.Notes);
			__n9fe24b375f4d4abb5d80def9(section.Header.HeaderPath, section.Table);
			// A blank line separates this section from the next.
			Context.Sink.__nc8610ba66ee96f1195ac9e50();
		}
		protected override void __n9fe24b375f4d4abb5d80def9(string name, GridRowData table) {
			table.Accept(spanCell);
		}

		private string Bracket(string text) {
			return Context.airl($"[{text}]");
		}

		private void WriteNotes(IEnumerable<string> notes) {
			if (notes != null) {
				foreach (string note in notes) {
					// A note that is just a newline gives only the line break, not a bracketed
					// newline.
					if (!string.Equals(note,
						Environment.NewLine,
						StringComparison.OrdinalIgnoreCase)) {
						Context.Sink.__n528ed9e72a6604d28539babf(Bracket(Context.Deformatter.Format(note)));
					}
					// Every note, including a skipped one, is followed by a line break.
					Context.Sink.__nc8610ba66ee96f1195ac9e50();
				}
			}
		}
	}
}
