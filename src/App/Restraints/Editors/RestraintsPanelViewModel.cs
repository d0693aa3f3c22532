/*
 * Backs the restraints panel. It links the restraints toolbar, a properties editor created along
 * with the view, and the active viewport's render options. Activation builds the view, activates
 * the toolbar and properties editor, and subscribes to toolbar selection changes. Those changes
 * apply nodal or linear display options to the viewport. The size and label settings write
 * straight into the active viewport's render options and then request a redraw. Model changes that
 * do not come from undo or redo clear the definition selection in the properties editor.
 */
using System;
using System.ComponentModel;
using App.Diagrams;
using EditorContracts;
using EditorSupport;
using EditorServices;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Restraints;
using MeldaZa.Products.Wall.ViewModels;
using DisplayOptions = MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports.API;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace App.Restraints.Editors;

internal sealed class RestraintsPanelViewModel : ScopeBase<RestraintsPanelView>, INotifyPropertyChanged, IScopeViewModel<RestraintsPanelView>, IViewHost<RestraintsPanelView>, IPanelViewModel, IRestraintsPanelViewModel
{
	private readonly IEditorContext _nodeRestraints;

	private RestraintsPropertiesEditorViewModel _propertiesEditor;

	private readonly DisplayOptionsPopupViewModel _nodalDisplayOptionsPopup;

	private readonly DisplayOptionsPopupViewModel _linearDisplayOptionsPopup;

	private readonly IRestraintScope _toolbar;

	public DisplayOptionsPopupViewModel NodalDisplayOptionsPopup => _nodalDisplayOptionsPopup;

	public DisplayOptionsPopupViewModel LinearDisplayOptionsPopup => _linearDisplayOptionsPopup;

	/// <summary>
	/// Nodal wins when both toolbar wrappers are selected. Null is returned when neither is.
	/// </summary>
	public DisplayOptionsPopupViewModel DisplayOptionsPopup
	{
		get
		{
			if (Toolbar.AssignRestraintToNodalObjectWrapper.IsSelected)
			{
				return NodalDisplayOptionsPopup;
			}
			if (Toolbar.AssignRestraintToLinearObjectWrapper.IsSelected)
			{
				return LinearDisplayOptionsPopup;
			}
			return null;
		}
	}

	public IRestraintScope Toolbar => _toolbar;

	public RestraintsPropertiesEditorViewModel PropertiesEditor
	{
		get
		{
			return _propertiesEditor;
		}
		set
		{
			SetProperty(ref _propertiesEditor, value, "PropertiesEditor");
		}
	}

