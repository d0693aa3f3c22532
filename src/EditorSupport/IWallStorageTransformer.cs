/*
 * Takes a wall storage model and returns a transformed storage model.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace EditorSupport
{
    internal interface IWallStorageTransformer
    {
        WallStorageModel TransformStorageModel(WallStorageModel storageModel);
    }
}
