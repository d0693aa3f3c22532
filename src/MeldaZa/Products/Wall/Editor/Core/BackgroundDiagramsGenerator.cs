/*
 * Turns the wall model into PNG images for reports, along with caption text that says what each
 * image shows. GenerateReporterImages only builds a list of DiagramImageData requests, each with
 * its own title, view and render flags. GenerateImage renders one such request in a throwaway
 * RenderSession, which clones the settings, builds an offscreen editor and renderer, zooms,
 * exports and then restores the label size. Two static offscreen editors, one for the origin
 * indicator and one for the home view, are created lazily. They are rebuilt when their editor
 * fails CheckAccess and disposed once the request flagged IsLastOnList finishes. Origin-indicator
 * images are cached per view type in a static dictionary that outlives those editors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using App.Diagrams;
using ContourEngine;
using CustomEntities;
using devDept.Eyeshot;
using devDept.Geometry;
using EditorSupport;
using Logging2;
using Palettes;
using ReportHelpers;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Results.Contours;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Services.Settings;
using MeldaZa.Products.Wall.Viewports.Rendering;
using static MeldaZa.CoreAssets.Localizer.Strings;
using Color = System.Drawing.Color;
using Size = MeldaZa.CoreAssets.Infrastructure.Data.Size;

namespace MeldaZa.Products.Wall.Editor.Core
{
    /// <summary>
    /// Static helpers render single images and captions; only GenerateReporterImages and AddImage
    /// are instance methods.
    /// </summary>
    internal sealed class BackgroundDiagramsGenerator
    {
        /// <summary>
        /// Created by EnsureOriginIndicatorEditor and set back to null in GenerateImageCore's
        /// finally block after the last request in a list.
        /// </summary>
        private static EditorHolder originIndicatorEditor;

        /// <summary>
        /// Returns null when the request asks for null on an empty model, and also when rendering
        /// throws or is cancelled, so callers must handle null.
        /// </summary>
        public static byte[] GenerateImage(DiagramImageData imageData, Size size)
        {
            byte[] image = GenerateImageCore(imageData, size);
            return image;
        }

        /// <summary>
        /// The branch is chosen by priority: contours win over diagrams, and diagrams win over the
        /// plain model view. A non-blank caption replaces only the legend caption and selection
        /// line; for drawing data the legend info is still appended after it.
        /// </summary>
        public static string BuildCaption(EditorContext2 context, string caption = null)
        {
            WallRenderOptions options = context.RenderOptions;

            StringBuilder builder = new StringBuilder();
            if (options.ShowContours)
            {
                object data = context.Contours.Data;
                ContoursDrawingData drawingData = data as ContoursDrawingData;
                if (drawingData != null)
                {
                    if (!string.IsNullOrWhiteSpace(caption))
                    {
                        builder.AppendLine(caption);
                    }
                    else
                    {
                        builder.Append(drawingData.LegendCaption + StringExtensions.AppendSeparator(string.Empty, true));
                        // Envelope shows a fixed word. Service reads the service combination list
                        // and every other selection type reads the ultimate list, indexing it with
                        // Selected, which must be a valid index in that list.
                        if (drawingData.Parameters.SelectionType == ContourSelectionType.Envelope)
                        {
                            builder.Append(StringEnvelope);
                        }
                        else
                        {
                            builder.Append(StringExtensions.AppendColon(StringLoadCase, true));
                            int selected = drawingData.Parameters.Selected;
                            string label = drawingData.Parameters.SelectionType == ContourSelectionType.Service ? context.ProjectContext.Model.ServiceLoadCombinations[selected].Label : context.ProjectContext.Model.UltimateLoadCombinations[selected].Label;
                            builder.Append(label);
                        }

                        builder.AppendLine();
                    }

                    builder.AppendLine(drawingData.LegendInfo);
                }
                else if (data is ContourResult)
                {
                    var contourItem = context.Contours.SelectedItem as ContourTreeItem;
                    if (contourItem != null)
                    {
                        return contourItem.GetTitlePath();
                    }
                }
                else
                {
                    builder.AppendLine(StringContour);
                }
            }
            else if (options.ShowDiagrams)
            {
                // Without a selected DiagramTreeItem, only the generic diagram word is shown.
                var diagramItem = context.Diagrams.SelectedItem as DiagramTreeItem;
                if (diagramItem != null)
                {
                    builder.AppendLine(diagramItem.GetDisplayText());
                }
                else
                {
                    builder.AppendLine(StringDiagram);
                }
            }
            else
            {
                // This heading is followed by an optional extrude suffix, then a newline, then the
                // list of visible object groups.
                builder.Append(options.ShowMesh ? StringSolveMesh : StringModelView);
                if (options.Extrude)
                {
                    builder.Append(" (" + StringExtrude + ")");
                }

                // The load case suffix appears only in the non-mesh, non-extruded view when some
                // load display is on. The filter label must also match a load case definition; an
                // unmatched label adds nothing.
                if (!options.ShowMesh && !options.Extrude && (options.ShowPointLoads || options.ShowUniformAreaLoads || options.ShowLinearAreaLoads || options.ShowUniformLinearLoads))
                {
                    if (!options.Extrude)
                    {
                        if (!string.IsNullOrWhiteSpace(options.NodesLoadCasePointLoadColorFilter))
                        {
                            LoadCaseDefinitionModel loadCase = context.ProjectContext.Model.LoadCaseDefinitions.FirstOrDefault(z => z.Case.LabelEquals(options.NodesLoadCasePointLoadColorFilter));
                            if (loadCase != null)
                            {
                                builder.Append(" (" + StringLoadCase + ": " + loadCase.DisplayValueForDiagrams + ")");
                            }
                        }
                    }
                }

                builder.AppendLine();

                WallModel model = context.ProjectContext.Model;
                // Groups are joined with "; "; for example, visible labelled plates and unlabelled
                // nodes give "Plates (category); Nodes" in localized text.
                List<string> parts = new List<string>();

                // Plates count only when the model has shapes; the category suffix is dropped when
                // labels are off or the view is extruded.
                if (options.ShowPlates && model.Shapes.Any())
                {
                    string plateCategory = CategoryLabelHelper.GetCategoryTitle(options.SelectedPlateTextCategory);
                    parts.Add(StringPlates + (!options.ShowPlateLabels || options.Extrude ? string.Empty : " (" + plateCategory + ")"));
                }

                if (options.ShowNodes && model.Nodes.Any())
                {
                    // Nodes are never listed in the extruded view.
                    if (!options.Extrude)
                    {
                        string nodeCategory = CategoryLabelHelper.GetCategoryTitle(options.SelectedNodeTextCategory);
                        parts.Add(StringNodes + (options.ShowNodeLabels ? " (" + nodeCategory + ")" : string.Empty));
                    }
                }

                if (options.ShowStiffeners && model.LinearObjects.Any())
                {
                    // In the extruded view stiffeners are listed only if at least one linear
                    // object carries a stiffener label.
                    if (!options.Extrude || model.LinearObjects.Any(w => !string.IsNullOrWhiteSpace(w.LinearObjectAssignments.StiffenerLabel)))
                    {
                        string stiffenerCategory = CategoryLabelHelper.GetCategoryTitle(options.SelectedStiffenerTextCategory);
                        parts.Add(StringStiffeners + (!options.ShowStiffenerLabels || options.Extrude ? string.Empty : " (" + stiffenerCategory + ")"));
                    }
                }

                // Supports need a non-extruded view and a labelled node or linear object. Springs
                // need only a node with a spring label, so a spring alone still adds the
                // restraints entry when extruded.
                if ((options.ShowSupports && !options.Extrude
                        && (model.Nodes.Any(w => !string.IsNullOrWhiteSpace(w.Assignments.SupportLabel))
                            || model.LinearObjects.Any(w => DefinitionsHelper.HasSupportLabel(w))))
                    || (options.ShowSprings && model.Nodes.Any(w => !string.IsNullOrWhiteSpace(w.Assignments.SpringLabel))))
                {
                    parts.Add(StringRestraints + " (" + StringLabel + ")");
                }

                builder.Append(string.Join("; ", parts));
            }

            // Trim removes the trailing newline left by AppendLine, plus any padding at either
            // end.
            return builder.ToString().Trim();
        }

        /// <summary>
        /// When the editor's camera is already in its default position, the cached origin-indicator
        /// image for its home view type is reused. Otherwise the shared home-view editor is
        /// rendered with the live camera's rotation.
        /// </summary>
        public static byte[] RenderHomeView(EditorContext2 context)
        {
            if (context.Editor.IsCameraInDefaultPosition())
            {
                return RenderViewImage(context.Editor.ViewHomeView);
            }

            EnsureHomeViewEditor();

            {
                WallEditor editor = homeViewEditor.Editor;

                editor.KeepSceneUpright = false;
                editor.AdjustNearAndFarPlanes();

                // Cloning gives the background editor its own rotation object instead of one taken
                // from the visible editor's camera.
                Quaternion rotation = (Quaternion)context.Editor.Camera.Rotation.Clone();

                // The editor persists between calls, so this nearly transparent region is added
                // only once; it gives ZoomFit something to frame.
                if (editor.Entities.Count <= 0)
                {
                    CustomRegion region = new CustomRegion(devDept.Eyeshot.Entities.Region.CreateRectangle(-10, -10, 20, 20)) { EdgeColor = Color.Transparent, ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer, Color = Color.FromArgb(1, 255, 255, 255) };
                    editor.Entities.Add(region);
                }

                // The camera is reset to the origin at distance 20 with the copied rotation. Near
                // and far planes are then recomputed before ZoomFit so the fit uses current
                // clipping.
                editor.Camera.Rotation = rotation;
                editor.Camera.Location = new Point3D();
                editor.Camera.Distance = 20;
                editor.Camera.Target = new Point3D();
                editor.AdjustNearAndFarPlanes();
                editor.ZoomFit();
                editor.Invalidate();

                byte[] image = editor.ExportToPngForReporter();

                return image;
            }
        }

        /// <summary>
        /// Keyed by view type. Entries are added in RenderViewImage and are never removed here, so
        /// they survive disposal of the origin-indicator editor.
        /// </summary>
        private static readonly Dictionary<viewType, byte[]> originIndicatorCache = new Dictionary<viewType, byte[]>();

        /// <summary>
        /// A cache hit returns the stored bytes without touching any editor. A miss renders an
        /// empty scene for the view through the shared origin-indicator editor and stores the
        /// result.
        /// </summary>
        public static byte[] RenderViewImage(viewType view)
        {
            byte[] image = DictionaryExtensions.GetValue(originIndicatorCache, view);
            if (image != null)
            {
                return image;
            }

            EnsureOriginIndicatorEditor();

            {
                WallEditor editor = originIndicatorEditor.Editor;

                // Entities from an earlier view are cleared, then a fake entity is added so the 3D
                // zoom has bounds to fit.
                editor.Entities.Clear();

                editor.AddFakeEntityIfEmpty();
                editor.AdjustNearAndFarPlanes();
                editor.Camera.Target = new Point3D();
                editor.ZoomFit3D(view, false, true);
                editor.Invalidate();

                // This first export's result is discarded; only the second export is returned and
                // cached.
                editor.ExportToPngForReporter();

                image = editor.ExportToPngForReporter();

                originIndicatorCache[view] = image;

                return image;
            }
        }

        /// <summary>
        /// Owns one offscreen WallEditor set up for 250 by 250 batch export; Initialize must run
        /// before Editor is used.
        /// </summary>
        private sealed class EditorHolder : IDisposable
        {
            public WallEditor Editor { get; private set; }

            public void Initialize()
            {
                this.Editor = new WallEditor(true, EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabled);
                // Hardware acceleration follows the background viewport setting rather than the
                // visible editor's.
                this.Editor.InitBatchImageExport(new System.Windows.Size(250, 250), false);
                this.Editor.Camera.Location = new Point3D();
                this.Editor.Camera.Distance = 30;
                this.Editor.Zoom.PerspectiveFitMode = devDept.Eyeshot.Camera.perspectiveFitType.Accurate;
                this.Editor.Zoom.ZoomStyle = devDept.Eyeshot.zoomStyleType.AtCursorLocation;
                this.Editor.Zoom.Speed = 1;
                this.Editor.CompileUserInterfaceElements();
                this.Editor.Backface.Color = Color.White;
                // The core renderers are cleared last, after the user interface elements have been
                // compiled.
                this.Editor.CoreRenderers.Clear();
            }

            public void Dispose()
            {
                this.Editor?.Dispose();
            }
        }

        /// <summary>
        /// Lazily created by EnsureHomeViewEditor for RenderHomeView and disposed alongside
        /// originIndicatorEditor.
        /// </summary>
        private static EditorHolder homeViewEditor;

        /// <summary>
        /// Returns unrendered requests in a fixed order: extrude view, plate and stiffener IDs,
        /// node IDs, restraints, then one entry per load case. Sections whose reporter flag is off,
        /// or whose model data is missing, add nothing.
        /// </summary>
        public IList<ReporterImageData> GenerateReporterImages(ISettingsManager settingsManager, IWallProjectContext projectContext, ISolverController solverController, ReporterSettings reporterSettings)
        {
            List<ReporterImageData> images = new List<ReporterImageData>();

            if (!reporterSettings.AnySelected())
            {
                return images;
            }

            // One options object is shared across all sections; ResetOptions runs before each
            // section so flags from the previous one don't leak in.
            WallRenderOptions options = new WallRenderOptions();

            if (reporterSettings.IncludeDiagramExtrude3DView)
            {
                // The extruded view needs shapes or nodes and is the only non-load image rendered
                // trimetric; the others use AddImage's default Top view.
                bool hasGeometry = projectContext.Model.Shapes.Any() || projectContext.Model.Nodes.Any();
                if (hasGeometry)
                {
                    ResetOptions(options, reporterSettings);
                    options.Extrude = true;
                    options.ShowPlates = true;
                    options.ShowStiffeners = true;
                    AddImage(images, solverController, projectContext, settingsManager, options, StringExtrude3DView, viewType.Trimetric);
                }
            }

            if (reporterSettings.IncludePlatesAndStiffenersID)
            {
                // Stiffeners without a label don't justify this image; only shapes or labelled
                // stiffeners do.
                bool hasPlatesOrStiffeners = projectContext.Model.Shapes.Any() || projectContext.Model.LinearObjects.Any(w => !string.IsNullOrWhiteSpace(w.LinearObjectAssignments.StiffenerLabel));
                if (hasPlatesOrStiffeners)
                {
                    ResetOptions(options, reporterSettings);
                    options.ShowPlates = true;
                    options.ShowStiffeners = true;
                    options.ShowPlateLabels = true;
                    options.ShowStiffenerLabels = true;
                    options.SelectedStiffenerTextCategory = TextCategory.Id;
                    options.SelectedPlateTextCategory = TextCategory.Id;
                    AddImage(images, solverController, projectContext, settingsManager, options, StringPlates_AMP_StiffenerID);
                }
            }

            if (reporterSettings.IncludeDiagramNodesID)
            {
                bool hasNodes = projectContext.Model.Nodes.Any();
                if (hasNodes)
                {
                    ResetOptions(options, reporterSettings);
                    options.ShowPlates = true;
                    options.ShowNodes = true;
                    options.ShowNodeLabels = true;
                    options.SelectedNodeTextCategory = TextCategory.Id;
                    AddImage(images, solverController, projectContext, settingsManager, options, StringNodesID);
                }
            }

            if (reporterSettings.IncludeDiagramRestraints)
            {
                // A restraint is any node with a support or spring label, or any linear object
                // with a support label.
                bool hasRestraints = projectContext.Model.Nodes.Any(w => !string.IsNullOrWhiteSpace(w.Assignments.SupportLabel) || !string.IsNullOrWhiteSpace(w.Assignments.SpringLabel))
                    || projectContext.Model.LinearObjects.Any(w => !string.IsNullOrWhiteSpace(w.LinearObjectAssignments.SupportLabel));

                if (hasRestraints)
                {
                    ResetOptions(options, reporterSettings);
                    options.ShowPlates = true;
                    options.ShowNodes = true;
                    options.ShowRestraintsLabels = true;
                    options.ShowSprings = true;
                    options.ShowSupports = true;
                    options.ShowStiffeners = true;
                    AddImage(images, solverController, projectContext, settingsManager, options, StringRestraints);
                }
            }

            if (reporterSettings.IncludeDiagramLoads)
            {
                // The load flags are set once for all load cases; only the colour filter changes
                // inside the loop.
                ResetOptions(options, reporterSettings);
                options.ShowPlates = true;
                options.ShowNodes = true;
                options.ShowStiffeners = true;
                options.ShowPointLoads = true;
                options.ShowPointLoadTexts = true;
                options.ShowLinearAreaLoads = true;
                options.ShowUniformLinearLoads = true;
                options.ShowUniformAreaLoads = true;
                options.ShowLoadUnits = true;
                foreach (LoadCaseDefinitionModel loadCase in projectContext.Model.LoadCaseDefinitions)
                {
                    // A case gets an image only if some area, point or line load references its
                    // label. For example, three defined cases where one has no loads yield two
                    // images.
                    bool hasLoads = projectContext.Model.Shapes.Any(w => w.Assignments.UniformAreaLoads.Any(u => u.LoadCase.LabelEquals(loadCase.Case)))
                        || projectContext.Model.Shapes.Any(w => w.Assignments.LinearAreaLoads.Any(u => u.LoadCase.LabelEquals(loadCase.Case)))
                        || projectContext.Model.Nodes.Any(w => w.Assignments.PointLoadsAssignments.Any(u => u.LoadCase.LabelEquals(loadCase.Case)))
                        || projectContext.Model.LinearObjects.Any(w => w.LinearObjectAssignments.UniformLineLoadsAssignments.Any(u => u.LoadCase.LabelEquals(loadCase.Case)))
                        ;
                    if (hasLoads)
                    {
                        options.NodesLoadCasePointLoadColorFilter = loadCase.Case;
                        // The title is the loads text with a trailing space, followed by the
                        // case's display value truncated by Truncate.
                        AddImage(images, solverController, projectContext, settingsManager, options, StringExtensions.AppendTrailingSpace(StringLoadsHyphenCase) + TruncationExtensions.Truncate(loadCase.DisplayValue), viewType.Trimetric);
                    }
                }
            }

            // ToList hands back a new list rather than the working one.
            return images.ToList();
        }

        /// <summary>
        /// Every exit passes through the finally block, so the shared editors are disposed after
        /// the last request even when it fails or is skipped.
        /// </summary>
        private static byte[] GenerateImageCore(DiagramImageData imageData, Size size)
        {
            try
            {
                // Skips rendering entirely when the model has no nodes, shapes or linear objects.
                if (imageData.NullForEmptyModel)
                {
                    bool hasContent = imageData.ProjectContext.Model.Nodes.Any()
                        || imageData.ProjectContext.Model.Shapes.Any()
                        || imageData.ProjectContext.Model.LinearObjects.Any();

                    if (!hasContent)
                    {
                        return null;
                    }
                }

                Benchmark benchmark = new Benchmark("");
                // The session editor is sized by DiagramImageSize; the size argument only drives
                // label scaling in PrepareForRender.
                using (RenderSession session = new RenderSession(imageData.ProjectContext, imageData.SolverResults, imageData.Settings, DiagramImageSettings.DiagramImageSize))
                {
                    session.PrepareForRender(size);
                    benchmark.RecordLap("Initialize");

                    // Defaults are applied first, so the session's options start from a known
                    // state before the request's options are brought in by CopyTo.
                    session.RenderOptions.ApplyDefaults();
                    session.RenderOptions.CopyTo(imageData.Options);

                    session.Renderer.RenderView(true, false, true);
                    // Fake boundary entities are removed before the bounding box update, so the
                    // zoom fits only real model content.
                    session.Editor.RemoveFakeBoundaryEntities();
                    session.Editor.Invalidate();
                    session.Editor.UpdateBoundingBox();

                    benchmark.RecordLap("RedrawAll");

                    session.Editor.TransparentColorThreshold = Color.White;
                    // The top view fits extents without a 3D view change. Any other view fits to
                    // that view type with the margin set to zero.
                    if (imageData.ViewType != viewType.Top)
                    {
                        session.Editor.Zoom.FitMargin = 0;
                        session.Editor.ZoomFit3D(imageData.ViewType, false, true);
                    }
                    else
                    {
                        session.Editor.ZoomFitExt(false);
                    }

                    benchmark.RecordLap("ZoomFit");

                    // The uncropped export's result is discarded; the cropped export that follows
                    // is the image returned.
                    session.Editor.ExportToPngForReporter(false);
                    benchmark.RecordLap("Export, crop:false");

                    byte[] image = session.Editor.ExportToPngForReporter();
                    benchmark.RecordLap("Export, crop:true");

                    // An image that is missing or no larger than 1000 bytes triggers exactly one
                    // re-render and re-export; the second result is not checked again.
                    if (image == null || image.Length <= 1000)
                    {
                        session.Renderer.RenderView(true, false, true);
                        image = session.Editor.ExportToPngForReporter();
                    }

                    // The caption is read from the session's editor context, which reflects the
                    // options applied above.
                    string caption = BuildCaption(session.EditorContext);

                    imageData.Diagram = caption;
                    imageData.Project = session.Project.Model.ModelInfo.Project;
                    // The origin indicator goes through the static cache, so repeated requests for
                    // one view type render it only once.
                    imageData.OriginIndicatorData = RenderViewImage(imageData.ViewType);

                    // Label size is restored here and again in Dispose; both set it to the value
                    // captured at construction.
                    session.RestoreLabelsSize();

                    return image;
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Other errors are logged and end with a null image. Thread aborts and
                // cancellations above return null without logging.
                LogService.LogError2(ex);
            }
            finally
            {
                // Runs whether rendering succeeded, failed or was skipped; later calls recreate
                // the editors on demand.
                if (imageData.IsLastOnList)
                {
                    DisposableExtensions.DisposeSafely(originIndicatorEditor, null);
                    originIndicatorEditor = null;
                    DisposableExtensions.DisposeSafely(homeViewEditor, null);
                    homeViewEditor = null;
                }
            }

            return null;
        }

        /// <summary>
        /// A holder whose editor fails CheckAccess is disposed and replaced. A holder with a null
        /// Editor counts as accessible, because GetValueOrDefault(true) applies, and is kept.
        /// </summary>
        private static void EnsureEditor(ref EditorHolder holder)
        {
            if (holder != null)
            {
                if (!(holder.Editor?.CheckAccess()).GetValueOrDefault(true))
                {
                    DisposableExtensions.DisposeSafely(holder, null);
                    holder = null;
                }
            }

            if (holder == null)
            {
                holder = new EditorHolder();
                holder.Initialize();
            }
        }

        private static void EnsureOriginIndicatorEditor()
        {
            EnsureEditor(ref originIndicatorEditor);
        }

        private static void EnsureHomeViewEditor()
        {
            EnsureEditor(ref homeViewEditor);
        }

        /// <summary>
        /// The view defaults to Top. Each request gets its own Options, which is filled through
        /// CopyTo with the shared options object, before the request is appended.
        /// </summary>
        private void AddImage(List<ReporterImageData> images, ISolverController solverController, IWallProjectContext projectContext, ISettingsManager settingsManager, WallRenderOptions options, string title, viewType view = viewType.Top)
        {
            DiagramImageData imageData = new DiagramImageData(solverController, projectContext, settingsManager) { Title = title, ViewType = view };
            imageData.Options.CopyTo(options);
            images.Add(imageData);
        }

        /// <summary>
        /// All boolean render flags are cleared, then grid lines, grid dimensions and grid labels
        /// all follow the single DiagramShowGrid setting.
        /// </summary>
        private static void ResetOptions(WallRenderOptions options, ReporterSettings reporterSettings)
        {
            options.ResetBooleanFields();
            options.ShowGrid = reporterSettings.DiagramShowGrid;
            options.ShowGridDimensions = reporterSettings.DiagramShowGrid;
            options.ShowGridLabels = reporterSettings.DiagramShowGrid;
        }

        /// <summary>
        /// Bundles everything needed to render one image offscreen: a cloned settings manager,
        /// snapping cache, geometry holder, outdated-analysis tracker, editor context and renderer.
        /// It must be disposed to release the renderer and context and to restore the label size.
        /// </summary>
        private sealed class RenderSession : IDisposable
        {
            public IWallProjectContext Project => this.projectContext;

            public ISolverController SolverResultsService => this.solverController;

            public ISettingsManager OriginalSettings => this.originalSettings;

            public ISettingsManager Settings => this.settings;

            /// <summary>
            /// Assigned in InitializeEditor; Editor and RenderOptions read through it, so they are
            /// usable only after construction succeeds.
            /// </summary>
            public EditorContext EditorContext { get; private set; }

            public IIntersectionCollections SnappingCache { get; private set; }

            public IGeometryHolder RenderingContext { get; private set; }

            public IOutdatableAnalysis AnalyticalModelCalculator { get; private set; }

            public WallRenderOptions RenderOptions => this.EditorContext.RenderOptions;

            private IUndoManager UndoManager { get; } = new EmptyUndoManager();

            public ViewportRenderer Renderer { get; private set; }

            public WallEditor Editor => this.EditorContext.Editor;

            /// <summary>
            /// Refreshes snapping data and geometry from the current model, then copies the
            /// original settings into the clone before setting LabelsSize. The reverse order would
            /// let CopyFrom overwrite the scaled size.
            /// </summary>
            public void PrepareForRender(Size targetSize)
            {
                SnappingCache.UpdateFromModelArgs(this.Project);
                RenderingContext.Geometry.ClearGeometries();
                RenderingContext.Geometry.AddShape(this.Project.Model.Shapes, null);
                this.Settings.CopyFrom(this.OriginalSettings);

                // Label size is font size times scale, rounded up. For example, a font size of 10
                // and a scale of 1.26 give Ceiling(12.6) = 13.
                double scale = DiagramImageSettings.ComputeDiagramScale(targetSize, new System.Windows.Size(this.Editor.Width, this.Editor.Height));
                this.Settings.GeneralSettings.LabelsSize = (int)Math.Ceiling(1 * this.Settings.ReporterSettings.LabelFontSize * scale);
            }

            /// <summary>
            /// Captured in the constructor from the original settings before cloning, and written
            /// back into the clone's general settings.
            /// </summary>
            private readonly int originalLabelsSize;
            public void RestoreLabelsSize()
            {
                this.Settings.GeneralSettings.LabelsSize = originalLabelsSize;
            }

            private readonly IWallProjectContext projectContext;
            private readonly ISolverController solverController;
            private readonly ISettingsManager originalSettings;
            private readonly ISettingsManager settings;
            /// <summary>
            /// Stores the sources, records the original label size, clones the settings, then
            /// builds the editor; any construction failure other than a thread abort propagates to
            /// the caller.
            /// </summary>
            public RenderSession(IWallProjectContext projectContext, ISolverController solverController, ISettingsManager settingsManager, System.Windows.Size size)
            {
                this.projectContext = projectContext;
                this.solverController = solverController;
                this.originalSettings = settingsManager;
                this.originalLabelsSize = settingsManager.GeneralSettings.LabelsSize;
                this.settings = settingsManager.Clone();

                this.InitializeEditor(size);
            }

            /// <summary>
            /// The renderer is released before the editor context, each guarded and with failures
            /// logged as warnings; the label size is restored afterwards.
            /// </summary>
            public void Dispose()
            {
                if (this.Renderer != null)
                {
                    DisposableExtensions.DisposeSafely(this.Renderer, new Action<string, Exception>(LogService.LogWarning));
                }

                if (this.EditorContext != null)
                {
                    DisposableExtensions.DisposeSafely(this.EditorContext, new Action<string, Exception>(LogService.LogWarning));
                }

                this.RestoreLabelsSize();
            }

            /// <summary>
            /// Order matters: the snapping cache, geometry holder and tracker are passed into
            /// EditorContext, Editor is readable only after that context exists, and ModelRenderer
            /// needs the context's RenderContext.
            /// </summary>
            private void InitializeEditor(System.Windows.Size size)
            {
                try
                {
                    SnappingCache = new SnappingProviderCache(this.Settings);
                    RenderingContext = new GeometryHolder(new GeometryRenderingContext(this.Project, this.Settings));
                    // InformAsync is off, so the tracker is configured for synchronous
                    // notification during offscreen rendering.
                    AnalyticalModelCalculator = new OutdatedTracker(this.Project, this.UndoManager, new DetectionScopeSettings()) { InformAsync = false };

                    this.EditorContext = new EditorContext(this.Settings, this.Project, this.UndoManager, SnappingCache, RenderingContext, AnalyticalModelCalculator, SolverResultsService, false,
                        EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabled);

                    this.Editor.UseLayoutRounding = true;
                    this.Editor.SnapsToDevicePixels = true;

                    Renderer = new ModelRenderer(this.Project, this.EditorContext, RenderingContext, AnalyticalModelCalculator, SolverResultsService, this.EditorContext.RenderContext);

                    // The renderer's grid is applied to the editor context only after the renderer
                    // exists.
                    this.EditorContext.ApplySectionUpdate(Renderer.Grid);

                    this.Editor.Zoom.PerspectiveFitMode = devDept.Eyeshot.Camera.perspectiveFitType.Accurate;
                    this.Editor.Zoom.ZoomStyle = devDept.Eyeshot.zoomStyleType.AtCursorLocation;
                    this.Editor.Zoom.Speed = 1;
                    this.Editor.InitBatchImageExport(size, true);
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    // Logging happens only when the thread state equals Background or Running
                    // exactly. The exception is rethrown in every case.
                    if (Thread.CurrentThread.ThreadState == ThreadState.Background || Thread.CurrentThread.ThreadState == ThreadState.Running)
                    {
                        LogService.LogError2(ex);
                    }

                    throw;
                }
            }
        }
    }
}
