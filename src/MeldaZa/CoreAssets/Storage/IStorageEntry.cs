using System;
using System.IO;

namespace MeldaZa.CoreAssets.Storage
{
	/// <summary>
	/// One entry of a storage archive: its path inside the archive, its format version and its
	/// content stream.
	/// </summary>
	public interface IStorageEntry
	{
		string Path { get; }

		Version Version { get; }

		Stream GetStream();

		void SetStream(Stream stream);
	}
}
