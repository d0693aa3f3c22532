/*
 * Sorts report items by their runtime type. One set of extension methods tests a DocumentBuilder2
 * against the cell types, and a parallel set tests a TableWriter against the element types. Each
 * test is a plain `is` check, so it is also true for any derived type and false for a null
 * receiver. The two padding helpers build on the merged-type tests, and both read the same
 * MergedElement.MergedCellPadding value.
 */
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf;
using TextReportInternals;
using App.Reporting.Excel;
using App.Reporting.Text;
using ReportFramework;
using ReportFramework.WordPdf;

namespace Formatting
{
    static class CellKindExtensions
    {
        public static bool IsStyledCell(this DocumentBuilder2 item)
        {
            return item is StyledCell;
        }

        public static bool IsImageCell(this DocumentBuilder2 item)
        {
            return item is ImageCell;
        }

        public static bool IsTableCell(this DocumentBuilder2 item)
        {
            return item is TableCell;
        }

        public static bool IsMergedCell(this DocumentBuilder2 item)
        {
            return item is MergedCell;
        }

        public static bool IsSpanCell(this DocumentBuilder2 item)
        {
            return item is SpanCell;
        }

        /// <summary>
        /// Combines two type tests, so one item passes if it is either kind. A null item fails both
        /// tests and returns false without throwing.
        /// </summary>
        public static bool IsStyledOrImageCell(this DocumentBuilder2 item)
        {
            return item.IsStyledCell() || item.IsImageCell();
        }

        /// <summary>
        /// A merged cell gets the padding value as text, and any other item, null included, gets an
        /// empty string. The value comes from MergedElement, the same source
        /// GetMergedElementPadding uses, so the two methods always give the same text.
        /// </summary>
        public static string GetMergedCellPadding(this DocumentBuilder2 item)
        {
            if (!item.IsMergedCell())
            {
                return string.Empty;
            }

            return MergedElement.MergedCellPadding.ToString();
        }

        public static bool IsStyledElement(this TableWriter element)
        {
            return element is StyledElement;
        }

        public static bool IsImageElement(this TableWriter element)
        {
            return element is ImageElement;
        }

        /// <summary>
        /// The table test matches AsposeTableWriter and its subclasses, not a type named after the
        /// element.
        /// </summary>
        public static bool IsTableElement(this TableWriter element)
        {
            return element is AsposeTableWriter;
        }

        public static bool IsMergedElement(this TableWriter element)
        {
            return element is MergedElement;
        }

        public static bool IsSpanElement(this TableWriter element)
        {
            return element is SpanElement;
        }

        public static bool IsStyledOrImageElement(this TableWriter element)
        {
            return element.IsStyledElement() || element.IsImageElement();
        }

        /// <summary>
        /// Returns the same padding string as GetMergedCellPadding, but for TableWriter items.
        /// </summary>
        public static string GetMergedElementPadding(this TableWriter element)
        {
            if (!element.IsMergedElement())
            {
                return string.Empty;
            }

            return MergedElement.MergedCellPadding.ToString();
        }
    }
}
