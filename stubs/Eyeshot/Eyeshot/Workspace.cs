// Stand-in for devDept Eyeshot: the viewport control (WorkspaceBase/Workspace) as a plain WPF control that
// keeps its document state (entities, layers, blocks, materials, camera, viewports) and renders nothing
// (a repaint request runs the overlay pass, which draws nothing); image export gives a blank bitmap.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Eyeshot
{
    public enum viewType
    {
        Top,
        Bottom,
        Front,
        Rear,
        Left,
        Right,
        Isometric,
        Trimetric,
        Dimetric,
        Axonometric,
        Axonometric1,
        Lat3Dy,
        Other,
    }

    public enum actionType
    {
        None,
        SelectByPick,
        SelectByBox,
        Pan,
        Rotate,
        Zoom,
    }

    public enum coordinateSystemPositionType
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight,
    }

    public enum zoomStyleType
    {
        AtCursorLocation,
        AtScreenCenter,
    }

    public enum projectionType
    {
        Perspective,
        Orthographic,
    }

    public class EyeshotException : Exception
    {
        public EyeshotException(string message) : base(message) { }
    }

    /// <summary>Render context of the stand-in: no renderer, every call does nothing.</summary>
    internal sealed class NullRenderContext : RenderContextBase
    {
    }

    public abstract class WorkspaceBase : System.Windows.Controls.Control, IDisposable
    {
        private readonly RenderContextBase context = new NullRenderContext();

        /// <summary>
        /// The background is transparent and drawn, so the control receives mouse events and its
        /// context menu over its whole area.
        /// </summary>
        protected WorkspaceBase()
        {
            Background = System.Windows.Media.Brushes.Transparent;
        }

        public RenderContextBase renderContext => context;

        public bool IsDisposed { get; private set; }

        public bool HandleCreated { get; private set; }

        public bool IsHardwareAccelerated => false;

        public void CreateControl() => HandleCreated = true;

        public void RemoveMessageFilter()
        {
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background, null, new System.Windows.Rect(RenderSize));
        }
    }

    public class Workspace : WorkspaceBase
    {
        public class DrawSceneParams
        {
        }

        public class CameraMoveEventArgs : EventArgs
        {
        }

        public Workspace()
        {
            Viewports.Add(new Viewport());
        }

        /// <summary>
        /// The one viewport covers the whole control, so its size follows the control's. A fit done with
        /// no size is done again, with its margin, when the control gets one; a fitted view is kept.
        /// </summary>
        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            ActiveViewport.Size = new Size((int)sizeInfo.NewSize.Width, (int)sizeInfo.NewSize.Height);
            if (pendingFitMargin is int margin && ActualWidth > 0 && ActualHeight > 0) ZoomFit(margin);
        }

        /// <summary>Margin of the last fit, while it was done with no size (null once a fit had a size).</summary>
        private int? pendingFitMargin;

        public EntityList Entities { get; } = new EntityList();
        public LayerKeyedCollection Layers { get; } = new LayerKeyedCollection();
        public BlockKeyedCollection Blocks { get; } = new BlockKeyedCollection();
        public MaterialKeyedCollection Materials { get; } = new MaterialKeyedCollection();
        public TextStyleKeyedCollection TextStyles { get; } = new TextStyleKeyedCollection();
        public List<Label> Labels { get; } = new List<Label>();
        public List<Viewport> Viewports { get; } = new List<Viewport>();
        public Viewport ActiveViewport => Viewports[0];
        public Camera Camera => ActiveViewport.Camera;
        public ZoomSettings Zoom { get; } = new ZoomSettings();
        public BackfaceSettings Backface { get; } = new BackfaceSettings();
        public actionType ActionMode { get; set; }

        /// <summary>View of the 2D home command.</summary>
        public viewType ViewHomeView { get; set; } = viewType.Top;

        /// <summary>View of the 3D home command.</summary>
        public viewType ViewHome3DView { get; set; } = viewType.Isometric;

        /// <summary>Camera rotation of the 3D home command.</summary>
        public Quaternion ViewHome3DRotation { get; set; } = new Quaternion();

        /// <summary>The view cube is not drawn, so there is nothing to flip.</summary>
        public void FlipViewCubeOrientation()
        {
        }

        public bool KeepSceneUpright { get; set; }

        /// <summary>Lower corner of the bounding box of the visible entities (from UpdateBoundingBox).</summary>
        public Point3D BoundingBoxMin { get; private set; } = new Point3D();

        /// <summary>Upper corner of the bounding box of the visible entities (from UpdateBoundingBox).</summary>
        public Point3D BoundingBoxMax { get; private set; } = new Point3D();

        public event EventHandler<CameraMoveEventArgs> CameraMoveBegin;
        public event EventHandler<CameraMoveEventArgs> CameraMoveEnd;
        public event EventHandler ViewFitted;

        protected virtual void OnCameraMoveBegin(CameraMoveEventArgs e) => CameraMoveBegin?.Invoke(this, e);
        protected virtual void OnCameraMoveEnd(CameraMoveEventArgs e) => CameraMoveEnd?.Invoke(this, e);

        private bool drawingOverlay;

        /// <summary>
        /// Nothing is drawn here: a request for a repaint of a shown (loaded) control runs the
        /// overlay pass once, as the control's paint does, so the overlay code runs; a repaint
        /// asked for from inside the pass does nothing.
        /// </summary>
        public void Invalidate()
        {
            if (drawingOverlay || !IsLoaded)
            {
                return;
            }

            drawingOverlay = true;
            try
            {
                DrawOverlay(new DrawSceneParams());
            }
            finally
            {
                drawingOverlay = false;
            }
        }

        public void PaintBackBufferAndSwapBuffers()
        {
        }

        public void CompileUserInterfaceElements()
        {
        }

        public void AdjustNearAndFarPlanes()
        {
        }

        public void SetFocus(object target)
        {
            Focus();
        }

        public void SetFocus()
        {
            Focus();
        }

        protected virtual void DrawOverlay(DrawSceneParams data)
        {
        }

        protected virtual void ClearBackground(DrawSceneParams data)
        {
        }

        public void UpdateBoundingBox()
        {
            Entities.UpdateBoundingBox();
            var boxes = Entities.Where(e => e.Visible && e.BoxMin != null && e.BoxMax != null).ToList();
            if (boxes.Count == 0)
            {
                BoundingBoxMin = new Point3D();
                BoundingBoxMax = new Point3D();
                return;
            }
            BoundingBoxMin = new Point3D(boxes.Min(e => e.BoxMin.X), boxes.Min(e => e.BoxMin.Y), boxes.Min(e => e.BoxMin.Z));
            BoundingBoxMax = new Point3D(boxes.Max(e => e.BoxMax.X), boxes.Max(e => e.BoxMax.Y), boxes.Max(e => e.BoxMax.Z));
        }

        /// <summary>Centres the camera on the entities' bounding box and scales it to fill the control.</summary>
        public void ZoomFit() => ZoomFit(Zoom.FitMargin);

        private void ZoomFit(int margin)
        {
            pendingFitMargin = ActualWidth > 0 && ActualHeight > 0 ? (int?)null : margin;
            UpdateBoundingBox();
            var min = BoundingBoxMin;
            var max = BoundingBoxMax;
            Camera.Target = (min + max) / 2;
            double w = Math.Max(max.X - min.X, 1e-9), h = Math.Max(max.Y - min.Y, 1e-9);
            double pw = ActualWidth > 0 ? ActualWidth : 1, ph = ActualHeight > 0 ? ActualHeight : 1;
            Camera.ZoomFactor = Math.Min(pw / w, ph / h) * (1 - 2 * margin / 100.0);
            ViewFitted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Screen position of a world point (top view, orthographic): pixels from the left and from the
        /// bottom of the control, with the camera target at the centre; Z is kept as depth.
        /// </summary>
        public Point3D WorldToScreen(Point3D p)
        {
            double s = Camera.ZoomFactor;
            return new Point3D((p.X - Camera.Target.X) * s + ActualWidth / 2,
                               (p.Y - Camera.Target.Y) * s + ActualHeight / 2,
                               p.Z);
        }

        public Point3D[] WorldToScreen(IList<Point3D> points) => points.Select(WorldToScreen).ToArray();

        public Point3D[] WorldToScreen(Point3D[] points) => points.Select(WorldToScreen).ToArray();

        /// <summary>The world point (on the Z = 0 plane) under a screen position, inverse of WorldToScreen.</summary>
        public Point3D ScreenToWorld(System.Drawing.Point screen)
        {
            double s = Camera.ZoomFactor;
            return new Point3D((screen.X - ActualWidth / 2) / s + Camera.Target.X,
                               (ActualHeight - screen.Y - ActualHeight / 2) / s + Camera.Target.Y);
        }

        /// <summary>Indices of the visible entities whose bounding box, on screen, lies within a few pixels of the point.</summary>
        public int[] GetAllEntitiesUnderMouseCursor(System.Drawing.Point mousePosition, bool firstOnly)
        {
            const double tolerance = 5;
            var result = new List<int>();
            for (int i = 0; i < Entities.Count; i++)
            {
                var e = Entities[i];
                if (!e.Visible) continue;
                if (e.BoxMin == null) e.UpdateBox();
                if (e.BoxMin == null || e.BoxMax == null) continue;
                var a = WorldToScreen(e.BoxMin);
                var b = WorldToScreen(e.BoxMax);
                double y = ActualHeight - mousePosition.Y;
                if (mousePosition.X >= Math.Min(a.X, b.X) - tolerance && mousePosition.X <= Math.Max(a.X, b.X) + tolerance
                    && y >= Math.Min(a.Y, b.Y) - tolerance && y <= Math.Max(a.Y, b.Y) + tolerance)
                {
                    result.Add(i);
                    if (firstOnly) break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Finds the mesh triangle under the screen point (top view). Returns 1 and the world point on the
        /// triangle and its index when one is hit, otherwise 0.
        /// </summary>
        public double FindClosestTriangle(Mesh mesh, System.Drawing.Point mousePosition, out Point3D point, out int triangleIndex)
        {
            point = null;
            triangleIndex = -1;
            double x = mousePosition.X, y = ActualHeight - mousePosition.Y;
            for (int i = 0; i < mesh.Triangles.Length; i++)
            {
                var t = mesh.Triangles[i];
                Point3D p1 = mesh.Vertices[t.V1], p2 = mesh.Vertices[t.V2], p3 = mesh.Vertices[t.V3];
                Point3D a = WorldToScreen(p1), b = WorldToScreen(p2), c = WorldToScreen(p3);
                double d = (b.Y - c.Y) * (a.X - c.X) + (c.X - b.X) * (a.Y - c.Y);
                if (d == 0) continue;
                double l1 = ((b.Y - c.Y) * (x - c.X) + (c.X - b.X) * (y - c.Y)) / d;
                double l2 = ((c.Y - a.Y) * (x - c.X) + (a.X - c.X) * (y - c.Y)) / d;
                double l3 = 1 - l1 - l2;
                if (l1 < 0 || l2 < 0 || l3 < 0) continue;
                point = new Point3D(l1 * p1.X + l2 * p2.X + l3 * p3.X, l1 * p1.Y + l2 * p2.Y + l3 * p3.Y, l1 * p1.Z + l2 * p2.Z + l3 * p3.Z);
                triangleIndex = i;
                return 1;
            }
            return 0;
        }

        /// <summary>No renderer here: a blank (white) bitmap of the control's size.</summary>
        public Bitmap RenderToBitmap()
        {
            return RenderToBitmap(new Size(Math.Max(1, (int)ActualWidth), Math.Max(1, (int)ActualHeight)));
        }

        /// <summary>No renderer here: a blank (white) bitmap of the given size.</summary>
        public Bitmap RenderToBitmap(Size size)
        {
            var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(Color.White);
            return bitmap;
        }

        private BackgroundWorker worker;

        public bool IsBusy => worker != null && worker.IsBusy;

        /// <summary>Runs the work unit's DoWork on a background worker, then its WorkCompleted (or WorkFailed).</summary>
        public void StartWork(WorkUnit workUnit)
        {
            if (IsBusy) throw new EyeshotException("A work unit is already running.");
            worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
            worker.DoWork += (s, e) => workUnit.DoWork((BackgroundWorker)s, e);
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error != null) workUnit.WorkFailed(e.Error);
                else if (!e.Cancelled) workUnit.WorkCompleted(this);
            };
            worker.RunWorkerAsync();
        }

    }

    public class ZoomSettings
    {
        public int FitMargin { get; set; }
        public Camera.perspectiveFitType PerspectiveFitMode { get; set; }
        public double Speed { get; set; } = 1;
        public zoomStyleType ZoomStyle { get; set; }
    }

    public class BackfaceSettings
    {
        public Color Color { get; set; } = Color.Gray;
    }
}
