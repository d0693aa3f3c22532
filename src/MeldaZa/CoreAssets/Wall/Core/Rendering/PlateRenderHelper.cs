/*
 * Keeps the editor's slab layer in step with the model's plates. Each plate with a single polygon
 * becomes a flat region entity, stacked at a z offset and styled by its kind and by whether it is
 * selected. UpdateRendering is the entry point: it refreshes the four materials, then, when plates
 * are shown and the view is not extrude, mesh or results, it restyles cached entities through
 * OnRenderRefreshed and reconciles them with the model in RebuildAllPlates. Otherwise it clears
 * the layer and both caches. Both passes sort plates solids first, then by Order, so their
 * stacking offsets follow the same sequence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Entities;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using devDept.Geometry;
using Palettes;
using PointComparison;
using Point3D = devDept.Geometry.Point3D;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    public sealed class PlateRenderHelper : RenderHelperBase
    {
        /// <summary>
        /// Material names registered by SetupMaterials: a plain and a selected material for solids,
        /// and the same pair for openings.
        /// </summary>
        private const string LMaterial = "SlabsMaterial";
        private const string LSelectedSlab = "SelectedSlabsMaterial";
        private const string LOpeningMaterial = "OpeningMaterial";
        private const string LSelectedOpening = "SelectedOpeningMaterial";

        /// <summary>
        /// Polygon points from the last rebuild, keyed by PlateId alone; RebuildAllPlates compares
        /// against them to decide whether an entity can be reused.
        /// </summary>
        private readonly Dictionary<int, EyeshotPolygon> LPolygons = new Dictionary<int, EyeshotPolygon>();
        /// <summary>
        /// One entity per rendered plate, keyed by GetKey, kept between rebuilds; OnRenderRefreshed
        /// only restyles entities found here.
        /// </summary>
        private readonly Dictionary<int, Entity> LEntitiesByPlates = new Dictionary<int, Entity>();

        public PlateRenderHelper(RenderContext2 context) : base(context)
        {
        }

        public override void OnRenderRefreshed()
        {
            if (Context?.Model?.Plates == null) return;
            var plateIndex = 0;
            var @regen = false;
            // The index kept is the plate's position in Context.Model.Plates, which the selection
            // lookups use; the descending sort on the boolean puts solids before everything else.
            var plates = Context.Model.Plates
                .Select((plate, index) => new { Plate = plate, Index = index })
                .OrderByDescending(aa => aa.Plate.Assignments.PlateType == ShapeType.Solid)
                .ThenBy(aa => aa.Plate.Assignments.Order)
                .ToList();

            var plateShift = 0.0;
            if (plates.Any())
            {
                var lastPlate = plates.Last();
                // Offset for index Count, one past the last stacking position, plus a small
                // margin; selected plates add this shift to their own offset.
                var order = GetPlateOffset(lastPlate.Plate, plates.Count);
                plateShift = order + 0.0001;
            }

            foreach (var p in plates)
            {
                var key = GetKey(p.Plate);
                var entity = LEntitiesByPlates.GetValue(key);
                // The continue comes before plateIndex++, so plates with no cached entity take no
                // stacking position in this pass.
                if (entity == null) continue;
                var plate = p.Plate;
                var zVisualOrder = GetPlateOffset(plate, plateIndex++);

                bool refreshed;
                double zOrder;
                if (plate.IsOpening() && IsPlateSelected(p.Index))
                {
                    // Added to the plate's own stacking offset, so z stays fixed while the plate
                    // stays selected.
                    zOrder = zVisualOrder + plateShift;
                    refreshed = UpdateEntityProperties(entity, zOrder, LDefaultSlabSelectionColor, 2, LSelectedOpening);
                }
                else if (plate.IsSolid() && IsSlabSelected(p.Index))
                {
                    zOrder = zVisualOrder + plateShift;
                    refreshed = UpdateEntityProperties(entity, zOrder, LDefaultSlabSelectionColor, 2, LSelectedSlab);
                }
                else if (plate.IsOpening())
                {
                    zOrder = zVisualOrder;
                    refreshed = UpdateEntityProperties(entity, zOrder, DrawingConstants.TextColor, 1, LOpeningMaterial);
                }
                else
                {
                    zOrder = zVisualOrder;
                    refreshed = UpdateEntityProperties(entity, zOrder, DrawingConstants.TextColor, 1, LMaterial);
                }

                // Accumulated over all plates, so a single changed entity makes the whole cached
                // set be re-added below.
                regen = refreshed || regen;
                if (entity is IVisuallyOrderedEntity entity2)
                {
                    entity2.VisualOrder = zOrder;
                }
            }

            if (regen)
            {
                var sortedPlateEntities = LEntitiesByPlates
                    .Select(aa => aa.Value)
                    .ToList();
                // Removing and re-adding every cached entity puts the layer back in visual order
                // after z values changed.
                Editor.Entities.RemoveMatching(sortedPlateEntities);
                SetLayerEntities(EyeshotGeometry.SortByVisualOrder(sortedPlateEntities), LayerNames.SlabsLayer);
            }
        }

        public override void UpdateRendering()
        {
            // Materials are set up first so the names exist before entities use them; the returned
            // flag only decides the full Regen at the end.
            var displayQualityChanged = SetupMaterials();
            if (Options.ShowPlates && !IsExtrudeOrMeshOrResults)
            {
                // Restyling runs before the rebuild, so entities generated in this call keep their
                // base material until the next refresh.
                OnRenderRefreshed();
                RebuildAllPlates();
            }
            else
            {
                // Hiding drops both caches too, so the next shown rebuild generates every entity
                // anew.
                Editor.Entities.RemoveWhere(aa => aa.LayerName == LayerNames.SlabsLayer);
                LEntitiesByPlates.Clear();
                LPolygons.Clear();
            }

            if (@displayQualityChanged)
            {
                Editor.Entities.Regen();
            }
        }

        private int GetKey(Plate plate)
        {
            // Combines type and id into one key: a type value of 1 with PlateId 42 gives 100042.
            // Keys for different types stay distinct only while PlateId is below 100000.
            return (int) plate.Assignments.PlateType * 100000 + plate.Assignments.PlateId;
        }

        private bool IsPlateSelected(int plateIndex)
        {
            return Context.Selection.Slabs.Contains((int) plateIndex);
        }

        private bool IsSlabSelected(int plateIndex)
        {
            return Context.Selection.Slabs.Contains(plateIndex);
        }

        /// <summary>
        /// Returns true if z, edge colour, line size or material changed, and marks each changed
        /// entity RegenAndCompile. Only CustomRegion gets z and edge changes; material applies to
        /// any entity.
        /// </summary>
        private bool UpdateEntityProperties(Entity entity, double? z, Color color, int lineSize, string material)
        {
            var regen = false;
            if (entity is CustomRegion renderEntity)
            {
                renderEntity.Blend = false;
                // z is read from the first vertex with a 1e-5 tolerance; the translation moves by
                // the difference, so a vertex at 0.3 with z 0.5 moves up 0.2.
                if (z != null && Math.Abs(renderEntity.Vertices[0].Z - (double) z) > 1e-5)
                {
                    renderEntity.Translate(0, 0, -renderEntity.Vertices[0].Z + (double) z);
                    regen = true;
                    renderEntity.RegenMode = regenType.RegenAndCompile;
                }

                if (renderEntity.EdgeColor != color)
                {
                    renderEntity.EdgeColor = color;
                    regen = true;
                    renderEntity.RegenMode = regenType.RegenAndCompile;
                }

                if (renderEntity.LineSize != lineSize)
                {
                    renderEntity.LineSize = lineSize;
                    regen = true;
                    renderEntity.RegenMode = regenType.RegenAndCompile;
                }
            }

            // The material is checked for every entity, whether or not it is a CustomRegion.
            if (entity.MaterialName != material)
            {
                entity.MaterialName = material;
                regen = true;
                entity.RegenMode = regenType.RegenAndCompile;
            }

            return regen;
        }

        /// <summary>
        /// Reuses an entity when its plate's points are unchanged; otherwise it generates a new one
        /// and trashes the old. Entities no longer matched to a plate are dropped from the layer
        /// and the cache.
        /// </summary>
        private void RebuildAllPlates()
        {
            var platesForRender = new List<Entity>();
            var generated = new List<Entity>();
            var trashEntities = new HashSet<Entity>();

            var plates = Context.Model.Plates.OrderByDescending(aa => aa.Assignments.PlateType == ShapeType.Solid)
                .ThenBy(aa => aa.Assignments.Order).ToList();

            for (var i = 0; i < plates.Count; i++)
            {
                var plate = plates[i];
                var key = GetKey(plate);
                var existEntity = LEntitiesByPlates.GetValue(key);
                // Plates with zero or several polygons get no entity, and any entity left from an
                // earlier build is discarded.
                if (plate.PolygonsCount != 1)
                {
                    if (existEntity != null)
                    {
                        trashEntities.Add(existEntity);
                    }

                    continue;
                }

                // The previous points are read before the cache is overwritten, so the comparison
                // sees the old shape.
                var existPoints = LPolygons.GetValue(plate.Assignments.PlateId)?.Points;
                var zVisualOrder = GetPlateOffset(plate, i);
                LPolygons[plate.Assignments.PlateId] = new EyeshotPolygon(plate.GetPolygonsPoints()
                    .Select(p => p.ConvertD3D(zVisualOrder)));
                // Points include the z offset, so a plate whose stacking position moved also gets
                // a new entity. A reused entity is pointed at the current plate object.
                if (existEntity != null &&
                    EyeshotHelper.AreEqual(existPoints, LPolygons[plate.Assignments.PlateId].Points))
                {
                    existEntity.EntityData = plate;
                    platesForRender.Add(existEntity);
                }
                else
                {
                    if (existEntity != null)
                    {
                        trashEntities.Add(existEntity);
                    }

                    var entity = GenerateEntity(plate, zVisualOrder);
                    // Only the base material is set here; selection styling comes from
                    // OnRenderRefreshed.
                    entity.MaterialName =
                        plate.Assignments.PlateType == ShapeType.Opening ? LOpeningMaterial : LMaterial;
                    generated.Add(entity);
                    platesForRender.Add(entity);
                    LEntitiesByPlates[key] = entity;
                }
            }

            var toRemove = new List<int>();
            // Catches cache entries for deleted plates and for plates skipped for their polygon
            // count; replaced entities were already overwritten in the cache.
            foreach (var pair in LEntitiesByPlates)
            {
                if (!platesForRender.Contains(pair.Value))
                {
                    trashEntities.Add(pair.Value);
                    toRemove.Add(pair.Key);
                }
            }

            AddNewEntitiesToLayer(generated, LayerNames.SlabsLayer);
            Editor.Entities.RemoveItems(trashEntities);
            // The entities GetEntitiesToRefresh returns are re-added with the rest, so the whole
            // layer is rebuilt sorted by visual order.
            var entitiesToRefresh = EyeshotGeometry.GetEntitiesToRefresh(platesForRender, generated);
            Editor.Entities.RemoveMatching(entitiesToRefresh);
            SetLayerEntities(EyeshotGeometry.SortByVisualOrder(generated.Union(platesForRender).Union(entitiesToRefresh)),
                LayerNames.SlabsLayer);

            // Stiffeners are removed and re-added so they come after the re-added slab entities in
            // the entity list.
            var stiffeners = Editor.Entities.Where(aa => aa is StiffenerEntity).ToList();
            Editor.Entities.RemoveMatching(stiffeners);
            AddNewEntitiesToLayer(stiffeners, LayerNames.StiffenersLayer);

            // Removal waits until enumeration ends, because changing a Dictionary inside its
            // foreach throws.
            toRemove.ForEach(DeleteCachedPolygon);
        }

        /// <summary>
        /// A circle with a center and radius becomes a regular polygon with
        /// Settings.NumberOfPointInCircleRendering points; any other plate uses its cleaned polygon
        /// points. The loop is closed, its winding is checked, and it is lifted to shiftZ.
        /// </summary>
        private Entity GenerateEntity(Plate plate, double shiftZ)
        {
            List<Point3D> list;
            if (plate.PolygonType == PolygonType.Circle && plate.CircleCenter != null && plate.CircleRadius != null)
            {
                list = EyeshotHelper.ConstructRegularPolygon(new Point3D(plate.CircleCenter.Value.X,
                        plate.CircleCenter.Value.Y, 0),
                    plate.CircleRadius.Value, Settings.NumberOfPointInCircleRendering, 0, false);
            }
            else
            {
                // Closing points are stripped before and after duplicate removal so the list ends
                // on a distinct point before it is closed again below.
                var points = PointsConverter.RemoveClosingPoint(PointsConverter.RemoveClosingPoint(plate.GetPolygonsPoints().ToList()));
                // A Circle plate can reach this branch when its center or radius is null; such
                // plates skip duplicate removal.
                if (plate.PolygonType != PolygonType.Circle)
                {
                    points = GeometryHelper.RemoveDuplicatePoints(points, 0.0001);
                }

                points = PointsConverter.RemoveClosingPoint(points);
                if (points.Count <= 0)
                {
                    // can't clean points. 
                    points = PointsConverter.RemoveClosingPoint(plate.GetPolygonsPoints());
                }

                list = points.Select(p => new Point3D(p.X, p.Y)).ToList();
            }

            // Repeats the first point to close the path for LinearPath.
            list.Add(list.First());
            // Reversed when the normal check fails, so regions share one winding.
            if (!EyeshotGeometry.VerifyPolygonNormal(list))
            {
                list.Reverse();
            }

            ICurve curve = new LinearPath(list);
            var region = new CustomRegion(new List<ICurve> {curve}, Plane.XY, true);
            // Built on the XY plane at z 0, then lifted; VisualOrder holds the same value so
            // sorting matches height.
            region.Translate(0, 0, shiftZ);
            region.ColorMethod = colorMethodType.byLayer;
            region.EntityData = plate;
            region.VisualOrder = shiftZ;
            return region;
        }

        /// <summary>
        /// Returns true if any of the four materials changed, so the caller can regen all entities.
        /// </summary>
        private bool SetupMaterials()
        {
            if (!HasLayer(LayerNames.SlabsLayer))
            {
                EnsureLayer(LayerNames.SlabsLayer);
            }

            var hardwareAccelerated =
                EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabled &&
                EditorHardwareAccelerationHelper.TopViewport.IsHardwareAccelerationEnabled;

            int alphaScale;
            if (hardwareAccelerated)
            {
                alphaScale = Context.ObjectsSettings.PlatesColor.A;
            }
            else
            {
                // Without hardware acceleration on both viewports, alpha is capped at 254: an
                // alpha of 255 becomes 254, while 128 stays 128.
                alphaScale = Math.Min((byte) 254, Context.ObjectsSettings.PlatesColor.A);
            }

            var platesColorBase = EyeshotHelper.ConvertWithAlpha(Context.ObjectsSettings.PlatesColor, (byte) alphaScale);
            // Selected materials keep the base alpha but use fixed RGB values.
            var platesColorSS =
                Color.FromArgb(platesColorBase.A, 192, 186, 167);

            var openingsScale = hardwareAccelerated
                ? Context.ObjectsSettings.OpeningsColor
                    .A
                : Math.Min((byte) 254,
                    Context.ObjectsSettings.OpeningsColor.A);

            var openingsColorBase =
                EyeshotHelper.ConvertWithAlpha(Context.ObjectsSettings.OpeningsColor, (byte) openingsScale);
            var openingsColorSS =
                Color.FromArgb(openingsColorBase.A, 84, 142, 213);

            GetOrCreateMaterial(LMaterial, platesColorBase, out var changedByPlateMaterial);
            GetOrCreateMaterial(LSelectedSlab, platesColorSS, out var changedByPlateSSMaterial);
            GetOrCreateMaterial(LOpeningMaterial, openingsColorBase, out var changedByOpeningMaterial);
            GetOrCreateMaterial(LSelectedOpening, openingsColorSS, out var changedByOpeningSSMaterial);
            return changedByPlateMaterial || changedByPlateSSMaterial || changedByOpeningMaterial ||
                   changedByOpeningSSMaterial;
        }

        /// <summary>
        /// Opaque edge colour for selected plates and openings, drawn with line size 2.
        /// </summary>
        private static readonly Color LDefaultSlabSelectionColor = Color.FromArgb(255, 171, 206, 130);

        /// <summary>
        /// Receives a GetKey key from RebuildAllPlates and drops only the entity cache entry;
        /// LPolygons is left as is.
        /// </summary>
        private void DeleteCachedPolygon(int plateId)
        {
            LEntitiesByPlates.Remove(plateId);
        }
    }
}
