using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Alphaleonis.Win32.Filesystem;

using App.Support;

using FeaAnalysis;


using MeldaZa.Kernel.CoreAssets.Engine.Wall.Business;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using MeldaZa.Kernel.Fem.ResFiles.Output;

namespace EngineSupport
{
    /// <summary>
    /// A high-level interface for the analysis and design engine of Wall.
    /// </summary>
    public sealed class WallAnalysisRunner : DesignInput
    {
        // --------------------------------------------------------------------
        // CONSTANTS

        private const byte AnalysisStatusFailed = 0;

        /// <summary>
        /// The analyzer and designer report status as a byte, and only 1 counts as success. These
        /// constants name those values.
        /// </summary>
        private const byte AnalysisStatusSucceeded = 1;

        private const byte DesignStatusFailed = 0;

        private const byte DesignStatusSucceeded = 1;

        private readonly IEngineEventSink eventSink;

        private readonly AnalysisSettings settings;

        private IWallDesignEngine designer;


        // --------------------------------------------------------------------
        // FIELDS

        private readonly AnalysisSolver analyzer = new AnalysisSolver();

        private Model model = new Model();


        // --------------------------------------------------------------------
        // CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="WallAnalysisRunner"/> class.
        /// </summary>
        /// <param name="logger">The sink that receives engine events and messages.</param>
        /// <param name="options">The analysis settings.</param>
        public WallAnalysisRunner(
            IEngineEventSink logger,
            AnalysisSettings options)
        {
            eventSink = logger;
            settings = options;
        }


        // --------------------------------------------------------------------
        // CHILD CLASSES

        /// <summary>
        /// A status constant that defines success or error return codes.
        /// </summary>
        public enum AnalysisStatus
        {
            /// <summary>
            /// The analysis completed, but the design did not.
            /// </summary>
            AnalysisOnly = 0,

            /// <summary>
            /// The analysis and the design completed successfully.
            /// </summary>
            Completed = 1,

            /// <summary>
            /// The model could not be read from the input file.
            /// </summary>
            InputFileMissing = 2,

            /// <summary>
            /// The analysis model could not be built.
            /// </summary>
            ModelBuildFailed = 3,

            /// <summary>
            /// The analysis failed, was incomplete, or its results were invalid.
            /// </summary>
            AnalysisFailed = 4,

            /// <summary>
            /// The design could not be started.
            /// </summary>
            DesignFailed = 5,

            /// <summary>
            /// The design could not be prepared.
            /// </summary>
            DesignPreparationFailed = 6,

            /// <summary>
            /// The results could not be read back in after processing.
            /// </summary>
            ResultsReadFailed = 7,

            /// <summary>
            /// The results could not be saved to the results files location.
            /// </summary>
            ResultsSaveFailed = 8,

            /// <summary>
            /// The results files location or the engine input does not match the model.
            /// </summary>
            InvalidParameters = 9
        }


        // --------------------------------------------------------------------
        // PROPERTIES

        /// <summary>
        /// Gets the current object that performs the analysis of the mathematical model that represents the structure.
        /// </summary>
        private AnalysisSolver Analyzer
        {
            get { return analyzer; }
        }

        /// <summary>
        /// Gets or sets the current object that performs the design of the structure.
        /// </summary>
        private IWallDesignEngine Designer
        {
            get { return designer; }
            set { designer = value; }
        }

        /// <summary>
        /// Gets or sets the current model that represents the structure.
        /// </summary>
        private Model Model
        {
            get { return model; }
            set { model = value; }
        }


        // --------------------------------------------------------------------
        // STATIC METHODS

