/*
 * Runs analytical model generation as a background work unit. DoWork checks geometry validity on
 * the worker thread, queues model solving and view-model updates to the application thread, then
 * applies model parameters with a cancellation signal tied to the worker. Each failure path sets
 * hasFaildedOn, unblocks the UI, retries default support design and calls the failure callback on
 * the application thread. WorkCompleted copies mesh statistics into the panel view model, or
 * resets the result placeholders when no model exists and DoWork did not fail. It then re-renders
 * viewports showing the execute scope if redraw was requested.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using ExecuteScopeBindings;
using Helpers;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;
using BaseWorkUnit = devDept.WorkUnit;

namespace MeldaZa.Products.Wall.Editor.Execute
{
    internal sealed class AnalyticalModelWorkUnit : BaseWorkUnit
    {
        private readonly ExecuteEditorScopePanelViewModel viewModel;
        private readonly bool redraw;
        private readonly WallEditor editor;
        private bool hasFaildedOn;
        private readonly Action actionFailed;
        /// <summary>
        /// Passed to ApplyModelParameters; DoWork binds its predicate to the base Cancelled check
        /// for the current worker.
        /// </summary>
        private readonly PredicateCancellationSignal progressMonitor = new PredicateCancellationSignal();
        private readonly Action<AnalyticalModel> solveAction;

        public AnalyticalModelWorkUnit(ExecuteEditorScopePanelViewModel panel, bool redraw, WallEditor editor, Action onFail, Action<AnalyticalModel> solveAction = null)
        {
            viewModel = panel;
            this.redraw = redraw;
            this.editor = editor;
            actionFailed = onFail;
            this.solveAction = solveAction;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Invoked synchronously so the busy text is shown before the long work starts; the
            // finally block clears it.
            LayoutHelper.InvokeOnApplicationThread(() => editor.BusyText = StringExtensions.ToBusyText(Strings.StringGeneratingMesh));
            progressMonitor.Func = () => Cancelled(worker, e);

            try
            {
                // Computed on the worker thread and captured by the lambda, so the UI-thread solve
                // uses the value from this run.
                bool wallIsSolid = viewModel.Services.RenderingContext.Geometry.IsGeometryValid();
                // Queued without waiting, so the worker goes on to ApplyModelParameters while this
                // runs on the application thread.
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                {
                    viewModel.Project.Model.SolveModel(wallIsSolid);

                    viewModel.WallIsSolid = wallIsSolid;
                    viewModel.WallIsUniform = viewModel.Services.ProjectContext.Model.HasUniformSolidPlate();

                    viewModel.InitializeFromSolverOptions();
                });

                // Long-running step; it is given progressMonitor so that the worker's cancellation
                // can be observed while it runs.
                viewModel.Services.AnalyticalModelCalculator.ApplyModelParameters(progressMonitor);
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                {
                    viewModel.Services.GuiController.BlockEntireUI = false;
                    // The optional solveAction runs only when the calculator holds a model.
                    if (viewModel.Services.AnalyticalModelCalculator.AnalyticalModel != null)
                        solveAction?.Invoke(viewModel.Services.AnalyticalModelCalculator.AnalyticalModel);
                });
            }
            catch (AnalyticalModelException ex)
            {
                // Recorded so that WorkCompleted does not reset the placeholders a second time.
                hasFaildedOn = true;
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                {
                    viewModel.Services.Logger.Log(LoggingLevel.Warning, ex);
                    viewModel.ResetResultsPlaceholders();
                    if (ex.Code == AnalyticalModelExceptionCode.NumberOfElementsExceeded)
                        viewModel.NumberOfElements = $">{AnalyticalModel.MaxSupportedNumberOfElements}";
                    var message = ex.Message;
                    // A mesh-too-complex error gets the cannot-generate-mesh text combined with
                    // the exception message; other codes show the message as it is.
                    if (ex.Code == AnalyticalModelExceptionCode.MeshToComplex)
                        message = viewModel.Services.DialogService.PrepareMessage(Strings.StringCannotGenerateMesh.WithEllipsis(), ex.Message);

                    viewModel.Services.DialogService.Show(viewModel.Services.WindowLocator.GetOwnerWindow(), message, WallGlobalInfo.ShortName,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    viewModel.Services.AnalyticalModelCalculator.TryReDesignDefaultSupports();
                    actionFailed();
                    viewModel.Services.GuiController.BlockEntireUI = false;
                });
            }
            catch (OperationCanceledException)
            {
                // Cancellation shows no dialog and, unlike the other failure paths, leaves the
                // result placeholders untouched.
                hasFaildedOn = true;
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                {
                    viewModel.Services.GuiController.BlockEntireUI = false;
                    viewModel.Services.AnalyticalModelCalculator.TryReDesignDefaultSupports();
                    actionFailed();
                });
            }
            catch (Exception ex)
            {
                hasFaildedOn = true;
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                {
                    viewModel.ResetResultsPlaceholders();
                    viewModel.Services.GuiController.BlockEntireUI = false;
                    viewModel.Services.AnalyticalModelCalculator.TryReDesignDefaultSupports();
                    actionFailed();

                    // The error is reported last, after the UI is unblocked and the failure
                    // callback has run.
                    viewModel.Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.WithEllipsis(), ex, new OperationSourceInfo(Strings.StringExecute));
                });
            }
            finally
            {
                // Synchronous, so views are invalidated and the busy text is cleared before
                // base.DoWork runs, on success and on failure.
                LayoutHelper.InvokeOnApplicationThread(() =>
                {
                    editor.InvalidateViewControls(true);
                    editor.BusyText = null;
                });
            }

            base.DoWork(worker, e);
        }

        public override void WorkCompleted(object e)
        {
            base.WorkCompleted(e);

            var model = viewModel.Services.AnalyticalModelCalculator.AnalyticalModel;
            if (model != null)
            {
                // Element sizes use the model's dimension formatter, and a missing size shows the
                // none placeholder. The aspect ratio uses two decimals in the current culture, so
                // 3.14159 becomes 3.14, while the element count uses the invariant culture.
                IUnitValueFormatter unitValueFormatter = viewModel.Project.Model.Units.Metadata.DimensionStructureFormatter;
                viewModel.NumberOfElements = model.NumberOfElements.ToString((IFormatProvider)CultureInfo.InvariantCulture);
                viewModel.MinElementSize = model.MinElementSize.HasValue ? unitValueFormatter.CreateDisplayValue(model.MinElementSize.Value) : Strings.StringHyphenNoneHyphen;
                viewModel.MaxElementSize = model.MaxElementSize.HasValue ? unitValueFormatter.CreateDisplayValue(model.MaxElementSize.Value) : Strings.StringHyphenNoneHyphen;
                viewModel.MaxAspectRatio = model.MaxAspectRatio.HasValue ? model.MaxAspectRatio.Value.ToString("F2", CultureInfo.CurrentCulture) : Strings.StringHyphenNoneHyphen;
            }
            else if (!hasFaildedOn)
                viewModel.ResetResultsPlaceholders();

            if (redraw)
                viewModel.Services.Viewports.Viewports.ForEach(v =>
                {
                    if (v is IModelEditorViewport viewport)
                    {
                        // Only viewports whose active scope is exactly ExecuteScope2, not a
                        // subclass of it, are re-rendered and switched back to regular display
                        // mode.
                        if (viewport.ScopeSettings?.ActiveScope?.GetType() == typeof(ExecuteScope2))
                        {
                            viewport.Renderer.RenderView(true, false, true);
                            viewport.Host.DisplayMode = ViewportDisplayMode.Regular;
                        }
                    }
                });

            // Runs whether or not redraw was requested.
            editor.InvalidateViewControls(true);
        }
    }
}
