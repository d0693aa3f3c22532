/*
 * Lets the user place a circular slab plate through three points on its rim, each taken from a
 * left click or a typed dynamic-input coordinate. A three-value step field moves from
 * AwaitingStart to AwaitingSecond to AwaitingLast as CommitPoint stores the first and second
 * points. The third point goes to CalculateCircleParameters, which fits a circle through all three
 * in the XY plane and adds the plate in one undoable action. Validation and the overlay use the
 * same fit against the cursor or typed point, so a third point that yields no circle is rejected
 * as input and left out of the preview. The slab definition and shape type arrive through the
 * message bus selection event.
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
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Editor.API;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
  internal sealed class AddSlabCircleByThreePointsTool : EditorToolBase, IEditorTool, IToolbarHost, IChildWallEditorTool, ICircleByThreePointsSlabTool
  {
    /// <summary>
    /// The subscription lasts for the tool's lifetime. Until the first event, _plateDefinition is
    /// null and _shapeType is the enum default, and every committed plate receives those values.
    /// </summary>
    public AddSlabCircleByThreePointsTool(ToolServices services) : base(services)
    {
      Services.MessageBus.SlabSelectionChanged += SlabSelection_Changed;
    }

    private Point3D _firstCirclePoint;
    private Point3D _secondCirclePoint;
    /// <summary>
    /// Despite its name, this holds the last typed dynamic-input point. It stands in for the cursor
    /// in the preview and is cleared by any mouse move.
    /// </summary>
    private Point3D _tempCircleRadius;
    private PlateDefinitionModel _plateDefinition;
    private ShapeType _shapeType;
    private ThreePointsStep _innerState = ThreePointsStep.AwaitingStart;
    private bool _isEnabled;
    private bool _shouldCancelOnEscapeKeyUp;
    private ToolWrapper _childWrapper;
    private ToolbarControl _toolbar;

    public bool IsEnabled
    {
      get => _isEnabled;
      // Acts only on a real change: enabling prompts for the start point, and disabling goes
      // through Cancel.
      set
      {
        if (_isEnabled != value)
        {
          _isEnabled = value;

          if (value)
          {
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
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
    /// Returns to the start step but leaves the first and second points set. The next commits
    /// overwrite them, and the start step keeps them out of the overlay meanwhile.
    /// </summary>
    public override void Cancel()
    {
      base.Cancel();

      _innerState = ThreePointsStep.AwaitingStart;
      _tempCircleRadius = null;
      ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);

      Editor.Invalidate();
    }

    /// <summary>
    /// Unlike Cancel, this clears all three points and hides dynamic input.
    /// </summary>
    public override void OnDeactivated()
    {
      base.OnDeactivated();
      _innerState = ThreePointsStep.AwaitingStart;
      _firstCirclePoint = null;
      _secondCirclePoint = null;
      _tempCircleRadius = null;
      Editor.DynamicInput.ShouldFollowInsertionPoint = false;
      HideDynamicInput();
      Editor.Invalidate();
    }

    public override void HandleKeyDown(KeyEventArgs args)
    {
      base.HandleKeyDown(args);
      // The step is captured at key-down, so the selection is cleared at key-up only when Escape
      // started with no point placed yet.
      _shouldCancelOnEscapeKeyUp = args.Key == Key.Escape && _innerState == ThreePointsStep.AwaitingStart;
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
    /// Each early branch stores the point and advances the step. It then switches dynamic input to
    /// relative mode anchored at that point, so the next typed coordinate is an offset from the
    /// point just placed.
    /// </summary>
    public override bool CommitPoint(Point3D pointToAdd, bool isFromDynamicInput = false)
    {
      if (!HandledMouseEvent(true))
      {
        return false;
      }

      if (_innerState == ThreePointsStep.AwaitingStart)
      {
        _firstCirclePoint = pointToAdd;
        _innerState = ThreePointsStep.AwaitingSecond;
        base.CommitPoint(pointToAdd, isFromDynamicInput);
        ShowDynamicInput(Strings.StringSpecifySecondPoint, true, false, true);
        Editor.DynamicInput.Config.Mode = DynamicInputMode.Relative;
        Editor.DynamicInput.HandleEditorMousePositionChanged(pointToAdd);
        return true;
      }

      if (_innerState == ThreePointsStep.AwaitingSecond)
      {
        _secondCirclePoint = pointToAdd;
        _innerState = ThreePointsStep.AwaitingLast;
        base.CommitPoint(pointToAdd, isFromDynamicInput);
        ShowDynamicInput(Strings.StringSpecifyLastPoint, true, false, true);
        Editor.DynamicInput.Config.Mode = DynamicInputMode.Relative;
        Editor.DynamicInput.HandleEditorMousePositionChanged(pointToAdd);
        return true;
      }

      // Only the third point reaches here. CalculateCircleParameters returns false when no circle
      // fits, which leaves the tool waiting for another last point.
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
      // Typed coordinates are offsets, so the absolute candidate is the dynamic input's last input
      // point plus FinalPoint, each defaulting to the origin when null. For example, last input
      // (2,0,0) plus offset (-2,0,0) gives (0,0,0), which is rejected if it equals the first
      // point.
      var param = (Editor.DynamicInput.Config.LastInputPoint ?? new Point3D()) + (args.FinalPoint ?? new Point3D());

      if (_innerState == ThreePointsStep.AwaitingSecond)
      {
        if (_firstCirclePoint == param)
        {
          args.ErrorMessage = Strings.StringInvalidGeometry;
          return;
        }
      }

      if (_innerState == ThreePointsStep.AwaitingLast)
      {
        // The third point may match neither earlier point, since two distinct points alone do not
        // fix a single circle.
        if (_firstCirclePoint == param || _secondCirclePoint == param)
        {
          args.ErrorMessage = Strings.StringInvalidGeometry;
          return;
        }
      }

      // Even with three distinct points the fit can return null, and that candidate is refused as
      // well. Z is dropped because the fit uses only X and Y.
      if (_innerState == ThreePointsStep.AwaitingLast && args.FinalPoint != null)
      {
        var circle = CalculateCircle(new Point3D(param.X, param.Y));
        if (circle == null)
        {
          args.ErrorMessage = Strings.StringInvalidGeometry;
        }
      }
    }

    public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseDown(args, screenPosition, planePosition);

      // ConsumeMouseButton marks the event handled in the second and last steps; only unconsumed
      // left presses commit here.
      if (ConsumeMouseButton(args) || args.ChangedButton != MouseButton.Left)
      {
        return;
      }

      planePosition = SnapPoint(SnapMode.AllWithObjectSnap, planePosition);

      // During the last step, a snapped press is compared with the second point using the snap
      // tolerance and ignored if it fails.
      if (_innerState == ThreePointsStep.AwaitingLast && !IsValidPosition(planePosition))
      {
        return;
      }

      CommitPoint(planePosition);
    }

    public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseUp(args, screenPosition, planePosition);

      // The click that places the second point moves the step to AwaitingLast before its release,
      // so that release arrives near the second point. IsValidPosition rejects it; a release
      // elsewhere is tried as the third point.
      if (HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
      {
        planePosition = SnapPoint(SnapMode.AllWithObjectSnap, planePosition);

        if (_innerState == ThreePointsStep.AwaitingLast && !IsValidPosition(planePosition))
        {
          return;
        }

        CalculateCircleParameters(planePosition);
      }
    }

    public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
      base.HandleMouseMove(args, screenPosition, planePosition);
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

      // While the second point is pending, only a line from the first point to the cursor or typed
      // point is drawn.
      if (_innerState == ThreePointsStep.AwaitingSecond)
      {
        DrawRadius(_firstCirclePoint, _tempCircleRadius ?? planePosition);
      }

      if (_innerState == ThreePointsStep.AwaitingLast)
      {
        // The circle is refitted on every redraw with the cursor or typed point as the third
        // point. When the fit returns null, only the first point and the line from the second
        // point are shown.
        var tempPoint = _tempCircleRadius ?? planePosition;
        var circle = CalculateCircle(tempPoint);
        if (circle != null)
        {
          var polylinePolygon = EyeshotHelper.ConstructRegularPolygon(new Point3D(circle.Center.X, circle.Center.Y), circle.Radius, EditorContext.Settings.NumberOfPointInCircleRendering, backIsAFace: true).ToArray();
          WallPlatesHelper.RenderPlateOutlines(polylinePolygon, EditorContext, HighlightMode.None, _shapeType);
        }

        DrawPoint(_firstCirclePoint);
        DrawRadius(_secondCirclePoint, _tempCircleRadius ?? planePosition);
      }

      if (_tempCircleRadius != null && _innerState == ThreePointsStep.AwaitingStart)
      {
        DrawPoint(_tempCircleRadius);
      }
    }

    protected override bool ConsumeMouseButton(MouseButtonEventArgs args)
    {
      // Handled is set in both the second and last steps; the base call then decides whether the
      // press counts as consumed.
      args.Handled = _innerState == ThreePointsStep.AwaitingLast || _innerState == ThreePointsStep.AwaitingSecond;
      return base.ConsumeMouseButton(args);
    }

    private void SlabSelection_Changed(object sender, SlabTypeChangedEventArgs e)
    {
      _plateDefinition = e.Slab;
      _shapeType = e.SlabType;
    }

    /// <summary>
    /// Projects all three points onto XY through the infrastructure Point type, so Z plays no part
    /// in the fit. Every caller treats a null result as no circle.
    /// </summary>
    private CircleData CalculateCircle(Point3D lastPoint)
    {
      var firstCouple = new Point(_firstCirclePoint.X, _firstCirclePoint.Y);
      var secondCouple = new Point(_secondCirclePoint.X, _secondCirclePoint.Y);
      var thirdCouple = new Point(lastPoint.X, lastPoint.Y);
      var circle = CircleHelper.CalculateFromThreePoints(firstCouple, secondCouple, thirdCouple);
      return circle;
    }

    private bool CalculateCircleParameters(Point3D pointToAdd)
    {
      if (_innerState == ThreePointsStep.AwaitingLast)
      {
        var circle = CalculateCircle(pointToAdd);
        if (circle == null)
        {
          return false;
        }

        // The committed outline uses the solver's segment count, not the rendering count used by
        // the preview, so the stored polygon can have a different vertex count from the outline
        // that was shown.
        var polygon = EyeshotHelper.ConstructRegularPolygon(new Point3D(circle.Center.X, circle.Center.Y), circle.Radius, Project.Model.SolverOptions.NumberOfSegmentsInCircle, backIsAFace: true)
                                   .Select(Converter.ConvertI3D)
                                   .ToList();

        var shape = new ShapeModel(new PolygonData(polygon), circle.Center, circle.Radius);

        // The plate is added before extents validation, and the snapping cache and geometry
        // context are updated only when validation passes. A false result cancels to the start
        // step but still reports the point as used.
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
        // On success the tool rearms at the start step and stays active, then refreshes the
        // renderer and resets the geometry state.
        _innerState = ThreePointsStep.AwaitingStart;
        ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
        _tempCircleRadius = null;

        Renderer.UpdateAll();
        Renderer.RebuildAll();
        Renderer.DrawAll();
        WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);
        return true;
      }

      return false;
    }

    private void RepaintViewportIfNeeded()
    {
      if(!EditorContext.Settings.DynamicInput.Enabled)
        Viewports.TryRepaintLastViewport();
    }

    /// <summary>
    /// In AwaitingSecond the point is compared with the first point, and in AwaitingLast with the
    /// second; a missing reference point counts as valid. In AwaitingStart it returns false. Both
    /// callers use it only in AwaitingLast.
    /// </summary>
    private bool IsValidPosition(Point3D pointToAdd)
    {
      if (_innerState == ThreePointsStep.AwaitingSecond)
      {
        return _firstCirclePoint == null || IsBeyondTolerance(_firstCirclePoint, pointToAdd, EditorContext.Snapping.GetSnapTolerance());
      }

      return _innerState == ThreePointsStep.AwaitingLast && (_secondCirclePoint == null || IsBeyondTolerance(_secondCirclePoint, pointToAdd, EditorContext.Snapping.GetSnapTolerance()));
    }

    private enum ThreePointsStep
    {
      AwaitingStart = 0,
      AwaitingSecond = 1,
      AwaitingLast = 2,
    }
  }
}
