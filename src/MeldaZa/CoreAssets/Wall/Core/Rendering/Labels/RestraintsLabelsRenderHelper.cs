/*
 * Draws the support and spring labels of nodes and the support labels of linear objects as
 * screen-space text over the wall view. Render first reads the label font, color and a size factor
 * into fields through GetModelSettings. It then picks nodes and linear objects with the two Filter
 * overloads and passes each one to a Draw method. Each Draw method prefers a pending temporary
 * assignment's label over the stored one, computes size-scaled pixel offsets, and calls
 * RenderText, which turns those offsets into world units at the anchor before projecting and
 * drawing. GetModelSettings must run before any Draw call, because the fields it fills drive the
 * font and the offsets.
 */
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Converter = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Labels
{
    /// <summary>
    /// Makes the rendering of the restraints labels
    /// </summary>
    public sealed class RestraintsLabelsRenderHelper : WallLabelsRenderHelperBase
    {
        private Font _labelFont;
        private ObjectsSettings _objectsSettings;
        /// <summary>
        /// Combined size factor set by GetModelSettings; it multiplies the base pixel offsets of
        /// every label drawn here.
        /// </summary>
        private float _scale;
        /// <summary>
        /// Initial value only; GetModelSettings overwrites it with the settings' label size on each
        /// Render.
        /// </summary>
        private float _generalLabelSize = 8f;
        private Color _generalLabelColor = Color.Black;

        /// <summary>
        /// Creates a new instance of <see cref="RestraintsLabelsRenderHelper"/>
        /// </summary>
        public RestraintsLabelsRenderHelper(RenderContext2 modelContext) : base(modelContext)
        {
        }

        /// <inheritdoc/>
        public override void Render()
        {
            base.Render();
            // && binds tighter than ||, so drawing stops when nodes and stiffeners are both
            // hidden, when restraint labels are off, or in extrude, mesh or results views. This
            // return comes before the blend state push, so no pop is owed.
            if (!Options.ShowNodes && !Options.ShowStiffeners
                || !Options.ShowRestraintsLabels
                || IsExtrudeOrMeshOrResults)
                return;

            GetModelSettings();
            Context.PushBlendState();
            Context.SetState(blendStateType.ScreenSpaceOverlay);

            // Nodes and their screen points are built as parallel lists, with the points projected
            // in one batch call; the loop below relies on both lists sharing the same index.
            var nodes = ModelContext.Model.Nodes.Where(Filter).ToList();
            var screenPointsOfNodes = Editor.WorldToScreen(nodes.Select(x => Converter.ConvertD3D(x.Location)).ToArray()).ToList();

            var showSprings = Options.ShowSprings;
            var showSupports = Options.ShowSupports;
            var showStiffeners = Options.ShowStiffeners;
            var showNodes = Options.ShowNodes;

            if (Options.ShowRestraintsLabels)
            {
                // Cached for the Draw methods, which read their per-kind label colors from it.
                _objectsSettings = ModelContext.ObjectsSettings;
                if (showNodes)
                {
                    for (var index = 0; index < nodes.Count; index++)
                    {
                        // Nodes whose projected point falls outside the viewport are skipped
                        // before any label lookup.
                        if (!Editor.IsWithinView(screenPointsOfNodes[index], Size.Empty))
                            continue;
                        var node = nodes[index];
                        if (showSprings)
                        {
                            DrawNodeSpringsLabels(node);
                        }

                        if (showSupports)
                        {
                            DrawNodeSupportLabel(node);
                        }
                    }
                }

                // Linear object supports are drawn only when stiffeners and supports are both
                // shown, and unlike nodes they are not culled to the viewport.
                if (showStiffeners & showSupports)
                {
                    var linearObjects = ModelContext.Model.LinearObjects.Where(Filter);
                    foreach (var linearObject in linearObjects)
                    {
                        DrawLinearElementSupportLabel(linearObject);
                    }
                }
            }

            // Restores the blend state pushed before drawing; only the path that pushed reaches
            // this line.
            Context.PopBlendState();
        }

        /// <summary>
        /// A node qualifies when it has a stored support or spring label, or a pending temporary
        /// support or spring assignment keyed by its id.
        /// </summary>
        private bool Filter(INode node) => DefinitionsHelper.HasSupportOrSpringLabel(node)
                    || ModelContext.TemporaryAssignments.NodeSupportAssignments.GetValue(node.Id) != null
                    || ModelContext.TemporaryAssignments.NodeSpringsAssignments.GetValue(node.Id) != null;

        /// <summary>
        /// Linear objects are looked up in the temporary stiffener support table by their
        /// assignments' id, not by an id of their own.
        /// </summary>
        private bool Filter(ILinearObject node) =>
            DefinitionsHelper.HasSupportLabel(node)
            || ModelContext.TemporaryAssignments.StiffenerSupportAssignments.GetValue(node.Assignments.Id) !=
            null;

        private void RenderText(Point3D point,
            ContentAlignment alignment, RotateFlipType textRotation,
            string texts, Color color, int xOffsetPixels = 0, int yOffsetPixels = 0)
        {
            // The cached texture serves only to measure the text; if none can be produced, nothing
            // is drawn.
            var textTexture = Editor.TextTextureCache.GetOrCreate(Editor, texts, _labelFont, _generalLabelColor,
                Color.Transparent, ContentAlignment.BottomLeft, textRotation);
            if (textTexture == null)
                return;
            // Pixel offsets become world offsets through the world size of one pixel at the
            // anchor. For example, an x offset of 10 px, a 40 px wide texture and 0.5 units per
            // pixel move X by (10 + 20) * 0.5 = 15 units. Width / 2 is integer division.
            var scale = Editor.ComputePreciseScreenToWorld(point);
            point.X += (xOffsetPixels + textTexture.Size.Width / 2) * scale;
            point.Y += yOffsetPixels * scale;
            var textPoint = (Point2D)Editor.WorldToScreen(point);
            var x = (int)textPoint.X;
            var y = (int)textPoint.Y;
            Editor.DrawTextExt(x, y, texts, _labelFont,
                color, Color.Transparent, alignment, textRotation);
        }

        private void GetModelSettings()
        {
            var settings = ModelContext.GeneralSettings;
            _generalLabelSize = settings.LabelsSize;
            _generalLabelColor = EyeshotHelper.Convert(settings.LabelsColor);
            _labelFont = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, _generalLabelSize);
            // Both percentages multiply, so a global size of 100 and a restraints size of 50 give
            // a factor of 0.5, which halves every label offset.
            _scale = (float)((ModelContext.GeneralSettings.GlobalLoadsAndRestraintSize / 100.0) * (Options.RestraintsSize / 100.0));
        }

        private void DrawNodeSupportLabel(INode node)
        {
            var nodeSupportColor = ConvertLabelColor(_objectsSettings.NodalSupportsColor);
            var labelSupport = ModelContext.TemporaryAssignments.NodeSupportAssignments.GetValue(node.Id);
            // A pending temporary assignment's label takes precedence over the node's stored
            // support label.
            var nodeSupport = labelSupport != null ? labelSupport.Label : node.NodeAssignments.SupportLabel;
            if (String.IsNullOrWhiteSpace(nodeSupport))
                return;
            var scale = LoadRenderExtensions.NodePixelSize(ModelContext);
            // Offsets are truncated to whole pixels. With a factor of 1 and a node size of 10, dx
            // = (int)(7 + 5) = 12 and dy = 14.
            var dx = (int)((7f * _scale) + scale / 2);
            var dy = (int)(14f * _scale);
            Point3D node3dLocation = Converter.ConvertD3D(node.Location);
            RenderText(node3dLocation, ContentAlignment.MiddleCenter, RotateFlipType.Rotate180FlipX, nodeSupport, nodeSupportColor, dx, dy);
        }

        private void DrawLinearElementSupportLabel(ILinearObject stiffener)
        {
            var supportsColor = ConvertLabelColor(_objectsSettings.LinearSupportsColor);
            // The temporary lookup uses the assignments' id, matching the linear object Filter
            // overload.
            var linearObjectSupport = ModelContext.TemporaryAssignments.StiffenerSupportAssignments.GetValue(stiffener.Assignments.Id);
            var support = linearObjectSupport != null ? linearObjectSupport.Label : stiffener.Assignments.SupportLabel;
            if (String.IsNullOrWhiteSpace(support))
                return;
            var scale = LoadRenderExtensions.StiffenerPixelWidth(ModelContext);
            var dx = (int)(5f * _scale);
            // The y offset is negative and also subtracts half the stiffener width: a factor of 1
            // and a width of 6 give dx = 5 and dy = -14 - 3 = -17.
            var dy = (int)(-14f * _scale - scale / 2);
            var begin = Converter.ConvertD3D(stiffener.StartPoint);
            var end = Converter.ConvertD3D(stiffener.EndPoint);
            var vector = Vector3D.Subtract(end, begin);
            // The label anchors at the midpoint of the segment between start and end.
            var point = begin + vector * 0.5;
            RenderText(point, ContentAlignment.MiddleCenter, RotateFlipType.Rotate180FlipX, support, supportsColor, dx, dy);
        }

        private void DrawNodeSpringsLabels(INode node)
        {
            var nodeSpringsColor = ConvertLabelColor(_objectsSettings.SpringsColor);
            var springDefinition = ModelContext.TemporaryAssignments.NodeSpringsAssignments.GetValue(node.Id);
            string nodeSpring = springDefinition != null ? springDefinition.Label : node.NodeAssignments.SpringLabel;
            // Only null or empty labels are skipped here, whereas the support methods also skip
            // whitespace-only labels.
            if (String.IsNullOrEmpty(nodeSpring))
                return;

            var scale = LoadRenderExtensions.NodePixelSize(ModelContext);
            double dx = DrawingConstants.ViewCubeMargin + scale / 2;
            double dy = DrawingConstants.ViewCubeSize + scale / 2;
            // The base length is the diagonal whose sides are the view cube margin and size, each
            // widened by half the node size. Scaled by the size factor, it gives pixel offsets of
            // (l, -0.8 l), so a length of 50 at factor 1 yields 50 and -40.
            var span = Math.Sqrt(dx * dx + dy * dy);
            var l = span * _scale;
            var point = new Point3D(l, -0.8 * l);
            Point3D node3dLocation = Converter.ConvertD3D(node.Location);
            RenderText(node3dLocation, ContentAlignment.MiddleCenter, RotateFlipType.Rotate180FlipX, nodeSpring, nodeSpringsColor, (int)point.X, (int)point.Y);
        }
    }
}
