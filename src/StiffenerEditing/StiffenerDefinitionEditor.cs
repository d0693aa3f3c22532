/*
 * Holds an editable copy of one stiffener definition for a bound form, validates each edit, and
 * publishes the edited result to the view model. The constructor and LoadData copy a definition
 * into the fields through SetStiffenerItem, which raises a flag so the per-property setters do not
 * publish while the copy is in progress. Each user edit goes through SetItemProperty. When the
 * view model is inactive, the value is stored without validation. Otherwise it is validated, and
 * if no errors remain, a fresh StiffenerDefinitionModel built from this editor becomes the view
 * model's TempStiffener. The section type decides the width-or-diameter label and whether the D
 * dimension control is shown.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using App.WallModelValidation;
using Forms;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.Stiffeners;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;
using WallInfrastructure;
using WallUnitsModel;

namespace StiffenerEditing;

[Validator(typeof(IStiffenerDefinitionValidator), true)]
internal sealed class StiffenerDefinitionEditor : BindableFormBase<StiffenersPropertiesEditorViewModel>,
    INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, IStiffenerDefinitionItem, IStiffenerDefinition
{
    public StiffenerDefinitionEditor(StiffenersPropertiesEditorViewModel viewModel, IPanelView panelView,
        StiffenerDefinitionModel stiffener)
        : base(viewModel, panelView)
    {
        SetStiffenerItem(stiffener);
        // Registers DesignCriteriaLabel as the effective property for
        // StiffenerDesignCriteriaDefinition in the base class map.
        EffectivePropertyMap[nameof(StiffenerDesignCriteriaDefinition)] = nameof(DesignCriteriaLabel);
    }

    #region Base Class

    public override void LoadData()
    {
        // Reloads from the current selection; a null SelectedItem throws, because SetStiffenerItem
        // reads its members directly.
        SetStiffenerItem(ViewModel.SelectedItem);
    }

    /// <summary>
    /// Expanded state has no effect on this form.
    /// </summary>
    public override void SetFormExpanded(bool expanded)
    {
    }

    /// <summary>
    /// Returns true only when the value is stored without errors and either an equal definition
    /// already exists or the project is below its limit. For example, with a limit of 10 and 10
    /// definitions, none equal to the edited values, the limit error is added and false is
    /// returned.
    /// </summary>
    protected override bool SetPropertyValue<T>(ref T property, T newValue, [CallerMemberName] string propertyName = null)
    {
        if (!SetAndValidate(ref property, newValue, propertyName))
        {
            return false;
        }

        if (GetErrorMessages(propertyName).Any())
        {
            return false;
        }

        // The snapshot is taken after the assignment, so the comparison uses the new value.
        var stiffenerModel = new StiffenerDefinitionModel((IStiffenerDefinitionItem)this);

        // A value-equal existing definition adds nothing new, so the limit check is skipped.
        if (ViewModel.Project.Model.StiffenerDefinitions.Any(c => DefinitionsHelper.ValuesEqual((IStiffenerDefinition)c, stiffenerModel)))
        {
            RemoveError(propertyName);
            return true;
        }

        if (ViewModel.Project.Model.StiffenerDefinitions.Count >= WallLimits.Instance.StiffenerDefinitions)
        {
            AddError(propertyName,
                StringExtensions.BuildString(MeldaZa.CoreAssets.Localizer.Strings
                    .StringNoOfColumnDefinitionsShouldBeLessOrEqualToX, WallLimits.Instance.StiffenerDefinitions));
        }
        else
        {
            RemoveError(propertyName);
            return true;
        }

        // Reached only after the limit error has been added.
        return false;
    }

    #endregion

    #region Fields

    /// <summary>
    /// True only during SetStiffenerItem; while set, an active editor skips the change callback and
    /// does not publish TempStiffener.
    /// </summary>
    private bool _isSettingStiffenerItem;
    private double _dimensionD;
    private double _dimensionB;
    private double _flangeWidthLeft;
    private double _flangeWidthRight;
    private double _flangeThicknessLeft;
    private double _flangeThicknessRight;
    private StiffenerFlangeProjection _flangeProjection;
    private ConcreteDefinitionModel _concreteDefinition;
    private ReinforcementDefinitionModel _reinforcementDefinition;
    private StiffenerDesignCriteriaDefinitionModel _stiffenerDesignCriteriaDefinition;
    private StiffenerCrackingCoefficientDefinitionModel _stiffenerCrackingCoefficientDefinition;
    private StiffenerSectionType _sectionMaterial;
    private Visibility _dimensionDControlVisibility;
    private string _widthOrDiameterLabel;
    private string _label;
    private string _guid;

    #endregion

    #region Properties

    public string Label
    {
        get => _label;
        set => _label = value;
    }

    public string Guid
    {
        get => _guid;
        set => _guid = value;
    }

    /// <summary>
    /// The label properties are derived from their definitions and are null when no definition is
    /// set; their setters discard writes.
    /// </summary>
    public string ConcreteLabel
    {
        get => ConcreteDefinition?.Label;
        set { }
    }

    public string ReinforcementLabel
    {
        get => ReinforcementDefinition?.Label;
        set { }
    }

    public string DesignCriteriaLabel
    {
        get => StiffenerDesignCriteriaDefinition?.Label;
        set { }
    }

    public string CrackingCoefficientsLabel
    {
        get => StiffenerCrackingCoefficientDefinition?.Label;
        set { }
    }

    public StiffenerSectionType SectionType
    {
        get => _sectionMaterial;
        // SetControlVisibility runs as the change callback, so the label and D control visibility
        // follow the section type.
        set => SetItemProperty(ref _sectionMaterial, value, () => SetControlVisibility(SectionType));
    }

    public double DimensionD
    {
        get => _dimensionD;
        set => SetItemProperty(ref _dimensionD, value);
    }

    public double DimensionB
    {
        get => _dimensionB;
        set => SetItemProperty(ref _dimensionB, value);
    }

    public StiffenerFlangeProjection FlangeProjection
    {
        get => _flangeProjection;
        set => SetItemProperty(ref _flangeProjection, value);
    }

    public double FlangeWidthLeft
    {
        get => _flangeWidthLeft;
        set => SetItemProperty(ref _flangeWidthLeft, value);
    }

    public double FlangeWidthRight
    {
        get => _flangeWidthRight;
        set => SetItemProperty(ref _flangeWidthRight, value);
    }

    public double FlangeThicknessLeft
    {
        get => _flangeThicknessLeft;
        set => SetItemProperty(ref _flangeThicknessLeft, value);
    }

    public double FlangeThicknessRight
    {
        get => _flangeThicknessRight;
        set => SetItemProperty(ref _flangeThicknessRight, value);
    }

    public ConcreteDefinitionModel ConcreteDefinition
    {
        get => _concreteDefinition;
        set => SetItemProperty(ref _concreteDefinition, value);
    }

    public ReinforcementDefinitionModel ReinforcementDefinition
    {
        get => _reinforcementDefinition;
        set => SetItemProperty(ref _reinforcementDefinition, value);
    }

    public StiffenerDesignCriteriaDefinitionModel StiffenerDesignCriteriaDefinition
    {
        get => _stiffenerDesignCriteriaDefinition;
        set => SetItemProperty(ref _stiffenerDesignCriteriaDefinition, value);
    }

    public StiffenerCrackingCoefficientDefinitionModel StiffenerCrackingCoefficientDefinition
    {
        get => _stiffenerCrackingCoefficientDefinition;
        set => SetItemProperty(ref _stiffenerCrackingCoefficientDefinition, value);
    }

    /// <summary>
    /// Presentation-only state uses SetProperty directly, bypassing validation and the
    /// TempStiffener update.
    /// </summary>
    public Visibility DimensionDControlVisibility
    {
        get => _dimensionDControlVisibility;
        set => SetProperty(ref _dimensionDControlVisibility, value, nameof(DimensionDControlVisibility));
    }

    public string WidthOrDiameterLabel
    {
        get => _widthOrDiameterLabel;
        set => SetProperty(ref _widthOrDiameterLabel, value, nameof(WidthOrDiameterLabel));
    }

    #endregion

    #region Methods

    private void SetStiffenerItem(IStiffenerDefinitionItem stiffener)
    {
        _isSettingStiffenerItem = true;
        // Drops errors left over from the previously loaded item.
        ClearErrors();

        Label = stiffener.Label;
        // Section type, projection and the definitions go through their setters, while the numeric
        // dimensions are written straight to fields and handled in bulk below.
        SectionType = stiffener.SectionType;
        _dimensionD = stiffener.DimensionD;
        _dimensionB = stiffener.DimensionB;
        FlangeProjection = stiffener.FlangeProjection;
        _flangeWidthLeft = stiffener.FlangeWidthLeft;
        _flangeWidthRight = stiffener.FlangeWidthRight;
        _flangeThicknessLeft = stiffener.FlangeThicknessLeft;
        _flangeThicknessRight = stiffener.FlangeThicknessRight;
        ConcreteDefinition = stiffener.ConcreteDefinition;
        ReinforcementDefinition = stiffener.ReinforcementDefinition;
        StiffenerDesignCriteriaDefinition = stiffener.StiffenerDesignCriteriaDefinition;
        StiffenerCrackingCoefficientDefinition = stiffener.StiffenerCrackingCoefficientDefinition;
        Guid = stiffener.Guid;

        // Called explicitly because the flag suppresses the setter callback in active mode. It
        // runs after the stored projection has been copied, so a Round section is reset to
        // AtTheMiddle.
        SetControlVisibility(SectionType);
        // The direct field writes bypassed validation, so errors are recomputed for the six
        // numeric properties before bindings are refreshed.
        UpdateErrors(new[] { nameof(DimensionD), nameof(DimensionB), nameof(FlangeWidthLeft), nameof(FlangeWidthRight), nameof(FlangeThicknessLeft), nameof(FlangeThicknessRight) });
        RefreshProperties(new[] { nameof(DimensionD), nameof(DimensionB), nameof(FlangeWidthLeft), nameof(FlangeWidthRight), nameof(FlangeThicknessLeft), nameof(FlangeThicknessRight) });

        _isSettingStiffenerItem = false;
    }

    private void SetControlVisibility(StiffenerSectionType sectionType)
    {
        // A round section has no sides, so the flange projection is forced to the middle.
        if (sectionType == StiffenerSectionType.Round)
        {
            FlangeProjection = StiffenerFlangeProjection.AtTheMiddle;
        }

        WidthOrDiameterLabel = sectionType == StiffenerSectionType.Round
            ? MeldaZa.CoreAssets.Localizer.Strings.StringDiaB
            : MeldaZa.CoreAssets.Localizer.Strings.StringWidthB_CAMEL;

        // Hidden, unlike Collapsed, keeps the control's layout space while it is not shown.
        DimensionDControlVisibility = sectionType != StiffenerSectionType.Round
            ? Visibility.Visible
            : Visibility.Hidden;
    }

    /// <summary>
    /// The central setter for definition values; propertyName defaults to the calling property's
    /// name.
    /// </summary>
    private void SetItemProperty<T>(ref T field, T value, Action onChanged = null, [CallerMemberName] string propertyName = null)
    {
        if (!ViewModel.IsActive)
        {
            // When inactive, the notification is raised under the name "SetValue" rather than the
            // property's name, and nothing is validated or published.
            SetProperty(ref field, value, "SetValue");
            onChanged?.Invoke();
            return;
        }

        // Publishing requires all three conditions: this value validated, no error remains on any
        // property, and no item load is in progress.
        if (SetValidatedProperty(ref field, value, null, propertyName) && !HasAnyErrors() && !_isSettingStiffenerItem)
        {
            onChanged?.Invoke();
            // A new snapshot is built on every accepted edit, so TempStiffener always reflects the
            // editor's current values.
            ViewModel.TempStiffener = new StiffenerDefinitionModel((IStiffenerDefinitionItem)this);
        }
    }

    #endregion
}
