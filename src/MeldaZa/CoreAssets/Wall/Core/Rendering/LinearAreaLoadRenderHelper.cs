/*
 * Draws the linear area loads of plates for the load case chosen in the options onto a dedicated
 * editor layer. UpdateRendering first calls PrepareRenderData, which attaches the camera, mouse
 * and view-fit handlers once, ensures the layer and refreshes colour, scale and material. It then
 * clears old entities and, when loads should be shown, builds two parallel entity lists per plate:
 * one from 2D shared data and one from 3D shared data. ToggleEntityActiveStatus keeps only one of
 * those lists in the editor, depending on whether the camera is in its default position, and the
 * event handlers call it again as the view changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MeldaZa.CoreAssets.AppManager.Wall.Services.LinearAreaLoads;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using Palettes;
using PointComparison;
using Drawing = System.Drawing;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
  public sealed class LinearAreaLoadRenderHelper : RenderHelperBase
  {
    #region Constants

    private const string materialKey = "LinearAreaLoadMaterial";

    #endregion Constants

    #region Fields

    private readonly List<Entity> arrowEntities = new();
    private readonly List<Entity> polygonEntities = new();
    private readonly LinearAreaLoadCalculator _calculator = new();
    private Drawing.Color arrowColor;
    private Drawing.Color baseColor;
    private bool isCameraMoving;
    private bool isHidden;
    private bool isPolygonShown;
    private double maximumAbsWzLoadValue;
    private float scale;
    /// <summary>
    /// True means the editor handlers are not attached yet; PrepareRenderData attaches them and
    /// sets this to false, so repeated calls do not subscribe twice.
    /// </summary>
    private bool subscribed = true;

    #endregion Fields

    #region Constructors

    public LinearAreaLoadRenderHelper(RenderContext2 context)
      : base(context)
    {
    }

    #endregion Constructors

    #region Public methods

    public override void UpdateRendering()
    {
      // Must run first so the layer and material exist; returns true when the colour or scale
      // changed since the last call.
      var reRender = this.PrepareRenderData();
      // If the selected load case is not among the model's definitions, the first definition's
      // case is used, or null when there are none, which makes shouldShow false.
      this.ResetLoadCaseFilter();
      var shouldShow = Options.ShowPlates && Options.ShowLinearAreaLoads && !IsExtrudeOrMeshOrResults && !string.IsNullOrWhiteSpace(Options.NodesLoadCasePointLoadColorFilter);

      // Cleared before the visibility check so turning the display off also removes previously
      // drawn entities.
      this.ClearRenderEntities();
      if (!shouldShow)
      {
        return;
      }

      // Any plate with linear area load assignments forces a rebuild, even when colour and scale
      // are unchanged.
      var linearAreaLoadsAsUniform = Context.Model.Plates.Any(plate => plate.Assignments.LinearAreaLoadAssignments.Any());

      if (reRender || linearAreaLoadsAsUniform)
      {
        // Resetting both flags guarantees the toggle below takes whichever branch fits the current
        // camera and pushes the fresh list into the editor.
        this.isHidden = false;
        this.isPolygonShown = false;

        ReRenderEntities();
        // No invalidate here; near and far planes are adjusted right after instead.
        ToggleEntityActiveStatus(false);
        Editor.AdjustNearAndFarPlanes();
      }
    }

    public override void ClearRenderEntities()
    {
      // Called for its side effects (subscription, layer, colour and material refresh); the
      // changed flag is not needed here.
      this.PrepareRenderData();

      // Removing by layer name covers entities from both lists, whichever one is currently in the
      // editor.
      ListExtensions.RemoveWhere<Entity>(Editor.Entities, e => e.LayerName == LayerNames.LinearAreaLoadsLayer);

      this.arrowEntities.Clear();
      this.polygonEntities.Clear();
    }

    public override void Dispose()
    {
      base.Dispose();
      if (Context?.Editor != null)
      {
        Context.Editor.CameraMoveBegin -= this.Workspace_CameraMoveBegin;
        Context.Editor.CameraMoveEnd -= this.Workspace_CameraMoveEnd;
        Context.Editor.MouseMove -= this.Workspace_MouseMove;
        Context.Editor.ViewFitted -= this.Workspace_ViewFitted;
      }
      // As EyeshotEditor is static, subscribed event handlers should be removed, otherwise memory leaks occur. 
    }

    #endregion Public methods

    #region Private methods

    /// <summary>
    ///   Handles the ViewFitted event of the workspace.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void Workspace_ViewFitted(object sender, EventArgs e)
    {
      ToggleEntityActiveStatus();
    }

    /// <summary>
    /// While the camera is moving, each mouse move re-evaluates the camera position so the list
    /// swap can happen during the drag.
    /// </summary>
    private void Workspace_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
      if (this.isCameraMoving)
      {
        this.ToggleEntityActiveStatus();
      }
    }

    /// <summary>
    ///   Handles the CameraMoveBegin event of the workspace.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="Workspace.CameraMoveEventArgs" /> instance containing the event data.</param>
    private void Workspace_CameraMoveBegin(object sender, Workspace.CameraMoveEventArgs e)
    {
      this.isCameraMoving = true;
    }

    /// <summary>
    ///   Handles the CameraMoveEnd event of the workspace.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="Workspace.CameraMoveEventArgs" /> instance containing the event data.</param>
    private void Workspace_CameraMoveEnd(object sender, Workspace.CameraMoveEventArgs e)
    {
      this.isCameraMoving = false;

      this.ToggleEntityActiveStatus();
    }

    /// <summary>
    ///   Prepares the render data.
    /// </summary>
    /// <seealso cref="UpdateRendering" />
    private bool PrepareRenderData()
    {
      if (this.subscribed)
      {
        // Subscribe only once.
        Context.Editor.CameraMoveBegin += this.Workspace_CameraMoveBegin;
        Context.Editor.CameraMoveEnd += this.Workspace_CameraMoveEnd;
        Context.Editor.MouseMove += this.Workspace_MouseMove;
        Context.Editor.ViewFitted += this.Workspace_ViewFitted;

        this.subscribed = false;
      }

      if (!HasLayer(LayerNames.LinearAreaLoadsLayer))
      {
        this.EnsureLayer(LayerNames.LinearAreaLoadsLayer);
      }

      // The wireframe colour is always fully opaque, while the raw colour below is kept for change
      // detection and the material.
      this.arrowColor = Drawing.Color.FromArgb(255, Context.ObjectsSettings.LinearAreaLoadsColor.Convert());
      var currentColor = Context.ObjectsSettings.LinearAreaLoadsColor.Convert();
      // Two percentages multiplied, e.g. a global size of 100 and a point load size of 50 give 1.0
      // × 0.5 = 0.5.
      var currentScale = (float)(Context.GeneralSettings.GlobalLoadsAndRestraintSize / 100d * (Options.PointLoadSize / 100d));

      // Scale changes smaller than 1e-4 are ignored.
      var informationUpdated = currentColor != this.baseColor || System.Math.Abs(currentScale - this.scale) > 1e-4;
      this.baseColor = currentColor;

      // Color opacity should be between 20 and 254.
      var color = Drawing.Color.FromArgb(Math.Max((byte)20, Math.Min(currentColor.A, (byte)254)), currentColor);

      // The material is written only on a change; its alpha is clamped into 20 to 254, so alpha 0
      // becomes 20 and 255 becomes 254.
      if (informationUpdated)
      {
        this.scale = currentScale;
        GetOrCreateMaterial(materialKey, color);
      }

      return informationUpdated;
    }

    private void ReRenderEntities()
    {
      this.arrowEntities.Clear();
      this.polygonEntities.Clear();

      // Create shared 2D and 3D entities.
      RenderAreLoadEntities();

      // Entities already present in the editor are skipped, so nothing is added twice.
      this.AddNewEntitiesToLayer(this.arrowEntities, LayerNames.LinearAreaLoadsLayer);
      this.AddNewEntitiesToLayer(this.polygonEntities, LayerNames.LinearAreaLoadsLayer);
    }

    /// <summary>
    ///   Toggles the status of the entities, uses two sets of entities alternately.
    /// </summary>
    /// <seealso cref="UpdateRendering" />
    /// <seealso cref="ClearRenderEntities" />
    private void ToggleEntityActiveStatus(bool refreshWorkspace = true)
    {
      // In the default camera position the list built from 2D data is shown; otherwise the list
      // built from 3D data. The flags make each branch act only when the shown list actually has
      // to change.
      if (Context.Editor.IsCameraInDefaultPosition())
      {
        if (!this.isPolygonShown)
        {
          ListExtensions.RemoveMatching<Entity, Entity>(Editor.Entities, this.polygonEntities);
          SetLayerEntities(this.arrowEntities, LayerNames.LinearAreaLoadsLayer);

          this.isPolygonShown = true;
          this.isHidden = false;
        }
      }
      else if (!this.isHidden)
      {
        // Use 3D entities when projected view is not in use (and when 2D Drawing has been viewed).
        ListExtensions.RemoveMatching<Entity, Entity>(Editor.Entities, this.arrowEntities);
        SetLayerEntities(this.polygonEntities, LayerNames.LinearAreaLoadsLayer);

        this.isHidden = true;
        this.isPolygonShown = false;
      }

      if (refreshWorkspace)
      {
        Context.Editor.Invalidate();
      }
    }

    /// <summary>
    ///   Renders linear area load entities
    /// </summary>
    private void RenderAreLoadEntities()
    {
      var loadCase = Context.Options.NodesLoadCasePointLoadColorFilter;
      // Only plates with a load for this case; ordering by a descending bool puts solid plates
      // first, then each group by Order.
      var orderedPlates = Context.Model.Plates.Where(c => DefinitionsHelper.FindLinearAreaLoad(c, loadCase) != null).OrderByDescending(plate => plate.Assignments.PlateType == ShapeType.Solid)
        .ThenBy(plate => plate.Assignments.Order)
        .ToList();
      if (!orderedPlates.Any())
      {
        return;
      }

      // The maximum is taken over all plates of the load case and passed to both shared data
      // objects, so every plate's entities use the same reference value.
      var loadCasePlates = DefinitionsHelper.GetOrderedPlatesForLoadCase(Context.Model, loadCase);
      this.maximumAbsWzLoadValue = LoadRenderExtensions.GetMaxAreaLoadWz(loadCasePlates, loadCase);
      var linearAreaLoadFactory = new LinearAreaLoadFactory(Editor, this._calculator);

      // The 2D and 3D shared data are identical except for Is2D.
      var linearAreaLoadsSharedData2D = new LinearAreaLoadSharedRenderData
      {
        Is2D = true,
        UniformAreaLoadArrowsLayerOffset = DrawingConstants.ExtrusionOffset,
        UniformAreaLoadPolygonLayerOffset = DrawingConstants.SymbolSize,
        LinearAreaLoadArrowsLayerOffset = DrawingConstants.ExtrusionDepth,
        LinearAreaLoadPolygonLayerOffset = DrawingConstants.DimensionSize,
        MaterialName = materialKey,
        MaxAbsWzLoadValue = this.maximumAbsWzLoadValue,
        Scale = this.scale,
        WireframeColor = this.arrowColor
      };

      var linearAreaLoadsSharedData3D = new LinearAreaLoadSharedRenderData
      {
        Is2D = false,
        UniformAreaLoadArrowsLayerOffset = DrawingConstants.ExtrusionOffset,
        UniformAreaLoadPolygonLayerOffset = DrawingConstants.SymbolSize,
        LinearAreaLoadArrowsLayerOffset = DrawingConstants.ExtrusionDepth,
        LinearAreaLoadPolygonLayerOffset = DrawingConstants.DimensionSize,
        MaterialName = materialKey,
        MaxAbsWzLoadValue = this.maximumAbsWzLoadValue,
        Scale = this.scale,
        WireframeColor = this.arrowColor
      };

      foreach (var linearAreaLoadPlate in orderedPlates)
      {
        var linearAreaLoadAssignment = DefinitionsHelper.FindLinearAreaLoad(linearAreaLoadPlate, loadCase);

        // Plates with an invalid assignment or no matching geometry shape are skipped silently.
        if (linearAreaLoadAssignment != null && LinearAreaLoadHelper.IsAssignmentValid(linearAreaLoadAssignment) &&
            Context.Geometry.Plates.TryGetValue(linearAreaLoadPlate.Assignments.PlateId, out var shape))
        {
          // Returns null when there is nothing to draw for the plate, for example depending on the
          // ShowUniformAreaLoads option, and that plate is then skipped.
          var linearAreaLoadRenderData = LoadRenderExtensions.GetLinearAreaLoadRenderData(linearAreaLoadPlate, shape, loadCase, Options.ShowUniformAreaLoads);
          if (linearAreaLoadRenderData != null)
          {
            // Each plate feeds both lists from the same render data, keeping the two lists in step
            // for the toggle.
            this.arrowEntities.AddRange(linearAreaLoadFactory.GetLinearAreaLoadEntities(linearAreaLoadsSharedData2D, linearAreaLoadRenderData));
            this.polygonEntities.AddRange(linearAreaLoadFactory.GetLinearAreaLoadEntities(linearAreaLoadsSharedData3D, linearAreaLoadRenderData));
          }
        }
      }
    }

    #endregion Private methods
  }
}
