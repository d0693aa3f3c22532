/*
 * Shared base for wall renderers. It holds the project, editor and optional render contexts and
 * exposes their model, options and settings. It adds entities to the editor without duplicates and
 * manages layers and materials. It also computes the depth offsets that order shapes and openings
 * and a scale factor sized to the model's extent.
 */
namespace MeldaZa.Products.Wall.Viewports.Rendering;

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using global::devDept.Eyeshot;
using global::devDept.Eyeshot.Entities;
using global::devDept.Geometry;
using global::devDept.Graphics;
using global::App.Diagrams;
using global::CustomEntities;
using global::EditorSupport;
using global::Palettes;
using global::PointComparison;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Services;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.AppManager.Wall;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Units;

internal abstract class BaseRenderer
{
    private readonly IWallProjectContext projectContext;
    private readonly EditorContext2 editorContext;
    private readonly RenderContext2 renderContext;
    /// <summary>
    /// Cache of the colour materials made by EnsureColorMaterial, keyed by the same string as the
    /// editor's material table.
    /// </summary>
    private readonly Dictionary<string, Material> matDictionary = new();

    protected BaseRenderer(IWallProjectContext projectContext, EditorContext2 editorContext, RenderContext2 renderContext = null)
    {
        this.projectContext = projectContext ?? throw new System.ArgumentNullException(nameof(projectContext));
        this.editorContext = editorContext ?? throw new System.ArgumentNullException(nameof(editorContext));
        // The render context is optional and may stay null.
        this.renderContext = renderContext;
    }
    public static string LinearLoadsLayer => "LinearLoads";
    public static string UniformAreaLoadsLayer => "UniformAreaLoads";
    public static string LinearAreaLoadsLayer => "LinearAreaLoads";

    protected IWallProjectContext ProjectContext => this.projectContext;
    protected EditorContext2 EditorContext => this.editorContext;
    public RenderContext2 RenderContext => this.renderContext;
    protected WallEditor Editor => EditorContext.Editor;
    protected WallModel Model => this.ProjectContext.Model;
    protected WallRenderOptions Options => this.EditorContext.RenderOptions;
    protected ViewportSettings ViewportOptions => this.EditorContext.ViewportOptions;
    protected ISettingsManager Settings => this.EditorContext.Settings;
    protected bool IsExtrudeOrMeshOrResults => Options.Extrude || Options.ShowMesh || Options.ShowContours || Options.ShowDiagrams;
    protected bool IsDeformedContourShown => Options.ShowContours && Options.ContoursShowDeformed;

    public void AddUniqueEntities<T>(ISet<T> Layer, string layerName) where T : Entity
    {
        if (Layer != null && Layer.Any())
        {
            // Only entities not already among the editor's entities are added, under layerName. A
            // null or empty set does nothing.
            var remainingEntities = Layer.OfType<Entity>().ToHashSet();
            foreach (var entity in this.Editor.Entities)
                remainingEntities.Remove(entity);

            this.Editor.Entities.AddRange((IEnumerable<Entity>)remainingEntities, layerName);
        }
    }

    public void SyncEntities<T>(IList<T> Layer, string layerName) where T : Entity
    {
        // Removes the editor's existing entities that match this list first. If the layer does not
        // exist, they are removed but not added back.
        ListExtensions.RemoveMatching<Entity, T>(this.Editor.Entities, Layer);
        if (Layer.Any() && LayerExists(layerName))
            this.Editor.Entities.AddRange(Layer, layerName);
    }

    public void AddUniqueEntities<T>(IList<T> Layer, string layerName) where T : Entity
    {
        if (Layer != null && Layer.Any())
        {
            var remainingEntities = Layer.OfType<Entity>().ToHashSet();
            foreach (var entity in this.Editor.Entities)
                remainingEntities.Remove(entity);

            this.Editor.Entities.AddRange((IEnumerable<Entity>)remainingEntities, layerName);
        }
    }

    protected bool ReplaceContents<T>(List<T> list, IEnumerable<T> items)
    {
        // A null items clears the list.
        IList<T> itemsList = items as IList<T> ?? items?.ToList();
        bool flag = list.Any();
        list.Clear();
        if (itemsList != null)
            list.AddRange(itemsList);
        // False only when the list was empty before and is still empty, so callers can tell
        // whether anything visible changed.
        return flag || list.Any();
    }

    public bool LayerExists(string name) => this.Editor.Layers.Contains(name);
    protected Layer GetOrCreateLayer(string name)
    {
        // An existing layer of this name is always removed and recreated, so its previous settings
        // are discarded.
        if (this.Editor.Layers.Contains(name))
        {
            this.Editor.Layers.Remove(name);
        }
        this.Editor.Layers.Add(name);
        return this.Editor.Layers[name];
    }

    /// <summary>
    /// Keeps RGB and forces alpha to 255.
    /// </summary>
    protected internal static Color ToOpaqueColor(Color color) => Color.FromArgb(255, color.R, color.G, color.B);

    protected Material GetOrCreateMaterial(string key, Color color) => GetOrCreateMaterial(key, color, out _);

    /// <summary>
    /// updated is true when the material is created or its diffuse colour is changed, and false
    /// when it already matched.
    /// </summary>
    protected Material GetOrCreateMaterial(string key, Color color, out bool updated)
    {
        updated = false;

        if (!this.Editor.Materials.Contains(key))
        {
            var material = new Material(key, color);
            this.Editor.Materials.AddOrReplace(material);
            updated = true;
            return material;
        }

        var mat = this.Editor.Materials[key];
        if (mat.Diffuse != color)
        {
            updated = true;
            mat.Diffuse = color;
        }

        return mat;
    }