        /// <summary>
        /// Checks whether the specified <see cref="Model"/> and file locations form a valid set of inputs
        /// for analysis, design, or both.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="path">The results files directory path.</param>
        /// <param name="analysis">
        /// A value indicating whether to check if the analysis results file exists.
        /// </param>
        /// <param name="design">
        /// A value indicating whether to check if the design results file exists.
        /// </param>
        /// <param name="parameters">
        /// A value indicating whether to check if the engine input file
        /// in the results files directory matches the inputs of the specified model.
        /// </param>
        /// <returns>
        /// An object of type <see cref="ValidationState"/> containing the validation results.
        /// </returns>
        public static ValidationState ValidateResultsFiles(Model model, string path, bool analysis, bool design, bool parameters)
        {
            ValidationState readinessChecker = new ValidationState();

            // When the parameters check is off, a null model is accepted. It is only dereferenced
            // when the parameters check is on.
            if (!parameters || model != null)
            {
                if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
                {
                    // Set before the file checks, so "parameters valid" means only that the model
                    // and directory are usable. Each later flag records its own check.
                    readinessChecker.AreParametersValid = true;

                    // Check if ANALYSIS results are ready
                    readinessChecker.AnalysisResultsAreValid = !analysis;
                    if (analysis)
                    {
                        string analysisResultsFilePath = WallFileHelper.CombineOutput52(path);
                        readinessChecker.AnalysisResultsAreValid = File.Exists(analysisResultsFilePath);
                        if (readinessChecker.AnalysisResultsAreValid != true)
                        {
                            // Returns at the first missing file, so later flags keep their
                            // defaults.
                            return readinessChecker;
                        }
                    }

                    // Check if DESIGN results are ready
                    readinessChecker.DesignResultsAreValid = !design;
                    if (design)
                    {
                        string designResultsFilePath = WallFileHelper.CombineOutput53(path);
                        readinessChecker.DesignResultsAreValid = File.Exists(designResultsFilePath);
                        if (readinessChecker.DesignResultsAreValid != true)
                        {
                            return readinessChecker;
                        }
                    }

                    // Check if PARAMETER data matches
                    readinessChecker.EngineInputIsValid = !parameters;
                    if (parameters)
                    {
                        string engineInputFilePath = WallFileHelper.CombineOutput1(path);

                        // If the input file is missing, EngineInputIsValid stays false from the
                        // assignment above, which fails validation.
                        if (File.Exists(engineInputFilePath))
                        {
                            byte[] engineInputFileExpectedBytes = File.ReadAllBytes(engineInputFilePath);

                            // DesignOnly is forced to false so the bytes compare equal to the
                            // input file written by a full run, whichever mode this run uses. The
                            // finally block restores the caller's value even if serialization
                            // throws.
                            bool original = model.Options.AnalysisOptions.DesignOnly;
                            try
                            {
                                model.Options.AnalysisOptions.DesignOnly = false;
                                byte[] engineInputFileCurrentBytes = ModelSerializer.SerializeModel(model);

                                readinessChecker.EngineInputIsValid = WallFileHelper.ArraysEqual(
                                    engineInputFileExpectedBytes,
                                    engineInputFileCurrentBytes);
                                readinessChecker.EngineInputFileBytes = engineInputFileCurrentBytes;
                            }
                            finally
                            {
                                model.Options.AnalysisOptions.DesignOnly = original;
                            }
                        }
                    }

                    return readinessChecker;
                }
            }

            readinessChecker.AreParametersValid = false;
            return readinessChecker;
        }


        // --------------------------------------------------------------------
        // PUBLIC METHODS

        /// <summary>
        /// Restores the stored analysis and design results of the specified <see cref="Model"/>.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="results">The design output.</param>
        /// <param name="engineResultCode">
        /// The resulting status once the analysis results have been restored; otherwise, <see langword="null"/>.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if operation completes successfully; otherwise, <see langword="false"/>.
        /// </returns>
        public bool RunAnalysisAndDesign(Model model, out Results results, out AnalysisStatus? engineResultCode)
        {
            // Replaces the stored model, so later private calls work on this argument.
            Model = model ?? throw new ArgumentNullException(nameof(model));

            results = null;
            engineResultCode = null;

            // Abort if file location does not exist
            if (!ValidateResultsFiles(
                model: model,
                path: settings.ResultsFilesPath,
                analysis: true,
                design: true,
                parameters: true).IsValid)
            {
                return false;
            }


            // Determine the appropriate design object
            Designer = EngineFactory.CreateDesignEngine(Model.Options.DesignOptions.DesignCode);


            // Copy the analysis parameters
            if (!BuildAnalysisModel())
            {
                return false;
            }

            // Restore the analysis results
            if (!LoadAnalysisResults())
            {
                return false;
            }


            // ANALYSIS FINAL STATUS CHECK
            byte analysisStatus = 0;
            Analyzer.GetAnalysisStatus(ref analysisStatus);
            if (analysisStatus != 1)
            {
                return false;
            }


            // Analysis results are available
            engineResultCode = AnalysisStatus.AnalysisOnly;


            // Restore the design results
            if (!LoadDesignResults())
            {
                engineResultCode = null;
                return false;
            }

            // DESIGN FINAL STATUS CHECK
            byte designStatus = 0;
            Designer.GetDesignStatus(ref designStatus);
            bool designIsSuccessful = designStatus == 1;
            engineResultCode = designIsSuccessful ? AnalysisStatus.Completed : AnalysisStatus.AnalysisOnly;


            // COPY RESULTS TO THE OUTPUT
            return TryGetResults(engineResultCode.Value, out results);
        }

