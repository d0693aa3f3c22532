using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;
using System.Collections.Generic;

namespace App.UnitDisplay
{
    /// <summary>
    /// Gives the application's localization: the display names of design codes and unit systems.
    /// </summary>
    public interface ApplicationFacade
    {
        ILocalizationFacade LocalizationFacade { get; }
    }

    /// <summary>
    /// Display names of the design codes and unit systems offered to the user.
    /// </summary>
    public interface ILocalizationFacade
    {
        IDictionary<DesignCode, string> AvailableDesignCodes { get; }

        IDictionary<UnitSystem, string> AvailableUnitSystems { get; }
    }
}
