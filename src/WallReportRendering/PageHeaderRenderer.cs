/*
 * Writes the three-line page header of the plain-text report before the paginator's own header.
 * The lines are the program name with a right-aligned page number, the licensee text with the
 * date, and the shortened input file path with the time.
 */
namespace WallReportRendering
{
    using MeldaZa.CoreAssets.GUI.Reporter.Core.Resources;
    using Records;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
    using TextReportInternals;
    using System;
    using System.Globalization;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;


    internal sealed class PageHeaderRenderer : TextPaginator
    {
        private readonly WallReportingModel _model;

        public PageHeaderRenderer(int linesInPage, WallReportingModel model, ITextWriter common) : base(linesInPage, common)
        {
            _model = model;
        }

        protected override void WritePageHeader(int pageNumber)
        {
            LicenseInfo gi = _model.GeneralInfo;
            string programHeader = "MELDAZA - " + gi.ProductAndVersion;
            string pageNumberAndTime = pageNumber.ToString(CultureInfo.InvariantCulture);
            // The page label is eight characters wide: page 12 gives "Page  12" and page 123 gives
            // "Page 123". Five or more digits push the number right against "Page".
            pageNumberAndTime = "Page".PadRight(8 - pageNumberAndTime.Length) + pageNumberAndTime;
            WriteText(programHeader.PadRight(LineWidth - pageNumberAndTime.Length) + pageNumberAndTime, false);
            string licensee = string.Format(Localization.StringLicensedTo0LicenseID1, gi.LicenseeName, gi.LicenseId);
            if (gi.IsTrial)
            {
                // Trial licenses show the locking code and user in place of the license ID.
                licensee = "Trial. Locking code: " + gi.LockingCode + ", User: " + gi.LicenseeName;
            }
            string date = DateTime.Now.ToString("d", CultureInfo.CurrentCulture);
            WriteText(licensee.PadRight(LineWidth - date.Length) + date, false);

            const int indentOfOutput = 2;
            string time = DateTime.Now.ToString("t");
            string p1 = gi.FileName;
            // The path is shortened to leave room for the time plus a two-character gap, then
            // padded so the time ends at the line edge.
            p1 = LayoutHelper.CompactPath(p1, LineWidth - time.Length - indentOfOutput);
            p1 = p1.PadRight(LineWidth - time.Length);
            string headerLine3 = p1 + time;
            WriteText(headerLine3, false);

            base.WritePageHeader(pageNumber);
        }
    }
}
