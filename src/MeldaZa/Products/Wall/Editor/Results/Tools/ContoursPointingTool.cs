/*
 * A pointing tool over contour results that reads the value under the mouse and shows it as a
 * floating label. HandleMouseMove first clears the three private fields. It then tries to snap to
 * a stiffener when the selected contour item allows deforming. Failing that, it picks the mesh
 * triangle under the cursor and interpolates either a displacement vector or a single corner
 * value. HandleDrawOverlay draws the label and any snap marker from those fields, so what it shows
 * is whatever the last mouse move produced. Label text is the value formatted through
 * VectorComponentHelper.FormatValue followed by the selected item's unit symbol.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using App.Geometry;
using ContourEngine;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using EditorSupport;
using EditorContracts;
using Palettes;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.UnitSets;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Editor.Results.Contours;
using MeldaZa.Products.Wall.Resources;
using Toolbars;

namespace MeldaZa.Products.Wall.Editor.Results.Tools
{
    /// <summary>
    /// Pointing tool for the contours results tool
    /// </summary>
    internal sealed class ContoursPointingTool : BaseToolWithCustomCursor, IEditorTool, IContoursPointingTool
    {
        #region Private Fields

        /// <summary>
        /// Screen-space anchor of the label, set by the analysis methods; while null no label is
        /// drawn.
        /// </summary>
        private Point3D _position;

        /// <summary>
        /// Label text; in displacement mode it holds three lines (Dx, Dy, Dz).
        /// </summary>
        private string _stringY;

        /// <summary>
        /// Stiffener point snapped during the last mouse move; a snap marker is drawn there while
        /// it is set.
        /// </summary>
        private SnapPointValue _snappedStiffener;

        #endregion

        #region Ctors

        /// <summary>
        /// Creates a new instance of pointing tool for the contours result tool
        /// </summary>
        /// <param name="services">services to be used in the tool</param>
        public ContoursPointingTool(ToolServices services) : base(services)
        {
        }

        #endregion

        #region Overrides

        protected override void UpdateCursor()
        {
            SetCustomCursorData(WallResources.Cross_Add_CursorData);
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

            // Cleared on every move so that an early return below never leaves the previous
            // position's label or marker on screen.
            _position = null;
            _stringY = null;
            _snappedStiffener = null;

            // With the cursor off the viewport only a redraw is needed, to erase what was drawn
            // before.
            if (!IsViewportUnderCursor(true))
            {
                Editor.Invalidate();
                return;
            }

            var model = EditorContext.Contours.AnalyticalModel;
            object data = EditorContext.Contours.Data;

            if (model == null)
                return;

            ContourTreeItem info = (EditorContext.Contours.SelectedItem as ContourTreeItem);
            // With no selected contour item or no unit, unitSymbol is empty and labels show the
            // bare number.
            Enum unit = info?.FindUnit();
            string unitSymbol = unit != null ? UnitSymbolProvider.GetUnitSymbol(unit).Symbol : string.Empty;

            // Stiffener snapping wins over mesh picking; on success it has already filled the
            // fields and invalidated the editor.
            if (info != null &&
                info.AllowDeforming &&
                info.DeformationDirection != PointAxis.None &&
                TrySnapToStiffener(planePosition, data as ContourLegend, unitSymbol, info))
                return;

            // Mesh analysis needs contour data; without it the cleared state is only redrawn.
            if (data == null)
            {
                Editor.Invalidate();
                return;
            }

            Point3D planePositionScreen;
            int? triangleId;
            // Returns the picked world point and the analytical element id mapped from the hit
            // mesh face.
            bool result = TryGetTriangleUnderCursor(screenPosition, out planePositionScreen, out triangleId);

            if (!result)
            {
                Editor.Invalidate();
                return;
            }

            if (info == null) return;

            // The data object is cast by mode: ContourResult for displacement, ContoursDrawingData
            // otherwise; any other runtime type throws InvalidCastException here.
            if (info.DeformationDirection == PointAxis.Displacement &&
                planePositionScreen != null && triangleId.HasValue)
            {
                AnalyzeDisplacement(model, planePositionScreen, (ContourResult)data, unitSymbol, triangleId.Value);
            }
            else if (triangleId.HasValue)
            {
                // planePosition becomes the label anchor, while planePositionScreen (the picked
                // point) is used for the interpolation.
                Analyze(planePosition, model, triangleId.Value, (ContoursDrawingData)data, info, planePositionScreen, unitSymbol);
            }

            Editor.Invalidate();
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            Point3D planePositionScreen;
            int? triangleId;

            // The triangle pick is repeated on every overlay draw so the status bar shows the
            // picked world coordinates.
            if (planePosition != null && TryGetTriangleUnderCursor(screenPosition, out planePositionScreen, out triangleId))
            {
                Services.GuiController.StatusBar.UpdateCoordinates(planePositionScreen.X, planePositionScreen.Y);
            }
            if (_snappedStiffener != null)
            {
                DrawSnapItem(_snappedStiffener.Point);
            }

            if (_position != null)
            {
                // Shifts the text by (+7, -6) screen units from the anchor so it sits beside the
                // point instead of on it.
                var textPosition = new Point3D(_position.X + 7, _position.Y - 6);

                DrawingHelper.DrawTextInBorder(
                    textPosition, _stringY, ContentAlignment.TopLeft, new System.Windows.Thickness(4, 2, 3, 2),
                    DrawingConstants.HoverColor, Color.Black,
                    DrawingConstants.BackgroundColor, FontsCache.GetOrCreate(DrawingConstants.DefaultFontName, DrawingConstants.MarkerSizeAlt));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a displacement vector at the picked point from the four corner joint vectors of
        /// the quad element. Unlike Analyze, it uses the joints' Location3D and anchors the label
        /// at the picked point rather than at the raw cursor position.
        /// </summary>
        private void AnalyzeDisplacement(AnalyticalModel model, Point3D planePositionScreen, ContourResult data, string unitSymbol, Int32 triangleId)
        {
            var element = model.FindElement(triangleId);

            if (element == null) return;

            var tl = Converter.ConvertD3D(element.TopLeftJoint.Location3D, 0);
            var tr = Converter.ConvertD3D(element.TopRightJoint.Location3D, 0);
            var bl = Converter.ConvertD3D(element.BottomLeftJoint.Location3D, 0);
            var br = Converter.ConvertD3D(element.BottomRightJoint.Location3D, 0);

            var rtl = data.JointValues[element.TopLeftJoint.JointId];
            var rtr = data.JointValues[element.TopRightJoint.JointId];
            var rbl = data.JointValues[element.BottomLeftJoint.JointId];
            var rbr = data.JointValues[element.BottomRightJoint.JointId];

            // In the deformed view each corner is moved by its own displacement vector, so the
            // interpolation quad matches the deformed mesh the point was picked on.
            if (EditorContext.RenderOptions.ContoursShowDeformed)
            {
                var deformer = EditorContext.Contours.CurrentDeformer;

                deformer.MovePoint(tl, rtl);
                deformer.MovePoint(tr, rtr);
                deformer.MovePoint(bl, rbl);
                deformer.MovePoint(br, rbr);
            }

            // Corner values are given in the order bl, br, tr, tl, matching the position arguments
            // that follow; the two orders must stay aligned.
            var displacementVector = ElementInterpolator.InterpolateVector(
                 planePositionScreen, rbl, rbr, rtr, rtl, bl, br, tr, tl);

            UpdateStringY_Displacement(data, displacementVector, unitSymbol);

            _position = Editor.WorldToScreen(planePositionScreen);
        }

        /// <summary>
        /// Scalar counterpart of AnalyzeDisplacement: it looks up the element's corner values,
        /// optionally deforms the corner positions along the selected direction, then interpolates
        /// one value. If the element or its corner values are missing it returns with _position
        /// still null, so no label appears.
        /// </summary>
        private void Analyze(Point3D planePosition, AnalyticalModel model, Int32 triangleId, ContoursDrawingData data, ContourTreeItem info, Point3D planePositionScreen, string unitSymbol)
        {
            var element = model.FindElement(triangleId);

            var shellStress = element != null ? data.ElementNodalValues.GetValue(element.Id) : null;

            if (element == null || shellStress == null)
                return;

            var deformationDir = info.DeformationDirection;

            // Set before the design-failed check, so the failure message is still drawn at the
            // cursor.
            _position = Editor.WorldToScreen(planePosition);
            IPointMover deformer = EditorContext.RenderOptions.ContoursShowDeformed ? EditorContext.Contours.CurrentDeformer : null;

            var bl = Converter.ConvertD3D(element.BottomLeftJoint.Location, 0);
            var br = Converter.ConvertD3D(element.BottomRightJoint.Location, 0);
            var tr = Converter.ConvertD3D(element.TopRightJoint.Location, 0);
            var tl = Converter.ConvertD3D(element.TopLeftJoint.Location, 0);

            // Each corner is moved by its own corner value along deformationDir, so the geometry
            // matches the deformed contours on screen.
            if (deformer != null && EditorContext.RenderOptions.ContoursShowDeformed)
            {
                deformer.MovePoint(bl, shellStress.BottomLeft, deformationDir);
                deformer.MovePoint(br, shellStress.BottomRight, deformationDir);
                deformer.MovePoint(tr, shellStress.TopRight, deformationDir);
                deformer.MovePoint(tl, shellStress.TopLeft, deformationDir);
            }

            // A failed design shows a fixed message instead of a number.
            if (shellStress.DesignFailed)
            {
                _stringY = Strings.StringDesignFailed;
                return;
            }

            // Interpolates the four corner values at the picked point inside the quad bl, br, tr,
            // tl.
            double result = ElementInterpolator.InterpolateQuad(
                    planePositionScreen, shellStress.BottomLeft, shellStress.BottomRight, shellStress.TopRight, shellStress.TopLeft,
                    bl, br, tr, tl);
            _stringY = StringExtensions.ToDisplayString(VectorComponentHelper.FormatValue(data, result)) + unitSymbol;
        }

        /// <summary>
        /// Two snapping routes. In a rotated view with deformation along Z or full displacement, it
        /// hit-tests the rendered stiffener lines. Otherwise it snaps in the plane to
        /// StiffenerElementsSnapItems within the snap tolerance. Returns true only when a label was
        /// produced.
        /// </summary>
        private bool TrySnapToStiffener(Point3D planePosition, ContourLegend data, string unitSymbol, ContourTreeItem info)
        {
            if (info.AllowDeforming &&
                (info.DeformationDirection == PointAxis.Z || info.DeformationDirection == PointAxis.Displacement) &&
                EditorContext.RenderOptions.ContoursShowDeformed && !Editor.IsCameraInDefaultPosition())
            {
                return TryAnalyzeStiffener(data, unitSymbol, info);
            }

            // Null when no stiffener lies within tolerance, which makes this method return false.
            _snappedStiffener = EditorContext.Snapping.SnapToLineItem(EditorContext.Contours.StiffenerElementsSnapItems, planePosition, EditorContext.Snapping.GetSnapTolerance());

            if (_snappedStiffener != null)
            {
                var activeSnapItem = _snappedStiffener.SnapItem;
                var elementId = activeSnapItem.Element.Element?.Id;
                if (elementId != null)
                {
                    // The design-failed check applies only to ContoursDrawingData; for other
                    // legend types the value analysis below runs.
                    var stressData = data as ContoursDrawingData;
                    if (stressData != null)
                    {
                        CornerValues elementNodal =
                            stressData.ElementNodalValues.GetValue(elementId.Value);
                        if (elementNodal != null && elementNodal.DesignFailed)
                        {
                            _stringY = Strings.StringDesignFailed;
                            Editor.Invalidate();
                            return true;
                        }
                    }
                }

                // calculated=false selects the plane (2D) value lookup.
                return TryAnalyzeStiffener(data, unitSymbol, info, _snappedStiffener, false);
            }

            return false;
        }

        /// <summary>
        /// Hit-tests the entities under the cursor and keeps the first line entity that carries a
        /// LinearElementSnappingLine. It then projects the cursor's world point onto that stiffener
        /// segment. For example, a stiffener from (0,0,0) to (10,0,0) with the cursor at (4,3,0)
        /// yields (4,0,0).
        /// </summary>
        private bool TryAnalyzeStiffener(ContourLegend data, string unitSymbol, ContourTreeItem info)
        {
            var entities = Editor.GetAllEntitiesUnderMouseCursor(Editor.ScreenPosition, true);
            if (entities != null && entities.Length > 0)
            {
                // The hit list holds entity indices; GetLineEntity turns indices of non-line
                // entities into null, and those are skipped.
                CustomLineEntity entity = entities.Select(GetLineEntity).FirstOrDefault(e => e != null);
                var stiffener = (entity?.EntityData as LinearElementSnappingLine);                
                if (stiffener == null) return false;

                var point = Editor.ScreenToWorld(Editor.ScreenPosition);
                if (point == null) return false;

                var segment = new Segment3D(stiffener.StartPoint, stiffener.EndPoint);
                var t = segment.ClosestPointTo(point);
                point = segment.PointAt(t);
                var snappedPoint = new SnapPointValue(stiffener, point);

                return TryAnalyzeStiffener(data, unitSymbol, info, snappedPoint, true);
            }

            return false;
        }

        /// <summary>
        /// Formats each vector component with the legend's rules and appends unitSymbol, one
        /// component per line in the order Dx, Dy, Dz.
        /// </summary>
        private void UpdateStringY_Displacement(ContourLegend analyticalData, Vector3D displacementVector, String unitSymbol)
        {
            _stringY =
                ("Dx = " + StringExtensions.ToDisplayString(VectorComponentHelper.FormatValue(analyticalData, displacementVector.X))) + unitSymbol + Environment.NewLine +
                ("Dy = " + StringExtensions.ToDisplayString(VectorComponentHelper.FormatValue(analyticalData, displacementVector.Y))) + unitSymbol + Environment.NewLine +
                ("Dz = " + StringExtensions.ToDisplayString(VectorComponentHelper.FormatValue(analyticalData, displacementVector.Z))) + unitSymbol;
        }

        /// <summary>
        /// Shared end step for both snap routes: it stores the snap point, builds the label,
        /// anchors it at the snap point on screen and redraws. It always returns true.
        /// </summary>
        private bool TryAnalyzeStiffener(ContourLegend data, string unitSymbol, ContourTreeItem info, SnapPointValue snappedPoint, bool calculated)
        {
            if (info.DeformationDirection == PointAxis.Displacement)
            {
                var displacementVector = snappedPoint.GetVectorAtPoint();
                _snappedStiffener = snappedPoint;
                UpdateStringY_Displacement(data, displacementVector, unitSymbol);
                _position = Editor.WorldToScreen(_snappedStiffener.Point);
                Editor.Invalidate();
                return true;
            }

            // calculated is true on the 3D hit-test route (GetValueAtPoint) and false on the plane
            // snap route (GetValueAtPoint2D).
            var result = calculated ? snappedPoint.GetValueAtPoint() : snappedPoint.GetValueAtPoint2D();
            _snappedStiffener = snappedPoint;
            _stringY = StringExtensions.ToDisplayString(VectorComponentHelper.FormatValue(data, result)) + unitSymbol;
            _position = Editor.WorldToScreen(_snappedStiffener.Point);
            Editor.Invalidate();
            return true;
        }

        /// <summary>
        /// Chooses which rendered mesh to hit-test, finds the closest triangle, and maps its face
        /// index to an analytical element id through the mesh's EntityData dictionary. Returns
        /// false when there is no mesh, no hit or no mapping, or when Eyeshot throws;
        /// planePositionScreen may be set even then.
        /// </summary>
        private bool TryGetTriangleUnderCursor(Point screenPosition, out Point3D planePositionScreen, out Int32? meshElementId)
        {
            meshElementId = null;
            planePositionScreen = null;

            try
            {
                var info = EditorContext.Contours.SelectedItem as ContourTreeItem;
                var renderOptions = EditorContext.RenderOptions;
                bool showdeformed = (renderOptions.ContoursShowDeformed) && (info?.AllowDeforming == true);

                // X or Y deformation keeps the 2D mesh in use even when the camera is rotated.
                var displayed = showdeformed && (info != null) &&
                    (info.DeformationDirection == PointAxis.X || info.DeformationDirection == PointAxis.Y);

                CustomMeshEntity mesh;
                if (info?.DeformationDirection == PointAxis.Displacement)
                {
                    // If the renderer is not the combined displacement type, the cast yields null
                    // and the method returns false.
                    mesh = (ActiveViewport.Renderer.CombinedDisplacementContoursRenderer as MeldaZa.Products.Wall.Viewports.Rendering.CombinedDisplacementContoursRenderer)?.Mesh;
                }
                else
                {
                    var contoursRenderer = ActiveViewport.Renderer.ContoursRenderer as MeldaZa.Products.Wall.Viewports.Rendering.ContoursRenderer;
                    // Mesh2D is used for the default camera or in-plane deformation, otherwise
                    // Mesh3D; if Mesh3D is null it falls back to Mesh2D.
                    mesh = (Editor.IsCameraInDefaultPosition() ||
                            displayed ? contoursRenderer?.Mesh2D : contoursRenderer?.Mesh3D)
                                        ?? contoursRenderer?.Mesh2D;
                }

                if (mesh == null)
                    return false;
                int indFace;
                var closestTriangle = Editor.FindClosestTriangle(mesh, screenPosition, out planePositionScreen,
                    out indFace);
                if (closestTriangle <= 0)
                    return false;
                // EntityData maps face index to element id; a mesh without this dictionary gives
                // no element.
                var dict = mesh.EntityData as Dictionary<int, int>;
                int faceId;
                if (dict != null && dict.TryGetValue(indFace, out faceId))
                {
                    meshElementId = faceId;
                    return true;
                }
            }
            catch (EyeshotException)
            {
                // Picking errors from Eyeshot count as "nothing under the cursor" instead of
                // escaping into the mouse and draw handlers.
                return false;
            }
            return false;
        }

        private CustomLineEntity GetLineEntity(int index)
        {
            // Null for an out-of-range index or an entity that is not a line entity.
            return Editor.Entities.ElementAtOrDefault(index) as CustomLineEntity;
        }

        #endregion
    }
}
