/*
 * Drives the plate properties panel in two modes, chosen by IsInSelectMode. In select mode it
 * edits the slab shapes currently selected in the active editor: their definition, solid or
 * opening type, and position and size. In creation mode it only picks a plate definition and type,
 * then broadcasts them through the message bus. The constructor subscribes to viewport, model,
 * selection, definition and undo events, and most handlers do nothing until Activate sets
 * IsActive. Two nested scope trackers coordinate the work: one suppresses side effects while
 * fields are being refilled from the model, and the other blocks refreshing position and size
 * while this class itself is changing geometry. Activate must run first, because it creates the
 * two area-load sub-editors that SlabType and Deactivate use.
 */
using App.AreaLoadEditing;
using App.Diagrams;
using CoreUtilities;
using CustomEntities;
using EditorSupport;
using Gui.Wall.Selection;
using Fclp.Internals.Extensions;
using LinearAreaLoads;
using MathHelpers;
using PlateEditing;
using SchemaAndOptions;
using SelectScopeViewModels;
using EditorServices;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Core;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Viewports.API;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Telerik.Windows.Controls;
using PolygonType = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.PolygonType;

namespace MeldaZa.Products.Wall.Editor.Plates
{
    internal sealed class PlatePropertiesEditorViewModel : EditorViewModelBase
    {
        #region Fields

        /// <summary>
        /// While any scope is open, the SlabType setter neither changes shapes nor rebuilds the
        /// temporary slab, and _RefreshSelectedSlab does nothing. Scopes nest, so a helper that
        /// enters again inside an outer scope does not end the suppression when it leaves.
        /// </summary>
        private readonly NestedScopeTracker m_NotifyChangeDisabler = new NestedScopeTracker();
        /// <summary>
        /// Held while _RefreshSelectedSlab writes geometry inside an undoable action. During that
        /// time _UpdatePositionAndSize returns at once, so undo-manager notifications raised by the
        /// edit do not overwrite the values being applied.
        /// </summary>
        private readonly NestedScopeTracker m_ModificationLockActiveTracker = new NestedScopeTracker();

        private readonly IValidatable m_LinearAreaLoadContext;
        private readonly AreaLoadEditorContext m_UniformAreaLoadContext;
        private readonly PlateEditorView m_View;

        /// <summary>
        /// Shown in the combo box when Opening is chosen. _UpdateDefinitionState compares
        /// m_FilterText with this exact string to restore the Opening type after the definition
        /// list is rebuilt.
        /// </summary>
        private readonly string NewItemPlaceholderString = "- " + CoreAssets.Localizer.Strings.StringOpening_LOWER + " -";

        private string m_EmptyComboBoxText;

        /// <summary>
        /// True only while _UpdateDefinitionState reselects a definition, so that
        /// _OnSelectionChanged ignores combo notifications caused by that repopulation.
        /// </summary>
        private bool m_IsChangingFromElsewhere;
        private bool m_PropertiesExpanderVisibility = true;
        private bool m_SlabCreationExpanderVisibility = true;
        private bool m_ThicknessControlsVisibility = true;
        /// <summary>
        /// True while _UpdateStateWithSelectedSlabs runs; _UpdateSlabForm then skips the full
        /// redraw.
        /// </summary>
        private bool m_IsSelectionChanging;

        private PlateDefinitionModel m_SlabDefinition;
        /// <summary>
        /// A definition built from the default definitions and not necessarily stored in the model.
        /// Assigning it through TempSlab either selects a matching model definition or gives it a
        /// new label and adds it to the combo list.
        /// </summary>
        private PlateDefinitionModel m_TempSlab;
        private PlateDefinitionEditor m_SlabFormViewModel;
        /// <summary>
        /// The label remembered for the combo box. It holds NewItemPlaceholderString while Opening
        /// is chosen and is reset to null by non-undo model changes. _UpdateDefinitionState uses it
        /// to reselect by label when the previous item is gone.
        /// </summary>
        private string m_FilterText;
        /// <summary>
        /// Backs the SlabType property.
        /// </summary>
        private ShapeType m_AreaLoadType;
        private bool m_PositionAndSizeExpanderVisibility;
        private bool m_LoadsExpanderVisibility;
        private bool m_AreAnySlabsSelected;
        private bool m_IsSlabDefinitionChanging;
        private bool m_IsSlabCircular;

        private double m_PositionX;
        private double m_PositionY;
        private double m_DimensionX;
        private double m_DimensionY;

        private LinearAreaLoadPropertiesEditor2 m_LinearAreaLoadPropertiesEditor;
        private UniformAreaLoadViewModel m_UniformAreaLoadPropertiesEditor;

        private readonly DelegateCommand m_GoToTheSlabDefinitionCommand;
        private readonly DelegateCommand m_GoToTheCrackingCoefficientDefinitionCommand;
        private readonly DelegateCommand m_GoToTheConcreteDefinitionCommand;
        private readonly DelegateCommand m_GoToTheReinforcementDefinitionCommand;
        private readonly DelegateCommand m_GoToTheDesignParamDefinitionCommand;
        private readonly DelegateCommand m_SelectionChangedCommand;
        /// <summary>
        /// Items for the type combo box, listed as Opening first and then Solid.
        /// </summary>
        private readonly ObservableCollection<ComboItem<ShapeType>> m_SlabTypes = new ObservableCollection<ComboItem<ShapeType>>()
        {
            new ComboItem<ShapeType>(ShapeType.Opening, CoreAssets.Localizer.Strings.StringOpening),
            new ComboItem<ShapeType>(ShapeType.Solid, CoreAssets.Localizer.Strings.StringSolid)
        };

