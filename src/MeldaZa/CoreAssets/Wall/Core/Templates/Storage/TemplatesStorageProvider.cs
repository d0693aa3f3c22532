/*
 * Saves and loads template archives through a file storage provider, with a list of storage
 * adapters that does the format-specific work. Saving writes an archive header, lets each adapter
 * add its data, and then writes the archive. Loading picks the newest entry whose version is not
 * above DefaultInputFileVersion. It then hands the data to the adapter whose SupportedVersion
 * equals that entry's version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Archive;
using Exceptions;
using ey;

namespace MeldaZa.CoreAssets.Wall.Core.Templates.Storage
{
  public sealed class TemplatesStorageProvider : StorageProviderBase
  {
    #region Constructor

    public TemplatesStorageProvider()
    {
      _traversers.Add(new DefaultInputStorageAdapter());
    }

    #endregion

    #region Public Properties

    public Version DefaultInputFileVersion
    {
      get => _defaultInputFileVersion;
      set => _defaultInputFileVersion = value;
    }

    #endregion

    #region Private

    private readonly List<StorageAdapter> _traversers = new List<StorageAdapter>();
    /// <summary>
    /// Entries newer than this version are skipped when reading.
    /// </summary>
    private Version _defaultInputFileVersion = new Version(1, 0, 0);
    #endregion

    #region Public Methods

    public void SaveTemplates(System.IO.Stream outputStream, WriteTarget traverser, bool leaveOpen = false)
    {
      // The leaveOpen flag is passed on to the provider, which is disposed when this block ends.
      using (var fileInput = new MeldaZa.CoreAssets.Storage.File.Input.FileInputStorageProvider(outputStream, leaveOpen))
      {
        var fileOut = fileInput.CreateStorage(new ArchiveHeader(
          "spColumn Template Project",
          Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0",
          DateTime.Now,
          DateTime.Now,
          MeldaZa.CoreAssets.Storage.EncryptionMethod.None));

        foreach (var traversers in _traversers)
        {
          traversers.Save(fileOut, traverser);
        }
        fileInput.Write(fileOut, this);
      }
    }

    public ReadResult ReadTemplates(System.IO.Stream inputStream)
    {
      var fileData = new MeldaZa.CoreAssets.Storage.File.Input.FileInputStorageProvider(inputStream).Load(this);
      // With a default of 1.0.0 and entries 0.9.0, 1.0.0 and 2.0.0, the filter keeps 0.9.0 and
      // 1.0.0, and 1.0.0 is chosen.
      var fileEntry = fileData.Entries.Where(e => e.Version <= DefaultInputFileVersion).OrderByDescending(e => e.Version).FirstOrDefault();

      if (fileEntry == null)
      {
        // An archive with no entries at all takes the too-old branch, because Any returns false.
        if (fileData.Entries.Any(e => e.Version > DefaultInputFileVersion))
        {
          TheFileIsTooNew();
        }
        else
        {
          TheFileIsTooOld();
        }
        return ReadResult.Empty();
      }
      if(fileData.Entries.Any(e => e.Version > DefaultInputFileVersion))
      {
        MoreRecentVersionsAreIgnored();
      }
      // First throws InvalidOperationException if no registered adapter supports the chosen
      // version.
      return new ReadResult(_traversers.First(a => a.SupportedVersion == fileEntry.Version).Load(fileData), true);
    }

    private void MoreRecentVersionsAreIgnored()
    {
      
    }

    private void TheFileIsTooOld()
    {

    }

    private void TheFileIsTooNew()
    {

    }

    #endregion
  }
}
