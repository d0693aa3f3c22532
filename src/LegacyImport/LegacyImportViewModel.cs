/*
 * A modal legacy-import dialog's view model that tracks the dialog's importing status and exposes
 * import, cancel and close commands. The import and cancel commands only raise
 * LegacyImportRequested and CancelLegacyImportRequested, so whoever handles those events does the
 * real work and feeds progress back through ShowMessage. ShowMessage appends each message to
 * ImportingReport and advances CurrentStep. Its finishing slots move the status to Completed
 * (closing the view), Failed, or back to Idle. Every status change goes through SetImportingStatus
 * so that the button-enabled properties, which are derived from the status, are refreshed for the
 * view.
 */
using System;
using System.ComponentModel;
using System.Windows;
using CadDocument;
using Panels;
using WallInfrastructure;
using Telerik.Windows.Controls;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace LegacyImport;

internal sealed class LegacyImportViewModel : ViewModel2<ProjectModel>, INotifyPropertyChanged, IViewHost<ProjectModel>, LegacyImportWindow
{
    private readonly DelegateCommand executeImportCommand;

    private readonly DelegateCommand executeCancelCommand;

    private readonly DelegateCommand executeCloseCommand;

    public event EventHandler<ImportOptions> LegacyImportRequested;

    public event EventHandler CancelLegacyImportRequested;

    /// <summary>
    /// Derived from the size of the EditorSlot enum rather than stored, so it follows any change to
    /// that enum; the count of values minus two.
    /// </summary>
    public int TotalSteps => Enum.GetValues(typeof(EditorSlot)).Length - 2;

    public int CurrentStep { get; private set; }

    public bool MergeSimilarElements { get; set; }

    public bool ImportButtonEnabled => ImportingStatus == ImportingStatus.Idle;

    public bool CancelButtonEnabled => ImportingStatus == ImportingStatus.Importing;

    /// <summary>
    /// Enabled while Idle or after Failed; for example Importing or Completed both give false, so
    /// the dialog cannot be closed mid-import through this command.
    /// </summary>
    public bool CloseButtonEnabled
    {
        get
        {
            if (ImportingStatus != ImportingStatus.Idle)
            {
                return ImportingStatus == ImportingStatus.Failed;
            }

            return true;
        }
    }

    public string ImportingReport { get; private set; }

    public ImportingStatus ImportingStatus { get; private set; }

    public DelegateCommand ExecuteImportCommand => executeImportCommand;

    public DelegateCommand ExecuteCancelCommand => executeCancelCommand;

    public DelegateCommand ExecuteCloseCommand => executeCloseCommand;

    public LegacyImportViewModel(Lazy<ProjectModel> model, EditorServices.IServiceContainer serviceContainer)
        : base(model, serviceContainer)
    {
        executeImportCommand = new DelegateCommand(OnExecuteImport);
        executeCancelCommand = new DelegateCommand(OnExecuteCancel);
        executeCloseCommand = new DelegateCommand(OnExecuteClose);
    }

    public void ShowDialog()
    {
        View.SetOwner(Services.WindowLocator.GetOwnerWindow());
        // Reset runs before the view is shown, so each opening starts at step zero with an empty
        // report and merging switched on.
        PrepareView();
        View.ShowDialog();
        OnViewShown();
    }

    private void PrepareView()
    {
        Reset();
    }

    private void OnViewShown()
    {
    }

    private void Reset()
    {
        // Restores defaults after a cancel as well as on opening, and the final refresh pushes
        // every property to the view at once.
        CurrentStep = 0;
        ImportingReport = string.Empty;
        MergeSimilarElements = true;
        SetImportingStatus(ImportingStatus.Idle);
        RefreshAllProperties();
    }

    private void OnExecuteImport(object parameter)
    {
        StartImport();
    }

    private void OnExecuteCancel(object parameter)
    {
        CancelImport();
    }

    private void OnExecuteClose(object parameter)
    {
        View.Close();
    }

    public void Close() => View.Close();

    private void StartImport()
    {
        ImportOptions options = new ImportOptions
        {
            MergeSimilarElements = MergeSimilarElements,
            LargeNumberOfElementsThreshold = Services.SettingsManager.LargeNumberOfElementsImportMergeThreshold
        };
        // The status flips to Importing before the event is raised, so Import is disabled and
        // Cancel enabled even if a handler reports back synchronously.
        SetImportingStatus(ImportingStatus.Importing);
        OnLegacyImportRequested(options);
    }

    private void CancelImport()
    {
        OnCancelLegacyImportRequested();
    }

    private void OnImportCompleted()
    {
        SetImportingStatus(ImportingStatus.Completed);
        View.Close();
    }

    private void OnImportFailed()
    {
        SetImportingStatus(ImportingStatus.Failed);
    }

    private void OnImportCanceled()
    {
        // A cancel returns the dialog to its initial Idle state instead of closing it, so the user
        // can start again.
        Reset();
    }

    public void ShowMessage(ImportMessageEventArgs args)
    {
        // This slot only shows an information box and returns, so it adds nothing to the report
        // and does not move CurrentStep.
        if (args.ImportProgress == EditorSlot.LargeNumberOfElements)
        {
            Services.DialogService.Show(DialogService.ActiveWindow, Strings.StringTheModelContainsALargeNumberOfElementsOver0.FormatWith(ImportOptions.DefaultLargeNumberOfElementsThreshold).ToSentence(true)
                + Strings.StringSimilarElementsWillBeAutomaticallyMerged.ToSentence(), MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
            return;
        }

        AppendToReport(args);
        UpdateCurrentStep(args);
        switch (args.ImportProgress)
        {
            case EditorSlot.FinishedAndCompletedSuccessfuly:
                OnImportCompleted();
                break;
            case EditorSlot.FinishedAndFailed:
                OnImportFailed();
                break;
            case EditorSlot.FinishedAndCancelled:
                OnImportCanceled();
                break;
        }
    }

    private void SetImportingStatus(ImportingStatus status)
    {
        ImportingStatus = status;
        RefreshAllProperties();
    }

    private void AppendToReport(ImportMessageEventArgs args)
    {
        var environment = Environment.NewLine;
        var text = "\t";
        // Failed messages and any slot whose numeric value is above 4 get their lines indented
        // with a tab.
        var showExceptionDetail = args.ImportProgress == EditorSlot.FinishedAndFailed || (int)args.ImportProgress > 4;
        var message = args.Message;
        var text2 = environment + Strings.StringImportingError + environment;
        var text3 = environment + Strings.StringImportingWalFileHasTerminated;
        // Indentation is applied to every line: "a" + newline + "b" becomes tab "a" + newline +
        // tab "b".
        var value = showExceptionDetail ? text + message.Replace(environment, environment + text) : message;
        // On failure the text is wrapped between a newline-framed error heading and a closing
        // termination line.
        var value2 = args.ImportProgress == EditorSlot.FinishedAndFailed ? text2 + value + environment + text3 : value;
        ImportingReport = ImportingReport + value2 + environment;
        RaisePropertyChanged("ImportingReport");
    }

    private void UpdateCurrentStep(ImportMessageEventArgs args)
    {
        // Steps are one-based, so the slot with value 0 shows as step 1.
        CurrentStep = (int)args.ImportProgress + 1;
        RaisePropertyChanged("CurrentStep");
    }

    protected void OnLegacyImportRequested(ImportOptions options)
    {
        LegacyImportRequested?.Invoke(this, options);
    }

    protected void OnCancelLegacyImportRequested()
    {
        CancelLegacyImportRequested?.Invoke(this, EventArgs.Empty);
    }
}
