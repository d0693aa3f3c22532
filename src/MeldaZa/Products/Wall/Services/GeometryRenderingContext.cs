/*
 * Keeps a cache from each ShapeModel to its computed ShapeGeometry for the current wall model. The
 * batch AddShape is the central path that every add, remove and rebuild goes through. It decides
 * whether only the given shapes or all model shapes need recomputing, builds geometries through
 * WallGeometryHelper, and stores them. It then drops removed or vanished shapes and re-ranks the
 * effective order of solids and openings separately. IsGeometryValid checks both the cached
 * geometries and a fresh union-subtraction of first polygons, and UpdateGeometries passes that
 * result to the model's solver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.GUI;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using NetTopologySuite.Geometries;

namespace MeldaZa.Products.Wall.Services
{
    internal sealed class GeometryRenderingContext : IShapeGeometryStore
    {
        private readonly IWallProjectContext _project;
        private readonly ISettingsManager _settings;
        /// <summary>
        /// Entries persist between calls and change only through AddShape, ClearGeometries and
        /// RemoveInvalids; Refresh also rewrites the EffectiveOrder on the stored values.
        /// </summary>
        private readonly Dictionary<ShapeModel, ShapeGeometry> _geometryByShape = new();

        public GeometryRenderingContext(IWallProjectContext project, ISettingsManager settings)
        {
            _project = project ?? throw new ArgumentNullException(nameof(project));
            _settings = settings;
        }

        public IReadOnlyCollection<ShapeGeometry> Geometries => _geometryByShape.Values;
        private WallModel Model => _project.Model;

        public Dictionary<int, ShapeGeometry> GetGeometryMap()
        {
            // Re-keys by PlateId; if two cached shapes share a PlateId, ToDictionary throws
            // ArgumentException.
            return _geometryByShape.ToDictionary(pair => pair.Key.Assignments.PlateId, pair => pair.Value);
        }

        public void AddShape(ShapeModel shape)
        {
            if (shape == null)
            {
                throw new ArgumentNullException(nameof(shape));
            }

            // Goes through the batch overload with no removals, so the same widen-to-all-shapes
            // decision applies.
            AddShape(new[] { shape }, null);
        }

        public void RemoveShape(ShapeModel shape)
        {
            if (shape == null)
            {
                throw new ArgumentNullException(nameof(shape));
            }

            RemoveShape(new[] { shape });
        }

        public void RemoveShape(IEnumerable<ShapeModel> shapes)
        {
            if (shapes == null)
            {
                throw new ArgumentNullException(nameof(shapes));
            }

            // Removal reuses the batch AddShape with an empty add list, so it also triggers
            // cleanup and Refresh.
            AddShape(null, shapes);
        }

        public void ClearGeometries()
        {
            _geometryByShape.Clear();
        }

        public void RebuildGeometries()
        {
            // Clearing first means no stale entry survives a full rebuild.
            ClearGeometries();
            AddShape(this.Model.Shapes, null);
        }

        public void AddShape(IEnumerable<ShapeModel> toAdd, IEnumerable<ShapeModel> toRemove)
        {
            // Either list may be null and is then treated as empty.
            var shapes = toAdd?.ToList() ?? new List<ShapeModel>();
            var toRemoveList = toRemove?.ToList() ?? new List<ShapeModel>();

            // ExistingContainsSolid receives the shapes being added and ExistingContainsOpenings
            // the shapes being removed. If either reports an interaction with other shapes, every
            // model shape is recomputed so that neighbouring geometries are refreshed too.
            if (ExistingContainsSolid(shapes) || ExistingContainsOpenings(toRemoveList))
            {
                shapes = this.Model.Shapes.ToList();
            }

            var newGeometries = CreateGeometries(shapes);
            foreach (var geometry in newGeometries)
            {
                // The indexer overwrites any earlier entry; the key is the geometry's own Shape
                // cast to ShapeModel, and that cast throws InvalidCastException if the Shape is
                // some other ShapeData.
                _geometryByShape[(ShapeModel)geometry.Shape] = geometry;
            }

            // Removal runs after insertion, so a shape that appears in both lists ends up with no
            // entry.
            foreach (var shape in toRemoveList)
            {
                _geometryByShape.Remove(shape);
            }

            // RemoveInvalids drops cached shapes no longer in Model.Shapes; Refresh must come last
            // because it reads the final dictionary.
            RemoveInvalids();
            Refresh();
        }
        public void Refresh()
        {
            // Solids and openings are ranked independently, each sorted ascending by
            // Assignments.Order, which CalculateEffectiveOrder requires.
            var solids = _geometryByShape.Where(pair => pair.Key.Assignments.PlateType == ShapeType.Solid).OrderBy(pair => pair.Key.Assignments.Order).ToList();
            CalculateEffectiveOrder(solids);

            var openings = _geometryByShape.Where(pair => pair.Key.Assignments.PlateType == ShapeType.Opening).OrderBy(pair => pair.Key.Assignments.Order).ToList();
            CalculateEffectiveOrder(openings);
        }

        public ShapeGeometry GetGeometry(ShapeModel shape)
        {
            if (shape == null)
            {
                throw new ArgumentNullException(nameof(shape));
            }

            return _geometryByShape.GetValue(shape);
        }

        public void UpdateGeometries()
        {
            // Validity is computed before solving and passed in as a flag.
            var isValidModel = IsGeometryValid();
            _project.Model.SolveModel(isValidModel);
        }

        public bool IsGeometryValid()
        {
            // An empty model or an empty cache counts as invalid.
            if (!this.Model.Shapes.Any() || !Geometries.Any())
            {
                return false;
            }

            // The flag is true only when no cached effective geometry has holes, so a single holed
            // geometry makes the model invalid.
            var hasInvalidGeometry = Geometries.All(geometry => !geometry.EffectiveGeometry.HasHoles());
            if (!hasInvalidGeometry)
            {
                return false;
            }

            // Only the first polygon of each shape with at least one polygon is used. The solids
            // are unioned and the openings subtracted, and the result must have no holes and
            // satisfy IsSolidWall.
            var geometriesSolid = _project.Model.Shapes
                .Where(a => a.Assignments.PlateType == ShapeType.Solid && a.PolygonsCount > 0)
                .Select(a => new PolygonGeometry(a.Polygons.First())).ToList();
            var geometriesOpening = _project.Model.Shapes
                .Where(a => a.Assignments.PlateType == ShapeType.Opening && a.PolygonsCount > 0)
                .Select(a => new PolygonGeometry(a.Polygons.First())).ToList();
            var effective = WallGeometryHelper.SubtractUnions(geometriesSolid, geometriesOpening);
            var isValidModel = !effective.HasHoles() && effective.IsSolidWall();

            return isValidModel;
        }

        /// <summary>
        /// Expects the list to be sorted by Order. Each entry gets one more than the highest
        /// EffectiveOrder among earlier entries whose first-polygon bounding box contains its own,
        /// or 0 if there are none. Example: A contains B and B contains C, which gives A=0, B=1,
        /// and C=max(0+1, 1+1)=2. Earlier values are already final because the entries are
        /// processed in order.
        /// </summary>
        private static void CalculateEffectiveOrder(List<KeyValuePair<ShapeModel, ShapeGeometry>> solids)
        {
            foreach (var solid in solids)
            {
                // Resetting is needed because Math.Max would otherwise keep values left over from
                // the previous Refresh.
                solid.Value.EffectiveOrder = 0;
            }

            for (var i = 0; i < solids.Count; i++)
            {
                var toCalculate = solids[i];
                var toCalculatePolygon = toCalculate.Key.GetPolygon(0);

                for (var j = i - 1; j >= 0; j--)
                {
                    var other = solids[j];
                    var otherPolygon = other.Key.GetPolygon(0);

                    if (otherPolygon.BoundingBoxData.Contains(toCalculatePolygon.BoundingBoxData))
                    {
                        toCalculate.Value.EffectiveOrder = Math.Max(val1: toCalculate.Value.EffectiveOrder, val2: other.Value.EffectiveOrder + 1);
                    }
                }
            }
        }

        private void RemoveInvalids()
        {
            var valid = this.Model.Shapes.ToHashSet();
            // The loop iterates over a snapshot of the keys while removing from the dictionary.
            var geometriesToRemove = _geometryByShape.Keys.ToList();
            foreach (var geometry in geometriesToRemove)
            {
                if (!valid.Contains(geometry))
                {
                    _geometryByShape.Remove(geometry);
                }
            }
        }

        private List<ShapeGeometry> CreateGeometries(IList<ShapeModel> shapes)
        {
            // This pass mutates the model. Each circle with a centre and a positive radius whose
            // first polygon's segment count differs from NumberOfPointInCircleRendering gets a
            // newly generated regular polygon added. For example, with a setting of 64 and 32
            // existing segments, a 64-point polygon is added.
            foreach (var shape in this.Model.Shapes)
            {
                if (shape.PolygonType != PolygonType.Circle || !shape.CircleCenter.HasValue || !shape.CircleRadius.HasValue || shape.CircleRadius.Value <= 0)
                {
                    continue;
                }

                if (shape.GetPolygon(0).Segments.Count != _settings.NumberOfPointInCircleRendering)
                {
                    var circleCenter = new Point3D(shape.CircleCenter.Value.X, shape.CircleCenter.Value.Y, 0);
                    var circle = GeometryHelper.CreateRegularPolygon3D(circleCenter, shape.CircleRadius.Value, _settings.NumberOfPointInCircleRendering, 0, false);
                    shape.AddPolygon(new PolygonData(circle) { PolygonType = MeldaZa.CoreAssets.Infrastructure.PolygonType.Circle });
                }
            }

            // Solids are sorted by Order then PlateId, while openings are left unsorted. Circles
            // whose radius is null or not positive are excluded, because the lifted comparison
            // with null yields false.
            var polygons = this.Model.Shapes
                .Where(a => a.Assignments.PlateType == ShapeType.Solid && (a.PolygonType != PolygonType.Circle || a.CircleRadius > 0))
                .OrderBy(a => a.Assignments.Order).ThenBy(a => a.Assignments.PlateId).OfType<ShapeData>().ToList();
            var openings = this.Model.Shapes
                .Where(a => a.Assignments.PlateType == ShapeType.Opening && (a.PolygonType != PolygonType.Circle || a.CircleRadius > 0))
                .OfType<ShapeData>().ToList();

            var wallGeometryHelper = new WallGeometryHelper(true, _settings.NumberOfPointInCircleRendering);
            // All solids and openings serve as context, but only the passed shapes are the targets
            // whose geometries come back.
            var result = wallGeometryHelper.GetEffectiveShapes(polygons, openings, shapes.OfType<ShapeData>().ToList());
            return result;
        }

        private bool ExistingContainsOpenings(List<ShapeModel> toAdd)
        {
            // An empty list never forces a full recompute.
            if (!toAdd.Any())
            {
                return false;
            }

            // Here, existing means every model shape, including the ones being checked.
            var existings = this.Model.Shapes.OfType<ShapeData>().ToList();
            foreach (var openingShape in toAdd)
            {
                // The check uses the shape's first polygon; a cached geometry flagged
                // DidOverlapWithOthers also counts as an interaction.
                if (BooleanOperationsHelper.IntersectsAnyShape(existings, openingShape.GetPolygon(0)))
                {
                    return true;
                }

                var geometry = GetGeometry(openingShape);
                if (geometry is { DidOverlapWithOthers: true })
                {
                    return true;
                }
            }

            return false;
        }

        private bool ExistingContainsSolid(IList<ShapeModel> toRemove)
        {
            // The capacity is kept at least 1 because the difference can be zero or negative.
            var existingCount = Math.Max(val1: 1, val2: _geometryByShape.Count - toRemove.Count);
            var existing = new List<ShapeData>(existingCount);
            var toRemoveHash = toRemove.ToHashSet();
            foreach (var pair in _geometryByShape)
            {
                if (!toRemoveHash.Contains(pair.Key))
                {
                    existing.Add(pair.Key);
                }
            }

            // With no other cached shape there is nothing to interact with.
            if (!existing.Any())
            {
                return false;
            }

            foreach (var shape in toRemove)
            {
                // Any opening in the list immediately forces recomputing every shape.
                if (shape.Assignments.PlateType == ShapeType.Opening)
                {
                    return true;
                }

                if (BooleanOperationsHelper.IntersectsAnyShape(existing, shape.GetPolygon(0)))
                {
                    return true;
                }

                var geometry = GetGeometry(shape);
                if (geometry is { DidOverlapWithOthers: true })
                {
                    return true;
                }
            }

            return false;
        }
    }
}
