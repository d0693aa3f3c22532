using App.Diagrams;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using Palettes;

namespace MeldaZa.Products.Wall.Editor.Core.Tools
{
    /// <summary>
    /// Base of the tools that show their own mouse cursor over the editor.
    /// </summary>
    internal abstract class BaseToolWithCustomCursor : EditorToolBase
    {
        protected BaseToolWithCustomCursor(ToolServices services)
            : base(services)
        {
        }

        /// <summary>
        /// Sets the tool's cursor on the editor; the default keeps the editor's cursor.
        /// </summary>
        protected virtual void UpdateCursor()
        {
        }

        protected DrawingHelper DrawingHelper => ActiveViewport?.DrawingHelper;

        /// <summary>
        /// True when the mouse is over the active viewport's editor; otherwise the editor is
        /// redrawn first when <paramref name="forceInvalidateView"/> asks for it.
        /// </summary>
        protected bool IsViewportUnderCursor(bool forceInvalidateView)
        {
            bool isUnderCursor = Editor != null && Editor.IsMouseOver;
            if (!isUnderCursor && forceInvalidateView)
                Editor?.Invalidate();
            return isUnderCursor;
        }

        /// <summary>Draws a small square marker around the snapped or hovered point.</summary>
        protected void DrawSnapItem(Point3D point)
        {
            if (point == null || Editor == null)
                return;
            var screen = Editor.WorldToScreen(point);
            const double half = 4;
            var context = Editor.renderContext;
            context.SetColorWireframe(DrawingConstants.HoverColor);
            context.DrawLineStrip(new[]
            {
                new Point3D(screen.X - half, screen.Y - half), new Point3D(screen.X + half, screen.Y - half),
                new Point3D(screen.X + half, screen.Y + half), new Point3D(screen.X - half, screen.Y + half),
                new Point3D(screen.X - half, screen.Y - half),
            });
        }
    }
}