        /// <summary>
        /// Mirrors Project.Model.PlateDefinitions, and may also hold a temporary definition added
        /// by _UpdateSlabDefinition that the model does not contain yet.
        /// </summary>
        private readonly ObservableCollection<PlateDefinitionModel> m_SlabDefinitions = 
            new ObservableCollection<PlateDefinitionModel>();
        #endregion
        /// <summary>
        /// Stores the load contexts and the view, then subscribes to the shared services. Every
        /// handler except Project_ModelChanged checks IsActive first; that handler resets the
        /// selected definition and type even while the panel is inactive.
        /// </summary>
        public PlatePropertiesEditorViewModel(IServiceContainer services, AreaLoadEditorContext areaLoadEditorContext,
                                              IValidatable linearAreaLoadEditorContext, PlateEditorView view)
            : base(services, view)
        {
            m_UniformAreaLoadContext = areaLoadEditorContext;
            m_LinearAreaLoadContext = linearAreaLoadEditorContext;
            m_View = view;

            m_GoToTheSlabDefinitionCommand = new DelegateCommand(_OnGoToTheSlabDefinition);
            m_GoToTheCrackingCoefficientDefinitionCommand = new DelegateCommand(_OnGoToTheCrackingCoefficientDefinition);
            m_GoToTheConcreteDefinitionCommand = new DelegateCommand(_OnGoToTheConcreteDefinition);
            m_GoToTheReinforcementDefinitionCommand = new DelegateCommand(_OnGoToTheReinforcementDefinition);
            m_GoToTheDesignParamDefinitionCommand = new DelegateCommand(_OnGoToTheDesignParamDefinition);
            // This is the only command with a can-execute predicate; the definition-navigation
            // commands are always enabled.
            m_SelectionChangedCommand = new DelegateCommand(_OnSelectionChanged, _CanUseSelectionChanged);

            Services.Viewports.ActiveViewportChanged += OnActiveViewportChanged;
            Project.ModelChanged += Project_ModelChanged;
            Services.MessageBus.EditorSlabsSelectionChanged += Services_EditorSlabsSelectionChanged;
            Services.MessageBus.DefinitionsChanged += _OnDefinitionsChanged;
            UndoManager.PropertyChanged += _OnUndoManagerPropertyChanged;
        }

        /// <summary>
        /// The getter reads the active editor's context on every access. The setter discards the
        /// assigned value and only raises PropertyChanged, so that bindings re-read the getter.
        /// Activate and OnActiveViewportChanged assign it for this reason.
        /// </summary>
        public EditorContext2 EditorContext
        {
            get => Services.Viewports.ActiveEditor?.EditorContext;
            set => RaisePropertyChanged();
        }
        public DelegateCommand GoToTheSlabDefinitionCommand => m_GoToTheSlabDefinitionCommand;
        public DelegateCommand GoToTheCrackingCoefficientDefinitionCommand => m_GoToTheCrackingCoefficientDefinitionCommand;
        public DelegateCommand GoToTheConcreteDefinitionCommand => m_GoToTheConcreteDefinitionCommand;
        public DelegateCommand GoToTheReinforcementDefinitionCommand => m_GoToTheReinforcementDefinitionCommand;
        public DelegateCommand GoToTheDesignParamDefinitionCommand => m_GoToTheDesignParamDefinitionCommand;
        public DelegateCommand SelectionChangedCommand => m_SelectionChangedCommand;
        public PlateDefinitionModel SelectedItem
        {
            get { return m_SlabDefinition; }
            set
            {
                if (SetProperty(ref m_SlabDefinition, value, nameof(SelectedItem)))
                {
                    // In creation mode, choosing a definition implies a solid plate. The scope
                    // keeps the SlabType setter from rebuilding the temporary slab, which would
                    // otherwise replace the definition just chosen.
                    if (SelectedItem != null && !IsInSelectMode)
                    {
                        using (m_NotifyChangeDisabler.EnterScope())
                        {
                            SlabType = ShapeType.Solid;
                        }
                    }

                    _NotifySelectedDefinitionChanged();
                    // Passing true when the selection is null removes the form; any other value
                    // gets a freshly loaded editor.
                    _UpdateSlabForm(SelectedItem == null);

                    if (IsInSelectMode == false)
                    {
                        // The label is remembered only for definitions already in the model. A
                        // temporary definition, or one with a blank label, leaves the previous
                        // filter text in place.
                        m_FilterText = Project.Model.PlateDefinitions.Contains(SelectedItem) && !string.IsNullOrWhiteSpace(SelectedItem?.Label)
                            ? SelectedItem?.Label
                            : m_FilterText;
                    }
                }
            }
        }
        /// <summary>
        /// Assigning a new instance runs _UpdateSlabDefinition, which usually ends by changing
        /// SelectedItem as well.
        /// </summary>
        public PlateDefinitionModel TempSlab
        {
            get { return m_TempSlab; }
            set
            {
                if (SetProperty(ref m_TempSlab, value, nameof(TempSlab)))
                {
                    _UpdateSlabDefinition();
                }
            }
        }
        public PlateDefinitionEditor PlateForm
        {
            get { return m_SlabFormViewModel; }
            set { SetProperty(ref m_SlabFormViewModel, value); }
        }
        public ObservableCollection<PlateDefinitionModel> SlabDefinitions
        {
            get { return m_SlabDefinitions; }
        }
        public string EmptyComboBoxText
        {
            get { return m_EmptyComboBoxText; }
            set { SetProperty(ref m_EmptyComboBoxText, value); }
        }
        public bool PropertiesExpanderVisibility
        {
            get { return m_PropertiesExpanderVisibility; }
            set { SetProperty(ref m_PropertiesExpanderVisibility, value); }
        }
        public bool SectionExpanderVisibility
        {
            get { return m_SlabCreationExpanderVisibility; }
            set { SetProperty(ref m_SlabCreationExpanderVisibility, value); }
        }
        public bool ThicknessControlsVisibility
        {
            get { return m_ThicknessControlsVisibility; }
            set { SetProperty(ref m_ThicknessControlsVisibility, value); }
        }
        public bool PositionAndSizeVisibility
        {
            get { return m_PositionAndSizeExpanderVisibility; }
            set { SetProperty(ref m_PositionAndSizeExpanderVisibility, value); }
        }
        public bool LoadsVisibility
        {
            get { return m_LoadsExpanderVisibility; }
            set { SetProperty(ref m_LoadsExpanderVisibility, value); }
        }
        public bool AreAnySlabsSelected
        {
            get { return m_AreAnySlabsSelected; }
            set { SetProperty(ref m_AreAnySlabsSelected, value); }
        }
        /// <summary>
        /// Returns early when the value does not change. When the flag turns from true to false and
        /// the selected definition is not in the model's list, that definition is given a newly
        /// generated id.
        /// </summary>
        public bool SlabDefinitionIsChangingInSelectMode
        {
            get { return m_IsSlabDefinitionChanging; }
            set
            {
                if (m_IsSlabDefinitionChanging == value)
                {
                    return;
                }

                m_IsSlabDefinitionChanging = value;

                if (!value && !Project.Model.PlateDefinitions.Contains(SelectedItem))
                {
                    SelectedItem.Guid = IdHelpers.GenerateId();
                }
            }
        }
        public ObservableCollection<ComboItem<ShapeType>> SlabTypes
        {
            get { return m_SlabTypes; }
        }
        public ShapeType SlabType
        {
            get { return m_AreaLoadType; }
            set
            {
                if (SetProperty(ref m_AreaLoadType, value, nameof(SlabType)))
                {
                    // Choosing Opening clears the definition and shows the placeholder. The flag
                    // is cleared while SelectedItem still holds the old definition, so any id
                    // regeneration in that setter applies to it.
                    if (m_AreaLoadType == ShapeType.Opening)
                    {
                        SlabDefinitionIsChangingInSelectMode = false;
                        SelectedItem = null;
                        m_FilterText = EmptyComboBoxText = NewItemPlaceholderString;
                        // Runs only for a direct user change, not while state is being refilled
                        // from the model. With shapes selected, a single undoable action turns
                        // each one into an opening, removing its definition and both kinds of area
                        // load, and then rebuilds geometry.
                        if (!m_NotifyChangeDisabler.AnyScopeActive)
                        {
                            var selectedObjects = EditorContext.Selection.Slabs.SelectedObjects;
                            if (selectedObjects.Any())
                            {
                                // As on the other edit paths, pending definition changes are
                                // applied before the undoable action opens.
                                WallModelHelper.ApplyDefinitionChanges(Project);
                                Services.Editor.RunUndoableAction(() =>
                                {
                                    selectedObjects.ForEach(_SetPlateData);
                                    Services.RenderingContext.Geometry.RebuildGeometries();
                                });
                                LinearAreaLoadPropertiesEditor.LinearAreaLoadContext.IsInSlabSelectMode = true;
                            }
                        }
                    }
                    else if (!m_NotifyChangeDisabler.AnyScopeActive)
                    {
                        // Switching back to Solid outside a suppression scope creates a fresh
                        // default temporary slab. Through TempSlab, that slab either selects an
                        // equivalent model definition or becomes a new labelled entry.
                        _RevertToTheLastNonOpeningTemporarySlab();
                    }

                    SlabCreationExpanderVisibility(m_AreaLoadType == ShapeType.Opening);

                    // Geometry is rebuilt only when slabs are selected, because the type change is
                    // visible only on those shapes.
                    if (EditorContext.Selection.Slabs.Any)
                    {
                        EditorContext.ModelContext.Geometry.RebuildGeometries();
                        Services.Renderer.UpdateAll();
                    }
                }
            }
        }

