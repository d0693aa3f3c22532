/*
 * Writes three reporter settings through an XML settings provider into a temporary folder, saves
 * them, and reads them back through a second provider on the same file. A provider on a file that
 * was never written gives the defaults. xUnit creates a fresh instance, and so a fresh folder, for
 * each test and disposes it afterwards.
 */
using System;
using System.IO;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.Storage.File.Settings;
using ReportGeneration;
using Settings;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// Report settings: the reporter's user settings as they go to settings.xml and come back.
    /// </summary>
    public sealed class ReporterSettingsTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps repeated or parallel runs from sharing files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ReporterSettingsTests_" + Guid.NewGuid().ToString("N"));

        public ReporterSettingsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            try
            {
                // The recursive delete's IOException is swallowed, so a failed cleanup never fails
                // the test.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void ReportSettingsAreSavedAndReadBack()
        {
            string path = Path.Combine(folder, "settings.xml");
            var store = new XMLSettingsProvider(path, new DictionarySettingsStore());
            var settings = new ReporterUserSettings(null, store, store)
            {
                ReportFontSize = ReportFontSizes.Large,
                ReporterSplitLongTables = false,
                ReporterExplorerHideInactiveItems = true,
            };
            // Writes the values set above to settings.xml before the second provider reads that
            // file.
            store.Save();

            var reread = new XMLSettingsProvider(path, new DictionarySettingsStore());
            var readBack = new ReporterUserSettings(null, reread, reread);
            Assert.Equal(ReportFontSizes.Large, readBack.ReportFontSize);
            Assert.False(readBack.ReporterSplitLongTables);
            Assert.True(readBack.ReporterExplorerHideInactiveItems);

            // Unset values read as the defaults.
            var empty = new XMLSettingsProvider(Path.Combine(folder, "empty.xml"), new DictionarySettingsStore());
            // empty.xml is never created, so this expects the default, which is true.
            Assert.True(new ReporterUserSettings(null, empty, empty).ReporterSplitLongTables);
        }
    }
}
