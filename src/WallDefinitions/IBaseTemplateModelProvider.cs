using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;

namespace WallDefinitions
{
    /// <summary>
    /// The model a template starts from: the project template of the unit system and design code.
    /// </summary>
    internal interface IBaseTemplateModelProvider
    {
        WallStorageModel CreateWallStorageModel(UnitSystem unitSystem, DesignCode designCode);
    }
}
