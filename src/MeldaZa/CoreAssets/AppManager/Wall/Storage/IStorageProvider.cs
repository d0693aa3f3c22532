/*
 * Declares the single operation that writes a project model to a stream, in a chosen file format
 * with given compatibility settings.
 */
using System.IO;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using WallStorage;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage
{
    /// <summary>
    /// Saves project models.
    /// </summary>
    public interface IStorageProvider
    {
        void SaveModel(WallStorageModel wallStorageModel, Stream stream, CompatibilitySettings settings, SaveFormat format);
    }
}
