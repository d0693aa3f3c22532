using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using CoreUtilities;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Serialization
{
    /// <summary>
    /// Reads .NET types from an archive stream.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "Class does not own the stream.")]
    [CLSCompliant(false)]
    internal sealed class ArchiveReader : IDisposable
    {
        private const int MAX_VERSION_TABLE_SIZE = 0;

        private readonly BinaryReader reader;

        /// <summary>
        /// Set only by ReadObject from an object's header; it keeps the last value read, including
        /// across nested objects.
        /// </summary>
        private ushort currentSchemaVersion;
        private object metadata;
        /// <summary>
        /// Shared 2-byte scratch buffer for 16-bit reads, which makes an instance unsafe for
        /// concurrent use.
        /// </summary>
        private readonly byte[] shortBuffer = new byte[sizeof(ushort)];

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiveReader"/> class.
        /// </summary>
        /// <param name="baseStream">The stream of bytes to read the .NET types from.</param>
        public ArchiveReader(Stream baseStream)
        {
            // The BinaryReader wraps the caller's stream, and disposing this reader disposes that
            // stream as well.
            reader = new BinaryReader(baseStream);
        }

        /// <summary>
        /// Gets the reader for reading from the base stream.
        /// </summary>
        protected BinaryReader Reader
        {
            get { return reader; }
        }

        /// <summary>
        /// Gets the current schema schema version of the serialized type.
        /// </summary>
        public ushort CurrentSchemaVersion
        {
            get
            {
                return currentSchemaVersion;
            }

            private set
            {
                currentSchemaVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the metadata for archiving a type.
        /// </summary>
        public object Metadata
        {
            get { return metadata; }
            set { metadata = value; }
        }

        /// <summary>
        /// Gets an unsigned 32 bit integer.
        /// </summary>
        /// <returns>An unsigned 32 bit integer that was read from the current position of the archive stream.</returns>
        public uint ReadCount()
        {
            // Counts below 65535 fit in the 16-bit prefix; 65535 is an escape meaning a 32-bit
            // count follows, for example FF FF then 00 00 01 00 gives 65536.
            ushort size = ReadUInt16();

            uint count = size != ushort.MaxValue ? size : ReadUInt32();

            // On seekable streams a count larger than the remaining bytes is rejected before the
            // caller allocates that many items.
            EnsureAvailable(count);

            return count;
        }

        private void EnsureAvailable(ulong size)
        {
            Stream stream = reader.BaseStream;
            // The check assumes at least one byte per element and is skipped for non-seekable
            // streams.
            if (stream.CanSeek && size > (ulong)Math.Max(0L, stream.Length - stream.Position))
            {
                throw new ArchiveException("The archive declares more data than it contains.", "{7B2E4C1A-9D3F-4E8B-A6C5-1F0D2E3B4A59}", Component.AppManager, ErrorCode.Validation, ErrorCode2.None);
            }
        }

        /// <summary>
        /// Initializes a serializable type that was read from archive stream.
        /// </summary>
        /// <param name="archiveObject">The serializable type.</param>
        public void ReadObject(IArchiveObject archiveObject)
        {
            Guard.RequireNotNull(archiveObject, nameof(archiveObject), Component.AppManager, "{C63934BE-439D-4370-9FE6-D2CDD28DAEE3}");
            // The 16-bit prefix is either a plain value or the 65535 marker announcing a full
            // header.
            ushort archiveSchemaVersion = ReadUInt16();
            if (archiveSchemaVersion == short.MaxValue)
            {
                ReadUInt32();
            }

            // A full header carries the schema version, then a 16-bit length and that many UTF-8
            // bytes of class name.
            if (archiveSchemaVersion == ushort.MaxValue)
            {
                CurrentSchemaVersion = ReadUInt16();
                ushort size = ReadUInt16();

                byte[] readClass;
                Read(out readClass, size);

                string className = Encoding.UTF8.GetString(readClass, 0, readClass.Length);
                var attributes = archiveObject.GetType().GetCustomAttributes(false);
                // The name found in the archive must equal the ArchiveClassAttribute name exactly,
                // by ordinal, case-sensitive comparison.
                string archiveClassName = attributes.OfType<ArchiveClassAttribute>().FirstOrDefault()?.ClassName;

                if (string.IsNullOrWhiteSpace(archiveClassName))
                {
                    throw new ArchiveException("Object does not have a class name defined.", "{489F2A98-5657-43AB-BD0F-CFDF7FFDEC61}", Component.AppManager, ErrorCode.Configuration, ErrorCode2.None);
                }

                if (!string.Equals(archiveClassName, className))
                {
                    throw new ArchiveException("The object type does not mach the type found in the archive.", "{349E82AA-EBBF-4410-8CCD-61033FB31787}", Component.AppManager, ErrorCode.Validation, ErrorCode2.TypeMismatch);
                }
            }

            // The object loads its own fields from the current position, and nested objects
            // recurse through ReadObject.
            archiveObject.Load(this);
        }

        /// <summary>
        /// Gets a Single.
        /// </summary>
        /// <returns>A Single read from the current position of the archive stream.</returns>
        public float ReadSingle()
        {
            // Scalar reads decode in the machine byte order of BitConverter, which is
            // little-endian on the usual platforms.
            byte[] buffer = new byte[4];
            Reader.Read(buffer, 0, 4);
            return BitConverter.ToSingle(buffer, 0);
        }

        /// <summary>
        /// Gets a byte.
        /// </summary>
        /// <returns>A byte read from the current position of the archive stream.</returns>
        public byte ReadByteValue()
        {
            return Reader.ReadByte();
        }

        /// <summary>
        /// Gets a signed 32 bit integer.
        /// </summary>
        /// <returns>A signed 32 bit integer that was read from the current position of the archive stream.</returns>
        public int ReadInt32()
        {
            Read(out int value);

            return value;
        }

        /// <summary>
        /// Gets a string.
        /// </summary>
        /// <returns>A string that was read from the current position of the archive stream.</returns>
        public string ReadString()
        {
            // The length prefix also says whether the payload is UTF-16 chars or UTF-8 bytes.
            ulong size = ReadLength(out bool isChar);
            EnsureAvailable(size);
            
            if (isChar)
            {
                // In char mode the size counts UTF-16 chars, two bytes each, which are decoded as
                // little-endian UTF-16.
                byte[] readBytes = new byte[size * 2];

                Reader.Read(readBytes, 0, (int) size * 2);
                char[] readString = Encoding.Unicode.GetChars(readBytes);
                var stringExtractor = new StringBuilder();
                stringExtractor.Append(readString);

                return stringExtractor.ToString();
            }
            else
            {
                byte[] readString = new byte[size];

                Reader.Read(readString, 0, (int) size);
                return Encoding.UTF8.GetString(readString, 0, readString.Length);
            }
        }

        /// <summary>
        /// Gets an unsigned 64 bit integer.
        /// </summary>
        /// <param name="isChar">special case: if the encoded size doubles the true size, this condition evaluates to true.</param>
        /// <returns>An unsigned 64 bit integer that was read from the current archive stream position.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#", Justification = "Reviewed.")]
        public ulong ReadLength(out bool isChar)
        {
            // Sizes are nested escapes: a byte below 255 is the size; 255 leads to 16 bits, 65535
            // to 32 bits and 4294967295 to 64 bits.
            isChar = false;

            // Example: the single byte 0x05 gives size 5; FF 10 00 gives size 16.
            byte typeKey = ReadByteValue();
            if (typeKey < byte.MaxValue)
            {
                return typeKey;
            }

            ushort size = ReadUInt16();
            // 65534 after the 255 byte switches to char mode and restarts the byte-then-escape
            // sequence.
            if (size == ushort.MaxValue - 1)
            {
                isChar = true;

                typeKey = ReadByteValue();
                if (typeKey < byte.MaxValue)
                {
                    return typeKey;
                }

                size = ReadUInt16();
            }

            if (size < ushort.MaxValue)
            {
                return size;
            }

            uint bigSize = ReadUInt32();
            if (bigSize < uint.MaxValue)
            {
                return bigSize;
            }

            this.Read(out ulong huge);
            return huge;
        }

        /// <summary>
        /// Gets an unsigned 16 bit integer.
        /// </summary>
        /// <returns>An unsigned 16 bit integer read from the current position of the archive stream.</returns>
        public ushort ReadUInt16()
        {
            Reader.Read(this.shortBuffer, 0, 2);
            return BitConverter.ToUInt16(this.shortBuffer, 0);
        }

        /// <summary>
        /// Gets a signed 16 bit integer.
        /// </summary>
        /// <returns>A signed 16 bit integer that was read from the current position of the archive stream.</returns>
        public short ReadInt16()
        {
            Reader.Read(this.shortBuffer, 0, 2);
            return BitConverter.ToInt16(this.shortBuffer, 0);
        }

        /// <summary>
        /// Gets an unsigned 32 bit integer.
        /// </summary>
        /// <returns>An unsigned 32 bit integer that was read from the current position of the archive stream.</returns>
        public uint ReadUInt32()
        {
            byte[] buffer = new byte[4];
            Reader.Read(buffer, 0, 4);

            return BitConverter.ToUInt32(buffer, 0);
        }

        /// <summary>
        /// Gets a signed 32 bit integer.
        /// </summary>
        /// <param name="value">Result of the operation.</param>
        public void Read(out int value)
        {
            var buffer = new byte[4];

            Reader.Read(buffer, 0, 4);

            value = BitConverter.ToInt32(buffer, 0);
        }

        /// <summary>
        /// Gets an unsigned 64 bit integer.
        /// </summary>
        /// <param name="value">Result of the operation.</param>
        public void Read(out ulong value)
        {
            var buffer = new byte[8];

            Reader.Read(buffer, 0, 8);

            value = BitConverter.ToUInt64(buffer, 0);
        }

        /// <summary>
        /// Gets a signed 64 bit integer.
        /// </summary>
        /// <param name="value">Result of the operation.</param>
        public void Read(out long value)
        {
            var buffer = new byte[8];

            Reader.Read(buffer, 0, 8);

            value = BitConverter.ToInt64(buffer, 0);
        }

        /// <summary>
        /// Returns a double-precision floating point read from the current stream.
        /// </summary>
        /// <returns>A double-precision floating point read from the current stream.</returns>
        public double ReadDouble()
        {
            var time = new byte[8];

            Reader.Read(time, 0, 8);

            return BitConverter.ToDouble(time, 0);
        }

        /// <summary>
        /// Gets a DateTime.
        /// </summary>
        /// <returns>A DateTime read from the current position of the archive stream.</returns>
        public DateTime ReadDateTime()
        {
            // A 32-bit field precedes the OLE Automation date and is read only to skip it.
            ReadInt32();

            // The result has DateTimeKind.Unspecified because the archive stores no time zone.
            return new DateTime(DateTimeConverter.OADateToTicks(this.ReadDouble()), DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Returns a Boolean read from the current stream.
        /// </summary>
        /// <returns>Boolean read from the current stream.</returns>
        public bool ReadBoolean()
        {
            byte[] data = new byte[1];
            Reader.Read(data, 0, 1);
            return BitConverter.ToBoolean(data, 0);
        }

        /// <summary>
        /// Gets a Guid.
        /// </summary>
        /// <param name="guid">The Guid.</param>
        public void Read(out Guid guid)
        {
            // The Guid uses the 16-byte layout of the Guid(byte[]) constructor.
            this.Read(out byte[] guidBytes, 16);

            guid = new Guid(guidBytes);
        }

        /// <summary>
        /// Gets raw bytes from the archive stream.
        /// </summary>
        /// <param name="buffer">The byte sequence.</param>
        /// <param name="size">The amount of bytes to get from the current position of the archive stream.</param>
        public void Read(out byte[] buffer, int size)
        {
            buffer = new byte[size];

            Reader.Read(buffer, 0, size);
        }

        /// <summary>
        /// Gets raw bytes from the archive stream.
        /// </summary>
        /// <param name="data">The buffer to read the bytes into.</param>
        /// <param name="size">The amount of bytes to get from the current position of the archive stream.</param>
        public void Read(byte[] data, int size)
        {
            Reader.Read(data, 0, size);
        }

        /// <summary>
        /// Releases all resources used by the current instance of the <see cref="ArchiveReader"/> class.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected void Dispose3(bool disposing)
        {
            // Disposing the BinaryReader also closes the underlying stream.
            Reader.Dispose();
        }

        /// <summary>
        /// Releases all resources used by the current instance of the <see cref="ArchiveReader"/> class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose3(true);
            GC.SuppressFinalize(this);
        }
    }
}
