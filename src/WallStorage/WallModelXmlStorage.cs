/*
 * Saves and loads version 1.0.0 of the wall model as a single XML entry in a storage archive.
 * SaveModel serializes the model into memory, rewinds the stream, and hands it to a new entry
 * tagged with the supported version. Load looks for exactly one entry with that same path and
 * version, deserializes it, reassigns plate shape IDs, and returns a model built by the copy
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Archive;
using FileEvents;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Storage;

namespace WallStorage
{
	internal sealed class WallModelXmlStorage : XmlStorageBase
	{
		public override Version SupportedVersion
		{
			get
			{
				return this.supportedVersion;
			}
		}

		public override void SaveModel(StorageArchive storage, WallStorageModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			// The path and version written here must match what IsModelEntry checks, or Load will
			// not find the entry.
			IStorageEntry storageEntry = storage.CreateEntry("Version_1.0.0/Model.xml", this.SupportedVersion);
			MemoryStream memoryStream = new MemoryStream();
			// Point is registered as a known type so that Point values inside the model can be
			// serialized.
			XmlStorageBase.WriteXml<WallStorageModel>(model, memoryStream, new List<Type>
			{
				typeof(Point)
			}, this.namespaceRemaps);
			// The stream is rewound because writing left its position at the end. Without this,
			// the entry would read from the end and get no data.
			StreamExtensions.SeekToBeginning(memoryStream);
			storageEntry.SetStream(memoryStream);
		}

		public override WallStorageModel Load(StorageArchive storage)
		{
			if (storage == null)
			{
				throw new ArgumentNullException("inputStorage");
			}
			List<IStorageEntry> source = (from entry in storage.Entries
			where this.IsModelEntry(entry)
			select entry).ToList<IStorageEntry>();
			// Zero matches or more than one match both throw. An archive with no version 1.0.0
			// model entry therefore cannot be loaded.
			if (source.Count != 1)
			{
				throw new InvalidOperationException();
			}
			WallStorageModel wallStorageModel = XmlStorageBase.ReadXml<WallStorageModel>(source[0].GetStream());
			// Plate shape IDs are reassigned on the deserialized model before the copy constructor
			// builds the returned model.
			WallStorageModel.ReAssignUniqueShapeId(wallStorageModel.Plates);
			return new WallStorageModel(wallStorageModel);
		}

		private bool IsModelEntry(IStorageEntry entry)
		{
			// The path is compared without regard to case, but the version must be equal. For
			// example, Version("1.0") has Build -1 and does not equal 1.0.0.
			return string.Equals(entry.Path, "Version_1.0.0/Model.xml", StringComparison.OrdinalIgnoreCase) && entry.Version == this.SupportedVersion;
		}

		public const string ModelEntryPath = "Version_1.0.0/Model.xml";

		private const string ModelFileName = "Model.xml";

		private const string VersionText = "1.0.0";

		/// <summary>
		/// Maps the data contract namespace prefix "d" for XML writing and is passed to WriteXml on
		/// each save.
		/// </summary>
		private readonly Dictionary<string, string> namespaceRemaps = new Dictionary<string, string>
		{
			{
				"d",
				"http://schemas.example/xml/Infrastructure/1_0_0/"
			}
		};

		private readonly Version supportedVersion = new Version("1.0.0");
	}
}
