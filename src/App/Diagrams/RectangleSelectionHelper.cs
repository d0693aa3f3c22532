/*
 * Draws the drag-selection rectangle in a viewport. It flips two mouse points into a
 * bottom-left-origin frame and orders them into min and max corners. It then clamps those corners
 * inside the viewport frame, fills the interior as a blended quad, and traces a stippled border.
 * The blend state is pushed only around the fill, so the outline draws under the state that was
 * active before the call. The filled rectangle is returned to the caller.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.Products.Wall.Editor.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using devDept.Geometry;
using devDept.Graphics;
using CustomEntities;
using Palettes;

namespace App.Diagrams;

internal static class RectangleSelectionHelper
{
    private const blendStateType SelectionBlendState = (blendStateType)1343;

    public static RectangleF DrawSelectionRectangle(Point P1Original,
        Point P2Original, WallEditor ActiveViewport, RenderContextBase p_gfx, IRenderTarget renderTarget)
    {
        // Height in device pixels (logical height times DPI scale), used to flip the incoming Y
        // values so they count upward from the bottom edge.
        int ViewportHeight = (int)(ActiveViewport.ActualHeight*ActiveViewport.DpiScaleY);

        // Coordinates are in CAD style where the bottom-left is the origin.
        Point P1 = new(P1Original.X, ViewportHeight - P1Original.Y);
        Point P2 = new(P2Original.X, ViewportHeight - P2Original.Y);

        // From here on, P1 is the bottom-left corner and P2 the top-right corner, which the
        // one-sided clamps below depend on.
        NormalizeCorners(ref P1, ref P2);

        // The frame is read as x, y, width, height; for example {0, 0, 800, 600} gives maxX 800
        // and maxY 600, so P2 is held to at most (799, 599) and P1 to at least (1, 1).
        int[] ViewFrame = ActiveViewport.ActiveViewport.GetViewFrame();
        int minX = ViewFrame[0];
        int maxY = ViewFrame[1] + ViewFrame[3] - 0;
        int maxX = minX + ViewFrame[2] - 0;
        int minY = ViewFrame[1];

        if (P2.X > maxX - 1)
        {
            P2.X = maxX - 1;
        }

        if (P2.Y > maxY - 1)
        {
            P2.Y = maxY - 1;
        }

        if (P1.X < minX + 1)
        {
            P1.X = minX + 1;
        }

        if (P1.Y < minY + 1)
        {
            P1.Y = minY + 1;
        }

        p_gfx.PushBlendState();
        p_gfx.SetState(SelectionBlendState);

        p_gfx.SetColorWireframe(DrawingConstants.SelectionFillColor, false);
        p_gfx.SetLineSizeExt(DrawingConstants.SelectionLineWidth);
        int width = P2.X - P1.X;
        int height = P2.Y - P1.Y;
        // The fill is inset one pixel from P1 and shrunk by one pixel, so it sits inside the
        // border lines drawn at P1 and P2; for example P1 (10, 20) and P2 (50, 60) give (11, 21,
        // 39, 39).
        RectangleF rect = new RectangleF(P1.X + 1, P1.Y + 1, width - 1, height - 1);
        p_gfx.DrawQuad(rect);

        p_gfx.PopBlendState();

        // Drawn after the pop, so the border uses the caller's blend state rather than the
        // selection one.
        DrawDashedOutline(P1, P2, ActiveViewport, p_gfx);
        renderTarget.EmptyHook();
        return rect;
    }

    /// <summary>
    /// Whichever corner the drag started from, P1 gets the smaller X and Y and P2 the larger; for
    /// example (50, 10) and (10, 40) become (10, 10) and (50, 40).
    /// </summary>
    private static void NormalizeCorners(ref Point P1, ref Point P2)
    {
        int minX = Math.Min(P1.X, P2.X);
        int minY = Math.Min(P1.Y, P2.Y);
        int maxX = Math.Max(P1.X, P2.X);
        int maxY = Math.Max(P1.Y, P2.Y);
        P1.X = minX;
        P1.Y = minY;
        P2.X = maxX;
        P2.Y = maxY;
    }

    private static void DrawDashedOutline(Point P1, Point P2, WallEditor ActiveViewport, RenderContextBase p_gfx)
    {
        p_gfx.SetColorWireframe(DrawingConstants.SelectionBorderColor, false);
        p_gfx.SetLineStipple(1, 3855, ActiveViewport.Viewports[0].Camera);
        p_gfx.EnableLineStipple(true);
        int x1 = P1.X;
        int x2 = P2.X;
        // Under Direct3D the vertical edges move one pixel to the right; Y values are unchanged.
        if (p_gfx.IsDirect3D)
        {
            x1 += 1;
            x2 += 1;
        }

        // Consecutive pairs are the endpoints of the bottom, right, top and left edges.
        List<Point3D> lines = new()
        {
            new Point3D(x1, P1.Y),
            new Point3D(P2.X, P1.Y),
            new Point3D(x2, P1.Y),
            new Point3D(x2, P2.Y),
            new Point3D(x2, P2.Y),
            new Point3D(x1, P2.Y),
            new Point3D(x1, P2.Y),
            new Point3D(x1, P1.Y)
        };
        p_gfx.DrawLines(lines.ToArray());
        // Switched off again so later lines on this context draw solid.
        p_gfx.EnableLineStipple(false);
    }
}
