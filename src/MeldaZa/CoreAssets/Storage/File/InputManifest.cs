using System;
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.Storage.File
{
    /// <summary>
    /// The manifest of a project archive (Manifest.xml): the archive header and the list of its
    /// entries, written and read with XmlSerializer.
    /// </summary>
    [Serializable]
    public sealed class InputManifest
    {
        /// <summary>
        /// Parameterless constructor reserved for XmlSerializer.
        /// </summary>
        private InputManifest()
        {
            Entries = new List<ManifestEntry>();
        }

        public InputManifest(string name, EncryptionMethod encryptionMethod, string applicationVersion, DateTime creationTime, DateTime modificationTime)
            : this()
        {
            Name = name;
            EncryptionMethod = encryptionMethod;
            ApplicationVersion = applicationVersion;
            CreationTime = creationTime;
            ModificationTime = modificationTime;
        }

        public string Name { get; set; }

        public EncryptionMethod EncryptionMethod { get; set; }

        public string ApplicationVersion { get; set; }

        public DateTime CreationTime { get; set; }

        public DateTime ModificationTime { get; set; }

        public List<ManifestEntry> Entries { get; set; }
    }
}
