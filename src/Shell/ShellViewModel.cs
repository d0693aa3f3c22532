/*
 * Backs the wall editor's ribbon and backstage. It exposes Telerik delegate commands for
 * viewports, import, export, templates and ribbon state, and keeps their enabled state current.
 * Solver, active-viewport, GUI-controller and model events all end in OnViewReady, which
 * re-queries the ActivateScope command, while a one-second dispatcher timer re-queries
 * SaveAndExit. Viewport, import and export work is queued onto the application thread. A
 * successful import or export closes the backstage through GoBackCommand, and failures go to the
 * errors handler, which tries the unauthorized-access path first.
 */
namespace Shell;
using Panels;
using ImportExportCommands;
using WallInfrastructure;
using WallDefinitions;
using System;
using MainShell;
using LoadCombinationExport;
using System.IO;
using EditorSupport;
using EditorServices;
using EditorContracts;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Logger;
using Localizer = MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Core.Services;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.ViewModels.Templates;
using MeldaZa.Products.Wall.StartPage;
using MeldaZa.Products.Wall.ViewModels;
using ShellContracts;
/// <summary>
/// Passes the lazily created ribbon view and the service container to the base class, and acts as
/// the host for that view.
/// </summary>
sealed class ShellViewModel : ViewModel2<IRibbonView>, IViewHost<IRibbonView>, IRibbonViewModel
{
	readonly CommandBase importExportCommands;
	readonly TemplateActionsBase templateActions;
	string undoManagerInfo;
	/// <summary>
	/// Built in the constructor with a tick callback, a form of DispatcherTimer that starts at
	/// once; no code in this class stops it.
	/// </summary>
	readonly DispatcherTimer refreshTimer;
	readonly IStartPageViewModel startPage;
	readonly IScopesManager editorScopesManager;
	/// <summary>
	/// Plain backing field whose setter raises no change notification, so ToggleRibbonMinimized
	/// raises it by hand.
	/// </summary>
	bool isRibbonMinimized;
	readonly Telerik.Windows.Controls.DelegateCommand ribbonMinimized;
	readonly Telerik.Windows.Controls.DelegateCommand goBackCommand;
	readonly Telerik.Windows.Controls.DelegateCommand openNewViewportCommand;
	readonly Telerik.Windows.Controls.DelegateCommand openQuadViewportsCommand;
	readonly Telerik.Windows.Controls.DelegateCommand openDoubleViewportCommand;
	readonly Telerik.Windows.Controls.DelegateCommand importCommand;
	readonly Telerik.Windows.Controls.DelegateCommand exportCommand;
	readonly Telerik.Windows.Controls.DelegateCommand discardAndExitCommand;
	readonly Telerik.Windows.Controls.DelegateCommand saveAndExitCommand;
	readonly Telerik.Windows.Controls.DelegateCommand newPatternCommand;
	readonly Telerik.Windows.Controls.DelegateCommand reporterDropDownOpeningCommand;
	public ShellViewModel(System.Lazy<IRibbonView> view, IServiceContainer services, IStartPageViewModel startPage, IScopesManager scopesManager, CommandBase commands, ISolverController solverController, TemplateActionsBase templateActions)
	:
		base(view, services)
	{
		this.startPage = startPage;
		this.editorScopesManager = scopesManager;
		this.importExportCommands = commands;
		this.templateActions = templateActions;
		// Each command wraps a private handler below; only SaveAndExit gets a can-execute
		// predicate.
		this.ribbonMinimized = new (this.ToggleRibbonMinimized);
		this.goBackCommand = new (this.GoBack);
		this.openDoubleViewportCommand = new (this.OpenDoubleViewport);
		this.openQuadViewportsCommand = new (this.OpenQuadViewports);
		this.openNewViewportCommand = new (this.OpenNewViewport);
		this.importCommand = new (this.Import);
		this.exportCommand = new (this.Export);
		this.newPatternCommand = new (this.NewPattern);
		this.saveAndExitCommand = new (this.SaveAndExit, this.CanSaveAndExit);
		this.discardAndExitCommand = new (this.DiscardAndExit);
		this.reporterDropDownOpeningCommand = new (this.OnReporterDropDownOpening);
		this.Services.UndoManager.PropertyChanged += this.OnUndoManagerPropertyChanged;
		this.Services.GuiController.PropertyChanged += this.OnGuiControllerPropertyChanged;
		// The viewport, GUI-controller and model events call OnViewReady directly, so
		// ActivateScope is re-evaluated whenever any of them fires.
		this.Services.Viewports.ActiveViewportChanged += this.OnActiveViewportChanged;
		this.Services.ProjectContext.ModelChanged += this.OnModelChanged;
		this.Services.UndoManager.PropertyChanged += this.OnUndoManagerPropertyChanged;
		solverController.StateChanged += this.OnSolverStateChanged;
		// Ticks run on the dispatcher of the thread that constructs this view model.
		this.refreshTimer = new (TimeSpan.FromSeconds(1d), DispatcherPriority.Normal, this.OnRefreshTimerTick, Dispatcher.CurrentDispatcher);
		// Registers Export as the shared export command's action, so exports started elsewhere use
		// the same dialog and error handling below.
		this.Services.Commands.Export.SetCommand(this.Export);
	}
	public IStartPageViewModel StartPage { get => this.startPage; }
	public IScopesManager EditorScopesManager { get => this.editorScopesManager; }
	public bool IsRibbonMinimized { get => this.isRibbonMinimized; set => this.isRibbonMinimized = value; }
	public Telerik.Windows.Controls.DelegateCommand RibbonMinimized { get => this.ribbonMinimized; }
	public Telerik.Windows.Controls.DelegateCommand GoBackCommand { get => this.goBackCommand; }
	public Telerik.Windows.Controls.DelegateCommand OpenNewViewportCommand { get => this.openNewViewportCommand; }
	public Telerik.Windows.Controls.DelegateCommand OpenQuadViewportsCommand { get => this.openQuadViewportsCommand; }
	public Telerik.Windows.Controls.DelegateCommand OpenDoubleViewportCommand { get => this.openDoubleViewportCommand; }
	public Telerik.Windows.Controls.DelegateCommand ImportCommand { get => this.importCommand; }
	public Telerik.Windows.Controls.DelegateCommand ExportCommand { get => this.exportCommand; }
	public Telerik.Windows.Controls.DelegateCommand DiscardAndExitCommand { get => this.discardAndExitCommand; }
	public Telerik.Windows.Controls.DelegateCommand SaveAndExitCommand { get => this.saveAndExitCommand; }
	public Telerik.Windows.Controls.DelegateCommand NewPatternCommand { get => this.newPatternCommand; }
	public string UndoManagerInfo { get => this.undoManagerInfo; set => this.SetProperty(ref this.undoManagerInfo, value, nameof(this.UndoManagerInfo)); }
	public Telerik.Windows.Controls.DelegateCommand ReporterDropDownOpeningCommand { get => this.reporterDropDownOpeningCommand; }
	/// <summary>
	/// Reached from the base class and from each event handler here; it refreshes only
	/// ActivateScope's can-execute state.
	/// </summary>
	protected override void OnViewReady()
	{
		base.OnViewReady();
		this.Services.Commands.ActivateScope.InvalidateCanExecute();
	}
	/// <summary>
	/// Unlike the other handlers, the solver event is queued onto the application thread before it
	/// reaches OnViewReady.
	/// </summary>
	void OnSolverStateChanged(object sender, EventArgs e) => LayoutHelper.BeginInvokeOnApplicationThread(this.OnViewReady);
	void OnActiveViewportChanged(object sender, ViewportChangedEventArgs e) => this.OnViewReady();
	void OnGuiControllerPropertyChanged(object sender, PropertyChangedEventArgs e) => this.OnViewReady();
	void OnModelChanged(object sender, ModelChangedEventArgs e) => this.OnViewReady();
	void OnUndoManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
	}
	/// <summary>
	/// Runs as the reporter drop-down opens and refreshes the report and print-export commands, so
	/// their items show the current enabled state.
	/// </summary>
	void OnReporterDropDownOpening(object parameter)
	{
		this.OnViewReady();
		this.Services.Commands.AddToReport.InvalidateCanExecute();
		this.Services.Commands.PrintExport.InvalidateCanExecute();
	}
	void DiscardAndExit(object parameter) => this.templateActions.CreateNewTemplate();
	void SaveAndExit(object parameter) => this.templateActions.RefreshActiveTemplate();
	/// <summary>
	/// Returns true only while the template tab is visible and a non-committing validation of the
	/// template parameters sets IsValid to true. A null or false IsValid, a hidden tab, or a thrown
	/// exception (which is logged) all give false.
	/// </summary>
	bool CanSaveAndExit(object parameter)
	{
		bool expected = true;
		if(this.Services.GuiController.IsTemplateTabVisible)
		{
			try
			{
				ValidationEventArgs2 args = new ()
				{
					CommitEdition = false
				};
				this.Services.MessageBus.ValidateTemplateParameters(args);
				bool? isValid = args.IsValid;
				return isValid == expected;
			}
			catch(Exception e)
			{
				this.Services.Logger.Log(LoggingLevel.Error, e);
			}
		}
		return false;
	}
	void NewPattern(object parameter) => ((IDelegateCommand)this.Services.Commands.OpenTemplatesSelector).Execute();
	void GoBack(object parameter) => this.Services.GuiController.IsBackstageOpen = false;
	/// <summary>
	/// Flips the flag and raises the change itself, because the property setter does not.
	/// </summary>
	void ToggleRibbonMinimized(object parameter)
	{
		this.IsRibbonMinimized = !this.IsRibbonMinimized;
		this.RaisePropertyChanged(nameof(this.IsRibbonMinimized));
	}
	void OpenNewViewport(object parameter) => LayoutHelper.BeginInvokeOnApplicationThread(() => this.Services.Viewports.AddViewport());
	void OpenQuadViewports(object parameter) => LayoutHelper.BeginInvokeOnApplicationThread(() => this.Services.Viewports.ArrangeFourViewports());
	void OpenDoubleViewport(object parameter)
	{
		// The parameter must be a boxed Orientation, because any other value makes this cast throw
		// before anything is queued.
		System.Windows.Controls.Orientation orientation = (System.Windows.Controls.Orientation)parameter;
		LayoutHelper.BeginInvokeOnApplicationThread(() => this.
		Services.Viewports.ArrangeTwoViewports(orientation));
	}
	void Import(object parameter)
	{
		// Parameters that are not an ImportType are ignored. The work runs later on the
		// application thread, so its exceptions are caught inside the queued delegate and never
		// reach the caller.
		if(parameter is ImportType importType)
		{
			LayoutHelper.BeginInvokeOnApplicationThread(() =>
			{
				try
				{
					if(this.importExportCommands.ImportByType(importType))
					{
						this.GoBackCommand.Execute(null);
					}
				}
				catch(Exception e)
				{
					// An access-denied failure is reported with the localized could-not-open
					// message, and anything the handler declines is reported as unexpected.
					if(!this.Services.ErrorsHandler.TryHandleUnauthorizedAccessException(Localizer.Strings.StringCouldNotOpenTheFile.Localize(), e, Localizer.Strings.StringImport))
					{
						this.Services.ErrorsHandler.HandleUnexpectedException(e, Localizer.Strings.StringImport);
					}
				}
			});
		}
	}
	void Export(object parameter)
	{
		if(parameter is ExportType exportType)
		{
			LayoutHelper.BeginInvokeOnApplicationThread(() =>
			{
				try
				{
					// The all-combinations export is written here by LoadCombinationWriter instead
					// of going through importExportCommands, and it leaves the backstage open
					// afterward.
					if(exportType == ExportType.AllCombinations)
					{
						// The dialog starts in the directory of the loaded project file. If
						// DirectoryExists rejects that path, for example because the folder was
						// deleted after loading, it falls back to the user's Personal folder.
						string folder = this.Project.CurrentlyLoadedFilePath;
						if(!string.IsNullOrWhiteSpace(folder))
						{
							folder = Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(folder);
						}
						if(!this.FileSystem.DirectoryExists(folder))
						{
							folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
						}
						string fileName = this.FileSystem.ExecuteFileSaveDialog(new (new FileExtensionFilter[]
						{
							new ("TXT Files", "txt")
						}, "txt", folder)
						{
							InitialFileName = "All combinations"
						});
						// An empty or whitespace name from the dialog writes nothing.
						if(!string.IsNullOrWhiteSpace(fileName))
						{
							LoadCombinationWriter writer = new ();
							// The using block disposes the stream even when ExportCombinations
							// throws, and that exception then reaches the catch below.
							using(Stream stream = this.FileSystem.OpenWrite(fileName))
							{
								writer.ExportCombinations(stream);
							}
						}
					}
					else if(this.importExportCommands.ExportByType(exportType))
					{
						this.GoBackCommand.Execute(null);
					}
				}
				catch(Exception ex)
				{
					if(!this.Services.ErrorsHandler.TryHandleUnauthorizedAccessException(Localizer.Strings.StringCouldNotSaveTheFile.Localize(), ex, Localizer.Strings.StringExport))
					{
						this.Services.ErrorsHandler.HandleUnexpectedException(ex, Localizer.Strings.StringExport);
					}
				}
			});
		}
	}
	/// <summary>
	/// Polling keeps SaveAndExit's enabled state in step with template validity, because none of
	/// the subscribed events re-queries that command.
	/// </summary>
	void OnRefreshTimerTick(object sender, EventArgs e) => this.SaveAndExitCommand.InvalidateCanExecute();
}
