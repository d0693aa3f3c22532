/*
 * Collects written text in a StringBuilder. The encoding is used only by WriteTo, which replaces a
 * stream's contents with the collected text. Length counts characters, not encoded bytes.
 */
using System;
using System.IO;
using System.Text;
using Helpers;

namespace TextReportInternals
{
    /// <summary>
    /// Writes text into memory.
    /// </summary>
    internal sealed class MemoryTextWriter : ITextWriter
    {
        public MemoryTextWriter(Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            _encoding = encoding;
        }

        public MemoryTextWriter() : this(Encoding.UTF8)
        {
        }

        public long Length
        {
            get { return _sb.Length; }
        }

        public string GetText()
        {
            return _sb.ToString();
        }

        public void WriteLine(string value)
        {
            _sb.AppendLine(value);
        }

        public void Write(char value)
        {
            _sb.Append(value);
        }

        public void WriteLine()
        {
            _sb.AppendLine();
        }

        public void Write(string value)
        {
            _sb.Append(value);
        }


        private readonly Encoding _encoding;
        private readonly StringBuilder _sb = new StringBuilder();

        public void Append(string text)
        {
            _sb.Append(text);
        }

        public void Clear()
        {
            _sb.Clear();
        }

        /// <summary>
        /// Returns the last character without removing it, so repeated calls give the same result.
        /// </summary>
        public char ReadChar()
        {
            return GetLastChar();
        }

        public char GetLastChar()
        {
            // On an empty buffer the index is -1, and the StringBuilder indexer throws.
            return _sb[_sb.Length - 1];
        }

        public void WriteTo(Stream stream)
        {
            stream.ThrowIfNull();
            if (stream.Length != 0)
            {
                // Truncates the stream so bytes from earlier, longer content do not remain after
                // the new text.
                stream.SetLength(0);
            }
            // 4096 is the buffer size. Passing true leaves the caller's stream open, and disposing
            // the writer flushes the text into it.
            using (var streamWriter = new StreamWriter(stream, _encoding, 4096, true))
            {
                streamWriter.Write(_sb.ToString());
            }
        }
    }
}
