/*
 * Lets the load editor switch among four load placement tools. The constructor wraps the uniform
 * area, linear area, line and point load tools in ToolWrapper objects, which are exposed as
 * properties for binding. A command takes the wrapper to switch to as its parameter. Running it
 * passes that wrapper to the inherited ActivateTool and stores it on the active viewport's scope
 * settings. When the selector itself is activated, it calls RestoreActiveTool after base
 * activation.
 */
using App.Diagrams;
using EditorSupport;
using EditorContracts;
using Telerik.Windows.Controls;
using ViewportState;

namespace LoadEditorTools
{
    internal sealed class LoadTypeSelectorTool : LoadSelectionToolBase, System.ComponentModel.INotifyPropertyChanged, IActivatableTool, ILoadToolHost
    {
        private readonly ToolWrapper uniformAreaLoadWrapper;
        private readonly ToolWrapper linearAreaLoadWrapper;
        private readonly ToolWrapper lineLoadWrapper;
        private readonly ToolWrapper pointLoadWrapper;

        private readonly Telerik.Windows.Controls.DelegateCommand activateLoadTypeCommand;

        public LoadTypeSelectorTool(ViewportManager viewports, IUniformAreaLoadTool uniformAreaLoadTool, ILinearAreaLoadTool linearAreaLoadTool, ILineLoadTool lineLoadTool, IPointLoadTool pointLoadTool, IWallEditorEvents editorEvents)
            : base(viewports, editorEvents)
        {
            uniformAreaLoadWrapper = new ToolWrapper((IEditorTool)uniformAreaLoadTool);
            linearAreaLoadWrapper = new ToolWrapper((IEditorTool)linearAreaLoadTool);
            lineLoadWrapper = new ToolWrapper((IEditorTool)lineLoadTool);
            pointLoadWrapper = new ToolWrapper((IEditorTool)pointLoadTool);
            // The can-execute callback always returns true, so the command is never disabled, and
            // ActivateLoadType does all the filtering.
            activateLoadTypeCommand = new DelegateCommand(ActivateLoadType, CanActivateLoadType);
        }


        public ToolWrapper UniformAreaLoadWrapper => uniformAreaLoadWrapper;
        public ToolWrapper LinearAreaLoadWrapper => linearAreaLoadWrapper;
        public ToolWrapper LineLoadWrapper => lineLoadWrapper;
        public ToolWrapper PointLoadWrapper => pointLoadWrapper;
        public DelegateCommand ActivateLoadTypeCommand => activateLoadTypeCommand;

        public override void OnActivated()
        {
            base.OnActivated();
            RestoreActiveTool();
        }

        private bool CanActivateLoadType(object parameter) => true;

        private void ActivateLoadType(object parameter)
        {
            // This is a reference comparison, so passing the wrapper that is already ActiveTool
            // does nothing. A parameter that is not a ToolWrapper fails the cast below and is also
            // ignored.
            if (parameter != (object)ActiveTool)
            {
                var loadTypeWrapper = parameter as ToolWrapper;
                if (loadTypeWrapper != null)
                {
                    ActivateTool(loadTypeWrapper);
                    // The choice is remembered per viewport only when one is active. With no
                    // active viewport the tool still switches, but nothing is stored.
                    if (Viewports.ActiveViewport != null)
                    {
                        Viewports.ActiveViewport.ScopeSettings.LastActiveLoadsTool = loadTypeWrapper;
                    }
                }
            }
        }
    }
}
