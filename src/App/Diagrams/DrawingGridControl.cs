/*
 * Draws a square reference grid centred on the origin behind the model. The grid is sized from the
 * model's extents and shown only when enabled and when neither diagrams nor contours are on. Each
 * frame, OnRender builds fresh GridParameters from the settings and writes them back to the
 * settings manager. It recompiles the minor and main line buffers only when enabled state, spacing
 * or size differ from the last compiled set. It then draws both buffers in their colours and
 * outlines the grid bounds. Horizontal and vertical lines each come from two half passes, one on
 * each side of the origin, with every MainLineEvery-th index taken as a main line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using DraftingSettingsModel;
using EditorSupport;
using GeometryCalculations;
using PlateDesign;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Services;

namespace App.Diagrams
{
    internal sealed partial class DrawingGridControl : Grid
    {
        /// <summary>
        /// Caps the line count per half pass and is also passed to the base grid as
        /// MaxNumberOfLines.
        /// </summary>
        public const int MaxGridLines = 40000;
        private const double DefaultMinLength = 0.25;
        private const double DefaultMaxLength = 1.0;
        /// <summary>
        /// The unit DefaultSize is read in. CalculateCurrentModelUnitScaleFactor converts it to the
        /// model's unit.
        /// </summary>
        private const LengthUnit DefaultUnit = LengthUnit.Foot;

        private readonly EntityGraphicsData _linesData;
        private readonly EntityGraphicsData _mainLinesData;
        private readonly ISettingsManager _settingsManager;
        private readonly IWallProjectContext _projectContext;
        private readonly EditorContext2 _editorContext;
        /// <summary>
        /// Parameters of the last compiled buffers. It stays null until the first regeneration,
        /// which forces that regeneration.
        /// </summary>
        private GridParameters? _gridParams;

        public DrawingGridControl(ISettingsManager settingsManager, IWallProjectContext projectContext, EditorContext2 editorContext)
        {
            _settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager));
            _projectContext = projectContext;
            _editorContext = editorContext;
            _linesData = new EntityGraphicsData();
            _mainLinesData = new EntityGraphicsData();
            // Turns off the base grid's automatic sizing and stepping, because lines are drawn by
            // the OnRender override from the compiled buffers.
            AlwaysBehind = true;
            AutoSize = false;
            AutoStep = false;
            MajorLinesEvery = 0;
            MaxNumberOfLines = MaxGridLines;
            Step = double.MaxValue;
        }

        private WallModel Model => _projectContext.Model;

        protected override void OnRender(RenderContextBase rc, Viewport vp)
        {
            GridParameters gridParams = GetCurrentGridParameters();
            // Parameters are published before the visibility check, so the settings manager sees
            // them even when the grid is hidden.
            _settingsManager.DrawingGridParams = gridParams;
            
            bool visibleGrid = _editorContext.RenderOptions.ShowDiagrams || _editorContext.RenderOptions.ShowContours;
            
            if (!gridParams.Enabled || visibleGrid)
            {
                return;
            }

            // Colours and line width are applied below on every frame, so changing them needs no
            // recompile.
            UpdateDrawingGridIfNeeded(rc, gridParams);
            // Shader and model-view are pushed here and popped at the end in reverse order.
            rc.PushShader();
            rc.SetShader(shaderType.Text, null, true);
            rc.PushModelView();

            Color lineColor = gridParams.LineColor;
            Color mainColor = gridParams.MainLineColor;
            // Only RGB is copied, so any alpha in the configured colours is dropped.
            var eyeShotLineColor = System.Drawing.Color.FromArgb(lineColor.R, lineColor.G, lineColor.B);
            var eyeShotMainColor = System.Drawing.Color.FromArgb(mainColor.R, mainColor.G, mainColor.B);

            rc.SetLineSize(gridParams.LineWidth, true, false);

            rc.SetColorWireframe(eyeShotLineColor, false);
            rc.Draw(_linesData, primitiveType.Lines);
            rc.SetColorWireframe(eyeShotMainColor, false);
            rc.Draw(_mainLinesData, primitiveType.Lines);

            DrawBoundingRect(rc, gridParams);

            rc.PopModelView();
            rc.PopShader();
        }
        
        /// <summary>
        /// The size is the larger of the default size converted to model units and 2.5 times the
        /// largest absolute model coordinate. For example, extents reaching 40 give a scene size of
        /// 40·2·1.25 = 100. The result is clamped to plus or minus the unit's length upper bound. A
        /// null model returns defaultValue without conversion.
        /// </summary>
        public static double ComputeGridSize(WallModel model, double defaultValue)
        {
            if (model is null)
            {
                return defaultValue;
            }

            BoundingBoxData boundingBox = model.BoundingBox.ToBoundingBoxData();
            double[] extents = { boundingBox.MinX, boundingBox.MaxX, boundingBox.MinY, boundingBox.MaxY };
            double modelMaxExtent = extents.Select(value => Math.Abs(value)).Max();
            double scaleFactorUnitConverter = CalculateCurrentModelUnitScaleFactor(model);
            var graphicsSize = defaultValue * scaleFactorUnitConverter;
            var sceneSize = modelMaxExtent * 2 * 1.25;
            double size = Math.Max(graphicsSize, sceneSize);

            double globalMaxSize = DesignDefaults.GetLengthUpperBound(model.Units.DimensionStructure);
            return RangeMergeExtensions.Clamp(size, -globalMaxSize, globalMaxSize);
        }

        /// <summary>
        /// The factor is how many model length units make one foot.
        /// </summary>
        private static double CalculateCurrentModelUnitScaleFactor(WallModel model)
        {
            var converter = new LengthConverter();
            LengthUnit sourceUnit = DefaultUnit;
            LengthUnit targetUnit = model.Units.DimensionStructure;
            return converter.Convert(sourceUnit, targetUnit, 1);
        }

        /// <summary>
        /// Lines are compiled into two display buffers, one for minor lines and one for main lines.
        /// The cache is updated only after both compiles, and Min/Max follow the new size.
        /// </summary>
        private void UpdateDrawingGridIfNeeded(RenderContextBase rc, GridParameters gridParams)
        {
            if (!IsRegenerationNeeded(gridParams, _gridParams))
            {
                return;
            }
            
            (List<float> horizontalLines, List<float> horizontalMainLines) = CalculateHorizontalGridLines(gridParams);
            (List<float> verticalLines, List<float> verticalMainLines) = CalcVerticalGridLines(gridParams);

            // Horizontal segments come first and vertical ones follow. Each segment takes six
            // floats.
            float[] allGridLines = horizontalLines.Concat(verticalLines).ToArray();
            float[] allMainGridLines = horizontalMainLines.Concat(verticalMainLines).ToArray();
            
            rc.Compile(_linesData, Draw, allGridLines);
            rc.Compile(_mainLinesData, Draw, allMainGridLines);
            
            _gridParams = gridParams;
            
            UpdateBoundaries(gridParams);
        }
        
        private void DrawBoundingRect(RenderContextBase rc, GridParameters gridParams)
        {
            (Point2D minPoint, Point2D maxPoint) = CalculateBoundingRectangle(gridParams);

            rc.DrawLine(minPoint, new Point2D(maxPoint.X, minPoint.Y));
            rc.DrawLine(new Point2D(minPoint.X, maxPoint.Y), maxPoint);
            rc.DrawLine(minPoint, new Point2D(minPoint.X, maxPoint.X));
            rc.DrawLine(new Point2D(maxPoint.X, minPoint.Y), maxPoint);
        }
        
        /// <summary>
        /// Compile callback. The float array holds consecutive segments of two xyz points each, and
        /// an empty array draws nothing.
        /// </summary>
        private void Draw(RenderContextBase rc, object param)
        {
            var parameters = (float[])param;
            if (parameters.Length == 0)
            {
                return;
            }

            rc.DrawLines(parameters);
        }
        
        /// <summary>
        /// Combines the negative-side and positive-side passes of lines placed with SpacingY. The
        /// tuple's first element holds the lines at non-main indices, which
        /// UpdateDrawingGridIfNeeded puts into _linesData.
        /// </summary>
        private (List<float> mainGridLines, List<float> defaultGridLines)
            CalculateHorizontalGridLines(GridParameters gridParams)
        {
            var mainGridLines = new List<float>();
            var defaultGridLines = new List<float>();
            (List<float> mainGridLinesSecondHalf, List<float> defaultGridLinesSecondHalf) =
                CalculateHorizontalGridLines(gridParams, true, true);
            (List<float> mainGridLinesFirstHalf, List<float> defaultGridLinesFirstHalf) =
                CalculateHorizontalGridLines(gridParams, false, true);
            
            mainGridLines.AddRange(mainGridLinesSecondHalf);
            mainGridLines.AddRange(mainGridLinesFirstHalf);
            defaultGridLines.AddRange(defaultGridLinesSecondHalf);
            defaultGridLines.AddRange(defaultGridLinesFirstHalf);

            return (mainGridLines, defaultGridLines);
        }

        /// <summary>
        /// Same as the horizontal pass but places lines with SpacingX. Again, the first element
        /// carries the lines at non-main indices.
        /// </summary>
        private (List<float> mainGridLines, List<float> defaultGridLines)
            CalcVerticalGridLines(GridParameters gridParams)
        {
            var mainGridLines = new List<float>();
            var defaultGridLines = new List<float>();
            (List<float> mainGridLinesSecondHalf, List<float> defaultGridLinesSecondHalf) =
                CalculateHorizontalGridLines(gridParams, true, false);
            (List<float> mainGridLinesFirstHalf, List<float> defaultGridLinesFirstHalf) =
                CalculateHorizontalGridLines(gridParams, false, false);
            
            mainGridLines.AddRange(mainGridLinesSecondHalf);
            mainGridLines.AddRange(mainGridLinesFirstHalf);
            defaultGridLines.AddRange(defaultGridLinesSecondHalf);
            defaultGridLines.AddRange(defaultGridLinesFirstHalf);

            return (mainGridLines, defaultGridLines);
        }
        
        /// <summary>
        /// Index runs from 0 to Size/spacing/2, truncated, so the outermost line can land on the
        /// border. For example, Size 100 and spacing 2 give indices 0..25, reaching 50 = halfSize.
        /// Both halves emit index 0, and since 0 is a multiple of MainLineEvery it goes to the main
        /// list each time. The first element returned is the non-main list.
        /// </summary>
        private (List<float> defaultGridLines, List<float> mainGridLines)
            CalculateHorizontalGridLines(GridParameters gridParams, bool isSecondHalf, bool isSpacingY)
        {
            (Point2D minPoint, Point2D maxPoint) = CalculateBoundingRectangle(gridParams);
            
            double spacing = isSpacingY ? gridParams.SpacingY : gridParams.SpacingX;
            var pointsCountInOneHalf = (int)(gridParams.Size / spacing / 2);
            // The value is -1 for the second half, mirroring the positions to the negative side.
            double undefinedDirection = isSecondHalf ? -1 : 1;

            // The clamp limits work when spacing is tiny relative to Size.
            pointsCountInOneHalf = Math.Min(pointsCountInOneHalf, MaxGridLines);
            var defaultPointsCollection = new List<float>(pointsCountInOneHalf * 6);
            
            // Set arbitrary 'big enough' capacity to reduce subsequent allocations
            var mainPointsCollection = new List<float>(6 * pointsCountInOneHalf / gridParams.MainLineEvery + 1);

            for (var index = 0; index <= pointsCountInOneHalf; index++)
            {
                var isMainLine = index % gridParams.MainLineEvery == 0;
                List<float> resultCollection = isMainLine ? mainPointsCollection : defaultPointsCollection;
                float[] pointsPair =
                    CalculatePoints(minPoint, maxPoint, undefinedDirection, spacing, index, isSpacingY);
                resultCollection.AddRange(pointsPair);
            }
            
            return (defaultPointsCollection, mainPointsCollection);
        }

        /// <summary>
        /// Builds one segment spanning the full bounds. With isSpacingY, y =
        /// direction·index·spacing and x runs from min.X to max.X; otherwise the axes swap. For
        /// example, direction -1, index 3 and spacing 2 give a line at -6. Z is always 0.
        /// </summary>
        private float[] CalculatePoints(
            Point2D minPointWithXTransform, 
            Point2D maxPointWithXTransform,
            double undefinedDirection, 
            double spacing,
            int index, 
            bool isSpacingY)
        {
            float pointFromX = (float)(isSpacingY ? minPointWithXTransform.X : (undefinedDirection * index) * spacing);
            float pointFromY = (float)(isSpacingY ? (undefinedDirection * index) * spacing : minPointWithXTransform.Y);
            float pointToX = isSpacingY ? (float)maxPointWithXTransform.X : pointFromX;
            float pointToY = isSpacingY ? pointFromY : (float)maxPointWithXTransform.Y;
            float[] pointsPair = {pointFromX, pointFromY, 0, pointToX, pointToY, 0};
            return pointsPair;
        }

        private void UpdateBoundaries(GridParameters gridParams)
        {
            (Point2D minPoint, Point2D maxPoint) = CalculateBoundingRectangle(gridParams);
            
            Min = minPoint;
            Max = maxPoint;
        }
        
        /// <summary>
        /// The square is always centred on the origin with side Size, matching the range the line
        /// passes cover.
        /// </summary>
        private (Point2D min, Point2D max) CalculateBoundingRectangle(GridParameters gridParams)
        {
            double halfSize = gridParams.Size / 2;
            var sortedMinPoint = new Point2D(-halfSize, -halfSize); 
            var sortedMaxPoint = new Point2D(halfSize, halfSize);
            return (sortedMinPoint, sortedMaxPoint);
        }

        /// <summary>
        /// A new object is built on every frame. Fields not set here keep GridParameters' own
        /// initial values, such as LineWidth and MainLineEvery.
        /// </summary>
        private GridParameters GetCurrentGridParameters()
        {
            var newGridParams = new GridParameters();
            DrawingGridViewModel grid = _settingsManager.DrawingGrid;
            GridLineSettings settings = _settingsManager.GridSettings;
            newGridParams.Enabled = grid.GridEnabled;
            newGridParams.SpacingX = grid.SpacingX;
            newGridParams.SpacingY = grid.SpacingY;
            newGridParams.MainLineColor = settings.DrawingGridColor;
            newGridParams.LineColor = settings.MinorDrawingGridColor;
            newGridParams.Size = ComputeGridSize(Model, newGridParams.DefaultSize);
            return newGridParams;
        }
        
        /// <summary>
        /// Called with the current parameters first and the cached ones second. Colours and line
        /// width are not compared, because they do not affect the compiled geometry.
        /// </summary>
        private bool IsRegenerationNeeded(GridParameters? a, GridParameters? b)
        {
            return a == null ||
                   b == null ||
                   a.Enabled != b.Enabled ||
                   a.SpacingX != b.SpacingX ||
                   a.SpacingY != b.SpacingY ||
                   a.Size != b.Size;
        }
    }
}
