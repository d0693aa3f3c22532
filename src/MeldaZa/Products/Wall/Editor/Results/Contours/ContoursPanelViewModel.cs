/*
 * Drives the contour results panel. It keeps a tree of contour items and mirrors the selected item
 * and the contour render options into the active model editor viewport. It starts background work
 * that draws contours for the selected item. Solver state changes, solver completion and model
 * edits arrive through handlers subscribed in the constructor; they clear cached min/max extremes
 * and redraw viewports whose active scope is the results scope. UpdateMinMaxScale derives the
 * slider range and the default value of the deformed contour scale from extremes stored in the
 * active editor's scope settings, and posts the resulting notifications to the application thread.
 */
using EditorContracts;
#nullable disable
using App.Diagrams;
using App.Geometry;
using Codes;
using ContourEngine;
using ContourViews;
using EditorSupport;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Viewports.Rendering;
using System;
using System.Linq;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using ViewportState;
using Wall.Editor.DisplayOptions;

namespace MeldaZa.Products.Wall.Editor.Results.Contours
{
    /// <summary>
    /// Also acts as the contour tree view handed to each ContoursWorkUnit, so drawing work can
    /// report back to this instance.
    /// </summary>
    internal sealed class ContoursPanelViewModel : ScopeBase<IContoursPanelView>, IPanelViewModel, IContourTreeView
    {
        /// <summary>
        /// Holds the contour item tree; DefaultItem, selection matching and unit assignment all go
        /// through this one instance.
        /// </summary>
        private readonly ContourItemsContainer itemsContainer = new ContourItemsContainer();
        private readonly ISolverController solver;
        /// <summary>
        /// Written directly, bypassing the SelectedItem setter, in OnActivated, ApplyResults and
        /// ProjectContextOnModelChanged, so those paths don't trigger another ApplyResults.
        /// </summary>
        private ContourTreeItem selectedItem;
        /// <summary>
        /// Backing values for the scale slider range. UpdateMinMaxScale writes them on the calling
        /// thread, and their change notifications are raised later on the application thread.
        /// </summary>
        private double displayedMinScale;
        private double displayedMaxScale;
        private double scaleTick;
        private bool hasValidScale;
        private readonly DisplayOptionsPopupViewModel _displayOptionsPopup;

        /// <summary>
        /// The field initializer builds itemsContainer before this body runs, which lets
        /// DefaultItem be read here. DefaultItem indexes Children[0], so the envelope service
        /// displacements group must already have a child.
        /// </summary>
        public ContoursPanelViewModel(Lazy<IContoursPanelView> view, IServiceContainer services, ISolverController solverResults, DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory)
                : base(view, services)
        {
            this.solver = solverResults;
            _displayOptionsPopup = displayOptionsViewModelFactory.Create(ScopeType.Contours);
            DisplayOptionsPopup.PopupOpened += DisplayOptionsPopupOnPopupOpened;
            selectedItem = DefaultItem;
            this.solver.StateChanged += SolverOnStateChanged;
            Services.MessageBus.SolverProcessingCompleted += MessageBusOnSolverProcessingCompleted;
            Services.ProjectContext.ModelChanged += ProjectContextOnModelChanged;
        }

        public ContourItemsContainer ItemsContainer => itemsContainer;

