/*
 * Drives the stiffener editing scope by tying together a tool toolbar, a properties editor, a
 * display-options popup and two commands that step through stiffener text categories. The label
 * visibility and selected text category are read from and written to the active viewport's render
 * options, and every change there redraws the viewport and re-evaluates the stepping commands.
 * PropertiesEditor is only created in OnViewInitialized, so activation and deactivation call
 * EnsureViewCreated before touching it. Choosing a tool on the toolbar commits any pending edit,
 * records the tool on the viewport and switches the properties panel to match.
 */
using EditorContracts;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using App.Diagrams;
using App.Restraints.Editors;
using LinearLoadEditing;
using Palettes;
using EditorServices;
using StiffenerTools;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Stiffeners;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports.API;
using Telerik.Windows.Controls;
using Wall.Editor.DisplayOptions;

namespace StiffenerEditing
{
    internal sealed class StiffenerEditorViewModel : ScopeBase<IStiffenerEditorView>, IStiffenerEditorViewModel
    {
        private readonly IRestraintModel restraintModel;
        private readonly ILinearLoadValidatable linearLoadValidatable;
        private StiffenersPropertiesEditorViewModel propertiesEditor;
        private readonly StiffenerToolViewModel toolbar;
        private readonly DisplayOptionsPopupViewModel displayOptionsPopup;
        private readonly DelegateCommand goToNextCategoryCommand;
        private readonly DelegateCommand goToPreviousCategoryCommand;
        /// <summary>
        /// The category list that the stepping commands walk by index, in the order held by
        /// WallRenderOptions.StiffenerTextCategories.
        /// </summary>
        private readonly ObservableCollection<ComboItem<TextCategory>> stiffenerTextCategories = WallRenderOptions.StiffenerTextCategories;

        public StiffenerEditorViewModel(Lazy<IStiffenerEditorView> view, IServiceContainer services, IRestraintModel restraintModel, ILinearLoadValidatable linearLoadValidatable, StiffenerToolViewModel toolbar, DisplayOptionsViewModelFactory2 displayOptionsFactory)
            : base(view, services)
        {
            this.toolbar = toolbar;
            this.restraintModel = restraintModel;
            this.linearLoadValidatable = linearLoadValidatable;
            // The can-execute predicates are only re-run when InvalidateCanExecute is called,
            // which happens in OnViewReady.
            goToPreviousCategoryCommand = new DelegateCommand(GoToPreviousCategory, CanGoToPreviousCategory);
            goToNextCategoryCommand = new DelegateCommand(GoToNextCategory, CanGoToNextCategory);
            // Routes the toolbar's activation command to ActivateStiffenerTool, which handles tool
            // switching and the properties panel.
            Toolbar.ActivateStiffenerToolCommand.SetCommand(ActivateStiffenerTool);
            displayOptionsPopup = displayOptionsFactory.Create(ScopeType.Stiffeners);
            // Switching tools commits any pending edit first, so an edit is not carried over into
            // the newly chosen tool.
            Toolbar.ToolActivated += OnToolActivated;
        }

        public StiffenerToolViewModel Toolbar
        {
            get { return toolbar; }
        }

        public DisplayOptionsPopupViewModel DisplayOptionsPopup
        {
            get { return displayOptionsPopup; }
        }

        public DelegateCommand GoToNextCategoryCommand
        {
            get { return goToNextCategoryCommand; }
        }

        public DelegateCommand GoToPreviousCategoryCommand
        {
            get { return goToPreviousCategoryCommand; }
        }

        public ObservableCollection<ComboItem<TextCategory>> StiffenerTextCategories
        {
            get { return stiffenerTextCategories; }
        }

        public StiffenersPropertiesEditorViewModel PropertiesEditor
        {
            get { return propertiesEditor; }
            set { SetProperty(ref propertiesEditor, value, "PropertiesEditor"); }
        }

        public bool ShowStiffenerLabels
        {
            get { return ViewportRenderOptions.ShowStiffenerLabels; }
            set
            {
                // Only an actual change triggers a redraw and a change notification, so rebinding
                // the same value costs nothing.
                if (ViewportRenderOptions.ShowStiffenerLabels != value)
                {
                    ViewportRenderOptions.ShowStiffenerLabels = value;
                    RedrawViewport();
                    RaisePropertyChanged("ShowStiffenerLabels");
                }
            }
        }

        public TextCategory SelectedStiffenerTextCategory
        {
            get { return ViewportRenderOptions.SelectedStiffenerTextCategory; }
            set
            {
                if (ViewportRenderOptions.SelectedStiffenerTextCategory != value)
                {
                    ViewportRenderOptions.SelectedStiffenerTextCategory = value;
                    RedrawViewport();
                    RaisePropertyChanged("SelectedStiffenerTextCategory");
                }
            }
        }

