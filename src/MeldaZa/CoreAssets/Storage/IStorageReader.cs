using System;
using Archive;

namespace MeldaZa.CoreAssets.Storage
{
	/// <summary>
	/// Reads and writes a storage archive at the location it manages.
	/// </summary>
	public interface IStorageReader : IDisposable
	{
		StorageArchive Load(StorageProviderBase generalProgress);

		StorageArchive CreateStorage(ArchiveHeader inputStorageMetadata);

		void Write(StorageArchive inputStorage, StorageProviderBase generalProgress);
	}
}
