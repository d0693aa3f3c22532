/*
 * Shows the value of the selected result diagram under the mouse in the wall editor.
 * HandleMouseMove clears and then recomputes the hover fields (snap point, screen position,
 * tooltip text and rows), and HandleDrawOverlay only reads them to draw a marker and tooltip.
 * Stiffener diagrams snap to nearby stiffener line items. Cross-sectional and concrete shear
 * diagrams snap to the diagram's center line and interpolate linearly between the results of the
 * two analytical lines around the cursor's Y. A value is computed only when the analysis has
 * completed and a diagram item is selected.
 */
using EditorContracts;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.UnitSets;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.Products.Wall.Resources;
using App.Diagrams;
using CustomEntities;
using DiagramKinds;
using EditorSupport;
using EngineSupport;
using MeshGeneration;
using MeshLoading;
using Palettes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Toolbars
{
    internal sealed class DiagramSnapTool : BaseToolWithCustomCursor, IEditorTool, IDiagramsPointingTool
    {
        /// <summary>
        /// Source of the cached solver results, read on every mouse move.
        /// </summary>
        private readonly ISolverController presenter;
        /// <summary>
        /// Screen position of the snapped point; when null, no tooltip is drawn.
        /// </summary>
        private Point3D screenCoordinates;
        private string textToDraw;
        /// <summary>
        /// Set only for stiffener diagrams; when it has a point, that point takes precedence over
        /// hoverPoint2D for the marker.
        /// </summary>
        private SnapPointValue stiffenerSnapItem;
        private Point3D hoverPoint2D;
        /// <summary>
        /// Two-column rows, used instead of textToDraw only for concrete shear when a shear force
        /// value is available.
        /// </summary>
        private readonly List<TextRow> tooltipTextRows = new List<TextRow>();

        public DiagramSnapTool(ToolServices toolServices, ISolverController presenter) : base(toolServices)
        {
            this.presenter = presenter;
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

            // All hover state is cleared first, so a position that yields no value leaves nothing
            // from the previous position to draw.
            screenCoordinates = null;
            textToDraw = null;
            tooltipTextRows.Clear();
            stiffenerSnapItem = null;
            hoverPoint2D = null;
            if (!IsViewportUnderCursor(forceInvalidateView: true))
            {
                Editor.Invalidate();
                return;
            }

            var currentItem = EditorContext.Diagrams.SelectedItem as DiagramTreeItem;
            var resultsCache = this.presenter.Results;
            // Results are used only when the analysis has completed; otherwise they are null and
            // nothing is computed.
            var results = resultsCache?.AnalyzerResult == WallAnalysisRunner.AnalysisStatus.Completed ? this.presenter.Results : null;

            if (currentItem != null && results != null)
            {
                var currentDiagramCategory = currentItem.Type;
                // Tree leaves number ultimate combinations from 0, while results list service
                // combinations first. Example: with 2 service combinations, leaf index 1 reads
                // result index 3.
                var loadCombinationIndex = currentItem.CombinationIndex + results.Input.ServiceLoadCombinations.Count;
                var loadUnitService = currentItem.GetEffectiveUnit();
                // With no effective unit, the value is shown without a symbol.
                var unitSymbol = loadUnitService != null ? UnitSymbolProvider.GetUnitSymbol(loadUnitService).Symbol : string.Empty;

                if (DiagramCategoryMapper.IsStiffenerForceType(currentDiagramCategory))
                {
                    // The snap tolerance is doubled here. The tool invalidates and stops whether
                    // or not a snap was found.
                    this.stiffenerSnapItem = EditorContext.Snapping.SnapToLineItem(EditorContext.Diagrams.StiffenerElementsSnapItems, planePosition, EditorContext.Snapping.GetSnapTolerance() * 2);
                    if (this.stiffenerSnapItem != null)
                    {
                        var value = this.stiffenerSnapItem.GetValueAtPoint();
                        screenCoordinates = Editor.WorldToScreen(this.stiffenerSnapItem.Point);
                        this.textToDraw = StringExtensions.NormalizeNumber(DiagramHelpers.FormatThreeDecimals(value)) + unitSymbol;
                    }

                    Editor.Invalidate();
                    return;
                }

                if (DiagramCategoryMapper.IsCrossSectionalForceType(currentDiagramCategory) || DiagramCategoryMapper.IsConcreteShearForceType(currentDiagramCategory))
                {
                    // A center must exist, and the cursor must lie within twice the snap tolerance
                    // of its X; otherwise no value is shown.
                    if (!EditorContext.Diagrams.DiagramCenter.HasValue || Math.Abs(EditorContext.Diagrams.DiagramCenter.Value - planePosition.X) > EditorContext.Snapping.GetSnapTolerance() * 2)
                    {
                        Editor.Invalidate();
                        return;
                    }

                    // Both a failed snap and a missing value return here without calling
                    // Invalidate.
                    if (!this.CanSnapToDiagram(planePosition, results, currentDiagramCategory, loadCombinationIndex, out var valueAtY, out var shearForce))
                    {
                        return;
                    }

                    if (!valueAtY.HasValue)
                    {
                        return;
                    }

                    // The marker is pinned to the center line and keeps the cursor's Y.
                    planePosition.X = EditorContext.Diagrams.DiagramCenter.Value;
                    this.hoverPoint2D = planePosition;
                    screenCoordinates = Editor.WorldToScreen(planePosition);

                    // Concrete shear capacity is shown as a magnitude; cross-sectional values keep
                    // their sign.
                    if (DiagramCategoryMapper.IsConcreteShearForceType(currentDiagramCategory))
                        valueAtY = Math.Abs(valueAtY.Value);
                    this.textToDraw = StringExtensions.NormalizeNumber(DiagramHelpers.FormatThreeDecimals(valueAtY.Value)) + unitSymbol;

                    // With a shear force, the tooltip becomes two rows, capacity and shear force,
                    // and textToDraw serves only as the first row.
                    if (DiagramCategoryMapper.IsConcreteShearForceType(currentDiagramCategory) && shearForce.HasValue)
                    {
                        string vu = StringExtensions.NormalizeNumber(DiagramHelpers.FormatThreeDecimals(shearForce.Value)) + unitSymbol;

                        this.tooltipTextRows.Add(new TextRow(Strings.StringCapacity, this.textToDraw));
                        this.tooltipTextRows.Add(new TextRow(Strings.StringShearForce, vu));
                    }
                }

                Editor.Invalidate();
                return;
            }
        }

        public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            if (planePosition != null)
                Services.GuiController.StatusBar.UpdateCoordinates(planePosition.X, planePosition.Y);

            // The stiffener snap point wins over the center-line point, so at most one marker is
            // drawn.
            if (this.stiffenerSnapItem?.Point != null)
            {
                this.DrawSnapItem(this.stiffenerSnapItem.Point);
            }
            else if (this.hoverPoint2D != null)
            {
                this.DrawSnapItem(this.hoverPoint2D);
            }

            if (screenCoordinates != null)
            {
                // The tooltip is offset by +7 in X and -6 in Y from the snapped screen point.
                var tooltipCoordinates = new Point3D(screenCoordinates.X + 7, screenCoordinates.Y - 6);
                if (this.tooltipTextRows.Any())
                {
                    DrawingHelper.DrawTextColumns(tooltipCoordinates, this.tooltipTextRows, new System.Windows.Thickness(4, 2, 3, 2), DrawingConstants.HoverColor, System.Drawing.Color.Black, DrawingConstants.BackgroundColor, selectionForm, 180);
                }
                else
                {
                    DrawingHelper.DrawTextInBorder(tooltipCoordinates, this.textToDraw, tooltipAlignment: System.Drawing.ContentAlignment.TopLeft, padding: new System.Windows.Thickness(4, 2, 3, 2), foreground: DrawingConstants.HoverColor, border: System.Drawing.Color.Black, backgroundColor: DrawingConstants.BackgroundColor, font: selectionForm);
                }
            }
        }

        protected override void UpdateCursor()
        {
            SetCustomCursorData(WallResources.Cross_Add_CursorData);
        }

        /// <summary>
        /// Returns true with a value when the cursor's Y lies within the analytical lines and
        /// results exist on both sides. If either side is missing, it returns true with a null
        /// value, which the caller treats as nothing to show. Diagram types other than
        /// cross-sectional and concrete shear return false.
        /// </summary>
        private bool CanSnapToDiagram(Point3D planePosition, WallSolverState results, DiagramType diagramCategory, int loadCombinationIndex, out double? calculatedResult, out double? shearForce)
        {
            calculatedResult = null;
            shearForce = null;
            int closestLineIndex = MeshMath.FindSegmentIndex(results.OriginalAnalyticalModel.Lines.LinesY, planePosition.Y);
            // The segment index must be valid, and Y must lie between the first and last line,
            // inclusive at both ends.
            if (closestLineIndex >= 0 && closestLineIndex < results.OriginalAnalyticalModel.Lines.CountY && planePosition.Y >= results.OriginalAnalyticalModel.Lines.LinesY[0] && !(planePosition.Y > results.OriginalAnalyticalModel.Lines.LinesY.Last()))
            {
                if (DiagramCategoryMapper.IsCrossSectionalForceType(diagramCategory))
                {
                    // The segment's upper end reads the AboveRow cut at its own line index, and
                    // the lower end reads the BelowRow cut at index + 1.
                    var above = results.EngineResultsCacheInUserUnits.GetCrossSectionalForces(loadCombinationIndex, closestLineIndex, SectionCut.AboveRow);
                    var below = results.EngineResultsCacheInUserUnits.GetCrossSectionalForces(loadCombinationIndex, closestLineIndex + 1, SectionCut.BelowRow);
                    if (above != null && below != null)
                    {
                        var aboveValue = DiagramHelpers.GetForceValue(above, diagramCategory);
                        var belowValue = DiagramHelpers.GetForceValue(below, diagramCategory);
                        var y1 = results.OriginalAnalyticalModel.Lines.LinesY[closestLineIndex];
                        var y2 = results.OriginalAnalyticalModel.Lines.LinesY[closestLineIndex + 1];
                        calculatedResult = this.CalculateIntermediateValueAt(y1, y2, planePosition, aboveValue, belowValue);
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (DiagramCategoryMapper.IsConcreteShearForceType(diagramCategory))
                {
                    bool isInPlane = diagramCategory == DiagramType.WallConcreteShearStrengthInPlaneShear;
                    // Concrete shear reads an envelope for one direction, in-plane or
                    // out-of-plane, so loadCombinationIndex is not used for it.
                    var above = results.EngineResultsCacheInUserUnits.GetWallShearEnvelope(isInPlane, closestLineIndex, SectionCut.AboveRow);
                    var below = results.EngineResultsCacheInUserUnits.GetWallShearEnvelope(isInPlane, closestLineIndex + 1, SectionCut.BelowRow);
                    if (above != null && below != null)
                    {
                        var yRangeStart = results.OriginalAnalyticalModel.Lines.LinesY[closestLineIndex];
                        var yRangeEnd = results.OriginalAnalyticalModel.Lines.LinesY[closestLineIndex + 1];
                        // PhiVc is interpolated as a magnitude. Vu keeps its sign and is computed
                        // only when the render option to show shear force is on.
                        var abovePhiVc = Math.Abs(above.PhiVc);
                        var belowPhiVc = Math.Abs(below.PhiVc);
                        calculatedResult = this.CalculateIntermediateValueAt(yRangeStart, yRangeEnd, planePosition, abovePhiVc, belowPhiVc);

                        if (EditorContext.RenderOptions.DiagramsShowShearForce)
                        {
                            shearForce = this.CalculateIntermediateValueAt(yRangeStart, yRangeEnd, planePosition, above.Vu, below.Vu);
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                return calculatedResult.HasValue;
            }
            return false;
        }

        /// <summary>
        /// Linear interpolation: builds the line through (aboveResult, aboveValueLocation) and
        /// (belowResult, belowValueLocation), with result as X and location as Y, then solves for X
        /// at the cursor's Y. Example: locations 0 and 2 with results 10 and 20 at Y 0.5 give 12.5.
        /// </summary>
        private double CalculateIntermediateValueAt(double aboveValueLocation, double belowValueLocation, Point3D currentLoc, double aboveResult, double belowResult)
        {
            Point2D p1 = new Point2D(aboveResult, aboveValueLocation), p2 = new Point2D(belowResult, belowValueLocation);
            var equation = new EyeshotGeneralLineEquation(p1, p2, false);
            return equation.CalculateX(currentLoc.Y);
        }

        /// <summary>
        /// Shared font for all tooltip text, fetched once from the font cache.
        /// </summary>
        private static readonly System.Drawing.Font selectionForm = FontsCache.GetOrCreate(DrawingConstants.DefaultFontName, DrawingConstants.MarkerSizeAlt);
    }
}
