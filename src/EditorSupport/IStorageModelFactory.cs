/*
 * Creates wall storage models, either with no arguments or for a given unit system and design
 * code.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;

namespace EditorSupport
{
    internal interface IStorageModelFactory
    {
        WallStorageModel CreateStorageModel();

        WallStorageModel CreateStorageModel(UnitSystem unitSystem, DesignCode designCode);
    }
}
