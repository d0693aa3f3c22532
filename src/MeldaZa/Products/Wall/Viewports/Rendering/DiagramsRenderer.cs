namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    using global::App.Diagrams;
    using CustomEntities;
    using devDept.Eyeshot;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;
    using DiagramKinds;
    using EditorSupport;
    using EngineSupport;
    using Helpers;
    using MeshLoading;
    using Palettes;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
    using MeldaZa.Products.Wall.Editor.Results.Diagrams;
    using MeldaZa.Products.Wall.Services.Settings;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// Handles the rendering of diagrams placed on the walls based on the selected action in the diagram tree.
    /// It listens to the viewport's camera events, so that the diagrams matching the current point of view are shown.
    /// </summary>
    internal sealed class DiagramsRenderer : BaseRenderer, IDisposable, IDiagramsRenderer
    {
        #region Fields

        /// <summary>
        /// The material name used for applying color to diagrams with value greater than 0.
        /// </summary>
        private const string PositiveFillMaterialName = "PositiveDiagramsFillMaterial";

        /// <summary>
        /// The material name used for applying color to diagrams with value less than 0.
        /// </summary>
        private const string NegativeFillMaterialName = "NegativeDiagramsFillMaterial";

        /// <summary>
        /// The material name used for applying color to shear diagram.
        /// </summary>
        private const string ShearFillMaterialName = "ShearDiagramsFillMaterial";

        /// <summary>
        /// Contains the results which are used to display different diagram inside the editor viewport.
        /// </summary>
        private readonly ISolverController solverController;

        /// <summary>
        /// Indicates whether the workspace is currently undergoing a camera movement.
        /// </summary>
        private bool isCameraMoving;

        /// <summary>
        /// Indicates whether the diagram entities for the default camera are added to the viewport.
        /// </summary>
        private bool isDefaultViewShown;

        /// <summary>
        /// Indicates whether the diagram entities for a non-default camera are added to the viewport.
        /// </summary>
        private bool isRotatedViewShown;

        /// <summary>
        /// The fill color of diagrams with value greater than 0.
        /// </summary>
        private Color positiveFillColor;

        /// <summary>
        /// The boundaries color of diagrams with value greater than 0.
        /// </summary>
        private Color positiveBoundaryColor;

        /// <summary>
        /// The fill color of diagrams with value less than 0.
        /// </summary>
        private Color negativeFillColor;

        /// <summary>
        /// The boundaries color of diagrams with value less than 0.
        /// </summary>
        private Color negativeBoundaryColor;

        /// <summary>
        /// The fill color of shear diagram.
        /// </summary>
        private Color shearFillColor;

        /// <summary>
        /// The boundaries color of shear diagram.
        /// </summary>
        private Color shearBoundaryColor;

        /// <summary>
        /// Indicates if the diagrams with positive value are representing as a filled color.
        /// </summary>
        private bool fillPositiveDiagrams;

        /// <summary>
        /// Indicates if the diagrams with negative value are representing as a filled color.
        /// </summary>
        private bool fillNegativeDiagrams;

        /// <summary>
        /// Indicates if the shear diagrams are filled with color.
        /// </summary>
        private bool fillShearDiagrams;

        /// <summary>
        /// The tolerance value used to determine if the area of a diagram part is large enough to be drawn.
        /// </summary>
        private readonly double areaTolerance = 1E-5;

        /// <summary>
        /// The collection of diagram entities which are shown when the camera is the default camera.
        /// This collection is necessary to avoid recompiling all diagrams when the user moves between different points of view.
        /// </summary>
        private readonly List<Entity> defaultViewEntities = new List<Entity>();

        /// <summary>
        /// The collection of diagram entities which are shown when the camera is not the default camera.
        /// This collection is necessary to avoid recompiling all diagrams when the user moves between different points of view.
        /// </summary>
        private readonly List<Entity> rotatedViewEntities = new List<Entity>();

        /// <summary>
        /// The tolerance value used to determine if a diagram value should be considered to be equal to zero.
        /// </summary>
        private readonly double zeroTolerance = 1E-3;
        #endregion
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramsRenderer"/> class.
        /// </summary>
        /// <param name="projectContext">
        /// The data context with information extracted from the currently opened wall model.
        /// </param>
        /// <param name="editorContext">
        /// The data context used to access information about the data displayed in the viewport and the editor's state.
        /// </param>
        /// <param name="solverResults">
        /// A wrapper over the solver results used to access information about the results of an analysis.
        /// </param>
        public DiagramsRenderer(IWallProjectContext projectContext, EditorContext2 editorContext, ISolverController solverResults) : base(projectContext, editorContext, null)
        {
            // These four subscriptions are undone in Dispose. Every handler added here must also
            // be removed there.
            solverController = solverResults;

            editorContext.Editor.CameraMoveBegin += OnCameraMoveBegin;
            editorContext.Editor.CameraMoveEnd += OnCameraMoveEnd;
            editorContext.Editor.MouseMove += OnMouseMove;
            editorContext.Editor.ViewFitted += OnViewFitted;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Removes every diagram rendered in the viewport and resets the diagram related state of the editor.
        /// </summary>
        public void ClearDiagrams()
        {
            // Only entities on the diagrams layer are removed. The cached lists are emptied next,
            // so the next refresh rebuilds them from scratch.
            Editor.Entities.RemoveWhere(entity => entity.LayerName == LayerNames.DiagramsLayer);

            defaultViewEntities.Clear();
            rotatedViewEntities.Clear();

            // Both flags are reset so that the next UpdateShownDiagrams adds entities whichever
            // camera is active.
            isDefaultViewShown = false;
            isRotatedViewShown = false;

            Editor.BusyText = null;
            EditorContext.Diagrams.StiffenerElementsSnapItems.Clear();
            EditorContext.Diagrams.DiagramCenter = null;
            Editor.ShouldDisableWhenBusy = false;
        }


        /// <summary>
        /// Updates the diagrams rendered in the viewport based on the latest selected action.
        /// Any diagram which is shown before this method invocation will be cleared.
        /// </summary>
        public void RefreshDiagrams()
        {
            DiagramTreeItem selectedDiagram = EditorContext.Diagrams.SelectedItem as DiagramTreeItem;
            bool hasAnalyzerResult = solverController.Results?.AnalyzerResult == WallAnalysisRunner.AnalysisStatus.Completed;

            WallSolverState results = hasAnalyzerResult ? solverController.Results : null;
            if (Options.ShowDiagrams && selectedDiagram != null && results != null)
            {
                // Headers the helper marks as skipped clear all diagrams and disable the viewport
                // while it is busy. Two categories also get an explanation text.
                if (selectedDiagram.IsHeader && DiagramHelpers.ShouldSkipDiagram(ProjectContext, selectedDiagram))
                {
                    ClearDiagrams();
                    Editor.ShouldDisableWhenBusy = true;

                    if (selectedDiagram.Category == DiagramCategory.StiffenerInternalForce && !ProjectContext.Model.HasLinearObjectStiffeners())
                    {
                        string noStiffenersMessage = Strings.StringNoNonNullStiffenersPresentInTheModel.ToDisplayText().CapitalizeFirstLetter()
                                                     + Strings.StringResultsNotAvailable.ToDisplayText();

                        // A Graphics object built from the viewport's device context is needed to
                        // measure the message in the busy message font while justifying it.
                        using (Graphics g = Graphics.FromHdc(Editor.renderContext.DeviceContext()))
                        {
                            noStiffenersMessage = TextAlignmentHelper.Justify(g, noStiffenersMessage, Editor.BusyMessageFont);
                        }

                        Editor.BusyText = noStiffenersMessage;
                    }
                    else if (selectedDiagram.Category == DiagramCategory.WallConcreteShearForce && ProjectContext.Model.SolverOptions.CheckConcreteShearStrength == CheckConcreteShearStrength.Disabled)
                    {
                        string noStiffenersMessage = Strings.StringConcreteShearStrengthCheckNotSelectedInSolver.ToDisplayText().CapitalizeFirstLetter()
                                                     + Strings.StringResultsNotAvailable.ToDisplayText();

                        using (Graphics g = Graphics.FromHdc(Editor.renderContext.DeviceContext()))
                        {
                            noStiffenersMessage = TextAlignmentHelper.Justify(g, noStiffenersMessage, Editor.BusyMessageFont);
                        }

                        Editor.BusyText = noStiffenersMessage;
                    }

                    // The viewport stays cleared and disabled until another item is selected.
                    return;
                }

                // Other header items only clear the busy text. Diagrams already shown stay in
                // place.
                if (selectedDiagram.IsHeader)
                {
                    Editor.BusyText = null;
                    return;
                }

                // The colours and fill flags must be loaded before rendering, because
                // CreateDiagram and the colour helpers read them.
                InitializeColors();

                ClearDiagrams();
                if (selectedDiagram.Category == DiagramCategory.StiffenerInternalForce)
                {
                    RenderStiffenerDiagrams();
                }
                else if (selectedDiagram.Category == DiagramCategory.WallCrossSectionalForce)
                {
                    RenderCrossSectionalForceDiagrams();
                }
                else if (selectedDiagram.Category == DiagramCategory.WallConcreteShearForce)
                {
                    RenderConcreteShearDiagrams();
                }

                // No explicit redraw is requested here.
                UpdateShownDiagrams(false);
            }
            else
            {
                // The viewport is cleared when diagrams are hidden, when nothing is selected, or
                // when the analysis did not run successfully.
                ClearDiagrams();
            }
        }

        /// <summary>
        /// Releases the resources used by an instance of the <see cref="DiagramsRenderer"/> class and unsubscribes from all events.
        /// </summary>
        public void Dispose()
        {
            Editor.CameraMoveBegin -= OnCameraMoveBegin;
            Editor.CameraMoveEnd -= OnCameraMoveEnd;
            Editor.MouseMove -= OnMouseMove;
            Editor.ViewFitted -= OnViewFitted;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Render diagrams for wall cross-sectional forces.
        /// </summary>
        private void RenderCrossSectionalForceDiagrams()
        {
            AnalyticalModel analyticalModel = solverController.Results.OriginalAnalyticalModel;
            WallSolverState engineResults = solverController.Results;

            DiagramTreeItem selectedDiagramSetup = (DiagramTreeItem)EditorContext.Diagrams.SelectedItem;
            DiagramType diagramValueType = selectedDiagramSetup.Type;
            // The selected combination index counts from the first combination after the service
            // load combinations. Example: with 3 service combinations, selected index 1 reads
            // combination 4.
            int actualCombinationIndex = selectedDiagramSetup.CombinationIndex + ProjectContext.Model.ServiceLoadCombinations.Count;

            DiagramHelpers.DiagramBounds wallBoundaries = DiagramHelpers.ComputeBoundsFromLines(engineResults);
            RenderGridLines(analyticalModel, wallBoundaries);

            double absoluteMaximum;
            double min;
            double max;
            bool findAverageRange;

            // When no force scale can be computed, the method returns before any diagram is built.
            // Only the grid lines added above remain.
            if (!DiagramHelpers.TryComputeForceScale(engineResults, wallBoundaries, diagramValueType, actualCombinationIndex, out absoluteMaximum, out min, out max, out findAverageRange))
            {
                return;
            }

            // The diagram base line runs along the horizontal midpoint of the bounds. It is stored
            // so the editor can read the same centre.
            double wallCenter = 0.5 * (wallBoundaries.Min[0] + wallBoundaries.Max[0]);
            EditorContext.Diagrams.DiagramCenter = wallCenter;
            // DiagramsScale is a percentage. Example: 150 multiplies the scale by 1.5.
            absoluteMaximum *= Options.DiagramsScale / 100d;

            for (var iRow = 0; iRow < analyticalModel.Lines.CountY - 1; iRow++)
            {
                // Each row uses the cut above its lower line and the cut below its upper line, so
                // the values belong to the two ends of the same row.
                CrossSectionalForces aboveRowForces = engineResults.EngineResultsCacheInUserUnits.GetCrossSectionalForces(actualCombinationIndex, iRow, SectionCut.AboveRow);
                CrossSectionalForces belowRowForces = engineResults.EngineResultsCacheInUserUnits.GetCrossSectionalForces(actualCombinationIndex, iRow + 1, SectionCut.BelowRow);

                // The first row with missing forces stops the loop, and no later rows are drawn.
                if (aboveRowForces == null || belowRowForces == null)
                {
                    return;
                }

                double valueAbove = DiagramHelpers.GetForceValue(aboveRowForces, diagramValueType);
                double valueBelow = DiagramHelpers.GetForceValue(belowRowForces, diagramValueType);

                // A NaN at either end skips only this row.
                if (!double.IsNaN(valueAbove) && !double.IsNaN(valueBelow))
                {
                    RenderRowDiagram(analyticalModel, selectedDiagramSetup, iRow, absoluteMaximum, wallCenter, valueAbove, valueBelow, DrawingConstants.DiagramsElevation, fillPositiveDiagrams, fillNegativeDiagrams, this.ApplyDiagramColor);
                }
            }
        }

        /// <summary>
        /// Computes the area of the triangle defined by three points, rounded to five decimals.
        /// </summary>
        /// <param name="first">
        /// The first vertex of the triangle.
        /// </param>
        /// <param name="second">
        /// The second vertex of the triangle.
        /// </param>
        /// <param name="third">
        /// The third vertex of the triangle.
        /// </param>
        /// <returns>
        /// The rounded area of the triangle.
        /// </returns>
        private double ComputeRoundedArea(Point3D first, Point3D second, Point3D third)
        {
            double area = EyeshotGeometry.Area(first, second, third);
            area = Math.Round(area, 5);
            return area;
        }

        /// <summary>
        /// Creates the diagram entities of a single wall row, between two consecutive horizontal mesh lines.
        /// </summary>
        /// <param name="analyticalModel">
        /// The analytical model whose mesh lines bound the row.
        /// </param>
        /// <param name="diagramSetup">
        /// The selected diagram, used to determine whether a 3D representation is needed.
        /// </param>
        /// <param name="rowIndex">
        /// The index of the row.
        /// </param>
        /// <param name="scale">
        /// The scaling factor of the diagram values to the model.
        /// </param>
        /// <param name="center">
        /// The horizontal coordinate of the diagrams' base line.
        /// </param>
        /// <param name="valueAbove">
        /// The diagram value at the lower line of the row.
        /// </param>
        /// <param name="valueBelow">
        /// The diagram value at the upper line of the row.
        /// </param>
        /// <param name="elevation">
        /// The elevation of the diagrams, also used as offset of the 3D representation.
        /// </param>
        /// <param name="fillPositive">
        /// The fill flag passed for diagram parts with positive values.
        /// </param>
        /// <param name="fillNegative">
        /// The fill flag passed for diagram parts with negative values.
        /// </param>
        /// <param name="applyColor">
        /// The action applying the colors to each created diagram.
        /// </param>
        /// <param name="applyMetadata">
        /// An optional action completing the metadata of each created diagram.
        /// </param>
        /// <param name="direction">
        /// The direction in which the 3D representation is offset.
        /// </param>
        /// <returns>
        /// <c>false</c> if the intersection of the diagram with its base line could not be computed; otherwise <c>true</c>.
        /// </returns>
        private bool RenderRowDiagram(AnalyticalModel analyticalModel, DiagramTreeItem diagramSetup, int rowIndex, double scale, double center, double valueAbove, double valueBelow, float elevation, bool fillPositive, bool fillNegative, Action<DiagramResult, double> applyColor, Action<DiagramMetadata> applyMetadata = null, double direction = 1d)
        {
            // Rows sit between consecutive entries of LinesY, so rowIndex + 1 must be a valid
            // index. Callers loop to CountY - 1.
            double lowerY = analyticalModel.Lines.LinesY[rowIndex];
            double upperY = analyticalModel.Lines.LinesY[rowIndex + 1];

            var baseStart = new Point3D(center, lowerY, elevation);
            var baseEnd = new Point3D(center, upperY, elevation);
            // The raised representation is shifted sideways by elevation * direction. A direction
            // of -1 puts it on the other side of the base line.
            var offsetBaseStart = new Point3D(center + elevation * direction, lowerY, elevation);
            var offsetBaseEnd = new Point3D(center + elevation * direction, upperY, elevation);
            // Flat points map the scaled value to an X offset from the centre. Example: center =
            // 2, valueAbove = 5 and scale = 0.1 give X = 2.5.
            var valueStart = new Point3D(center + valueAbove * scale, lowerY, elevation);
            var valueEnd = new Point3D(center + valueBelow * scale, upperY, elevation);
            var raisedStart = new Point3D(center + elevation * direction, lowerY, valueAbove * scale);
            var raisedEnd = new Point3D(center + elevation * direction, upperY, valueBelow * scale);

            // Every diagram built for this row passes through this helper, so colouring and any
            // extra metadata are applied the same way each time.
            DiagramResult CreateColoredDiagram(bool isFilled, double value1, double value2, double signValue, params Point3D[] points)
            {
                DiagramResult result = CreateDiagram(isFilled, value1, value2, signValue, points);
                applyColor(result, signValue);
                // Only diagrams that carry metadata get applyMetadata. It is optional, and only
                // the concrete shear rows pass it.
                if (result.Metadata != null && applyMetadata != null)
                {
                    applyMetadata(result.Metadata);
                }

                return result;
            }

            // A sign change inside the row, with neither end exactly zero, splits the diagram into
            // two triangles that meet where the value line crosses the base line. Example: with
            // valueAbove = 4, valueBelow = -2 and a row from y = 0 to y = 3, the crossing lies at
            // y = 3 * 4 / 6 = 2. If either end is exactly zero, the row falls through to the
            // single-polygon branch below.
            if (Math.Sign(valueAbove) != Math.Sign(valueBelow) && Math.Sign(valueAbove) != 0 && Math.Sign(valueBelow) != 0)
            {
                // Both points share X = center, so this is the vertical base line x = center. The
                // second point only needs a Y that differs from the first.
                var centerLine = new EyeshotGeneralLineEquation(new Point2D(center, 0d), new Point2D(center, 1d), false);
                var valueLine = new EyeshotGeneralLineEquation(valueStart, valueEnd, false);

                Point2D intersection = valueLine.Intersection(centerLine);
                // The 2D intersection is lifted back to the diagram elevation so it lies in the
                // same plane as the base and value points.
                Point3D pointOfIntersection = intersection == null ? null : Converter.ConvertD3D(intersection, elevation);
                // When the lines yield no intersection, nothing is drawn for this row and the
                // caller receives false.
                if (pointOfIntersection == null)
                {
                    return false;
                }

                // The crossing point is cloned so that shifting it for the raised version leaves
                // the flat triangle's vertex untouched.
                Point3D offsetIntersection = (Point3D)pointOfIntersection.Clone();
                offsetIntersection.X += elevation * direction;

                // Triangles whose rounded area is below areaTolerance are skipped. This happens
                // when the crossing lies almost at the lower line, and it avoids degenerate
                // polygons.
                if (ComputeRoundedArea(baseStart, pointOfIntersection, valueStart) >= areaTolerance)
                {
                    DiagramResult diagram = CreateColoredDiagram(valueAbove >= 0d ? fillPositive : fillNegative, valueAbove, 0d, valueAbove, baseStart, valueStart, pointOfIntersection);
                    AddDiagramEntities(defaultViewEntities, diagram);

                    // When no raised version is requested, the flat diagram is reused for the
                    // rotated view, so both lists hold the same entities.
                    if (diagramSetup.Render3D)
                    {
                        diagram = CreateColoredDiagram(valueAbove >= 0d ? fillPositive : fillNegative, valueAbove, 0d, valueAbove, offsetBaseStart, raisedStart, offsetIntersection);
                    }

                    AddDiagramEntities(rotatedViewEntities, diagram);
                }

                // The upper triangle gets the same area check, so a crossing near the upper line
                // produces only one triangle.
                if (ComputeRoundedArea(baseEnd, pointOfIntersection, valueEnd) >= areaTolerance)
                {
                    DiagramResult diagram = CreateColoredDiagram(valueBelow >= 0d ? fillPositive : fillNegative, 0d, valueBelow, valueBelow, baseEnd, valueEnd, pointOfIntersection);
                    AddDiagramEntities(defaultViewEntities, diagram);

                    if (diagramSetup.Render3D)
                    {
                        diagram = CreateColoredDiagram(valueBelow >= 0d ? fillPositive : fillNegative, 0d, valueBelow, valueBelow, offsetBaseEnd, raisedEnd, offsetIntersection);
                    }

                    AddDiagramEntities(rotatedViewEntities, diagram);
                }
            }
            else if (Math.Abs(valueAbove) < zeroTolerance && Math.Abs(valueBelow) < zeroTolerance)
            {
                // One Line instance is shared by both view lists.
                var singleLineDiagram = new Line(baseStart, baseEnd) { LineWeight = 1f, ColorMethod = colorMethodType.byEntity, Color = positiveBoundaryColor };
                defaultViewEntities.Add(singleLineDiagram);
                rotatedViewEntities.Add(singleLineDiagram);
            }
            else
            {
                // The sign of the polygon comes from the lower end, or from the upper end when the
                // lower one is exactly zero. Example: valueAbove = 0 and valueBelow = -3 give sign
                // = -1.
                int sign = Math.Sign(valueAbove) != 0 ? Math.Sign(valueAbove) : Math.Sign(valueBelow);

                // The four points go round the quadrilateral: base end, value end, value start,
                // base start.
                DiagramResult diagram = CreateColoredDiagram(sign >= 0 ? fillPositive : fillNegative, valueAbove, valueBelow, sign, baseEnd, valueEnd, valueStart, baseStart);
                AddDiagramEntities(defaultViewEntities, diagram);

                if (diagramSetup.Render3D)
                {
                    // The raised copy keeps X at the offset base line and puts the scaled values
                    // into Z. The diagram then stands out of the wall plane when the camera is
                    // rotated.
                    diagram = CreateColoredDiagram(sign >= 0 ? fillPositive : fillNegative, valueAbove, valueBelow, sign, offsetBaseEnd, raisedEnd, raisedStart, offsetBaseStart);
                }

                AddDiagramEntities(rotatedViewEntities, diagram);
            }

            return true;
        }

        /// <summary>
        /// Adds the grid lines drawn behind the wall diagrams: three vertical lines and one horizontal line for each mesh line.
        /// </summary>
        /// <param name="analyticalModel">
        /// The analytical model whose horizontal mesh lines are drawn.
        /// </param>
        /// <param name="bounds">
        /// The boundaries of the diagrams area.
        /// </param>
        private void RenderGridLines(AnalyticalModel analyticalModel, DiagramHelpers.DiagramBounds bounds)
        {
            Color gridColor = DrawingConstants.GridColor;

            for (var iColumn = 0; iColumn < 3; iColumn++)
            {
                // Column 0 sits at Min, column 1 at the midpoint, and column 2 at Max. Example:
                // Min = -2 and Max = 6 give X = -2, 2 and 6.
                float x = (float)(0.5 * (2d - iColumn) * bounds.Min[0] + 0.5 * iColumn * bounds.Max[0]);
                AddGridLine(new Point3D(x, bounds.Min[1], DrawingConstants.GridLinesElevation), new Point3D(x, bounds.Max[1], DrawingConstants.GridLinesElevation));
            }

            // Every horizontal mesh line gets a grid line, including the outermost ones, so there
            // are CountY lines.
            for (var iRow = 0; iRow < analyticalModel.Lines.CountY; iRow++)
            {
                double y = analyticalModel.Lines.LinesY[iRow];
                AddGridLine(new Point3D(bounds.Min[0], y, DrawingConstants.GridLinesElevation), new Point3D(bounds.Max[0], y, DrawingConstants.GridLinesElevation));
            }

            // Grid lines are placed in both view lists, so they stay visible whichever view is
            // shown.
            void AddGridLine(Point3D start, Point3D end)
            {
                var line = new Line(start, end) { ColorMethod = colorMethodType.byEntity, Color = gridColor, LineWeightMethod = colorMethodType.byEntity, LineWeight = 1f };
                defaultViewEntities.Add(line);
                rotatedViewEntities.Add(line);
            }
        }

        /// <summary>
        /// Re-display the diagrams correctly when the <see cref="Workspace.ViewFit"/> method is triggered.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="args">
        /// The arguments of the event.
        /// </param>
        private void OnViewFitted(object sender, EventArgs args)
        {
            UpdateShownDiagrams();
        }

        /// <summary>
        /// Re-display the diagrams correctly when the camera is being modified by the user.
        /// </summary>
        /// <param name="sender">
        /// Not used.
        /// </param>
        /// <param name="args">
        /// Not used.
        /// </param>
        private void OnMouseMove(object sender, MouseEventArgs args)
        {
            // Mouse moves matter only between CameraMoveBegin and CameraMoveEnd. The view can then
            // switch while the user is still dragging.
            if (isCameraMoving)
            {
                UpdateShownDiagrams();
            }
        }

        /// <summary>
        /// Updates the value which indicates that the viewport is in the middle of a camera movement operation.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="parameters">
        /// The event arguments.
        /// </param>
        private void OnCameraMoveBegin(object sender, Workspace.CameraMoveEventArgs parameters)
        {
            isCameraMoving = true;
        }

        /// <summary>
        /// Updates the value which indicates that the viewport is <b>not</b> in the middle of a camera movement operation.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="parameters">
        /// The event arguments.
        /// </param>
        private void OnCameraMoveEnd(object sender, Workspace.CameraMoveEventArgs parameters)
        {
            // The flag is cleared before the update, so the update reflects the final camera
            // position.
            isCameraMoving = false;

            UpdateShownDiagrams();
        }

        /// <summary>
        /// Shows the diagram entities which correspond to the current camera position.
        /// </summary>
        /// <param name="reDrawViewport">
        /// Indicates whether the viewport needs to be invalidated after this operation's is complete.
        /// It is always set to <b>true</b> when the method invocation is triggered by a viewport specific event,
        /// thus those events cannot invalidate the viewport by themselves in a set order.
        /// </param>
        private void UpdateShownDiagrams(bool reDrawViewport = true)
        {
            // Entities are swapped only when the view kind changes. The flags prevent re-adding
            // the same set on every mouse move.
            if (EditorContext.Editor.IsCameraInDefaultPosition())
            {
                if (!isDefaultViewShown)
                {
                    // The other set is removed before this one is synced, so flat and raised
                    // diagrams never show together.
                    Editor.Entities.RemoveMatching(rotatedViewEntities);
                    SyncEntities(defaultViewEntities, LayerNames.DiagramsLayer);

                    isDefaultViewShown = true;
                    isRotatedViewShown = false;
                }
            }
            else if (!isRotatedViewShown)
            {
                Editor.Entities.RemoveMatching(defaultViewEntities);
                SyncEntities(rotatedViewEntities, LayerNames.DiagramsLayer);

                isRotatedViewShown = true;
                isDefaultViewShown = false;
            }

            // Callers inside a rendering pass pass false and leave the redraw to the viewport.
            // Event handlers pass true.
            if (reDrawViewport)
            {
                EditorContext.Editor.Invalidate();
            }
        }

        /// <summary>
        /// Updates the material and color of an entity which represents a diagram.
        /// </summary>
        /// <param name="diagramEntity">
        /// The entity representing a diagram.
        /// </param>
        /// <param name="value">
        /// The value of the diagram, which is used to determine the fill and boundary color.
        /// </param>
        private void ApplyDiagramColor(Entity diagramEntity, double value)
        {
            diagramEntity.ColorMethod = colorMethodType.byEntity;
            // Regions get their colour through a named material. Paths and lines get it directly
            // through Color.
            if (diagramEntity is CustomRegion)
            {
                diagramEntity.MaterialName = value >= 0 ? PositiveFillMaterialName : NegativeFillMaterialName;
            }
            else
            {
                diagramEntity.Color = value >= 0 ? positiveBoundaryColor : negativeBoundaryColor;
            }
        }

        /// <summary>
        /// Updates the material and color of an definition which represents a diagram.
        /// </summary>
        /// <param name="definition">
        /// The definition representing a diagram.
        /// </param>
        /// <param name="value">
        /// The value of the diagram, which is used to determine the fill and boundary color.
        /// </param>
        private void ApplyDiagramColor(DiagramResult definition, double value)
        {
            // Regions are recoloured only when filling is on. Paths are always recoloured.
            if (definition.Region != null && Options.FillDiagrams)
            {
                ApplyDiagramColor(definition.Region, value);
            }

            if (definition.Path != null)
            {
                ApplyDiagramColor(definition.Path, value);
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="DiagramResult"/> based on the provided parameters.
        /// </summary>
        /// <param name="isPositive">
        /// Determines whether the diagram is created as a filled region or as a path.
        /// </param>
        /// <param name="value1">
        /// The value of the diagram at the diagram's start point.
        /// </param>
        /// <param name="value2">
        /// The value of the diagram at the diagram's end point.
        /// </param>
        /// <param name="signValue">
        /// The sign which determines if the current diagram trend is considered to be positive or negative.
        /// This is not necessarily identical with either <paramref name="value1"/> or <paramref name="value2"/>, since there are some cases where
        /// these values are positive, while the diagram trend is negative.
        /// </param>
        /// <param name="points">
        /// The articulation points of the diagram's perimeter.
        /// </param>
        /// <returns>
        /// An instance of <see cref="DiagramResult"/>.
        /// </returns>
        private DiagramResult CreateDiagram(bool isPositive, double value1, double value2, double signValue, params Point3D[] points)
        {
            var metadata = new DiagramMetadata
            {
                SignValue = signValue,
                Points = points,
                Value1 = value1,
                Value2 = value2
            };

            return CreateDiagram(metadata, isPositive, signValue, points);
        }

        /// <summary>
        /// Creates an instance of <see cref="DiagramResult"/> based on the provided parameters.
        /// </summary>
        /// <param name="stiffenerInternalForces">
        /// The stiffener internal forces associated with these diagrams.
        /// </param>
        /// <param name="isPositive">
        /// Determines whether the diagram is created as a filled region or as a path.
        /// </param>
        /// <param name="value1">
        /// The value of the diagram at the diagram's start point.
        /// </param>
        /// <param name="value2">
        /// The value of the diagram at the diagram's end point.
        /// </param>
        /// <param name="signValue">
        /// The sign which determines if the current diagram trend is considered to be positive or negative.
        /// This is not necessarily identical with either <paramref name="value1"/> or <paramref name="value2"/>, since there are some cases where
        /// these values are positive, while the diagram trend is negative.
        /// </param>
        /// <param name="points">
        /// The articulation points of the diagram's perimeter.
        /// </param>
        /// <returns>
        /// An instance of <see cref="DiagramResult"/>.
        /// </returns>
        private DiagramResult CreateDiagram(StiffenerInternalForces stiffenerInternalForces, bool isPositive, double value1, double value2, double signValue, params Point3D[] points)
        {
            var metadata = new DiagramMetadata
            {
                SignValue = signValue,
                Points = points,
                StiffenerInternalForces = stiffenerInternalForces,
                Value1 = value1,
                Value2 = value2
            };

            return CreateDiagram(metadata, isPositive, signValue, points);
        }

        /// <summary>
        /// Creates and initializes an instance of <see cref="DiagramResult"/>.
        /// </summary>
        /// <param name="metadata">
        /// The metadata used to initialize definition's <see cref="DiagramResult.Metadata"/> property.
        /// </param>
        /// <param name="isPositive">
        /// Determines whether the diagram is created as a filled region (<c>true</c>) or as a path (<c>false</c>).
        /// </param>
        /// <param name="signValue">
        /// The sign which determines if the current diagram is considered to be positive or negative.
        /// This is not necessarily identical with either <see cref="DiagramMetadata.Value1"/> or <see cref="DiagramMetadata.Value2"/>, since there are some cases where
        /// these values are positive, while the diagram is negative or vice versa.
        /// </param>
        /// <param name="points">
        /// The articulation points bounding the diagram's area.
        /// </param>
        /// <returns>
        /// A new instance of <see cref="DiagramResult"/>.
        /// </returns>
        private DiagramResult CreateDiagram(DiagramMetadata metadata, bool isPositive, double signValue, params Point3D[] points)
        {
            DiagramResult diagramDefinition = new DiagramResult { Metadata = metadata };
            if (isPositive)
            {
                // The points are reversed when the normal check fails, so the polygon is always
                // built from the winding the check accepts.
                if (!EyeshotGeometry.VerifyPolygonNormal(points))
                {
                    points = Enumerable.Reverse(points).ToArray();
                }

                diagramDefinition.Region = new CustomRegion(devDept.Eyeshot.Entities.Region.CreatePolygon(points))
                {
                    VisualOrder = points[0].Z,
                    EntityData = metadata,
                    EdgeColor = signValue >= 0d ? positiveBoundaryColor : negativeBoundaryColor,
                    LineSize = 1,
                    Blend = false
                };

                ApplyDiagramColor(diagramDefinition.Region, signValue);
                // Each region is regenerated and compiled once, when it is created. Switching
                // between the cached views then needs no rebuild.
                diagramDefinition.Region.Regen(0d);
                diagramDefinition.Region.Compile(new CompileParams(Editor));
            }
            else
            {
                // The points are cloned before being lifted, so the array stored in the metadata
                // keeps its original coordinates.
                points = points.Select(point => (Point3D)point.Clone()).ToArray();

                // Paths are lifted by 1E-4 so they lie just above a region built at the same
                // elevation.
                points.ForEach(point => point.Z += 1E-4);
                diagramDefinition.Path = new CustomLinearPath(points)
                {
                    VisualOrder = points[0].Z,
                    EntityData = metadata,
                    LineWeight = Options.FillDiagrams ? 1 : 2,
                    LineWeightMethod = colorMethodType.byEntity
                };

                ApplyDiagramColor(diagramDefinition.Path, signValue);
            }

            return diagramDefinition;
        }

        /// <summary>
        /// Adds the region and path entities of <paramref name="diagramDefinition"/> to the collection.
        /// </summary>
        /// <param name="diagrams">
        /// The collection receiving the entities.
        /// </param>
        /// <param name="diagramDefinition">
        /// The diagram whose entities are added.
        /// </param>
        private void AddDiagramEntities(List<Entity> diagrams, DiagramResult diagramDefinition)
        {
            // DiagramResult.Null is always null, so skipped parts arrive here as null and add
            // nothing.
            if (diagramDefinition == null)
            {
                return;
            }

            if (diagramDefinition.Region != null)
            {
                diagrams.Add(diagramDefinition.Region);
            }

            if (diagramDefinition.Path != null)
            {
                diagrams.Add(diagramDefinition.Path);
            }
        }

        /// <summary>
        /// Initializes the colors and materials of the diagrams.
        /// </summary>
        private void InitializeColors()
        {
            // The layer is created before any entity is synced onto it.
            if (!LayerExists(LayerNames.DiagramsLayer))
            {
                GetOrCreateLayer(LayerNames.DiagramsLayer);
            }

            DiagramsColorsSettings diagramsColorSettings = Settings.DiagramColors;

            negativeBoundaryColor = diagramsColorSettings.NegativeDiagramsBoundariesColor.Convert();
            negativeFillColor = diagramsColorSettings.NegativeDiagramsFillColor.Convert();
            positiveBoundaryColor = diagramsColorSettings.PositiveDiagramsBoundariesColor.Convert();
            positiveFillColor = diagramsColorSettings.PositiveDiagramsFillColor.Convert();
            shearFillColor = diagramsColorSettings.ShearDiagramFill.Convert();
            shearBoundaryColor = diagramsColorSettings.ShearDiagramBoundaries.Convert();

            // Materials are looked up by name, so these names must match those assigned in
            // ApplyDiagramColor and ApplyShearDiagramColor.
            GetOrCreateMaterial(PositiveFillMaterialName, positiveFillColor);
            GetOrCreateMaterial(NegativeFillMaterialName, negativeFillColor);
            GetOrCreateMaterial(ShearFillMaterialName, shearFillColor);

            // A fully transparent fill colour turns off region creation for that sign. Only the
            // outline path is built then.
            fillPositiveDiagrams = Options.FillDiagrams && positiveFillColor.A > 0;
            fillNegativeDiagrams = Options.FillDiagrams && negativeFillColor.A > 0;
            fillShearDiagrams = Options.FillDiagrams && shearFillColor.A > 0;
        }

        /// <summary>
        /// Render diagrams for stiffener internal forces.
        /// </summary>
        private void RenderStiffenerDiagrams()
        {
            // An engine result without stiffener forces draws nothing and adds no snap items.
            if (!solverController.Results.EngineResults.StiffenerInternalForces.Any())
            {
                return;
            }

            AnalyticalModel analyticalModel = solverController.Results.OriginalAnalyticalModel;
            WallSolverState engineResults = solverController.Results;

            DiagramTreeItem selectedDiagramSetup = (DiagramTreeItem)EditorContext.Diagrams.SelectedItem;
            DiagramType diagramValueType = selectedDiagramSetup.Type;
            int actualCombinationIndex = selectedDiagramSetup.CombinationIndex;
            // This offset uses the solver input's service combinations, while wall diagrams read
            // the count from the project model.
            actualCombinationIndex += solverController.Input.ServiceLoadCombinations.Count;

            double absoluteMaximum;
            double min;
            double max;
            bool findAverageRange;
            DiagramHelpers.ComputeStiffenerScale(engineResults, analyticalModel, diagramValueType, actualCombinationIndex, out absoluteMaximum, out min, out max, out findAverageRange);
            absoluteMaximum = (absoluteMaximum * Options.DiagramsScale) / 100d;

            foreach (StiffenerInternalForces iterationInternalForce in solverController.Results.EngineResultsCacheInUserUnits.StiffenerInternalForces)
            {
                // Only forces of the selected combination are drawn.
                if (iterationInternalForce.CombinationIndex != actualCombinationIndex)
                {
                    continue;
                }

                // Find matching element
                LinearMeshElement matchingStiffener = analyticalModel.GetStiffenerElement(iterationInternalForce.StiffenerElementId);

                RenderStiffenerDiagram(diagramValueType, iterationInternalForce, matchingStiffener, absoluteMaximum, selectedDiagramSetup.Render3D);

                double value1;
                double value2;
                DiagramHelpers.GetStiffenerEndForces(iterationInternalForce, diagramValueType, out value1, out value2);

                // A snapping line carrying the end values is added for each drawn stiffener, and
                // ClearDiagrams empties these again.
                EditorContext.Diagrams.StiffenerElementsSnapItems.Add(
                    new LinearElementSnappingLine(matchingStiffener, value1, value2));
            }
        }

        /// <summary>
        /// Computes the points of the start and end representation of a stiffener element level diagram.
        /// </summary>
        /// <param name="diagramValueType">
        /// The type of internal force - moment or shear.
        /// </param>
        /// <param name="element">
        /// The internal force of the stiffener element.
        /// </param>
        /// <param name="linearMeshElement">
        /// The stiffener of <paramref name="element"/> as an <see cref="LinearMeshElement"/>.
        /// </param>
        /// <param name="multiplier">
        /// The scaling factor of the model to screen.
        /// </param>
        /// <param name="is3D">
        /// Indicates whether the diagram should be rendered on 2 (<c>false</c>) or 3 (<c>true</c>) axes.
        /// </param>
        private void RenderStiffenerDiagram(DiagramType diagramValueType, StiffenerInternalForces element, LinearMeshElement linearMeshElement, double multiplier, bool is3D)
        {
            double startValue;
            double endValue;
            DiagramHelpers.GetStiffenerEndForces(element, diagramValueType, out startValue, out endValue);

            double startValueScaled = startValue * multiplier;
            double endValueScaled = endValue * multiplier;

            Point3D startPoint = Converter.ConvertD3D(linearMeshElement.StartPoint, DrawingConstants.StiffenerDiagramsElevation);
            Point3D endPoint = Converter.ConvertD3D(linearMeshElement.EndPoint, DrawingConstants.StiffenerDiagramsElevation);

            Point3D startPointEnd = (Point3D)startPoint.Clone();
            Point3D endPointEnd = (Point3D)endPoint.Clone();

            // The offset direction depends on whether the stiffener is vertical, so the diagram is
            // always drawn perpendicular to the element.
            DiagramHelpers.OffsetPoint(startPointEnd, DefinitionsHelper.IsVertical(linearMeshElement.LinearObject), startValueScaled);
            DiagramHelpers.OffsetPoint(endPointEnd, DefinitionsHelper.IsVertical(linearMeshElement.LinearObject), endValueScaled);

            // Math.Sign returns 0 for zero. So one zero end paired with a non-zero end also takes
            // the intersection branch.
            bool intersectionPointNeeded = Math.Sign(startValueScaled) != Math.Sign(endValueScaled);

            // This check uses <= on scaled values, while the wall rows use < on unscaled values.
            if (Math.Abs(startValueScaled) <= zeroTolerance && Math.Abs(endValueScaled) <= zeroTolerance)
            {
                var singleLineDiagram = new Line(startPoint, endPoint){LineWeight = 1f};
                ApplyDiagramColor(singleLineDiagram, startValueScaled);
                defaultViewEntities.Add(singleLineDiagram);
                rotatedViewEntities.Add(singleLineDiagram);
            }
            else if (!intersectionPointNeeded)
            {
                var points = new List<Point3D>();
                points.AddRange(new[] { endPoint });
                if (endPoint != endPointEnd)
                {
                    points.Add(endPointEnd);
                }

                if (startPoint != startPointEnd)
                {
                    points.Add(startPointEnd);
                }

                points.Add(startPoint);
                // The fill flag follows the sign of the start value. The metadata keeps the
                // unscaled end values.
                DiagramResult diagram = CreateDiagram(element, startValueScaled >= 0 ? fillPositiveDiagrams : fillNegativeDiagrams, startValue, endValue, startValueScaled, points.ToArray());

                AddDiagramEntities(defaultViewEntities, diagram);

                if (is3D)
                {
                    // The raised copy restarts from the unshifted end points and uses the scaled
                    // values as Z.
                    startPointEnd = (Point3D)startPoint.Clone();
                    endPointEnd = (Point3D)endPoint.Clone();
                    startPointEnd.Z = startValueScaled;
                    endPointEnd.Z = endValueScaled;

                    points.Clear();
                    points.Add(endPoint);
                    if (endPoint != endPointEnd)
                    {
                        points.Add(endPointEnd);
                    }

                    if (startPoint != startPointEnd)
                    {
                        points.Add(startPointEnd);
                    }

                    points.Add(startPoint);
                    diagram = CreateDiagram(element, startValueScaled >= 0 ? fillPositiveDiagrams : fillNegativeDiagrams, startValue, endValue, startValueScaled, points.ToArray());
                    AddDiagramEntities(rotatedViewEntities, diagram);
                }
                else
                {
                    AddDiagramEntities(rotatedViewEntities, diagram);
                }
            }
            else
            {
                var scaledLine = new EyeshotGeneralLineEquation(startPoint, endPoint, false);

                var regularLine = new EyeshotGeneralLineEquation(startPointEnd, endPointEnd, false);

                Point2D intersection = regularLine.Intersection(scaledLine);
                // The intersection is converted at Z = 0 and moved to the stiffener elevation on
                // the next step.
                Point3D pointOfIntersection = intersection == null ? null : Converter.ConvertD3D(intersection, 0d);
                if (pointOfIntersection == null)
                {
                    return;
                }

                pointOfIntersection.Z = startPoint.Z;

                // Unlike the wall rows, the area here is neither rounded nor compared with >=. A
                // part of exactly areaTolerance is skipped.
                DiagramResult firstAreaDiagram = EyeshotGeometry.Area(startPoint, startPointEnd, pointOfIntersection) > areaTolerance
                    ? CreateDiagram(element, startValueScaled >= 0 ? fillPositiveDiagrams : fillNegativeDiagrams, startValue, 0d, startValueScaled, startPoint, startPointEnd, pointOfIntersection)
                    : DiagramResult.Null;
                AddDiagramEntities(defaultViewEntities, firstAreaDiagram);

                DiagramResult secondAreaDiagram = EyeshotGeometry.Area(endPoint, endPointEnd, pointOfIntersection) > areaTolerance
                    ? CreateDiagram(element, endValueScaled >= 0 ? fillPositiveDiagrams : fillNegativeDiagrams, 0d, endValue, endValueScaled, endPoint, endPointEnd, pointOfIntersection)
                    : DiagramResult.Null;
                AddDiagramEntities(defaultViewEntities, secondAreaDiagram);

                if (is3D)
                {
                    startPointEnd = (Point3D)startPoint.Clone();
                    endPointEnd = (Point3D)endPoint.Clone();
                    startPointEnd.Z = startValueScaled;
                    endPointEnd.Z = endValueScaled;

                    // The raised part is rebuilt only where the flat part was created, so both
                    // views show the same pieces.
                    firstAreaDiagram = firstAreaDiagram != null
                                           ? CreateDiagram(element, startValueScaled >= 0 ? fillPositiveDiagrams : fillNegativeDiagrams, startValue, 0d, startValueScaled, startPoint, startPointEnd, pointOfIntersection)
                                           : DiagramResult.Null;
                    AddDiagramEntities(rotatedViewEntities, firstAreaDiagram);
                    secondAreaDiagram = secondAreaDiagram != null
                                            ? CreateDiagram(element, endValueScaled >= 0 ? fillPositiveDiagrams : fillNegativeDiagrams, 0d, endValue, endValueScaled, endPoint, endPointEnd, pointOfIntersection)
                                            : DiagramResult.Null;
                    AddDiagramEntities(rotatedViewEntities, secondAreaDiagram);
                }
                else
                {
                    AddDiagramEntities(rotatedViewEntities, firstAreaDiagram);
                    AddDiagramEntities(rotatedViewEntities, secondAreaDiagram);
                }
            }
        }

        /// <summary>
        /// Updates an entity representing a wall concrete shear force diagram.
        /// </summary>
        /// <param name="diagram">
        /// The diagram to which whose entity is going to be modified.
        /// </param>
        /// <param name="value">
        /// Not used.
        /// </param>
        private void ApplyShearDiagramColor(DiagramResult diagram, double value)
        {
            // The value is not used. Every part of the shear diagram uses the single shear
            // material and boundary colour.
            if (diagram.Region != null && Options.FillDiagrams)
            {
                diagram.Region.ColorMethod = colorMethodType.byEntity;
                diagram.Region.MaterialName = ShearFillMaterialName;
                diagram.Region.EdgeColor = shearBoundaryColor;
            }

            if (diagram.Path != null)
            {
                diagram.Path.Color = shearBoundaryColor;
                diagram.Path.ColorMethod = colorMethodType.byEntity;
            }
        }

        /// <summary>
        /// Render diagrams for wall concrete shear force.
        /// </summary>
        private void RenderConcreteShearDiagrams()
        {
            AnalyticalModel analyticalModel = solverController.Results.OriginalAnalyticalModel;
            WallSolverState engineResults = solverController.Results;

            DiagramTreeItem selectedDiagramSetup = (DiagramTreeItem)EditorContext.Diagrams.SelectedItem;
            DiagramType diagramValueType = selectedDiagramSetup.Type;
            bool showShearForce = Options.DiagramsShowShearForce;
            bool isForInPlane = diagramValueType == DiagramType.InPlaneConcreteShear;

            List<WallConcreteShearStrengthEnvelope> concreteShearStrengthEnvelopes =
                isForInPlane
                    ? engineResults.EngineResultsCacheInUserUnits.WallConcreteInPlaneShearStrengthEnvelopes
                    : engineResults.EngineResultsCacheInUserUnits.WallConcreteOutOfPlaneShearStrengthEnvelopes;

            if (!concreteShearStrengthEnvelopes.Any())
            {
                return;
            }

            // Concrete shear uses symmetric bounds, which fits drawing the capacity as a band of ±
            // PhiVc.
            DiagramHelpers.DiagramBounds wallBoundaries = DiagramHelpers.ComputeSymmetricBounds(engineResults);
            RenderGridLines(analyticalModel, wallBoundaries);

            double absoluteMaximum;
            double min;
            double factor;
            double designAxialForceMin;
            double designAxialForceMax;
            bool computeIndividuallyForDiagramSegments;

            // When no shear scale can be computed, the method returns before any row is drawn.
            // Only the grid lines remain.
            if (!DiagramHelpers.TryComputeShearScale(engineResults, wallBoundaries, diagramValueType, showShearForce, out absoluteMaximum, out min, out factor, out designAxialForceMin, out designAxialForceMax, out computeIndividuallyForDiagramSegments))
            {
                return;
            }

            double wallCenter = 0.5 * (wallBoundaries.Min[0] + wallBoundaries.Max[0]);
            EditorContext.Diagrams.DiagramCenter = wallCenter;
            absoluteMaximum *= Options.DiagramsScale / 100d;

            for (var iRow = 0; iRow < analyticalModel.Lines.CountY - 1; iRow++)
            {
                // Use ranks as index because in this section internal forces are retrieved for the row with given index.
                // one row is represented as two series in collection of internal forces for the first and last element rank.
                WallConcreteShearStrengthEnvelope aboveRowEnvelope = engineResults.EngineResultsCacheInUserUnits.GetWallShearEnvelope(isForInPlane, iRow, SectionCut.AboveRow);
                WallConcreteShearStrengthEnvelope belowRowEnvelope = engineResults.EngineResultsCacheInUserUnits.GetWallShearEnvelope(isForInPlane, iRow + 1, SectionCut.BelowRow);

                // The first row with a missing envelope stops the loop, and no later rows are
                // drawn.
                if (aboveRowEnvelope == null || belowRowEnvelope == null)
                {
                    return;
                }

                // The capacity is drawn symmetrically. The absolute PhiVc is used once as positive
                // and once negated, giving a band on both sides of the centre.
                float phiVcAbove = Math.Abs(aboveRowEnvelope.PhiVc);
                float phiVcBelow = Math.Abs(belowRowEnvelope.PhiVc);

                RenderRowDiagram(analyticalModel, selectedDiagramSetup, iRow, absoluteMaximum, wallCenter, phiVcAbove, phiVcBelow, DrawingConstants.DiagramsElevation, fillPositiveDiagrams, fillNegativeDiagrams, this.ApplyDiagramColor, ApplyShearValues);
                RenderRowDiagram(analyticalModel, selectedDiagramSetup, iRow, absoluteMaximum, wallCenter, -phiVcAbove, -phiVcBelow, DrawingConstants.DiagramsElevation, fillPositiveDiagrams, fillNegativeDiagrams, this.ApplyDiagramColor, ApplyShearValues);

                if (showShearForce)
                {
                    double vuAbove = aboveRowEnvelope.Vu;
                    double vuBelow = belowRowEnvelope.Vu;
                    // The demand Vu is drawn at ArrowHeadRatio elevation with direction -1. Its
                    // raised version is therefore offset opposite the capacity band, with the
                    // shear colours.
                    RenderRowDiagram(analyticalModel, selectedDiagramSetup, iRow, absoluteMaximum, wallCenter, vuAbove, vuBelow, DrawingConstants.ArrowHeadRatio, fillShearDiagrams, fillShearDiagrams, this.ApplyShearDiagramColor, ApplyShearValues, -1);
                }

                // This local function captures the envelopes of the current row. The metadata of
                // each part therefore gets that row's capacity and demand at both ends.
                void ApplyShearValues(DiagramMetadata metadata)
                {
                    // Without the shear force option, no capacity or demand values are set, and
                    // HasShearForceValue stays false.
                    if (!showShearForce)
                    {
                        return;
                    }

                    metadata.CapacityValue1 = Math.Abs(aboveRowEnvelope.PhiVc);
                    metadata.CapacityValue2 = Math.Abs(belowRowEnvelope.PhiVc);
                    metadata.Vu1 = aboveRowEnvelope.Vu;
                    metadata.Vu2 = belowRowEnvelope.Vu;
                    metadata.HasShearForceValue = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Retains the data which represents the diagram's numerical information.
        /// </summary>
        public sealed class DiagramMetadata
        {
            #region Public Properties

            /// <summary>
            /// Gets or sets the value of the diagram at the diagram's start point.
            /// </summary>
            public double Value1 { get; set; }

            /// <summary>
            /// Gets or sets the value of the diagram at the diagram's end point.
            /// </summary>
            public double Value2 { get; set; }

            /// <summary>
            /// Gets or sets the value of the capacity diagram at the diagram's start point.
            /// </summary>
            public double CapacityValue1 { get; set; }

            /// <summary>
            /// Gets or sets the value of the capacity diagram at the diagram's end point.
            /// </summary>
            public double CapacityValue2 { get; set; }

            /// <summary>
            /// Gets or sets the value of the Shear diagram at the diagram's start point.
            /// </summary>
            public double Vu1 { get; set; }

            /// <summary>
            /// Gets or sets the value of the Shear diagram at the diagram's end point.
            /// </summary>
            public double Vu2 { get; set; }

            /// <summary>
            /// Gets or sets the sign used to ensure that the color is applied properly to the diagram.
            /// </summary>
            public double SignValue { get; set; }

            /// <summary>
            /// Gets or sets the points articulating the diagram's boundaries.
            /// </summary>
            public Point3D[] Points { get; set; }

            /// <summary>
            /// Gets or sets the stiffener internal forces.
            /// </summary>
            public StiffenerInternalForces StiffenerInternalForces { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the shear force and capacity values are set.
            /// </summary>
            public bool HasShearForceValue { get; set; }
            #endregion
        }

        /// <summary>
        /// A data type which is used to couple diagram entities with metadata related to that entity.
        /// This metadata is used to print textual information inside the viewport.
        /// </summary>
        private sealed class DiagramResult
        {
            #region Public Properties

            /// <summary>
            /// Gets the value used where no diagram is created; it is always <c>null</c>.
            /// </summary>
            public static DiagramResult Null { get; }

            /// <summary>
            /// Gets or sets the region representing a diagram, based on its metadata.
            /// </summary>
            public CustomRegion Region { get; set; }

            /// <summary>
            /// Gets or sets the path representing a diagram, based on its metadata.
            /// </summary>
            public CustomLinearPath Path { get; set; }

            /// <summary>
            /// Gets or sets additional metadata needed to finish the diagram's creation,
            /// such as the points of the polygonal curve.
            /// This metadata is not necessarily saved as instance data, because it can be discarded after the compilation process.
            /// </summary>
            public DiagramMetadata Metadata { get; set; }
            #endregion
        }
    }
}
