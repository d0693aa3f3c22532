/*
 * Editor scope for loads, titled with the localized loads string. Its panel view model, panel view
 * and view-created flag all come from the injected loads panel view model. Activation and
 * deactivation run the base scope first and then notify that panel view model.
 */
using App.Diagrams;

using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;

using EditorSupport;

using EditorContracts;

using WallInfrastructure;

namespace App.LoadsEditor;

  internal sealed class LoadsEditorScope : EditorScope, IEditorScope, ILoadsEditorScope
  {
    private readonly ILoadsPanelViewModel loadsToolbar;
    public LoadsEditorScope(IWallProjectContext project, ILoadsPanelViewModel loadsToolbar) : base(Strings.StringLoads, project) => this.loadsToolbar = loadsToolbar;
    public override IPanelViewModel PanelViewModel => loadsToolbar;
    public override IPanelView PanelView => loadsToolbar.View;
    public override bool IsPanelViewCreated => loadsToolbar.IsViewCreated;
    public override void Activate(ScopeActivationParameters p)
    {
      base.Activate(p);
      PanelViewModel.OnActivated();
    }
    public override void Deactivate(ScopeActivationParameters p)
    {
      base.Deactivate(p);
      PanelViewModel.OnDeactivated();
    }
  }
