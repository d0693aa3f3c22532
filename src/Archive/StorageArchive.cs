using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.Storage;

namespace Archive
{
    /// <summary>
    /// A storage archive in memory: its header and its entries.
    /// </summary>
    public interface StorageArchive
    {
        ArchiveHeader Metadata { get; }

        IEnumerable<IStorageEntry> Entries { get; }

        IStorageEntry CreateEntry(string path, Version version);
    }
}
