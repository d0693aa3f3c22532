using System;
using App.Reporting.Writers;
using ReportFramework;

namespace App.Reporting.Excel
{
    /// <summary>
    /// This class implements the <see cref="DocumentBuilder2"/> abstract class to build 
    /// worksheets of the workbook held by a <see cref="WorkbookContext"/>.
    /// </summary>
    internal sealed class StyledCell : DocumentBuilder2
    {
        /// <param name="context"></param>
        public StyledCell(WorkbookContext context)
        {
            Context = context;
            return;
        }

        public WorkbookContext Context
        {
            get { return context; }
            private set { context = value; }
        }
        private WorkbookContext context;

        /// <summary>
        /// An array of actual column widths. The number of elements in the array shall match the column count in the workbook.
        /// Note that the length of this array is not validated since it is not known at the time this instance is created.
        /// </summary>
        public int[] PixelWidths
        {
            get { return pixelWidths; }
            set { pixelWidths = value; }
        }
        private int[] pixelWidths;

        /// <summary>
        /// Creates instance of <see cref="TableWriter"/> class.
        /// </summary>
        /// <param name="worksheetIndex">Zero-based index of the worksheet.</param>
        /// <param name="columnWidths">Width of the columns.</param>
        /// <returns>Instance of <see cref="TableWriter"/> class.</returns>
        public override TableWriter CreateWriter(int worksheetIndex, params double[] columnWidths)
        {
            // The count check runs only when PixelWidths has been set. While PixelWidths is null,
            // any number of widths is accepted. For example, with three pixel widths,
            // CreateLayout(0, 80, 120) throws and CreateLayout(0, 80, 120, 60) passes.
            if (PixelWidths != null && PixelWidths.Length != columnWidths.Length)
            {
                throw new ArgumentOutOfRangeException("columnWidths", "The number of column widths expressed in pixels do not match the original column number.");
            }

            // The pixel widths are handed to the new layout only after the count check, so a
            // layout created here never receives a set of a different length.
            return new StyledElement(Context, worksheetIndex, columnWidths) { PixelWidths = PixelWidths, };
        }
    }
}
