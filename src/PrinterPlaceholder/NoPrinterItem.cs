/*
 * Stands in for a printer when none is available: it is not a real device, always reports ready
 * with the default status, and offers every paper size.
 */
using System.Collections.Generic;
using System.Linq;

using Aspose.Words;

using PrinterItem = MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.PrinterItem;
using PrinterStatus = MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.PrinterStatus;
using PaperSizeItem = MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.PaperSizeItem;

namespace PrinterPlaceholder;

internal sealed class NoPrinterItem : PrinterItem
{
    public NoPrinterItem()
        : base("--NO PRINTER--", "--No printer--")
    {
        IsRealDevice = false;
    }

    public override bool IsReady => true;

    public override PrinterStatus PrinterStatus => default;

    public override IReadOnlyList<PaperSizeItem> GetPaperSizes()
    {
        List<PaperSizeItem> list = [];
        // A culture name containing "en", such as "en-US", makes Letter the default; "de-DE" gives
        // A4.
        PaperSize defaultPaperSize = System.Globalization.CultureInfo.CurrentCulture.Name.Contains("en") ? PaperSize.Letter : PaperSize.A4;
        // One item per PaperSize value, and only the culture's default is flagged as the default.
        list.AddRange(System.Enum.GetValues(typeof(PaperSize)).OfType<PaperSize>().Select(paperSize => new PaperSizeItem(paperSize, paperSize == defaultPaperSize)));
        return list;
    }
}
