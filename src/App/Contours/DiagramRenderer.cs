/*
 * Draws the numeric value labels of the result diagram selected in the diagrams tree onto the
 * editor overlay, but only once the solver state is Solved. RenderOverlay picks a path by diagram
 * category: stiffener internal forces, wall cross-sectional forces, or wall concrete shear
 * capacity and demand. Each path gets a scale and value bounds from DiagramHelpers. If all values
 * are zero it draws a single note instead; otherwise it moves each value point by value times
 * scale, projects it to screen space and draws its text with the label font and colour from
 * settings. When only minimum and maximum values are to be shown, MinMaxTracker decides which
 * labels are drawn.
 */
using CustomEntities;
using devDept.Geometry;
using DiagramKinds;
using EditorSupport;
using MeshLoading;
using Palettes;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.Products.Wall.Viewports.Rendering;
using System.Drawing;

namespace App.Contours
{
    internal sealed class DiagramRenderer : BaseCoreRenderer
    {
       
        /// <summary>
        /// Applied after WorldToScreen, so it shifts labels in screen units and nudges them off the
        /// point they label.
        /// </summary>
        private const double DiagramElementsZOffsetInMillimeters = 3;

    

        public override void RenderOverlay()
        {
            // Nothing is drawn unless diagrams and their values are both switched on, and that
            // includes the base overlay.
            if (RenderOptions.ShowDiagrams && RenderOptions.DiagramsShowValues)
            {
                // Results from an unsolved state are never read, and returning here also skips
                // base.RenderOverlay.
                if (SolverResults.State != SolverState.Solved)
                    return;
                
                // Only a non-header DiagramTreeItem selects a diagram to draw. A null item or a
                // header ends the pass.
                var selectedDiagram = EditorContext.Diagrams.SelectedItem as DiagramTreeItem;
                if (selectedDiagram == null) return;
                if (selectedDiagram.IsHeader) return;

                // The selected combination index is shifted past the service load combinations.
                // With 3 service combinations and a selected index of 1, results are read at index
                // 4. The concrete shear path does not use this index.
                var combinationIndex = Project.Model.ServiceLoadCombinations.Count + selectedDiagram.CombinationIndex;

                if (selectedDiagram.Category == DiagramCategory.StiffenerInternalForce)
                {
                    RenderStiffenersDiagrams(SolverResults.Results, selectedDiagram.Type, combinationIndex, selectedDiagram.Render3D);
                }
                else if (selectedDiagram.Category == DiagramCategory.WallCrossSectionalForce)
                {
                    RenderWallDiagrams(SolverResults.Results, selectedDiagram.Type, combinationIndex, selectedDiagram.Render3D);
                }
                else if (selectedDiagram.Category == DiagramCategory.WallConcreteShearForce)
                {
                    // Concrete shear labels are drawn only when the solver options turn on the
                    // concrete shear strength check.
                    if (Project.Model.SolverOptions.CheckConcreteShearStrength != 0) RenderWallConcreteShearDiagrams(SolverResults.Results, selectedDiagram.Type, selectedDiagram.Render3D);
                }
                // Reached for every category, including one that matches no branch.
                base.RenderOverlay();
            }
        }
        #region Utility Methods

        /// <summary>
        /// Moves a diagram point in place by the scaled value light. In 3D the value replaces Z;
        /// otherwise a vertical member (farSide) is shifted along X and any other member along Y.
        /// Example: a value of 2 with a scale of 50 on a vertical stiffener adds 100 to X.
        /// </summary>
        internal static void OffsetPoint(Point3D point, bool farSide,
            bool atBaseAxisX, double light)
        {
            if (atBaseAxisX)
            {
                point.Z = light;
            }
            else if (farSide)
            {
                point.X += light;
            }
            else
            {
                point.Y += light;
            }
        }

