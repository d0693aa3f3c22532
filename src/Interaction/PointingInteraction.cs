/*
 * Wires a pointing tool into a toolbar. PointingInteraction creates one EscapeKeyHandler and wraps
 * it in a ToolWrapper at construction. It then activates that same wrapper each time the toolbar
 * itself is activated.
 */
namespace Interaction
{
    using App.Diagrams;
    using CursorTools;
    using EditorContracts;
    using System.ComponentModel;
    using System.Windows.Input;

    internal sealed class EscapeKeyHandler : CustomCursorTool
    {
        public EscapeKeyHandler(ToolServices services) : base(services)
        {
        }

        public override void HandleKeyUp(KeyEventArgs args)
        {
            // The base handling runs first for every key. After that, only a released Escape also
            // clears the selection through the message bus.
            base.HandleKeyUp(args);
            if (args.Key == Key.Escape)
            {
                this.Services.MessageBus.ClearSelection();
            }
        }
    }

    internal sealed class PointingInteraction : LoadSelectionToolBase, INotifyPropertyChanged, IActivatableTool, IToolbarManager
    {
        private readonly ToolWrapper m_PointingWrapper;

        public PointingInteraction(ToolServices services) : base(services.Viewports, services.MessageBus)
        {
            EscapeKeyHandler mouseAndKeyboard = new EscapeKeyHandler(services);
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
            this.ActivateTool(PointingWrapper);
        }
    }
}
