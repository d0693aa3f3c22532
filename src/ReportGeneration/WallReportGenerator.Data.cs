/*
 * Backs report output with a temporary file whose name is reserved on construction, while the
 * read/write stream opens lazily on first access to Stream. Reset truncates and rewinds the buffer
 * for reuse. CopyContentTo copies all content out and restores the previous position. Dispose or
 * the finalizer closes the stream and deletes the file.
 */
using System;
using System.IO;
using Helpers;

namespace ReportGeneration
{
    internal sealed class TempFileBuffer : IDisposable
    {
        private readonly Lazy<FileStream> _stream;
        private readonly string _streamTempFileName;

        public TempFileBuffer()
        {
            _streamTempFileName = Path.GetTempFileName();
            // ExecutionAndPublication lets only one thread run CreateStream, so concurrent first
            // reads share a single FileStream.
            _stream = new Lazy<FileStream>(CreateStream, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        }

        public Stream Stream
        {
            get { return _stream.Value; }
        }

        public void Reset()
        {
            Stream.SetLength(0);
            Stream.SeekToBeginning();
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        public void CopyContentTo(Stream sink)
        {
            var oldPosition = Stream.Position;
            Stream.SeekToBeginning();
            Stream.CopyTo(sink);
            if (oldPosition >= 0)
            {
                Stream.Seek(oldPosition, SeekOrigin.Begin);
            }
        }

        private void Release()
        {
            Stream.Dispose();
            // Errors while deleting the file are swallowed, so releasing never throws after the
            // stream is closed.
            try
            {
                if (File.Exists(_streamTempFileName))
                {
                    File.Delete(_streamTempFileName);
                }
            }
            catch
            {
            }
        }

        ~TempFileBuffer()
        {
            Release();
        }

        private FileStream CreateStream()
        { 
            // FileShare.Read lets other readers open the temp file while this stream holds it for
            // writing.
            return File.Open(_streamTempFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }
    }
}
