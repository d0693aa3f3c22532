/*
 * Base class for editor scopes that tracks whether the scope is active, whether selection mode is
 * on and whether that mode may be entered or left, raising change notifications for each. Derived
 * scopes supply the panel view. Expanding and collapsing walk that view's RadTreeView and
 * RadExpander descendants, and do nothing beyond calling the hooks until the view has been
 * created. Here Activate and Deactivate only set IsActive, so overrides that call the base keep
 * that flag in step. Viewport titles are built from localized strings plus the viewport's current
 * length unit.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Viewports.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using App.Diagrams;
using EditorSupport;
using ExecuteScopeBindings;
using EditorContracts;
using WallInfrastructure;

using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Core
{
    internal abstract class EditorScope : NotifyPropertyChangedObjectBase, IEditorScope
    {
        private bool __isselectionmodeenabled;
        private bool __isactive;
        private readonly string __basetitle;
        private readonly IPanelViewModel __panelviewmodel;
        private readonly IWallProjectContext __project;
        private readonly IPanelView __toolbarview;
        private bool __canenterselectionmode = true;
        private bool __canleaveselectionmode = true;
        /// <summary>
        /// Stays true unless a derived class overrides AffectsCurrentDisplay.
        /// </summary>
        private readonly bool __affectscurrentdisplay = true;
        protected EditorScope(string baseTitle, IWallProjectContext project)
        {
            __basetitle = baseTitle;
            __project = project;
        }
        public string BaseTitle => __basetitle;
        public virtual IPanelViewModel PanelViewModel => __panelviewmodel;
        public IWallProjectContext Project => __project;
        public virtual bool AffectsCurrentDisplay => __affectscurrentdisplay;
        /// <summary>
        /// Gets or sets whether the scope's selection mode is enabled.
        /// </summary>
        public bool IsSelectionModeEnabled
        {
            get => __isselectionmodeenabled;
            set
            {
                if (__isselectionmodeenabled != value)
                {
                    // The field is written before OnSelectionModeChanged runs, so overrides see
                    // the new value, and listeners are notified only after the hook returns.
                    __isselectionmodeenabled = value;
                    OnSelectionModeChanged();
                    RaisePropertyChanged(nameof(IsSelectionModeEnabled));
                }
            }
        }

        /// <summary>
        /// Gets <see cref="bool"/> value indicating whether the scope can both enter
        /// (<see cref="CanEnterSelectionMode"/>) and leave (<see cref="CanLeaveSelectionMode"/>) selection mode.
        /// </summary>
        public bool CanToggleSelectionMode => CanLeaveSelectionMode && CanEnterSelectionMode;


        public bool CanEnterSelectionMode
        {
            get => __canenterselectionmode;
            protected set
            {
                if (__canenterselectionmode != value)
                {
                    __canenterselectionmode = value;
                    RaisePropertyChanged(nameof(CanEnterSelectionMode));
                    // CanToggleSelectionMode is derived from this flag and has no setter of its
                    // own, so its change is announced here as well.
                    RaisePropertyChanged(nameof(CanToggleSelectionMode));
                }
            }
        }

        public bool CanLeaveSelectionMode
        {
            get => __canleaveselectionmode;
            protected set
            {
                if (__canleaveselectionmode != value)
                {
                    __canleaveselectionmode = value;
                    RaisePropertyChanged(nameof(CanLeaveSelectionMode));
                    // Same as above: a change to either flag can change CanToggleSelectionMode.
                    RaisePropertyChanged(nameof(CanToggleSelectionMode));
                }
            }
        }

        public bool IsActive
        {
            get => __isactive;

            private set
            {
                if (__isactive != value)
                {
                    __isactive = value;
                    RaisePropertyChanged(nameof(IsActive));
                }
            }
        }

        public abstract IPanelView PanelView { get; }
        public abstract bool IsPanelViewCreated { get; }
        public virtual IPanelView ToolBarView => __toolbarview;

        public void ExpandPanelItems()
        {
            // The hook runs first, so a derived scope can prepare its content before the trees and
            // expanders are collected.
            OnExpandingPanels();
            var trees = GetTreeViews();
            trees.ForEach(x => x.ExpandAll());
            var expanders = GetExpanders();
            expanders.ForEach(x => x.IsExpanded = true);
        }
        public virtual void ExpandPanels() => ExpandPanelItems();
        public void CollapsePanelItems()
        {
            OnCollapsingPanels();
            var trees = GetTreeViews();
            trees.ForEach(x => x.CollapseAll());
            var expanders = GetExpanders();
            expanders.ForEach(x => x.IsExpanded = false);
        }

        public virtual string GetViewportTitle(IViewport viewport)
        {
            // Model editor viewports get a title that depends on their active scope. Any other
            // viewport falls through to the plain model view title with the length unit.
            if (viewport is IModelEditorViewport renderOnly)
            {
                // This is an exact type match, so a subclass of ExecuteScope2 takes the load-case
                // branch instead.
                if (renderOnly.ScopeSettings.ActiveScope.GetType() == typeof(ExecuteScope2))
                {
                    return CoreAssets.Localizer.Strings.StringSolveMesh ?? "";
                }
                else
                {
                    // The load case is matched by comparing its Case text with the point-load
                    // colour filter in the viewport's render options. If nothing matches, the
                    // null-conditional below yields null and the parentheses in the title show no
                    // load case name.
                    LoadCaseDefinitionModel loadCaseDefinitionModel = Project.Model.LoadCaseDefinitions.FirstOrDefault((LoadCaseDefinitionModel lc) => string.Equals(lc.Case, renderOnly.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter));
                    return CoreAssets.Localizer.Strings.StringModelView + " (" + CoreAssets.Localizer.Strings.StringLoadCase_CAMEL + ": " + loadCaseDefinitionModel?.DisplayValueForDiagrams + ") " + ResultsPanels.UnitSystemHelper.GetCurrentLengthUnit(viewport);
                }
            }
            return CoreAssets.Localizer.Strings.StringModelView + " " + ResultsPanels.UnitSystemHelper.GetCurrentLengthUnit(viewport);
        }
        /// <summary>
        /// IsActive has a private setter, so these two methods are the only way derived scopes
        /// change it.
        /// </summary>
        public virtual void Activate(ScopeActivationParameters parameters) => IsActive = true;
        public virtual void Deactivate(ScopeActivationParameters parameters) => IsActive = false;

        public virtual bool CanActivate(ScopeActivationParameters parameters) => true;
        public virtual bool CanDeactivate(ScopeActivationParameters parameters) => true;

        protected virtual void OnSelectionModeChanged() { }

        protected virtual void OnExpandingPanels() { }
        protected virtual void OnCollapsingPanels() { }
        protected virtual List<RadExpander> GetExpanders() 
            => IsPanelViewCreated ? ((DependencyObject)PanelView).ChildrenOfType<RadExpander>().ToList() : new List<RadExpander>();
        protected virtual List<RadTreeView> GetTreeViews() => IsPanelViewCreated ? ((DependencyObject)PanelView).ChildrenOfType<RadTreeView>().ToList() : new List<RadTreeView>();
    }
}
