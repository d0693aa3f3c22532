using System.Windows.Input;
using devDept.Geometry;

namespace App.Diagrams;

/// <summary>
/// The helpers of the tools that place loads or objects with a click or a dragged rectangle:
/// cursor, command prompt, snapping and the drag threshold.
/// </summary>
internal abstract partial class EditorToolBase
{
    /// <summary>
    /// Takes a point given by a click or by dynamic input; true when the tool used it.
    /// </summary>
    public virtual bool CommitPoint(Point3D point, bool fromCoordinateInput = false)
    {
        LastInputPoint = point;
        return point != null;
    }

    /// <summary>
    /// Shows the tool's cursor over the editor.
    /// </summary>
    protected void SetCustomCursorData(Cursor cursor)
    {
        if (Editor != null)
        {
            Editor.Cursor = cursor;
        }
    }

    /// <summary>
    /// Gives the editor back its default cursor.
    /// </summary>
    protected void ResetCustomCursor()
    {
        SetCustomCursorData(null);
    }

    /// <summary>
    /// True when a model editor viewport is active, so the tool can act on the event.
    /// </summary>
    protected bool ShouldHandleMouseEvent(bool isButtonEvent) => HandledMouseEvent();

    /// <summary>
    /// True when an earlier handler already consumed the mouse button event.
    /// </summary>
    protected static bool IsMouseEventHandled(MouseButtonEventArgs args)
    {
        return args == null || args.Handled;
    }

    /// <summary>
    /// True when the pointer moved off the press point, so the gesture is a drag, not a click:
    /// on screen the points lie farther apart than the system's minimum drag distance.
    /// </summary>
    protected bool ExceedsDragThreshold(Point3D start, Point3D current)
    {
        if (start == null || current == null || Editor == null)
        {
            return false;
        }

        var startScreen = Editor.WorldToScreen(start);
        var currentScreen = Editor.WorldToScreen(current);
        return IsBeyondTolerance(startScreen.X, currentScreen.X, System.Windows.SystemParameters.MinimumHorizontalDragDistance) ||
            IsBeyondTolerance(startScreen.Y, currentScreen.Y, System.Windows.SystemParameters.MinimumVerticalDragDistance);
    }

    /// <summary>
    /// Shows the command prompt of the tool in the dynamic input.
    /// </summary>
    protected void SetCommandStatus(string prompt, bool showPrompt, bool clearInput, bool followPointer)
    {
        Editor?.DynamicInput.SetPrompt(showPrompt ? prompt : null);
    }

    /// <summary>
    /// Snaps the point to the model and the grid by the given modes; null when nothing is near.
    /// </summary>
    protected Point3D TrySnap(SnapMode mode, Point3D point)
    {
        var options = ActiveViewport?.EditorContext.RenderOptions;
        if (point == null || Snapping == null || options == null)
        {
            return null;
        }

        return Snapping.SnapPoint2D(options, mode, new Point2D(point.X, point.Y))?.SnappedPoint;
    }

    /// <summary>
    /// The point the pointer stands for after snapping (the point itself when nothing snaps).
    /// </summary>
    protected Point3D ApplyOrthoLock(SnapMode mode, Point3D point)
    {
        return TrySnap(mode, point) ?? point;
    }

    /// <summary>
    /// Places the dynamic input boxes at the typed position.
    /// </summary>
    protected void DrawDynamicInputCrosshair(Point3D position)
    {
        if (position != null)
        {
            Editor?.DynamicInput.SetWindowPosition(position);
        }
    }

    /// <summary>
    /// Draws the line from the last committed point to the given position.
    /// </summary>
    protected void DrawLineFromPreviousPoint(Point3D position)
    {
        var previous = LastInputPoint;
        if (previous == null || position == null || ActiveViewport == null)
        {
            return;
        }

        ActiveViewport.DrawingHelper.DrawMoveIndicator(Editor.WorldToScreen(previous), Editor.WorldToScreen(position),
            System.Drawing.Color.Gray, 0, 1, 1);
    }
}