        /// <summary>
        /// The force type is ignored and every value is rounded to three decimals, the same
        /// rounding MinMaxTracker applies, so extremum checks compare values rounded the same way.
        /// </summary>
        private double RoundDiagramValue(DiagramType aForceType, double aValue)
        {
            return DiagramHelpers.RoundToThreeDecimals(aValue);
        }

        #endregion

        #region Wall

        /// <summary>
        /// Labels the concrete shear capacity PhiVc at both ends of each wall row. When shear force
        /// display is on, it also labels the demand Vu, and each set is filtered against its own
        /// min/max bounds. Whether the type is LoadZ picks which envelope is read.
        /// </summary>
        private void RenderWallConcreteShearDiagrams(
            WallSolverState anEngineData
            , DiagramType aWallConcreteShearForceType
            , bool a3DRendering)
        {
            var analyticalModel = anEngineData.OriginalAnalyticalModel;

           
            var diagramBounds = DiagramHelpers.ComputeSymmetricBounds(anEngineData);
            var isLoadZ = aWallConcreteShearForceType == DiagramType.LoadZ;
            var showYzDiagram = RenderOptions.DiagramsShowShearForce;

            double diagramScale;
            double maxCapacity;
            double minCapacity;
            double maxDemand;
            double minDemand;
            bool isZeroLoading;

            // Returns with no labels when no scale can be found. The bounds from the same call are
            // rounded below so they match the rounded row values they are compared with.
            if (!DiagramHelpers.TryComputeShearScale(anEngineData, diagramBounds, aWallConcreteShearForceType, showYzDiagram,
                out diagramScale, out maxCapacity, out minCapacity, out maxDemand, out minDemand, out isZeroLoading))
            {
                return;
            }

            maxCapacity = RoundDiagramValue(aWallConcreteShearForceType, maxCapacity);
            minCapacity = RoundDiagramValue(aWallConcreteShearForceType, minCapacity);
            maxDemand = RoundDiagramValue(aWallConcreteShearForceType, maxDemand);
            minDemand = RoundDiagramValue(aWallConcreteShearForceType, minDemand);

            // Zero loading replaces all labels with one note at the left edge of the bounds.
            if (isZeroLoading)
            {
                RenderZeroLoadingNote(new Point3D(diagramBounds.Min[0], 0));
                return;
            }

            // Labels are laid out around the horizontal midpoint of the bounds; bounds from 0 to
            // 4000 give a centre line at 2000.
            var diagramCenter = 0.5 * (diagramBounds.Min[0] + diagramBounds.Max[0]);
            // RenderDiagram switches to 3D placement only when this is false, that is, when the
            // camera has been moved.
            var isDefaultCamera = Editor.IsCameraInDefaultPosition();

            // DiagramsScale is a percentage, so a setting of 150 multiplies the helper's scale by
            // 1.5.
            diagramScale *= RenderOptions.DiagramsScale / 100.0;

            var font = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, (float)EditorContext.Settings.GeneralSettings.LabelsSize);
            var labelColor = LayoutHelper.ToDrawingColor(EditorContext.Settings.GeneralSettings.LabelsColor);

