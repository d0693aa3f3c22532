/*
 * Supplies the model display toolbar, which ModelDisplayPanelViewModel activates and deactivates
 * together with its scope. Its one tool is wrapped once at construction and clears the message bus
 * selection when Escape is released; activating the toolbar activates that wrapper.
 */
namespace ModelDisplayToolbars
{
    using App.Diagrams;
    using CursorTools;
    using EditorContracts;
    using System.ComponentModel;
    using System.Windows.Input;

    internal sealed class ToolbarEscapeKeyHandler : CustomCursorTool
    {
        public ToolbarEscapeKeyHandler(ToolServices services) : base(services)
        {
        }

        public override void HandleKeyUp(KeyEventArgs args)
        {
            // Base key handling runs first for every key, and only Escape adds the selection
            // clearing.
            base.HandleKeyUp(args);
            if (args.Key == Key.Escape)
            {
                this.Services.MessageBus.ClearSelection();
            }
        }
    }

    internal sealed class ToolbarPointingHandler : LoadSelectionToolBase, INotifyPropertyChanged, IActivatableTool, IModelDisplayToolbar
    {
        private readonly ToolWrapper m_PointingWrapper;

        public ToolbarPointingHandler(ToolServices services) : base(services.Viewports, services.MessageBus)
        {
            ToolbarEscapeKeyHandler mouseAndKeyboard = new ToolbarEscapeKeyHandler(services);
            this.m_PointingWrapper = new ToolWrapper(mouseAndKeyboard);
        }

        public ToolWrapper PointingWrapper
        {
            get
            {
                return this.m_PointingWrapper;
            }
        }
        public override void OnActivated()
        {
            base.OnActivated();
            // The wrapper is activated after the base activation, each time with the same instance
            // built in the constructor.
            this.ActivateTool(PointingWrapper);
        }
    }
}
