/*
 * Runs the solver behind a modal progress window and reports its stages, messages and outcome.
 * StartAnalysis takes a non-blocking lock and checks the project file, then on the application
 * thread resets state, starts SolverRunTask on a new thread and shows the dialog, releasing the
 * lock when it closes. The view model passes itself to SolverExecutor, so it can report back
 * through ReportProgress, WriteMessage and ReportError. Fields are written from both the solver
 * thread and the application thread, and RaiseUIUpdateRequest queues the property notifications
 * onto the application thread. Cancelling cancels the token and aborts the thread, ending in the
 * Cancelled state.
 */
using App.WallReports;
using EditorSupport;
using EngineSupport;
using Failures;
using EditorContracts;
using MeshLoading;
using Panels;
using Runtime.Utilities;
using EditorServices;
using WallInfrastructure;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Engine.Wall.Common;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.Business;
using MeldaZa.Products.Wall.Editor.Results;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace WallAnalysis.Presentation
{
    /// <summary>
    /// View model of the analysis progress window that runs the solver.
    /// </summary>
    internal sealed class AnalysisProgressViewModel : ViewModel2<ISolverProcessingWindowView>,
        INotifyPropertyChanged,
        IViewHost<ISolverProcessingWindowView>,
        ISolverProcessingWindow,
        ExecutorBase,
        IEngineEventSink
    {
        /// <summary>
        /// Held from StartAnalysis until the dialog closes, so a second call while a run is open
        /// returns at once; it is released on refusal by CanRunSolver, in the queued dialog
        /// callback, or in the catch.
        /// </summary>
        private readonly NonBlockingLock solverLock = new MeldaZa.CoreAssets.Infrastructure.NonBlockingLock();
        /// <summary>
        /// Null until a solve ends, true after a solved model and false after an unsolved one; the
        /// close handler resets the visibility only on false.
        /// </summary>
        private bool? solveSucceeded;
        private readonly IChangeTracker changeTracker;
        private readonly IProjectController projectController;
        /// <summary>
        /// Its state is set to Solved with results or to Idle when a run ends, and StartSolver is
        /// called when a run starts, is cancelled or fails.
        /// </summary>
        private readonly ISolverController solverController;
        private readonly IReporterRunner reporterRunner;
        private string windowTitle;
        /// <summary>
        /// Decides whether the close button cancels before closing; set by OnWorkFinished and by
        /// the unsolved branch of SolverRunTask.
        /// </summary>
        private bool processingCompleted;
        /// <summary>
        /// Set once per run by the cancel handler, so repeated cancels do nothing more;
        /// SolverRunTask reads it to close quietly instead of reporting errors.
        /// </summary>
        private bool cancelRequested;
        private CancellationChecker cancellationChecker;
        /// <summary>
        /// Created anew for each run in StartSolverThread; its token is wrapped in
        /// cancellationChecker and handed to the SolverExecutor.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Background thread running SolverRunTask; null between runs, which the cancel handler
        /// checks before aborting.
        /// </summary>
        private Thread solverThread;
        private readonly Telerik.Windows.Controls.DelegateCommand handleCloseButtonCommand;
        private string analysisReport;
        /// <summary>
        /// Drives both ProcessingStateMsg and Progress; it has no change notification of its own,
        /// so RaiseUIUpdateRequest publishes it.
        /// </summary>
        private SolverEventArgs processingState;
        private readonly Telerik.Windows.Controls.DelegateCommand executeCloseCommand;
        private readonly Telerik.Windows.Controls.DelegateCommand executeCancelCommand;
        private readonly System.Collections.Generic.IList<EngineFeedbackItem> items = new System.Collections.Generic.List<EngineFeedbackItem>();
        /// <summary>
        /// Default Constructor
        /// </summary>
        #region Constructor
        public AnalysisProgressViewModel(Lazy<ISolverProcessingWindowView> valueFactory, IServiceContainer services
            , IChangeTracker changeTracker
            , IProjectController projectController
            , ISolverController solverResultsService
            , IReporterRunner windowsPresenter)
            : base(valueFactory, services)

        {
            this.changeTracker = changeTracker;
            this.projectController = projectController;
            this.solverController = solverResultsService;
            reporterRunner = windowsPresenter;

            executeCloseCommand = new Telerik.Windows.Controls.DelegateCommand(ExecuteCloseCommandHandler);
            // The close-button command can always execute; the handler itself decides whether to
            // cancel first.
            handleCloseButtonCommand = new Telerik.Windows.Controls.DelegateCommand(HandleCloseButtonCommandHandler, HandleCloseButtonCommandCanHandler);
            executeCancelCommand = new Telerik.Windows.Controls.DelegateCommand(ExecuteCancelCommandHandler);
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// The closing button command implementation.
        /// </summary>
        public Telerik.Windows.Controls.DelegateCommand HandleCloseButtonCommand
        {
            get { return handleCloseButtonCommand; }
        }

        /// <summary>
        /// Gets or sets Analysis Report text
        /// </summary>
        public string AnalysisReport
        {
            get { return analysisReport; }
            set { analysisReport = value; }
        }

        /// <summary>
        /// Gets the processing state.
        /// </summary>
        public SolverEventArgs ProcessingState
        {
            get { return processingState; }
            private set { processingState = value; }
        }

        /// <summary>
        /// Gets processing completed state.
        /// </summary>
        public bool ProcessingCompleted
        {
            get { return processingCompleted; }
            // Setting true also switches the title to the completed string; setting false leaves
            // the title unchanged, and neither raises a change for this property.
            private set
            {
                processingCompleted = value;
                if (value)
                    WindowTitle = Strings.StringProcessingComplete.AsFileManagerString();
            }
        }

        /// <summary>
        /// Gets processing state message
        /// </summary>
        public string ProcessingStateMsg
        {
            get
            {
                // Running stages use AsFileManagerString and the three end states use
                // GetLocalizedString; a state not listed yields an empty string.
                switch (ProcessingState)
                {
                    case SolverEventArgs.Predesign:
                        return Strings.StringGeneratingAnalysisModel.AsFileManagerString();
                    case SolverEventArgs.SolverInputPreparation:
                        return Strings.StringPreparingSolverInput.AsFileManagerString();
                    case SolverEventArgs.SolverProcessing:
                        return Strings.StringSolverProcessing.AsFileManagerString();
                    case SolverEventArgs.Analysis:
                        return Strings.StringRunningAnalysis.AsFileManagerString();
                    case SolverEventArgs.Design:
                        return Strings.StringRunningDesign.AsFileManagerString();
                    case SolverEventArgs.SolverResultsPreparation:
                        return Strings.StringProcessingResults.AsFileManagerString();
                    case SolverEventArgs.Finished:
                        return Strings.StringProcessingCompleted.GetLocalizedString();
                    case SolverEventArgs.Failed:
                        return Strings.StringErrorOccuredDuringProcessing.GetLocalizedString();
                    case SolverEventArgs.Cancelled:
                        return Strings.StringOperationCancelled.GetLocalizedString();
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets processing percentage.
        /// </summary>
        public int Progress
        {
            get
            {
                // Steps follow the pipeline order out of 7, e.g. Analysis gives 4 and Finished
                // gives 7; Cancelled and Failed fall back to 0, and an unlisted state throws.
                switch (ProcessingState)
                {
                    case SolverEventArgs.Predesign:
                        return 1;
                    case SolverEventArgs.SolverInputPreparation:
                        return 2;
                    case SolverEventArgs.SolverProcessing:
                        return 3;
                    case SolverEventArgs.Analysis:
                        return 4;
                    case SolverEventArgs.Design:
                        return 5;
                    case SolverEventArgs.SolverResultsPreparation:
                        return 6;
                    case SolverEventArgs.Finished:
                        return 7;
                    case SolverEventArgs.Cancelled:
                    case SolverEventArgs.Failed:
                        return 0;
                    default:
                        throw new ArgumentOutOfRangeException("processingState", ProcessingState, null);
                }
            }
        }

        /// <summary>
        /// Gets closing delegate command.
        /// </summary>
        public Telerik.Windows.Controls.DelegateCommand ExecuteCloseCommand { get { return executeCloseCommand; } }

        /// <summary>
        /// Gets cancel delegate command.
        /// </summary>
        public Telerik.Windows.Controls.DelegateCommand ExecuteCancelCommand { get { return executeCancelCommand; } }

        /// <summary>
        /// Gets and sets the window title
        /// </summary>
        public string WindowTitle
        {
            get { return windowTitle; }
            private set
            {
                // Notifications are raised only when the title actually changes, so repeated sets
                // of the same text are silent.
                if (windowTitle != value)
                {
                    RaisePropertyChanging(nameof(WindowTitle));
                    windowTitle = value;
                    RaisePropertyChanged(nameof(WindowTitle));
                }
            }
        }

        /// <summary>
        /// Returns the list of errors and warnings
        /// </summary>
        public System.Collections.Generic.IList<EngineFeedbackItem> Items => items;
        #endregion

        #region PUBLIC_METHODS

        public void ReportProgress(EngineMessage state)
        {
            // Several engine messages share one stage, e.g. Prepare and Analysis both show as
            // Analysis (progress 4), and an unlisted message throws before any update.
            switch (state)
            {
                case EngineMessage.Prepare:
                case EngineMessage.Analysis:
                    ProcessingState = SolverEventArgs.Analysis;
                    break;
                case EngineMessage.Design:
                case EngineMessage.Completed:
                    ProcessingState = SolverEventArgs.Design;
                    break;
                case EngineMessage.Error:
                    ProcessingState = SolverEventArgs.SolverResultsPreparation;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }

            // Queued to the application thread, so this method can be called from the solver
            // thread.
            RaiseUIUpdateRequest();
        }

        public void OnWorkFinished(SolverEventArgs processingState)
        {
            ProcessingState = processingState;
            // Only Finished, Failed and Cancelled complete the run; any other state, e.g. Design,
            // sets ProcessingCompleted back to false.
            ProcessingCompleted = ProcessingState == SolverEventArgs.Finished || ProcessingState == SolverEventArgs.Failed || ProcessingState == SolverEventArgs.Cancelled;

            RaiseUIUpdateRequest();
        }

        public void StartAnalysis()
        {
            // A second call while a run holds the lock returns without doing anything.
            if (!solverLock.TryAcquire())
                return;

            try
            {
                WindowTitle = Strings.StringPleaseWaitWithDots;

                // No dialog is queued on this path, so the lock must be released here or every
                // later call would return at TryAcquire.
                if (!CanRunSolver())
                {
                    solverLock.Release();
                    return;
                }

                View.SetOwner(Services.WindowLocator.GetMainWindow());
                // The run is queued on the application thread and the lock is released in its
                // finally, so the lock stays held through the whole modal session.
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                {
                    try
                    {
                        LayoutHelper.BeginInvokeOnApplicationThread(() => DialogService.InvalidateWindow((Window)View));
                        // A hidden view skips the run entirely, yet the finally still releases the
                        // lock.
                        if (View.Visibility != Visibility.Hidden)
                        {
                            Initialize();
                            // ShowDialog blocks until the window closes, so Uninitialize resets
                            // state only after the window closes.
                            View.ShowDialog();
                            Uninitialize();
                        }
                    }
                    finally
                    {
                        solverLock.Release();
                    }
                });
            }
            catch (Exception ex)
            {
                // Released only if still held, since the queued callback may already have released
                // it.
                if (solverLock.IsLocked())
                    solverLock.Release();

                Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.GetLocalizedString(), ex, Services.ApplicationInfo.AppInfo());
            }
        }

        public void WriteMessage(string message)
        {
            Items.Add(new EngineFeedbackItem(EngineFeedbackItemType.Info, message, null));
            // The first message replaces a blank report and later ones are joined with a newline,
            // e.g. "A" then "B" gives "A" + newline + "B".
            AnalysisReport = string.IsNullOrWhiteSpace(AnalysisReport) ? message : AnalysisReport + Environment.NewLine + message;
            RaiseUIUpdateRequest();
        }

        public void AddNoteItem(string message) => WriteMessage(message);

        public void ReportError(string message, Exception ex)
        {
            // An aborted solver thread is treated as a cancellation: the state becomes Cancelled
            // and no error dialog or log entry is produced.
            if (ex is ThreadAbortException)
            {
                ThreadIsAborted();
                return;
            }

            Logger.Log(LoggingLevel.Error, () => message, ex);

            // On the application thread the dialog is shown directly; otherwise it is queued there
            // and the calling thread waits on the event until the dialog call has returned.
            if (LayoutHelper.AppDispatcherCheckAccess())
            {
                DialogService.Error(DialogService.ActiveWindow, message + Environment.NewLine + ExceptionFormatter.Message(ex));
            }
            else
            {
                using (var resetEvent = new System.Threading.ManualResetEvent(false))
                {
                    LayoutHelper.BeginInvokeOnApplicationThread(() =>
                    {
                        DialogService.Error(DialogService.ActiveWindow, message + Environment.NewLine + ExceptionFormatter.Message(ex));
                        resetEvent.Set();
                    });

                    resetEvent.WaitOne();
                }
            }
        }

        public void WriteException(Exception ex)
        {
            Logger.Log(LoggingLevel.Warning, ex);
        }

        #endregion

        #region PROTECTED_METHODS

        protected override void OnViewReady()
        {
            base.OnViewReady();
            // Re-evaluates CanExecute of cancel and close; RaiseUIUpdateRequest calls this after
            // every batch of notifications.
            ExecuteCancelCommand.InvalidateCanExecute();
            ExecuteCloseCommand.InvalidateCanExecute();
        }
        #endregion

        private void RaiseUIUpdateRequest()
        {
            // The five properties have plain setters, so this is where the view learns of their
            // new values.
            LayoutHelper.BeginInvokeOnApplicationThread(() =>
            {
                RaisePropertyChanged(nameof(AnalysisReport));
                RaisePropertyChanged(nameof(ProcessingState));
                RaisePropertyChanged(nameof(ProcessingCompleted));
                RaisePropertyChanged(nameof(Progress));
                RaisePropertyChanged(nameof(ProcessingStateMsg));

                OnViewReady();
            });
        }

        private void HandleCloseButtonCommandHandler(object parameter)
        {
            // A run still in progress is cancelled before the window closes; an
            // InvalidOperationException from Close is ignored.
            if (!ProcessingCompleted)
            {
                ExecuteCancelCommandHandler(parameter);
            }

            Ignore.IgnoreExceptionsDo<InvalidOperationException>(() => { View.Close(); }, null);
        }

        private bool HandleCloseButtonCommandCanHandler(object parameter)
        {
            return true;
        }

        private void Initialize()
        {
            // Order matters: state is reset, viewport min/max ranges are cleared, then the solver
            // thread starts; StartSolverThread resets and clears again itself.
            ExecuteInitialize();

            foreach (var viewport in Services.Viewports.Viewports)
            {
                viewport.ScopeSettings.ClearMinMax();
            }

            StartSolverThread();
        }

        private void Uninitialize()
        {
            // Resets the same state after the dialog closes, so the next run starts at Predesign
            // with an empty report and list.
            ExecuteInitialize();
        }

        private void ExecuteCloseCommandHandler(object parameter)
        {
            View.Close();

            // Only an unsolved run (false) restores the solving visibility here; the solved path
            // already calls it, and null means no run ended.
            if (solveSucceeded == false)
                LayoutHelper.BeginInvokeOnApplicationThread(SetSolvingVisibility);
        }

        private void ExecuteCancelCommandHandler(object parameter)
        {
            // Guarded so cancel and close clicks cancel only once per run; the token is cancelled
            // first for cooperative checks, then the thread is aborted.
            if (cancelRequested == false)
            {
                cancelRequested = true;
                cancellationTokenSource.Cancel();

                try
                {
                    if (solverThread != null)
                        solverThread.Abort();
                }
                catch (Exception)
                {
                    // If aborting throws, the run is still marked cancelled.
                    ThreadIsAborted();
                }
            }
        }

        private void ExecuteInitialize()
        {
            // Clears per-run fields; solveSucceeded returns to null so the close handler does
            // nothing extra until a new run ends.
            solverThread = null;
            solveSucceeded = null;
            cancelRequested = false;

            AnalysisReport = string.Empty;
            ProcessingCompleted = false;
            ProcessingState = SolverEventArgs.Predesign;

            Items.Clear();

            RefreshAllProperties();
        }

        private void SetSolvingVisibility()
        {
            reporterRunner.SetSolvingVisibility();
        }

        private bool CanRunSolver()
        {
            // A saved, unchanged file runs as it is; a missing file or unsaved edits force a save.
            // If the save is declined or fails, or the file still does not exist, the run is refused.
            if ((CanRunSolver_ExistingFile() && !changeTracker.HasChanges) || (projectController.SaveProject().GetValueOrDefault() && CanRunSolver_ExistingFile()))
            {
                // Design runs need earlier analysis output in the results directory; it is
                // validated without cancellation, and a failure shows an error and refuses the
                // run.
                if (Project.Model.SolverOptions.RunOption == RunOption.Design)
                {
                    var solverExecutor = new SolverExecutor(this, TokenCancellationSignal.None, FileSystem);
                    var solFilePath = SolverExecutor.GetResultsDirectory(Project.CurrentlyLoadedFilePath);
                    if (!solverExecutor.ValidateModelFiles(Project.Model.ToStorageModel(), solFilePath))
                    {
                        DialogService.Error(DialogService.ActiveWindow, Strings.StringCannotExecuteDesign.GetLocalizedString().AppendNewLine().AppendNewLine() + Strings.StringAnalysisIsNotDone.GetLocalizedString());
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private bool CanRunSolver_ExistingFile()
        {
            // Both a non-blank path and an existing file are required.
            return !string.IsNullOrWhiteSpace(Project.CurrentlyLoadedFilePath) && Services.FileSystemService.FileExists(Project.CurrentlyLoadedFilePath);
        }

        private void ClearResults()
        {
            foreach (var viewport in Services.Viewports.Viewports)
            {
                viewport.ScopeSettings.ClearMinMax();
            }
        }

        private void StartSolverThread()
        {
            try
            {
                ExecuteInitialize();

                // A fresh token source per run, since the previous one may already be cancelled.
                cancellationTokenSource = new CancellationTokenSource();
                cancellationChecker = new TokenCancellationSignal(cancellationTokenSource.Token);

                var solFilePath = SolverExecutor.GetResultsDirectory(Project.CurrentlyLoadedFilePath);
                // Temporary file handles in the results directory are closed before the solver
                // thread starts.
                SolverExecutor.CloseTemporaryFileHandles(solFilePath);

                solverController.StartSolver();
                ClearResults();

                // The solve runs off the application thread so the modal dialog stays responsive;
                // feedback reaches it through RaiseUIUpdateRequest.
                solverThread = new Thread(SolverRunTask);
                solverThread.Start();
            }
            catch (ThreadAbortException)
            {
                ThreadIsAborted();
            }
            catch (OperationCanceledException)
            {
                ThreadIsAborted();
            }
            catch (Exception ex)
            {
                // Other failures before the thread starts go to the errors handler with an empty
                // message string.
                Services.ErrorsHandler.HandleException("", ex);
            }
        }

        private void ThreadIsAborted()
        {
            // OnWorkFinished(Cancelled) sets completed, which puts the completed title; the queued
            // action then replaces it with the cancelled title and calls StartSolver on the
            // controller.
            OnWorkFinished(SolverEventArgs.Cancelled);
            LayoutHelper.BeginInvokeOnApplicationThread(ThreadIsAborted_InvokeAction);
        }

        private void ThreadIsAborted_InvokeAction()
        {
            solverController.StartSolver();
            WindowTitle = Strings.StringProcessingCancelled.AsFileManagerString();
        }

        private void SolverRunTask()
        {
            try
            {
                // The backup sits beside the project with .bak appended, e.g. m.prj becomes
                // m.prj.bak.
                string oriSolFilePath = Project.CurrentlyLoadedFilePath + ".bak";
                Services.FileSystemService.CreateBackup(Project.CurrentlyLoadedFilePath, oriSolFilePath);
                var executor = new SolverExecutor(this, cancellationChecker, FileSystem);
                Services.RenderingContext.Geometry.RebuildGeometries();
                var osmFilePath = executor.EnsureResultsDirectory(Project.CurrentlyLoadedFilePath);
                var model = executor.RunSolver(Project.Model.ToStorageModel(), osmFilePath, null);
                // A null model or one not solved takes the else branch.
                if (model?.IsSolved ?? false)
                {
                    OnWorkFinished(SolverEventArgs.Finished);
                    solveSucceeded = true;

                    solverController.SetResults(model);
                    solverController.State = SolverState.Solved;

                    // Queued UI work: a warning appears only when design was not done and the
                    // analyzer message is non-blank; closing the view ends ShowDialog in
                    // StartAnalysis, then the results scope is requested.
                    LayoutHelper.BeginInvokeOnApplicationThread(() =>
                    {
                        if (!model.IsDesignDone)
                        {
                            if (model.AnalyzerResult.HasValue)
                            {
                                var warning = SolverExecutor.GetResultMessage(model.AnalyzerResult.Value);
                                if (!string.IsNullOrWhiteSpace(warning))
                                    DialogService.Warning(DialogService.ActiveWindow, warning);
                            }
                        }

                        View.Close();

                        Services.MessageBus.HandleSlabSelection(new ResultsScopeActivationParameters());

                        reporterRunner.SetSolvingVisibility();
                    });
                }
                else
                {
                    // Unsolved: the controller goes idle and the window shows completion; a
                    // cancelled run closes quietly, otherwise a non-blank analyzer message is
                    // shown as an error and the window stays open.
                    solveSucceeded = false;
                    solverController.State = SolverState.Idle;
                    ProcessingCompleted = true;
                    RaiseUIUpdateRequest();

                    if (cancelRequested)
                    {
                        LayoutHelper.BeginInvokeOnApplicationThread(() =>
                        {
                            View.Close();
                        });
                    }
                    else if (model != null && model.AnalyzerResult.HasValue)
                    {
                        var message = SolverExecutor.GetResultMessage(model.AnalyzerResult.Value);
                        if (!string.IsNullOrWhiteSpace(message))
                        {
                            LayoutHelper.BeginInvokeOnApplicationThread(() =>
                            {
                                DialogService.Error(DialogService.ActiveWindow, message);
                            });
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                ThreadIsAborted();
            }
            catch (OperationCanceledException)
            {
                ThreadIsAborted();
            }
            catch (Exception ex)
            {
                // Always logged; if no cancel was asked, the caption depends on whether it is an
                // EngineException, the report and state are updated on the application thread, and
                // a message box is shown as well.
                Logger.Log(LoggingLevel.Error, ex);

                if (!cancelRequested)
                {
                    string error = ex is EngineException ? Strings.StringErrorWhenRunningSolve.GetLocalizedString(true) : Strings.StringAnUnknownErrorOccrued.GetLocalizedString(true);
                    var message = error.AppendNewLine() + ExceptionFormatter.Message(ex);
                    LayoutHelper.BeginInvokeOnApplicationThread(() =>
                    {
                        solverController.StartSolver();
                        OnWorkFinished(SolverEventArgs.Failed);
                        WriteMessage(message);
                    });

                    DialogService.ShowExtAsync(() => DialogService.ActiveWindow, WallGlobalInfo.ShortName, message,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    ThreadIsAborted();
                }
            }
            finally
            {
                // Runs after every outcome, including cancellation and failure, so the message bus
                // learns the run is over.
                LayoutHelper.BeginInvokeOnApplicationThread(() => Services.MessageBus.OnSolverProcessingCompleted());
            }
        }
    }
}
