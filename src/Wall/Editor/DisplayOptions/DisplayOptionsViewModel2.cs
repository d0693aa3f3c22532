/*
 * Binds display-option controls to the active viewport's WallRenderOptions: most properties read a
 * flag there, and their setters write only a changed value, then re-render and raise
 * notifications. A nesting counter suppresses rendering while RefreshFromViewport or a snapshot
 * restore changes many flags, and the caller renders or refreshes once afterwards. Setting
 * ShowTexts false snapshots plate, stiffener and node display settings and clears every label
 * flag; setting it true restores that snapshot. Extrude only takes effect for a graphics-dependent
 * controller, and ResetObjectStates saves it for RefreshFromViewport to restore.
 */
using App.Diagrams;
using EditorSupport;
using Palettes;
using EditorServices;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Viewports.API;
using System.Collections.ObjectModel;
using System.Threading;
using Telerik.Windows.Controls;

namespace Wall.Editor.DisplayOptions
{
    internal sealed class DisplayOptionsController : NotifyPropertyChangedObjectBase
    {
        private readonly IServiceContainer mServices;
        /// <summary>
        /// When false, Extrude always reads false, and its setter leaves the render options
        /// unchanged.
        /// </summary>
        private readonly bool mKIsGraphicsDependent;

        /// <summary>
        /// This is a nesting counter, not a flag. RefreshFromViewport sets ShowTexts, which can
        /// call RestorePreviousElementDisplayOptions; both increment, so the count stays above zero
        /// until the outer call ends. While it is above zero, both OnRenderOptionsChanged overloads
        /// skip rendering.
        /// </summary>
        private int mAreEventHandlersDisabled;
        /// <summary>
        /// These three snapshots are taken by BackupElementDisplayOptions and are set and cleared
        /// together. Null means there is nothing to restore.
        /// </summary>
        private ObjectDisplayState mKDisplayPlatesAndStiffenersLoadState;
        private ObjectDisplayState mKDisplayLinearObjectsLoadState;
        private ObjectDisplayState mKDisplayNodesLoadState;
        private EditorContext2 mKEditorContext;
        /// <summary>
        /// Starts true, so the first ShowTexts = false takes a snapshot instead of returning as
        /// unchanged.
        /// </summary>
        private bool mShowTexts = true;

        private readonly DelegateCommand mExtrudeClickedCommand;

        public DisplayOptionsController(IServiceContainer services, bool kIsGraphicsDependent = false)
        {
            mServices = services;
            mKIsGraphicsDependent = kIsGraphicsDependent;
            mExtrudeClickedCommand = new DelegateCommand(Extrude_Execute);
            // Keeps EditorContext following the active viewport after construction.
            // RefreshFromViewport also assigns it when called.
            mServices.Viewports.ActiveViewportChanged += Viewports_ActiveViewportChanged;
        }

        public EditorContext2 EditorContext
        {
            get { return mKEditorContext; }
            set { SetProperty(ref mKEditorContext, value, nameof(EditorContext)); }
        }

