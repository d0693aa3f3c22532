using System;
using MeldaZa.CoreAssets.Storage;

namespace Archive
{
    /// <summary>
    /// Represents the name, version, times and encryption method of an archive
    /// </summary>   
    public sealed class ArchiveHeader
    {
        /// <summary>
        /// Every field is mutable and set without checks, so null names or versions are accepted.
        /// </summary>
        private string name;
        private string applicationVersion;
        private DateTime creationTime;
        private DateTime modificationTime;
        private EncryptionMethod encryptionMethod;

        /// <summary>
        /// Values are stored as given; the times keep their DateTimeKind, and the modification time
        /// is not checked against the creation time.
        /// </summary>
        public ArchiveHeader(string name, string applicationVersion, DateTime creationTime, DateTime modificationTime, EncryptionMethod encryptionMethod)
        {
            Name = name;
            ApplicationVersion = applicationVersion;
            CreationTime = creationTime;
            ModificationTime = modificationTime;
            EncryptionMethod = encryptionMethod;
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the application version
        /// </summary>
        public string ApplicationVersion
        {
            get
            {
                return applicationVersion;
            }

            set
            {
                applicationVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the creation time
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return creationTime;
            }

            set
            {
                creationTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the modification time
        /// </summary>
        public DateTime ModificationTime
        {
            get
            {
                return modificationTime;
            }

            set
            {
                modificationTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the encryption method
        /// </summary>
        public EncryptionMethod EncryptionMethod
        {
            get
            {
                return encryptionMethod;
            }

            set
            {
                encryptionMethod = value;
            }
        }
    }
}
