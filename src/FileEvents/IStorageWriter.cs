using System;
using Archive;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace FileEvents
{
	/// <summary>
	/// Writes the model into, and reads it from, the archive entry of one format version.
	/// </summary>
	public interface IStorageWriter
	{
		Version SupportedVersion { get; }

		void SaveModel(StorageArchive storage, WallStorageModel model);

		WallStorageModel Load(StorageArchive storage);
	}
}
