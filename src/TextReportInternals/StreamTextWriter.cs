/*
 * Writes text straight to a caller-supplied stream through a buffered StreamWriter. Because the
 * stream is not read back, the writer remembers the last character itself. Length reads the base
 * stream, so it lags behind until buffered text is flushed. WriteTo and Clear flush first so the
 * stream holds everything written.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Helpers;

namespace TextReportInternals
{
  internal sealed class StreamTextWriter : IDisposable, ITextWriter
  {
    private readonly StreamWriter _streamWriter;

    private char _lastChar;

    public StreamTextWriter(Stream stream, Encoding encoding)
    {
      // 4096 is the buffer size. Passing true means Dispose leaves the caller's stream open.
      _streamWriter = new StreamWriter(stream, encoding, 4096, true);
    }

    public StreamTextWriter(Stream stream) : this(stream, Encoding.UTF8)
    {
    }

    public long Length
    {
      get { return _streamWriter.BaseStream.Length; }
    }

    public void Flush()
    {
      _streamWriter.Flush();
    }

    public void WriteLine(string value)
    {
      _streamWriter.Write(value);
      _streamWriter.Write(Environment.NewLine);
      // '\n' is recorded whatever Environment.NewLine is, so GetLastChar reports a line end the
      // same way on every platform.
      _lastChar = '\n';
    }

    public void Write(char value)
    {
      _streamWriter.Write(value);
      _lastChar = value;
    }

    public void WriteLine()
    {
      _streamWriter.Write(Environment.NewLine);
      _lastChar = '\n';
    }

    public void Write(string value)
    {
      // Null or empty input leaves the last character unchanged, and it also avoids calling Last()
      // on an empty string, which would throw.
      if (string.IsNullOrEmpty(value))
      {
        return;
      }
      _streamWriter.Write(value);
      _lastChar = value.Last();
    }

    public char GetLastChar()
    {
      return _lastChar;
    }

    public void Append(string text)
    {
      Write(text);
    }

    public char ReadChar()
    {
      return _lastChar;
    }

    /// <summary>
    /// Empties the underlying stream so writing starts again from the beginning.
    /// </summary>
    public void Clear()
    {
      // The flush must come before truncation, or buffered text would be written into the stream
      // after it was emptied.
      _streamWriter.Flush();
      _streamWriter.BaseStream.SetLength(0);
      // default(char) is '\0', the same value the field holds before any write.
      _lastChar = default(char);
    }

    public void WriteTo(Stream stream)
    {
      _streamWriter.Flush();
      // The saved position is restored after the copy so later writes continue where they left
      // off. This requires a seekable base stream.
      var currentBaseStreamPosition = _streamWriter.BaseStream.Position;  // remember where the user was
      _streamWriter.BaseStream.ThrowIfNull();
      stream.ThrowIfNull();
      stream.SetLength(0);
      _streamWriter.BaseStream.Position = 0;
      _streamWriter.BaseStream.CopyTo(stream);                            // copy from memory stream!
      _streamWriter.BaseStream.Position = currentBaseStreamPosition;      // navigate back to where the user was
    }

    public void Dispose()
    {
      _streamWriter.Dispose();
    }
  }
}
