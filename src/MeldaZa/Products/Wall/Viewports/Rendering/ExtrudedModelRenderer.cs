/*
 * Builds and maintains the extruded view of a wall model in an Eyeshot editor, placing everything
 * on the extrude layer. Plates become slabs centered on z = 0, and linear objects that have a
 * stiffener definition become extruded profiles. Refresh is the entry point, and it generates
 * stiffeners before plates: when stiffeners are shown, each plate solid has the overlapping solids
 * collected in _currentStiffener3d subtracted from it. Generated entities are cached per plate id
 * and per linear-object id together with a string tag, and are rebuilt only when the tag,
 * thickness or flange sizes change, or when stiffener changes set _plateGenerationNeeded. Two
 * entity sets are kept: flat meshes and thin stiffener outlines shown while the camera is in its
 * default position, and full 3D solids shown otherwise, with camera events triggering the swap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Geometry.Entities;
using devDept.Graphics;
using App.Diagrams;
using CustomEntities;
using EditorSupport;
using Fclp.Internals.Extensions;
using Helpers;
using Palettes;
using StiffenerEditing;
using Color = System.Drawing.Color;


namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    /// <summary>
    /// Camera and mouse handlers are attached in the constructor and detached only in Dispose, so
    /// an instance keeps reacting to the editor until it is disposed.
    /// </summary>
    internal sealed class ExtrudedModelRenderer : BaseRenderer, IDisposable, ExtrudedModelRendererBase
    {
        #region Fields

        /// <summary>
        /// Material names created by AddOrSetMaterials; the plate and stiffener names are assigned
        /// to generated entities.
        /// </summary>
        private const string PlateMaterialName = "ExtrudePlateMaterial";
        private const string OpeningMaterialName = "ExtrudeOpeningMaterial";
        private const string StiffenerMaterialName = "ExtrudedStiffenerMaterial";

        /// <summary>
        /// Source of shape geometry; the plate, slab and mesh builders all read each shape's
        /// geometry through it.
        /// </summary>
        private readonly IGeometryHolder _assemblyModelRender;

        /// <summary>
        /// Entities collected for the current refresh: the 3D lists are shown when the camera has
        /// left its default position, and the 2D lists when it is in it. Refresh clears them and
        /// the generators refill them, either from the caches or with new entities.
        /// </summary>
        private readonly List<CustomSolidEntity> _currentPlate3d = [];
        private readonly List<CustomSolidEntity> _currentStiffener2d = [];
        private readonly List<CustomSolidEntity> _currentStiffener3d = [];
        private readonly List<Entity> _extrudedMesh2D = [];

        /// <summary>
        /// Semi-transparent black (alpha 100 of 255) used as the edge color for plates and
        /// stiffeners.
        /// </summary>
        private readonly Color _edgesColor = Color.FromArgb(100, Color.Black);
        /// <summary>
        /// Value of Options.ShowPlates at the previous refresh; GenerateStiffeners compares it with
        /// the current option to detect that plates were just switched off.
        /// </summary>
        private bool _plateGenerationOn = true;

        /// <summary>
        /// Plate cache keyed by PlateId; an entry is reused while its WKT tag, offset and thickness
        /// still match and no rebuild has been requested.
        /// </summary>
        private readonly Dictionary<int, PlateRenderInfo> _reusablePlates = [];
        private readonly LengthConverter _tmpConverter = new LengthConverter();

        /// <summary>
        /// True between CameraMoveBegin and CameraMoveEnd; while it is set, mouse moves re-check
        /// which entity set should be visible.
        /// </summary>
        private bool _isWorking;
        /// <summary>
        /// These two flags let FitEntitiesIfNecessary change the editor's entities only when the
        /// camera crosses between default and non-default positions, not on every call.
        /// </summary>
        private bool _isCameraInDefaultPosition;
        private bool _isCameraChanging;
        /// <summary>
        /// Set when stiffener solids are rebuilt or hidden, forcing every plate to be regenerated
        /// so that its stiffener cutouts match; GeneratePlates clears it at its end.
        /// </summary>
        private bool _plateGenerationNeeded;
        private RenderMode _lastGenerationType;
        /// <summary>
        /// Numbers of horizontal and vertical linear objects at the previous stiffener generation;
        /// a change in either count forces every stiffener of that orientation to be rebuilt.
        /// </summary>
        private int _stiffenersOnHorizontalBeams;
        private int _stiffenersOnVerticalBeams;
        /// <summary>
        /// Stiffener cache keyed by the linear object's assignment id.
        /// </summary>
        private readonly Dictionary<int, StiffenerRenderInfo> _stiffenersChache = [];
        /// <summary>
        /// Ids of linear objects that received a stiffener in the current pass; cache entries whose
        /// ids are not in this set are dropped.
        /// </summary>
        private readonly HashSet<int> _removedStiffeners = [];
        /// <summary>
        /// Working copies of the temporary per-object assignments and of every stiffener
        /// definition, keyed by the original, so that round diameters can be shrunk without
        /// touching the model.
        /// </summary>
        private Dictionary<LinearObjectModel, StiffenerDefinitionModel> _linearObjectHoles = [];
        private Dictionary<StiffenerDefinitionModel, StiffenerDefinitionModel> _definitionChange = [];
        #endregion

        #region Constructors

        public ExtrudedModelRenderer(IWallProjectContext projectContext, EditorContext2 editorContext) : base(projectContext, editorContext, null)
        {
            _assemblyModelRender = editorContext.ModelContext;

            // Camera and mouse events drive FitEntitiesIfNecessary, which swaps between the 2D and
            // 3D entity sets.
            EditorContext.Editor.CameraMoveBegin += EditorOnCameraMoveBegin;
            EditorContext.Editor.CameraMoveEnd += EditorOnCameraMoveEnd;
            EditorContext.Editor.MouseMove +=  EditorOnMouseMove;

            editorContext.Editor.ViewFitted += EditorOnViewFitted;
        }

        #endregion

        #region Methods

        public void RemoveExtrudeLayerEntities()
        {
            // Removes every entity on the extrude layer, cached ones included, and does not touch
            // the caches themselves.
            Editor.Entities.RemoveWhere(x => x.LayerName == LayerNames.ExtrudeLayer);
        }

        /// <summary>
        /// Rebuilds the extrude view from Options. When extrusion is off, or mesh or contours are
        /// shown, all extrude-layer entities are removed. Otherwise stiffeners are generated or
        /// dropped first, then plates, and the final FitEntitiesIfNecessary call adds the set that
        /// fits the camera.
        /// </summary>
        public void Refresh(RenderMode lastGenerationTypeTokenGet = RenderMode.AllExcludeGrids)
        {
            AddOrSetMaterials();
            // Resetting both flags guarantees that the closing FitEntitiesIfNecessary call
            // performs a swap, which is needed because the current lists are rebuilt below.
            _isCameraInDefaultPosition = false;
            _isCameraChanging = false;

            _currentStiffener3d.Clear();
            _currentPlate3d.Clear();
            _currentStiffener2d.Clear();
            _extrudedMesh2D.Clear();

            // Stored for GenerateStiffeners, which reuses the cached stiffeners without rebuilding
            // them when this value is StiffenersOnly.
            _lastGenerationType = lastGenerationTypeTokenGet;
            if (!Options.Extrude || Options.ShowMesh || Options.ShowContours)
            {
                RemoveExtrudeLayerEntities();
            }
            else
            {
                if (Options.ShowStiffeners)
                {
                    GenerateStiffeners();
                }
                else
                {
                    // Hiding stiffeners removes their cached entities and marks plates for
                    // rebuild, so plates that were cut by stiffeners are regenerated whole.
                    Editor.Entities.RemoveMatching(_stiffenersChache.SelectMany(stiffenerInfo => stiffenerInfo.Value.Solids3D).ToList().ToHashSet());
                    Editor.Entities.RemoveMatching(_stiffenersChache.SelectMany(stiffenerInfo => stiffenerInfo.Value.Solids2D).ToList().ToHashSet());
                    _stiffenersChache.Clear();
                    _plateGenerationNeeded = true;
                }

                if (Options.ShowPlates)
                {
                    // ShowStiffeners also serves as the flag for subtracting stiffener solids from
                    // plates, so plates are cut only while stiffeners are visible.
                    GeneratePlates(Options.ShowStiffeners);
                }
                else
                {
                    // Hidden plates lose both their flat meshes and their solids, and the cache is
                    // emptied so that they are rebuilt when shown again.
                    Editor.Entities.RemoveMatching(_reusablePlates.Select(plateInfo => plateInfo.Value.Mesh2D).ToHashSet());
                    Editor.Entities.RemoveMatching(_reusablePlates.SelectMany(plateInfo => plateInfo.Value.Solids3D).ToList().ToHashSet());
                    _reusablePlates.Clear();
                }

                _plateGenerationOn = Options.ShowPlates;
            }
            FitEntitiesIfNecessary();
        }

        /// <summary>
        /// Detaches the four editor handlers attached in the constructor; entities already added
        /// stay in the editor.
        /// </summary>
        public void Dispose()
        {
            EditorContext.Editor.CameraMoveBegin -= EditorOnCameraMoveBegin;
            EditorContext.Editor.CameraMoveEnd -= EditorOnCameraMoveEnd;
            EditorContext.Editor.MouseMove -=  EditorOnMouseMove;
            EditorContext.Editor.ViewFitted -= EditorOnViewFitted;
        }

        private void EditorOnViewFitted(object sender, EventArgs e)
        {
            FitEntitiesIfNecessary();
        }

        /// <summary>
        /// Acts only during a camera move, so the visible set can change while the camera is still
        /// moving.
        /// </summary>
        private void EditorOnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_isWorking)
            {
                FitEntitiesIfNecessary();
            }
        }

        private void EditorOnCameraMoveBegin(object sender, Workspace.CameraMoveEventArgs e)
        {
            _isWorking = true;
        }

        private void EditorOnCameraMoveEnd(object sender, Workspace.CameraMoveEventArgs e)
        {
            _isWorking = false;
            // One more check after the move ends, so the final camera position decides which set
            // is shown.
            FitEntitiesIfNecessary();
        }

        /// <summary>
        /// Subtracts each solid in turn from every current piece. The list is walked backwards so
        /// that replacing or removing index i leaves lower indices in place, and pieces appended by
        /// a split are cut only by later subtractions. A null or empty difference leaves the piece
        /// unchanged. Example: a plate split in two by one stiffener yields two pieces, and the
        /// next stiffener is subtracted from both.
        /// </summary>
        private List<CustomSolidEntity> GetSubtractedSolids(CustomSolidEntity solid, IEnumerable<CustomSolidEntity> substractions, double extendLength = 0)
        {
            List<CustomSolidEntity> resultSolids = [solid];
            foreach (CustomSolidEntity substraction in substractions)
            {
                for (int i = resultSolids.Count - 1; i >= 0; i--)
                {
                    CustomSolidEntity[] differenceSolids = Solid.Difference<CustomSolidEntity>(resultSolids[i], substraction, extendLength);
                    if (differenceSolids != null && differenceSolids.Length == 1)
                    {
                        resultSolids[i] = differenceSolids[0];
                    }
                    else if (differenceSolids != null && differenceSolids.Length > 1)
                    {
                        resultSolids.RemoveAt(i);
                        resultSolids.AddRange(differenceSolids);
                    }
                }
            }

            return resultSolids;
        }

        /// <summary>
        /// Compares boxes in XY only: the points are cast to Point2D, so solids at different
        /// heights still count as overlapping when their plan projections overlap.
        /// </summary>
        private bool AreBoundingBoxesOverlapping(Point3D p1, Point3D p2, Point3D p3, Point3D p4)
        {
            EyeshotBoundingBoxDataLight range1 = new EyeshotBoundingBoxDataLight((Point2D)p1, (Point2D)p2);
            EyeshotBoundingBoxDataLight range2 = new EyeshotBoundingBoxDataLight((Point2D)p3, (Point2D)p4);

            return range1.Overlaps(range2);
        }

        /// <summary>
        /// Shows the 2D set (flat plate meshes and thin stiffener outlines) and hides the 3D solids
        /// when the camera is in its default position, and does the reverse otherwise; the flags
        /// limit editor changes to actual transitions.
        /// </summary>
        private void FitEntitiesIfNecessary()
        {
            if (EditorContext.Editor.IsCameraInDefaultPosition())
            {
                if (!_isCameraInDefaultPosition)
                {
                    Editor.Entities.RemoveMatching(_currentPlate3d);
                    Editor.Entities.RemoveMatching(_currentStiffener3d);
                    SyncEntities(_extrudedMesh2D, LayerNames.ExtrudeLayer);
                    SyncEntities(_currentStiffener2d, LayerNames.ExtrudeLayer);
                    _isCameraInDefaultPosition = true;
                    _isCameraChanging = false;
                }
            }
            else
            {
                if (!_isCameraChanging)
                {
                    Editor.Entities.RemoveMatching(_extrudedMesh2D);
                    Editor.Entities.RemoveMatching(_currentStiffener2d);
                    SyncEntities(_currentPlate3d, LayerNames.ExtrudeLayer);
                    SyncEntities(_currentStiffener3d, LayerNames.ExtrudeLayer);
                    _isCameraChanging = true;
                    _isCameraInDefaultPosition = false;
                }
            }
        }

        /// <summary>
        /// Ensures the extrude layer exists and creates or updates the three materials from the
        /// current settings on each refresh.
        /// </summary>
        private void AddOrSetMaterials()
        {
            if (!LayerExists(LayerNames.ExtrudeLayer))
            {
                GetOrCreateLayer(LayerNames.ExtrudeLayer);
            }

            Color plateColor = Settings.ObjectsSettings.PlatesColor.Convert();
            Color openingColor = Settings.ObjectsSettings.OpeningsColor.Convert();

            // Plate and stiffener colors are forced to full opacity, while the opening color keeps
            // its configured alpha.
            GetOrCreateMaterial(PlateMaterialName, Color.FromArgb(255, plateColor));
            GetOrCreateMaterial(OpeningMaterialName, openingColor);

            Color stiffenerColor = Settings.ObjectsSettings.StiffenersColor.Convert();
            GetOrCreateMaterial(StiffenerMaterialName, Color.FromArgb(255, stiffenerColor));
        }

        /// <summary>
        /// Converts a length from the model's section unit to its structure unit, the unit in which
        /// the extruded geometry is built.
        /// </summary>
        private double ConvertToDimension(double structureValue)
        {
            LengthUnit structure = Model.Units.DimensionStructure;
            return _tmpConverter.Convert(Model.Units.DimensionSection, structure, structureValue);
        }

        /// <summary>
        /// Rebuilds or reuses one cache entry per solid-type shape, in assignment order, and queues
        /// the entities of changed, empty or vanished plates for removal from the editor in one
        /// batch. When excludeOpenings is true, new solids are cut by the stiffener solids already
        /// in _currentStiffener3d.
        /// </summary>
        private void GeneratePlates(bool excludeOpenings)
        {
            IOrderedEnumerable<ShapeModel> sortedShapes = EditorContext.ProjectContext.Model.Shapes.Where(a => a.Assignments.PlateType == ShapeType.Solid).OrderBy(m => m.Assignments.Order);
            HashSet<int> renderedPlates = [];
            List<Entity> toRemove = [];

            foreach (ShapeModel shapeModel in sortedShapes)
            {
                PlateRenderInfo reusablePlate = _reusablePlates.GetValue(shapeModel.Assignments.PlateId);
                ShapeGeometry shapeGeometry = _assemblyModelRender.Geometry.GetGeometry(shapeModel);
                // Shapes whose geometry is missing, empty or not triangulated are not rendered,
                // and their old entities are queued for removal.
                if (shapeGeometry != null && !shapeGeometry.IsEmpty && shapeGeometry.IsTriangulated)
                {
                    renderedPlates.Add(shapeModel.Assignments.PlateId);
                    // The WKT text of the geometry serves as the cache key for shape changes.
                    string tag = shapeGeometry.ToWkt();

                    // A temporary plate assignment, when present, overrides the thickness of the
                    // shape's stored plate definition.
                    ProjectContext.TemporaryAssignments.ShapeAssignments.TryGetValue(shapeModel, out PlateDefinitionModel newPlateDefinition);

                    double thickness = newPlateDefinition is null
                        ? ConvertToDimension(shapeModel.Assignments.PlateDefinition.Thickness)
                        : ConvertToDimension(newPlateDefinition.Thickness);
                    // Example: a thickness of 10 gives an offset of -5, matching the slab built
                    // from z = -5 to +5 in GenerateExtrudedShape.
                    double verticalOffset = -thickness / 2;

                    // A cached plate is reused only if its geometry text, offset and thickness are
                    // unchanged and no stiffener change has requested a rebuild; reused solids
                    // just get the current shape model reattached as EntityData.
                    if (reusablePlate != null && reusablePlate.Tag == tag && PointsConverter.IsNear(reusablePlate.VerticalOffset, verticalOffset) && PointsConverter.IsNear(reusablePlate.Thickness, thickness) && !_plateGenerationNeeded)
                    {
                        reusablePlate.Solids3D.ForEach(s => s.EntityData = shapeModel);
                    }
                    else
                    {
                        if (reusablePlate != null)
                        {
                            toRemove.AddRange(reusablePlate.Solids3D);
                            toRemove.Add(reusablePlate.Mesh2D);
                        }

                        reusablePlate = new PlateRenderInfo
                        {
                            Tag = tag,
                            VerticalOffset = verticalOffset,
                            Thickness = thickness,
                            Solids3D = GenerateExtrudedShape(shapeModel, thickness, excludeOpenings),
                            Mesh2D = GenerateMesh(shapeModel)
                        };
                        _reusablePlates[shapeModel.Assignments.PlateId] = reusablePlate;
                    }

                    // Reused and new plates alike are collected into the current lists, which
                    // FitEntitiesIfNecessary adds to the editor.
                    _currentPlate3d.AddRange(reusablePlate.Solids3D);
                    if (reusablePlate.Mesh2D != null)
                    {
                        _extrudedMesh2D.Add(reusablePlate.Mesh2D);
                    }
                }
                else
                {
                    if (reusablePlate != null)
                    {
                        toRemove.AddRange(reusablePlate.Solids3D);
                        toRemove.Add(reusablePlate.Mesh2D);
                    }
                }
            }

            // clean up non-existent Plates
            List<KeyValuePair<int, PlateRenderInfo>> nonExitentPlates = _reusablePlates.Where(entry => !renderedPlates.Contains(entry.Key)).ToList();
            // Cache entries whose plate id was not rendered in this pass have their entities
            // queued for removal.
            toRemove.AddRange(nonExitentPlates.SelectMany(plateInfo => plateInfo.Value.Solids3D).ToList());
            toRemove.AddRange(nonExitentPlates.Select(plateInfo => plateInfo.Value.Mesh2D));

            Editor.Entities.RemoveMatching(toRemove);
            // Cleared only after all plates were processed, so every plate honoured the rebuild
            // request.
            _plateGenerationNeeded = false;
        }

        /// <summary>
        /// Extrudes each non-empty effective shape mesh into a slab of the given thickness: the
        /// mesh is moved down by thickness/2 and extruded up by thickness, so a thickness of 10
        /// spans z = -5 to 5. Each result is optionally cut by overlapping stiffeners and then
        /// styled as a plate.
        /// </summary>
        private List<CustomSolidEntity> GenerateExtrudedShape(ShapeModel shapeModel, double thickness, bool excludeWithOpenings = false)
        {
            ShapeGeometry newShapeGeometry = _assemblyModelRender.Geometry.GetGeometry(shapeModel);
            NtsGeometryHelper ntsHelper = new NtsGeometryHelper();
            // A shape counts as circular when it is declared a circle or when its first polygon is
            // recognised as one; this affects only the smoothing angle.
            bool isCircular = shapeModel.PolygonType == PolygonType.Circle || ((shapeModel.PolygonsCount > 0) && ntsHelper.IsCircle(shapeModel.GetPolygon(0)));

            List<CustomSolidEntity> extrudedSolids = [];
            foreach (MeshData shapeMeshData in newShapeGeometry.EffectiveShapesMeshes)
            {
                if (shapeMeshData.IsEmpty is false)
                {
                    var rdo = new CustomMeshEntity(EyeshotHelper.Clone(shapeMeshData.Vertices), shapeMeshData.Triangles);
                    rdo.Translate(new Vector3D(0, 0, -(thickness / 2)));
                    rdo.ExtrudePlanar(0, 0, thickness);
                    var s = rdo.ConvertToSolid<CustomSolidEntity>();
                    AddSolidToGroup(s, extrudedSolids, excludeWithOpenings);
                }
            }

            extrudedSolids.ForEach(t => SetupPlate3D(t, shapeModel, isCircular));
            return extrudedSolids;
        }

        /// <summary>
        /// With excludeWithOpenings, the solid is replaced by the pieces left after subtracting
        /// every stiffener solid whose XY box overlaps it; otherwise a copy of the solid is added.
        /// </summary>
        private void AddSolidToGroup(CustomSolidEntity solid, List<CustomSolidEntity> solidsGroup, bool excludeWithOpenings)
        {
            if (excludeWithOpenings)
            {
                IEnumerable<CustomSolidEntity> overlappingOpenings = _currentStiffener3d.Where(holeSolid => AreBoundingBoxesOverlapping(solid.BoxMin, solid.BoxMax, holeSolid.BoxMin, holeSolid.BoxMax));
                solidsGroup.AddRange(GetSubtractedSolids(solid, overlappingOpenings));
            }
            else
            {
                solidsGroup.Add(new CustomSolidEntity(solid));
            }
        }

        /// <summary>
        /// Builds the flat plate mesh used in the default camera view, lifted by
        /// DrawingConstants.Epsilon above z = 0. Returns null when the shape has no usable mesh,
        /// which GeneratePlates checks before collecting it.
        /// </summary>
        private CustomMeshEntity GenerateMesh(ShapeModel shapeModel)
        {
            ShapeGeometry shapeGeometry = _assemblyModelRender.Geometry.GetGeometry(shapeModel);
            if (shapeGeometry != null && !shapeGeometry.IsEmpty && !shapeGeometry.Mesh.IsEmpty)
            {
                CustomMeshEntity mesh2d = new CustomMeshEntity(EyeshotHelper.Clone(shapeGeometry.Mesh.Vertices), shapeGeometry.Mesh.Triangles);
                NtsGeometryHelper ntsHelper = new NtsGeometryHelper();
                bool isCircular = shapeModel.PolygonType == PolygonType.Circle || ((shapeModel.PolygonsCount > 0) && ntsHelper.IsCircle(shapeModel.GetPolygon(0)));
                mesh2d.Translate(0, 0, DrawingConstants.Epsilon);
                SetupPlate2D(mesh2d, shapeModel, isCircular);

                return mesh2d;
            }

            return null;
        }

        private void SetupPlate2D(CustomMeshEntity mesh, ShapeModel shapeModel, bool isCircular)
        {
            mesh.VisualOrder = DrawingConstants.Epsilon;
            mesh.LineTypeMethod = colorMethodType.byLayer;
            mesh.ColorMethod = colorMethodType.byLayer;
            mesh.EntityData = shapeModel;
            mesh.MaterialName = PlateMaterialName;
            mesh.EdgesColor = _edgesColor;
            mesh.LineWeight = DrawingConstants.LineWidth;
            mesh.LightWeight = false;
            mesh.NormalAveragingMode = GMesh.normalAveragingType.Averaged;
            // π/6 (30°) smooths normals across the facets of a circle's rim, while 0.01 rad keeps
            // nearly every edge sharp on polygonal plates.
            mesh.SmoothingAngle = isCircular ? Math.PI / 6 : 0.01;
            mesh.EdgeStyle = GMesh.edgeStyleType.Free;
        }

        private void SetupPlate3D(CustomSolidEntity solid, ShapeModel shapeModel, bool isCircular)
        {
            solid.VisualOrder = DrawingConstants.Epsilon;
            solid.LineTypeMethod = colorMethodType.byLayer;
            solid.ColorMethod = colorMethodType.byLayer;
            solid.EntityData = shapeModel;
            solid.MaterialName = PlateMaterialName;
            solid.EdgesColor = _edgesColor;
            solid.LineWeight = DrawingConstants.LineWidth;
            solid.SmoothingAngle = isCircular ? Math.PI / 6 : 0.01;
        }

        /// <summary>
        /// Builds the thin stiffener outline shown in the default camera view. The flanged outline
        /// is drawn at the origin, turned a quarter turn clockwise for horizontal objects, moved to
        /// the object's center at height LabelOffsetLarge and extruded 0.01 upward. Overlapping
        /// parts already in _currentStiffener2d are subtracted with an extension of 1e-7, so
        /// crossing stiffeners do not draw over each other.
        /// </summary>
        private List<CustomSolidEntity> GenerateStiffener3DPart(LinearObjectModel linearObject, StiffenerDefinitionModel definition)
        {
            double lineLength = linearObject.StartPoint.DistanceTo(linearObject.EndPoint);
            Point3D pos = new Point3D(linearObject.Center.X, linearObject.Center.Y);
            List<Point3D> shape = StiffenerGeometryHelper.GetFlangedOutline(new Point3D(), definition, lineLength, EditorContext);
            shape.RemoveLast();

            CustomRegion shapeRegion = new CustomRegion(Region.CreatePolygon(shape.ToArray()));
            shapeRegion.Regen(0);
            CustomMeshEntity mesh = new CustomMeshEntity(EyeshotHelper.Clone(shapeRegion.Vertices), shapeRegion.Triangles);

            if (DefinitionsHelper.IsHorizontal(linearObject))
            {
                mesh.Rotate(-Math.PI / 2, Vector3D.AxisZ.AsPoint.AsVector);
            }

            mesh.Translate(pos.X, pos.Y, DrawingConstants.LabelOffsetLarge);
            mesh.ExtrudePlanar(0, 0, 0.01);
            CustomSolidEntity solid3d = mesh.ConvertToSolid<CustomSolidEntity>();

            List<CustomSolidEntity> overlappingStiffeners = _currentStiffener2d.Where(stiffenerSolid => AreBoundingBoxesOverlapping(solid3d.BoxMin, solid3d.BoxMax, stiffenerSolid.BoxMin, stiffenerSolid.BoxMax)).ToList();
            List<CustomSolidEntity> builtSolids3D = GetSubtractedSolids(solid3d, overlappingStiffeners, 1e-7);
            builtSolids3D.ForEach(SetupStiffener3D);

            return builtSolids3D;
        }

        /// <summary>
        /// Builds the full 3D stiffener solid. The section outline is extruded along +Y by the
        /// object's length, so a length of 2000 spans y = 0..2000. The -length/2 shift then centers
        /// it on the origin (-1000..1000) before the quarter turn for horizontal objects and the
        /// move to the object's center.
        /// </summary>
        private List<CustomSolidEntity> GenerateStiffener3D(LinearObjectModel linearObject, StiffenerDefinitionModel definition)
        {
            double lineLength = linearObject.StartPoint.DistanceTo(linearObject.EndPoint);
            List<Point3D> outline = StiffenerGeometryHelper.GetStiffenerOutline(new Point3D(), definition, EditorContext);
            Solid baseSolid = GetExtrudedSolideByOutlinePoints(outline, lineLength);

            // Round sections get their flanges unioned onto the base solid, and only the first
            // solid of that union is kept.
            CustomSolidEntity solid3d = definition.SectionType == StiffenerSectionType.Round ? new CustomSolidEntity(GetSolidUsedForLateralUnion(linearObject, definition, baseSolid)[0]) : new CustomSolidEntity(baseSolid);
            solid3d.Translate(0, -lineLength / 2, 0);
            if (DefinitionsHelper.IsHorizontal(linearObject))
                solid3d.Rotate(Math.PI / 2, Vector3D.AxisZ.AsPoint.AsVector);

            solid3d.Translate(linearObject.Center.X, linearObject.Center.Y, 0);

            // Solids of stiffeners already collected in this pass are subtracted where their boxes
            // overlap, so at a crossing the later stiffener is cut by the earlier one; vertical
            // objects are processed before horizontal ones.
            IEnumerable<CustomSolidEntity> overlappingStiffeners = _currentStiffener3d.Where(stiffenerSolid => AreBoundingBoxesOverlapping(solid3d.BoxMin, solid3d.BoxMax, stiffenerSolid.BoxMin, stiffenerSolid.BoxMax));
            List<CustomSolidEntity> builtSolids3D = GetSubtractedSolids(solid3d, overlappingStiffeners);
            builtSolids3D.ForEach(SetupStiffener3D);

            return builtSolids3D;
        }

        /// <summary>
        /// Returns the base solid alone when neither flange exists; a flange is absent when its
        /// converted width or thickness is zero or negative. Otherwise each present flange is a
        /// rectangle of width B/2 plus the flange width, extruded along the same length, and all
        /// pieces are merged by Solid.Union. Example: B = 100 and a left flange width of 40 give a
        /// 90-wide rectangle whose first point argument is (-45, 0).
        /// </summary>
        private List<Solid> GetSolidUsedForLateralUnion(LinearObjectModel linearObject, StiffenerDefinitionModel definition, Solid solid3d)
        {
            double lineLength = linearObject.StartPoint.DistanceTo(linearObject.EndPoint);
            Point2D shapeDimensions = StiffenerGeometryHelper.GetStiffenerDimensions(EditorContext, definition);

            double totalDimensionB = shapeDimensions.X;

            LengthConverter converter = new LengthConverter();
            // Flange sizes are converted from the section unit to the structure unit, as
            // ConvertToDimension does.
            double flangeWidthLeft = converter.Convert(EditorContext.ProjectContext.Model.Units.DimensionSection, EditorContext.ProjectContext.Model.Units.DimensionStructure, definition.FlangeWidthLeft);
            double flangeThicknessLeft = converter.Convert(EditorContext.ProjectContext.Model.Units.DimensionSection, EditorContext.ProjectContext.Model.Units.DimensionStructure, definition.FlangeThicknessLeft);
            double flangeWidthRight = converter.Convert(EditorContext.ProjectContext.Model.Units.DimensionSection, EditorContext.ProjectContext.Model.Units.DimensionStructure, definition.FlangeWidthRight);
            double flangeThicknessRight = converter.Convert(EditorContext.ProjectContext.Model.Units.DimensionSection, EditorContext.ProjectContext.Model.Units.DimensionStructure, definition.FlangeThicknessRight);

            bool isLeftFlangeAbsent = flangeWidthLeft <= 0 || flangeThicknessLeft <= 0;
            bool isRightFlangeAbsent = flangeWidthRight <= 0 || flangeThicknessRight <= 0;

            var solids = new List<Solid> { solid3d };
            if (isLeftFlangeAbsent && isRightFlangeAbsent)
            {
                return solids;
            }

            if (!isLeftFlangeAbsent)
            {
                double baseWidthLeft = totalDimensionB / 2 + flangeWidthLeft;
                List<Point3D> contourLeft = StiffenerGeometryHelper.CreateRectangleOutline(new Point3D(-baseWidthLeft / 2, 0), new Point3D(baseWidthLeft, flangeThicknessLeft));
                solids.Add(GetExtrudedSolideByOutlinePoints(contourLeft, lineLength));
            }

            if (!isRightFlangeAbsent)
            {
                double baseWidthRight = totalDimensionB / 2 + flangeWidthRight;
                List<Point3D> contourRight = StiffenerGeometryHelper.CreateRectangleOutline(new Point3D(baseWidthRight / 2, 0), new Point3D(baseWidthRight, flangeThicknessRight));
                solids.Add(GetExtrudedSolideByOutlinePoints(contourRight, lineLength));
            }

            solids = Solid.Union(solids).ToList();

            return solids;

        }

        /// <summary>
        /// Triangulates the closed outline in the XY plane and extrudes it along +Y by lineLength,
        /// giving a prism that starts at y = 0.
        /// </summary>
        private Solid GetExtrudedSolideByOutlinePoints(List<Point3D> outline, double lineLength)
        {
            CustomRegion profile = new CustomRegion(Region.CreatePolygon(outline.ToArray()));
            profile.Regen(0);
            var mesh = new CustomMeshEntity(EyeshotHelper.Clone(profile.Vertices), profile.Triangles);
            mesh.ExtrudePlanar(0, lineLength, 0);
            return mesh.ConvertToSolid();
        }

        /// <summary>
        /// Takes one of two paths. When plates were just switched off or the last mode was
        /// StiffenersOnly, it reuses every cached stiffener unchanged. Otherwise it regenerates
        /// stiffeners from copied definitions, vertical objects first and horizontal second.
        /// </summary>
        private void GenerateStiffeners()
        {
            _removedStiffeners.Clear();

            // The first condition is true only when plates were shown at the previous refresh and
            // are hidden now.
            if ((_plateGenerationOn != Options.ShowPlates && !Options.ShowPlates) || _lastGenerationType == RenderMode.StiffenersOnly)
            {
                foreach (KeyValuePair<int, StiffenerRenderInfo> stiffenerInfo in _stiffenersChache)
                {
                    _currentStiffener3d.AddRange(stiffenerInfo.Value.Solids3D);
                    _currentStiffener2d.AddRange(stiffenerInfo.Value.Solids2D);
                }
            }
            else
            {
                // Every definition is copied through ModelCopy, so the round-size shrink below
                // changes only the copies used for rendering.
                _definitionChange = ProjectContext.Model.StiffenerDefinitions.ToDictionary(
                    c => c,
                    c => (StiffenerDefinitionModel)c.ModelCopy());
                UsefulExtension.ForEach(_definitionChange, ShrinkRoundDefinitionIfNeeded);

                // When there are no temporary assignments, the dictionary from the previous call
                // is kept.
                if (ProjectContext.TemporaryAssignments.StiffenerAssignments != null)
                {
                    _linearObjectHoles = ProjectContext.TemporaryAssignments.StiffenerAssignments.ToDictionary(
                            c => c.Key, c => (StiffenerDefinitionModel)c.Value.ModelCopy());
                }

                UsefulExtension.ForEach(_linearObjectHoles, ShrinkRoundAssignmentIfNeeded);

                // Linear objects that DefinitionsHelper classes as neither vertical nor horizontal
                // get no stiffener.
                List<LinearObjectModel> linearObjectsVertical = EditorContext.ProjectContext.Model.LinearObjects.Where(lo => DefinitionsHelper.IsVertical(lo)).ToList();
                List<LinearObjectModel> linearObjectsHorizontal = EditorContext.ProjectContext.Model.LinearObjects.Where(lo => DefinitionsHelper.IsHorizontal(lo)).ToList();

                // Each orientation is passed its count from the previous pass, so adding or
                // removing one vertical object rebuilds all vertical stiffeners.
                SolidsGenerationByLinearObjects(linearObjectsVertical, _stiffenersOnVerticalBeams);
                SolidsGenerationByLinearObjects(linearObjectsHorizontal, _stiffenersOnHorizontalBeams);

                _stiffenersOnVerticalBeams = linearObjectsVertical.Count;
                _stiffenersOnHorizontalBeams = linearObjectsHorizontal.Count;
            }
        }

        /// <summary>
        /// Looks up the render definition for an object, with a temporary assignment copy taking
        /// precedence over the copy of the assigned definition. Returns null when the object, its
        /// assignments or its definition is missing, and such an object gets no stiffener.
        /// </summary>
        private StiffenerDefinitionModel GetDefinitionModel(LinearObjectModel linearObject)
        {
            if (linearObject?.LinearObjectAssignments?.StiffenerDefinition is null)
            {
                return null;
            }
            return _linearObjectHoles.GetValue(linearObject) ?? _definitionChange.GetValue(linearObject.LinearObjectAssignments!.StiffenerDefinition);
        }

        /// <summary>
        /// Reconciles the stiffener cache with one orientation's objects. Objects without a
        /// definition lose their entities, and an entry is rebuilt when it is missing, when its tag
        /// or flange dimensions differ, or when the orientation's object count changed; any rebuild
        /// sets _plateGenerationNeeded. At the end, cache entries whose ids are not in
        /// _removedStiffeners are dropped, and all queued entities are removed from the editor.
        /// </summary>
        private void SolidsGenerationByLinearObjects(ICollection<LinearObjectModel> linearObjects, int countIfChangedDefinition)
        {
            HashSet<Entity> toRemove = [];
            bool hadDifferentStiffenersCount = linearObjects.Count != countIfChangedDefinition;
            foreach (LinearObjectModel linearObject in linearObjects)
            {
                int id = linearObject.LinearObjectAssignments.Id;
                StiffenerRenderInfo existedSolid = _stiffenersChache.GetValue(id);
                StiffenerDefinitionModel stiffenerModel = GetDefinitionModel(linearObject);
                if (stiffenerModel is null)
                {
                    if (existedSolid != null)
                    {
                        CollectionExtensions2.AddRange(toRemove, existedSolid.Solids3D);
                        CollectionExtensions2.AddRange(toRemove, existedSolid.Solids2D);
                    }

                    continue;
                }
                string tag = CreateTag(linearObject, stiffenerModel);

                // The id is recorded whether the cached entry is reused or rebuilt, which keeps it
                // out of the cleanup at the end.
                _removedStiffeners.Add(id);

                if (existedSolid == null || existedSolid.Tag != tag || hadDifferentStiffenersCount || HasDifferentDimension(stiffenerModel, existedSolid))
                {
                    if (existedSolid != null)
                    {
                        CollectionExtensions2.AddRange(toRemove, existedSolid.Solids3D);
                        CollectionExtensions2.AddRange(toRemove, existedSolid.Solids2D);
                    }

                    // Flange values are stored as raw definition values, so HasDifferentDimension
                    // can compare them directly with the next definition.
                    existedSolid = new StiffenerRenderInfo
                    {
                        Solids3D = GenerateStiffener3D(linearObject, stiffenerModel),
                        Solids2D = GenerateStiffener3DPart(linearObject, stiffenerModel),
                        Tag = tag,
                        FlangeWidthLeft = stiffenerModel.FlangeWidthLeft,
                        FlangeWidthRight = stiffenerModel.FlangeWidthRight,
                        FlangeThicknessLeft = stiffenerModel.FlangeThicknessLeft,
                        FlangeThicknessRight = stiffenerModel.FlangeThicknessRight
                    };
                    _stiffenersChache[id] = existedSolid;
                    _plateGenerationNeeded = true;
                }

                // Appending here makes this stiffener's solids available for subtraction by the
                // stiffeners generated after it.
                _currentStiffener3d.AddRange(existedSolid.Solids3D);
                _currentStiffener2d.AddRange(existedSolid.Solids2D);
            }

            List<KeyValuePair<int, StiffenerRenderInfo>> nonExitentModel = _stiffenersChache.Where(entry => !_removedStiffeners.Contains(entry.Key)).ToList();
            CollectionExtensions2.AddRange(toRemove, nonExitentModel.SelectMany(plateInfo => plateInfo.Value.Solids3D).ToList());
            CollectionExtensions2.AddRange(toRemove, nonExitentModel.SelectMany(plateInfo => plateInfo.Value.Solids2D).ToList());

            _stiffenersChache.RemoveItems(nonExitentModel);
            ListExtensions.RemoveItems(Editor.Entities, toRemove);
        }

        /// <summary>
        /// Reports a change only when a flange whose width or thickness differs from the cached
        /// value is still present, meaning both new values are positive. A flange that has been
        /// removed is not reported here, though its values also appear in the tag.
        /// </summary>
        private bool HasDifferentDimension(StiffenerDefinitionModel stiffenerModel, StiffenerRenderInfo existedSolid)
        {
            if (stiffenerModel != null && existedSolid != null)
            {
                if (!PointsConverter.IsNear(stiffenerModel.FlangeWidthLeft, existedSolid.FlangeWidthLeft) || !PointsConverter.IsNear(stiffenerModel.FlangeThicknessLeft, existedSolid.FlangeThicknessLeft))
                {
                    if (stiffenerModel.FlangeWidthLeft > 0 && stiffenerModel.FlangeThicknessLeft > 0)
                    {
                        return true;
                    }
                }

                if (!PointsConverter.IsNear(stiffenerModel.FlangeWidthRight, existedSolid.FlangeWidthRight) || !PointsConverter.IsNear(stiffenerModel.FlangeThicknessRight, existedSolid.FlangeThicknessRight))
                {
                    if (stiffenerModel.FlangeWidthRight > 0 && stiffenerModel.FlangeThicknessRight > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stiffener solids are drawn with the reflection shader and use LabelOffsetLarge as their
        /// visual order.
        /// </summary>
        private void SetupStiffener3D(CustomSolidEntity solid)
        {
            solid.MaterialName = StiffenerMaterialName;
            solid.ColorMethod = colorMethodType.byLayer;
            solid.EdgesColor = _edgesColor;
            solid.LineWeight = DrawingConstants.LineWidth;
            solid.ShaderType = shaderType.Reflection;
            solid.VisualOrder = DrawingConstants.LabelOffsetLarge;
        }

        /// <summary>
        /// Builds the cache key from orientation, end points and, when given, section dimensions,
        /// section type, flange projection and flange sizes. Numbers are formatted with five
        /// decimals, so small changes may leave the tag unchanged: 1.000001 and 1.000000 both
        /// format as 1.00000.
        /// </summary>
        private string CreateTag(LinearObjectModel linearObject, StiffenerDefinitionModel definition)
        {
            var axisInfo = DefinitionsHelper.IsHorizontal(linearObject) ? "Hor" : "Ver";

            if (definition != null)
            {
                return $"{axisInfo} ({linearObject.StartPoint.X:F5},{linearObject.StartPoint.Y:F5},{linearObject.EndPoint.X:F5},{linearObject.EndPoint.Y:F5}," +
                       $"{definition.DimensionB:F5},{definition.DimensionD:F5},{definition.SectionType}, {definition.FlangeProjection})" +
                       $"{definition.FlangeThicknessLeft:F5},{definition.FlangeThicknessRight:F5},{definition.FlangeWidthLeft:F5}, {definition.FlangeWidthRight:F5}";
            }

            return $"{axisInfo} ({linearObject.StartPoint.X:F5},{linearObject.StartPoint.Y:F5},{linearObject.EndPoint.X:F5},{linearObject.EndPoint.Y:F5})";
        }

        /// <summary>
        /// For round sections whose diameter DimensionB equals some plate thickness, the copy's
        /// diameter is reduced by 1%, so 20 becomes 19.8.
        /// </summary>
        private void ShrinkRoundDefinitionIfNeeded(KeyValuePair<StiffenerDefinitionModel, StiffenerDefinitionModel> entry)
        {
            if (ProjectContext.Model.PlateDefinitions.Any(plate => PointsConverter.IsNear(plate.Thickness, entry.Value.DimensionB) && entry.Value.SectionType == StiffenerSectionType.Round))
            {
                entry.Value.DimensionB -= entry.Value.DimensionB * 0.01;
            }
        }

        /// <summary>
        /// Applies the same check to temporary assignments, but reduces the diameter by a fixed 0.1
        /// instead, so 20 becomes 19.9.
        /// </summary>
        private void ShrinkRoundAssignmentIfNeeded(KeyValuePair<LinearObjectModel, StiffenerDefinitionModel> entry)
        {
            if (ProjectContext.Model.PlateDefinitions.Any(plate => PointsConverter.IsNear(plate.Thickness, entry.Value.DimensionB) && entry.Value.SectionType == StiffenerSectionType.Round))
            {
                entry.Value.DimensionB -= 0.1;
            }
        }

        /// <summary>
        /// Cached plate entities together with the values they were built from.
        /// </summary>
        private sealed class PlateRenderInfo
        {
            public List<CustomSolidEntity> Solids3D { get; set; }
            public CustomMeshEntity Mesh2D { get; set; }
            public string Tag { get; set; }
            public double VerticalOffset { get; set; }
            public double Thickness { get; set; }
        }
        /// <summary>
        /// Cached stiffener entities: Solids2D holds the thin default-view outlines and Solids3D
        /// the full solids.
        /// </summary>
        private sealed class StiffenerRenderInfo
        {
            public List<CustomSolidEntity> Solids3D { get; set; }
            public List<CustomSolidEntity> Solids2D { get; set; }
            public string Tag { get; set; }
            public double FlangeThicknessLeft { get; set; }
            public double FlangeThicknessRight { get; set; }
            public double FlangeWidthLeft { get; set; }
            public double FlangeWidthRight { get; set; }
        }
        #endregion
    }
}