        public LinearAreaLoadPropertiesEditor2 LinearAreaLoadPropertiesEditor
        {
            get { return m_LinearAreaLoadPropertiesEditor; }
            private set { SetProperty(ref m_LinearAreaLoadPropertiesEditor, value); }
        }
        public UniformAreaLoadViewModel UniformAreaLoadPropertiesEditor
        {
            get { return m_UniformAreaLoadPropertiesEditor; }
            private set { SetProperty(ref m_UniformAreaLoadPropertiesEditor, value); }
        }

        /// <summary>
        /// The value is stored only if validation passes. A rejected value records an error under
        /// the property name and leaves the field unchanged. The geometry is touched only when the
        /// project's length comparison reports a real change, so retyping 1.0 over 1.0 does
        /// nothing.
        /// </summary>
        public double PositionX
        {
            get { return m_PositionX; }
            set
            {
                var oldValue = m_PositionX;
                if (ValidatePosition(value, nameof(PositionX))
                    && SetProperty(ref m_PositionX, value, nameof(PositionX))
                    && WallModelHelper.IsLengthChanged(Project, value, oldValue))
                {
                    _RefreshSelectedSlab();
                }
            }
        }
        /// <summary>
        /// Same rules as PositionX, applied to the Y coordinate.
        /// </summary>
        public double PositionY
        {
            get { return m_PositionY; }
            set
            {
                var oldValue = m_PositionY;
                if (ValidatePosition(value, nameof(PositionY))
                    && SetProperty(ref m_PositionY, value, nameof(PositionY))
                    && WallModelHelper.IsLengthChanged(Project, value, oldValue))
                {
                    _RefreshSelectedSlab();
                }
            }
        }
        /// <summary>
        /// For circular slabs this is the diameter: _UpdatePositionAndSize fills it with twice the
        /// radius, and _NoSlabObjectChanged halves it again.
        /// </summary>
        public double DimensionX
        {
            get { return m_DimensionX; }
            set
            {
                var oldValue = m_DimensionX;
                if (ValidateDimension(value, nameof(DimensionX))
                    && SetProperty(ref m_DimensionX, value, nameof(DimensionX))
                    && WallModelHelper.IsLengthChanged(Project, value, oldValue))
                {
                    _RefreshSelectedSlab();
                }
            }
        }
        /// <summary>
        /// Not refreshed from circular shapes, which pass no height, so it keeps its previous value
        /// while a circle is shown.
        /// </summary>
        public double DimensionY
        {
            get { return m_DimensionY; }
            set
            {
                var oldValue = m_DimensionY;
                if (ValidateDimension(value, nameof(DimensionY))
                    && SetProperty(ref m_DimensionY, value, nameof(DimensionY))
                    && WallModelHelper.IsLengthChanged(Project, value, oldValue))
                {
                    _RefreshSelectedSlab();
                }
            }
        }
        /// <summary>
        /// Raises PropertyChanged only on an actual change; the value is set only by
        /// _UpdatePositionAndSize.
        /// </summary>
        public bool IsSlabCircular
        {
            get { return m_IsSlabCircular; }

            private set
            {
                if (m_IsSlabCircular != value)
                {
                    m_IsSlabCircular = value;
                    RaisePropertyChanged();
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// Clears IsActive first so that event handlers stop reacting, detaches the
        /// selection-cleared handler, and takes both load contexts out of slab select mode.
        /// </summary>
        public void Deactivate()
        {
            IsActive = false;
            EditorContext.Selection.Slabs.ObjectsSelectionCleared -= EditorSlabs_ObjectsSelectionCleared;
            UniformAreaLoadPropertiesEditor.UniformAreaLoadContext.IsInSlabSelectMode = false;
            if (LinearAreaLoadPropertiesEditor != null)
            {
                LinearAreaLoadPropertiesEditor.LinearAreaLoadContext.IsInSlabSelectMode = false;
            }
        }
        public void Activate()
        {
            // Both load editors are created once, on first activation, and reused afterwards. They
            // are always constructed in select mode, and their contexts receive this panel's real
            // mode further down.
            if (LinearAreaLoadPropertiesEditor == null)
            {
                LinearAreaLoadPropertiesEditor =
                    new LinearAreaLoadPropertiesEditor2(Services, m_LinearAreaLoadContext, m_View.LinearAreaLoadPropertiesEditor) { IsInSelectMode = true };
            }

            if (UniformAreaLoadPropertiesEditor == null)
            {
                UniformAreaLoadPropertiesEditor =
                    new UniformAreaLoadViewModel(Services, m_UniformAreaLoadContext, m_View.UniformAreaLoadPropertiesEditor) { IsInSelectMode = true };
            }

            IsActive = true;
            EditorContext = Services.Viewports.ActiveEditor.EditorContext;
            UniformAreaLoadPropertiesEditor.Attach();
            UniformAreaLoadPropertiesEditor.UniformAreaLoadContext.IsInSlabSelectMode = IsInSelectMode;
            LinearAreaLoadPropertiesEditor.Attach();
            LinearAreaLoadPropertiesEditor.LinearAreaLoadContext.IsInSlabSelectMode = IsInSelectMode;
            // Select mode pulls all state from the current selection. Creation mode instead
            // reselects a definition from the model and shows the thickness, section and
            // properties panes.
            if (IsInSelectMode)
            {
                _UpdateStateWithSelectedSlabs(true);
            }
            else
            {
                _UpdateDefinitionState(false);
                PropertiesExpanderVisibility =
                SectionExpanderVisibility =
                ThicknessControlsVisibility = true;
            }

            SlabCreationExpanderVisibility(m_AreaLoadType == ShapeType.Opening);

            // Detaching before attaching keeps the handler attached only once, even if Activate
            // runs twice without a Deactivate in between.
            EditorContext.Selection.Slabs.ObjectsSelectionCleared -= EditorSlabs_ObjectsSelectionCleared;
            EditorContext.Selection.Slabs.ObjectsSelectionCleared += EditorSlabs_ObjectsSelectionCleared;
        }
        /// <summary>
        /// Only creation mode broadcasts the definition and type; in select mode definitions are
        /// applied directly to shapes.
        /// </summary>
        private void _NotifySelectedDefinitionChanged()
        {
            if (!IsInSelectMode)
            {
                Services.MessageBus.ApplyPlateDefinition(SelectedItem, SlabType);
            }
        }
        /// <summary>
        /// Acts only in select mode with exactly one slab selected and no suppression scope open.
        /// Inside the lock scope it runs _NoSlabObjectChanged as an undoable action, then reads
        /// position and size back from the resulting geometry into the fields.
        /// </summary>
        private void _RefreshSelectedSlab()
        {
            var slabsSelectionManager = EditorContext.Selection.Slabs;
            if (IsInSelectMode && !m_NotifyChangeDisabler.AnyScopeActive)
            {
                if (slabsSelectionManager.NoOfSelectedObjects == 1)
                {
                    if (HasErrors)
                    {
                        Services.MouseAndKeyboard.CancelEdition(m_View, true);
                    }

                    using (m_ModificationLockActiveTracker.EnterScope())
                    {
                        WallModelHelper.ApplyDefinitionChanges(Project);
                        Services.Editor.RunUndoableAction(_NoSlabObjectChanged);
                    }

                    _UpdatePositionAndSize();
                }
            }

        }
        /// <summary>
        /// Refills every field from the current slab selection inside a suppression scope, so that
        /// the setters it calls do not modify shapes.
        /// </summary>
        private void _UpdateStateWithSelectedSlabs(bool updateDefinitions = true)
        {
            // Cleared before the selection is refilled, so any id regeneration applies to the
            // definition that was selected before.
            SlabDefinitionIsChangingInSelectMode = false;
            using (m_NotifyChangeDisabler.EnterScope())
            {
                m_IsSelectionChanging = true;
                if (updateDefinitions)
                {
                    _UpdateSlabDefinitionCollection(false);
                }

                var selectedObjects = EditorContext.Selection.Slabs.SelectedObjects;
                AreAnySlabsSelected = selectedObjects.Any();
                // With nothing selected, the combo shows "--" and the type falls back to Solid.
                // The flag is reset here because the early return skips the reset at the end; the
                // using block still closes the scope.
                if (selectedObjects.Count == 0)
                {
                    SelectedItem = null;
                    EmptyComboBoxText = "--";
                    SlabType = ShapeType.Solid;
                    var onlySelected = EditorContext.Selection.State.Slabs.OnlySelected;
                    SectionExpanderVisibility = onlySelected;
                    PropertiesExpanderVisibility = onlySelected;
                    m_IsSelectionChanging = false;
                    ClearErrorsIfAny();
                    return;
                }

                // When every shape shares one label, the definition and type are read from the
                // first shape. This includes shapes that all have a null label, and in that case
                // SelectedItem can be null.
                if (_IsAllSlabsOfSingleDefinition(selectedObjects))
                {
                    SelectedItem = Project.TemporaryAssignments.GetShapePlate(selectedObjects.First());
                    SlabType = selectedObjects.First().Assignments.PlateType;
                    var isOpening = SlabType == ShapeType.Opening;
                    SectionExpanderVisibility = EditorContext.Selection.State.Slabs.OnlySelected;
                    SlabCreationExpanderVisibility(isOpening);
                    _UpdateSlabForm(SelectedItem == null);
                }
                else
                {
                    // Mixed definitions, for example labels P1, P1 and null, give two distinct
                    // values. The combo then shows "- var -" and the definition panes are hidden.
                    SelectedItem = null;
                    EmptyComboBoxText = "- var -";
                    SectionExpanderVisibility = false;
                    PropertiesExpanderVisibility = false;
                }

                // Position and size can be edited only for exactly one shape. The loads pane
                // appears only when every selected shape carries a plate label.
                PositionAndSizeVisibility = selectedObjects.Count == 1;
                LoadsVisibility = _HaveAllSelectedSlabsPlateLabel();
                _UpdatePositionAndSize();
            }

            m_IsSelectionChanging = false;
        }
        /// <summary>
        /// Writes the backing fields directly, bypassing the setters, so no geometry refresh is
        /// triggered. Errors are cleared and then validated again so that invalid values read from
        /// the model still show. A null dimensionY leaves DimensionY as it was.
        /// </summary>
        private void _SetPositionAndSize(double positionX, double positionY, double dimensionX, double? dimensionY)
        {
            ClearErrorsIfAny();
            m_PositionX = positionX;
            m_PositionY = positionY;
            m_DimensionX = dimensionX;
            if (dimensionY.HasValue)
            {
                m_DimensionY = dimensionY.Value;
            }

            ValidatePosition(positionX, nameof(PositionX));
            ValidatePosition(positionY, nameof(PositionY));
            ValidateDimension(dimensionX, nameof(DimensionX));
            if (dimensionY.HasValue)
            {
                ValidateDimension(dimensionY.Value, nameof(DimensionY));
            }

            RefreshProperties(new[] { nameof(PositionX), nameof(PositionY), nameof(DimensionX), nameof(DimensionY) });
        }
        private void _UpdatePositionAndSize()
        {
            // Skipped while _RefreshSelectedSlab holds the lock, because the geometry is still
            // being changed.
            if (m_ModificationLockActiveTracker.AnyScopeActive)
            {
                return;
            }

            var selectedObjects = EditorContext?.Selection.Slabs.SelectedObjects;
            using (m_NotifyChangeDisabler.EnterScope())
            {
                if (PositionAndSizeVisibility && selectedObjects != null && selectedObjects.Count == 1)
                {
                    var selectedObject = selectedObjects.First();
                    var polygon = selectedObject.GetPolygon(0);
                    // A circle counts only if it has both a center and a radius. For example,
                    // radius 0.5 at (2, 3) gives PositionX 2, PositionY 3 and DimensionX 1. A
                    // circle missing either value falls through to its polygon's bounding box.
                    if (selectedObject.PolygonType == PolygonType.Circle
                        && selectedObject.CircleCenter.HasValue
                        && selectedObject.CircleRadius.HasValue)
                    {
                        IsSlabCircular = true;
                        _SetPositionAndSize(selectedObject.CircleCenter.Value.X, selectedObject.CircleCenter.Value.Y, selectedObject.CircleRadius.Value * 2, null);
                        return;
                    }

                    IsSlabCircular = false;
                    // Other shapes report the top-left corner of the first polygon's bounding box,
                    // together with its width and height.
                    var bounds = polygon.BoundingBoxData;
                    _SetPositionAndSize(bounds.TopLeft.X, bounds.TopLeft.Y, bounds.Width, bounds.Height);
                }
            }
        }
        /// <summary>
        /// Refreshes the list, then reuses any model definition whose thickness and four
        /// sub-definitions all compare equal with ==, which prevents duplicate definitions.
        /// Otherwise the temporary slab gets the next prefixed label after the model's labels. It
        /// is added only if no entry already has that label, and whichever entry holds that label
        /// is then selected.
        /// </summary>
        private void _UpdateSlabDefinition()
        {
            _UpdateSlabDefinitionCollection();

            var defWithSameSlabThickness =
                Project.Model.PlateDefinitions.FirstOrDefault(
                    x => x.Thickness == m_TempSlab.Thickness
                         && x.ConcreteDefinition == m_TempSlab.ConcreteDefinition
                         && x.CrackingCoefficientDefinition == m_TempSlab.CrackingCoefficientDefinition
                         && x.ReinforcementDefinition == m_TempSlab.ReinforcementDefinition
                         && x.DesignCriteriaDefinition == m_TempSlab.DesignCriteriaDefinition);

            if (defWithSameSlabThickness != null)
            {
                SelectedItem = defWithSameSlabThickness;
                return;
            }

            m_TempSlab.Label = LabelSequencer
                            .GetNextPrefixedCode(
                                Project.Model.PlateDefinitions.Select(item => item.Label).ToList(),
                                PlateDefinition.LabelPrefix);

            if (!SlabDefinitions.Any(item => ModelHelper.LabelEquals(item.Label, m_TempSlab.Label)))
                SlabDefinitions.Add(m_TempSlab);

            SelectedItem = SlabDefinitions.First(item => ModelHelper.LabelEquals(item.Label, m_TempSlab.Label));
        }

        /// <summary>
        /// The list is rebuilt only when forced or when it differs from the model's list, so an
        /// unchanged list keeps its combo selection. A rebuild removes any temporary definition
        /// that is not in the model.
        /// </summary>
        private void _UpdateSlabDefinitionCollection(bool force = false)
        {
            var oldList = SlabDefinitions.ToList();
            if (force || !CollectionsComparer.AreListsEqual(oldList, Project.Model.PlateDefinitions))
            {
                SlabDefinitions.Clear();
                SlabDefinitions.AddRange(Project.Model.PlateDefinitions);
            }
        }
        /// <summary>
        /// Tries to keep the previous selection by label. If that label is gone, the placeholder
        /// text restores Opening. Otherwise, unless the type is Opening, the remembered label is
        /// used or, failing that, the first definition. For example, if P2 was deleted and the
        /// filter text is P1, P1 is selected. With an empty list the selection stays null.
        /// </summary>
        private void _UpdateDefinitionState(bool force = false)
        {
            var oldDefinition = SelectedItem;
            _UpdateSlabDefinitionCollection(force);

            m_IsChangingFromElsewhere = true;
            using (m_NotifyChangeDisabler.EnterScope())
            {
                SelectedItem = SlabDefinitions.FirstOrDefault(
                    item =>
                        item.Label == oldDefinition?.Label);
                if (SelectedItem is null)
                {
                    if (m_FilterText == NewItemPlaceholderString)
                    {
                        SlabType = ShapeType.Opening;
                    }
                    else if (SlabType != ShapeType.Opening)
                    {
                        SelectedItem = string.IsNullOrEmpty(m_FilterText) || !SlabDefinitions.Any(item => ModelHelper.LabelEquals(item.Label, m_FilterText))
                            ? SlabDefinitions.FirstOrDefault()
                            : SlabDefinitions.FirstOrDefault(item => ModelHelper.LabelEquals(item.Label, m_FilterText));
                    }
                }
                else
                {
                    SlabType = ShapeType.Solid;
                }
                _NotifySelectedDefinitionChanged();
                m_IsChangingFromElsewhere = false;
            }

            // When the model has no plate definitions at all, a default temporary slab is created
            // so that the panel has something to show.
            if (!Project.Model.PlateDefinitions.Any())
            {
                _RevertToTheLastNonOpeningTemporarySlab(); // add the default slabs as soon as you enter the editor, before the user has any chance of editing anything
            }

            RefreshCommandStates();
        }

        /// <summary>
        /// Compares labels taken from the temporary assignments, not object references. An empty
        /// list yields zero distinct values and therefore returns false.
        /// </summary>
        private bool _IsAllSlabsOfSingleDefinition(IEnumerable<ShapeModel> list)
        {
            var dis = list.Select(item => this.Project.TemporaryAssignments.GetShapePlate(item)?.Label).Distinct().ToList();
            return dis.Count == 1;
        }

        /// <summary>
        /// Reference comparison; a null definition never counts as selected.
        /// </summary>
        private bool _IsDefinitionSelected(PlateDefinitionModel definition)
        {
            return definition != null && SelectedItem == definition;
        }

        /// <summary>
        /// Builds a new definition from the service defaults, resolves it against the model, and
        /// assigns it through TempSlab. That assignment runs the matching and labelling in
        /// _UpdateSlabDefinition.
        /// </summary>
        private void _RevertToTheLastNonOpeningTemporarySlab()
        {
            _UpdateSlabForm(SelectedItem == null);

            var tempSlab = new PlateDefinitionModel(Services.DefaultDefinitions.CreatePlateDefinition());
            Project.Model.ResolvePlateDefinition(tempSlab, false);
            TempSlab = tempSlab;
        }

        private void SlabCreationExpanderVisibility(bool isOpening)
        {
            // Openings have no thickness or plate properties, so both panes are hidden.
            if (isOpening)
            {
                ThicknessControlsVisibility = false;
                PropertiesExpanderVisibility = false;
            }
            else if (IsInSelectMode)
            {
                // In select mode the panes follow the selection state's OnlySelected flag. The
                // properties and section panes change only when a definition is selected, and the
                // position pane appears only for exactly one shape.
                ThicknessControlsVisibility = EditorContext.Selection.State.Slabs.OnlySelected;

                if (SelectedItem != null)
                    PropertiesExpanderVisibility =
                        SectionExpanderVisibility = EditorContext.Selection.State.Slabs.OnlySelected;

                PositionAndSizeVisibility = EditorContext.Selection.Slabs.NoOfSelectedObjects == 1;
            }
            else
            {
                ThicknessControlsVisibility = true;
                PropertiesExpanderVisibility = true;
                PositionAndSizeVisibility = false;
            }

            // Recomputed in every branch. With an empty selection All returns true, so the loads
            // pane is shown.
            LoadsVisibility = _HaveAllSelectedSlabsPlateLabel();
        }

        private void _UpdateSlabForm(bool clear)
        {
            if (clear)
            {
                PlateForm = null;
            }
            else
            {
                PlateForm = null;
                // Every call builds and loads a new editor for the current selection rather than
                // reusing the existing one.
                PlateForm = new PlateDefinitionEditor(this, m_View, SelectedItem);
                PlateForm.LoadData();
            }

            // The full redraw is skipped during selection refills, since the whole refill would
            // otherwise redraw repeatedly.
            if (SelectedItem != null && m_IsSelectionChanging == false)
                Services.Viewports.Renderer.DrawAll();
        }

        private bool _HaveAllSelectedSlabsPlateLabel()
        {
            // All returns true for an empty selection.
            return EditorContext.Selection.Slabs.SelectedObjects.All(item => !string.IsNullOrEmpty(item.Assignments.PlateLabel));
        }

        private void _SetPlateData(ShapeModel shape)
        {
            // Called from the SlabType setter when the type is Opening. It stamps that type on the
            // shape and removes the shape's definition and both kinds of area load.
            shape.Assignments.PlateType = m_AreaLoadType;
            shape.Assignments.PlateDefinition = null;
            shape.Assignments.ClearUniformAreaLoads();
            shape.Assignments.ClearLinearAreaLoads();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each navigation command opens the definitions dialog at one kind of definition, passing
        /// the matching part of SelectedItem, which is null when nothing is selected.
        /// </summary>
        private void _OnGoToTheSlabDefinition(object obj)
        {
            ((ICommand)Services.Commands.OpenDefinitionsWithParameters).Execute(
                new DefinitionItem(DefinitionKind.Plate, SelectedItem));
        }
        private void _OnGoToTheCrackingCoefficientDefinition(object obj)
        {
            ((ICommand)Services.Commands.OpenDefinitionsWithParameters).Execute(
                new DefinitionItem(DefinitionKind.PlateCrackingCoefficient, SelectedItem?.CrackingCoefficientDefinition));
        }
        private void _OnGoToTheConcreteDefinition(object obj)
        {
            ((ICommand)Services.Commands.OpenDefinitionsWithParameters).Execute(
               new DefinitionItem(DefinitionKind.Concrete, SelectedItem?.ConcreteDefinition));
        }
        private void _OnGoToTheReinforcementDefinition(object obj)
        {
            ((ICommand)Services.Commands.OpenDefinitionsWithParameters).Execute(
               new DefinitionItem(DefinitionKind.Rebar, SelectedItem?.ReinforcementDefinition));
        }
        private void _OnGoToTheDesignParamDefinition(object obj)
        {
            ((ICommand)Services.Commands.OpenDefinitionsWithParameters).Execute(
              new DefinitionItem(DefinitionKind.PlateDesignCriteria, SelectedItem?.DesignCriteriaDefinition));
        }
        /// <summary>
        /// Enabled only in select mode, with at least one shape and a definition chosen, and only
        /// when applying would change something. For one shape, its definition must differ from
        /// SelectedItem. For several, at least one must differ; for example, shapes on P1 and P2
        /// with P1 selected enables it.
        /// </summary>
        private bool _CanUseSelectionChanged(object obj)
        {
            if (EditorContext == null)
            {
                return false;
            }

            var target = EditorContext.Selection.Slabs.SelectedObjects;
            if (IsInSelectMode && target.Any() && SelectedItem != null)
            {
                return target.Count == 1 && !_IsDefinitionSelected(Project.TemporaryAssignments.GetShapePlate(target.First())) ||
                       target.Count > 1 && SelectedItem != null && !target.All(item => _IsDefinitionSelected(Project.TemporaryAssignments.GetShapePlate(item)));
            }

            return false;
        }
        private void _OnSelectionChanged(object obj)
        {
            // Ignored while _UpdateDefinitionState is reselecting, while the panel is inactive, or
            // during an extended project change.
            if (!m_IsChangingFromElsewhere && IsActive && !Project.IsChangingModelExtended)
            {

                using (m_NotifyChangeDisabler.EnterScope())
                {
                    var target = EditorContext.Selection.Slabs.SelectedObjects;
                    // A definition whose label is absent from the model is marked as changing, so
                    // its id is regenerated when the flag is cleared later.
                    if (!Project.Model.PlateDefinitions.Any(def => string.Equals(def.Label, SelectedItem?.Label)))
                    {
                        SlabDefinitionIsChangingInSelectMode = true;
                    }
                    // A definition already in the model, or any selected opening, causes real
                    // model changes. The definition is added to the model if missing, and every
                    // shape becomes Solid with that definition, all in one undoable action that
                    // runs only if some shape's definition actually differs.
                    if (SelectedItem != null && (target.Any(item => item.Assignments.PlateType == ShapeType.Opening) ||
                     Project.Model.PlateDefinitions.Contains(SelectedItem)))
                    {
                        WallModelHelper.ApplyDefinitionChanges(Project);
                        if (target.Any(item => item.Assignments.PlateDefinition != SelectedItem))
                        {
                            Services.Editor.RunUndoableAction(() =>
                            {
                                if (!Project.Model.PlateDefinitions.Contains(SelectedItem))
                                {
                                    Project.Model.PlateDefinitions.Add(SelectedItem);
                                }
                                target.ForEach(item =>
                                {
                                    item.Assignments.PlateType = ShapeType.Solid;
                                    item.Assignments.PlateDefinition = SelectedItem;
                                });
                                Services.RenderingContext.Geometry.RebuildGeometries();
                            });
                        }
                    }
                    else
                    {
                        // Otherwise the choice is only recorded as a temporary assignment per
                        // shape, and the model stays untouched.
                        target.ForEach(item =>
                        {
                            Project.TemporaryAssignments.SetShapePlate(item, SelectedItem);
                        });
                    }

                    if (_IsAllSlabsOfSingleDefinition(target))
                    {
                        SectionExpanderVisibility = true;
                        PropertiesExpanderVisibility = true;
                    }

                    // Set inside the suppression scope, so it does not rebuild the temporary slab.
                    SlabType = ShapeType.Solid;
                }

                Services.Viewports.Renderer.UpdateAll();
                Services.Viewports.Renderer.RebuildAll();
            }
        }

        #endregion

        #region General

        /// <summary>
        /// Always passes outside select mode and does not touch errors there. Callers pass the
        /// property name explicitly, so errors are filed under that property.
        /// </summary>
        private bool ValidatePosition(double value, [CallerMemberName] string property = null)
        {
            if (!IsInSelectMode)
            {
                return true;
            }

            var result = Services.Validators.PlateValidator.ValidatePosition(value, out var message);
            if (result)
            {
                RemoveError(property);
            }
            else
            {
                AddError(property, message);
            }

            return result;
        }
        private bool ValidateDimension(double value, [CallerMemberName] string property = null)
        {
            if (!IsInSelectMode)
            {
                return true;
            }

            // Like ValidatePosition, but it calls the plate validator's dimension check with false
            // as its second argument.
            var result = Services.Validators.PlateValidator.ValidateDimension(value, false, out var message);
            if (result)
            {
                RemoveError(property);
            }
            else
            {
                AddError(property, message);
            }

            return result;
        }

        private void _OnDefinitionsChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                // In select mode the state comes back from the selection and the form is rebuilt.
                // In creation mode the list is rebuilt by force and a definition is reselected.
                if (IsInSelectMode)
                {
                    _UpdateStateWithSelectedSlabs(true);
                    _UpdateSlabForm(SelectedItem == null);
                    return;
                }

                _UpdateDefinitionState(true);
            }
        }

        void OnActiveViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            if (IsActive)
            {
                // The assignment only raises a change notification; the getter reads the new
                // active editor.
                EditorContext = (e.NewViewport as IModelEditorViewport)?.EditorContext;
            }
        }
        private void _OnUndoManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refreshes only after all undo transactions have closed, so values are not read from
            // a half-applied change.
            if (PositionAndSizeVisibility && IsActive && UndoManager.TransactionDepth <= 0)
            {
                _UpdatePositionAndSize();
            }
        }

