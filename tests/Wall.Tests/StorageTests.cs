/*
 * Checks that a wall project survives the storage round trip through StorageProvider. Save writes
 * a model in memory and returns its bytes, and the tests reopen those bytes from a temporary file
 * or from a stream. Equality is judged by serializing both the saved and the reopened model to
 * DataContract XML and comparing the text. The tests also cover saving over earlier content,
 * opening a path that does not exist, and an archive whose only model entry is newer than the
 * program, which must be refused and must raise the provider's newer-application event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.Storage;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using WallStorage;
using Xunit;

namespace Wall.Tests
{
    public class StorageTests
    {

        /// <summary>
        /// The whole model as DataContract XML, so two models compare member by member.
        /// </summary>
        private static string ToXml(WallStorageModel model)
        {
            // Point is registered as a known type, so Point values held under a more general
            // declared member type can still be written instead of making WriteObject throw.
            var serializer = new DataContractSerializer(typeof(WallStorageModel), new List<Type> { typeof(Point) });
            var text = new StringBuilder();
            // The writer has to be disposed before the text is read at the return, because
            // XmlWriter buffers its output and the StringBuilder may be incomplete until then.
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
            {
                serializer.WriteObject(writer, model);
            }

            return text.ToString();
        }

        private static byte[] Save(WallStorageModel model)
        {
            var stream = new MemoryStream();
            new StorageProvider().SaveModel(model, stream, new CompatibilitySettings(), SaveFormat.Json);
            // SaveModel disposes the stream; ToArray still reads a closed MemoryStream.
            return stream.ToArray();
        }

        [Fact]
        public void SavedProjectOpensAgainEqual()
        {
            var model = MinimalProject.Create();
            // The "N" Guid format gives 32 hex digits with no hyphens, so every run gets its own
            // file name; the finally block removes the file even when an assertion fails.
            var path = Path.Combine(Path.GetTempPath(), "StorageTests-" + Guid.NewGuid().ToString("N") + ".walx");
            try
            {
                File.WriteAllBytes(path, Save(model));

                // The archive is read from a copy in memory, so no file handle is left open for
                // OpenFromPath or for the File.Delete in the finally block.
                using (var zip = new ZipArchive(new MemoryStream(File.ReadAllBytes(path))))
                {
                    Assert.NotNull(zip.GetEntry("Manifest.xml"));
                    Assert.NotNull(zip.GetEntry("Version_1.0.0/Model.xml"));
                }

                var result = new StorageProvider().OpenFromPath(path, new ValidationStub());

                Assert.True(result.IsValid);
                Assert.Equal(ToXml(model), ToXml(result.Model));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavingOverAnExistingProjectReplacesIt()
        {
            var first = MinimalProject.Create();
            var second = MinimalProject.Create();
            // One load value is changed so that the two models differ and the comparison can tell
            // which of them was read back.
            second.Plates[0].Assignments.UniformAreaLoadAssignments[0].Wz = -7;

            var stream = new MemoryStream();
            var bytes = Save(first);
            stream.Write(bytes, 0, bytes.Length);
            // After the Write the stream position is at the end of the first project. The test
            // passes only if SaveModel replaces that content rather than appending to it.
            new StorageProvider().SaveModel(second, stream, new CompatibilitySettings(), SaveFormat.Json);

            var result = new StorageProvider().OpenFromStream(new MemoryStream(stream.ToArray()), new ValidationStub(), SaveFormat.Json);

            Assert.True(result.IsValid);
            Assert.Equal(ToXml(second), ToXml(result.Model));
        }

        [Fact]
        public void OpeningAMissingFileIsReported()
        {
            var path = Path.Combine(Path.GetTempPath(), "StorageTests-missing-" + Guid.NewGuid().ToString("N") + ".walx");

            // The file is never created, so the provider must throw rather than return an invalid
            // result.
            Assert.Throws<FileNotFoundException>(() => new StorageProvider().OpenFromPath(path, new ValidationStub()));
        }

        [Fact]
        public void ProjectHoldingOnlyNewerVersionsIsRefused()
        {
            // A project whose only model entry is newer than this program reads (1.0.0).
            var stream = new MemoryStream();
            // leaveOpen keeps the MemoryStream usable, and disposing the archive at the end of
            // this using block writes the zip directory; stream.ToArray must come after that.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("Version_2.0.0/Model.xml").Open()))
                {
                    writer.Write("<Model/>");
                }

                using (var writer = new StreamWriter(zip.CreateEntry("Manifest.xml").Open()))
                {
                    writer.Write(
                        "<InputManifest><Name>spWall Project</Name><EncryptionMethod>None</EncryptionMethod>" +
                        "<ApplicationVersion>2.0.0</ApplicationVersion>" +
                        "<CreationTime>2020-01-01T00:00:00</CreationTime><ModificationTime>2020-01-01T00:00:00</ModificationTime>" +
                        "<Entries><ManifestEntry Version=\"2.0.0\">Version_2.0.0/Model.xml</ManifestEntry></Entries></InputManifest>");
                }
            }

            var provider = new StorageProvider();
            var newerReported = false;
            // The handler only records that the event fired, which the last assertion checks.
            provider.OnUnsupportedInputProjectCreatedWithNewerApplication += (sender, args) => newerReported = true;

            var result = provider.OpenFromStream(new MemoryStream(stream.ToArray()), new ValidationStub(), SaveFormat.Json);

            Assert.False(result.IsValid);
            Assert.True(newerReported);
        }
    }
}