            // A row is the span between two consecutive horizontal grid lines, so CountY lines
            // give CountY - 1 rows: with 4 lines, rows 0 to 2. The AboveRow cut at line i and the
            // BelowRow cut at line i + 1 supply the values at the two ends of that span.
            for (var rowIndex = 0; rowIndex < analyticalModel.Lines.CountY - 1; rowIndex++)
            {
                var aboveRow = anEngineData.EngineResultsCacheInUserUnits.GetWallShearEnvelope(isLoadZ, rowIndex, SectionCut.AboveRow);
                var belowRow = anEngineData.EngineResultsCacheInUserUnits.GetWallShearEnvelope(isLoadZ, rowIndex + 1, SectionCut.BelowRow);
                // A missing envelope at either end stops the whole pass, so later rows get no
                // labels.
                if (aboveRow == null || belowRow == null)
                    return;

                // Vc and Vcb are the rounded start and end values of the span, passed to
                // RenderDiagram as aLeft and aRight.
                var Vc = RoundDiagramValue(aWallConcreteShearForceType, aboveRow.PhiVc);
                var Vcb = RoundDiagramValue(aWallConcreteShearForceType, belowRow.PhiVc);


                RenderDiagram(analyticalModel, aWallConcreteShearForceType, a3DRendering,
                    isDefaultCamera, rowIndex, diagramCenter, Vc, diagramScale, Vcb, maxCapacity, minCapacity, font, labelColor);

                if (showYzDiagram)
                {
                    // The same locals are reused for demand, which is checked against the demand
                    // bounds and not the capacity bounds.
                    Vc = RoundDiagramValue(aWallConcreteShearForceType, aboveRow.Vu);
                    Vcb = RoundDiagramValue(aWallConcreteShearForceType, belowRow.Vu);

                    RenderDiagram(analyticalModel, aWallConcreteShearForceType, a3DRendering,
                        isDefaultCamera, rowIndex, diagramCenter, Vc, diagramScale, Vcb, maxDemand, minDemand, font, labelColor);
                }
            }
        }

        /// <summary>
        /// Labels the cross-sectional force chosen by aForceType at both ends of every wall row for
        /// one load combination. It walks the rows the same way as the concrete shear path.
        /// </summary>
        private void RenderWallDiagrams(
            WallSolverState anEngineData,
            DiagramType aForceType, int aCombinationIndex, bool a3DRendering
            )
        {
            var analyticalModel = anEngineData.OriginalAnalyticalModel;
            var diagramBounds = DiagramHelpers.ComputeBoundsFromLines(anEngineData);


            double diagramLoadSide;
            double maximumLoadingLeftSide;
            double minimumLoadingRightSide;
            bool isZeroLoading;
            // On success this gives the scale and the maximum and minimum values that the min/max
            // filter tests against.
            if (!DiagramHelpers.TryComputeForceScale(anEngineData, diagramBounds, aForceType, aCombinationIndex, out diagramLoadSide, out maximumLoadingLeftSide, out minimumLoadingRightSide, out isZeroLoading))
            {
                return;
            }

            maximumLoadingLeftSide = RoundDiagramValue(aForceType, maximumLoadingLeftSide);
            minimumLoadingRightSide = RoundDiagramValue(aForceType, minimumLoadingRightSide);

            if (isZeroLoading)
            {
                RenderZeroLoadingNote(new Point3D(diagramBounds.Min[0], 0));
                return;
            }

            var diagramCenter = 0.5 * (diagramBounds.Min[0] + diagramBounds.Max[0]);
            var isDefaultCamera = Editor.IsCameraInDefaultPosition();

            diagramLoadSide *= RenderOptions.DiagramsScale / 100.0;

            var font = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, (float)EditorContext.Settings.GeneralSettings.LabelsSize);
            var labelColor = LayoutHelper.ToDrawingColor(EditorContext.Settings.GeneralSettings.LabelsColor);

