/*
 * Builds the options for a save-file dialog. It combines the default format with any extra formats
 * and creates one extension filter for each distinct format. It then preselects the default
 * format's filter and extension. When no usable directory is given, it uses the user's Personal
 * folder.
 */
using Microsoft.Win32;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportOutput
{
    internal static class SaveOptionsFactory
    {
        public static SaveFileDialogOptions CreateSaveOptions(string initialDirectory
            , string fileName
            , ReportFileFormat format
            , params ReportFileFormat[] formats)
        {
            if (formats == null) throw new ArgumentNullException(nameof(formats));

            // The default format is added last, and Distinct keeps the first occurrence, so the
            // filter order follows the formats array. For example, formats {Pdf, Word} with format
            // Word gives the filters Pdf, Word.
            var allFormats = formats.ToList();
            allFormats.Add(format);
            
            var filters = new List<FileExtensionFilter>();
            foreach (var f in allFormats.Distinct().ToList())
            {
                switch (f)
                {
                    case ReportFileFormat.Word:
                        filters.Add(new ReportFilter("Word Files (*.docx)", "docx", f));
                        break;

                    case ReportFileFormat.Pdf:
                        filters.Add(new ReportFilter("PDF Files (*.pdf)", "pdf", f));
                        break;

                    case ReportFileFormat.Text:
                        filters.Add(new ReportFilter("Text Files (*.txt)", "txt", f));
                        break;

                    case ReportFileFormat.Excel:
                        filters.Add(new ReportFilter("Excel Files (*.xlsx)", "xlsx", f));
                        break;

                    case ReportFileFormat.Csv:
                        filters.Add(new ReportFilter("CSV Files (*.csv)", "csv", f));
                        break;

                    default:
                        // Any value outside the five handled formats ends the whole call with an
                        // exception.
                        throw new ArgumentOutOfRangeException();
                }
            }

            initialDirectory = string.IsNullOrWhiteSpace(initialDirectory)
                ? Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                : initialDirectory;

            // First always finds a match, because format was added to allFormats above.
            var current = filters
                    .OfType<ReportFilter>().First(a => a.Format == format)
                ;

            // For example, "Report" with Pdf becomes "Report.pdf".
            fileName = fileName + '.' + current.Extension;
            var options = new SaveFileDialogOptions(filters, current.Extension, initialDirectory)
            {
                FilterIndex = filters.OfType<ReportFilter>().ToList().IndexOf(current),
                InitialFileName = fileName
            };

            return options;
        }
    }
}
