/*
 * View model for the plates scope panel. It owns the slab toolbar, the display options popup for
 * the Plates scope type, and a properties editor that is created once the view is initialized.
 * Label visibility and the selected text category are kept in the active viewport's render
 * options, not in this class. Changing either one re-renders that viewport and re-evaluates the
 * previous/next category commands, which step through the shared category list.
 */
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using App.Diagrams;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Viewports.API;
using Telerik.Windows.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Palettes;
using WallInfrastructure;
using Wall.Editor.DisplayOptions;

namespace PlateEditing
{
    internal sealed class PlatesScopeViewModel : ScopeBase<PlatesView>, System.ComponentModel.INotifyPropertyChanged, IScopeViewModel<PlatesView>, IViewHost<PlatesView>, IPlatesViewModel, IPanelViewModel
    {
        private readonly AreaLoadEditorContext areaLoadEditorContext;
        private readonly Gui.Wall.Selection.IValidatable validatable;
        private MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel propertiesEditor;
        private readonly SlabTools.ToolbarControl toolbar;
        private readonly DisplayOptionsPopupViewModel displayOptionsPopup;
        private readonly Telerik.Windows.Controls.DelegateCommand goToNextCategoryCommand;
        private readonly Telerik.Windows.Controls.DelegateCommand goToPreviousCategoryCommand;
        public PlatesScopeViewModel(System.Lazy<PlatesView> view, EditorServices.IServiceContainer services, SlabTools.ToolbarControl toolbar, AreaLoadEditorContext areaLoadEditorContext, Gui.Wall.Selection.IValidatable validatable, DisplayOptionsViewModelFactory2 displayOptionsFactory) : base(view, services)
        {
            this.toolbar = toolbar;
            this.areaLoadEditorContext = areaLoadEditorContext;
            this.validatable = validatable;
            displayOptionsPopup = displayOptionsFactory.Create(MeldaZa.Products.Wall.ViewModels.DisplayOptions.ScopeType.Plates);
            goToPreviousCategoryCommand = new Telerik.Windows.Controls.DelegateCommand(GoToPreviousCategory, CanGoToPreviousCategory);
            goToNextCategoryCommand = new Telerik.Windows.Controls.DelegateCommand(GoToNextCategory, CanGoToNextCategory);
            // Activating any toolbar tool first closes the pending edit in the view.
            Toolbar.ToolActivated += OnToolActivated;
        }
        public SlabTools.ToolbarControl Toolbar => toolbar;
        public DisplayOptionsPopupViewModel DisplayOptionsPopup => displayOptionsPopup;
        public Telerik.Windows.Controls.DelegateCommand GoToNextCategoryCommand => goToNextCategoryCommand;
        public Telerik.Windows.Controls.DelegateCommand GoToPreviousCategoryCommand => goToPreviousCategoryCommand;
        public bool ShowSlabLabels
        {
            // Every read and write goes through the active viewport's render options, so the value
            // follows whichever viewport is active.
            get => ViewportRenderOptions.ShowPlateLabels;
            set
            {
                if (ViewportRenderOptions.ShowPlateLabels != value)
                {
                    ViewportRenderOptions.ShowPlateLabels = value;
                    RefreshLabels();
                    RaisePropertyChanged(nameof(ShowSlabLabels));
                }
            }
        }
        public ObservableCollection<ComboItem<TextCategory>> SlabTextCategories {
            // Static collection on WallRenderOptions, shared by every instance; the category
            // commands index into it.
            get => MeldaZa.CoreAssets.Wall.Core.Rendering.Core.WallRenderOptions.PlateTextCategories;
        }
        public TextCategory SelectedSlabTextCategory
        {
            get => ViewportRenderOptions.SelectedPlateTextCategory;
            set
            {
                if (ViewportRenderOptions.SelectedPlateTextCategory != value)
                {
                    ViewportRenderOptions.SelectedPlateTextCategory = value;
                    RefreshLabels();
                    RaisePropertyChanged(nameof(SelectedSlabTextCategory));
                }
            }
        }

        public MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel PropertiesEditor
        {
            get => propertiesEditor;
            private set
            {
                if (propertiesEditor != value)
                {
                    propertiesEditor = value;
                    RaisePropertyChanged(nameof(PropertiesEditor));
                }
            }
        }

