using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.Storage.File
{
    /// <summary>
    /// Defines a file name, relative Uri and version
    /// </summary>
    [Serializable]
    public sealed class ManifestEntry
    {
        /// <summary>
        /// Parameterless constructor reserved for XmlSerializer.
        /// </summary>
        private ManifestEntry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManifestEntry"/> class.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public ManifestEntry(string path, string version)
        {
            // Both values must be non-empty here, but the public setters accept anything
            // afterwards.
            Guard.RequireNotEmpty(path, nameof(path), Component.StorageFile, "{AE3DA061-EEA4-4BA0-9AB6-54D7A3ED9D3B}");
            Guard.RequireNotEmpty(version, nameof(version), Component.StorageFile, "{0F9701AD-D6FA-4BAD-BEFE-F65F80D0E3A4}");

            Path = path;
            Version = version;
        }

        /// <summary>
        /// Gets or sets the full path.
        /// </summary>
        [XmlText]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        [XmlAttribute("Version")]
        public string Version { get; set; }
    }
}