        public ContourTreeItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Null passes the header check below, and ApplyResults then falls back to
                // DefaultItem.
                if (selectedItem != value)
                {
                    // Header rows can't be selected: the value is ignored and the selection stays
                    // as it was.
                    if (value is { IsHeader: true })
                    {
                        return;
                    }

                    RaisePropertyChanging(nameof(SelectedItem));
                    selectedItem = value;

                    // Stores the choice on the viewport so that OnActivated can restore it when
                    // the panel is shown again.
                    IModelEditorViewport modelEditorViewport = Services.Viewports.ActiveViewport as IModelEditorViewport;
                    if (modelEditorViewport != null)
                        modelEditorViewport.EditorContext.Contours.SelectedItem = value;

                    ApplyResults();

                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        /// <summary>
        /// Yields null when there is no active viewport. The property getters dereference it
        /// directly, while the posted block in UpdateMinMaxScale checks for null first.
        /// </summary>
        private WallRenderOptions ViewportRenderOptions =>
            ((IModelEditorViewport)Services.Viewports.ActiveViewport)?.EditorContext.RenderOptions;

        /// <summary>
        /// Label toggles only repaint the active editor; they don't regenerate contours the way the
        /// contour toggles below do.
        /// </summary>
        public bool ShowElementNumbers
        {
            get { return ViewportRenderOptions.ShowMeshElementIdLabel; }
            set
            {
                if (ViewportRenderOptions.ShowMeshElementIdLabel != value)
                {
                    ViewportRenderOptions.ShowMeshElementIdLabel = value;
                    OnViewportVisibilityChanged();
                    RaisePropertyChanged(nameof(ShowElementNumbers));
                }
            }
        }

        public bool ShowJointNumbers
        {
            get { return ViewportRenderOptions.ShowMeshJointIdLabel; }
            set
            {
                if (ViewportRenderOptions.ShowMeshJointIdLabel != value)
                {
                    ViewportRenderOptions.ShowMeshJointIdLabel = value;
                    OnViewportVisibilityChanged();
                    RaisePropertyChanged("ShowJointNumbers");
                }
            }
        }

        public DisplayOptionsPopupViewModel DisplayOptionsPopup => _displayOptionsPopup;

        /// <summary>
        /// Besides redrawing, this disables the Nodes display option while the deformed shape is
        /// shown.
        /// </summary>
        public bool ShowDeformedContour
        {
            get
            {
                return ViewportRenderOptions.ContoursShowDeformed;
            }
            set
            {
                if (ViewportRenderOptions.ContoursShowDeformed != value)
                {
                    ViewportRenderOptions.ContoursShowDeformed = value;
                    OnShowDeformedContourChanged();
                    ApplyResults();
                    RaisePropertyChanged(nameof(ShowDeformedContour));
                }
            }
        }

        /// <summary>
        /// UpdateViewportForItem copies this value onto the last min/max source before drawing, so
        /// a chosen scale stays with that source.
        /// </summary>
        public double DeformedContourScale
        {
            get
            {
                return ViewportRenderOptions.DeformedContourScale;
            }
            set
            {
                if (ViewportRenderOptions.DeformedContourScale != value)
                {
                    ViewportRenderOptions.DeformedContourScale = value;
                    ApplyResults();
                    RaisePropertyChanged(nameof(DeformedContourScale));
                }
            }
        }

        public double MinDeformedContourScale
        {
            get => displayedMinScale;
            set => SetProperty(ref displayedMinScale, value, nameof(MinDeformedContourScale));
        }

        public double MaxDeformedContourScale
        {
            get => displayedMaxScale;
            set => SetProperty(ref displayedMaxScale, value, nameof(MaxDeformedContourScale));
        }

        public bool HasValidScale
        {
            get => hasValidScale;
            set => SetProperty(ref hasValidScale, value, nameof(HasValidScale));
        }

        public bool ShowElements
        {
            get { return ViewportRenderOptions.ContoursShowElements; }
            set
            {
                if (ViewportRenderOptions.ContoursShowElements != value)
                {
                    ViewportRenderOptions.ContoursShowElements = value;
                    ApplyResults();
                    RaisePropertyChanged(nameof(ShowElements));
                }
            }
        }

        public bool ShowOriginalShape
        {
            get { return ViewportRenderOptions.ContoursShowOriginalShape; }
            set
            {
                if (ViewportRenderOptions.ContoursShowOriginalShape != value)
                {
                    ViewportRenderOptions.ContoursShowOriginalShape = value;
                    ApplyResults();
                    RaisePropertyChanged(nameof(ShowOriginalShape));
                }
            }
        }

        /// <summary>
        /// UpdateMinMaxScale sets this to one twentieth of the slider range, rounded to two
        /// decimals; a range of 0 to 30 gives 1.5.
        /// </summary>
        public double ContoursScaleTick
        {
            get { return scaleTick; }
            set => SetProperty(ref scaleTick, value, nameof(ContoursScaleTick));
        }

        /// <summary>
        /// The cast uses 'as', so a first child that isn't a ContourTreeItem gives null here.
        /// </summary>
        private ContourTreeItem DefaultItem => (ItemsContainer.EnvelopeServiceDisplacements.Children[0] as ContourTreeItem);

        /// <summary>
        /// The lifted comparison is false when there is no analytical model.
        /// </summary>
        public bool AnyPlateElementsAvailable => solver.AnalyticalModel?.NumberOfElements > 0;

        /// <summary>
        /// The render-option properties are re-raised because they read from whichever viewport is
        /// now active. The selection is restored from that viewport before the contours are loaded
        /// and ApplyResults draws.
        /// </summary>
        public override void OnActivated()
        {
            RaisePropertyChanged("ShowElementNumbers");
            RaisePropertyChanged("ShowJointNumbers");
            RaisePropertyChanged("DeformedContourScale");
            RaisePropertyChanged("ShowDeformedContour");
            RaisePropertyChanged("ShowElements");
            RaisePropertyChanged("ShowOriginalShape");
            RaisePropertyChanged("AnyPlateElementsAvailable");

            OnShowDeformedContourChanged();
            Services.GuiController.StatusBar.ClearTempMessage();

            var activeViewport = Services.Viewports.ActiveViewport as IModelEditorViewport;
            if (activeViewport != null)
            {
                // Assigned to the field rather than the property, so no drawing starts before
                // LoadContours has run.
                selectedItem = activeViewport.EditorContext.Contours.SelectedItem as ContourTreeItem ?? DefaultItem;
                RaisePropertyChanged("SelectedItem");
                // Switches the viewport from diagrams to contours and applies the contour scope's
                // display options.
                activeViewport.EditorContext.RenderOptions.ShowDiagrams = false;
                activeViewport.EditorContext.RenderOptions.ShowContours = true;
                DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, Services.Renderer, ScopeType.Contours, true);
            }

            this.itemsContainer.LoadContours(Project);

            ApplyResults();

            base.OnActivated();
        }

