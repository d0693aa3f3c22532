/*
 * Draws the model's nodes into the editor's nodes layer as stacked circle point clouds. Each
 * update first removes the layer's existing entities, then draws only when nodes are enabled and
 * no deformed contour, extrusion or diagram view is active. Selected nodes are drawn first with
 * the selection color and size and are then removed from the list, so the remaining nodes get the
 * normal color and size. Every cloud is collected into a single list and added to the layer in one
 * call.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Palettes;
using PointComparison;
// ReSharper disable UseObjectOrCollectionInitializer

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    /// <summary>
    /// Holds logic for node rendering.
    /// </summary>
    public sealed class NodeRenderHelper : RenderHelperBase
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public NodeRenderHelper(RenderContext2 context) : base(context)
        {
        }
        #endregion
        #region Partial Functions
        /// <summary>
        /// Clears rendered nodes.
        /// </summary>
        public override void ClearRenderEntities()
        {
            // Every entity whose LayerName matches the nodes layer is removed, which is why
            // UpdateRendering can call this before drawing.
            EnsureNodesLayer();
            Editor.Entities.RemoveWhere(e => e.LayerName == LayerNames.NodesLayer);
        }

        /// <summary>
        /// Renders nodes.
        /// </summary>
        public override void UpdateRendering()
        {
            ClearRenderEntities();

            if (Options.ShowNodes && !IsDeformedContourShown && !Options.Extrude && !Options.ShowDiagrams)
            {
                var toDisplayEntities = new List<CustomPointCloud>();
                var nodes = Context.Model.Nodes.ToList();
                // The selection holds positions in Model.Nodes, so nodes are matched by index; the
                // list must be taken in the same order the selection refers to.
                var selectedNodes = nodes.Where((node, index) => Context.Selection.Nodes.Contains(index)).ToList();

                var nodeSelectionSize = LoadRenderExtensions.SelectedNodePixelSize(Context);
                
                if (Context.Selection.Nodes.Any())
                {
                    RenderNodes(
                        selectedNodes,
                        Settings.SelectionColor,
                        DrawingConstants.SelectionColor,
                        nodeSelectionSize,
                        toDisplayEntities);

                    // Dropping the selected nodes here stops them from being drawn a second time
                    // in the normal color below.
                    nodes.RemoveMatching(selectedNodes);
                }

                var nodeSize = LoadRenderExtensions.NodePixelSize(Context);

                this.RenderNodes(
                    nodes, 
                    Context.ObjectsSettings.NodesColor.Convert(), 
                    DrawingConstants.AxisColorZ, 
                    nodeSize, 
                    toDisplayEntities);

                this.AddNewEntitiesToLayer(toDisplayEntities, LayerNames.NodesLayer);
            }
        }

        /// <summary>
        /// Draws one group of nodes as up to three clouds at the same X and Y: a full-size circle
        /// in the overlay color, an optional white circle, and a fill circle in the given color.
        /// The inner circles are 2 pixels smaller, so a size of 10 leaves an overlay ring about 1
        /// pixel wide around an 8 pixel fill. An empty list adds nothing.
        /// </summary>
        private void RenderNodes(List<Node> nodes, Color color, Color ovelayingColor, float size, List<CustomPointCloud> entities)
        {
            if (!nodes.Any())
            {
                return;
            }

            var points = nodes.Select(n => new Point3D(n.Location.X, n.Location.Y, DrawingConstants.NodeOffset)).ToArray();

            var pointCloud = new CustomPointCloud(points.Length, size, CustomPointCloud.natureType.Circle) { VisualOrder = DrawingConstants.NodeOffset };
            pointCloud.Color = ovelayingColor;
            pointCloud.ColorMethod = colorMethodType.byEntity;
            pointCloud.Vertices = points;

            entities.Add(pointCloud);

            // For a fill color that is not fully opaque, such as alpha 128, a white disk is placed
            // under it so the fill blends with white rather than with the overlay color.
            if (color.A != 255)
            {
                points = nodes.Select(n => new Point3D(n.Location.X, n.Location.Y, DrawingConstants.NodeOffsetLarge)).ToArray();

                pointCloud = new CustomPointCloud(points.Length, size - 2, CustomPointCloud.natureType.Circle) { VisualOrder = DrawingConstants.NodeOffsetLarge };
                pointCloud.Color = System.Drawing.Color.White;
                pointCloud.ColorMethod = colorMethodType.byEntity;
                pointCloud.Vertices = points;

                entities.Add(pointCloud);
            }

            Point3D[] points2 = nodes.Select(n => new Point3D(n.Location.X, n.Location.Y, DrawingConstants.NodeOffsetExtraLarge)).ToArray();

            // The fill circle is added last, with its own depth offset and visual order.
            pointCloud = new CustomPointCloud(points2.Length, size - 2, CustomPointCloud.natureType.Circle)
            {
                VisualOrder = DrawingConstants.NodeOffsetExtraLarge,
                Color = color,
                ColorMethod = colorMethodType.byEntity,
                Vertices = points2
            };

            entities.Add(pointCloud);
        }

        #endregion
        #region Core Functions
        /// <summary>
        /// The nodes layer is created only when HasLayer reports it missing.
        /// </summary>
        private void EnsureNodesLayer()
        {
            if (!HasLayer(LayerNames.NodesLayer))
            {
                EnsureLayer(LayerNames.NodesLayer);
            }
        }
        #endregion
    }
}
