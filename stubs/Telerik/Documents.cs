// Stand-in for Telerik UI for WPF documents (Telerik.Windows.Controls RadPdfViewer and
// FixedDocumentViewerBase, Telerik.Windows.Documents.Fixed, Telerik.Windows.Documents.Fixed.Model,
// Telerik.Windows.Documents.Spreadsheet.Core): the PDF preview pane keeps the document and its
// source (it renders nothing); NotifyPropertyChangedBase is a plain INotifyPropertyChanged base.
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Telerik.Windows.Documents.Fixed;
using Telerik.Windows.Documents.Fixed.Model;

namespace Telerik.Windows.Controls
{
	public abstract class FixedDocumentViewerBase : Control
	{
		// Read by name (reflection) in the project's RadPdfViewerHelper.IsViewerBusy.
		private bool isBusy;

		private FixedDocumentStreamSource documentSource;

		public RadFixedDocument Document { get; set; }

		public FixedDocumentStreamSource DocumentSource
		{
			get => documentSource;
			set
			{
				documentSource = value;
				isBusy = false;
			}
		}
	}

	public class RadPdfViewer : FixedDocumentViewerBase
	{
	}
}

namespace Telerik.Windows.Documents.Fixed
{
	public class FixedDocumentStreamSource
	{
		public FixedDocumentStreamSource(System.IO.Stream stream)
		{
		}
	}
}

namespace Telerik.Windows.Documents.Fixed.Model
{
	public class RadFixedDocument
	{
	}
}

namespace Telerik.Windows.Documents.Spreadsheet.Core
{
	public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
			=> PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
