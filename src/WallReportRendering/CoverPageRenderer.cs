namespace WallReportRendering
{
    using ReportHelpers;
    using ReportGeneration;
    using Aspose.Words;
    using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text;

    internal sealed class CoverPageRenderer : TextContentRenderer
    {
        /// <summary>
        /// Slot {0} takes the centered program name and version, and slot {1} takes
        /// WallGlobalInfo.ReportHeaderDate. Lines end in CRLF and are spaced by hand for a
        /// fixed-width page.
        /// </summary>
        private const string LogoAndDisclaimerTemplate =
            "\r\n\r\n\r\n\r\n\r\n" +
            "                                    oo      oo              o       o\r\n" +
            "                                    oo      oo             oo      oo\r\n" +
            "                 ooooo    oooooo    oo      oo    ooooo    oo      oo\r\n" +
            "                oo    o   oo   oo   oo      oo   o    oo   oo      oo\r\n" +
            "                oo        oo   oo   oo  oo  oo    oooooo   oo      oo\r\n" +
            "                 ooooo    oo   oo   oo oooo oo   oo   oo   oo      oo\r\n" +
            "                     oo   oooooo    oooo  oooo   oo   oo   oo      oo\r\n" +
            "                o    oo   oo        ooo    ooo   oo   oo   oo  o   oo  o     \r\n" +
            "                 ooooo    oo        oo      oo    ooooo o   ooo     ooo  (TM)\r\n" +
            "\r\n\r\n\r\n\r\n\r\n" +
            "=============================================================================================\r\n" +
            "{0}\r\n" +
            "A Computer Program for Analysis and Design of Reinforced Concrete, Precast, and Tilt-up Walls\r\n" +
            "                            Copyright © 1996-{1}, MELDAZA, LLC.\r\n" +
            "                                     All rights reserved\r\n" +
            "=============================================================================================\r\n" +
            "\r\n\r\n\r\n" +
            "Licensee  stated  above   acknowledges  that  MELDAZA   (SP)   is   not   and   cannot\r\n" +
            "be responsible  for either  the  accuracy  or adequacy  of the  material  supplied   as input\r\n" +
            "for processing by  the bridaTix computer  program. Furthermore,  MELDAZA  neither  makes\r\n" +
            "any warranty expressed nor implied with respect  to the correctness  of the  output  prepared\r\n" +
            "by the bridaTix  program. Although  MELDAZA has endeavored  to produce bridaTix error free\r\n" +
            "the program is not and cannot be  certified infallible. The final and only responsibility for\r\n" +
            "analysis, design    and   engineering   documents     is    the    licensee's.   Accordingly,\r\n" +
            "MELDAZA disclaims all responsibility in contract, negligence  or other  tort for   any\r\n" +
            "analysis, design  or engineering documents prepared in connection  with the use of the\r\n" +
            "bridaTix program.\r\n";

        private readonly WallDocumentContext _context;


        public CoverPageRenderer(WallDocumentContext context) : base(context)
        {
            _context = context;
        }

        public WallDocumentContext Context
        {
            get { return _context; }
        }

        public override void RenderCover()
        {
            // The cover is written without the page header.
            Context.Paginator.AddHeaderToFirstPage = false;

            string programNameAndVersion = Context.ProgramNameAndVersion;
            if (!string.IsNullOrWhiteSpace(programNameAndVersion))
            {
                // PadLeft pads to a total width, so the text's midpoint lands near column 48: a
                // 20-character name gives 47 + 10 + 1 = 58, which means 38 leading spaces. Blank
                // names are passed through without padding.
                int spacesCount = 47 + programNameAndVersion.Length / 2 + 1;

                // center header
                programNameAndVersion = programNameAndVersion.PadLeft(spacesCount);
            }

            // Both bookmarks point at the start of the cover, matching the two document-map
            // entries added below.
            BookmarkPage(Context.Options.CoverContents.BookmarkName, " ");
            BookmarkPage(Context.Options.Cover.BookmarkName, " ");
            const string coverText =
@"oo      oo              o       o";
            const string coverr2Text =
@"oo      oo             oo      oo";


            // Each entry's label is one line of the template's art with its leading spaces
            // removed. The combined entry is a level-1 heading and the cover entry a level-2
            // heading.
            Context.DocumentMap.AddEntry(Context.Options.CoverContents.BookmarkName, coverText, StyleIdentifier.Heading1, null);
            Context.DocumentMap.AddEntry(Context.Options.Cover.BookmarkName, coverr2Text, StyleIdentifier.Heading2, null);

            string logoAndRights = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.FormatInvariant(LogoAndDisclaimerTemplate,
                new object[] { programNameAndVersion, MeldaZa.CoreAssets.AppManager.Wall.Core.WallGlobalInfo.ReportHeaderDate });
            // The previous split setting is saved and restored in finally, so it comes back even
            // if the fix-up or the write throws. With splitting off, template lines wider than the
            // page are written whole.
            bool oldAutoSplit = Context.Paginator.AutoSplitLongLines;
            try
            {
                Context.Paginator.AutoSplitLongLines = false;
                logoAndRights = FixLogoAndRightsOverridden(logoAndRights);
                Context.Paginator.WriteText(logoAndRights, false);
            }
            finally
            {
                Context.Paginator.AutoSplitLongLines = oldAutoSplit;
            }
        }
    }
}
