/*
 * Keeps the list of viewports shown in a Telerik RadDocking layout, creates and closes them, and
 * tracks which one is active. New viewports are built by CreateViewport, which wraps each in a
 * ViewportHost with a pane, group and split container and adds it to the shared list. Closing,
 * hiding and re-arranging detach panes from the docking tree. Pane activation from the docking
 * control flows through FireActivePaneChanged into the private ActiveViewport setter. That setter
 * raises the changing and changed events, rewires the context menu and updates view cube, toolbar
 * and coordinate icon visibility. Docking must be assigned before any method that adds containers,
 * positions floating panes or detaches panes.
 */
using EditorContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using App.Rendering;
using CustomEntities;
using EditorSupport;
using ViewportState;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Services.Settings;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Viewports.Wpf;
using MeldaZa.Products.Wall.Viewports.Wpf.Editors;
using devDept.Eyeshot;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Docking;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace MeldaZa.Products.Wall.Viewports
{
	/// <summary>
	/// Manages the viewports inside the application.
	/// </summary>
	sealed internal class ViewportsManager : NotifyPropertyChangedObjectBase, ViewportManager
	{
		#region Fields

		/// <summary>
		/// The default size of a floating viewport.
		/// </summary>
		public static readonly Size DefaultFloatingSize = new Size(800, 600);

		private readonly IErrorsHandlingService _errorHandler;
		private readonly IIntersectionCollections _snappingProviderCache;
		private readonly IDialogService _dialogService;
		private readonly IGeometryHolder _modelRenderingContext;
		private readonly ILogger _logger;
		private readonly IOutdatableAnalysis _analyticalModelCalculator;
		private readonly IAnalyticalScopeGuard _undoManagerScopeService;
		private readonly ISolverController _solverResults;

		/// <summary>
		/// Owning list of every live viewport, in creation order; ChangeViewportLayout indexes it
		/// directly to decide which two viewports share each split container, and closing removes
		/// entries from it.
		/// </summary>
		private readonly List<IViewport> _viewports = new List<IViewport>();

		private IEditorScope _defaultScope;
		private IOverlayFactory _overlayFactory;
		/// <summary>
		/// Changed only through the private ActiveViewport setter, which raises the changing and
		/// changed events around the assignment.
		/// </summary>
		private IViewport _activeViewport;
		private bool _anyPresenterIsActivated;
		private RadDocking _docking;
		/// <summary>
		/// Backing delegates for the explicitly implemented events below; each is invoked by the
		/// matching protected Raise or On method.
		/// </summary>
		private EventHandler<ViewportChangedEventArgs> _activeViewportChanged;
		private EventHandler<ViewportChangedEventArgs> _activeViewportChanging;
		private EventHandler<ViewportClosedEventArgs> _viewportClosed;
		private EventHandler<ViewportCreatedEventArgs> _viewportCreated;
		private EventHandler<ViewportOverlayCommandEventArgs> _viewportOverlayCommandExecuted;
		private EventHandler<ToolbarButtonClickEventArgs> _extrudeButtonClicked;

		private readonly IRenderTarget _renderer;
		private readonly IUndoManager _undoManager;
		private readonly IWallProjectContext _projectContext;
		private readonly ISettingsManager _settingsManager;
		private readonly IContextMenuController _editorContextMenu;

		#endregion

		#region Events

		/// <summary>
		/// Event that is invoked when the active viewport is changed.
		/// </summary>
		public event EventHandler<ViewportChangedEventArgs> ActiveViewportChanged
		{
			// Handlers are combined into and removed from the backing field, so a handler added
			// twice is invoked twice until removed twice.
			add { _activeViewportChanged = (EventHandler<ViewportChangedEventArgs>)Delegate.Combine(_activeViewportChanged, value); }
			remove { _activeViewportChanged = (EventHandler<ViewportChangedEventArgs>)Delegate.Remove(_activeViewportChanged, value); }
		}

		/// <summary>
		/// Event that is invoked before the active viewport is changed.
		/// </summary>
		public event EventHandler<ViewportChangedEventArgs> ActiveViewportChanging
		{
			add { _activeViewportChanging = (EventHandler<ViewportChangedEventArgs>)Delegate.Combine(_activeViewportChanging, value); }
			remove { _activeViewportChanging = (EventHandler<ViewportChangedEventArgs>)Delegate.Remove(_activeViewportChanging, value); }
		}

		/// <summary>
		/// Event that is invoked when viewport is closed
		/// </summary>
		public event EventHandler<ViewportClosedEventArgs> ViewportClosed
		{
			add { _viewportClosed = (EventHandler<ViewportClosedEventArgs>)Delegate.Combine(_viewportClosed, value); }
			remove { _viewportClosed = (EventHandler<ViewportClosedEventArgs>)Delegate.Remove(_viewportClosed, value); }
		}

		/// <summary>
		/// Event that is invoked when viewport is created
		/// </summary>
		public event EventHandler<ViewportCreatedEventArgs> ViewportCreated
		{
			add { _viewportCreated = (EventHandler<ViewportCreatedEventArgs>)Delegate.Combine(_viewportCreated, value); }
			remove { _viewportCreated = (EventHandler<ViewportCreatedEventArgs>)Delegate.Remove(_viewportCreated, value); }
		}

		/// <summary>
		/// Event that is invoked when a button is clicked in the overlay.
		/// </summary>
		public event EventHandler<ViewportOverlayCommandEventArgs> ViewportOverlayCommandExecuted
		{
			add { _viewportOverlayCommandExecuted = (EventHandler<ViewportOverlayCommandEventArgs>)Delegate.Combine(_viewportOverlayCommandExecuted, value); }
			remove { _viewportOverlayCommandExecuted = (EventHandler<ViewportOverlayCommandEventArgs>)Delegate.Remove(_viewportOverlayCommandExecuted, value); }
		}

		/// <summary>
		/// Forwards extrude toolbar clicks from the editor of the highlighted viewport;
		/// HighlightActiveViewport subscribes to that editor and CloseViewport unsubscribes.
		/// </summary>
		public event EventHandler<ToolbarButtonClickEventArgs> ExtrudeButtonClicked
		{
			add { _extrudeButtonClicked = (EventHandler<ToolbarButtonClickEventArgs>)Delegate.Combine(_extrudeButtonClicked, value); }
			remove { _extrudeButtonClicked = (EventHandler<ToolbarButtonClickEventArgs>)Delegate.Remove(_extrudeButtonClicked, value); }
		}

		#endregion

		#region Properties

		public IEditorScope DefaultScope
		{
			get => _defaultScope;
			set => _defaultScope = value;
		}

		public IOverlayFactory OverlayFactory
		{
			get => _overlayFactory;
			set => _overlayFactory = value;
		}

		/// <summary>
		/// All available viewports.
		/// </summary>
		public IReadOnlyList<IViewport> Viewports => _viewports;

		public IRenderTarget Renderer => _renderer;

		public IUndoManager UndoManager => _undoManager;

		public IWallProjectContext ProjectContext => _projectContext;

		public ISettingsManager SettingsManager => _settingsManager;

		public IContextMenuController EditorContextMenu => _editorContextMenu;

		/// <summary>
		/// Gets or sets the docking services used in the application.
		/// </summary>
		public RadDocking Docking
		{
			get { return _docking; }
			set
			{
				// Re-subscription happens only when a different instance is assigned; removing
				// before adding keeps one subscription per handler on the new instance.
				if (_docking != value)
				{
					_docking = value;
					_docking.ActivePaneChanged -= FireActivePaneChanged;
					_docking.ActivePaneChanged += FireActivePaneChanged;
					_docking.PaneStateChange -= DockingOnPaneStateChange;
					_docking.PaneStateChange += DockingOnPaneStateChange;
				}
			}
		}

		/// <summary>
		/// Null when there is no active viewport or when the active one is not a model editor, for
		/// example a results viewport.
		/// </summary>
		public IModelEditorViewport ActiveEditor => _activeViewport as IModelEditorViewport;

		/// <summary>
		/// The ActiveViewport is the last viewport that the user interacted with.
		/// </summary>
		public IViewport ActiveViewport
		{
			get { return _activeViewport; }
			private set // setter should be only private, nothing can set it from external classes even viewports
			{
				if (_activeViewport != value)
				{
					// Viewport changed, now invoke event
					IViewport oldValue = _activeViewport;
					// Subscribers to the changing event still see the old value in ActiveViewport,
					// because the field is assigned only after this call.
					RaiseActiveViewportChanging(new ViewportChangedEventArgs(oldValue, value));

					_activeViewport = value;

					HighlightActiveViewport(value);
					// Keeps the bindable flag in step: true for any non-null active viewport,
					// false when the active viewport is cleared.
					AnyPresenterIsActivated = value != null;

					// The context menu is always torn down first and rebuilt only for an editor
					// viewport, so a non-editor active viewport leaves no context menu attached.
					EditorContextMenu.DisableContextMenu();

                    if (_activeViewport is IModelEditorViewport newEditor) 
					{
						EditorContextMenu.SetupContextMenu(newEditor.Editor);
                    }

                    // Raised after highlighting and menu setup; RaiseActiveViewportChanged also
                    // refreshes icon visibility on the old and new viewports.
                    RaiseActiveViewportChanged(new ViewportChangedEventArgs(oldValue, value));

					RaisePropertyChanged(nameof(ActiveViewport));
				}
			}
		}

		public bool AnyPresenterIsActivated
		{
			get { return _anyPresenterIsActivated; }
			private set
			{
				if (_anyPresenterIsActivated != value)
				{
					_anyPresenterIsActivated = value;
					RaisePropertyChanged(nameof(AnyPresenterIsActivated));
				}
			}
		}

		/// <summary>
		/// A list of all editor viewports.
		/// </summary>
		public IEnumerable<IModelEditorViewport> EditorViewports => _viewports.OfType<IModelEditorViewport>();

		/// <summary>
		/// The active editor, null if current active viewport is not an editor viewport
		/// </summary>
		public IModelEditorViewport ActiveEditorViewport => ActiveViewport as IModelEditorViewport;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new viewport manager.
		/// </summary>
		/// <param name="undoManager"></param>
		/// <param name="projectContext">The project context.</param>
		/// <param name="settingsManager"></param>
		/// <param name="errorHandler">The error handler.</param>
		/// <param name="snappingProviderCache">The snapping provider cache.</param>
		/// <param name="editorContextMenu"></param>
		/// <param name="dialogService">The dialog service.</param>
		/// <param name="modelRenderingContext"></param>
		/// <param name="logger">The logger.</param>
		/// <param name="analyticalModelCalculator">The analytical model calculator.</param>
		/// <param name="undoManagerScopeService"></param>
		/// <param name="solverResults"></param>
		public ViewportsManager(IUndoManager undoManager, IWallProjectContext projectContext, ISettingsManager settingsManager, IErrorsHandlingService errorHandler, IIntersectionCollections snappingProviderCache, IContextMenuController editorContextMenu,
			IDialogService dialogService, IGeometryHolder modelRenderingContext, ILogger logger, IOutdatableAnalysis analyticalModelCalculator, IAnalyticalScopeGuard undoManagerScopeService,
			ISolverController solverResults)
		{
			// Each of these services is required; a null argument throws ArgumentNullException
			// naming the parameter.
			_undoManager = undoManager ?? throw new ArgumentNullException(nameof(undoManager));
			_projectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
			_settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager));
			_errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
			_snappingProviderCache = snappingProviderCache ?? throw new ArgumentNullException(nameof(snappingProviderCache));
			_editorContextMenu = editorContextMenu ?? throw new ArgumentNullException(nameof(editorContextMenu));
			_dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
			_modelRenderingContext = modelRenderingContext ?? throw new ArgumentNullException(nameof(modelRenderingContext));
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_analyticalModelCalculator = analyticalModelCalculator ?? throw new ArgumentNullException(nameof(analyticalModelCalculator));
			_undoManagerScopeService = undoManagerScopeService;
			_solverResults = solverResults;
			// The renderer wrapper receives this manager, so it is built last, after every field
			// it might read has been assigned.
			_renderer = new ViewportRenderers(this);
		}

		#endregion

		#region Methods

		/// <summary>
		/// A pane that belongs to no known viewport sets ActiveViewport to null.
		/// </summary>
		public void ActivatePane(RadPane pane)
		{
			ActiveViewport = GetViewportByPane(pane);
		}

		/// <summary>
		/// The viewport whose pane is docking is closed, and if it was active another remaining
		/// viewport becomes active.
		/// </summary>
		public void OnViewportDocking(RadPane pane)
		{
			IViewport viewport = GetViewportByPane(pane);
			if (viewport != null)
			{
				CloseViewport(viewport, true);
			}
		}

		public void RefreshActiveViewports()
		{
			ActiveEditor?.Renderer.UpdateAll();
		}

		public void AddViewport()
		{
			try
			{
				// The limit is a double only so it can be formatted into the message; the count
				// check happens before a new viewport is created, so at most six exist.
				double maximumViewports = 6d;
				if (_viewports.Count >= maximumViewports)
				{
					_dialogService.Info(_dialogService.ActiveWindow, StringExtensions.Translate(Strings.StringCannotAddMoreViewports, true) + StringExtensions.Translate(StringExtensions.FormatWith(Strings.StringTheMaximalNumberOfViewportsIsX, maximumViewports)));
					return;
				}

				// CreateViewport already adds the new viewport to the list and raises
				// ViewportCreated before its settings are copied.
				IModelEditorViewport viewportToDisplay = (IModelEditorViewport) CreateViewport(ViewportType.Edit, null);

				IModelEditorViewport activeEditor = ActiveEditor;
				// With an active editor, its scope, render options, contours, diagrams and host
				// state are copied; without one, the default scope and the first load case are
				// used.
				SetupViewport(activeEditor, viewportToDisplay);

				if (_viewports.Count > 0)
				{
					// The new viewport opens as a floating window of DefaultFloatingSize centered
					// on the window that contains the docking control.
					viewportToDisplay.Host.Container.InitialPosition = DockState.Floating;
					DockingHelper.SetFloatingSize(viewportToDisplay.Host.Pane, DefaultFloatingSize);
					Window owner = Docking.ParentOfType<Window>();
					DockingHelper.PositionFloatingInCenter(owner, viewportToDisplay.Host.Pane, DefaultFloatingSize);
				}

				AddContainerToRootIfDoesNotExist(viewportToDisplay.Host.Container);
				HighlightActiveViewport(viewportToDisplay);

				// Rendering and icon visibility updates are queued on the application thread so
				// they run after the docking control has laid out the new pane.
				LayoutHelper.BeginInvokeOnApplicationThread(() =>
				{
					viewportToDisplay.Renderer.RenderView(false, false, true);
					UpdateScopeSettings(Viewports);
				});
			}
			catch (Exception ex)
			{
				// Any failure is reported through the error handler instead of propagating to the
				// caller.
				_errorHandler.HandleUnexpectedException(StringExtensions.Translate(Strings.StringAnUnknownErrorOccrued), ex, new OperationSourceInfo(Strings.StringViewports));
			}
		}

		public void ResetViewports()
		{
			try
			{
				// Existing viewports are only hidden and marked for closing; they stay in the
				// list.
				HideAllViewports();

				// The replacement viewport is an edit viewport docked into the root of the docking
				// control.
				IViewport viewport = CreateViewport(ViewportType.Edit, null);
				AddContainerToRootIfDoesNotExist(viewport.Host.Container);

				HighlightActiveViewport(viewport);
				SyncAllViewControls();
			}
			catch (Exception ex)
			{
				_errorHandler.HandleUnexpectedException(StringExtensions.Translate(Strings.StringAnUnknownErrorOccrued), ex, new OperationSourceInfo(Strings.StringViewports));
			}
		}

		public void ArrangeTwoViewports(Orientation orientation)
		{
			try
			{
				// Two viewports share one split container laid out in the given orientation.
				ChangeViewportLayout(2, orientation);
			}
			catch (Exception ex)
			{
				_errorHandler.HandleUnexpectedException(StringExtensions.Translate(Strings.StringAnUnknownErrorOccrued), ex, new OperationSourceInfo(Strings.StringViewports));
			}
		}

		public void ArrangeFourViewports()
		{
			try
			{
				// Four viewports are laid out as two horizontal pairs stacked vertically, as built
				// in ChangeViewportLayout.
				ChangeViewportLayout(4, Orientation.Horizontal);
			}
			catch (Exception ex)
			{
				_errorHandler.HandleUnexpectedException(StringExtensions.Translate(Strings.StringAnUnknownErrorOccrued), ex, new OperationSourceInfo(Strings.StringViewports));
			}
		}

		public void HideAllViewports()
		{
			// Marking first makes FireActivePaneChanged and FocusViewport ignore these viewports
			// while their panes are being hidden.
			_viewports.ForEach(v => v.MarkedForClosing = true);
			for (int i = Viewports.Count - 1; i >= 0; i--)
			{
				IViewport descriptor = Viewports[i];
				descriptor.Host.Pane.IsHidden = true;
			}
		}

		/// <summary>
		/// Re-applies view cube, toolbar and coordinate icon visibility from the current settings
		/// to every viewport.
		/// </summary>
		public void SyncAllViewControls()
		{
			UpdateScopeSettings(Viewports);
		}

		public void SetupAppearance()
		{
			SyncAllViewControls();
		}

		public void InvalidateAll()
		{
			foreach (IModelEditorViewport editorViewport in EditorViewports)
			{
				editorViewport.Editor.Invalidate();
			}
		}

		public void InvalidateActiveViewport()
		{
			ActiveEditor?.Editor.Invalidate();
		}

		/// <summary>
		/// These members all invalidate only the active editor, and do nothing when the active
		/// viewport is not an editor.
		/// </summary>
		public void Invalidate() => InvalidateActiveViewport();

		public void InvalidateDrawing() => InvalidateActiveViewport();

		public void Redraw() => InvalidateActiveViewport();

		public void RefreshAll() => InvalidateActiveViewport();

		public void TryRepaintLastViewport() => InvalidateActiveViewport();

		public void HandleBreak() => InvalidateActiveViewport();

		public void DisplayWaitCursor()
		{
			// The cursor is reset by a queued call, so it stays while the caller's work runs on
			// the application thread.
			Mouse.OverrideCursor = Cursors.Wait;
			LayoutHelper.BeginInvokeOnApplicationThread(() => Mouse.OverrideCursor = null);
		}

		/// <summary>
		/// Unlike the members above, this fits and repaints every editor viewport, not only the
		/// active one.
		/// </summary>
		public void ZoomAll()
		{
			foreach (IModelEditorViewport editorViewport in EditorViewports)
			{
				editorViewport.Editor.ZoomFit();
				editorViewport.Editor.Invalidate();
			}
		}

		public void RefreshActiveMeldaZaGeometryCache()
		{
			// Rebuilds geometry in the shared geometry holder that every editor viewport is given
			// at creation.
			_modelRenderingContext.Geometry.RebuildGeometries();
		}

		/// <summary>
		/// Returns true only when an editor is active, dynamic input is enabled, active and not
		/// display-only, and no action mode is running; otherwise nothing is opened.
		/// </summary>
		public bool TryOpenDynamicInput()
		{
			IModelEditorViewport activeEditor = ActiveEditor;
			if (activeEditor == null)
			{
				return false;
			}

			DynamicInputProvider dynamicInput = activeEditor.Editor.DynamicInput;
			if (dynamicInput.Config.EnabledAndActive && !dynamicInput.Config.EnableDisplayOnly && activeEditor.Editor.ActionMode == actionType.None)
			{
				dynamicInput.OpenInput();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Despite the name, existing viewports are always hidden and a new Default viewport is
		/// created, whose panes cannot be closed, floated or pinned.
		/// </summary>
		public FixedViewport GetOrCreateDefaultViewport()
		{
			try
			{
				HideAllViewports();
				FixedViewport viewport = (FixedViewport)CreateViewport(ViewportType.Default, null);
				AddContainerToRootIfDoesNotExist(viewport.Host.Container);
				return viewport;
			}
			catch (Exception ex)
			{
				_errorHandler.HandleUnexpectedException(StringExtensions.Translate(Strings.StringAnUnknownErrorOccrued), ex, new OperationSourceInfo(Strings.StringViewports));
				// On failure the error is reported and null is returned, so callers must handle a
				// missing viewport.
				return null;
			}
		}

		public void UpdateHeaders()
		{
			// Viewports without scope settings or an active scope are skipped and keep their
			// current header.
			foreach (IViewport viewport in Viewports.Where(v => v.ScopeSettings?.ActiveScope != null))
			{
				if (viewport is IModelEditorViewport editorViewport)
				{
					editorViewport.UpdateHeader();
				}
				else
				{
					// A blank title from the scope leaves the existing header unchanged instead of
					// clearing it.
					string header = viewport.ScopeSettings.ActiveScope.GetViewportTitle(viewport);
					if (!string.IsNullOrWhiteSpace(header))
					{
						viewport.Host.Header = header;
					}
				}
			}
		}

		#region Event invoking

		protected void RaiseActiveViewportChanged(ViewportChangedEventArgs e)
		{
			_activeViewportChanged?.Invoke(this, e);

			// Icon visibility is refreshed only when both old and new viewports exist; a change to
			// or from null relies on other callers of UpdateScopeSettings.
			if (e.NewViewport != null && e.OldViewport != null)
			{
				UpdateScopeSettings(new List<IViewport>() { e.OldViewport, e.NewViewport });
			}
		}

		protected void RaiseActiveViewportChanging(ViewportChangedEventArgs e)
		{
			_activeViewportChanging?.Invoke(this, e);
		}

		protected void RaiseViewportClosed(ViewportClosedEventArgs e)
		{
			_viewportClosed?.Invoke(this, e);
		}

		protected void OnViewportCreated(ViewportCreatedEventArgs e)
		{
			_viewportCreated?.Invoke(this, e);
		}

		protected void OnViewportOverlayCommandExecuted(ViewportOverlayCommandEventArgs e)
		{
			_viewportOverlayCommandExecuted?.Invoke(this, e);
		}

        protected void OnExtrudeButtonClicked(ToolbarButtonClickEventArgs e)
        {
            _extrudeButtonClicked?.Invoke(this, e);
        }
        #endregion

        #region Event handlers

        private void DockingOnPaneStateChange(object sender, Telerik.Windows.RadRoutedEventArgs _)
        {
			// A pane state change such as floating, docking or hiding clears every editor's
			// texture cache and repaints it.
			ReloadShadedContents(true);
		}

		private void OverlayOnCommandExecuted(object sender, EventArgs args)
		{
			// The sender is matched against each editor's overlay; commands from overlays of
			// non-editor viewports are not forwarded.
			var editor = EditorViewports.FirstOrDefault(v => v.Host.Overlay == sender);
			if (editor != null)
			{
				OnViewportOverlayCommandExecuted(new ViewportOverlayCommandEventArgs(editor));
			}
        }

        /// <summary>
        /// Change active view by chaning active pane in Docking component
        /// </summary>
        /// <param name="_">RadDocking</param>
        /// <param name="e">event args</param>
        private void FireActivePaneChanged(object _, ActivePangeChangedEventArgs e)
		{
			// Deactivation, reported as a null new pane, leaves the active viewport unchanged.
			if (e.NewPane == null)
				return;

			IViewport viewport = GetViewportByPane(e.NewPane);
			// Panes of viewports being hidden or closed are ignored so they cannot become active
			// again mid-teardown.
			if (viewport != null && viewport.MarkedForClosing)
				return;

			if (viewport is IModelEditorViewport editorViewport && e.NewPane.IsFloating)
			{
				// Activating a floating pane also delivers a mouse down to its editor; this flag
				// and timestamp let the editor skip that click.
				editorViewport.Editor.IgnoreNextMouseDown = true;
				editorViewport.Editor.IgnoreNextMouseDownTimestamp = DateTime.UtcNow;
			}

			// A pane that maps to no viewport differs from a non-null active viewport, so
			// ActivatePane clears ActiveViewport; a repeat activation only refocuses.
			if (viewport != ActiveViewport)
			{
				ActivatePane(e.NewPane);
			}
			else
			{
				FocusViewport(viewport);
			}
		}

        private void Extrude_BtnClicked(object sender, ToolbarButtonClickEventArgs e)
        {
            OnExtrudeButtonClicked(e);
        }

		/// <summary>
		/// The view cube is shown only on the active viewport and only when the settings allow it,
		/// the toolbar only on the active viewport, and the coordinate icon wherever the setting is
		/// on.
		/// </summary>
		private void UpdateScopeSettings(IEnumerable<IViewport> viewports)
		{
			ISettingsManager settingsManager = SettingsManager;
			ViewControlsSettings settings = settingsManager.ViewControlsSettings;

			foreach (IViewport viewport in viewports)
			{
				if (viewport is IModelEditorViewport editorViewport)
				{
					// Example: with IsViewCubeVisible true the active editor gets true and every
					// other editor false; with the setting false all editors get false.
					bool isActive = viewport.IsActive && settings.IsViewCubeVisible;
					bool isCoordinateSigngVisible = settings.IsCoordinateSignVisible;

					// User interface elements are recompiled and repainted only when at least one
					// icon's visibility actually changed.
					bool needsUpdate = false;
					CoordinateSystemIcon coordinateSystemIcon = editorViewport.Editor?.ActiveViewport?.CoordinateSystemIcon;
					if (coordinateSystemIcon != null && coordinateSystemIcon.Visible != isCoordinateSigngVisible)
					{
						needsUpdate = true;
						// Each assignment is wrapped in Ignore.Exception so one failing editor
						// does not stop the rest of the loop.
						Ignore.Exception(()
							=> coordinateSystemIcon.Visible = isCoordinateSigngVisible);
					}

					ViewCubeIcon viewCubeIcon = editorViewport.Editor?.ActiveViewport?.ViewCubeIcon;
					if (viewCubeIcon != null && viewCubeIcon.Visible != isActive)
					{
						needsUpdate = true;
						Ignore.Exception(()
							=> viewCubeIcon.Visible = isActive);
					}

					devDept.Eyeshot.ToolBar toolBar = editorViewport.Editor?.ActiveViewport?.ToolBar;
					if (toolBar != null && toolBar.Visible != viewport.IsActive)
					{
						needsUpdate = true;
						Ignore.Exception(()
							=> toolBar.Visible = viewport.IsActive, _logger);
					}

					if (needsUpdate)
					{
						Ignore.Exception(() => editorViewport.Editor.CompileUserInterfaceElements());
						Ignore.Exception(() => editorViewport.Editor.Invalidate());
					}

					// The cursor is refreshed on every editor, whether or not anything changed.
					Ignore.Exception(() => editorViewport.Editor.InvalidateCursor());
				}
			}
		}

		#endregion

		private void SetupViewport(IModelEditorViewport oldViewport, IModelEditorViewport viewport)
		{
			// Both viewports present means the new one inherits from the previously active editor;
			// only the new one present means defaults are applied.
			if (oldViewport != null && viewport != null)
			{
				// The new viewport takes over the old viewport's scope settings and render options
				// (WallRenderOptions.CopyTo copies from its argument into this instance).
				viewport.ScopeSettings.CopyFrom(oldViewport.ScopeSettings);
				viewport.EditorContext.RenderOptions.CopyTo(oldViewport.EditorContext.RenderOptions);
				// The extrude flag is recorded from the old viewport's current Extrude value,
				// while the mesh and contour flags carry over the old viewport's previous-state
				// values.
				viewport.EditorContext.RenderOptions.WasExtrudePreviouslyEnabled = oldViewport.EditorContext.RenderOptions.Extrude;
				viewport.EditorContext.RenderOptions.WasMeshPreviouslyEnabled = oldViewport.EditorContext.RenderOptions.WasMeshPreviouslyEnabled;
				viewport.EditorContext.RenderOptions.WasContoursPreviouslyEnabled = oldViewport.EditorContext.RenderOptions.WasContoursPreviouslyEnabled;
				viewport.EditorContext.ViewportOptions.CopyStateFrom(oldViewport.EditorContext.ViewportOptions);
				viewport.EditorContext.Contours.CopyFrom(oldViewport.EditorContext.Contours);
				viewport.EditorContext.Diagrams.CopyFrom(oldViewport.EditorContext.Diagrams);
				viewport.Host.CopyFrom(oldViewport.Host);
			}
			else if (viewport != null)
			{
				viewport.ScopeSettings.ActiveScope = DefaultScope;
				// The point load color filter defaults to the first defined load case, or null
				// when the model has no load cases.
				viewport.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter = ProjectContext.Model.LoadCaseDefinitions.FirstOrDefault()?.Case;
			}

			// The header is taken from the active scope only when one is set; otherwise the header
			// set in CreateViewport stays.
			if (viewport?.ScopeSettings?.ActiveScope != null)
			{
				viewport.Host.Header = viewport.ScopeSettings.ActiveScope.GetViewportTitle(viewport);
			}
		}

		private void CloseViewport(IViewport viewport, bool regenerateActiveViewportIfNone = true)
		{
			if (viewport == null)
			{
				return;
			}

			// Marking first makes pane activation and focus requests for this viewport ignored
			// while it is being torn down.
			viewport.MarkedForClosing = true;

			EditorViewport2 editorViewport = viewport as EditorViewport2;

			if (editorViewport?.Editor != null)
			{
				editorViewport.Editor.ExtrudeButtonClicked -= Extrude_BtnClicked;
			}

			// Closing and detaching ignore exceptions, so removal from the list, unsubscription
			// and the closed event still happen if either fails.
			Ignore.Exception(() => viewport.Close());
			Ignore.Exception(() => DetachAndRestoreStackPanel(viewport));

			_viewports.Remove(viewport);

			if (viewport.Host?.Overlay != null)
			{
				viewport.Host.Overlay.CommandExecuted -= OverlayOnCommandExecuted;
			}

			RaiseViewportClosed(new ViewportClosedEventArgs(viewport));

			// Only when the closed viewport was active is a replacement chosen: the first
			// remaining viewport, or null when none remain.
			if (ActiveViewport != null && !_viewports.Contains(ActiveViewport))
			{
				if (regenerateActiveViewportIfNone)
				{
					ActiveViewport = _viewports.FirstOrDefault();
				}
			}

			// Texture caches of the remaining editors are cleared without a repaint.
			ReloadShadedContents();

			if (editorViewport != null)
			{
				((WorkspaceBase)(editorViewport.Editor))?.RemoveMessageFilter();
			}
		}

		private void SetupViewportType(ViewportType type, IViewport viewport)
		{
			// Default viewports are locked into the layout: no close, float or pin, and no pane
			// context menu; Edit viewports keep the pane defaults.
			switch (type)
			{
				case ViewportType.Default:
					viewport.Host.Pane.CanUserClose = false;
					viewport.Host.Pane.CanFloat = false;
					viewport.Host.Pane.CanUserPin = false;
					viewport.Host.Pane.ContextMenuTemplate = null;
					break;
				case ViewportType.Edit:
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		private IViewport CreateViewport(ViewportType type, ViewportHost host = null)
		{
			CustomRadPaneGroup group = new CustomRadPaneGroup();
			// A given host's container is reused; otherwise a new split container holds the new
			// pane group.
			RadSplitContainer container = host != null ? host.Container : new RadSplitContainer();

			ViewportHost viewportHost = ViewportHost.Create(OverlayFactory, Strings.StringSection);

			viewportHost.Attach(container, group, Orientation.Horizontal);

			IViewport viewport = CreateViewportInstance(type);
			viewport.Host = viewportHost;
			// The host is assigned before the viewport is added to the list, so code that walks
			// Viewports can read Host.Pane on every entry.
			_viewports.Add(viewport);

			viewportHost.SetContent(viewport.View);
			viewportHost.Overlay.CommandExecuted += OverlayOnCommandExecuted;

			// The header starts as the translated section string; SetupViewport or UpdateHeaders
			// may replace it from the active scope.
			viewportHost.Header = StringExtensions.GetTranslated(Strings.StringSection);

			SetupViewportType(type, viewport);

			// Raised after the viewport is in the list and fully wired, so handlers see it in
			// Viewports.
			OnViewportCreated(new ViewportCreatedEventArgs(viewport));

			return viewport;
		}

		private IViewport GetViewportByPane(RadPane paneToSearch)
		{
			// Returns the first viewport whose host pane equals the given pane, or null when none
			// matches.
			return _viewports.FirstOrDefault(v => Equals(v.Host.Pane, paneToSearch));
		}

		private void AddContainerToRootIfDoesNotExist(object containerForAdd)
		{
			// The containment check stops a container from being added to the docking root twice.
			if (!Docking.Items.Contains(containerForAdd))
			{
				Docking.Items.Add(containerForAdd);
			}
		}

		private void RenderEditors(IList<IViewport> viewports = null)
		{
			// A null argument renders every viewport in the list.
			viewports = viewports ?? _viewports;

			// Rendering is queued on the application thread; each editor's failure is logged and
			// the loop continues with the next one.
			LayoutHelper.BeginInvokeOnApplicationThread(() =>
			{
				foreach (IModelEditorViewport editor in viewports.OfType<IModelEditorViewport>())
				{
					try
					{
						editor.Editor.CreateControl();
						editor.Renderer.RenderView(false, false, true);
					}
					catch (Exception ex)
					{
						_logger.Log(LoggingLevel.Error, ex);
					}
				}
			});
		}

		private void FocusViewport(IViewport viewport)
		{
			if (viewport != null && viewport.MarkedForClosing)
			{
				return;
			}

			// Computed before the deferred call: true only when both the docking control's active
			// pane and this viewport's pane are floating.
			bool wasFloating = Docking.ActivePane?.IsFloating == true && viewport?.Host.Pane.IsFloating == true;

			EditorViewport2 editorViewport = viewport as EditorViewport2;
			if (editorViewport != null)
			{
				editorViewport.Editor.CreateControl();
				editorViewport.Editor.SetFocus();
				LayoutHelper.BeginInvokeOnApplicationThread(() =>
				 {
					 var editor = editorViewport.Editor;
					 var activeMode = editor.ActionMode;
					 // A running action mode is cleared and set again so the editor re-enters it
					 // after gaining focus; with no mode running nothing changes.
					 if (activeMode != actionType.None)
					 {
						 editor.ActionMode = actionType.None;
						 editor.ActionMode = activeMode;
					 }

					 // The extended focus call is skipped between floating panes, where the pane
					 // activation itself already brings the window forward.
					 if (!wasFloating)
					 {
						 editor.SetFocusExt();
					 }
				 });
			}
		}

		private void ReloadShadedContents(bool invalidate = false)
		{
			foreach (var editor in EditorViewports)
			{
				editor.Editor.EmptyTextureCache();
				if (invalidate)
				{
					editor.Editor.Invalidate();
				}
			}
		}

		private void HighlightActiveViewport(IViewport viewport)
		{
			// Every viewport is cleared first so at most one is flagged active afterwards.
			foreach (IViewport view in _viewports)
			{
				view.IsActive = false;
			}

			if (viewport is EditorViewport2 editorViewport && editorViewport.Editor != null)
			{
				// Removing before adding keeps exactly one extrude subscription on this editor
				// even when it is highlighted repeatedly.
				editorViewport.Editor.ExtrudeButtonClicked -= Extrude_BtnClicked;
				editorViewport.Editor.ExtrudeButtonClicked += Extrude_BtnClicked;
			}

			if (viewport != null)
			{
				viewport.IsActive = true;
				viewport.Host.Pane.IsActive = true;
			}

			// docking - when a pane is selected and then resized the selection goes away when restored back
			// issue does not appear if you are working within Eyeshot, this way we have to manually set focus on editors when editor is activated
			FocusViewport(viewport);
		}

		/// <summary>
		/// Keeps at most count viewports, creates new ones to reach count, then rebuilds the
		/// docking tree with two viewports per split container.
		/// </summary>
		private void ChangeViewportLayout(int count, Orientation orientation)
		{
			var previouslyActiveViewport = ActiveViewport;

			// Viewports flagged active sort first, so trimming from the end keeps the active one
			// as long as count is at least one.
			var viewportsToClose = _viewports.OrderByDescending(v => v.IsActive).ToList();

			while (viewportsToClose.Count > count)
			{
				var viewportToClose = viewportsToClose.Last();
				CloseViewport(viewportToClose);
				viewportsToClose.Remove(viewportToClose);
			}

			var createdViewports = new List<IViewport>();

			while (_viewports.Count < count)
			{
				IViewport viewport = CreateViewport(ViewportType.Edit);
				// Each new viewport copies settings from the current active editor, or receives
				// defaults when there is none.
				SetupViewport(ActiveEditor, viewport as IModelEditorViewport);
				createdViewports.Add(viewport);
			}

			// Every viewport, old and new, is detached so all of them can be re-attached into the
			// new containers below.
			foreach (IViewport viewport in _viewports)
			{
				DetachAndRestoreStackPanel(viewport);
			}

			var splitContainers = new List<RadSplitContainer>();
			// Example: count 4 gives two containers holding list indices 0 and 1, and 2 and 3;
			// count 2 gives one container holding indices 0 and 1.
			var viewportsCountHalf = count / 2;

			for (int i = 0; i < viewportsCountHalf; i++)
			{
				RadSplitContainer rsc = new RadSplitContainer();
				splitContainers.Add(rsc);

				// add viewports to split container
				for (int j = 0; j < 2; j++)
				{
					int viewIndex = i * 2 + j;
					IViewport viewport = _viewports[viewIndex];
					viewport.Host.Attach(rsc, new CustomRadPaneGroup(), orientation);
				}
			}

			// The pair containers are stacked vertically inside one outer container added to the
			// docking root.
			RadSplitContainer mainRSC = new RadSplitContainer { Orientation = Orientation.Vertical };

			splitContainers.ForEach(spc => mainRSC.Items.Add(spc));

			AddContainerToRootIfDoesNotExist(mainRSC);

			// Only newly created editors are rendered; existing ones are repainted through the
			// texture reload and icon updates below.
			RenderEditors(createdViewports);

			LayoutHelper.BeginInvokeOnApplicationThread(() =>
			{
				// Deferred so the docking control has laid out the new tree; the previously active
				// viewport is kept if it survived, else the first one is chosen.
				var selectedViewport = _viewports.Contains(previouslyActiveViewport) ? previouslyActiveViewport : _viewports.FirstOrDefault();

				ReloadShadedContents();

				// Highlighting runs when the chosen viewport is not the current one, or when the
				// current one has lost its viewport or pane active flag.
				if (selectedViewport != null &&
					(!Equals(selectedViewport, ActiveViewport) ||
					(ActiveViewport != null && (!ActiveViewport.IsActive || !ActiveViewport.Host.Pane.IsActive))))
				{
					HighlightActiveViewport(selectedViewport);
				}

				UpdateScopeSettings(_viewports);
			});
		}

		private void DetachAndRestoreStackPanel(IViewport viewport)
		{
			// Walks up from the pane, removing each element from its nearest pane group or,
			// failing that, its nearest split container, until neither ancestor exists.
			FrameworkElement paneOf = viewport.Host.Pane;

			var parrentOfTypePaneGroup = paneOf.ParentOfType<RadPaneGroup>();
			// The split container is searched only when no pane group is found, so each step
			// removes the element from exactly one parent.
			var parrentOfTypeCSP = parrentOfTypePaneGroup != null ? null : paneOf.ParentOfType<RadSplitContainer>();

			// clear the pane and rollback everything to the StackPanel
			viewport.Host.Pane.RemoveFromParent();

			while (parrentOfTypeCSP != null || parrentOfTypePaneGroup != null)
			{
				if (parrentOfTypePaneGroup != null)
				{
					parrentOfTypePaneGroup.Items.Remove(paneOf);
					paneOf = parrentOfTypePaneGroup;
				}

				if (parrentOfTypeCSP != null)
				{
					parrentOfTypeCSP.Items.Remove(paneOf);
					paneOf = parrentOfTypeCSP;
				}

				parrentOfTypePaneGroup = paneOf.ParentOfType<RadPaneGroup>();
				parrentOfTypeCSP = parrentOfTypePaneGroup != null ? null : paneOf.ParentOfType<RadSplitContainer>();
			}

			// After the walk, the pane is also removed from its own host's group, then empty
			// groups and containers are pruned up to the docking root.
			viewport.Host.PaneGroup.Items.Remove(viewport.Host.Pane);

			if (viewport.Host.PaneGroup.Items.Count <= 0)
			{
				viewport.Host.Container.Items.Remove(viewport.Host.PaneGroup);
			}

			if (viewport.Host.Container.Items.Count <= 0)
			{
				Docking.Items.Remove(viewport.Host.Container);
			}
		}

		/// <summary>
		/// Default creates a results viewport and Edit creates a model editor viewport; any other
		/// value throws ArgumentOutOfRangeException.
		/// </summary>
		private IViewport CreateViewportInstance(ViewportType type)
		{
			switch (type)
			{
				case ViewportType.Default:
					return new ResultsViewport(SettingsManager, _undoManagerScopeService, _solverResults);
				case ViewportType.Edit:
					return new ModelEditorViewport(SettingsManager, ProjectContext, UndoManager, _snappingProviderCache, _modelRenderingContext, _analyticalModelCalculator, _solverResults);
			}

			throw new ArgumentOutOfRangeException(nameof(type), type, null);
		}

		#endregion
	}
}
