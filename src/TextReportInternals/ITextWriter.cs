/*
 * Text buffer contract that appends, writes, reads a char, clears, reports a long Length, and
 * copies to a stream.
 */
using System.IO;

namespace TextReportInternals
{
    public interface ITextWriter
    {
        long Length
        {
            get;
        }

        void Append(string text);
        void Write(char character);
        void Clear();
        void Write(string text);
        char ReadChar();
        void WriteTo(Stream stream);
    }
}