        public void RefreshTree()
        {
            itemsContainer.ExpandDefaultItems();
        }

        /// <summary>
        /// Accepts either ContoursDrawingData or ContourResult as the view. It does nothing unless
        /// the item allows deforming, a grid bounding box exists and the active editor holds
        /// contour extremes.
        /// </summary>
        public void UpdateMinMaxScale(object view, ContourTreeItem item)
        {
            var geometryData = Services.Viewports.ActiveEditor?.Renderer?.Grid?.SmartGridBox;
            if (item != null && view != null && item.AllowDeforming && geometryData != null)
            {
                ContourExtremes source = null;
                bool isNewSource = false;
                double? sourceScale = null;
                ToolSelectionState scopeSettings = Services.Viewports.ActiveEditor.ScopeSettings;
                ExtremeValueSet settings = scopeSettings.ContourMinMax;
                if (settings == null)
                {
                    return;
                }

                // Drawn data with no stored extremes falls back to one interval built from the
                // data's own min and max values.
                if (view is ContoursDrawingData)
                {
                    source = settings.SelectExtremes(item.Type, item.SubSelection);

                    if (source == null || !source.Extremes.Any())
                    {
                        source = new ContourExtremes();
                        source.AddExtreme(new MinMax((double)((ContoursDrawingData)view).MinValue, (double)((ContoursDrawingData)view).MaxValue));
                    }

                    // When the source differs from the previous one (compared with !=), the posted
                    // block resets the scale to this source's value.
                    isNewSource = scopeSettings.LastMinMaxSource == null || scopeSettings.LastMinMaxSource != source;

                    scopeSettings.LastMinMaxSource = source;

                    // A cached scale on the source is reused. Otherwise GetMaxScale computes one
                    // and also stores the range on the source.
                    sourceScale = source.Scale ?? GetMaxScale(item, source, geometryData);

                }
                else if (view is ContourResult)
                {
                    // In this branch the subselection's extremes supply the range. The scale,
                    // though, comes from the Dx, Dy and Dz extremes, each projected on its own
                    // axis.
                    source = settings.SelectExtremes(item.Type, item.SubSelection);
                    ContourExtremes minMax = settings.SelectExtremes(item.Type, ContourQuantityType.Dx);
                    ContourExtremes minMax2 = settings.SelectExtremes(item.Type, ContourQuantityType.Dy);
                    ContourExtremes minMax3 = settings.SelectExtremes(item.Type, ContourQuantityType.Dz);

                    isNewSource = scopeSettings.LastMinMaxSource == null || scopeSettings.LastMinMaxSource != source;

                    scopeSettings.LastMinMaxSource = source;

                    sourceScale = source?.Scale;

                    if (sourceScale == null && source != null)
                    {
                        double valueX = CalculateMaxForDirection(item, minMax, PointAxis.X, geometryData);
                        double valueY = CalculateMaxForDirection(item, minMax2, PointAxis.Y, geometryData);
                        double valueZ = CalculateMaxForDirection(item, minMax3, PointAxis.Z, geometryData);

                        // Only positive axis scales count, and the smallest one governs. For
                        // example, X 12, Y 0 and Z 40 give scale 12 and a range of 0 to 36.
                        var values = new double[] { valueX, valueY, valueZ }.Where(c => c > 0).ToArray();

                        var scale = values.Any() ? values.Min() : 0;

                        source.MinScale = 0;
                        source.MaxScale = scale * 3;
                        source.Scale = scale;
                        sourceScale = scale;
                    }
                }

                // The ContourResult branch can leave source null when no extremes are stored for
                // the subselection.
                if (source == null)
                {
                    return;
                }

                displayedMinScale = source.MinScale ?? 0;
                displayedMaxScale = source.MaxScale ?? 0;

                // Property notifications and the option change happen on the application thread.
                // By then the range fields already hold the new values.
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                {
                    var options = ViewportRenderOptions;
                    if (options != null)
                    {
                        if (sourceScale != null)
                        {
                            // The scale is also reset when the current value falls outside the new
                            // range. With a range of 0 to 36 and a current value of 50, it becomes
                            // the source scale, 12.
                            if (isNewSource || options.DeformedContourScale < MinDeformedContourScale ||
                                options.DeformedContourScale > MaxDeformedContourScale)
                            {
                                options.DeformedContourScale = sourceScale.Value;
                            }
                        }

                        RaisePropertyChanged("MinDeformedContourScale");
                        RaisePropertyChanged("MaxDeformedContourScale");
                        RaisePropertyChanged("DeformedContourScale");

                        ContoursScaleTick =
                            Math.Round((MaxDeformedContourScale - MinDeformedContourScale) / 20, 2);
                        // A collapsed range, such as 0 to 0 when every axis scale is 0, marks the
                        // scale as invalid.
                        HasValidScale = MaxDeformedContourScale > MinDeformedContourScale;
                    }
                });

                return;
            }
        }

