using System.Windows.Input;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using static devDept.Eyeshot.Workspace;
using Point = System.Drawing.Point;

namespace EditorContracts
{
    /// <summary>
    /// A tool of the model editor: receives the editor's mouse, keyboard, overlay drawing and
    /// dynamic input events while it is active.
    /// </summary>
    internal interface IEditorTool
    {
        /// <summary>
        /// Abandons the operation in progress.
        /// </summary>
        void Cancel();

        void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition);

        void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition);

        void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition);

        void HandleDrawOverlay(DrawSceneParams data, Point screenPosition, Point3D planePosition);

        void HandleKeyDown(KeyEventArgs args);

        void HandleKeyUp(KeyEventArgs args);

        void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args);

        void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args);

        void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args);

        void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args);
    }
}
