/*
 * Lets the user place a circular slab plate in two steps: first a center, then a point on the rim,
 * each taken from a left click or a typed dynamic-input coordinate. A two-value step field drives
 * every handler. Committing in AwaitingCenter stores the center and switches the prompt to a
 * relative radius entry. Committing in AwaitingRadius builds a polygon, adds the plate in one
 * undoable action and returns to AwaitingCenter. The plate definition and shape type come from the
 * message bus slab selection event, and the overlay previews the outline from the center out to
 * the cursor or the typed point.
 */
using System;
using System.Linq;
using System.Windows.Input;
using SlabTools;
using static devDept.Eyeshot.Workspace;
using devDept.Geometry;
using CursorTools;
using App.Diagrams;
using CustomEntities;
using EditorContracts;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Editor.API;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
  internal sealed class AddSlabCircleByRadiusTool : EditorToolBase, IEditorTool, IToolbarHost, IChildWallEditorTool, ICircleByRadiusSlabTool
  {
    /// <summary>
    /// The subscription lasts for the tool's lifetime, so each committed circle uses the slab
    /// selected last. Until the first event arrives, _plateDefinition is null and _shapeType holds
    /// the enum default.
    /// </summary>
    public AddSlabCircleByRadiusTool(ToolServices services) : base(services)
    {
      Services.MessageBus.SlabSelectionChanged += SlabSelection_Changed;
    }

    private Point3D _circleCenter;
    /// <summary>
    /// Holds the last point typed in dynamic input. When set, it replaces the cursor in the
    /// preview, and any mouse move clears it so the cursor takes over again.
    /// </summary>
    private Point3D _tempCircleRadius;
    private PlateDefinitionModel _plateDefinition;
    private ShapeType _shapeType;
    private RadiusStep _innerState = RadiusStep.AwaitingCenter;
    private bool _isEnabled;
    private bool _shouldCancelOnEscapeKeyUp;
    private ToolWrapper _childWrapper;
    private ToolbarControl _toolbar;

    public bool IsEnabled
    {
      get => _isEnabled;
      // Acts only on a real change: enabling prompts for the center, and disabling goes through
      // Cancel to drop any half-entered circle.
      set
      {
        if (_isEnabled != value)
        {
          _isEnabled = value;

          if (value)
          {
            ShowDynamicInput(Strings.StringSpecifyCenterPoint, true, false, true);
          }
          else
          {
            Cancel();
          }
        }
      }
    }

    public ToolWrapper Wrapper
    {
      get => _childWrapper;
      set => _childWrapper = value;
    }

    public ToolbarControl Toolbar
    {
      get => _toolbar;
      set => _toolbar = value;
    }


    /// <summary>
    /// Returns to the center step but keeps _circleCenter. The next committed center overwrites it,
    /// and until then the AwaitingCenter step keeps it out of the preview.
    /// </summary>
    public override void Cancel()
    {
      base.Cancel();

      _innerState = RadiusStep.AwaitingCenter;
      _tempCircleRadius = null;
      ShowDynamicInput(Strings.StringSpecifyCenterPoint, true, false, true);
      Editor.Invalidate();
    }


    public override void OnActivated()
    {
      base.OnActivated();
      ShowDynamicInput(Strings.StringSpecifyCenterPoint, true, false, true);
    }

    /// <summary>
    /// Unlike Cancel, this also clears the center and hides dynamic input, so a later activation
    /// starts with no points.
    /// </summary>
    public override void OnDeactivated()
    {
      base.OnDeactivated();
      _innerState = RadiusStep.AwaitingCenter;
      _circleCenter = null;
      _tempCircleRadius = null;
      Editor.DynamicInput.ShouldFollowInsertionPoint = false;
      HideDynamicInput();
      Editor.Invalidate();
    }

    public override void HandleKeyDown(KeyEventArgs args)
    {
      base.HandleKeyDown(args);
      // The step is captured at key-down, so an Escape that began while a radius was pending does
      // not clear the selection at key-up, even if the tool has gone back to the center step in
      // between.
      _shouldCancelOnEscapeKeyUp = args.Key == Key.Escape && _innerState == RadiusStep.AwaitingCenter;
    }

    public override void HandleKeyUp(KeyEventArgs args)
    {
      base.HandleKeyUp(args);

      if (args.Key == Key.Escape && _shouldCancelOnEscapeKeyUp)
      {
        Services.MessageBus.ClearSelection();
      }
    }

    /// <summary>
    /// Clicks and typed coordinates share this commit path; for dynamic input, the return value
    /// becomes args.Handled.
    /// </summary>
    public override bool CommitPoint(Point3D pointToAdd, bool isFromDynamicInput = false)
    {
      if (!HandledMouseEvent(true))
      {
        return false;
      }

      if (_innerState == RadiusStep.AwaitingCenter)
      {
        _circleCenter = pointToAdd;
        _innerState = RadiusStep.AwaitingRadius;

        base.CommitPoint(pointToAdd, isFromDynamicInput);

        ShowDynamicInput(Strings.StringSpecifyRadius, true, false, true);
        // Relative mode makes the next typed coordinate an offset from the center, which is why
        // validation adds FinalPoint to _circleCenter. Anchoring dynamic input at the new point
        // makes that offset start from the center.
        Editor.DynamicInput.Config.Mode = DynamicInputMode.Relative;
        Editor.DynamicInput.HandleEditorMousePositionChanged(pointToAdd);
        return true;
      }

      return CalculateCircleParameters(pointToAdd);
    }


    public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
    {
      base.HandleDynamicInputCoordinateCommited(args);
      args.Handled = CommitPoint(args.Point, true);
    }

    public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
    {
      Editor.DynamicInput.ShouldFollowInsertionPoint = true;
      base.HandleDynamicInputCoordinateChange(args);

      _tempCircleRadius = args.Point;
      Editor.Invalidate();
      RepaintViewportIfNeeded();
    }

    public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
    {
      base.HandleDynamicInputCoordinateValidation(args);

      // Only the radius step is checked. A zero offset lands back on the center and would give a
      // zero radius: center (2,3,0) plus FinalPoint (0,0,0) equals the center and gets the
      // invalid-geometry message.
      if (_innerState == RadiusStep.AwaitingRadius)
      {
        if (args.FinalPoint != null)
        {
          var param = _circleCenter + args.FinalPoint;
          if(param == _circleCenter)
            args.ErrorMessage = Strings.StringInvalidGeometry;
        }
      }
    }

    public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseDown(args, screenPosition, planePosition);

      // ConsumeMouseButton also marks the event handled while a radius is pending. Only unconsumed
      // left presses go on to commit.
      if (ConsumeMouseButton(args) || args.ChangedButton != MouseButton.Left)
      {
        return;
      }

      planePosition = SnapPoint(SnapMode.AllWithObjectSnap, planePosition);

      // During the radius step, a snapped point is compared with the center using the snap
      // tolerance, and a press that fails the check is ignored.
      if (_innerState == RadiusStep.AwaitingRadius && !IsValidPosition(planePosition))
      {
        return;
      }

      CommitPoint(planePosition);
    }

    public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseUp(args, screenPosition, planePosition);

      // The press that commits the center also switches the step, so the release of that same
      // click arrives in the radius step at about the center. The position check rejects that
      // release; a release elsewhere finishes the circle through CalculateCircleParameters.
      if (HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
      {
        planePosition = SnapPoint(SnapMode.AllWithObjectSnap, planePosition);

        if (_innerState == RadiusStep.AwaitingRadius && !IsValidPosition(planePosition))
        {
          return;
        }

        CalculateCircleParameters(planePosition);
      }
    }

    public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseMove(args, screenPosition, planePosition);
      // Moving the mouse discards any typed point and stops dynamic input from following the
      // insertion point, so the cursor drives the preview again.
      _tempCircleRadius = null;
      Editor.DynamicInput.ShouldFollowInsertionPoint = false;

      if (!HandledMouseEvent(false))
      {
        return;
      }

      SnapPoint(SnapMode.AllWithObjectSnap, planePosition);
      RepaintViewportIfNeeded();
    }

    public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
    {
      args.SnappedPoint = SnapPoint(SnapMode.AllWithObjectSnap, args.InputPoint);
      base.HandleDynamicInputCoordinateSnapRequested(args);
    }

    public override void HandleDrawOverlay(DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
    {
      base.HandleDrawOverlay(data, screenPosition, planePosition);

      if (planePosition == null || !HandledMouseEvent(false) || Editor.IsCameraSetSideways())
      {
        return;
      }

      planePosition = SnapOverlayPoint(SnapMode.AllWithObjectSnap, planePosition);
      Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
      if (_innerState == RadiusStep.AwaitingRadius)
      {
        // The preview radius runs from the center to the typed point if there is one, else to the
        // snapped cursor: center (0,0) and cursor (3,4) give radius 5. The preview uses the
        // rendering point count, while the committed shape uses the solver's segment count.
        var radius = Math.Abs(_circleCenter.DistanceTo(_tempCircleRadius ?? planePosition));
        var polylinePolygon = EyeshotHelper.ConstructRegularPolygon(_circleCenter, radius, EditorContext.Settings.NumberOfPointInCircleRendering, backIsAFace: true);
        WallPlatesHelper.RenderPlateOutlines(polylinePolygon.ToArray(), EditorContext, HighlightMode.None, _shapeType);
        DrawRadius(_circleCenter, _tempCircleRadius ?? planePosition);
      }

      // Before a center exists, a typed point is only marked where the center would go.
      if (_tempCircleRadius != null && _innerState == RadiusStep.AwaitingCenter)
      {
        DrawPoint(_tempCircleRadius);
      }
    }

    protected override bool ConsumeMouseButton(MouseButtonEventArgs args)
    {
      // Handled is set only during the radius step; the base call then decides whether the press
      // counts as consumed.
      args.Handled = _innerState == RadiusStep.AwaitingRadius;
      return base.ConsumeMouseButton(args);
    }

    private void SlabSelection_Changed(object sender, SlabTypeChangedEventArgs e)
    {
      _plateDefinition = e.Slab;
      _shapeType = e.SlabType;
    }

    /// <summary>
    /// Returns false outside the radius step, which tells callers of CommitPoint that the point was
    /// not used.
    /// </summary>
    private bool CalculateCircleParameters(Point3D pointToAdd)
    {
      if (_innerState == RadiusStep.AwaitingRadius)
      {
        // As in the preview, center (0,0) and point (3,4) give radius 5. That yields a polygon of
        // NumberOfSegmentsInCircle vertices and a ShapeModel holding the outline, the center
        // converted to 2D, and the radius.
        var radius = Math.Abs(_circleCenter.DistanceTo(pointToAdd));
        var polygon = EyeshotHelper.ConstructRegularPolygon(_circleCenter, radius, Project.Model.SolverOptions.NumberOfSegmentsInCircle, backIsAFace: true).Select(Converter.ConvertI3D).ToList();
        var shape = new ShapeModel(new PolygonData(polygon), Converter.ConvertI2D(_circleCenter), radius);

        // The plate is added before extents validation, and the snapping cache and geometry
        // context are updated only when validation passes. A false result cancels back to the
        // center step but still reports the point as used.
        if (!Services.Editor.RunUndoableAction(() =>
        {
          WallPlatesHelper.AddPlateShape(EditorContext.ProjectContext.Model, shape, _plateDefinition, _shapeType);
          if (!Services.ExtentsValidation.Validate(true, true))
            return false;

          EditorContext.SnappingCache.UpdateFromModelArgs(Project);
          EditorContext.ModelContext.Geometry.AddShape(shape);
          return true;
        }))
        {
          Cancel();
          return true;
        }

        // On success the tool rearms for the next circle and stays active, then refreshes the
        // renderer and resets the geometry state.
        _innerState = RadiusStep.AwaitingCenter;
        ShowDynamicInput(Strings.StringSpecifyCenterPoint, true, false, true);
        _tempCircleRadius = null;

        Renderer.UpdateAll();
        Renderer.RebuildAll();
        Renderer.DrawAll();
        WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);
        return true;
      }

      return false;
    }


    /// <summary>
    /// Both mouse moves and typed-coordinate changes call this, so the preview repaints the same
    /// way for either input whenever dynamic input is off in settings.
    /// </summary>
    private void RepaintViewportIfNeeded()
    {
      if(!EditorContext.Settings.DynamicInput.Enabled)
        Viewports.TryRepaintLastViewport();
    }

    private bool IsValidPosition(Point3D pointToAdd)
    {
      return IsBeyondTolerance(_circleCenter, pointToAdd, EditorContext.Snapping.GetSnapTolerance());
    }

    private enum RadiusStep
    {
      AwaitingCenter = 0,
      AwaitingRadius = 1,
    }
  }
}