        /// <summary>
        /// Assumes the active viewport is an IModelEditorViewport; this direct cast differs from
        /// the tolerant 'as' check in RedrawViewport.
        /// </summary>
        private WallRenderOptions ViewportRenderOptions
        {
            get { return ((IModelEditorViewport)Services.Viewports.ActiveViewport).EditorContext.RenderOptions; }
        }

        /// <summary>
        /// The order matters: the view and PropertiesEditor must exist before they are activated,
        /// and the scope display options are applied last onto the viewport's render options.
        /// </summary>
        public override void OnActivated()
        {
            EnsureViewCreated();
            PropertiesEditor.Activate();
            Toolbar.OnActivated();
            OnViewReady();
            RefreshAllProperties();
            SetActiveViewportRegularDisplay();
            ResetActiveEditorActionMode();
            DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, Services.Renderer, ScopeType.Stiffeners, true);
        }

        public override void OnDeactivated()
        {
            // Any in-progress mouse or keyboard edit is committed or cancelled before the toolbar
            // and properties editor are deactivated.
            Services.MouseAndKeyboard.CommitOrCancelEdition(View, true);
            EnsureViewCreated();
            Toolbar.OnDeactivated();
            PropertiesEditor.Deactivate();
        }

        protected override void OnViewInitialized(IStiffenerEditorView view)
        {
            base.OnViewInitialized(view);
            // This is the only place PropertiesEditor is assigned, so it stays null until the view
            // has been initialized.
            PropertiesEditor = new StiffenersPropertiesEditorViewModel(Services, view.PropertiesEditor, false, linearLoadValidatable, restraintModel);
        }

        public void RefreshToolbar()
        {
            Toolbar.Refresh();
        }

        protected override void OnViewReady()
        {
            base.OnViewReady();
            GoToNextCategoryCommand.InvalidateCanExecute();
            GoToPreviousCategoryCommand.InvalidateCanExecute();
        }

        private void OnToolActivated(object sender, ToolActivatedEventArgs e)
        {
            CommitPendingEdit();
        }

        private int SelectedCategoryIndex()
        {
            // Finds the position of the current category in the list; First throws if the selected
            // category is not present in StiffenerTextCategories.
            return StiffenerTextCategories.IndexOf(StiffenerTextCategories.First(c => c.Value == SelectedStiffenerTextCategory));
        }

        private void GoToNextCategory(object parameter)
        {
            int index = SelectedCategoryIndex();
            // With categories [A, B, C] and B selected, the index is 1, and since 1 < 2 the
            // selection moves to C; at C (index 2) nothing happens.
            if (index < StiffenerTextCategories.Count - 1)
            {
                SelectedStiffenerTextCategory = StiffenerTextCategories[index + 1].Value;
            }
        }

        private bool CanGoToNextCategory(object parameter)
        {
            int index = SelectedCategoryIndex();
            return index < StiffenerTextCategories.Count - 1;
        }

        private void GoToPreviousCategory(object parameter)
        {
            int index = SelectedCategoryIndex();
            // Stepping back stops at index 0, matching CanGoToPreviousCategory, so the first
            // category has no predecessor.
            if (index > 0)
            {
                SelectedStiffenerTextCategory = StiffenerTextCategories[index - 1].Value;
            }
        }

        private bool CanGoToPreviousCategory(object parameter)
        {
            int index = SelectedCategoryIndex();
            return index > 0;
        }

        private void RedrawViewport()
        {
            IModelEditorViewport viewport = Services.Viewports.ActiveViewport as IModelEditorViewport;
            if (viewport != null)
            {
                viewport.Renderer.RenderView(true);
                viewport.Renderer.InvalidateEditor();
            }
            // Re-running OnViewReady after the redraw refreshes the next and previous commands, so
            // their enabled state follows the newly selected category.
            OnViewReady();
        }

        private void ActivateStiffenerTool(object parameter)
        {
            ToolWrapper tool = parameter as ToolWrapper;
            // Does nothing if the parameter is not a ToolWrapper or is already the active tool.
            if (parameter != Toolbar.ActiveTool && tool != null)
            {
                Toolbar.ActivateTool(tool);
                if (Services.Viewports.ActiveViewport != null)
                {
                    // Records the tool in the active viewport's scope settings as the last
                    // stiffener tool used there.
                    Services.Viewports.ActiveViewport.ScopeSettings.LastActiveStiffenersTool = tool;
                }
                // The solid and null stiffener tools each switch the properties panel to their own
                // view; any other tool leaves the panel unchanged.
                if (tool == Toolbar.SolidStiffenerToolWrapper)
                {
                    PropertiesEditor.ShowSolidStiffenerProperties();
                    return;
                }
                if (tool == Toolbar.NullStiffenerToolWrapper)
                {
                    PropertiesEditor.ShowNullStiffenerProperties();
                }
            }
        }
    }
}