        /// <summary>
        /// Deletes all .res and .tmp files from the specified directory path.
        /// </summary>
        /// <param name="path">The path.</param>
        public static void DeleteTemporaryFiles(string path)
        {
            if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
            {
                // Union also removes a path that matches both patterns. Delete failures are
                // ignored, so files that are locked remain.
                foreach (string filePath in
                    Directory.GetFiles(path, "*.res", System.IO.SearchOption.TopDirectoryOnly)
                    .Union(Directory.GetFiles(path, "*.tmp", System.IO.SearchOption.TopDirectoryOnly)))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                        // ignored
                    }
                }
                return;
            }
            return;
        }

        /// <summary>
        /// Deletes the results of a previous run.
        /// </summary>
        /// <param name="model">The model.</param>
        public void ClearPreviousResults(Model model)
        {
            // Delete .OUT File
            string outputFilePath = WallFileHelper.CombineOutput53(settings.ResultsFilesPath);
            DeleteFile(outputFilePath);

            // Delete Other Results Files
            if (!model.Options.AnalysisOptions.DesignOnly)
            {
                DeleteTemporaryFiles();
            }
        }

        /// <summary>
        /// Performs analysis and design using the provided model and outputs the results.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="results">The design output.</param>
        /// <returns>A status code as a <see cref="AnalysisStatus"/>.</returns>
        public AnalysisStatus RunAnalysis(Model model, out Results results)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));

            results = null;

            // Abort if file path does not exist for design-only (if results files path is invalid for
            // full analysis it is ok, because we will just make one for it)
            if (model.Options.AnalysisOptions.DesignOnly
                && !ValidateResultsFiles(
                model: model,
                path: settings.ResultsFilesPath,
                analysis: true,
                design: false,
                parameters: true).IsValid)
            {
                return AnalysisStatus.InvalidParameters;
            }

            // EXIT POINT
            CheckCancellation();


            // DELETE OLD OUTPUT
            this.ClearPreviousResults(model);


            // WRITE ENGINE INPUT FILE
            this.WriteEngineInputFile(model);


            // Determine the appropriate design object
            Designer = EngineFactory.CreateDesignEngine(Model.Options.DesignOptions.DesignCode);


            // EXIT POINT
            CheckCancellation();

            // Copy the analysis parameters
            if (!BuildAnalysisModel())
            {
                // Solver messages are saved on a build failure so they remain available. The later
                // failure returns do not save them.
                SaveResults(settings.ResultsFilesPath);
                return AnalysisStatus.ModelBuildFailed;
            }


            // EXIT POINT
            CheckCancellation();


            // Run the analysis
            if (!ExecuteAnalysis())
            {
                return AnalysisStatus.AnalysisFailed;
            }


            // EXIT POINT
            CheckCancellation();


            // Prepare the design
            if (!PrepareDesign())
            {
                return AnalysisStatus.DesignFailed;
            }

            // EXIT POINT
            CheckCancellation();


            // Run the design
            AnalysisStatus result = ExecuteDesign() ? AnalysisStatus.Completed : AnalysisStatus.AnalysisOnly;


            // EXIT POINT
            CheckCancellation();


            // FLUSH
            SaveResults(settings.ResultsFilesPath);


            // COPY RESULTS TO THE OUTPUT
            if (!TryGetResults(result, out results))
            {
                return AnalysisStatus.ResultsReadFailed;
            }

            return result;
        }

        /// <summary>
        /// Analyzes and designs the model present in the specified <paramref name="modelFilePath"/> and then
        /// writes the results to the <paramref name="results"/> parameter.
        /// </summary>
        /// <param name="modelFilePath">The model file path.</param>
        /// <param name="results">The design output.</param>
        /// <returns>
        /// A status code.
        /// </returns>
        public AnalysisStatus RunAnalysis(string modelFilePath, out Results results)
        {
            results = null;

            // BUILD Model
            if (!ReadModelFile(modelFilePath))
            {
                return AnalysisStatus.InputFileMissing;
            }


            // BUILD AND DESIGN MODEL
            AnalysisStatus runResult = RunAnalysis(Model, out results);

            // Only runs that produced results go on to the optional multi-file save.
            if (runResult != AnalysisStatus.Completed && runResult != AnalysisStatus.AnalysisOnly)
            {
                return runResult;
            }


            // SAVE RESULTS AS .RES FILE (IF APPLICABLE)
            if (settings.SaveMultipleResFiles)
            {
                if (SaveResultsFiles(results))
                {
                    return runResult;
                }
                else
                {
                    return AnalysisStatus.ResultsSaveFailed;
                }
            }
            else
            {
                return runResult;
            }
        }

        /// <summary>
        /// Writes a text report of the specified results.
        /// </summary>
        /// <param name="resultsFilePath">The report file path.</param>
        /// <param name="results">The results.</param>
        public void WriteTextReport(string resultsFilePath, Results results)
        {
            TextReportGenerator.WriteReportFile(Model, results, resultsFilePath);
        }

        /// <summary>
        /// Saves the solver messages to the specified folder.
        /// </summary>
        /// <param name="resFilePathFolder">The results files folder.</param>
        public void SaveResults(string resFilePathFolder)
        {
            if (eventSink != null)
            {
                ResultsSaver.SaveSolverMessages(eventSink, resFilePathFolder);
            }
        }

        /// <summary>
        /// Writes an indented message to the event sink.
        /// </summary>
        /// <param name="message">The message.</param>
        public void Post(string message)
        {
            eventSink?.WriteMessage($"    > {message}");
        }

        /// <summary>
        /// The solver of this run, from which the design engine reads the analysis results.
        /// </summary>
        public AnalysisSolver Solver => Analyzer;


        // --------------------------------------------------------------------
        // PRIVATE METHODS

        private void CheckCancellation()
        {
            if (settings.CancellationToken == null)
            {
                return;
            }
            // Throws OperationCanceledException, which propagates out of RunAnalysis. No results
            // are saved on cancellation.
            settings.CancellationToken.Value.ThrowIfCancellationRequested();
        }

        private void WriteEngineInputFile(Model model)
        {
            string paramsFilePath = WallFileHelper.CombineOutput1(settings.ResultsFilesPath);

            bool original = model.Options.AnalysisOptions.DesignOnly;
            try
            {
                // Written with DesignOnly false so that ValidateResultsFiles can compare against a
                // serialization made the same way.
                model.Options.AnalysisOptions.DesignOnly = false;
                using (System.IO.FileStream fs = File.Create(paramsFilePath))
                {
                    ModelSerializer.WriteModel(model, fs, true);
                }
            }
            finally
            {
                model.Options.AnalysisOptions.DesignOnly = original;
            }
        }

        private void DeleteTemporaryFiles()
        {
            DeleteTemporaryFiles(settings.ResultsFilesPath);
        }

        private void DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                eventSink?.WriteException(ex);
            }
        }

        private bool ReadModelFile(string modelFilePath)
        {
            return WallModelReader.ReadModel(modelFilePath, Model);
        }

        private bool BuildAnalysisModel()
        {
            eventSink?.ReportProgress(EngineMessage.Prepare);
            return (AnalysisModelBuilder.BuildAnalysisModel(
                Model,
                Analyzer,
                Designer));
        }

        private void OnEngineMessage(ref string message)
        {
            eventSink?.WriteMessage(message);
        }

        private bool LoadAnalysisResults()
        {
            string outFile = Path.Combine(
                settings.ResultsFilesPath,
                OutputFileSet.BuildFileName(OutputFileKind.Wall, 52));

            // A return code of 0 from LoadResults means success. The existence check avoids
            // calling the loader on a missing file.
            return File.Exists(outFile) && Analyzer.LoadResults(
                ref outFile,
                1) == 0;
        }

        private bool LoadDesignResults()
        {
            string outFile = Path.Combine(
                settings.ResultsFilesPath,
                OutputFileSet.BuildFileName(OutputFileKind.Wall, 53));

            return File.Exists(outFile) && Designer.LoadResults(
                ref outFile,
                1) == 0;
        }

        private bool ExecuteAnalysis()
        {
            try
            {
                eventSink?.ReportProgress(EngineMessage.Analysis);

                string outFile = WallFileHelper.CombineOutput52(settings.ResultsFilesPath);
                // lineNumber is passed by reference and advanced by WriteResults.
                int lineNumber = 0;
                int lineStart = 1;
                if (!Model.Options.AnalysisOptions.DesignOnly)
                {
                    Analyzer.Run(
                        (byte)1,
                        lineStart,
                        settings.ShowEngineForms,
                        settings.ResultsFilesPath,
                        OnEngineMessage);

                    if (settings.SaveAnalysisResults)
                    {
                        Analyzer.WriteResults(ref outFile, ref lineNumber);
                    }
                }
                else
                {
                    if (!LoadAnalysisResults())
                    {
                        eventSink?.ReportError(
                            MeldaZa.CoreAssets.Localizer.Strings.StringAnalysisResultsFileNotFound,
                            null);
                        return false;
                    }
                }

                byte analysisStatus = 0;
                Analyzer.GetAnalysisStatus(ref analysisStatus);

                return analysisStatus == 1;
            }
            catch (OperationCanceledException)
            {
                // Cancellation and thread aborts are rethrown, while all other errors become a
                // false return with a reported error.
                throw;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                eventSink?.ReportError(
                    MeldaZa.CoreAssets.Localizer.Strings.StringAnUnexpectedErrorOccurredWhenExecutingAnalysis,
                    ex);
                return false;
            }
            finally
            {
#pragma warning disable VB6ToDotNet4
                // VB6 specific command
                Microsoft.VisualBasic.FileSystem.FileClose();
#pragma warning restore VB6ToDotNet4
            }
        }

        private bool PrepareDesign()
        {
            eventSink?.ReportProgress(EngineMessage.Design);

            return (AnalysisModelBuilder.ValidateModelInputs(Model, Designer));
        }

        private bool ExecuteDesign()
        {
            try
            {
                eventSink?.ReportProgress(EngineMessage.Design);

                eventSink?.WriteMessage("================================================");
                eventSink?.WriteMessage("                RUNNING DESIGN");
                eventSink?.WriteMessage("================================================");
                eventSink?.WriteMessage("");

                string outFile = Path.Combine(
                    settings.ResultsFilesPath,
                    OutputFileSet.BuildFileName(OutputFileKind.Wall, 53));

                // This runner is passed in as the DesignInput the designer reads from.
                Designer.RunDesign(settings.ShowEngineForms, this);

                if (settings.SaveDesignResults)
                {
                    int lineNumber = 0;
                    Designer.WriteResults(ref outFile, ref lineNumber);
                }

                byte designStatus = 0;
                Designer.GetDesignStatus(ref designStatus);

                return designStatus == 1;
            }
            catch (Exception ex)
            {
                eventSink?.ReportError(
                    MeldaZa.CoreAssets.Localizer.Strings.StringAnUnexpectedErrorOccurredWhenExecutingDesign,
                    ex);

                return false;
            }
            finally
            {
                eventSink?.WriteMessage("");
                eventSink?.WriteMessage("================================================");
                eventSink?.WriteMessage("                DESIGN COMPLETE");
                eventSink?.WriteMessage("================================================");
            }
        }

        private bool TryGetResults(AnalysisStatus runState, out Results results)
        {
            eventSink?.ReportProgress(EngineMessage.Completed);

            // Design results are read only when the design completed. A null designer limits
            // loading to analysis results.
            IWallDesignEngine completedDesigner = runState == AnalysisStatus.Completed ? Designer : null;


            // Get output
            if (ResultsReader.TryLoadResults(Analyzer, completedDesigner, Model, out results))
            {
                results.AnalysisDone = runState == AnalysisStatus.Completed || runState == AnalysisStatus.AnalysisOnly;
                results.DesignDone = runState == AnalysisStatus.Completed;
                results.SolverItems.AddRange(ResultsReader.ReadSolverMessages(settings.ResultsFilesPath));
                return true;
            }
            return false;
        }

        private bool SaveResultsFiles(Results results)
        {
            return ResultsSaver.SaveResults(
                eventSink,
                settings.ResultsFilesPath,
                Model,
                results);
        }
    }
}
