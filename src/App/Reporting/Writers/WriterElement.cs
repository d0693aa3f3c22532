/*
 * Abstract base that combines NumberFormatter with GridRowData; subclasses implement Accept to
 * feed their content to a DocumentBuilder2.
 */
using Pagination;
using ReportFramework;

namespace App.Reporting.Writers {
	internal abstract class WriterElement : NumberFormatter, GridRowData {
		protected WriterElement() { }
		public abstract void Accept(DocumentBuilder2 builder);
	}
}
