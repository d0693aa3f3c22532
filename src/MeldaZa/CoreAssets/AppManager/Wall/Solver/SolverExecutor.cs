/*
 * Drives a wall model through solving. It clones the storage model into the units of its unit
 * system, builds and converts the analytical model, builds the engine model and runs the analysis
 * through WallAnalysisRunner, storing each stage on a WallSolverState. RunSolverOnResult needs a
 * state from PrepareSolverResult, and RunSolver calls the two in that order. ExecuteSolver and
 * ValidateModelFiles first check existing result files in a given report folder and then rebuild
 * the model. Static helpers derive the results folder from the project path, map statuses to
 * localized messages and close this process's handles on temporary files.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Alphaleonis.Win32.Filesystem;
using App.UnitDisplay;
using EngineSupport;
using Logging2;
using MeshGeneration;
using MeshLoading;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Services;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using FileSystem = Microsoft.VisualBasic.FileSystem;
using AnalysisStatus = EngineSupport.WallAnalysisRunner.AnalysisStatus;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver
{
    /// <summary>
    /// Executes the full solving process: build analytical model, build engine model, execute
    /// analyzer and read-back the results.
    /// </summary>
    public sealed class SolverExecutor
    {
        /// <summary>
        /// Progress sink that may be null, since the constructor does not check it and calls in
        /// this class go through the null-conditional operator.
        /// </summary>
        private readonly ExecutorBase _feedback;
        /// <summary>
        /// Never null after construction. It is checked between stages, and its InternalToken is
        /// passed to the analysis runner.
        /// </summary>
        private readonly CancellationChecker _cancellationToken;
        /// <summary>
        /// Used to test for and create the results and temporary folders.
        /// </summary>
        private readonly IFileSystemService _fileSystem;

        #region Constructors

        /// <summary>
        /// Instantiate the solver executor.
        /// </summary>
        /// <param name="feedback">Feedback interface</param>
        /// <param name="cancellationToken">Cancellation token source</param>
        /// <param name="fileSystem">File system</param>
        public SolverExecutor(ExecutorBase feedback, CancellationChecker cancellationToken, IFileSystemService fileSystem)
        {
            _feedback = feedback;
            _cancellationToken = cancellationToken ?? throw new ArgumentNullException(nameof(cancellationToken));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }
        #endregion

        #region Methods


        /// <summary>
        /// Try to unlock the reports.
        /// </summary>
        public static void CloseTemporaryFileHandles(string reportProjectPath)
        {
            // Called without arguments, this closes every file opened through the Visual Basic
            // FileOpen functions before the remaining handles are looked up.
            FileSystem.FileClose();
            var currentProcessId = Process.GetCurrentProcess().Id;
            // Only .tmp files lying directly in reportProjectPath match, compared
            // case-insensitively. Files in subfolders have a different directory name and are left
            // alone.
            var tempFiles = FileHandleService.GetOpenedFiles(currentProcessId).Where(o =>
                !string.IsNullOrWhiteSpace(o.FilePath) &&
                o.FilePath.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase) &&
                string.Equals(Path.GetDirectoryName(o.FilePath), reportProjectPath, StringComparison.OrdinalIgnoreCase))
                .ToList();
            foreach (var file in tempFiles)
            {
                LogService.LogDebug(() => $"File '{file.FilePath}' locked by bridaTix.");
                // A failed close is only logged. The method neither throws nor retries, so callers
                // can't tell whether every file was released.
                if (FileHandleService.CloseHandle(file.Handle))
                    LogService.LogDebug(() => $"File '{file.FilePath}', handle 0x{file.Handle:X} closed.");
                else
                    LogService.LogDebug(() => $"File '{file.FilePath}', handle 0x{file.Handle:X} NOT closed.");
            }
        }

        /// <summary>
        /// A finished analysis is acceptable with or without its design. A null status is never
        /// acceptable.
        /// </summary>
        public static bool IsResultAcceptable(AnalysisStatus? result) => result == AnalysisStatus.AnalysisOnly || result == AnalysisStatus.Completed;

        /// <summary>
        /// Maps each status to a localized message for the user. Completed yields an empty string,
        /// meaning there is nothing to report, and any value outside the listed cases throws.
        /// </summary>
        public static string GetResultMessage(AnalysisStatus result)
        {
            switch (result)
            {
                case AnalysisStatus.AnalysisOnly:
                    return "Design not done".Localize();
                case AnalysisStatus.Completed:
                    return string.Empty;
                case AnalysisStatus.ModelBuildFailed:
                    return "Could not build analysis model".Localize();
                case AnalysisStatus.AnalysisFailed:
                    return "Analysis failed".Localize();
                case AnalysisStatus.DesignPreparationFailed:
                    return "Could not build design model".Localize();
                case AnalysisStatus.DesignFailed:
                    return "Design failed".Localize();
                case AnalysisStatus.ResultsReadFailed:
                    return "Could not read analyzer results".Localize();
                case AnalysisStatus.ResultsSaveFailed:
                    return "Could not save analyzer results".Localize();
                case AnalysisStatus.InvalidParameters:
                    // Joins two localized messages with two appended line breaks between them.
                    return Strings.StringCannotExecuteDesign.Localize().AppendNewLine().AppendNewLine() + Strings.StringAnalysisIsNotDone.Localize();
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        /// <summary>
        /// Places the results folder beside the project file, named after the file without its
        /// extension plus ".results". For example, dir/wall.mz gives dir/wall.results. A null,
        /// empty or blank path throws ArgumentNullException.
        /// </summary>
        public static string GetResultsDirectory(string projectPath)
        {
            if (string.IsNullOrWhiteSpace(projectPath))
                throw new ArgumentNullException(nameof(projectPath));
            var projectPlateDirectoryName = Path.GetDirectoryName(projectPath);
            var projectPlateFileName = Path.GetFileNameWithoutExtension(projectPath) + ".results";
            return Path.Combine(projectPlateDirectoryName, projectPlateFileName);
        }

        /// <summary>
        /// Creates the folder only when it is missing and returns its path either way, so repeated
        /// calls don't fail on an existing folder.
        /// </summary>
        public string EnsureResultsDirectory(string projectPath)
        {
            var reportProjectPath = GetResultsDirectory(projectPath);
            if (!_fileSystem.DirectoryExists(reportProjectPath))
                _fileSystem.CreateDirectory(reportProjectPath);
            return reportProjectPath;
        }


        /// <summary>
        /// Builds the state up to the converted analytical model without running the engine. The
        /// reference input is a clone converted from the model's stored units to the units
        /// WallUnitsFactory gives for its unit system.
        /// </summary>
        public WallSolverState PrepareSolverResult(WallStorageModel model, MeshSizeOptions meshSizeOptions = null)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            var solveResult = new WallSolverState(model);
            // feedback
            _feedback?.OnWorkFinished(SolverEventArgs.Initial);

            var unit = WallUnitsFactory.GetWallUnits(model.ModelInfo.UnitSystem);
            var modelUnitConverter = new UnitsConverter(model.Units, unit);
            // Converting a clone leaves the caller's model in its own units.
            solveResult.ReferenceInput = model.Clone();
            modelUnitConverter.ConvertStorageModel(solveResult.ReferenceInput);
            _cancellationToken?.ThrowIfCancellationRequested();
            // The clone is marked with the new units only after its values have been converted.
            solveResult.ReferenceInput.SetUnits(model.ModelInfo.UnitSystem, unit);
            // The analytical model is built from the state's Input, not the converted clone, so it
            // stays in the model's own units until it is converted on the next line.
            solveResult.OriginalAnalyticalModel = AnalyticalModelFactory.Create(solveResult.Input, _cancellationToken, meshSizeOptions);
            solveResult.ReferenceAnalyticalModel = modelUnitConverter.ConvertAnalyticalModel(solveResult.OriginalAnalyticalModel);
            solveResult.ReferenceUnits = unit;
            _cancellationToken?.ThrowIfCancellationRequested();
            // The converted analytical model still links to entities of Input. This step redirects
            // those links to the reference clone, so engine building reads entities in the
            // reference units.
            CorrectAnalyticalModelReferences(solveResult.ReferenceAnalyticalModel, solveResult.Input, solveResult.ReferenceInput);
            return solveResult;
        }

        /// <summary>
        /// Leaves deletion of the temporary files in the folder entirely to WallAnalysisRunner.
        /// </summary>
        public static void RemoveResultsFiles(string reportProjectPath)
        {
            WallAnalysisRunner.DeleteTemporaryFiles(reportProjectPath);
        }

        /// <summary>
        /// Checks in two passes. The first looks at the files alone, without an engine model, so a
        /// bad file set fails before the model is rebuilt. The second checks the files against a
        /// freshly built engine model. A missing folder returns false.
        /// </summary>
        public bool ValidateModelFiles(WallStorageModel model, string reportPath)
        {
            if (!_fileSystem.DirectoryExists(reportPath))
                return false;
            if (!WallAnalysisRunner.ValidateResultsFiles(null, reportPath, true, false, false).IsValid)
                return false;
            // Rebuilding runs the full preparation, so this check can throw on cancellation just
            // like a solve.
            var builtModel = PrepareSolverResult(model, null);
            var builder = new SolverInputBuilder(_cancellationToken);
            var engineModel = builder.BuildModel(builtModel.ReferenceInput, builtModel.ReferenceAnalyticalModel);
            builtModel.EngineInputModel = engineModel;
            return WallAnalysisRunner.ValidateResultsFiles(engineModel, reportPath, true, false, true).IsValid;
        }

        /// <summary>
        /// Reuses stored results. Returns null when the folder is missing or the first file check
        /// fails. Returns the prepared state without results when the files don't match the rebuilt
        /// engine model. Otherwise runs analysis and design in reportPath.
        /// </summary>
        public WallSolverState ExecuteSolver(WallStorageModel model, string reportPath)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (!_fileSystem.DirectoryExists(reportPath))
                return null;
            if (!WallAnalysisRunner.ValidateResultsFiles(null, reportPath, true, true, false).IsValid)
                return null;
            var builtModel = PrepareSolverResult(model, null);
            var builder = new SolverInputBuilder(_cancellationToken);
            var engineModel = builder.BuildModel(builtModel.ReferenceInput, builtModel.ReferenceAnalyticalModel);
            builtModel.EngineInputModel = engineModel;
            var validModel = WallAnalysisRunner.ValidateResultsFiles(engineModel, reportPath, true, true, true).IsValid;
            if (!validModel)
                return builtModel;
            // The token is read without a null check here, which holds because the constructor
            // rejects a null checker.
            var analyzer = new WallAnalysisRunner(_feedback, new AnalysisSettings(reportPath, false)
            {
                SaveAnalysisResults = true,
                SaveDesignResults = true,
                ShowEngineForms = false,
                CancellationToken = _cancellationToken.InternalToken,
            });
            // Results are stored only when the run reports success and yields a non-null operated
            // result. Otherwise this method leaves EngineResults and AnalyzerResult unset.
            if (analyzer.RunAnalysisAndDesign(engineModel, out var engineResults, out var operated) && operated != null)
            {
                builtModel.EngineResults = engineResults;
                builtModel.AnalyzerResult = operated;
            }
            return builtModel;
        }

        /// <summary>
        /// Executes the analyzers and reads the results.
        /// </summary>
        /// <param name="result">The result created from the reference model.</param>
        /// <param name="temporaryPath">The path of the temporary project.</param>
        /// <returns>The solver state holding the engine model and the results.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="result"/> and/or <paramref name="temporaryPath"/> is null.</exception>
        public WallSolverState RunSolverOnResult(WallSolverState result, string temporaryPath)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));
            if (string.IsNullOrWhiteSpace(temporaryPath))
                throw new ArgumentNullException(nameof(temporaryPath));
            if (!_fileSystem.DirectoryExists(temporaryPath))
                _fileSystem.CreateDirectory(temporaryPath);

            _feedback?.OnWorkFinished(SolverEventArgs.DesignStarting);
            _cancellationToken?.ThrowIfCancellationRequested();
            var builder = new SolverInputBuilder(_cancellationToken);
            // Requires ReferenceInput and ReferenceAnalyticalModel, as set by PrepareSolverResult.
            // The engine model is stored on the state before the run, so the caller keeps it even
            // if the run throws.
            var model = builder.BuildModel(result.ReferenceInput, result.ReferenceAnalyticalModel);
            result.EngineInputModel = model;
            var analyzer = new WallAnalysisRunner(_feedback, new AnalysisSettings(temporaryPath, false)
            {
                SaveAnalysisResults = true,
                SaveDesignResults = true,
                ShowEngineForms = false,
                CancellationToken = _cancellationToken?.InternalToken,
            });
            _cancellationToken?.ThrowIfCancellationRequested();
            // DesignFinished is raised before RunAnalysis starts, and DesignFeedbackFinished is
            // raised once the results are stored.
            _feedback?.OnWorkFinished(SolverEventArgs.DesignFinished);
            // The status is stored as returned, failed or not. No status check happens here, and
            // IsResultAcceptable accepts only AnalysisOnly and Completed.
            result.AnalyzerResult = analyzer.RunAnalysis(model, out var engineResults);
            result.EngineResults = engineResults;
            _feedback?.OnWorkFinished(SolverEventArgs.DesignFeedbackFinished);
            return result;
        }

        /// <summary>
        /// Executes the analyzers and reads the results.
        /// </summary>
        /// <param name="model">The model to execute.</param>
        /// <param name="temporaryPath">The path of the temporary project.</param>
        /// <param name="meshSizeOptions">Options for the mesh generation.</param>
        /// <returns>The solver state holding the engine model and the results.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="model"/> and/or <paramref name="temporaryPath"/> is null.</exception>
        public WallSolverState RunSolver(WallStorageModel model, string temporaryPath, MeshSizeOptions meshSizeOptions = null)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (string.IsNullOrWhiteSpace(temporaryPath))
                throw new ArgumentNullException(nameof(temporaryPath));
            if (!_fileSystem.DirectoryExists(temporaryPath))
                _fileSystem.CreateDirectory(temporaryPath);
            // Preparation and the run share one state object, so RunSolverOnResult fills in and
            // returns the instance that PrepareSolverResult built.
            var solverResult = PrepareSolverResult(model, meshSizeOptions);
            return RunSolverOnResult(solverResult, temporaryPath);
        }
        #region Mappers.

        /// <summary>
        /// Redirects the cross references of the analytical model (<see cref="AnalyticalModel"/>) from the entities of the
        /// original model to the matching entities of the reference model.
        /// </summary>
        private static void CorrectAnalyticalModelReferences(AnalyticalModel analytical, WallStorageModel original, WallStorageModel reference)
        {
            // Maps each original entity to its list position and relies on the reference clone
            // keeping the same order in LinearObjects and Plates. For example, the original's
            // second linear object gets index 1 and is replaced by the clone's entry at index 1. A
            // duplicate entity in either list makes ToDictionary throw.
            var originalLinearObjectIndizes = original
                .LinearObjects
                .Select((o, i) => new { item = o, index = i }).ToDictionary(arg => (ILinearObject)arg.item, arg => arg.index);
            var originalShapeIndizes = original
                .Plates
                .Select((o, i) => new { item = o, index = i }).ToDictionary(arg => arg.item, arg => arg.index);
            // Union drops elements found in both lists, so each linear element is redirected only
            // once. Elements without a linear object are skipped.
            foreach (var linearMeshElement in analytical.StiffenerElements.Union(analytical.LinearElements))
            {
                if (linearMeshElement.LinearObject == null)
                    continue;
                // An entity that is not in the original's list throws KeyNotFoundException.
                var index = originalLinearObjectIndizes[linearMeshElement.LinearObject];
                linearMeshElement.LinearObject = reference.LinearObjects[index];
            }
            // Stiffener links are redirected before the shape check, so elements without a model
            // shape still get their stiffeners mapped.
            foreach (var element in analytical.GetSortedElements())
            {
                if (element.VerticalStiffener != null)
                {
                    var index = originalLinearObjectIndizes[element.VerticalStiffener];
                    element.VerticalStiffener = reference.LinearObjects[index];
                }
                if (element.HorizontalStiffener != null)
                {
                    var index = originalLinearObjectIndizes[element.HorizontalStiffener];
                    element.HorizontalStiffener = reference.LinearObjects[index];
                }
                if (element.ModelShape == null)
                    continue;
                var modelShapeIndex = originalShapeIndizes[element.ModelShape];
                element.ModelShape = reference.Plates[modelShapeIndex];
            }
        }

        #endregion

        #endregion
    }
}
