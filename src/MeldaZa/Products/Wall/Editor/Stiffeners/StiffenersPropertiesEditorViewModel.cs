using System.Linq;
using App.Diagrams;
using App.Restraints.Editors;
using LinearLoadEditing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using Services2;
using StiffenerEditing;

namespace MeldaZa.Products.Wall.Editor.Stiffeners
{
    /// <summary>
    /// The stiffener properties panel: edits the stiffener definition the stiffener tools place
    /// (or, in select mode, the one of the selected stiffeners) through a StiffenerDefinitionEditor
    /// form; each valid edit is published on the message bus as the stiffener material.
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
        /// material through the message bus.
        /// </summary>
        public StiffenerDefinitionModel TempStiffener
        {
            get => tempStiffener;
            set
            {
                if (SetProperty(ref tempStiffener, value) && value != null)
                {
                    Services.MessageBus.AssignMaterialToStiffeners(value, SectionTypeExt);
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
        /// Picks the edited definition (the first of the project, or a default one) when none is
        /// selected yet, and loads it into the form.
        /// </summary>
        public void Activate()
        {
            IsActive = true;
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