	/// <summary>
	/// Read anew on each access, so values always follow whichever viewport is active at that
	/// moment.
	/// </summary>
	private WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)Services.Viewports.ActiveViewport).EditorContext.RenderOptions;

	public double RestraintsSize
	{
		get
		{
			return ViewportRenderOptions.RestraintsSize;
		}
		set
		{
			// An unchanged value does nothing: no redraw and no notification.
			if (ViewportRenderOptions.RestraintsSize != value)
			{
				ViewportRenderOptions.RestraintsSize = value;
				RequestRendererRefresh();
				RaisePropertyChanged("RestraintsSize");
			}
		}
	}

	public bool ShowRestraintLabels
	{
		get
		{
			return ViewportRenderOptions.ShowRestraintsLabels;
		}
		set
		{
			if (ViewportRenderOptions.ShowRestraintsLabels != value)
			{
				ViewportRenderOptions.ShowRestraintsLabels = value;
				RequestRendererRefresh();
				RaisePropertyChanged("ShowRestraintLabels");
			}
		}
	}

	public RestraintsPanelViewModel(Lazy<RestraintsPanelView> view, IServiceContainer services, IEditorContext nodeRestraints, DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory, IRestraintScope restraintToolbarPresentationModel)
		: base(view, services)
	{
		DisplayOptionsViewModelFactory2 displayOptionsScopeViewModelFactory = displayOptionsViewModelFactory;
		_nodalDisplayOptionsPopup = displayOptionsScopeViewModelFactory.Create(DisplayOptions.ScopeType.NodalRestraints);
		_linearDisplayOptionsPopup = displayOptionsScopeViewModelFactory.Create(DisplayOptions.ScopeType.LinearRestraints);
		_toolbar = restraintToolbarPresentationModel;
		// Both subscriptions are made here once and never removed in this class.
		_toolbar.ToolActivated += OnToolbarToolActivated;
		_nodeRestraints = nodeRestraints;
		services.ProjectContext.ModelChanged += OnModelChanged;
	}

	public override void OnActivated()
	{
		base.OnActivated();
		// PropertiesEditor is assigned only in OnViewInitialized. The view is ensured before
		// PropertiesEditor.Activate is called.
		EnsureViewCreated();
		Toolbar.OnActivated();
		PropertiesEditor.Activate();
		RefreshAllProperties();
		SetActiveViewportRegularDisplay();
		ResetActiveEditorActionMode();
		// Removing the handlers before adding them keeps one subscription each when the panel is
		// activated again.
		Toolbar.AssignRestraintToNodalObjectWrapper.PropertyChanged -= OnToolbarIsSelecteChanges;
		Toolbar.AssignRestraintToLinearObjectWrapper.PropertyChanged -= OnToolbarIsSelecteChanges;
		Toolbar.AssignRestraintToNodalObjectWrapper.PropertyChanged += OnToolbarIsSelecteChanges;
		Toolbar.AssignRestraintToLinearObjectWrapper.PropertyChanged += OnToolbarIsSelecteChanges;
		// Called once by hand so the display options match the current toolbar selection right
		// away.
		OnToolbarIsSelecteChanges(null, new PropertyChangedEventArgs(""));
	}

	public override void OnDeactivated()
	{
		base.OnDeactivated();
		Toolbar.OnDeactivated();
		PropertiesEditor.Deactivate();
		Toolbar.AssignRestraintToNodalObjectWrapper.PropertyChanged -= OnToolbarIsSelecteChanges;
		Toolbar.AssignRestraintToLinearObjectWrapper.PropertyChanged -= OnToolbarIsSelecteChanges;
	}

	protected override void OnViewInitialized(RestraintsPanelView view)
	{
		base.OnViewInitialized(view);
		// The properties editor is rebuilt each time a view is initialized and shares this panel's
		// node restraints context.
		PropertiesEditor = new RestraintsPropertiesEditorViewModel(Services, _nodeRestraints, View);
	}

	private void OnToolbarToolActivated(object sVal, ToolActivatedEventArgs eVal)
	{
		// DisplayOptionsPopup is derived from the toolbar selection, so bindings must re-read it
		// when a tool changes.
		RaisePropertyChanged("DisplayOptionsPopup");
		CommitPendingEdit();
	}

	private void OnModelChanged(object sender, ModelChangedEventArgs modelChange)
	{
		if (!modelChange.IsUndoRedo)
		{
			RestraintsPropertiesEditorViewModel propertiesEditor = PropertiesEditor;
			// Null until the view has been initialized.
			if (propertiesEditor != null)
			{
				propertiesEditor.ClearDefinitionSelection();
			}
		}
	}

	private void OnToolbarIsSelecteChanges(object sender, PropertyChangedEventArgs e)
	{
		// The two checks are independent. If both wrappers are selected, the linear options are
		// applied last.
		if (Toolbar.AssignRestraintToNodalObjectWrapper.IsSelected)
		{
			DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, Services.Renderer, DisplayOptions.ScopeType.NodalRestraints, true);
		}
		if (Toolbar.AssignRestraintToLinearObjectWrapper.IsSelected)
		{
			DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, Services.Renderer, DisplayOptions.ScopeType.LinearRestraints, true);
		}
	}

	private void RequestRendererRefresh()
	{
		IModelEditorViewport activeViewport = (IModelEditorViewport)Services.Viewports.ActiveViewport;
		// The view is re-rendered first, and then the editor overlay is invalidated.
		activeViewport.Renderer.RenderView(true);
		activeViewport.Renderer.InvalidateEditor();
	}
}
