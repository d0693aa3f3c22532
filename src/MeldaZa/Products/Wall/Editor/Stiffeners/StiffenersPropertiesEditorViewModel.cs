using System.Collections.Generic;
using System.Linq;
using App.Diagrams;
using App.Restraints.Editors;
using LinearLoadEditing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using EditorServices;
using StiffenerEditing;

namespace MeldaZa.Products.Wall.Editor.Stiffeners
{
    /// <summary>
    /// The stiffener properties panel: edits the stiffener definition the stiffener tools place
    /// (or, in select mode, the one of the selected stiffeners) through a StiffenerDefinitionEditor
    /// form; each valid edit is published on the message bus as the stiffener material, or in
    /// select mode given to the selected stiffeners as one undoable model change.
    /// </summary>
    internal sealed class StiffenersPropertiesEditorViewModel : EditorViewModelBase
    {
        private readonly IPropertiesEditor view;
        private StiffenerDefinitionEditor stiffenerForm;
        private StiffenerDefinitionModel selectedItem;
        private StiffenerDefinitionModel tempStiffener;
        private bool isNullStiffener;

        public StiffenersPropertiesEditorViewModel(IServiceContainer services, IPropertiesEditor view, bool isInSelectMode, ILinearLoadValidatable linearLoadContext, IRestraintModelWriter restraintsEditor)
            : base(services, view)
        {
            this.view = view;
            IsInSelectMode = isInSelectMode;
            LinearLoadContext = linearLoadContext;
            RestraintsEditor = restraintsEditor;
            Services.MessageBus.EditorStiffenersSelectionChanged += (sender, e) => LoadSelectedStiffenersDefinition();
        }

        public ILinearLoadValidatable LinearLoadContext { get; }

        public IRestraintModelWriter RestraintsEditor { get; }

        /// <summary>
        /// The form of the edited definition; built on the first activation.
        /// </summary>
        public StiffenerDefinitionEditor StiffenerForm => stiffenerForm;

        public StiffenerDefinitionModel SelectedItem
        {
            get => selectedItem;
            set
            {
                if (SetProperty(ref selectedItem, value) && value != null)
                {
                    stiffenerForm?.LoadData();
                }
            }
        }

        /// <summary>
        /// The definition as last edited in the form; a new value is assigned as the stiffener
        /// material through the message bus, or in select mode to the selected stiffeners.
        /// </summary>
        public StiffenerDefinitionModel TempStiffener
        {
            get => tempStiffener;
            set
            {
                if (SetProperty(ref tempStiffener, value) && value != null)
                {
                    if (IsInSelectMode)
                    {
                        AssignToSelectedStiffeners(value);
                    }
                    else
                    {
                        Services.MessageBus.AssignMaterialToStiffeners(value, SectionTypeExt);
                    }
                }
            }
        }

        /// <summary>
        /// True while the null-stiffener tool is active: its stiffeners carry no section.
        /// </summary>
        public bool IsNullStiffener
        {
            get => isNullStiffener;
            private set => SetProperty(ref isNullStiffener, value);
        }

        private StiffenerSectionTypeExt SectionTypeExt =>
            IsNullStiffener ? StiffenerSectionTypeExt.Null
            : (tempStiffener ?? selectedItem)?.SectionType == StiffenerSectionType.Round ? StiffenerSectionTypeExt.Round
            : StiffenerSectionTypeExt.Rectangle;

        /// <summary>
        /// Picks the edited definition (the selected stiffeners' one in select mode, else the first
        /// of the project, or a default one) when none is selected yet, and loads it into the form.
        /// </summary>
        public void Activate()
        {
            IsActive = true;
            LoadSelectedStiffenersDefinition();
            if (SelectedItem == null)
            {
                SelectedItem = Project.Model?.StiffenerDefinitions.FirstOrDefault()
                    ?? new StiffenerDefinitionModel(Services.DefaultDefinitions.CreateStiffenerDefinition());
            }

            if (stiffenerForm == null)
            {
                stiffenerForm = new StiffenerDefinitionEditor(this, view, SelectedItem);
                RaisePropertyChanged(nameof(StiffenerForm));
            }
            else
            {
                stiffenerForm.LoadData();
            }

            // The stiffener tool places the published definition, so it gets the shown one before
            // any edit.
            Services.MessageBus.AssignMaterialToStiffeners(tempStiffener ?? SelectedItem, SectionTypeExt);
        }

        public void Deactivate()
        {
            IsActive = false;
        }

        /// <summary>
        /// The selected linear objects that are stiffeners (select mode).
        /// </summary>
        private List<LinearObjectModel> SelectedStiffeners =>
            Services.Viewports.ActiveEditor?.EditorContext.Selection.LinearObjects.SelectedObjects
                .Where(item => item.LinearObjectAssignments.StiffenerDefinition != null).ToList() ?? new List<LinearObjectModel>();

        /// <summary>
        /// In select mode the form shows the definition of the first selected stiffener.
        /// </summary>
        private void LoadSelectedStiffenersDefinition()
        {
            var definition = IsInSelectMode && IsActive ? SelectedStiffeners.FirstOrDefault()?.LinearObjectAssignments.StiffenerDefinition : null;
            if (definition != null)
            {
                SelectedItem = definition;
            }
        }

        /// <summary>
        /// Gives the selected stiffeners the edited definition as one undoable model change.
        /// </summary>
        private void AssignToSelectedStiffeners(StiffenerDefinitionModel definition)
        {
            var stiffeners = SelectedStiffeners;
            if (stiffeners.Count == 0)
            {
                return;
            }

            StiffenerDefinitionModel assigned = null;
            if (Services.Editor.RunUndoableAction(() => assigned = WallModelHelper.AssignStiffenerDefinition(Project.Model, stiffeners, definition)))
            {
                SelectedItem = assigned;
                Services.Renderer.StiffenersRenderer.Refresh();
            }
        }

        public void SubscribeComboBoxes()
        {
            view.SubscribeComboBoxes();
        }

        public void ShowSolidStiffenerProperties()
        {
            IsNullStiffener = false;
        }

        public void ShowNullStiffenerProperties()
        {
            IsNullStiffener = true;
        }
    }
}
