/*
 * Applies a unit system with an optional units object that defaults to null, and tries a length
 * conversion whose success is returned as a bool.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units;

namespace EditorSupport
{
    internal interface IUnitConversionService
    {
        void ApplyUnits(UnitSystem unitSystem, IWallUnits units = null);

        bool TryConvertLength(UnitSystem currentUnitSystem, IWallUnits units, LengthUnit lengthUnit);
    }
}
