// Stand-in for devDept Eyeshot: Viewport, Camera, Grid, coordinate-system icon, view cube and toolbar of
// the viewport control; they keep their settings and draw nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Eyeshot
{
    /// <summary>
    /// Viewport, camera, grid, coordinate-system icon, view cube and toolbar objects that only hold
    /// settings; none of them draws anything, unlike Eyeshot, where they are rendered in the
    /// viewport.
    /// </summary>
    public class Camera
    {
        public enum perspectiveFitType
        {
            Quick,
            Accurate,
        }

        public Point3D Location { get; set; } = new Point3D(0, 0, 100);
        public Point3D Target { get; set; } = new Point3D();
        public double Distance { get; set; } = 100;
        public Quaternion Rotation { get; set; } = new Quaternion();
        public projectionType ProjectionMode { get; set; } = projectionType.Orthographic;

        /// <summary>Pixels per world unit of the top-view projection used by Workspace.WorldToScreen.</summary>
        public double ZoomFactor { get; set; } = 1;
    }

    public class Viewport
    {
        public Camera Camera { get; } = new Camera();
        public List<Grid> Grids { get; } = new List<Grid>();
        public Size Size { get; set; }
        public CoordinateSystemIcon CoordinateSystemIcon { get; set; } = new CoordinateSystemIcon();
        public ViewCubeIcon ViewCubeIcon { get; } = new ViewCubeIcon();
        public ToolBar ToolBar { get; } = new ToolBar();

        /// <summary>The viewport frame (left, bottom, width, height) in pixels.</summary>
        public int[] GetViewFrame() => new[] { 0, 0, Size.Width, Size.Height };
    }

    public class Grid : IDisposable
    {
        public bool Visible { get; set; } = true;
        public bool AlwaysBehind { get; set; }
        public bool AutoSize { get; set; } = true;
        public bool AutoStep { get; set; } = true;
        public int MajorLinesEvery { get; set; } = 10;
        public int MaxNumberOfLines { get; set; } = 1000;
        public double Step { get; set; } = 10;
        public Point2D Min { get; set; } = new Point2D(-100, -100);
        public Point2D Max { get; set; } = new Point2D(100, 100);

        /// <summary>
        /// Empty here, so no grid lines appear, whereas Eyeshot's grid draws its lines when
        /// rendered.
        /// </summary>
        protected virtual void OnRender(RenderContextBase renderContext, Viewport viewport)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class CoordinateSystemIcon
    {
        protected object osLabelAxisX;
        protected object osLabelAxisY;
        protected object osLabelAxisZ;
        protected object osLabelOrigin;

        public CoordinateSystemIcon() { }

        public CoordinateSystemIcon(Color labelColor, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, Transformation transformation)
            : this(labelColor, labelColor, labelColor, labelColor, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, size, transformation, true) { }

        public CoordinateSystemIcon(Font labelFont, Color labelColorName, Color labelColorX, Color labelColorY, Color labelColorZ, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, Transformation transformation, bool lighting)
            : this(labelColorName, labelColorX, labelColorY, labelColorZ, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, size, transformation, lighting)
        {
            LabelFont = labelFont;
        }

        public CoordinateSystemIcon(Color labelColorName, Color labelColorX, Color labelColorY, Color labelColorZ, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, bool lighting)
            : this(labelColorName, labelColorX, labelColorY, labelColorZ, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, size, new Identity(), lighting) { }

        public CoordinateSystemIcon(Color labelColorName, Color labelColorX, Color labelColorY, Color labelColorZ, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, Transformation transformation, bool lighting)
        {
            LabelColor = labelColorName;
            LabelColorX = labelColorX;
            LabelColorY = labelColorY;
            LabelColorZ = labelColorZ;
            ArrowColorX = arrowColorX;
            ArrowColorY = arrowColorY;
            ArrowColorZ = arrowColorZ;
            LabelOrigin = labelOrigin;
            LabelAxisX = labelAxisX;
            LabelAxisY = labelAxisY;
            LabelAxisZ = labelAxisZ;
            Visible = visible;
            Position = position;
            Size = size;
            Transformation = transformation;
            Lighting = lighting;
        }

        public CoordinateSystemIcon(CoordinateSystemIcon another)
            : this(another.LabelColor, another.LabelColorX, another.LabelColorY, another.LabelColorZ, another.ArrowColorX, another.ArrowColorY, another.ArrowColorZ,
                   another.LabelOrigin, another.LabelAxisX, another.LabelAxisY, another.LabelAxisZ, another.Visible, another.Position, another.Size, another.Transformation, another.Lighting)
        {
            LabelFont = another.LabelFont;
        }

        public bool Visible { get; set; } = true;
        public Font LabelFont { get; set; }
        public Color LabelColor { get; set; }
        public Color LabelColorX { get; set; }
        public Color LabelColorY { get; set; }
        public Color LabelColorZ { get; set; }
        public Color ArrowColorX { get; set; }
        public Color ArrowColorY { get; set; }
        public Color ArrowColorZ { get; set; }
        public string LabelOrigin { get; set; }
        public string LabelAxisX { get; set; }
        public string LabelAxisY { get; set; }
        public string LabelAxisZ { get; set; }
        public coordinateSystemPositionType Position { get; set; }
        public int Size { get; set; } = 37;
        public Transformation Transformation { get; set; } = new Identity();
        public bool Lighting { get; set; }

        /// <summary>Applies the icon's label font to its labels; there is no renderer, so nothing to update.</summary>
        protected static void UpdateLabelFont(CoordinateSystemIcon icon)
        {
        }

        /// <summary>
        /// Creates no labels in this stub, whereas Eyeshot builds the axis and origin labels of the
        /// icon here.
        /// </summary>
        protected virtual void CreateLabels(RenderContextBase renderContext, Point3D posLabelAxisX, string textAxisX, Point3D posLabelAxisY, string textAxisY, Point3D posLabelAxisZ, string textAxisZ, Point3D posLabelOrigin, string textOrigin, Viewport viewport, ContentAlignment originNameAlignment = ContentAlignment.BottomLeft)
        {
        }
    }

    public class ViewCubeIcon
    {
        public bool Visible { get; set; } = true;
    }

    public class ToolBar
    {
        public bool Visible { get; set; } = true;
    }

    public class ToolBarButton
    {
        public enum styleType
        {
            PushButton,
            ToggleButton,
            Separator,
        }

        public styleType StyleMode { get; set; }

        /// <summary>
        /// Draws nothing here, unlike Eyeshot, which paints the button's image.
        /// </summary>
        protected virtual void DrawImage(System.Drawing.Graphics g, Workspace workspace, int x, int y, int width, int height)
        {
        }
    }
}
