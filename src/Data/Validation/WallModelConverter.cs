/*
 * Converts a wall model to and from its storage form: the WallModel constructor reads the storage
 * model, and WallModel.ToStorageModel writes it back.
 */
namespace Data.Validation
{
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.Products.Wall.Model;

    internal sealed class WallModelConverter : StorageModelConverter
    {
        public WallModel ToWallModel(WallStorageModel storageModel)
        {
            return new WallModel(storageModel);
        }

        public WallStorageModel ToStorageModel(WallModel model)
        {
            return model.ToStorageModel();
        }
    }
}