            for (var rowIndex = 0; rowIndex < analyticalModel.Lines.CountY - 1; rowIndex++)
            {
                var aboveRow = anEngineData.EngineResultsCacheInUserUnits.GetCrossSectionalForces(aCombinationIndex, rowIndex, SectionCut.AboveRow);
                var belowRow = anEngineData.EngineResultsCacheInUserUnits.GetCrossSectionalForces(aCombinationIndex, rowIndex + 1, SectionCut.BelowRow);
                // As in the shear path, the first missing row ends the loop.
                if (aboveRow == null || belowRow == null)
                    return;

                var Vc = DiagramHelpers.GetForceValue(aboveRow, aForceType);
                Vc = RoundDiagramValue(aForceType, Vc);
                var Vcb = DiagramHelpers.GetForceValue(belowRow, aForceType);
                Vcb = RoundDiagramValue(aForceType, Vcb);

                RenderDiagram(analyticalModel, aForceType, a3DRendering,
                    isDefaultCamera, rowIndex, diagramCenter, Vc, diagramLoadSide, Vcb,
                    maximumLoadingLeftSide, minimumLoadingRightSide, font, labelColor);
            }
        }

        /// <summary>
        /// Draws the two end labels of one wall row. In plan, each value sits at the centre line
        /// plus value times scale, at the row's start or end height and at the diagrams elevation.
        /// With a scale of 0.5, a value of -40 sits 20 to the left of the centre line. In 3D with a
        /// moved camera, the points stay on the centre line and the scaled value becomes Z.
        /// </summary>
        private void RenderDiagram(
            AnalyticalModel anAnalyticalModel,
            DiagramType aForceType,
            bool a3DRendering, bool anIsDefaultCamera, int aRowIndex, double aCenterLine,
            double aLeft, double aDiagramScale, double aRight,
            double aMaximumValue, double aMinimumValue, Font font, Color labelColor)
        {
            var y1 = anAnalyticalModel.Lines.LinesY[aRowIndex];
            var y2 = anAnalyticalModel.Lines.LinesY[aRowIndex + 1];
            var start = new Point3D(aCenterLine + aLeft * aDiagramScale, y1, DrawingConstants.DiagramsElevation);
            var end = new Point3D(aCenterLine + aRight * aDiagramScale, y2, DrawingConstants.DiagramsElevation);
            if (a3DRendering && !anIsDefaultCamera)
            {
                start = new Point3D(aCenterLine, y1, aLeft * aDiagramScale);
                end = new Point3D(aCenterLine, y2, aRight * aDiagramScale);
            }
            // After projection the start label moves by minus the offset in screen Y and the end
            // label by plus the offset, which pushes the two labels of a row apart.
            start = Editor.WorldToScreen(start);
            start.Y -= DiagramElementsZOffsetInMillimeters;
            end = Editor.WorldToScreen(end);
            end.Y += DiagramElementsZOffsetInMillimeters;
            // This is the same as !DiagramsShowMinMaxOnly || IsNearExtremum(...): with the filter
            // on, only values within MinMaxTracker.Tolerance of either bound get a label. The
            // order of the bounds does not matter because both are tested.
            bool render = (!RenderOptions.DiagramsShowMinMaxOnly || MinMaxTracker.IsNearExtremum(aMaximumValue, aMinimumValue, aLeft)) ? true : (!RenderOptions.DiagramsShowMinMaxOnly);
            var forceValueFormatted = DiagramHelpers.FormatThreeDecimals(aLeft);
            if (render == true)
            {
                // The anchor corner is chosen by sign, which puts negative and positive start
                // labels on opposite sides of the point.
                ContentAlignment diagramValueAlignment = (aLeft < 0.0) ? ContentAlignment.BottomRight : ContentAlignment.BottomLeft;

                Editor.DrawTextExt((int)(start.X), (int)(start.Y),
                    forceValueFormatted, font, labelColor, Color.Transparent, diagramValueAlignment, System.Drawing.RotateFlipType.Rotate180FlipX, false);

              
            }

            render = (!RenderOptions.DiagramsShowMinMaxOnly || MinMaxTracker.IsNearExtremum(aMaximumValue, aMinimumValue, aRight)) ? true : (!RenderOptions.DiagramsShowMinMaxOnly);
            forceValueFormatted = DiagramHelpers.FormatThreeDecimals(aRight);
            if (render == true)
            {
                // The end label uses top anchors, the opposite vertical side from the start
                // label's bottom anchors.
                ContentAlignment diagramValueAlignment = ((aRight < 0.0) ? ContentAlignment.TopRight : ContentAlignment.TopLeft);

                Editor.DrawTextExt((int)(end.X), (int)(end.Y),
                    forceValueFormatted, font, labelColor, Color.Transparent, diagramValueAlignment, System.Drawing.RotateFlipType.Rotate180FlipX, false);
            }
        }

        /// <summary>
        /// Writes the localized all-zero note at the projected corner, shifted by 5 screen units
        /// (the offset plus 2) in X and by -5 in Y.
        /// </summary>
        private void RenderZeroLoadingNote(Point3D aTopLeftCornerPoint)
        {
            var font = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, (float)EditorContext.Settings.GeneralSettings.LabelsSize);
            var color = LayoutHelper.ToDrawingColor(EditorContext.Settings.GeneralSettings.LabelsColor);

            aTopLeftCornerPoint = Editor.WorldToScreen(aTopLeftCornerPoint);
            aTopLeftCornerPoint.X += DiagramElementsZOffsetInMillimeters + 2;
            aTopLeftCornerPoint.Y -= DiagramElementsZOffsetInMillimeters + 2;
            Editor.DrawTextExt((int)aTopLeftCornerPoint.X, (int)aTopLeftCornerPoint.Y,
                StringExtensions.Localize("Note: All values are zero"),
                font, color, Color.Transparent, ContentAlignment.TopLeft, false);
        }

        #endregion


        #region Stiffener

        /// <summary>
        /// Labels both ends of every stiffener force result in the given combination. Each end
        /// point is moved by value times scale, projected to the screen, and nudged by the offset
        /// according to the member's orientation and the value's sign.
        /// </summary>
        private void RenderStiffenersDiagrams(WallSolverState anEngineData, DiagramType aForceType, int aCombinationIndex, bool a3DRendering)
        {
            var analyticalModel = anEngineData.OriginalAnalyticalModel;

            double maxLeft;
            double maxRight;
            double minValue;
            bool isZeroLoading;
            // Fills the scale factor maxLeft and the zero-loading flag that the code below relies
            // on.
            DiagramHelpers.ComputeStiffenerScale(anEngineData, analyticalModel, aForceType, aCombinationIndex, out maxLeft, out maxRight, out minValue, out isZeroLoading);

            if (isZeroLoading)
            {
                // When all values are zero, the note goes to the minimum corner of the whole
                // model's bounding box.
                var bbox = Project.Model.BoundingBox.ToBoundingBoxData();
                RenderZeroLoadingNote(new Point3D(bbox.MinX, bbox.MinY));
                return;
            }

            // Percentage scale as on the wall paths, so a setting of 50 halves it.
            maxLeft *= RenderOptions.DiagramsScale / 100.0;

            var minMaxValues = new MinMaxTracker();

            // The tracker is filled only when the min/max filter is on, which is also the only
            // case that queries it.
            if (RenderOptions.DiagramsShowMinMaxOnly)
            {
                minMaxValues.CollectMinMax(anEngineData, aForceType, aCombinationIndex);
            }

            var font = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, (float)EditorContext.Settings.GeneralSettings.LabelsSize);
            var labelColor = LayoutHelper.ToDrawingColor(EditorContext.Settings.GeneralSettings.LabelsColor);
            var isDefaultCamera = Editor.IsCameraInDefaultPosition();
            foreach (var internalForce in anEngineData.EngineResultsCacheInUserUnits.StiffenerInternalForces)
            {
                // Results for other combinations are skipped.
                if (internalForce.CombinationIndex == aCombinationIndex)
                {
                    double valueLeft, valueRight;
                    DiagramHelpers.GetStiffenerEndForces(internalForce, aForceType,
                        out valueLeft, out valueRight);

                    valueLeft = RoundDiagramValue(aForceType, valueLeft);
                    valueRight = RoundDiagramValue(aForceType, valueRight);

                    var meshLine = analyticalModel.GetStiffenerElement(internalForce.StiffenerElementId);
                    // Filtering is done per stiffener assignment id, so each assignment group
                    // keeps its own extremes.
                    if (!RenderOptions.DiagramsShowMinMaxOnly || minMaxValues.IsNearExtremum(meshLine.LinearObject.Assignments.Id, valueLeft))
                    {
                        var point = Converter.ConvertD3D(meshLine.StartPoint, 0d);
                        var diagramLoadSide = valueLeft * maxLeft;
                        // Vertical is passed as farSide, so vertical members move along X and
                        // others along Y, or along Z in 3D with a moved camera.
                        OffsetPoint(point, DefinitionsHelper.IsVertical(meshLine.LinearObject), a3DRendering && !isDefaultCamera, diagramLoadSide);
                        point = Editor.WorldToScreen(point);
                        var diagramValueFormatted = DiagramHelpers.FormatThreeDecimals(valueLeft);
                        ContentAlignment diagramValueAlignment;
                        RotateFlipType rotation;
                        // For vertical members, every start label moves by minus the offset in
                        // screen Y, and non-negative values also move by plus the offset in X.
                        if (DefinitionsHelper.IsVertical(meshLine.LinearObject))
                        {
                            diagramValueAlignment = valueLeft >= 0 ? ContentAlignment.BottomLeft : ContentAlignment.BottomRight;
                            rotation = RotateFlipType.Rotate180FlipX;
                            point.Y -= DiagramElementsZOffsetInMillimeters;
                            if (valueLeft >= 0)
                            {
                                point.X += DiagramElementsZOffsetInMillimeters;
                            }
                        }
                        else
                        {
                            // Horizontal members draw their text with Rotate90FlipX, and only
                            // non-negative values are shifted in screen Y.
                            diagramValueAlignment = valueLeft >= 0 ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft;
                            rotation = RotateFlipType.Rotate90FlipX;
                            if (valueLeft >= 0)
                            {
                                point.Y += DiagramElementsZOffsetInMillimeters;
                            }
                        }
                        Editor.DrawTextExt((int)(point.X), (int)(point.Y),
                            diagramValueFormatted, font, labelColor, Color.Transparent, diagramValueAlignment, rotation, false);
                    }

                    if (!RenderOptions.DiagramsShowMinMaxOnly || minMaxValues.IsNearExtremum(meshLine.LinearObject.Assignments.Id, valueRight))
                    {
                        // The end label mirrors the start label, using top anchors and the
                        // opposite Y shift on vertical members; on horizontal members it also
                        // always shifts by the offset in X.
                        var point = Converter.ConvertD3D(meshLine.EndPoint, 0d);

                        var diagramLoadSide = valueRight * maxLeft;
                        OffsetPoint(point, DefinitionsHelper.IsVertical(meshLine.LinearObject), a3DRendering && !isDefaultCamera, diagramLoadSide);
                        point = Editor.WorldToScreen(point);
                        var diagramValueFormatted = DiagramHelpers.FormatThreeDecimals(valueRight);
                        ContentAlignment diagramValueAlignment;
                        RotateFlipType rotation;
                        if (DefinitionsHelper.IsVertical(meshLine.LinearObject))
                        {
                            diagramValueAlignment = valueRight >= 0 ? ContentAlignment.TopLeft : ContentAlignment.TopRight;
                            rotation = RotateFlipType.Rotate180FlipX;
                            point.Y += DiagramElementsZOffsetInMillimeters;
                            if (valueRight >= 0)
                            {
                                point.X += DiagramElementsZOffsetInMillimeters;
                            }
                        }
                        else
                        {
                            diagramValueAlignment = valueRight >= 0 ? ContentAlignment.BottomRight : ContentAlignment.TopRight;
                            rotation = RotateFlipType.Rotate90FlipX;
                            point.X += DiagramElementsZOffsetInMillimeters;
                            if (valueRight >= 0)
                            {
                                point.Y += DiagramElementsZOffsetInMillimeters;
                            }
                        }

                        Editor.DrawTextExt((int)(point.X), (int)(point.Y),
                            diagramValueFormatted, font, labelColor, Color.Transparent, diagramValueAlignment, rotation, false);
                    }
                }
            }
        }

        #endregion
    }
}
