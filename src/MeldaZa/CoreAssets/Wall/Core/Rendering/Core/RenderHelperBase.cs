using System;
using System.Collections.Generic;
using System.Linq;

using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using Palettes;
using PointComparison;
using Color = System.Drawing.Color;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Core
{
  /// <summary>
  /// Base for helpers that draw one kind of symbol into the shared editor. It owns no entities
  /// itself; derived classes add and remove them by layer name.
  /// </summary>
  public abstract class RenderHelperBase : IDisposable
  {

    #region Fields

    private readonly RenderContext2 _context;

    /// <summary>
    /// Holds colour materials made by GetColorMaterialName so each colour key is registered with
    /// the editor only once per helper.
    /// </summary>
    private readonly Dictionary<string, Material> _materialCache = new();

    #endregion Fields

    #region Constructors

    protected RenderHelperBase(RenderContext2 context)
    {
      _context = context;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   Gets the context.
    /// </summary>
    public RenderContext2 Context
    {
      get
      {
        return this._context;
      }
    }

    public EyeshotEditor Editor
    {
      get
      {
        return this.Context.Editor;
      }
    }

    /// <summary>
    ///   Gets the options.
    /// </summary>
    public WallRenderOptions Options
    {
      get
      {
        return this.Context.Options;
      }
    }

    public NodeRenderSettings Settings
    {
      get
      {
        return this.Context.Settings;
      }
    }

    /// <summary>
    /// When any of these modes is on, the plain load symbols are not drawn; the load helper checks
    /// this before rendering.
    /// </summary>
    protected bool IsExtrudeOrMeshOrResults
    {
      get
      {
        return this.Options.Extrude || this.Options.ShowMesh || this.Options.ShowContours || this.Options.ShowDiagrams;
      }
    }

    protected bool IsDeformedContourShown
    {
      get
      {
        return this.Options.ShowContours && this.Options.ContoursShowDeformed;
      }
    }

    #endregion Properties

    #region Public methods

    public abstract void UpdateRendering();

    /// <summary>
    ///   Hides the model components from the editor viewport.
    /// </summary>
    public virtual void ClearRenderEntities()
    {
      // No implementation needed in base class.
    }

    public virtual void OnRenderRefreshed()
    {
      // No implementation needed in base class.
    }

    /// <summary>
    /// Returns the Z lift that keeps a symbol above its plate. A plate with geometry sits at
    /// (EffectiveOrder + 1) * Epsilon, so EffectiveOrder 2 gives 3 * Epsilon. Openings and plates
    /// without geometry fall back to counts, so the result grows with additionalOffsetLayerCount.
    /// </summary>
    protected double GetPlateOffset(Plate plate, int additionalOffsetLayerCount)
    {
      var shape = Context.Geometry.Plates.GetValue(plate.Assignments.PlateId);
      if (shape != null)
      {
        return plate.Assignments.PlateType == ShapeType.Opening
          ? GetAnnotationZOffsetOpeningShape(additionalOffsetLayerCount)
          : (shape.EffectiveOrder + 1) * DrawingConstants.Epsilon;
      }
      if (plate.Assignments.PlateType == ShapeType.Solid)
      {
        return DrawingConstants.Epsilon * (additionalOffsetLayerCount + 1);
      }
      if (plate.Assignments.PlateType == ShapeType.Opening)
      {
        return GetAnnotationZOffsetOpeningShape(additionalOffsetLayerCount);
      }

      // With no geometry and a type that is neither Solid nor Opening, the offset clears every
      // solid plate and at least ArrowOffset, then adds the extra layers on top.
      var plateCount = Context.Model.Plates.Count(p => p.Assignments.PlateType == ShapeType.Solid);
      return Math.Max(DrawingConstants.Epsilon * (plateCount + 1), DrawingConstants.ArrowOffset) +
             DrawingConstants.Epsilon * (additionalOffsetLayerCount + 1);
    }

    /// <summary>
    ///   Adds the given collection of layer entities to the editor and assigns them to the specified layer.
    /// </summary>
    /// <typeparam name="T">The type of entities to add to the editor. Must derived from <see cref="Entity" />.</typeparam>
    /// <param name="entities">The collection of display symbol entities to add.</param>
    /// <param name="layerName">The name of the layer to assign to the display symbol entities.</param>
    public void AddNewEntitiesToLayer<T>(ISet<T> entities, string layerName)
      where T : Entity
    {
      // Entities already in the editor are removed from the set first, so calling this again with
      // the same entities never adds duplicates.
      if (entities != null && entities.Any())
      {
        var any = new HashSet<Entity>(entities.OfType<Entity>());
        foreach (var entity in Editor.Entities)
        {
          any.Remove(entity);
        }

        Editor.Entities.AddRange(any, layerName);
      }
    }

    /// <summary>
    /// Old copies of these entities are always removed, but they are added back only when the layer
    /// exists. A missing layer therefore leaves them hidden and does not throw.
    /// </summary>
    public void SetLayerEntities<T>(IList<T> entities, string layerName)
      where T : Entity
    {
      // Runs before the empty check, so an empty list still removes matches and adds nothing.
      ListExtensions.RemoveMatching<Entity, T>(Editor.Entities, entities);
      if (entities.Any() && HasLayer(layerName))
      {
        Editor.Entities.AddRange(entities, layerName);
      }
    }

    /// <summary>
    ///   Adds the given collection of layer entities to the editor and assigns them to the specified layer.
    /// </summary>
    /// <typeparam name="T">The type of entities to add to the editor. Must derived from <see cref="Entity" />.</typeparam>
    /// <param name="entities">The collection of display symbol entities to add.</param>
    /// <param name="layerName">The name of the layer to assign to the display symbol entities.</param>
    public void AddNewEntitiesToLayer<T>(IList<T> entities, string layerName)
      where T : Entity
    {
      // Same as the set overload: entities already present in the editor are skipped, so a repeat
      // call adds nothing twice.
      if (entities != null && entities.Any())
      {
        var any = new HashSet<Entity>(entities.OfType<Entity>());
        foreach (var entity in Editor.Entities)
        {
          any.Remove(entity);
        }

        Editor.Entities.AddRange(any, layerName);
      }
    }

    /// <summary>
    ///   Replaces the contents of the destination list with the members of another list with the same type.
    /// </summary>
    /// <typeparam name="TModel">The type of list members.</typeparam>
    /// <param name="destinationList">The list to be updated.</param>
    /// <param name="updatedList">The list to update from.</param>
    /// <returns><c>true</c> when the destination list held or now holds members; otherwise <c>false</c>.</returns>
    protected bool ReplaceListContents<TModel>(List<TModel> destinationList, IEnumerable<TModel> updatedList)
    {
      // A list passed in is used as it is, without a copy. Null clears the destination and adds
      // nothing.
      var isUpdated = updatedList is IList<TModel> newShapes ? newShapes : updatedList?.ToList();
      var result = destinationList.Any();
      destinationList.Clear();
      if (isUpdated != null)
      {
        destinationList.AddRange(isUpdated);
      }

      // Non-short-circuit OR of "had members before" and "has members now": replacing an empty
      // list with an empty list returns false.
      return result | destinationList.Any();
    }

    /// <summary>
    ///   Determines whether the specified layer exists on the editor.
    /// </summary>
    /// <param name="layer">The layer.</param>
    /// <returns><c>true</c> if the specified layer exists on the editor; otherwise, <c>false</c>.</returns>
    public bool HasLayer(string layer)
    {
      return Editor.Layers.Contains(layer);
    }

    /// <summary>
    /// Removing and re-adding the layer drops every entity on it. Call this only when the layer's
    /// contents may be discarded.
    /// </summary>
    protected devDept.Eyeshot.Layer EnsureLayer(string layerName)
    {
      if (Editor.Layers.Contains(layerName))
      {
        Editor.Layers.Remove(layerName);
      }

      Editor.Layers.Add(layerName); //Fast way to clear existing entities on the layer
      return Editor.Layers[layerName];
    }

    protected internal static Color ToOpaqueColor(Color color)
    {
      return Color.FromArgb(255, color.R, color.G, color.B);
    }

    protected Material GetOrCreateMaterial(string materialKey, Color color)
    {
      return GetOrCreateMaterial(materialKey, color, out _);
    }

    /// <summary>
    /// wasUpdated is true when the material was created or its diffuse colour changed, and false
    /// when the existing material already had this colour.
    /// </summary>
    protected Material GetOrCreateMaterial(string materialKey, Color color, out bool wasUpdated)
    {
      wasUpdated = false;
      if (!Editor.Materials.Contains(materialKey))
      {
        var material = new Material(materialKey, color);

        Editor.Materials.AddOrReplace(material);
        wasUpdated = true;
        return material;
      }

      var currentMaterial = Editor.Materials[materialKey];
      if (currentMaterial.Diffuse != color)
      {
        wasUpdated = true;
        currentMaterial.Diffuse = color;
      }

      return currentMaterial;
    }

    /// <summary>
    /// The key encodes all four ARGB channels, so colours that differ only in alpha get separate
    /// materials. The editor is checked too, so a material another helper made under the same key
    /// is reused, not replaced.
    /// </summary>
    protected string GetColorMaterialName(Color color)
    {
      var materialKey = $"ColorMaterial_{color.A}_{color.R}_{color.G}_{color.B}";
      if (!_materialCache.TryGetValue(materialKey, out _) && !Editor.Materials.TryGetValue(materialKey, out _))
      {
        var material = new Material(materialKey, color, color, color, 1f);
        Editor.Materials.AddOrReplace(material);
        _materialCache[materialKey] = material;
      }

      return materialKey;
    }

    /// <summary>
    /// Scales with model size to the power 0.75 in feet, so symbols grow more slowly than the
    /// model. With objectSize 100 ft and the default factor, the ratio is 1 and 0.045 * 100^0.75 ≈
    /// 1.42. The bbox argument is not read.
    /// </summary>
    internal static double GetScaleFactor(WallStorageModel model, double objectSize, BoundingBoxData bbox, double wholeModelFactor = 0.045)
    {
      var modelSizeInFt = FetchModelDimensionInFt(model, objectSize); // Always scale in feet.

      // Guards the division: a zero size gives ratio 1. The ratio is objectSize over its own value
      // in feet, so it is the unit conversion factor, not a size ratio.
      var objectToModelSizeRatio = objectSize != 0 ? objectSize / modelSizeInFt : 1.0;
      var scaleFactor = wholeModelFactor /*scale from ft to model size*/ * Math.Pow(modelSizeInFt, 0.75)*objectToModelSizeRatio;

      return scaleFactor;
    }
    
    /// <summary>
    ///  Computes the scale factor for the whole model.
    /// </summary>
    /// <param name="bbox"></param>
    /// <param name="wholeModelFactor"></param>
    /// <returns></returns>
    protected double GetScaleFactor(BoundingBoxData bbox, double wholeModelFactor = 0.045)
    {
      return GetScaleFactor(Context.Model, Context.WallRenderData.MaxModelDimension, bbox, wholeModelFactor);
    }


    #endregion Public methods

    #region Private & Protected methods

    /// <summary>
    /// If the selected load case no longer exists in the model, the filter moves to the first
    /// defined case, or to null when the model has none.
    /// </summary>
    protected void ResetLoadCaseFilter()
    {
      var currentLoadCase = Context.Options.NodesLoadCasePointLoadColorFilter;
      var firstLoadCase = Context.Model.LoadCaseDefinitions.All(x => x.Case != currentLoadCase);
      if (firstLoadCase)
      {
        currentLoadCase = Context.Model.LoadCaseDefinitions.FirstOrDefault()?.Case;
        Context.Options.NodesLoadCasePointLoadColorFilter = currentLoadCase;
      }
    }

    private static double FetchModelDimensionInFt(WallStorageModel model, double objectSize)
    {
      var lengthConverter = new LengthConverter();
      var modelSizeInFt = lengthConverter.Convert(model.Units.DimensionStructure, LengthUnit.Foot, objectSize); // Always scale in feet.
      return modelSizeInFt; 
    }

    private double GetAnnotationZOffsetOpeningShape(int additionalOffsetLayerCount)
    {
      // One more than the highest EffectiveOrder, so openings are lifted above every ordered
      // shape. Without any shapes this is 1.
      var shapeCount = Context.Geometry.Plates.Values.Any() ? Context.Geometry.Plates.Values.Max(shape => shape.EffectiveOrder) + 1 : 1;

      var minimumOffset = Math.Max(DrawingConstants.Epsilon * shapeCount, DrawingConstants.ArrowOffset);

      // This count can be negative, which pulls the offset below the minimum by that many
      // Epsilons.
      var count = additionalOffsetLayerCount - Context.Model.Plates.Count(plate => plate.Assignments.PlateType == ShapeType.Solid);
      // Kept just under MaximumAnnotationZOffset, so annotations never reach that ceiling.
      return Math.Min(minimumOffset + DrawingConstants.Epsilon * count, DrawingConstants.MaximumAnnotationZOffset - 0.0001);
    }

    #endregion Private & Protected methods

    #region IDisposable Support

    /// <summary>
    ///   <see cref="IDisposable.Dispose" />
    /// </summary>
    public virtual void Dispose()
    {
    }

    #endregion IDisposable Support
  }
}
