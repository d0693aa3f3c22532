/*
 * Runs a two-point tool that adds a straight linear object to the structural model. A mouse press,
 * a mouse release or a typed coordinate is narrowed to the workspace (mouse points are also
 * snapped) and passed to HandleInputPoint, which drives a two-state machine. The first point is
 * stored and a rubber-band preview follows the cursor. The second point is checked against
 * existing lines and committed inside one composite undo action. Cancel clears the stored point,
 * the preview and the state; it runs after every attempted commit and on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using CoreUtilities;
using GeometryCalculations;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.GUI.Framework.Model.Entities;
using MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure;
using MeldaZa.CoreAssets.GUI.Framework.PreciseInput;
using MeldaZa.CoreAssets.GUI.Framework.Tools.Helpers;
using MeldaZa.CoreAssets.GUI.SharedResources.CustomCursors;
using MeldaZa.CoreAssets.GUI.SharedResources.Icons.Tools;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.GUI.Framework.Tools.Geometry.DrawLinearObject
{
  public sealed class DrawLinearObjectTool : EditionToolBase, IDrawLinearObjectTool
  {
    /// <summary>
    /// The current value decides which mouse event is acted on and which prompt the precise-input
    /// dialog shows.
    /// </summary>
    private enum DrawLinearObjectToolState
    {
      SelectStartPoint = 0,
      SelectEndPoint = 1
    }

    /// <summary>
    /// Preview line from startPoint to the current cursor or typed point, shown and hidden by
    /// MyUpdateLine and removed by Cancel.
    /// </summary>
    private readonly IPolylineDrawingResult polylineDrawingResult;

    private readonly IAssignmentsFactory assignmentsFactory;

    /// <summary>
    /// Set only when leaving SelectStartPoint, and cleared by Cancel together with the state reset,
    /// so it is non-null whenever the state is SelectEndPoint.
    /// </summary>
    private Point3D? startPoint;

    private DrawLinearObjectToolState drawLinearObjectToolState;

    /// <summary>
    /// Indexed by MyPrepareParameters with the current state, so every enum value needs an entry
    /// here or the lookup throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<DrawLinearObjectToolState, string> stateMessages;

    /// <summary>
    /// Marker at the typed coordinate while precise input is open; it is added on each change and
    /// removed when the dialog closes.
    /// </summary>
    private readonly ICrossIndicatorDrawingResult crossIndicatorDrawingResult;

    /// <summary>
    /// Created once here and released in Dispose; Activate applies it, Deactivate restores the
    /// arrow cursor.
    /// </summary>
    private readonly Cursor cursor;

    public DrawLinearObjectTool(IToolContext toolContext, IAssignmentsFactory assignmentsFactory)
      : base(toolContext)
    {
      // Only toolContext is checked; assignmentsFactory is stored as passed and handed to every
      // new LinearObject.
      Guard.RequireNotNull(toolContext, nameof (toolContext), Component.GUIFramework, "{60C58725-F8B2-4451-B741-0BE197AA281D}");
      this.assignmentsFactory = assignmentsFactory;

      Header = Strings.StringInsertLine;
      IconImage = toolContext.ResourcesHelper.ImageFromResourceBitmap(ToolsIcons.InsertLine);
      polylineDrawingResult = ToolContext.DrawingResultsFactory.CreatePolylineDrawingResult();
      crossIndicatorDrawingResult = ToolContext.DrawingResultsFactory.CreateCrossIndicatorDrawingResult();
      cursor = ToolContext.ResourcesHelper.CreateCursor(SharedResources.CustomCursors.Cursors.Cross);

      stateMessages = new Dictionary<DrawLinearObjectToolState, string>
                        {
                          [DrawLinearObjectToolState.SelectStartPoint] = StringExtensions.AppendPeriod(Strings.StringSelectStartPoint),
                          [DrawLinearObjectToolState.SelectEndPoint] = StringExtensions.AppendPeriod(Strings.StringSelectEndPoint)
                        };

      IsPreciseInputEnabled = true;

      HelpId = HelpIdentifiers.ToolDrawLinearObject;
    }

    public override void Activate()
    {
      base.Activate();

      // Preview colour and thickness are read from settings on each activation rather than once in
      // the constructor.
      polylineDrawingResult.LineColor = SettingsProvider.VisualizationDrawingToolNewFigureEdgeColor;
      polylineDrawingResult.LineThickness = SettingsProvider.VisualizationDrawingToolNewFigureEdgeThickness;

      ToolsHelper.ConfigureSnapPointsMarker(SnapPointsMarker, SettingsProvider);

      ModelEditorControl.SetCursor(cursor, false);

      // Only these three events reach the handlers below; Deactivate passes null to drop them.
      RegisterEvents(ModelEditorControlEventType.MouseLeftButtonDown, ModelEditorControlEventType.MouseLeftButtonUp, ModelEditorControlEventType.MouseMove);
    }

    public override void Deactivate()
    {
      RegisterEvents(null);

      ModelEditorControl.SetCursor(System.Windows.Input.Cursors.Arrow, false);

      // Discards any half-drawn line, so a re-activated tool starts again at SelectStartPoint.
      Cancel();

      base.Deactivate();
    }

    public override void Cancel()
    {
      ModelEditorControl.RemoveFromView(polylineDrawingResult);

      drawLinearObjectToolState = DrawLinearObjectToolState.SelectStartPoint;
      startPoint = null;

      IsWorking = false;

      base.Cancel();
    }

    public override void HandleInputPoint(Point3D point3D, bool isPreciseInput)
    {
      // Every input path passes through this check; a point that cannot be brought into the
      // workspace is ignored and the state does not change.
      var convertibleToWorkspacePoint = ToolOperationsHelper.NarrowVisualPointToWorkspaceConstrained(point3D);
      if (!convertibleToWorkspacePoint.HasValue) return;

      point3D = convertibleToWorkspacePoint.Value;

      base.HandleInputPoint(point3D, isPreciseInput);

      switch (drawLinearObjectToolState)
      {
        case DrawLinearObjectToolState.SelectStartPoint:
          // The Z coordinate is replaced; input (5, 3, 0) is stored as (5, 3, 0.032).
          startPoint = PointsConverter.WithZ(point3D, 0.032);

          var endPoint = new Point3D(point3D.X, point3D.Y, 0.032);
          // Draws a zero-length preview from the start point to itself, so the line is already in
          // the view before the first move.
          MyUpdateLine(endPoint);

          drawLinearObjectToolState = DrawLinearObjectToolState.SelectEndPoint;
          break;
        case DrawLinearObjectToolState.SelectEndPoint:
          if (startPoint.HasValue)
          {
            // If the pair is rejected, MyHandleEditingAction returns before its try block, the
            // state stays SelectEndPoint and another end point can be picked; otherwise its
            // finally block calls Cancel.
            MyHandleEditingAction(startPoint.Value, point3D);
          }
          break;
      }

      if (isPreciseInput)
      {
        // Passing false keeps the dialog's current values while the prompt follows the state just
        // set.
        PreciseInputProvider.Update(MyPrepareParameters(false));
      }
    }

    protected override void OnEditorMouseLeftButtonDown(MouseButtonEventArgs mouseButtonEventArgs)
    {
      // Press only picks a start point and release only picks an end point. Dragging from A to B
      // adds A–B in one gesture. A click without moving leaves the tool in SelectEndPoint, because
      // the zero-length line is rejected, so the next release sets the end point.
      if (drawLinearObjectToolState != DrawLinearObjectToolState.SelectStartPoint) return;

      var mousePoint = GetMousePosition(mouseButtonEventArgs);
      if (!mousePoint.HasValue) return;

      var convertibleToWorkspacePoint = ToolOperationsHelper.NarrowVisualPointToWorkspaceConstrained(mousePoint.Value);
      if (!convertibleToWorkspacePoint.HasValue) return;

      // Mouse points are snapped with the project's snapping modes; typed points reach
      // HandleInputPoint unsnapped.
      var snappedPoint = Point3DExtensions.AsNullablePoint3D(SnappingProvider.SnapToPoint(ProjectContext.SnappingModes, convertibleToWorkspacePoint.Value));
      if (!snappedPoint.HasValue) return;

      HandleInputPoint(snappedPoint.Value, false);

      // Set only on the mouse path; Cancel clears it.
      IsWorking = true;
    }

    protected override void OnEditorMouseLeftButtonUp(MouseButtonEventArgs mouseButtonEventArgs)
    {
      if (drawLinearObjectToolState != DrawLinearObjectToolState.SelectEndPoint) return;

      var mousePoint = GetMousePosition(mouseButtonEventArgs);
      if (!mousePoint.HasValue) return;

      var convertibleToWorkspacePoint = ToolOperationsHelper.NarrowVisualPointToWorkspaceConstrained(mousePoint.Value);
      if (!convertibleToWorkspacePoint.HasValue) return;

      var snappedPoint = Point3DExtensions.AsNullablePoint3D(SnappingProvider.SnapToPoint(ProjectContext.SnappingModes, convertibleToWorkspacePoint.Value));
      if (!snappedPoint.HasValue) return;

      HandleInputPoint(snappedPoint.Value, false);
    }

    protected override void OnEditorMousePositionChanged(Point3D previousPosition, Point3D currentPosition)
    {
      base.OnEditorMousePositionChanged(previousPosition, currentPosition);

      var convertibleToWorkspacePoint = ToolOperationsHelper.NarrowVisualPointToWorkspaceConstrained(currentPosition);
      if (!convertibleToWorkspacePoint.HasValue) return;

      var snappingModeResult = SnappingProvider.SnapToPoint(ProjectContext.SnappingModes, convertibleToWorkspacePoint.Value);

      // Snap markers update on every move in both states.
      SnapPointsMarker.Mark(snappingModeResult);

      if (drawLinearObjectToolState != DrawLinearObjectToolState.SelectEndPoint) return;

      // The preview follows the raw currentPosition, not the narrowed or snapped point.
      MyUpdateLine(currentPosition);
    }

    protected override void OnPreciseInputClosed()
    {
      ModelEditorControl.RemoveFromView(crossIndicatorDrawingResult);
    }

    protected override void OnPreciseInputCompleted(PreciseInputCompletedEventArgs preciseInputCompletedEventArgs)
    {
      // Text that does not parse to a point is ignored.
      var point = preciseInputCompletedEventArgs.ParseInputPoint();
      if (!point.HasValue) return;

      HandleInputPoint(point.Value, true);
    }

    protected override void OnPreciseInputChanged(PreciseInputChangedEventArgs preciseInputChangedEventArgs)
    {
      var inputPoint = preciseInputChangedEventArgs.ParseInputPoint();
      if (!inputPoint.HasValue)
        return;

      ModelEditorControl.AddToView(crossIndicatorDrawingResult);
      crossIndicatorDrawingResult.CenterPoint = inputPoint.Value;

      // When no start point exists yet, MyUpdateLine only removes the preview, so the cross marks
      // the typed point alone.
      MyUpdateLine(inputPoint.Value);

      SetCurrentScale(crossIndicatorDrawingResult);

      base.OnPreciseInputChanged(preciseInputChangedEventArgs);
    }

    protected override void RequestPreciseInput()
    {
      SetCurrentScale(crossIndicatorDrawingResult);

      // The scale is set before the dialog opens; true asks the dialog to reset its current
      // values.
      PreciseInputProvider.Show(MyPrepareParameters(true));
    }

    public string ValidateCoordinate(CoordinatePart coordinatePart, Point point)
    {
      // Returns null to accept. Before a start point exists any coordinate passes; afterwards the
      // point is checked as an end point by the same rules used on commit.
      if (startPoint.HasValue)
      {
        var logicalStartPoint = PointsConverter.ToPoint2D(startPoint.Value);
        if (!MyCanAddLinearObject(logicalStartPoint, point))
        {
          return StringExtensions.AppendPeriod(Strings.StringCouldNotCreateLinearObjectFromTheGivenParameters);
        }
      }

      return null;
    }

    private PreciseInputParameters MyPrepareParameters(bool resetCurrentValues)
    {
      var workspaceBoundingBoxData = ProjectContext.MainModel;
      // With no main model this returns null, which the callers pass unchanged to Show or Update.
      if (workspaceBoundingBoxData == null) return null;

      // The prompt comes from the current state, so after the first point it asks for the end
      // point.
      return PreciseInputProviderParametersHelper.PrepareInitializeInputParameters(new PrepareInitializeInputParametersData
      {
        WorkspaceSize = workspaceBoundingBoxData.WorkspaceBoundingBoxData,
        OwnerControl = ModelEditorViewModel.View.ParentControl,
        CoordinateValidator = this,
        VisualCoordinate = GetInitialCoordinatesForPreciseInput(),
        IsInitialCoordinate = true,
        ResetCurrentValues = resetCurrentValues,
        RelativeCoordinate = GetInitialLogicalRelativeCoordinateForPreciseInput(),
        Message = stateMessages[drawLinearObjectToolState],
        ProjectContext = ProjectContext
      });
    }

    /// <summary>
    /// Rejects a new line that partly overlaps an existing one. It fires only when one new endpoint
    /// lies on the existing segment without coinciding with either of its ends, and the other new
    /// endpoint lies on the existing line, inside or beyond the segment. A new line that merely
    /// starts or ends at an existing line's end, or branches off it, does not trigger this branch.
    /// </summary>
    private static bool MyIsCollinearWithExistingLine(Point logicalStartPoint, Point logicalEndPoint, LinearObject linearObject)
    {
      // Segment tests stop at the existing line's ends, while the line tests below use the
      // infinite line through them.
      var isLogicalStartPointOnExistingLine = SegmentGeometry.IsPointOnSegment(linearObject.Segment, logicalStartPoint);
      var isLogicalEndPointOnExistingLine = SegmentGeometry.IsPointOnSegment(linearObject.Segment, logicalEndPoint);

      if (!isLogicalStartPointOnExistingLine && !isLogicalEndPointOnExistingLine)
      {
        return false;
      }

      var isLogStartPointOnLinearObjectLine = SegmentGeometry.IsPointOnLine(linearObject.Segment, logicalStartPoint);
      var isLogEndPointOnLinearObjectLine = SegmentGeometry.IsPointOnLine(linearObject.Segment, logicalEndPoint);

      var isLogStartPointAndLinearObjectPointEqual = PointsConverter.ArePointsNear(logicalStartPoint, linearObject.StartPoint) || PointsConverter.ArePointsNear(logicalStartPoint, linearObject.EndPoint);
      var isLogEndPointAndLinearObjectPointEqual = PointsConverter.ArePointsNear(logicalEndPoint, linearObject.StartPoint) || PointsConverter.ArePointsNear(logicalEndPoint, linearObject.EndPoint);

      // With existing (0,0)-(10,0), new (5,0)-(15,0) is rejected: its start lies inside the
      // segment and is not an end, and (15,0) is on the line. New (10,0)-(15,0) passes this check
      // because its start coincides with an existing end.
      if (isLogicalStartPointOnExistingLine && !isLogStartPointAndLinearObjectPointEqual && isLogEndPointOnLinearObjectLine ||
          isLogicalEndPointOnExistingLine && !isLogEndPointAndLinearObjectPointEqual && isLogStartPointOnLinearObjectLine)
      {
        return true;
      }

      return false;
    }

    private bool MyCanAddLinearObject(Point logicalStartPoint, Point logicalEndPoint)
    {
      // Rejects, in order, a zero-length line, a pair the model already reports as present, and
      // any overlap; the loop stops at the first overlapping line.
      if (PointsConverter.ArePointsNear(logicalStartPoint, logicalEndPoint)) return false;
      if (StructuralModel.ContainsLinearObject(logicalStartPoint, logicalEndPoint)) return false;

      foreach (var linearObject in StructuralModel.LinearObjects)
      {
        if (MyIsCollinearWithExistingLine(logicalStartPoint, logicalEndPoint, linearObject))
        {
          return false;
        }
      }

      return true;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Unexpected exceptions catch.")]
    private void MyHandleEditingAction(Point3D visualStartPoint, Point3D visualEndPoint)
    {
      // The Z coordinate is dropped; the model stores two-dimensional points.
      var logicalStartPoint = PointsConverter.ToPoint2D(visualStartPoint);
      var logicalEndPoint = PointsConverter.ToPoint2D(visualEndPoint);

      if (!MyCanAddLinearObject(logicalStartPoint, logicalEndPoint))
      {
        // This return is outside the try block, so no undo action is opened and Cancel is not
        // called.
        return;
      }

      try
      {
        // Creating and adding the object, and any changes recorded through UndoManager, form one
        // undo step.
        UndoManager.BeginCompositeMementoAction();

        var linearObject = new LinearObject(UndoManager, assignmentsFactory)
        {
          StartPoint = logicalStartPoint,
          EndPoint = logicalEndPoint
        };

        ProjectContext.MainModel.AddLinearObject(linearObject);

        // All linear objects are redrawn, not just the new one.
        ModelEditorViewModel.DrawLinearObjects(ProjectContext.MainModel.LinearObjects);

        UpdateStructuralModelSnappingPoints();

        OnModelEditionCompleted();
      }
      catch (ModelValidationException modelValidationException)
      {
        // Validation failures go to the base handler without an explicit undo here.
        HandleModelValidationException(modelValidationException);
      }
      catch (Exception e)
      {
        // Unexpected failures roll back the partial composite action before the error is reported.
        UndoManager.Undo(true);
        ErrorsHandlingService.HandleUnexpectedException(e, "{3E0B9EC7-270D-4E27-9F46-F05D64435E43}", ToolInfo);
      }
      finally
      {
        // Runs only after the composite action was begun, closing it and clearing the preview on
        // success and on failure.
        UndoManager.CompleteCompositeMementoAction();
        Cancel();
      }
    }

    private void MyUpdateLine(Point3D endPoint)
    {
      if (startPoint.HasValue)
      {
        // Z is reapplied to both points because a mouse end point can carry any height.
        polylineDrawingResult.Positions = PointsConverter.WithZ(new List<Point3D>() { startPoint.Value, endPoint }, 0.032);

        ModelEditorControl.AddToView(polylineDrawingResult);
      }
      else
      {
        ModelEditorControl.RemoveFromView(polylineDrawingResult);
      }
    }

    private void Dispose(bool disposing)
    {
      // Releases the cursor created in the constructor.
      cursor.Dispose();
    }

    public void Dispose()
    {
      Dispose(true);
      // Tells the runtime not to run a finalizer for this instance after disposal.
      GC.SuppressFinalize(this);
    }
  }
}