        void Project_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            // For changes that are not undo or redo, the backing fields are reset directly,
            // bypassing the setters' side effects, and then announced. Undo and redo keep the
            // current selection.
            if (!e.IsUndoRedo)
            {
                m_FilterText = null;
                m_SlabDefinition = null;
                m_AreaLoadType = ShapeType.Solid;
                RaisePropertyChanged(nameof(SelectedItem));
                RaisePropertyChanged(nameof(SlabType));
            }

            if (IsActive)
            {
                _UpdateDefinitionState();
            }
        }
        /// <summary>
        /// Both selection events lead to the same refill, and only in select mode.
        /// </summary>
        private void Services_EditorSlabsSelectionChanged(object sender, EventArgs e)
        {
            if (IsActive && IsInSelectMode)
            {
                _UpdateStateWithSelectedSlabs();
            }
        }

        private void EditorSlabs_ObjectsSelectionCleared(object sender, EventArgs e)
        {
            if (IsActive && IsInSelectMode)
            {
                _UpdateStateWithSelectedSlabs();
            }
        }

        /// <summary>
        /// Applies the position and size fields to the first selected shape and returns false when
        /// nothing is selected. A circle gets a radius of half of DimensionX and a center at
        /// (PositionX, PositionY), and is then offset by a zero point through the plates helper.
        /// </summary>
        private bool _NoSlabObjectChanged()
        {
            var selectedObject = EditorContext.Selection.Slabs.SelectedObjects.FirstOrDefault();

            if (selectedObject == null)
            {
                return false;
            }

            if (selectedObject.PolygonType == PolygonType.Circle)
            {
                selectedObject.SetCircleRadius(DimensionX / 2);
                selectedObject.SetCircleCenter(new Point(PositionX, PositionY));
                WallPlatesHelper.OffsetShapeByPoint(Project, new Point(), selectedObject);
            }
            else
            {
                var polygon = selectedObject.GetPolygon(0);
                var bounds = polygon.BoundingBoxData;
                // A polygon is first moved so that its bounding-box top-left lands on (PositionX,
                // PositionY).
                var delta = new Point(PositionX, PositionY) - bounds.TopLeft;

                polygon = polygon.OffsetPolygon((Point)delta);

                bounds = polygon.BoundingBoxData;

                // For example, a width of 2 and a DimensionX of 4 give an xRatio of 2. A
                // zero-length side makes the division yield infinity or NaN, and scaling happens
                // only when both ratios pass NumericHelper.IsValidNumber.
                var xRatio = DimensionX / bounds.Width;
                var yRatio = DimensionY / bounds.Height;
                if (NumericHelper.IsValidNumber(yRatio) && NumericHelper.IsValidNumber(xRatio))
                {
                    polygon = polygon.ScaledBy(xRatio, yRatio);
                }

                // Scaling can move the polygon, so it is shifted back until its MinX and MaxY
                // match the bounds it had after the move.
                polygon = polygon.OffsetPolygon(new Point(bounds.MinX - polygon.BoundingBoxData.MinX, bounds.MaxY - polygon.BoundingBoxData.MaxY));
                selectedObject.SetPolygons(polygon);
            }

            // If the extents check fails, the method returns false before the snapping, rendering
            // and editor-state updates.
            if (!Services.ExtentsValidation.Validate(true, true))
            {
                return false;
            }
            Services.SnappingCache.UpdateFromModelArgs(Project);
            Services.RenderingContext.Geometry.AddShape(selectedObject);
            Services.Renderer.UpdateAll();
            SelectToolHelper.ResetEditorState(EditorContext);
            Services.Renderer.DrawAll();
            return true;
        }
        #endregion
        /// <summary>
        /// Adds a re-evaluation of the selection command's can-execute state to the base refresh.
        /// </summary>
        protected override void RefreshCommandStates()
        {
            base.RefreshCommandStates();
            SelectionChangedCommand.InvalidateCanExecute();
        }
    }
}
