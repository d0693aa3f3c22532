/*
 * Toolbar view model for the three node tools. Each tool is wrapped in a ToolWrapper that cannot
 * be deactivated from the UI, and a command switches between them. Activation restores the node
 * tool last chosen in the active viewport, defaulting to the single-node tool. Each switch made
 * through the command stores the choice back into that viewport's scope settings.
 */
using App.Diagrams;


using EditorContracts;

using Telerik.Windows.Controls;

namespace App.NodeTools;

  internal sealed class NodeToolsViewModel : LoadSelectionToolBase, IActivatableTool, NodesToolbar
  {
    public NodeToolsViewModel(ToolServices services, INodeTool singleNodeTool, ILinearNodesTool multipleNodesTool, ICircularNodesTool circularNodesTool) : base(services.Viewports, services.MessageBus)
    {
      AddSingleNodeWrapper = new ToolWrapper(singleNodeTool) { CanDeactivateFromUI = false };
      AddMultipleNodesWrapper = new ToolWrapper(multipleNodesTool) { CanDeactivateFromUI = false };
      AddCircularNodesWrapper = new ToolWrapper(circularNodesTool) { CanDeactivateFromUI = false };
      ActivateNodesToolCommand = new DelegateCommand(ExecuteActivateNodesTool);
    }

    /// <inheritdoc />
    public ToolWrapper AddSingleNodeWrapper { get; }

    /// <inheritdoc />
    public ToolWrapper AddMultipleNodesWrapper { get; }

    /// <inheritdoc />
    public ToolWrapper AddCircularNodesWrapper { get; }

    /// <inheritdoc />
    public DelegateCommand ActivateNodesToolCommand { get; }

    public override void OnActivated()
    {
      base.OnActivated();
      // With no active viewport, or no stored choice, the single-node wrapper is used.
      ToolWrapper lastSelectedTool = Viewports.ActiveViewport?.ScopeSettings.LastActiveNodesTool;
      ToolWrapper tool = lastSelectedTool ?? AddSingleNodeWrapper;
      ActivateTool(tool);
      RefreshAllProperties();
    }

    private void ExecuteActivateNodesTool(object o)
    {
      // Selecting the already active tool does nothing, and an argument that is not a ToolWrapper
      // is ignored.
      if (o != ActiveTool && o is ToolWrapper toolWrapper)
      {
        ActivateTool(toolWrapper);
        // This line reads ActiveViewport with a null check, like OnActivated.
        if (Viewports.ActiveViewport is { } activeViewport)
          activeViewport.ScopeSettings.LastActiveNodesTool = toolWrapper;
      }
    }
  }