        /// <summary>
        /// Null when there is no active viewport or it has no editor context. The cast is direct,
        /// so an active viewport of another type throws. Most properties below dereference this
        /// result without a check, so they need an active model-editor viewport.
        /// </summary>
        private WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)mServices.Viewports.ActiveViewport)?.EditorContext?.RenderOptions;
        private IWallProjectContext Project => mServices.ProjectContext;
        /// <summary>
        /// CompareExchange with equal comparand and new value acts as an atomic read: it writes 0
        /// only over 0, so the counter is never changed here.
        /// </summary>
        private bool AreEventHandlersDisabled => Interlocked.CompareExchange(ref mAreEventHandlersDisabled, 0, 0) > 0;

        /// <summary>
        /// Re-reads the active viewport into this controller. The setters it triggers do not render
        /// while the counter is raised, so it renders itself when needed.
        /// </summary>
        public void RefreshFromViewport()
        {
            Interlocked.Increment(ref mAreEventHandlersDisabled);
            var modelEditorViewport = mServices.Viewports.ActiveViewport as IModelEditorViewport;
            if(modelEditorViewport != null)
            {
                EditorContext = modelEditorViewport.EditorContext;
                if(mKIsGraphicsDependent)
                {
                    // Brings back the Extrude state saved by ResetObjectStates. It is written
                    // straight to the options, bypassing the Extrude setter and its render.
                    modelEditorViewport.EditorContext.RenderOptions.Extrude = modelEditorViewport.EditorContext.RenderOptions.WasExtrudePreviouslyEnabled;
                    RaisePropertyChanged(nameof(Extrude));
                }

                // Rendering is suppressed by the counter at this point, so an extruded view that
                // was already drawn is re-rendered explicitly.
                if(modelEditorViewport.EditorContext.ViewportOptions.AlreadyRendered && modelEditorViewport.EditorContext.RenderOptions.Extrude)
                    modelEditorViewport.Renderer.RenderView(true, false, true);
                
                // ShowTexts becomes true if any of the five label flags is on. Going from false to
                // true restores the element snapshot, if one exists. Going to false snapshots and
                // clears labels that are already all off.
                ShowTexts = ShowPlateLabels || ShowStiffenerLabels || ShowNodeLabels || ShowPointLoadTexts || ShowRestraintLabels;
            }
            
            // Notifies every binding once, after all changes, instead of relying on each setter's
            // own notifications.
            RefreshAllProperties();
            Interlocked.Decrement(ref mAreEventHandlersDisabled);
        }

        /// <summary>
        /// Saves Extrude for the next RefreshFromViewport and drops the label snapshots, so a later
        /// ShowTexts = true leaves the current settings alone. EditorContext must be set when the
        /// controller is graphics dependent.
        /// </summary>
        public void ResetObjectStates()
        {
            if(mKIsGraphicsDependent)
                EditorContext.RenderOptions.WasExtrudePreviouslyEnabled = EditorContext.RenderOptions.Extrude;
            mKDisplayNodesLoadState = mKDisplayLinearObjectsLoadState =
                                      mKDisplayPlatesAndStiffenersLoadState = null;
        }

        private void Viewports_ActiveViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // A new viewport that is not an IModelEditorViewport, or a null one, sets
            // EditorContext to null.
            EditorContext = (e.NewViewport as IModelEditorViewport)?.EditorContext;
        }

        private void OnRenderOptionsChanged()
        {
            // Renders only when CanSaveProject returns false and no bulk update is running. Label
            // and text-category setters use this overload.
            if(!EditorContext.ProjectContext.CanSaveProject() && !AreEventHandlersDisabled)
                ((IModelEditorViewport)mServices.Viewports.ActiveViewport).Renderer.RenderView(true);
        }

        /// <summary>
        /// Used by visibility, load and size setters. With performHighlight true, the selection is
        /// cleared and its state updated before rendering, and RenderView receives
        /// !performHighlight as its second argument. Dynamic dimensions are updated after every
        /// render made here.
        /// </summary>
        private void OnRenderOptionsChanged(bool performHighlight)
        {
            if(!EditorContext.ProjectContext.CanSaveProject() && !AreEventHandlersDisabled)
            {
                if(performHighlight)
                {
                    EditorContext?.Selection.TryClearSelection();
                    EditorContext?.Selection.State.UpdateSelection();
                }
                ((IModelEditorViewport)mServices.Viewports.ActiveViewport)?.Renderer.RenderView(true, !performHighlight, true);
                ((IModelEditorViewport)mServices.Viewports.ActiveViewport)?.Renderer.DynamicDimensionsRenderer.Update();
            }
        }

        /// <summary>
        /// Must run before the label flags are cleared so it records the user's choices. Restraint
        /// labels and point-load texts are not part of the snapshot, so they stay off when texts
        /// are turned back on.
        /// </summary>
        private void BackupElementDisplayOptions()
        {
            mKDisplayPlatesAndStiffenersLoadState = new ObjectDisplayState
            {
                ShowObject = ShowPlates,
                ShowObjectLabels = ShowPlateLabels,
                SelectedObjectTextCategory = SelectedPlatesTextCategory
            };
            mKDisplayLinearObjectsLoadState = new ObjectDisplayState
            {
                ShowObject = ShowStiffeners,
                ShowObjectLabels = ShowStiffenerLabels,
                SelectedObjectTextCategory = SelectedStiffenerTextCategory
            };
            mKDisplayNodesLoadState = new ObjectDisplayState
            {
                ShowObject = ShowNodes,
                ShowObjectLabels = ShowNodeLabels,
                SelectedObjectTextCategory = SelectedNodeTextCategory
            };
        }

        private void RestorePreviousElementDisplayOptions()
        {
            // All three snapshots are written together, so any null means no backup was taken
            // since construction or the last ResetObjectStates.
            if(mKDisplayPlatesAndStiffenersLoadState == null || mKDisplayLinearObjectsLoadState == null || mKDisplayNodesLoadState == null)
                return;

            // Suppresses the render that each setter below would start. The ShowTexts setter
            // renders once after this method returns.
            Interlocked.Increment(ref mAreEventHandlersDisabled);
            ShowPlates = mKDisplayPlatesAndStiffenersLoadState.ShowObject;
            ShowPlateLabels = mKDisplayPlatesAndStiffenersLoadState.ShowObjectLabels;
            SelectedPlatesTextCategory = mKDisplayPlatesAndStiffenersLoadState.SelectedObjectTextCategory;

            ShowStiffeners = mKDisplayLinearObjectsLoadState.ShowObject;
            ShowStiffenerLabels = mKDisplayLinearObjectsLoadState.ShowObjectLabels;
            SelectedStiffenerTextCategory = mKDisplayLinearObjectsLoadState.SelectedObjectTextCategory;

            ShowNodes = mKDisplayNodesLoadState.ShowObject;
            ShowNodeLabels = mKDisplayNodesLoadState.ShowObjectLabels;
            SelectedNodeTextCategory =  mKDisplayNodesLoadState.SelectedObjectTextCategory;

            RefreshAllProperties();
            Interlocked.Decrement(ref mAreEventHandlersDisabled);
        }

        private void Extrude_Execute(object parameter)
        {
            // When the controller is not graphics dependent, the setter writes nothing, Extrude
            // stays false and no zoom happens.
            Extrude = !Extrude;
            if(Extrude)
            {
                // The result is nullable: it is null when there is no active editor, and the ==
                // true test treats that like false.
                var isCameraInDefaultPosition = mServices.Viewports.ActiveEditor?.Editor.IsCameraInDefaultPosition();
                if(isCameraInDefaultPosition == true)
                {
                    mServices.Viewports.ActiveEditor.Editor.ZoomFit3D(null, false, true);
                    mServices.Viewports.ActiveEditor.Editor.ZoomFit3D(null, false, true);
                }
            }
        }

        /// <summary>
        /// True unless extrusion is both allowed and currently on.
        /// </summary>
        public bool IsExtrudeDisabled => !mKIsGraphicsDependent || !Extrude;
        public DelegateCommand ExtrudeClickedCommand => mExtrudeClickedCommand;

        public bool Extrude
        {
            get { return mKIsGraphicsDependent && ViewportRenderOptions?.Extrude == true; }
            set
            {
                // The button state is pushed first, even when the value is unchanged or extrusion
                // is not allowed.
                EditorContext?.Editor.SetExtrudeButtonState(value);
                // Dereferences the options without the getter's null check, so it needs an active
                // model-editor viewport.
                if(ViewportRenderOptions.Extrude == value || !mKIsGraphicsDependent)
                    return;

                ViewportRenderOptions.Extrude = value;
                // Passes true, so the selection is cleared before the re-render.
                OnRenderOptionsChanged(true);
                RaisePropertyChanged(nameof(Extrude));
                RaisePropertyChanged(nameof(IsExtrudeDisabled));
            }
        }

        /// <summary>
        /// Always reads false and discards writes.
        /// </summary>
        public bool DummyExtrude { get { return false; } set {} }
        public bool ShowPlates
        {
            get { return ViewportRenderOptions.ShowPlates; }
            set
            {
                if(ViewportRenderOptions.ShowPlates == value)
                    return;

                ViewportRenderOptions.ShowPlates = value;
                // Refreshes first, so derived properties such as ShowLoads, ShowRestraints and
                // ShowNodesOrStiffeners are re-read before the render.
                RefreshAllProperties();
                // Hiding plates while slabs are selected clears that selection. For example, value
                // false with one slab selected gives true; showing plates never does.
                bool performHighlight = !value && EditorContext.Selection.Slabs.Any;
                OnRenderOptionsChanged(performHighlight);
            }
        }
        public bool ShowPlateLabels
        {
            get { return ViewportRenderOptions.ShowPlateLabels; }
            set
            {
                if (ViewportRenderOptions.ShowPlateLabels == value)
                    return;

                ViewportRenderOptions.ShowPlateLabels = value;
                // ShowTexts is not recomputed here; it follows the label flags only in
                // RefreshFromViewport.
                OnRenderOptionsChanged();
                RaisePropertyChanged(nameof(ShowPlateLabels));
            }
        }
        public TextCategory SelectedPlatesTextCategory
        {
            get { return ViewportRenderOptions.SelectedPlateTextCategory; }
            set
            {
                if(ViewportRenderOptions.SelectedPlateTextCategory == value)
                    return;

                // No change notification is raised for the category in this setter.
                ViewportRenderOptions.SelectedPlateTextCategory = value;
                OnRenderOptionsChanged();
            }
        }
        public ObservableCollection<ComboItem<TextCategory>> PlateTextCategories => WallRenderOptions.PlateTextCategories;

        public bool ShowStiffeners
        {
            get { return ViewportRenderOptions.ShowStiffeners; }
            set
            {
                if(ViewportRenderOptions.ShowStiffeners == value)
                    return;

                ViewportRenderOptions.ShowStiffeners = value;
                RefreshAllProperties();
                // Hiding stiffeners while linear objects are selected clears that selection before
                // the render.
                bool performHighlight = !value && EditorContext.Selection.LinearObjects.Any;
                OnRenderOptionsChanged(performHighlight);
            }
        }
        public bool ShowStiffenerLabels
        {
            get { return ViewportRenderOptions.ShowStiffenerLabels; }
            set
            {
                if(ViewportRenderOptions.ShowStiffenerLabels == value)
                    return;

                ViewportRenderOptions.ShowStiffenerLabels = value;
                // As with plate labels, only this property is raised and ShowTexts is left as it
                // is.
                OnRenderOptionsChanged();
                RaisePropertyChanged(nameof(ShowStiffenerLabels));
            }
        }
        public TextCategory SelectedStiffenerTextCategory
        {
            get { return ViewportRenderOptions.SelectedStiffenerTextCategory; }
            set
            {
                if (ViewportRenderOptions.SelectedStiffenerTextCategory == value)
                    return;

                ViewportRenderOptions.SelectedStiffenerTextCategory = value;
                OnRenderOptionsChanged();
            }
        }

        public ObservableCollection<ComboItem<TextCategory>> StiffenerTextCategories => WallRenderOptions.StiffenerTextCategories;

        /// <summary>
        /// Has no setter of its own. The ShowNodes and ShowStiffeners setters re-read it through
        /// RefreshAllProperties.
        /// </summary>
        public bool ShowNodesOrStiffeners { get { return ShowNodes || ShowStiffeners; } }
        public bool ShowNodes
        {
            get { return ViewportRenderOptions.ShowNodes; }
            set
            {
                if(ViewportRenderOptions.ShowNodes == value)
                    return;

                ViewportRenderOptions.ShowNodes = value;
                RefreshAllProperties();
                // Hiding nodes while nodes are selected clears that selection before the render.
                bool performHighlight = !value && EditorContext.Selection.Nodes.Any;
                OnRenderOptionsChanged(performHighlight);
            }
        }
        public bool ShowNodeLabels
        {
            get { return ViewportRenderOptions.ShowNodeLabels; }
            set 
            {
                if(ViewportRenderOptions.ShowNodeLabels == value)
                    return;

                ViewportRenderOptions.ShowNodeLabels = value;
                OnRenderOptionsChanged();
                RaisePropertyChanged(nameof(ShowNodeLabels));
            }
        }
        public TextCategory SelectedNodeTextCategory
        {
            get { return ViewportRenderOptions.SelectedNodeTextCategory; }
            set 
            {
                if(ViewportRenderOptions.SelectedNodeTextCategory == value)
                    return;

                ViewportRenderOptions.SelectedNodeTextCategory = value;
                OnRenderOptionsChanged();
            }
        }

        public ObservableCollection<ComboItem<TextCategory>> NodeTextCategories => WallRenderOptions.NodeTextCategories;

        public bool ShowTexts
        {
            get { return mShowTexts; }
            set
            {
                if(mShowTexts == value)
                    return;

                // The changing notification goes out before the field changes.
                RaisePropertyChanging(nameof(ShowTexts));
                mShowTexts = value;
              
                // The snapshot is taken before the labels are cleared. Each of these five setters
                // renders on its own when it changes a value, because the counter is not raised on
                // this path.
                if(value == false)
                {
                    BackupElementDisplayOptions();
                    ShowRestraintLabels = false;
                    ShowPointLoadTexts = false;
                    ShowNodeLabels = false;
                    ShowStiffenerLabels = false;
                    ShowPlateLabels = false;
                }
                else
                    RestorePreviousElementDisplayOptions();

                // On the restore path this is the only render, because the restore suppressed the
                // setters' own renders.
                OnRenderOptionsChanged();

                // Notifications are queued to the application thread rather than raised inline.
                LayoutHelper.BeginInvokeOnApplicationThread(() => RaisePropertyChanged(nameof(ShowTexts)));
                LayoutHelper.BeginInvokeOnApplicationThread(() => RaisePropertyChanged(nameof(ShowTexts)));
            }
        }

        public bool ShowLoads
        {
            set
            {
                // The chained assignment sets ShowPointLoads first and passes value, not a
                // re-read, to ShowUniformAreaLoads; each setter renders on its own.
                // ShowUniformLinearLoads is not set here.
                ShowUniformAreaLoads = ShowPointLoads = value;
                ShowLinearAreaLoads = value;
                RefreshAllProperties();
            }
            // True while plates, stiffeners or nodes are shown, independent of the load flags the
            // setter writes.
            get { return ShowPlates || ShowStiffeners || ShowNodes; }
        }

        public bool ShowLinearAreaLoads
        {
            get { return ViewportRenderOptions.ShowLinearAreaLoads; }
            set
            {
                if (ViewportRenderOptions.ShowLinearAreaLoads == value)
                    return;

                ViewportRenderOptions.ShowLinearAreaLoads = value;
                // Loads are drawn without touching the selection, so false is passed and no
                // highlight work is done.
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowUniformAreaLoads
        {
            get { return ViewportRenderOptions.ShowUniformAreaLoads; }
            set
            {
                if(ViewportRenderOptions.ShowUniformAreaLoads == value)
                    return;

                ViewportRenderOptions.ShowUniformAreaLoads = value;
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowUniformLinearLoads
        {
            get { return ViewportRenderOptions.ShowUniformLinearLoads; }
            set
            {
                if (ViewportRenderOptions.ShowUniformLinearLoads == value)
                    return;

                ViewportRenderOptions.ShowUniformLinearLoads = value;
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowPointLoads
        {
            get { return ViewportRenderOptions.ShowPointLoads; }
            set
            {
                if(ViewportRenderOptions.ShowPointLoads == value)
                    return;

                ViewportRenderOptions.ShowPointLoads = value;
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowPointLoadTexts
        {
            get { return ViewportRenderOptions.ShowPointLoadTexts; }
            set 
            {
                if(ViewportRenderOptions.ShowPointLoadTexts == value)
                    return;

                ViewportRenderOptions.ShowPointLoadTexts = value;
                OnRenderOptionsChanged();
                RaisePropertyChanged(nameof(ShowPointLoadTexts));
            }
        }
        public bool ShowLoadUnits
        {
            get { return ViewportRenderOptions.ShowLoadUnits; }
            set 
            {
                if (ViewportRenderOptions.ShowLoadUnits == value)
                    return;

                ViewportRenderOptions.ShowLoadUnits = value;
                OnRenderOptionsChanged();
                RaisePropertyChanged(nameof(ShowLoadUnits));
            }
        }
        public double PointLoadSize
        {
            get { return ViewportRenderOptions.PointLoadSize; }
            set 
            {
                // Uses exact double comparison, so any difference, however small, re-renders.
                if (ViewportRenderOptions.PointLoadSize == value)
                    return;

                ViewportRenderOptions.PointLoadSize = value;
                // Renders before refreshing, the reverse of the visibility setters; derived
                // properties do not read the size.
                OnRenderOptionsChanged(false);
                RefreshAllProperties();
            }
        }

        /// <summary>
        /// Read-only. It is re-read through RefreshAllProperties when nodes or stiffeners change.
        /// </summary>
        public bool ShowRestraints { get { return ShowStiffeners || ShowNodes; } }
        /// <summary>
        /// Writes the same ShowSupports flag as ShowSlavedAndFixed, so both bindings see the change
        /// through RefreshAllProperties.
        /// </summary>
        public bool ShowSupports
        {
            get { return ViewportRenderOptions.ShowSupports; }
            set 
            {
                if(ViewportRenderOptions.ShowSupports == value)
                    return;

                ViewportRenderOptions.ShowSupports = value;
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowSprings
        {
            get { return ViewportRenderOptions.ShowSprings; }
            set
            {
                if(ViewportRenderOptions.ShowSprings == value)
                    return;

                ViewportRenderOptions.ShowSprings = value;
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowRestraintLabels
        {
            // Reads through EditorContext rather than the active-viewport lookup. It therefore
            // follows whichever context was last assigned, and throws while EditorContext is null.
            get { return EditorContext.RenderOptions.ShowRestraintsLabels; }
            set 
            {
                if(EditorContext.RenderOptions.ShowRestraintsLabels == value)
                    return;

                EditorContext.RenderOptions.ShowRestraintsLabels = value;
                RefreshAllProperties();
                OnRenderOptionsChanged();
            }
        }

        public double RestraintsSize
        {
            get { return ViewportRenderOptions.RestraintsSize; }
            set 
            {
                if(ViewportRenderOptions.RestraintsSize == value)
                    return;

                ViewportRenderOptions.RestraintsSize = value;
                OnRenderOptionsChanged(false);
                RefreshAllProperties();
            }
        }

        /// <summary>
        /// True while supports or springs are shown.
        /// </summary>
        public bool ShowAnyRestraint => ShowSlavedAndFixed || ShowSprings;

        public bool ShowSlavedAndFixed
        {
            get { return ViewportRenderOptions.ShowSupports; }
            set
            {
                if(ViewportRenderOptions.ShowSupports == value)
                    return;

                ViewportRenderOptions.ShowSupports = value;
                // Raised explicitly as well as through RefreshAllProperties, because this derived
                // value depends on the flag written just above.
                RaisePropertyChanged(nameof(ShowAnyRestraint));
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }

        }

        public bool ShowGrid
        {
            get { return ViewportRenderOptions.ShowGrid; }
            set 
            {
                if(ViewportRenderOptions.ShowGrid == value)
                    return;

                // ShowGrid refreshes all properties, while the grid detail setters below raise at
                // most their own notification.
                ViewportRenderOptions.ShowGrid = value;
                RefreshAllProperties();
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowGridDimensions
        {
            get { return ViewportRenderOptions.ShowGridDimensions; }
            set
            {
                if(ViewportRenderOptions.ShowGridDimensions == value)
                    return;
                ViewportRenderOptions.ShowGridDimensions = value; 
                OnRenderOptionsChanged(false);
                RaisePropertyChanged(() => ShowGridDimensions);
            }
        }
        public bool ShowGridLabels 
        {
            get { return ViewportRenderOptions.ShowGridLabels; }
            set 
            {
                // This setter and ShowGridUnits raise no property notification after writing.
                if (ViewportRenderOptions.ShowGridLabels == value)
                    return;
                ViewportRenderOptions.ShowGridLabels = value;
                OnRenderOptionsChanged(false);
            }
        }
        public bool ShowGridUnits
        {
            get { return ViewportRenderOptions.ShowGridUnits; }
            set 
            {
                if (ViewportRenderOptions.ShowGridUnits == value)
                    return;
                ViewportRenderOptions.ShowGridUnits = value;
                OnRenderOptionsChanged(false);
            }
        }
        public double GridLabelSize
        {
            get { return ViewportRenderOptions.GridLabelSize; }
            set 
            {
                // Uses exact double comparison, as PointLoadSize does.
                if (ViewportRenderOptions.GridLabelSize == value)
                    return;
                ViewportRenderOptions.GridLabelSize = value;
                OnRenderOptionsChanged(false);
                RaisePropertyChanged(() => GridLabelSize);
            }
        }

        /// <summary>
        /// Holds one element kind's visibility, label flag and text category for the ShowTexts
        /// snapshot.
        /// </summary>
        private sealed class ObjectDisplayState
        {
            public bool ShowObject { get; set; }
            public bool ShowObjectLabels { get; set; }
            public TextCategory SelectedObjectTextCategory { get; set; }
        }
    }
}
