/*
 * Toolbar view model for the stiffener scope's two tools, solid and null stiffener. Each tool is
 * wrapped in a ToolWrapper for binding, and one command proxy activates whichever wrapper it is
 * given. Refresh updates the wrapper properties for both buttons. RestoreActiveTool re-runs that
 * command with the wrapper last used in the active viewport, falling back to the solid tool.
 */
using System.ComponentModel;
using System.Windows.Input;
using App.Diagrams;
using EditorSupport;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using ViewportState;

namespace StiffenerTools
{
    internal sealed class StiffenerToolViewModel : LoadSelectionToolBase, INotifyPropertyChanged, IActivatableTool, IScopeToolSet
    {
        private readonly ToolWrapper _solidStiffenerToolWrapper;
        private readonly ToolWrapper _nullStiffenerToolWrapper;
        private readonly IDelegateCommandProxy _activateStiffenerToolCommand;

        public StiffenerToolViewModel(ViewportManager viewportManager, IWallEditorEvents editorEvents,
            IStiffenerTool solidStiffenerTool, IStiffenerDefinitionEditor nullStiffenerTool) : base(viewportManager, editorEvents)
        {
            // The injected interfaces are cast to IEditorTool, so a tool that does not also
            // implement it throws InvalidCastException here.
            _solidStiffenerToolWrapper = new ToolWrapper((IEditorTool)solidStiffenerTool);
            _nullStiffenerToolWrapper = new ToolWrapper((IEditorTool)nullStiffenerTool);
            // The proxy is created empty here; what it runs is not set in this class.
            _activateStiffenerToolCommand = new DelegateCommandProxy();
        }

        public ToolWrapper SolidStiffenerToolWrapper => _solidStiffenerToolWrapper;

        public ToolWrapper NullStiffenerToolWrapper => _nullStiffenerToolWrapper;

        public IDelegateCommandProxy ActivateStiffenerToolCommand => _activateStiffenerToolCommand;

        /// <summary>
        /// Tells the toolbar that both tool buttons' states may have changed.
        /// </summary>
        public void Refresh()
        {
            RefreshWrapperProperties(SolidStiffenerToolWrapper);
            RefreshWrapperProperties(NullStiffenerToolWrapper);
        }

        public override void RestoreActiveTool()
        {
            base.RestoreActiveTool();
            // Null when there is no active viewport or no stiffener tool stored for it, in which
            // case the solid stiffener tool is activated.
            var lastActiveTool = Viewports.ActiveViewport?.ScopeSettings.LastActiveStiffenersTool;
            var tool = lastActiveTool ?? SolidStiffenerToolWrapper;
            ((ICommand)ActivateStiffenerToolCommand).Execute(tool);
        }
    }
}
