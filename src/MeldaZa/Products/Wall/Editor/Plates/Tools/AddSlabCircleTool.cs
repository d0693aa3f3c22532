/*
 * Hosts three circle-drawing tools and passes everything through to whichever one is selected. The
 * constructor fills Tools in a fixed order. SelectedTool switches between entries, and Activate
 * enables the chosen one, falling back to the first entry. Every editor event, and Cancel, is
 * forwarded to that child alone; with no child chosen they all do nothing.
 */
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Localizer;
using SlabTools;
using Telerik.Windows.Data;
using static devDept.Eyeshot.Workspace;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    /// <summary>
    /// The circle plate tool of the plates toolbar: offers the three ways to draw a circle (by
    /// diameter, by centre and radius, through three points) and passes every editor event to the
    /// chosen one, which is the only one enabled while this tool is active.
    /// </summary>
    internal sealed class AddSlabCircleTool : EditorToolBase, ICircleSlabTool
    {
        /// <summary>
        /// Null until set through SelectedTool or defaulted by Activate.
        /// </summary>
        private CircleToolViewModel _selectedTool;

        public AddSlabCircleTool(ToolServices services, IToggleableTool byDiameterTool, ICircleByRadiusSlabTool byRadiusTool,
            ICircleByThreePointsSlabTool byThreePointsTool)
            : base(services)
        {
            // The diameter tool comes first and so is the default; it is stored through a cast, so
            // the object passed must also implement IToolbarHost or construction throws
            // InvalidCastException.
            Tools = new RadObservableCollection<CircleToolViewModel>
            {
                new CircleToolViewModel { Name = Strings.StringDrawCircleByDiameter, Tool = (IToolbarHost)byDiameterTool },
                new CircleToolViewModel { Name = Strings.StringSpecifyRadius, Tool = byRadiusTool },
                new CircleToolViewModel { Name = Strings.StringSpecifyLastPoint, Tool = byThreePointsTool }
            };
        }

        public RadObservableCollection<CircleToolViewModel> Tools { get; }

        /// <summary>
        /// Choosing another way disables the former one; while this tool is active the new one is
        /// enabled at once.
        /// </summary>
        public CircleToolViewModel SelectedTool
        {
            get => _selectedTool;
            set
            {
                // Reassigning the current entry changes nothing, so it is not re-enabled.
                if (_selectedTool == value)
                {
                    return;
                }

                // The former child is disabled even when this tool is inactive.
                if (_selectedTool?.Tool != null)
                {
                    _selectedTool.Tool.IsEnabled = false;
                }

                _selectedTool = value;
                // When inactive, the new choice stays disabled until OnActivated enables it.
                if (IsActive)
                {
                    Activate();
                }
            }
        }

        private IToolbarHost Child => _selectedTool?.Tool;

        /// <summary>
        /// Enables the chosen way (the first one when none is chosen).
        /// </summary>
        public void Activate()
        {
            // With an empty Tools list nothing is chosen and nothing is enabled.
            _selectedTool ??= Tools.FirstOrDefault();
            if (Child != null)
            {
                Child.IsEnabled = true;
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            Activate();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Deactivating disables the child but keeps it selected, so the next activation
            // enables the same one.
            if (Child != null)
            {
                Child.IsEnabled = false;
            }
        }

        /// <summary>
        /// Cancel goes only to the child; the base Cancel is not run.
        /// </summary>
        public override void Cancel() => Child?.Cancel();

        /// <summary>
        /// The forwarders below do not call the base handlers, so all event handling is left to the
        /// child.
        /// </summary>
        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition) =>
            Child?.HandleMouseDown(args, screenPosition, planePosition);

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition) =>
            Child?.HandleMouseUp(args, screenPosition, planePosition);

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition) =>
            Child?.HandleMouseMove(args, screenPosition, planePosition);

        public override void HandleDrawOverlay(DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition) =>
            Child?.HandleDrawOverlay(data, screenPosition, planePosition);

        public override void HandleKeyDown(KeyEventArgs args) => Child?.HandleKeyDown(args);

        public override void HandleKeyUp(KeyEventArgs args) => Child?.HandleKeyUp(args);

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args) =>
            Child?.HandleDynamicInputCoordinateChange(args);

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args) =>
            Child?.HandleDynamicInputCoordinateCommited(args);

        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args) =>
            Child?.HandleDynamicInputCoordinateValidation(args);

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args) =>
            Child?.HandleDynamicInputCoordinateSnapRequested(args);
    }
}