        /// <summary>
        /// Calls ClearMinMax on the extremes of each viewport. ClearAllMinMax below instead drops
        /// the set entirely, so UpdateMinMaxScale returns early until a new set is stored.
        /// </summary>
        private void ClearMinMaxExtremes()
        {
            foreach (var viewport in Services.Viewports.Viewports)
            {
                viewport.ScopeSettings.ClearMinMax();
            }
        }

        private void ClearAllMinMax()
        {
            foreach (var viewport in Services.Viewports.Viewports)
            {
                viewport.ScopeSettings.ContourMinMax = null;
            }
        }

        /// <summary>
        /// An ordinary edit resets the selection to the default item on both the panel and the
        /// active viewport. Undo or redo keeps the selection and only discards the extremes. Both
        /// paths then reassign units and redraw results viewports.
        /// </summary>
        private void ProjectContextOnModelChanged(object sender, ModelChangedEventArgs e)
        {
            if (!e.IsUndoRedo)
            {
                selectedItem = DefaultItem;
                RaisePropertyChanged("SelectedItem");
                ClearMinMaxExtremes();
                itemsContainer.ExpandDefaultItems();
                IModelEditorViewport modelEditorViewport = Services.Viewports.ActiveViewport as IModelEditorViewport;
                if (modelEditorViewport != null) modelEditorViewport.EditorContext.Contours.SelectedItem = DefaultItem;
            }
            else
            {
                ClearAllMinMax();
            }

            PerformResultsRefresh();
        }

