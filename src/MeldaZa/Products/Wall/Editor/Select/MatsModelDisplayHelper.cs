/*
 * Draws the selection overlay in the editor: outlines of selected slabs, selected linear objects
 * as stiffeners, and selected nodes, with each drawer receiving the same point.
 * DrawSelectionMarkers draws slabs first, then linear objects, then nodes, so nodes are painted
 * over the outlines. Node markers are projected from world to screen coordinates and drawn with
 * point size 5 in the configured nodes color. DrawPoints applies the same styling to any array of
 * world points.
 */
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using devDept.Eyeshot.Entities;
using System;
using System.Linq;
using MeldaZa.Products.Wall.Editor.Plates;
using devDept.Eyeshot;
using devDept.Graphics;
using devDept.Geometry;
using App.Diagrams;
using StiffenerEditing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.Products.Wall.Editor.Select;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using MeldaZa.Products.Wall.Model.Entities;

namespace MeldaZa.Products.Wall.Editor.Select
{
    internal static class MatsModelDisplayHelper
    {
        /// <summary>
        /// The point is passed unchanged to every drawer; for nodes it is added to each node's X
        /// and Y as an offset.
        /// </summary>
        public static void DrawSelectionMarkers(EditorContext2 editorContext, Point3D point)
        {
            // Display slabs edges
            DisplaySlabsEdgesHighlight(editorContext, point);
            // Linear objects are drawn by the stiffener geometry helper in Selected mode, between
            // the slab outlines and the node markers.
            DisplayLinearObjectsHighlight(editorContext, point);
            // Display Nodes
            DisplayNodesHighlight(editorContext, point);
        }

        public static void DrawPoints(EditorContext2 editorContext, Point3D[] pts)
        {
            var color = editorContext.Settings.ObjectsSettings.NodesColor.Convert();

            // The render context draws in screen space, so the points are projected first; the
            // parameter is reassigned to the projected result.
            pts = editorContext.Editor.WorldToScreen(pts);
            editorContext.Editor.renderContext.SetPointSize(5f);
            editorContext.Editor.renderContext.SetColorMaterial(color);
            editorContext.Editor.renderContext.DrawPoints(pts);
        }

        private static void DisplayLinearObjectsHighlight(EditorContext2 editorContext, Point3D point)
        {
            StiffenerGeometryHelper.DrawStiffeners(editorContext,
                editorContext.Selection.LinearObjects.SelectedObjects, HighlightMode.Selected, point);
        }

        private static void DisplaySlabsEdgesHighlight(EditorContext2 editorContext, Point3D point)
        {
            // OrderByDescending on a bool puts Solid plates first, then each group is ordered by
            // Order ascending; for example non-solid order 1, solid order 3 and solid order 2 are
            // drawn as solid 2, solid 3, non-solid 1.
            var shapesToDraw =
                editorContext.Selection.Slabs.SelectedObjects
                    .OrderByDescending(it => it.Assignments.PlateType == ShapeType.Solid).ThenBy(it => it.Assignments.Order).ToList();
            foreach (var shape in shapesToDraw)
            {
                var vertices = WallPlatesHelper.GetShapeOutlinePoints(editorContext.Settings, shape, point);

                WallPlatesHelper.RenderPlateOutlines(vertices, editorContext, HighlightMode.Selected, shape.Assignments.PlateType);
            }
        }

        private static void DisplayNodesHighlight(EditorContext2 editorContext, Point3D point)
        {
            var nodes = editorContext.Selection.Nodes.SelectedObjects;
            foreach (var node in nodes)
            {
                // Only X and Y are offset and the two-argument constructor is used, so the node's
                // Z is not carried over; a node at (10, 5) with point (2, -1) is drawn at (12, 4).
                var moved = new Point3D(node.Location.X + point.X, node.Location.Y + point.Y);
                DisplayNodeHighlight(editorContext, moved);
            }
        }

        private static void DisplayNodeHighlight(EditorContext2 editorContext, Point3D point)
        {
            var color = editorContext.Settings.ObjectsSettings.NodesColor.Convert();

            point = editorContext.Editor.WorldToScreen(point);
            editorContext.Editor.renderContext.SetPointSize(5f);
            editorContext.Editor.renderContext.SetColorMaterial(color);
            editorContext.Editor.renderContext.DrawPoints(new[] { point });
            editorContext.Editor.renderContext.DrawBufferedPoint(point);
        }
    }
}
