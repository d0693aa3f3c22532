/*
 * Drives the model display panel and the viewport extrude button. ModelDisplayScope calls
 * OnActivated with its parameters. Activation shows the toolbar, sets regular display, can mark
 * extrude as previously enabled, refreshes the options controller from the viewport and copies the
 * controller's Extrude state onto the button. OnDeactivated resets object states and switches the
 * button off. A click on the extrude button toggles extrude when this scope is active; otherwise
 * it activates the scope with extrude requested.
 */
using App.Diagrams;
using EditorContracts;
using EditorServices;
using ModelDisplayToolbars;
using PointLoadContexts;
using MeldaZa.Products.Wall.Editor.ModelDisplay;
using System;
using System.ComponentModel;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace ModelDisplayScopes
{
	internal sealed class ModelDisplayPanelViewModel : ScopeBase<IModelDisplayView>, INotifyPropertyChanged, IScopeViewModel<IModelDisplayView>, IViewHost<IModelDisplayView>, IPanelViewModel, IModelDisplayPanelViewModel
	{
		private readonly IModelDisplayToolbar m_ToolbarManager;
		private readonly DisplayOptionsController m_EditorOptionsController;

		public ModelDisplayPanelViewModel(Lazy<IModelDisplayView> view, IServiceContainer services, ILoadValidator loadValidator, IModelDisplayToolbar toolbarManager) : base(view, services)
		{
			m_ToolbarManager = toolbarManager;
			m_EditorOptionsController = new DisplayOptionsController(services, true);
			services.Viewports.ExtrudeButtonClicked += Viewports_ExtrudeButtonClicked;
		}

		public IModelDisplayToolbar Toolbar
		{
			get
			{
				return m_ToolbarManager;
			}
		}

		public DisplayOptionsController Controller
		{
			get
			{
				return m_EditorOptionsController;
			}
		}

		public void OnActivated(ModelDisplayScopeActivationParameters args)
		{
			base.OnActivated();
			Toolbar.OnActivated();
			SetActiveViewportRegularDisplay();
			bool isEditor;
			// isEditor is assigned before the && short-circuits, so it stays valid when args is
			// null. The extrude flags are set before RefreshFromViewport so that the controller
			// reads them.
			if ((isEditor = Services.Viewports.ActiveEditor?.Editor != null) && args != null && args.ActivateExtrude)
			{
				Services.Viewports.ActiveEditor.EditorContext.ViewportOptions.ZoomToModelOnNextRender = false;
				Services.Viewports.ActiveEditor.EditorContext.RenderOptions.WasExtrudePreviouslyEnabled = true;
			}

			Controller.RefreshFromViewport();
			if (isEditor)
			{
				Services.Viewports.ActiveEditor.Editor.SetExtrudeButtonState(Controller.Extrude);
			}

			// The 3D switch takes effect only when there is an editor and the parameters ask for
			// it.
			if (isEditor && args != null && args.SwitchToView3D)
			{
				ZoomModelFit3D();
			}
		}

		public override void OnDeactivated()
		{
			base.OnDeactivated();
			Toolbar.OnDeactivated();
			Controller.ResetObjectStates();
			if (Services.Viewports.ActiveEditor?.Editor != null)
			{
				Services.Viewports.ActiveEditor.Editor.SetExtrudeButtonState(false);
			}
		}

		void Viewports_ExtrudeButtonClicked(object sender, MeldaZa.CoreAssets.GUI.DesktopControls.Editor.ToolbarButtonClickEventArgs e)
		{
			// Compares the exact runtime type of the active scope. When the template tab is
			// visible and another scope is active, the click does nothing.
			if (Services.Viewports.ActiveEditor?.ScopeSettings.ActiveScope?.GetType() == typeof(ModelDisplayScope))
			{
				Controller.ExtrudeClickedCommand.Execute(null);
			}
			else if (!Services.GuiController.IsTemplateTabVisible)
			{
				// With no active editor this gives false, so the scope is activated without
				// switching to 3D.
				var is3DView = Services.Viewports.ActiveEditor?.Editor.IsCameraInDefaultPosition() ?? false;
				Services.Commands.ActivateScope.Execute(new ModelDisplayScopeActivationParameters
				{
					ActivateExtrude = true,
					SwitchToView3D = is3DView
				});
			}
		}

		private void ZoomModelFit3D()
		{
			Services.Viewports.ActiveEditor.Editor.ZoomFit3D(null, false, true);

			// We should zoom for second time because the first time zoom doesn't calculate view size correctly.
			Services.Viewports.ActiveEditor.Editor.ZoomFit3D(null, false, true);
		}
	}
}
