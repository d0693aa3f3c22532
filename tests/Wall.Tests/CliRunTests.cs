using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Bootstrap;
using App.UnitDisplay;
using App.WallModelValidation;
using App.WallReports;
using CommandlineSupport;
using CoreUtilities;
using Data.Validation;
using EditorSupport;
using Logging2;
using MeldaZa.CoreAssets.AppManager.Wall.Storage;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Storage.File.Settings;
using MeldaZa.CoreAssets.Storage.Settings;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.CommandLine;
using MeldaZa.Products.Wall.ViewModels.Reporting;
using ReportGeneration;
using Settings;
using WallStorage;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// The command-line run: the licence check that gates it, and behind the check the
    /// executor Bootstrapper.Run resolves, on the minimal project.
    /// </summary>
    public sealed class CliRunTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "CliRunTests_" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter console = new StringWriter();
        private readonly TextWriter originalOut = Console.Out;

        public CliRunTests()
        {
            Directory.CreateDirectory(folder);
            ConsoleLog.Active = true;
            Console.SetOut(console);
        }

        public void Dispose()
        {
            Console.SetOut(originalOut);
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void RunWritesTheTextReportAndTheResults()
        {
            string input = SaveMinimalProject("minimal");

            Run("-i", input);

            // The sums of reactions, S1 first, then U1: Fx, Fy, Fz, Mx, My, Mz. Out of plane (Fz)
            // they carry the whole load: 5 kN/m² x 3.0 m x 2.4 m = 36 kN, and 1.4 x 36 = 50.4 kN.
            string[][] reactions = File.ReadAllLines(Path.Combine(folder, "minimal.txt"))
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(tokens => tokens.Length > 3 && tokens[0] == "Reactions")
                .ToArray();
            Assert.Equal(2, reactions.Length);
            Assert.Equal("36.000", reactions[0][3]);
            Assert.Equal("50.400", reactions[1][3]);
            Assert.True(File.Exists(Path.Combine(folder, "minimal.results", "wall0052.res")));
            Assert.True(File.Exists(Path.Combine(folder, "minimal.results", "wall0053.res")));
            Assert.False(File.Exists(Path.Combine(folder, "minimal - error.log")));
        }

        [Fact]
        public void SecondRunWithExistingResultsReusesThem()
        {
            string input = SaveMinimalProject("reuse");
            Run("-i", input);
            string analysisResults = Path.Combine(folder, "reuse.results", "wall0052.res");
            DateTime written = File.GetLastWriteTimeUtc(analysisResults);
            string firstReport = Undated(File.ReadAllText(Path.Combine(folder, "reuse.txt")));
            console.GetStringBuilder().Clear();

            Run("-i", input, "-e");

            Assert.Contains(Strings.StringSolverResultsFound, console.ToString());
            Assert.Equal(written, File.GetLastWriteTimeUtc(analysisResults));
            Assert.Equal(firstReport, Undated(File.ReadAllText(Path.Combine(folder, "reuse.txt"))));
        }

        /// <summary>The report without the date and time that each page header shows.</summary>
        private static string Undated(string report)
        {
            return Regex.Replace(report, @"\d+(:\d+)+( [AP]M)?|\d+(/\d+)+", string.Empty);
        }

        /// <summary>
        /// The default ACI 14 SI model with one 3.0 x 2.4 m plate under 5 kN/m² out of plane and a
        /// fixed support along its base, saved as .walx.
        /// </summary>
        private string SaveMinimalProject(string name)
        {
            var model = MinimalProject.Create();

            string path = Path.Combine(folder, name + ".walx");
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                new StorageProvider().SaveModel(model, stream, new CompatibilitySettings(), SaveFormat.Json);
            }

            return path;
        }

        /// <summary>
        /// Parses the arguments as Bootstrapper.Run does, then runs the executor built from the
        /// classes the command-line registration (AppDependencyRegistration(true)) gives it: the
        /// registration itself names WPF views that Mono cannot load.
        /// </summary>
        private void Run(params string[] args)
        {
            Assert.True(CommandlineParametersParser.TryParseOptions(args, out CliOptions options));

            ISettingsProvider settingsProvider = new XMLSettingsProvider(Path.Combine(folder, "settings.xml"), new DictionarySettingsStore());
            var settingsManager = new WallSettingsManager(LogService.Instance, settingsProvider, settingsProvider);
            settingsManager.RuntimeSettings.IsCommandline = true;
            var undoManager = new DefaultUndoManager();
            UndoManagerProvider2.UndoManager = undoManager;
            var reporterSettings = new ReporterUserSettings(LogService.Instance, settingsProvider, settingsProvider);
            var project = new WallModelStore(undoManager);
            var solverController = new ContoursCache(undoManager, new DetectionScopeSettings(), project, reporterSettings);
            var applicationContext = new WallApplicationContext(new ReportSettingsStore());
            var reporterDataProvider = new ReporterDataProvider(applicationContext, project, solverController, settingsManager);

            IExecutionHost executor = new CommandlineExecutor(
                reporterDataProvider,
                solverController,
                LogService.Instance,
                applicationContext,
                reporterSettings,
                new FileSystemService(),
                settingsManager,
                new WallModelConverter(),
                project,
                undoManager,
                new WallUnitsApplier(settingsManager),
                new WallLimits());
            executor.Execute(options);
        }
    }
}
