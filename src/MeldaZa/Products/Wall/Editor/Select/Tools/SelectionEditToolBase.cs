using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Services;
using Palettes;

namespace MeldaZa.Products.Wall.Editor.Select.Tools
{
    /// <summary>
    /// Base of the selection scope's editing tools (move, copy, mirror, merge, split, align, vertex
    /// and stiffener edits): the point input, snapping, prompts and overlay drawing they share.
    /// </summary>
    internal abstract class SelectionEditToolBase : EditorToolBase
    {
        protected SelectionEditToolBase(ToolServices services)
            : base(services)
        {
        }

        protected ISettingsManager Settings => Services.SettingsManager;

        /// <summary>
        /// True when the button is not the tool's (right button, middle button for panning); a
        /// right click cancels the tool, as its callers expect.
        /// </summary>
        protected virtual bool TryHandleMouseButton(MouseButtonEventArgs args)
        {
            if (args.ChangedButton == MouseButton.Right)
            {
                Cancel();
            }

            return args.ChangedButton != MouseButton.Left;
        }

        /// <summary>
        /// Shows the prompt at the cursor and opens absolute dynamic input.
        /// </summary>
        protected void StartDynamicInput(string prompt, bool enabled, bool displayOnly, bool showInputBoxes)
        {
            StartDynamicInput(prompt, enabled, displayOnly, showInputBoxes, DynamicInputMode.Regular);
        }

        /// <summary>
        /// Shows the prompt and opens dynamic input relative to the last input point.
        /// </summary>
        protected void StartRelativeDynamicInput(string prompt, bool enabled, bool displayOnly, bool showInputBoxes)
        {
            StartDynamicInput(prompt, enabled, displayOnly, showInputBoxes, DynamicInputMode.Relative);
        }

        /// <summary>
        /// Drops the typed value and the tool's temporary drawing.
        /// </summary>
        protected void ResetDynamicInput()
        {
            if (Editor == null)
            {
                return;
            }

            Editor.DynamicInput.SetInputValue(null);
            Editor.DynamicInput.Config.Active = false;
            Editor.Invalidate();
        }

        /// <summary>
        /// Snaps the point; with ortho on, it is first kept on the horizontal or vertical through
        /// the base point.
        /// </summary>
        protected Point3D GetPointUsedForMotion(SnapMode snapMode, Point3D point, Point3D basePoint = null)
        {
            return SnapWithOrtho(EditorContext, Settings, snapMode, point, basePoint);
        }

        internal static Point3D SnapWithOrtho(EditorContext2 editorContext, ISettingsManager settings, SnapMode snapMode, Point3D point, Point3D basePoint)
        {
            if (point == null || editorContext == null)
            {
                return point;
            }

            var ortho = new OrthoController { IsOrthoActive = basePoint != null && settings.OrthoEnabled, BasePoint = basePoint };
            var snapped = editorContext.Snapping.SnapWithOrtho(editorContext.RenderOptions, snapMode, ortho, point)?.SnappedPoint;
            if (snapped != null)
            {
                return new Point3D(snapped.X, snapped.Y);
            }

            var result = new Point3D(point.X, point.Y);
            ortho.ApplyConstraintsOnPosition(result);
            return result;
        }

        /// <summary>
        /// Draws a dashed line between two world points over the scene.
        /// </summary>
        protected void DrawDashLine(Point3D start, Point3D end)
        {
            DrawDashLine(Editor, start, end);
        }

        internal static void DrawDashLine(WallEditor editor, Point3D start, Point3D end)
        {
            if (editor == null || start == null || end == null)
            {
                return;
            }

            var renderContext = editor.renderContext;
            renderContext.SetColorWireframe(DrawingConstants.LineColor, false);
            renderContext.SetLineStipple(1, 0xF0F, editor.Viewports[0].Camera);
            renderContext.EnableLineStipple(true);
            renderContext.DrawLine(editor.WorldToScreen(start), editor.WorldToScreen(end));
            renderContext.EnableLineStipple(false);
        }

        /// <summary>
        /// Draws a marker at a world point over the scene.
        /// </summary>
        protected void DrawPoint(Point3D point, Color color, float size, Point3D offset = null)
        {
            if (point != null)
            {
                DrawPoints(new[] { offset == null ? point : new Point3D(point.X + offset.X, point.Y + offset.Y) }, color, size);
            }
        }

        protected void DrawPoints(IEnumerable<Point3D> points, Color color, float size)
        {
            DrawPoints(Editor, points, color, size);
        }

        internal static void DrawPoints(WallEditor editor, IEnumerable<Point3D> points, Color color, float size)
        {
            if (editor == null)
            {
                return;
            }

            var renderContext = editor.renderContext;
            renderContext.SetPointSize(size);
            renderContext.SetColorWireframe(color);
            renderContext.DrawPoints(editor.WorldToScreen(points.Where(p => p != null).ToArray()));
        }

        /// <summary>
        /// Marks a snapped or typed point.
        /// </summary>
        protected void DrawSnapPoint(Point3D point, bool highlighted = false)
        {
            DrawPoint(point, highlighted ? DrawingConstants.SelectedNodeColor : DrawingConstants.NewColor, 7f);
        }

        private void StartDynamicInput(string prompt, bool enabled, bool displayOnly, bool showInputBoxes, DynamicInputMode mode)
        {
            if (Editor == null)
            {
                return;
            }

            var input = Editor.DynamicInput;
            input.SetPrompt(prompt);
            input.Config.Enabled = enabled && Settings.DynamicInput.Enabled;
            input.Config.EnableDisplayOnly = displayOnly;
            input.Config.ShowInputBoxes = showInputBoxes;
            input.Config.Mode = mode;
        }
    }
}
