/*
 * Checks the XML settings provider against a real file. A value written by one provider is read
 * back by a fresh provider on the same path, and a file with an element outside the expected
 * schema makes construction throw. Each test uses its own GUID-named temporary file and deletes it
 * in finally.
 */
using System;
using System.IO;
using MeldaZa.CoreAssets.Storage.File.Settings;
using MeldaZa.CoreAssets.Storage.Settings;
using Settings;
using Xunit;

namespace Wall.Tests
{
    public class SettingsFileTests
    {
        /// <summary>
        /// The settings provider the program builds (AppDependencyRegistration.CreateSettingsProvider).
        /// </summary>
        private static ISettingsProvider CreateProvider(string path)
        {
            return new XMLSettingsProvider(path, new DictionarySettingsStore());
        }

        [Fact]
        public void WrittenSettingIsReadBackFromTheFile()
        {
            var path = Path.Combine(Path.GetTempPath(), "SettingsFileTests-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                var provider = CreateProvider(path);
                // On a file that does not exist yet, TryReadSetting returns false and hands back
                // the supplied default.
                Assert.False(provider.TryReadSetting("Units", "SI", out var value));
                Assert.Equal("SI", value);

                // The value holds a space and angle brackets, so the round trip also checks that
                // characters special to XML survive.
                provider.WriteSetting("Units", "US <ft>");

                // No Save call is made, so WriteSetting itself must have put the value in the file
                // for this fresh provider to find it.
                Assert.True(CreateProvider(path).TryReadSetting("Units", "SI", out value));
                Assert.Equal("US <ft>", value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SettingsFileBreakingTheSchemaIsReported()
        {
            var path = Path.Combine(Path.GetTempPath(), "SettingsFileTests-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                File.WriteAllText(path, "<Settings><Setting Key=\"Units\"><Value>SI</Value></Setting><Unknown /></Settings>");

                // The Unknown element breaks the schema; the Units setting before it is well
                // formed.
                Assert.Throws<Exceptions.DefaultWarningException>(() => CreateProvider(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
