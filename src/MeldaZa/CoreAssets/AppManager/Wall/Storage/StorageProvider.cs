/*
 * Opens and saves wall projects. When opening by path, the format comes from the file name. Legacy
 * files are imported by LegacyStorageProvider with default options and its progress relayed.
 * Archive files are read, the newest entry not above DefaultInputFileVersion is chosen, and that
 * entry is loaded by the adapter registered for exactly that version. Saving writes only the
 * archive format. If the target already holds newer entries, an overwrite request is raised first,
 * and the subscriber's chosen action decides whether to overwrite, write to another file or skip
 * the save. Other events report newer or missing data, and the provider acts on no reply to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Archive;
using CadDocument;
using Exceptions;
using Failures;
using FileEvents;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Storage;
using MeldaZa.CoreAssets.Storage.File.Input;
using WallStorage;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage
{
    /// <summary>
    /// This is the storage provider
    /// it Handles all the logic regarding saving and opening files
    /// also it takes care of the domain model version compatibility
    /// </summary>
    public sealed class StorageProvider : StorageProviderBase,
        IStorageProvider
    {
        /// <summary>
        /// Writers identified by SupportedVersion; loading needs the one whose version equals the
        /// chosen entry, and saving uses all of them or only the default-version one.
        /// </summary>
        private readonly List<IStorageWriter> _adapters = new List<IStorageWriter>();
        /// <summary>
        /// Entries newer than this count as written by a newer application; the value also selects
        /// which adapter writes when compatibility mode is off.
        /// </summary>
        private Version _defaultInputFileVersion = new Version(1, 0, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageProvider"/> class.
        /// </summary>
        public StorageProvider()
        {
            // The only adapter registered, so it alone serves loading and saving.
            _adapters.Add(new WallModelXmlStorage());
        }

        /// <summary>
        /// The on unsupported file version
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public event EventHandler OnUnsupportedInputProjectCreatedWithNewerApplication;

        public event EventHandler OnUnsupportedInputFileNoDataFound;

        /// <summary>
        /// The on open input file with newer file versions
        /// </summary>
        public event EventHandler OnOpenInputFileWithNewerFileVersions;

        /// <summary>
        /// Raised during save when the target has newer entries; the handler's Action, and FileName
        /// when writing elsewhere, decide what the save does.
        /// </summary>
        public event EventHandler<FileActionEventArgs> OnOverwriteOfInputProjectCreatedWithNewerApplicationVersion;

        public event EventHandler<ImportProgressInfo> ImportProgressUpdated;

        /// <summary>
        /// Gets or sets the default input file version.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public Version DefaultInputFileVersion
        {
            get => _defaultInputFileVersion;
            set => _defaultInputFileVersion = value;
        }

        /// <summary>
        /// Opens the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="localizer">The localizer.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">path</exception>
        /// <exception cref="System.NotSupportedException">{ExceptionMessageNotSupportedFileFormat}</exception>
        public ValidationResult2 OpenFromPath(string path, ValidationStub localizer)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            // Opened read-only with shared read access and disposed after the open returns; the
            // format check looks only at the path, not the content.
            using (var stream = OpenInputFileStream(path))
            {
                var fileFormat = GetInputFileFormat(path);
                if (!fileFormat.HasValue)
                {
                    throw new NotSupportedException(Localizer.Strings.StringTheSpecifiedFormatIsNotSupported.Localize());
                }

                return OpenFromStream(stream, localizer, fileFormat.Value);
            }
        }

        /// <summary>
        /// Opens the input file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        public ValidationResult2 OpenFileInput(Stream stream)
        {
            var tempInputFileStorageProvider = new FileInputStorageProvider(stream);

            // Open the temp to determine the file format version
            var tempOpenedWallStore = tempInputFileStorageProvider.Load(this);

            // Select a supported file format
            var requestedFileVersion = tempOpenedWallStore.Entries.Where(x => x.Version <= DefaultInputFileVersion).OrderByDescending(x => x.Version).FirstOrDefault();
            // Example with default 1.0.0: entries 1.0.0 and 2.0.0 select 1.0.0. Only 2.0.0 selects
            // nothing and raises the newer-application event. No entries at all raise the no-data
            // event, and both of those cases return Invalid.
            if (requestedFileVersion == null)
            {
                if (tempOpenedWallStore.Entries.Any(x => x.Version > DefaultInputFileVersion))
                {
                    RaiseUnsupportedProjectCreated();
                }
                else
                {
                    RaiseUnsupportedFileNoDataFound();
                }

                return ValidationResult2.Invalid();
            }

            // Loading goes ahead with the selected entry; the event only signals that newer
            // entries were ignored. If no adapter's SupportedVersion equals the selected version,
            // First throws InvalidOperationException.
            if (tempOpenedWallStore.Entries.Any(x => x.Version > DefaultInputFileVersion))
            {
                RaiseOpenNewerFileVersions();
            }

            // ReSharper disable once PossibleNullReferenceException
            return new ValidationResult2(_adapters.First(x => x.SupportedVersion == requestedFileVersion.Version).Load(tempOpenedWallStore), true);
        }

        /// <summary>
        /// Opens the input file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="localizer">The localizer.</param>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">stream</exception>
        /// <exception cref="NotSupportedException">{ExceptionFileFormat} {format}</exception>
        public ValidationResult2 OpenFromStream(Stream stream, ValidationStub localizer, SaveFormat format)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            switch (format)
            {
                case SaveFormat.Legacy:
                    // Legacy opens always use fresh default options: no requested merge, the
                    // current default threshold, validation on.
                    return ImportLegacy(stream, new ImportOptions());

                case SaveFormat.Json:
                    return OpenFileInput(stream);

                default:
                    throw new NotSupportedException(Localizer.Strings.StringTheSpecifiedFormatIsNotSupported.Localize());
            }
        }

        public void SaveModel(WallStorageModel wallStorageModel, Stream stream, CompatibilitySettings settings, SaveFormat format)
        {
            // Only the archive format can be written; legacy files can only be imported.
            if (format != SaveFormat.Json)
            {
                throw new NotSupportedException(Localizer.Strings.StringTheSpecifiedFormatIsNotSupported.Localize());
            }

            SaveOutputFile(wallStorageModel, stream, settings);
        }

        /// <summary>
        /// Called when [on overwrite project created with newer application stream].
        /// </summary>
        /// <param name="fileNameProvider">The file name provider.</param>
        /// <returns></returns>
        // ReSharper disable once SuggestBaseTypeForParameter
        protected void RaiseOverwriteRequest(FileActionEventArgs fileNameProvider)
        {
            OnOverwriteOfInputProjectCreatedWithNewerApplicationVersion?.Invoke(this, fileNameProvider);
        }

        /// <summary>
        /// Called when [on unsupported input project created with newer application].
        /// </summary>
        protected void RaiseUnsupportedProjectCreated()
        {
            OnUnsupportedInputProjectCreatedWithNewerApplication?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseUnsupportedFileNoDataFound()
        {
            OnUnsupportedInputFileNoDataFound?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [on open input file with newer file versions].
        /// </summary>
        protected void RaiseOpenNewerFileVersions()
        {
            OnOpenInputFileWithNewerFileVersions?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [import progress updated].
        /// </summary>
        protected void RaiseImportProgressUpdated(ImportProgressInfo importProgressUpdatedEventArgs)
        {
            ImportProgressUpdated?.Invoke(this, importProgressUpdatedEventArgs);
        }

        private void StorageProvider_ImportProgressUpdated(object sender, ImportProgressInfo e)
        {
            RaiseImportProgressUpdated(e);
        }

        public ValidationResult2 ImportLegacy(Stream inputStream, ImportOptions importOptions)
        {
            // The token is CancellationToken.None, so this import is never cancelled; progress is
            // relayed through this provider's own event and detached in finally even when the
            // import throws.
            LegacyStorageProvider  legacystorageprovider = new LegacyStorageProvider(new TokenCancellationSignal(CancellationToken.None));
            try
            {
                legacystorageprovider.ImportProgressUpdated += StorageProvider_ImportProgressUpdated;
                return legacystorageprovider.Import(inputStream, importOptions);
            }
            finally
            {
                legacystorageprovider.ImportProgressUpdated -= StorageProvider_ImportProgressUpdated;
            }
        }

        private void SaveOutputFile(WallStorageModel wallStorageModel, Stream stream, CompatibilitySettings settings)
        {
            // The same wrapper is read first so the existing content can be checked for newer
            // entries before anything is written.
            using (var provider = new FileInputStorageProvider(stream))
            {
                IStorageReader targetStream;
                // False means the handler chose Cancel, and nothing is written.
                if (TryInitaliseStorageByHandCalculationActionEnum(provider, out targetStream))
                {
                    try
                    {
                        // Version to three parts, falling back to "10.0.0" when there is no entry
                        // assembly or no version.
                        var currentAssemlyVersion = (Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "10.0.0");
                        var targetOutputProvider = targetStream.CreateStorage(new ArchiveHeader("spWall Project", currentAssemlyVersion, DateTime.Now, DateTime.Now, EncryptionMethod.None));

                        // Compatibility mode writes an entry through every adapter; otherwise only
                        // adapters whose SupportedVersion equals DefaultInputFileVersion write.
                        var appendAdapaters = settings.EnableCompatibilityMode
                            ? _adapters
                            : _adapters.Where(x => x.SupportedVersion == DefaultInputFileVersion).ToList();

                        foreach (var adapter in appendAdapaters)
                        {
                            adapter.SaveModel(targetOutputProvider, wallStorageModel);
                        }

                        targetStream.Write(targetOutputProvider, this);
                    }
                    finally
                    {
                        // When the target is the same object as provider, the using block disposes
                        // it, so it is disposed here only when a separate file provider was
                        // created.
                        if (!ReferenceEquals(targetStream, provider))
                        {
                            targetStream.Dispose();
                        }
                    }
                }
            }
        }

        private bool TryInitaliseStorageByHandCalculationActionEnum(IStorageReader inputStorage, out IStorageReader outputStorage)
        {
            outputStorage = null;
            try
            {
                var existingStorage = inputStorage.Load(null);
                // Any entry newer than the default means this save would replace data from a newer
                // application, so the decision goes to the overwrite handler.
                if (existingStorage.Entries.Any(x => x.Version > DefaultInputFileVersion))
                {
                    var e = new FileActionEventArgs();
                    RaiseOverwriteRequest(e);

                    switch (e.Action)
                    {
                        default:
                            // Any Action other than the three handled below throws, and the catch
                            // below does not intercept that exception.
                            throw new ArgumentOutOfRangeException();

                        case FileAction.OverwriteFile:
                            outputStorage = inputStorage;
                            return true;

                        case FileAction.SaveInSuggestedLocation:
                            // A new provider on the handler's file name; the original stream is
                            // left unwritten.
                            outputStorage = new FileInputStorageProvider(e.FileName);
                            return true;

                        case FileAction.Cancel:
                            return false;
                    }
                }
            }
            catch (DefaultErrorException exception)
            {
                // WrongFormat while reading the target is tolerated, and writing goes ahead into
                // the same storage; other error codes propagate.
                if (exception.ErrorCode != ErrorCode.WrongFormat)
                {
                    throw;
                }

                outputStorage = inputStorage;
                return true;
            }

            // No newer entries, so the target is written in place.
            outputStorage = inputStorage;
            return true;
        }

        private Stream OpenInputFileStream(string path)
        {
            return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// The legacy check comes first, so a path matching both tests counts as legacy; null makes
        /// OpenFromPath throw NotSupportedException.
        /// </summary>
        private SaveFormat? GetInputFileFormat(string path)
        {
            if (ProjectFileTypes.FileExtensionInfo.IsLegacyInputFile(path))
            {
                return SaveFormat.Legacy;
            }

            if (ProjectFileTypes.FileExtensionInfo.HasWalxExtension(path))
            {
                return SaveFormat.Json;
            }

            return null;
        }
    }
}