        private void DisplayOptionsPopupOnPopupOpened(object sender, EventArgs e)
        {
            OnShowDeformedContourChanged();
        }

        /// <summary>
        /// Handling is marshalled onto the application thread with BeginInvoke.
        /// </summary>
        private void MessageBusOnSolverProcessingCompleted(object sender, EventArgs eventArgs)
        {
            LayoutHelper.BeginInvokeOnApplicationThread(OnSolverProcessingCompleted);
        }

        /// <summary>
        /// Any state change drops cached extremes. For every state except Solved, viewports get
        /// their overlay and the tree refreshes. Viewports are redrawn only when the model has no
        /// elements; solved results are drawn from the completion handler.
        /// </summary>
        private void SolverOnStateChanged(object sender, EventArgs eventArgs)
        {
            ClearMinMaxExtremes();

            if (solver.State != SolverState.Solved)
            {
                OnSolverProcessingFinished();

                itemsContainer.RefreshItems();

                if (Services.AnalyticalModelCalculator.AnalyticalModel?.NumberOfElements == null ||
                    Services.AnalyticalModelCalculator.AnalyticalModel.NumberOfElements <= 0)
                {
                    NotifyAllViewportsVisibilityChanged();
                }
            }
        }

        /// <summary>
        /// Caches the scale and a range of 0 to three times the scale on the source, so later calls
        /// take the cached Scale.
        /// </summary>
        private double GetMaxScale(ContourTreeItem item, ContourExtremes source, BoundingBoxData geometryData)
        {
            var scale = CalculateMaxForDirection(item, source, item.DeformationDirection, geometryData);

            source.Scale = scale;
            source.MinScale = 0;
            source.MaxScale = 3 * scale;
            return scale;
        }

        /// <summary>
        /// Converts each extreme interval from the item's unit to the project's dimension units and
        /// projects it along the given axis. The tolerance comes from the bounding box with factor
        /// 0.045. The smallest non-NaN projected scale wins; with no usable interval the result is
        /// 0.
        /// </summary>
        private double CalculateMaxForDirection(ContourTreeItem item, ContourExtremes source, PointAxis direction, BoundingBoxData geometryData)
        {
            var converter = new LengthConverter();
            var tolerance = BaseRenderer.CalculateScaleFactor(Project, geometryData, 0.045);
            LengthUnit meshLength = (LengthUnit)item.FindUnit();
            var localConverter = Project.Model.Units.DimensionStructure;
            var intervalProjections = source.Extremes.Select(a =>
            {
                // Convert the deformation and the lengths to local units
                var min = converter.Convert(meshLength, localConverter, a.Min);
                var max = converter.Convert(meshLength, localConverter, a.Max);
                return new
                {
                    Extreme = a,
                    Min = min,
                    Max = max,
                    Projection = DeformedContourProjector.ComputeProjection(min, max, tolerance, DeformedContourProjector.GetDirectionFactor(direction))
                };
            });

            var bestProjection = intervalProjections.Where(a => !double.IsNaN(a.Projection.Scale))
                .OrderBy(a => a.Projection.Scale).FirstOrDefault();

            var scale = bestProjection?.Projection.Scale ?? 0;

            // Small scales keep two decimals, so 1.237 gives 1.24. Larger ones are rounded to a
            // whole number and capped at 15000: 42.6 gives 43 and 20000 gives 15000.
            if (scale <= 3)
            {
                return Math.Round(scale, 2);
            }

            scale = Math.Round(Math.Min(scale, 15000));
            return scale;
        }

