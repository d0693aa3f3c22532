/*
 * Runs a wall project from the command line: it reads and validates the input file, solves it or
 * reuses existing solver results, and writes the requested reports. Execute sets the order: it
 * resolves paths, deletes old outputs, solves, and builds reports only after a successful solve.
 * The solver controller is the shared state between steps: PrepareSolverInput stores the input and
 * analytical model on it, SolveProject stores the results, and PrepareReportOptions reads all
 * three back. The class also serves as the solver's execution host, collecting feedback items and
 * printing errors to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.WallModelValidation;
using App.WallReports;
using CadDocument;
using CommandlineSupport;
using Conversions;
using CoreUtilities;
using Data.Validation;
using EditorSupport;
using EngineSupport;
using Failures;
using ProjectFileTypes;
using MeshLoading;
using ReportGeneration;
using Runtime.Utilities;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.Business;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.Storage;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Services;
using WallStorage;
using File = Alphaleonis.Win32.Filesystem.File;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace MeldaZa.Products.Wall.CommandLine
{
	internal sealed class CommandlineExecutor : ExecutorBase, IEngineEventSink, IExecutionHost
	{
		public CommandlineExecutor(ReporterDataProvider2 reporterDataProvider, ISolverController solverResultsService, ILogger logger, ApplicationContext2 applicationContext, ReporterSettings2 reporterSettingsManager, IFileSystemService fileSystem, ISettingsManager settingsManager, StorageModelConverter storageModelConverter, IWallProjectContext project, IUndoManager undoManager, IWallStorageTransformer userDefaultUnitsHelper, IWallLimits limits)
		{
			this.reporterDataProvider = reporterDataProvider;
			this.solverController = solverResultsService;
			this.logger = logger;
			this.applicationContext = applicationContext;
			this.reporterSettings = reporterSettingsManager;
			this.fileSystem = fileSystem;
			this.settingsManager = settingsManager;
			this.storageModelConverter = storageModelConverter;
			this.project = project;
			this.undoManager = undoManager;
			this.storageTransformer = userDefaultUnitsHelper;
			this.limits = limits;
		}

		/// <summary>
		/// Feedback collected through the host callbacks, as Info items from WriteMessage and
		/// AddNoteItem and as Error items from ReportError.
		/// </summary>
		public IList<EngineFeedbackItem> Items
		{
			get
			{
				return this.feedbackItems;
			}
		}

		/// <summary>
		/// Undo is turned off for the whole run. Analytical model exceptions are printed to the
		/// console, while any other exception leaves this method.
		/// </summary>
		public void Execute(CliOptions options)
		{
			this.undoManager.IsEnabled = false;
			try
			{
				this.ProcessArguments(options);
				this.RemoveExistingOutputFiles(options);
				if (this.SolveProject(options))
				{
					this.GenerateReports(options);
				}
			}
			catch (AnalyticalModelException ex)
			{
				ConsoleLog.WriteError(ex.Message, true);
			}
		}

		public void WriteMessage(string message)
		{
			this.Items.Add(new EngineFeedbackItem(EngineFeedbackItemType.Info, message, null));
		}

		/// <summary>
		/// Notes are stored the same way as plain messages, as Info items.
		/// </summary>
		public void AddNoteItem(string message) => WriteMessage(message);

		/// <summary>
		/// The error is kept as a feedback item and also printed to the console together with the
		/// formatted exception.
		/// </summary>
		public void ReportError(string message, Exception exception)
		{
			this.Items.Add(new EngineFeedbackItem(EngineFeedbackItemType.Error, message, exception));
			ConsoleLog.WriteError(message + Environment.NewLine + ExceptionFormatter.Format(exception), true);
		}

		public void WriteException(Exception exception)
		{
			this.logger.Log(LoggingLevel.Warning, exception);
		}

		/// <summary>
		/// Progress and completion callbacks have no effect here; results are read back from the
		/// returned solver state.
		/// </summary>
		public void ReportProgress(EngineMessage message)
		{
		}

		public void OnWorkFinished(SolverEventArgs eventArgs)
		{
		}

		/// <summary>
		/// Raised by the storage provider during ReadInputFile. Setting inputUnsupported makes
		/// ReadInputFile reject the file even when the import reports it as valid.
		/// </summary>
		private void HandleProjectCreatedWithNewerApplication(object sender, EventArgs e)
		{
			string text = StringExtensions.Localize(Strings.StringTheInputProjectIsNotSupported, true) + Environment.NewLine;
			text += StringExtensions.Localize(Strings.StringTheInputProjectHasBeenCreatedWithANewerVersionOfBridaTixWithDisabledBackwardAndForwardCompatibilityMode);
			ConsoleLog.WriteError(text, true);
			this.inputUnsupported = true;
		}

		/// <summary>
		/// Same effect as the handler above, with a no-valid-data message.
		/// </summary>
		private void HandleNoDataFound(object sender, EventArgs e)
		{
			string text = StringExtensions.Localize(Strings.StringTheInputProjectIsNotSupported, true) + Environment.NewLine;
			text += StringExtensions.Localize(Strings.StringNoValidInputDataFound);
			ConsoleLog.WriteError(text, true);
			this.inputUnsupported = true;
		}

		/// <summary>
		/// Only a warning: unlike the two handlers above it leaves inputUnsupported unchanged, so
		/// loading goes on.
		/// </summary>
		private void HandleNewerFileVersions(object sender, EventArgs e)
		{
			string text = StringExtensions.Localize(Strings.StringTheInputProjectHasBeenCreatedWithANewerVersionOfBridaTixAndMayContainFeaturesNotAvailableInThisVersionOfBridaTix);
			ConsoleLog.WriteWarning(text, true);
		}

		/// <summary>
		/// Report options must be prepared first, because PrepareReportOptions loads the solved
		/// model into the application context that the generator reads. Any report path left null
		/// by ProcessArguments is passed on as null.
		/// </summary>
		private void GenerateReports(CliOptions options)
		{
			WallDocumentContentOptions wallDocumentContentOptions = this.PrepareReportOptions(options);
			ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(Strings.StringGeneratingReports), true);
			WallReportGenerator reportGenerator = new WallReportGenerator(this.reporterSettings, this.fileSystem);
			ReportSettings isettings = new ReportSettings
			{
				CsvReportPath = options.CsvReport,
				DocReportPath = options.WordReport,
				PdfReportPath = options.PdfReport,
				TxtReportPath = options.OutputPath,
				UseSimpleExcelSheetName = false,
				XlsReportPath = options.ExcelReport,
				RenderXmlTestTags = options.XmlTestRequested
			};
			reportGenerator.GenerateReports(this.applicationContext.Model, isettings, wallDocumentContentOptions);
			ConsoleLog.WriteInfo(Strings.StringDone, true);
		}

		/// <summary>
		/// Copies the solver input into the application model for reporting and sets which
		/// elements, nodes and stiffeners the reports list.
		/// </summary>
		private WallDocumentContentOptions PrepareReportOptions(CliOptions options)
		{
			ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(Strings.StringPreparingDataForReporting), true);
			// The extra data is requested only when some reporter setting is selected and a Word
			// or PDF report is wanted.
			bool flag = this.settingsManager.ReporterSettings.AnySelected() && (!string.IsNullOrWhiteSpace(options.WordReport) || !string.IsNullOrWhiteSpace(options.PdfReport));
			WallModel wallModel = this.storageModelConverter.ToWallModel(this.solverController.Input);
			this.project.TryReplaceModel(wallModel, false);
			this.reporterDataProvider.SaveModel(this.solverController.Input, flag);
			this.applicationContext.Model.GeneralInfo.FileName = Path.GetFullPath(options.InputPath);
			// Reports always start at 1; only the upper limits differ between the two branches
			// below.
			this.applicationContext.Model.ReporterLimits.PlateElementsFrom = 1;
			this.applicationContext.Model.ReporterLimits.NodesFrom = 1;
			this.applicationContext.Model.ReporterLimits.StiffenerElementsFrom = 1;
			// XML test runs report everything. Otherwise each limit is capped by the settings:
			// 5000 plate elements with a cap of 1000 gives 1000. The node limit is taken from the
			// highest joint id, not from the number of joints.
			if (options.XmlTestRequested)
			{
				this.applicationContext.Model.ReporterLimits.PlateElementsTo = this.solverController.AnalyticalModel.GetSortedElements().Count<MeshElement>();
				this.applicationContext.Model.ReporterLimits.NodesTo = this.solverController.AnalyticalModel.Joints.Max((MeshJoint a) => a.JointId);
				this.applicationContext.Model.ReporterLimits.StiffenerElementsTo = this.solverController.AnalyticalModel.StiffenerElements.Count;
			}
			else
			{
				this.applicationContext.Model.ReporterLimits.PlateElementsTo = Math.Min(this.solverController.AnalyticalModel.GetSortedElements().Count<MeshElement>(), this.reporterSettings.CommandlineReportMaxNumberOfPlateElements);
				this.applicationContext.Model.ReporterLimits.StiffenerElementsTo = Math.Min(this.solverController.AnalyticalModel.StiffenerElements.Count, this.reporterSettings.CommandlineReportMaxNumberOfStiffenerElements);
				this.applicationContext.Model.ReporterLimits.NodesTo = Math.Min(this.solverController.AnalyticalModel.Joints.Max((MeshJoint a) => a.JointId), this.reporterSettings.CommandlineReportMaxNumberOfNodes);
			}
			WallDocumentContentOptions wallDocumentContentOptions = new WallDocumentContentOptions();
			DocumentContentOptionsHelper documentContentOptionsHelper = new DocumentContentOptionsHelper(wallDocumentContentOptions, this.applicationContext.Model);
			int index = 0;
			// Each screenshot gets an option created with the screenshot collection and a numbered
			// id: SP_SCR_B_0, SP_SCR_B_1 and so on.
			this.applicationContext.Model.Screenshots.ForEach(delegate(ReporterImageData a)
			{
				WallScreenshotOption item = new WallScreenshotOption(a, wallDocumentContentOptions.Screenshoots, string.Format("SP_SCR_B_{0}", index++));
			});
			// Load combination options are rebuilt before option states are updated. Solver
			// messages are then removed and switched off in the report content.
			documentContentOptionsHelper.RebuildLoadCombinationOptions();
			documentContentOptionsHelper.UpdateOptionStates();
			wallDocumentContentOptions.RemoveSolverMessages();
			wallDocumentContentOptions.ResultsSolverMessages.IsEnabled = false;
			return wallDocumentContentOptions;
		}

		/// <summary>
		/// Returns null for an empty path or when the input is rejected. A valid import is loaded
		/// into a temporary model store so that its geometry is rebuilt, and is then converted back
		/// to a storage model.
		/// </summary>
		private WallStorageModel ReadInputFile(CliOptions options, string inputFilePath)
		{
			if (string.IsNullOrWhiteSpace(inputFilePath))
			{
				return null;
			}
			StorageProvider storageProvider = new StorageProvider();
			WallStorageModel result;
			try
			{
				// These handlers may set inputUnsupported while the file is being opened. The
				// finally block removes them again even when an exception escapes.
				storageProvider.OnOpenInputFileWithNewerFileVersions += this.HandleNewerFileVersions;
				storageProvider.OnUnsupportedInputFileNoDataFound += this.HandleNoDataFound;
				storageProvider.OnUnsupportedInputProjectCreatedWithNewerApplication += this.HandleProjectCreatedWithNewerApplication;
				ValidationResult2 importResult;
				// XML test runs import legacy files with a threshold of int.MaxValue and no
				// element merging. Any other file is opened through the regular path.
				if (options.XmlTestRequested && FileExtensionInfo.IsImportFile(inputFilePath))
				{
					using (Stream input = this.fileSystem.OpenRead(inputFilePath))
					{
						importResult = storageProvider.ImportLegacy(input, new ImportOptions
						{
							LargeNumberOfElementsThreshold = int.MaxValue,
							MergeSimilarElements = false,
							ForceMergeElements = false
						});
					}
				}
				else
				{
					importResult = storageProvider.OpenFromPath(inputFilePath, new ValidationStub());
				}
				if (!this.inputUnsupported && importResult != null && importResult.IsValid)
				{
					// An empty undo manager keeps the geometry rebuild from recording undo steps.
					WallModelStore modelStore = new WallModelStore(new EmptyUndoManager());
					GeometryRenderingContext geometryRenderingContext = new GeometryRenderingContext(modelStore, this.settingsManager);
					modelStore.TryReplaceModel(new WallModel(importResult.Model), false);
					geometryRenderingContext.RebuildGeometries();
					geometryRenderingContext.UpdateGeometries();
					result = modelStore.Model.ToStorageModel();
				}
				else
				{
					ConsoleLog.WriteError(StringExtensions.LocalizeProgress(Strings.StringFailedToReadInputFile), true);
					result = null;
				}
			}
			finally
			{
				storageProvider.OnOpenInputFileWithNewerFileVersions -= this.HandleNewerFileVersions;
				storageProvider.OnUnsupportedInputFileNoDataFound -= this.HandleNoDataFound;
				storageProvider.OnUnsupportedInputProjectCreatedWithNewerApplication -= this.HandleProjectCreatedWithNewerApplication;
			}
			return result;
		}

		/// <summary>
		/// Returns true only when solver results are available. Messages about unsolved results or
		/// unfinished design are collected in text and written to the error log. When text stays
		/// empty, for example after a successful solve or after reusing results, WriteErrorLog
		/// writes nothing. The final state is handed to the solver controller before the result is
		/// returned.
		/// </summary>
		private bool SolveProject(CliOptions options)
		{
			string text = "";
			WallSolverState solverInputData;
			if (!this.PrepareSolverInput(options, out solverInputData))
			{
				return false;
			}
			bool flag = false;
			// If existing results are found, the solver is not run again.
			if (options.UseExistingSolverResults)
			{
				ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(Strings.StringAttemptingToUseExistingSolverResults), true);
				bool flag2 = this.TryUseExistingSolverResults(options, ref solverInputData);
				flag = flag2;
				ConsoleLog.WriteInfo(StringExtensions.Localize(flag2 ? Strings.StringSolverResultsFound : Strings.StringSolverResultsNotFound), true);
			}
			if (!flag)
			{
				ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(Strings.StringExecutingSolver), true);
				// Passing this executor as host routes solver feedback to the callbacks above.
				SolverExecutor solverExecutor = new SolverExecutor(this, TokenCancellationSignal.None, this.fileSystem);
				SolverExecutor solverExecutor2 = solverExecutor;
				string resultsDirectory = SolverExecutor.GetResultsDirectory(options.InputPath);
				solverInputData = solverExecutor2.RunSolverOnResult(solverInputData, resultsDirectory);
				ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(Strings.StringSolverExecutionFinishedProcessingResults), true);
				// A null state counts as not solved.
				bool flag3 = solverInputData?.IsSolved ?? false;
				flag = flag3;
				if (flag3)
				{
					ConsoleLog.WriteInfo(StringExtensions.Localize(Strings.StringSolverResultsProcessedSuccessfully), true);
					// Solved without design counts as success, so reports are still generated; the
					// gap is only a warning and an error log line.
					if (!solverInputData.IsDesignDone)
					{
						ConsoleLog.WriteWarning(StringExtensions.Localize(Strings.StringDesignIsNotDone), true);
						text = string.Concat(new string[]
						{
							text,
							StringExtensions.Localize(Strings.StringDesignIsNotDone),
							Environment.NewLine
						});
					}
				}
				else
				{
					ConsoleLog.WriteError(StringExtensions.Localize(Strings.StringSolverResultsNotProcessed), true);
					text = string.Concat(new string[]
					{
						text,
						StringExtensions.Localize(Strings.StringSolverResultsNotProcessed),
						Environment.NewLine
					});
					if (solverInputData != null)
					{
						if (solverInputData.AnalyzerResult != null)
						{
							ConsoleLog.WriteError(SolverExecutor.GetResultMessage(solverInputData.AnalyzerResult.Value), true);
							text = string.Concat(new string[]
							{
								text,
								SolverExecutor.GetResultMessage(solverInputData.AnalyzerResult.Value),
								Environment.NewLine
							});
						}
					}
				}
			}
			ErrorLogWriter.WriteErrorLog(options.OutputPath, text);
			this.solverController.SetResults(solverInputData);
			return flag;
		}

		/// <summary>
		/// Builds the solver state from the input file and stores the storage model and the
		/// analytical model on the solver controller. Any read or validation failure returns false
		/// before the solver controller's analytical model is set.
		/// </summary>
		private bool PrepareSolverInput(CliOptions options, out WallSolverState solverInputData)
		{
			solverInputData = null;
			ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(string.Format(Strings.StringReadingInputFile0, options.InputPath)), true);
			WallStorageModel wallStorageModel = this.ReadInputFile(options, options.InputPath);
			if (wallStorageModel == null)
			{
				return false;
			}
			// Legacy project files go through the storage transformer, except in XML test runs. In
			// those runs the maximum mesh size is set to double.MaxValue instead.
			if (!options.XmlTestRequested && FileExtensionInfo.IsLegacyProjectFile(options.InputPath))
			{
				wallStorageModel = this.storageTransformer.TransformStorageModel(wallStorageModel);
			}
			if (options.XmlTestRequested && FileExtensionInfo.IsLegacyProjectFile(options.InputPath))
			{
				wallStorageModel.SolverOptions.MaximumMeshSize = double.MaxValue;
			}
			// Copies the unit preset's precisions into the model's units.
			if (options.UseMaxPrecision)
			{
				new UnitPreset(wallStorageModel.ModelInfo.UnitSystem).CopyPrecisionsTo(wallStorageModel.Units);
			}
			WallStorageModelValidator wallStorageModelValidator = new WallStorageModelValidator(WallStorageExtensions.ToReportModel(wallStorageModel));
			FluentValidation.Results.ValidationResult validationResult = wallStorageModelValidator.Validate(wallStorageModel);
			if (!validationResult.IsValid)
			{
				ConsoleLog.WriteError(StringExtensions.Localize(Strings.StringModelValidationFailed), true);
				// Each failure is printed on its own tab-indented line. The error log gets them as
				// "- " lines joined by new lines.
				validationResult.Errors.ForEach(delegate(FluentValidation.Results.ValidationFailure a)
				{
					ConsoleLog.WriteError("\t" + a.ErrorMessage, true);
				});
				ErrorLogWriter.WriteErrorLog(options.OutputPath, string.Join(Environment.NewLine, from a in validationResult.Errors
				select "- " + a.ErrorMessage));
				return false;
			}
			// For XML tests on wa4 inputs, displacement precision is fixed at 4 for English units
			// and 2 for metric units.
			if (options.XmlTestRequested && options.InputPath.EndsWith("wa4", StringComparison.OrdinalIgnoreCase))
			{
				wallStorageModel.EnglishUnits.DisplacementTranslationPrecision = 4;
				wallStorageModel.MetricUnits.DisplacementTranslationPrecision = 2;
			}
			ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(Strings.StringPreparingSolverInputData), true);
			// The input is stored before the solver state is built because PrepareReportOptions
			// reads it back later.
			this.solverController.Input = wallStorageModel;
			SolverExecutor solverExecutor = new SolverExecutor(null, TokenCancellationSignal.None, this.fileSystem);
			solverInputData = solverExecutor.PrepareSolverResult(wallStorageModel, null);
			// The analytical model is stored only after it passes validation.
			AnalyticalModel originalAnalyticalModel = solverInputData.OriginalAnalyticalModel;
			AnalyticalModelValidator analyticalModelValidator = new AnalyticalModelValidator(wallStorageModel);
			validationResult = analyticalModelValidator.Validate(originalAnalyticalModel);
			if (!validationResult.IsValid)
			{
				ConsoleLog.WriteError(validationResult.ToString(), true);
				return false;
			}
			this.solverController.AnalyticalModel = originalAnalyticalModel;
			return true;
		}

		/// <summary>
		/// Runs the solver executor on the reference input with the results directory derived from
		/// the input path. The ref argument is replaced only when the returned state is solved;
		/// otherwise the caller keeps the original state.
		/// </summary>
		private bool TryUseExistingSolverResults(CliOptions options, ref WallSolverState existingSolverResults)
		{
			SolverExecutor solverExecutor = new SolverExecutor(null, TokenCancellationSignal.None, this.fileSystem);
			string resultsDirectory = SolverExecutor.GetResultsDirectory(options.InputPath);
			WallSolverState solverState = solverExecutor.ExecuteSolver(existingSolverResults.ReferenceInput, resultsDirectory);
			if (solverState != null && solverState.IsSolved)
			{
				existingSolverResults = solverState;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Strips at most one leading and one trailing quote from a given path, turning
		/// "C:\out.txt" in quotes into C:\out.txt. A quoted path is not made absolute. With no path
		/// given, a required output is placed beside auxiliaryPath with the new extension:
		/// C:\p\wall.wa4 with txt gives C:\p\wall.txt. An output that is not required stays null.
		/// </summary>
		private string ResolvePath(string auxiliaryPath, string potentialPath, bool required, string extension)
		{
			if (!string.IsNullOrWhiteSpace(potentialPath))
			{
				if (potentialPath.StartsWith("\""))
				{
					potentialPath = potentialPath.Substring(1);
				}
				if (potentialPath.EndsWith("\""))
				{
					potentialPath = potentialPath.Substring(0, potentialPath.Length - 1);
				}
				return potentialPath;
			}
			if (required)
			{
				return Path.GetFullPath(Path.ChangeExtension(auxiliaryPath, extension));
			}
			return null;
		}

		/// <summary>
		/// Output is resolved first because the four report paths default to names beside it, for
		/// example C:\p\wall.csv and C:\p\wall.pdf. The output path is always resolved, so it never
		/// stays null.
		/// </summary>
		private void ProcessArguments(CliOptions options)
		{
			ConsoleLog.WriteInfo(StringExtensions.LocalizeProgress(Strings.StringProcessingArguments), true);
			options.InputPath = Path.GetFullPath(options.InputPath);
			options.OutputPath = this.ResolvePath(options.InputPath, options.OutputPath, true, "txt");
			options.CsvReport = this.ResolvePath(options.OutputPath, options.CsvReport, options.CsvReportRequested, "csv");
			options.PdfReport = this.ResolvePath(options.OutputPath, options.PdfReport, options.PdfReportRequested, "pdf");
			options.WordReport = this.ResolvePath(options.OutputPath, options.WordReport, options.WordReportRequested, "docx");
			options.ExcelReport = this.ResolvePath(options.OutputPath, options.ExcelReport, options.ExcelReportRequested, "xlsx");
		}

		/// <summary>
		/// The error log is removed too, so a log left over from an earlier run is never taken for
		/// this run's result.
		/// </summary>
		private void RemoveExistingOutputFiles(CliOptions options)
		{
			this.DeleteFileIfExists(options.PdfReport);
			this.DeleteFileIfExists(options.WordReport);
			this.DeleteFileIfExists(options.ExcelReport);
			this.DeleteFileIfExists(options.OutputPath);
			this.DeleteFileIfExists(options.CsvReport);
			this.DeleteFileIfExists(ErrorLogWriter.GetErrorLogPath(options.OutputPath));
		}

		/// <summary>
		/// Empty or whitespace names are skipped. A failed delete is printed and the run goes on.
		/// </summary>
		private void DeleteFileIfExists(string fileName)
		{
			if (string.IsNullOrWhiteSpace(fileName))
			{
				return;
			}
			try
			{
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}
			}
			catch (Exception arg)
			{
				ConsoleLog.WriteError(StringExtensions.Localize("Could not remove existing file '" + fileName + "'") + ExceptionFormatter.Format(arg), true);
			}
		}

		private readonly ReporterDataProvider2 reporterDataProvider;

		private readonly ISolverController solverController;

		private readonly ILogger logger;

		private readonly ApplicationContext2 applicationContext;

		private readonly ReporterSettings2 reporterSettings;

		private readonly IFileSystemService fileSystem;

		private readonly ISettingsManager settingsManager;

		private readonly StorageModelConverter storageModelConverter;

		private readonly IWallProjectContext project;

		private readonly IUndoManager undoManager;

		private readonly IWallStorageTransformer storageTransformer;

		private readonly IWallLimits limits;

		/// <summary>
		/// Set by the input-rejection handlers during ReadInputFile.
		/// </summary>
		private bool inputUnsupported;

		private readonly IList<EngineFeedbackItem> feedbackItems = new List<EngineFeedbackItem>();
	}
}
