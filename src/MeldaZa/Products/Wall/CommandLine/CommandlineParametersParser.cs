namespace MeldaZa.Products.Wall.CommandLine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Alphaleonis.Win32.Filesystem;
    using CoreAssets.Infrastructure.Extensions;
    using CoreAssets.AppManager.Wall.Core;
    using CoreAssets.Localizer;
    using CommandlineSupport;
    using CoreUtilities;

    /// <summary>
    /// Class to parse and check command line options.
    /// </summary>
    internal static class CommandlineParametersParser
    {
        /// <summary>
        /// Gets the valid help parameters.
        /// </summary>
        private static readonly List<string> AcceptedHelpParameters = new List<string> { "--help", "-help", "/help", "/h", "-h", "--h", "help", "h" };

        /// <summary>
        /// Determines whether help usage has been specified based on the specified commandline parameters.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>
        /// <c>true</c> if the specified arguments is help; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsHelpRequestOnly(string[] args)
        {
            // Requires exactly one argument. A null argument matches nothing, because Trim is
            // skipped and String.Equals with null returns false.
            return args.Length == 1 && AcceptedHelpParameters.Any(_ => String.Equals(_, args[0]?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Contains the xml test parameter.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>
        /// <c>true</c> if the arguments contain the xml parameter; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasXmlTestFlag(string[] args)
        {
            // Scans every argument, so the flag is found in any position. A null element compares
            // false rather than throwing.
            return args.Any(_ => String.Equals("-x", _, StringComparison.OrdinalIgnoreCase) || String.Equals("--xmltest", _, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns true only when parsing had no errors, no unknown parameter was given and the
        /// input file exists. Usage text is printed on any error, on an unknown parameter, on a
        /// missing input or on a help request, so callers need print nothing more on false.
        /// result is always assigned, even when the method returns false.
        /// </summary>
        public static bool TryParseOptions(string[] args, out CliOptions result)
        {
            CliOptions options = new CliOptions();
            var fluentCommandLineParser = new Fclp.FluentCommandLineParser<CliOptions>();

            // input
            fluentCommandLineParser.Setup(item => item.InputPath).As('i', "input").Required().Callback(inputPath => options.InputPath = inputPath);

            // output
            fluentCommandLineParser.Setup(item => item.OutputPath).As('o', "output").Callback(outputPath => options.OutputPath = outputPath);

            // useExistingResults
            fluentCommandLineParser.Setup(item => item.UseExistingSolverResults).As('e', "useExistingResults").SetDefault(false)
                .Callback(useExistingResults => options.UseExistingSolverResults = useExistingResults);

            // xmltest
            fluentCommandLineParser.Setup(item => item.XmlTestRequested).As('x', "xmltest").SetDefault(false)
                .Callback(xmlTestRequested => options.XmlTestRequested = xmlTestRequested);

            // precise
            fluentCommandLineParser.Setup(item => item.UseMaxPrecision).As('p', "precise").SetDefault(false)
            .Callback(useMaxPrecision => options.UseMaxPrecision = useMaxPrecision);

            // Options not set up above are not errors. They come back in AdditionalOptionsFound
            // and are sorted by key below.
            var commandLineParserResult = fluentCommandLineParser.Parse(args);

            // other parameters
            string unknownParameter = null;
            // If a report key repeats, the last value wins. Only the last unknown key is kept for
            // the message.
            foreach (var item in commandLineParserResult.AdditionalOptionsFound)
            {
                // pdf report output
                if (String.Equals(item.Key, "rpdf", StringComparison.OrdinalIgnoreCase))
                {
                    // The value may be null when the switch is given bare, as in the "--rpdf
                    // --rdoc" usage example.
                    options.PdfReport = item.Value;
                    options.PdfReportRequested = true;
                }

                // word report output
                else if (String.Equals(item.Key, "rdoc", StringComparison.OrdinalIgnoreCase))
                {
                    options.WordReport = item.Value;
                    options.WordReportRequested = true;
                }

                // excel report output
                else if (String.Equals(item.Key, "rxls", StringComparison.OrdinalIgnoreCase))
                {
                    options.ExcelReport = item.Value;
                    options.ExcelReportRequested = true;
                }

                // csv report output
                else if (String.Equals(item.Key, "rcsv", StringComparison.OrdinalIgnoreCase))
                {
                    options.CsvReport = item.Value;
                    options.CsvReportRequested = true;
                }

                // unknown parameter
                else if (!AcceptedHelpParameters.Any(_ => String.Equals(_, item.Key)))
                {
                    // Unlike the report keys, this help-key check is case-sensitive, so "-H"
                    // passed among other arguments counts as unknown.
                    unknownParameter = item.Key;
                }
            }

            // check parameters
            var isInputFileExisting = !string.IsNullOrWhiteSpace(options.InputPath) && File.Exists(options.InputPath);
            // Exactly one argument equal to a help word, or the parser's own help detection,
            // counts as a help call. An argument such as "-i x -h" is not caught by
            // IsHelpRequestOnly.
            var isHelpCall = CommandlineParametersParser.IsHelpRequestOnly(args) || commandLineParserResult.HelpCalled;

            // paramters validation
            if (commandLineParserResult.HasErrors || !isInputFileExisting || isHelpCall || !string.IsNullOrWhiteSpace(unknownParameter))
            {
                // On a help call the parser result is withheld, so a bare "-h" prints no "required
                // input" or "file missing" errors, only usage.
                WriteHelp(isHelpCall ? null : commandLineParserResult, isInputFileExisting, unknownParameter);
            }

            result = options;
            return !commandLineParserResult.HasErrors && isInputFileExisting && string.IsNullOrWhiteSpace(unknownParameter);
        }

        public static void ShowBanner()
        {
            // empty line before the product information
            ConsoleLog.WriteInfo(null, false);

            // copyrigths
            ConsoleLog.WriteInfo(WallGlobalInfo.LongName, false);
            ConsoleLog.WriteInfo(WallGlobalInfo.Copyright, false);
        }

        private static void WriteHelp(Fclp.ICommandLineParserResult commandLineParserResult, bool isInputFileExisting, string unknownParameter)
        {
            // The usage text is printed on every call. Error lines come first, and only when
            // something failed.
            if ((commandLineParserResult != null && commandLineParserResult.HasErrors) || (!isInputFileExisting || !string.IsNullOrWhiteSpace(unknownParameter)))
            {
                if (!String.IsNullOrWhiteSpace(commandLineParserResult?.ErrorText))
                {
                    ConsoleLog.WriteInfo(null, true);
                    ConsoleLog.WriteError(commandLineParserResult.ErrorText, false);
                }

                // Skipped when the result is null (a help call), so "-h" alone does not report a
                // missing input file.
                if (!isInputFileExisting && commandLineParserResult != null)
                {
                    ConsoleLog.WriteInfo(null, true);
                    ConsoleLog.WriteError(StringExtensions.Localize(Strings.StringInputFileDoesNotExist), false);
                }

                if (!string.IsNullOrWhiteSpace(unknownParameter))
                {
                    ConsoleLog.WriteInfo(null, true);
                    ConsoleLog.WriteError("Unknown parameter specified. Parameter: " + unknownParameter, false);
                }
            }

            // This text is fixed and does not list -x/--xmltest or -p/--precise. Keep it in step
            // with the setup in TryParseOptions by hand.
            ConsoleLog.WriteInfo("\r\nUSAGE:\r\nBasic usage:\r\n    spWall.CLI -i \"C:\\project.walx\" -o \"C:\\project.txt\"\r\n\r\nGenerate TXT, PDF, Word, Excel and CSV reports in project directory:\r\n    spWall.CLI -i \"C:\\project.walx\" --rpdf --rdoc --rxls --rcsv\r\n\r\nGenerate report in custom location\r\n    spWall.CLI -i \"C:\\project.walx\" --rpdf \"C:\\myReport.pdf\"\r\n\r\nPARAMETERS:\r\n\r\n    -i, --input                 Required. The input path.\r\n    -o, --output                Output TXT file path.\r\n    -e, --useExistingResults    (Default: false) Use existing solver results if present\r\n    -h, --help                  (Default: false) Prints help info.\r\n    --rpdf                      Output PDF report path.\r\n    --rdoc                      Output Word report path.\r\n    --rxls                      Output Excel report path.\r\n    --rcsv                      Output CSV report path.", false);
        }
    }
}
