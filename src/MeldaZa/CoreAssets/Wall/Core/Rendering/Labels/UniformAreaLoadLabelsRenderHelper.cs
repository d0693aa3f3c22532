/*
 * Draws one text label per plate for its uniform area load in the load case selected by the
 * point-load color filter, as a screen-space overlay. Render builds a fresh
 * UniformAreaLoadCoreLabelsRenderer through GetSettings and selects each plate's matching
 * assignment with GetAssignment. It formats the assignment's components with GetLabel and passes
 * the text, the plate's centroid and its polygon points to the renderer.
 */
using devDept.Geometry;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using System;
using System.Linq;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Labels
{
    /// <summary>
    /// Makes the rendering for the uniform area loads labels
    /// </summary>
    public sealed class UniformAreaLoadLabelsRenderHelper : WallLabelsRenderHelperBase
    {
        private UniformAreaLoadCoreLabelsRenderer _uniformAreaLoadCoreLabelsRenderer;
        private const double AreaLoadPrecision = 0.0001;

        /// <summary>
        /// Creates a new instance of <see cref="UniformAreaLoadLabelsRenderHelper" />.
        /// </summary>
        public UniformAreaLoadLabelsRenderHelper(RenderContext2 modelContext) : base(modelContext)
        { }

        /// <inheritdoc/>
        public override void Render()
        {
            // The filter value is a load case name; only assignments whose LoadCase equals it are
            // labelled.
            var filter = Options.NodesLoadCasePointLoadColorFilter;
            if (!Options.ShowPlates || !Options.ShowUniformAreaLoads || !Options.ShowPointLoadTexts
                || IsExtrudeOrMeshOrResults)
                return;
            GetSettings();
            Context.PushBlendState();
            Context.SetState(blendStateType.ScreenSpaceOverlay);
            var plates = ModelContext.Model.Plates.Where(p => p.Assignments.UniformAreaLoadAssignments.Any());
            // ShowPlates is already true at this point, so the shift is the font height whenever
            // plate labels are shown and zero otherwise.
            var shift = Options.ShowPlates && Options.ShowPlateLabels ? _uniformAreaLoadCoreLabelsRenderer.CurrentFont.Height : 0;
            foreach (Plate plate in plates)
            {
                var assignment = GetAssignment(plate, filter);
                if(assignment==null)
                    continue;
                // If no centroid is stored for the plate, the out value keeps its default and is
                // still passed to the renderer.
                ModelContext.Geometry.SolidsCentroids.TryGetValue(plate.Assignments.PlateId, out var centroid);
                _uniformAreaLoadCoreLabelsRenderer.DrawLabels(centroid, plate.GetPolygonsPoints(),
                    GetLabel(assignment), shift);
            }

            Context.PopBlendState();
        }
        private void GetSettings()
        {
            // A new renderer is built on every Render, so font and color follow the current
            // settings.
            _uniformAreaLoadCoreLabelsRenderer = new UniformAreaLoadCoreLabelsRenderer(Editor,
                FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, ModelContext.GeneralSettings.LabelsSize),
                ConvertLabelColor(ModelContext.ObjectsSettings.UniformAreaLoadsColor));
        }

        private string GetLabel(IUniformAreaLoadAssignment uniformAreaLoad)
        {
            var wX = GetForcePerAreaString(uniformAreaLoad.Wx);
            var wY = GetForcePerAreaString(uniformAreaLoad.Wy);
            var wZ = GetForcePerAreaString(uniformAreaLoad.Wz);
            var unitsText = Options.ShowLoadUnits ? " " + ModelContext.Units.ForcesForcePerAreaSymbol.Symbol : string.Empty;
            // A component counts as nonzero when its magnitude is at least 0.0001. When exactly
            // one component counts, only that one is shown: Wx = 0, Wy = 0.00005 and Wz = -2.5
            // give the Wz form, since Wy falls below the threshold. Any other mix, including all
            // zeros, gives the combined W form.
            if (Math.Abs(uniformAreaLoad.Wx) >= AreaLoadPrecision && Math.Abs(uniformAreaLoad.Wy) < AreaLoadPrecision && Math.Abs(uniformAreaLoad.Wz) < AreaLoadPrecision)
                return "Wx (" + wX + unitsText + ")";
            if (Math.Abs(uniformAreaLoad.Wy) >= AreaLoadPrecision && Math.Abs(uniformAreaLoad.Wx) < AreaLoadPrecision && Math.Abs(uniformAreaLoad.Wz) < AreaLoadPrecision)
                return "Wy (" + wY + unitsText + ")";
            if (Math.Abs(uniformAreaLoad.Wz) >= AreaLoadPrecision && Math.Abs(uniformAreaLoad.Wy) < AreaLoadPrecision && Math.Abs(uniformAreaLoad.Wx) < AreaLoadPrecision)
                return "Wz (" + wZ + unitsText + ")";
            return "W (" + wX + ", " + wY + ", " + wZ + unitsText + ")";
        }

        private string GetForcePerAreaString(double value)
        {
            return LoadRenderExtensions.TrimTrailingZeros(ModelContext.Units.ForcesForcePerAreaFormatter.CreateDisplayValue(value));
        }
        /// <summary>
        /// The comparison is ordinal and case-sensitive; when several assignments share the load
        /// case, the first one wins.
        /// </summary>
        private IUniformAreaLoadAssignment GetAssignment(Plate plate,string filter)
        {
            return plate.Assignments.UniformAreaLoadAssignments.FirstOrDefault(a =>
                string.Equals(a.LoadCase, filter));
        }

    }
}
