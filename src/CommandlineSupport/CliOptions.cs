/*
 * Holds the settings read from the command line as plain mutable properties.
 * CommandlineParametersParser.TryParseOptions fills a fresh instance and Bootstrapper.Run hands it
 * to the execution host. Each report format has a path string and a separate Requested flag, so a
 * report can be asked for without a path. Every field stays null or false until the parser sets
 * it.
 */
namespace CommandlineSupport
{
    internal sealed class CliOptions
    {
        private string inputPath;
        private string outputPath;
        private bool useExistingSolverResults;
        private bool help;
        /// <summary>
        /// The parser sets PdfReport from the value after --rpdf and sets PdfReportRequested to
        /// true in the same step. The value may be null or empty when the flag is given alone, so
        /// the flag, not the path, tells whether a PDF is wanted.
        /// </summary>
        private string pdfReport;
        private bool pdfReportRequested;
        private string wordReport;
        private bool wordReportRequested;
        private string excelReport;
        private bool excelReportRequested;
        /// <summary>
        /// The Word, Excel and CSV pairs follow the same rule as the PDF pair, filled from --rdoc,
        /// --rxls and --rcsv.
        /// </summary>
        private string csvReport;
        private bool csvReportRequested;
        private bool xmlTestRequested;
        private bool useMaxPrecision;

        /// <summary>
        /// Required by the parser through -i or --input, and TryParseOptions returns false unless
        /// this names an existing file.
        /// </summary>
        public string InputPath
        {
            get { return this.inputPath; }
            set { this.inputPath = value; }
        }

        /// <summary>
        /// Stays null when -o is not given; Bootstrapper.Run's catch block also passes it to
        /// ErrorLogWriter.WriteErrorLog.
        /// </summary>
        public string OutputPath
        {
            get { return this.outputPath; }
            set { this.outputPath = value; }
        }

        public bool UseExistingSolverResults
        {
            get { return this.useExistingSolverResults; }
            set { this.useExistingSolverResults = value; }
        }

        public bool Help
        {
            get { return this.help; }
            set { this.help = value; }
        }

        public string PdfReport
        {
            get { return this.pdfReport; }
            set { this.pdfReport = value; }
        }

        public bool PdfReportRequested
        {
            get { return this.pdfReportRequested; }
            set { this.pdfReportRequested = value; }
        }

        public string WordReport
        {
            get { return this.wordReport; }
            set { this.wordReport = value; }
        }

        public bool WordReportRequested
        {
            get { return this.wordReportRequested; }
            set { this.wordReportRequested = value; }
        }

        public string ExcelReport
        {
            get { return this.excelReport; }
            set { this.excelReport = value; }
        }

        public bool ExcelReportRequested
        {
            get { return this.excelReportRequested; }
            set { this.excelReportRequested = value; }
        }

        public string CsvReport
        {
            get { return this.csvReport; }
            set { this.csvReport = value; }
        }

        public bool CsvReportRequested
        {
            get { return this.csvReportRequested; }
            set { this.csvReportRequested = value; }
        }

        public bool XmlTestRequested
        {
            get { return this.xmlTestRequested; }
            set { this.xmlTestRequested = value; }
        }

        public bool UseMaxPrecision
        {
            get { return this.useMaxPrecision; }
            set { this.useMaxPrecision = value; }
        }
    }
}
