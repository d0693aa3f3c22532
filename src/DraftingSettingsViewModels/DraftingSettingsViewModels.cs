namespace DraftingSettingsViewModels
{
    /// <summary>
    /// The view model of the Coordinates page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsCoordinatesViewModel
    {
    }

    internal sealed class DraftingSettingsCoordinatesViewModel : IDraftingSettingsCoordinatesViewModel
    {
    }

    /// <summary>
    /// The view model of the DrawingGrid page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsDrawingGridViewModel
    {
    }

    internal sealed class DraftingSettingsDrawingGridViewModel : IDraftingSettingsDrawingGridViewModel
    {
    }

    /// <summary>
    /// The view model of the DynamicInput page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsDynamicInputViewModel
    {
    }

    internal sealed class DraftingSettingsDynamicInputViewModel : IDraftingSettingsDynamicInputViewModel
    {
    }

    /// <summary>
    /// The view model of the ObjectSnap page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsObjectSnapViewModel
    {
    }

    internal sealed class DraftingSettingsObjectSnapViewModel : IDraftingSettingsObjectSnapViewModel
    {
    }

    /// <summary>
    /// The view model of the Snap page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsSnapViewModel
    {
    }

    internal sealed class DraftingSettingsSnapViewModel : IDraftingSettingsSnapViewModel
    {
    }
}
