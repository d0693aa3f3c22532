/*
 * Abstract base for storage writers that save and load a WallStorageModel in a StorageArchive,
 * plus static helpers that move objects between streams as XML through XmlSerialization or as JSON
 * through Newtonsoft.Json. Subclasses declare the one version they handle and implement saving and
 * loading. Each helper wraps failures in a DefaultErrorException that carries a localized message,
 * a distinct identifier string per call site, and serialization error codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Archive;
using CoreUtilities;
using Exceptions;
using Failures;
using Newtonsoft.Json;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace FileEvents
{
	internal abstract class XmlStorageBase : IStorageWriter
	{
		public abstract Version SupportedVersion { get; }

		public abstract void SaveModel(StorageArchive storage, WallStorageModel model);

		public abstract WallStorageModel Load(StorageArchive storage);

		/// <summary>
		/// The known types and namespace remaps go straight to XmlSerialization. Any exception
		/// during writing is wrapped, with the original kept as the inner exception.
		/// </summary>
		public static void WriteXml<T>(T obj, Stream stream, IList<Type> knownTypes = null, IDictionary<string, string> dataContractNamespaceRemaps = null) where T : class
		{
			try
			{
				XmlSerialization.SerializeToStream<T>(obj, stream, knownTypes, dataContractNamespaceRemaps);
			}
			catch (Exception e)
			{
				throw new DefaultErrorException(StringExtensions.Localize(Strings.StringCouldNotWriteTheXMLData), "{23DC09AE-27D7-424C-9BE4-166207FCF0BC}", Component.AppManager, ErrorCode.Serialization, ErrorCode2.XmlWriteFailed, e);
			}
		}

		public static void WriteJson<T>(T obj, Stream stream)
		{
			try
			{
				JsonSerializer jsonSerializer = JsonSerializer.Create(new JsonSerializerSettings());
				// The final true leaves the caller's stream open when the writer is disposed.
				// Disposing the writer flushes the JSON into the stream, and the caller can then
				// seek and reuse it.
				using (StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8, 4096, true))
				{
					jsonSerializer.Serialize(streamWriter, obj);
				}
			}
			catch (Exception innerException)
			{
				throw new DefaultErrorException(StringExtensions.Localize(Strings.StringCouldNotWriteTheXMLData), "{6EF91810-B152-4A53-9F6A-27B06C3B803B}", Component.AppManager, ErrorCode.Serialization, ErrorCode2.XmlWriteFailed, innerException);
			}
		}

		public static T ReadJson<T>(Stream stream) where T : class
		{
			T result;
			try
			{
				JsonSerializer jsonSerializer = JsonSerializer.Create(new JsonSerializerSettings());
				// Byte-order-mark detection is off, so the input is read as UTF-8. The stream is
				// left open, so disposing the reader does not close the caller's stream.
				using (JsonTextReader jsonTextReader = new JsonTextReader(new StreamReader(stream, Encoding.UTF8, false, 4096, true)))
				{
					result = jsonSerializer.Deserialize<T>(jsonTextReader);
				}
			}
			catch (SerializationException innerException)
			{
				throw new DefaultErrorException(StringExtensions.Localize(Strings.StringCouldNotReadTheXMLData), "{B82FFCE8-348D-4BD8-8B95-0858B3CB7294}", Component.AppManager, ErrorCode.Serialization, ErrorCode2.XmlReadFailed, innerException);
			}
			return result;
		}

		public static T ReadXml<T>(Stream stream) where T : class
		{
			T result;
			try
			{
				result = XmlSerialization.DeserializeFromStream<T>(stream);
			}
			catch (SerializationException innerException)
			{
				throw new DefaultErrorException(StringExtensions.Localize(Strings.StringCouldNotReadTheXMLData), "{8AE17BAC-CF42-4B7B-8C12-EB1A91C28C81}", Component.AppManager, ErrorCode.Serialization, ErrorCode2.XmlReadFailed, innerException);
			}
			return result;
		}

		protected const string PathSeparator = "/";
	}
}