        /// <summary>
        /// Reassigns units to the tree items, then redraws only those model editor viewports whose
        /// active scope is the results scope.
        /// </summary>
        private void PerformResultsRefresh()
        {
            itemsContainer.AssignUnits(Project);

            foreach (var viewport in Services.Viewports.Viewports.OfType<IModelEditorViewport>())
            {
                if (viewport.ScopeSettings.ActiveScope?.GetType() == typeof(ResultsEditorScope))
                    viewport.OnViewportVisibilityChanged();
            }
        }

        private void OnShowDeformedContourChanged()
        {
            DisplayOptionsPopup.NodesOption.IsEnabled = !ShowDeformedContour;
        }

        /// <summary>
        /// Each results viewport is redrawn with the item it remembers, which may differ from the
        /// panel's current selection.
        /// </summary>
        private void NotifyAllViewportsVisibilityChanged()
        {
            foreach (var viewport in Services.Viewports.Viewports)
            {
                if (viewport.ScopeSettings.ActiveScope?.GetType() == typeof(ResultsEditorScope))
                {
                    var modelViewport = viewport as IModelEditorViewport;
                    if (modelViewport != null)
                        UpdateViewportForItem(modelViewport, modelViewport.EditorContext.Contours.SelectedItem as ContourTreeItem);
                }
            }
        }

        /// <summary>
        /// Results viewports switch to an overlay unless the solver is Solved. Outdated and Idle
        /// each set their own message; other unsolved states keep the message already shown.
        /// </summary>
        private void OnViewportContoursVisibilityChanged(IModelEditorViewport viewport)
        {
            if (viewport.ScopeSettings.ActiveScope?.GetType() == typeof(ResultsEditorScope))
            {
                viewport.Host.DisplayMode = (solver.State == SolverState.Solved)
                    ? ViewportDisplayMode.Regular
                    : ViewportDisplayMode.Overlay;

                viewport.Host.Overlay.ButtonVisibility = System.Windows.Visibility.Collapsed;

                if (solver.State == SolverState.Outdated)
                {
                    viewport.Host.Overlay.Message = Strings.StringTheModelHasChangedTheResultsAreOutdated;
                }
                else if (solver.State == SolverState.Idle)
                {
                    viewport.Host.Overlay.Message = Strings.StringSolverNotExecuted;
                }

                viewport.OnViewportVisibilityChanged();
            }
        }

        private void OnSolverProcessingFinished()
        {
            foreach (var viewport in Services.Viewports.Viewports.OfType<IModelEditorViewport>())
            {
                OnViewportContoursVisibilityChanged(viewport);
            }
        }

        /// <summary>
        /// Acts only on the active viewport, which is cast to IModelEditorViewport.
        /// </summary>
        private void OnViewportVisibilityChanged()
        {
            ((IModelEditorViewport)Services.Viewports.ActiveViewport).Renderer.InvalidateEditor();
            OnViewReady();
        }

