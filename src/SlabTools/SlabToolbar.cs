using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using Telerik.Windows.Controls;

namespace SlabTools
{
    using App.Diagrams;
    using EditorContracts;
    using MeldaZa.Products.Wall.Editor;
    using MeldaZa.Products.Wall.Editor.Plates.Tools;
    using MeldaZa.Products.Wall.ViewModels.Dto;

    /// <summary>
    /// Straight and circular slab tools view model
    /// </summary>
    internal sealed partial class SlabToolbar : LoadSelectionToolBase, INotifyPropertyChanged, ToolbarControl, IActivatableTool
    {
        private readonly ToolWrapper _rectangleWrapper;
        private readonly ToolWrapper _circleWrapper;
        private readonly ToolWrapper _polygonWrapper;
        private readonly ICircleToolHost _circleTool;
        private readonly DelegateCommand _activatePlatesToolCommand;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="services"> Services provider </param>
        /// <param name="addSlabRectangleTool"> Tool used to add rectangular slabs </param>
        /// <param name="addSlabCircleTool"> Tool used to add circular slabs </param>
        /// <param name="addSlabPolygonTool"> Tool used to add polygonal slabs </param>
        /// <param name="rectangleTool"></param>
        /// <param name="addCircleSlabWrapper"></param>
        /// <param name="polygonSlabWrapper"></param>
        public SlabToolbar(ToolServices services, IRectangleToolHost addSlabRectangleTool,
            ICircleSlabTool addSlabCircleTool, IPolygonSlabTool addSlabPolygonTool, IToggleableTool rectangleTool,
            ICircleByRadiusSlabTool addCircleSlabWrapper, ICircleByThreePointsSlabTool polygonSlabWrapper)
            : base(services.Viewports, services.MessageBus)
        {
            // Only this argument is checked for null. A null rectangleTool, addCircleSlabWrapper
            // or polygonSlabWrapper throws NullReferenceException in the assignments below
            // instead.
            _circleTool = addSlabCircleTool ?? throw new ArgumentNullException(nameof(addSlabCircleTool));
            _rectangleWrapper = new ToolWrapper(addSlabRectangleTool){CanDeactivateFromUI=false};
            _circleWrapper = new ToolWrapper(addSlabCircleTool){CanDeactivateFromUI=false};
            _polygonWrapper = new ToolWrapper(addSlabPolygonTool){CanDeactivateFromUI=false};
            // AddCircleSlabWrapper reads _circleWrapper, so these assignments must stay after it
            // is created; placed earlier they would store null.
            rectangleTool.Wrapper = AddCircleSlabWrapper;
            rectangleTool.Toolbar = this;
            addCircleSlabWrapper.Wrapper = AddCircleSlabWrapper;
            addCircleSlabWrapper.Toolbar = this;
            polygonSlabWrapper.Wrapper = AddCircleSlabWrapper;
            polygonSlabWrapper.Toolbar = this;
            _activatePlatesToolCommand = new DelegateCommand(ActivatePlatesTool);
        }

        /// <summary>
        /// <see cref="ToolWrapper"/> used to add slabs with a rectangular contour
        /// </summary>
        public ToolWrapper AddRectangleSlabWrapper { get { return _rectangleWrapper; } }

        /// <summary>
        /// <see cref="ToolWrapper"/> used to add slabs with a circular contour
        /// </summary>
        public ToolWrapper AddCircleSlabWrapper { get { return _circleWrapper; } }

        /// <summary>
        /// <see cref="ToolWrapper"/> used to add slabs with a irregular contour
        /// </summary>
        public ToolWrapper AddPolygonSlabWrapper { get { return _polygonWrapper; } }

        /// <summary>
        /// Command to select to Plates tool
        /// </summary>
        public DelegateCommand ActivatePlatesToolCommand { get { return _activatePlatesToolCommand; } }

        public ICircleToolHost CircleTool
        {
            get
            {
                return _circleTool;
            }
        }

        /// <inheritdoc/>
        public override void OnActivated()
        {
            base.OnActivated();
            
            // Each activation resets the circle choice to the first entry; with an empty Tools
            // list it becomes null.
            CircleTool.SelectedTool = CircleTool.Tools.FirstOrDefault();
            
            // This is null when there is no active viewport or it has no remembered tool; either
            // way the rectangle tool is used.
            var lastMouseDownTool = Viewports.ActiveViewport?.ScopeSettings.LastActivePlatesTool;

            var activeTool = lastMouseDownTool ?? AddRectangleSlabWrapper;
            
            ActivateTool(activeTool);
            
            RefreshSelectionState();
        }

        /// <summary>
        /// Activates the Add Slab button
        /// </summary>
        /// <param name="param">ToolWrapper</param>
        private void ActivatePlatesTool(object param)
        {
            // Clicking the tool that is already active does nothing, so it is neither activated
            // again nor stored again.
            if (param != ActiveTool)
            {
                // A null or non-ToolWrapper parameter is ignored.
                if (param is ToolWrapper wrapper)
                {
                    ActivateTool(wrapper);
                    // The choice is stored per viewport, so the next OnActivated in that viewport
                    // restores this tool instead of the rectangle default.
                    if (Viewports.ActiveViewport != null)
                    {
                        Viewports.ActiveViewport.ScopeSettings.LastActivePlatesTool = wrapper;
                    }
                }
            }
        }
    }
}
