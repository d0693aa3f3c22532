/*
 * Tests CommandlineParametersParser.TryParseOptions and IsHelpRequestOnly by checking both the
 * returned options and the text the parser prints. Each test gets a new instance, so the
 * constructor runs first: it creates an empty input file under a unique temporary name, turns
 * ConsoleLog on and redirects Console.Out into a StringWriter, where the assertions look for
 * messages such as USAGE. Dispose puts the original Console.Out back and deletes the file.
 */
using System;
using System.IO;
using CommandlineSupport;
using CoreUtilities;
using MeldaZa.Products.Wall.CommandLine;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// The command-line program's option parsing as Bootstrapper.Run calls it.
    /// </summary>
    public sealed class CommandLineTests : IDisposable
    {
        /// <summary>
        /// A unique name per instance keeps tests from finding or deleting one another's file; an
        /// absent file is made by appending ".absent".
        /// </summary>
        private readonly string input = Path.Combine(Path.GetTempPath(), "cli-" + Guid.NewGuid().ToString("N") + ".walx");
        private readonly StringWriter console = new StringWriter();
        private readonly TextWriter originalOut = Console.Out;

        public CommandLineTests()
        {
            // Left empty: the parse at 422 succeeds with it, so parsing checks only that the file
            // exists.
            File.WriteAllText(input, "");
            ConsoleLog.Active = true;
            Console.SetOut(console);
        }

        public void Dispose()
        {
            // Restored first, so that output after this test does not go into this test's writer.
            Console.SetOut(originalOut);
            File.Delete(input);
        }

        [Fact]
        public void ReportSwitchesAreAcceptedWithAndWithoutPaths()
        {
            // --rpdf and --rxls are followed by another switch, so each gives Requested true with
            // a null path; --rdoc and --rcsv take the next token as their path.
            Assert.True(CommandlineParametersParser.TryParseOptions(new[] { "-i", input, "-o", "out.txt", "--rpdf", "--rdoc", "r.docx", "--rxls", "--rcsv", "r.csv", "-e" }, out CliOptions options));

            Assert.Equal(input, options.InputPath);
            Assert.Equal("out.txt", options.OutputPath);
            Assert.True(options.UseExistingSolverResults);
            Assert.True(options.PdfReportRequested);
            Assert.Null(options.PdfReport);
            Assert.True(options.WordReportRequested);
            Assert.Equal("r.docx", options.WordReport);
            Assert.True(options.ExcelReportRequested);
            Assert.Null(options.ExcelReport);
            Assert.True(options.CsvReportRequested);
            Assert.Equal("r.csv", options.CsvReport);
            Assert.DoesNotContain("USAGE", console.ToString());
        }

        [Fact]
        public void MissingInputFileIsReported()
        {
            Assert.False(CommandlineParametersParser.TryParseOptions(new[] { "-i", input + ".absent" }, out _));

            Assert.Contains("Input file does not exist", console.ToString());
            Assert.Contains("USAGE", console.ToString());
        }

        [Fact]
        public void MissingRequiredInputIsAnError()
        {
            Assert.False(CommandlineParametersParser.TryParseOptions(new[] { "--rcsv" }, out _));

            Assert.Contains("USAGE", console.ToString());
        }

        [Fact]
        public void UnknownParameterIsReportedWithTheUsage()
        {
            // The result is not asserted, because the missing input alone would already make the
            // parse fail; only the unknown-parameter message is checked.
            CommandlineParametersParser.TryParseOptions(new[] { "-i", input + ".absent", "--rzip" }, out _);

            Assert.Contains("Unknown parameter specified. Parameter: rzip", console.ToString());
        }

        [Fact]
        public void UnknownParameterBesideAnExistingInputStopsTheRun()
        {
            // The input file exists here, so the misspelled switch alone makes the parse fail.
            Assert.False(CommandlineParametersParser.TryParseOptions(new[] { "-i", input, "--rpfd" }, out _));

            Assert.Contains("Unknown parameter specified. Parameter: rpfd", console.ToString());
            Assert.Contains("USAGE", console.ToString());
        }

        [Fact]
        public void HelpRequestPrintsUsageOnly()
        {
            Assert.True(CommandlineParametersParser.IsHelpRequestOnly(new[] { "-h" }));
            Assert.False(CommandlineParametersParser.IsHelpRequestOnly(new[] { "-i", input }));

            // A lone -h still returns false, but it prints the usage without first checking for
            // the missing input.
            Assert.False(CommandlineParametersParser.TryParseOptions(new[] { "-h" }, out _));

            Assert.Contains("USAGE", console.ToString());
            Assert.DoesNotContain("Input file does not exist", console.ToString());
        }
    }
}
