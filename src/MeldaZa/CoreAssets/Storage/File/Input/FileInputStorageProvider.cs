using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using IStorageEntry = MeldaZa.CoreAssets.Storage.IStorageEntry;
using Stream = System.IO.Stream;
using XmlSchemaValidator = StorageAccess.XmlSchemaValidator;
using System.IO.Compression;
using Archive;
using CoreUtilities;
using Exceptions;
using Failures;
using StorageAccess;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.Storage.File.Input
{
	/// <summary>
	/// An input storage provider that provides the input data from a file.
	/// </summary>
	public sealed class FileInputStorageProvider : IDisposable, IStorageReader
	{
		/// <summary>
		/// The name of the manifest.
		/// </summary>
		private const string ManifestName = "Manifest.xml";

		/// <summary>
		/// The name of the schema for the manifest
		/// </summary>
		private const string ManifestSchemeName = "MeldaZa.CoreAssets.Storage.File.Input._XML_Schemes.Manifest.xsd";

		/// <summary>
		/// The stream of the file.
		/// </summary>
		private Stream _stream;

		/// <summary>
		/// Indicated whether the underlying Stream is left open
		/// </summary>
		private readonly bool _leaveOpen;

		/// <summary>
		/// Initializes a new instance the FileInputStorageProvider class using the specified path.
		/// </summary>
		/// <param name="filePath">The file path to open.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="filePath"/> is <c>null</c>.</exception>
		public FileInputStorageProvider(string filePath)
		{
			Guard.RequireNotEmpty(filePath, "filePath", Infrastructure.Exceptions.Component.StorageFile, "{879C579B-81C8-4325-BF6C-A89A14403BF8}");

			// OpenOrCreate turns a missing file into an empty one, which ClearEntries and Write
			// accept as a new archive. FileShare.None keeps other handles off the file until this
			// provider is disposed, and this constructor leaves _leaveOpen false, so Dispose
			// closes the file.
			_stream = Alphaleonis.Win32.Filesystem.File.Open(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
		}

		/// <summary>
		/// Initializes a new instance the FileInputStorageProvider class using the specifed stream.
		/// </summary>
		/// <param name="data">The stream to use.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="data"/> is <c>null</c>.</exception>
		public FileInputStorageProvider(Stream data)
		{
			Guard.RequireNotNull(data, "data", Infrastructure.Exceptions.Component.StorageFile, "{8057B2D6-03E6-44F5-8BCB-07273C898DD8}");

			// With this constructor _leaveOpen stays false, so Dispose closes the caller's stream.
			this._stream = data;
			// Rewinds the caller's stream. A stream that cannot seek throws here, and ZipArchive
			// in Update mode needs seeking as well.
			this._stream.Seek(0, System.IO.SeekOrigin.Begin);
		}

		/// <summary>
		/// Initializes a new instance the FileInputStorageProvider class using the specifed stream.
		/// </summary>
		/// <param name="data">The stream to use.</param>
		/// <param name="leaveOpen">true to leave the stream open after the <see cref="FileInputStorageProvider"/> object is disposed; otherwise, false.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="data"/> is <c>null</c>.</exception>
		public FileInputStorageProvider(Stream data, bool leaveOpen)
		{
			Guard.RequireNotNull(data, "data", Infrastructure.Exceptions.Component.StorageFile, "{8057B2D6-03E6-44F5-8BCB-07273C898DD8}");

			this._stream = data;
			this._leaveOpen = leaveOpen;
			this._stream.Seek(0, System.IO.SeekOrigin.Begin);
		}

		~FileInputStorageProvider()
		{
			// Passes false, so the finalizer never touches _stream; the stream is released only
			// through Dispose.
			this.Dispose5(false);
		}

		/// <summary>
		/// Writes the specified storage at the location managed by the provider.
		/// </summary>
		/// <param name="inputStorage">The input storage to write.</param>
		/// <exception cref="DefaultErrorException">Thrown if any storage exception occurs.</exception>
		public void Write(StorageArchive inputStorage, StorageProviderBase generalProgress)
		{
			Guard.RequireNotNull(inputStorage, "inputStorage", Infrastructure.Exceptions.Component.StorageFile, "{BC948C51-0171-435D-B732-7E3B1D28D6C8}");
			Guard.RequireNotNull(inputStorage.Metadata, "inputStorage.Metadata", Infrastructure.Exceptions.Component.StorageFile, "{73C4672E-73DB-4560-869E-85D8D1497222}");
			
			try
			{
				// Removes every existing entry first so the package holds only the entries written
				// below. ZipArchive.CreateEntry would otherwise add same-named entries beside the
				// old ones.
				ClearEntries();

				ArchiveHeader metadata = inputStorage.Metadata;
				InputManifest manifest = new InputManifest(
				                           metadata.Name,
				                           metadata.EncryptionMethod,
				                           metadata.ApplicationVersion,
				                           metadata.CreationTime,
				                           metadata.ModificationTime);
				// Update mode needs a readable, writable, seekable stream. Entries and the central
				// directory are written out when this archive is disposed, and leaveOpen keeps
				// _stream open for later Load or Write calls.
				using (var archive = new ZipArchive(this._stream, ZipArchiveMode.Update, true))
				{
					foreach (IStorageEntry entry in inputStorage.Entries)
					{
						manifest.Entries.Add(new ManifestEntry(entry.Path, entry.Version.ToString()));

						// The entry path becomes the archive entry name, which Load matches by
						// exact, case-sensitive comparison. An entry path equal to ManifestName
						// would be found by GetManifest before the real manifest.
						ZipArchiveEntry entryArchive = archive.CreateEntry(entry.Path, CompressionLevel.Optimal);
						Stream storageEntryStream = entry.GetStream();
						// Copies from the source stream's current position to its end.
						storageEntryStream.CopyTo(entryArchive.Open());
					}

					// Created after the loop so the manifest lists every entry written above.
					ZipArchiveEntry manifestArchive = archive.CreateEntry(ManifestName);
					// This must stay the type GetManifest deserializes, and its output must
					// satisfy the embedded schema that ValidateManifest checks on load.
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(InputManifest));
					xmlSerializer.Serialize(manifestArchive.Open(), manifest);
				}
			}
			catch (Exception ex)
			{
				throw new DefaultErrorException(
					Strings.StringAnUnexpectedErrorOccurredWhileSavingTheDataToStorage.
						AppendPeriod(),
					"{f4f1e697-56d7-4cd8-846f-72743d69d517}",
					Infrastructure.Exceptions.Component.StorageFile,
					ErrorCode.Unspecified,
					ex);
			}
		}

		/// <summary>
		/// Reads the input storage at the location managed by the provider.
		/// </summary>
		public StorageArchive Load(StorageProviderBase generalProgress)
		{
			try
			{
				// This archive is not disposed: the entry streams handed out below read from it,
				// so they work only while _stream stays open.
				var archive = new ZipArchive(this._stream);
				InputManifest manifest = GetManifest(archive);
				// Every manifest path is checked before the loop, so the First lookup below always
				// finds a match.
				ValidateEntries(archive, manifest);

				var metadata = new ArchiveHeader(manifest.Name, manifest.ApplicationVersion, manifest.CreationTime, manifest.ModificationTime, manifest.EncryptionMethod);
				var entries = new List<IStorageEntry>();
				foreach (var entry in manifest.Entries)
				{
					// A malformed version string throws here and ends in the general catch.
					var version = new Version(entry.Version);
					var storageEntry = new StorageEntry(entry.Path, version);
					// Archive entries the manifest does not list, including the manifest itself,
					// are not returned.
					storageEntry.SetStream(archive.Entries.First(p => p.FullName.Equals(entry.Path)).Open());
					entries.Add(storageEntry);
				}
				return new InputStorage(metadata, entries);
			}
			catch (XmlException xmlException)
			{
				throw new DefaultErrorException(Strings.StringCouldNotReadTheManifest.AppendPeriod(),
				                                       "{d0e909e0-d592-4b0a-a981-8739ff52ff06}",
				                                       Infrastructure.Exceptions.Component.StorageFile, ErrorCode.InputInvalid, xmlException);
			}
			catch (StorageException e)
			{
				// StorageException from the manifest and entry checks is reported as an unreadable
				// manifest.
				throw new DefaultErrorException(Strings.StringCouldNotReadTheManifest.AppendPeriod(),
				                                       "{26aaada8-0ec7-401f-b1db-8e11a9743213}",
				                                       Infrastructure.Exceptions.Component.StorageFile, ErrorCode.InputInvalid, e);
			}
			catch (System.IO.InvalidDataException invalidDataException)
			{
				// ZipArchive throws InvalidDataException when the stream is not a valid zip
				// package.
				throw new DefaultErrorException(Strings.StringTheDataIsInvalid.AppendPeriod(),
				                                       "{ac7c6a5a-b4b6-4d50-9087-c65e7bed659a}",
				                                       Infrastructure.Exceptions.Component.StorageFile,
				                                       ErrorCode.WrongFormat,
				                                       ErrorCode2.Invalid_storage_input,
				                                       invalidDataException);
			}
			catch (Exception ex)
			{
				throw new DefaultErrorException(Strings.StringAnUnexpectedErrorOccurredWhileReadingTheInputData.AppendPeriod(),
				                           "{83c20107-52d2-4ddb-bb70-f90ac05ddb6f}",
				                           Infrastructure.Exceptions.Component.StorageFile, ErrorCode.Unspecified,
				                           ex);
			}
		}

		/// <summary>
		/// Creates the metadata of the input storage.
		/// </summary>
		/// <param name="inputStorageMetadata">The metadata to use while creating the storage.</param>
		/// <returns>S designating the empty input storage.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="inputStorageMetadata"/> is <c>null</c>.</exception>
		public StorageArchive CreateStorage(ArchiveHeader inputStorageMetadata)
		{
			Guard.RequireNotNull(inputStorageMetadata, "InputStorageMetadata", Infrastructure.Exceptions.Component.StorageFile, "{AF4BEC89-47FD-48B1-BD58-65EC19E483F0}");

			// Only builds the in-memory model; nothing reaches the stream until Write.
			return new InputStorage(inputStorageMetadata);
		}

		/// <summary>
        /// Deletes all the data stored in the FileInputStorageProvider
        /// </summary>
        /// <exception cref="DefaultErrorException">Thrown if any storage error is encountered when deleting the data.</exception>
        public void ClearEntries()
        {
            try
            {
                // On an empty stream Update mode starts a new archive, so a freshly created file
                // has nothing to delete. Deletions are committed when the archive is disposed, and
                // leaveOpen keeps _stream usable.
                using (var archive = new ZipArchive(this._stream, ZipArchiveMode.Update, true))
                {
                    // ToList takes a snapshot because Delete removes entries from archive.Entries
                    // while it is being walked.
                    foreach (var entryArchive in archive.Entries.ToList())
                    {
                        var entry = archive.GetEntry(entryArchive.FullName);
                        if (entry != null)
                        {
                            entry.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DefaultErrorException(
                    Strings.StringAnUnexpectedErrorOccurredWhileEmptyingTheStorage.
                        AppendPeriod(),
                    "{2B4F4E70-56CB-4093-80FE-5A3498F918B3}",
                    Infrastructure.Exceptions.Component.StorageFile,
                    ErrorCode.Unspecified,
                    ex);
            }
        }

		/// <summary>
		/// Disposes the object from the underlying resources.
		/// </summary>
		/// <remarks>The underlying Stream is left opened if leaveOpen is true. Otherwise the underlying will be closed.</remarks>
		public void Dispose()
		{
			this.Dispose5(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the object from the underlying resources.
		/// </summary>
		/// <param name="disposing">True if the method is called explicitly, false if called from finalizer.</param>
		/// <remarks>The underlying Stream is left opened if leaveOpen is true. Otherwise the underlying will be closed.</remarks>
		protected void Dispose5(bool disposing)
		{
			// Releases the stream only on explicit disposal and only when the provider owns it.
			// Setting it to null makes a second Dispose do nothing.
			if (disposing && !this._leaveOpen)
			{
				if (this._stream != null)
				{
					this._stream.Dispose();
					this._stream = null;
				}
			}
		}

		private InputManifest GetManifest(ZipArchive archive)
		{
			// Only an entry named exactly ManifestName at the archive root counts; if several
			// share that name, the first wins.
			ZipArchiveEntry manifestEntry = archive.Entries.FirstOrDefault(p => p.FullName == ManifestName);
			if (manifestEntry == null)
			{
				throw new StorageException(Strings.StringTheProjectManifestHasNotBeenFound.AppendPeriod(),
				                                           "{25b39aad-e54e-471d-9186-d7285dfbdf50}",
				                                           Infrastructure.Exceptions.Component.StorageFile, ErrorCode.InputInvalid,
				                                           ErrorCode2.ManifestNotFound);
			}

			// Validation runs before deserialization so the serializer sees only schema-conforming
			// XML. It opens the entry separately, which read mode allows.
			ValidateManifest(manifestEntry);

			Stream manifestStream = manifestEntry.Open();
			var serializer = new XmlSerializer(typeof(InputManifest));
			try
			{
				return (InputManifest) serializer.Deserialize(manifestStream);
			}
			finally
			{
				manifestStream.Close();
			}
		}

		private void ValidateManifest(ZipArchiveEntry manifestEntry)
		{
			XmlSchema schema = GetManifestSchema();
			XmlDocument manifestDocument = GetManifestDocument(manifestEntry);

			var validator = new XmlSchemaValidator();
			validator.Validate(schema, manifestDocument);
			// A non-blank message means the manifest failed validation; the message is appended to
			// the exception text.
			if (!string.IsNullOrWhiteSpace(validator.ErrorMessage))
			{
				throw new StorageException(Strings.StringAnErrorOccurredWhileValidatingTheManifest.
				                                           	AppendPeriod() +
				                                           validator.ErrorMessage, "{70141abe-4744-418a-84d0-76134b8c72a7}", Infrastructure.Exceptions.Component.StorageFile,
				                                           ErrorCode.InputInvalid, ErrorCode2.InvalidManifest);
			}
		}

		private static XmlDocument GetManifestDocument(ZipArchiveEntry manifestEntry)
		{
			Stream manifestStream = manifestEntry.Open();
			try
			{
				var manifestDocument = new XmlDocument();
				// Without a resolver, external DTDs and entities referenced by the manifest are
				// not fetched.
				manifestDocument.XmlResolver = null;
				manifestDocument.Load(manifestStream);
				return manifestDocument;
			}
			catch (XmlException e)
			{
				throw new StorageException(
					Strings.StringAnErrorOccurredWhileValidatingTheManifest.
						AppendPeriod(),
					"{d10f342a-181b-4fef-8ebe-4c3de2ca8be6}",
					Infrastructure.Exceptions.Component.StorageFile, ErrorCode.InputInvalid, ErrorCode2.InvalidManifest, e);
			}
			finally
			{
				manifestStream.Close();
			}
		}

		private static void ValidateEntries(ZipArchive archive, InputManifest manifest)
		{
			foreach (ManifestEntry manifestEntry in manifest.Entries)
			{
				ManifestEntry entry = manifestEntry;
				// Each path must exist under exactly that name. Archive entries not in the
				// manifest are allowed, and an empty manifest list passes.
				if (archive.Entries.All(p => p.FullName != entry.Path))
				{
					throw new StorageException(
						Strings.StringNotAllFilesDefinedInTheManifestHaveBeenFound.
							AppendPeriod(),
						"{829be6d9-270e-4ea2-8b4b-3d1a535d9cf8}",
						Infrastructure.Exceptions.Component.StorageFile, ErrorCode.InputInvalid, ErrorCode2.ManifestDefinitionInvalid);
				}
			}
		}

		private XmlSchema GetManifestSchema()
		{
			Stream xsdSchema = null;
			try
			{
				// The name must match the embedded resource name, which is built from the default
				// namespace, folder and file name.
				xsdSchema = GetType().Assembly.GetManifestResourceStream(ManifestSchemeName);
				if (xsdSchema == null)
				{
					// This escapes to the general catch in Load and is reported as an unexpected
					// error.
					throw new InvalidOperationException(Strings.StringEmbeddedResourceXCouldNotHaveBeenFound.FormatWith(ManifestSchemeName).AppendPeriod());
				}
				// ReportManifestError ignores the severity, so a schema warning fails the read
				// just as an error does.
				return XmlSchema.Read(xsdSchema, ReportManifestError);
			}
			finally
			{
				if (xsdSchema != null)
				{
					xsdSchema.Close();
				}
			}
		}

		private static void ReportManifestError(object sender, ValidationEventArgs args)
		{
			// Reported as an internal error rather than invalid input, because the schema comes
			// from the assembly, not from the package.
			throw new StorageException(
				Strings.StringAnErrorOccurredWhileReadingTheManifestXsdSchema.
					AppendPeriod() +
				args.Message, "{fe8a303f-e130-4dc1-bbfe-8c6c64f702ee}", Infrastructure.Exceptions.Component.StorageFile,
				ErrorCode.InternalServerError, ErrorCode2.Validator_schema_exception);
		}
	}
}
