/*
 * Results toolbar with two tool wrappers, contours and diagrams. Both are enabled only while the
 * solver state is Solved. It records, per viewport, which tool the user activated last, and if it
 * becomes active with no tool chosen it falls back to contours.
 */
using System;
using System.ComponentModel;
using App.Diagrams;
using EditorSupport;
using EditorContracts;
using Telerik.Windows.Controls;

namespace Toolbars
{
    internal sealed class ResultsToolbar : LoadSelectionToolBase, INotifyPropertyChanged, IActivatableTool, IResultsToolbar
    {
        private ISolverController _solverController;

        public ResultsToolbar(ToolServices services, ISolverController solverController, IContoursPointingTool contoursTool, IDiagramsPointingTool diagramsTool)
            : base(services.Viewports, services.MessageBus)
        {
            ActivateCommand = new DelegateCommand(OnActivateCommand, OnActivateCommandCanExecute);

            // The pointing tools are cast to IEditorTool; an implementation without that interface
            // throws InvalidCastException here.
            ContoursWrapper = new ToolWrapper((IEditorTool)contoursTool);
            DiagramsWrapper = new ToolWrapper((IEditorTool)diagramsTool);

            _solverController = solverController;
            _solverController.StateChanged += OnSolverStateChanged;
        }

        public DelegateCommand ActivateCommand { get; private set; }

        public ToolWrapper ContoursWrapper { get; private set; }

        public ToolWrapper DiagramsWrapper { get; private set; }

        private void OnSolverStateChanged(object sender, EventArgs e)
        {
            // Any state other than Solved disables both tools, because results exist only after a
            // solve.
            if (_solverController.State != SolverState.Solved)
            {
                ContoursWrapper.IsEnabled = false;
                DiagramsWrapper.IsEnabled = false;
                return;
            }

            ContoursWrapper.IsEnabled = true;
            DiagramsWrapper.IsEnabled = true;
        }

        protected override void ActivateWrapper(object parameter)
        {
            base.ActivateWrapper(parameter);

            // Calls itself with ContoursWrapper so that a toolbar activated with no tool shows
            // contours.
            if (IsActive && ActiveTool == null)
            {
                ActivateWrapper(ContoursWrapper);
            }
        }

        private void OnActivateCommand(object obj)
        {
            // Choosing the tool that is already active does nothing.
            if (obj != ActiveTool)
            {
                if (obj is ToolWrapper wrapper)
                {
                    wrapper.IsSelected = true;

                    ActivateTool(wrapper);

                    if (Viewports.ActiveViewport != null)
                    {
                        // ResultsPanelsViewModel.OnActivated reads this back to restore the tool
                        // when the scope is activated again.
                        Viewports.ActiveViewport.ScopeSettings.LastActiveResultsTool = wrapper;
                    }
                }
            }
        }

        private bool OnActivateCommandCanExecute(object obj)
        {
            return true;
        }
    }
}
