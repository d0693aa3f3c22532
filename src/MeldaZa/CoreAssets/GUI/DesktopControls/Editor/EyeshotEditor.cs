using System;
using System.Drawing;
using System.IO;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor
{
    /// <summary>
    /// The model editor control: the Eyeshot workspace with the editor's tools, dynamic input and
    /// renderers (WallEditor is the application's one).
    /// </summary>
    public abstract class EyeshotEditor : Workspace
    {
        private const string FakeEntityTag = "EyeshotEditor.Fake";

        private viewType currentView = viewType.Top;

        /// <summary>The view toolbar's extrude toggle, in the top right corner of the view.</summary>
        private readonly System.Windows.Controls.Primitives.ToggleButton extrudeButton = new()
        {
            Content = "Extrude",
            HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
            VerticalAlignment = System.Windows.VerticalAlignment.Top,
            Margin = new System.Windows.Thickness(4),
            Focusable = false
        };

        private bool ignoreNextMouseUp;

        protected EyeshotEditor(bool flipPlane = false, bool enableHardwareAcceleration = true, bool showViewControls = true)
        {
            DynamicInput = new DynamicInputProvider(this);
            extrudeButton.Click += OnExtrudeToggleClick;
            AddVisualChild(extrudeButton);
        }

        /// <summary>Dynamic input (coordinate boxes next to the cursor) of the editor.</summary>
        public DynamicInputProvider DynamicInput { get; }

        public ITextTextureCache TextTextureCache { get; } = new TextTextureCache();

        /// <summary>Text shown over the viewport while a long operation runs; null or empty when idle.</summary>
        public string BusyText { get; set; }

        public Font BusyMessageFont { get; set; } = new Font(System.Drawing.FontFamily.GenericSansSerif, 12f);

        /// <summary>Whether the control ignores input while <see cref="BusyText"/> is shown.</summary>
        public bool ShouldDisableWhenBusy { get; set; } = true;

        /// <summary>Whether the active tool's overlay is drawn.</summary>
        public bool DrawToolsOverlay { get; set; } = true;

        /// <summary>Colour treated as transparent in exported images.</summary>
        public Color TransparentColorThreshold { get; set; }

        public double DpiScaleY { get; set; } = 1;

        /// <summary>World point of the lower-left corner of the view; null before the view is laid out.</summary>
        public Point3D LowerLeftWorldCoord => ActualWidth > 0 ? ScreenToWorld(new System.Drawing.Point(0, (int)ActualHeight)) : null;

        /// <summary>World point of the upper-right corner of the view; null before the view is laid out.</summary>
        public Point3D UpperRightWorldCoord => ActualWidth > 0 ? ScreenToWorld(new System.Drawing.Point((int)ActualWidth, 0)) : null;

        /// <summary>Last mouse position over the control, in pixels from the top left.</summary>
        public System.Drawing.Point ScreenPosition { get; set; }

        /// <summary>World point on the drawing plane under the mouse.</summary>
        public Point3D PlanePosition => ScreenToWorld(ScreenPosition);

        public bool IgnoreNextMouseDown { get; set; }

        public DateTime IgnoreNextMouseDownTimestamp { get; set; }

        public event EventHandler<ToolbarButtonClickEventArgs> ExtrudeButtonClicked;

        /// <summary>State of the view toolbar's extrude button.</summary>
        public bool ExtrudeButtonChecked { get; private set; }

        public void SetExtrudeButtonState(bool isChecked) => extrudeButton.IsChecked = ExtrudeButtonChecked = isChecked;

        protected void OnExtrudeButtonClicked(ToolbarButtonClickEventArgs e) => ExtrudeButtonClicked?.Invoke(this, e);

        /// <summary>The extrude toggle is the control's only visual child (the control has no template).</summary>
        protected override int VisualChildrenCount => 1;

        protected override System.Windows.Media.Visual GetVisualChild(int index) => extrudeButton;

        /// <summary>
        /// The toggle keeps showing the state the scope sets through SetExtrudeButtonState; its
        /// click only asks for the change.
        /// </summary>
        private void OnExtrudeToggleClick(object sender, System.Windows.RoutedEventArgs e)
        {
            extrudeButton.IsChecked = ExtrudeButtonChecked;
            OnExtrudeButtonClicked(new ToolbarButtonClickEventArgs());
        }

        /// <summary>True while the camera looks at the model from the 2D home view.</summary>
        public bool IsCameraInDefaultPosition() => currentView == ViewHomeView;

        /// <summary>True while the camera looks along the drawing plane (front, rear, left or right view).</summary>
        public bool IsCameraSetSideways() =>
            currentView == viewType.Front || currentView == viewType.Rear || currentView == viewType.Left || currentView == viewType.Right;

        /// <summary>World units per screen pixel at the entity.</summary>
        public double ComputePreciseScreenToWorld(Entity entity) => ComputePreciseScreenToWorld((Point3D)null);

        /// <summary>World units per screen pixel at the point.</summary>
        public double ComputePreciseScreenToWorld(Point3D point) => Camera.ZoomFactor > 0 ? 1.0 / Camera.ZoomFactor : 1.0;

        /// <summary>Whether the screen point (with the given extent around it) lies within the control.</summary>
        public bool IsWithinView(Point3D screenPoint, Size size) =>
            screenPoint.X + size.Width >= 0 && screenPoint.X - size.Width <= ActualWidth &&
            screenPoint.Y + size.Height >= 0 && screenPoint.Y - size.Height <= ActualHeight;

        /// <summary>Draws a text at a screen position (the stand-in renderer draws nothing).</summary>
        public void DrawTextExt(int x, int y, string text, Font font, Color textColor, Color fillColor, ContentAlignment alignment,
            RotateFlipType rotateFlip = RotateFlipType.RotateNoneFlipNone, bool showDuplicateLabelsOverlay = true)
        {
        }

        public void DrawTextExt(int x, int y, string text, Font font, Color textColor, Color fillColor, ContentAlignment alignment,
            bool showDuplicateLabelsOverlay)
        {
        }

        public void DrawTextExt(int x, int y, string text, Font font, Color textColor, Color fillColor, ContentAlignment alignment,
            RotateFlipType rotateFlip, float angle, bool showDuplicateLabelsOverlay = true)
        {
        }

        /// <summary>Sets the 2D home camera.</summary>
        public virtual void ResetCameraParameters()
        {
            currentView = ViewHomeView;
            Camera.Rotation = new Quaternion();
            ZoomFit();
        }

        /// <summary>Extra fit margin (pixels) for content drawn beyond the entities.</summary>
        public virtual int ZoomFitMarginAddition() => 0;

        /// <summary>Turns the camera to the view (when given) and fits the entities.</summary>
        public void ZoomFit3D(viewType? view, bool animate, bool includeMargin)
        {
            if (view != null)
            {
                currentView = view.Value;
            }

            ZoomFitExt(animate, includeMargin);
        }

        /// <summary>Fits the entities, leaving the extra margin when asked.</summary>
        public void ZoomFitExt(bool animate, bool includeMargin = false)
        {
            var margin = Zoom.FitMargin;
            if (includeMargin)
            {
                Zoom.FitMargin = margin + ZoomFitMarginAddition();
            }

            ZoomFit();
            Zoom.FitMargin = margin;
        }

        /// <summary>Fits the workspace: the entities, or the home view when there are none.</summary>
        public void ZoomToWorkspace()
        {
            if (Entities.Count == 0)
            {
                ResetCameraParameters();
                return;
            }

            ZoomFitExt(false, true);
        }

        /// <summary>Fits the box given in one length unit after converting it to the model's unit.</summary>
        public void ZoomToEntity(Point3D min, Point3D max, LengthUnit fromUnit, LengthUnit toUnit)
        {
            double factor = LengthConverter.GetFactor(fromUnit, toUnit);
            currentView = ViewHomeView;
            Camera.Target = (min + max) / 2 * factor;
            double w = Math.Max((max.X - min.X) * factor, 1e-9), h = Math.Max((max.Y - min.Y) * factor, 1e-9);
            double pw = ActualWidth > 0 ? ActualWidth : 1, ph = ActualHeight > 0 ? ActualHeight : 1;
            Camera.ZoomFactor = Math.Min(pw / w, ph / h);
        }

        /// <summary>Keeps the camera target and zoom the same physical size after the length unit changes.</summary>
        public void RecalculateCameraPosition(LengthUnit? fromUnit, LengthUnit toUnit)
        {
            if (fromUnit == null) return;
            double factor = LengthConverter.GetFactor(fromUnit.Value, toUnit);
            Camera.Target = Camera.Target * factor;
            Camera.ZoomFactor /= factor;
        }

        /// <summary>Repaints the view cube and toolbar.</summary>
        public void InvalidateViewControls(bool refresh)
        {
            Invalidate();
        }

        /// <summary>Sets the control size for image export.</summary>
        public virtual void InitBatchImageExport(System.Windows.Size size, bool warmupRender = false)
        {
            Width = size.Width;
            Height = size.Height;
        }

        /// <summary>The export size for a requested size.</summary>
        public Size GetExportSize(Size size) => size;

        /// <summary>The view as PNG bytes of the given size; the callback runs after rendering.</summary>
        public byte[] ExportToPng(Size size, Action afterRender, bool transparentBackground)
        {
            try
            {
                return ToPng(RenderToBitmap(size));
            }
            finally
            {
                afterRender?.Invoke();
            }
        }

        /// <summary>The view as PNG bytes for the reporter; a warm-up render returns nothing.</summary>
        public byte[] ExportToPngForReporter(bool keepImage = true)
        {
            var bitmap = RenderToBitmap();
            return keepImage ? ToPng(bitmap) : null;
        }

        private static byte[] ToPng(Bitmap bitmap)
        {
            using (bitmap)
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>Adds a zero-length line so a fit of an empty editor has something to fit.</summary>
        public void AddFakeEntityIfEmpty()
        {
            if (Entities.Count == 0)
            {
                Entities.Add(new Line(new Point3D(), new Point3D()) { EntityData = FakeEntityTag });
            }
        }

        /// <summary>Adds zero-length lines at two corners so fits include them.</summary>
        public void AddFakeEntitiesAtBoundaryPoints(Point3D bottomLeft, Point3D topRight)
        {
            RemoveFakeBoundaryEntities();
            Entities.Add(new Line(bottomLeft, bottomLeft) { EntityData = FakeEntityTag });
            Entities.Add(new Line(topRight, topRight) { EntityData = FakeEntityTag });
        }

        public void RemoveFakeBoundaryEntities()
        {
            foreach (var entity in Entities.Where(e => Equals(e.EntityData, FakeEntityTag)).ToList())
            {
                Entities.Remove(entity);
            }
        }

        public bool ViewportHasOnlyFakeEntities() => Entities.All(e => Equals(e.EntityData, FakeEntityTag));

        public void ResetActionMode() => ActionMode = actionType.None;

        public void EmptyTextureCache() => TextTextureCache.EmptyCache();

        /// <summary>Whether the mouse is over the view cube or toolbar (none here).</summary>
        public bool IsMouseWithinVisualObjects() => false;

        public void InvalidateCursor()
        {
        }

        public void SetFocusExt() => Focus();

        private EditorContracts.IEditorTool activeTool;

        /// <summary>
        /// The tool that gets this editor's mouse, key, overlay and dynamic input events (null:
        /// none); the scopes' toolbars hand their active tool over. The input opened directly for
        /// the tool before ends as canceled, so its values never reach the new tool.
        /// </summary>
        internal EditorContracts.IEditorTool ActiveTool
        {
            get => activeTool;
            set
            {
                if (DynamicInput.IsOpenDirectly)
                {
                    DynamicInput.HandleKey(System.Windows.Input.Key.Escape);
                }

                activeTool = value;
            }
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            UpdateScreenPosition(e);
            // The clicked viewport takes the keyboard focus, so typed input and keys reach it.
            Focus();
            // The click that activated this viewport is not a tool click.
            if (IgnoreNextMouseDown)
            {
                IgnoreNextMouseDown = false;
                return;
            }

            // While the input opened directly waits, a click commits it, as Enter does; its
            // release is not a tool click either.
            if (DynamicInput.IsOpenDirectly)
            {
                ignoreNextMouseUp = true;
                DynamicInput.HandleKey(System.Windows.Input.Key.Enter);
                return;
            }

            ActiveTool?.HandleMouseDown(e, ScreenPosition, PlanePosition);
        }

        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            UpdateScreenPosition(e);
            if (ignoreNextMouseUp)
            {
                ignoreNextMouseUp = false;
                return;
            }

            if (!DynamicInput.IsOpenDirectly)
            {
                ActiveTool?.HandleMouseUp(e, ScreenPosition, PlanePosition);
            }
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            UpdateScreenPosition(e);
            if (!DynamicInput.IsOpenDirectly)
            {
                ActiveTool?.HandleMouseMove(e, ScreenPosition, PlanePosition);
                // With dynamic input on, the tools leave the repaint after a move to it.
                if (DynamicInput.Config.Enabled)
                {
                    Invalidate();
                }
            }
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Keys typed into the dynamic input reach the tool through its dynamic input handlers.
            if (DynamicInput.HandleKey(e.Key))
            {
                e.Handled = true;
                return;
            }

            var tool = ActiveTool;
            tool?.HandleKeyDown(e);
            // An Escape the input did not take cancels the tool's work in progress, after the tool
            // has seen the key and unless the key ended the tool.
            if (e.Key == System.Windows.Input.Key.Escape && ActiveTool == tool)
            {
                tool?.Cancel();
            }
        }

        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyUp(e);
            ActiveTool?.HandleKeyUp(e);
        }

        protected override void DrawOverlay(DrawSceneParams data)
        {
            base.DrawOverlay(data);
            if (DrawToolsOverlay)
            {
                ActiveTool?.HandleDrawOverlay(data, ScreenPosition, PlanePosition);
            }
        }

        private void UpdateScreenPosition(System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Point position = e.GetPosition(this);
            ScreenPosition = new System.Drawing.Point((int)position.X, (int)position.Y);
        }

        /// <summary>Clears the view state before another project is loaded.</summary>
        public void InitializeBeforeNewProjectLoad()
        {
            Entities.Clear();
            TextTextureCache.EmptyCache();
            BusyText = null;
            ResetCameraParameters();
        }
    }
}
