/*
 * Prepares contour drawing data for one selected result on a background worker and hands it to the
 * viewport. DoWork makes sure a contour min/max range exists, then reuses drawing data from the
 * solver controller, or builds that data and assigns it back. Unless a refresh is forced, it stops
 * there if the same data is already displayed; otherwise it assigns the data to the editor
 * context. Warning display, rendering and the base class's DoWork then run later, in a callback
 * queued to the application thread. The finally block clears the editor's busy text on every path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using App.Geometry;
using ContourEngine;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Viewports.API;
using devDept;
using devDept.Eyeshot;

namespace MeldaZa.Products.Wall.Editor.Results.Contours
{
  internal sealed class ContoursWorkUnit : WorkUnit
  {
    private readonly EditorServices.IServiceContainer services;
    private readonly WallEditor editor;
    private readonly ISolverController solverResults;
    private readonly ContourTreeItem treeItem;
    private readonly ContoursDrawingParameters parameters;
    private readonly bool force;
    private readonly IModelEditorViewport viewport;
    private readonly ContourViews.IContourTreeView contourTreeView;

    public ContoursWorkUnit(EditorServices.IServiceContainer services, WallEditor editor, ISolverController solverResults, ContourTreeItem treeItem, ContoursDrawingParameters parameters, bool force, IModelEditorViewport viewport, ContourViews.IContourTreeView contoursPanelViewModel)
    {
      this.services = services;
      this.editor = editor;
      this.solverResults = solverResults;
      this.treeItem = treeItem;
      this.parameters = parameters;
      this.force = force;
      this.viewport = viewport;
      contourTreeView = contoursPanelViewModel;
    }

    public override void DoWork(BackgroundWorker worker, DoWorkEventArgs workArgs)
    {
      // Gives the busy text helper a half-second delay; the helper is cancelled before the
      // viewport is updated or on early exit.
      EditorBusyTextWithDelay busyText = new EditorBusyTextWithDelay(this.editor, Strings.StringPreparingContour.ToBusyText(), TimeSpan.FromSeconds(0.5));
      try
      {
        // The range is computed from the full results only when none is set, so an existing range
        // is kept.
        if (viewport.ScopeSettings.ContourMinMax == null)
        {
          // MinMax is null, calculate MinMax based on the results
          viewport.ScopeSettings.ContourMinMax = ContourExtremeValuesHelper.ComputeExtremeValues(solverResults.Results);
        }

        // Null when CreateContoursDrawing returns null or a drawing without data; the data is then
        // built and passed back through AssignContoursDrawing.
        object drawingData = solverResults.CreateContoursDrawing(parameters)?.DrawingData;

        if (drawingData == null)
        {
          // Contours Data is null, calculate Data
          if (treeItem.DeformationDirection == PointAxis.DeformedContourLocal)
          {
            ContourDrawingBuilder contourBuilder = new ContourDrawingBuilder();
            drawingData = contourBuilder.CreateContourResult(solverResults.Results, parameters);
            solverResults.AssignContoursDrawing(new ContoursDrawingData2(parameters) { DrawingData = drawingData });
          }
          else
          {
            ContoursDrawingBuilder contoursBuilder = new ContoursDrawingBuilder();
            drawingData = contoursBuilder.CreateDrawingData(solverResults.Results, parameters);
            solverResults.AssignContoursDrawing(new ContoursDrawingData2(parameters) { DrawingData = drawingData });
          }
        }

        // With a smart grid box, the scale is updated now; without one, it is updated on the
        // application thread after the grid has been reset.
        if (viewport.Renderer.Grid.SmartGridBox != null)
        {
          this.contourTreeView.UpdateMinMaxScale(drawingData, treeItem);
        }

        // Here == compares object references, so an unforced run skips the update only when that
        // very data instance is already shown; on this early return, base.DoWork is not called.
        if (!force && viewport.EditorContext.Contours.Data == drawingData)
        {
          busyText.Cancel();

          return;
        }

        busyText.Cancel();

        // Assign drawing data after calculation
        viewport.EditorContext.Contours.Data = drawingData;

        // Assign analytical model after solving
        viewport.EditorContext.Contours.AnalyticalModel = solverResults.AnalyticalModel;

        LayoutHelper.BeginInvokeOnApplicationThread(() =>
        {
          // Invalid-operation and Eyeshot errors in this callback are only logged as warnings; any
          // other exception is reported to the user, unless the renderer is gone by then.
          try
          {
            // Warnings are refreshed only when the data is ContoursDrawingData; any other data
            // type leaves the item's current warnings unchanged.
            ContoursDrawingData? contoursData = drawingData as ContoursDrawingData;
            if (contoursData != null)
            {
              this.treeItem.AreWarningsVisible = contoursData.Warnings.Any();
              this.treeItem.Warnings.Clear();
              if (contoursData.Warnings.Any())
              {
                this.treeItem.Warnings.AddRange(contoursData.Warnings.Select(message => new MessageDataItem(message.Message)));
              }
            }

            // Cancel working animation
            this.viewport.StopWorkingAnimation();

            // The callback runs after DoWork has queued it, so the viewport or its renderer may be
            // gone by the time it executes.
            if (viewport?.Renderer == null)
            {
              return;
            }

            if (viewport.Renderer.Grid.SmartGridBox == null)
            {
              using (viewport.Renderer.BeginRenderScope())
              {
                viewport.Renderer.Grid.ResetGrid();
              }

              this.contourTreeView.UpdateMinMaxScale(drawingData, treeItem);
            }

            viewport.Renderer.RenderView(true, false, true);
            viewport.Renderer.InvalidateEditor();

            // The base work runs here, after rendering, inside the queued callback rather than on
            // the worker thread.
            base.DoWork(worker, workArgs);
          }
          catch (InvalidOperationException e)
          {
            services.Logger.Log(MeldaZa.CoreAssets.Logger.LoggingLevel.Warning, e);
          }
          catch (EyeshotException e)
          {
            services.Logger.Log(MeldaZa.CoreAssets.Logger.LoggingLevel.Warning, e);
          }
          catch (Exception ex)
          {
            if (viewport?.Renderer == null)
            {
              return;
            }

            LayoutHelper.BeginInvokeOnApplicationThread(() => this.services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.ToErrorText(), ex, new OperationSourceInfo(Strings.StringContours)));
          }
        });
      }
      catch (Exception ex)
      {
        // Failures while preparing the data are reported on the application thread after the busy
        // text is cancelled.
        LayoutHelper.BeginInvokeOnApplicationThread(() =>
        {
          // Cancel working animation
          busyText.Cancel();

          this.services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.ToErrorText(), ex, new OperationSourceInfo(Strings.StringContours));
        });
      }
      finally
      {
        // Cancel busy status
        LayoutHelper.InvokeOnApplicationThread(() => this.editor.BusyText = null);
      }
    }
  }
}
