namespace Data.Validation
{
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.Products.Wall.Model;

    /// <summary>
    /// Converts between the edited model and its storage form.
    /// </summary>
    internal interface StorageModelConverter
    {
        WallModel ToWallModel(WallStorageModel storageModel);

        WallStorageModel ToStorageModel(WallModel model);
    }
}
