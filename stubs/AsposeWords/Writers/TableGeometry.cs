// Stand-in for Aspose.Words: column widths shared by the DOCX and PDF writers.
using System;
using System.Linq;
using Aspose.Words.Tables;

namespace Aspose.Words.Writers
{
    internal static class TableGeometry
    {
        /// <summary>
        /// Width of each cell of the row, in points, within the available width: point and percent
        /// widths as set, automatic cells share what is left; the row is scaled to the table's
        /// preferred width, or down to the available width when wider.
        /// </summary>
        internal static double[] CellWidths(Table table, Row row, double available)
        {
            int n = row.Cells.Count;
            var widths = new double[n];
            if (n == 0)
                return widths;
            double? tableWidth = table.PreferredWidth.Resolve(available);
            if (tableWidth > available)
                tableWidth = available;
            double basis = tableWidth ?? available;
            double defined = 0;
            int automatic = 0;
            for (int i = 0; i < n; i++)
            {
                double? w = row.Cells[i].CellFormat.PreferredWidth.Resolve(basis);
                if (w.HasValue)
                {
                    widths[i] = Math.Max(0, w.Value);
                    defined += widths[i];
                }
                else
                {
                    widths[i] = -1;
                    automatic++;
                }
            }
            if (automatic > 0)
            {
                double share = (basis - defined) / automatic;
                if (share < 1)
                    share = basis / n;
                for (int i = 0; i < n; i++)
                    if (widths[i] < 0)
                        widths[i] = share;
            }
            double total = widths.Sum();
            double target = tableWidth ?? Math.Min(total, available);
            if (total > 0 && Math.Abs(total - target) > 0.01)
            {
                double f = target / total;
                for (int i = 0; i < n; i++)
                    widths[i] *= f;
            }
            return widths;
        }
    }
}