        /// <summary>
        /// Casts rather than tests the type, so callers need the active viewport to be an
        /// IModelEditorViewport; otherwise the cast throws InvalidCastException.
        /// </summary>
        private WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)Services.Viewports.ActiveViewport).EditorContext.RenderOptions;

        public override void OnActivated()
        {
            // This must come first: PropertiesEditor is assigned only in OnViewInitialized, so it
            // stays null until the view has been initialized.
            EnsureViewCreated();
            Toolbar.OnActivated();
            PropertiesEditor.Activate();
            OnViewReady();
            RefreshAllProperties();
            SetActiveViewportRegularDisplay();
            ResetActiveEditorActionMode();
            // The Plates display options are applied to the active viewport last, after the view
            // and editor state have been refreshed.
            DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, Services.Renderer, MeldaZa.Products.Wall.ViewModels.DisplayOptions.ScopeType.Plates, true);
        }

        public override void OnDeactivated()
        {
            // The pending edit is closed before the toolbar and properties editor are deactivated.
            Services.MouseAndKeyboard.CommitOrCancelEdition(View, true);
            EnsureViewCreated();
            Toolbar.OnDeactivated();
            PropertiesEditor.Deactivate();
        }

        public void RefreshToolbar() => Toolbar.ActivateTool(Toolbar.ActiveTool);
        protected override void OnViewReady()
        {
            base.OnViewReady();
            // The command states depend on the selected category, so they are re-evaluated
            // whenever the view is reported ready.
            GoToNextCategoryCommand.InvalidateCanExecute();
            GoToPreviousCategoryCommand.InvalidateCanExecute();
        }
        protected override void OnViewInitialized(PlatesView view)
        {
            base.OnViewInitialized(view);
            // Built from the view's own properties editor control, so it cannot exist before the
            // view does.
            PropertiesEditor = new PlatePropertiesEditorViewModel(Services, areaLoadEditorContext, validatable, View.PropertiesEditor);
        }
        private void OnToolActivated(object sender, ToolActivatedEventArgs e)
        {
            CommitPendingEdit();
        }
        private bool CanGoToPreviousCategory(object parameter)
        {
            // Finds the position of the selected category. First throws InvalidOperationException
            // if no item's Value matches. With three categories and index 0 selected, Previous is
            // disabled and Next is enabled, since 0 is less than 2.
            var currentIndex = SlabTextCategories.IndexOf(SlabTextCategories.First((x) => x.Value == SelectedSlabTextCategory));
            return currentIndex > 0;
        }
        private void GoToPreviousCategory(object parameter)
        {
            var currentIndex = SlabTextCategories.IndexOf(SlabTextCategories.First((x) => x.Value == SelectedSlabTextCategory));
            // The bound is checked again because Execute can be called without a prior CanExecute.
            if (currentIndex > 0)
            {
                SelectedSlabTextCategory = SlabTextCategories[currentIndex - 1].Value;
            }
        }
        private bool CanGoToNextCategory(object parameter)
        {
            var currentIndex = SlabTextCategories.IndexOf(SlabTextCategories.First((x) => x.Value == SelectedSlabTextCategory));
            return currentIndex < SlabTextCategories.Count - 1;
        }
        private void GoToNextCategory(object parameter)
        {
            var currentIndex = SlabTextCategories.IndexOf(SlabTextCategories.First((x) => x.Value == SelectedSlabTextCategory));
            if (currentIndex < SlabTextCategories.Count - 1)
            {
                // The setter calls RefreshLabels, which re-renders the viewport and re-evaluates
                // both commands, so a step to the last index disables Next.
                SelectedSlabTextCategory = SlabTextCategories[currentIndex + 1].Value;
            }
        }
        private void RefreshLabels()
        {
            // Only model editor viewports are redrawn, by updating all content and then
            // invalidating the editor. The command refresh below runs in every case.
            if (Services.Viewports.ActiveViewport is IModelEditorViewport modelEditorViewport)
            {
                modelEditorViewport.Renderer.UpdateAll();
                modelEditorViewport.Renderer.InvalidateEditor();
            }
            OnViewReady();
        }
    }
}
