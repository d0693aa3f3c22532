using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools;
using MeldaZa.Products.Wall.Editor.API;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;

namespace MeldaZa.Products.Wall.Editor.Core.Tools
{
    using static devDept.Eyeshot.Workspace;
    using devDept.Geometry;
    using EditorContracts;

    /// <summary>
    /// Allows child definition on a tool instance
    /// </summary>
    internal abstract class BaseToolWithChildren
        : BaseToolWithCustomCursor
    {
        /// <summary>
        /// List of child tools
        /// </summary>
        private readonly List<IChildWallEditorTool> _childTools = new List<IChildWallEditorTool>();

        /// <inheritdoc/>
        protected BaseToolWithChildren(ToolServices services) : base(services)
        {
        }

        /// <summary>
        /// List of child tools
        /// </summary>
        protected List<IChildWallEditorTool> ChildTools { get { return _childTools; } }

        /// <inheritdoc/>
        protected virtual bool OnDynamicInputCoordinateChanged(DynamicInputCoordinateEventArgs args)
        {
            // The child is looked up afresh on every event, so enabling or disabling a child takes
            // effect on the next event without re-registering it.
            var childTool = GetActiveChildTool();

            childTool?.HandleDynamicInputCoordinateChange(args);

            // True means a child took the change, so the caller can skip its own handling of it.
            return childTool != null;
        }

        /// <inheritdoc/>
        protected bool TryCancelChild()
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                // Only the child is cancelled. True tells the caller a child consumed the cancel,
                // so its own cancel step can be skipped.
                childTool.Cancel();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles drawing for child tools
        /// </summary>
        protected bool TryDrawOverlay(DrawSceneParams drawParams, Point location, Point3D temporaryPointPosition)
        {
            var childTool = GetActiveChildTool();

            // Every Try method follows this pattern: true when the enabled child handled the
            // event, false when no child is enabled and the parent should act.
            if (childTool != null)
            {
                childTool.HandleDrawOverlay(drawParams, location, temporaryPointPosition);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles mouse down for child tools
        /// </summary>
        protected bool TryMouseDown(MouseButtonEventArgs e, Point location, Point3D snappedLocation)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleMouseDown(e, location, snappedLocation);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles validation for child tools
        /// </summary>
        protected bool TryValidateDynamicInput(DynamicInputValueValidationEventArgs args)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleDynamicInputCoordinateValidation(args);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles mouse move for child tools
        /// </summary>
        protected bool TryMouseMove(MouseEventArgs e, Point location, Point3D snappedLocation)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleMouseMove(e, location, snappedLocation);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles mouse up for child tools 
        /// </summary>
        protected bool TryMouseUp(MouseButtonEventArgs e, Point location, Point3D snappedLocation)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleMouseUp(e, location, snappedLocation);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles dynamic input commit for child tools
        /// </summary>
        protected bool TryCommitDynamicInput(DynamicInputCoordinateEventArgs args)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleDynamicInputCoordinateCommited(args);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles Key up
        /// </summary>
        protected bool TryKeyUp(KeyEventArgs e)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleKeyUp(e);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles snap
        /// </summary>
        protected bool TrySnapDynamicInput(DynamicInputCoordinateSnapEventArgs args)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleDynamicInputCoordinateSnapRequested(args);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Used for secondary tools to quicly close automatically when they finish their job
        /// </summary>
        protected bool TryDeactivateChild()
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                // The child stops receiving the parent's events and runs its deactivation. The
                // cast throws InvalidCastException if the enabled child is not an EditorToolBase,
                // so every child put in ChildTools must derive from it.
                childTool.IsEnabled = false;
                ((global::App.Diagrams.EditorToolBase)childTool).OnDeactivated();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles Key down
        /// </summary>
        protected bool TryKeyDown(KeyEventArgs e)
        {
            var childTool = GetActiveChildTool();

            if (childTool != null)
            {
                childTool.HandleKeyDown(e);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a enabled child tool
        /// </summary>
        protected IChildWallEditorTool GetActiveChildTool()
        {
            // Only the first enabled child in list order receives input. Any later enabled child
            // is skipped, so list order decides priority. With no children, or none enabled, this
            // returns null and every Try method returns false.
            return ChildTools.FirstOrDefault(childTool => childTool.IsEnabled);
        }
    }
}
