/*
 * Restraint scope view model that owns two restraint tools, one for linear objects and one for
 * nodal objects, each wrapped so the UI cannot deactivate it. A command switches between tools and
 * records the choice in the active viewport's scope settings. RestoreActiveTool reads that record
 * back, so each viewport returns to its last restraint tool, and falls back to the nodal tool when
 * nothing is stored.
 */
using App.Diagrams;
using EditorContracts;
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace RestraintTools
{
    internal sealed class RestraintScopeViewModel : LoadSelectionToolBase, INotifyPropertyChanged, IActivatableTool, IRestraintScope
    {
        private readonly DelegateCommand _activateRestraintToolCommand;

        public RestraintScopeViewModel(ToolServices services, IRestraintToolCollection assignRestraintToLinearObjectTool, IRestraintPlacementTool assignRestraintToNodalObjectTool) : 
            base(services.Viewports, services.MessageBus)
        {

            // CanDeactivateFromUI is false on both wrappers, so the UI switches between the two
            // tools rather than turning either off.
            AssignRestraintToLinearObjectWrapper = new ToolWrapper((IEditorTool)assignRestraintToLinearObjectTool)
            {
                CanDeactivateFromUI = false
            };

            AssignRestraintToNodalObjectWrapper = new ToolWrapper((IEditorTool)assignRestraintToNodalObjectTool)
            {
                CanDeactivateFromUI = false
            };
            _activateRestraintToolCommand = new DelegateCommand(ActivateRestraintTool);
        }
        #region IRestraintScope 
        public ToolWrapper AssignRestraintToLinearObjectWrapper { get; }

        public ToolWrapper AssignRestraintToNodalObjectWrapper { get; }

        public DelegateCommand ActivateRestraintToolCommand => _activateRestraintToolCommand;
        #endregion

        #region LoadSelectionToolBase
        public override void RestoreActiveTool()
        {
            base.RestoreActiveTool();
            ToolWrapper restraintTool = Viewports.ActiveViewport?.ScopeSettings.LastActiveRestraintsTool;
            // Falls back to the nodal tool when there is no active viewport or no tool recorded
            // for it.
            ToolWrapper newTool = restraintTool ?? AssignRestraintToNodalObjectWrapper;
            ActivateTool(newTool);
            NotifyToolActivated();
        }
        #endregion

        private void ActivateRestraintTool(object value)
        {
            // Re-selecting the active tool, or a parameter that is not a ToolWrapper, does
            // nothing.
            if (value != ActiveTool) {
                if (value is ToolWrapper newTool) {
                    ActivateTool(newTool);
                    if (Viewports.ActiveViewport != null) {
                        // Recorded per viewport so RestoreActiveTool brings back this choice; with
                        // no active viewport the choice is not remembered.
                        Viewports.ActiveViewport.ScopeSettings.LastActiveRestraintsTool = newTool;
                    }
                }
            }
        }
    }
}