    protected string EnsureColorMaterial(Color color)
    {
        // All four channels are in the key, so colours that differ only in alpha get separate
        // materials; ARGB (255, 10, 20, 30) gives "ColorMaterial_255_10_20_30".
        string key = $"ColorMaterial_{color.A}_{color.R}_{color.G}_{color.B}";
        // Checks the local cache, then the editor's materials. A material is created only when
        // both miss, and one found only in the editor is not added to the cache.
        if (!matDictionary.TryGetValue(key, out var material) && !this.Editor.Materials.TryGetValue(key, out material))
        {
            var newMaterial = new Material(key, color, color, color, 1);
            this.Editor.Materials.AddOrReplace(newMaterial);
            this.matDictionary[key] = newMaterial;
        }
        return key;
    }
    protected BoundingBoxData GetRenderBounds(BoundingBoxData themeBoundingBox)
    {
        var model = this.ProjectContext.Model;
        // With no model geometry the theme box is united with itself, so the result is the theme
        // box.
        var modelBoundingBox = WallModelHelper.HasAnyGeometry(model) ? model.BoundingBox.ToBoundingBoxData() : themeBoundingBox;
        return BoundingBoxHelper.Union(themeBoundingBox, modelBoundingBox);
    }

    protected double CalculateScaleFactor(BoundingBoxData boundingBox, double ratio = 0.045) => CalculateScaleFactor(this.ProjectContext, boundingBox, ratio);

    internal static double CalculateScaleFactor(IWallProjectContext projectContext, BoundingBoxData boundingBox, double ratio = 0.045)
    {
        // Worked example: a 100 ft extent in feet gives ratio 1 and 0.045 × 100^0.75 ≈ 1.42. A
        // 1200 in extent is 100 ft, so the ratio is 12 and the result ≈ 17.1 in model units. A
        // zero extent gives 0.
        var maxBoundingBoxDimension = GridSelectionHelper.GetBoundingSize(boundingBox, projectContext.Model);
        var maxModelDimension = GetMaxModelDimension(projectContext, maxBoundingBoxDimension);
        var maxLengthRatio = maxBoundingBoxDimension != 0 ? maxBoundingBoxDimension / maxModelDimension : 1;
        var marginFraction = ratio * System.Math.Pow(maxModelDimension, 0.75) * maxLengthRatio;

        return marginFraction;
    }

    protected double CalculateShapeOffset(ShapeModel shapeModel, int index)
    {
        var geom = this.EditorContext.ModelContext.Geometry.GetGeometry(shapeModel);
        if (geom != null)
        {
            // Shapes with computed geometry take their depth from its effective order; openings
            // use a separate ordering.
            if (shapeModel.Assignments.PlateType == ShapeType.Opening)
                return CalculateOpeningOrder(index);

            return (geom.EffectiveOrder + 1) * DrawingConstants.Epsilon;
        }
        else
        {
            // Without geometry, solids stack by list index: index 0 gives Epsilon, index 2 gives 3
            // × Epsilon.
            if (shapeModel.Assignments.PlateType == ShapeType.Solid)
                return DrawingConstants.Epsilon * (index + 1);
            else if (shapeModel.Assignments.PlateType == ShapeType.Opening)
                return CalculateOpeningOrder(index);

            // Other shape types sit above all solids and at least at ArrowOffset. With 3 solids
            // and index 4 this is max(4ε, ArrowOffset) + 5ε.
            int solidCount = this.EditorContext.ProjectContext.Model.Shapes.Count(e => e.Assignments.PlateType == ShapeType.Solid);
            double solidsOrder = System.Math.Max(DrawingConstants.Epsilon * (solidCount + 1), DrawingConstants.ArrowOffset);
            return solidsOrder + DrawingConstants.Epsilon * (index + 1);
        }
    }

    private double CalculateOpeningOrder(int index)
    {
        var geomList = this.EditorContext.ModelContext.Geometry.Geometries;
        // One above the highest effective order, or 1 when there are no geometries.
        int lowerGeometryMaxOrder = geomList.Any() ? geomList.Max(e => e.EffectiveOrder) + 1 : 1;
        double lowerGeometryOrder = System.Math.Max(DrawingConstants.Epsilon * lowerGeometryMaxOrder, DrawingConstants.ArrowOffset);
        // Counts position past the solid shapes, so openings listed after the solids rise one
        // Epsilon each. This is zero or negative when index does not exceed the solid count.
        int solidCounter = index - this.ProjectContext.Model.Shapes.Count(e => e.Assignments.PlateType == ShapeType.Solid);
        // Capped just below the maximum shape z-offset.
        return System.Math.Min(lowerGeometryOrder + DrawingConstants.Epsilon * solidCounter, DrawingConstants.ZOffsetModifier_Shape_Max - 0.0001);
    }

    private static double GetMaxModelDimension(IWallProjectContext projectContext, double maxBoundingBoxDimension)
    {
        // Expresses the extent in feet from the model's dimension unit, so the 0.75 power is
        // applied to a unit-independent value.
        LengthConverter lengthConverter = new();
        return lengthConverter.Convert(
            projectContext.Model.Units.DimensionStructure,
            LengthUnit.Foot,
            maxBoundingBoxDimension);
    }
}
