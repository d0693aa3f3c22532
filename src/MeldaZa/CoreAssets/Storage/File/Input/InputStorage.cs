using System;
using System.Collections.Generic;
using IStorageEntry = MeldaZa.CoreAssets.Storage.IStorageEntry;
using System.Linq;
using Archive;
using CoreUtilities;
using StorageAccess;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.Storage.File.Input
{
    /// <summary>
    /// The input storage model. Represents data that can be analyzed from storage.
    /// </summary>
    internal sealed class InputStorage : StorageArchive
	{
		/// <summary>
		/// The entries in the input model.
		/// </summary>
		private readonly List<IStorageEntry> _entries;

		/// <summary>
		/// The storage metadata.
		/// </summary>
		private ArchiveHeader _metadata;

		/// <summary>
		/// Determines whether the storage model can be read.
		/// </summary>
		private bool _canRead;

		/// <summary>
		/// Determines whether the storage model can be written to.
		/// </summary>
		private bool _canWrite;

		/// <summary>
		/// Initializes a new instance of InputStorage class as a mode for creation of new storage.
		/// </summary>
		/// <param name="inputStorageMetadata">The metadata to create the storage with.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="inputStorageMetadata"/> is <c>null</c>.</exception>
		public InputStorage(ArchiveHeader inputStorageMetadata)
		{
			// Builds a write model: empty, writable and not readable. Entries are added only
			// through CreateEntry.
			Guard.RequireNotNull(inputStorageMetadata, "InputStorageMetadata", Infrastructure.Exceptions.Component.StorageFile, "{DB9EABB9-A8ED-4649-9E76-FECA20C4FCA3}");

			CanWrite = true;
			CanRead = false;
			this._entries = new List<IStorageEntry>();
			Metadata = inputStorageMetadata;
		}

		/// <summary>
		/// Initializes a new instance of the InputStorage class as a model for reading.
		/// </summary>
		/// <param name="inputStorageMetadata">The metadata of the storage.</param>
		/// <param name="entries">The entries in the storage.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="inputStorageMetadata"/>, <paramref name="entries"/> is <c>null</c>.</exception>
		public InputStorage(ArchiveHeader inputStorageMetadata, IEnumerable<IStorageEntry> entries)
		{
			Guard.RequireNotNull(inputStorageMetadata, "InputStorageMetadata", Infrastructure.Exceptions.Component.StorageFile, "{CF4E11E0-77B4-4459-85DF-1BB91AD774BA}");
			Guard.RequireNotNull(entries, "entries", Infrastructure.Exceptions.Component.StorageFile, "{9ED4A527-4BE0-4747-A4C1-9B55D39A8DCE}");

			CanWrite = false;
			CanRead = true;
			// Copies the sequence, so later changes to the caller's collection do not show up
			// here. The entry objects themselves are shared.
			this._entries = new List<IStorageEntry>(entries);
			Metadata = inputStorageMetadata;
		}

		/// <summary>
		/// The metadata of the input storage.
		/// </summary>
		public ArchiveHeader Metadata
		{
			get
			{
				return this._metadata;
			}
			set
			{
				// There is no check here; Write rejects a null Metadata when saving.
				this._metadata = value;
			}
		}

		/// <summary>
		/// The entries of the input storage.
		/// </summary>
		public IEnumerable<IStorageEntry> Entries { get { return this._entries; } }

		/// <summary>
		/// Indicates whether the current storage model can be read.
		/// </summary>
		public bool CanRead
		{
			get
			{
				return this._canRead;
			}
			// Private, so the read or write mode chosen by the constructor stays fixed for the
			// object's lifetime.
			private set
			{
				this._canRead = value;
			}
		}

		/// <summary>
		/// Indicates whether the current storage model can be written to.
		/// </summary>
		public bool CanWrite
		{
			get
			{
				return this._canWrite;
			}
			private set
			{
				this._canWrite = value;
			}
		}

		/// <summary>
		/// Creates a new storage entry based on the specified path and version.
		/// </summary>
		/// <param name="path">The path of the entry.</param>
		/// <param name="version">The version of the entry.</param>
		/// <returns>A <see cref="IStorageEntry"/> object representing the new storage entry.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="path"/>, <paramref name="version"/> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the current storage cannot write to the storage i.e. <see cref="CanWrite"/> is <c>false</c>.</exception>
		public IStorageEntry CreateEntry(string path, Version version)
		{
			Guard.RequireNotEmpty(path, "path", Infrastructure.Exceptions.Component.StorageFile, "{3A80C754-37A7-4A0F-80F8-74CE29EC4297}");
			Guard.RequireNotNull(version, "version", Infrastructure.Exceptions.Component.StorageFile, "{FB47DD5F-EBEE-4B3C-B5A0-28017FE1C39F}");

			// Argument checks run first, so a bad path or version is reported even on a read
			// model.
			if (!this.CanWrite)
			{
				throw new InvalidOperationException(
					Localizer.Strings.
						StringAnAttemptWasMadeToCreateANewEntryInTheReadOnlyStorageModel
						.AppendPeriod());
			}

			var entry = new StorageEntry(path, version);
			// Entries keep creation order, which is the order Write stores them and lists them in
			// the manifest. Write reads each entry's content through GetStream.
			this._entries.Add(entry);
			return entry;
		}
	}
}