        /// <summary>
        /// The item actually drawn can differ from the request: a matching item from the container,
        /// or DefaultItem. The panel's selection then follows it through the field, which avoids
        /// re-entering the setter.
        /// </summary>
        private void ApplyResults()
        {
            var modelEditorViewport = Services.Viewports.ActiveViewport as IModelEditorViewport;
            if (modelEditorViewport != null)
            {
                var newlySelectedItem = UpdateViewportForItem(modelEditorViewport, SelectedItem ?? DefaultItem, true);
                if (newlySelectedItem != SelectedItem)
                {
                    selectedItem = newlySelectedItem;
                    RaisePropertyChanged(nameof(SelectedItem));
                }

                newlySelectedItem?.ExpandAncestors();

                modelEditorViewport.OnViewportVisibilityChanged();
            }
        }

        /// <summary>
        /// Returns the item that ends up shown. A missing context, a busy editor or a closing
        /// viewport returns the item untouched. An unsolved model only gets the overlay.
        /// </summary>
        private ContourTreeItem UpdateViewportForItem(IModelEditorViewport view, ContourTreeItem item, bool forceRegeneration = false)
        {
            if (view?.EditorContext == null || view.Editor.IsBusy || view.MarkedForClosing)
            {
                return item;
            }

            try
            {
                if (solver.State != SolverState.Solved)
                {
                    OnViewportContoursVisibilityChanged(view);
                    return item;
                }

                view.Host.DisplayMode = ViewportDisplayMode.Regular;
                view.EditorContext.Contours.SelectedItem = item;

                // Items outside the Envelope branch always count as done. Items under Envelope
                // need design results.
                var isDesignDone = item != null && !item.IsHeader && ((solver.Results?.IsDesignDone ?? false) || !item.GetAncestorPath().Contains(ItemsContainer.Envelope));

                if (item != null && !item.IsHeader && solver.Input != null && solver.AnalyticalModel != null && solver.Results != null)
                {
                    if (isDesignDone && item.IsEnabled)
                    {
                        // Saves the current slider value on the last min/max source before
                        // redrawing.
                        if (view.ScopeSettings.LastMinMaxSource != null)
                        {
                            view.ScopeSettings.LastMinMaxSource.Scale = DeformedContourScale;
                        }

                        item = itemsContainer.FindMatchingItem(item) ?? DefaultItem;

                        var parameters = new ContoursDrawingParameters
                        {
                            Selected = (short)item.Selected,
                            SelectionType = item.Type,
                            SubSelection = item.SubSelection,
                            ColorTable = Toggle.Feet5Colors,
                            DxyzBaseContourType = DxyzBaseContour.None,
                            DisplacementTranslationPrecision = this.Project.Model.Units.DisplacementTranslationPrecision
                        };

                        // The editor is checked again just before starting work. Only then is a
                        // ContoursWorkUnit started for this item with the built parameters.
                        if (view.Editor.IsBusy)
                        {
                            return item;
                        }

                        view.Editor.StartWork(new ContoursWorkUnit(Services, view.Editor, solver, item, parameters, forceRegeneration, view, this));

                        return item;
                    }
                }

                // Only the design check adds a warning. A header, a disabled item or missing
                // solver data just clears the view below.
                if (!isDesignDone && item != null)
                {
                    item.Warnings.Clear();
                    item.Warnings.Add(new MessageDataItem(Strings.StringDesignIsNotDone.FirstCharToUpper()));
                    item.AreWarningsVisible = true;
                }

                // Nothing drawable was started, so the contour data is removed and the view is
                // rendered without it.
                view.EditorContext.Contours.Data = null;

                view.Renderer.RenderView(true, false, true);

                return item;
            }
            catch (Exception ex)
            {
                // On any exception the contour data is cleared and the error goes to the error
                // handler; the caller still gets the item back.
                view.EditorContext.Contours.Data = null;

                Services.ErrorsHandler.HandleUnexpectedException("Failed to draw contours", ex, Services.ApplicationInfo.AppInfo());
                return item;
            }
        }

        /// <summary>
        /// Overlay state is updated first, then each results viewport redraws its remembered item.
        /// </summary>
        private void OnSolverProcessingCompleted()
        {
            OnSolverProcessingFinished();
            NotifyAllViewportsVisibilityChanged();
        }
    }
}
